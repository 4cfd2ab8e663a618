/*
 * Binds a view selection control to the PersonalizeViewModel it is given, the type also used by
 * LanguageSelection and ThemeSelection.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for ViewSelection.xaml
    /// </summary>
    public partial class ViewSelection : UserControl
    {
        internal ViewSelection(PersonalizeViewModel model)
        {
            InitializeComponent();
            this.DataContext = model;
        }
    }
}
