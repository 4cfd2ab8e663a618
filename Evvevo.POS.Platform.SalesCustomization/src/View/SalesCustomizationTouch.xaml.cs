/*
 * Code-behind that only loads the touch control's XAML. It sets no data context and handles no
 * events, so the host supplies any view model.
 */
using System.Windows;
using System.Windows.Controls;
using ScrollChangedEventArgs = System.Windows.Controls.ScrollChangedEventArgs;

namespace Evvevo.POS.Platform.SalesCustomization.View
{
    /// <summary>
    /// Interaction logic for SalesCustomizationTouch.xaml
    /// </summary>
    public partial class SalesCustomizationTouch : UserControl
    {

        public SalesCustomizationTouch()
        {
            InitializeComponent();
        }
    }
}
