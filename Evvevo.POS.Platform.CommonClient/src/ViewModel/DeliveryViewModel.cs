/*
 * Holds the delivery address for a sale and controls whether its panel is shown, passing cancel
 * and edit actions to the owning SalesViewModel. Setting DeliveryAddress recomputes
 * ControlVisiblity from whether an address is present, and each setter raises a change
 * notification so bound views refresh. Commands are built lazily on first read and cached.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class DeliveryViewModel : ViewModelBase<SalesViewModel>
    {
        private DeliveryAddress deliveryAddress;
        private Visibility controlVisibility;
        private ICommand deliveryAddressCancelCommand;
        private ICommand deliveryAddressEditCommand;
        private Visibility removeShipToVisiblity;

        public DeliveryViewModel(SalesViewModel model) : base(model)
        {
            // The panel starts collapsed and turns visible only after a non-null DeliveryAddress
            // is assigned.
            ControlVisiblity = Visibility.Collapsed;
        }

        public ICommand DeliveryAddressCancelCommand
        {
            // Created on first access and then reused, so every binding reads the same command
            // instance.
            get => deliveryAddressCancelCommand ??
                (deliveryAddressCancelCommand = new RelayCommand(DeliveryAddressCancel));
        }

        public ICommand DeliveryAddressEditCommand
        {
            get => deliveryAddressEditCommand ??
                (deliveryAddressEditCommand = new RelayCommand(DeliveryAddressEdit));
        }

        public DeliveryAddress DeliveryAddress
        {
            get => deliveryAddress;
            set
            {
                deliveryAddress = value;
                // A null address passes false to BoolHelper, so clearing the address hides the
                // panel; its visibility notification fires before the address notification.
                ControlVisiblity = BoolHelper.ToVisibility(value != null);
                OnPropertyChanged(nameof(DeliveryAddress));
            }
        }

        public Visibility ControlVisiblity
        {
            get => controlVisibility;
            set
            {
                controlVisibility = value;
                OnPropertyChanged(nameof(ControlVisiblity));
            }
        }

        public Visibility RemoveShipToVisiblity
        {
            get => removeShipToVisiblity;
            set
            {
                removeShipToVisiblity = value;
                OnPropertyChanged(nameof(RemoveShipToVisiblity));
            }
        }

        public void DeliveryAddressCancel()
        {
            // Removal is handed to the sales model; this class itself never clears
            // DeliveryAddress, so the panel stays visible until it is set to null.
            Model.RemoveDeliveryBill();
        }

        public void DeliveryAddressEdit()
        {
            Model.SalesCustmizationViewModel.EditDeliveryBill();
        }
    }
}
