/*
 * Shows the About screen bound to an AboutViewModel and opens clicked hyperlinks through the
 * operating system shell.
 */
using Evvevo.POS.Platform.Menus.ViewModel;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Evvevo.POS.Platform.Menus.View
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView:UserControl
    {
        public AboutView(AboutViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }

        private void Navigate(object sender, RequestNavigateEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Uri.OriginalString))
            {
                // Links containing "logs" open only when that path exists as a directory; all
                // other non-empty links open directly.
                if (!e.Uri.OriginalString.Contains("logs") || System.IO.Directory.Exists(e.Uri.OriginalString)) 
                {
                    Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                }
            }

            // Marks the event handled even when nothing was started, which stops its routing.
            e.Handled = true;
        }
    }
}
