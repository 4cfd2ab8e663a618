/*
 * Builds the extra labels shown beside a customer: credit limit, credit days, GST number, due days
 * and drug-licence expiry. From blanks any label whose value is zero, negative, unparsable or
 * fails the GST pattern, so the view can hide it. GetDlExpiryDate parses the expiry and writes the
 * tooltip that the expiry click command later shows in an OK message.
 */
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class CustomerDetailsExtra
    {
        /// <summary>
        /// The pattern is anchored only at the start. Any string whose first 15 characters are two
        /// digits followed by 13 letters or digits passes, whatever comes after them.
        /// </summary>
        private static Regex gstRegex = new Regex(@"^[0-9]{2}[0-9a-zA-Z]{13}");

        public static CustomerDetailsExtra From(double creditLimit, long creditDays, string gstNumber, int dueDays, string dlExpiryDate)
        {
            // DateTime.MinValue comes back when parsing fails, and the DlExpiryDate label below
            // tests for that value.
            var dlExpiryDateValue = GetDlExpiryDate(dlExpiryDate, out var tooltip, out DateTime? expiryDateValue);
            return new CustomerDetailsExtra
            {
                CreditLimit = creditLimit > 0 ? string.Format("Cr. Limit: {0}", creditLimit) : string.Empty,
                CreditDays = creditDays > 0 ? string.Format("Cr. Days: {0}", creditDays) : string.Empty,
                GSTNumber = !string.IsNullOrEmpty(gstNumber) && gstRegex.IsMatch(gstNumber) ? "GST: " + gstNumber : string.Empty,
                DueDays = dueDays > 0 ? string.Format("Due Days: {0}", dueDays) : string.Empty,
                DlExpiryDate = dlExpiryDateValue != DateTime.MinValue ? "DL Expiry: " + dlExpiryDateValue.ToString("dd MMM yyyy", CultureInfo.CurrentCulture) : string.Empty,
                DLExpiryTooltip = tooltip,
                DlExpiryDateValue = expiryDateValue
            };
        }

        private static DateTime GetDlExpiryDate(string expiryDateSTring, out string tooltip, out DateTime? expiryDateValue)
        {
            tooltip = string.Empty;
            expiryDateValue = null;
            // Only the exact dd/MM/yyyy form parses. Anything else, null included, gives
            // DateTime.MinValue, an empty tooltip and a null value.
            if (DateTime.TryParseExact(expiryDateSTring, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dlExpiryDate))
            {
                expiryDateValue = dlExpiryDate;
                // TimeSpan.Days truncates toward zero. With the expiry at tomorrow's midnight and
                // the clock at 18:00 today, the gap is 6 hours, so the tooltip says it expires in
                // 0 days. An expiry three days back, seen at 18:00, is -3 days 18 hours and shows
                // as 3.
                var diffDays = Math.Abs((dlExpiryDate - DateTime.Now).Days);
                // The parsed value has no time part, so it equals today's Date only on the expiry
                // day itself.
                if (dlExpiryDate == DateTime.Now.Date)
                {
                    tooltip = Resources.DrugLicenseForThisCustomerExpiresToday;
                }
                else if (dlExpiryDate < DateTime.Now)
                {
                    tooltip = string.Format(CultureInfo.CurrentCulture, Resources.DrugLicenseForThisCustomerExpiredDaysAgo, diffDays);
                }
                else
                {
                    tooltip = string.Format(CultureInfo.CurrentCulture, Resources.DrugLicenseForThisCustomerExpiresInDays, diffDays);
                }
                return dlExpiryDate;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// This is static and set when the type is first used, so a later settings change is not
        /// seen unless the property is reassigned.
        /// </summary>
        public static Visibility Visibility { get; set; } = BoolHelper.ToVisibility(AppSettings.WebReporter.CurrentBaseProduct.IsExtraCustomerDetailsVisible);
        public string CreditLimit { get; set; }
        public string CreditDays { get; set; }
        public string GSTNumber { get; set; }
        public string DueDays { get; set; }
        public string DlExpiryDate { get; set; }
        public string DLExpiryTooltip { get; set; }
        public DateTime? DlExpiryDateValue { get; set; }
        /// <summary>
        /// The expiry link is shown only when From produced an expiry label.
        /// </summary>
        public Visibility DLExpiryVisibility => BoolHelper.ToInverseVisibility(string.IsNullOrEmpty(DlExpiryDate));
        /// <summary>
        /// Each read builds a new command object.
        /// </summary>
        public ICommand DlExpiryClickCommand => new RelayCommand(OnDlExpiryClick);
        private async void OnDlExpiryClick()
        {
            AlertHelper.GenericOkMessage(Resources.DurgLicenseExpiry, DLExpiryTooltip);
        }
    }
}
