/*
 * Provides helper routines for the sales screen: grouping GST tax lines into per-rate summaries,
 * toggling the on-screen keyboard, applying the configured default customer and price level to the
 * cart, laying out the touch or standard view, routing menu actions and releasing child view
 * models on dispose. Most methods read shared settings from AppSettings.WebReporter and
 * ConfigFileResolver.ConfigInfo and write to CartSegment or to bound visibility and layout
 * properties. The keyboard methods coordinate through the isKeyboardHiddenAutomatically flag, and
 * OnDispose disposes the sales library before clearing its reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Effects;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.View.SpotlightSearch;
using Evvevo.POS.Platform.Payment;
using Evvevo.POS.Platform.Registration;
using Evvevo.POS.Platform.Sales;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.SalesCustomization;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using static Evvevo.POS.Core.Settings.ConfigFileResolver;
using Customer = Evvevo.POS.CoreHelper.DataBase.Models.Customer;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesViewModel : ViewModelBase<MainViewModel>
    {
        #region Fuctions

        /// <summary>
        /// Returns one summary per distinct tax rate, and only for the "GST" tax type; any other
        /// type, or a null list, yields an empty list.
        /// </summary>
        private List<SaleTaxSummary> ConstructSaleTaxSummary(List<SaleProductTax> saleTaxes, string taxType)
        {
            var saleTaxSummaryList = new List<SaleTaxSummary>();
            if (taxType == "GST" && saleTaxes != null)
            {
                // Grouping is by rate value, not by tax type, so a CGST 9 line and an SGST 9 line
                // fall into the same group, while an IGST 18 line forms its own group.
                var groupedTaxes = saleTaxes?.GroupBy(x=>x.Value);
                foreach (var eachTax in groupedTaxes)
                {
                    var taxList = eachTax?.ToList();
                    if (taxList != null)
                    {
                        // Worked case: group 9 holds CGST (Amount 9, GoodsAmount 100) and SGST
                        // (Amount 9, GoodsAmount 100). This gives TotalTaxAmount 18 and
                        // TotalPriceWithoutTax 100, because goods come only from CGST or IGST
                        // lines. GoodsAmountWithTax is 100 + 18 = 118, using CGST goods when they
                        // are non-zero and otherwise IGST goods. TotalTaxPercentage sums the rates
                        // of the first product's lines, so 9 + 9 = 18.
                        var summary = new SaleTaxSummary
                        {
                            TotalCGSTAmount = taxList.FindAll(i => i.Type == "CGST").Sum(j => j.Amount),
                            TotalSGSTAmount = taxList.FindAll(i => i.Type == "SGST").Sum(j => j.Amount),
                            TotalIGSTAmount = taxList.FindAll(i => i.Type == "IGST").Sum(j => j.Amount),
                            TotalCalamityCessAmount = taxList.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0,
                            TotalCessAmount = taxList.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0,
                            TotalTaxAmount = taxList.Sum(j => j.Amount),
                            TotalPriceWithoutTax = taxList.FindAll(i => i.Type == "CGST" || i.Type == "IGST").Sum(i => i.GoodsAmount),
                            GoodsAmountForSingleQty = taxList.FindAll(i => i.Type == "CGST" || i.Type == "IGST").Sum(i => i.GoodsAmountForSingleQty),
                            GoodsAmountWithTax = (taxList.FindAll(i => i.Type == "CGST").Sum(i => i.GoodsAmount) != 0 ? taxList.FindAll(i => i.Type == "CGST").Sum(i => i.GoodsAmount) : taxList.FindAll(i => i.Type == "IGST").Sum(i => i.GoodsAmount)) + taxList.Sum(j => j.Amount),
                            TaxType = taxType,
                            TotalTaxPercentage = taxList.GroupBy(i => i.ProductId).FirstOrDefault()?.Sum(j => j.Value) ?? 0,
                            CGSTPercentage = taxList.FindAll(i => i.Type == "CGST")?.FirstOrDefault()?.Value ?? 0,
                            SGSTPercentage = taxList.FindAll(i => i.Type == "SGST")?.FirstOrDefault()?.Value ?? 0,
                            IGSTPercentage = taxList.FindAll(i => i.Type == "IGST")?.FirstOrDefault()?.Value ?? 0
                        };
                        saleTaxSummaryList.Add(summary);
                    }
                }
            }
            return saleTaxSummaryList;
        }

        /// <summary>
        /// Opens the About page through the menu library, just as if it had been chosen from the
        /// menu.
        /// </summary>
        private void LogoClick()
        {
            Model.SettingsBasicViewModel.MenuViewModel.MenusLibraryInstance.MenusLibraryAccess.MenuDirectTriggerFromOtherViews(AppSettings.MenuList.About);
        }

        /// <summary>
        /// Opens the logs folder under the application data path, creating it first if needed; any
        /// failure is logged and shown to the user instead of being thrown.
        /// </summary>
        private void LogFileShortcut()
        {
            try
            {
                string assemblyFolder = Path.Combine(ConfigCreater.AppDataPath, "logs");
                bool isExists = System.IO.Directory.Exists(assemblyFolder);

                if (!isExists)
                {
                    System.IO.Directory.CreateDirectory(assemblyFolder);
                }
                // Passing a directory to Process.Start opens it in the shell's file browser.
                Process.Start(assemblyFolder);
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.ServerAccessProcess, ErrorCode.ClientApi, ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// Acts only when the configuration requires the built-in keyboard and the keyboard was
        /// hidden automatically. The toggle clears that flag, so repeated calls do nothing until
        /// the flag is set true again.
        /// </summary>
        public void EnableVirtualKeyBoard()
        {
            if (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired && isKeyboardHiddenAutomatically)
            {
                PerformEnableVirtualKeyBoard(false);
            }
        }

        /// <summary>
        /// Each call flips HasVirtualKeypad, so it both shows and hides the keyboard. Clearing the
        /// automatic-hide flag stops EnableVirtualKeyBoard from re-showing a keyboard that the user
        /// hid.
        /// </summary>
        public void PerformEnableVirtualKeyBoard(bool isSetManualFocusOnSearch = false)
        {
            isKeyboardHiddenAutomatically = false;
            HasVirtualKeypad = !HasVirtualKeypad;
            HasVirtualKeypadVisibility = BoolHelper.ToVisibility(HasVirtualKeypad);
            // In the touch view, a manual focus request hands focus to the sales customization
            // view. Otherwise, when the keypad has just been shown, focus goes to the search box.
            if (isSetManualFocusOnSearch && ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Touch)
            {
                this.SalesCustmizationViewModel.SalesViewFocus(false);
            }
            else if (HasVirtualKeypad && ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Touch)
            {
                this.SearchViewModel.Focus();
            }
        }

        /// <summary>
        /// Starts CreateSession without awaiting it, so this call returns before the session has
        /// been created.
        /// </summary>
        public void InvokeSessionCreation()
        {
            CreateSession();
        }

        public async Task CreateSession()
        {
            await Model.SettingsBasicViewModel.MenuViewModel.MenusLibraryInstance.MenusLibraryAccess.CreateSession();
        }

        /// <summary>
        /// The right snap panel is shown while either the customer view or the save-sales view is
        /// active, and is collapsed otherwise.
        /// </summary>
        private void SnapPaneViewChanges()
        {
            if (ShowCustomerView == Visibility.Visible || this.IsSaveSalesView)
            {
                this.IsSnapRightPanelView = Visibility.Visible;
            }
            else
            {
                this.IsSnapRightPanelView = Visibility.Collapsed;
            }
        }

        private void BindDefaultCustomer()
        {
            // Binds a default customer only when customers are mandatory and the configured
            // default is actually a Customer instance.
            if (AppSettings.WebReporter.ConfigurationFactory.CustomerMandatory && AppSettings.WebReporter.DefaultCustomerDetails != null && AppSettings.WebReporter.DefaultCustomerDetails is Evvevo.POS.CoreHelper.DataBase.Models.Customer customer)
            {
                this.CustomerViewViewModel.BindViewCart(customer, true);
            }
        }

        /// <summary>
        /// Starts by assuming the default price level applies, then each check can veto it: no
        /// configuration, a purchase order or purchase return cart, price levels disabled, or a
        /// sales order where the base product restricts price levels and there is no third-party
        /// login access.
        /// </summary>
        public void BindDefaultPriceLevel()
        {
            bool isBindDefaultPriceLevel = true;
            if (AppSettings.WebReporter.ConfigurationFactory == null)
            {
                isBindDefaultPriceLevel = false;
            }
            if (this.CartSegment.CartType == CartType.PURCHASE_ORDER || this.CartSegment.CartType == CartType.PURCHASE_RETURN)
            {
                isBindDefaultPriceLevel = false;
            }
            if (AppSettings.WebReporter.ConfigurationFactory != null && !AppSettings.WebReporter.ConfigurationFactory.EnablePriceLevels)
            {
                isBindDefaultPriceLevel = false;
            }
            if (AppSettings.WebReporter.CurrentBaseProduct != null && AppSettings.WebReporter.CurrentBaseProduct.RestrictPriceLevelInSO && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && CartSegment.CartType == Core.Domain.Models.CartType.SalesOrder)
            {
                isBindDefaultPriceLevel = false;
            }
            // The ConfigurationFactory dereference is safe from null here because &&
            // short-circuits and the flag is already false when the factory is null. A default
            // level id of 0 or less leaves the cart's price level unchanged.
            if (isBindDefaultPriceLevel && AppSettings.WebReporter.ConfigurationFactory.DefaultPriceLevelId > 0 && AppSettings.WebReporter.DefaultPriceLevelDetails != null && AppSettings.WebReporter.DefaultPriceLevelDetails is PriceLevel priceLevel)
            {
                this.CartSegment.PriceLevelId = priceLevel.Id;
                this.CartSegment.PriceLevelName = priceLevel.Name;
                PriceLevelName = priceLevel.Name;
                this.CartSegment.PriceLevelType = priceLevel.Type;
            }
        }
        /// <summary>
        /// Returns the executing assembly's folder with the path appended by plain string
        /// concatenation, defaulting to "/Images". For example, C:\App becomes "C:\App/Images", so
        /// a caller-supplied path should start with a separator. CodeBase is a file URI, and
        /// Uri.LocalPath turns it into a local path.
        /// </summary>
        public string GetExecutablePath(string path = null)
        {
            if (path == null)
            {
                path = "/Images";
            }
            string codebase = System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase;

            return Path.GetDirectoryName(Path.GetFullPath(new Uri(codebase).LocalPath)) + path;
        }

        /// <summary>
        /// Applies the layout and summary settings for the touch or standard view. Both branches
        /// refresh the hold-item count and the keyboard visibility.
        /// </summary>
        public void AssignSalesProperties(bool isTouchView = false)
        {
            if (isTouchView)
            {
                this.SalesCustomizationClientViewModel?.SalesCustomizationLibraryAccess?.SetHoldItemCount();
                HasVirtualKeypadVisibility = BoolHelper.ToVisibility(ConfigInfo.InBuiltKeyboardRequired);
                TotalViewModel.IsTouchSaleSummaryCollapse = ConfigInfo.IsTouchSaleSummaryCollapse;
                if (!ConfigInfo.InBuiltKeyboardRequired)
                {
                    HasVirtualKeypadVisibility = Visibility.Collapsed;
                }
                // The text and search box visibilities are saved before CollapseCategory runs and
                // restored afterwards, so only the category panel itself ends up collapsed.
                if (ConfigInfo.IsCategorySearchCollapseManually)
                {
                    var textVisibility = CategoryTextVisibility;
                    var searchBoxVisibility = CategorySearchBoxVisibility;
                    CategoryVisibility = Visibility.Visible;
                    CollapseCategory();

                    CategoryTextVisibility = textVisibility;
                    CategorySearchBoxVisibility = searchBoxVisibility;
                }
                SetMinWidthForPanel();
                // A saved splitter width takes precedence. Without one, the first column uses the
                // star width 3.5* when the right-hand option is on and 6.5* otherwise.
                RightHandUserFirstColumnDefinitionWidth = AppSettings.WebReporter.GridSplitterWidth != 0 ? AppSettings.WebReporter.GridSplitterWidth.ToString() : ConfigInfo.EnableRightHandOption ? "3.5*" : "6.5*";
            }
            else
            {
                this.SalesCustomizationClientViewModel?.SalesCustomizationLibraryAccess?.SetHoldItemCount();
                HasVirtualKeypadVisibility = BoolHelper.ToVisibility(ConfigInfo.InBuiltKeyboardRequired);
                this.TotalViewModel.SetVisibilityForSalesSummaryHeader = Visibility.Visible;
                // Sales-order carts get the order summary header, and every other cart type gets
                // the sales summary header.
                this.TotalViewModel.SalesSummaryHeader = CartSegment?.CartType == Core.Domain.Models.CartType.SalesOrder ? Resources.OrderSummary_Header : Resources.Sales_Summary_Grouping_UI;
                // The config flag is inverted here, so true in the configuration leaves the
                // standard summary not collapsed.
                this.TotalViewModel.IsStandardsalesSummaryCollapse = !ConfigInfo.IsStandardsalesSummaryCollapse;
                SetMinWidthForPanel();
                StandardUserFirstColumnDefinitionWidth = AppSettings.WebReporter.GridSplitterWidth != 0 ? AppSettings.WebReporter.GridSplitterWidth.ToString() : "6.5*";
            }
            // Express tender is switched on in both views whenever a payment view model exists.
            if(this.PaymentViewModel != null)
            {
                this.PaymentViewModel.PaymentLibraryAccess.IsExpressTender = true;
            }
        }

        private async void HeaderMenuSelectionProcess()
        {
            // The choice rests on comparing the displayed text with the sales-order resource
            // string; any other text opens the invoice flow.
            if (TransactionTypeContent == Resources.Menu_SalesOrder)
            {
                Model.SettingsBasicViewModel.MenuViewModel.SaleOrder();
            }
            else
            {
                Model.SettingsBasicViewModel.MenuViewModel.Invoice();
            }
        }

        /// <summary>
        /// Disposes the sales library and the child view models that expose Dispose, then drops the
        /// references held by this view model so they can be collected. The sales library is
        /// disposed before its reference is cleared, because the Dispose call needs it.
        /// </summary>
        public override void OnDispose()
        {
            SalesLibraryInstance.DisposeInstance();
            SalesLibraryInstance = null;
            Sale = null;
            SalesOrder = null;
            SaleReturn = null;
            ActiveOffers = null;
            RegisterName = null;
            FeedbackProcessorAccess = null;
            CartSegment = null;
            PaymentViewModel = null;
            SearchViewModel = null;
            CustomerViewViewModel = null;
            SalesManViewModel = null;
            CategoryProductsViewModel?.Dispose();
            CategoryProductsViewModel = null;
            TabViewContentViewModel = null;
            SalesReturnViewModel = null;
            ReprintViewModel = null;
            SalesCustmizationViewModel?.Dispose();
            SalesCustomizationClientViewModel = null;
            ActiveOffers = null;
            Channels = null;
            VerticalTabContentViewModel = null;
            SaveSalesViewModel = null;
            SalesOrderLoadViewModel = null;
            Document = null;
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Uses the given cart id when it is non-empty and falls back to the current cart's id
        /// otherwise; with no cart segment, a null id is passed to the repository.
        /// </summary>
        public async Task DeleteCartId(CancellationToken token, string cartId = null)
        {
            var currentCartId = !string.IsNullOrEmpty(cartId) ? cartId : CartSegment?.CartId.ToString();
            Log.Info("DeleteCartId starts", System.Reflection.MethodBase.GetCurrentMethod(), "");
            await new CartIDRepositryAccess().DeleteCurrentCartID(currentCartId, Model.SyncHelper.SyncEngine, token);
        }

        #endregion
    }
}
