/*
 * Declares the asynchronous contract for reading products and SKU details and for adjusting stock.
 * Every member returns a Task of OperationResult wrapping its payload, and every member takes a
 * SyncEngine and a CancellationToken, so callers pass both through from their own context. Lookups
 * come in single-item and list forms over the same keys, such as EAN code or alias name. Many of
 * them accept an optional isItemwiseReturn flag that defaults to false.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Security.Cryptography;
using static Evvevo.POS.CoreHelper.DataBase.Models.Product;

namespace Evvevo.POS.DataAccess.BusinessAccess.Vertical
{
    public interface IProductRepostory
    {
        /// <summary>
        /// Search takes both the text and a ProductSearchCatagory. ignoreZeroStockConfig and
        /// isItemwiseReturn both default to false, so callers that omit them make the plain search
        /// call.
        /// </summary>
        Task<OperationResult<IEnumerable<Product>>> GetProuctsBySearchAsync(string name, ProductSearchCatagory catagory, SyncEngine syncEngine, CancellationToken token, bool ignoreZeroStockConfig = false, bool isItemwiseReturn = false);
        Task<OperationResult<Product>> GetProuctByIdAsync(long id, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false);
        /// <summary>
        /// Pairs with GetProuctListByEanCodeAsync below: both take the same string key, but this
        /// form yields one Product while that form yields a List.
        /// </summary>
        Task<OperationResult<Product>> GetProuctByEanCodeAsync(string name, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false);
        Task<OperationResult<List<Product>>> GetProuctListByEanCodeAsync(string name, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false);
        Task<OperationResult<IEnumerable<Product>>> GetMatrixProductsAsync(List<long> ids, SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<Product>> GetProuctByEanCodeDetailAsync(string name, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false);
        Task<OperationResult<IList<SkuDetail>>> GetSkuDetailsListAsync(string barcode, long id, SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<SkuDetail>> GetSkuDetailsByBarcodeAsync(string barcode, SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<Product>> GetProductBySkuDetailsAsync(SkuDetail sku, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false);
        Task<OperationResult<string>> GetProductUniCodeName(long code, SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<List<UnicodeProduct>>> GetUnicodeProductListAsync(List<SaleProduct> products, SyncEngine syncEngine, CancellationToken cancellationToken);
        Task<OperationResult<bool>> GetProuctAvailableAsync(SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<Product>> GetProuctByPrepartionStatusAsync(string prepartionStattus, string productType, SyncEngine syncEngine, CancellationToken token);
        /// <summary>
        /// Unlike GetItemByIdList, which takes the same list of ids, this yields UnicodeProduct
        /// entries rather than full Product objects.
        /// </summary>
        Task<OperationResult<List<UnicodeProduct>>> GetItemByID(List<long> productIdList, SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<Product>> GetProuctByAliasNameAsync(string aliasName, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false);
        Task<OperationResult<List<SkuDetail>>> GetAllSkuDetail(long productId, SyncEngine syncEngine, CancellationToken token);
        /// <summary>
        /// Overloaded with the member that takes a long skuId. A string argument binds here and a
        /// long binds to the other, so a numeric SKU passed as a string still reaches this form.
        /// </summary>
        Task<OperationResult<SkuDetail>> GetSkuDetailById(long productId, string skuNo, SyncEngine syncEngine, CancellationToken token);
        /// <summary>
        /// Stock update driven by a whole Sale. cartType, isReAdd and billDate are all required,
        /// and billDate is passed apart from the sale object.
        /// </summary>
        Task<OperationResult<bool>> UpdateProductStockAfterTransactionAsync(Sale sale, SyncEngine syncEngine, CartType cartType, bool isReAdd, DateTime billDate, CancellationToken token);
        /// <summary>
        /// wantedQty and actualstock are required and come after the token. isClear defaults to
        /// false and holdProducts to null, so callers without held products may omit both.
        /// </summary>
        Task<OperationResult<bool>> UpdateProductStockAsync(List<Product> products, SyncEngine syncEngine, CartType cartType, CancellationToken token, double wantedQty, double actualstock, bool isClear = false, List<HoldProduct> holdProducts = null);
        Task<OperationResult<SkuDetail>> GetSkuDetailById(long productId, long skuId, SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<List<Product>>> GetItemByIdList(List<long> productIdList, SyncEngine syncEngine, CancellationToken token);
        Task<OperationResult<Product>> GetProductByEasyBarcodeAsync(string barcode, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false);
        Task<OperationResult<Product>> GetProductByNameAsync(string name, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false);
        Task<OperationResult<List<Product>>> GetProductListByAliasNameAsync(string aliasName, SyncEngine syncEngine, CancellationToken token, bool isItemwiseReturn = false);
        Task<OperationResult<bool>> UpdateSerialItemDetails(List<Product> products, SyncEngine syncEngine, CartType cartType, bool isReAdd, CancellationToken token);
    }
}
