using System.Globalization;
using Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        /// <summary>
        /// Copies the configured store location onto the print model; when no location is
        /// configured every field becomes an empty string rather than null. Returns the same
        /// instance it was given.
        /// </summary>
        private PrintModel ConstructLocationDetails(PrintModel printModel)
        {
            printModel.LocationName = ConfigurationFactory.Location?.Name ?? string.Empty;
            printModel.LocationAddress = ConfigurationFactory.Location?.Address ?? string.Empty;
            printModel.LocationCity = ConfigurationFactory.Location?.City ?? string.Empty;
            printModel.LocationCountryName = ConfigurationFactory.Location?.CountryName ?? string.Empty;
            printModel.LocationCstNo = ConfigurationFactory.Location?.CstNo ?? string.Empty;
            printModel.LocationGstNo = ConfigurationFactory.Location?.GstNo ?? string.Empty;
            printModel.LocationMobile = ConfigurationFactory.Location?.Mobile ?? string.Empty;
            printModel.LocationPinCode = ConfigurationFactory.Location?.Pin ?? string.Empty;
            // StateCode is formatted with the invariant culture so the printed code never picks up
            // a local number format; a missing code yields an empty string.
            printModel.LocationStateCode = !string.IsNullOrEmpty(ConfigurationFactory.Location?.StateCode?.ToString(CultureInfo.InvariantCulture)) ? ConfigurationFactory.Location?.StateCode?.ToString(CultureInfo.InvariantCulture) : string.Empty;
            printModel.LocationStateName = ConfigurationFactory.Location?.State ?? string.Empty;
            return printModel;
        }

        /// <summary>
        /// The organization arrives as object; anything that is not an Organization is treated as
        /// missing and gives blank or zero values.
        /// </summary>
        private PrintModel ConstructShopDetails(PrintModel printModel, object organization)
        {
            printModel.OrgName = (organization as Organization)?.Name ?? string.Empty;
            printModel.BranchName = ConfigurationFactory.LocationDetails?.Name ?? string.Empty;
            // Third-party sign-ins print the branch's own details, but only when branch details
            // are configured; otherwise the organization's details are used.
            if (AppType.ThirdPartyLoginAccess && ConfigurationFactory.LocationDetails != null)
            {
                printModel.ShopAddress = ConfigurationFactory.LocationDetails.Address ?? string.Empty;
                printModel.ShopCity = ConfigurationFactory.LocationDetails.City ?? string.Empty;
                printModel.ShopName = ConfigurationFactory.LocationDetails.Name ?? string.Empty;
                printModel.ShopState = ConfigurationFactory.LocationDetails.State ?? string.Empty;
                // StateCode is copied as stored, with no default, unlike the zero used in the
                // organization branch.
                printModel.ShopStateCode = ConfigurationFactory.LocationDetails.StateCode;
                printModel.ShopGstNo = ConfigurationFactory.LocationDetails.GstNo ?? string.Empty;
                printModel.ShopEmail = ConfigurationFactory.LocationDetails.Email ?? string.Empty;
                // The CST number comes from the organization even when branch details are printed.
                printModel.ShopCstNo = (organization as Organization)?.CstNo ?? string.Empty;
            }
            else
            {
                printModel.ShopAddress = (organization as Organization)?.Address ?? string.Empty;
                printModel.ShopCity = (organization as Organization)?.City ?? string.Empty;
                printModel.ShopGstNo = (organization as Organization)?.GstNo ?? string.Empty;
                printModel.ShopName = (organization as Organization)?.Name ?? string.Empty;
                printModel.ShopState = (organization as Organization)?.State ?? string.Empty;
                printModel.ShopStateCode = (organization as Organization)?.StateCode ?? 0;
                // Bill messages, financial year, licence and narration fields are filled only in
                // this branch, so third-party layouts leave them at whatever the model already
                // held.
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
            // Mobile always comes from the organization, whichever branch ran.
            printModel.ShopMobile = (organization as Organization)?.Mobile ?? string.Empty;
            return printModel;
        }
    }
}
