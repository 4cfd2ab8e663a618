/*
 * Code-behind for the payment terminal settings view. Hyperlink navigation requests are opened
 * through Process.Start instead of WPF navigation.
 */
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for PaymentTerminalView.xaml
    /// </summary>
    public partial class PaymentTerminalView : UserControl
    {
        public PaymentTerminalView(PaymentTerminalViewModel paymentTerminalViewModel)
        {
            InitializeComponent();
            DataContext = paymentTerminalViewModel;
        }

        private void Navigate(object sender, RequestNavigateEventArgs e)
        {
            // Empty link targets are ignored, but the event is still marked handled below.
            if (!string.IsNullOrEmpty(e.Uri.OriginalString))
            {
                // A target containing "logs" opens only when that directory exists, so a missing
                // log folder does nothing. Any other target is always started.
                if (!e.Uri.OriginalString.Contains("logs") || Directory.Exists(e.Uri.OriginalString))
                {
                    Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
                }
            }
            // Setting Handled stops WPF from trying to navigate itself.
            e.Handled = true;
        }
    }
}
