/*
 * Third-party registration control bound to the ThirdPartyRegistrationLibViewModel it is given.
 * Its loaded handler gives keyboard focus to the control itself.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for ThirdPartyRegistrationLibView.xaml
    /// </summary>
    public partial class ThirdPartyRegistrationLibView : UserControl
    {
        internal ThirdPartyRegistrationLibView(ThirdPartyRegistrationLibViewModel model)
        {
            this.DataContext = model;
            this.InitializeComponent();
        }

        /// <summary>
        /// Focus lands on the control as a whole, not on any field inside it. Focusable must be
        /// true first, or Keyboard.Focus does nothing.
        /// </summary>
        internal void RegistrationViewLoaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
        }        
    }
}
