/*
 * A text box that asks Provider for suggestions each time its text changes, passing its
 * DataContext. It puts the suggestions into the template's PART_ListBox and opens the drop-down
 * when there are any. Up, Down and Escape are caught in preview before the TextBox handles them,
 * and losing focus closes the list unless focus went into it. Without an applied template part or
 * a Provider, no suggestions are fetched.
 */
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// TextBox that lists the suggestions of Provider for its text in the PART_ListBox of its
    /// template, in a drop-down. Up and Down move the selection, Escape closes the list.
    /// </summary>
    [TemplatePart(Name = "PART_ListBox", Type = typeof(ListBox))]
    public class LiveSearchTextBox : TextBox
    {
        public static readonly DependencyProperty ProviderProperty =
            DependencyProperty.Register(nameof(Provider), typeof(ISuggestionProvider), typeof(LiveSearchTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register(nameof(IsDropDownOpen), typeof(bool), typeof(LiveSearchTextBox), new PropertyMetadata(false));

        private ListBox listBox;

        /// <summary>
        /// Points the control at its own default style, the template that must contain
        /// PART_ListBox.
        /// </summary>
        static LiveSearchTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LiveSearchTextBox), new FrameworkPropertyMetadata(typeof(LiveSearchTextBox)));
        }

        public ISuggestionProvider Provider
        {
            get { return (ISuggestionProvider)GetValue(ProviderProperty); }
            set { SetValue(ProviderProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        /// <summary>
        /// The text of the box, so that a box used for plain-text search reads as its text.
        /// </summary>
        public override string ToString() => Text;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Null when the template has no ListBox under that name; the handlers below then do
            // nothing.
            listBox = GetTemplateChild("PART_ListBox") as ListBox;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (listBox == null || Provider == null)
            {
                return;
            }
            // Empty text skips the provider, so the list is cleared and the drop-down closes.
            IEnumerable suggestions = null;
            bool selection = false;
            if (!string.IsNullOrEmpty(Text))
            {
                suggestions = Provider.GetSuggestions(Text, DataContext, out selection);
            }
            listBox.ItemsSource = suggestions;
            // The source is non-generic, so it is cast in order to test for any item.
            bool any = suggestions != null && suggestions.Cast<object>().Any();
            // The first item is preselected only when the provider asks for it; otherwise -1
            // leaves nothing selected.
            listBox.SelectedIndex = any && selection ? 0 : -1;
            IsDropDownOpen = any;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (listBox != null && IsDropDownOpen)
            {
                // Down stops at the last item, and from -1 it moves to the first. Up stops at
                // index 0 and does nothing from -1. Handled keys do not move the caret in the
                // text.
                if (e.Key == Key.Down && listBox.SelectedIndex < listBox.Items.Count - 1)
                {
                    listBox.SelectedIndex++;
                    listBox.ScrollIntoView(listBox.SelectedItem);
                    e.Handled = true;
                }
                else if (e.Key == Key.Up && listBox.SelectedIndex > 0)
                {
                    listBox.SelectedIndex--;
                    listBox.ScrollIntoView(listBox.SelectedItem);
                    e.Handled = true;
                }
                else if (e.Key == Key.Escape)
                {
                    IsDropDownOpen = false;
                    e.Handled = true;
                }
            }
            // The base handler runs for every key, handled or not.
            base.OnPreviewKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // Focus moving into the list keeps it open, so a click on a suggestion is not lost.
            if (listBox == null || !listBox.IsKeyboardFocusWithin)
            {
                IsDropDownOpen = false;
            }
        }
    }
}
