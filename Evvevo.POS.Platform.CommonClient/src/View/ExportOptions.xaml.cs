using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ExportOptions.xaml
    /// </summary>
    public partial class ExportOptions : UserControl
    {
        /// <summary>
        /// Has no view model of its own; bindings depend on the inherited data context.
        /// </summary>
        public ExportOptions()
        {
            InitializeComponent();
        }
    }
}
