/*
 * Hosts the classic customer view, setting the given view model as DataContext before the XAML
 * components are initialized.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for CustomerViewClassic.xaml
    /// </summary>
    public partial class CustomerViewClassic : UserControl
    {
        public CustomerViewClassic(Evvevo.POS.Platform.CommonClient.ViewModel.CustomerViewViewModel model)
        {
            this.DataContext = model;
            InitializeComponent();
        }
    }
}
