/*
 * Code-behind for the empty sales-return selection view; it only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class SalesReturnSelectionEmpty : UserControl
    {
        public SalesReturnSelectionEmpty()
        {
            InitializeComponent();
        }
    }
}
