using System.Windows.Controls;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// Holds the overview (summary) part of a flyout.
    /// </summary>
    public class OverViewControl : ContentControl
    {
    }
}
