/*
 * Turns selections from the main, general and help menus, plus the customer-facing display button,
 * into screen changes on a shared host view model, reached as Model.Model, whose Content and
 * SalesViewModel most actions read and replace. Most transaction actions follow one order: compute
 * IsClearScreensApplicable, run the host's ExitValidations with it, sometimes stop when a session
 * is required, call ClearScreens, build the new view model or content, and finally call
 * Model.FlyoutSetting. Full sync and logout persist flags through ConfigFileResolver and restart
 * the application, and pending offline bills are pushed by SyncOfflineBills instead of proceeding.
 * The dispatch methods catch exceptions, then log and show them.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Domain.Models.SaleReturn;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.BulkSalesOrder.View;
using Evvevo.POS.Platform.BulkSalesOrder.ViewModel;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Menus;
using Evvevo.POS.Platform.Menus.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ThinkSharp.FeatureTouring.Navigation;
using static Evvevo.POS.Core.Settings.AppSettings;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using DialogResult = Evvevo.POS.WPF.Shared.Helpers.DialogResult;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Model is the SettingsBasicViewModel handed to the base class, and Model.Model is the host
    /// whose Content, SalesViewModel, SessionLibrary and ExitValidations the methods below share.
    /// </summary>
    public class MenuViewModel : ViewModelBase<SettingsBasicViewModel>
    {
        private ICommand menuCommand;
        public MenusLibraryInstance MenusLibraryInstance { get; set; }
        public MenuLibViewModel MenuLibViewModel { get; set; }
        public ShortcutViewModel ShortcutViewModel { get; set; }
        /// <summary>
        /// The null-conditional chain yields null when the library instance or its access object is
        /// missing; members below dereference this property directly, so they rely on the
        /// constructor having built the library instance.
        /// </summary>
        public IConfigurationLibrary ConfigurationViewModel
        {
            get
            {
                return MenusLibraryInstance?.MenusLibraryAccess?.ConfigurationLibrary;
            }
        }
        /// <summary>
        /// The client bridge is attached before AssignMenuInstances is called, and MenuLibViewModel
        /// is read only after that call, so it holds whatever the library's view model exposes once
        /// the instances are assigned.
        /// </summary>
        public MenuViewModel(SettingsBasicViewModel model) : base(model)
        {
            Log.Info("Inside MenuViewModel");
            MenusLibraryInstance = new MenusLibraryInstance();
            // Passing this lets the menus library call back into this view model through
            // MenusToClientBridge, which the Configuration, Session, ViewSelection and help
            // branches use for TriggerExitValidations.
            MenusLibraryInstance.MenusToClientBridge = new MenusClientLibrary(this);
            MenusLibraryInstance.MenusLibraryAccess.AssignMenuInstances();
            MenuLibViewModel = MenusLibraryInstance.MenusLibInstanceViewModel.MenuLibViewModel;
        }
        public void ConfigurationViewFromVariousView(object view)
        {
            ConfigurationViewModel.ConfigurationViewFromVariousView(view);
        }
        /// <summary>
        /// Clears at most one sub-screen, tested in priority order: the reprint screen, then a
        /// save-sales screen whose current content is a SaveSales view, then a sales-return cart
        /// that has a return view model. When none matches, nothing is cleared.
        /// </summary>
        public void ClearScreens()
        {
            if (Model.Model.SalesViewModel.CartSegment.IsPrintScreen && Model.Model.SalesViewModel.ReprintViewModel != null)
            {
                Model.Model.SalesViewModel.ReprintViewModel.ClearReprintScreen();
            }
            else if (Model.Model.SalesViewModel.CartSegment.IsSaveSalesScreen && Model.Model.Content is SaveSales saveSales)
            {
                SaveSalesViewModel saveSalesViewModel = saveSales.DataContext as SaveSalesViewModel;
                saveSalesViewModel.ClearScreen(false);
            }
            else if (Model.Model.SalesViewModel.CartSegment.CartType == CartType.SalesReturn && Model.Model.SalesViewModel.SalesReturnViewModel != null)
            {
                Model.Model.SalesViewModel.SalesReturnViewModel.ClearScreen();
            }
        }
        /// <summary>
        /// Tells whether the current screen counts as clearable; most actions pass the result to
        /// ExitValidations. The save-sales case here does not look at the content type, a
        /// sales-return cart counts only while IsProductAvailable is false, and collection entry
        /// counts only with at least one entry sale while not on the save screen. Example: cart
        /// type SalesReturn, a return view model present and IsProductAvailable true falls through
        /// every branch and returns false.
        /// </summary>
        public bool IsClearScreensApplicable()
        {
            if (Model.Model.SalesViewModel.CartSegment.IsPrintScreen && Model.Model.SalesViewModel.ReprintViewModel != null) return true;
            else if (Model.Model.SalesViewModel.CartSegment.IsSaveSalesScreen) return true;
            else if (Model.Model.SalesViewModel.CartSegment.CartType == CartType.SalesReturn && Model.Model.SalesViewModel.SalesReturnViewModel != null && !Model.Model.SalesViewModel.IsProductAvailable) return true;
            else if (Model.Model.SalesViewModel.CartSegment.CartType == CartType.CollectionEntry && Model.Model.SalesViewModel.CollectionEntryViewModel?.CollectionEntrySale != null
                    && Model.Model.SalesViewModel.CollectionEntryViewModel?.CollectionEntrySale.Count() > 0 && !Model.Model.SalesViewModel.CartSegment.IsSaveSalesScreen) return true;
            else return false;
        }
        /// <summary>
        /// Shows the menus view as the host's content, bound to this view model.
        /// </summary>
        public void AssignMenuContent()
        {
            Model.Model.AssignNewContent(new MenusView(this));
        }
        /// <summary>
        /// Being async void, callers cannot await this method, so the try block reports any
        /// exception with code ZAK0193 instead of letting it escape. Refused actions call
        /// Model.FlyoutSetting here, while accepted actions mostly reset the flyout inside their
        /// own method.
        /// </summary>
        public async void TriggerClientMenus(AppSettings.MenuList selectedMenu)
        {
            try
            {
                switch (selectedMenu)
                {
                    case MenuList.NewSaleReturn:
                        // Sales return and receipts both require the year-end process check; when
                        // it fails only the flyout is reset and no message is shown here.
                        if (ValidationHelper.ValidateYearEndProcessCheck().Result)
                        {
                            if (AppSettings.WebReporter.ConfigurationFactory.AllowSalesReturnOption) { await SaleReturn(); }
                            else 
                            {
                                AlertHelper.ShowUserMenuMessage(MenuList.NewSaleReturn.GetResourceDescription());
                                Model.FlyoutSetting();
                            }
                        }
                        else
                        {
                            Model.FlyoutSetting();
                        }
                        break;
                    case MenuList.Receipts:
                        if (ValidationHelper.ValidateYearEndProcessCheck().Result)
                        {
                            if (AppSettings.WebReporter.ConfigurationFactory.AllowReceiptOption) { Receipts(); }
                            else
                            {
                                AlertHelper.ShowUserMenuMessage(MenuList.Receipts.GetResourceDescription());
                                Model.FlyoutSetting();
                            }
                        }
                        else
                        {
                            Model.FlyoutSetting();
                        }
                        break;
                    // Collection entry has no year-end check; it depends only on the
                    // AllowCollectionEntry option.
                    case MenuList.CollectionEntry:
                        if (AppSettings.WebReporter.ConfigurationFactory.AllowCollectionEntry) { CollectionEntry(); }
                        else
                        {
                            AlertHelper.ShowUserMenuMessage(MenuList.CollectionEntry.GetResourceDescription());
                            Model.FlyoutSetting();
                        }
                        break;
                    case MenuList.Cart:
                        await Cart();
                        break;
                    case MenuList.Indent:
                        Indent();
                        break;
                    case MenuList.SalesReturn:
                    case MenuList.RePrint:
                        // True only when the configuration allows neither sales order edit nor
                        // sales order cancel.
                        bool orderEditCancel = AppSettings.WebReporter.ConfigurationFactory.SalesOrderEdit || AppSettings.WebReporter.ConfigurationFactory.SalesOrderCancel ? false : true;
                        // && binds tighter than ||, so this is true only when bill edit is
                        // unavailable (product option or SALEDIT off) and ALWCANCEL is off as
                        // well. Example: IsBillEditOption true, SALEDIT true, ALWCANCEL false
                        // gives (true || false), so billEditCancel is false.
                        bool billEditCancel = CurrentBaseProduct.IsBillEditOption && GetUserConfigBoolValues("SALEDIT")
                                                || GetUserConfigBoolValues("ALWCANCEL") ? false : true;
                        // SalesReturn and RePrint share the reprint screen. They are refused only
                        // when the login is not third-party, the transaction option is off (a null
                        // factory counts as off) and neither orders nor bills can be edited or
                        // cancelled. The refusal message uses the RePrint description for both
                        // entries, and the flyout is not reset on that path.
                        if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && !(AppSettings.WebReporter.ConfigurationFactory?.AllowTransactionOption ?? false) && orderEditCancel && billEditCancel)
                        {
                            AlertHelper.ShowUserMenuMessage(MenuList.RePrint.GetResourceDescription());
                            break;
                        }
                        Reprint(selectedMenu);
                        break;
                    case MenuList.SalesOrder:
                        // Blocked only when creation is limited to OnlyFromHome; in that case no
                        // message is shown and the flyout stays as it is.
                        if (AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate != (int)AllowSOCreate.OnlyFromHome) { SalesOrder(); }
                        break;
                    case MenuList.JobOrderConvertion:
                        JobOrderConvertion();
                        break;
                    case MenuList.JobOrderReceipt:
                        JobOrderReceipt();
                        break;
                    case MenuList.Logout:
                        await Logout();
                        Model.FlyoutSetting();
                        break;
                    // The three flags passed to TriggerExitValidations are the same in every menu
                    // branch that calls it in this class.
                    case MenuList.Configuration:
                        if (MenusLibraryInstance.MenusToClientBridge.TriggerExitValidations(false, false, true))
                        {
                            MenuLibViewModel.Configuration();
                        }
                        else
                        {
                            Model.FlyoutSetting();
                        }
                        break;
                    case MenuList.Session:
                        // The null check on ConfigurationFactory comes after
                        // TriggerExitValidations, so the validations still run when the factory is
                        // missing.
                        if (MenusLibraryInstance.MenusToClientBridge.TriggerExitValidations(false, false, true) && AppSettings.WebReporter.ConfigurationFactory != null
                                && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled)
                        {
                            MenuLibViewModel.Session();
                        }
                        else
                        {
                            Model.FlyoutSetting();
                        }
                        break;
                    // The flyout is reset whether or not the validations pass; SalesScreen runs
                    // only after the view choice has been made.
                    case MenuList.ViewSelection:
                        if (MenusLibraryInstance.MenusToClientBridge.TriggerExitValidations(false, false, true))
                        {
                            ConfigurationViewModel.ViewSelection();
                            SalesScreen();
                        };
                        Model.FlyoutSetting();
                        break;
                    case MenuList.BulkOrder:
                        if (!AppSettings.WebReporter.ConfigurationFactory.AllowBulkOrderConversionOption)
                        {
                            AlertHelper.ShowUserMenuMessage(MenuList.BulkOrder.GetResourceDescription());
                            Model.FlyoutSetting();
                            // Returning here has the same effect as break, since nothing follows
                            // the switch inside the try block.
                            return;
                        }
                        await BulkOrderConversion();
                        break;
                    // Opens a sales-order cart only when AllowSalesOrderCreate is neither
                    // OnlyFromHome nor NoRestriction. For those two values a third-party login
                    // gets no message and no flyout reset, and any other login sees the
                    // PhysicalInventory message.
                    case MenuList.PhysicalInventory:
                        if (AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate == (int)AllowSOCreate.OnlyFromHome
                            || AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate == (int)AllowSOCreate.NoRestriction)
                        {
                            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                            {
                                AlertHelper.ShowUserMenuMessage(MenuList.PhysicalInventory.GetResourceDescription());
                                Model.FlyoutSetting();
                            }
                            return;
                        }
                        TransactionClick(CartType.SalesOrder);
                        break;
                    // Invoice opens the print-screen invoice view through SaleInvoice, while Sales
                    // opens an invoice cart through TransactionClick.
                    case MenuList.Invoice:
                        SaleInvoice();
                        break;
                    case MenuList.Sales:
                        TransactionClick(CartType.Invoice);
                        break;
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, String.Empty, String.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.ZAK0193,
                           ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }
        /// <summary>
        /// Returns true at once when neither post error code is ZAK-7001. Otherwise the result
        /// comes from the alert loop: true once access is confirmed, false after No or any other
        /// dialog answer.
        /// </summary>
        public async Task<bool> CheckPOSAccess()
        {
            if (SalePostErrorCode == "ZAK-7001" || SaleOrderPostErrorCode == "ZAK-7001")
            {
                // Keeps re-showing the restriction alert until the live register check clears the
                // ZAK-7001 state or the user logs out or dismisses. Each Yes refetches register
                // details and then rechecks both post error codes.
                while (true)
                {
                    DialogResult result = AlertHelper.AppPermissionRestrictionAlert();
                    if (result == DialogResult.Yes)
                    {
                        // The loading window covers the live register fetch and is closed right
                        // after the await returns.
                        Window checkAppPermissionWindow = ShowWindowHelper.ShowLoadingWindow(
                            "Operation inprogress", ClientHelper.RegisterViewModel.Model);
                        bool isPosAccessAllowed = await ClientHelper.RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsLiveAsync();
                        ShowWindowHelper.ShowLoadingClose(checkAppPermissionWindow);

                        // Loops only when the fetch reports access denied and a ZAK-7001 code is
                        // still set. Example: the fetch returns false but has cleared both codes,
                        // so the condition fails and the method returns true.
                        if (isPosAccessAllowed == false && (SalePostErrorCode == "ZAK-7001" || SaleOrderPostErrorCode == "ZAK-7001"))
                        {
                            continue;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else if (result == DialogResult.No)
                    {
                        // No logs out only when the register's exit validations pass. The
                        // method still returns false either way, so the caller stops.
                        if (ClientHelper.RegisterViewModel.ExitValidations())
                        {
                            await Logout();
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// Full sync must first pass CheckPOSAccess. When offline bills are pending they are synced
        /// instead, so a full sync needs another selection after the count has dropped to zero.
        /// </summary>
        public async void TriggerClientGeneralMenus(GeneralMenuList selectedMenu)
        {
            try
            {
                switch (selectedMenu)
                {
                    case GeneralMenuList.ForceFullSync:
                        if (!(await CheckPOSAccess()))
                        {
                            return;
                        }

                        if (OfflineBillCount > 0)
                        {
                            await SyncOfflineBills();
                        }
                        else
                        {
                            // ForceFullSync only starts an asynchronous connection check; the
                            // flyout is reset below before that check finishes.
                            ForceFullSync();
                        }

                        Model.FlyoutSetting();
                        break;
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, String.Empty, String.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.ZAK0193,
                            ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }
        /// <summary>
        /// Async void like the main dispatcher, with the same ZAK0193 reporting. LiveChat and
        /// Resource already reset the flyout themselves, so on those paths it is reset twice.
        /// </summary>
        public async void TriggerClientHelpMenus(HelpMenuList selectedMenu)
        {
            try
            {
                switch (selectedMenu)
                {
                    case HelpMenuList.LiveChatSupport:
                        LiveChat();
                        Model.FlyoutSetting();
                        break;
                    case HelpMenuList.ShortcutHelp:
                        if (MenusLibraryInstance.MenusToClientBridge.TriggerExitValidations(false, false, true))
                        {
                            ShortcutHelp();
                        };
                        Model.FlyoutSetting();
                        break;
                    case HelpMenuList.Tour:
                        // Null-conditionals make a missing chain compare null against
                        // CollectionEntry, which is not equal, so the tour is allowed then; only
                        // an actual collection-entry cart blocks it.
                        if ((Model?.Model?.SalesViewModel?.CartSegment?.CartType != CartType.CollectionEntry) && MenusLibraryInstance.MenusToClientBridge.TriggerExitValidations(false, false, true))
                        {
                            Help();
                        };
                        Model.FlyoutSetting();
                        break;
                    case HelpMenuList.Feedback:
                        // Feedback resets the flyout before opening its modal dialog, unlike the
                        // other help entries, which reset it afterwards.
                        Model.FlyoutSetting();
                        FeedBack();
                        break;
                    //redirecitng through weburl
                    case HelpMenuList.Resources:
                        Resource();
                        Model.FlyoutSetting();
                        break;
                    case HelpMenuList.AppLogs:
                        Logs();
                        Model.FlyoutSetting();
                        break;
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, String.Empty, String.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.ZAK0193,
                            ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }
        /// <summary>
        /// Resets the flyout before showing the snapshot window.
        /// </summary>
        public async void TriggerCustomerFacingDisplay()
        {
            Model.FlyoutSetting();
            SnopshotHelp();
        }

        /// <summary>
        /// After a view selection, returns to the screen that opened configuration if one was
        /// recorded; otherwise it clears sub-screens and rebuilds the host's default view. Both
        /// redirect fields are then reset, so a later configuration visit does not redirect again.
        /// </summary>
        private void SalesScreen()
        {
            if (ConfigurationViewModel.RedirectFromOtherView && ConfigurationViewModel.OtherView != null)
            {
                MenusLibraryInstance.MenusToClientBridge.CancelRedircting(ConfigurationViewModel.OtherView);
            }
            else
            {
                ClearScreens();
                Model.Model.AssignNewContent(Model.Model.GetView());
            }
            ConfigurationViewModel.RedirectFromOtherView = false;
            ConfigurationViewModel.OtherView = false;
        }

        /// <summary>
        /// Unlike the other transaction actions, ExitValidations is called without the clear flag
        /// and a failure leaves the flyout alone. The bulk order view is placed on the menus
        /// library's view model and then shown through the bridge's AssignMenuContent.
        /// </summary>
        private async Task BulkOrderConversion()
        {
            if (!Model.Model.ExitValidations())
                return;
            // This year-end check is awaited, and a failed check returns without resetting the
            // flyout.
            if (!await ValidationHelper.ValidateYearEndProcessCheck())
            {
                return;
            }
            ClearScreens();
            BulkOrderViewModel bulkOrderViewModel = new BulkOrderViewModel(MenusLibraryInstance.MenusToClientBridge);
            MenusLibraryInstance.MenusLibInstanceViewModel.Content = new BulkOrderView(bulkOrderViewModel);
            MenusLibraryInstance.MenusToClientBridge.AssignMenuContent();
            Model.FlyoutSetting();
        }
        /// <summary>
        /// Runs the cart add actions only after the year-end process check passes; a failed check
        /// returns silently.
        /// </summary>
        public async Task Cart()
        {
            if (!await ValidationHelper.ValidateYearEndProcessCheck()) return;
            Model.Model.SalesViewModel.AddClickActions();
        }
        /// <summary>
        /// initializeCall skips the rebuild. On later changes the cached sales view object is
        /// dropped and the bill grid model is recreated. While the host shows content, the border
        /// thickness becomes 0 for the Touch view and 1 on every side otherwise, and the tab
        /// content view model is rebuilt around the current sales view model.
        /// </summary>
        public void SalesViewChanges(bool initializeCall, Core.Settings.ViewItem value)
        {
            if (Model.Model.SalesViewModel != null && !initializeCall)
            {
                Model.Model.SalesViewModel.SalesViewObject = null;
                Model.Model.SalesViewModel.SalesLibraryAccess.CreateAndMaintainBillGridModel();
            }
            if (Model.Model.Content != null)
            {
                if (Model.Model.SalesViewModel?.BillGridCustomizationViewModel != null)
                {
                    Model.Model.SalesViewModel.BillGridCustomizationViewModel.Borderthickness = value.Name == Core.Settings.View.Touch ? new Thickness(0, 0, 0, 0) : new Thickness(1, 1, 1, 1);
                }
                if (Model.Model.SalesViewModel != null)
                {
                    Model.Model.SalesViewModel.TabViewContentViewModel = new TabViewContentViewModel(Model.Model.SalesViewModel);
                }
            }
        }

        /// <summary>
        /// Returns true without any check unless a payment view model exists and
        /// restrictTransactionPage is false. In that case the printer configuration is validated
        /// for the configured default export type on an invoice cart. FirstOrDefault passes null
        /// when no available type has that unique name.
        /// </summary>
        public async Task<bool> RestrictTransactionToggle(bool restrictTransactionPage)
        {
            bool isAlerValid = true;
            if (Model.Model.SalesViewModel.PaymentViewModel != null && !restrictTransactionPage)
            {
                // A new SaveSalesViewModel is built only to supply export types for the
                // validation. Its payment-success and save-sales flags are cleared so it is not
                // treated as either screen.
                SaveSalesViewModel saveSalesViewModel = new SaveSalesViewModel(Model.Model.SalesViewModel, "");
                saveSalesViewModel.Model.CartSegment.IsPaymentSuccessPage = false;
                saveSalesViewModel.Model.IsSaveSalesView = false;
                isAlerValid = Model.Model.SalesViewModel.PaymentViewModel.PaymentLibraryInstance.PaymentToClientBridge.PrinterConfigValidationTrigger
                            (saveSalesViewModel.ExportOptionViewModel.AvailableTypes.FirstOrDefault(
                                i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), CartType.Invoice, saveSalesViewModel);
            }
            return isAlerValid;
        }
        #region Calls
        /// <summary>
        /// A session alert appears only when IsSessionAvialble is set: OK creates the session and
        /// continues, any other answer stops. When returns require a bill number, the bill-wise
        /// flow starts directly. Otherwise the user picks a type in a dialog, and an answer other
        /// than OK starts neither flow.
        /// </summary>
        private async Task SaleReturn()
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            if (Model.Model.SalesViewModel.IsSessionAvialble)
            {
                DialogResult session = AlertHelper.SessionMandatorySaleReturn();
                if (session == DialogResult.OK)
                {
                    // The flyout is reset before the session is created, so it closes while
                    // CreateSession is awaited.
                    Model.FlyoutSetting();
                    await Model.Model.SalesViewModel.CreateSession();
                }
                else
                {
                    Model.FlyoutSetting();
                    return;
                }
            }
            //sale return with bill number only
            ClearScreens();
            if (!AppSettings.WebReporter.ConfigurationFactory.AllowReturnOnlyWithBillNumber)
            {
                SalesReturnTypeSelectionViewModel salesReturnTypeSelectionViewModel = new SalesReturnTypeSelectionViewModel(this);
                SalesReturnTypeSelectionView salesReturnTypeSelectionView = new SalesReturnTypeSelectionView(salesReturnTypeSelectionViewModel);
                if (ShowWindowHelper.ShowDialog(Core.Properties.Resources.Sales_Return, salesReturnTypeSelectionView,
                                                    500, 400, 500, 400, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true) == DialogResult.OK)
                {
                    // Only ItemWise starts the item-wise flow; every other selected type uses the
                    // bill-wise flow.
                    if (salesReturnTypeSelectionViewModel.SelectedSalesReturnType.Name == SalesReturnType.ItemWise)
                    {
                        InitiateItemWiseReturnFlow();
                    }
                    else
                    {
                        InitiateBillWiseReturnFlow();
                        salesReturnTypeSelectionViewModel = null;
                        salesReturnTypeSelectionView = null;
                    }
                }
            }
            else
            {
                InitiateBillWiseReturnFlow();
            }
            Model.FlyoutSetting();
        }
        /// <summary>
        /// To initialize item wise return UI
        /// </summary>
        private void InitiateItemWiseReturnFlow()
        {
            // The POS container, sales model and settings model are replaced before GetView is
            // called, so the view is built from the new item-wise return cart; the print
            // configuration is assigned last.
            Model.Model.POS = new POSViewModel(new Core.Common.POSContainer());
            Model.Model.CreateNewSalesModel(cartType: CartType.ItemWiseSalesReturn);
            Model.Model.SettingsBasicViewModel = new SettingsBasicViewModel(Model.Model);
            Model.Model.AssignNewContent(Model.Model.GetView());
            ConfigurationViewModel.AssignPrintConfiguration();
        }
        /// <summary>
        /// To initialize Bill Wise return UI
        /// </summary>
        private void InitiateBillWiseReturnFlow()
        {
            // Attaches a new return view model to the current sales view model and starts its sync
            // with a null argument; the host content is not changed here.
            Model.Model.SalesViewModel.SalesReturnViewModel = new SalesReturnViewModel(Model.Model.SalesViewModel);
            Model.Model.SalesViewModel.SalesReturnViewModel.SaleReturnSyncAlone(null);
        }
        /// <summary>
        /// Unlike SaleReturn, a set IsSessionAvialble only shows a message here: no session is
        /// created and the flyout is not reset.
        /// </summary>
        private void Receipts()
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            if (Model.Model.SalesViewModel.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }
            ClearScreens();
            // Creates a new sales model as a receipt cart before GetView, so the rebuilt view
            // shows receipts.
            Model.Model.CreateNewSalesModel(cartType: CartType.Receipt,isReceipts: true);
            Model.Model.AssignNewContent(Model.Model.GetView());
            Model.FlyoutSetting();
        }
        private void SaleInvoice()
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            ClearScreens();
            Model.Model.SalesViewModel.CartSegment.IsPrintScreen = true;
            Model.Model.SalesViewModel.SalesInvoiceViewModel = new SalesInvoiceViewModel(Model.Model.SalesViewModel);
            Model.Model.AssignNewContent(Model.Model.GetView());
            Model.FlyoutSetting();
        }
        /// <summary>
        /// Any dialog window still recorded by ShowWindowHelper is closed and forgotten before the
        /// validations run.
        /// </summary>
        private void CollectionEntry()
        {
            if (ShowWindowHelper.DialogWindow != null && ShowWindowHelper.DialogWindow is Window)
            {
                ShowWindowHelper.DialogWindow.Close();
                ShowWindowHelper.DialogWindow = null;
            }
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            if (Model.Model.SalesViewModel.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }
            ClearScreens();
            // The loading window covers model creation, content assignment and the initial
            // collection sync, and is closed last.
            Window collectionEntryLoading = ShowWindowHelper.ShowLoadingWindow(Core.Properties.Resources.Loading_Collection, this, owner: null);
            Model.Model.CreateNewSalesModel(cartType: CartType.CollectionEntry);
            Model.Model.SalesViewModel.CollectionEntryViewModel = new CollectionEntryViewModel(Model.Model.SalesViewModel);
            Model.Model.AssignNewContent(Model.Model.GetView());
            // The sync runs after the view has been assigned, against the new collection entry
            // view model.
            Model.Model.SalesViewModel.CollectionEntryViewModel.CollectionEntrySyncAlone(null, null);
            Model.FlyoutSetting();
            ShowWindowHelper.ShowLoadingClose(collectionEntryLoading);
        }

        /// <summary>
        /// Builds the job order view model and runs only its initial sync; the host content is not
        /// assigned here.
        /// </summary>
        private void JobOrderConvertion()
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            if (Model.Model.SalesViewModel.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }
            ClearScreens();
            JobOrderViewModel jobOrderViewModel = new JobOrderViewModel(Model.Model.SalesViewModel);
            jobOrderViewModel.SalesOrderInitializeSyncAlone();
            Model.FlyoutSetting();
        }

        /// <summary>
        /// Same gating as job order conversion: clear-aware exit validations, a stop when
        /// IsSessionAvialble is set, then ClearScreens before the new view model runs its initial
        /// sync.
        /// </summary>
        private void JobOrderReceipt()
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            if (Model.Model.SalesViewModel.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }
            ClearScreens();
            JobOrderReceiptViewModel jobOrderReceiptViewModel = new JobOrderReceiptViewModel(Model.Model.SalesViewModel);
            jobOrderReceiptViewModel.JobOrderInitialSync();

            Model.FlyoutSetting();
        }

        /// <summary>
        /// Async void with its own catch: failures close the loading window if it is still visible
        /// and are logged with ZAK0135, but no error dialog is shown. The IsSessionAvialble stop
        /// applies only to sales-order carts, so invoice carts proceed.
        /// </summary>
        private async void TransactionClick(CartType cartType)
        {
            if (ShowWindowHelper.DialogWindow != null && ShowWindowHelper.DialogWindow is Window)
            {
                ShowWindowHelper.DialogWindow.Close();
                ShowWindowHelper.DialogWindow = null;
            }

            Window salesLoading = null;
            try
            {
                bool isClearApplicable = IsClearScreensApplicable();
                if (!Model.Model.ExitValidations(isClearApplicable))
                {
                    Model.FlyoutSetting();
                    return;
                }
                if (Model.Model.SalesViewModel.IsSessionAvialble && cartType == CartType.SalesOrder)
                {
                    AlertHelper.SessionMandatoryTransaction();
                    return;
                }
                string message = cartType == CartType.SalesOrder ? "Loading SalesOrder" : "Loading Sales";
                salesLoading = ShowWindowHelper.ShowLoadingWindow(message, null);

                // The cart type is set before ClearScreens, so on this path ClearScreens checks
                // the sales-return branch against the new type.
                if (isClearApplicable)
                {
                    Model.Model.SalesViewModel.CartSegment.CartType = cartType;
                }
                ClearScreens();
                Model.Model.SalesViewModel.Sales(cartType);
                // Closed only on success; the catch block closes it on failure.
                ShowWindowHelper.ShowLoadingClose(salesLoading);
            }
            catch (Exception exception)
            {
                if (salesLoading != null && salesLoading.IsVisible)
                {
                    ShowWindowHelper.ShowLoadingClose(salesLoading);
                }
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, String.Empty, String.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.ZAK0135,
                                ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }


        /// <summary>
        /// Opens a sales-order cart with the same gating as the other transaction actions,
        /// including the IsSessionAvialble stop.
        /// </summary>
        public async void SaleOrder()
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            if (Model.Model.SalesViewModel.IsSessionAvialble)
            {
                AlertHelper.SessionMandatoryTransaction();
                return;
            }
            ClearScreens();
            Model.Model.SalesViewModel.Sales(CartType.SalesOrder);
            Model.FlyoutSetting();
        }
        /// <summary>
        /// Same as SaleOrder for an invoice cart, but without the session check.
        /// </summary>
        public async void Invoice()
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            } 
            ClearScreens();
            Model.Model.SalesViewModel.Sales(CartType.Invoice);
            Model.FlyoutSetting();
        }
        /// <summary>
        /// No session check here; the indent view is assigned as host content directly.
        /// </summary>
        private void Indent()
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            ClearScreens();
            IndentViewModel indentViewModel = new IndentViewModel(Model.Model.SalesViewModel);
            Model.Model.AssignNewContent(new IndentView(indentViewModel));
            Model.FlyoutSetting();
        }
        /// <summary>
        /// IsPrintScreen is set so that later calls to ClearScreens and IsClearScreensApplicable
        /// treat this as the reprint screen. The view model receives the menu entry, so SalesReturn
        /// and RePrint share one screen, and its return access is loaded with an empty string
        /// before the view is shown.
        /// </summary>
        private void Reprint(MenuList menuList)
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            ClearScreens();
            Model.Model.SalesViewModel.CartSegment.IsPrintScreen = true;
            Model.Model.SalesViewModel.ReprintViewModel = new ReprintViewModel(Model.Model.SalesViewModel, CartType.Reprint, menuList);
            Model.Model.SalesViewModel.ReprintViewModel.GetSalesReturnAccess(string.Empty);
            Model.Model.AssignNewContent(new ReprintView(Model.Model.SalesViewModel.ReprintViewModel));
            Model.FlyoutSetting();
        }

        /// <summary>
        /// Marks a print screen and attaches a sales order view model. The host content is rebuilt
        /// only for third-party logins; for other logins it stays as it is.
        /// </summary>
        private void SalesOrder()
        {
            bool isClearApplicable = IsClearScreensApplicable();
            if (!Model.Model.ExitValidations(isClearApplicable))
            {
                Model.FlyoutSetting();
                return;
            }
            ClearScreens();
            Model.Model.SalesViewModel.CartSegment.IsPrintScreen = true;
            Model.Model.SalesViewModel.SalesOrderViewModel = new SalesOrderViewModel(Model.Model.SalesViewModel);
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                Model.Model.AssignNewContent(Model.Model.GetView());
            }
            Model.FlyoutSetting();
        }

        /// <summary>
        /// Starts the configured live chat URL through Process.Start when one is set; the caller
        /// resets the flyout again.
        /// </summary>
        private void LiveChat()
        {
            if (ConfigFileResolver.ConfigInfo.LiveChatUrl != null)
                Process.Start(ConfigFileResolver.ConfigInfo.LiveChatUrl);
            Model.FlyoutSetting();
        }
        private void Resource()
        {
            if (ConfigFileResolver.ConfigInfo.ResourcesUrl != null)
                Process.Start(ConfigFileResolver.ConfigInfo.ResourcesUrl);
            Model.FlyoutSetting();
        }
        /// <summary>
        /// Opens the logs folder under the application data path only when it exists; otherwise
        /// nothing happens.
        /// </summary>
        private void Logs()
        {
            if (Directory.Exists(Path.Combine(ConfigCreater.AppDataPath, "logs")))
                Process.Start(Path.Combine(ConfigCreater.AppDataPath, "logs"));
        }

        /// <summary>
        /// Launches the feature tour for the current cart type
        /// </summary>
        private void Help()
        {
            // The view is rebuilt first so the tour runs on a fresh screen, and the tour view
            // model factory is set before the launch so the tour uses CustomTourViewModel with the
            // host.
            ClearScreens();
            Model.Model.AssignNewContent(Model.Model.GetView());
            FeatureTour.SetViewModelFactoryMethod(tourRun => new CustomTourViewModel(tourRun, Model.Model));
            Evvevo.POS.WPF.Shared.Helpers.TutorialHelper.LaunchTour(Model.Model.SalesViewModel.CartSegment.CartType);
        }

        /// <summary>
        /// The virtual keyboard is off while the dialog is open. On OK it is turned back on, then
        /// feedback is sent only when a type was selected; otherwise a validation alert is shown.
        /// </summary>
        private void FeedBack()
        {
            Model.Model.SalesViewModel.FeedBackViewModel = new FeedBackViewModel(Model.Model);
            FeedBackView issueReportView = new FeedBackView(Model.Model.SalesViewModel.FeedBackViewModel);
            Model.Model.SalesViewModel.SalesCustmizationViewModel.SalesCustomizationLibraryInstance.SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
            if (ShowWindowHelper.ShowDialog(Core.Properties.Resources.Feedback, issueReportView, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true) == DialogResult.OK)
            {
                Model.Model.SalesViewModel.SalesCustmizationViewModel.SalesCustomizationLibraryInstance.SalesCustomizationToClientBridge.EnableVirtualKeyBoard();
                if (Model.Model.SalesViewModel.FeedBackViewModel.SelectedFeedbackType == null)
                {
                    AlertHelper.FeedBackValidation();
                }
                else
                {
                    Model.Model.SalesViewModel.FeedBackViewModel.SendFeedback();
                }
            }
        }

        /// <summary>
        /// Replaces the public ShortcutViewModel on each call and shows its view as host content.
        /// </summary>
        private void ShortcutHelp()
        {
            ClearScreens();
            ShortcutViewModel = new ShortcutViewModel(Model.Model.SalesViewModel);
            Model.Model.AssignNewContent(new ShortcutView(ShortcutViewModel));
            Model.FlyoutSetting();
        }

        /// <summary>
        /// Both busy flags are cleared before the call. The connection check against
        /// WebReporterLink runs on a worker thread, and its boolean result goes to PerformFullSync
        /// while errors go to ShowError.
        /// </summary>
        public void ForceFullSync()
        {
            IsBusy = Model.Model.IsBusy = false;
            ExecuteAsync(
                async (token) => await Task.Run(() => CheckConnectionHelper.CheckConnection(WebReporterLink)),
                onResult: PerformFullSync,
                onError: ShowWindowHelper.ShowError,
                onRequestCancel: null,
                onCompleted: null,
                waitIndicatorRequired: true, message: Core.Properties.Resources.WPF_Shared_Task_InProgress, model: Model.Model
                );
        }
        /// <summary>
        /// A false connection result shows the offline restriction and stops. When the exit
        /// validations pass and no session blocks, FullSyncConfirmation decides whether the flag is
        /// persisted and the application restarts. Failed exit validations end the method silently.
        /// </summary>
        private void PerformFullSync(bool result)
        {
            if (!result)
            {
                AlertHelper.OfflineFullSyncRestrictMessage();
                return;
            }
            bool isClearScreens = IsClearScreensApplicable();
            if (Model.Model.ExitValidations(isClearScreens))
            {
                // An open or required session blocks a plain full sync. Third-party logins may
                // still force one by choosing No. Other logins can only close the session and
                // must start the sync again.
                if (!Model.Model.SessionLibrary.IsCreateSession && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled &&
                    CurrentVertical.HasSessionRequired)
                {
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        DialogResult result1 = AlertHelper.ActiveSessionWarningForFullSync();
                        if (result1 == DialogResult.Yes)
                        {
                            // Yes only closes the session. No sync happens in this pass.
                            MenuLibViewModel.CloseSession();
                        }
                        else if (result1 == DialogResult.No)
                        {
                            // No forces the full sync despite the session: the flag is
                            // persisted first, then the app restarts.
                            ClearScreens();
                            ConfigFileResolver.ConfigInfo.FullSync = true;
                            ConfigFileResolver.WriteConfigurationFile();
                            ValidationHelper.RestartApplication();
                        }
                    }
                    else
                    {
                        // For other logins, Yes closes the session, and the method returns
                        // whatever the answer, so a sync needs another request.
                        DialogResult result2 = AlertHelper.FullSyncRestriction_SessionOpen();
                        if (result2 == DialogResult.Yes)
                        {
                            MenuLibViewModel.CloseSession();
                        }
                        return;
                    }
                }
                else if (AlertHelper.FullSyncConfirmation())
                {
                    // Same persisted flag and restart as the forced third-party path, reached here
                    // after a plain confirmation.
                    ClearScreens();
                    ConfigFileResolver.ConfigInfo.FullSync = true;
                    ConfigFileResolver.WriteConfigurationFile();
                    ValidationHelper.RestartApplication();
                }
            }
        }
        /// <summary>
        /// The offline count is refreshed first, so the decision uses current numbers. Pending
        /// offline bills or cash transactions are synced instead of logging out unless
        /// SalePostErrorCode is ZAK-6002. Example: three offline bills with code ZAK-6002 skip the
        /// sync, and the second branch is taken because of that code. islogoutFromAlertPopup skips
        /// the confirmation.
        /// </summary>
        public async Task Logout(bool islogoutFromAlertPopup = false)
        {
            try
            {
                bool isClearScreens = IsClearScreensApplicable();
                if (Model.Model.ExitValidations(isClearScreens))
                {
                    await Model.Model.SalesViewModel.UpdateOfflineBillsCount();
                    if (SalePostErrorCode != "ZAK-6002" && (OfflineBillCount > 0
                                 || OfflineCashTransactionsCount > 0))
                    {
                        await SyncOfflineBills();
                    }
                    else if (!(!Model.Model.SessionLibrary.IsCreateSession && AppSettings.WebReporter.ConfigurationFactory.HasSessionTrackingEnabled &&
                                CurrentVertical.HasSessionRequired) || SalePostErrorCode == "ZAK-6002")
                    {
                        if (islogoutFromAlertPopup || AlertHelper.LogoutConfirmation())
                        {
                            LogoutConfirmation();
                        }
                    }
                    else
                    {
                        // With a session still required, Yes closes the session instead of logging
                        // out. The user must pick Logout again afterwards.
                        DialogResult result = AlertHelper.ActiveSessionWarning();
                        if (result == DialogResult.Yes)
                        {
                            // The post error code is cleared before the session is closed, so the
                            // next Logout no longer takes the ZAK-6002 branches.
                            SalePostErrorCode = null;
                            MenuLibViewModel.CloseSession();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors from any step, including the offline count refresh, are reported with
                // code ZAK0122.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, String.Empty, String.Empty, string.Empty, InternalExceptionType.UIException, ErrorCode.ZAK0122,
                        ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Offline sales are pushed on a worker thread with CancellationToken.None, so the sync
        /// cannot be cancelled. SetOfflineBillsCount then refreshes the count.
        /// </summary>
        public async Task SyncOfflineBills()
        {
            // The user must agree before offline transactions are pushed. Any answer but Yes does
            // nothing.
            DialogResult result = AlertHelper.SessionWarningPendingOfflineBills();
            if (result == DialogResult.Yes)
            {
                // With no internet, a network error is shown and nothing is synced.
                bool isInternet = IsInternetAvailable();
                if (!isInternet)
                {
                    AlertHelper.NetworkError();
                    return;
                }
                ExecuteAsync(
                     async (token) => await Task.Run(() => new SaleRepositryAccess().SyncUnsyncedSales(ClientHelper.SyncHelper.SyncEngine, CancellationToken.None)),
                     onResult: null,
                     onError: ShowWindowHelper.ShowError, onRequestCancel: null, onCompleted: SetOfflineBillsCount,
                     waitIndicatorRequired: true, message: "Saving offline transactions", model: null
                     );
            }
        }

        /// <summary>
        /// Async void completion callback that refreshes the offline bills count after a sync.
        /// </summary>
        public async void SetOfflineBillsCount()
        {
            await Model.Model.SalesViewModel.UpdateOfflineBillsCount();
        }

        /// <summary>
        /// The logout trigger runs on a worker thread with the execution token, and LogoutSuccess
        /// handles the outcome. The catch here covers only starting the operation.
        /// </summary>
        private void LogoutConfirmation()
        {
            try
            {
                IsBusy = Model.Model.IsBusy = false;

                ExecuteAsync(
                    async (token) => await Task.Run(() => Model.Model.RegisterViewModel.RegisterLibraryAccess.LogoutTrigger(token)),
                    onResult: null,
                    onError: ShowWindowHelper.ShowError,
                    onRequestCancel: null,
                    onCompleted: LogoutSuccess,
                    waitIndicatorRequired: true, message: Core.Properties.Resources.WPF_Shared_Task_InProgress, model: Model.Model
                    );
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, String.Empty, String.Empty, string.Empty, InternalExceptionType.UIException,
                                                            ErrorCode.ZAK0122, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }
        /// <summary>
        /// An error is shown under the counter-close header and nothing is persisted. A true result
        /// resets the configuration (FullSync on, Registration and HasFirstLaunch off, language
        /// English) and restarts. A false result only marks the auth token expired before
        /// restarting.
        /// </summary>
        private async void LogoutSuccess(OperationResult<bool> result)
        {
            if (result.HasError)
            {
                ClientException.ShowError(result.InternalException, Core.Properties.Resources.CounterCloseHeader);
            }
            else if (result.Result)
            {
                ClearScreens();

                ConfigFileResolver.ConfigInfo.FullSync = true;
                ConfigFileResolver.ConfigInfo.Registration = false;
                ConfigFileResolver.ConfigInfo.HasFirstLaunch = false;
                ConfigFileResolver.ConfigInfo.Language = Core.Settings.Language.English;
                ConfigFileResolver.WriteConfigurationFile();
                ValidationHelper.RestartApplication();
            }
            else
            {
                ClearScreens();

                ConfigFileResolver.ConfigInfo.IsAuthTokenExpired = true;
                ConfigFileResolver.WriteConfigurationFile();
                ValidationHelper.RestartApplication();
            }
        }

        #region Learning
        /// <summary>
        /// Uses the shared snapshot view model instance and creates a snapshot view model only when
        /// no snapshot window exists, so a repeated selection leaves an open window alone.
        /// </summary>
        private void SnopshotHelp()
        {
            Model.Model.SnapWindowViewModel = SnapWindowViewModel.Instance;
            if (Model.Model.SnapWindowViewModel.SnapViewModel?.SnapWindow == null)
            {
                Model.Model.SnapWindowViewModel.SnapViewModel = new SnapViewModel(Model.Model.SnapWindowViewModel);
                Model.Model.SnapWindowViewModel.SnapViewModel.SnopshotHelp(Model.Model);
            }
        }
        #endregion
        #endregion
    }
}
