/*
 * Contract for a bill grid model. It holds the bill lines, the selected line, offer results and
 * the current sale, return, receipt, collection or sales order document. It exposes operations to
 * recalculate offers and tax, update, add or remove lines and refresh the cart. It also drives UI
 * state such as visibility, focus and rate history.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Evvevo.POS.CoreHelper.HelperModels
{
    public interface IBillGridModelItems
    {
        //Product key - item
        List<Product> BillItem { get; set; }

        List<Product> ModelBillItem { get; set; }

        Product SelectedBillItem { get; set; }

        /// <summary>
        /// Read-only, so callers can check it but only the implementation sets it.
        /// </summary>
        bool IsDirectBillGridUpdate { get; }

        List<Offer> ConfirmationOfferList { get; set; }

        List<MultipleOffersResult> MultipleOfferList { get; set; }

        List<NextProductListResult> NextProductListResult { get; set; }

        Sale Sale { get; set; }

        SaleReturn SaleReturn { get; set; }

        Receipts Receipts { get; set; }

        CollectionEntry CollectionEntry { get; set; } 

        SalesOrder SalesOrder { get; set; }

        SalesOrderCommon SalesOrderCommon { get; set; }

        bool IsConfirmationAccepted { get; set; }
        #region Action Declaration

        Action PaymentAction { get; set; }

        Visibility SONoVisiblity { get; set; }

        string SONoContent { get; set; }

        /// <summary>
        /// Offered in both a blocking form and a Task form that take the same offer result.
        /// </summary>
        void UpdateOfferCalculation(OperationResult<OfferResult> result);

        Task UpdateOfferCalculationTask(OperationResult<OfferResult> result);

        void RefreshCartItems(bool fullRefresh = false);

        void SetLocalListAfterRecall();

        /// <summary>
        /// Every flag is optional; all default to false except isDealayStart, which defaults to
        /// true, so a call without arguments starts with that delay flag on.
        /// </summary>
        void UpdateProductItem(bool isRemove = false, bool isDealayStart = true, bool isCustomerAddAction = false, bool recallProcess = false, bool salesCustomProcss = false, bool toResrtictPerformOfferProcess = false);

        /// <summary>
        /// rowId defaults to 0 when the caller has no row to narrow the lookup to.
        /// </summary>
        Task<List<SkuDetail>> GetGroupedSkuDetails(Product product, long rowId = 0);
        List<Product> AddSubItem(List<Product> temp, bool value);

        /// <summary>
        /// Called for a variant parent line in place of putting the line itself back on the bill.
        /// </summary>
        void VariantChildItems(Product product);

        double GetItemQuantity(Product product);

        /// <summary>
        /// Both Update and Remove report their outcome through OperationResult&lt;bool&gt; and do
        /// not throw a bare bool.
        /// </summary>
        OperationResult<bool> Update(Product updateItem);

        OperationResult<bool> Remove();

        void SetPriceLevelDiscMode(Product product);

        /// <summary>
        /// Takes and returns object, so callers must cast the result payload themselves.
        /// </summary>
        OperationResult<object> CalculateTaxForSingleItem(object product);

        /// <summary>
        /// The CancellationToken lets the caller abandon a pending authentication.
        /// </summary>
        Task<OperationResult<PasswordAuthenticationResult>> PerformPasswordAuthentication(string tagId, CancellationToken token);

        /// <summary>
        /// Paired setters that turn rate history visibility on or off without taking a value.
        /// </summary>
        void SetRateHistoryVisibilityToTrue();
        void SetRateHistoryVisibilityToFalse();
        void SaleHistoryInfo(Product product);
        void Focus(bool defaultValue = false);
        void ResetAdvanceAmount();

        bool SetFocusOnDatagrid { get; set; }

        #endregion
    }
}
