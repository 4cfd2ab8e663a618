/*
 * Shows the session report bound to a SessionReportViewModel and gives the report element keyboard
 * focus once it loads.
 */
using Evvevo.POS.Platform.Session.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Session.View
{
    /// <summary>
    /// Interaction logic for SessionReport.xaml
    /// </summary>
    public partial class SessionReport : UserControl
    {
        public SessionReport(SessionReportViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }

        private void SessionReportView_Loaded(object sender, RoutedEventArgs e)
        {
            // Making the element focusable and clearing its focus visual style lets it take
            // keyboard focus without drawing a focus rectangle.
            SessionReportView.Focusable = true;
            SessionReportView.FocusVisualStyle = null;
            Keyboard.Focus(SessionReportView);
        }
    }
}
