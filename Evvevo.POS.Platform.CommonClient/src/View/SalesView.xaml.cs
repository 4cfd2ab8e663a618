/*
 * Code-behind for SalesReturnView, the sales-return screen. Shortcuts from two shortcut sets are
 * added as input bindings, and on load keyboard focus goes to the control and then to the return
 * search view model. ItemSourceLeftPaneFocus uses the generic FindVisualChild search to focus a
 * button inside a left-pane item container. Errors there are logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesReturnView.xaml
    /// </summary>
    public partial class SalesReturnView : UserControl
    {
        public SalesReturnView(SalesReturnViewModel saleReturnViewModel)
        {
            DataContext = saleReturnViewModel;
            // Two groups are added: return commands from the SalesView set and the proceed command
            // from the SalesReturnSelection set. These bindings are added before
            // InitializeComponent runs.
            this.InputBindings.AddRange(Helpers.ShortcutBindings.GetBindingCollection(saleReturnViewModel.Model.Model, "Evvevo.POS.Client.View.SalesView", false, new List<string> { "SaleReturnSearch", "SalesReturnSelectionCart", "SalesReturnCheckBoxGridSelectionCart", "SalesReturnSubmit", "SalesReturnCashDrawer", "salesReturnProceed" }));
            this.InputBindings.AddRange(Helpers.ShortcutBindings.GetBindingCollection(saleReturnViewModel.Model.Model, "Evvevo.POS.Client.View.SalesReturnSelection", false, new List<string> { "salesReturnProceed" }));
            InitializeComponent();
        }

        public void SalesReturnViewLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                if (DataContext is SalesReturnViewModel)
                {
                    // Focusing happens on load only when DataContext is a SalesReturnViewModel.
                    OnFocus();
                }
            }
        }

        public void OnFocus()
        {
            // UserControl is not focusable by default, and Keyboard.Focus would fail without this
            // line.
            this.Focusable = true;
            Keyboard.Focus(this);
            if (DataContext != null)
            {
                if (DataContext is SalesReturnViewModel model)
                {
                    // After the control takes keyboard focus, focus is handed to the search view
                    // model, which may be null.
                    model?.SaleReturnSearchViewModel?.Focus();
                }
            }
        }

        public void OnKeyboadFocus()
        {
            this.Focusable = true;
            Keyboard.Focus(this);
        }

        public void ItemSourceLeftPaneFocus(Evvevo.POS.CoreHelper.DataBase.Models.Sale saleReturn = null)
        {
            try
            {
                // With no sale given, the first item's container is used; otherwise the container
                // for that sale. Either is null if no container has been generated, and then
                // nothing is focused.
                var item = (saleReturn == null) ? LeftPaneItemsControl.ItemContainerGenerator.ContainerFromIndex(0) : LeftPaneItemsControl.ItemContainerGenerator.ContainerFromItem(saleReturn);
                if (item != null)
                {
                    var btn = FindVisualChild<Button>(item);
                    // Any exception here is caught below and only logged.
                    btn.Focus();
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, System.Reflection.MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T. The
        /// depObj itself is not tested, and null is returned for a null input or when no match
        /// exists.
        /// </summary>
        public T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                        return (T)child;

                    T childOfChild = FindVisualChild<T>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }
    }
}
