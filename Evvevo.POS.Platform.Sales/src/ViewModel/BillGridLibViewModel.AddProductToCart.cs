/*
 * Adds a product to the bill cart. It asks the current vertical for the open-prescription state,
 * refuses some products under a set of delivery and configuration settings, adds the item, runs
 * the mediator's post-SKU step and then tells the mediator the addition finished.
 */
namespace Evvevo.POS.Platform.Sales.ViewModel
{
    using BillGridCustomization.ViewModel;
    using Core.Common;
    using Core.Domain.Models;
    using Core.Exceptions;
    using Core.Helpers;
    using Core.Settings;
    using CoreHelper.DataBase.Models;
    using DataAccess.DBAccess;
    using DataAccess.DBAccess.DataAccess;
    using SyncEngine.ViewModel;
    using Helpers;
    using Platform.Sales.Helpers;
    using WPF.Shared;
    using WPF.Shared.Helpers;
    using WPF.Shared.ViewModel;
    using View;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    /// <summary>
    /// Defines the <see cref="BillGridLibViewModel" />.
    /// </summary>
    public partial class BillGridLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        /// <summary>
        /// The AddProductToCart.
        /// </summary>
        /// <param name="item">The item<see cref="Product"/>.</param>
        /// <param name="skuPosition">The skuPosition<see cref="int"/>.</param>
        /// <param name="isEanCode">The isEanCode<see cref="bool"/>.</param>
        /// <returns>The <see cref="Task{bool}"/>.</returns>
        public async Task<bool> AddProductToCart(Product item, int skuPosition, bool isEanCode = false)
        {
            // Stays false on every early exit; only PostSkuProcess can set it true.
            var result = false;

            var openPrescriptionResult =
                await AppSettings.WebReporter.CurrentVertical.ToOpenPrescriptionMode(item, CancellationToken.None);
            // A null answer from the vertical leaves the prescription flag unchanged.
            if (openPrescriptionResult != null) item.OpticalDetail.IsPrescriptionAvilable = openPrescriptionResult.Result;
            // Stops only when all of these hold: the product is non-standard or has more than one
            // SKU, auto sales orders, package-based tracking and third-party login are all on, and
            // a home delivery attribute with a delivery id other than 2 is set.
            if ((StringHelper.ConvertUpper(item.ProductType) != "STANDARD" ||
                 item.SkuDetails.Count() > 1) &&
                        AppSettings.WebReporter.ConfigurationFactory.AutoSOEnabled &&
                Model.CartSegment.HomeDeliveryAttribute != null &&
                        (Model.CartSegment.HomeDeliveryAttribute as HomeDeliveryAttribute).DeliveryId != 2 &&
                        AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking &&
                AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                return result;
            var selectProcess = await AddNewItemByProduct(item, skuPosition);
            if (!selectProcess) return result;
            result = await Model.Model.SalesVerticalMediater.PostSkuProcess(Value, skuPosition);
            // Set after the post-SKU step, for example product id 15 at SKU position 0 gives
            // "15_0".
            item.ModelId = $"{item.Id}_{skuPosition}";
            // Runs even when PostSkuProcess returned false, before that result is returned.
            Model.Model.SalesVerticalMediater.OnCompleteAddAdditionalProductCall(this.Value);
            return result;
        }
    }
}
