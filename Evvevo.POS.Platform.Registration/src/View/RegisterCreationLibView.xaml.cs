/*
 * Binds a register creation control to the RegisterCreationLibViewModel it is given. It sets the
 * view model before InitializeComponent, so bindings created by the markup resolve immediately.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for RegisterCreationLibView.xaml
    /// </summary>
    public partial class RegisterCreationLibView : UserControl
    {
        internal RegisterCreationLibView(RegisterCreationLibViewModel registerCreationViewModel)
        {
            this.DataContext = registerCreationViewModel;
            this.InitializeComponent();
        }        
    }
}
