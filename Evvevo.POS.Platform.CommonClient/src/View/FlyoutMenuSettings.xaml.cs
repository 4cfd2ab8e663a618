using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class FlyoutMenuSettings : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlyoutMenuSettings"/> class.
        /// </summary>
        public FlyoutMenuSettings()
        {
            InitializeComponent();
            PreviewKeyDown += CloseOnEscape;
        }

        /// <summary>
        /// Same flow as FlyoutSettings, but for the menu settings flyout: it runs on Escape and
        /// gives focus back to the sale.
        /// </summary>
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
            {
                return;
            }
            SettingsBasicViewModel model = this.DataContext as SettingsBasicViewModel;
            model.IsFlyoutsOpen = true;
            // Only the menu flyout's close flag is set here; the settings flyout flag is left
            // unchanged.
            model.FlyoutMenuSettingClose = true;
            model?.Model?.SalesViewModel?.PaymentViewModel?.PaymentLibraryInstance?.PaymentToClientBridge?.PaymentTextBlockFocus();
            FlyoutFocus();
        }
        public void FlyoutFocus()
        {
            var _SettingsModel = this.DataContext as SettingsBasicViewModel;

            if (_SettingsModel.Model.SalesViewModel.IsSalesPage)
            {
                _SettingsModel.Model.SalesViewModel.SetFocus();
            }
        }
    }
}
