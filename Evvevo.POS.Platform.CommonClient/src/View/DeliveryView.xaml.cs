/*
 * Delivery view control that takes the DeliveryViewModel as its DataContext, set before
 * InitializeComponent so XAML bindings resolve against it immediately.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for DeliveryView.xaml
    /// </summary>
    public partial class DeliveryView : UserControl
    {
        public DeliveryView(DeliveryViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }
    }
}
