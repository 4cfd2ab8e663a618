using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReceiptsSearchView.xaml
    /// </summary>
    public partial class ReceiptsSearchView : UserControl
    {
        #region Constructor
        /// <summary>
        /// Constructor for this View
        /// </summary>
        public ReceiptsSearchView()
        {
            // This view takes no model and gets its DataContext from where it is placed.
            InitializeComponent();
        }
        #endregion
    }
}
