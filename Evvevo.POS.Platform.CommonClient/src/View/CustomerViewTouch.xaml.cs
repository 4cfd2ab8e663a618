/*
 * Customer view control for touch layouts. One constructor binds a CustomerViewViewModel before
 * loading the XAML; the other sets no DataContext of its own.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for CustomerViewTouch.xaml
    /// </summary>
    public partial class CustomerViewTouch : UserControl
    {
        public CustomerViewTouch(CustomerViewViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }

        public CustomerViewTouch()
        {
            InitializeComponent();
        }
    }
}
