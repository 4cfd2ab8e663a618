/*
 * Code-behind for the payment link control. The constructor binds the view model and adds the
 * checkStatus and CancelTransaction shortcuts from the PayuIntegrationView bindings, which it
 * looks up through the model's nested Content. On load, focus goes to the mobile number box;
 * SetFocus moves it to the cancel button.
 */
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for PaymentLinkView.xaml
    /// </summary>
    public partial class PaymentLinkView : UserControl
    {
        public PaymentLinkView(PaymentLinkViewModel payuIntegrationViewModel)
        {
            InitializeComponent();
            this.DataContext = payuIntegrationViewModel;
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(payuIntegrationViewModel.Content.Content, "Evvevo.POS.Platform.Payment.View.PayuIntegrationView", true, new List<string>() { "checkStatus", "CancelTransaction" }));
        }

        public void SetFocus()
        {
            CancelStatus.Focusable = true;
            CancelStatus.Focus();
        }

        private void PayU_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            this.PayuMobileNo.Focus();
        }

        private void PayuMobileNo_DropDownOpened(object sender, EventArgs e)
        {
            // When the view model has no mobile numbers, the dropdown is shut at once and its
            // maximum height is set to zero, so an empty list never shows.
            if (this.DataContext != null && this.DataContext is PaymentLinkViewModel model && !model.MobileNumber.Any()) {
                PayuMobileNo.IsDropDownOpen = false;
                PayuMobileNo.MaxDropDownHeight = 0;
            }
        }
    }
}
