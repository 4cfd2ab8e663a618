/*
 * Supplies one fixed profile of feature switches, labels and small behaviours through
 * IProductSpecifications, so the rest of the POS reads settings from this object instead of
 * branching on the product. Nearly every member is an auto-property with an initializer, so each
 * new instance starts from these values and any caller can still overwrite them through the public
 * setters. ProductSpecificationCreator returns this class for the codes TRUEPOSSAAS7 and
 * DMSONCLOUD. Only MultiCurrecyRoundOffValue, once at construction, and ShowDeliveryOption, on
 * every call, read AppSettings.WebReporter. The other methods return constants or values built
 * from their arguments, and they share no state.
 */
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

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// Initializers run for each construction, so a setter changed on one instance has no effect on
    /// a profile created later.
    /// </summary>
    public class ManageEasyCloudSpecification : IProductSpecifications
    {
        public bool IsRegisterCreationRequired { get; set; } = true;
        public bool IsAutoSessionCreation { get; set; } = true;
        public bool ShowTargetPrinting { get; set; } = false;
        public bool ShowSalesMan { get; set; } = true;
        public bool IsAuthTokenGenerateForDONumber { get; set; } = false;
        public bool ValidateOtherChargesVisibility { get; set; } = false;
        public bool IsCompanyDataContextRequired { get; set; } = false;
        public bool IsChildItem { get; set; } = false;
        public bool ShowEnableLANOption { get; set; } = false;
        public bool ShowSessionDenomination { get; set; } = false;
        public bool ShowDeliveryBill { get; set; } = true;
        /// <summary>
        /// Both delivery-bill flags are true here and in IsDefaultDeliveryBill below, while
        /// ManageEasySpecification sets IsDeliveryBill and IsDefaultDeliveryBill to false.
        /// </summary>
        public bool IsDeliveryBill { get; set; } = true;

        /// <summary>
        /// A relative path with escaped backslashes. It is the same image GetAboutLogoPath returns
        /// for the light theme.
        /// </summary>
        public string HeaderComapanyLogoName { get; set; } = "\\Images\\ManageEasyGobillLogo.png";
        /// <summary>
        /// Read from Resources once, when the instance is built. ManageEasySpecification uses
        /// Resources.Company here instead.
        /// </summary>
        public string OutletLocationName { get; set; } = Resources.Location;
        public bool IsApplicableSpecialRateOffer { get; set; } = false;
        public bool ShowLoyaltyProgramWiseLoyaltyPointInTender { get; set; } = false;
        public string SamBaseProductName { get; set; } = "DE SaaS 6";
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
        /// <summary>
        /// True here and false in ManageEasySpecification.
        /// </summary>
        public bool ConsiderDynamicExchangeRate { get; set; } = true;
        /// <summary>
        /// Evaluated once per instance. If ConfigurationFactory is null when this object is
        /// constructed, the value is 2, and a later change to the configuration does not update it.
        /// </summary>
        public int MultiCurrecyRoundOffValue { get; set; }
            = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2;
        public bool RestrictMultiCurrencyInSplit { get; set; } = false;
        /// <summary>
        /// Builds a new list on each call, so a caller may change it without affecting later calls.
        /// It always holds four categories in this order: cash, credit card, coupon, other charges.
        /// </summary>
        public List<PaymentCatagory> GetBillCancelPaymentCatagoryTypes()
        {
            return new List<PaymentCatagory> { PaymentCatagory.CASH, PaymentCatagory.CREDIT_CARD, PaymentCatagory.COUPON, PaymentCatagory.OtherCharges };
        }

        public bool IsSkuGroupingSyncValidations { get; set; } = false;
        public bool RestrictPostSkuNoWithSale { get; set; } = true;
        public bool RestrictPriceLevelInSO { get; set; } = false;
        public bool DontShowReportMenu { get; set; } = true;
        public bool SkipRegisterCreationScreenIfOneRegisterIsAvailable { get; set; } = true;
        public bool RestrictPersonalization { get; set; } = true;
        public bool DefaultCustomerCategoryCodeValidationForOffer { get; set; } = true;
        public bool ShowStockInQuantityPopup { get; set; } = true;
        /// <summary>
        /// The same literal is written again as the minimum inside VerifyMinimumVersion, so
        /// changing only this one leaves the version check as it was.
        /// </summary>
        public string GetDisplayVersion()
        {
            return "6.5.12.41";
        }

        /// <summary>
        /// Returns endPoint unchanged whatever the flags are, which matches
        /// IsCompanyDataContextRequired being false in this profile. ManageEasySpecification
        /// appends a query parameter instead.
        /// </summary>
        public string SetCompanyDataContextIfRequired(string endPoint, bool isCompanyDataContextRequiredForApi = false, bool isAccountsContext = false)
        {
            return endPoint;
        }

        /// <summary>
        /// Compares productVersion with the minimum part by part. It returns true when
        /// productVersion is equal or newer, and false when it is older.
        /// </summary>
        public bool VerifyMinimumVersion(string productVersion)
        {
            // Null or empty input counts as below the minimum.
            if (string.IsNullOrEmpty(productVersion))
            {
                return false;
            }

            string[] productSplit = productVersion.Split(new char[] { '.', '_' });
            string[] minProductSplit = "6.5.12.41".Split(new char[] { '.', '_' });
            // Only the shorter length is walked. For example, 6.5.12 against the four-part minimum
            // matches its three parts, leaves the loop and returns true.
            int minlength = Math.Min(productSplit.Length, minProductSplit.Length);
            for (int i = 0; i < minlength; i++)
            {
                // A part that fails to parse leaves product at 0. So 6.x compares as 6 then 0 and
                // is treated as older than 6.5.
                double.TryParse(productSplit[i], out double product);
                double.TryParse(minProductSplit[i], out double minProduct);
                if (product < minProduct)
                {
                    return false;
                }
                else if (product > minProduct)
                {
                    return true;
                }
            }

            // Reached only when every compared part is equal.
            return true;
        }

        /// <summary>
        /// Passes the same object back without changes.
        /// </summary>
        public object FilterSyncMeta(object syncMeta)
        {
            return syncMeta;
        }

        public string BillDiscountContent { get; set; } = Resources.Cash_Discount;
        /// <summary>
        /// Builds a new dictionary on each call, with the keys menuId and menuName both mapped to
        /// string.Empty.
        /// </summary>
        public Dictionary<string, string> GetMenuAuditDataMap()
        {
            return new Dictionary<string, string>()
            {
                { "menuId", string.Empty },
                { "menuName", string.Empty }
            };
        }

        /// <summary>
        /// The result comes from DoubleHelper.RoundedDouble(input). ManageEasySpecification calls
        /// DoubleHelper.RoundUp with places instead.
        /// </summary>
        public double MultiCurrencyRound(double input, int places)
        {
            return DoubleHelper.RoundedDouble(input);
        }

        /// <summary>
        /// Starts from the light-theme image, so a Theme value other than Light or Dark still gets
        /// a path. Dark maps to the file whose name ends in Light.png.
        /// </summary>
        public string GetAboutLogoPath(Theme theme)
        {
            string appearanceImage = "\\Images\\ManageEasyGobillLogo.png";
            switch (theme)
            {
                case Theme.Light:
                    appearanceImage = "\\Images\\ManageEasyGobillLogo.png";
                    break;
                case Theme.Dark:
                    appearanceImage = "\\Images\\ManageEasyGobillLogoLight.png";
                    break;
            }
            return appearanceImage;
        }

        public bool ShowDeliveryOption()
        {
            // Read on every call, so the result follows the current vertical at that moment. The
            // ternary yields the flag itself.
            return AppSettings.WebReporter.CurrentVertical.DeliveryOptionSupport ? true : false;
        }

        /// <summary>
        /// Returns the same constant date as ManageEasySpecification.GetDefaultExpiryDate.
        /// </summary>
        public DateTime GetDefaultExpiryDate()
        {
            return new DateTime(1999, 07, 01);
        }

        /// <summary>
        /// Builds a new SaleHistoryVisibility on each call. Every column set here is collapsed
        /// except customer name and customer place. The result is returned as object, so the caller
        /// has to cast it back.
        /// </summary>
        public object SetSaleHistoryColumnsVisibility(bool customerColumnVisibility)
        {
            SaleHistoryVisibility saleHistoryVisibility = new SaleHistoryVisibility();
            // ManageEasySpecification does not set SkuNoVisibility, so there it keeps the
            // SaleHistoryVisibility default.
            saleHistoryVisibility.SkuNoVisibility = Visibility.Collapsed;
            saleHistoryVisibility.IdVisibility = Visibility.Collapsed;
            saleHistoryVisibility.AmountVisibility = Visibility.Collapsed;
            saleHistoryVisibility.RepNameVisibility = Visibility.Collapsed;
            saleHistoryVisibility.ItemNameVisibility = Visibility.Collapsed;
            // The flag is inverted: passing true hides these two columns, and passing false shows
            // them.
            saleHistoryVisibility.CustomerNameVisibility = !customerColumnVisibility ? Visibility.Visible : Visibility.Collapsed;
            saleHistoryVisibility.CustomerPlaceVisibility = !customerColumnVisibility ? Visibility.Visible : Visibility.Collapsed;
            saleHistoryVisibility.BillNoVisibility = Visibility.Collapsed;
            saleHistoryVisibility.LandingVisibility = Visibility.Collapsed;
            saleHistoryVisibility.ItemDiscountAmountVisibility = Visibility.Collapsed;
            saleHistoryVisibility.BillDateVisibility = Visibility.Collapsed;
            saleHistoryVisibility.BillDiscountAmountVisibility = Visibility.Collapsed;
            saleHistoryVisibility.ExpiryDateVisibility = Visibility.Collapsed;
            saleHistoryVisibility.IsFreeVisibility = Visibility.Collapsed;
            saleHistoryVisibility.CustomerAddress2Visibility = Visibility.Collapsed;
            return saleHistoryVisibility;
        }

        public bool HasSalesOrderOption { get; set; } = true;
        public bool HasSalesReturn { get; set; } = true;
        public bool HasReceiptOption { get; set; } = false;
        public bool ShowOutofStockVisibilityForItem { get; set; } = true;
        public bool ShowPaymentTerminal { get; set; } = true;
        public bool ConsiderItemUrlDirectly { get; set; } = true;
        public bool ShowFavorites { get; set; } = true;
        public bool IsRestaurantVerticalAvailable { get; set; } = false;
        public bool ConsiderDiscountConfigForOffers { get; set; } = false;
        public bool ConsiderStockWithoutMRPForSalesorder { get; set; } = true;
        /// <summary>
        /// True here and false in ManageEasySpecification.
        /// </summary>
        public bool LubricantVertical { get; set; } = true;
        public bool CalculateProfitMargin { get; set; } = false;
        public bool ShowRateHistoryInLineItemEdit { get; set; } = true;
        public bool ConsiderSalesOrderPkForPosting { get; set; } = false;
        public bool ShowMrpVisibilty { get; set; } = false;
        /// <summary>
        /// Differs from the value ManageEasySpecification uses.
        /// </summary>
        public string UserMenuHelp { get; set; } = "H00252";
        public bool IsReceiptsApplicable { get; set; } = false;
        public bool IsItemConfigPriorityForRateEdit { get; set; } = true;
        public bool IsItemWisePropertyConsideredForFree { get; set; } = false;

        public bool AllowToCreateDeliveryAddress { get; set; } = false;

        public bool RestrictAutoBillDiscountForSalesOrder { get; set; } = false;
        public bool RestrictQuickAddCustomerAndEdit { get; set; } = true;
        public bool SetPriceLevelNull { get; set; } = false;
        public bool ExpiryValidation { get; set; } = true;
        public bool IsCustomerLiveFetch { get; set; } = true;
        public bool IsClientAuditNeeded { get; set; } = true;
        public bool FreightChargesVisibility { get; set; } = false;
        public bool DeliveryChargesVisibility { get; set; } = false;
        public bool SchemeDiscountValidation { get; set; } = false;

        public bool IsSettlementRequired { get; set; } = false;
        public bool CustomerInvoiceType { get; set; } = false;
        public bool IsConsideredRegisterKeyForSessionCreation { get; set; } = false;
        public bool IsConsideredPaymentSummaryForSessionClose { get; set; } = false;
        public bool ValidateSaleReturnFromServerMenuRights { get; set; } = true;
        public bool InlineFreeQuantity { get; set; } = true;
        public bool IsDefaultDeliveryBill { get; set; } = true;
        public bool IsExtraCustomerDetailsVisible { get; set; } = true;
        /// <summary>
        /// Set to 6 here and to 1 in ManageEasySpecification.
        /// </summary>
        public int ExpressPaymentThreshold { get; set; } = 6;
    }
}
