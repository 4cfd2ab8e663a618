/*
 * Lets the cashier pick a delivery mode for the cart. SaleCartMode fetches the list through
 * DeliveryRepositryAccess on a background task, and the success callback shows a selection dialog.
 * The constructor pre-selects the cart's current mode, and the callback matches that choice
 * against the fetched list. On OK, the choice and its default delivery charge are written to
 * CartSegment before the cart items are refreshed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public class DeliveySelectionViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        public DeliveySelectionViewModel(SalesCustomizationViewModel model)
            : base(model)
        {
            Content = model;

            var cartSegment = model.CartSegment;

            // The pattern both casts and null-checks; a cart value of any other type leaves the
            // selection null.
            if (cartSegment.DeliveryMode != null && cartSegment.DeliveryMode as DeliveryMode is {} deliveryMode)
            {

                SelectedDeliveryMode = deliveryMode;
            }
        }
        private IEnumerable<DeliveryMode>? deliveryModes = default;
        public IEnumerable<DeliveryMode>? DeliveryModes
        {
            get { return deliveryModes; }
            set
            {
                deliveryModes = value;
                OnPropertyChanged(nameof(DeliveryModes));
            }
        }

        private DeliveryMode? selectedDeliveryMode = default;

        public DeliveryMode? SelectedDeliveryMode
        {
            get { return selectedDeliveryMode; }
            set
            {
                selectedDeliveryMode = value;
                OnPropertyChanged(nameof(SelectedDeliveryMode));
            }
        }
        /// <summary>
        /// Nothing here is awaited; the fetched list reaches SalesOrderModeAsyncSuccess, which is
        /// passed as the success callback.
        /// </summary>
        public async Task SaleCartMode()
        {
            IsBusy = false;

            ExecuteAsync(
                        async token => await Task.Run(() =>
                            new DeliveryRepositryAccess().GetDeliveryList(Content.SyncEngine, token)),
                         null,
                         ShowWindowHelper.ShowError,
                         null,
                         SalesOrderModeAsyncSuccess,
                         true, true,
                         "Recall Fetching");
        }

        /// <summary>
        /// A null result does nothing. An empty list without an error shows an alert and opens no
        /// dialog. The HasError branch runs only when Result is null or empty, because the
        /// non-empty branch is tested first.
        /// </summary>
        private void SalesOrderModeAsyncSuccess(OperationResult<List<DeliveryMode>>? operationResult)
        {
            if (operationResult is not null &&
                       operationResult.Result?.Count > 0)
            {
                DeliveryModes = operationResult.Result;
                var deliverySelectionView = new DeliveySelectionView(this);

                // With no prior selection, the mode with Id 0 is chosen and written to the cart
                // before the dialog opens, so it stays on the cart even if the dialog is
                // cancelled. If no such mode exists, both are null.
                if (SelectedDeliveryMode == null)
                {
                    SelectedDeliveryMode = DeliveryModes.FirstOrDefault(i => i.Id == 0);
                    Content.CartSegment.DeliveryMode = SelectedDeliveryMode;
                }
                else
                {
                    // The prior selection is replaced by the matching instance from the fresh
                    // list, so the selection refers to a listed item; an Id not in the list gives
                    // null.
                    SelectedDeliveryMode = DeliveryModes.FirstOrDefault(i => i.Id == SelectedDeliveryMode.Id);
                }
                var dialogResult = ShowWindowHelper.ShowDialog((Core.Properties.Resources.Delivery_Type), deliverySelectionView, 380, 250, 550, 490);

                if (dialogResult == DialogResult.OK)
                {
                    Content.CartSegment.DeliveryMode = SelectedDeliveryMode;
                    // A null selection sets the charge to 0.
                    Content.CartSegment.DeliveryCharge = SelectedDeliveryMode?.DefaultDeliveryCharge ?? 0;
                    // Cart items are refreshed only after both cart fields are updated.
                    Content.BillGridModelItems.RefreshCartItems();
                }
            }
            else if (operationResult is not null && !operationResult.HasError && (operationResult.Result is null || operationResult.Result.Count == 0))
            {
                AlertHelper.EmptyListRetrived();
            }
            else if (operationResult is not null && operationResult.HasError)
            {
                Content.ClientException(operationResult.InternalException, string.Empty);
            }

        }
    }
}
