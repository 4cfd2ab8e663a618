/*
 * Binds a theme selection control to the PersonalizeViewModel it is given, the type also taken by
 * LanguageSelection and ViewSelection.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for ThemeSelection.xaml
    /// </summary>
    public partial class ThemeSelection : UserControl
    {
        internal ThemeSelection(PersonalizeViewModel model)
        {
            InitializeComponent();
            this.DataContext = model;
        }
    }
}
