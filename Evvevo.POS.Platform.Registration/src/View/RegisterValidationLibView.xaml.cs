/*
 * Validation control bound to the RegisterValidationLibViewModel it is given. Its loaded handler
 * moves keyboard focus into the OneTimePassword field, so input can begin without a click.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for RegisterValidationLibView.xaml
    /// </summary>
    public partial class RegisterValidationLibView : UserControl
    {
        internal RegisterValidationLibView(RegisterValidationLibViewModel model)
        {
            this.InitializeComponent();
            this.DataContext = model;
        }

        /// <summary>
        /// The control is made focusable first because Keyboard.Focus does not take effect on an
        /// element that cannot take focus.
        /// </summary>
        internal void RegisterValidationViewLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            OneTimePassword.Focus();
        }        
    }
}
