using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// Number pad that types into the focused text box; its keys never take the focus.
    /// </summary>
    public class OnScreenKeyboard : Control
    {
        /// <summary>
        /// The keys are listed in pad order; the last one deletes.
        /// </summary>
        private static readonly string[] Keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", ".", "0", "\u232B" };

        static OnScreenKeyboard()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OnScreenKeyboard), new FrameworkPropertyMetadata(typeof(OnScreenKeyboard)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Without a UniformGrid named PART_Keys the pad has no keys.
            if (GetTemplateChild("PART_Keys") is UniformGrid grid)
            {
                // Cleared first so that applying the template again does not add a second set of
                // keys.
                grid.Children.Clear();
                foreach (string key in Keys)
                {
                    // Not focusable, so the text box keeps keyboard focus and Type can find it.
                    var button = new Button { Content = key, Focusable = false, Margin = new Thickness(2), MinWidth = 40, MinHeight = 40 };
                    button.Click += (s, e) => Type(key);
                    grid.Children.Add(button);
                }
            }
        }

        private static void Type(string key)
        {
            if (!(Keyboard.FocusedElement is TextBox textBox) || textBox.IsReadOnly)
            {
                return;
            }
            int start = textBox.SelectionStart;
            if (key == "\u232B")
            {
                // A selection is deleted as a whole. Otherwise the character before the caret is
                // removed, and at the start nothing happens.
                if (textBox.SelectionLength > 0)
                {
                    textBox.SelectedText = string.Empty;
                }
                else if (start > 0)
                {
                    // Setting Text moves the caret, so it is put back. For example, "125" with the
                    // caret at 3 becomes "12" with the caret at 2.
                    textBox.Text = textBox.Text.Remove(start - 1, 1);
                    textBox.CaretIndex = start - 1;
                }
            }
            else
            {
                // Replaces any selection. start is where the selection began, so the caret ends
                // just after the typed key.
                textBox.SelectedText = key;
                textBox.CaretIndex = start + key.Length;
            }
        }
    }
}
