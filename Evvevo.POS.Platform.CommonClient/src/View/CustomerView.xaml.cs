/*
 * Hosts the customer view. One constructor sets the DataContext. The parameterless one leaves it
 * unset, so the value is inherited from the parent element.
 */
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for CustomerView.xaml
    /// </summary>
    public partial class CustomerView : UserControl
    {
        public CustomerView(Evvevo.POS.Platform.CommonClient.ViewModel.CustomerViewViewModel model)
        {
            this.DataContext = model;
            InitializeComponent();
        }
        public CustomerView()
        {
            InitializeComponent();
        }
    }
}
