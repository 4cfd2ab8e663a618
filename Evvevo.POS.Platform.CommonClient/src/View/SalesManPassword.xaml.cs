/*
 * Password entry bound to a SalesManPasswordViewModel. On load it takes keyboard focus and moves
 * it into the password box, and each password change is copied into the view model.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesManPassword.xaml
    /// </summary>
    public partial class SalesManPassword : UserControl
    {
        public SalesManPassword(SalesManPasswordViewModel salesManPasswordViewModel)
        {
            this.DataContext = salesManPasswordViewModel;
            InitializeComponent();
        }

        private void SalesManPasswordTextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Focusable = true;
            Keyboard.Focus(this);
            // Focusable is set first because Keyboard.Focus only works on focusable elements.
            PassWordBox.Focus();
        }

        private void PassWordBox_PasswordChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // PasswordBox.Password is not a dependency property and cannot be data-bound, so it is
            // pushed to the view model by hand.
            if (DataContext != null)
            {
                (DataContext as SalesManPasswordViewModel).Password = (sender as PasswordBox).Password;
            }
        }
    }
}
