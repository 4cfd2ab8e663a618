/*
 * Code-behind for the integrated terminal selection control; it builds the XAML and then sets the
 * given selection view model as the data context for its bindings.
 */
using Evvevo.POS.Platform.Payment.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for IntegratedTerminalSelection.xaml
    /// </summary>
    public partial class IntegratedTerminalSelection : UserControl
    {
        public IntegratedTerminalSelection(IntegratedTerminalSelectionViewModel model)
        {
            InitializeComponent();
            this.DataContext = model;
        }
    }
}
