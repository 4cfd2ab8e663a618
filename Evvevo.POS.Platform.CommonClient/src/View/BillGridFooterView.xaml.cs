/*
 * Code-behind for the bill grid footer control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class BillGridFooterView : UserControl
    {
        public BillGridFooterView()
        {
            InitializeComponent();
        }
    }
}
