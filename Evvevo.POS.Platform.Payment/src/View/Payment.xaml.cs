/*
 * Code-behind for the payment control; it only builds the XAML and sets no data context, so it
 * inherits one from the element that hosts it.
 */
using Evvevo.POS.Platform.Payment.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for Payment.xaml
    /// </summary>
    public partial class Payment : UserControl
    {
        public Payment()
        {
            InitializeComponent();
        }        
    }
}
