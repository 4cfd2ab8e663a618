/*
 * Touch layout for a SalesManViewModel: the model becomes the DataContext before
 * InitializeComponent builds the controls and their bindings.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesManViewTouch.xaml
    /// </summary>
    public partial class SalesManViewTouch : UserControl
    {
        public SalesManViewTouch(SalesManViewModel model)
        {
            this.DataContext = model;
            InitializeComponent();
        }

    }
}
