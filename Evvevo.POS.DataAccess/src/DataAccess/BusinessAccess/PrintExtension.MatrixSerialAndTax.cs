/*
 * Copies optional matrix category names and serial numbers onto a PrintProduct, and copies a
 * sale's tax summary entries into a new list. Missing details become empty strings, so these print
 * fields are never left null.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        /// <summary>
        /// assign matrix detail to print product.
        /// </summary>
        private void AssignMatrixDetail(PrintProduct printProduct, MatrixDetail matrixDetail)
        {
            // All ten category names are overwritten on each call. A null matrixDetail clears all
            // of them to empty strings, and a single null name on a present detail clears only
            // that field.
            printProduct.CategoryName1 = matrixDetail?.Category1Name ?? string.Empty;
            printProduct.CategoryName2 = matrixDetail?.Category2Name ?? string.Empty;
            printProduct.CategoryName3 = matrixDetail?.Category3Name ?? string.Empty;
            printProduct.CategoryName4 = matrixDetail?.Category4Name ?? string.Empty;
            printProduct.CategoryName5 = matrixDetail?.Category5Name ?? string.Empty;
            printProduct.CategoryName6 = matrixDetail?.Category6Name ?? string.Empty;
            printProduct.CategoryName7 = matrixDetail?.Category7Name ?? string.Empty;
            printProduct.CategoryName8 = matrixDetail?.Category8Name ?? string.Empty;
            printProduct.CategoryName9 = matrixDetail?.Category9Name ?? string.Empty;
            printProduct.CategoryName10 = matrixDetail?.Category10Name ?? string.Empty;
        }

        /// <summary>
        /// assign serial detail to print product.
        /// </summary>
        private void AssignSerialDetail(PrintProduct printProduct, SerialNumberDetail serialNumberDetail)
        {
            // The five serial slots follow the same rule: a null detail, or a null slot within it,
            // prints as an empty string.
            printProduct.SerialNumber1 = serialNumberDetail?.SerialNo1 ?? string.Empty;
            printProduct.SerialNumber2 = serialNumberDetail?.SerialNo2 ?? string.Empty;
            printProduct.SerialNumber3 = serialNumberDetail?.SerialNo3 ?? string.Empty;
            printProduct.SerialNumber4 = serialNumberDetail?.SerialNo4 ?? string.Empty;
            printProduct.SerialNumber5 = serialNumberDetail?.SerialNo5 ?? string.Empty;
        }

        /// <summary>
        /// build sale tax summary.
        /// </summary>
        private List<SaleTaxSummary> BuildTaxSummary(IList<SaleTaxSummary> saleTaxSummaries)
        {
            // A new list is built on each call, so adding to or removing from the result does not
            // change the caller's collection.
            List<SaleTaxSummary> taxSummaries = new List<SaleTaxSummary>();
            // Both a null input and an empty input fall through to return an empty list, never
            // null.
            if (saleTaxSummaries != null && saleTaxSummaries?.Count > 0)
            {
                // Entries keep their input order.
                taxSummaries.AddRange(saleTaxSummaries);
            }

            return taxSummaries;
        }

    }
}
