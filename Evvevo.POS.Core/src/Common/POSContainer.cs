/*
 * Copies the current display, printer, payment terminal and export settings from
 * ConfigFileResolver.ConfigInfo into a settable object. CoreConfiguration.BuildNewProductSearch
 * passes this object to the product search extension.
 */
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings;

namespace Evvevo.POS.Core.Common
{
    public class POSContainer
    {
        /// <summary>
        /// Each property is read only once, here, so the container holds the values current at
        /// construction. Later assignments to ConfigInfo's properties are not seen by containers
        /// that already exist, and setting a property on the container does not write back to
        /// ConfigInfo.
        /// </summary>
        public POSContainer()
        {
            Language = ConfigFileResolver.ConfigInfo.Language;
            Theme = ConfigFileResolver.ConfigInfo.Theme;
            View = ConfigFileResolver.ConfigInfo.View;
            Printer = ConfigFileResolver.ConfigInfo.Printer;
            TargetPrinter = ConfigFileResolver.ConfigInfo.TargetPrinter;
            PaymentTerminal = ConfigFileResolver.ConfigInfo.PaymentTerminal;
            DefaultExport = ConfigFileResolver.ConfigInfo.DefaultExport;
            // The source name differs: InBuiltKeyboardRequired fills InBuiltKeyBoard.
            InBuiltKeyBoard = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired;
            RestrictTransactionPage = ConfigFileResolver.ConfigInfo.RestrictTransactionPage;
            SnapViewFontType = ConfigFileResolver.ConfigInfo.SnapViewFontType;
            ItemTileSizeType = ConfigFileResolver.ConfigInfo.ItemTileSizeType;
            CartDensitySizeType = ConfigFileResolver.ConfigInfo.CartDensitySizeType;
            EnableFavoriteOption = ConfigFileResolver.ConfigInfo.EnableFavoriteOption;
            EnableRightHandOption = ConfigFileResolver.ConfigInfo.EnableRightHandOption;
        }
        public Language Language { get; set; }
        public SnapViewFontType SnapViewFontType { get; set; }
        public ItemTileSizeType ItemTileSizeType { get; set; }
        public CartDensitySizeType CartDensitySizeType { get; set; }
        public Theme Theme { get; set; }
        public View View { get; set; }
        public string Printer { get; set; }
        public TargetPrinter TargetPrinter { get; set; }
        public string PaymentTerminal { get; set; }
        public string DefaultExport { get; set; }
        public bool InBuiltKeyBoard { get; set; }
        public bool EnableFavoriteOption { get; set; }
        public bool EnableRightHandOption { get; set; }
        public bool RestrictTransactionPage { get; set; }
        /// <summary>
        /// The constructor does not set this property, so it starts false whatever the
        /// configuration holds.
        /// </summary>
        public bool TouchRetainSearchText { get; set; }
    }
}
