using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Menus.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Menus.View
{
    public partial class Menu:UserControl
    {
        public Menu()
        {
            // Loads the XAML content, which is an empty Grid.
            InitializeComponent();
        }
    }
}
