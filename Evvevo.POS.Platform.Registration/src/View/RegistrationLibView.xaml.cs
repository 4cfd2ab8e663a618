/*
 * Registration control bound to the RegistrationLibViewModel it is given. When loaded, it takes
 * keyboard focus and then places it on the MobileNumber field.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for RegistrationLibView.xaml
    /// </summary>
    public partial class RegistrationLibView : UserControl
    {
        internal RegistrationLibView(RegistrationLibViewModel model)
        {            
            this.DataContext = model;
            this.InitializeComponent();
        }       
       
        /// <summary>
        /// Focusable is set before Keyboard.Focus because a non-focusable control cannot receive
        /// it. MobileNumber then takes focus itself.
        /// </summary>
        public void RegistrationViewLoaded(object sender, RoutedEventArgs e)
        {            
            this.Focusable = true;
            Keyboard.Focus(this);
            MobileNumber.Focus();
        }
    }
}
