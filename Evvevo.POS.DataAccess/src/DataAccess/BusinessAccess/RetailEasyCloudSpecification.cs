/*
 * Answers product-specific questions for the point-of-sale through IProductSpecifications. Most
 * members are settable boolean switches with fixed defaults. The rest are methods that return
 * constant lists, paths, a date, a pass-through value or a sale-history column layout. Members do
 * not call one another, so they can be read in any order and share no state beyond their own
 * backing fields. The only outside value read at construction is the multi-currency round-off,
 * taken from AppSettings when the instance is created. The version check compares against the same
 * literal that GetDisplayVersion returns, so the two literals must be changed together.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class RetailEasyCloudSpecification : IProductSpecifications
    {
        /// <summary>
        /// Builds a new list on each call, holding four payment categories, so a caller can add or
        /// remove entries without affecting later calls.
        /// </summary>
        public List<PaymentCatagory> GetBillCancelPaymentCatagoryTypes()
        {
            return new List<PaymentCatagory>() { PaymentCatagory.VOUCHER, PaymentCatagory.CREDIT_SALE, PaymentCatagory.EFT, PaymentCatagory.CASH };
        }

        public string GetDisplayVersion()
        {
            return "6.5.12.41";
        }

        /// <summary>
        /// Returns the endpoint unchanged for every combination of the two flags, so no company
        /// data context is added here.
        /// </summary>
        public string SetCompanyDataContextIfRequired(string endPoint, bool isCompanyDataContextRequiredForApi = false, bool isAccountsContext = false)
        {
            return endPoint;
        }

        public bool VerifyMinimumVersion(string productVersion)
        {
            if (string.IsNullOrEmpty(productVersion)) return false;
            char[] delimiters = new char[] { '.', '_' };
            var versions = productVersion.Split(delimiters);
            // This literal must match GetDisplayVersion; if they differ, the check accepts or
            // rejects against a different version from the one shown.
            var appVersion = "6.5.12.41".Split(delimiters);
            var minIndex = Math.Min(versions.Length, appVersion.Length);
            for (var i = 0; i < minIndex; i++)
            {
                double versionNo;
                // double.TryParse leaves the out value at 0 when parsing fails, so a non-numeric
                // segment compares as 0 and is lower than any positive segment of the app version.
                double.TryParse(versions[i], out versionNo);
                double appVersionNo;
                double.TryParse(appVersion[i], out appVersionNo);
                if (versionNo < appVersionNo)
                {
                    return false;
                }
                else if (versionNo > appVersionNo)
                {
                    return true;
                }
            }
            // Reached only when every shared segment is equal, including when one side has extra
            // trailing segments.
            return true;
        }

        public bool IsRegisterCreationRequired { get; set; } = false;

        public bool IsAutoSessionCreation { get; set; } = false;

        public bool ShowTargetPrinting { get; set; } = false;

        public bool ShowSalesMan { get; set; } = true;

        public bool IsAuthTokenGenerateForDONumber { get; set; } = false;

        public bool ValidateOtherChargesVisibility { get; set; } = false;


        public bool ShowSessionDenomination { get; set; } = false;

        public bool ShowEnableLANOption { get; set; } = false;

        public bool IsCompanyDataContextRequired { get; set; } = false;

        public bool IsChildItem { get; set; } = false;

        public bool ShowDeliveryBill { get; set; } = true;

        public bool IsDeliveryBill { get; set; } = false;

        /// <summary>
        /// Relative image path with a leading backslash; it matches the default and light-theme
        /// path returned by GetAboutLogoPath.
        /// </summary>
        public string HeaderComapanyLogoName { get; set; } = "\\Images\\RetailEasyGobillLogo.png";

        /// <summary>
        /// Read from Resources once, when the instance is constructed; later changes to the
        /// resource lookup do not update it.
        /// </summary>
        public string OutletLocationName { get; set; } = Resources.Location;

        public bool IsApplicableSpecialRateOffer { get; set; } = false;

        public bool ShowLoyaltyProgramWiseLoyaltyPointInTender { get; set; } = false;

        public string SamBaseProductName { get; set; } = "TruePOS SaaS 6";

        public bool CreditLimitValidationWhileCustomerAddition { get; set; } = false;

        public bool ConsiderGrossAmountAsPriceForInclusiveItems { get; set; } = false;

        public bool RestrictDiscountIfPriceLevelApplied { get; set; } = false;

        public bool RestrictOffersIfPriceLevelApplied { get; set; } = false;

        public bool RestrictBillCancel { get; set; } = false;
         
        public bool IsBillEditOption { get; set; } = true;

        public bool IsShowLoyaltyTenderBasedOnLoyaltyPoints { get; set; } = true;

        public bool IsFlatOfferApplicable { get; set; } = false;

        public bool CalculatePreviousLevelLoyaltyPoint { get; set; } = true;

        public bool ShouldPostMenuAudit { get; set; } = false;

        public bool ConsiderDynamicExchangeRate { get; set; } = true;

        /// <summary>
        /// Evaluated once at construction: the configured RoundOffValue when ConfigurationFactory
        /// is present, otherwise 2.
        /// </summary>
        public int MultiCurrecyRoundOffValue { get; set; } = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2;

        /// <summary>
        /// Returns the sync metadata object exactly as given, with no filtering.
        /// </summary>
        public object FilterSyncMeta(object syncMeta)
        {
            return syncMeta;
        }

        public bool RestrictMultiCurrencyInSplit { get; set; } = false;

        public bool IsSkuGroupingSyncValidations { get; set; } = false;

        public bool RestrictPostSkuNoWithSale { get; set; } = true;

        public bool RestrictPriceLevelInSO { get; set; } = false;

        public bool DontShowReportMenu { get; set; } = true;

        public bool SkipRegisterCreationScreenIfOneRegisterIsAvailable { get; set; } = false;

        public bool RestrictPersonalization { get; set; } = false;

        public bool DefaultCustomerCategoryCodeValidationForOffer { get; set; } = true;

        public bool ShowStockInQuantityPopup { get; set; } = false;

        /// <summary>
        /// Each call returns a new dictionary whose two keys map to empty strings, so callers can
        /// fill in the values without sharing them between calls.
        /// </summary>
        public Dictionary<string, string> GetMenuAuditDataMap()
        {
            return new Dictionary<string, string>() { { "menuId", string.Empty }, { "menuName", string.Empty } };
        }

        /// <summary>
        /// Delegates to DoubleHelper.RoundedDouble with the input value, so the precision applied
        /// is the one that helper uses.
        /// </summary>
        public double MultiCurrencyRound(double input, int places)
        {
            return DoubleHelper.RoundedDouble(input);
        }

        public string BillDiscountContent { get; set; } = Resources.Discount;

        public bool ValidateSaleReturnFromServerMenuRights { get; set; } = false;

        public bool InlineFreeQuantity { get; set; } = false;

        public bool IsDefaultDeliveryBill { get; set; } = false;

        public bool IsExtraCustomerDetailsVisible { get; set; } = false;

        public int ExpressPaymentThreshold { get; set; } = 6;

        public string UserMenuHelp { get; set; } = "H00252";

        /// <summary>
        /// Starts from the light-theme logo, so any Theme value other than Light or Dark still gets
        /// a path; Dark switches to the file with the Light suffix.
        /// </summary>
        public string GetAboutLogoPath(Theme theme)
        {
            string path = "\\Images\\RetailEasyGobillLogo.png";
            switch (theme)
            {
                case Theme.Light:
                    path = "\\Images\\RetailEasyGobillLogo.png";
                    break;
                case Theme.Dark:
                    path = "\\Images\\RetailEasyGobillLogoLight.png";
                    break;
            }
            return path;
        }

        public bool ShowDeliveryOption()
        {
            return true;
        }

        public bool IsReceiptsApplicable { get; set; } = false;

        public bool IsItemConfigPriorityForRateEdit { get; set; } = true;

        public bool IsItemWisePropertyConsideredForFree { get; set; } = false;

        public bool AllowToCreateDeliveryAddress { get; set; } = false;

        public bool RestrictAutoBillDiscountForSalesOrder { get; set; } = false;

        public bool RestrictQuickAddCustomerAndEdit { get; set; } = false;

        public bool SetPriceLevelNull { get; set; } = false;

        public bool ExpiryValidation { get; set; } = false;

        public bool IsCustomerLiveFetch { get; set; } = true;

        public bool IsClientAuditNeeded { get; set; } = true;

        public bool FreightChargesVisibility { get; set; } = false;

        public bool DeliveryChargesVisibility { get; set; } = false;

        public bool SchemeDiscountValidation { get; set; } = false;

        public bool IsSettlementRequired { get; set; } = false;

        public bool CustomerInvoiceType { get; set; } = false;

        public bool IsConsideredRegisterKeyForSessionCreation { get; set; } = false;

        public bool IsConsideredPaymentSummaryForSessionClose { get; set; } = false;

        public bool HasSalesOrderOption { get; set; } = true;

        public bool HasSalesReturn { get; set; } = true;

        public bool HasReceiptOption { get; set; } = false;

        public bool ShowOutofStockVisibilityForItem { get; set; } = true;

        public bool ShowPaymentTerminal { get; set; } = true;

        public bool ConsiderItemUrlDirectly { get; set; } = true;

        public bool ShowFavorites { get; set; } = true;

        public bool IsRestaurantVerticalAvailable { get; set; } = false;

        public bool ConsiderDiscountConfigForOffers { get; set; } = false;

        public bool ShowMrpVisibilty { get; set; } = true;

        public bool ConsiderStockWithoutMRPForSalesorder { get; set; } = true;

        public bool LubricantVertical { get; set; } = false;

        public bool CalculateProfitMargin { get; set; } = false;

        public bool ShowRateHistoryInLineItemEdit { get; set; } = true;

        public bool ConsiderSalesOrderPkForPosting { get; set; } = false;

        /// <summary>
        /// Returns the same fixed date at midnight on every call, with an unspecified DateTime
        /// kind.
        /// </summary>
        public DateTime GetDefaultExpiryDate()
        {
            return new DateTime(1999, 7, 1, 0, 0, 0);
        }

        /// <summary>
        /// A true argument collapses five columns: item tax percentage, customer name, customer
        /// place, bill number and bill date. A false argument shows them. Seven other columns are
        /// collapsed either way. The result is typed as object, so callers must cast it to
        /// SaleHistoryVisibility to read the settings. Any column not assigned here keeps that
        /// type's initial value.
        /// </summary>
        public object SetSaleHistoryColumnsVisibility(bool customerColumnVisibility)
        {
            SaleHistoryVisibility visibilitySettings = new SaleHistoryVisibility();
            visibilitySettings.SkuNoVisibility = Visibility.Collapsed;
            visibilitySettings.FreeQuantityVisibility = Visibility.Collapsed;
            visibilitySettings.ItemTaxPercentageVisibility = customerColumnVisibility ? Visibility.Collapsed : Visibility.Visible;
            visibilitySettings.SdiscVisibility = Visibility.Collapsed;
            visibilitySettings.CustomerNameVisibility = customerColumnVisibility ? Visibility.Collapsed : Visibility.Visible;
            visibilitySettings.CustomerPlaceVisibility = customerColumnVisibility ? Visibility.Collapsed : Visibility.Visible;
            visibilitySettings.BillNoVisibility = customerColumnVisibility ? Visibility.Collapsed : Visibility.Visible;
            visibilitySettings.ItemDiscountAmountVisibility = Visibility.Collapsed;
            visibilitySettings.BillDateVisibility = customerColumnVisibility ? Visibility.Collapsed : Visibility.Visible;
            visibilitySettings.BillDiscountAmountVisibility = Visibility.Collapsed;
            visibilitySettings.ExpiryDateVisibility = Visibility.Collapsed;
            visibilitySettings.CustomerAddress2Visibility = Visibility.Collapsed;
            return visibilitySettings;
        }
    }
}
