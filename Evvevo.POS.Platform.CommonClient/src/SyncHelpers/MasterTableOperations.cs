/*
 * Builds, empties, versions and backs up the client's local SQLite store, all through the one
 * SQLiteConnection and database file path held by a SyncEngine. CreateTables makes one table per
 * model type in a single transaction, and DropUnRegisteredTables and DropRegisteredTables empty
 * two disjoint groups of those tables without dropping them. IsMigrationRequired and
 * PerformMigration compare the schema number kept in SQLite's user_version header with the
 * configured DataBaseVersion and share that target through the static lastDataBaseVersion field.
 * For a registered client, UpgradeDatabaseIfNecessary then runs numbered data steps from the first
 * missing one to the last before stamping the new number. The steps read and write tables such as
 * Product, Customer, ApiResource and Category, so those tables must already exist, which
 * CreateTables provides, before a migration runs; PerformBackUpOperation stands apart and copies
 * the database file, reporting failure in its result.
 */
namespace Evvevo.POS.Platform.CommonClient.SyncHelpers
{
    #region USING DIRECTIVES

    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess.Settings;
    using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using static Evvevo.POS.Platform.CommonClient.Helpers.ClientHelper;
    using SQLiteNetExtensions.Extensions;
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    #endregion USING DIRECTIVES

    /// <summary>
    /// This class is used as the base class for master table creation, deletion, migration and back up.
    /// </summary>
    public static class MasterTableOperations
    {
        #region PRIVATE FIELDS

        /// <summary>
        /// This variable is used to hold the value of last database version.
        /// </summary>
        private static int lastDataBaseVersion;

        #endregion PRIVATE FIELDS

        /// <summary>
        /// Creates the tables.
        /// </summary>
        public static async Task CreateTables(SyncEngine syncEngine)
        {
            // sqlite-net's CreateTable issues CREATE TABLE IF NOT EXISTS and, for a table that
            // already exists, adds columns for any new model properties, so running this on an
            // existing database keeps its rows and only widens the schema. Columns added this way
            // start as NULL in old rows, which is what several upgrade steps later fill with
            // defaults. RunInTransaction rolls back every statement in the batch and rethrows if
            // any one of them throws, so a failure leaves no partial set of new tables.
            syncEngine.SQLiteConnection.RunInTransaction(() =>
            {

                // AnalyticsRealm, the Hold tables, LoginDetails, OutletLocationDetails, the
                // registration and URL tables, the invoice detail tables, ItemFavourite and the
                // device settings tables are emptied only by DropRegisteredTables; the remaining
                // models here are emptied by DropUnRegisteredTables, apart from the two noted
                // further down.
                syncEngine.SQLiteConnection.CreateTable<AnalyticsRealm>();
                syncEngine.SQLiteConnection.CreateTable<AuditDetail>();
                syncEngine.SQLiteConnection.CreateTable<ClientAudit>();
                syncEngine.SQLiteConnection.CreateTable<BusinessFormula>();
                syncEngine.SQLiteConnection.CreateTable<TaxFormula>();
                syncEngine.SQLiteConnection.CreateTable<Category>();
                syncEngine.SQLiteConnection.CreateTable<Configuration>();
                syncEngine.SQLiteConnection.CreateTable<RegisterConfiguration>();
                syncEngine.SQLiteConnection.CreateTable<AccountConfigurations>();
                syncEngine.SQLiteConnection.CreateTable<ConversionMapping>();
                syncEngine.SQLiteConnection.CreateTable<CouponDenomination>();
                syncEngine.SQLiteConnection.CreateTable<CouponMaster>();
                syncEngine.SQLiteConnection.CreateTable<Customer>();
                syncEngine.SQLiteConnection.CreateTable<CustomerAttributesVisibilty>();
                syncEngine.SQLiteConnection.CreateTable<CustomerCategories>();
                syncEngine.SQLiteConnection.CreateTable<CustomerMasterAttribute>();
                syncEngine.SQLiteConnection.CreateTable<GstStateMaster>();
                syncEngine.SQLiteConnection.CreateTable<UnicodeCustomer>();
                syncEngine.SQLiteConnection.CreateTable<CustomerRoute>();
                syncEngine.SQLiteConnection.CreateTable<Doctor>();
                syncEngine.SQLiteConnection.CreateTable<PrintFieldDetail>();
                syncEngine.SQLiteConnection.CreateTable<PrintFunctionField>();
                syncEngine.SQLiteConnection.CreateTable<PrintProfileDetail>();
                syncEngine.SQLiteConnection.CreateTable<PrintPageTitle>();
                syncEngine.SQLiteConnection.CreateTable<AccountsPrintProfileDetail>();
                syncEngine.SQLiteConnection.CreateTable<AccountsPrintFieldDetail>();
                syncEngine.SQLiteConnection.CreateTable<AccountsPrintPageTitle>();
                syncEngine.SQLiteConnection.CreateTable<AccountsPrintFunctionField>();
                syncEngine.SQLiteConnection.CreateTable<GenericName>();
                syncEngine.SQLiteConnection.CreateTable<Hold>();
                syncEngine.SQLiteConnection.CreateTable<HoldProduct>();
                syncEngine.SQLiteConnection.CreateTable<HoldOffers>();
                syncEngine.SQLiteConnection.CreateTable<HoldModifier>();
                syncEngine.SQLiteConnection.CreateTable<VerticlHoldObjetcts>();
                syncEngine.SQLiteConnection.CreateTable<LayoutField>();
                syncEngine.SQLiteConnection.CreateTable<UiLayout>();
                syncEngine.SQLiteConnection.CreateTable<Location>();
                syncEngine.SQLiteConnection.CreateTable<OutletLocationDetails>();
                syncEngine.SQLiteConnection.CreateTable<LoginDetails>();
                syncEngine.SQLiteConnection.CreateTable<MainCategory>();
                syncEngine.SQLiteConnection.CreateTable<MatrixCategory>();
                syncEngine.SQLiteConnection.CreateTable<MatrixDetail>();
                syncEngine.SQLiteConnection.CreateTable<MatrixEanCode>();
                syncEngine.SQLiteConnection.CreateTable<MatrixCategoryId>();
                // Upgrade steps 1, 9, 14, 15 and 16 name Product columns directly in SQL
                // (isInventoryTracking, Is_Stock_Available_In_Location, EAN_Availability,
                // defaultBillingQuantity and others), so renaming one of those model columns makes
                // those statements fail with a no such column error.
                syncEngine.SQLiteConnection.CreateTable<Product>();
                // Upgrade step 13 rebuilds this table by hand with its own column list; a later
                // CreateTable call here adds any model column that the rebuilt table lacks, but it
                // does not remove columns or change the key.
                syncEngine.SQLiteConnection.CreateTable<Ingredient>();
                syncEngine.SQLiteConnection.CreateTable<EanCodeDetail>();
                syncEngine.SQLiteConnection.CreateTable<SerialNumberDetail>();
                syncEngine.SQLiteConnection.CreateTable<SkuDetail>();
                syncEngine.SQLiteConnection.CreateTable<ProductInformation>();
                syncEngine.SQLiteConnection.CreateTable<ProductInformationField>();
                syncEngine.SQLiteConnection.CreateTable<UnicodeProduct>();
                syncEngine.SQLiteConnection.CreateTable<ItemTaxPreference>();
                syncEngine.SQLiteConnection.CreateTable<HappyDays>();
                syncEngine.SQLiteConnection.CreateTable<HappyHours>();
                syncEngine.SQLiteConnection.CreateTable<Offer>();
                syncEngine.SQLiteConnection.CreateTable<OfferBasedCondition>();
                syncEngine.SQLiteConnection.CreateTable<OfferIssue>();
                syncEngine.SQLiteConnection.CreateTable<Period>();
                syncEngine.SQLiteConnection.CreateTable<SubCondition>();
                syncEngine.SQLiteConnection.CreateTable<SubIssue>();
                syncEngine.SQLiteConnection.CreateTable<OfferCustomers>();
                syncEngine.SQLiteConnection.CreateTable<OfferCustomerType>();
                syncEngine.SQLiteConnection.CreateTable<OfferCustomerAttributes>();
                syncEngine.SQLiteConnection.CreateTable<Organization>();
                syncEngine.SQLiteConnection.CreateTable<AccountPayments>();
                syncEngine.SQLiteConnection.CreateTable<AccountPaymentGroup>();
                // AccountSupportedAddons is created here but is emptied by neither
                // DropUnRegisteredTables nor DropRegisteredTables, so its rows survive both.
                syncEngine.SQLiteConnection.CreateTable<AccountSupportedAddons>();
                syncEngine.SQLiteConnection.CreateTable<Receipts>();
                syncEngine.SQLiteConnection.CreateTable<ReceiptAdjustmentBill>();
                syncEngine.SQLiteConnection.CreateTable<ReceiptCustomers>();
                syncEngine.SQLiteConnection.CreateTable<ReceiptPayments>();
                syncEngine.SQLiteConnection.CreateTable<ReceiptBanks>();
                syncEngine.SQLiteConnection.CreateTable<Banks>();
                syncEngine.SQLiteConnection.CreateTable<Payment>();
                syncEngine.SQLiteConnection.CreateTable<PaymentGroup>();
                syncEngine.SQLiteConnection.CreateTable<PaymentVendor>();
                syncEngine.SQLiteConnection.CreateTable<SupportedAddons>();
                syncEngine.SQLiteConnection.CreateTable<Terminals>();
                syncEngine.SQLiteConnection.CreateTable<PriceLevel>();
                syncEngine.SQLiteConnection.CreateTable<PriceLevelDetail>();
                syncEngine.SQLiteConnection.CreateTable<PriceSlabs>();
                syncEngine.SQLiteConnection.CreateTable<DemoUrl>();
                syncEngine.SQLiteConnection.CreateTable<Register>();
                syncEngine.SQLiteConnection.CreateTable<RegistrationData>();
                syncEngine.SQLiteConnection.CreateTable<BaseProductDetails>();
                syncEngine.SQLiteConnection.CreateTable<StoreUrl>();
                // ApiResource holds rows with resourceName and syncTs columns; most upgrade steps
                // reset syncTs for specific resource names here and skip that work when this table
                // has no rows.
                syncEngine.SQLiteConnection.CreateTable<ApiResource>();
                syncEngine.SQLiteConnection.CreateTable<AccountsApiResource>();
                syncEngine.SQLiteConnection.CreateTable<InvoiceDetail>();
                syncEngine.SQLiteConnection.CreateTable<SalesOrderInvoiceDetail>();
                syncEngine.SQLiteConnection.CreateTable<SalesMan>();
                syncEngine.SQLiteConnection.CreateTable<Denomination>();
                syncEngine.SQLiteConnection.CreateTable<PaymentSummary>();
                syncEngine.SQLiteConnection.CreateTable<Session>();
                syncEngine.SQLiteConnection.CreateTable<SessionCashTransactions>();
                syncEngine.SQLiteConnection.CreateTable<SessionDenomination>();
                syncEngine.SQLiteConnection.CreateTable<DenominationMaster>();
                syncEngine.SQLiteConnection.CreateTable<DeliveryAddress>();
                // Upgrade step 17 either empties this table or copies key into a NULL displayKey,
                // depending on whether the app type has third-party login access.
                syncEngine.SQLiteConnection.CreateTable<Shortcut>();
                syncEngine.SQLiteConnection.CreateTable<Tax>();
                syncEngine.SQLiteConnection.CreateTable<TaxGroup>();
                syncEngine.SQLiteConnection.CreateTable<UserConfiguration>();
                syncEngine.SQLiteConnection.CreateTable<UserMenu>();
                syncEngine.SQLiteConnection.CreateTable<AccountsUserMenu>();
                syncEngine.SQLiteConnection.CreateTable<TaxSlabs>();
                syncEngine.SQLiteConnection.CreateTable<TaxSlabDetails>();
                syncEngine.SQLiteConnection.CreateTable<EyePower>();
                syncEngine.SQLiteConnection.CreateTable<OptPrescriptionMaster>();
                syncEngine.SQLiteConnection.CreateTable<JobOrder>();
                syncEngine.SQLiteConnection.CreateTable<Channel>();
                syncEngine.SQLiteConnection.CreateTable<DeliveryMode>();
                syncEngine.SQLiteConnection.CreateTable<Outlet>();
                syncEngine.SQLiteConnection.CreateTable<HomeDeliveryType>();
                syncEngine.SQLiteConnection.CreateTable<HomeDeliveryAttribute>();
                syncEngine.SQLiteConnection.CreateTable<CartId>();
                syncEngine.SQLiteConnection.CreateTable<WeighableBarcodeProfile>();
                syncEngine.SQLiteConnection.CreateTable<WeighableBarcodeField>();
                syncEngine.SQLiteConnection.CreateTable<ExceptionAnalytics>();
                syncEngine.SQLiteConnection.CreateTable<PrintProfileSettings>();
                syncEngine.SQLiteConnection.CreateTable<CashDrawerSettings>();
                syncEngine.SQLiteConnection.CreateTable<PoleDisplaySettings>();
                syncEngine.SQLiteConnection.CreateTable<LoyaltyProgram>();
                syncEngine.SQLiteConnection.CreateTable<LoyaltySlabDetail>();
                syncEngine.SQLiteConnection.CreateTable<LoyaltyCalculationSlabDetail>();
                syncEngine.SQLiteConnection.CreateTable<SaleLoyaltyDetail>();
                syncEngine.SQLiteConnection.CreateTable<ProductImage>();
                syncEngine.SQLiteConnection.CreateTable<ItemFavourite>();
                syncEngine.SQLiteConnection.CreateTable<TransactionPrefixes>();
                syncEngine.SQLiteConnection.CreateTable<TransactionPrefixFields>();
                syncEngine.SQLiteConnection.CreateTable<ReasonMaster>();
                syncEngine.SQLiteConnection.CreateTable<FlatOffer>();
                syncEngine.SQLiteConnection.CreateTable<DataCleanUpSettings>();
                syncEngine.SQLiteConnection.CreateTable<MenuAudit>();
                syncEngine.SQLiteConnection.CreateTable<CurrencyMaster>();
                syncEngine.SQLiteConnection.CreateTable<ExchangeRateMaster>();
                syncEngine.SQLiteConnection.CreateTable<ItemLoyaltyMaster>();
                syncEngine.SQLiteConnection.CreateTable<CategoryLoyaltyMaster>();
                syncEngine.SQLiteConnection.CreateTable<PriceMaster>();
                syncEngine.SQLiteConnection.CreateTable<CustomerAttributes>();
                // Upgrade step 4 reads and rewrites this record through SettingsProcessorAccess,
                // and DropRegisteredTables empties it.
                syncEngine.SQLiteConnection.CreateTable<ApplicationProperties>();
                syncEngine.SQLiteConnection.CreateTable<UserUIConfiguration>();
                syncEngine.SQLiteConnection.CreateTable<DiseaseMaster>();
                syncEngine.SQLiteConnection.CreateTable<Insurance>();
                syncEngine.SQLiteConnection.CreateTable<Prescription>();
                syncEngine.SQLiteConnection.CreateTable<PrescriptionDtl>();
                syncEngine.SQLiteConnection.CreateTable<SalePrescriptionDtl>();
                syncEngine.SQLiteConnection.CreateTable<SaleInsurance>();
                syncEngine.SQLiteConnection.CreateTable<EasyBarcode>();
                syncEngine.SQLiteConnection.CreateTable<AddonSaasConfig>();
                syncEngine.SQLiteConnection.CreateTable<OrderType>();
                syncEngine.SQLiteConnection.CreateTable<Variant>();
                syncEngine.SQLiteConnection.CreateTable<ModifierGroup>();
                syncEngine.SQLiteConnection.CreateTable<Modifier>();
                syncEngine.SQLiteConnection.CreateTable<ModifierOption>();
                // SyncMetaDetail, like AccountSupportedAddons, is emptied by neither Drop method,
                // so whatever it holds stays after both have run.
                syncEngine.SQLiteConnection.CreateTable<SyncMetaDetail>();
              
            });

            // RunInTransaction has already committed, so this extra Commit has no open transaction
            // to close.
            syncEngine.SQLiteConnection.Commit();
            // Foreign-key enforcement is a per-connection setting in SQLite and is off by default,
            // so it is turned on once the tables exist.
            syncEngine.SQLiteConnection.Execute("PRAGMA foreign_keys = ON");
        }

        /// <summary>
        /// Clears the tables which don't have separate server.
        /// </summary>
        public static async Task DropUnRegisteredTables(SyncEngine syncEngine)
        {
            // Clears the master data while keeping table definitions. Registration, hold, login
            // and device settings tables are left for DropRegisteredTables.
            syncEngine.SQLiteConnection.RunInTransaction(() =>
            {

                // DeleteAll removes every row but keeps the table and its columns, so the next
                // sync can fill them without another CreateTables call. All deletions share one
                // transaction: if any of them throws, RunInTransaction rolls back every delete
                // above and rethrows, and the tables stay as they were.
                syncEngine.SQLiteConnection.DeleteAll<AuditDetail>();
                syncEngine.SQLiteConnection.DeleteAll<ClientAudit>();
                syncEngine.SQLiteConnection.DeleteAll<BusinessFormula>();
                syncEngine.SQLiteConnection.DeleteAll<TaxFormula>();
                syncEngine.SQLiteConnection.DeleteAll<Category>();
                syncEngine.SQLiteConnection.DeleteAll<Configuration>();
                syncEngine.SQLiteConnection.DeleteAll<RegisterConfiguration>();
                syncEngine.SQLiteConnection.DeleteAll<AccountConfigurations>();
                syncEngine.SQLiteConnection.DeleteAll<ConversionMapping>();
                syncEngine.SQLiteConnection.DeleteAll<CouponDenomination>();
                syncEngine.SQLiteConnection.DeleteAll<CouponMaster>();
                syncEngine.SQLiteConnection.DeleteAll<Customer>();
                syncEngine.SQLiteConnection.DeleteAll<CustomerAttributesVisibilty>();
                syncEngine.SQLiteConnection.DeleteAll<CustomerCategories>();
                syncEngine.SQLiteConnection.DeleteAll<CustomerMasterAttribute>();
                syncEngine.SQLiteConnection.DeleteAll<GstStateMaster>();
                syncEngine.SQLiteConnection.DeleteAll<UnicodeCustomer>();
                syncEngine.SQLiteConnection.DeleteAll<CustomerRoute>();
                syncEngine.SQLiteConnection.DeleteAll<Doctor>();
                syncEngine.SQLiteConnection.DeleteAll<PrintFieldDetail>();
                syncEngine.SQLiteConnection.DeleteAll<PrintProfileDetail>();
                syncEngine.SQLiteConnection.DeleteAll<PrintPageTitle>();
                syncEngine.SQLiteConnection.DeleteAll<PrintFunctionField>();
                syncEngine.SQLiteConnection.DeleteAll<AccountsPrintProfileDetail>();
                syncEngine.SQLiteConnection.DeleteAll<AccountsPrintFieldDetail>();
                syncEngine.SQLiteConnection.DeleteAll<AccountsPrintPageTitle>();
                syncEngine.SQLiteConnection.DeleteAll<AccountsPrintFunctionField>();
                syncEngine.SQLiteConnection.DeleteAll<GenericName>();
                syncEngine.SQLiteConnection.DeleteAll<LayoutField>();
                syncEngine.SQLiteConnection.DeleteAll<UiLayout>();
                syncEngine.SQLiteConnection.DeleteAll<Location>();
                syncEngine.SQLiteConnection.DeleteAll<MainCategory>();
                syncEngine.SQLiteConnection.DeleteAll<MatrixCategory>();
                syncEngine.SQLiteConnection.DeleteAll<MatrixDetail>();
                syncEngine.SQLiteConnection.DeleteAll<MatrixEanCode>();
                syncEngine.SQLiteConnection.DeleteAll<MatrixCategoryId>();
                // Product is emptied in the same transaction as ApiResource further down, so the
                // product rows and their syncTs rows are committed or rolled back together.
                syncEngine.SQLiteConnection.DeleteAll<Product>();
                syncEngine.SQLiteConnection.DeleteAll<Ingredient>();
                syncEngine.SQLiteConnection.DeleteAll<EanCodeDetail>();
                syncEngine.SQLiteConnection.DeleteAll<SerialNumberDetail>();
                syncEngine.SQLiteConnection.DeleteAll<SkuDetail>();
                syncEngine.SQLiteConnection.DeleteAll<ProductInformation>();
                syncEngine.SQLiteConnection.DeleteAll<ProductInformationField>();
                syncEngine.SQLiteConnection.DeleteAll<ItemTaxPreference>();
                syncEngine.SQLiteConnection.DeleteAll<UnicodeProduct>();
                syncEngine.SQLiteConnection.DeleteAll<HappyDays>();
                syncEngine.SQLiteConnection.DeleteAll<HappyHours>();
                syncEngine.SQLiteConnection.DeleteAll<Offer>();
                syncEngine.SQLiteConnection.DeleteAll<OfferBasedCondition>();
                syncEngine.SQLiteConnection.DeleteAll<OfferIssue>();
                syncEngine.SQLiteConnection.DeleteAll<Period>();
                syncEngine.SQLiteConnection.DeleteAll<SubCondition>();
                syncEngine.SQLiteConnection.DeleteAll<SubIssue>();
                syncEngine.SQLiteConnection.DeleteAll<OfferCustomers>();
                syncEngine.SQLiteConnection.DeleteAll<OfferCustomerType>();
                syncEngine.SQLiteConnection.DeleteAll<OfferCustomerAttributes>();
                syncEngine.SQLiteConnection.DeleteAll<Organization>();
                syncEngine.SQLiteConnection.DeleteAll<AccountPayments>();
                syncEngine.SQLiteConnection.DeleteAll<AccountPaymentGroup>();
                syncEngine.SQLiteConnection.DeleteAll<Receipts>();
                syncEngine.SQLiteConnection.DeleteAll<ReceiptBanks>();
                syncEngine.SQLiteConnection.DeleteAll<ReceiptCustomers>();
                syncEngine.SQLiteConnection.DeleteAll<ReceiptAdjustmentBill>();
                syncEngine.SQLiteConnection.DeleteAll<ReceiptPayments>();
                syncEngine.SQLiteConnection.DeleteAll<Banks>();
                syncEngine.SQLiteConnection.DeleteAll<Payment>();
                syncEngine.SQLiteConnection.DeleteAll<PaymentGroup>();
                syncEngine.SQLiteConnection.DeleteAll<PaymentVendor>();
                syncEngine.SQLiteConnection.DeleteAll<SupportedAddons>();
                syncEngine.SQLiteConnection.DeleteAll<Terminals>();
                syncEngine.SQLiteConnection.DeleteAll<PriceLevel>();
                syncEngine.SQLiteConnection.DeleteAll<PriceLevelDetail>();
                syncEngine.SQLiteConnection.DeleteAll<PriceSlabs>();
                // Once ApiResource is empty, the upgrade steps guarded by a COUNT on it (cases 2,
                // 3, 5 to 8, 18 and the third-party branch of 17) skip their resets, and the
                // unguarded resets in cases 10 and 19 update no rows.
                syncEngine.SQLiteConnection.DeleteAll<ApiResource>();
                syncEngine.SQLiteConnection.DeleteAll<AccountsApiResource>();
                syncEngine.SQLiteConnection.DeleteAll<SalesMan>();
                syncEngine.SQLiteConnection.DeleteAll<Denomination>();
                syncEngine.SQLiteConnection.DeleteAll<DenominationMaster>();
                syncEngine.SQLiteConnection.DeleteAll<DeliveryAddress>();
                syncEngine.SQLiteConnection.DeleteAll<PaymentSummary>();
                syncEngine.SQLiteConnection.DeleteAll<Session>();
                syncEngine.SQLiteConnection.DeleteAll<SessionCashTransactions>();
                syncEngine.SQLiteConnection.DeleteAll<SessionDenomination>();
                syncEngine.SQLiteConnection.DeleteAll<Tax>();
                syncEngine.SQLiteConnection.DeleteAll<TaxGroup>();
                syncEngine.SQLiteConnection.DeleteAll<UserConfiguration>();
                syncEngine.SQLiteConnection.DeleteAll<UserMenu>();
                syncEngine.SQLiteConnection.DeleteAll<AccountsUserMenu>();
                syncEngine.SQLiteConnection.DeleteAll<TaxSlabs>();
                syncEngine.SQLiteConnection.DeleteAll<TaxSlabDetails>();
                syncEngine.SQLiteConnection.DeleteAll<EyePower>();
                syncEngine.SQLiteConnection.DeleteAll<OptPrescriptionMaster>();
                syncEngine.SQLiteConnection.DeleteAll<JobOrder>();
                syncEngine.SQLiteConnection.DeleteAll<Channel>();
                syncEngine.SQLiteConnection.DeleteAll<DeliveryMode>();
                syncEngine.SQLiteConnection.DeleteAll<Outlet>();
                syncEngine.SQLiteConnection.DeleteAll<HomeDeliveryType>();
                syncEngine.SQLiteConnection.DeleteAll<HomeDeliveryAttribute>();
                syncEngine.SQLiteConnection.DeleteAll<CartId>();
                syncEngine.SQLiteConnection.DeleteAll<WeighableBarcodeProfile>();
                syncEngine.SQLiteConnection.DeleteAll<WeighableBarcodeField>();
                syncEngine.SQLiteConnection.DeleteAll<ExceptionAnalytics>();
                syncEngine.SQLiteConnection.DeleteAll<LoyaltyProgram>();
                syncEngine.SQLiteConnection.DeleteAll<LoyaltySlabDetail>();
                syncEngine.SQLiteConnection.DeleteAll<LoyaltyCalculationSlabDetail>();
                syncEngine.SQLiteConnection.DeleteAll<SaleLoyaltyDetail>();
                syncEngine.SQLiteConnection.DeleteAll<ProductImage>();
                syncEngine.SQLiteConnection.DeleteAll<TransactionPrefixes>();
                syncEngine.SQLiteConnection.DeleteAll<TransactionPrefixFields>();
                syncEngine.SQLiteConnection.DeleteAll<FlatOffer>();
                syncEngine.SQLiteConnection.DeleteAll<ReasonMaster>();
                syncEngine.SQLiteConnection.DeleteAll<ItemLoyaltyMaster>();
                syncEngine.SQLiteConnection.DeleteAll<CategoryLoyaltyMaster>();
                syncEngine.SQLiteConnection.DeleteAll<MenuAudit>();
                syncEngine.SQLiteConnection.DeleteAll<CurrencyMaster>();
                syncEngine.SQLiteConnection.DeleteAll<ExchangeRateMaster>();
                syncEngine.SQLiteConnection.DeleteAll<PriceMaster>();
                syncEngine.SQLiteConnection.DeleteAll<CustomerAttributes>();
                syncEngine.SQLiteConnection.DeleteAll<EasyBarcode>();
                syncEngine.SQLiteConnection.DeleteAll<AddonSaasConfig>();
                syncEngine.SQLiteConnection.DeleteAll<DiseaseMaster>();
                syncEngine.SQLiteConnection.DeleteAll<Insurance>();
                syncEngine.SQLiteConnection.DeleteAll<Prescription>();
                syncEngine.SQLiteConnection.DeleteAll<PrescriptionDtl>();
                syncEngine.SQLiteConnection.DeleteAll<SalePrescriptionDtl>();
                syncEngine.SQLiteConnection.DeleteAll<SaleInsurance>();
                syncEngine.SQLiteConnection.DeleteAll<OrderType>();
                syncEngine.SQLiteConnection.DeleteAll<Variant>();
                syncEngine.SQLiteConnection.DeleteAll<ModifierGroup>();
                syncEngine.SQLiteConnection.DeleteAll<Modifier>();
                syncEngine.SQLiteConnection.DeleteAll<ModifierOption>();
                // Shortcut is emptied here and also by upgrade step 17 when the app type has
                // third-party login access.
                syncEngine.SQLiteConnection.DeleteAll<Shortcut>();
            });
            syncEngine.SQLiteConnection.Commit();
        }

        /// <summary>
        /// Clears the tables which have separate server.
        /// </summary>
        public static async Task DropRegisteredTables(SyncEngine syncEngine)
        {
            // Clears the per-registration and device-level tables that DropUnRegisteredTables
            // leaves in place.
            syncEngine.SQLiteConnection.RunInTransaction(() =>
            {
                // This method and DropUnRegisteredTables each use their own transaction, so when a
                // caller runs both and the second one throws, the deletions of the first remain
                // committed.
                syncEngine.SQLiteConnection.DeleteAll<AnalyticsRealm>();
                syncEngine.SQLiteConnection.DeleteAll<Hold>();
                syncEngine.SQLiteConnection.DeleteAll<HoldProduct>();
                syncEngine.SQLiteConnection.DeleteAll<HoldOffers>();
                syncEngine.SQLiteConnection.DeleteAll<HoldModifier>();
                syncEngine.SQLiteConnection.DeleteAll<VerticlHoldObjetcts>();
                syncEngine.SQLiteConnection.DeleteAll<LoginDetails>();
                syncEngine.SQLiteConnection.DeleteAll<DemoUrl>();
                // Upgrade step 19 writes a Register obtained from
                // RegisterViewModel.RegisterLibraryAccess back into this table.
                syncEngine.SQLiteConnection.DeleteAll<Register>();
                syncEngine.SQLiteConnection.DeleteAll<RegistrationData>();
                syncEngine.SQLiteConnection.DeleteAll<OutletLocationDetails>();
                syncEngine.SQLiteConnection.DeleteAll<BaseProductDetails>();
                syncEngine.SQLiteConnection.DeleteAll<StoreUrl>();
                syncEngine.SQLiteConnection.DeleteAll<InvoiceDetail>();
                syncEngine.SQLiteConnection.DeleteAll<SalesOrderInvoiceDetail>();
                syncEngine.SQLiteConnection.DeleteAll<ItemFavourite>();
                syncEngine.SQLiteConnection.DeleteAll<PrintProfileSettings>();
                syncEngine.SQLiteConnection.DeleteAll<CashDrawerSettings>();
                syncEngine.SQLiteConnection.DeleteAll<PoleDisplaySettings>();
                syncEngine.SQLiteConnection.DeleteAll<DataCleanUpSettings>();
                syncEngine.SQLiteConnection.DeleteAll<ApplicationProperties>();
                syncEngine.SQLiteConnection.DeleteAll<UserUIConfiguration>();
            });
            syncEngine.SQLiteConnection.Commit();
        }

        /// <summary>
        /// Determines whether [is migration required].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is migration required]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMigrationRequired(SyncEngine syncEngine)
        {
            // Caches the configured target version in a static field; PerformMigration reads it
            // again before upgrading.
            lastDataBaseVersion = (int)ConfigFileResolver.ConfigInfo.DataBaseVersion;
            // For example, a stored 17 against a configured 19 gives true, while a stored 19 or 20
            // against a configured 19 gives false. This method only reads from the database and
            // writes nothing to it.
            int currentDbVersion = GetDatabaseVersion(syncEngine);
            // True only when the stored version is below the target; a database newer than the
            // configuration is left alone.
            if (currentDbVersion < lastDataBaseVersion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Performs the migration.
        /// </summary>
        public static async Task PerformMigration(SyncEngine syncEngine)
        {
            // The target is read again here instead of being taken from IsMigrationRequired, so
            // this method behaves the same whether or not that check ran first.
            lastDataBaseVersion = (int)ConfigFileResolver.ConfigInfo.DataBaseVersion;
            // Nothing in the upgrade catches exceptions, so an exception from any step, including
            // the one thrown by the default case, propagates out of this await to the caller.
            await UpgradeDatabaseIfNecessary(syncEngine);
        }

        /// <summary>
        /// Copies the database file to a timestamped name and then renames it to backup.db, so only
        /// one backup is kept and the previous one is replaced. Without a configured path this does
        /// nothing and returns true. Any failure is logged and returned as Result false, not
        /// thrown.
        /// </summary>
        public static async Task<OperationResult<bool>> PerformBackUpOperation(SyncEngine syncEngine, CancellationToken cancellationToken)
        {
            // Only the catch block sets Result to false; every path that reaches the end without
            // an exception keeps this value true.
            OperationResult<bool> operationResult = new OperationResult<bool>() { Result = true };
            try
            {
                // The timestamp goes down to ten-thousandths of a second, for example
                // 20240102030405 followed by four fraction digits and .db, so the temporary copy
                // does not collide with an existing file, which File.Copy would reject.
                string fileName = DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".db";
                if (!string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.DatabaseBackUpPath))
                {
                    // Directory.CreateDirectory also creates any missing parent folders of the
                    // configured path.
                    if (!Directory.Exists(ConfigFileResolver.ConfigInfo.DatabaseBackUpPath))
                    {
                        Directory.CreateDirectory(ConfigFileResolver.ConfigInfo.DatabaseBackUpPath);
                    }
                    // The copy is made before the old backup.db is deleted, so a failed copy
                    // leaves the previous backup.db untouched.
                    File.Copy(syncEngine.MetaFilePath, Path.Combine(ConfigFileResolver.ConfigInfo.DatabaseBackUpPath, fileName));
                    // File.Move fails if the target exists, so the old backup is deleted first.
                    // Between the delete and the move, no backup.db exists.
                    if (File.Exists(Path.Combine(ConfigFileResolver.ConfigInfo.DatabaseBackUpPath, "backup.db")))
                    {
                        File.Delete(Path.Combine(ConfigFileResolver.ConfigInfo.DatabaseBackUpPath, "backup.db"));
                    }
                    // If this move throws, the timestamped copy stays in the folder under its own
                    // name, the earlier backup.db has already been deleted, and the catch block
                    // reports Result false.
                    File.Move(Path.Combine(ConfigFileResolver.ConfigInfo.DatabaseBackUpPath, fileName), Path.Combine(ConfigFileResolver.ConfigInfo.DatabaseBackUpPath, "backup.db"));
                }
            }
            catch (Exception exception)
            {
                // The wrapped InternalException carries the BACKUP_DATABASE_FAILED code and is
                // both logged and attached to the result for the caller to inspect.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess, ErrorCode.BACKUP_DATABASE_FAILED, ExceptionType.ERROR, true, false, false, false, false);
                operationResult.Result = false;
                operationResult.InternalException = internalException;
                Core.Exceptions.Log.Error(internalException);
            }
            // The same object is returned whether the backup ran, was skipped or failed; callers
            // tell these apart only through Result and InternalException, and a skipped backup
            // reports the same Result as a successful one.
            return operationResult;
        }

        /// <summary>
        /// Gets the database version.
        /// </summary>
        private static int GetDatabaseVersion(SyncEngine syncEngine)
        {
            // SQLite's user_version header field stores the schema step number and is 0 for a new
            // database file.
            return syncEngine.SQLiteConnection.ExecuteScalar<int>("pragma user_version");
        }

        /// <summary>
        /// Upgrades the database if necessary.
        /// </summary>
        private static async Task UpgradeDatabaseIfNecessary(SyncEngine syncEngine)
        {
            // The version is read again because PerformMigration can be called without
            // IsMigrationRequired; when the stored value already equals or exceeds the target,
            // nothing below runs and user_version is not rewritten.
            int currentDbVersion = GetDatabaseVersion(syncEngine);
            if (currentDbVersion < lastDataBaseVersion)
            {
                // The stored user_version is the last step already applied, so upgrading starts at
                // the next one. A fresh database reports 0 and starts at case 1.
                int startUpgradingFrom = currentDbVersion + 1;
                // The upgrade steps run only for a registered client.
                if (ConfigFileResolver.ConfigInfo.Registration)
                {
                    // The cases form a fall-through chain: each one ends with goto to the next, so
                    // entering at startUpgradingFrom runs every later step in order up to case 19.
                    // For example, a database at user_version 7 starts at case 8 and runs steps 8
                    // through 19. A new schema step must be added as a new case after 19, with
                    // case 19's break moved to it.
                    switch (startUpgradingFrom)
                    {
                        case 1:
                            // Older rows lack values for columns added later; NULLs are defaulted
                            // so the reading code sees a defined value.
                            int productQuantity = syncEngine.SQLiteConnection.ExecuteScalar<int>("select count(1) from Product where isInventoryTracking is NULL");
                            // With a count of 0 the step takes no lock and opens no transaction.
                            // For example, 3 products with a NULL isInventoryTracking lead to one
                            // UPDATE that sets all 3 to 1.
                            if (productQuantity > 0)
                            {
                                // The lock serializes this write against other users of the shared
                                // connection. Each step commits on its own, so an exception
                                // partway through keeps the earlier steps' changes while
                                // user_version stays old, and on the next start the chain runs
                                // again from the same entry point.
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        syncEngine.SQLiteConnection.Execute("UPDATE Product SET isInventoryTracking = 1 WHERE isInventoryTracking IS NULL");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }

                            int custCount = syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM Customer WHERE allowBilling IS NULL");
                            // The Customer check is independent of the Product check above, so
                            // either update can run without the other.
                            if (custCount > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        syncEngine.SQLiteConnection.Execute("UPDATE Customer SET allowBilling = 1 WHERE allowBilling IS NULL");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            // Each goto continues the chain to the next step. Without one, the
                            // upgrade would stop at that step while SetDatabaseToVersion still
                            // stamps the full target version.
                            goto case 2;

                        case 2:
                            // custCount is declared in case 1 and only assigned here. C# gives a
                            // local declared in a switch section the scope of the whole switch
                            // block, and the value is assigned here before it is read, so entering
                            // directly at case 2 is legal.
                            custCount = syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM Customer WHERE mobile1 IS NULL or mobile2 IS NULL or mobile3 IS NULL");
                            // One customer with any of the three mobile columns NULL makes the
                            // count positive. Each update below then touches only rows that are
                            // NULL in its own column, so a customer whose only NULL is mobile2 has
                            // only mobile2 set to an empty string.
                            if (custCount > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        // Empty strings replace NULL mobile numbers so that string
                                        // handling of these columns never meets a NULL.
                                        syncEngine.SQLiteConnection.Execute("UPDATE Customer SET mobile1 = '' WHERE mobile1 IS NULL");
                                        syncEngine.SQLiteConnection.Execute("UPDATE Customer SET mobile2 = '' WHERE mobile2 IS NULL");
                                        syncEngine.SQLiteConnection.Execute("UPDATE Customer SET mobile3 = '' WHERE mobile3 IS NULL");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }

                            // resourceCount only decides whether the resets below run; each update
                            // then changes only the rows whose resourceName matches its literal.
                            int resourceCount = syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM ApiResource");
                            if (resourceCount > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        // Setting syncTs to 0 for a resource makes its next sync
                                        // start from the beginning, so that resource is fully
                                        // refetched. This step is skipped when ApiResource is
                                        // empty, since there is then nothing to reset.
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'payments'");
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'paymentGroups'");

                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            goto case 3;
                        case 3:
                            // Each ApiResource step counts the table again instead of reusing
                            // resourceCount, because an upgrade that enters at case 3 never
                            // assigned the earlier variable.
                            int productResourceCount = syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM ApiResource");
                            if (productResourceCount > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'products'");
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'skuDetails'");
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'serialNumberDetails'");
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'productEanCodes'");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            goto case 4;
                        case 4:
                            // Step 4 works through SettingsProcessorAccess instead of raw SQL.
                            // Both of its calls are awaited with CancellationToken.None, so they
                            // cannot be cancelled from outside.
                            SettingsProcessorAccess settingsProcessorAccess = new SettingsProcessorAccess();
                            OperationResult<ApplicationProperties> result = await settingsProcessorAccess.ReadApplicationPropertiesAsync(syncEngine, CancellationToken.None);
                            // The application tour is shown only when both HasFirstLaunch and
                            // Registration are set. The stored properties are kept when they can
                            // be read; only that flag is overwritten, and Id 1 is used when
                            // nothing is stored.
                            ApplicationProperties applicationProperties = new ApplicationProperties() { Id = 1, ShowApplicationTour = (ConfigFileResolver.ConfigInfo.HasFirstLaunch && ConfigFileResolver.ConfigInfo.Registration) };
                            // The whole chain runs only while Registration is true, so the tour
                            // flag computed above equals HasFirstLaunch at that moment. A null
                            // result and a null result.Result both lead to the fallback record.
                            if (result != null && result.Result != null)
                            {
                                applicationProperties = result.Result;
                                applicationProperties.ShowApplicationTour = (ConfigFileResolver.ConfigInfo.HasFirstLaunch && ConfigFileResolver.ConfigInfo.Registration);
                            }
                            // The returned result of the write is not inspected, so the chain
                            // moves on to case 5 whatever the write reports.
                            await settingsProcessorAccess.WriteApplicationPropertiesAsync(applicationProperties, syncEngine, CancellationToken.None);
                            goto case 5;
                        case 5:
                            int taxResourceCount = syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM ApiResource");
                            if (taxResourceCount > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'taxes'");
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'locations'");
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'cashDenominations'");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            // This step also changes the config file: the built-in keyboard is
                            // turned off for SpecialApp views and the setting is saved.
                            if (ConfigFileResolver.ConfigInfo.View == View.Standard && ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
                            {
                                // The configuration file is changed only for a Standard view whose
                                // InBuiltKeyboardRequired is still true; once the flag is false, a
                                // rerun of this step neither changes nor rewrites the
                                // configuration.
                                ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired = false;
                                ConfigFileResolver.WriteConfigurationFile();
                            }
                            goto case 6;
                        case 6:
                            int apiResourceCount = syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM ApiResource");
                            if (apiResourceCount > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'organizations'");
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'customers'");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            goto case 7;
                        case 7:
                            if (syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM ApiResource") > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        // userMenus and userConfigurations are reset in one
                                        // transaction, so both resets are committed or neither is.
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'userMenus'");
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'userConfigurations'");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            goto case 8;
                        case 8:
                            if (syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM ApiResource") > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        // Resets userConfigurations again, even though case 7
                                        // already did, so databases entering at 8 get it too.
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'userConfigurations'");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            goto case 9;
                        case 9:
                            // From this step on, several updates run without a count guard; an
                            // UPDATE that matches no rows changes nothing, so an empty Product or
                            // ApiResource table passes through without error.
                            lock (syncEngine.SQLiteConnection)
                            {
                                syncEngine.SQLiteConnection.RunInTransaction(() =>
                                {
                                    // The second update below works on the defaulted values. For
                                    // example, a product with no SkuDetail row, a
                                    // preparationStatus outside the listed three,
                                    // allowNegativeStock 0, another focusOnField value and
                                    // productType 'Standard' goes to 0, while the same product
                                    // with preparationStatus 'Assembly' stays at 1. If any
                                    // SkuDetail row has a NULL itemId, NOT IN yields NULL for
                                    // every product, and no product is set to 0.
                                    syncEngine.SQLiteConnection.Execute("Update Product SET Is_Stock_Available_In_Location = 1 WHERE Is_Stock_Available_In_Location is NULL");
                                    // Runs after the NULL default above. It marks a product as not
                                    // stocked in the location when it has no SkuDetail row, unless
                                    // its preparation status, negative-stock setting, focus field,
                                    // or Service type exempts it. Comparisons with NULL columns
                                    // are not true in SQL, so rows with NULL in those columns are
                                    // not cleared.
                                    syncEngine.SQLiteConnection.Execute("UPDATE Product SET Is_Stock_Available_In_Location = 0 WHERE PRODUCT.id NOT IN( SELECT itemId FROM SkuDetail GROUP BY itemId) AND preparationStatus NOT IN ('Assembly', 'Child', 'Open Item') AND allowNegativeStock <> 1 AND focusOnField <> 'Rate with empty value' AND productType <> 'Service' ");

                                });

                                syncEngine.SQLiteConnection.Commit();
                            }
                            goto case 10;
                        case 10:
                            // Step 10 resets easyBarcodes without a count guard; with an empty
                            // ApiResource it updates no rows.
                            lock (syncEngine.SQLiteConnection)
                            {
                                syncEngine.SQLiteConnection.RunInTransaction(() =>
                                {
                                    syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'easyBarcodes'");
                                });

                                syncEngine.SQLiteConnection.Commit();
                            }
                            goto case 11;
                        case 11:
                            // SQLite runs DROP TABLE and CREATE TABLE inside the transaction, so
                            // if CreateTable throws, the drops roll back and the old prescription
                            // tables remain. PrescriptionMaster is dropped here but not recreated,
                            // and CreateTables does not create it either.
                            lock (syncEngine.SQLiteConnection)
                            {
                                syncEngine.SQLiteConnection.RunInTransaction(() =>
                                {
                                    // Dropping and recreating the prescription tables discards
                                    // their existing rows. This rebuilds them with the current
                                    // model's columns.
                                    syncEngine.SQLiteConnection.Execute("drop table if exists PrescriptionMaster");

                                    syncEngine.SQLiteConnection.Execute("drop table if exists Prescription");

                                    syncEngine.SQLiteConnection.Execute("drop table if exists PrescriptionDtl");

                                    syncEngine.SQLiteConnection.CreateTable<Prescription>();

                                    syncEngine.SQLiteConnection.CreateTable<PrescriptionDtl>();

                                });

                                syncEngine.SQLiteConnection.Commit();
                            }
                            goto case 12;
                        case 12:
                            // NULL stockFreeQuantity values become 0, unlike the Product and
                            // Customer defaults in step 1, which become 1.
                            int batchCount = syncEngine.SQLiteConnection.ExecuteScalar<int>("select count(1) from SkuDetail where stockFreeQuantity is NULL");
                            if (batchCount > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        syncEngine.SQLiteConnection.Execute("UPDATE SkuDetail SET stockFreeQuantity = 0 WHERE stockFreeQuantity IS NULL");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            goto case 13;
                        case 13:
                            // An empty Ingredient table keeps its old definition, because the
                            // rebuild runs only when there is at least one row to carry over.
                            int ingredientCount = syncEngine.SQLiteConnection.ExecuteScalar<int>("select count(1) from Ingredient");
                            if (ingredientCount > 0)
                            {
                                // Rebuilds Ingredient with a composite text key
                                // (id-productCode-ingredientProductCode) in place of the old id.
                                // Rows with a NULL productCode are removed first, because
                                // concatenating NULL with || yields NULL, which cannot go into the
                                // not-null primary key. These statements run outside any
                                // transaction, so a failure partway through can leave
                                // Ingredient_Copy behind; the IF NOT EXISTS clause lets a rerun
                                // reuse that table.
                                syncEngine.SQLiteConnection.Execute("CREATE TABLE IF NOT EXISTS Ingredient_Copy (id varchar primary key not null, productCode integer, ingredientProductCode integer, description varchar, quantity float, batchNo integer, availableStock float, locationId integer);");
                                // With no transaction open, this delete commits at once, so the
                                // removed rows stay gone even if a later statement in this step
                                // throws.
                                syncEngine.SQLiteConnection.Execute("DELETE from Ingredient where productCode is NULL;");
                                // For example, a row with id 3, productCode 100 and
                                // ingredientProductCode 200 gets the text key '3-100-200'; the
                                // other seven columns are copied unchanged.
                                syncEngine.SQLiteConnection.Execute("INSERT INTO Ingredient_Copy (id, productCode, ingredientProductCode, description, quantity, batchNo, availableStock, locationId) SELECT id || '-' || productCode || '-' || ingredientProductCode, productCode, ingredientProductCode, description, quantity, batchNo, availableStock, locationId FROM Ingredient;");
                                // The old table is dropped only after the copy has been filled, so
                                // a failure in the INSERT leaves Ingredient in place with its
                                // remaining rows.
                                syncEngine.SQLiteConnection.Execute("DROP TABLE IF EXISTS Ingredient;");
                                // The rename gives the copy the Ingredient name used by the model
                                // and by later queries.
                                syncEngine.SQLiteConnection.Execute("ALTER TABLE Ingredient_Copy RENAME TO Ingredient;");
                                // The rebuilt table loses the indexes of the old Ingredient table,
                                // so the productCode index is created again here.
                                syncEngine.SQLiteConnection.Execute("CREATE INDEX IF NOT EXISTS Ingredient_productCode on Ingredient(productCode)");
                            }
                            goto case 14;
                        // This step reads Category through sqlite-net's LINQ Table query and then
                        // issues one COUNT per matching category, plus at most one UPDATE for
                        // each, so its work grows with the number of active categories that have
                        // items.
                        case 14:
                            // Recomputes shouldDisplayCategory only for active categories with
                            // ItemCount > 0. A category is hidden when no active, location-stocked
                            // product matches the vertical's filters. An already hidden category
                            // is rewritten to 1 when products now match.
                            var categories = syncEngine.SQLiteConnection.Table<Category>()?.Where(i => (i.ItemCount > 0 && i.Status == "Active")).ToList();
                            if (!ListHelper.IsNullOrEmpty(categories))
                            {
                                foreach (var category in categories)
                                {
                                    string query;
                                    // The restaurant-vertical query leaves out the zero-stock
                                    // filter. The else branch treats a missing CurrentBaseProduct
                                    // as having no child items.
                                    if (AppSettings.WebReporter.CurrentBaseProduct != null && AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                                    {
                                        // category.Id is written into the SQL text by
                                        // string.Format. For Id 12 the query begins WHERE
                                        // CategoryId == 12 AND status = 'Active' AND
                                        // Is_Stock_Available_In_Location = 1, and == is SQLite's
                                        // alias for =.
                                        query = string.Format("SELECT COUNT(1) FROM Product WHERE CategoryId == {0} AND status = 'Active' AND Is_Stock_Available_In_Location = 1 ", category.Id);
                                        // With DontAllowItemIfEANCodeMapped set, only products
                                        // whose EAN_Availability is 0 are counted; step 15
                                        // computes that column from EanCodeDetail rows and
                                        // eanCode.
                                        if (AppSettings.WebReporter.ConfigurationFactory.DontAllowItemIfEANCodeMapped)
                                        {
                                            query += "AND EAN_Availability = 0 ";
                                        }
                                    }
                                    else
                                    {
                                        // childCondition is placed inside the parenthesised OR
                                        // list of zeroStockCondition, so it has an effect only
                                        // when the zero-stock filter is on.
                                        string childCondition = AppSettings.WebReporter.CurrentBaseProduct?.IsChildItem == true ? " or preparationStatus = 'Child'" : string.Empty;
                                        // The zero-stock filter applies only when the
                                        // configuration tag DSZRITM has the value "1". Assembly
                                        // items, child items (when enabled), negative-stock items,
                                        // services, and items with nonzero stock still count;
                                        // Matrix items are judged by totalStock and others by
                                        // stock.
                                        string zeroStockCondition = syncEngine.SQLiteConnection.Table<Configuration>().FirstOrDefault(i => i.TagId == "DSZRITM")?.ConfigValue == "1" ? " AND (preparationStatus = 'Assembly' " + childCondition + " or allowNegativeStock = 1 or (productType = 'Matrix' and totalStock <> 0) or (productType <> 'Matrix' and stock <> 0) or (productType = 'Service')) " : string.Empty;
                                        // The configuration tag is looked up again for every
                                        // category in the loop. For category 12, with the tag set
                                        // to "1" and IsChildItem true, the WHERE clause continues
                                        // AND (preparationStatus = 'Assembly' or preparationStatus
                                        // = 'Child' or allowNegativeStock = 1 ...); with any other
                                        // tag value the placeholder is empty and the query has the
                                        // same form as the restaurant one.
                                        query = string.Format("SELECT COUNT(1) FROM Product WHERE CategoryId == {0} AND status = 'Active' AND Is_Stock_Available_In_Location = 1 {1} ", category.Id, zeroStockCondition);
                                        if (AppSettings.WebReporter.ConfigurationFactory.DontAllowItemIfEANCodeMapped)
                                        {
                                            query += "AND EAN_Availability = 0 ";
                                        }
                                    }
                                    int productCount = syncEngine.SQLiteConnection.ExecuteScalar<int>(query);
                                    // For example, a count of 0 on a displayed category writes 0,
                                    // a count of 4 on a hidden category writes 1, and a count of 4
                                    // on a displayed category writes nothing.
                                    if (productCount == 0 || !category.ShouldDisplayCategory)
                                    {
                                        // Writes 0 for a category with no counted products.
                                        // Otherwise it writes 1, which only happens here for a
                                        // category currently flagged as not displayed.
                                        int shouldDisplayCategory = productCount == 0 ? 0 : 1;
                                        // SQLite table and column names are case-insensitive, so
                                        // category.Id in the WHERE clause refers to the Id column
                                        // of the Category table.
                                        string updateQuery = string.Format("UPDATE Category SET shouldDisplayCategory = {0} where category.Id == {1}", shouldDisplayCategory, category.Id);
                                        // Each category's update takes the lock and commits on its
                                        // own, so an exception on a later category keeps the
                                        // updates already made.
                                        lock (syncEngine.SQLiteConnection)
                                        {
                                            syncEngine.SQLiteConnection.RunInTransaction(() =>
                                            {
                                                syncEngine.SQLiteConnection.Execute(updateQuery);
                                            });

                                            syncEngine.SQLiteConnection.Commit();
                                        }
                                    }
                                }
                            }
                            goto case 15;
                        case 15:
                            // Step 15 has no guard and recomputes EAN_Availability for every
                            // product, whatever value the column held before.
                            lock (syncEngine.SQLiteConnection)
                            {
                                syncEngine.SQLiteConnection.RunInTransaction(() =>
                                {
                                    // Sets every product to 1 first, then clears the flag only for
                                    // products with no EanCodeDetail row and an empty or NULL
                                    // eanCode. The two updates must stay in this order.
                                    syncEngine.SQLiteConnection.Execute("UPDATE Product SET EAN_Availability = 1");
                                    // For example, a product with no EanCodeDetail row and an
                                    // eanCode of '' ends at 0, while a product with a non-empty
                                    // eanCode or any EanCodeDetail row stays at 1. If
                                    // EanCodeDetail has a row with a NULL itemId, NOT IN yields
                                    // NULL for every product and all of them stay at 1.
                                    syncEngine.SQLiteConnection.Execute("UPDATE Product SET EAN_Availability = 0 WHERE Product.id NOT IN (SELECT EanCodeDetail.itemId from EanCodeDetail) AND (Product.eanCode == '' OR Product.eanCode IS NULL)");
                                });

                                syncEngine.SQLiteConnection.Commit();
                            }
                            goto case 16;
                        case 16:
                            // Only NULL values are replaced; a stored defaultBillingQuantity of 0
                            // stays 0.
                            int productCounts = syncEngine.SQLiteConnection.ExecuteScalar<int>("select count(1) from Product where defaultBillingQuantity is NULL");
                            if (productCounts > 0)
                            {
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        syncEngine.SQLiteConnection.Execute("UPDATE Product SET defaultBillingQuantity = 1 WHERE defaultBillingQuantity IS NULL");
                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            goto case 17;
                        case 17:
                            // With third-party login, the local shortcuts are cleared and their
                            // sync timestamp is reset so they are fetched again. Otherwise, an
                            // empty displayKey is filled in from key.
                            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                            {
                                // When ApiResource is empty, this branch does nothing, even with
                                // third-party login: the shortcuts stay and no reset runs.
                                if (syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM ApiResource") > 0)
                                {
                                    lock (syncEngine.SQLiteConnection)
                                    {
                                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                                        {
                                            // Emptying Shortcut and resetting its syncTs share one
                                            // transaction, so the table is never left empty with
                                            // its syncTs unchanged.
                                            syncEngine.SQLiteConnection.DeleteAll<Shortcut>();
                                            syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'shortcuts'");
                                        });

                                        syncEngine.SQLiteConnection.Commit();
                                    }
                                }
                            }
                            else
                            {
                                // This branch calls no Commit, unlike the other steps.
                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        // Only NULL displayKey values are filled; an empty string
                                        // is kept, and key is copied exactly as stored.
                                        syncEngine.SQLiteConnection.Execute("update Shortcut set displayKey = key where displayKey IS NULL");
                                    });
                                }
                            }
                            goto case 18;
                        case 18:
                            // As in the earlier steps, the count only decides whether the two
                            // payment resets run.
                            int resCount = syncEngine.SQLiteConnection.ExecuteScalar<int>("SELECT COUNT(1) FROM ApiResource");
                            if (resCount > 0)
                            {

                                lock (syncEngine.SQLiteConnection)
                                {
                                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                                    {
                                        // Reset again for databases entering the chain at 18 or
                                        // 19.
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'payments'");
                                        syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'paymentGroups'");


                                    });

                                    syncEngine.SQLiteConnection.Commit();
                                }
                            }
                            goto case 19;
                        case 19:
                            // Step 19 resets deliveryTypes without checking whether ApiResource
                            // has any rows.
                            lock (syncEngine.SQLiteConnection)
                            {
                                syncEngine.SQLiteConnection.RunInTransaction(() =>
                                {
                                    syncEngine.SQLiteConnection.Execute("update ApiResource set syncTs = 0 where resourceName = 'deliveryTypes'");

                                });

                                syncEngine.SQLiteConnection.Commit();
                            }

                            // Blocks on .Result inside an async method. The resulting Register
                            // (null if the returned object is not a Register) is written back with
                            // InsertOrReplaceWithChildren without recursion.
                            Task<object> operationResult = RegisterViewModel.RegisterLibraryAccess.GetRegisterDetailsAsync();
                            // If GetRegisterDetailsAsync faults, .Result throws an
                            // AggregateException that leaves the method before
                            // SetDatabaseToVersion, so user_version keeps its old value.
                            Register register = operationResult.Result as Register;
                            lock (syncEngine.SQLiteConnection)
                            {
                                syncEngine.SQLiteConnection.RunInTransaction(() =>
                                {
                                    syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(register, false);
                                });
                                syncEngine.SQLiteConnection.Commit();
                            }
                            // break is the only normal exit from the switch, since default throws;
                            // control then reaches SetDatabaseToVersion below.
                            break;
                        // Reached when startUpgradingFrom is above 19 (or zero or below) while the
                        // configured version is still higher, meaning no step exists for that
                        // version. The exception skips SetDatabaseToVersion, so user_version stays
                        // unchanged.
                        default:
                            // For example, a configured version of 21 with a stored 19 gives
                            // startUpgradingFrom 20, which matches no case and lands here; the
                            // thrown exception propagates out through PerformMigration.
                            Exception exception = ExceptionHelper.CustomException("something went really wrong");
                            throw exception;
                    }
                }
                // Runs whenever the stored version is behind the configured one, including when
                // Registration is false and no upgrade step ran, so an unregistered client is
                // stamped current without any data changes.
                SetDatabaseToVersion(lastDataBaseVersion, syncEngine);
            }
        }

        /// <summary>
        /// Sets the database to version.
        /// </summary>
        /// <param name="version">The version.</param>
        private static void SetDatabaseToVersion(int version, SyncEngine syncEngine)
        {
            syncEngine.SQLiteConnection.Execute("PRAGMA user_version = " + version);
        }
    }
}
