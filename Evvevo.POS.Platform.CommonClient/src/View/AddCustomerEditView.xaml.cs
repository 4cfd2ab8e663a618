using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for AddCustomerEditView.xaml: the customer plug-in's editor (add or edit
    /// customer) with OK and Cancel.
    /// </summary>
    public partial class AddCustomerEditView : UserControl
    {
        public AddCustomerEditView(AddCustomerEditViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }
    }
}
