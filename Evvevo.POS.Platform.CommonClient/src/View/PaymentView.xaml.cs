/*
 * Presents the payment screen for a sale, using a PaymentPageViewModel over the given
 * SalesViewModel as its data context. It takes its keyboard shortcuts from the sales view's
 * "Payments" and "PaymentShortcut" bindings. A tunnelling key handler passes each key to the
 * payment library view model, cancels on Escape, and lets Shift+Up/Down cycle through the tender
 * list. SetFirstElementFocus decides which control gets focus after loading, after a list click,
 * and after cycling. The right panel's margin follows whether the scroll viewer shows a vertical
 * scrollbar.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Payment.View;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for PaymentView.xaml
    /// </summary>
    public partial class PaymentView : UserControl
    {
        /// <summary>
        /// Together with FocusElementType, names the child that SetFirstElementFocus looks up to
        /// focus; when nothing matches, focus stays on PaymentEdit.
        /// </summary>
        public string FocusPropertyName { get; set; }

        public Type FocusElementType { get; set; }

        #region Constructor
        /// <summary>
        /// Constructs the payment view based upon the sales view model
        /// </summary>
        /// <param name="model">This instance is of type SalesViewModel</param>
        public PaymentView(SalesViewModel model)
        {
            this.Content = model;
            model.TotalViewModel.SetVisibilityForSalesSummaryHeader = Visibility.Collapsed;
            model.PaymentViewModel.PaymentLibViewModel.SetMinWidthForPanel();
            if (model?.PaymentViewModel != null)
            {
                this.PaymentViewModel = model.PaymentViewModel;
                model.PaymentViewModel.PaymentLibraryAccess.IsExpressTender = AppSettings.WebReporter.ConfigurationFactory.RestrictSplitTender;
            }
            String viewName = "Evvevo.POS.Client.View.SalesView";
            // Bindings are requested under the sales view's name, so payment shortcuts match the
            // ones configured for that view.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model.Model, viewName, true, new List<string> { "Payments", "PaymentShortcut" }, true));
            // CloseOnEscape casts DataContext back to PaymentPageViewModel to cancel, so this must
            // stay that type.
            this.DataContext = new PaymentPageViewModel(model);
            InitializeComponent();
            // PreviewKeyDown tunnels, so this handler sees keys before any child control inside
            // the view.
            this.PreviewKeyDown += new KeyEventHandler(CloseOnEscape);
        }
        #endregion

        public Evvevo.POS.Platform.CommonClient.ViewModel.PaymentViewModel PaymentViewModel { get; set; }

        public ListBoxItem SelectedList { get; set; }

        public int SelectedIndex { get; set; }

        #region Key down events
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            // Every key is recorded on the library view model first, whichever branch follows.
            this.PaymentViewModel.PaymentLibViewModel.Modifiers = e.KeyboardDevice.Modifiers;
            this.PaymentViewModel.PaymentLibViewModel.KeyPressed = e.Key;
            if (e.Key == Key.Escape)
            {
                PaymentPageViewModel model = this.DataContext as PaymentPageViewModel;
                model.Cancel(true);
            }
            else if(e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Left)
            {
                int index = Payment.SelectedIndex;
                this.SelectedList =(ListBoxItem) this.Payment.ItemContainerGenerator.ContainerFromIndex(index);
                this.SelectedList?.Focus();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down)
            {                
                // Finds the current tender in AvailableTypes by CustomTypeId and moves forward,
                // wrapping at the end; e.g. with 3 types and the tender at index 2, 2+1 < 3 fails,
                // so the selection returns to 0.
                int selectedIndex = PaymentViewModel.PaymentLibViewModel.AvailableTypes.ToList().FindIndex(a => a.CustomTypeId == this.PaymentViewModel.PaymentLibViewModel.SelectedTenderPayment.CustomTypeId);
                if (selectedIndex + 1 < this.PaymentViewModel.PaymentLibViewModel.AvailableTypes.Count())
                {
                    Payment.SelectedIndex += 1;
                }
                else
                {
                    Payment.SelectedIndex = 0;
                }
                MoveScrollIntoView();
                SetFirstElementFocus();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up)
            {
                // Moves back one tender. At index 0 it wraps by setting the view model's tender to
                // the last available type; e.g. 0-1 = -1 fails the check.
                int selectedIndex = PaymentViewModel.PaymentLibViewModel.AvailableTypes.ToList().FindIndex(a => a.CustomTypeId == this.PaymentViewModel.PaymentLibViewModel.SelectedTenderPayment.CustomTypeId);
                
                if ((selectedIndex - 1) >= 0)
                {
                    Payment.SelectedIndex -= 1;
                }
                else
                {
                    Payment.SelectedIndex = 0;                    
                    this.PaymentViewModel.PaymentLibViewModel.SelectedTenderPayment = this.PaymentViewModel?.PaymentLibViewModel?.AvailableTypes.Last();
                }
                MoveScrollIntoView();
                SetFirstElementFocus();
            }
        }

        public void MoveScrollIntoView()
        {
            // Scrolls the first selected item into view and does nothing when there is no
            // selection.
            if (Payment.SelectedItems?.Count > 0)
            {
                int index = Payment.Items.IndexOf(Payment.SelectedItems[0]);
                Payment.ScrollIntoView(Payment.Items.GetItemAt(index));
            }
        }

        public void PaymentViewLoaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            SetFirstElementFocus();
        }
        #endregion

        /// <summary>
        /// PaymentEdit gets focus first as a fallback. The named child found by FocusPropertyName
        /// and FocusElementType takes over if it exists. SelectCustomer wins last whenever its grid
        /// is visible, so the order of these steps decides where focus ends up.
        /// </summary>
        public void SetFirstElementFocus()
        {
            PaymentEdit.Focus();
            PaymentEdit.Focusable = true;
            var control = Evvevo.POS.WPF.Shared.Helpers.ElementFinder.FindChildDynamicallyByName(this, FocusPropertyName, FocusElementType) as IInputElement;
            if (control != null)
            {
                control.Focus();
                control.Focusable = true;
                Keyboard.Focus(control);
                FocusManager.SetFocusedElement(this, control);
            }
            if(Select_Customer_Grid.Visibility==Visibility.Visible)
            {
                SelectCustomer.Focus();
                SelectCustomer.Focusable = true;
            }
        }

        /// <summary>
        /// Takes keyboard focus into this view, then moves it to the submit button.
        /// </summary>
        public void IsSubmitFocus()
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            SubmitPayButton.Focus();
        }

        private void TotalView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Raises a copy of the wheel event on the outer ScrollViewer, so wheeling over the
            // total panel scrolls the whole page.
            MouseWheelEventArgs eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = MouseWheelEvent;
            this.ScrollViewer.RaiseEvent(eventArg);
        }

        private void Payment_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SetFirstElementFocus();
        }

        private void Payment_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marks Up and Down as handled unless Control is held, so the list does not move its
            // own selection. Because preview events tunnel inward, CloseOnEscape has already
            // handled the Shift variants.
            if (e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Up || 
                e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Down)
            {
                e.Handled = true;
            }
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer;
            if ((scrollViewer = (e.OriginalSource as ScrollViewer)) != null)
            {
                // Right margin is 0 while the vertical scrollbar shows and -7 when it is hidden.
                if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                {
                    PaymentViewModel.PaymentLibViewModel.PaymentRightPanelMargin = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    PaymentViewModel.PaymentLibViewModel.PaymentRightPanelMargin = new Thickness(0, 0, -7, 0);
                }
            }
        }

    }
}
