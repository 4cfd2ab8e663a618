/*
 * Supplies the IProductSpecifications profile that ProductSpecificationCreator returns for the
 * code DE6. It is also the only shown profile that changes API endpoints. Feature switches and
 * labels are auto-properties with initializers, so each instance starts from these values and
 * callers can overwrite them through the setters. SetCompanyDataContextIfRequired reads this
 * instance's IsCompanyDataContextRequired together with AppSettings.WebReporter's CompanyId and
 * CompanyName each time it is called. VerifyMinimumVersion and GetDisplayVersion both hold the
 * same version literal. The other methods return constants or values built from their arguments.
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
    public class ManageEasySpecification : IProductSpecifications
    {
        public bool IsRegisterCreationRequired { get; set; } = true;
        public bool ShowTargetPrinting { get; set; } = true;
        public bool ShowSalesMan { get; set; } = true;
        public bool IsAuthTokenGenerateForDONumber { get; set; } = true;
        public bool ValidateOtherChargesVisibility { get; set; } = false;
        public bool IsAutoSessionCreation { get; set; } = true;
        public bool ShowSessionDenomination { get; set; } = false;
        public bool ShowEnableLANOption { get; set; } = true;
        /// <summary>
        /// Gates SetCompanyDataContextIfRequired. Setting this to false makes that method return
        /// every endpoint unchanged.
        /// </summary>
        public bool IsCompanyDataContextRequired { get; set; } = true;
        public bool IsChildItem { get; set; } = false;
        public bool ShowDeliveryBill { get; set; } = true;
        public bool IsDeliveryBill { get; set; } = false;

        public string HeaderComapanyLogoName { get; set; } = "\\Images\\ManageEasyGobillLogo.png";
        /// <summary>
        /// Read from Resources once, at construction. ManageEasyCloudSpecification uses
        /// Resources.Location here instead.
        /// </summary>
        public string OutletLocationName { get; set; } = Resources.Company;
        public bool IsApplicableSpecialRateOffer { get; set; } = false;
        public bool ShowLoyaltyProgramWiseLoyaltyPointInTender { get; set; } = false;
        public string SamBaseProductName { get; set; } = "DE 6";
        public bool CreditLimitValidationWhileCustomerAddition { get; set; } = true;
        public bool ConsiderGrossAmountAsPriceForInclusiveItems { get; set; } = true;
        public bool RestrictDiscountIfPriceLevelApplied { get; set; } = false;
        public bool RestrictOffersIfPriceLevelApplied { get; set; } = false;
        /// <summary>
        /// True here and false in ManageEasyCloudSpecification. GetBillCancelPaymentCatagoryTypes
        /// below still returns its full list either way.
        /// </summary>
        public bool RestrictBillCancel { get; set; } = true;
        public bool IsBillEditOption { get; set; } = false;
        public bool IsShowLoyaltyTenderBasedOnLoyaltyPoints { get; set; } = false;
        public bool IsFlatOfferApplicable { get; set; } = true;
        public bool CalculatePreviousLevelLoyaltyPoint { get; set; } = false;
        public bool ShouldPostMenuAudit { get; set; } = false;
        /// <summary>
        /// Evaluated once per instance. If ConfigurationFactory is null at construction, the value
        /// is 2, and later configuration changes are not picked up.
        /// </summary>
        public int MultiCurrecyRoundOffValue { get; set; }
            = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2;
        public bool RestrictMultiCurrencyInSplit { get; set; } = false;
        public bool ConsiderDynamicExchangeRate { get; set; } = false;
        public bool IsSkuGroupingSyncValidations { get; set; } = false;
        public bool RestrictPostSkuNoWithSale { get; set; } = false;
        public bool RestrictPriceLevelInSO { get; set; } = false;
        public bool DontShowReportMenu { get; set; } = false;
        public bool SkipRegisterCreationScreenIfOneRegisterIsAvailable { get; set; } = false;
        public bool RestrictPersonalization { get; set; } = false;
        public bool DefaultCustomerCategoryCodeValidationForOffer { get; set; } = false;
        public bool ShowStockInQuantityPopup { get; set; } = true;

        /// <summary>
        /// Builds a new dictionary on each call, with menuId and menuName both mapped to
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
        /// Builds a new list of the same four categories on each call, so callers can change it
        /// freely.
        /// </summary>
        public List<PaymentCatagory> GetBillCancelPaymentCatagoryTypes()
        {
            return new List<PaymentCatagory> { PaymentCatagory.CASH, PaymentCatagory.CREDIT_CARD, PaymentCatagory.COUPON, PaymentCatagory.OtherCharges };
        }

        public string BillDiscountContent { get; set; } = Resources.Cash_Discount;
        /// <summary>
        /// The same literal serves as the minimum in VerifyMinimumVersion, so the two have to be
        /// changed together.
        /// </summary>
        public string GetDisplayVersion()
        {
            return "6.4.5.1";
        }

        public string SetCompanyDataContextIfRequired(string endPoint, bool isCompanyDataContextRequiredForApi = false, bool isAccountsContext = false)
        {
            // When the two flags do not both hold, endPoint comes back as is, even when it is
            // null. With both flags true, a null endPoint throws at api.Contains.
            string api = endPoint;

            // Both this instance's flag (true by default) and the caller's flag have to be true
            // before any parameter is appended.
            if (IsCompanyDataContextRequired && isCompanyDataContextRequiredForApi)
            {
                // Picks the separator. An endpoint that already has a query string gets '&', and
                // one without gets '?'. For example, api/items?x=1 becomes
                // api/items?x=1&companyDataContext=..., and api/items becomes
                // api/items?companyDataContext=....
                if (api.Contains("?"))
                {
                    // The company name is URL encoded before it is joined, so spaces or '&' in it
                    // stay inside the parameter value.
                    api = isAccountsContext ?
                        $"{api}&companyId={AppSettings.WebReporter.CompanyId}" : api + "&companyDataContext=" + Uri.EscapeDataString(AppSettings.WebReporter.CompanyName ?? string.Empty);
                }
                else
                {
                    // When isAccountsContext is true, companyId is appended instead of
                    // companyDataContext. A null CompanyName gives an empty companyDataContext
                    // value.
                    api = isAccountsContext ?
                        $"{api}?companyId={AppSettings.WebReporter.CompanyId}" : api + "?companyDataContext=" + Uri.EscapeDataString(AppSettings.WebReporter.CompanyName ?? string.Empty);
                }
            }

            return api;
        }

        /// <summary>
        /// Returns true when productVersion is equal to or newer than the minimum, comparing part
        /// by part. Null or empty input returns false.
        /// </summary>
        public bool VerifyMinimumVersion(string productVersion)
        {
            if (string.IsNullOrEmpty(productVersion))
            {
                return false;
            }

            // Splits only on '.', unlike ManageEasyCloudSpecification. So 6_4_5_1 is a single part
            // that fails to parse, becomes 0, and returns false.
            string[] productSplit = productVersion.Split(new char[] { '.' });
            string[] minProductSplit = "6.4.5.1".Split(new char[] { '.' });
            int minlength = Math.Min(productSplit.Length, minProductSplit.Length);
            for (int i = 0; i < minlength; i++)
            {
                // An unparsable part is read as 0.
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

        /// <summary>
        /// Passes the caller's places through, so the precision is chosen at the call site.
        /// ManageEasyCloudSpecification rounds through DoubleHelper.RoundedDouble instead.
        /// </summary>
        public double MultiCurrencyRound(double input, int places)
        {
            return DoubleHelper.RoundUp(input, places);
        }

        /// <summary>
        /// Starts from the light-theme image, so a Theme outside Light and Dark still gets a path.
        /// Dark maps to the file whose name ends in Light.png.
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
            // Always false. Unlike ManageEasyCloudSpecification, it does not read CurrentVertical.
            return false;
        }

        public DateTime GetDefaultExpiryDate()
        {
            // The same constant date as ManageEasyCloudSpecification.GetDefaultExpiryDate.
            return new DateTime(1999, 07, 01);
        }
        
        /// <summary>
        /// Builds a new SaleHistoryVisibility on each call. Every column set here is collapsed
        /// except customer name and place. SkuNoVisibility is not set, so it keeps the
        /// SaleHistoryVisibility default, whereas the cloud profile collapses it.
        /// </summary>
        public object SetSaleHistoryColumnsVisibility(bool customerColumnVisibility)
        {
            SaleHistoryVisibility saleHistoryVisibility = new SaleHistoryVisibility();
            saleHistoryVisibility.IdVisibility = Visibility.Collapsed;
            saleHistoryVisibility.AmountVisibility = Visibility.Collapsed;
            saleHistoryVisibility.RepNameVisibility = Visibility.Collapsed;
            saleHistoryVisibility.ItemNameVisibility = Visibility.Collapsed;
            // The flag is inverted: true hides the customer name and place columns, and false
            // shows them.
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
        public bool HasReceiptOption { get; set; } = true;
        public bool ShowOutofStockVisibilityForItem { get; set; } = true;
        public bool ShowPaymentTerminal { get; set; } = true;
        /// <summary>
        /// False here and true in ManageEasyCloudSpecification.
        /// </summary>
        public bool ConsiderItemUrlDirectly { get; set; } = false;
        public bool ShowFavorites { get; set; } = true;
        public bool IsRestaurantVerticalAvailable { get; set; } = false;
        public bool ConsiderDiscountConfigForOffers { get; set; } = false;
        public bool ShowMrpVisibilty { get; set; } = false;
        public bool ConsiderStockWithoutMRPForSalesorder { get; set; } = false;
        public bool LubricantVertical { get; set; } = false;
        public bool CalculateProfitMargin { get; set; } = true;
        public bool ShowRateHistoryInLineItemEdit { get; set; } = true;
        public bool ConsiderSalesOrderPkForPosting { get; set; } = false;
        /// <summary>
        /// Differs from the value ManageEasyCloudSpecification uses.
        /// </summary>
        public string UserMenuHelp { get; set; } = "H00251";
        public bool IsReceiptsApplicable { get; set; } = false;
        public bool IsItemConfigPriorityForRateEdit { get; set; } = true;
        public bool IsItemWisePropertyConsideredForFree { get; set; } = true;
        public bool AllowToCreateDeliveryAddress { get; set; } = true;

        public bool RestrictAutoBillDiscountForSalesOrder { get; set; } = false;
        public bool RestrictQuickAddCustomerAndEdit { get; set; } = false;
        public bool ValidateSaleReturnFromServerMenuRights { get; set; } = true;
        public bool InlineFreeQuantity { get; set; } = true;
        /// <summary>
        /// Both IsDeliveryBill and this flag are false here, while ManageEasyCloudSpecification
        /// sets both to true.
        /// </summary>
        public bool IsDefaultDeliveryBill { get; set; } = false;
        public bool IsExtraCustomerDetailsVisible { get; set; } = true;
        /// <summary>
        /// Set to 1 here and to 6 in ManageEasyCloudSpecification.
        /// </summary>
        public int ExpressPaymentThreshold { get; set; } = 1;
        public bool SetPriceLevelNull { get; set; } = false;
        public bool ExpiryValidation { get; set; } = true;
        public bool IsCustomerLiveFetch { get; set; } = true;
        public bool IsClientAuditNeeded { get; set; } = true;
        public bool FreightChargesVisibility { get; set; } = false;
        public bool DeliveryChargesVisibility { get; set; } = false;
        public bool SchemeDiscountValidation { get; set; } = true;

        public bool IsSettlementRequired { get; set; } = false;
        public bool CustomerInvoiceType { get; set; } = false;
        public bool IsConsideredRegisterKeyForSessionCreation { get; set; } = false;
        public bool IsConsideredPaymentSummaryForSessionClose { get; set; } = false;
    }
}
