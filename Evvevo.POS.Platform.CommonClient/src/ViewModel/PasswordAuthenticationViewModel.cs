/*
 * Backs a username-and-password dialog opened over a sales view model. It copies the sales view
 * model's virtual keyboard preference and shows that view model as its content. Validation passes
 * only when both the user name and the attached view's password box hold text, and cancelling
 * reuses the window captured during validation.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using System.Windows;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Platform.CommonClient.View;
    using Evvevo.POS.Platform.CommonClient.ViewModel;
    using Evvevo.POS.WPF.Shared.ViewModel;

    public class PasswordAuthenticationViewModel : OkCancelViewModel<SalesViewModel>
    {
        private string userName;

        private bool isVirtualKeyBoardRequired;

        public PasswordAuthenticationViewModel(SalesViewModel salesViewModel)
            : base(salesViewModel, null, null, true, null, false, true)
        {
            this.IsVirtualKeyBoardRequired = salesViewModel.IsVirtualKeyBoardRequired;
            this.Content = salesViewModel;
        }

        public PasswordAuthenticationView PasswordAuthenticationView { get; set; }

        public Window window { get; set; }

        public bool IsVirtualKeyBoardRequired
        {
            get
            {
                return this.isVirtualKeyBoardRequired;
            }

            set
            {
                this.isVirtualKeyBoardRequired = value;
                this.OnPropertyChanged("IsVirtualKeyBoardRequired");
            }
        }

        public string UserName
        {
            get
            {
                return this.userName;
            }

            set
            {
                this.userName = value;
                this.OnPropertyChanged("UserName");
            }
        }

        /// <summary>
        /// Passes the window captured by CanValidate to the base Cancel, so the window stays null
        /// until CanValidate has been called with a non-null window.
        /// </summary>
        public void InvokeCancelAction()
        {
            base.Cancel(this.window);
        }

        /// <summary>
        /// A non-null window replaces the stored one, while a null argument keeps the previously
        /// captured window.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            if (w != null)
            {
                this.window = w;
            }

            // The password comes from the attached view's password box rather than a bound
            // property; if the view or its box is not set, the null-conditional chain gives null
            // and validation returns false.
            return !string.IsNullOrEmpty(this.UserName) && (!string.IsNullOrEmpty(this.PasswordAuthenticationView?.Password?.Password));
        }
    }
}
