/*
 * Turns text typed or scanned into a search box into suggestion lists or into a product search,
 * depending on which search view model the box is bound to. GetSuggestions hands the filter to the
 * model's own GetSearchValues and returns whatever that yields, and it sets the out flag that lets
 * the caller select a suggestion. IsBarcodeValue either forwards the value to the model's own
 * search, or, for a product search, tries a fixed chain of lookups until one returns a product and
 * then passes that product to ExecuteSearch. The provider keeps no state of its own: every effect
 * lands on the model object passed in. Each lookup blocks on its async data call with .Result.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of search boxes. Every decision comes
    /// from the runtime type of the model argument and from the model's CurrentSearchModule.
    /// </summary>
    public class StateSuggestionProvider : ISuggestionProvider
    {
        /// <summary>
        /// Returns the model's own search results for the filter, or null when the model type is
        /// not handled or an exception occurs. The out flag selection is true by default and is set
        /// false only when a model that reports a module is in SearchModule.List.
        /// </summary>
        public System.Collections.IEnumerable GetSuggestions(string filter, object model, out bool selection)
        {
            // Set before the try so the flag has a value even when the catch returns null. The
            // JobOrder, Reprint, SO and SalesInvoice branches below leave it true.
            selection = true;
            try
            {
                // Becomes true only for a SearchViewModel whose ListOfItems is non-null. Such a
                // model then goes through the first branch even when the filter is empty.
                bool isStringFilterNull = false;
                if (model is SearchViewModel searchModel)
                {
                    isStringFilterNull = searchModel.ListOfItems != null;
                }
                // An empty filter still reaches the per-model searches here when the flag above is
                // set. Otherwise an empty or null filter falls to the else-if below.
                if (!string.IsNullOrEmpty(filter) || isStringFilterNull)
                {
                    if (model is SearchViewModel)
                    {
                        var searchViewModel = model as SearchViewModel;
                        // When spotlight tags are active, the text goes to SpotlightSearchText and
                        // SearchText is left unchanged. Otherwise the normal SearchText is set.
                        if (searchViewModel.SpotlightTagItems.Count > 0)
                        {
                            searchViewModel.SpotlightSearchText = filter;
                        }
                        else
                        {
                            searchViewModel.SearchText = filter;
                        }
                        // CancellationToken.None means the search runs to completion. The returned
                        // sequence is handed back to the caller as-is.
                        var iEnumerable = searchViewModel.GetSearchValues(CancellationToken.None);
                        // In List mode, selection is turned off so the caller does not pick an
                        // entry from the returned items.
                        selection = searchViewModel.CurrentSearchModule != SearchModule.List;
                        return iEnumerable;
                    }
                    else if (model is SaleReturnSearchViewModel)
                    {
                        var saleReturnViewModel = model as SaleReturnSearchViewModel;
                        saleReturnViewModel.SearchText = filter;
                        var iEnumerable = saleReturnViewModel.GetSearchValues(CancellationToken.None);
                        selection = saleReturnViewModel.CurrentSearchModule != SearchModule.List;
                        return iEnumerable;
                    }
                    else if (model is ReceiptsSearchViewModel)
                    {
                        var receiptsSearchViewModel = model as ReceiptsSearchViewModel;
                        receiptsSearchViewModel.SearchText = filter;
                        var iEnumerable = receiptsSearchViewModel.GetSearchValues(CancellationToken.None);
                        
                        selection = receiptsSearchViewModel.CurrentSearchModule != SearchModule.List;
                        return iEnumerable;
                    }
                    else if (model is JobOrderSearchViewModel)
                    {
                        // This branch and the Reprint, SO and SalesInvoice branches below never
                        // touch selection, so it stays true for them.
                        var jobOrderSearchViewModel = model as JobOrderSearchViewModel;
                        jobOrderSearchViewModel.SearchText = filter;
                        return jobOrderSearchViewModel.GetSearchValues(CancellationToken.None);
                    }
                    else if (model is IndentProductSearchViewModel)
                    {
                        var indentProductSearchViewModel = model as IndentProductSearchViewModel;
                        indentProductSearchViewModel.SearchText = filter;
                        var iEnumerable = indentProductSearchViewModel.GetSearchValues(CancellationToken.None);
                        selection = indentProductSearchViewModel.CurrentSearchModule != SearchModule.List;
                        return iEnumerable;
                    }
                    else if (model is ReprintSearchViewModel)
                    {
                        var reprintSearchViewModel = model as ReprintSearchViewModel;
                        reprintSearchViewModel.SearchText = filter;
                        return reprintSearchViewModel.GetSearchValues(CancellationToken.None);
                    }
                    else if (model is SOSearchViewModel)
                    {
                        var soSearchViewModel = model as SOSearchViewModel;
                        soSearchViewModel.SearchText = filter;
                        return soSearchViewModel.GetSearchValues(CancellationToken.None);
                    }
                    else if (model is SalesInvoiceSearchViewModel)
                    {
                        var invoiceSearchViewModel = model as SalesInvoiceSearchViewModel;
                        invoiceSearchViewModel.SearchText = filter;
                        return invoiceSearchViewModel.GetSearchValues(CancellationToken.None);
                    }
                    else
                    {
                        // Any other model type with a non-empty filter gets no suggestions.
                        return null;
                    }
                }
                else if (string.IsNullOrEmpty(filter))
                {
                    // Reached with an empty or null filter when the model is not a SearchViewModel
                    // with a list. The as-cast gives null for other model types, which sends them
                    // to the reset branch.
                    var searchModel1 = model as SearchViewModel;
                    // Only a touch-view SearchViewModel in the Category, Grid or Default module
                    // still loads values with an empty filter. For example, a touch view in
                    // Category mode shows its default items instead of nothing.
                    if (searchModel1 != null && searchModel1.Model.IsTouchView && (searchModel1.CurrentSearchModule == SearchModule.Category || searchModel1.CurrentSearchModule == SearchModule.Grid || searchModel1.CurrentSearchModule == SearchModule.Default))
                    {
                        searchModel1.SearchText = filter;
                        // IsTouchViewDefault is raised only for the duration of this one
                        // GetSearchValues call and lowered again right after it. That tells the
                        // model the call is the empty-filter touch-view load.
                        searchModel1.IsTouchViewDefault = true;
                        var iEnumerable = searchModel1.GetSearchValues(CancellationToken.None);
                        selection = searchModel1.CurrentSearchModule != SearchModule.List;
                        searchModel1.IsTouchViewDefault = false;
                        return iEnumerable;
                    }
                    else
                    {
                        var resetSearchModel = model as SearchViewModel;
                        // Clears the model's button content for a SearchViewModel. The
                        // null-conditional call makes this a no-op for any other model type, and
                        // both cases return no suggestions.
                        resetSearchModel?.ButtonContentReset(null);
                        return null;
                    }
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                // Every failure is wrapped as a generic business-logic error and logged, and then
                // null is returned. The caller sees an empty suggestion list instead of an
                // exception.
                InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.Generic, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ie, System.Reflection.MethodBase.GetCurrentMethod());
                return null;
            }
        }
        #region Barcode

        /// <summary>
        /// Resolves a scanned or entered value through the model's own search. The result says
        /// whether handling finished without an exception: the method returns true on every normal
        /// path, including the early returns, and false only from the catch. It does not report
        /// whether the value matched anything.
        /// </summary>
        public bool IsBarcodeValue(string filter, object model)
        {
            // Stays false unless the SKU-detail barcode lookup below finds a product. The value is
            // copied to IsPerformingEancodeOptimization before the final search.
            bool optimized = false;

            try
            {
                // Trimming means a whitespace-only scan becomes an empty string, which the
                // SaleReturn check at the end treats as empty. A null filter stays null.
                filter = filter?.Trim();
                // The type checks run in this order and the first match wins. Each of these first
                // branches acts even when the filter is null or empty, because the empty check
                // comes only after them.
                if (model is JobOrderReceiptSearchViewModel)
                {
                    var searchModel = model as JobOrderReceiptSearchViewModel;
                    // A job-order-receipt model passes the value straight to its parent model's
                    // JobOrder method. No product lookup happens for it.
                    searchModel.Model.JobOrder(filter);
                }
                else if (model is JobOrderSearchViewModel)
                {
                    var searchModel = model as JobOrderSearchViewModel;
                    searchModel.Model.SalesOrderSyncAlone(filter);
                }
                else if (model is SalesOrderSearchViewModel)
                {
                    var searchModel = model as SalesOrderSearchViewModel;
                    searchModel.Model.SalesOrderSyncAlone(filter);
                }
                else if (model is SOSearchViewModel)
                {
                    var searchModel = model as SOSearchViewModel;
                    // In the Credit module the search runs with a null argument, so the scanned
                    // text is not used. In other modules the filter itself is searched. The
                    // Reprint and SalesInvoice branches below follow the same rule.
                    if (searchModel.CurrentSearchModule == SearchModule.Credit)
                        searchModel.ExecuteSearch(null);
                    else
                        searchModel.ExecuteSearch(filter);
                }
                else if (model is SalesInvoiceSearchViewModel)
                {
                    var searchModel = model as SalesInvoiceSearchViewModel;
                    if (searchModel.CurrentSearchModule == SearchModule.Credit)
                        searchModel.ExecuteSearch(null);
                    else
                        searchModel.ExecuteSearch(filter);
                }
                else if (model is SalesOrderCommonSearchViewModel)
                {
                    var searchModel = model as SalesOrderCommonSearchViewModel;
                    searchModel.SearchText = filter;
                    // The text is stored on the model first, and that stored value is what is
                    // passed on. The false argument is passed through unchanged.
                    searchModel.ReprintSearchAccess(searchModel.SearchText, false);
                }
                else if (model is ReprintSearchViewModel)
                {
                    var searchModel = model as ReprintSearchViewModel;
                    if (searchModel.CurrentSearchModule == SearchModule.Credit)
                        searchModel.ExecuteSearch(null);
                    else
                        searchModel.ExecuteSearch(filter);
                }
                else if (!string.IsNullOrEmpty(filter))
                {
                    // A SearchViewModel starts a scan by clearing any earlier customer-scan value.
                    // It then either runs a plain search or walks the product lookup chain.
                    if (model is SearchViewModel)
                    {
                        var searchModel = model as SearchViewModel;
                        // These scan flags are reset on every scan, so a customer scan from a
                        // previous value never carries over.
                        searchModel.IsScanRunning = true;
                        searchModel.IsCustomerScanning = false;
                        searchModel.CustomerScanValue = string.Empty;
                        // Customer, Credit, a missing smart search, the "SalesMan" smart search,
                        // or a Payment module with a "Customer" tag (any case) skip the product
                        // lookups. Those cases just run ExecuteSearch with null.
                        if (searchModel.CurrentSearchModule == SearchModule.Customer || searchModel.CurrentSearchModule == SearchModule.Credit ||
                            searchModel.CurrentsmartSearch == null || searchModel.CurrentsmartSearch.Name == "SalesMan" || (searchModel.TagItems.Any(i => i.Equals("Customer",StringComparison.OrdinalIgnoreCase)) && searchModel.CurrentSearchModule == SearchModule.Payment))
                        {
                            // Only in Credit mode is the scanned value kept as CustomerScanValue
                            // and flagged as a customer scan before the search runs.
                            if (searchModel.CurrentSearchModule == SearchModule.Credit)
                            {
                                searchModel.CustomerScanValue = filter;
                                searchModel.IsCustomerScanning = true;
                            }
                            searchModel.ExecuteSearch(null);
                        }
                        else
                        {
                            // Set to false here so that the Manufacturing and VerticalBase early
                            // returns below never report an optimization.
                            searchModel.IsPerformingEancodeOptimization = optimized;
                            // A manufacturing cart switches to the Manufacture module and searches
                            // with null. It returns before any product lookup.
                            if (searchModel.Model.CartSegment.CartType == CartType.ManufacturingModule)
                            {
                                searchModel.CurrentSearchModule = SearchModule.Manufacture;
                                searchModel.ExecuteSearch(null);
                                return true;
                            }

                            if (searchModel.CurrentSearchModule == SearchModule.VerticalBase)
                            {
                                // The VerticalBase search needs CurrentsmartSearch. The customer
                                // condition above has already routed a null smart search away, so
                                // it is non-null here.
                                searchModel.PerformVerticalBaseSearch(filter, searchModel.CurrentsmartSearch.Name);
                                return true;
                            }

                            // Each lookup region below runs only while product is still null, so
                            // the first region that finds something decides the result. The order
                            // is: weighable, easy barcode, EAN detail, alias-only, EAN header, SKU
                            // barcode, alias, matrix EAN, serial number, and item name.
                            Product product = null;

                            #region Weighable
                            // Runs only when embedded barcodes are allowed and a weighable barcode
                            // profile is configured.
                            if (product == null && AppSettings.WebReporter.ConfigurationFactory.AllowEmbeddedBarcode && AppSettings.WebReporter.WeighableBarcodeProfile != null)
                            {
                                Log.Info("Weighable barcode scan -------- starts", MethodBase.GetCurrentMethod(), "");
                                // The last argument tells each lookup whether the cart is a
                                // job-order cart. The same flag is passed to most product queries
                                // in this method.
                                var result = new WeighableBarcodeAccess().GetWeighableProduct(searchModel.Model.Model.SyncHelper.SyncEngine, filter, CancellationToken.None, searchModel.Model.CartSegment.CartType == CartType.JobOrder)?.Result;
                                // A weighable match is accepted only when the call succeeded and
                                // the product status is "ACTIVE" in upper case. Otherwise the
                                // chain continues.
                                if (result != null && !result.HasError && result.Result?.Status?.ConvertUpper() == "ACTIVE")
                                {
                                    product = result.Result;
                                }
                                Log.Info("Weighable barcode scan -------- ends", MethodBase.GetCurrentMethod(), "");
                            }
                            #endregion

                            #region EasyBarcode
                            if (product == null && AppSettings.WebReporter.ConfigurationFactory.ShouldCheckEasyBarcodeForScanning)
                            {
                                // An easy-barcode hit is taken without a status check, unlike the
                                // weighable and header lookups.
                                var products = searchModel.ProductAccess.GetProductByEasyBarcodeAsync(filter, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, searchModel.Model.CartSegment.CartType == CartType.JobOrder).Result;
                                if (products != null && !products.HasError)
                                {
                                    if (products.Result != null)
                                    {
                                        product = products.Result;
                                    }
                                }
                            }
                            #endregion

                            #region Eancode Detail

                            if (product == null && (AppSettings.WebReporter.ConfigurationFactory.ShouldCheckEancodeDetailForScanning))
                            {
                                Log.Info("Product eancode detail scan -------- starts", MethodBase.GetCurrentMethod(), "");
                                // Both levels of .Result are null-safe, so a null task or a null
                                // response both leave product null and let the chain continue.
                                product = searchModel.ProductAccess.GetProuctByEanCodeDetailAsync(filter, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, searchModel.Model.CartSegment.CartType == CartType.JobOrder)
                                   .Result?.Result;
                                if (product != null)
                                {
                                    // When the matched EAN detail names a conversion, that
                                    // conversion's mapping for this product is loaded and marked
                                    // as EAN-based.
                                    if (product.SelectedEanCodeDetail != null && !string.IsNullOrEmpty(product.SelectedEanCodeDetail.ConversionName))
                                    {
                                        var conversionRepositry = new ConversionRepositryAccess();
                                        var conversionResult = conversionRepositry.GetConversionMappingAsync(product.Id, product.SelectedEanCodeDetail.ConversionName, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result;
                                        if (conversionResult != null && !conversionResult.HasError && conversionResult.Result != null)
                                        {
                                            var conversions = conversionResult.Result;

                                            // A ConversionPrice of 0 keeps the mapping's own rate.
                                            // Any other value, such as 12.5, replaces the rate
                                            // before the conversion is attached to the product.
                                            if (product.SelectedEanCodeDetail.ConversionPrice != default(double))
                                            {
                                                conversions.Rate = product.SelectedEanCodeDetail.ConversionPrice;
                                            }
                                            product.SelectedConversion = conversions;
                                            product.IsEanCodeBasedConversion = true;
                                        }
                                    }

                                    // SKU details are reloaded and regrouped when one of these
                                    // holds: every SKU price equals the EAN detail price, the cart
                                    // is a sales invoice or the item is open or allows negative
                                    // stock and is not an ASSEMBLY, or grouping by SKU number is
                                    // on. An empty SKU list counts as every price matching.
                                    if (product.SelectedEanCodeDetail != null && (product.SkuDetails.All(i => i.Price == product.SelectedEanCodeDetail.Price) ||
                                        (((searchModel.Model.CartSegment.CartType == CartType.SalesInvoice || product.IsOpenItem || product.AllowNegativeStock) && product.PreparationStatus?.Trim().ToUpper() != "ASSEMBLY") || AppSettings.WebReporter.AppType.IsGroupSkuBySkuNo)))
                                    {
                                        // The SKU list is replaced with the rows for this filter
                                        // and product. The rows are then grouped by the fields of
                                        // the "batchSelection" layout.
                                        product.SkuDetails = searchModel.ProductAccess.GetSkuDetailsListAsync(filter, product.Id, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result?.ToList();
                                        var layoutRepository = new LayoutRepositry();
                                        var layout = layoutRepository.FindUILayountNameAsync(searchModel.Model.Model.SyncHelper.SyncEngine, "batchSelection", CancellationToken.None).Result.Result;
                                        var layoutFields = layoutRepository.SortedLayoutFieldsAsync(layout, CancellationToken.None).Result.Result;
                                        var skuDetails = GroupingHelper.GetGroupedSkuDetailsList(product, GroupingHelper.GetGroupByFields(layoutFields));
                                        if (skuDetails != null && skuDetails.Count > 0)
                                        {
                                            // For sales invoices, open items and negative-stock
                                            // items, the first grouped SKU with stock above zero
                                            // is preferred. If none has stock, or the cart is of
                                            // another kind, the first grouped SKU is used.
                                            if ((searchModel.Model.CartSegment.CartType == CartType.SalesInvoice || product.IsOpenItem || product.AllowNegativeStock) && skuDetails.FirstOrDefault(i => i.StockQuantity > 0) != null)
                                            {
                                                product.SkuDetail = skuDetails.FirstOrDefault(i => i.StockQuantity > 0);
                                            }
                                            else
                                            {
                                                product.SkuDetail = skuDetails.FirstOrDefault();
                                            }
                                        }
                                    }
                                }
                                Log.Info("Product eancode detail scan -------- ends", MethodBase.GetCurrentMethod(), "");
                            }
                            #endregion

                            #region only by item alias name
                            // This alias lookup runs this early only when the configuration limits
                            // scanning to alias names. The alias region further down runs only
                            // when that setting is off, so the alias is tried at most once.
                            if (product == null && AppSettings.WebReporter.ConfigurationFactory.ScanOnlyByItemAliasName)
                            {
                                Log.Info("Scan only by item alias name scan -------- starts", MethodBase.GetCurrentMethod(), "");
                                var products = searchModel.ProductAccess.GetProuctByAliasNameAsync(filter, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, searchModel.Model.CartSegment.CartType == CartType.JobOrder).Result;
                                if (products != null && !products.HasError && products.Result != null)
                                {
                                    product = products.Result;
                                }
                                Log.Info("Scan only by item alias name scan -------- ends", MethodBase.GetCurrentMethod(), "");
                            }
                            #endregion

                            #region EancodeHeader
                            if (product == null)
                            {
                                Log.Info("Product header eancode scan -------- starts", MethodBase.GetCurrentMethod(), "");
                                // The header EAN lookup always runs when nothing has matched yet.
                                // It does not depend on a configuration switch.
                                var prdList = searchModel.ProductAccess.GetProuctListByEanCodeAsync(filter, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, searchModel.Model.CartSegment.CartType == CartType.JobOrder).Result.Result;
                                if (!prdList.IsNullOrEmpty())
                                {
                                    // With several products sharing the EAN, the model's
                                    // GetProductFromEanCode chooses one. With a single match, the
                                    // product is taken only if its status is "ACTIVE".
                                    if (prdList.Count > 1)
                                    {
                                        product = searchModel.GetProductFromEanCode(prdList, model);
                                    }
                                    else if (prdList.FirstOrDefault().Status.ConvertUpper() == "ACTIVE")
                                    {
                                        product = prdList.FirstOrDefault();
                                    }
                                }
                                Log.Info("Product header eancode scan -------- ends", MethodBase.GetCurrentMethod(), "");
                            }
                            #endregion

                            #region Skudetail barcode scan
                            if (product == null)
                            {
                                Log.Info("Sku detail barcode scan -------- starts", MethodBase.GetCurrentMethod(), "");
                                // Looks up a SKU row by barcode and then loads the product that
                                // owns it.
                                var skudetail = searchModel.ProductAccess.GetSkuDetailsByBarcodeAsync(filter, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result;
                                if (skudetail != null)
                                {
                                    var skuDetails = skudetail.ToModel();
                                    product = searchModel.ProductAccess.GetProductBySkuDetailsAsync(skuDetails, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, searchModel.Model.CartSegment.CartType == CartType.JobOrder)
                                        .Result?.Result;
                                    // The SKU list is cleared unless the item is an
                                    // invoice/open/negative-stock item that is not an ASSEMBLY, or
                                    // grouping by SKU number is on.
                                    if (product != null && !((searchModel.Model.CartSegment.CartType == CartType.SalesInvoice || product.IsOpenItem || product.AllowNegativeStock) && product.PreparationStatus?.Trim().ToUpper() != "ASSEMBLY") && !AppSettings.WebReporter.AppType.IsGroupSkuBySkuNo)
                                    {
                                        product.SkuDetails = null;
                                    }
                                    else if (product != null && !AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches && product.PreparationStatus != "Child" && product.PreparationStatus != "Parent")
                                    {
                                        var layoutRepository = new LayoutRepositry();
                                        var layout = layoutRepository.FindUILayountNameAsync(searchModel.Model.Model.SyncHelper.SyncEngine, "batchSelection", CancellationToken.None).Result.Result;
                                        var layoutFields = layoutRepository.SortedLayoutFieldsAsync(layout, CancellationToken.None).Result.Result;
                                        var groupByFields = GroupingHelper.GetGroupByFields(layoutFields);
                                        groupByFields.Add("barCode");
                                        var skuDetailList = GroupingHelper.GetGroupedSkuDetailsList(product, groupByFields);
                                        product.SkuDetails = skuDetailList;
                                    }

                                    if (product != null)
                                    {
                                        // For invoice, open or negative-stock items, the selected
                                        // SKU becomes the first in-stock SKU whose barcode equals
                                        // the scanned value, ignoring case. If there is no such
                                        // SKU, SkuDetail is left as is.
                                        if ((searchModel.Model.CartSegment.CartType == CartType.SalesInvoice || product.IsOpenItem || product.AllowNegativeStock) &&
                                            product.SkuDetails != null && product.SkuDetails.Count > 0 && product.SkuDetails.FirstOrDefault(i => i.StockQuantity > 0 && filter.Equals(i.BarCode,StringComparison.OrdinalIgnoreCase)) != null)
                                        {
                                            product.SkuDetail = product.SkuDetails.FirstOrDefault(i => i.StockQuantity > 0 && filter.Equals(i.BarCode, StringComparison.OrdinalIgnoreCase));
                                        }

                                        // A matrix product gets a key made of its Id and the ten
                                        // categories of the scanned SKU row, joined with "-". For
                                        // example, Id P1 with only Category1 "Red" and Category2
                                        // "L" set gives "P1-Red-L--------".
                                        if (product.ProductType.Equals("matrix",StringComparison.OrdinalIgnoreCase))
                                        {
                                            string _matrixEanCode = new StringBuilder()
                                                    .Append(product.Id)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category1)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category2)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category3)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category4)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category5)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category6)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category7)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category8)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category9)
                                                    .Append("-")//seperator
                                                    .Append(skuDetails.Category10).ToString();
                                            product.MatrixEanCode = _matrixEanCode;
                                        }

                                        // Only this path marks the scan as optimized.
                                        optimized = true;
                                    }
                                }
                                Log.Info("Sku detail barcode scan -------- ends", MethodBase.GetCurrentMethod(), "");
                            }
                            #endregion

                            #region Item alias name
                            if (product == null && !AppSettings.WebReporter.ConfigurationFactory.ScanOnlyByItemAliasName)
                            {
                                Log.Info("Item alias name (not config) scan -------- starts", MethodBase.GetCurrentMethod(), "");
                                var products = searchModel.ProductAccess.GetProuctByAliasNameAsync(filter, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, searchModel.Model.CartSegment.CartType == CartType.JobOrder).Result;
                                if (products != null && !products.HasError && products.Result != null)
                                {
                                    product = products.Result;
                                }
                                Log.Info("Item alias name (not config) scan -------- ends", MethodBase.GetCurrentMethod(), "");
                            }
                            #endregion

                            #region MatrixEancode


                            // Runs only when matrix EAN scanning is enabled.
                            if (product == null && AppSettings.WebReporter.ConfigurationFactory.ShouldCheckMatrixEancodeForScanning)
                            {
                                Log.Info("Matrix Eancode scan -------- starts", MethodBase.GetCurrentMethod(), "");
                                // The matrix EAN row supplies the ItemId and the ten categories.
                                // The key is built the same way as in the SKU path, from ItemId
                                // instead of product Id.
                                var matrixEancode = new MatrixRepositryAccess().GetMatrixEanCodeAsync(filter, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None)
                                    .Result?.Result;
                                if (matrixEancode != null)
                                {
                                    string _matrixEanCode = new StringBuilder()
                                        .Append(matrixEancode.ItemId)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category1)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category2)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category3)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category4)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category5)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category6)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category7)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category8)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category9)
                                        .Append("-")//seperator
                                        .Append(matrixEancode.Category10).ToString();
                                    // The product is loaded by passing the matrix ItemId to the
                                    // EAN lookup. It is kept, with its matrix key, only when its
                                    // status is "ACTIVE".
                                    var products = searchModel.ProductAccess.GetProuctByEanCodeAsync(matrixEancode.ItemId, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, searchModel.Model.CartSegment.CartType == CartType.JobOrder).Result?.Result;
                                    if (products != null && products.Status.ConvertUpper() == "ACTIVE")
                                    {
                                        product = products;
                                        product.MatrixEanCode = _matrixEanCode;
                                    }
                                }
                                Log.Info("Matrix Eancode scan -------- ends", MethodBase.GetCurrentMethod(), "");
                            }
                            #endregion

                            #region SerialNumber
                            // Runs only when serial-number scanning is configured. The lookup is
                            // filtered by the current cart type.
                            if (product == null && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.ShouldCheckSerialNoForScanning)
                            {
                                Log.Info("Serial Number scan -------- starts", MethodBase.GetCurrentMethod(), "");
                                var serialNumberDetails = new SerialItemRepositryAccess().GetSerialNumberUsingSerialNo(filter, searchModel.Model.CartSegment.CartType, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                                if (!serialNumberDetails.IsNullOrEmpty())
                                {
                                    // With several serial matches, each serial's product is loaded
                                    // by ItemId and the model chooses among them. With one match,
                                    // that serial's product is loaded directly.
                                    if (serialNumberDetails.Count > 1)
                                    {
                                        List<Product> products = new List<Product>();
                                        foreach (var item in serialNumberDetails)
                                        {
                                            products.Add(searchModel.ProductAccess.GetProuctByIdAsync(item.ItemId, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result);
                                        }
                                        if (products.Count > 0)
                                        {
                                            product = searchModel.GetProductFromEanCode(products, model);
                                        }
                                    }
                                    else
                                    {
                                        product = searchModel.ProductAccess.GetProuctByIdAsync(serialNumberDetails.FirstOrDefault().ItemId, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result;
                                    }
                                    if (product != null && StringHelper.ConvertUpper(product.Status) == "ACTIVE")
                                    {
                                        // The serial whose ItemId matches the chosen product is
                                        // attached to it.
                                        var serialNumber = serialNumberDetails.FirstOrDefault(i => i.ItemId == product.Id);
                                        product.SerialNumber = serialNumber;
                                        var layoutRepository = new LayoutRepositry();
                                        var layout = layoutRepository.FindUILayountNameAsync(searchModel.Model.Model.SyncHelper.SyncEngine, "batchSelection", CancellationToken.None).Result.Result;
                                        var layoutFields = layoutRepository.SortedLayoutFieldsAsync(layout, CancellationToken.None).Result.Result;
                                        var skuDetails = GroupingHelper.GetGroupedSkuDetailsList(product, GroupingHelper.GetGroupByFields(layoutFields));
                                        // The selected SKU is the grouped SKU at the serial's
                                        // location and price. It is null when no grouped SKU
                                        // matches both.
                                        product.SkuDetail = skuDetails?.FirstOrDefault(i => i.LocationId == serialNumber.LocationId && i.Price == serialNumber.Price);
                                    }
                                }
                                Log.Info("Serial Number scan -------- ends", MethodBase.GetCurrentMethod(), "");
                            }
                            #endregion

                            #region ItemName

                            // The last fallback is an item name lookup. On a hit, the model's item
                            // search text is cleared and focus is set back on it.
                            if (product == null)
                            {
                                var products = searchModel.ProductAccess.GetProductByNameAsync(filter, searchModel.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, searchModel.Model.CartSegment.CartType == CartType.JobOrder).Result;
                                if (products != null && products.Result != null)
                                {
                                    product = products.Result;
                                    searchModel.Model.ItemSearchText = string.Empty;
                                    searchModel.Model.SetFocus();
                                }
                            }
                            #endregion

                            // Every product path ends here. The module is switched to Grid and
                            // ExecuteSearch receives the product, which is still null when no
                            // lookup matched.
                            searchModel.IsPerformingEancodeOptimization = optimized;
                            searchModel.CurrentSearchModule = SearchModule.Grid;
                            searchModel.ExecuteSearch(product);
                        }
                    }
                    else if (model is SaleReturnSearchViewModel)
                    {
                        // A sale-return model with a non-empty filter runs its SaleReturn search
                        // with the trimmed text.
                        SaleReturnSearchViewModel searchModel = model as SaleReturnSearchViewModel;
                        searchModel.CurrentSearchModule = SearchModule.SaleReturn;
                        searchModel.ExecuteSearch(filter);
                    }
                    else if (model is JobOrderReceiptSearchViewModel)
                    {
                        var searchModel = model as JobOrderReceiptSearchViewModel;
                        searchModel.Model.JobOrder(filter);
                    }
                }
                // An empty value, including whitespace-only input after trimming, also triggers
                // the SaleReturn search. A null filter does not, because null is not equal to
                // string.Empty.
                if (filter == string.Empty && model is SaleReturnSearchViewModel)
                {
                    SaleReturnSearchViewModel searchModel = model as SaleReturnSearchViewModel;
                    searchModel.CurrentSearchModule = SearchModule.SaleReturn;
                    searchModel.ExecuteSearch(filter);
                }
                return true;
            }
            catch
            {
                // Any exception from the lookups or searches is discarded without logging, and
                // false is returned.
                return false;
            }
        }
        #endregion
    }
}
