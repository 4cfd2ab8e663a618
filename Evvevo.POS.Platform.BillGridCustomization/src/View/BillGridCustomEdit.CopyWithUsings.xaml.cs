/*
 * Hosts the line-item edit area of the bill grid. The constructor makes the given
 * CustomizationEditViewModel the DataContext, hands it back to its ParentModel, and turns the
 * Discount shortcuts it lists into key bindings on this control. When the control loads, it
 * focuses the child found from FocusPropertyName and FocusElementType, so those two properties
 * need to be set by then. Two ScrollViewer handlers keep the view model's LineItemScrollMargin
 * matched to whether the vertical scroll bar shows, but only while the AlwaysOnScrollBar setting
 * is on.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.BillGridCustomization.Helper.Converter;
using Evvevo.POS.Platform.BillGridCustomization.Helper;
using Evvevo.POS.Platform.BillGridCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Commands;
using Evvevo.POS.WPF.Shared.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.DataSource;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.BillGridCustomization.View
{
    /// <summary>
    /// Interaction logic for BillGridCustomEdit.xaml
    /// </summary>
    public partial class BillGridCustomEdit : UserControl
    {
        /// <summary>
        /// Name of the child that SetFirstElementFocus looks up, used together with
        /// FocusElementType.
        /// </summary>
        public string FocusPropertyName { get; set; }

        public Type FocusElementType { get; set; }

        public BillGridCustomEdit(CustomizationEditViewModel customizationEditViewModel)
        {
            // DataContext is set before InitializeComponent so that bindings created from the XAML
            // see the view model from the start.
            DataContext = customizationEditViewModel;
            // ParentModel is dereferenced directly, so it must not be null when this control is
            // built.
            customizationEditViewModel.ParentModel.CustomizationEditViewModel = customizationEditViewModel;

            //Register shortcuts used in line item row
            IEnumerable<Shortcut> ps = customizationEditViewModel.GetAllDynamicShortcuts();
            if (ps != null)
            {
                // Only shortcuts from the Discount module are kept. For example, a list holding
                // percentageDiscountOnItem and cashDiscountOnItem gives two key bindings, both
                // running the content's ShortcutCommand.
                List<Shortcut> shortcuts = ps.ToList().FindAll(i => i.ExtensionModuleName == "Discount");
                if (shortcuts != null)
                {
                    // No bindings are added unless Content implements
                    // IBillGridCustomizationViewModel, because that is where ShortcutCommand comes
                    // from.
                    IBillGridCustomizationViewModel billGridView = customizationEditViewModel?.Content as IBillGridCustomizationViewModel;
                    if (billGridView != null)
                    {
                        foreach (Shortcut shortcut in shortcuts)
                        {
                            // Other shortcut names are skipped. The CommandParameter string,
                            // Percentage or Amount, is all that tells the two bindings apart.
                            if (shortcut.Name == "percentageDiscountOnItem")
                            {
                                KeyBinding percentageKeyBinding = new KeyBinding(billGridView.ShortcutCommand, ShortCutHelper.GetKeyGesture(shortcut).Result) { CommandParameter = "Percentage" };
                                this.InputBindings.Add(percentageKeyBinding);
                            }
                            else if (shortcut.Name == "cashDiscountOnItem")
                            {
                                KeyBinding cashKeyBinding = new KeyBinding(billGridView.ShortcutCommand, ShortCutHelper.GetKeyGesture(shortcut).Result) { CommandParameter = "Amount" };
                                this.InputBindings.Add(cashKeyBinding);
                            }
                        }
                    }
                }
            }
            // Starting margin before any scroll event. The resource must exist and hold a
            // Thickness, or the unboxing cast throws.
            customizationEditViewModel.LineItemScrollMargin = (Thickness)Application.Current.Resources["ItemExtensionScrollAuto"];
            InitializeComponent();
        }

        /// <summary>
        /// method for logic to set the first element focus
        /// </summary>
        public void SetFirstElementFocus()
        {
            // Nothing happens unless the lookup returns an IInputElement.
            if (ElementFinder.FindChildDynamicallyByName(this, FocusPropertyName, FocusElementType) is IInputElement ie)
            {
                // Focus is first requested before Focusable is forced on. Keyboard.Focus then asks
                // again, so an element that was not focusable still ends up with keyboard focus.
                ie.Focus();
                ie.Focusable = true;
                Keyboard.Focus(ie);
                FocusManager.SetFocusedElement(this, ie);                                
                FrameworkElement element = ie as FrameworkElement;
                // Brings the focused element on screen when it sits inside a scrolling parent.
                element.BringIntoView();
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs at Loaded, when the named child exists in the visual tree.
            SetFirstElementFocus();
        }

        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (DataContext is CustomizationEditViewModel model)
            {
                // Only vertical offset changes count; a change with VerticalChange 0 leaves the
                // margin alone. ScrollChanged bubbles, so OriginalSource can be any nested
                // ScrollViewer.
                if (e.VerticalChange != 0 && e.OriginalSource is ScrollViewer viewer)
                {
                    // With AlwaysOnScrollBar off, the margin keeps the Auto value set in the
                    // constructor.
                    if (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar)
                    {
                        // For example, line items taller than the viewport show the bar, which
                        // gives the Always margin; otherwise the Auto margin is used.
                        if (viewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                        {
                            model.LineItemScrollMargin = (Thickness)Application.Current.Resources["ItemExtensionScrollAlways"];
                        }
                        else
                        {
                            model.LineItemScrollMargin = (Thickness)Application.Current.Resources["ItemExtensionScrollAuto"];
                        }
                    }
                }
            }
        }

        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes the same choice once at load, so the margin matches the first scroll bar state
            // before any scrolling.
            if (ConfigFileResolver.ConfigInfo.AlwaysOnScrollBar && DataContext is CustomizationEditViewModel model && e.OriginalSource is ScrollViewer viewer)
            {
                if (viewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                {
                    model.LineItemScrollMargin = (Thickness)Application.Current.Resources["ItemExtensionScrollAlways"];
                }
                else
                {

                    model.LineItemScrollMargin = (Thickness)Application.Current.Resources["ItemExtensionScrollAuto"];
                }
            }
        }
    }
}
