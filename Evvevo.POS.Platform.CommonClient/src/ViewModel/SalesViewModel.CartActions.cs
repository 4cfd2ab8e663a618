/*
 * Handles cart-level actions of the sales screen: opening the configured landing screen (order,
 * invoice or collection entry), keyboard shortcuts for payment and bill-grid line items, the
 * spotlight search dialog, delivery-bill setup and removal of an applied price level. Most methods
 * read and change the shared CartSegment (cart type, customer, price level, delivery address) and
 * hand work to child view models such as SearchViewModel, BillGridCustomizationViewModel and
 * SalesCustmizationViewModel. AddClickActions writes
 * ConfigFileResolver.ConfigInfo.LandingScreenValue, and CartAction later reads it to pick which
 * screen to reopen. The isCreateNewPopupInvoked flag stops the Create New dialog from being opened
 * twice at once.
 */
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.BulkSalesOrder.ViewModel;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.View.SpotlightSearch;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Quartz.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Management;
using System.Linq.Expressions;

using Evvevo.POS.ExportRuntime;
using System.Globalization;
using Evvevo.POS.Core.Settings;
using System.ComponentModel.Design;
using static Evvevo.POS.Core.Settings.AppSettings;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;

using Quartz;
using Category = Evvevo.POS.CoreHelper.DataBase.Models.Category;
using Evvevo.POS.BusinessAccess.DataAccess;

using System.Collections.ObjectModel;
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesViewModel: ViewModelBase<MainViewModel>
    {
        /// <summary>
        /// Does nothing unless a landing screen is configured. If a sale is in progress (products
        /// or due bills present, not on the payment-success or reprint page, and no invoice or
        /// order view open), it returns from the configuration screen to that sale. Otherwise it
        /// opens a fresh screen of the landing cart type.
        /// </summary>
        public void CartAction()
        {
            if (!string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.LandingScreenValue))
            {
                // The null-conditional with ?? false treats a missing CollectionEntryViewModel as
                // having no due bill.
                if ((IsProductAvailable || (CollectionEntryViewModel?.IsDueBillAvailable ?? false)) && !CartSegment.IsPaymentSuccessPage && !CartSegment.IsReprint && SalesInvoiceViewModel == null && SalesOrderViewModel == null)
                {
                    this.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.BacktoSalefromConfigScreen();
                }
                else
                {
                    Window splashScreen = null;
                    // The loading text is built from the configured value, e.g. "Order" gives
                    // "Loading Order screen..".
                    splashScreen = ShowWindowHelper.ShowLoadingWindow("Loading " + ConfigFileResolver.ConfigInfo.LandingScreenValue + " screen..", this);
                    CartType tempType;
                    // The comparisons are exact and case-sensitive, so only "Order" and "Invoice"
                    // select those types.
                    if (ConfigFileResolver.ConfigInfo.LandingScreenValue == "Order")
                    {
                        tempType = Core.Domain.Models.CartType.SalesOrder;
                    }
                    else if (ConfigFileResolver.ConfigInfo.LandingScreenValue == "Invoice")
                    {
                        tempType = Core.Domain.Models.CartType.Invoice;

                    }
                    else
                    {
                        // Any other non-empty value opens collection entry, including the resource
                        // text that AddClickActions stores for that choice.
                        tempType = Core.Domain.Models.CartType.CollectionEntry;
                    }
                    this.Sales(tempType);

                    ShowWindowHelper.ShowLoadingClose(splashScreen);

                }
            }
        }

        /// <summary>
        /// Runs the add action only while the add-cart button is visible, so a shortcut is ignored
        /// when the button is hidden.
        /// </summary>
        private void AddClickActionsCommand(bool isCart = false)
        {
            if (AddCartVisibility == Visibility.Visible)
            {
                AddClickActions(isCart);
            }
        }

        /// <summary>
        /// With isCart set, the choice dialog is skipped and CartAction reopens the landing screen.
        /// Otherwise the Create New dialog is shown; on OK the chosen cart type is opened after
        /// exit validations pass, and the choice is recorded as the landing screen.
        /// </summary>
        public async Task AddClickActions(bool isCart = false)
        {
            // Re-entry guard: a second call while the Create New dialog is still being handled
            // returns at once.
            if (isCreateNewPopupInvoked)
            {
                return;
            }

            this.Model.SettingsBasicViewModel.FlyoutSetting();
            // A new selection view model is built on every call, so the previous choice is not
            // carried over into the dialog.
            SaleSelectionViewModel = new SaleSelectionViewModel(this);
            var salesSelectionView = new View.SaleSelectionView(this.SaleSelectionViewModel);
            if (isCart)
            {
                CartAction();
            }
            else
            {
                // The flag is set before the modal dialog opens. Every early return and the normal
                // end path clear it again.
                isCreateNewPopupInvoked = true;

                Window splashScreen = null;
                // Only DialogResult.OK proceeds. Any other result skips straight to resetting the
                // flag.
                if (DialogResult.OK == ShowWindowHelper.ShowDialogWithoutTitle(Core.Properties.Resources.Create_New, salesSelectionView, 450, 400, 450, 400, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, false, true, false, false, false, true, false, 0, false))
                {
                    if (SaleSelectionViewModel.SelectedType.Name == SaleSelectionViewModel.SalesType.Invoice)
                    {
                        // ExitValidations decides whether the current screen may be left. If it
                        // fails, the flyout is reset, the flag is cleared and nothing is opened.
                        var isClearApplicable = this.Model.SettingsBasicViewModel.MenuViewModel.IsClearScreensApplicable();
                        if (!Model.ExitValidations(isClearApplicable))
                        {
                            this.Model.SettingsBasicViewModel.FlyoutSetting();
                            isCreateNewPopupInvoked = false;
                            return;
                        }

                        // The invoice, order and collection-entry branches pass different owners
                        // to the loading window: Model.SalesViewModel, Model and this.
                        splashScreen = ShowWindowHelper.ShowLoadingWindow("Loading Invoices screen..", this.Model.SalesViewModel);
                        await this.Sales(Core.Domain.Models.CartType.Invoice);
                        // The invoice choice is written to the config file, so a later CartAction
                        // reopens invoices.
                        ConfigFileResolver.ConfigInfo.LandingScreenValue = "Invoice";
                        ConfigFileResolver.WriteConfigurationFile();
                    }
                    else if (SaleSelectionViewModel.SelectedType.Name == SaleSelectionViewModel.SalesType.Order)
                    {
                        var isClearApplicable = this.Model.SettingsBasicViewModel.MenuViewModel.IsClearScreensApplicable();
                        if (!Model.ExitValidations(isClearApplicable))
                        {
                            this.Model.SettingsBasicViewModel.FlyoutSetting();
                            isCreateNewPopupInvoked = false;
                            return;
                        }

                        splashScreen = ShowWindowHelper.ShowLoadingWindow("Loading Order screen..", this.Model);
                        await this.Sales(Core.Domain.Models.CartType.SalesOrder);
                        // The order choice is persisted the same way the invoice choice is.
                        ConfigFileResolver.ConfigInfo.LandingScreenValue = "Order";
                        ConfigFileResolver.WriteConfigurationFile();
                    }
                    else if (SaleSelectionViewModel.SelectedType.Name == SaleSelectionViewModel.SalesType.CollectionEntry)
                    {
                        var isClearApplicable = this.Model.SettingsBasicViewModel.MenuViewModel.IsClearScreensApplicable();
                        if (!Model.ExitValidations(isClearApplicable))
                        {
                            this.Model.SettingsBasicViewModel.FlyoutSetting();
                            isCreateNewPopupInvoked = false;
                            return;
                        }
                        splashScreen = ShowWindowHelper.ShowLoadingWindow("Loading Collection Entry screen..", this);
                        // Collection entry closes its loading window right here. Invoice and order
                        // keep theirs open until after the config write and close it at the end of
                        // the method.
                        this.Sales(Core.Domain.Models.CartType.CollectionEntry);
                        ShowWindowHelper.ShowLoadingClose(splashScreen);
                        // Only the in-memory value is set here; this branch never calls
                        // WriteConfigurationFile.
                        ConfigFileResolver.ConfigInfo.LandingScreenValue = Core.Properties.Resources.Menu_Collection_Entry;
                    }
                }

                isCreateNewPopupInvoked = false;
                // splashScreen stays null when the dialog was not confirmed or no known type was
                // chosen.
                if (splashScreen != null)
                {
                    ShowWindowHelper.ShowLoadingClose(splashScreen);
                }
            }
        }

        /// <summary>
        /// Persists a cart id through the repository and the sync engine. A null or empty
        /// currentCartId falls back to the current CartSegment.CartId as a string.
        /// </summary>
        public async Task SaveCartId(CancellationToken token, string currentCartId = null)
        {
            CartId cartId;
            if (string.IsNullOrEmpty(currentCartId))
                cartId = new CartId { CartUUIDId = CartSegment.CartId.ToString() };
            else
                cartId = new CartId { CartUUIDId = currentCartId };

            await new CartIDRepositryAccess().SaveCurrentCartID(cartId, Model.SyncHelper.SyncEngine, token);
        }

        /// <summary>
        /// Skipped while the save-sales view is showing. For collection entry, "has content" means
        /// CollectionEntrySale is non-empty; for every other cart type it means IsProductAvailable.
        /// IsBusy is forwarded unchanged.
        /// </summary>
        public void PaymentShortcut(ExtensionViewModel extension)
        {
            if (!IsSaveSalesView)
            {
                this.PaymentViewModel.PaymentLibraryAccess.PaymentShortcut(extension, CartSegment.CartType == CartType.CollectionEntry ? !ListHelper.IsNullOrEmpty(CollectionEntryViewModel.CollectionEntrySale) : IsProductAvailable, IsBusy);
            }
        }

        /// <summary>
        /// Acts only when the extension's model is a BillGridCustomizationExtensionBase and the
        /// cart has products. Delete, Add and Remove go through the quantity Customization path;
        /// every other unique name goes through LineItemCustomization.
        /// </summary>
        public void BillGridShortcut(ExtensionViewModel extension)
        {
            Evvevo.POS.Core.Exceptions.Log.Info("Item customization shortcut started", MethodBase.GetCurrentMethod(), "");
            if (extension != null)
            {
                if ((extension.Model as BillGridCustomizationExtensionBase) != null)
                {
                    if (IsProductAvailable)
                    {
                        // Makes the grid scroll back to the item that was edited last.
                        BillGridCustomizationViewModel.IsSetScrollOnLastEditedItem = true;
                        if (extension.UniqueName == "Delete" ||
                            extension.UniqueName == "Add" ||
                            extension.UniqueName == "Remove")
                        {
                            // An item carrying a non-empty DoNumber cannot be deleted or have its
                            // quantity changed; a toast is shown instead. A missing selection or
                            // an empty DoNumber passes through.
                            if (!string.IsNullOrEmpty(BillGridCustomizationViewModel.SelectedBillItem?.DoNumber))
                            {
                                SalesLibraryInstance.SalesToClientBridge.ShowAlertToast(Core.Properties.Resources.Item_Delete_Restrict_Toast);
                                return;
                            }
                            // Marks the quantity change as coming from a shortcut key before
                            // Customization runs.
                            BillGridCustomizationViewModel.IsQuantityEditUsingShortcutKey = true;
                            BillGridCustomizationViewModel.Customization(extension);
                        }
                        else
                        {
                            Evvevo.POS.Core.Exceptions.Log.Info("Item customization line item customization", MethodBase.GetCurrentMethod(), "");
                            BillGridCustomizationViewModel.LineItemCustomization(extension);
                            // After a line-item customization the selection is cleared and focus
                            // goes back to the current view.
                            BillGridCustomizationViewModel.SelectedBillItem = null;
                            this.Model.CommonClientBridge.CurrentViewOnFocus(false);
                            Evvevo.POS.Core.Exceptions.Log.Info("Item customization line item customization after complete", MethodBase.GetCurrentMethod(), "");
                        }
                        // In the Standard view, focus is restored once more after either branch.
                        if (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Standard)
                        {
                            this.Model.CommonClientBridge.CurrentViewOnFocus(false);
                        }

                    }
                }
            }
            Evvevo.POS.Core.Exceptions.Log.Info("Item customization shortcut ended", MethodBase.GetCurrentMethod(), "");
        }

        /// <summary>
        /// Sets the selected item's DiscountMode to the enum name "Amount" before
        /// LineItemCustomization, so the customization applies an amount discount. Does nothing
        /// when no item is selected.
        /// </summary>
        public void ItemDiscountAmountShortcut(ExtensionViewModel extension)
        {
            if (BillGridCustomizationViewModel.SelectedBillItem != null)
            {
                BillGridCustomizationViewModel.SelectedBillItem.DiscountMode = DiscountMode.Amount.ToString();
                BillGridCustomizationViewModel.LineItemCustomization(extension);
            }
        }

        /// <summary>
        /// Same as the amount shortcut, but stores "Percentage" as the discount mode.
        /// </summary>
        public void ItemDiscountPercentage(ExtensionViewModel extension)
        {
            if (BillGridCustomizationViewModel.SelectedBillItem != null)
            {
                BillGridCustomizationViewModel.SelectedBillItem.DiscountMode = DiscountMode.Percentage.ToString();
                BillGridCustomizationViewModel.LineItemCustomization(extension);
            }
        }

        /// <summary>
        /// Builds an audit record from the cart, the given products, the registration data and the
        /// audit type, then saves it through the sync engine. Sales-order carts produce no audit.
        /// </summary>
        public async Task POSTAuditClient(AuditType type, List<Product> products, CancellationToken token)
        {
            if (CartSegment.CartType != CartType.SalesOrder)
            {
                var auditBuilderAccess = new AuditBuilderAccess();
                var auditResult = await auditBuilderAccess.GetAuditBuilderAsync(CartSegment, products, Model.RegistrationData, type, token);
                var audit = auditResult.Result;
                var repositryAccess = new AuditRepositryAccess();
                repositryAccess.SaveAuditsAsync(audit, Model.SyncHelper.SyncEngine, false, token);
            }
        }
        
        /// <summary>
        /// Sets the search module and smart search, adds a tag named after the smart search (null
        /// when smartSearch is null), then focuses the search box.
        /// </summary>
        public void SetDefaultSmartSearch(SmartSearch smartSearch, SearchModule searchModule = SearchModule.CollectionEntry)
        {
            SearchViewModel.CurrentSearchModule = searchModule;
            SearchViewModel.CurrentsmartSearch = smartSearch;
            SearchViewModel.AddNewTagItem(smartSearch?.Name.ToString(CultureInfo.InvariantCulture));
            SearchViewModel.Focus();
        }

        /// <summary>
        /// Shown only when a session is available to open. Answering Yes starts session creation;
        /// any other answer does nothing.
        /// </summary>
        public void ShowOpenSessionWarning()
        {
            if (IsSessionAvialble)
            {
                DialogResult dialogresult = AlertHelper.OpenSessionMessage();
                if (dialogresult == DialogResult.Yes)
                {
                    InvokeSessionCreation();
                }
            }
        }

        public async void EditShippingAddress()
        {
            DeliveryViewModel.DeliveryAddressEdit();
        }
       
        /// <summary>
        /// For sales orders that have a customer, when third-party login access is enabled, a
        /// delivery bill is applied. Otherwise a delivery address belonging to another customer is
        /// dropped from the cart and the delivery view. For example, customer Id 5 with an address
        /// whose CustomerId is 7 clears the address, while a matching id keeps it.
        /// </summary>
        public void SetDeliveryBillAsync()
        {
            if (CartSegment.CartType == CartType.SalesOrder && (this.CustomerViewViewModel.Customer != null && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess))
            {
                SetDeliveryBill();
            }
            else
            {
                // The type checks make sure both objects are database models before their ids are
                // compared. Other types leave the address unchanged.
                if (CartSegment.DeliveryAddress != null && CartSegment.Customer != null && CartSegment.DeliveryAddress is CoreHelper.DataBase.Models.DeliveryAddress &&
                    CartSegment.Customer is CoreHelper.DataBase.Models.Customer && (CartSegment.Customer as CoreHelper.DataBase.Models.Customer).Id !=
                    (CartSegment.DeliveryAddress as CoreHelper.DataBase.Models.DeliveryAddress).CustomerId)
                {
                    CartSegment.DeliveryAddress = null;
                    this.DeliveryViewModel.DeliveryAddress = null;
                }
            }
        }

        /// <summary>
        /// Resets the search state, sizes the spotlight view for the keyboard and item-addition
        /// modes, and shows it as a dialog. After the dialog call returns, it clears the search
        /// state and restores focus, and for collection entry it loads the chosen customer's
        /// entries.
        /// </summary>
        public void InvokeSpotLightSearch(string tagName, string waterMarkContent, string searchOption, SearchModule searchModule, string searchText = null, bool considerBlurEffectForWindows = false, bool isItemAdditonSearch = false, double setItemAdditionSpotLightPosition = 0)
        {
            double windowMaxCustomWidth = 0;
            IsSpotlightSearch = true;
            SearchViewModel.SearchText = string.Empty;
            SearchViewModel.ClearTagItem();
            SearchViewModel.AddNewSpotlightTagItem(tagName, waterMarkContent);
            SearchViewModel.CurrentsmartSearch = new SmartSearch { Name = searchOption };
            // The view is built from the searchViewModel field before the search module is set.
            var control = new SpotlightSearchView(searchViewModel);
            SearchViewModel.CurrentSearchModule = searchModule;

            SearchViewModel.HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;

            if (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
            {
                // The view height is 88% of the main window with the built-in keyboard and 82%
                // without it. For a 1000 px window that is 880 or 820 px.
                SearchViewModel.SpotLightViewHeight = Application.Current.MainWindow.ActualHeight * 88 / 100;
            }
            else
            {
                SearchViewModel.SpotLightViewHeight = Application.Current.MainWindow.ActualHeight * 82 / 100;
            }

            if (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
            {
                // With the keyboard, a top margin of 6% of the window height is added, e.g. 60 px
                // for a 1000 px window.
                double TopMargin = Application.Current.MainWindow.ActualHeight * 06 / 100;
                this.SearchViewModel.SpotLightViewMargin = new Thickness(0, TopMargin, 0, 0);
            }
            else
            {
                this.SearchViewModel.SpotLightViewMargin = new Thickness(0);
            }
            if (isItemAdditonSearch == true)
            {
                SearchViewModel.SpotLightTransparentColumn = 28;
                SearchViewModel.SpotLightEscTransparentColumn = 36;
                // In item-addition mode, any column width beyond 800 is surplus. If there is no
                // surplus (width under 800), the spotlight takes the full column width; otherwise
                // it takes the column width minus 150, and half of the surplus becomes the custom
                // window width. For example, 1200 gives a width of 1050 and a custom width of 200;
                // 700 gives 700 and 0; exactly 800 gives 650 and 0.
                windowMaxCustomWidth = StandardUserFirstColumnWidth - 800;
                SearchViewModel.ItemAdditionSpotLightWidth = windowMaxCustomWidth < 0 ? StandardUserFirstColumnWidth : StandardUserFirstColumnWidth - 150;
                windowMaxCustomWidth = windowMaxCustomWidth > 0 ? windowMaxCustomWidth / 2 : 0;
                SearchViewModel.ItemAdditionSpotLightKeyBoardWidth = 800;
            }
            else
            {
                SearchViewModel.SpotLightTransparentColumn = 50;
                SearchViewModel.SpotLightEscTransparentColumn = 58;
                SearchViewModel.ItemAdditionSpotLightWidth = SearchViewModel.SpotlightSearchWidth;
                // Outside item addition, the keyboard gets no fixed width.
                SearchViewModel.ItemAdditionSpotLightKeyBoardWidth = double.NaN;
            }

            // The add-customer button appears only when CustomerPermission is 1 or at least 3 (0
            // and 2 hide it), and the module is either Customer without automatic session creation
            // or CollectionEntry.
            this.SearchViewModel.AddCustomerButtonVisibility = (AppSettings.WebReporter.ConfigurationFactory.CustomerPermission == 1 || AppSettings.WebReporter.ConfigurationFactory.CustomerPermission >= 3) && ((SearchViewModel.CurrentSearchModule == SearchModule.Customer && !AppSettings.WebReporter.CurrentBaseProduct.IsAutoSessionCreation) || SearchViewModel.CurrentSearchModule == SearchModule.CollectionEntry) ? Visibility.Visible : Visibility.Collapsed;
            SetFocus();

            // The virtual keyboard is turned off while the spotlight is open and turned back on
            // during cleanup.
            DisableVirtualKeyBoard();

            // Text that contains a CRLF is trimmed, e.g. "ABC\r\n" becomes "ABC". Other text is
            // kept as is, and null or empty becomes an empty string.
            SearchViewModel.SpotlightSearchText = string.IsNullOrEmpty(searchText) ? string.Empty : (searchText.Contains("\r\n") ? searchText.Trim() : searchText);
            SearchViewModel.SpotLightItemAdditionSource = SearchViewModel.GetSuggestions(SearchViewModel.SpotlightSearchText, SearchViewModel, out bool validSearch);
            Model.CommonClientBridge.CurrentViewOnFocus(false, true);
            // Search focus is switched off while the dialog is open. After it closes, it is
            // switched back on only for searches that are not item additions.
            this.Model.SalesViewModel.BillGridCustomizationViewModel.IsSetFocusOnsearch = false;
            ShowWindowHelper.ShowDialogWithoutTitle(string.Empty, control, 620, SearchViewModel.SpotLightViewHeight, 620, SearchViewModel.SpotLightViewHeight, SizeToContent.WidthAndHeight, ResizeMode.NoResize, false, false, true, true, considerBlurEffectForWindows, false, true,
                isItemAdditonSearch, windowMaxCustomWidth, ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired);
            // A consumer customer with no cart leaves before the cleanup below runs.
            if (CartSegment == null && ValidationHelper.IsConsumerCustomer)
            {
                return;
            }
            else
            {
                // In collection entry, when a customer was chosen, the module switches to
                // Customer, the sales summary header is hidden and entries are synced for that
                // customer only.
                if (CartSegment.CartType == CartType.CollectionEntry && this.SearchViewModel.Model.CustomerViewViewModel.Customer != null)
                {
                    this.CollectionEntryViewModel.CurrentSearchModule = SearchModule.Customer;
                    TotalViewModel.SetVisibilityForSalesSummaryHeader = Visibility.Collapsed;
                    this.CollectionEntryViewModel.CollectionEntrySyncAlone(null, this.SearchViewModel.Model.CustomerViewViewModel.Customer);
                }
                this.SearchViewModel.ClearSpotlightTagItem();
                this.SearchViewModel.IsDefaultItemLoaded = false;
                ItemSearchText = string.Empty;
                this.SearchViewModel.SpotlightSearchText = string.Empty;
                IsSpotlightSearch = false;
                EnableVirtualKeyBoard();
                // Focus returns to the current view only when the grid is not meant to take it.
                if (!Model.SalesViewModel.BillGridCustomizationViewModel.SetFocusOnDataGrid)
                {
                    Model.CommonClientBridge.CurrentViewOnFocus(false);
                }
                if (!isItemAdditonSearch)
                {
                    Model.SalesViewModel.BillGridCustomizationViewModel.IsSetFocusOnsearch = true;
                }
            }
        }

        /// <summary>
        /// Selects delivery type Id 1; First throws if no such type exists. It then assigns the
        /// customer to the cart and opens the delivery screen. If no addresses are available after
        /// that, it stops with the type and customer already set. Otherwise it marks the bill as a
        /// delivery bill, applies the selected address and builds the home-delivery attribute.
        /// </summary>
        public async void SetDeliveryBill()
        {
            this.SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryType = this.SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryTypes.First(i => i.Id == 1);
            CartSegment.Customer = this.CustomerViewViewModel.Customer;

            SalesCustmizationViewModel.ShowDeliveryScreen(false, true);
            if (SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryAddresses.Count() == 0) return;
            this.SalesCustmizationViewModel.IsDeliveryBill = true;
            this.SalesCustmizationViewModel.IsDeliveryBillVisibility = this.SalesCustmizationViewModel.IsDeliveryBill.ToVisibility();

            this.DeliveryTypeName = this.SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryTypes.First(i => i.Id == 1).DeliveryType;
            this.SalesCustmizationViewModel.DeliveryTypeName = this.DeliveryTypeName;
            // The old attribute is cleared here and rebuilt by SetHomeDeliveryAttribute, which
            // reads the delivery type set just before it.
            CartSegment.HomeDeliveryAttribute = null;
            this.SalesCustmizationViewModel.ShippingAddressVisibility = Visibility.Visible;
            CartSegment.DeliveryAddress = this.SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryAddress;
            // The cart keeps the selected address object, while the delivery view gets the
            // converted ToModel copy.
            this.DeliveryViewModel.DeliveryAddress = this.SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryAddress.ToModel();
            this.SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryType = this.SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryTypes.First(i => i.Id == 1);
            SetHomeDeliveryAttribute();
            CustomerBorderVisibility = Visibility.Collapsed;
            if (this.SalesCustmizationViewModel.FlyoutSettingClose)
            {
                this.SalesCustmizationViewModel.SalesViewFocus();
            }
        }

        /// <summary>
        /// Delivery time is now plus the configured GB_DLVTIME hours plus 20 minutes. For example,
        /// at 10:50 with 2 hours it is 13:10, giving a date of "yyyy-MM-dd 00:00:00" for that day
        /// and a time of "13 : 10". Minutes are not zero-padded, so 13:05 gives "13 : 5". A result
        /// past midnight moves the date to the next day.
        /// </summary>
        public void SetHomeDeliveryAttribute()
        {
            var timeAdvance = AppSettings.WebReporter.GetConfigIntValues(0, "GB_DLVTIME");
            var deliveryDate = DateTime.Now.AddHours(timeAdvance).AddMinutes(20);
            var deliveryTime = deliveryDate.TimeOfDay;
            // DeliveryId is fixed at 1, the same Id used when the delivery type was selected.
            var homeDelivery = new HomeDeliveryAttribute
            {
                Id = CartSegment.CartId.ToString(),
                DeliveryDate = $"{deliveryDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)} 00:00:00",
                DeliveryTime = $"{deliveryTime.Hours} : {deliveryTime.Minutes}",
                DeliveryType = SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryType.DeliveryType,
                DeliveryId = 1
            };
            CartSegment.HomeDeliveryAttribute = homeDelivery;
        }

        /// <summary>
        /// Sums the column widths of the GridView template that matches the customer search
        /// template name. For example, columns of 200, 150 and 300 give 650. If the resource is
        /// missing or is not a GridView, the default of 640 is returned. A column left at automatic
        /// (NaN) width makes the total NaN.
        /// </summary>
        public double GetWidthBasedOnTemplate()
        {
            double standardUserWidth = 640;
            var templateName = this.SearchViewModel.GetCustomerSearchTemplate(true);
            var resource =
                (ResourceDictionary)Application.LoadComponent(new Uri("/Evvevo.POS.Platform.CommonClient;component/View/Sales/Search/SearchTemplate.xaml", UriKind.Relative));
            GridView gridView = resource[templateName] as GridView;

            if (gridView != null)
            {
                double columnTotalWidth = 0;
                foreach (var gridViewColumn in gridView.Columns)
                {
                    columnTotalWidth = columnTotalWidth + gridViewColumn.Width;
                }
                standardUserWidth = columnTotalWidth;
            }


            return standardUserWidth;
        }

        /// <summary>
        /// Estimation carts focus the receipt search, and collection entry focuses the current
        /// view. A non-touch view with no load-SO overlay, no customer-dependent overlay and no
        /// session available focuses the search box. Every other case focuses the current view.
        /// </summary>
        public async void SetFocus()
        {
            if (CartSegment.CartType == CartType.Estimation)
            {
                ReceiptsViewModel.ReceiptSearchViewModel.Focus();
            }
            else if (CartSegment.CartType == CartType.CollectionEntry)
            {
                BillGridCustomizationViewModel.SalesToClientBridge.CurrentViewOnFocus();
            }
            else if ((ConfigFileResolver.ConfigInfo.View != Core.Settings.View.Touch && LoadSOVisibility != Visibility.Visible && DisableBasedOnCustomerAvailable != Visibility.Visible) && !this.IsSessionAvialble)
            {
                SearchViewModel.Focus();
            }
            else
            {
                BillGridCustomizationViewModel.SalesToClientBridge.CurrentViewOnFocus();
            }
        }

        /// <summary>
        /// Does nothing when the cart has no price level. With products in the cart, it keeps the
        /// level when the customer has none and this is not a payment. It skips the confirmation
        /// when checking inactive price lists, acting as if Yes was chosen. Without products, the
        /// level is cleared silently.
        /// </summary>
        public async Task RemoveInactivePriceLevel(bool checkInactivePricelist = false, bool isPayment = false)
        {
            if (SalesCustmizationViewModel.FlyoutSettingClose)
            {
                SearchViewModel.Focus();
            }
            // Resolves to 0 when there is no customer, when the customer is not of this type, or
            // when it has no price level.
            var appliedPriceLevelId = (CartSegment.Customer as Customer)?.PriceLevelId ?? 0;
            if (CartSegment.PriceLevelId > 0)
            {
                if (IsProductAvailable)
                {
                    if (appliedPriceLevelId == 0 && !isPayment)
                        return;
                    DialogResult dialogresult = DialogResult.Yes;
                    if (!checkInactivePricelist)
                    {
                        dialogresult = AlertHelper.RemoveAppliedPriceLevel();
                    }
                    // Yes clears the level and resets the applied price level. No takes the
                    // keep-existing path only when the setting allows it; otherwise, and for any
                    // other answer, it stops with the level unchanged.
                    if (dialogresult == DialogResult.Yes)
                    {
                        CartSegment.PriceLevelId = 0;
                        this.SalesCustmizationViewModel.ResetAppliedPriceLevel(checkInactivePricelist);
                    }
                    else if (dialogresult == DialogResult.No)
                    {
                        if (AppSettings.WebReporter.AppType.ShowKeepExistingForPriceLevel)
                        {
                            // The existing prices are kept first, then the cart's price level id
                            // is cleared.
                            this.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.KeepExistingAppliedPriceLevel();
                            CartSegment.PriceLevelId = 0;
                        }
                        else
                            return;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    CartSegment.PriceLevelId = 0;
                }
                // Once the level is cleared, cart items are re-priced before the price-level UI is
                // refreshed.
                if (IsProductAvailable)
                {
                    BillGridViewModel.UpdateProductItem(false, false, false, false, true, false, true, string.Empty);
                }
                this.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.RefreshPriceLevelUI();
            }
        }
        /// <summary>
        /// Same flow as RemoveInactivePriceLevel, without the customer price level check.
        /// </summary>
        public async void RemovePriceLevel(bool checkInactivePricelist = false)
        {
            if (SalesCustmizationViewModel.FlyoutSettingClose)
            {
                SearchViewModel.Focus();
            }
            // With no customer check, a cart with products and a price level always reaches the
            // confirmation, or skips it when checking inactive price lists.
            if (CartSegment.PriceLevelId > 0)
            {
                if (IsProductAvailable)
                {
                    DialogResult dialogresult = DialogResult.Yes;
                    if (!checkInactivePricelist)
                    {
                        dialogresult = AlertHelper.RemoveAppliedPriceLevel();
                    }
                    if (dialogresult == DialogResult.Yes)
                    {
                        CartSegment.PriceLevelId = 0;
                        this.SalesCustmizationViewModel.ResetAppliedPriceLevel(checkInactivePricelist);
                    }
                    else if (dialogresult == DialogResult.No)
                    {
                        // As in the customer-aware version, No only keeps the existing prices when
                        // the setting allows it, and otherwise leaves the level in place.
                        if (AppSettings.WebReporter.AppType.ShowKeepExistingForPriceLevel)
                        {
                            this.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.KeepExistingAppliedPriceLevel();
                            CartSegment.PriceLevelId = 0;
                        }
                        else
                            return;
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    CartSegment.PriceLevelId = 0;
                }
                // The items are updated and the UI refreshed only after one of the clearing paths
                // has run.
                if (IsProductAvailable)
                {
                    BillGridViewModel.UpdateProductItem(false, false, false, false, true, false, true, string.Empty);
                }
                this.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.RefreshPriceLevelUI();
            }
        }
    }
}
