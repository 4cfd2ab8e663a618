/*
 * Checks the password typed into an OK/Cancel dialog against the chosen salesman's password. The
 * OK command passes the dialog window to CanValidate. On a match, the window closes first, then
 * the cart is bound to that salesman. When a bill is being edited, the rep code is also set from
 * the salesman's UserId.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using System;
using System.Reflection;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows.Input;
using System.Windows;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SalesManPasswordViewModel : OkCancelViewModel<SalesManViewModel>
    {
        private ICommand okCommand;
        
        private Window window;

        private string password;

        public ICommand OkCommand
        {
            get
            {
                // The command is created on first read and reused, so every binding gets the same
                // instance.
                return okCommand ?? (okCommand = new RelayCommand<Window>(CanValidate));
            }
        }

        public SalesManPasswordViewModel(SalesManViewModel model) : base(model)
        {
            Content = model;
            Model = model;
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public SalesManViewModel Model
        {
            get;
            set;
        }

        /// <summary>
        /// async void, so the command returns before the cart binding finishes; exceptions are
        /// caught here instead.
        /// </summary>
        protected async void CanValidate(Window w)
        {
            try
            {
                window = w;

                if (string.IsNullOrEmpty(Password))
                {
                    AlertHelper.PasswordEmptyMessage();
                }
                else if (Password!= Model.SalesMan.Password)
                {
                    AlertHelper.InvalidPassword();
                }
                else if (Password == Model.SalesMan.Password)
                {
                    if (window != null)
                    {
                        // The dialog closes before the cart is bound, and the field is cleared
                        // after closing.
                        window.Close();
                        window = null;
                    }
                    await Model.BindViewCart(Model.SalesMan);
                    if (Model.Model.CartSegment.IsBillEdit)
                    {
                        // Convert.ToInt32 throws for a non-numeric UserId, and the catch then
                        // shows the empty-password alert and logs the error.
                        Model.SetRepCode(Convert.ToInt32(Model.SalesMan.UserId));
                    }
                }
            }
            catch (Exception e)
            {
                AlertHelper.PasswordEmptyMessage();
                Core.Exceptions.Log.Error(e, MethodBase.GetCurrentMethod());
            }
        }
    }
}
