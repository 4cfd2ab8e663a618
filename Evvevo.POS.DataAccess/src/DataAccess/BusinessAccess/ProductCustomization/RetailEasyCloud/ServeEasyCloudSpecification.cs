namespace Evvevo.POS.DataAccess.BusinessAccess.ProductCustomization.RetailEasyCloud
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Interfaces;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Platform.SyncEngine.Client;

    /// <summary>
    /// Product customization implementation for cloud from core.
    /// </summary>
    public class ServeEasyCloudSpecification : IProductSpecifications
    {
        /// <summary>
        /// To check if RestrictQuickAddCustomerAndEdit.
        /// </summary>
        public bool RestrictQuickAddCustomerAndEdit { get; set; }

        /// <summary>
        /// Whether register creation is required or not.
        /// </summary>
        public bool IsRegisterCreationRequired { get; set; } = false;

        /// <summary>
        /// Whether auto session creation is required or not.
        /// </summary>
        public bool IsAutoSessionCreation { get; set; } = false;

        /// <summary>
        /// Whether target printing should be shown.
        /// </summary>
        public bool ShowTargetPrinting { get; set; } = false;

        /// <summary>
        /// Whether salesman should be shown.
        /// </summary>
        public bool ShowSalesMan { get; set; } = false;

        /// <summary>
        ///  To show delivery challan no in token generation.
        /// </summary>
        public bool IsAuthTokenGenerateForDONumber { get; set; }

        /// <summary>
        /// Whether other charges visibility should be validated.
        /// </summary>
        public bool ValidateOtherChargesVisibility { get; set; } = false;

        /// <summary>
        /// Whether session denomination should be shown.
        /// </summary>
        public bool ShowSessionDenomination { get; set; } = false;

        /// <summary>
        /// To show enable lan option in UI.
        /// </summary>
        public bool ShowEnableLANOption { get; set; } = false;

        /// <summary>
        /// To set CompanyDataContext in api call.
        /// </summary>
        public bool IsCompanyDataContextRequired { get; set; } = false;

        /// <summary>
        /// To detect child item or not.s
        /// </summary>
        public bool IsChildItem { get; set; }

        /// <summary>
        /// To show delivery bill option in sale page.
        /// </summary>
        public bool ShowDeliveryBill { get; set; } = true;

        /// <summary>
        /// To detect whether delivery or not.
        /// </summary>
        public bool IsDeliveryBill { get; set; } = false;

        /// <summary>
        /// To get header bill image path based on current vertical using header bill value.
        /// </summary>
        public string HeaderComapanyLogoName { get; set; } = "\\Images\\ServeEasyGobillLogo.png";

        /// <summary>
        /// To get outlet location name.
        /// </summary>
        public string OutletLocationName { get; set; } = Resources.Location;

        /// <summary>
        /// Checks whether special rate offer is applicable to tax inclusive products.
        /// </summary>
        public bool IsApplicableSpecialRateOffer { get; set; } = false;

        /// <summary>
        /// Checks whether loyalty program wise loyalty point should be shown in tender.
        /// </summary>
        public bool ShowLoyaltyProgramWiseLoyaltyPointInTender { get; set; } = false;

        /// <summary>
        /// To get sam base product name on cloud.
        /// </summary>
        public string SamBaseProductName { get; set; } = "TruePOS SaaS 6";

        /// <summary>
        /// To check whether we should perform sale if the customer credit limit is exceded or not during the customer addition.
        /// </summary>
        public bool CreditLimitValidationWhileCustomerAddition { get; set; } = false;

        /// <summary>
        /// for setting ConsiderGrossAmountAsPriceForInclusiveItems.
        /// </summary>
        public bool ConsiderGrossAmountAsPriceForInclusiveItems { get; set; } = false;

        /// <summary>
        /// For deciding whether the discount had to be restricted if the price level offer is applied
        /// </summary>
        public bool RestrictDiscountIfPriceLevelApplied { get; set; } = false;

        /// <summary>
        /// For deciding whether the offers had to be restricted if the price level offer is applied
        /// </summary>
        public bool RestrictOffersIfPriceLevelApplied { get; set; } = false;

        /// <summary>
        /// For Sales return.
        /// </summary>
        public bool RestrictBillCancel { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsBillEditOption.
        /// </summary>
        public bool IsBillEditOption { get; set; } = false;

        /// <summary>
        /// Checks whether loyalty tender (KC in italy) should be shown based on customer loyalty points.
        /// </summary>
        public bool IsShowLoyaltyTenderBasedOnLoyaltyPoints { get; set; } = false;

        /// <summary>
        /// Checks flat offer is applicable offer.
        /// </summary>
        public bool IsFlatOfferApplicable { get; set; } = false;

        /// <summary>
        /// Checks whether Level previous loyalty point for higher loyalty levels.
        /// </summary>
        public bool CalculatePreviousLevelLoyaltyPoint { get; set; } = true;

        /// <summary>
        /// Whether to Post MenuAudit or not.
        /// </summary>
        public bool ShouldPostMenuAudit { get; set; } = false;

        /// <summary>
        /// IsConsiderDynamicExchangeRate.
        /// </summary>
        public bool ConsiderDynamicExchangeRate { get; set; } = true;

        /// <summary>
        /// MultiCurrecyRoundOffValue.
        /// </summary>
        public int MultiCurrecyRoundOffValue { get; set; } = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2;

        /// <summary>
        /// RestrictMultiCurrencyInSplit.
        /// </summary>
        public bool RestrictMultiCurrencyInSplit { get; set; } = false;

        /// <summary>
        /// IsSkuGroupingSyncValidations.
        /// </summary>
        public bool IsSkuGroupingSyncValidations { get; set; } = false;

        /// <summary>
        /// RestrictPostSkuNoWithSale.
        /// </summary>
        public bool RestrictPostSkuNoWithSale { get; set; } = true;

        /// <summary>
        /// For Sales Order, restrict other price level based offer when already price level applied.
        /// </summary>
        public bool RestrictPriceLevelInSO { get; set; } = false;

        /// <summary>
        /// DontShowReportMenu.
        /// </summary>
        public bool DontShowReportMenu { get; set; } = true;

        /// <summary>
        /// SkipRegisterCreationScreenIfOneRegisterIsAvailable.
        /// </summary>
        public bool SkipRegisterCreationScreenIfOneRegisterIsAvailable { get; set; } = false;

        /// <summary>
        /// Restrict user personalization based on licence.
        /// </summary>
        public bool RestrictPersonalization { get; set; } = false;

        /// <summary>
        /// DefaultCustomerCategoryCodeValidationForOffer.
        /// </summary>
        public bool DefaultCustomerCategoryCodeValidationForOffer { get; set; } = true;

        /// <summary>
        /// To ShowStockInQuantityPopup.
        /// </summary>
        public bool ShowStockInQuantityPopup { get; set; } = false;

        /// <summary>
        ///  BillDiscountContent.
        /// </summary>
        public string BillDiscountContent { get; set; } = Resources.Discount;

        /// <summary>
        ///  ValidateSaleReturnFromServerMenuRights.
        /// </summary>
        public bool ValidateSaleReturnFromServerMenuRights { get; set; } = true;

        /// <summary>
        /// Gets and sets whether Is free line item to be shown with grid mode.
        /// </summary>
        public bool InlineFreeQuantity { get; set; } = false;

        /// <summary>
        /// Gets or Sets IsDefaultDeliveryBill.
        /// </summary>
        public bool IsDefaultDeliveryBill { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsExtraCustomerDetailsVisible.
        /// </summary>
        public bool IsExtraCustomerDetailsVisible { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether ExpressPaymentThreshold.
        /// </summary>
        public int ExpressPaymentThreshold { get; set; } = 6;

        /// <summary>
        /// Gets or sets a value indicating whether UserMenuHelp.
        /// </summary>
        public string UserMenuHelp { get; set; } = "H00252";

        /// <summary>
        /// Gets or sets a value indicating whether IsReceiptsApplicable.
        /// </summary>
        public bool IsReceiptsApplicable { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether IsItemConfigPriorityForRateEdit.
        /// </summary>
        public bool IsItemConfigPriorityForRateEdit { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether IsItemWisePropertyConsideredForFree.
        /// </summary>
        public bool IsItemWisePropertyConsideredForFree { get; set; } = false;

        /// <summary>
        /// AllowToCreateDeliveryAddress.
        /// </summary>
        public bool AllowToCreateDeliveryAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to restrict auto discount calculation.
        /// </summary>
        public bool RestrictAutoBillDiscountForSalesOrder { get; set; } = false;

        /// <summary>
        /// Sales Order : Gets or sets a value indicating SetPriceLevelNull.
        /// </summary>
        public bool SetPriceLevelNull { get; set; } = false;

        /// <summary>
        /// IsCustomerLiveFetch.
        /// </summary>
        public bool IsCustomerLiveFetch { get; set; } = true;

        /// <summary>
        /// IsClientAuditNeeded.
        /// </summary>
        public bool IsClientAuditNeeded { get; set; } = false;

        /// <summary>
        /// IsRestaurantVerticalAvailable.
        /// </summary>
        public bool IsRestaurantVerticalAvailable { get; set; } = true;

        /// <summary>
        /// To set IsConsideredRegisterKeyForSessionCreation.
        /// </summary>
        public bool IsConsideredRegisterKeyForSessionCreation { get; set; } = true;

        /// <summary>
        /// To set IsConsideredPaymentSummaryForSessionClose.
        /// </summary>
        public bool IsConsideredPaymentSummaryForSessionClose { get; set; } = true;

        /// <summary>
        /// To set HasSalesOrderOption Value.
        /// </summary>
        public bool HasSalesOrderOption { get; set; } = false;

        /// <summary>
        /// To set HasSalesReturn Value.
        /// </summary>
        public bool HasSalesReturn { get; set; } = false;

        /// <summary>
        /// To set  HasReceiptOption Value.
        /// </summary>
        public bool HasReceiptOption { get; set; } = false;

        /// <summary>
        /// Set this property as true on item creation to enable visibility.
        /// </summary>
        public bool ShowOutofStockVisibilityForItem { get; set; } = false;

        /// <summary>
        ///  To show payment terminal.
        /// </summary>
        public bool ShowPaymentTerminal { get; set; } = false;

        /// <summary>
        ///  To set  ShowFavorites Value.
        /// </summary>
        public bool ShowFavorites { get; set; } = false;

        /// <summary>
        /// Whether cloud should consider item url directly.
        /// </summary>
        public bool ConsiderItemUrlDirectly { get; set; } = true;

        /// <summary>
        /// To set ExpiryValidation.
        /// </summary>
        public bool ExpiryValidation { get; set; } = false;

        /// <summary>
        /// To show "Enforce MRP" option in offers and to check if enforced offers are applied or not.
        /// </summary>
        public bool ConsiderDiscountConfigForOffers { get; set; } = false;

        /// <summary>
        /// To show Stock in quantity fetching in popup.
        /// </summary>
        public bool ConsiderStockWithoutMRPForSalesorder { get; set; } = false;

        /// <summary>
        /// To know if the LubricantVertical is active or not.
        /// </summary>
        public bool LubricantVertical { get; set; } = false;

        /// <summary>
        /// To set FreightChargesVisibility Value.
        /// </summary>
        public bool FreightChargesVisibility { get; set; } = false;

        /// <summary>
        /// To set DeliveryChargesVisibility Value.
        /// </summary>
        public bool DeliveryChargesVisibility { get; set; } = false;

        /// <summary>
        /// To set SchemeDiscountValidation Value.
        /// </summary>
        public bool SchemeDiscountValidation { get; set; } = false;

        /// <summary>
        /// To set ShowRateHistoryInLineItemEdit Value.
        /// </summary>
        public bool ShowRateHistoryInLineItemEdit { get; set; } = false;

        /// <summary>
        /// To set CalculateProfitMargin Value.
        /// </summary>
        public bool CalculateProfitMargin { get; set; } = false;

        /// <summary>
        /// To resolve required settlement or not.
        /// Also this should be used and evaluated only in DistributionVertical template, not in any sub vertical.
        /// </summary>
        public bool IsSettlementRequired { get; set; } = false;

        /// <summary>
        /// To set ConsiderSalesOrderPkForPosting Value.
        /// </summary>
        public bool ConsiderSalesOrderPkForPosting { get; set; } = false;

        /// <summary>
        /// To set CustomerInvoiceType Value.
        /// </summary>
        public bool CustomerInvoiceType { get; set; } = false;

        /// <summary>
        /// To set ShowMrpVisibility Value.
        /// </summary>
        public bool ShowMrpVisibilty { get; set; } = false;

        /// <summary>
        /// Gets list of Payment category values.
        /// </summary>
        /// <returns>List of payment category to be used for Bill cancel.</returns>
        public List<PaymentCatagory> GetBillCancelPaymentCatagoryTypes()
        {
            // Only these four payment categories are offered when a bill is cancelled.
            return new List<PaymentCatagory> { PaymentCatagory.CASH, PaymentCatagory.CHEQUE, PaymentCatagory.COUPON, PaymentCatagory.CREDIT_CARD };
        }

        /// <summary>
        /// Gets the version to show in the UI.
        /// </summary>
        /// <returns>cloud version.</returns>
        public string GetDisplayVersion()
        {
            // This fixed string is also the baseline that VerifyMinimumVersion compares against.
            return "1.0.0";
        }

        /// <summary>
        /// Set CompanyDataContext no if required.
        /// </summary>
        /// <param name="endPoint">Endpoint.</param>
        /// <param name="isCompanyDataContextRequiredForApi">Whether to set CompanyDataContext no or not for current api.</param>
        /// <param name="isAccountsContext">Whether to set CompanyDataContext no or not as account for current api.</param>
        /// <returns>Endpoint including company data context.</returns>
        public string SetCompanyDataContextIfRequired(string endPoint, bool isCompanyDataContextRequiredForApi = false, bool isAccountsContext = false)
        {
            return endPoint;
        }

        /// <summary>
        /// Used to verify the minimum Cloud Version required for a specific customization.
        /// </summary>
        /// <param name="productVersion">Product Version.</param>
        /// <returns>Condition for product version.</returns>
        public bool VerifyMinimumVersion(string productVersion)
        {
            // A null or empty version is never treated as meeting the minimum.
            if (string.IsNullOrEmpty(productVersion))
            {
                return false;
            }

            // Versions are compared part by part against "1.0.0"; for example "1.2" beats 1.0 at
            // the second part and returns true, and "0.9" returns false at the first part.
            string[] versionArray = productVersion.Split('.');
            string[] cloudVersionArray = "1.0.0".Split('.');

            for (int i = 0; i < versionArray.Length; i++)
            {
                // A part that does not parse becomes 0, so "1.x.0" compares as 1.0.0.
                double.TryParse(versionArray[i], out double version);
                // When the given version has more parts than the baseline, the missing baseline
                // parts count as 0.
                double.TryParse(i < cloudVersionArray.Length ? cloudVersionArray[i] : "0", out double cloudVersion);
                if (version < cloudVersion)
                {
                    return false;
                }

                if (version > cloudVersion)
                {
                    return true;
                }
            }

            // All compared parts were equal, so an equal version meets the minimum.
            return true;
        }

        /// <summary>
        /// Filter syncmeta based on applicability.
        /// </summary>
        /// <param name="syncMeta">SyncMeta.</param>
        /// <returns>Filtered syncmeta.</returns>
        public object FilterSyncMeta(object syncMeta)
        {
            return syncMeta;
        }

        /// <summary>
        /// Gets the audit data map for menu.
        /// </summary>
        /// <returns>A dictionary to map menu data.</returns>
        public Dictionary<string, string> GetMenuAuditDataMap()
        {
            return new Dictionary<string, string>
            {
                { "menuId", string.Empty },
                { "menuName", string.Empty },
            };
        }

        /// <summary>
        /// To Round off based on input decimal.
        /// </summary>
        /// <param name="input">double input to be roundoff.</param>
        /// <param name="places">decimal places to roundoff.</param>
        /// <returns>Returns the roundoff based on places decimal places.</returns>
        public double MultiCurrencyRound(double input, int places)
        {
            // The places argument is ignored; rounding follows DoubleHelper.RoundedDouble alone.
            return DoubleHelper.RoundedDouble(input);
        }

        /// <summary>
        /// To get about logo based on theme.
        /// </summary>
        /// <param name="theme">Current theme.</param>
        /// <returns>get about logo path.</returns>
        public string GetAboutLogoPath(Theme theme)
        {
            // The dark logo is the default, so any theme other than Light gets it.
            string aboutLogoPath = "\\Images\\ServeEasyGobillLogo.png";
            switch (theme)
            {
                case Theme.Dark:
                    {
                        aboutLogoPath = "\\Images\\ServeEasyGobillLogo.png";
                        break;
                    }

                case Theme.Light:
                    {
                        aboutLogoPath = "\\Images\\ServeEasyGobillLogoLight.png";
                        break;
                    }
            }

            return aboutLogoPath;
        }

        /// <summary>
        /// To check whether delivery option is enabled for current base product.
        /// </summary>
        /// <returns>Returns true if enabled.</returns>
        public bool ShowDeliveryOption()
        {
            return false;
        }

        /// <summary>
        /// To get default expiry date.
        /// </summary>
        /// <returns> expirydate.</returns>
        public DateTime GetDefaultExpiryDate()
        {
            // This fixed date is returned as the default expiry in place of a real one.
            return new DateTime(1999, 7, 01, 0, 0, 0);
        }

        /// <summary>
        /// To set columns visibility based on customer name.
        /// </summary>
        /// <param name="customerColumnVisibility">Customer name for current sale.</param>
        /// <returns>Set the visibility in sale history.</returns>
        public object SetSaleHistoryColumnsVisibility(bool customerColumnVisibility)
        {
            var saleHistoryVisibility = new SaleHistoryVisibility();
            saleHistoryVisibility.SkuNoVisibility = Visibility.Collapsed;
            // The sale-history columns for discount, customer name, bill number, bill date and
            // free items appear only when customerColumnVisibility is false; the other columns are
            // always collapsed.
            saleHistoryVisibility.SdiscVisibility = !customerColumnVisibility ? Visibility.Visible : Visibility.Collapsed;
            saleHistoryVisibility.RepNameVisibility = Visibility.Collapsed;
            saleHistoryVisibility.CustomerNameVisibility = !customerColumnVisibility ? Visibility.Visible : Visibility.Collapsed;
            saleHistoryVisibility.CustomerPlaceVisibility = Visibility.Collapsed;
            saleHistoryVisibility.BillNoVisibility = !customerColumnVisibility ? Visibility.Visible : Visibility.Collapsed;
            saleHistoryVisibility.BillDateVisibility = !customerColumnVisibility ? Visibility.Visible : Visibility.Collapsed;
            saleHistoryVisibility.IsFreeVisibility = !customerColumnVisibility ? Visibility.Visible : Visibility.Collapsed;
            saleHistoryVisibility.CustomerAddress2Visibility = Visibility.Collapsed;
            return saleHistoryVisibility;
        }
    }
}
