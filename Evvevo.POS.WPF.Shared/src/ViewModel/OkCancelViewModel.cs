using Evvevo.POS.Core.Properties;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.WPF.Shared.ViewModel
{
    /// <summary>
    /// View model of a dialog with an OK and a Cancel button. The commands take the dialog
    /// window as parameter; OK closes it with DialogResult true once CanValidate allows it,
    /// Cancel closes it with false.
    /// </summary>
    public class OkCancelViewModel<T> : ViewModelBase
    {
        private T content;

        private string okCaption;

        private string cancelCaption;

        private ICommand okCommand;

        private ICommand cancelCommand;

        /// <summary>
        /// Set once Validate has given the window its result; cleared by subclasses that let the
        /// same dialog validate again.
        /// </summary>
        protected bool dialogResultSet;

        /// <param name="content">The object the dialog edits.</param>
        /// <param name="okCaption">Caption of the OK button; the default OK (or Yes) caption when null.</param>
        /// <param name="cancelCaption">Caption of the Cancel button; the default Cancel (or No) caption when null.</param>
        /// <param name="isYesNo">Default captions read Yes and No instead of OK and Cancel.</param>
        /// <param name="title">Title of the dialog.</param>
        /// <param name="isMovable">The dialog may be dragged.</param>
        /// <param name="closeOnOk">Validate closes the window; when false it only runs OnOkCommand.</param>
        public OkCancelViewModel(T content = default(T), string okCaption = null, string cancelCaption = null, bool isYesNo = false, string title = null, bool isMovable = false, bool closeOnOk = true)
        {
            this.content = content;
            this.okCaption = okCaption ?? (isYesNo ? Resources.WPF_Shared_OkCancel_OkCaption_Yes : Resources.WPF_Shared_OkCancel_OkCaption);
            this.cancelCaption = cancelCaption ?? (isYesNo ? Resources.WPF_Shared_OkCancel_CancelCaption_No : Resources.WPF_Shared_OkCancel_CancelCaption);
            Title = title;
            IsMovable = isMovable;
            CloseOnOk = closeOnOk;
        }

        public T Content
        {
            get { return content; }
            set
            {
                content = value;
                OnPropertyChanged(nameof(Content));
            }
        }

        public string OkCaption
        {
            get { return okCaption; }
            set
            {
                okCaption = value;
                OnPropertyChanged(nameof(OkCaption));
            }
        }

        public string CancelCaption
        {
            get { return cancelCaption; }
            set
            {
                cancelCaption = value;
                OnPropertyChanged(nameof(CancelCaption));
            }
        }

        public string Title { get; set; }

        public bool IsMovable { get; set; }

        public bool CloseOnOk { get; set; }

        public ICommand OkCommand => okCommand ?? (okCommand = new RelayCommand<Window>(Validate, CanValidate));

        public ICommand CancelCommand => cancelCommand ?? (cancelCommand = new RelayCommand<Window>(Cancel));

        /// <summary>
        /// Runs the OK action from code, as the OK button does.
        /// </summary>
        public void OkCommandAsPublicMode(Window window)
        {
            if (CanValidate(window))
            {
                Validate(window);
            }
        }

        /// <summary>
        /// Runs OnOkCommand and, unless the result was already set, closes the window with
        /// DialogResult true.
        /// </summary>
        protected virtual void Validate(Window window)
        {
            OnOkCommand();
            if (!dialogResultSet && CloseOnOk)
            {
                dialogResultSet = true;
                CloseWindow(window, true);
            }
        }

        protected virtual bool CanValidate(Window window)
        {
            return true;
        }

        /// <summary>
        /// Closes the window with DialogResult false.
        /// </summary>
        public void Cancel(Window window)
        {
            CloseWindow(window, false);
        }

        protected virtual void OnOkCommand()
        {
        }

        private static void CloseWindow(Window window, bool result)
        {
            if (window == null)
            {
                return;
            }
            // Only a window shown with ShowDialog takes a DialogResult (setting it closes the
            // window); any other window is just closed.
            try
            {
                window.DialogResult = result;
            }
            catch (System.InvalidOperationException)
            {
                window.Close();
            }
        }
    }
}
