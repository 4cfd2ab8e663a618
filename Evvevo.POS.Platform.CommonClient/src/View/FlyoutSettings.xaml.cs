using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class FlyoutSettings : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlyoutSettings"/> class.
        /// </summary>
        public FlyoutSettings()
        {
            InitializeComponent();
            PreviewKeyDown += CloseOnEscape;
        }

        /// <summary>
        /// Runs when Escape is pressed: it marks the settings flyout closed and sends
        /// focus back to the payment text and the sale.
        /// </summary>
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
            {
                return;
            }
            SettingsBasicViewModel model = this.DataContext as SettingsBasicViewModel;
            // The flags are set before focus moves, so the flyout state is updated before the
            // sales view takes focus.
            model.IsFlyoutsOpen = true;
            model.FlyoutSettingClose = true;
            model?.Model?.SalesViewModel?.PaymentViewModel?.PaymentLibraryInstance?.PaymentToClientBridge?.PaymentTextBlockFocus();
            FlyoutFocus();
        }
        public void FlyoutFocus()
        {
            var _SettingsModel = this.DataContext as SettingsBasicViewModel;

            // Focus goes back to the sale only while the sales page is showing, so other pages
            // keep their own focus.
            if (_SettingsModel.Model.SalesViewModel.IsSalesPage)
            {
                _SettingsModel.Model.SalesViewModel.SetFocus();
            }
        }
    }
}
