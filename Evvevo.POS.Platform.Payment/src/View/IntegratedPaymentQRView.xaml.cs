/*
 * Code-behind for the integrated payment QR control. The view-model constructor binds the model
 * and registers the checkStatus and cancelTask shortcuts taken from the sales view bindings. On
 * load it hooks the host window's Closing event, so the window stays open until the view model
 * reports IsIntegratedWindowClosed. SetFocus moves keyboard focus to the cancel button.
 */
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.ViewModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for IntegratedPaymentQRView.xaml
    /// </summary>
    public partial class IntegratedPaymentQRView : UserControl
    {
        public IntegratedPaymentQRView(IntegratedPaymentQRViewModel model)
        {
            InitializeComponent();
            this.DataContext = model;
            this.Loaded += UserControl1_Loaded;
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Content, "Evvevo.POS.Client.View.SalesView", true, new List<string>() { "checkStatus", "cancelTask" }));
        }

        /// <summary>
        /// Builds the XAML only, with no data context, shortcuts or Loaded handler, so the closing
        /// check is never attached.
        /// </summary>
        public IntegratedPaymentQRView() {
            InitializeComponent();
        }

        private void UserControl1_Loaded(object sender, RoutedEventArgs e)
        {
            Window win = Window.GetWindow(this);
            win.Closing += WindowClosing;
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            IntegratedPaymentQRViewModel model = (IntegratedPaymentQRViewModel)DataContext;

            // Cancels any close attempt until the view model marks the integrated window as
            // closed.
            if(!model.IsIntegratedWindowClosed)
                e.Cancel=true;
        }

        public void SetFocus()
        {
            CancellTransaction.Focusable=true;
            CancellTransaction.Focus();
            Keyboard.Focus(CancellTransaction);
        }
    }
}
