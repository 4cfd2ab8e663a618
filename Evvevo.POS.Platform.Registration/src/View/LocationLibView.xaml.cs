/*
 * Binds a location control to the LocationLibViewModel it is given. The view model is set before
 * InitializeComponent, so bindings created by the markup find it at once.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for LocationLibView.xaml
    /// </summary>
    public partial class LocationLibView : UserControl
    {
        internal LocationLibView(LocationLibViewModel locationViewModel)
        {
            this.DataContext = locationViewModel;
            this.InitializeComponent();
        }                    
    }
}
