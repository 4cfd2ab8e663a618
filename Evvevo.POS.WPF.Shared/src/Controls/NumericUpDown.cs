using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// TextBox for numbers: it takes digits, one decimal separator and a leading minus, and the
    /// Up and Down keys add or subtract one.
    /// </summary>
    public class NumericUpDown : TextBox
    {
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.Text);
            e.Handled = !(text == "-" || text == "." || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out _));
            base.OnPreviewTextInput(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if ((e.Key == Key.Up || e.Key == Key.Down) && !IsReadOnly)
            {
                double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value);
                Text = (value + (e.Key == Key.Up ? 1 : -1)).ToString(CultureInfo.InvariantCulture);
                CaretIndex = Text.Length;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
