/*
 * Runs the bill-level discount and cart price-level flows for the sales screen, along with cart
 * clearing, bill recall, bill date, delivery mode and bill-edit-back actions. The discount and
 * price-level entry points each run a chain of guards: items present, sales order number, and
 * whether a sales order is still loading. The discount path also checks the auth token and the
 * year-end state. Each then performs password authentication, opens a modal dialog, and writes the
 * confirmed values into the shared CartSegment and client bridge before BillGridModelItems
 * recalculates. When RestrictDiscountIfPriceLevelApplied is on, the two features exclude each
 * other: applying one offers to clear the other and resets per-item tax and UI flags so the next
 * grid update recomputes them. Private helpers rebuild modifier options, additional rows and
 * variant checks from held product data.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using AppSettings = Evvevo.POS.Core.Settings.AppSettings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using MouseButtonEventArgs = System.Windows.Input.MouseButtonEventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using System.Globalization;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    /// <summary>
    /// Defines the <see cref="SalesCustomizationViewModel" />.
    /// </summary>
    public partial class SalesCustomizationViewModel : Evvevo.POS.WPF.Shared.ViewModel.ViewModelBase
    {

        /// <summary>
        /// The ClearResult
        /// </summary>
        /// <param name="operationResult">The operationResult<see cref="OperationResult{bool}"/>.</param>
        private async void ClearResult(OperationResult<bool> operationResult)
        {
            // ClearResult is async void, so this catch is what keeps a failing bridge call from
            // escaping unobserved; the failure is logged and shown through ClientException.
            try
            {
                // Both conditions are needed: a result without error but with Result false takes
                // the skip branch, the same as an error.
                if (!operationResult.HasError && operationResult.Result)
                {
                    // Order matters here: the cart id is deleted before a new sale screen is
                    // assigned, and the final clear runs last so its dialogs appear over the fresh
                    // screen.
                    await this.SalesCustomizationToClientBridge.DeleteCartId(CancellationToken.None);
                   
                    await this.SalesCustomizationToClientBridge.AssignNewSaleScreen();

                    // triggerIncSyncAfterClear and isFullSync are fields shared with the rest of
                    // the class, so they must be set before this callback runs.
                    if (triggerIncSyncAfterClear)
                    {
                        //Need to call here for proper ui dialog handling in restrictmode applied case.
                        await this.SalesCustomizationToClientBridge.ClearCartFinalAsync(isFullSync);
                    }
                }
                else
                {
                    Log.Info("Cart ID clearing is skipped");

                    this.ClientException(operationResult.InternalException);
                }
            }
            catch (Exception ex)
            {
                var info = ExceptionHandler.Exception(ex);
                Log.Error(info, System.Reflection.MethodBase.GetCurrentMethod());
                this.ClientException(info);
            }
        }

        /// <summary>
        /// The ReCallBill
        /// </summary>
        private async void ReCallBill()
        {
            // Recall runs with false; because this method is async void, callers cannot await the
            // recall or observe its exceptions.
            await this.PerformRecallBill(false);
        }

        /// <summary>
        /// The SalesCustomizationAlertMsg
        /// </summary>
        private void SalesCustomizationAlertMsg()
        {
            // Only raises the toast; nothing in this method hides it again.
            this.ShowAlertToastMsg = Visibility.Visible;
        }

        /// <summary>
        /// The BillDiscountCalculation
        /// </summary>
        public async void BillDiscountCalculation(string billDiscMode)
        {

            // Returns with no message when configuration does not permit bill discount, unlike the
            // guards below, which all tell the user why.
            if (!CheckBillDiscountAvailabilty(this.CartSegment))
                return;

            if (!this.SalesCustomizationToClientBridge.IsProductAvailable)
            {
                this.ToastAlertMessage = Resources.AddItemsWarningMsg;
               this.SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(this.ToastAlertMessage);
                return;
            }

            // With AllowJantaSales on, a cart that already carries a nonzero SalesOrderNumber
            // cannot take a bill discount.
            if (AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && SalesCustomizationToClientBridge.CartSegment.SalesOrderNumber != 0)
            {
                this.SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(Resources.JantaSales_RestrictionMessage);
                return;
            }

            // An invalid token ends the flow either way; the application restarts only when the
            // logout itself reports success.
            if (!this.SalesCustomizationToClientBridge.ValidateAuthTokenStatus())
            {
                if (await this.SalesCustomizationToClientBridge.RegisterLibraryAccess.LogoutWithoutReset())
                {
                    this.SalesCustomizationToClientBridge.RestartApplication();
                }
                return;
            }

            if (!await this.SalesCustomizationToClientBridge.ValidateYearEndProcessCheck())
                return;

            // A sales order still loading into the cart would race with the discount change, so
            // the action is refused.
            if (this.CartSegment.IsSOLoading)
            {
                AlertHelper.InvalidOperationsWarning();
                return;
            }

            // The tag chosen by cart type is used only to read the configured discount value
            // below; the password check always uses the ABDISC key.
            var billDiscConfig = CartSegment.CartType == CartType.SalesOrder ? "ORDER_ABDISC" : "ABDISC";

            var passwordResult = await this.SalesCustomizationToClientBridge.PerformPasswordAuthentication("ABDISC", CancellationToken.None);

            // Only an error that carries an exception is reported; an error without one falls
            // through to the result check, where a non-success result skips the dialog.
            if (passwordResult.HasError && passwordResult.InternalException != null)
            {
                this.SalesCustomizationToClientBridge.PostClientException(passwordResult.InternalException, Resources.Clear_Cart);
                return;
            }

            // Any result other than these two skips the dialog but still reaches the focus restore
            // at the end of the method.
            if (passwordResult.Result == PasswordAuthenticationResult.AuthenticationSuccess || passwordResult.Result == PasswordAuthenticationResult.ConfigurationDisabled)
            {
                // With the restriction on, the user must agree to drop the applied price level;
                // declining aborts. Clearing the two item flags forces tax and display to be
                // recomputed on the next UpdateProductItem.
                if (AppSettings.WebReporter.ConfigurationFactory.RestrictDiscountIfPriceLevelApplied && (CartSegment.PriceLevelId) > 0)
                {
                    if (AlertHelper.DiscountRestrictionIfPriceLevelAppliedMessage() == DialogResult.Yes)
                    {
                        CartSegment.PriceLevelId = 0;
                        CartSegment.PriceLevelName = string.Empty;
                        foreach (var item in BillGridModelItems.BillItem)
                        {
                            item.IsTaxCalculated = false;
                            item.IsUiPropertiesAssigned = false;
                        }
                    }
                    else
                        return;
                }

                int billDiscountValue = 0;
                // A missing tag, null configuration or non-numeric value all leave 0: a value of
                // "1" lets the flow continue, while "0" or "abc" raise the enable warning.
                _ = int.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId?.Trim() == billDiscConfig)?.ConfigValue, out billDiscountValue);
                if (billDiscountValue == 0)
                {
                    AlertHelper.BillDiscountConfigEnableWarning();                    
                    return;
                }

                // A fresh BillDiscountViewModel is built on each call with this view model as
                // parent, so no dialog state survives from a previous discount.
                this.BillDiscountViewModel = new BillDiscountViewModel(this, this.SalesCustomizationToClientBridge.IsVirtualKeyBoardRequired);
                // A null mode means the call came from the bill screen; the mode string is then
                // taken from the new view model's current discount mode.
                if (billDiscMode == null)
                    billDiscMode = this.BillDiscountViewModel.BillDiscountMode == DiscountMode.Percentage ? "percentageDiscount" : "cashDiscount";
                else //which have come from flyout
                {
                    //if input mode related billdisccount in allowedbilldiscountmode then apply discount
                    //else return.

                    // SO module may restrict some discount option that is allowed in Billscreen.

                    if (billDiscMode == "cashDiscount" && BillDiscountViewModel.ShowAmountOption == Visibility.Collapsed)
                        return;
                    // A mode passed from the flyout is dropped silently when the dialog would hide
                    // that option, which can happen for sales orders.
                    if (billDiscMode == "percentageDiscount" && BillDiscountViewModel.ShowPercentageOption == Visibility.Collapsed)
                    {
                        return;
                    }
                }

                // Any string other than "cashDiscount" is treated as percentage here.
                if (billDiscMode == "cashDiscount")
                {
                    this.BillDiscountViewModel.SwitchAmountType();
                }
                else
                {
                    this.BillDiscountViewModel.SwitchPercenatgeType();
                }

                var view = new View.BillDiscount(this.BillDiscountViewModel);

                this.BillDiscountViewModel.OkCaption = Resources.Done;
                // The virtual keyboard is disabled before the dialog opens so it does not overlap
                // it.
                this.SalesCustomizationToClientBridge.DisableVirtualKeyBoard();

                //if this process coming from flyout settings, 
                //disable focus for other window then focus should handled by ShowWindowHelper.ShowDialog()
                //even we turnoff focus for flyout setting from OnClosed() event of settingview 
                //still it is taking time. (above anything else) thats why we explicitly disable focus for flyout setting.
                if (this.FlyoutSettingClose)
                {
                    // Focus is taken from the sales view here and handed back by
                    // SalesViewFocus(false) at the end of the method.
                    this.SalesViewFocus(true);
                }

                // Only OK commits; cancelling leaves the bridge discount and mode untouched.
                if (ShowWindowHelper.ShowDialog(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Resources.BillGridCustomizationsExtension_Discount : AppSettings.WebReporter.CurrentBaseProduct.BillDiscountContent, view, 450d, 250d, 450d, 250d, System.Windows.SizeToContent.WidthAndHeight, System.Windows.ResizeMode.NoResize, true, true, false, true, false, false, false, true, true) == DialogResult.OK)
                {
                    // The old value and mode are captured before being overwritten so the
                    // comparison below can detect a change.
                    double previousValue = this.SalesCustomizationToClientBridge.BillDiscount;
                    var prevMode = this.SalesCustomizationToClientBridge.BillDiscountMode;

                    this.SalesCustomizationToClientBridge.BillDiscount = this.BillDiscountViewModel.BillDiscount;
                    this.SalesCustomizationToClientBridge.BillDiscountMode = this.BillDiscountViewModel.BillDiscountMode;

                    if (CartSegment.IsDefaultBillDiscountSetFromCustomer && (previousValue != this.SalesCustomizationToClientBridge.BillDiscount || !(prevMode == this.SalesCustomizationToClientBridge.BillDiscountMode)))
                    {
                        CartSegment.IsDefaultBillDiscountSetFromCustomer = false;
                    }

                    // After any confirmed dialog this flag ends false, whatever the comparison
                    // above found.
                    CartSegment.IsDefaultBillDiscountSetFromCustomer = false;
                    // The grid update runs after the bridge values are written, so it recalculates
                    // items with the new discount.
                    this.BillGridModelItems.UpdateProductItem(false, false, false, false, true,false);

                }

                view = null;
            }

            // Runs after failed authentication, a rejected flyout mode or a cancelled dialog as
            // well, but not after the early returns above.
            if (this.FlyoutSettingClose)
            {
                this.SalesViewFocus(false);
            }

        }

        /// <summary>
        /// The PriceLevel
        /// </summary>
        private async void PriceLevel()
        {
            // Uses this view model's IsProductAvailable, not the bridge's as the discount flow
            // does.
            if (!IsProductAvailable)
            {
                this.ToastAlertMessage = Resources.AddItemsWarningMsg;
                this.SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(this.ToastAlertMessage);
                return;
            }

            if (AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && SalesCustomizationToClientBridge.CartSegment.SalesOrderNumber != 0)
            {
                this.SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(Resources.JantaSales_RestrictionMessage);
                return;
            }

            // If the price level option is hidden, nothing happens apart from the focus restore
            // below.
            if (this.ShowPriceLevel == Visibility.Visible && this.IsProductAvailable)
            {
                if (this.CartSegment.IsSOLoading)
                {
                    AlertHelper.InvalidOperationsWarning();
                    return;
                }

                // ALPL is the same user-configuration tag that CheckPriceLevelAvailabilty requires
                // to be enabled.
                var passwordResult = await SalesCustomizationToClientBridge.PerformPasswordAuthentication("ALPL", CancellationToken.None);

                if (passwordResult.HasError && passwordResult.InternalException != null)
                {
                    SalesCustomizationToClientBridge.PostClientException(passwordResult.InternalException, Resources.Clear_Cart);
                    return;
                }

                if (passwordResult.Result == PasswordAuthenticationResult.AuthenticationSuccess || passwordResult.Result == PasswordAuthenticationResult.ConfigurationDisabled)
                {
                    // This mirrors the discount-side restriction: any nonzero bill discount, or
                    // any item with a positive item discount amount or percentage, counts as a
                    // discount already applied.
                    if (AppSettings.WebReporter.ConfigurationFactory.RestrictDiscountIfPriceLevelApplied && ((SalesCustomizationToClientBridge.BillDiscount != 0) || (this.BillGridModelItems.BillItem != null && this.BillGridModelItems.BillItem.Any(i => i.ItemDiscountAmount > 0 || i.ItemDiscountPercentage > 0))))
                    {
                        // On Yes, every discount field on every item is zeroed and the bill mode
                        // returns to Percentage, so no stale discount is carried into price-level
                        // pricing; declining cancels the price level.
                        if (AlertHelper.PriceLevelRestrictionIfDiscountAppliedMessage() == DialogResult.Yes)
                        {
                            SalesCustomizationToClientBridge.BillDiscount = 0;
                            SalesCustomizationToClientBridge.BillDiscountMode = DiscountMode.Percentage;

                            foreach (var item in this.BillGridModelItems.BillItem)
                            {
                                item.ItemDiscountAmount = 0;
                                item.ItemDiscountPercentage = 0;
                                item.ItemBillDiscountAmount = 0;
                                item.ItemBillDiscountPercentage = 0;
                                item.ItemSchemeBillDiscountAmount = 0;
                                item.ItemSchemeBillDiscountPercentage = 0;
                                item.ItemSpecialBillDiscountAmount = 0;
                                item.ItemSpecialBillDiscountPercentage = 0;
                                item.IsTaxCalculated = false;
                                item.IsUiPropertiesAssigned = false;
                            }
                        }
                        else
                            return;
                    }

                    // When a level is already set, its name is reloaded from the store so the cart
                    // and bridge show the current name; a failed lookup keeps the old name, and
                    // the popup opens in both branches.
                    if (CartSegment.PriceLevelId > 0)
                    {
                        var priceResult = await new PriceLevelAccess().GetPriceLevelByIdAsync(CartSegment.PriceLevelId, SyncEngine, CancellationToken.None);
                        if (priceResult != null && !priceResult.HasError && priceResult.Result != null)
                        {
                            CartSegment.PriceLevelName = priceResult.Result.Name;
                            SalesCustomizationToClientBridge.PriceLevelName = priceResult.Result.Name;
                        }
                        InvokePriceLevelPopup();
                    }
                    else
                    {
                        InvokePriceLevelPopup();
                    }

                }
            }

            if (this.FlyoutSettingClose)
            {
                this.SalesViewFocus(false);
            }
        }

        private void InvokePriceLevelPopup()
        {
            // The price levels are read synchronously from the task's Result, so this call waits
            // on the data access.
            var priceLevels = new PriceLevelAccess().GetPriceLevels(SyncEngine, CancellationToken.None)?.Result.Result;

            // A null or empty list shows the inactive warning instead of the dialog.
            if (priceLevels != null && priceLevels.Count() > 0)
            {
                // The first price level is preselected, so confirming without a choice applies
                // that one.
                PriceLevelViewModel priceLevelViewModel = new PriceLevelViewModel(this)
                {
                    PriceLevelDetails = priceLevels,
                    SelectedPriceLevelItem = priceLevels.First()
                };

                PriceLevelView priceLevelView = new PriceLevelView(priceLevelViewModel);
                SalesCustomizationToClientBridge.DisableVirtualKeyBoard();

                this.SalesViewFocus(true);

                // The keypad flag passed to the dialog comes from the price level view model.
                if (ShowWindowHelper.ShowDialog(AppSettings.WebReporter.AppType.PriceLevelHeaderText, priceLevelView, 550d, 490d, 550d, 490d,
                                    System.Windows.SizeToContent.WidthAndHeight, System.Windows.ResizeMode.NoResize,
                                    true, true, false, true, false, false, false, priceLevelViewModel.HasVirtualKeypad == Visibility.Visible, false) == DialogResult.OK)
                {
                    // A confirmed dialog leads to a second prompt: Yes replaces the applied price
                    // level, No keeps existing item prices only when ShowKeepExistingForPriceLevel
                    // is on, and any other answer discards the choice.
                    var actionOnPriceLevel = AlertHelper.PriceLevelAlreadyAppliedWarning();
                    if (actionOnPriceLevel == DialogResult.Yes)
                    {
                        if (priceLevelViewModel.SelectedPriceLevelItem != null)
                        {
                            // The existing level is reset before the new id is written so the
                            // reset acts on the old pricing.
                            ResetAppliedPriceLevel(false);
                            CartSegment.PriceLevelId = priceLevelViewModel.SelectedPriceLevelItem.Id;
                            this.SalesCustomizationToClientBridge.PriceLevelName = priceLevelViewModel.SelectedPriceLevelItem.Name;
                            CartSegment.PriceLevelName = priceLevelViewModel.SelectedPriceLevelItem.Name;
                            // PriceLevelType "Cart" marks the level as applied to the whole cart.
                            CartSegment.PriceLevelType = "Cart";

                            if ( AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable)
                            {
                                // Called after PriceLevelId is assigned because it receives the
                                // newly selected id.
                                SetPriceLeveDiscMode(CartSegment.PriceLevelId);
                            }

                            BillGridModelItems.UpdateProductItem(false, false, false, false, true,false);
                        }                        
                    }
                    else if (actionOnPriceLevel == DialogResult.No)
                    {
                        if (AppSettings.WebReporter.AppType.ShowKeepExistingForPriceLevel)
                        {
                            if (priceLevelViewModel.SelectedPriceLevelItem != null)
                            {
                                // Runs before the new id is assigned, so the current pricing is
                                // recorded as kept before the switch.
                                KeepExistingAppliedPriceLevel();
                                CartSegment.PriceLevelId = priceLevelViewModel.SelectedPriceLevelItem.Id;
                                this.SalesCustomizationToClientBridge.PriceLevelName = priceLevelViewModel.SelectedPriceLevelItem.Name;
                                CartSegment.PriceLevelName = priceLevelViewModel.SelectedPriceLevelItem.Name;
                                CartSegment.PriceLevelType = "Cart";
                                BillGridModelItems.UpdateProductItem(false, false, false, false, true,false);
                            }
                        }
                        else
                        {
                            return;
                        }

                    }
                    else
                    {
                        // Reached for any answer other than Yes or No; nothing on the cart is
                        // changed.
                        return;
                    }

                }
            }
            else
            {
                AlertHelper.PriceListInActiveWarning();
            }

            priceLevels = null;
        }

        /// <summary>
        /// The GetSelectedModifierOptions
        /// </summary>
        /// <param name="product">The product<see cref="Product"/>.</param>
        /// <param name="holdModifiers">The holdModifiers<see cref="List{HoldModifier}"/>.</param>
        /// <returns>The <see cref="List{ModifierOption}"/>.</returns>
        private List<ModifierOption> GetSelectedModifierOptions(Product product, List<HoldModifier> holdModifiers, HoldProduct holdProduct)
        {
            // Keeps each product option that has a hold modifier matching both its id and the hold
            // product's id, and converts it with ToModel. For example, if an option lists
            // modifiers 1, 2 and 3 and the holds reference 2 and 5, the result holds only 2.
            var modifierOptions = new List<ModifierOption>();
            foreach (var item in product.ModifierOptions)
            {
                if (holdModifiers.Any(j => j.ModifierOptionId == item.Id && j.ItemRefId == holdProduct.Id))
                {
                    var modifierOption = item.ToModel();
                    var modifiers = new List<Modifier>();
                    foreach (var modifierItem in holdModifiers.Where(j => j.ItemRefId == holdProduct.Id && j.ModifierOptionId == item.Id))
                    {
                        // Hold entries whose id is not among the option's modifiers are skipped;
                        // two hold entries with the same id add that modifier twice.
                        if (modifierOption.Modifiers.FirstOrDefault(j => j.Id == modifierItem.Id) != null)
                        {
                            modifiers.Add(modifierOption.Modifiers.FirstOrDefault(j => j.Id == modifierItem.Id));
                        }
                    }
                    // The converted option's Modifiers list is replaced by the filtered list, so
                    // only the held choices remain on it.
                    modifierOption.Modifiers = new List<Modifier>();
                    modifierOption.Modifiers.AddRange(modifiers);
                    modifierOptions.Add(modifierOption);
                }

            }
            return modifierOptions;
        }

        /// <summary>
        /// The GetAddRowProducts
        /// </summary>
        /// <param name="product">The product<see cref="Product"/>.</param>
        /// <returns>The <see cref="List{AdditionalRowProduct}"/>.</returns>
        private List<AdditionalRowProduct> GetAddRowProducts(Product product)
        {
            // Replaces any existing AdditionalRowProducts on the product and returns that same
            // list; it needs SelectedModifierOptions to be set first.
            product.AdditionalRowProducts = new List<AdditionalRowProduct>();
            foreach (var item in product.SelectedModifierOptions)
            {
                foreach (var modifier in item.Modifiers)
                {
                    // Each selected modifier becomes one extra row carrying its name and price, so
                    // two options with three modifiers between them give three rows.
                    product.AdditionalRowProducts.Add(new AdditionalRowProduct() { Name = modifier.Name, Amount = modifier.Price });
                }
            }
            return product.AdditionalRowProducts;
        }

        /// <summary>
        /// The GetUpdatedVariants
        /// </summary>
        /// <param name="product">The product<see cref="Product"/>.</param>
        /// <param name="holdProduct">The holdProduct<see cref="HoldProduct"/>.</param>
        /// <returns>The <see cref="List{Variant}"/>.</returns>
        private List<Variant> GetUpdatedVariants(Product product, HoldProduct holdProduct)
        {
            // Marks exactly the variant whose id equals the held VariantId; if none matches, every
            // variant ends unchecked. The product's list is changed in place and returned.
            foreach (var item in product.Variants)
            {
                if (item.Id == holdProduct.VariantId)
                {
                    item.CheckStatus = true;
                }
                else
                {
                    item.CheckStatus = false;
                }
            }
            return product.Variants;
        }

        /// <summary>
        /// Checks run in order and stop at the first decision: no configuration, a DeliveryBill or
        /// CustomerOrder cart, ALPL disabled or price levels disabled each give false.
        /// </summary>
        private bool CheckPriceLevelAvailabilty(CartSegment cartSegment)
        {
            if (AppSettings.WebReporter.ConfigurationFactory == null)
                return false;

            if (cartSegment?.CartType == CartType.DeliveryBill
                || cartSegment?.CartType == CartType.CustomerOrder)
                return false;

            var enableUserConfig = AppSettings.WebReporter.GetUserConfigBoolValues("ALPL");
            if (!enableUserConfig)
                return false;

            if (AppSettings.WebReporter.ConfigurationFactory != null
                && !AppSettings.WebReporter.ConfigurationFactory.EnablePriceLevels)
                return false;


            // For a sales order, ThirdPartyLoginAccess allows price levels before
            // RestrictPriceLevelInSO is consulted, so that restriction applies only without
            // third-party access.
            if (cartSegment.CartType == CartType.SalesOrder && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                return true;

            if (AppSettings.WebReporter.CurrentBaseProduct != null
                && AppSettings.WebReporter.CurrentBaseProduct.RestrictPriceLevelInSO
                && cartSegment.CartType == CartType.SalesOrder)
                return false;

            return true;
        }

        /// <summary>
        /// Needs the user's discount tag set to exactly 1, an org-level discount type of 2 or 3,
        /// and at least one usable mode (amount or percentage).
        /// </summary>
        private bool CheckBillDiscountAvailabilty(CartSegment cartSegment)
        {
            if (AppSettings.WebReporter.ConfigurationFactory == null)
                return false;

            var billDiscConfig = cartSegment?.CartType == CartType.SalesOrder ? "ORDER_ABDISC" : "ABDISC";

            // A missing tag or non-numeric value leaves userConfig at 0, which makes the method
            // return false.
            Int32.TryParse(AppSettings.WebReporter.ConfigurationFactory.UserConfiguration?.FirstOrDefault(i => i.TagId?.Trim() == billDiscConfig)?.ConfigValue, out int userConfig);

            // Since && binds tighter than ||, a user mode of Both makes this true on its own.
            // Otherwise the org mode must be Amount or Both, and with third-party access the user
            // mode must also be Amount.
            var hasAmountDisc =  (AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == (int)BillDiscountMode.Amount
                                            || AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == (int)BillDiscountMode.Both)
                            && !(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode != (int)BillDiscountMode.Amount)
                            || AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == (int)BillDiscountMode.Both;

            // Percentage also requires that neither split-multi-invoice mode is active, but a user
            // mode of Both again bypasses every other condition.
            var hasPercentDisc = (!AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceCategoryWise() && !AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceWithAllCategory())
                            && (AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == (int)BillDiscountMode.Percentage || AppSettings.WebReporter.ConfigurationFactory.AllowedBillDiscountMode == (int)BillDiscountMode.Both)
                            && !(AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode != (int)BillDiscountMode.Percentage)
                            || AppSettings.WebReporter.ConfigurationFactory.AllowedUserBillDiscountMode == (int)BillDiscountMode.Both;

            if (userConfig == 1 && (AppSettings.WebReporter.ConfigurationFactory.AllowedOrgLevelDiscountType == 2 || AppSettings.WebReporter.ConfigurationFactory.AllowedOrgLevelDiscountType == 3) && (hasAmountDisc || hasPercentDisc))
                return true;
            
            return false;
        }

        /// <summary>
        /// Acts only when the date differs from today, so passing today's date does not remove a
        /// bill date that was set earlier.
        /// </summary>
        private void SetBillDate(DateTime billDate, bool refreshScreen = true)
        {
            if (billDate != DateTime.Now.Date)
            {
                CartSegment.BillDate = billDate.Date;
                this.SalesCustomizationToClientBridge.BillDateVisibility = Visibility.Visible;
                this.RemoveBillDateVisibility = Visibility.Visible;
                // The time part is dropped and the text is fixed as dd/MM/yyyy in the invariant
                // culture: day 5 of month 3 shows as 05/03 followed by the four-digit year.
                this.SalesCustomizationToClientBridge.BillDate = billDate.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
                this.BillDate = this.SalesCustomizationToClientBridge.BillDate;
                // Callers pass false to set the date without refreshing the sales UI or changing
                // focus.
                if (refreshScreen)
                {
                    this.SalesCustomizationToClientBridge.RefreshSalesUI();
                    this.SalesViewFocus(false);
                }
            }
        }

        /// <summary>
        /// The SaleCartMode
        /// </summary>
        private async void SaleCartMode()
        {
            // A new DeliveySelectionViewModel is built with this as parent on each call, and the
            // cart mode work is handed to it.
            var deliverySelectionViewModel = new DeliveySelectionViewModel(this);
            await deliverySelectionViewModel.SaleCartMode();
        }

        /// <summary>
        /// The BillEditBackOption
        /// </summary>
        private async void BillEditBackOption()
        {
            // Editing an existing sales order skips the stock transfer request and goes straight
            // to the success handler with a true result.
            if (this.CartSegment.IsOrderEdit && this.CartSegment.CartType == CartType.SalesOrder)
            {//on Edit(order) case billedit or back should not issue partial stock request to products when order stock is partialy allocated.
                BillEditBackSuccess(new OperationResult<bool>() { Result = true });
            }
            else
            {
                // Other carts run the stock transfer changes as a background task behind the
                // in-progress message; a failure is shown with ShowError and success goes to
                // BillEditBackSuccess.
                ExecuteAsync<OperationResult<bool>>(
                    token => BillEditBackStockTransferChanges(token),
                    null,
                    (ex) =>
                    {
                        ShowWindowHelper.ShowError(ex);
                    },
                    null, BillEditBackSuccess, true, true, Resources.WPF_Shared_Task_InProgress);
            }
        }


    }
}
