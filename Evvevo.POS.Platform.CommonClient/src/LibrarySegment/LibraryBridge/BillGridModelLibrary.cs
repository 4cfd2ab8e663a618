/*
 * Adapts a SalesViewModel to the IBillGridModelItems interface by forwarding each member to the
 * view model, its BillGridViewModel, or its CartSegment. Apart from the Model reference the class
 * holds no state: property getters and setters read and write straight through, so a value set
 * here is seen by the view model at once and the reverse. Methods pass their arguments on
 * unchanged and return the inner result. Only VariantChildItems and ResetAdvanceAmount combine
 * more than one step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge
{
    public class BillGridModelLibrary : IBillGridModelItems
    {
        /// <summary>
        /// The model is stored without a check, so a null model fails only when a forwarding member
        /// first dereferences it.
        /// </summary>
        public BillGridModelLibrary(SalesViewModel model)
        {
            this.Model = model;
        }

        /// <summary>
        /// The public setter lets the adapter be pointed at another SalesViewModel, and every later
        /// call then forwards to that instance.
        /// </summary>
        public SalesViewModel Model { get; set; }
        public Action PaymentAction
        {
            get => Model.BillGridViewModel.PaymentAction;
            set => Model.BillGridViewModel.PaymentAction = value;
        }
        public Product SelectedBillItem
        {
            get => Model.BillGridViewModel.SelectedBillItem;
            set => Model.BillGridViewModel.SelectedBillItem = value;
        }
        public List<Product> BillItem
        {
            get => Model.BillGridViewModel.BillItem;
            set => Model.BillGridViewModel.BillItem = value;
        }
        public List<Product> ModelBillItem
        {
            get => Model.BillGridViewModel.ModelBillItem;
            set => Model.BillGridViewModel.ModelBillItem = value;
        }
        /// <summary>
        /// No setter is exposed, so this flag can only be read through the adapter.
        /// </summary>
        public bool IsDirectBillGridUpdate
        {
            get => Model.BillGridViewModel.IsDirectBillGridUpdate;
        }
        public List<Offer> ConfirmationOfferList
        {
            get => Model.BillGridViewModel.ConfirmationOfferList;
            set => Model.BillGridViewModel.ConfirmationOfferList = value;
        }
        public List<MultipleOffersResult> MultipleOfferList
        {
            get => Model.BillGridViewModel.MultipleOfferList;
            set => Model.BillGridViewModel.MultipleOfferList = value;
        }

        public bool IsConfirmationAccepted
        {
            get => Model.BillGridViewModel.IsConfirmationAccepted;
            set => Model.BillGridViewModel.IsConfirmationAccepted = value;
        }
        public List<NextProductListResult> NextProductListResult
        {
            get => Model.BillGridViewModel.NextProductListResult;
            set => Model.BillGridViewModel.NextProductListResult = value;
        }
        public Sale Sale
        {
            get => Model.Sale;
            set => Model.Sale = value;
        }
        public SaleReturn SaleReturn
        {
            get => Model.SaleReturn;
            set => Model.SaleReturn = value;
        }
        public Receipts Receipts
        {
            get => Model.Receipts;
            set => Model.Receipts = value;
        }
        public CollectionEntry CollectionEntry
        {
            get => Model.CollectionEntry;
            set => Model.CollectionEntry = value;
        }
        public SalesOrder SalesOrder
        {
            get => Model.SalesOrder;
            set => Model.SalesOrder = value;
        }
        public SalesOrderCommon SalesOrderCommon
        {
            get => Model.SalesOrderCommon;
            set => Model.SalesOrderCommon = value;
        }
        public Visibility SONoVisiblity
        {
            get => Model.BillGridViewModel.SONoVisiblity;
            set => Model.BillGridViewModel.SONoVisiblity = value;
        }
        public string SONoContent
        {
            get => Model.BillGridViewModel.SONoContent;
            set => Model.BillGridViewModel.SONoContent = value;
        }
        /// <summary>
        /// Navigates BillGridViewModel, then its Model, then BillGridCustomizationViewModel, so a
        /// null anywhere in that chain throws on both get and set.
        /// </summary>
        public bool SetFocusOnDatagrid
        {
            get => Model.BillGridViewModel.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid;
            set => Model.BillGridViewModel.Model.BillGridCustomizationViewModel.SetFocusOnDataGrid = value;
        }

        /// <summary>
        /// The inner call is neither awaited nor returned, so this method gives the caller no way
        /// to wait for the offer update. Callers that must wait use UpdateOfferCalculationTask.
        /// </summary>
        public async void UpdateOfferCalculation(OperationResult<OfferResult> result)
        {
            Model.BillGridViewModel.UpdateOfferCalculation(result);
        }

        public void RefreshCartItems(bool fullRefresh = false)
        {
            Model.BillGridViewModel.RefreshCartItems(fullRefresh);
        }

        /// <summary>
        /// Awaiting the inner task lets its completion and any exception reach the caller.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateOfferCalculationTask(OperationResult<OfferResult> result)
        {
            await Model.BillGridViewModel.UpdateOfferCalculationTask(result);
        }
        public void SetLocalListAfterRecall()
        {
            Model.BillGridViewModel.SetLocalListAfterRecall();
        }
        /// <summary>
        /// All six flags are bool and are passed on by position, so the argument order here must
        /// match the inner signature exactly or the meanings swap silently.
        /// </summary>
        public void UpdateProductItem(bool isRemove = false, bool isDealayStart = true, bool isCustomerAddAction = false, bool recallProcess=false, bool salesCustomProcss=false, bool toResrtictPerformOfferProcess=false)
        {

            Model.BillGridViewModel.UpdateProductItem(isRemove, isDealayStart, isCustomerAddAction, recallProcess, salesCustomProcss, toResrtictPerformOfferProcess);
        }

        /// <summary>
        /// rowId is forwarded as given, including the default of 0.
        /// </summary>
        public async Task<List<SkuDetail>> GetGroupedSkuDetails(Product product, long rowId = 0)
        {
            return await Model.BillGridViewModel.GetGroupedSkuDetails(product,rowId);
        }

        public double GetItemQuantity(Product product)
        {
            return Model.BillGridViewModel.GetItemQuantity(product);
        }

        public OperationResult<bool> Update(Product updateItem)
        {
            return Model.BillGridViewModel.Update(updateItem);
        }

        public List<Product> AddSubItem(List<Product> temp, bool value)
        {
            return Model.BillGridViewModel.AddSubItem(temp, value);

        }

        /// <summary>
        /// A variant parent goes back on the bill as its sub lines, not as the parent line itself.
        /// </summary>
        public void VariantChildItems(Product product)
        {
            // The product is wrapped in a one-element list and expanded with the flag true. The
            // returned lines are appended to the list that BillItem returns, which is the
            // BillGridViewModel's own List instance, so no setter call is needed. A null BillItem
            // would throw here.
            BillItem.AddRange(Model.BillGridViewModel.AddSubItem(new List<Product> { product }, true));
        }

        public OperationResult<bool> Remove()
        {
            return Model.BillGridViewModel.Remove();
        }

        public void SetPriceLevelDiscMode(Product product)
        {
            Model.BillGridViewModel.SetPriceLevelDiscMode(product);
        }

        public OperationResult<object> CalculateTaxForSingleItem(object product)
        {
            return Model.BillGridViewModel.CalculateTaxForSingleItem(product);
        }

        /// <summary>
        /// The cancellation token is passed through, so cancelling it affects the inner
        /// authentication call directly.
        /// </summary>
        public async Task<OperationResult<PasswordAuthenticationResult>> PerformPasswordAuthentication(string tagId, System.Threading.CancellationToken token) 
        {
            return await Model.PerformPasswordAuthentication(tagId, token);
        }

        public void SetRateHistoryVisibilityToTrue()
        {
            Model.SetRateHistoryVisibilityToTrue();
        }

        public void SetRateHistoryVisibilityToFalse()
        {
            Model.SetRateHistoryVisibilityToFalse();
        }

        public void SaleHistoryInfo(Product product)
        {
            Model.SaleHistoryInfo(product);
        }

        public void Focus(bool defaultValue = false)
        {
            Model.BillGridViewModel.Focus(defaultValue);
        }

        public void ResetAdvanceAmount()
        {
            // The reset flag is set before the update runs so that the update sees the request;
            // swapping these two lines would run the update without it.
            Model.CartSegment.ShouldResetAdvanceAmount = true;
            // Passes the same values as the defaults of this class's UpdateProductItem: isRemove
            // false, isDealayStart true, and the remaining four flags false. It calls
            // BillGridViewModel directly rather than going through the adapter method.
            Model.BillGridViewModel.UpdateProductItem(false, true, false, false, false, false);
        }
    }
}
