namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// The LiveSearchTextBox of the spotlight (product) search.
    /// </summary>
    public class SpotLightLiveSearchTextBox : LiveSearchTextBox
    {
    }
}
