/*
 * Backs a dialog that edits the delivery-order number of the cart held by a
 * SalesCustomizationViewModel. The constructor seeds DONumber from CartSegment.DONumber, and the
 * DONumber setter keeps IsEnabled and the Foreground brush in step with whether the text is blank.
 * ViewDoDetailsCommand writes the trimmed number back to the cart and asks the owning model to
 * show the details. CanValidate lets the OK path go ahead only while IsEnabled is true.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public class DONumberViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        private ICommand viewDoDetailsCommand;
        private string dONumber;
        private bool isEnabled = false;
        private System.Windows.Media.SolidColorBrush foreground;
        private Visibility hasVirtualKeypad = Visibility.Collapsed;
        public DONumberViewModel(SalesCustomizationViewModel model)
            : base(model)
        {
            Model = model;
            // Trimmed before the setter runs, so a stored number made only of spaces arrives as an
            // empty string and leaves the button disabled.
            DONumber = model.CartSegment.DONumber.Trim();
            HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;
        }       
        public ICommand ViewDoDetailsCommand
        {
            get
            {
                // Built once on first read and reused afterwards.
                return viewDoDetailsCommand ?? (viewDoDetailsCommand = new RelayCommand(ViewDoDetailsInWebPage));
            }
        }
        
        public SalesCustomizationViewModel Model { get; set; }
        public string DONumber
        {
            get
            {
                return dONumber;
            }
            set
            {
                // Whitespace-only input counts as empty: "  " stores string.Empty, disables and
                // takes the disable brush, while " A1 " is stored untrimmed with IsEnabled true.
                if (!string.IsNullOrEmpty(value.Trim()))
                {
                    IsEnabled = true;
                    dONumber = value;
                    Foreground = (System.Windows.Media.SolidColorBrush)Application.Current.Resources["ViewDoDetailsEnableBrush"];
                }                                 
                else
                {
                    IsEnabled = false;
                    Foreground = (System.Windows.Media.SolidColorBrush)Application.Current.Resources["ViewDoDetailsDisableBrush"];
                    dONumber = string.Empty;
                }
                OnPropertyChanged("DONumber");
            }
        }
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }

            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        public System.Windows.Media.SolidColorBrush Foreground
        {
            get
            {
                return foreground;
            }

            set
            {
                foreground = value;
                OnPropertyChanged("Foreground");
            }
        }
        public Visibility HasVirtualKeypad
        {
            get
            {
                return hasVirtualKeypad;
            }
            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged("HasVirtualKeypad");
            }
        }

        public  async void ViewDoDetailsInWebPage()
        {          
            // The cart is updated before the check, so it receives an empty string when the field
            // is blank; the owning model is asked to show details only when a number is present.
            Content.CartSegment.DONumber = dONumber.Trim();           
            if(!string.IsNullOrEmpty(DONumber) && DONumber!= " ")
            {
                Model.ViewDoDetailsInWebPage();
            }            
        }
 
        protected override bool CanValidate(Window w)
        {
            // Resets the inherited dialogResultSet flag before delegating; a blank number
            // (IsEnabled false) blocks validation whatever the base check returns.
            this.dialogResultSet = false;
            return this.IsEnabled && base.CanValidate(w);
        }
    }
}
