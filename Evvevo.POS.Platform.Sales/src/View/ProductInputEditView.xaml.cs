using System.Windows.Controls;
using Evvevo.POS.Platform.Sales.ViewModel;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for ProductInputEditView.xaml: the product input plug-in's content with
    /// OK and Cancel.
    /// </summary>
    public partial class ProductInputEditView : UserControl
    {
        public ProductInputEditView(ProductInputEditViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }
    }
}
