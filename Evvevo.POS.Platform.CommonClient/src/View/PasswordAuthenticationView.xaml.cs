/*
 * Hosts the sign-in form, taking the caller's view model as its data context before the XAML is
 * built, and puts keyboard focus on the UserName field once the control has loaded.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.WPF.Shared.Helpers;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for PasswordAuthenticationView.xaml
    /// </summary>
    public partial class PasswordAuthenticationView : UserControl
    {
        #region Constructor
        /// <summary>
        /// Constructor for this View
        /// </summary>
        public PasswordAuthenticationView(PasswordAuthenticationViewModel passwordAuthenticationViewModel)
        {
            DataContext = passwordAuthenticationViewModel;
            InitializeComponent();
        }
        #endregion

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Sets both keyboard focus and this scope's focused element, so typing goes straight
            // into UserName.
            UserName.Focus();
            UserName.Focusable = true;
            Keyboard.Focus(UserName);
            FocusManager.SetFocusedElement(this, UserName);
        }
    }
}
