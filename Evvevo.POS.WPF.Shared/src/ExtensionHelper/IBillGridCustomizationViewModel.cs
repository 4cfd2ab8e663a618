using System.Windows.Input;

namespace Evvevo.POS.WPF.Shared.ExtensionHelper
{
    /// <summary>
    /// Edit view model of a bill grid customization that takes the discount shortcut keys; the
    /// command parameter is "Percentage" or "Amount".
    /// </summary>
    public interface IBillGridCustomizationViewModel
    {
        ICommand ShortcutCommand { get; }
    }
}
