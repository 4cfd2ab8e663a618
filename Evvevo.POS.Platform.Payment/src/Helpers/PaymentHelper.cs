/*
 * Loads payment groups, payment types, addon configurations and coupon masters from the
 * repositories into static properties. It then turns the installed payment extensions into the
 * tender lists for the sales, sale return, receipt, due bill collection and sales order screens.
 * Each loader blocks on its task's Result, and a null or errored result leaves the matching
 * property as it was. GetActivePayments(SyncEngine), GetPaymentTypes and GetAddonSaaSConfig must
 * run before EnableActivePayments: the extension matcher returns the raw extension list while
 * groups or types are null, and IsNormalPayment reads the addon configurations. Account (receipt)
 * payments are loaded separately and mapped into the same Payment and PaymentGroup models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Payment.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.Payment.Helpers {
    using Payment = Evvevo.POS.CoreHelper.DataBase.Models.Payment;
    using SyncEngine = Evvevo.POS.Platform.SyncEngine.Helpers.SyncEngine;

    /// <summary>
    /// Manages the available types of payment. 
    /// </summary>
    public static class PaymentHelper
    {
        /// <summary>
        /// The available types of payment.
        /// </summary>
        public static IEnumerable<ExtensionViewModel> PaymentAvailableTypes { get; set; }
        /// <summary>
        /// Tenders for the sale return screen, built from the sale return variant with Due Invoice
        /// and Insurance Claim removed.
        /// </summary>
        public static IEnumerable<ExtensionViewModel> PaymentSaleReturnAvailableTypes { get; set; }
        /// <summary>
        /// Tenders for receipts, built from the account payment groups and types rather than the
        /// sales ones.
        /// </summary>
        public static IEnumerable<ExtensionViewModel> PaymentReceiptsAvailableTypes { get; set; }
        /// <summary>
        /// The payment due bill collection type
        /// </summary>
        public static IEnumerable<ExtensionViewModel> PaymentDueBillCollectionAvailableTypes { get; set; }
        /// <summary>
        /// Tenders for sales orders, derived from PaymentAvailableTypes with RRN, Loyalty, Due Bill
        /// and Credit Sale removed, so it follows the same pharmacy and return-page choice.
        /// </summary>
        public static IEnumerable<ExtensionViewModel> PaymentSalesOrderAvailableType { get; set; }
        /// <summary>
        /// Payment groups whose names are matched against each extension's category description;
        /// may include a synthetic multi-currency group added by GetActivePayments.
        /// </summary>
        public static IEnumerable<PaymentGroup> ActivePaymentGroups { get; set; }
        /// <summary>
        /// Payment types matched to groups by Type; with multi-currency sales on, the individual
        /// currency types are folded into one aggregate entry.
        /// </summary>
        public static IEnumerable<Payment> ActivePaymentTypes { get; set; }

        /// <summary>
        /// Activeaccounts
        /// </summary>
        public static IEnumerable<PaymentGroup> ActiveAccountPaymentGroups { get; set; }
        /// <summary>
        /// Account payment types, reloaded together with the account groups on every
        /// EnableActiveAccountPayments call.
        /// </summary>
        public static IEnumerable<Payment> ActiveAccountPaymentTypes { get; set; }

        //Addon details 
        public static IEnumerable<AddonSaasConfig> AddonSaasConfigs { get; set; }

        /// <summary>
        /// Active coupon masters, replaced by GetCouponMasters only when the repository returns
        /// without error.
        /// </summary>
        public static IEnumerable<CouponMaster> ActiveCouponMasters { get; set; }

        /// <summary>
        /// Gets the payment extensions based on the store config settings.
        /// </summary>
        public static void GetActivePayments(SyncEngine syncEngine)
        {
            // Blocks on the async repository call; a null task or an errored result leaves
            // ActivePaymentGroups as it was.
            var _repoPayementgroup = new PaymentGroupRepositry();
            var _paymentGroupResult = _repoPayementgroup.GetPaymentGroupsAsync(syncEngine)?.Result;
            if (_paymentGroupResult != null && !_paymentGroupResult.HasError)
            {
                ActivePaymentGroups = _paymentGroupResult.Result;
                var _repoPayement = new PaymentRepositry();
                var _paymentTypeResult = _repoPayement.GetActivePayment(syncEngine)?.Result;
                // A synthetic group is added only when multi-currency sales are enabled, at least
                // one active payment type has a positive MultiCurrencyId, and no group already has
                // that name, so repeated calls add no duplicates. Its Name equals the Type given
                // to the aggregate payment in GetPaymentTypes, which lets the matcher pair them.
                if (AppSettings.WebReporter.ConfigurationFactory.MultiCurrencyInSales && _paymentTypeResult != null && !_paymentTypeResult.HasError && _paymentTypeResult.Result.Any(i => i.MultiCurrencyId > 0) && !ActivePaymentGroups.Any(i => i.Name.Equals(PaymentCatagory.Multi_Currency.ToString())))
                {
                    var _paymentGroupResultlist = ActivePaymentGroups.ToList();
                    // The Id is one past the largest payment type Id: for types with Ids 4, 9 and
                    // 12 the group gets Id 13.
                    var custoPaymentGroups = new PaymentGroup
                    {
                        Id = _paymentTypeResult.Result.Max(i => i.Id) + 1,
                        InvoicePrefix = "CU",
                        Name = PaymentCatagory.Multi_Currency.ToString(),
                        Status = "Active",
                        SyncTs = 0
                    };

                    _paymentGroupResultlist.Add(custoPaymentGroups);
                    ActivePaymentGroups = _paymentGroupResultlist;
                }
            }
        }
        /// <summary>
        /// Loads active payment types into ActivePaymentTypes. With multi-currency sales on, types
        /// with a non-zero MultiCurrencyId are dropped and, if any had a positive one, replaced by
        /// a single Multi Currency entry whose MultiCurrencyPayments lists them. For types A (0), B
        /// (3) and C (5) the result is A plus one entry built from B that lists B and C.
        /// </summary>
        public static void GetPaymentTypes(SyncEngine syncEngine)
        {
            var _repoPayement = new PaymentRepositry();
            var _paymentTypeResult = _repoPayement.GetActivePayment(syncEngine)?.Result;
            // An errored or null result keeps the previous ActivePaymentTypes.
            if (_paymentTypeResult != null && !_paymentTypeResult.HasError)
            {
                var _paymentTypeResultlist = _paymentTypeResult.Result;

                if (AppSettings.WebReporter.ConfigurationFactory.MultiCurrencyInSales)
                {
                    // Deferred Where over the repository list; it is only materialized when the
                    // aggregate entry is appended below.
                    ActivePaymentTypes = _paymentTypeResultlist.Where(i => i.MultiCurrencyId == 0);
                }
                else
                {
                    ActivePaymentTypes = _paymentTypeResultlist;
                }

                if (AppSettings.WebReporter.ConfigurationFactory.MultiCurrencyInSales && _paymentTypeResultlist.Any(i => i.MultiCurrencyId > 0))
                {
                    // Materialized so the aggregate entry can be appended without touching the
                    // repository list.
                    var _paymentTypeResultlist1 = ActivePaymentTypes.ToList();
                    // The aggregate starts from the first currency type via ToModel and is
                    // converted back before being added; its Type must stay Multi_Currency to
                    // match the synthetic group.
                    var cuPayment = _paymentTypeResultlist.FirstOrDefault(i => i.MultiCurrencyId > 0).ToModel();
                    cuPayment.Name = "Multi Currency";
                    cuPayment.Type = "Multi_Currency";
                    cuPayment.Status = "Active";
                    cuPayment.OpenCashDrawer = true;
                    cuPayment.MultiCurrencyPayments = _paymentTypeResultlist.Where(i => i.MultiCurrencyId > 0).ToList();
                    _paymentTypeResultlist1.Add(cuPayment.ToModel());
                    ActivePaymentTypes = _paymentTypeResultlist1;
                }
            }
        }
        /// <summary>
        /// Loads addon configurations into AddonSaasConfigs, which IsNormalPayment needs whenever
        /// an addon key is positive; an errored result keeps the previous list.
        /// </summary>
        public static void GetAddonSaaSConfig(SyncEngine syncEngine)
        {
            var _repoPayement = new PaymentRepositry();
            var _repoPayementResult = _repoPayement.GetAllAddonSaaSConfig(syncEngine)?.Result;
            if (_repoPayementResult != null && !_repoPayementResult.HasError)
            {
                AddonSaasConfigs = _repoPayementResult.Result;
            }
        }
        /// <summary>
        /// Loads active coupon masters into ActiveCouponMasters, keeping the previous value on a
        /// null or errored result.
        /// </summary>
        public static void GetCouponMasters(SyncEngine syncEngine)
        {
            var _repoPayement = new PaymentRepositry();
            var _couponResult = _repoPayement.GetActiveCouponMasters(syncEngine)?.Result;
            if (_couponResult != null && !_couponResult.HasError)
            {
                ActiveCouponMasters = _couponResult.Result;
            }
        }

        /// <summary>
        /// Returns the available payments based on the settings.
        /// </summary>
        /// <param name="isSaleReturnPage"></param>
        /// <returns></returns>
        public static async Task EnableActivePayments(SyncEngine syncEngine, bool isSaleReturnPage)
        {
            // Builds every screen's tender list. Each GetActivePayments call creates new view
            // models, so the lists share no items. With pharmacy validation only the Insurance
            // Claim and Due Bill tenders stay on the main list; otherwise Insurance Claim is
            // dropped. The filters are deferred Where queries, evaluated when each property is
            // enumerated.
            PaymentAvailableTypes = AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation
                ? GetActivePayments(syncEngine, isSaleReturnPage).Where(i => i.Name == "Insurance Claim" || i.Name == "Due Bill")
                : GetActivePayments(syncEngine, isSaleReturnPage).Where(i => i.Name != "Insurance Claim");

            // Always requests the sale return variant, whatever isSaleReturnPage is.
            PaymentSaleReturnAvailableTypes = GetActivePayments(syncEngine, true).Where(i => i.Name != "Due Invoice" && i.Name != "Insurance Claim");
            // Also reloads the account payment groups and types into their static properties.
            PaymentReceiptsAvailableTypes = EnableActiveAccountPayments(syncEngine);
            PaymentDueBillCollectionAvailableTypes = GetActivePayments(syncEngine, isSaleReturnPage).Where(i => i.Name != "Due Invoice" && i.Name != "Insurance Claim" && i.Name != "RRN");
            // Built on PaymentAvailableTypes, so the pharmacy filter applies to sales orders too.
            PaymentSalesOrderAvailableType = PaymentAvailableTypes.Where(i => i.Name != "RRN" && i.Name != "Loyalty" && i.Name != "Due Bill" && i.Name != "Credit Sale");
        }

        /// <summary>
        /// Returns the list of shortened keys for the extensions.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<ExtensionViewModel> GetActivePayments(SyncEngine syncEngine, bool isSaleReturnPage)
        {
            // Matches each installed payment extension against ActivePaymentGroups and
            // ActivePaymentTypes and returns one view model per usable tender, ordered and
            // labelled with its shortcut key. If either static list is null, the extension list is
            // returned as is, with no matching, ordering or keys.
            IEnumerable<ExtensionViewModel> payments = CoreConfigurationHelper.GetPaymentWPFExtensions().Select(p => new ExtensionViewModel(p)).ToList();

            List<ExtensionViewModel> model = new List<ExtensionViewModel>();

            // Users without payment access only get the Due Bill and Credit Sale extensions.
            if (!AppSettings.WebReporter.ConfigurationFactory.PaymentAccessForUser())
            {
                payments = payments.Where(i => i.UniqueName == "Due Bill" || i.UniqueName == "Credit Sale");
            }

            if (ActivePaymentGroups != null && ActivePaymentTypes != null && payments != null)
            {
                foreach (ExtensionViewModel p in payments)
                {
                    // A payment instance is built here only to read its category and sale return
                    // support; an extension whose model isn't an IPaymentWPFExtension falls back
                    // to the first installed one.
                    var payment = ((p.Model as IPaymentWPFExtension) ?? (CoreConfigurationHelper.GetPaymentWPFExtensions().FirstOrDefault())).BuildNew(new PaymentWrapper());

                    // Standard mode: the extension's category description must name an active
                    // group, compared case-insensitively; an extension named CustomTender never
                    // takes this branch.
                    if (!AppSettings.WebReporter.AppType.IsCustomPaymentGroup && p.Name != "CustomTender" && payment != null && ActivePaymentGroups.Any(i => i.Name.Equals(payment.Catagory.GetDescription(), StringComparison.OrdinalIgnoreCase)))
                    {
                        // On the sale return page, extensions that don't support returns are
                        // skipped in every branch.
                        if (isSaleReturnPage && !payment.IsWorkForSalesReturn) continue;
                        var paymentGroup = ActivePaymentGroups.FirstOrDefault(i => i.Name.Equals(payment.Catagory.GetDescription(), StringComparison.OrdinalIgnoreCase));

                        // A group with no active type of the same Type contributes nothing.
                        if (ActivePaymentTypes.Any(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Other-category extensions add their own view model once, taking the
                            // id and display order from the first matching type; other categories
                            // add one new view model per matching type.
                            if (payment.Catagory == PaymentCatagory.Other)
                            {
                                payment.PaymentObject = ActivePaymentTypes.FirstOrDefault(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase));
                                p.CustomTypeName = p.Name;
                                p.CustomTypeId = ActivePaymentTypes.FirstOrDefault(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase))
                                    .Id;
                                p.DisplayOrder = ActivePaymentTypes.FirstOrDefault(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase))
                                    .DisplayOrder;
                                model.Add(p);
                            }
                            else
                            {
                                var activeTypees = ActivePaymentTypes.Where(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase));

                                foreach (var activeType in activeTypees)
                                {
                                    // Skip loyalty wallet payment type
                                    if (activeType.AddonPk == POSConstants.BFLAddonCode && payment.Catagory == PaymentCatagory.Loyalty) continue;

                                    // Types linked to the EFT addon are skipped here. For a WALLET
                                    // type whose addon is not a normal payment, the ternary yields
                                    // the custom-mode test, which is false because this branch
                                    // runs only outside custom mode, so such wallets are left to
                                    // the wallet branch; every other type passes. Example: a
                                    // WALLET type whose addon config has PaymentType payment_link
                                    // is skipped, while one with AddonPk 0 is added.
                                    if (activeType.AddonPk != POSConstants.EFTAddOnCode && (activeType.Type.Equals("WALLET", StringComparison.OrdinalIgnoreCase) && (AppSettings.WebReporter.AppType.IsCustomPaymentGroup || !IsNormalPayment(activeType.AddonPk))
                                        ? (AppSettings.WebReporter.AppType.IsCustomPaymentGroup && activeType.ProcessingType != "dynamic_upi_qrcode" && activeType.ProcessingType != "integrated_payment_terminal")
                                        : true))
                                    {
                                        var paymentExtension = (p.Model as IPaymentWPFExtension);
                                        // Each tender gets its own view model over the same
                                        // extension, carrying the type's name, id and display
                                        // order.
                                        var tenderModel = new ExtensionViewModel(paymentExtension);

                                        var tenderPayment = ((tenderModel.Model as IPaymentWPFExtension) ?? (CoreConfigurationHelper.GetPaymentWPFExtensions().FirstOrDefault())).BuildNew(new PaymentWrapper());
                                        tenderPayment.PaymentObject = activeType;
                                        tenderModel.CustomTypeName = activeType.Name;
                                        tenderModel.CustomTypeId = activeType.Id;
                                        tenderModel.DisplayOrder = activeType.DisplayOrder;
                                        model.Add(tenderModel);
                                    }
                                }
                            }
                        }
                    }
                    else if (!AppSettings.WebReporter.AppType.IsCustomPaymentGroup && payment != null && payment.Catagory == PaymentCatagory.WALLET)
                    {
                        if (isSaleReturnPage && !payment.IsWorkForSalesReturn) continue;
                        // Wallet extensions whose group didn't match still list Wallet types that
                        // use a non-normal addon or a dynamic QR or terminal processing type, one
                        // tender per type.
                        var addonPayment = ActivePaymentTypes.Where(i => i.Type.Equals("Wallet", StringComparison.OrdinalIgnoreCase));

                        if (addonPayment != null)
                        {
                            foreach (var paymentType in addonPayment)
                            {
                                if (!IsNormalPayment(paymentType.AddonPk) || (paymentType.ProcessingType == "dynamic_upi_qrcode" || paymentType.ProcessingType == "integrated_payment_terminal"))
                                {
                                    var paymentExtension = (p.Model as IPaymentWPFExtension);
                                    var tenderModel = new ExtensionViewModel(paymentExtension);

                                    var tenderPayment = ((tenderModel.Model as IPaymentWPFExtension) ?? (CoreConfigurationHelper.GetPaymentWPFExtensions().FirstOrDefault())).BuildNew(new PaymentWrapper());
                                    tenderPayment.PaymentObject = paymentType;
                                    tenderModel.CustomTypeName = paymentType.Name;
                                    tenderModel.DisplayOrder = paymentType.DisplayOrder;
                                    tenderModel.CustomTypeId = paymentType.Id;
                                    model.Add(tenderModel);
                                }
                            }
                        }
                    }
                    else if (payment != null && payment.Catagory == PaymentCatagory.IntegratedPayment)
                    {
                        if (isSaleReturnPage && !payment.IsWorkForSalesReturn) continue;
                        // Integrated payment extensions get a single tender for the first active
                        // type linked to the EFT addon; this branch has no mode check, and nothing
                        // is added when no such type exists.
                        var addonPayment = ActivePaymentTypes.FirstOrDefault(i => i.AddonPk == POSConstants.EFTAddOnCode);
                        if (addonPayment != null)
                        {
                            var paymentExtension = (p.Model as IPaymentWPFExtension);
                            var tenderModel = new ExtensionViewModel(paymentExtension);

                            var tenderPayment = ((tenderModel.Model as IPaymentWPFExtension) ?? (CoreConfigurationHelper.GetPaymentWPFExtensions().FirstOrDefault())).BuildNew(new PaymentWrapper());
                            tenderPayment.PaymentObject = addonPayment;
                            tenderModel.CustomTypeName = addonPayment.Name;
                            tenderModel.CustomTypeId = addonPayment.Id;
                            tenderModel.DisplayOrder = addonPayment.DisplayOrder;
                            model.Add(tenderModel);
                        }
                    }
                    else if (AppSettings.WebReporter.AppType.IsCustomPaymentGroup && payment != null)
                    {
                        if (isSaleReturnPage && !payment.IsWorkForSalesReturn)
                            continue;

                        // Custom group mode: a matched Cash group takes its types, Credit Sale
                        // only when user credit sale is allowed, and Due Bill only when due
                        // collection is allowed. Otherwise CustomTender takes all types except
                        // Cash, Credit Sale, Due Bill and Transaction based, and IntegratedPayment
                        // takes the Transaction based ones.
                        var paymentGroup = ActivePaymentGroups.FirstOrDefault(i => i.Name.Equals(payment.Catagory.GetDescription(), StringComparison.OrdinalIgnoreCase));

                        IEnumerable<Payment> activePayments = null;
                        if (paymentGroup != null && (paymentGroup.Name.Equals("Cash", StringComparison.OrdinalIgnoreCase) || (paymentGroup.Name.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase) && AppSettings.WebReporter.ConfigurationFactory.AllowUserCreditSale) || paymentGroup.Name.Equals("DUE BILL", StringComparison.OrdinalIgnoreCase) && AppSettings.WebReporter.ConfigurationFactory.AllowCollectionDue))
                        {
                            activePayments = ActivePaymentTypes.Where(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase));
                        }
                        else if (p.UniqueName == "CustomTender")
                        {
                            activePayments = ActivePaymentTypes.Where(i => !i.Type.Equals("Cash", StringComparison.OrdinalIgnoreCase) && !i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase) && !i.Type.Equals("DUE BILL", StringComparison.OrdinalIgnoreCase) && !i.Type.Equals("Transaction based", StringComparison.OrdinalIgnoreCase));
                        }
                        else if (p.UniqueName == "IntegratedPayment")
                        {
                            activePayments = ActivePaymentTypes.Where(i => i.Type.Equals("Transaction based", StringComparison.OrdinalIgnoreCase));
                        }

                        if (activePayments != null)
                        {
                            foreach (var activePayment in activePayments)
                            {
                                // In custom mode only types with VendorCode 0 become tenders.
                                if (activePayment.VendorCode == 0)
                                {
                                    var paymentExtension = (p.Model as IPaymentWPFExtension);
                                    var tenderModel = new ExtensionViewModel(paymentExtension);

                                    var tenderPayment = ((tenderModel.Model as IPaymentWPFExtension) ?? (CoreConfigurationHelper.GetPaymentWPFExtensions().FirstOrDefault())).BuildNew(new PaymentWrapper());
                                    tenderPayment.PaymentObject = activePayment;
                                    tenderModel.CustomTypeName = activePayment.Name;
                                    tenderModel.DisplayOrder = activePayment.DisplayOrder;
                                    tenderModel.CustomTypeId = activePayment.Id;
                                    model.Add(tenderModel);
                                }
                            }
                        }
                    }
                }

                // Sorts by DisplayOrder, falling back to CustomTypeId when it is zero. A tender
                // with DisplayOrder 2 and Id 10 sorts after one with DisplayOrder 0 and Id 1, but
                // before one with DisplayOrder 0 and Id 5. The sort is deferred, so each later
                // enumeration re-sorts the same view model objects, and the keys set below stay on
                // them.
                payments = model.OrderBy(i => i.DisplayOrder != 0 ? i.DisplayOrder : i.CustomTypeId);

                if (payments != null)
                {
                    foreach (var p in payments)
                    {
                        var paymentName = StringHelper.ConvertUpper(p.CustomTypeName) ==
                                          PaymentCatagory.CREDIT_CARD.GetDescription()
                            ? "Card"
                            : p.UniqueName;
                        // The shortcut is looked up by the tender's custom name when third-party
                        // login access is on, and by the extension's unique name otherwise. A
                        // found key K is shown as " [K]"; tenders without one keep their existing
                        // Key.
                        var key = ShortcutBindings.GetExtensionKey(syncEngine, "Payments", AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? p.CustomTypeName : p.UniqueName);

                        if (!string.IsNullOrEmpty(key))
                        {
                            p.Key = " [";
                            p.Key += key;
                            p.Key += "]";
                        }
                    }
                }
            }

            return payments;
        }

        /// <summary>
        /// Returns false only when a positive addonPk matches an addon config whose PaymentType is
        /// dynamic_upi_qrcode, integrated_gateway_terminal or payment_link. A zero or negative key,
        /// an unknown key or any other type counts as normal. AddonSaasConfigs must be loaded
        /// before a positive key is passed.
        /// </summary>
        public static bool IsNormalPayment(long addonPk)
        {
            if (!(addonPk > 0)) return true;
            var addon = AddonSaasConfigs.FirstOrDefault(i => i.Id == addonPk);
            if (addon == null) return true;
            if (addon != null && (addon.PaymentType != "dynamic_upi_qrcode" && addon.PaymentType != "integrated_gateway_terminal" && addon.PaymentType != "payment_link")) return true;
            return false;
        }

        /// <summary>
        /// AccountsPayment
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <returns></returns>
        public static IEnumerable<ExtensionViewModel> EnableActiveAccountPayments(SyncEngine syncEngine)
        {
            // Account counterpart of the sales matcher: reloads account groups and types, then
            // applies the standard-mode category matching without the sale return, wallet, addon
            // or custom-mode rules. Both loaders return empty lists on failure, so the null check
            // passes and the result is simply empty.
            IEnumerable<ExtensionViewModel> payments = CoreConfigurationHelper.GetPaymentWPFExtensions().Select(p => new ExtensionViewModel(p)).ToList();

            List<ExtensionViewModel> model = new List<ExtensionViewModel>();

            ActiveAccountPaymentGroups = GetActiveAccountsPaymentGroups(syncEngine);
            ActiveAccountPaymentTypes = GetAccountsPaymentTypes(syncEngine);

            if (ActiveAccountPaymentGroups != null && ActiveAccountPaymentTypes != null && payments != null)
            {
                foreach (ExtensionViewModel p in payments)
                {
                    var payment = ((p.Model as IPaymentWPFExtension) ?? (CoreConfigurationHelper.GetPaymentWPFExtensions().FirstOrDefault())).BuildNew(new PaymentWrapper());

                    if (payment != null && ActiveAccountPaymentGroups.Any(i => i.Name.Equals(payment.Catagory.GetDescription(), StringComparison.OrdinalIgnoreCase)))
                    {
                        var paymentGroup = ActiveAccountPaymentGroups.FirstOrDefault(i => i.Name.Equals(payment.Catagory.GetDescription(), StringComparison.OrdinalIgnoreCase));
                        if (ActiveAccountPaymentTypes.Any(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Other-category extensions are added once, with the first matching
                            // type's id; other categories get one tender per matching type with
                            // VendorCode 0.
                            if (payment.Catagory == PaymentCatagory.Other)
                            {
                                payment.PaymentObject = ActiveAccountPaymentTypes.FirstOrDefault(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase));
                                p.CustomTypeName = p.Name;
                                p.CustomTypeId = ActiveAccountPaymentTypes.FirstOrDefault(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase)).Id;
                                model.Add(p);
                            }
                            else
                            {
                                var activeTypees = ActiveAccountPaymentTypes.Where(i => i.Type.Equals(paymentGroup.Name, StringComparison.OrdinalIgnoreCase));

                                foreach (var activeType in activeTypees)
                                {
                                    if (activeType.VendorCode == 0)
                                    {
                                        var paymentExtension = (p.Model as IPaymentWPFExtension);
                                        var tenderModel = new ExtensionViewModel(paymentExtension);

                                        var tenderPayment = ((tenderModel.Model as IPaymentWPFExtension) ?? (CoreConfigurationHelper.GetPaymentWPFExtensions().FirstOrDefault())).BuildNew(new PaymentWrapper());
                                        tenderPayment.PaymentObject = activeType;
                                        tenderModel.CustomTypeName = activeType.Name;
                                        tenderModel.CustomTypeId = activeType.Id;
                                        model.Add(tenderModel);
                                    }
                                }
                            }
                        }
                    }
                }

                // Sorted by CustomTypeId only; account tenders get no display order and no
                // shortcut keys.
                payments = model.OrderBy(i => i.CustomTypeId);

                if (payments != null)
                {
                    foreach (var p in payments)
                    {
                        var paymentName = StringHelper.ConvertUpper(p.CustomTypeName) == PaymentCatagory.CREDIT_CARD.GetDescription()
                            ? "Card"
                            : p.CustomTypeName;
                    }
                }
            }

            return payments;
        }
        /// <summary>
        /// Account Payment Types
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <returns></returns>
        public static List<Payment> GetAccountsPaymentTypes(SyncEngine syncEngine)
        {
            // Maps account payments into Payment models; a null or errored result yields an empty
            // list rather than null.
            var _repoPayement = new PaymentRepositry();
            var _paymentTypeResult = _repoPayement.GetActiveAccountPayment(syncEngine)?.Result;
            var paymentlist = new List<Payment>();
            if (_paymentTypeResult != null && !_paymentTypeResult.HasError)
            {
                foreach (AccountPayments payment in _paymentTypeResult.Result)
                {
                    // Name and Type go through ConvertAccountPaymentType, so only Cash in Hand and
                    // Cheques-in-hand keep a value (CASH and CHEQUE); every other account name or
                    // type becomes an empty string, as do the converted group names.
                    var Payment = new Payment()
                    {
                        Id = payment.Id,
                        Name = ConvertAccountPaymentType(payment.Name),
                        Type = ConvertAccountPaymentType(payment.Type),
                        VendorCode = payment.VendorCode,
                        VendorName = payment.VendorName,
                        Status = payment.Status,
                        Priority = payment.Priority,
                        LedgerCode = payment.LedgerCode,
                        ImageUrl = payment.ImageUrl,
                        IsFavorite = payment.IsFavorite,
                        AllowDenominations = payment.AllowDenominations,
                        OpenCashDrawer = payment.OpenCashDrawer,
                        ShowCouponList = payment.ShowCouponList,
                        AllowExcess = payment.AllowExcess,
                        ShowPosDenominations = payment.ShowPosDenominations,
                        SupportedAddons = GetSupportedAddons(payment.SupportedAddons),
                        MultiCurrencyId= payment.MultiCurrencyId
                    };
                    paymentlist.Add(Payment);
                }
            }
            return paymentlist;
        }
        /// <summary>
        /// Get Supported Addons
        /// </summary>
        /// <param name="accountSupportedAddons"></param>
        /// <returns></returns>
        public static List<SupportedAddons> GetSupportedAddons(List<AccountSupportedAddons> accountSupportedAddons)
        {
            // Copies the vendor code, id and product code of each account addon; the input list
            // must not be null, since a foreach over null throws.
            var SupportedAddons = new List<SupportedAddons>();
            foreach (AccountSupportedAddons addon in accountSupportedAddons)
            {
                var supportedAddons = new SupportedAddons()
                {
                    VendorCode = addon.VendorCode,
                    Id = addon.Id,
                    ProductCode = addon.ProductCode
                };
                SupportedAddons.Add(supportedAddons);
            }
            return SupportedAddons;
        }
        /// <summary>
        /// Active Payment Groups
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <returns></returns>
        public static List<PaymentGroup> GetActiveAccountsPaymentGroups(SyncEngine syncEngine)
        {
            // Builds PaymentGroup models from account groups, converting names the same way as
            // account payment types, so groups other than Cash in Hand and Cheques-in-hand get
            // empty names; on failure the list is empty.
            var _repoPayementgroup = new PaymentGroupRepositry();
            var PaymentGroups = new List<PaymentGroup>();
            var _paymentGroupResult = _repoPayementgroup.GetAccountPaymentGroupsAsync(syncEngine)?.Result;
            if (_paymentGroupResult != null && !_paymentGroupResult.HasError)
            {
                foreach (AccountPaymentGroup payments in _paymentGroupResult.Result)
                {
                    var paymentGroups = new PaymentGroup()
                    {
                        Id = payments.Id,
                        InvoicePrefix = payments.InvoicePrefix,
                        Name = ConvertAccountPaymentType(payments.Name),
                        Status = payments.Status,
                        SalesActAsOrderPrefix = payments.SalesActAsOrderPrefix,
                        SyncTs = payments.SyncTs
                    };
                    PaymentGroups.Add(paymentGroups);
                }
            }
            return PaymentGroups;
        }
        /// <summary>
        /// Convert Account Payment
        /// </summary>
        /// <returns></returns>
        public static string ConvertAccountPaymentType(string account)
        {
            // Exact, case-sensitive match on two account names; any other value, including null,
            // returns string.Empty.
            string result = string.Empty;
            switch (account)
            {
                case "Cash in Hand":
                    result = "CASH";
                    break;
                case "Cheques-in-hand":
                    result = "CHEQUE";
                    break;
            }
            return result;
        }
    }
}
