/*
 * Displays its XAML layout bound to the given ReprintViewModel, which is set as DataContext before
 * InitializeComponent creates the bindings.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesOrderMode.xaml
    /// </summary>
    public partial class SalesOrderMode : UserControl
    {
        public SalesOrderMode(ReprintViewModel model)
        {
            this.DataContext = model;
            InitializeComponent();
        }
    }
}
