using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Core.Exceptions;
using System.Threading;
using System.Collections;
using Evvevo.POS.Core.Properties;
using System.Windows.Documents;
using Evvevo.POS.Core.Extension;

namespace Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge
{   /// <Summary>
    /// Contains tasks operated by the library-
    /// Each tasks are abstracted within a Method
    /// </Summary>
    public class MenusClientLibrary : IMenusToClientBridge
    {
        #region Constructor
        /// <summary>
        /// The menu view model is held for the bridge's lifetime; nearly every member reaches the
        /// sales screen through Model.Model.Model, so a null link there surfaces as a
        /// NullReferenceException in the members that do not use null-conditional access.
        /// </summary>
        public MenusClientLibrary(MenuViewModel model)
        {
            Log.Info("Inside MenuViewModel");
            this.Model = model;
        }
        #endregion

        #region Properties
        public MenuViewModel Model { get; set; }

        /// <summary>
        /// Not null-guarded, so it throws if the parent chain is not yet set.
        /// </summary>
        public IRegisterLibraryAccess RegisterLibraryAccess => Model.Model.Model.RegisterLibraryAccess;
        /// <summary>
        /// Menu Library - Acess 
        /// </summary>
        public IMenusLibraryAccess MenusLibraryAccess => Model.MenusLibraryInstance.MenusLibraryAccess;

        /// <summary>
        /// Registration Data
        /// </summary>
        public object RegistrationData => Model.Model.Model.RegistrationData;

        /// <summary>
        /// Check whether it should redirect to SalesScreen or not, While getting into Hamburger Menus.
        /// </summary>
        public bool ShouldRefreshToSalesScreen => Model?.Model?.Model?.Content is SalesReturnView || Model?.Model?.Model?.Content is ReceiptsView || Model?.Model?.Model?.Content is SalesOrderView;

        /// <summary>
        /// The getter reads false whenever any link in the chain is null, so a missing sales view
        /// looks the same as a closed session.
        /// </summary>
        public bool IsSessionAvialble
        {
            get
            {
                return Model?.Model?.Model?.SalesViewModel?.IsSessionAvialble == true;
            }
            set
            {
                // Setting is silently dropped when there is no sales view model to receive the
                // value.
                if (Model?.Model?.Model?.SalesViewModel != null)
                {
                    Model.Model.Model.SalesViewModel.IsSessionAvialble = value;

                    if (Model?.Model?.Model?.SalesViewModel?.SalesCustmizationViewModel != null)
                    {
                        // The value read here is never used; the property read is the only effect.
                        _ = Model.Model.Model.SalesViewModel.SalesCustmizationViewModel.IsPriceLevelAppliedVisibility;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or Sets the Content - which replaces the Current View.
        /// </summary>
        public object Content
        {
            get
            {
                return Model?.MenusLibraryInstance?.MenusLibInstanceViewModel?.Content;
            }
            set
            {
                if (Model?.MenusLibraryInstance?.MenusLibInstanceViewModel != null)
                {
                    Model.MenusLibraryInstance.MenusLibInstanceViewModel.Content = value;
                }
            }
        }

        /// <summary>
        /// Gets or Sets - whether any products are available in the current cartsegment/ collection/ receipts / bills.
        /// </summary>
        public bool IsProductAvailable
        {
            get
            {
                return Model?.Model?.Model?.SalesViewModel?.IsProductAvailable == true;
            }
            set
            {
                if (Model?.Model?.Model?.SalesViewModel != null)
                {
                    Model.Model.Model.SalesViewModel.IsProductAvailable = value;
                }
            }
        }


        /// <summary>
        /// Gets or Sets Active Cart - which represents as the Sales / SalesReturn.
        /// </summary>
        public CartSegment CartSegment
        {
            get
            {
                return Model?.Model?.Model?.SalesViewModel?.CartSegment;
            }
        }

        public CartType CartType
        {
            get
            {
                // The cast from a nullable result throws InvalidOperationException when the chain
                // yields null, and CartSegment itself is dereferenced without a null check.
                return (CartType)Model?.Model?.Model?.SalesViewModel?.CartSegment.CartType;
            }
        }

        /// <summary>
        /// Gets or Sets the ToastMsg property in SalesViewModel
        /// </summary>
        public string ToastMsg
        {
            get
            {
                // Only SalesViewModel is null-guarded; a null PaymentViewModel or
                // PaymentLibViewModel throws here and in the setter.
                return Model?.Model?.Model?.SalesViewModel?.PaymentViewModel.PaymentLibViewModel.ToastAlertMessage;
            }
            set
            {
                if (Model?.Model?.Model?.SalesViewModel != null)
                {
                    Model.Model.Model.SalesViewModel.PaymentViewModel.PaymentLibViewModel.ToastAlertMessage = value;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the ShowToastMsg (visibility) property in SalesViewModel
        /// </summary>
        public Visibility ShowToastMsg
        {
            get
            {
                // Falls back to Collapsed so a missing sales view reads as a hidden toast rather
                // than failing.
                return Model?.Model?.Model?.SalesViewModel?.PaymentViewModel.PaymentLibViewModel.ShowToastMsg ?? Visibility.Collapsed;
            }
            set
            {
                if (Model?.Model?.Model?.SalesViewModel != null)
                {
                    Model.Model.Model.SalesViewModel.PaymentViewModel.PaymentLibViewModel.ShowToastMsg = value;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the Hold Item Count
        /// </summary>
        public int HoldItemCount
        {
            get
            {
                // Reads zero when the customisation view model is absent.
                return Model?.Model?.Model?.SalesViewModel?.SalesCustmizationViewModel?.HoldItemCount ?? 0;
            }
            set
            {
                if (Model?.Model?.Model?.SalesViewModel?.SalesCustmizationViewModel != null)
                {
                    Model.Model.Model.SalesViewModel.SalesCustmizationViewModel.HoldItemCount = value;
                }
            }
        }

        /// <summary>
        /// Gets or Sets Virtual KeyBoard Visibility.
        /// </summary>
        public bool HasVirtualKeypad
        {
            get
            {
                // SalesViewModel is dereferenced without "?.", so this throws rather than
                // returning false once the chain reaches a null sales view.
                return Model?.Model?.Model?.SalesViewModel.HasVirtualKeypad == true;
            }
            set
            {
                if (Model?.Model?.Model?.SalesViewModel != null)
                {
                    // Both the flag and its Visibility are written together so bindings on either
                    // stay in step.
                    Model.Model.Model.SalesViewModel.HasVirtualKeypad = value;
                    Model.Model.Model.SalesViewModel.VirtualKeyboardVisibility = value.ToVisibility();
                }
            }
        }

        /// <summary>
        /// Gets or Sets whether it's  Responsive or Not.
        /// </summary>
        public SnapViewFont SnapViewFont
        {
            get
            {
                // Backed by a static on ClientHelper, so the value is shared across every bridge
                // instance.
                return Evvevo.POS.Platform.CommonClient.Helpers.ClientHelper.SnapViewFont;
            }
            set
            {
                Evvevo.POS.Platform.CommonClient.Helpers.ClientHelper.SnapViewFont = value;
            }
        }

        /// <summary>
        /// Gets or Sets the LastSale ButtonVisibility.
        /// </summary>
        public Visibility SessionLastSaleVisibility
        {
            get
            {
                return Model?.Model?.Model?.SalesViewModel?.LastSaleVisibility ?? Visibility.Collapsed;
            }
            set
            {
                // The value is applied only for a sale cart outside third-party login, and only
                // when no last-sale check is required or a last bill payment mode is recorded;
                // otherwise the assignment is ignored.
                if (Model?.Model?.Model?.SalesViewModel != null && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && Model.Model.Model.SalesViewModel.CartSegment?.CartType == CartType.Invoice
                    && (!Model.Model.Model.SalesViewModel.ToCheckLastSaleValue || !string.IsNullOrEmpty(Model.Model.Model.SalesViewModel.LastbillPaymentMode)))
                {
                    Model.Model.Model.SalesViewModel.LastSaleVisibility = value;
                }
            }
        }

        public bool IsVirtualKeyBoardRequired
        {
            get
            {
                return Model?.Model?.Model?.SalesViewModel?.IsVirtualKeyBoardRequired == true;
            }
        }

        public POSContainer POSContainer => Model.Model.Model.POS.Model;
        
        public bool MainToggleButtonStatus => Model.Model.Model.ToggleButtonStatus;
        #endregion

        #region Methods

        public void DisableVirtualKeyBoard()
        {
            Model.Model.Model.SalesViewModel.DisableVirtualKeyBoard();
        }

        public void SetFocus()
        {
            Model.Model.Model.SalesViewModel.SetFocus();
        }

        public void EnableVirtualKeyBoard()
        {
            Model.Model.Model.SalesViewModel.EnableVirtualKeyBoard();
        }

        public void CancelRedircting(object view)
        {
            // A null view means "go back to whatever GetView returns" instead of clearing the
            // content.
            Model.Model.Model.AssignNewContent(view == null ? Model.Model.Model.GetView() : view);
        }

        public object GetSyncEngine()
        {
            return Model.Model.Model.SyncHelper.SyncEngine;
        }

        /// <summary>
        /// Posts an Exception to Client for customized Alert.
        /// </summary>
        /// <param name="internalException"></param>
        /// <param name="headerContent"></param>
        public void PostClientException(InternalException internalException, string headerContent = null)
        {
            ClientException.ShowError(internalException, headerContent);
        }

        /// <summary>
        /// Validates the Feature License.
        /// </summary>
        /// <returns></returns>
        public bool ValidateAuthTokenStatus()
        {
            return ValidationHelper.ValidateAuthTokenStatus();
        }

        /// <summary>
        /// Validates the YearEnd Check.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ValidateYearEndProcessCheck()
        {
            return await ValidationHelper.ValidateYearEndProcessCheck();
        }

        /// <summary>
        /// Restarts the Application based on few validations.
        /// </summary>
        public void RestartApplication()
        {
            ValidationHelper.RestartApplication();
        }

        /// <summary>
        /// Trigger ConfigurationView
        /// </summary>
        public void PrintConfigureRedirection()
        {
            Model.ConfigurationViewFromVariousView(Model.Model.Model.Content);
        }

        /// <summary>
        /// Customer Related any Validation has happinp is to be added in this method.
        /// </summary>
        /// <param name="ignoreBillViewCase"></param>
        /// <returns></returns>
        public bool CustomerValidation(bool ignoreBillViewCase)
        {
            return Model.Model.Model.CustomerValidaion(ignoreBillViewCase);
        }

        /// <summary>
        /// Gets the Static or Branded Constant Values from CommonClient Library.
        /// </summary>
        /// <param name="value">Key</param>
        /// <returns></returns>
        public string GetBrandingConstants(string value)
        {
            return Model.Model.Model.CommonClientBridge.GetBrandingConstants(value);
        }

        /// <summary>
        /// Triggers Return from MenusLib to ClientLib.
        /// </summary>
        /// <returns></returns>
        public object GetParentModel()
        {
            return Model.Model.Model;
        }

        /// <summary>
        /// Triggers FlyOutSettings.
        /// </summary>
        public void TriggerFlyOutSettings()
        {
            Model.Model.FlyoutSetting();
        }

        /// <summary>
        /// Triggers ClearScreen.
        /// </summary>
        public void TriggerClearScreen()
        {
            Model.ClearScreens();
        }

        /// <summary>
        /// Adds Menus on the Screen.
        /// </summary>
        public void AssignMenuContent()
        {
            Model.AssignMenuContent();
        }

        /// <summary>
        /// Clears TagItem.
        /// </summary>
        public void TriggerClearTagItem()
        {
            Model.Model.Model.SalesViewModel?.SearchViewModel?.ClearTagItem();
        }


        /// <summary>
        /// Triggers the Create New action.
        /// </summary>
        public void TriggerCreatenewCommand()
        {
            Model.Model.Model.SalesViewModel?.AddClickActions(false);
        }
        
        /// <summary>
        /// Triggers ClientMenus
        /// </summary>
        /// <param name="selectedMenu"></param>
        public void TriggerClientMenus(AppSettings.MenuList selectedMenu)
        {
            Model.TriggerClientMenus(selectedMenu);
        }

        /// <summary>
        /// Triggers FlyoutSettingOpenAction
        /// </summary>
        public void TriggerFlyoutSettingOpenAction()
        {
            Model.Model.FlyoutSettingOpenAction();
        }

        /// <summary>
        /// Triggers IncrementalSync.
        /// </summary>
        public void TriggerIncrementalSyncAction()
        {
            Model.Model.Model.SyncProcessViewModel.IncrementalSync();
        }
        
        /// <summary>
        /// Triggers FlyoutMenuSettingOpenAction
        /// </summary>
        public void TriggerFlyoutMenuSettingOpenAction()
        {
            Model.Model.FlyoutMenuSettingOpenAction();
        }

        /// <summary>
        /// Triggers TriggerClientGeneralMenus
        /// </summary>
        /// <param name="selectedMenu"></param>
        public void TriggerClientGeneralMenus(AppSettings.GeneralMenuList selectedMenu)
        {
            Model.TriggerClientGeneralMenus(selectedMenu);
        }

        /// <summary>
        /// Triggers TriggerClientHelpMenus
        /// </summary>
        /// <param name="selectedMenu"></param>
        public void TriggerClientHelpMenus(AppSettings.HelpMenuList selectedMenu)
        {
            Model.TriggerClientHelpMenus(selectedMenu);
        }

        public void TriggerCustomerFacingDisplay()
        {
            Model.TriggerCustomerFacingDisplay();
        }

        /// <summary>
        /// Triggering AddFavItems.
        /// </summary>
        public void TriggerAddFavItems()
        {
            Model.Model.Model.SalesViewModel?.CategoryProductsViewModel?.AddFavItems(true);
        }

        /// <summary>
        /// Check DueBillPayment is Available or not.
        /// </summary>
        public bool IsDueInvoice()
        {
            // Compared case-insensitively against the upper-case type name, so "Due Bill" and "due
            // bill" both count; a null Type would throw.
            return (PaymentHelper.ActivePaymentTypes != null && PaymentHelper.ActivePaymentTypes.Any(i => i.Type.ToUpperInvariant() == "DUE BILL"));
        }

        /// <summary>
        /// Trigger CartAction for LastSale
        /// </summary>
        public void CartAction()
        {
            Model.Model.Model.SalesViewModel.CartAction();
        }

        /// <summary>
        /// Set the Responsive Icon Path.
        /// </summary>
        public void SetCollapseIconPath()
        {
            Model.Model.Model.SalesViewModel?.SetCollapseIconPath();
        }

        /// <summary>
        /// Set the Responsive Icon Background.
        /// </summary>
        public void SetCollapseBackground()
        {
            Model.Model.Model.SalesViewModel?.SetCollapseBackground();
        }

        /// <summary>
        /// Set the Transaction View Margin for Right handed.
        /// </summary>
        public void SetRightHandUserExperience()
        {
            Model.Model.Model.SalesViewModel?.SetRightHandUserExperience();
        }

        /// <summary>
        /// Set the Transaction RemoveButton Margin based on ScrollBar Visibility.
        /// </summary>
        public void SetMarginBasedOnScroll()
        {
            Model.Model.Model.SalesViewModel?.SalesCustmizationViewModel.SetRemoveButtonMargin(false);
        }

        /// <summary>
        /// Snap ViewBill Changes for ClientLib
        /// </summary>
        public void TriggerSnapViewBillChanges()
        {
            Model.Model.Model.SalesViewModel?.SnapBillViewChanges();
        }

        public void TriggerItemTileSize()
        {
            Model.Model.Model.SalesViewModel?.CategoryProductsViewModel?.ItemTileSizeChanges();
        }

        /// <summary>
        /// Exit Validations for ClientLib
        /// </summary>
        public bool TriggerExitValidations(bool ignoreBillViewCase = false, bool ignoreHoldCase = false, bool considerPaymentValidations = false)
        {
            // The third validation flag is always passed as false from this entry point.
            return Model.Model.Model.ExitValidations(ignoreBillViewCase, ignoreHoldCase, false, considerPaymentValidations);
        }

        /// <summary>
        /// Sets Changes based on triggered From.
        /// </summary>
        public void ViewSelectionChanges(bool initializeCall, ViewItem value)
        {
            Model.SalesViewChanges(initializeCall, value);
        }

        /// <summary>
        /// Restricts Branch Users to Open Toggle in Client.
        /// </summary>
        public async Task<bool> RestrictTransactionToggle(bool restrictTransactionPage)
        {
            return await Model.RestrictTransactionToggle(restrictTransactionPage);
        }

        /// <summary>
        /// Check SalesView is avilable or not.
        /// </summary>
        public bool CheckSalesViewAvilable()
        {
            return Model.Model.Model.SalesViewModel != null;
        }

        public bool CheckTransactionViewAvilable()
        {
            // Throws if SalesViewModel is null; callers should check CheckSalesViewAvilable first.
            return Model.Model.Model.SalesViewModel.SalesInvoiceViewModel != null || Model.Model.Model.SalesViewModel.SalesOrderViewModel != null;
        }

        /// <summary>
        /// Get FlowDocument for TouchTile View Invoice
        /// </summary>
        public async Task<OperationResult<List<FlowDocument>>> GetFlowDocument(object sale, CancellationToken token, string invoiceTypeName = "Retail Invoice", CartType cartType = CartType.Invoice, bool isDueBill = false, bool isColectionPreview = false)
        {
            return await Model.Model.Model.SalesViewModel.GetFlowDocument(sale, token, invoiceTypeName, cartType, isDueBill, isColectionPreview);
        }


        public void ShowPrintPreview(List<FlowDocument> flowDocuments, string headerContent = "")
        {
            Model.Model.Model.SalesViewModel.ShowPrintPreview(flowDocuments, headerContent);
        }

        /// <summary>
        /// Trigger GetProductVersion.
        /// </summary>
        public string GetProductVersion()
        {
            return Model.Model.Model.CommonClientBridge.GetProductVersion();
        }

        /// <summary>
        /// Converts each order into a paid sale on the live sales screen one after another, writing
        /// "OK" or the exception message into each order's ConversionStatus and returning the same
        /// sequence. If no sales view exists, the orders come back untouched. Every element must be
        /// a SalesOrderCommon or the foreach cast throws.
        /// </summary>
        public async Task<OperationResult<IEnumerable>> BulkOrderConversion(IEnumerable orders)
        {
            OperationResult<IEnumerable> result = new OperationResult<IEnumerable>();

            if (CheckSalesViewAvilable())
            {
                // Turned on for the whole batch and off afterwards; an exception escaping the loop
                // itself (such as a bad cast) would leave it on.
                AppSettings.WebReporter.ToThrowExceptionAlertBox = true;

                foreach (SalesOrderCommon order in orders)
                {
                    try
                    {
                        // A fresh loader per order keeps one order's selection from leaking into
                        // the next.
                        SalesOrderCommonLoadViewModel salesOrderCommonLoadViewModel = new SalesOrderCommonLoadViewModel(Model.Model.Model.SalesViewModel, false);
                        salesOrderCommonLoadViewModel.SelectedSalesOrderItem = order;
                        var soLoadResult = await salesOrderCommonLoadViewModel.InitializeSOToSales(CancellationToken.None, true);
                        await salesOrderCommonLoadViewModel.LoadSaleCartSuccessTask(soLoadResult, null);
                        await Model.Model.Model.SalesViewModel.PaymentViewModel.PaymentLibraryAccess.OfferManagementForBulkOrder();
                        // The order's total is overwritten with the cart total after offers are
                        // applied, so it reflects the amount actually charged.
                        order.TotalAmount = Model.Model.Model.SalesViewModel.CartSegment.TotalAmount;

                        Customer cust = Model.Model.Model.SalesViewModel.CartSegment.Customer as Customer;
                        // A new cart id is assigned before payment so each converted order is
                        // stored as a separate sale.
                        Model.Model.Model.SalesViewModel.CartSegment.CartId = Guid.NewGuid();

                        // Customers allowed credit are settled by credit sale, everyone else by
                        // cash; if no matching payment type is found, null is passed on.
                        ExtensionViewModel paymentMode = (cust != null && cust.IsCreditAllowed) ? PaymentHelper.PaymentAvailableTypes.Where(ext => ext.Name == Resources.PaymentsExtension_Credit_Sale).FirstOrDefault() : PaymentHelper.PaymentAvailableTypes.Where(ext => ext.Name == Resources.PaymentsExtension_Cash).FirstOrDefault();
                        await Model.Model.Model.SalesViewModel.PaymentViewModel.PaymentLibraryAccess.PaymentTask(paymentMode);
                        order.ConversionStatus = "OK";
                    }
                    catch (Exception ex)
                    {
                        // A failed order is recorded and its cart discarded so the next order
                        // starts from a clean sale screen; the loop continues.
                        order.ConversionStatus = ex.Message;
                        await Model.Model.Model.SalesViewModel.DeleteCartId(CancellationToken.None);
                        await Model.Model.Model.SalesViewModel.AssignNewSaleScreen();
                    }
                }

                AppSettings.WebReporter.ToThrowExceptionAlertBox = false;
                // Leaves the screen on a blank sale after the batch, whether the last order
                // succeeded or failed.
                await Model.Model.Model.SalesViewModel.AssignNewSaleScreen();
            }

            result.Result = orders;

            return result;
        }

        /// <summary>
        /// Exit Validations.
        /// </summary>
        public bool PerformExitValidations(bool considerBlurEffect = false)
        {
            return Model.Model.Model.ExitValidations(false, false, false, false, considerBlurEffect);
        }

        /// <summary>
        /// ExitWithValidations in Client Control.
        /// </summary>
        public void TriggerExitWithValidations()
        {
            Model.Model.Exit();
        }

        /// <summary>
        /// Exit Client Directly without Validation.
        /// </summary>
        public void PerformExit()
        {
            Model.Model.Model.Exit();
        }

        public void RefreshSales()
        {
            // Reloads using the current cart type, defaulting to Sale when none is known.
            Model.Model.Model.SalesViewModel.Sales(Model?.Model?.Model?.SalesViewModel?.CartSegment?.CartType ?? CartType.Invoice);
        }

        /// <summary>
        /// Clear the Current Cart.
        /// </summary>
        public async void NewSaleTask(bool triggerIncSyncAfterClear = false, bool clearCartWithoutAlert = false)
        {
            // async void: exceptions from NewSaleTask cannot be awaited by the caller. If
            // SalesCustmizationViewModel is null, nothing is done.
            if (Model?.Model.Model?.SalesViewModel?.SalesCustmizationViewModel != null)
            {
                await Model.Model.Model.SalesViewModel.SalesCustmizationViewModel.NewSaleTask(triggerIncSyncAfterClear, clearCartWithoutAlert, false);
            }
        }

        /// <summary>
        /// Checks the POS Access.
        /// </summary>
        public async Task<bool> CheckPOSAccess()
        {
            return await Model.Model.MenuViewModel.CheckPOSAccess();
        }

        public void SetOfflineBillsCount()
        {
            Model.SetOfflineBillsCount();

            // The sales invoice screen is refreshed only when it exists, after the offline count
            // has been updated.
            if (Model.Model.Model.SalesViewModel.SalesInvoiceViewModel != null)
            {
                Model.Model.Model.SalesViewModel.SalesInvoiceViewModel.RefreshSalesScreen();
            }
        }

        /// <summary>
        /// Trigger CashOut from Flyout Menu setting.
        /// </summary>
        /// <param name="selectedOption"></param>
        public void CashOut(string selectedOption = "cashIn")
        {
            Model.MenuLibViewModel.CashOut(selectedOption);
        }

        public void CloseSession()
        {
            Model.MenuLibViewModel.CloseSession();
        }

        public void CreateSession()
        {
            Model.MenuLibViewModel.CreateSession();
        }

        public void InitializeTouchViewModel()
        {
            // Creates the touch view model lazily and only once; an existing instance is kept.
            if (Model.Model.Model.SalesViewModel != null && Model.Model.Model.SalesViewModel.CategoryProductsViewModel == null)
            {
                Model.Model.Model.SalesViewModel.CategoryProductsViewModel = new CategoryProductsViewModel(Model.Model.Model.SalesViewModel);
            }
        }

        public void ShowMainToastMsg(string message)
        {
            // SalesCustmizationViewModel is not null-guarded, so this throws when the sales view
            // exists without it.
            Model.Model.Model.SalesViewModel?.SalesCustmizationViewModel.SalesCustomizationLibraryInstance.CommonClientBridge.ShowSuccessToast(message);
        }
        #endregion
    }
}
