/*
 * Displays a bill's details, binding the given BillDetailViewModel as DataContext before the XAML
 * content is built.
 */
#region

using Evvevo.POS.Platform.CommonClient.ViewModel;

#endregion

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for BillDetailView.xaml
    /// </summary>
    public partial class BillDetailView
    {
        #region Constructor

        public BillDetailView(BillDetailViewModel billDetailViewModel)
        {
            DataContext = billDetailViewModel;
            InitializeComponent();
        }

        #endregion
    }
}
