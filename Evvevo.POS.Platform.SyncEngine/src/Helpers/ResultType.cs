/*
 * Describes one JSON payload shape for Newtonsoft.Json, in which every key is optional and maps
 * onto its own property through a JsonProperty attribute. The payload can carry many lists of
 * entities, a few single objects, counting and paging figures, and an error object.
 * Deserialization fills only the keys that are present. A string indexer lets callers read or
 * write any property by its C# name through reflection, so generic code can reach a collection
 * without a switch over every key.
 */
using System.Collections.Generic;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Newtonsoft.Json;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    /// <summary>
    /// Every member is an auto-property with no initializer. After deserialization, any collection
    /// or object whose key was absent is still null, and any number or flag is still zero or false.
    /// Callers must null-check before enumerating.
    /// </summary>
    public class ResultType
    {
        /// <summary>
        /// JSON keys here are plural camelCase, while C# names are mostly singular. The indexer
        /// matches only the C# name, so this["Category"] returns this list and this["categories"]
        /// does not.
        /// </summary>
        [JsonProperty("categories")]
        public IEnumerable<Category> Category { get; set; }

        [JsonProperty("products")]
        public IEnumerable<Product> Product { get; set; }

        [JsonProperty("skuDetails")]
        public IEnumerable<SkuDetail> SkuDetail { get; set; }

        [JsonProperty("productEanCodes")]
        public IEnumerable<EanCodeDetail> EanCodeDetail { get; set; }

        [JsonProperty("serialNumberDetails")]
        public IEnumerable<SerialNumberDetail> SerialNumberDetail { get; set; }

        [JsonProperty("uiLayouts")]
        public IEnumerable<UiLayout> UiLayout { get; set; }

        [JsonProperty("taxFormulas")]
        public IEnumerable<TaxFormula> TaxFormula { get; set; }

        [JsonProperty("taxes")]
        public IEnumerable<Tax> Tax { get; set; }

        [JsonProperty("customers")]
        public IEnumerable<Customer> Customer { get; set; }

        [JsonProperty("configurations")]
        public IEnumerable<Configuration> Configuration { get; set; }

        [JsonProperty("businessFormulas")]
        public IEnumerable<BusinessFormula> BusinessFormula { get; set; }

        [JsonProperty("payments")]
        public IEnumerable<Payment> Payment { get; set; }

        [JsonProperty("paymentGroups")]
        public IEnumerable<PaymentGroup> PaymentGroup { get; set; }

        [JsonProperty("paymentVendors")]
        public IEnumerable<PaymentVendor> PaymentVendor { get; set; }

        [JsonProperty("couponMasters")]
        public IEnumerable<CouponMaster> CouponMaster { get; set; }

        [JsonProperty("organizations")]
        public IEnumerable<Organization> Organization { get; set; }

        [JsonProperty("userConfigurations")]
        public IEnumerable<UserConfiguration> UserConfiguration { get; set; }

        [JsonProperty("registerConfigurations")]
        public IEnumerable<RegisterConfiguration> RegisterConfiguration { get; set; }

        [JsonProperty("locations")]
        public IEnumerable<Location> Location { get; set; }

        [JsonProperty("priceLevels")]
        public IEnumerable<PriceLevel> PriceLevel { get; set; }

        [JsonProperty("unicodeProducts")]
        public IEnumerable<UnicodeProduct> UnicodeProduct { get; set; }

        [JsonProperty("userMenus")]
        public IEnumerable<UserMenu> UserMenu { get; set; }

        [JsonProperty("salesMan")]
        public IEnumerable<SalesMan> SalesMan { get; set; }

        [JsonProperty("conversionMappings")]
        public IEnumerable<ConversionMapping> ConversionMapping { get; set; }

        [JsonProperty("printProfileDetail")]
        public IEnumerable<PrintProfileDetail> PrintProfileDetail { get; set; }

        [JsonProperty("printFieldDetails")]
        public IEnumerable<PrintFieldDetail> PrintFieldDetail { get; set; }

        [JsonProperty("customerMasterDetail")]
        public IEnumerable<CustomerMasterAttribute> CustomerMasterAttribute { get; set; }

        [JsonProperty("sessions")]
        public IEnumerable<Session> Session { get; set; }

        [JsonProperty("gstStateMaster")]
        public IEnumerable<GstStateMaster> GstStateMaster { get; set; }

        [JsonProperty("doctors")]
        public IEnumerable<Doctor> Doctor { get; set; }

        [JsonProperty("genericNames")]
        public IEnumerable<GenericName> GenericName { get; set; }

        /// <summary>
        /// The JSON key "sales" fills a property named SaleReturnInfo that holds Sale items.
        /// Indexer lookups must use "SaleReturnInfo".
        /// </summary>
        [JsonProperty("sales")]
        public IEnumerable<Sale> SaleReturnInfo { get; set; }

        [JsonProperty("productInformations")]
        public IEnumerable<ProductInformation> ProductInformation { get; set; }

        [JsonProperty("matrixEanCodes")]
        public IEnumerable<MatrixEanCode> MatrixEanCode { get; set; }

        [JsonProperty("mainCategories")]
        public IEnumerable<MainCategory> MainCategory { get; set; }

        [JsonProperty("matrixCategories")]
        public IEnumerable<MatrixCategory> MatrixCategory { get; set; }

        [JsonProperty("creditInfos")]
        public IEnumerable<CreditInfo> CreditInfo { get; set; }

        [JsonProperty("loyaltyPoints")]
        public IEnumerable<LoyaltyPoint> LoyaltyPoint { get; set; }

        [JsonProperty("unicodeCustomers")]
        public IEnumerable<UnicodeCustomer> UnicodeCustomer { get; set; }

        /// <summary>
        /// The key "register" holds one Register object. The key "registers" further down holds a
        /// list of them, so the two keys feed two separate properties.
        /// </summary>
        [JsonProperty("register")]
        public Register Register { get; set; }
  
        [JsonProperty("offerList")]
        public IEnumerable<Offer> Offer { get; set; }

        [JsonProperty("productCatCombination")]
        public IEnumerable<ProductCatCombination> ProductCatCombination { get; set; }

        [JsonProperty("eyePowers")]
        public IEnumerable<EyePower> EyePower { get; set; }

        [JsonProperty("channelMaster")]
        public IEnumerable<Channel> Channel { get; set; }

        [JsonProperty("optSalesOrder")]
        public IEnumerable<SalesOrder> SalesOrder { get; set; }

        /// <summary>
        /// This key holds a single object rather than a collection, so the indexer hands back one
        /// OptPrescription and not a sequence.
        /// </summary>
        [JsonProperty("optPrescription")]
        public OptPrescription OptPrescription { get; set; }

        [JsonProperty("jobOrders")]
        public IEnumerable<JobOrder> JobOrders { get; set; }

        [JsonProperty("deliveryMode")]
        public IEnumerable<DeliveryMode> DeliveryMode { get; set; }

        /// <summary>
        /// The key "embeddedBarcodes" is read into WeighableBarcodeProfile items. The JSON key and
        /// the C# name differ, so both must be kept in mind when adding lookups.
        /// </summary>
        [JsonProperty("embeddedBarcodes")]
        public IEnumerable<WeighableBarcodeProfile> WeighableBarcodeProfile { get; set; }

        [JsonProperty("shortcuts")]
        public IEnumerable<Shortcut> Shortcut { get; set; }

        [JsonProperty("customerRoute")]
        public IEnumerable<CustomerRoute> CustomerRoute { get; set; }

        [JsonProperty("rrnCnDetails")]
        public IEnumerable<RrnCnDetails> RrnCnDetails { get; set; }

        #region Odata Routine

        /// <summary>
        /// This is an int with no initializer, so a payload without "count" leaves it at 0, which
        /// looks the same as a real count of zero.
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }

        #endregion Odata Routine

        /// <summary>
        /// The paging keys use snake_case, unlike the camelCase entity keys.
        /// </summary>
        [JsonProperty("total_records")]
        public int TotalRecords { get; set; }

        [JsonProperty("current_page")]
        public int CurrentPage { get; set; }

        [JsonProperty("per_page")]
        public int PerPage { get; set; }

        [JsonProperty("total_pages")]
        public int TotalPages { get; set; }

        /// <summary>
        /// This flag is false when the key is missing, so a payload with no paging data reads as
        /// "no more pages".
        /// </summary>
        [JsonProperty("has_more_pages")]
        public bool HasMorePage { get; set; }

        /// <summary>
        /// The key "customer" holds a single Customer and is separate from the "customers" list.
        /// Its C# name is UniqueCustomer.
        /// </summary>
        [JsonProperty("customer")]
        public Customer UniqueCustomer { get; set; }

        [JsonProperty("customerAttributesVisibility")]
        public IEnumerable<CustomerAttributesVisibilty> CustomerAttributesVisibilty { get; set; }

        [JsonProperty("customerCategories")]
        public IEnumerable<CustomerCategories> CustomerCategories { get; set; }

        [JsonProperty("taxSlabs")]
        public IEnumerable<TaxSlabs> TaxSlabs { get; set; }

        /// <summary>
        /// The key "optEmrDetails" is read into a property named UniqueEmrDetail, and despite that
        /// name it is a collection.
        /// </summary>
        [JsonProperty("optEmrDetails")]
        public IEnumerable<OptEmrDetail> UniqueEmrDetail { get; set; }

        [JsonProperty("outletMaster")]
        public IEnumerable<Outlet> Outlet { get; set; }

        [JsonProperty("salesOrderItems")]
        public IEnumerable<SalesOrderItem> SalesOrderItem { get; set; }

        [JsonProperty("deliveryTypes")]
        public IEnumerable<HomeDeliveryType> HomeDeliveryType { get; set; }

        [JsonProperty("indentRequests")]
        public IEnumerable<IndentList> IndentList { get; set; }

        /// <summary>
        /// The key "refunds" fills SaleReturn.
        /// </summary>
        [JsonProperty("refunds")]
        public IEnumerable<SaleReturn> SaleReturn { get; set; }

        [JsonProperty("loyaltyPrograms")]
        public IEnumerable<LoyaltyProgram> LoyaltyProgram { get; set; }

        [JsonProperty("itemFavorites")]
        public IEnumerable<ItemFavourite> ItemFavourite { get; set; }

        [JsonProperty("transactionPrefixes")]
        public IEnumerable<TransactionPrefixes> TransactionPrefixes { get; set; }

        [JsonProperty("customerOutstanding")]
        public IEnumerable<CustomerOutstanding> CustomerOutstandings { get; set; }

        [JsonProperty("giftVouchers")]
        public IEnumerable<GiftVoucher> GiftVoucher { get; set; }

        [JsonProperty("reasons")]
        public IEnumerable<ReasonMaster> ReasonMaster { get; set; }

        [JsonProperty("flatOffers")]
        public IEnumerable<FlatOffer> FlatOffer { get; set; }

        [JsonProperty("currencyMasters")]
        public IEnumerable<CurrencyMaster> CurrencyMaster { get; set; }

        [JsonProperty("accountPayments")]
        public IEnumerable<AccountPayments> AccountPayments { get; set; }

        [JsonProperty("accountPaymentGroups")]
        public IEnumerable<AccountPaymentGroup> AccountPaymentGroup { get; set; }

        [JsonProperty("banks")]
        public IEnumerable<Banks> Banks { get; set; }

        [JsonProperty("accountsUserMenus")]
        public IEnumerable<AccountsUserMenu> AccountsUserMenu { get; set; }

        [JsonProperty("receipts")]
        public IEnumerable<Receipts> Receipts { get; set; }

        [JsonProperty("insurance")]
        public IEnumerable<Insurance> Insurance { get; set; }

        [JsonProperty("prescription")]
        public IEnumerable<Prescription> Prescription { get; set; }

        [JsonProperty("accountsPrintFieldDetails")]
        public IEnumerable<AccountsPrintFieldDetail> AccountsPrintFieldDetail { get; set; }

        [JsonProperty("accountsPrintProfileDetail")]
        public IEnumerable<AccountsPrintProfileDetail> AccountsPrintProfileDetail { get; set; }

        [JsonProperty("accountConfigurations")]
        public IEnumerable<AccountConfigurations> AccountConfigurations { get; set; }

        /// <summary>
        /// The key "rateMasters" fills PriceMaster.
        /// </summary>
        [JsonProperty("rateMasters")]
        public IEnumerable<PriceMaster> PriceMaster { get; set; }

        [JsonProperty("customerAttributes")]
        public IEnumerable<CustomerAttributes> CustomerAttributes { get; set; }

        /// <summary>
        /// The key "orders" is read as SalesOrderCommon items, which is a different list from the
        /// "optSalesOrder" SalesOrder list above.
        /// </summary>
        [JsonProperty("orders")]
        public IEnumerable<SalesOrderCommon> SalesOrderCommon { get; set; }

        [JsonProperty("cashDenominations")]
        public IEnumerable<DenominationMaster> DenominationMaster { get; set; }

        [JsonProperty("deliveryAddress")]
        public IEnumerable<DeliveryAddress> DeliveryAddress { get; set; }

        [JsonProperty("registers")]
        public IEnumerable<Register> Registers { get; set; }

        [JsonProperty("terminals")]
        public IEnumerable<Terminals> Terminals { get; set; }

        /// <summary>
        /// The key "disease" is read into InsuranceClaimDisease.
        /// </summary>
        [JsonProperty("disease")]
        public IEnumerable<DiseaseMaster> InsuranceClaimDisease { get; set; }

        [JsonProperty("integratedPaymentTerminal")]
        public IntegratedPaymentTerminal IntegratedPaymentTerminal { get; set; }

        /// <summary>
        /// The key "error" holds a single TransactionError. It is null whenever the payload carries
        /// no error object.
        /// </summary>
        [JsonProperty("error")]
        public TransactionError TransactionError { get; set; }

        [JsonProperty("addonSaaSConfig")]
        public IEnumerable<AddonSaasConfig> AddonSaasConfigs { get; set; }

        /// <summary>
        /// The key "dueBillPayments" fills CollectionEntry.
        /// </summary>
        [JsonProperty("dueBillPayments")]
        public IEnumerable<CollectionEntry> CollectionEntry { get; set; }

        [JsonProperty("easyBarcodes")]
        public IEnumerable<EasyBarcode> EasyBarcodes { get; set; }
        [JsonProperty("orderTypes")]
        public IEnumerable<OrderType> OrderType { get; set; }
        
        [JsonProperty("modifiers")]
        public IEnumerable<Modifier> Modifiers { get; set; }

        /// <summary>
        /// The key "modifierGroups" is typed as ModifierOption items, not as a group type.
        /// </summary>
        [JsonProperty("modifierGroups")]
        public IEnumerable<ModifierOption> ModifierGroups { get; set; }

        [JsonProperty("taxGroupDetails")]
        public IEnumerable<TaxGroup> TaxGroupDetail { get; set; }

        [JsonProperty("salesDetails")]
        public IEnumerable<SaleHistory> SaleHistory { get; set; }

        /// <summary>
        /// The type is written with a partial namespace path because RiderInfo sits in the
        /// SaleOrder sub-namespace, which the using directives do not import. The path resolves
        /// through the enclosing Evvevo.POS namespace.
        /// </summary>
        [JsonProperty("riderinfo")]
        public IEnumerable<CoreHelper.DataBase.Models.SaleOrder.RiderInfo> Ridersinfo { get; set; }

        /// <summary>
        /// Unlike the other collections, this one is a List, so callers can add to it in place. It
        /// is filled from the key "getDoDetails".
        /// </summary>
        [JsonProperty("getDoDetails")]
        public List<DelearDetails> DelearDetailsWrapper { get; set; }

        [JsonProperty("locationDetails")]
        public OutletLocationDetails OutletLocationDetails { get; set; }

        /// <summary>
        /// The key "session" holds one Session, named SessionResult here. The key "sessions" is a
        /// separate list.
        /// </summary>
        [JsonProperty("session")]
        public Session SessionResult { get; set; }
        
        /// <summary>
        /// Both accessors call Type.GetProperty with the C# property name. That lookup is
        /// case-sensitive, covers public properties of the runtime type, and ignores JsonProperty
        /// names. An unknown name makes GetProperty return null, so the next call throws a
        /// NullReferenceException.
        /// </summary>
        public object this[string propertyName]
        {
            // The result comes back as object. Collections must be cast to their IEnumerable type,
            // and the int and bool fields come back boxed. For example, this["Count"] on a payload
            // without "count" yields a boxed 0.
            get { return GetType().GetProperty(propertyName).GetValue(this, null); }
            // SetValue requires a value that can be assigned to the property's type. For example,
            // this["Count"] = 5 stores 5, while this["Count"] = "5" throws an ArgumentException
            // because a string is not an int.
            set { GetType().GetProperty(propertyName).SetValue(this, value, null); }
        }
    }
}
