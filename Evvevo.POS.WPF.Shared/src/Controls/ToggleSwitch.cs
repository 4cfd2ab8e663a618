using System.Windows.Controls.Primitives;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// On/off switch; IsChecked is the state.
    /// </summary>
    public class ToggleSwitch : ToggleButton
    {
    }
}
