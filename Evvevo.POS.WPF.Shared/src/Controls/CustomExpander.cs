using System.Windows.Controls;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// Expander of the totals panel.
    /// </summary>
    public class CustomExpander : Expander
    {
    }
}
