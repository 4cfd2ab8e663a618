using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for FooterView.xaml
    /// </summary>
    public partial class FooterView : UserControl
    {
        /// <summary>
        /// Content and bindings come entirely from the XAML and inherited data context.
        /// </summary>
        public FooterView()
        {
            InitializeComponent();
        }
    }
}
