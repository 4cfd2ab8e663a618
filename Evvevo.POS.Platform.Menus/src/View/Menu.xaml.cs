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
            // Loads the XAML content: the main and general menu buttons of the MenuLibViewModel
            // it takes as DataContext.
            InitializeComponent();
        }
    }
}
