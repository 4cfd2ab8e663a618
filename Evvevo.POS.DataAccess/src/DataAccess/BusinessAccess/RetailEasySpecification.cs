/*
 * Answers the same product-specific questions as the other specification class in this namespace,
 * through IProductSpecifications but with its own defaults. It offers settable boolean switches
 * and a fixed round-off value. Its methods return constant lists, paths, a date, a pass-through
 * value or a sale-history column layout. Members do not call one another and hold no shared state,
 * so they can be read in any order. The version check treats a version as a single number compared
 * with 370, while GetDisplayVersion returns that number with a prefix.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class RetailEasySpecification : IProductSpecifications
    {
        /// <summary>
        /// A new list on each call, holding four payment categories; changes made by a caller do
        /// not carry into later calls.
        /// </summary>
        public List<PaymentCatagory> GetBillCancelPaymentCatagoryTypes()
        {
            return new List<PaymentCatagory>() { PaymentCatagory.VOUCHER, PaymentCatagory.CREDIT_SALE, PaymentCatagory.EFT, PaymentCatagory.CASH };
        }

        public string GetDisplayVersion()
        {
            return "RC370";
        }

        /// <summary>
        /// Returns the endpoint unchanged whatever the two flags are.
        /// </summary>
        public string SetCompanyDataContextIfRequired(string endPoint, bool isCompanyDataContextRequiredForApi = false, bool isAccountsContext = false)
        {
            return endPoint;
        }

        /// <summary>
        /// Parses the whole string as one number with the current culture and rejects it only when
        /// it parses to a nonzero value below 370. Examples: "369" gives false, while "370" and
        /// "371" give true. "3.7" gives false since it parses below 370. A string that does not
        /// parse, such as the display value "RC370", leaves the number at 0 and passes. Null or
        /// empty input gives false.
        /// </summary>
        public bool VerifyMinimumVersion(string productVersion)
        {
            if (string.IsNullOrEmpty(productVersion)) return false;
            double versionNo;
            double.TryParse(productVersion, out versionNo);
            double appVersionNo;
            // The literal has no separators, so it parses to 370 in any culture; moving the
            // minimum means editing this literal and the display string together.
            double.TryParse("370", out appVersionNo);
            // The nonzero guard lets through unparseable or zero versions, so only a readable
            // number below the minimum is refused.
            if (versionNo != 0 && versionNo < appVersionNo)
            {
                return false;
            }
            return true;
        }

        public bool IsRegisterCreationRequired { get; set; } = false;

        public bool IsChildItem { get; set; } = true;

        public bool ShowTargetPrinting { get; set; } = true;

        public bool ShowSalesMan { get; set; } = true;

        public bool IsAuthTokenGenerateForDONumber { get; set; } = true;

        public bool ValidateOtherChargesVisibility { get; set; } = false;

        public bool IsAutoSessionCreation { get; set; } = false ;

        public bool ShowSessionDenomination { get; set; } = true;

        public bool ShowEnableLANOption { get; set; } = true;

        public bool IsCompanyDataContextRequired { get; set; } = false;

        public bool ShowDeliveryBill { get; set; } = true;

        public bool IsDeliveryBill { get; set; } = false;

        public string HeaderComapanyLogoName { get; set; } = "\\Images\\RetailEasyGobillLogo.png";

        public string OutletLocationName { get; set; } = Resources.Company;

        public bool IsApplicableSpecialRateOffer { get; set; } = false;

        public bool ShowLoyaltyProgramWiseLoyaltyPointInTender { get; set; } = false;

        public string SamBaseProductName { get; set; } = "RPOS 7";

        public bool CreditLimitValidationWhileCustomerAddition { get; set; } = false;

        public bool ConsiderGrossAmountAsPriceForInclusiveItems { get; set; } = false;

        public bool RestrictDiscountIfPriceLevelApplied { get; set; } = false;

        public bool RestrictOffersIfPriceLevelApplied { get; set; } = false;

        public bool RestrictBillCancel { get; set; } = true;

        public bool IsBillEditOption { get; set; } = false;

        public bool IsShowLoyaltyTenderBasedOnLoyaltyPoints { get; set; } = false;

        public bool IsFlatOfferApplicable { get; set; } = false;

        public bool CalculatePreviousLevelLoyaltyPoint { get; set; } = false;

        public bool ShouldPostMenuAudit { get; set; } = false;

        /// <summary>
        /// Fixed at 4 here rather than read from configuration at construction.
        /// </summary>
        public int MultiCurrecyRoundOffValue { get; set; } = 4;

        public bool ConsiderDynamicExchangeRate { get; set; } = false;

        /// <summary>
        /// Returns the sync metadata object exactly as given, with no filtering.
        /// </summary>
        public object FilterSyncMeta(object syncMeta)
        {
            return syncMeta;
        }

        public bool RestrictMultiCurrencyInSplit { get; set; } = true;

        public bool IsSkuGroupingSyncValidations { get; set; } = false;

        public bool RestrictPostSkuNoWithSale { get; set; } = false;

        public bool RestrictPriceLevelInSO { get; set; } = true;

        public bool DontShowReportMenu { get; set; } = false;

        public bool SkipRegisterCreationScreenIfOneRegisterIsAvailable { get; set; } = false;

        public bool RestrictPersonalization { get; set; } = false;

        public bool DefaultCustomerCategoryCodeValidationForOffer { get; set; } = false;

        public bool ShowStockInQuantityPopup { get; set; } = false;

        /// <summary>
        /// Each call returns a new dictionary with both keys mapped to empty strings, so values
        /// filled in by one caller are not seen by the next.
        /// </summary>
        public Dictionary<string, string> GetMenuAuditDataMap()
        {
            return new Dictionary<string, string>() { { "menuId", string.Empty }, { "menuName", string.Empty } };
        }

        /// <summary>
        /// Passes both the value and the requested places to DoubleHelper.RoundUp, so the caller's
        /// places argument controls the precision.
        /// </summary>
        public double MultiCurrencyRound(double input, int places)
        {
            return DoubleHelper.RoundUp(input, places);
        }

        public string BillDiscountContent { get; set; } = Resources.Discount;

        public bool InlineFreeQuantity { get; set; } = false;

        public bool ValidateSaleReturnFromServerMenuRights { get; set; } = false;

        public bool IsDefaultDeliveryBill { get; set; } = false;

        public bool IsExtraCustomerDetailsVisible { get; set; } = false;

        public int ExpressPaymentThreshold { get; set; } = 6;

        public string UserMenuHelp { get; set; } = "H00251";

        /// <summary>
        /// The initial path covers any Theme value other than Light or Dark; Dark switches to the
        /// file with the Light suffix.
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

        public bool IsReceiptsApplicable { get; set; } = true;

        public bool IsItemConfigPriorityForRateEdit { get; set; } = false;

        public bool IsItemWisePropertyConsideredForFree { get; set; } = true;

        public bool AllowToCreateDeliveryAddress { get; set; } = true;

        public bool RestrictAutoBillDiscountForSalesOrder { get; set; } = true;

        public bool RestrictQuickAddCustomerAndEdit { get; set; } = false;

        public bool SetPriceLevelNull { get; set; } = true;

        public bool ExpiryValidation { get; set; } = false;

        public bool IsCustomerLiveFetch { get; set; } = true;

        public bool IsClientAuditNeeded { get; set; } = true;

        public bool FreightChargesVisibility { get; set; } = false;

        public bool DeliveryChargesVisibility { get; set; } = true;

        public bool SchemeDiscountValidation { get; set; } = false;

        public bool IsSettlementRequired { get; set; } = false;

        public bool CustomerInvoiceType { get; set; } = false;

        public bool IsConsideredRegisterKeyForSessionCreation { get; set; } = false;

        public bool IsConsideredPaymentSummaryForSessionClose { get; set; } = false;

        public bool HasSalesOrderOption { get; set; } = true;

        public bool HasSalesReturn { get; set; } = true;

        public bool HasReceiptOption { get; set; } = true;

        public bool ShowOutofStockVisibilityForItem { get; set; } = true;

        public bool ShowPaymentTerminal { get; set; } = true;

        public bool ConsiderItemUrlDirectly { get; set; } = false;

        public bool ShowFavorites { get; set; } = true;

        public bool IsRestaurantVerticalAvailable { get; set; } = false;

        public bool ConsiderDiscountConfigForOffers { get; set; } = false;

        public bool ConsiderStockWithoutMRPForSalesorder { get; set; } = false;

        public bool LubricantVertical { get; set; } = false;

        public bool CalculateProfitMargin { get; set; } = false;

        public bool ShowRateHistoryInLineItemEdit { get; set; } = true;

        public bool ConsiderSalesOrderPkForPosting { get; set; } = true;

        public bool ShowMrpVisibilty { get; set; } = false;

        /// <summary>
        /// Returns the same fixed date at midnight on every call, with an unspecified DateTime
        /// kind.
        /// </summary>
        public DateTime GetDefaultExpiryDate()
        {
            return new DateTime(1900, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// A true argument collapses five columns: item tax percentage, customer name, customer
        /// place, bill number and bill date. A false argument shows them. Seven other columns are
        /// collapsed in both cases. The result comes back as object, so callers must cast it to
        /// SaleHistoryVisibility. Columns not assigned here keep that type's initial values.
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
