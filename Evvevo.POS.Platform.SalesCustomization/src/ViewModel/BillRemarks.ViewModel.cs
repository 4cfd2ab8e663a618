/*
 * Edits the free-text remarks on the current cart. The constructor copies the cart's remarks into
 * BillRemarks. The OK command writes the edited text back to the cart and then closes through the
 * base Validate. Cancel closes without touching the cart. Keypad visibility is read once from
 * configuration.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;

using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{

    public class BillRemarksViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        #region Private Datamembers


        private ICommand okCommand;

        private ICommand cancelButtonCommand;

        private string billRemarks;

        private Visibility hasVirtualKeypad = Visibility.Collapsed;

        #endregion Private Datamembers

        #region Constructor

        public BillRemarksViewModel(SalesCustomizationViewModel model)
            : base(model)
        {
            this.BillRemarks = model.CartSegment.BillRemarks;

            // Read only at construction, so a configuration change made while the dialog is open
            // has no effect on it.
            this.HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Each command is created on first read and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand OkCommand { get => okCommand ?? (okCommand = new RelayCommand<Window>(this.CanValidate)); }
        public ICommand CancelButtonCommand { get => cancelButtonCommand ?? (cancelButtonCommand = new RelayCommand<Window>(this.CancelValidate)); }

        public string BillRemarks
        {
            get
            {
                return this.billRemarks;
            }

            set
            {
                this.billRemarks = value;
                OnPropertyChanged(() => this.BillRemarks);
            }
        }

        public Visibility HasVirtualKeypad
        {
            get
            {
                return this.hasVirtualKeypad;
            }

            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged(() => this.HasVirtualKeypad);
            }
        }

        #endregion Properties


        #region Private Functions

        protected async void CanValidate(Window window)
        {
            // The cart is updated only here, before Validate, so cancelling leaves the cart with
            // the remarks it had when the dialog opened.
            this.Content.CartSegment.BillRemarks = this.BillRemarks;
            dialogResultSet = false;
            this.Validate(window);
        }

        

        private async void CancelValidate(Window window)
        {
            dialogResultSet = false;
            this.Cancel(window);
        }

        #endregion Private Functions
    }
}
