/*
 * Binds a register product control to the RegisterProductLibViewModel it is given. The data
 * context is set after InitializeComponent, so the bindings re-evaluate once it arrives.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for RegisterProductLibView.xaml
    /// </summary>
    public partial class RegisterProductLibView : UserControl
    {
        internal RegisterProductLibView(RegisterProductLibViewModel model)
        {
            this.InitializeComponent();
            this.DataContext = model;
        }
    }
}
