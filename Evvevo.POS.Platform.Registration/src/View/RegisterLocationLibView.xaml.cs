/*
 * Binds a register location control to the RegisterLocationLibViewModel it is given. The view
 * model is assigned before InitializeComponent, so the markup's bindings find it as they are
 * created.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for RegisterLocationLibView.xaml
    /// </summary>
    public partial class RegisterLocationLibView : UserControl
    {
        internal RegisterLocationLibView(RegisterLocationLibViewModel locationViewModel)
        {
            this.DataContext = locationViewModel;
            this.InitializeComponent();
        }                
    }
}
