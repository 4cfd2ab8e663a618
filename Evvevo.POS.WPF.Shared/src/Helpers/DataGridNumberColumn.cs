using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.WPF.Shared.Helpers
{
    /// <summary>
    /// DataGrid text column for numbers: the cells are right-aligned.
    /// </summary>
    public class DataGridNumberColumn : DataGridTextColumn
    {
        public DataGridNumberColumn()
        {
            var style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.HorizontalAlignmentProperty, HorizontalAlignment.Right));
            ElementStyle = style;
        }
    }
}
