/*
 * Code-behind for the bill grid customization view; the constructor only builds the XAML tree.
 */
using Evvevo.POS.WPF.Shared.Helpers;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.BillGridCustomization.View
{
    /// <summary>
    /// Interaction logic for BillGridCustomization.xaml
    /// </summary>
    public partial class BillGridCustomization : UserControl
    {
        public BillGridCustomization()
        {
            InitializeComponent();
        }

    }
}
