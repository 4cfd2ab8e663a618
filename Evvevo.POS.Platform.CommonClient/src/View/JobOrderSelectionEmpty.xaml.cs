using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for JobOrderSelectionEmpty.xaml
    /// </summary>
    public partial class JobOrderSelectionEmpty : UserControl
    {
        /// <summary>
        /// Construct the JobOrderSelectionEmpty control and bind controls.
        /// </summary>
        public JobOrderSelectionEmpty()
        {
            // No view model is passed in, so this view only shows what its markup declares.
            InitializeComponent();
        }
    }
}
