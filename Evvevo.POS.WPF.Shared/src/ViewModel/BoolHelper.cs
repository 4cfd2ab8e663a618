using System.Windows;

namespace Evvevo.POS.WPF.Shared.ViewModel
{
    /// <summary>
    /// Turns flags into Visibility values for view model properties.
    /// </summary>
    public static class BoolHelper
    {
        public static Visibility ToVisibility(this bool value)
        {
            return value ? Visibility.Visible : Visibility.Collapsed;
        }

        public static Visibility ToInverseVisibility(this bool value)
        {
            return value ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
