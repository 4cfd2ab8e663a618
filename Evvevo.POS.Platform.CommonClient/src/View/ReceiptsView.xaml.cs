/*
 * Hosts the receipts screen for a ReceiptsViewModel. Before the markup loads, the constructor
 * marks the payment library for express tender, collapses the sales summary header and adds
 * keyboard shortcuts taken from the sales view's bindings. On load, OnFocus gives keyboard focus
 * to the control and then hands focus to the receipt search view model. FindVisualChild is a
 * general depth-first search of the visual tree.
 */
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReceiptsView.xaml
    /// </summary>
    public partial class ReceiptsView : UserControl
    {
        public ReceiptsView(ReceiptsViewModel receiptViewModel)
        {
            DataContext = receiptViewModel;
            // Each model step is null-checked, so a missing payment or total view model just skips
            // its setting.
            if(receiptViewModel?.Model?.PaymentViewModel != null)
            {
                receiptViewModel.Model.PaymentViewModel.PaymentLibraryAccess.IsExpressTender = true;
            }            

            if (receiptViewModel != null && receiptViewModel.Model != null && receiptViewModel.Model.TotalViewModel != null)
            {
                receiptViewModel.Model.TotalViewModel.SetVisibilityForSalesSummaryHeader = Visibility.Collapsed;
            }

            if(receiptViewModel != null)
            {
                // Shortcuts are looked up under the sales view's key with the four listed command
                // names, and they are added before InitializeComponent.
                InputBindings.AddRange(ShortcutBindings.GetBindingCollection(receiptViewModel.Model.Model, "Evvevo.POS.Client.View.SalesView", false, new List<string>() { "Customer", "CashDrawer", "receiptsClear", "selectCustomer" }, true, false));
            }
           
            InitializeComponent();
        }

        public void ReceiptViewLoaded(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is ReceiptsViewModel)
            {
                OnFocus();
            }
        }

        public void OnFocus()
        {
            // The control is made focusable so Keyboard.Focus can take it; the search view model's
            // Focus then runs only when the data context is a ReceiptsViewModel.
            Focusable = true;
            Keyboard.Focus(this);
            ReceiptsViewModel viewModel;
            if (this.DataContext != null && (viewModel = this.DataContext as ReceiptsViewModel) != null)
            {
                viewModel?.ReceiptSearchViewModel?.Focus();
            }
        }

        public void OnKeyboadFocus()
        {
            Focusable = true;
            Keyboard.Focus(this);
        }

        public T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // Each child is tested before its subtree is searched, so the first match in
                // depth-first order wins; null comes back for a null root or when no descendant is
                // a T.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }
    }
}
