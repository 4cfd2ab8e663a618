/*
 * Binds a register control to the RegisterLibViewModel it is given. With only an internal
 * constructor, it can be created only by code inside this assembly.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for RegisterLibView.xaml
    /// </summary>
    public partial class RegisterLibView : UserControl
    {
        internal RegisterLibView(RegisterLibViewModel registerLibViewModel)
        {            
            this.DataContext =registerLibViewModel;
            this.InitializeComponent();
        }                          
    }
}
