/*
 * Job order receipt view bound to its view model and given the sales view's keyboard shortcuts,
 * registered before the XAML loads.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.CommonClient.Helpers;
using System.Collections.Generic;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for JobOrderReceiptView.xaml
    /// </summary>
    public partial class JobOrderReceiptView : UserControl
    {
        public JobOrderReceiptView(JobOrderReceiptViewModel jobOrderViewModel)
        {
            this.DataContext = jobOrderViewModel;
            // The shortcuts named here are excluded from the sales shortcut set that is read from
            // the nested model.
            List<string> forbiddenShortcut = new List<string> { "settings", "viewShortcuts" };
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(jobOrderViewModel.Model.Model, "Evvevo.POS.Client.View.SalesView", false, forbiddenShortcut, true));
            this.InitializeComponent();
        }
    }
}
