/*
 * Adapts a SalesViewModel to ISalesToClientBridge so that sales library code can read and change
 * the client's sales state and start client actions without touching the WPF view models itself.
 * Every member forwards to the wrapped Model, to the parent model reached through Model.Model, or
 * to static helpers such as ValidationHelper, ClientHelper and ClientException. The only state
 * held here is the Model reference. Properties with setters write straight through, so a change
 * made via the bridge shows on the view model at once, and the reverse is also true.
 */
using System;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Platform.CommonClient.Helpers;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Collections.Generic;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge
{
    public class SalesClientLibrary : ISalesToClientBridge
    {
        /// <summary>
        /// Keeps the given view model by reference. Every member dereferences Model, so a null
        /// model makes each member throw on first use.
        /// </summary>
        public SalesClientLibrary(SalesViewModel model)
        {
            Model = model;
        }
        /// <summary>
        /// The setter is public, so assigning another view model sends every later call to that
        /// instance.
        /// </summary>
        public SalesViewModel Model { get; set; }
        public ICommonClientBridge CommonClientBridge => Model.Model.CommonClientBridge;
        public IRegisterLibraryAccess RegisterLibraryAccess => Model.Model.RegisterLibraryAccess;
        public object ParentModel => Model.Model.BaseMainViewModel;
        public CartSegment CartSegment => Model.CartSegment;
        public object ActiveOffers => Model.ActiveOffers;
        public bool IsSaleReturnPage => Model.IsSaleReturnPage;
        /// <summary>
        /// Calls into the payment library on each read rather than caching, so every read runs
        /// ConfirmBeforeBillingOffers again.
        /// </summary>
        public object ConfirmBeforeBillingOffers => Model.PaymentViewModel.PaymentLibraryInstance.PaymentToClientBridge.ConfirmBeforeBillingOffers();
        /// <summary>
        /// Comes from the static ClientHelper rather than from Model, so every bridge instance
        /// returns the same font settings.
        /// </summary>
        public SnapViewFont SnapViewFont => ClientHelper.SnapViewFont;
        public bool IsTouchView => Model.IsTouchView;
        public bool IsSalesPage => Model.IsSalesPage;
        public double BillDiscount { get { return Model.BillDiscount; } set { Model.BillDiscount = value; } }
        public Core.Domain.Models.DiscountMode BillDiscountMode { get { return Model.BillDiscountMode; } set { Model.BillDiscountMode = value; } }
        public bool IsProductAvailable { get { return Model.IsProductAvailable; } set { Model.IsProductAvailable = value; } }
        public bool IsProductSelected { get { return Model.IsProductSelected; } set { Model.IsProductSelected = value; } }
        public bool IsVirtualKeyBoardRequired => Model.IsVirtualKeyBoardRequired;
        /// <summary>
        /// Reads and writes the sales customization library's own flag, so this bridge and that
        /// library share one value.
        /// </summary>
        public bool IsDeliveryBill { get { return Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.IsDeliveryBill; } set { Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.IsDeliveryBill = value; } }
        public Visibility DisableBasedOnProdcutAvailable { get { return Model.DisableBasedOnProdcutAvailable; } set { Model.DisableBasedOnProdcutAvailable = value; } }
        /// <summary>
        /// Both bill margin flags are stored on the payment library view model, not on
        /// SalesViewModel.
        /// </summary>
        public bool BillMarginButtonControl { get { return Model.PaymentViewModel.PaymentLibViewModel.BillMarginButtonControl; } set { Model.PaymentViewModel.PaymentLibViewModel.BillMarginButtonControl = value; } }
        public bool BillMarginButtonControlSplit { get { return Model.PaymentViewModel.PaymentLibViewModel.BillMarginButtonControlSplit; } set { Model.PaymentViewModel.PaymentLibViewModel.BillMarginButtonControlSplit = value; } }

        /// <summary>
        /// Runs the same action as the customer button click on the sales screen.
        /// </summary>
        public void SetCustomerSmartSearch()
        {
            Model.CustomerClick();
        }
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
            // The first argument is true only for invoice carts; the second is always false here.
            return await ValidationHelper.ValidateYearEndProcessCheck(Model.CartSegment.CartType == Core.Domain.Models.CartType.Invoice, false);
        }

        public async Task<bool> ValidateSameDaySettlement()
        {
            // The settlement check runs only when both Settlement and SameDaySettlement are on and
            // the cart is an invoice; in every other case this returns false. A missing
            // ConfigurationFactory makes the ?. expression null, which is not equal to true, so
            // the check is skipped. For example, both settings true with a SalesOrder cart returns
            // false without reading the session.
            if (Core.Settings.AppSettings.WebReporter.ConfigurationFactory?.Settlement == true &&
                Core.Settings.AppSettings.WebReporter.ConfigurationFactory?.SameDaySettlement == true &&
                Model.CartSegment.CartType == Core.Domain.Models.CartType.Invoice)
            {
                // The active session is cast to Session with as, and its settlement date and
                // status are read on the next line.
                Evvevo.POS.CoreHelper.DataBase.Models.Session sessionDetails = Model.Model.SettingsBasicViewModel.MenuViewModel.MenusLibraryInstance.MenusLibraryAccess.SessionLibrary.ActiveSession as Evvevo.POS.CoreHelper.DataBase.Models.Session;
                return await ValidationHelper.SameDaySettlement(sessionDetails.SettlementDate, sessionDetails.SettlementStatus);
            }
            return false;
        }

        public void RestartApplication()
        {
            ValidationHelper.RestartApplication();
        }

        public void MoveLastScrollFocus()
        {
            Model.Model.CommonClientBridge.MoveLastScrollFocus();
        }

        public void MoveScrollFocusToTop()
        {
            Model.Model.CommonClientBridge.MoveScrollFocusToTop();
        }

        /// <summary>
        /// The default index of -1 is passed on unchanged for the common bridge to interpret.
        /// </summary>
        public void CurrentViewBillGridFocus(bool defaultValue = false, int index = -1)
        {
            Model.Model.CommonClientBridge.CurrentViewBillGridFocus(defaultValue, index);
        }
        public void CurrentViewOnFocus(bool isDirectBillGridUpdate = false, bool RemoveSearchFocus = false)
        {
            Model.Model.CommonClientBridge.CurrentViewOnFocus(isDirectBillGridUpdate, RemoveSearchFocus);
        }
        public void SearchViewFocus()
        {
            Model.SearchViewModel.Focus();
        }
        public void SalesCustomizationRefreshUI()
        {
            Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.RefreshUI();
        }
        public void PostCustomerPoleDisplay()
        {
            Model.CustomerViewViewModel.PostCustomerPoleDisplay();
        }
        /// <summary>
        /// Returns true only when the parent's current content is a ReprintView; any other content
        /// gives false.
        /// </summary>
        public bool SaleCartOrReprintView()
        {
            return Model.Model.Content is View.ReprintView;
        }
        /// <summary>
        /// Contains no await, so it runs synchronously. products is cast with as, so an argument
        /// that is not a List&lt;Product&gt; reaches the view model as null.
        /// </summary>
        public async void POSTAuditClient(AuditType type, object products, System.Threading.CancellationToken token)
        {
            Model.POSTAuditClient(type, products as List<Product>, token);
        }
        public void DisableVirtualKeyBoard()
        {
            Model.DisableVirtualKeyBoard();
        }

        public void EnableVirtualKeyBoard()
        {
            Model.EnableVirtualKeyBoard();
        }
        public void SalesCustomizationClearDeliveryBill()
        {
            Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearDeliveryBill();
        }
        public void SalesCustomizationClearBillRemarks()
        {
            Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearBillRemarks();
        }
        public void SalesCustomizationClearDONumber()
        {
            Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearDONumber();
        }
        public void SalesCustomizationClearBillDate()
        {
            Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearBillDate();
        }

        public void SetTagBorderVisibility()
        {
            Model.SetTagBorderVisibility();
        }

        public void SalesCustomizationClearCartRefreshUI()
        {
            Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.SalesCustomizationClearCartRefreshUI();
        }
        public void SalesCustomizationClearOtherCharges()
        {
            Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.SalesCustomizationClearOtherCharges();
        }

        public async Task<OperationResult<PasswordAuthenticationResult>> PerformPasswordAuthentication(string tagId, System.Threading.CancellationToken token)
        {
            return await Model.PerformPasswordAuthentication(tagId, token);
        }


        public void SetDefaultPriceLevel()
        {
            Model.BindDefaultPriceLevel();
        }

        public void SalesCustomizationClearPrescription()
        {
            Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearPrescription();
        }

        /// <summary>
        /// Refreshes by calling GotFocus on the search view model, reached through the parent's
        /// SalesViewModel rather than through Model.
        /// </summary>
        public void RefreshDataGrid()
        {
            Model.Model.SalesViewModel.SearchViewModel.GotFocus();
        }

        public void SetTotalItemCount(int itemCount)
        {
            // Forwards the count to the parent's SalesViewModel without checking it.
            Model.Model.SalesViewModel.SetTotalItemCount(itemCount);
        }

        public void ShowAlertToast(string text)
        {
            Model.Model.CommonClientBridge.ShowAlertToast(text);
        }

        /// <summary>
        /// Being async void, callers cannot await the new screen. Control returns to them at the
        /// first await inside AssignNewSaleScreen that does not complete at once.
        /// </summary>
        public async void AssignNewSalesScreen(bool preseverCurrentCartType = true)
        {
            await Model.Model.SalesViewModel.AssignNewSaleScreen(preseverCurrentCartType);
        }
    }
}
