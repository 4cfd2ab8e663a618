/*
 * Narrows a list of SkuDetail entries to those whose fields equal values read from an EasyBarcode.
 * GetFieldsToValidate picks the barcode fields that hold a usable value, GetPropertyName maps each
 * one to a SkuDetail property, and GetPropertyValue reads its value. Each pair becomes a text
 * clause, LinqQueryBuilder joins the clauses with AND, and the compiled expression filters the
 * list in memory. When no expression is built or anything throws, the input list is returned
 * unfiltered, with any error in InternalException.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public class EasyBarCodeRepositry
    {
        public virtual async Task<OperationResult<List<SkuDetail>>> GetSkuDetailsFilterByEasyBarcode(List<SkuDetail> skuDetails, EasyBarcode barcode, SyncEngine syncEngine, CancellationToken token)
        {
            // Result starts as the input list so that both fallbacks hand it back unchanged.
            var operationResult = new OperationResult<List<SkuDetail>>
            {
                Result = skuDetails
            };
            try
            {
                var fieldsToFilter = GetFieldsToValidate(barcode);
                List<string> whereClause = new List<string>();
                foreach (string field in fieldsToFilter)
                {
                    // Example: a barcode price of 25 gives the clause "Price!@#$==!@#$25". The
                    // value is formatted by string interpolation, so dates and decimals follow the
                    // current culture.
                    string clause = $"{GetPropertyName(field)}!@#$==!@#${GetPropertyValue(field, barcode)}";
                    whereClause.Add(clause);
                }
                var expression = LinqQueryBuilder.BuildExpression<SkuDetail>(whereClause, "AND");
                if (expression.Result != null)
                    operationResult.Result = skuDetails.Where(expression.Result.Compile())?.ToList();
            }
            catch (System.Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Maps barcode field keys to SkuDetail property names: price to Price, batchNo to SkuNo,
        /// packedDate to PurchaseDate, expiryDate to ExpiresAt and mrp to Mrp. Any other key gives
        /// an empty string.
        /// </summary>
        private string GetPropertyName(string propertyName)
        {
            string name = string.Empty;
            var skuDetail = new SkuDetail();
            switch (propertyName)
            {
                case "price":
                    name = nameof(skuDetail.Price);
                    break;
                case "batchNo":
                    name = nameof(skuDetail.SkuNo);
                    break;
                case "packedDate":
                    name = nameof(skuDetail.PurchaseDate);
                    break;
                case "expiryDate":
                    name = nameof(skuDetail.ExpiresAt);
                    break;
                case "mrp":
                    name = nameof(skuDetail.Mrp);
                    break;
            };
            return name;
        }

        /// <summary>
        /// Returns the barcode value for the same keys as GetPropertyName, boxed as object, or null
        /// for any other key.
        /// </summary>
        private object GetPropertyValue(string propertyName, EasyBarcode easyBarcode)
        {
            object value = null;
            switch (propertyName)
            {
                case "price":
                    value = easyBarcode.Price;
                    break;
                case "batchNo":
                    value = easyBarcode.BatchNo;
                    break;
                case "packedDate":
                    value = easyBarcode.PackedDate;
                    break;
                case "expiryDate":
                    value = easyBarcode.ExpiryDate;
                    break;
                case "mrp":
                    value = easyBarcode.Mrp;
                    break;
            };
            return value;
        }
        /// <summary>
        /// A null barcode yields an empty list. Keys are added in a fixed order: price, batchNo,
        /// packedDate, expiryDate, mrp.
        /// </summary>
        private List<string> GetFieldsToValidate(EasyBarcode easyBarcode)
        {
            List<string> fieldsToValidate = new List<string>();
            if (easyBarcode != null)
            {
                // Price and Mrp take part only when greater than zero, so a zero price never
                // filters.
                if (easyBarcode.Price > 0)
                {
                    fieldsToValidate.Add("price");
                }
                // A batch number that is empty or only whitespace is skipped.
                if (!string.IsNullOrEmpty(easyBarcode.BatchNo) && !string.IsNullOrWhiteSpace(easyBarcode.BatchNo))
                {
                    fieldsToValidate.Add("batchNo");
                }
                // A date counts only if it is not the minimum date and falls on or after 1 January
                // 1900, so a default value is skipped.
                if (easyBarcode.PackedDate.DateTime.Date != DateTime.MinValue.Date
                    && easyBarcode.PackedDate.Date >= System.Convert.ToDateTime("1900-01-01").Date)
                {
                    fieldsToValidate.Add("packedDate");
                }
                if (easyBarcode.ExpiryDate.DateTime.Date != DateTime.MinValue.Date
                    && easyBarcode.ExpiryDate.Date >= System.Convert.ToDateTime("1900-01-01").Date)
                {
                    fieldsToValidate.Add("expiryDate");
                }
                if (easyBarcode.Mrp > 0)
                {
                    fieldsToValidate.Add("mrp");
                }
            }
            return fieldsToValidate;
        }
    }
}
