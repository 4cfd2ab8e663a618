/*
 * Builds print models for sales, sales orders, common sales orders, sale returns, receipts and
 * collection entries through six ConstructModel overrides of PrintExtension. Each override awaits
 * the base overload with the same arguments, and the compile-time type of the first argument picks
 * the overload. Currency and coin names are passed to the base explicitly. When a caller omits
 * them and the receiver is typed as this class, the defaults declared here are used, since C#
 * binds optional values at the call site.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class PrintExtensionAccess: Evvevo.POS.DataAccess.BusinessAccess.PrintExtension
    {
        /// <summary>
        /// Omitting the last two arguments on a call through this type sends "Rupees" and "Paise"
        /// to the base, whatever defaults the base itself declares.
        /// </summary>
        public override async Task<OperationResult<PrintModel>> ConstructModel(Sale sale, List<UnicodeProduct> unicodeProducts, UnicodeCustomer unicodeCustomer, bool isItemGroup, SyncEngine syncEngine, string currencyName = "Rupees", string coinName = "Paise")
        {
            return await base.ConstructModel(sale, unicodeProducts, unicodeCustomer, isItemGroup, syncEngine, currencyName, coinName);
        }
        /// <summary>
        /// This is the only overload without an isItemGroup flag or a SyncEngine. A SalesOrder
        /// printout therefore passes only the products, the customer and the currency names to the
        /// base.
        /// </summary>
        public override async Task<OperationResult<PrintModel>> ConstructModel(SalesOrder salesOrder, List<UnicodeProduct> unicodeProducts, UnicodeCustomer unicodeCustomer, string currencyName = "Rupees", string coinName = "Paise")
        {
            return await base.ConstructModel(salesOrder, unicodeProducts, unicodeCustomer, currencyName, coinName);
        }
        public override async Task<OperationResult<PrintModel>> ConstructModel(SalesOrderCommon salesOrder, List<UnicodeProduct> unicodeProducts, UnicodeCustomer unicodeCustomer, bool isItemGroup, SyncEngine syncEngine, string currencyName = "Rupees", string coinName = "Paise")
        {
            return await base.ConstructModel(salesOrder, unicodeProducts, unicodeCustomer, isItemGroup, syncEngine, currencyName, coinName);
        }
        public override async Task<OperationResult<PrintModel>> ConstructModel(SaleReturn saleReturn, List<UnicodeProduct> unicodeProducts, UnicodeCustomer unicodeCustomer, bool isItemGroup, SyncEngine syncEngine, string currencyName = "Rupees", string coinName = "Paise")
        {
            return await base.ConstructModel(saleReturn, unicodeProducts, unicodeCustomer, isItemGroup, syncEngine, currencyName, coinName);
        }
        public override async Task<OperationResult<PrintModel>> ConstructModel(Receipts receipts, List<UnicodeProduct> unicodeProducts, UnicodeCustomer unicodeCustomer, bool isItemGroup, SyncEngine syncEngine, string currencyName = "Rupees", string coinName = "Paise")
        {
            return await base.ConstructModel(receipts, unicodeProducts, unicodeCustomer, isItemGroup, syncEngine, currencyName, coinName);
        }
        public override async Task<OperationResult<PrintModel>> ConstructModel(CollectionEntry collectionEntry, List<UnicodeProduct> unicodeProducts, UnicodeCustomer unicodeCustomer, bool isItemGroup, SyncEngine syncEngine, string currencyName = "Rupees", string coinName = "Paise")
        {
            return await base.ConstructModel(collectionEntry, unicodeProducts, unicodeCustomer, isItemGroup, syncEngine, currencyName, coinName);
        }
    }
}
