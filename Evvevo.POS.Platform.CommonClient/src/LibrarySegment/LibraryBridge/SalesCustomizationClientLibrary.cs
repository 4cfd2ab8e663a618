/*
 * Adapts a SalesViewModel to ISalesCustomizationToClientBridge so the sales customization library
 * can read and edit bill-level details and drive client flows. The bill-level details include
 * discount totals, remarks, bill date, price level, delivery details and prescription. The client
 * flows include loading sales orders, switching to invoice, sales order or reprint views, binding
 * customers and salesmen, and updating stock after an edited bill. Most members forward to Model,
 * the parent Model.Model, TotalViewModel, PaymentLibViewModel or BillGridViewModel, and
 * write-through properties mean the library and the view models share one state. A few methods
 * carry their own logic: gated sales order loading, choosing a view by cart type, serial and stock
 * updates, and matching vertical content to smart searches by name.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Helpers;
using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge
{
    public class SalesCustomizationClientLibrary : ISalesCustomizationToClientBridge
    {       
        /// <summary>
        /// Keeps the given view model by reference; every member dereferences it.
        /// </summary>
        public SalesCustomizationClientLibrary(SalesViewModel model)
        {
            Model = model;
        }
        public SalesViewModel Model { get; set; }
        public bool IsProductAvailable => Model.IsProductAvailable;
        public bool IsSessionAvialble => Model.IsSessionAvialble;
        public string LastbillPaymentMode => Model.LastbillPaymentMode;
        public bool ToCheckLastSaleValue => Model.ToCheckLastSaleValue;
        public Visibility ShowCustomerView => Model.ShowCustomerView;
        public bool ShowSalesManView => Model.ShowSalesManView;
        public Visibility LoadSOVisibility => Model.LoadSOVisibility;
        /// <summary>
        /// The setter replaces the view model's cart. SetDeliveryAddress and AssignReprintView go
        /// through this property, so they act on whichever cart is current.
        /// </summary>
        public CartSegment CartSegment { get { return Model.CartSegment; } set { Model.CartSegment = value; } }
        public double BillDiscount { get { return Model.BillDiscount; } set { Model.BillDiscount = value; } }
        public string DeliveryTypeName { get { return Model.DeliveryTypeName; } set { Model.DeliveryTypeName = value; } }
        public Visibility BillDateVisibility { get { return Model.BillDateVisibility; } set { Model.BillDateVisibility = value; } }
        /// <summary>
        /// This toast flag and the alert toast members further down live on the payment library
        /// view model.
        /// </summary>
        public Visibility ShowToastMsg { get { return Model.PaymentViewModel.PaymentLibViewModel.ShowToastMsg; } set { Model.PaymentViewModel.PaymentLibViewModel.ShowToastMsg = value; } }

        /// <summary>
        /// These async void handlers contain no await, so each runs the view model action
        /// synchronously and callers cannot observe its completion.
        /// </summary>
        public async void CustomerClick()
        {
            Model.CustomerClick();
        }

        public async void RemovePriceLevel()
        {
            Model.RemovePriceLevel(false);
        }

        public async void RemoveDeliveryBill()
        {
            Model.RemoveDeliveryBill();
        }
        public async void RemoveBillRemarks()
        {
            Model.RemoveBillRemarks();
        }

        public async void RemoveBillDate()
        {
            Model.RemoveBillDate();
        }
        public async void RemovePrescription()
        {
            Model.RemovePrescription();
        }

        public async void SalesManClick()
        {
            Model.SalesManClick();
        }

        /// <summary>
        /// Delegates to the parent model's ClearCartSyncFinal and passes isFullSync through.
        /// </summary>
        public async Task ClearCartFinalAsync(bool isFullSync)
        {
            await Model.Model.ClearCartSyncFinal(isFullSync);
        }

        public async Task LoadSalesView()
        {
            await Model.SalesInvoiceViewModel.SalesInvoiceSelectionViewModel.LoadSalesView();
        }

        /// <summary>
        /// Contains no await, so the returned task has already finished once LoadSalesOrderView
        /// returns. AssignReprintView awaits it like the other loaders.
        /// </summary>
        public async Task LoadSalesOrderView()
        {
            Model.SalesOrderViewModel.SOSelectionViewModel.LoadSalesOrderView();
        }

        public Visibility ShowAlertToastMsg { get { return Model.PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg; } set { Model.PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = value; } }

        public string BillDate { get { return Model.BillDate; } set { Model.BillDate = value; } }
        public string ToastAlertMsg { get { return Model.PaymentViewModel.PaymentLibViewModel.ToastAlertMessage; } set { Model.PaymentViewModel.PaymentLibViewModel.ToastAlertMessage = value; } }
        public Core.Domain.Models.DiscountMode BillDiscountMode { get { return Model.BillDiscountMode; } set { Model.BillDiscountMode = value; } }
        /// <summary>
        /// The TotalModel* properties map one-to-one onto TotalViewModel fields, letting the
        /// library set bill discount, offer, scheme and total amounts directly.
        /// </summary>
        public double TotalModelBillDiscountPercentage { get { return Model.TotalViewModel.BillDiscountPercentage; } set { Model.TotalViewModel.BillDiscountPercentage = value; } }
        public double TotalModelTotalBillDiscountAmount { get { return Model.TotalViewModel.TotalBillDiscountAmount; } set { Model.TotalViewModel.TotalBillDiscountAmount = value; } }
        public double TotalModelBillDiscountAmount { get { return Model.TotalViewModel.BillDiscountAmount; } set { Model.TotalViewModel.BillDiscountAmount = value; } }
        public double TotalModelSpecialOfferResult { get { return Model.TotalViewModel.SpecialOfferResult; } set { Model.TotalViewModel.SpecialOfferResult = value; } }
        public double TotalModelSpecialBillDiscountPercent { get { return Model.TotalViewModel.SpecialBillDiscountPercent; } set { Model.TotalViewModel.SpecialBillDiscountPercent = value; } }
        public double TotalModelSchemeOfferResult { get { return Model.TotalViewModel.SchemeOfferResult; } set { Model.TotalViewModel.SchemeOfferResult = value; } }
        public double TotalModelSchemeBillDiscountPercent { get { return Model.TotalViewModel.SchemeBillDiscountPercent; } set { Model.TotalViewModel.SchemeBillDiscountPercent = value; } }
        public double TotalModelTotalAmount { get { return Model.TotalViewModel.TotalAmount; } set { Model.TotalViewModel.TotalAmount = value; } }
        public string PriceLevelName { get { return Model.PriceLevelName; } set { Model.PriceLevelName = value; } }
        public string BillRemarks { get { return Model.BillRemarks; } set { Model.BillRemarks = value; } }
        public string DONumber { get { return Model.DONumber; } set { Model.DONumber = value; } }
        public string Prescription { get { return Model.Prescription; } set { Model.Prescription = value; } }
        public string SONoContent { get { return Model.BillGridViewModel.SONoContent; } set { Model.BillGridViewModel.SONoContent = value; } }
        public Visibility LastSaleVisibility { get { return Model.LastSaleVisibility; } set { Model.LastSaleVisibility = value; } }
        public Visibility LastSaleBorderVisibility { get { return Model.LastSaleBorderVisibility; } set { Model.LastSaleBorderVisibility = value; } }
        public bool IsVirtualKeyBoardRequired => Model.IsVirtualKeyBoardRequired;
        public ISalesLibraryAccess SalesLibraryAccess => Model.SalesLibraryAccess;
        public IRegisterLibraryAccess RegisterLibraryAccess => Model.Model.RegisterLibraryAccess;
        public object GetSyncEngine()
        {
            return Model.Model.SyncHelper.SyncEngine;
        }

        public void PostClientException(InternalException internalException, string title)
        {
            ClientException.ShowError(internalException, title);
        }

        public bool ValidateAuthTokenStatus()
        {
            return ValidationHelper.ValidateAuthTokenStatus();
        }

        public async Task<bool> ValidateYearEndProcessCheck()
        {
            return await ValidationHelper.ValidateYearEndProcessCheck(Model.CartSegment.CartType == Core.Domain.Models.CartType.Invoice, false);
        }

        /// <summary>
        /// Stores the interface value on the cart, and a converted copy on the delivery view model.
        /// The second step casts the argument to DeliveryAddress, so it relies on the argument
        /// being that concrete type.
        /// </summary>
        public void SetDeliveryAddress(IDeliveryAddress deliveryAddress)
        {
            CartSegment.DeliveryAddress = deliveryAddress;
            Model.DeliveryViewModel.DeliveryAddress = (deliveryAddress as DeliveryAddress).ToModel();
        }

        public void RestartApplication()
        {
            ValidationHelper.RestartApplication();
        }

        public void SetCustomerSmartSearch()
        {
            Model.CustomerClick();
        }

        public async Task LoadSalesOrder(object isEdit)
        {
            // bool.TryParse ignores case and surrounding whitespace, so "true" or "True" gives
            // true. A null isEdit, or any text that is not a boolean, gives false.
            bool.TryParse(isEdit?.ToString(), out bool isEditLoad);
            // Loading goes ahead only when the cart has no products or third-party login access is
            // on. Otherwise an info message is shown and nothing is loaded.
            if (!Model.IsProductAvailable || AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // Checks run in order: year end, auth token, then same-day settlement. The first
                // one that fails ends the method silently.
                if (!await ValidationHelper.ValidateYearEndProcessCheck(false))
                    return;
                if (!ValidationHelper.ValidateAuthTokenStatus())
                    return;

                if (AppSettings.WebReporter.ConfigurationFactory.Settlement && AppSettings.WebReporter.ConfigurationFactory.SameDaySettlement)
                {
                    Evvevo.POS.CoreHelper.DataBase.Models.Session sessionDetails = Model.Model.SettingsBasicViewModel.MenuViewModel.MenusLibraryInstance.MenusLibraryAccess.SessionLibrary.ActiveSession as Evvevo.POS.CoreHelper.DataBase.Models.Session;
                    // Blocks on the settlement task with .Result, and a true result stops the
                    // load. Unlike the sales bridge's check, no cart-type condition applies here,
                    // and ConfigurationFactory is read without ?.
                    if (ValidationHelper.SameDaySettlement(sessionDetails.SettlementDate, sessionDetails.SettlementStatus).Result) return;
                }

                // The common sales order process uses a local view model that is not stored on
                // Model. The other path replaces Model.SalesOrderLoadViewModel with a new instance
                // before loading.
                if (AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                {
                    SalesOrderCommonLoadViewModel salesOrderLoadViewModel = new SalesOrderCommonLoadViewModel(Model, isEditLoad);
                    salesOrderLoadViewModel.GetSalesOrderAccess();
                }
                else
                {
                    Model.SalesOrderLoadViewModel = new SalesOrderLoadViewModel(Model, isEditLoad);
                    Model.SalesOrderLoadViewModel.GetSalesOrderAccess();
                }
            }
            else
                AlertHelper.InfoMessageToClearCartAndHeldProceed(false);
        }

        public async Task DeleteCartId(System.Threading.CancellationToken token)
        {
            // Passes an empty string as the second argument.
            await Model.DeleteCartId(token, string.Empty);
        }

        public async void POSTAuditClient(AuditType type, object products, System.Threading.CancellationToken token)
        {
            Model.POSTAuditClient(type, products as List<Product>, token);
        }

        public async Task AssignNewSaleScreen(bool preserveCurrentCartType = true)
        {
            await Model.AssignNewSaleScreen(preserveCurrentCartType);
        }

        public async Task RemoveInactivePriceLevel(bool checkInactivePL, bool isPayment)
        {
            await Model.RemoveInactivePriceLevel(checkInactivePL, isPayment);
        }

        public void DisableVirtualKeyBoard()
        {
            Model.DisableVirtualKeyBoard();
        }

        public void EnableVirtualKeyBoard()
        {
            Model.EnableVirtualKeyBoard();
        }

        public async Task<OperationResult<bool>> BillEditBackStockTransferChanges(System.Threading.CancellationToken token)
        {
            Sale sale = Model.CartSegment.EditedSale as Sale;
            // Serial items are bill items that have a SerialNumber and are not auto-loaded for
            // edit. Where never returns null, so serialItems is always the filtered list.
            var p = Model.BillGridViewModel.BillItem.Where(i => !i.IsAutoLoadItemForEdit && i.SerialNumber != null)?.ToList();
            List<Product> serialItems = p != null ? p : new List<Product>();
            // Serial details are updated before stock, and only when at least one serial item
            // exists. For example, a bill of three items where one has a serial number and is not
            // auto-loaded sends one item. Only the result of the stock update is returned.
            if (!ListHelper.IsNullOrEmpty(serialItems))
            {
                await Model.SearchViewModel.ProductAccess.UpdateSerialItemDetails(serialItems, Model.Model.SyncHelper.SyncEngine, Model.CartSegment.CartType,true, token);
            }
            return await Model.SearchViewModel.ProductAccess.UpdateProductStockAfterTransactionAsync(sale, Model.Model.SyncHelper.SyncEngine, Model.CartSegment.CartType, false, Model.CartSegment.BillDate, token);
        }
        /// <summary>
        /// Picks the screen by cart type. A sales order under the common process gets
        /// SalesOrderView, an invoice gets SalesInvoiceView, and any other cart, including a sales
        /// order outside the common process, gets ReprintView. Each screen loads its data after it
        /// is assigned.
        /// </summary>
        public async Task AssignReprintView(OperationResult<bool> result)
        {
            if (Model.CartSegment.CartType == Core.Domain.Models.CartType.SalesOrder && AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
            {
                Model.Model.AssignNewContent(new View.SalesOrderView(Model.SalesOrderViewModel));
                await LoadSalesOrderView();
            }
            else if(Model.CartSegment.CartType == Core.Domain.Models.CartType.Invoice)
            {
                Model.Model.AssignNewContent(new View.SalesInvoiceView(Model.SalesInvoiceViewModel));
                await LoadSalesView();
            }
            else
            {
                Model.Model.AssignNewContent(new View.ReprintView(Model.ReprintViewModel));
                await Model.ReprintViewModel.ReprintSelectionModel.LoadSaleView();
            }
            // Runs after the chosen view has finished loading: marks the cart as a print screen
            // and clears and hides the sales order number.
            CartSegment.IsPrintScreen = true;
            Model.BillGridViewModel.SONoContent = string.Empty;
            Model.BillGridViewModel.SONoVisiblity = Visibility.Collapsed;
        }
        public void CurrentViewOnFocus(bool isDirectBillGridUpdate = false, bool isRemoveSearchFocus = false)
        {
            Model.Model.CommonClientBridge.CurrentViewOnFocus(isDirectBillGridUpdate,isRemoveSearchFocus);
        }

        public void RefreshSalesUI()
        {            
            Model.RefreshSalesUI();
        }

        public void SetTagBorderVisibility()
        {
            Model.SetTagBorderVisibility();
        }

        public void ClearTagItem()
        {
            Model.SearchViewModel.ClearTagItem();
        }
        public void ToSetTouchViewProductSelection()
        {
            // Applies only in touch view, and only when no category is selected or the selected
            // one has Id 0 or less; it then selects the first category. A null CategoryItem leaves
            // the selection null.
            if (Model.IsTouchView && (Model.CategoryProductsViewModel.SelectedCategoryItem == null || Model.CategoryProductsViewModel.SelectedCategoryItem.Id <= 0))
                Model.CategoryProductsViewModel.SelectedCategoryItem = Model.CategoryProductsViewModel.CategoryItem?.FirstOrDefault();
        }
        public async Task CustomerBindViewCart(object customer, bool isNotUpdate = false, bool isHoldRecall = false,bool notCheckValidations=false)
        {
            // An argument that is not a Customer is ignored. The last four fixed arguments match
            // those used by BindCustomerFromPrescription.
            if (customer is Customer customerValue)
            {
                await Model.CustomerViewViewModel.BindViewCart(customerValue, isNotUpdate, isHoldRecall, notCheckValidations, false, true, true, false);
            }
        }
        public async Task SalesManBindViewCart(object salesMan)
        {
            // An argument that is not a SalesMan is ignored.
            if (salesMan is SalesMan salesManValue)
            {
                await Model.SalesManViewModel.BindViewCart(salesManValue);
            }
        }
        public void RemoveSalesMan()
        {
            Model.SalesManViewModel.SalesManRemove();
        }
        public async Task SaveCartId(System.Threading.CancellationToken token,string currentCartId = null)
        {
            await Model.SaveCartId( token,currentCartId);
        }

        public void AssignVerticalObjects(Dictionary<string, object> verticalObjects)
        {
            // A null or empty dictionary does nothing. For each key, the first smart search with
            // that exact Name receives the value, and keys with no matching search are skipped.
            // For example, an entry ("X", obj) with a search named "X" calls
            // AssingVerticalContent(obj, that search).
            if (verticalObjects != null && verticalObjects.Count > 0)
            {
                foreach (var item in verticalObjects)
                {
                    var searchMenu = Model.SearchViewModel.SmartSearches.FirstOrDefault(i => i.Name == item.Key);
                    if (searchMenu != null)
                    {
                        Model.SearchViewModel.AssingVerticalContent(item.Value, searchMenu);
                    }
                }
            }
        }


        public void TotalModelGetTaxBeforeDiscountValue()
        {
            Model.TotalViewModel.GetTaxBeforeDiscountValue();
        }

        public void TriggerUIForHeaderSelection()
        {
            // Changes no value; it only raises PropertyChanged for IsHeaderSelectionEnable so that
            // bindings read it again.
            Model.OnPropertyChanged("IsHeaderSelectionEnable");
        }

        public async Task<OperationResult<PasswordAuthenticationResult>> PerformPasswordAuthentication(string tagId, System.Threading.CancellationToken token)
        {
            return await Model.PerformPasswordAuthentication(tagId, token);
        }
        public void SetAndTriggerAutoProductFlow(object productList)
        {
            // A productList that is not a List<Product> becomes null here.
            List<Product> currentProduct = productList as List<Product>;

            // The list and the continuous-addition flag are set before
            // CheckAutoProductAdditionFlow is called, so that call runs with both already in
            // place.
            Model.BillGridViewModel.AutoLoadProductList = currentProduct;
            Model.BillGridViewModel.IsContinousItemAddition = true;
            Model.BillGridViewModel.CheckAutoProductAdditionFlow();
        }
        /// <summary>
        /// Unlike CustomerBindViewCart, there is no type check: an argument that is not a Customer
        /// is passed on as null. Being async void, callers cannot await the binding.
        /// </summary>
        public async void BindCustomerFromPrescription(object customer)
        {
            await Model.CustomerViewViewModel.BindViewCart(customer as Customer ,false, false, false, false, true, true, false);
        }
        public object GetParentModel()
        {
            // Returns the parent model typed as object.
            return Model.Model;
        }
    }
}
