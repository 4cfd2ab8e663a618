using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for AddVerticalItemView.xaml: the vertical item's editor (e.g. the
    /// doctor's) with OK and Cancel.
    /// </summary>
    public partial class AddVerticalItemView : UserControl
    {
        public AddVerticalItemView(AddVerticalItemViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }
    }
}
