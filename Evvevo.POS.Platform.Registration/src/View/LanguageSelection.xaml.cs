/*
 * Binds a language selection control to the PersonalizeViewModel it is given, the same view model
 * type taken by ThemeSelection and ViewSelection.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for LanguageSelection.xaml
    /// </summary>
    public partial class LanguageSelection : UserControl
    {
        internal LanguageSelection(PersonalizeViewModel model)
        {
            InitializeComponent();
            this.DataContext = model;
        }
    }
}
