/*
 * Fills a print model with location and shop header fields taken from the application's
 * WebReporter configuration and from an organization object. Both methods write into the
 * PrintModel they receive and return that same instance. They set disjoint fields (Location*
 * versus OrgName, BranchName and Shop*), so they can be called in either order. Missing text
 * values become empty strings rather than nulls.
 */
using Evvevo.POS.Core.Settings;
using System.Globalization;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        /// <summary>
        /// Every field reads the configured Location through a null-conditional, so a null Location
        /// leaves all these fields empty and the model is still returned.
        /// </summary>
        private PrintModel ConstructLocationDetails(PrintModel printModel)
        {
            printModel.LocationName = AppSettings.WebReporter.ConfigurationFactory.Location?.Name ?? string.Empty;
            printModel.LocationAddress = AppSettings.WebReporter.ConfigurationFactory.Location?.Address ?? string.Empty;
            printModel.LocationCity = AppSettings.WebReporter.ConfigurationFactory.Location?.City ?? string.Empty;
            printModel.LocationCountryName = AppSettings.WebReporter.ConfigurationFactory.Location?.CountryName ?? string.Empty;
            printModel.LocationCstNo = AppSettings.WebReporter.ConfigurationFactory.Location?.CstNo ?? string.Empty;
            printModel.LocationGstNo = AppSettings.WebReporter.ConfigurationFactory.Location?.GstNo ?? string.Empty;
            printModel.LocationMobile = AppSettings.WebReporter.ConfigurationFactory.Location?.Mobile ?? string.Empty;
            printModel.LocationPinCode = AppSettings.WebReporter.ConfigurationFactory.Location?.Pin ?? string.Empty;
            // StateCode is formatted with the invariant culture so the text does not depend on the
            // machine's regional settings. A missing Location or StateCode, or an empty result,
            // gives an empty string.
            printModel.LocationStateCode = !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Location?.StateCode?.ToString(CultureInfo.InvariantCulture)) ? AppSettings.WebReporter.ConfigurationFactory.Location?.StateCode?.ToString(CultureInfo.InvariantCulture) : string.Empty;
            printModel.LocationStateName = AppSettings.WebReporter.ConfigurationFactory.Location?.State ?? string.Empty;
            return printModel;
        }

        /// <summary>
        /// The organization parameter is typed as object and cast with `as`. Anything that is not
        /// an Organization, including null, acts like a missing organization: its text fields come
        /// out empty and the state code falls back to 0 in the else branch.
        /// </summary>
        private PrintModel ConstructShopDetails(PrintModel printModel, object organization)
        {
            printModel.OrgName = (organization as Organization)?.Name ?? string.Empty;
            printModel.BranchName = AppSettings.WebReporter.ConfigurationFactory.LocationDetails?.Name ?? string.Empty;
            // The branch details are used only with third-party login and a non-null
            // LocationDetails. If third-party login is on but LocationDetails is null, the shop
            // fields come from the organization instead.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null)
            {
                printModel.ShopAddress = AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Address ?? string.Empty;
                printModel.ShopCity = AppSettings.WebReporter.ConfigurationFactory.LocationDetails.City ?? string.Empty;
                printModel.ShopName = AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Name ?? string.Empty;
                printModel.ShopState = AppSettings.WebReporter.ConfigurationFactory.LocationDetails.State ?? string.Empty;
                // Unlike the text fields, the state code is copied with no fallback.
                printModel.ShopStateCode = AppSettings.WebReporter.ConfigurationFactory.LocationDetails.StateCode;
                printModel.ShopGstNo = AppSettings.WebReporter.ConfigurationFactory.LocationDetails.GstNo ?? string.Empty;
                printModel.ShopEmail = AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Email ?? string.Empty;
                // The CST number still comes from the organization here. Bill messages, financial
                // year, license number, narrations and Address2 are not assigned in this branch,
                // so they keep whatever values the model already held.
                printModel.ShopCstNo = (organization as Organization)?.CstNo ?? string.Empty;
            }
            else
            {
                printModel.ShopAddress = (organization as Organization)?.Address ?? string.Empty;
                printModel.ShopCity = (organization as Organization)?.City ?? string.Empty;
                printModel.ShopGstNo = (organization as Organization)?.GstNo ?? string.Empty;
                printModel.ShopName = (organization as Organization)?.Name ?? string.Empty;
                printModel.ShopState = (organization as Organization)?.State ?? string.Empty;
                // 0 stands in as the state code when there is no organization.
                printModel.ShopStateCode = (organization as Organization)?.StateCode ?? 0;
                printModel.ShopBillPrintMsg1 = (organization as Organization)?.BillPrintMsg ?? string.Empty;
                printModel.ShopBillPrintMsg2 = (organization as Organization)?.AddBillPrintMsg ?? string.Empty;
                printModel.ShopCstNo = (organization as Organization)?.CstNo ?? string.Empty;
                printModel.ShopFinancialYearStart = (organization as Organization)?.FinancialYearStart ?? string.Empty;
                printModel.ShopFinancialYearEnd = (organization as Organization)?.FinancialYearEnd ?? string.Empty;
                printModel.ShopLicenseNo1 = (organization as Organization)?.DrugNo ?? string.Empty;
                printModel.ShopNarration1 = (organization as Organization)?.Narration ?? string.Empty;
                printModel.ShopNarration2 = (organization as Organization)?.AddNarration ?? string.Empty;
                printModel.ShopEmail = (organization as Organization)?.Email ?? string.Empty;
                printModel.ShopAddress2 = (organization as Organization)?.Address2 ?? string.Empty;
            }
            // Mobile is set after the branch, so in both cases it comes from the organization and
            // never from the branch details.
            printModel.ShopMobile = (organization as Organization)?.Mobile ?? string.Empty;
            return printModel;
        }
    }
}
