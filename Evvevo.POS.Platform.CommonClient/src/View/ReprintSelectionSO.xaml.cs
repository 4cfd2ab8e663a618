/*
 * Code-behind for a UserControl that takes a ReprintSOSelectionViewModel as its data context and
 * then loads its markup, leaving all further behaviour to bindings.
 */
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Sales.View;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintSelectionSO.xaml
    /// </summary>
    public partial class ReprintSelectionSO : UserControl
    {
        public ReprintSelectionSO(ReprintSOSelectionViewModel model)
        {
            this.DataContext = model;
            this.InitializeComponent();
        }
    }
}
