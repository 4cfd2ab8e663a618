using Evvevo.POS.Platform.Session.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Session.View.Session
{
    /// <summary>
    /// Interaction logic for SessionUnauthorizedAccess.xaml
    /// </summary>
    public partial class SessionUnauthorizedAccess : UserControl
    {
        public SessionUnauthorizedAccess(SessionViewModel sessionViewModel)
        {
            // This screen uses SessionViewModel, so its retry command binds to the same model as
            // the other session screens.
            DataContext = sessionViewModel;
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Set the focus on "Try again" button once open unauthorized access screen
            TryagainButton.Focus();
        }
    }
}
