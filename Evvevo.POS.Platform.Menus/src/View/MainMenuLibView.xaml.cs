/*
 * Main menu host view, bound to the shared MainMenusLibViewModel instance.
 */
using Evvevo.POS.Platform.Menus.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Menus.View
{
    public partial class MainMenuLibView:UserControl
    {
        public MainMenuLibView()
        {
            // Set before InitializeComponent so that XAML bindings resolve against it.
            DataContext = MainMenusLibViewModel.Instance;
            InitializeComponent();
        }
    }
}
