/*
 * Binds a country selection control to the CountrySelectionLibViewModel it is given. Having only
 * an internal constructor, it can be created only by code in this assembly.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for CountrySelectionLibView.xaml
    /// </summary>
    public partial class CountrySelectionLibView : UserControl
    {
        internal CountrySelectionLibView(CountrySelectionLibViewModel model)
        {
            this.InitializeComponent();
            this.DataContext = model;
        }                                
    }
}
