/*
 * Suggestion and barcode handling for the sales search boxes. GetSuggestions passes the typed text
 * to a prescription or customer-prescription search view model and returns its results.
 * IsBarcodeValue resolves a scanned code to a product through up to four lookups in sequence, each
 * one tried only while no product has been found. It then runs the product search with the result,
 * or with null. Every lookup blocks on its task with CancellationToken.None.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using System.Reflection;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public class StateSuggestionProvider : ISuggestionProvider
    {
        /// <summary>
        /// Returns null for an empty filter, an unrecognised model, or an exception, which is
        /// logged. The out flag selection is true unless a prescription search is in the Product
        /// module.
        /// </summary>
        public IEnumerable GetSuggestions(string filter, object model, out bool selection)
        {
            selection = true;
            try
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    if (model is PrescriptionSearchViewModel)
                    {
                        PrescriptionSearchViewModel viewModel = model as PrescriptionSearchViewModel;
                        // SearchText is set first so that GetSearchValues searches with the typed
                        // filter.
                        viewModel.SearchText = filter;
                        var result = viewModel.GetSearchValues(System.Threading.CancellationToken.None);
                        // Product results are returned with selection false, and all other
                        // prescription modules with true.
                        selection = viewModel.CurrentSearchModule == SearchModule.Product ? false : true;
                        return result;
                    }
                    else if (model is CustomerPrescriptionSearchViewModel)
                    {
                        CustomerPrescriptionSearchViewModel viewModel = model as CustomerPrescriptionSearchViewModel;
                        viewModel.SearchText = filter;
                        var result = viewModel.GetSearchValues(System.Threading.CancellationToken.None);
                        // The customer-prescription path leaves selection at true.
                        return result;
                    }
                    
                }
                return null;
            }
            catch (Exception ex)
            {
                // The exception is wrapped and logged, and null is returned, so the control gets
                // no suggestions instead of an exception.
                var internalException = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                return null;
            }

        }

        /// <summary>
        /// Returns false only when an exception is thrown. An empty filter, or a model that is not
        /// a PrescriptionSearchViewModel, returns true with no search run.
        /// </summary>
        public bool IsBarcodeValue(string filter, object model)
        {
            try
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    if (model is PrescriptionSearchViewModel)
                    {
                        PrescriptionSearchViewModel viewModel = model as PrescriptionSearchViewModel;
						// In an RFTReturn cart the product lookups are skipped, and the
						// supplier-return search runs with null.
						if (viewModel.Model.CartSegment.CartType == CartType.RFTReturn)
                        {
                            viewModel.CurrentSearchModule = SearchModule.SupplierReturn;
                            viewModel.ExecuteSearch(null);
                            return true;
                        }

                        // Lookup 1 finds the product by EAN code. The first Result blocks on the
                        // task and the second unwraps the response. The null-conditional treats a
                        // null response as not found, and a faulted task throws, which makes the
                        // method return false.
                        var product = viewModel.ProductAccess.GetProuctByEanCodeAsync(filter, viewModel.Model.Model.SyncEngine, System.Threading.CancellationToken.None).Result?.Result;
                        if (product == null)
                        {
                            // Lookup 2 uses the EAN-code detail table, and when it finds a
                            // product, the first SKU matching the code is attached.
                            product = viewModel.ProductAccess.GetProuctByEanCodeDetailAsync(filter, viewModel.Model.Model.SyncEngine, System.Threading.CancellationToken.None).Result?.Result;
                            if (product != null)
                            {
                                var skus = viewModel.ProductAccess.GetSkuDetailsListAsync(filter, product.Id, viewModel.Model.Model.SyncEngine, System.Threading.CancellationToken.None).Result?.Result;
                                if (skus != null && skus.Count > 0)
                                {
                                    product.SkuDetail = skus.FirstOrDefault();
                                }
                            }
                        }
                        if (product == null)
                        {
                            // Lookup 3 reads SKU details by barcode and then finds the product
                            // that owns that SKU.
                            var skuDetails = viewModel.ProductAccess.GetSkuDetailsByBarcodeAsync(filter, viewModel.Model.Model.SyncEngine, System.Threading.CancellationToken.None).Result?.Result;
                            if (skuDetails != null)
                            {
                                var modelSkuDetails = skuDetails.ToModel();
                                product = viewModel.ProductAccess.GetProductBySkuDetailsAsync(modelSkuDetails, viewModel.Model.Model.SyncEngine, System.Threading.CancellationToken.None).Result?.Result;
                                // The matrix key is built only when ProductType is "matrix",
                                // compared without regard to case.
                                if (product != null && product.ProductType.Equals("matrix", StringComparison.OrdinalIgnoreCase))
                                {
                                    // The key is the product Id followed by Category1 to
                                    // Category10, each preceded by a hyphen. For example, Id 42
                                    // with Category1 "Red", Category2 "M" and the rest empty gives
                                    // "42-Red-M" followed by eight hyphens.
                                    var eanCode = new StringBuilder().Append(product.Id).Append("-").Append(modelSkuDetails.Category1).Append("-").Append(modelSkuDetails.Category2).Append("-").Append(modelSkuDetails.Category3).Append("-").Append(modelSkuDetails.Category4).Append("-").Append(modelSkuDetails.Category5).Append("-").Append(modelSkuDetails.Category6).Append("-").Append(modelSkuDetails.Category7).Append("-").Append(modelSkuDetails.Category8).Append("-").Append(modelSkuDetails.Category9).Append("-").Append(modelSkuDetails.Category10).ToString();
                                    product.MatrixEanCode = eanCode;
                                }
                            }
                        }
                        if (product == null)
                        {
                            // Lookup 4 reads the matrix EAN-code table for the scanned code.
                            var matrixEanCodeDetails = new MatrixRepositryAccess().GetMatrixEanCodeAsync(filter, viewModel.Model.Model.SyncEngine, System.Threading.CancellationToken.None).Result?.Result;
                            if (matrixEanCodeDetails != null)
                            {
                                // This builds the same hyphenated key, starting from ItemId. The
                                // product is then fetched by using ItemId as its EAN code.
                                var matrixEanCode = new StringBuilder().Append(matrixEanCodeDetails.ItemId).Append("-").Append(matrixEanCodeDetails.Category1).Append("-").Append(matrixEanCodeDetails.Category2).Append("-").Append(matrixEanCodeDetails.Category3).Append("-").Append(matrixEanCodeDetails.Category4).Append("-").Append(matrixEanCodeDetails.Category5).Append("-").Append(matrixEanCodeDetails.Category6).Append("-").Append(matrixEanCodeDetails.Category7).Append("-").Append(matrixEanCodeDetails.Category8).Append("-").Append(matrixEanCodeDetails.Category9).Append("-").Append(matrixEanCodeDetails.Category10).ToString();
                                product = viewModel.ProductAccess.GetProuctByEanCodeAsync(matrixEanCodeDetails.ItemId, viewModel.Model.Model.SyncEngine, System.Threading.CancellationToken.None).Result?.Result;
                                if (product != null)
                                {
                                    product.MatrixEanCode = matrixEanCode;
                                }
                            }
                        }
                        // Outside the return cart the search module is set to Product,
                        // and ExecuteSearch receives the resolved product or null.
                        viewModel.CurrentSearchModule = SearchModule.Product;
                        viewModel.ExecuteSearch(product);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }

        }
    }
}
