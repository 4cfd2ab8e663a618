/*
 * Hosts the customer outstanding view, using the given view model as DataContext, which is set
 * after the XAML is loaded.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for CustomerOutstandView.xaml
    /// </summary>
    public partial class CustomerOutstandView : UserControl
    {
        public CustomerOutstandView(CustomerOutstandViewModel customerOutstandViewViewModel)
        {
            InitializeComponent();
            this.DataContext = customerOutstandViewViewModel;
        }
    }
}
