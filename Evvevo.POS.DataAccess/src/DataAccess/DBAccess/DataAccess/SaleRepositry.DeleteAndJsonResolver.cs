/*
 * Removes a sale's rows from the local SQLite tables and builds the property-ignore rules used
 * when a sale is turned into JSON. DeleteSales runs one delete per sale-related table through the
 * sync engine's connection, and each delete is matched on the given client UID.
 * GetSaleJsonContractResolver starts from a fresh resolver and adds ignore and un-ignore entries
 * in a fixed order. App settings, the sale's edit flag and a cancel flag decide which sets are
 * applied. Calls later in the method come after earlier ones for the same type and property name,
 * so the order of the blocks matters.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Jurassic.Library;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public partial class SaleRepositry : ISaleRepository
    {
        /// <summary>
        /// Clears every listed table with its own delete filtered on ClientUID, so the header and
        /// all child rows that share the sale's client UID are removed. A UID that matches no rows
        /// leaves the tables as they were.
        /// </summary>
        private void DeleteSales(Platform.SyncEngine.Helpers.SyncEngine syncEngine, string item)
        {
            // The header table goes first and the child tables follow in the listed order. All of
            // them are matched on the same ClientUID value rather than on a sale id.
            syncEngine.SQLiteConnection.Table<Sale>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleProduct>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleSerialDetail>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleTax>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleProductTax>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SalePayment>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleLoyaltyDetail>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleDenomination>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleCustomer>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleDoctor>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleRrnDetails>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleCnDetails>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleIngredient>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleCustomerAttribute>().Delete(i => i.ClientUID == item);
            syncEngine.SQLiteConnection.Table<SaleMatrixDetail>().Delete(i => i.ClientUID == item);
        }

        /// <summary>
        /// Both parameters are optional. When sale is null, only the settings and isCancel decide
        /// the rules, and the bill-edit branch below is skipped.
        /// </summary>
        private PropertyRenameAndIgnoreSerializerContractResolver GetSaleJsonContractResolver(Sale sale = null, bool isCancel = false)
        {
            // A new resolver is built on every call, so rules chosen for one sale never carry over
            // to the next.
            var jsonResolver = new PropertyRenameAndIgnoreSerializerContractResolver();

            // These two Sale properties are ignored whatever the settings are.
            jsonResolver.IgnoreProperty(typeof(Sale), "invoiceNoWithPrefix");
            jsonResolver.IgnoreProperty(typeof(Sale), "pendingAmount");

            // When the app type does not allow exempted remarks in the sales post, the item and
            // customer remarks and the tax group key are left out.
            if (!Core.Settings.AppSettings.WebReporter.AppType.IsExemptedItemRemarkInSalesPOST)
            {
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "exemptedItemRemark");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "exemptedCustomerRemark");
                jsonResolver.IgnoreProperty(typeof(SaleTax), "taxGroupPk");
            }
            // The serial number stays in the JSON only when the app type requires serial numbers
            // to be posted.
            if (!Core.Settings.AppSettings.WebReporter.AppType.SerialNoPostRequired)
            {
                jsonResolver.IgnoreProperty(typeof(SaleSerialDetail), "serialNumber");
            }
            #region Common properties ignored
            // These ignores apply to every sale and run before any branch that un-ignores
            // properties. Sale id is not touched in this block; only the edit and cancel branches
            // below un-ignore it.
            jsonResolver.IgnoreProperty(typeof(SalePayment), "collectedBy");//not used
            jsonResolver.IgnoreProperty(typeof(SaleProduct), "deviceId");
            jsonResolver.IgnoreProperty(typeof(SaleProduct), "sessionId");
            jsonResolver.IgnoreProperty(typeof(SaleProduct), "tranDate");
            jsonResolver.IgnoreProperty(typeof(Sale), "shipmentStatus");
            jsonResolver.IgnoreProperty(typeof(SaleCnDetails), "date");
            jsonResolver.IgnoreProperty(typeof(SaleCnDetails), "creditNoteNo");
            jsonResolver.IgnoreProperty(typeof(Sale), "pendingAmount");//Not used now.May be used future.
            jsonResolver.IgnoreProperty(typeof(Sale), "isPaid");//Not used now.May be used future.
            jsonResolver.IgnoreProperty(typeof(Sale), "paymentStatus");//Not used now.May be used future.
            jsonResolver.IgnoreProperty(typeof(Sale), "channel");
            jsonResolver.IgnoreProperty(typeof(Sale), "writeOffAmount");
            jsonResolver.IgnoreProperty(typeof(Sale), "creditsAppliedAmount");
            #endregion
            // The null check comes first, so a call without a sale never reads IsBillEdit. An
            // edited bill keeps its id for the PUT.
            if (sale != null && sale.IsBillEdit)
            {
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "id");//PUT will work with id
            }
            // With third-party login access, a set of Sale and SalePayment fields is un-ignored,
            // along with SaleProduct warehouseId. After that, a long list of prescription,
            // insurance, profit, charge and customer detail fields is ignored. SalePayment
            // tranDate is un-ignored here, while the else branch ignores it.
            if (Core.Settings.AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "registerId");
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "invoiceSequenceDigits");
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "orderSequenceDigits");
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "isAutoMode");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "note");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "isNewTender");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "groupId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "processingType");
                jsonResolver.RemoveIgnoreProperty(typeof(SaleProduct), "warehouseId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "deviceId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "sessionId");
                jsonResolver.RemoveIgnoreProperty(typeof(SalePayment), "tranDate");

                // From here on, this branch ignores properties rather than un-ignoring them, so
                // these fields are dropped from the third-party payload.
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "customerCode");
                jsonResolver.IgnoreProperty(typeof(Sale), "userPrescriptionNo");
                jsonResolver.IgnoreProperty(typeof(Sale), "prescriptionPk");
                jsonResolver.IgnoreProperty(typeof(Sale), "repeatNumber");
                jsonResolver.IgnoreProperty(typeof(Sale), "TransactionCode");
                jsonResolver.IgnoreProperty(typeof(Sale), "HeaderResponseStatus");
                jsonResolver.IgnoreProperty(typeof(Sale), "totalProfitAmount");
                jsonResolver.IgnoreProperty(typeof(Sale), "totalProfitPerc");
                jsonResolver.IgnoreProperty(typeof(Sale), "PatientRefNumber");
                jsonResolver.IgnoreProperty(typeof(Sale), "PlanCode");
                jsonResolver.IgnoreProperty(typeof(Sale), "TotalClaimedAmount");
                jsonResolver.IgnoreProperty(typeof(Sale), "TotalAmountToBePaid");
                jsonResolver.IgnoreProperty(typeof(Sale), "insuranceClaim");
                jsonResolver.IgnoreProperty(typeof(Sale), "prescriptionDetails");
                jsonResolver.IgnoreProperty(typeof(Sale), "shippingCharge");
                jsonResolver.IgnoreProperty(typeof(Sale), "doNumber");
                jsonResolver.IgnoreProperty(typeof(Sale), "miscellaneousCharges");
                jsonResolver.IgnoreProperty(typeof(Sale), "packingCharge");
                jsonResolver.IgnoreProperty(typeof(SaleProductTax), "billId");
                jsonResolver.IgnoreProperty(typeof(SaleTax), "billId");
                jsonResolver.IgnoreProperty(typeof(Sale), "totalProfitAmount");//not used for now
                jsonResolver.IgnoreProperty(typeof(Sale), "totalProfitPerc");//not used for now
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "isAutoMode");

                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "mediClaimId");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "dependentSlNo");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "mediscorPcnCode");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "primaryHolder");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "primaryHolderId");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "customerContactPerson");
                jsonResolver.IgnoreProperty(typeof(SaleCustomerShippingAddress), "oldShippingId");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "customerCode");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "customerContactPerson");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "customerContactPerson");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "customerContactPerson");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "customerContactPerson");

                // Line-level subtotal, profit, barcode and delivery number fields are dropped from
                // each SaleProduct in the third-party payload.
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "subTotal");
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "diseasePk");
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "eancode");
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "itemProfit");
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "itemProfitPerc");
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "doNumber");
                jsonResolver.IgnoreProperty(typeof(SaleProductTax), "billId");
                jsonResolver.IgnoreProperty(typeof(SaleTax), "billId");

                // Service charge and its percentage are dropped from both the Sale header and each
                // SalePayment.
                jsonResolver.IgnoreProperty(typeof(Sale), "serviceCharge");
                jsonResolver.IgnoreProperty(typeof(Sale), "serviceChargePercentage");
                jsonResolver.IgnoreProperty(typeof(SalePayment), "serviceCharge");
                jsonResolver.IgnoreProperty(typeof(SalePayment), "serviceChargePercentage");
                // orderItemId is un-ignored at the end of the branch, after all of the SaleProduct
                // ignores above.
                jsonResolver.RemoveIgnoreProperty(typeof(SaleProduct), "orderItemId");

            }
            else
            {
                // Without third-party login, the shipping address details and the billing id are
                // dropped from the customer data. The customer contact person and PAN number are
                // un-ignored.
                jsonResolver.IgnoreProperty(typeof(SaleCustomerShippingAddress), "shippingAddress");
                jsonResolver.IgnoreProperty(typeof(SaleCustomerShippingAddress), "shippingCountryCode");
                jsonResolver.IgnoreProperty(typeof(SaleCustomerShippingAddress), "shippingStateCode");
                jsonResolver.IgnoreProperty(typeof(SaleCustomer), "billingId");
                jsonResolver.RemoveIgnoreProperty(typeof(SaleCustomer), "customerContactPerson");
                jsonResolver.RemoveIgnoreProperty(typeof(SaleCustomer), "panNumber");

                jsonResolver.IgnoreProperty(typeof(Sale), "channel");
                jsonResolver.IgnoreProperty(typeof(SalePayment), "tranDate");
            }
            // This runs after the edit and login branches, so a cancel keeps id and remarks even
            // when sale is null or not an edited bill.
            if (isCancel)
            {
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "id");//PUT will work with id
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "remarks");
            }
            // When sales act as orders, the order number and its prefix are un-ignored.
            if (Core.Settings.AppSettings.WebReporter.AppType.SalesActAsOrder)
            {
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "salesOrderNo");
                jsonResolver.RemoveIgnoreProperty(typeof(Sale), "orderPrefix");
            }
            // skuNo and expiryDate are dropped only when the base product restricts posting the
            // SKU with the sale and batches are grouped. For example, with
            // RestrictPostSkuNoWithSale true and DoNotGroupBatches false, both are ignored; with
            // DoNotGroupBatches true, this method adds no ignore for them.
            if (Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.RestrictPostSkuNoWithSale && !Core.Settings.AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches)
            {
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "skuNo");
                jsonResolver.IgnoreProperty(typeof(SaleProduct), "expiryDate");
            }
            // The same instance that was configured above is returned, and nothing is kept between
            // calls.
            return jsonResolver;
        }
    }
}
