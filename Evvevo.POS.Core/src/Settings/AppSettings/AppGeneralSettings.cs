/*
 * Holds enums nested in the static partial class AppSettings for baud rates, menu entries, cart
 * density, tile size and help menu items. Most members carry either a LocalizedDescription, with a
 * resource key in Resources plus literal text, or a plain Description. Display text must therefore
 * be read from the attribute, not the member name, and the two often differ. Members without an
 * attribute have no display text. Some enums fix their numeric values explicitly and others rely
 * on declaration order, which matters wherever a value is stored or compared as a number.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Evvevo.POS.Core.Settings
{
    public static partial class AppSettings
    {
    /// <summary>
    /// Member names are ordinal and the rate lives only in Description; values follow declaration
    /// order, so BaudValue3 is 2 numerically yet describes 9600, and its number is not the rate.
    /// </summary>
    public enum Baud
    {
        [Description("2400")]
        BaudValue1,

        [Description("4800")]
        BaudValue2,

        [Description("9600")]
        BaudValue3,

        [Description("19200")]
        BaudValue4,

        [Description("38400")]
        BaudValue5
    }

    public enum GeneralMenuList
    {
        [LocalizedDescription("Menu_CustomerFacingDisplay", typeof(Resources), "Customer Facing Display")]
        CustomerFacingDisplay = 0,

        [LocalizedDescription("Menu_ForceFullSync", typeof(Resources), "Force Full Sync")]
        ForceFullSync = 1
    }

    /// <summary>
    /// Values are explicit, jump from 20 to 23 and leave further gaps up to 63; a cast such as
    /// (MenuList)21 yields a value with no named member.
    /// </summary>
    public enum MenuList
    {
        [LocalizedDescription("Menu_Cart", typeof(Resources), "Cart")]
        Cart = 0,

        [LocalizedDescription("Menu_Sale_Invoice", typeof(Resources), "Sales Bill")]
        Invoice = 1,

        [LocalizedDescription("Menu_SalesOrder", typeof(Resources), "Sales Order")]
        SalesOrder = 2,

        [LocalizedDescription("Sales Orders", typeof(Resources), "Orders")]
        OnlineOrders = 3,

        [LocalizedDescription("Menu_SaleInvoice", typeof(Resources), "SalesInvoice")]
        SaleInvoice = 4,

        [LocalizedDescription("Menu_Sales", typeof(Resources), "Sales")]
        Sales = 5,

        [LocalizedDescription("Menu_About", typeof(Resources), "About")]
        About = 6,

        [LocalizedDescription("Menu_JobOrderConversion", typeof(Resources), "Job Order Convertion")]
        JobOrderConvertion = 7,

        [LocalizedDescription("Menu_JobOrderRecepit", typeof(Resources), "Job Order Receipt")]
        JobOrderReceipt = 8,

        [LocalizedDescription("Menu_SaleReturn", typeof(Resources), "Sales Return")]
        SalesReturn = 9,

        [LocalizedDescription("Menu_CollectionEntry", typeof(Resources), "Collection Entry")]
        CollectionEntry = 10,

        [LocalizedDescription("Menu_Receipts", typeof(Resources), "Receipts")]
        Receipts = 11,

        [LocalizedDescription("Menu_BulkOrder", typeof(Resources), "Bulk Order Conversion")]
        BulkOrder = 12,

        [LocalizedDescription("Menu_Session", typeof(Resources), "Session")]
        Session = 13,

        [LocalizedDescription("Menu_Indent", typeof(Resources), "Indent")]
        Indent = 14,

        [LocalizedDescription("Menu_TransactionsReprint", typeof(Resources), "Transactions (Reprint)")]
        RePrint = 15,

        /// <summary>
        /// The only member here that has both a LocalizedDescription and a plain Description.
        /// </summary>
        [LocalizedDescription("Menu_Transactions", typeof(Resources), "Transactions"), Description("Transactions")]
        Transactions = 16,

        /// <summary>
        /// The member name and its label differ: DashBoard is labelled Reports.
        /// </summary>
        [LocalizedDescription("Menu_Reports", typeof(Resources), "Reports")]
        DashBoard = 17,

        [LocalizedDescription("Menu_BFL_Widget", typeof(Resources), "BFL Widget")]
        Widget = 18,

        [LocalizedDescription("Menu_Logout", typeof(Resources), "Logout")]
        Logout = 19,

        [LocalizedDescription("Menu_Configuration", typeof(Resources), "Configuration")]
        Configuration = 20,
        /// <summary>
        /// From here on, members carry no description attribute.
        /// </summary>
        Actions = 23,
        Alerts = 24,
        CustomerCare = 32,
        ExportOrShareData = 33,
        NewSaleReturn = 39,
        PhysicalInventory = 42,
        RetailSummary = 46,
        Summary = 56,
        Terminal = 57,
        UpdateEntries = 58,
        Utilities = 59,
        ViewSelection = 62,
        BasicSettings = 63
    }

    /// <summary>
    /// Labels are shifted against the names: Default shows Detailed, Compact shows Comfort and
    /// SuperCompact shows Compact.
    /// </summary>
    [Serializable]
    public enum CartDensitySizeType
    {
        [LocalizedDescription("CartDensitySizeType_Default", typeof(Resources), "Detailed")]
        Default = 0,

        [LocalizedDescription("CartDensitySizeType_Compact", typeof(Resources), "Comfort")]
        Compact = 1,

        [LocalizedDescription("CartDensitySizeType_SuperCompact", typeof(Resources), "Compact")]
        SuperCompact = 2
    }

    [Serializable]
    public enum ItemTileSizeType
    {
        [LocalizedDescription("TileSizeType_Small", typeof(Resources), "Small")]
        Small = 0,

        /// <summary>
        /// Medium uses the TileSizeType_Regular key, so the key and the member name do not match.
        /// </summary>
        [LocalizedDescription("TileSizeType_Regular", typeof(Resources), "Medium")]
        Medium = 1,

        [LocalizedDescription("TileSizeType_Large", typeof(Resources), "Large")]
        Large = 2
    }

    /// <summary>
    /// No explicit values, so members number from 0 in order: ContactNumber is 0 and ShowID is 11.
    /// The last three members carry no attribute.
    /// </summary>
    public enum HelpMenuList
    {
        [LocalizedDescription("About_Call_us", typeof(Resources), "Call us at")]
        ContactNumber,

        [LocalizedDescription("About_Email_us", typeof(Resources), "Email us at")]
        EMail,
        
        [LocalizedDescription("Menu_Feedback", typeof(Resources), "Feedback")]
        Feedback,

        [LocalizedDescription("Menu_Livechat", typeof(Resources), "Livechat")]
        LiveChatSupport,

        [LocalizedDescription("Menu_Resources", typeof(Resources), "Resources")]
        Resources,

        [LocalizedDescription("Menu_ShortcutsHelp", typeof(Resources), "Shortcuts Help")]
        ShortcutHelp,

        [LocalizedDescription("Menu_AppTour", typeof(Resources), "App Tour")]
        Tour,

        [LocalizedDescription("Menu_About", typeof(Resources), "About")]
        About,

        [LocalizedDescription("Menu_AppLogs", typeof(Resources), "App Logs")]
        AppLogs,
        ActivePOS,
        Marketplace,
        ShowID
    }
    }
}
