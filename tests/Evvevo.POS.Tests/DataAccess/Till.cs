/*
 * Sets up a throwaway till for data-layer tests. It uses a new temp database file, or the engine
 * passed in, creates the master and client tables, points the static AppSettings and
 * ConfigFileResolver values at test values, and seeds one GST tax, the register, a cash payment
 * and the batch grid layout. It then caches the tax list. The helpers follow the order a bill
 * takes: AddProduct and AddTaxFormulas store the data, CartLineAsync copies a product into a cart
 * line, TaxCartAsync taxes and totals the lines, BuildSaleAsync and PaidInCash produce the sale
 * and its payment, and TwoLineBillAsync chains these steps. Dispose closes the connection, deletes
 * the file and resets the statics it set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using AuditDetail = Evvevo.POS.CoreHelper.DataBase.Models.AuditDetail;
using ClientAudit = Evvevo.POS.CoreHelper.DataBase.Models.ClientAudit;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Tests.Payments;
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace Evvevo.POS.Tests.DataAccess
{
    /// <summary>
    /// A retail till for the data-layer tests: a POS database file opened as the client opens it
    /// (SyncEngine.CreateDBInstanceAsync, key included), holding the tables that
    /// MasterTableOperations.CreateTables and TableOperations.CreateTables (Platform.CommonClient) create, and the
    /// settings the till runs with (TillSettings). AppSettings and ConfigFileResolver are static,
    /// so the tests using a till run in the "ConfigFileResolver" collection.
    /// </summary>
    internal sealed class Till : IDisposable
    {
        /// <summary>
        /// Every master table the client creates is created here, so a repository query against any
        /// of them finds an empty table rather than a missing one.
        /// </summary>
        private static readonly Type[] MasterTables =
        {
            typeof(AnalyticsRealm), typeof(AuditDetail), typeof(ClientAudit), typeof(BusinessFormula),
            typeof(TaxFormula), typeof(Category), typeof(Configuration), typeof(RegisterConfiguration),
            typeof(AccountConfigurations), typeof(ConversionMapping), typeof(CouponDenomination),
            typeof(CouponMaster), typeof(global::Evvevo.POS.CoreHelper.DataBase.Models.Customer), typeof(CustomerAttributesVisibilty), typeof(CustomerCategories),
            typeof(CustomerMasterAttribute), typeof(GstStateMaster), typeof(UnicodeCustomer), typeof(CustomerRoute),
            typeof(Doctor), typeof(PrintFieldDetail), typeof(PrintFunctionField), typeof(PrintProfileDetail),
            typeof(PrintPageTitle), typeof(AccountsPrintProfileDetail), typeof(AccountsPrintFieldDetail),
            typeof(AccountsPrintPageTitle), typeof(AccountsPrintFunctionField), typeof(GenericName), typeof(Hold),
            typeof(HoldProduct), typeof(HoldOffers), typeof(HoldModifier), typeof(VerticlHoldObjetcts),
            typeof(LayoutField), typeof(UiLayout), typeof(Location), typeof(OutletLocationDetails),
            typeof(LoginDetails), typeof(MainCategory), typeof(MatrixCategory), typeof(MatrixDetail),
            typeof(MatrixEanCode), typeof(MatrixCategoryId), typeof(Product), typeof(Ingredient),
            typeof(EanCodeDetail), typeof(SerialNumberDetail), typeof(SkuDetail), typeof(ProductInformation),
            typeof(ProductInformationField), typeof(UnicodeProduct), typeof(ItemTaxPreference), typeof(HappyDays),
            typeof(HappyHours), typeof(Offer), typeof(OfferBasedCondition), typeof(OfferIssue), typeof(Period),
            typeof(SubCondition), typeof(SubIssue), typeof(OfferCustomers), typeof(OfferCustomerType),
            typeof(OfferCustomerAttributes), typeof(Organization), typeof(AccountPayments),
            typeof(AccountPaymentGroup), typeof(AccountSupportedAddons), typeof(Receipts),
            typeof(ReceiptAdjustmentBill), typeof(ReceiptCustomers), typeof(ReceiptPayments), typeof(ReceiptBanks),
            typeof(Banks), typeof(Payment), typeof(PaymentGroup), typeof(PaymentVendor), typeof(SupportedAddons),
            typeof(Terminals), typeof(PriceLevel), typeof(PriceLevelDetail), typeof(PriceSlabs), typeof(DemoUrl),
            typeof(Register), typeof(RegistrationData), typeof(BaseProductDetails), typeof(StoreUrl),
            typeof(ApiResource), typeof(AccountsApiResource), typeof(InvoiceDetail), typeof(SalesOrderInvoiceDetail),
            typeof(SalesMan), typeof(Denomination), typeof(PaymentSummary), typeof(Session),
            typeof(SessionCashTransactions), typeof(SessionDenomination), typeof(DenominationMaster),
            typeof(DeliveryAddress), typeof(Shortcut), typeof(Tax), typeof(TaxGroup), typeof(UserConfiguration),
            typeof(UserMenu), typeof(AccountsUserMenu), typeof(TaxSlabs), typeof(TaxSlabDetails), typeof(EyePower),
            typeof(OptPrescriptionMaster), typeof(JobOrder), typeof(Channel), typeof(DeliveryMode), typeof(Outlet),
            typeof(HomeDeliveryType), typeof(HomeDeliveryAttribute), typeof(CartId), typeof(WeighableBarcodeProfile),
            typeof(WeighableBarcodeField), typeof(ExceptionAnalytics), typeof(PrintProfileSettings),
            typeof(CashDrawerSettings), typeof(PoleDisplaySettings), typeof(LoyaltyProgram),
            typeof(LoyaltySlabDetail), typeof(LoyaltyCalculationSlabDetail), typeof(SaleLoyaltyDetail),
            typeof(ProductImage), typeof(ItemFavourite), typeof(TransactionPrefixes),
            typeof(TransactionPrefixFields), typeof(ReasonMaster), typeof(FlatOffer), typeof(DataCleanUpSettings),
            typeof(MenuAudit), typeof(CurrencyMaster), typeof(ExchangeRateMaster), typeof(ItemLoyaltyMaster),
            typeof(CategoryLoyaltyMaster), typeof(PriceMaster), typeof(CustomerAttributes),
            typeof(ApplicationProperties), typeof(UserUIConfiguration), typeof(DiseaseMaster), typeof(Insurance),
            typeof(Prescription), typeof(PrescriptionDtl), typeof(SalePrescriptionDtl), typeof(SaleInsurance),
            typeof(EasyBarcode), typeof(AddonSaasConfig), typeof(OrderType), typeof(Variant), typeof(ModifierGroup),
            typeof(Modifier), typeof(ModifierOption), typeof(SyncMetaDetail)
        };

        /// <summary>
        /// These are the transaction tables that committing a sale writes to, and that reading it
        /// back queries.
        /// </summary>
        private static readonly Type[] ClientTables =
        {
            typeof(Sale), typeof(SaleCustomer), typeof(SaleCustomerAttribute), typeof(SaleDenomination),
            typeof(SaleDoctor), typeof(SaleIngredient), typeof(SaleMatrixDetail), typeof(SalePayment),
            typeof(SaleProduct), typeof(SaleProductTax), typeof(SaleSerialDetail), typeof(SaleTax),
            typeof(SaleCnDetails), typeof(SaleRrnDetails), typeof(SaleGiftVoucherDetail)
        };

        /// <summary>
        /// The Guid gives each till its own file name, so a file left behind by one till cannot
        /// clash with the next. Dispose deletes it.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), "evvevo-till-" + Guid.NewGuid().ToString("N") + ".db");
        /// <summary>
        /// The till's settings object is disposed in Dispose, after the connection.
        /// </summary>
        private readonly TillSettings settings = new TillSettings();

        /// <summary>
        /// A missing engine is replaced by a new one whose MetaFilePath is the temp path. OpenAsync
        /// then creates its database.
        /// </summary>
        private Till(SyncEngine engine)
        {
            // When an engine is given, it keeps its own database. The path field is then unused,
            // and File.Delete in Dispose finds no file to remove, which it allows.
            SyncEngine = engine ?? new SyncEngine(null) { MetaFilePath = path };
        }

        public SyncEngine SyncEngine { get; }

        /// <summary>
        /// This is the engine's connection. It is only set once CreateDBInstanceAsync has run or
        /// the given engine already has one.
        /// </summary>
        public SQLiteConnection Connection => SyncEngine.SQLiteConnection;

        /// <summary>
        /// A till on a new database, or on the database of the engine given (the client's own).
        /// </summary>
        public static async Task<Till> OpenAsync(string cloudUrl = "http://127.0.0.1:9", SyncEngine engine = null)
        {
            var till = new Till(engine);
            if (engine == null)
            {
                // Only a new engine needs its database created. A given engine is used as it is.
                await till.SyncEngine.CreateDBInstanceAsync(null);
            }
            var connection = till.Connection;
            // Each table list is created inside its own transaction, so the many CREATE TABLE
            // statements are committed together rather than one by one.
            connection.RunInTransaction(() => connection.CreateTables(CreateFlags.None, MasterTables));
            connection.RunInTransaction(() => connection.CreateTables(CreateFlags.None, ClientTables));
            connection.Execute("PRAGMA foreign_keys = ON");

            // All three discount and tax flags are 0 in the POSCONFIG value.
            till.settings.Config("POSCONFIG", "{\"ItemDiscountWithouttax\":0,\"CalculateTaxWithDiscount\":0,\"BillDiscountWithtax\":0}");
            // Location and organisation share state code 29, so every bill on this till is within
            // one state.
            till.settings.Factory.Location = new Location { StateCode = 29, GstRegType = RegType.GST };
            till.settings.Factory.Organization = new Organization { StateCode = 29, TaxType = "GST" };
            // This setting lets tax be worked out by the TaxFormula scripts that AddTaxFormulas
            // inserts.
            till.settings.Factory.ExecuteJSTaxFormula = true;
            ConfigFileResolver.ConfigInfo.View = View.Standard;
            ConfigFileResolver.ConfigInfo.APIRequestTimeOut = 0.5;
            // The API link is built from cloudUrl, so a caller can point the till at a server of
            // its own.
            AppSettings.WebReporter.WebReporterAPILink = cloudUrl + "/api/retail/v1/";
            AppSettings.WebReporter.UserName = "cashier";
            AppSettings.WebReporter.DeviceId = "till-1";
            // A post error left by an earlier test is cleared.
            AppSettings.WebReporter.SalePostErrorCode = null;
            AppSettings.WebReporter.AthuenticationKey = "auth-key";
            AppSettings.WebReporter.CustomerId = "customer-1";

            // Tax 1: GST 18% as CGST 9% + SGST 9%.
            connection.InsertOrReplaceWithChildren(new Tax { Id = 1, Name = "GST 18", Type = "GST", Value = 18, Percentage = 18, TaxType = "GST", TaxGroups = new List<TaxGroup>
            {
                new TaxGroup { Name = "CGST", Type = "CGST", Value = 9, TaxAlias = "CGST" },
                new TaxGroup { Name = "SGST", Type = "SGST", Value = 9, TaxAlias = "SGST" }
            } }, true);
            // This stores the same Register object that Registration hands to the builders, so the
            // stored register and the one on built documents match ("Counter 1", Id 3).
            connection.InsertOrReplaceWithChildren(till.Registration.Register, true);
            // Id 1 matches the PaymentType that PaidInCash puts on the payment event.
            connection.Insert(new Payment { Id = 1, Name = "Cash", Type = "CASH" });

            // The batch grid layout: batches are grouped by batch number and price.
            connection.InsertOrReplaceWithChildren(new UiLayout { Id = 1, Name = "batchSelection", LayoutFields = new List<LayoutField>
            {
                new LayoutField { Id = 1, Name = "Batch", Field = "skuNo", Position = 1, Status = "Active" },
                new LayoutField { Id = 2, Name = "Price", Field = "price", Position = 2, Status = "Active" },
                new LayoutField { Id = 3, Name = "Stock", Field = "stockQuantity", Position = 3, Status = "Active" }
            } }, true);
            // The tax list is loaded only after tax 1 is inserted, so it contains it. Dispose sets
            // it back to null.
            AppSettings.WebReporter.TaxList = (await new TaxesRepositoryAccess().GetTaxList(till.SyncEngine, CancellationToken.None)).Result;
            return till;
        }

        /// <summary>
        /// The register name "Counter 1" is what the return tests expect as BillRegisterName.
        /// </summary>
        public RegistrationData Registration { get; } = new RegistrationData
        {
            InstallationType = "Live",
            Register = new Register { Id = 3, Name = "Counter 1", RegisterKey = "key-3", Status = "Active", LocationId = 11, CompanyId = 1, DivisionId = 1 }
        };

        /// <summary>
        /// A database in memory holding only the given tables, for the tests that need no till.
        /// </summary>
        public static SyncEngine Database(params Type[] tables)
        {
            // The in-memory engine gets no till settings and no CreateDBInstanceAsync. It only has
            // the tables passed in.
            var engine = new SyncEngine(null) { SQLiteConnection = new SQLiteConnection(":memory:") };
            engine.SQLiteConnection.CreateTables(CreateFlags.None, tables);
            return engine;
        }

        /// <summary>
        /// The synced formulas that tax lines and total the bill (see BillTaxTests).
        /// </summary>
        public void AddTaxFormulas()
        {
            // Insert, not InsertOrReplace, is used here, so calling this twice on one till fails
            // on the duplicate Id 1. TwoLineBillAsync checks for an existing product for that
            // reason.
            Connection.Insert(new TaxFormula { Id = 1, Name = "tax", Script = BillTaxTests.TaxScript });
            Connection.Insert(new BusinessFormula { Id = 1, Name = "netamount_based_on_item_discount", Script = BillTaxTests.NetAmountScript });
        }

        /// <summary>
        /// Taxes the cart lines as the bill grid does and totals the cart.
        /// </summary>
        public async Task<CartSegment> TaxCartAsync(CartType cartType, params Product[] lines)
        {
            // Each call makes a new cart with its own Guid, so every cart stays separate.
            var cart = new CartSegment(Guid.NewGuid()) { CartType = cartType };
            var taxCalculator = new TaxCalculatorAccess();
            // The result is checked for HasError before the split-up. The inner exception is
            // thrown again, so a failing test shows the real cause.
            var taxed = taxCalculator.CalculateTaxForCartAsync(lines, cart, SyncEngine, CancellationToken.None);
            if (taxed.HasError)
            {
                throw taxed.InternalException.InnerException;
            }
            // The tax split-up runs after the lines are taxed, and before the totals are read from
            // them.
            await taxCalculator.PerformUpdateTaxSplitUp(lines.ToList(), cart, CancellationToken.None);
            // Each total is summed from the lines. For the two-line bill, 2 teas at 59 plus 1
            // sugar at 45 gives 163.
            cart.TotalAmount = lines.Sum(i => i.Total);
            cart.TotalTaxAmount = lines.Sum(i => i.Tax);
            // TotalProduct counts lines while TotalQuantity counts units: 2 and 3 for the two-line
            // bill.
            cart.TotalProduct = lines.Length;
            cart.TotalQuantity = lines.Sum(i => i.Quantity);
            return cart;
        }

        /// <summary>
        /// Two tea at 59 and one sugar at 45 (163.00), taxed in a cart; the first bill adds the
        /// products and the tax formulas.
        /// </summary>
        public async Task<(Product[] Lines, CartSegment Cart)> TwoLineBillAsync()
        {
            // Products and formulas are added only on the first bill, so a second bill on the same
            // till does not insert formula Id 1 again.
            if (Connection.Find<Product>(101L) == null)
            {
                AddTaxFormulas();
                AddProduct(101, "Tea 250g", "8901234567890", 59, 10);
                AddProduct(102, "Sugar 1kg", "8901234567891", 45, 20);
            }
            // Both lines are fetched one after the other from the stored products: 2 teas and 1
            // sugar.
            var lines = new[] { await CartLineAsync("8901234567890", 2), await CartLineAsync("8901234567891", 1) };
            return (lines, await TaxCartAsync(CartType.Invoice, lines));
        }

        /// <summary>
        /// The sale SaleBuilder makes of a cart paid in full in cash.
        /// </summary>
        public async Task<Sale> BuildSaleAsync(CartSegment cart, Product[] lines)
        {
            // The builder's Result is returned without checking HasError. ReturnTests passes this
            // sale straight to CommitSalesTransaction.
            return (await new SaleBuilderAccess().GetSaleBuilderAsync(cart, lines, PaidInCash(cart.TotalAmount), Registration, null, null, null, CancellationToken.None)).Result;
        }

        /// <summary>
        /// The payment screen's event for a bill paid in full in cash (payment 1).
        /// </summary>
        public PaymentMadeEvent PaidInCash(double amount)
        {
            // Amount and PaidAmount are equal, so the bill is paid exactly and there is no change.
            var cash = new PaymentWrapper { Payment = new PaymentType { Id = 1, Name = "Cash", Type = "CASH" }, Amount = amount, PaidAmount = amount, PaymentCatagory = PaymentCatagory.CASH };
            return new PaymentMadeEvent
            {
                TotalAmountPaid = amount, BillType = "Cash", InvoicePrefix = "INV",
                PaymentSplit = new Dictionary<PaymentWrapper, string> { { cash, string.Empty } },
                Denominations = new List<List<DenominationHelper>>()
            };
        }

        /// <summary>
        /// An active product as the sync stores it, in stock at this location, taxed with tax 1
        /// (GST 18%, price inclusive of tax).
        /// </summary>
        public void AddProduct(long id, string name, string eanCode, double price, double stock, string productType = "Standard")
        {
            // InsertOrReplace lets the same id be added again, overwriting the earlier row. Only
            // the "Service" product type is left without inventory tracking.
            Connection.InsertOrReplaceWithChildren(new Product
            {
                Id = id, Name = name, EanCode = eanCode, Status = "ACTIVE", ProductType = productType, Price = price, Mrp = price,
                Stock = stock, TaxId = 1, IsInclusiveTax = "Y", IsInventoryTracking = productType != "Service", DiscountApplicable = true,
                IsStockAvailableInLocation = true, AllowRefund = "Y"
            }, true);
        }

        /// <summary>
        /// A cart line as the bill grid makes it: a copy of the stored product with quantity and
        /// price.
        /// </summary>
        public async Task<Product> CartLineAsync(string code, double quantity)
        {
            // The product is looked up by its EAN code. Each call builds a new model, so two lines
            // never share one object.
            var line = (await new ProductRepositryAccess().GetProuctByEanCodeAsync(code, SyncEngine, CancellationToken.None)).Result.ToModel();
            line.Quantity = quantity;
            // Meters and ConversionFactor are set to 1, so the quantity is used as it is.
            line.Meters = 1;
            line.ConversionFactor = 1;
            // EditedPrice starts at the stored price, so the line is taxed at 59 unless a test
            // changes it.
            line.EditedPrice = line.Price;
            return line;
        }

        public void Dispose()
        {
            // The connection is closed first, so the database file is no longer held open when it
            // is deleted.
            Connection.Dispose();
            File.Delete(path);
            // The settings the other tests don't set themselves go back to their start.
            settings.Dispose();
            // The tax list and the four WebReporter values set in OpenAsync are cleared here.
            AppSettings.WebReporter.TaxList = null;
            AppSettings.WebReporter.AthuenticationKey = null;
            AppSettings.WebReporter.CustomerId = null;
            AppSettings.WebReporter.DeviceId = null;
            AppSettings.WebReporter.UserName = null;
        }
    }
}
