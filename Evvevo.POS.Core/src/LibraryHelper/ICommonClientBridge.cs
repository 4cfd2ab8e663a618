/*
 * Client shell operations: view access through an untyped Content and GetView, and focus and
 * scroll control for the current view and bill grid. It also covers main-window activation,
 * toasts, and lookups for branding constants, the product version and the sales vertical mediator.
 * Every member is synchronous.
 */
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface ICommonClientBridge
    {
        bool IsSaleCartReturnView { get; }
        object Content { get; set; }
        bool IsSaleTouchView { get; }
        /// <summary>
        /// The view argument is optional and defaults to null.
        /// </summary>
        object GetView(object view = null);
        void CurrentViewOnFocus(bool isDirectBillGridUpdate = false, bool isRemoveSearchFocus = false);
        void MoveScrollFocusToTop();
        void MoveLastScrollFocus();
        void CurrentViewBillGridFocus(bool defaultValue = false, int index = -1);
        string GetBrandingConstants(string value);
        void ActivateAppForLogin();
        void ActivateAppFromBrowser();
        void ShowOnlyMainWindow();
        void ActivateOnlyMainWindow();
        void InvokeMainWindowClose();
        void InvokePeripherals();
        void AssignSaleCartContent();

        Evvevo.POS.Core.LibraryHelper.VerticalSales.ISalesVerticalMediater GetSalesVerticalMediater();
        string GetProductVersion();
        void NewSalesModelCreation();
        void ShowAlertToast(string text);
        void ShowSuccessToast(string text);
        void RemoveShipTo(bool remove);
    }
}
