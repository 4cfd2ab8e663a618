using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Domain.Models.SalesOrder;
using Evvevo.POS.Core.Extension;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Media;
using System.Net.NetworkInformation;

namespace Evvevo.POS.Core.Settings
{
    public static partial class AppSettings
    {
        /// <summary>
        /// The state of the running client that every part reads: the server links, the signed-in
        /// user, register and location, the loaded configuration and the current product, vertical
        /// and app type. Values are set during registration, login and sync.
        /// </summary>
        public static class WebReporter
        {
            /// <summary>
            /// Server links. The defaults point at this machine; registration replaces them with
            /// the store's links (see ConnectionHelper.AppendApiUrl).
            /// </summary>
            public static string WebReporterURlWithoutExtension { get; set; } = "http://localhost";
            public static string WebReporterLink { get; set; } = "http://localhost/WebReporter";
            public static string WebReporterAPILink { get; set; } = "http://localhost/WebReporter/api/retail/v1/";
            public static string RestaurantWebReporterAPILink { get; set; } = "http://localhost/WebReporter/api/restaurant/v1/";
            public static bool IsIntranet { get; set; }
            public static bool IsOffline { get; set; }

            /// <summary>
            /// Key of the Blowfish cipher that the client and the server share for encrypted
            /// requests.
            /// </summary>
            public static string BlowFishKey { get; set; } = "EvvevoPOS";
            public static string UserAgent { get; set; }
            public static string AppVersion { get; set; }
            public static string OperatingSystem { get; set; }
            public static string DeviceId { get; set; }
            public static string IsDeviceMapped { get; set; }

            public static IAppType AppType { get; set; }
            public static IProductSpecifications CurrentBaseProduct { get; set; }
            public static IVerticalSpecfications CurrentVertical { get; set; }
            public static IntegrationBase CurrentIntegrationBase { get; set; }
            public static ICountrySpecific CountrySpecific { get; set; }
            /// <summary>
            /// Every settings reader below tolerates this being null: the lookup then finds
            /// nothing, so bool reads give false and value reads give their default.
            /// </summary>
            public static ConfigurationFactory ConfigurationFactory { get; set; }
            public static PrintSettings PrintSettings { get; set; }

            public static string CustomerId { get; set; }
            public static long CompanyId { get; set; }
            public static string CompanyName { get; set; }
            public static int DivisionId { get; set; }
            public static string RegisterId { get; set; }
            public static string RegisterName { get; set; }
            public static string LocationId { get; set; }
            public static string LocationName { get; set; }
            public static long ParentLocationId { get; set; }
            public static string WarehouseId { get; set; }
            public static long SessionIdFromRegister { get; set; }
            public static string InstallationType { get; set; }
            public static string PlanName { get; set; }

            public static long UserId { get; set; }
            public static string UserName { get; set; }
            public static string Password { get; set; }
            public static string EmailId { get; set; }
            public static string ThidPartyRegisterUserId { get; set; }
            public static string UserRegistrationNumber { get; set; }
            public static string AthuenticationKey { get; set; }
            public static string TempLoginAuthToken { get; set; }
            public static bool IsSSOLogin { get; set; }
            public static bool IsLoggedInWithAnotherUser { get; set; }
            /// <summary>
            /// Null until login sets it; callers must check HasValue before using it.
            /// </summary>
            public static DateTime? LoginDateTime { get; set; }
            /// <summary>
            /// A non-nullable struct, so until it is set it holds DateTimeOffset's default value,
            /// not a real server time.
            /// </summary>
            public static DateTimeOffset ServerDate { get; set; }

            /// <summary>
            /// Licence state as the server reports it; the client only shows and obeys it.
            /// </summary>
            public static bool IsExpiryAlert { get; set; }
            public static string ExpiryAlertContent { get; set; }
            public static string ExpiryAlertShortContent { get; set; }
            public static bool IsDOLicenseExpired { get; set; }
            public static string DOLicenseExpiredContent { get; set; }
            public static bool IsEFTLicenseExpired { get; set; }
            public static string EFTLicenseExpiredContent { get; set; }
            public static bool IsInvoiceRestricted { get; set; }

            /// <summary>
            /// Null until a sync assigns it.
            /// </summary>
            public static DateTime? LastSyncTime { get; set; }
            public static bool IsLoginSync { get; set; }
            public static bool IsAutoSyncInProgress { get; set; }
            public static bool ResetAutoSyncScheduler { get; set; }
            public static bool ShouldRefreshDataBeforeSale { get; set; }
            /// <summary>
            /// Both counts start at zero and change only by assignment; nothing in this class
            /// counts.
            /// </summary>
            public static int OfflineBillCount { get; set; }
            public static int OfflineCashTransactionsCount { get; set; }
            public static bool IsLiveStockEnabled { get; set; }
            public static bool IsGlobalLiveStockEnabled { get; set; }

            public static string SalePostErrorCode { get; set; }
            public static string SaleOrderPostErrorCode { get; set; }
            public static string SaleOrderPostErrorMsg { get; set; }
            public static bool ToThrowExceptionAlertBox { get; set; }

            /// <summary>
            /// Until assigned, this holds the enum's zero value.
            /// </summary>
            public static CartType DefaultCartType { get; set; }
            public static InvoiceTypeSettings InvoiceType { get; set; }
            public static OrderTypeSettings OrderType { get; set; }
            public static bool ShowDONumberInSalesCart { get; set; }
            public static bool IsRemoveTagItem { get; set; }
            public static bool IsBarcodeScannerInput { get; set; }

            /// <summary>
            /// Master data kept as loaded; callers cast them to the model lists they expect.
            /// </summary>
            public static object TaxList { get; set; }
            public static object TaxSlabList { get; set; }
            public static object DefaultCustomerDetails { get; set; }
            public static object DefaultPriceLevelDetails { get; set; }
            public static object WeighableBarcodeProfile { get; set; }
            /// <summary>
            /// These lists are null until assigned, and nothing here creates them, so readers must
            /// check for null before enumerating.
            /// </summary>
            public static List<object> ShortcutEntries { get; set; }
            public static List<string> Printers { get; set; }
            /// <summary>
            /// One player instance is shared by every caller that plays a sound through it.
            /// </summary>
            public static SoundPlayer SoundPlayer { get; set; }

            /// <summary>
            /// Zero until the window size is stored, and CalculateScrollHeight then returns zero.
            /// </summary>
            public static double ActualHeight { get; set; }
            public static double GridSplitterWidth { get; set; }
            public static double SpotLightSearchWidth { get; set; }

            /// <summary>
            /// Height left for a scrolling popup: the main window's height less the title and
            /// action bars, never below zero.
            /// </summary>
            public static double CalculateScrollHeight()
            {
                // For example, 768 gives 568, and 150 gives -50, which Math.Max clamps to 0.
                return Math.Max(ActualHeight - 200, 0);
            }

            public static bool IsInternetAvailable()
            {
                // This reports only whether some network connection is up. It sends nothing, so a
                // network with no route to the server still gives true.
                return NetworkInterface.GetIsNetworkAvailable();
            }

            /// <summary>
            /// Organisation settings. A setting is on when its ConfigValue is "1"; a missing
            /// setting is off, and number reads fall back to the given default.
            /// </summary>
            public static bool GetConfigBoolValues(string tagId)
            {
                // The ConfigValue must be exactly "1" to be on; "true", "01" and " 1" are off,
                // because only the tag is trimmed, not the value.
                return GetConfigStringValues(tagId) == "1";
            }

            /// <summary>
            /// With a default: the default when the setting is missing, else whether it is "1".
            /// </summary>
            public static bool GetConfigBoolValues(bool defaultValue, string tagId)
            {
                string value = GetConfigStringValues(tagId);
                // A missing entry and an entry whose ConfigValue is null both give the default; a
                // present "0" gives false, not the default.
                return value == null ? defaultValue : value == "1";
            }

            public static string GetConfigStringValues(string tagId)
            {
                // The null-conditional chain turns a missing factory, list or entry into a null
                // result instead of an exception.
                return FindByTag(ConfigurationFactory?.Configuration, i => i.TagId, tagId)?.ConfigValue;
            }

            public static string GetConfigStringValues(string tagId, string defaultValue)
            {
                // Only null falls back to the default. Any other stored text, even blank, is
                // returned as stored.
                return GetConfigStringValues(tagId) ?? defaultValue;
            }

            public static int GetConfigIntValues(int defaultValue, string tagId)
            {
                // For example, "12" gives 12, while "12.5", "abc" or a missing entry gives
                // defaultValue.
                return ToInt(GetConfigStringValues(tagId), defaultValue);
            }

            public static long GetConfigLongValues(long defaultValue, string tagId)
            {
                // Parsed with the same integer rules as ToInt but into a long, so values above
                // int.MaxValue still read.
                return long.TryParse(GetConfigStringValues(tagId), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : defaultValue;
            }

            public static double GetConfigDoubleValues(double defaultValue, string tagId)
            {
                // For example, "2.5" gives 2.5, but "2,5" gives the default. The invariant culture
                // uses a point as the decimal separator, and NumberStyles.Float does not allow
                // thousands separators.
                return ToDouble(GetConfigStringValues(tagId), defaultValue);
            }

            public static bool IsConfigExistsBasedOnTagId(string tagId)
            {
                // True whenever an entry with the tag exists, even if its ConfigValue is null.
                return FindByTag(ConfigurationFactory?.Configuration, i => i.TagId, tagId) != null;
            }

            public static bool IsConfigExistsBasedOnId(long id)
            {
                // This matches on Id, not TagId, and an exact number is required.
                return ConfigurationFactory?.Configuration?.Any(i => i.Id == id) ?? false;
            }

            public static int GetConfigIntValuesFromId(int defaultValue, long id)
            {
                // The first entry with this Id is used, and a missing entry or a non-integer value
                // gives defaultValue.
                return ToInt(ConfigurationFactory?.Configuration?.FirstOrDefault(i => i.Id == id)?.ConfigValue, defaultValue);
            }

            /// <summary>
            /// Register settings, read the same way.
            /// </summary>
            public static bool GetRegisterConfigBoolValues(string tagId)
            {
                // Unlike the organisation reader, this has no default overload, so a missing
                // register entry always reads as off.
                return FindByTag(ConfigurationFactory?.RegisterConfiguration, i => i.TagId, tagId)?.ConfigValue == "1";
            }

            public static bool GetRegisterConfigValues(string tagId)
            {
                // Gives the same result as GetRegisterConfigBoolValues.
                return GetRegisterConfigBoolValues(tagId);
            }

            public static double GetRegisterConfigDoubleValues(double defaultValue, string tagId)
            {
                // Uses the same invariant float parsing as GetConfigDoubleValues, but on the
                // register list.
                return ToDouble(FindByTag(ConfigurationFactory?.RegisterConfiguration, i => i.TagId, tagId)?.ConfigValue, defaultValue);
            }

            public static bool IsConfigExistsInRegisterConfigurationBasedOnTagId(string tagId)
            {
                // Existence only: an entry with a null or "0" value still counts.
                return FindByTag(ConfigurationFactory?.RegisterConfiguration, i => i.TagId, tagId) != null;
            }

            /// <summary>
            /// Settings of the signed-in user, read the same way.
            /// </summary>
            public static bool GetUserConfigBoolValues(string tagId)
            {
                // Again, an exact "1" is needed, and a missing user entry reads as off.
                return GetUserConfigStringValues(tagId) == "1";
            }

            public static string GetUserConfigStringValues(string tagId)
            {
                return FindByTag(ConfigurationFactory?.UserConfiguration, i => i.TagId, tagId)?.ConfigValue;
            }

            public static int GetUserConfigIntValues(int defaultValue, string tagId)
            {
                // A missing or non-integer user value gives defaultValue.
                return ToInt(GetUserConfigStringValues(tagId), defaultValue);
            }

            public static double GetUserDoubleValues(double defaultValue, string tagId)
            {
                // A missing or non-numeric user value gives defaultValue.
                return ToDouble(GetUserConfigStringValues(tagId), defaultValue);
            }

            /// <summary>
            /// The value is stored as the enum's number; a missing or unknown number gives the
            /// default.
            /// </summary>
            public static T GetUserConfigEnumValue<T>(T defaultValue, string tagId) where T : struct, Enum
            {
                string value = GetUserConfigStringValues(tagId);
                // Only a declared numeric value is accepted. With members 0, 1 and 2, the text "2"
                // gives member 2, while "5", a combination such as 3, or a member's name all give
                // defaultValue.
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number) && Enum.IsDefined(typeof(T), number))
                {
                    // Enum.ToObject turns the checked int into T without a boxing cast from int.
                    return (T)Enum.ToObject(typeof(T), number);
                }

                return defaultValue;
            }

            public static bool IsUserConfigExistsBasedOnTagId(string tagId)
            {
                // True when an entry with the tag is in UserConfiguration, whatever its value.
                return FindByTag(ConfigurationFactory?.UserConfiguration, i => i.TagId, tagId) != null;
            }

            /// <summary>
            /// Menu rights: a menu is allowed when the user's entry for its tag has the value 1.
            /// </summary>
            public static bool GetUserMenusBoolValues(string tag)
            {
                // Delegates to the general overload with the value 1.
                return GetUserMenuBoolValues(1, tag);
            }

            /// <summary>
            /// True when the user's entry for the tag has exactly the given value.
            /// </summary>
            public static bool GetUserMenuBoolValues(int value, string tag)
            {
                // Menus match on Tag, not TagId. When no entry is found, the lifted comparison
                // with null is false, so a missing menu is never allowed, whatever value is asked
                // for.
                return FindByTag(ConfigurationFactory?.UserMenu, i => i.Tag, tag)?.Value == value;
            }

            public static bool GetAccountsUserMenusBoolValues(string tag)
            {
                // The accounts menu list is separate from UserMenu, and a tag allowed in one says
                // nothing about the other.
                return FindByTag(ConfigurationFactory?.AccountsUserMenu, i => i.Tag, tag)?.Value == 1;
            }

            /// <summary>
            /// Tags are matched without surrounding blanks and without regard to case.
            /// </summary>
            private static T FindByTag<T>(IEnumerable<T> items, Func<T, string> tagOf, string tag) where T : class
            {
                // The first matching entry wins when tags repeat, and null entries are skipped.
                // For example, " Tax " matches "TAX". A null tag equals a null entry tag, so
                // passing null returns the first entry whose tag is null.
                return items?.FirstOrDefault(i => i != null && string.Equals(tagOf(i)?.Trim(), tag?.Trim(), StringComparison.OrdinalIgnoreCase));
            }

            private static int ToInt(string value, int defaultValue)
            {
                // The invariant culture keeps parsing independent of the machine's regional
                // settings. NumberStyles.Integer allows a sign and surrounding blanks, so " 12 "
                // gives 12.
                return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue;
            }

            private static double ToDouble(string value, double defaultValue)
            {
                // NumberStyles.Float accepts a sign, a decimal point and an exponent, so "1e3"
                // gives 1000, while text with thousands separators fails and gives the default.
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : defaultValue;
            }
        }
    }
}
