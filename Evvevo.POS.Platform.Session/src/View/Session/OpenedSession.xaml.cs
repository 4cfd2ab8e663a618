/*
 * Binds the opened-session markup to a SessionViewModel and gives its root element keyboard focus
 * once it loads.
 */
using Evvevo.POS.Platform.Session.ViewModel;

namespace Evvevo.POS.Platform.Session.View.Session
{
    /// <summary>
    /// Interaction logic for OpenedSession.xaml
    /// </summary>
    public partial class OpenedSession
    {
        public OpenedSession(SessionViewModel sessionViewModel)
        {
            DataContext = sessionViewModel;
            InitializeComponent();
        }

        private void OpenedSessionView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The root must be focusable before Keyboard.Focus can take effect. A null
            // FocusVisualStyle hides the focus rectangle.
            OpenedSessionView.Focusable = true;
            OpenedSessionView.FocusVisualStyle = null;
            System.Windows.Input.Keyboard.Focus(OpenedSessionView);
        }
    }
}
