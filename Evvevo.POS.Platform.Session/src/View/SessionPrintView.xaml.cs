/*
 * Displays a SessionReportViewModel through XAML bindings, with no behaviour beyond setting the
 * data context.
 */
using Evvevo.POS.Platform.Session.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Session.View
{
    /// <summary>
    /// Interaction logic for SessionPrintView.xaml
    /// </summary>
    public partial class SessionPrintView : UserControl
    {
        public SessionPrintView(SessionReportViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }
    }
}
