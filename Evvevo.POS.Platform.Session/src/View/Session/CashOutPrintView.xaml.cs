/*
 * Hosts the cash-out print markup and binds it to the given CashOutViewModel. The markup reads
 * everything it shows from that view model.
 */
using Evvevo.POS.Platform.Session.ViewModel;
using Evvevo.POS.Platform.Session.Helpers;
using System.Printing;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Session.View.Session
{
    /// <summary>
    /// Interaction logic for CashOutPrintView.xaml
    /// </summary>
    public partial class CashOutPrintView : UserControl
    {
        public CashOutPrintView(CashOutViewModel cashOutViewModel)
        {
            DataContext = cashOutViewModel;
            InitializeComponent();
        }
    }
}
