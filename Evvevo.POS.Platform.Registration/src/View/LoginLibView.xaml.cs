/*
 * Login control whose data context is the LoginViewModel held by the main view model, not the main
 * view model itself. Once loaded, it activates the app through the client bridge and puts keyboard
 * focus on the user name box.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for LoginLibView.xaml
    /// </summary>
    public partial class LoginLibView : UserControl
    {
        internal LoginLibView(MainRegisterLibViewModel model)
        {
            this.InitializeComponent();
            this.DataContext = model.LoginViewModel;
        }

        /// <summary>
        /// Requires DataContext to be a LoginLibViewModel. Focusable must be set first, or
        /// Keyboard.Focus on this control has no effect.
        /// </summary>
        internal void LoginViewLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            (this.DataContext as LoginLibViewModel).Model.RegisterToClientBridge.ActivateAppForLogin();
            this.Focusable = true;
            Keyboard.Focus(this);
            UserName.Focus();
        }
    }
}
