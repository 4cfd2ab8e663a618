/*
 * Code-behind that only loads the control's XAML. It sets no data context and handles no events,
 * so the host supplies any view model.
 */
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.WPF.Shared.Controls;



namespace Evvevo.POS.Platform.SalesCustomization.View
{
    /// <summary>
    /// Interaction logic for SalesCustomization.xaml
    /// </summary>


    public partial class SalesCustomization : UserControl
    {
        public SalesCustomization()
        {
            InitializeComponent();
        }
    }
}
