/*
 * Pulls one sync table's records from a web API, page by page, and stores them through the shared
 * SQLiteConnection, clearing per-table child rows of records that already exist locally. SyncTable
 * skips the call when the syncTS variable is empty, deserializes the response into a ResultType,
 * hands it to UpdateRealmTable, then calls itself with a page query while more pages remain.
 * ToDeletetheRelationShipTables takes that same kind of ResultType plus the TablesSync entry, and
 * picks its clean-up by the table's ClassName. GetAddonLicenseDetails is a separate entry point
 * that runs its work off the calling thread.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SQLite;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Evvevo.POS.Platform.SyncEngine.Helpers
{
    public partial class SyncEngine
    {
        /// <summary>
        /// Looks up the incoming list under the table's ClassName key and, for each record whose
        /// key already exists locally, deletes its dependent rows so only the incoming children
        /// remain once the record is written again. Class names without a case fall through to
        /// default and nothing is touched.
        /// </summary>
        private void ToDeletetheRelationShipTables(ResultType jsonResult, TablesSync table)
        {
            switch (table.ClassName)
            {
                case "Offer":
                    foreach (Offer offer in jsonResult[table.ClassName] as IEnumerable<Offer>)
                    {
                        // Only offers already stored locally are cleared; a brand-new offer has no
                        // child rows yet, so the ten deletes are skipped for it.
                        if (SQLiteConnection.Table<Offer>().Any(p => p.OfferId == offer.OfferId))
                        {
                            SQLiteConnection.Table<OfferIssue>().Delete(i => i.OfferId == offer.OfferId);
                            SQLiteConnection.Table<HappyDays>().Delete(i => i.OfferId == offer.OfferId);
                            SQLiteConnection.Table<HappyHours>().Delete(i => i.OfferId == offer.OfferId);
                            SQLiteConnection.Table<Period>().Delete(i => i.OfferId == offer.OfferId);
                            SQLiteConnection.Table<OfferBasedCondition>().Delete(i => i.OfferId == offer.OfferId);
                            SQLiteConnection.Table<SubCondition>().Delete(i => i.OfferId == offer.OfferId);
                            SQLiteConnection.Table<SubIssue>().Delete(i => i.OfferId == offer.OfferId);
                            SQLiteConnection.Table<OfferCustomers>().Delete(i => i.OfferId == offer.OfferId);
                            SQLiteConnection.Table<OfferCustomerType>().Delete(i => i.OfferId == offer.OfferId);
                            SQLiteConnection.Table<OfferCustomerAttributes>().Delete(i => i.OfferId == offer.OfferId);
                        }
                    };
                    break;
                case "Tax":
                    foreach (Tax tax in jsonResult[table.ClassName] as IEnumerable<Tax>)
                    {
                        // The TaxGroup rows are matched on the tax's own Id, not on a separate
                        // foreign key column.
                        if (SQLiteConnection.Table<Tax>().Any(p => p.Id == tax.Id))
                            SQLiteConnection.Table<TaxGroup>().Delete(i => i.Id == tax.Id);
                    };
                    break;
                case "ProductInformation":
                    foreach (Evvevo.POS.CoreHelper.DataBase.Models.ProductInformation productInformation in jsonResult[table.ClassName] as IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.ProductInformation>)
                    {
                        if (SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.ProductInformation>().Any(p => p.Id == productInformation.Id))
                            SQLiteConnection.Table<ProductInformationField>().Delete(i => i.ProductInfoId == productInformation.Id);
                    }
                    break;
                case "Payment":
                    foreach (Payment item in jsonResult[table.ClassName] as IEnumerable<Payment>)
                    {
                        if (SQLiteConnection.Table<Payment>().Any(p => p.Id == item.Id))
                            SQLiteConnection.Table<SupportedAddons>().Delete(i => i.VendorCode == item.Id);
                    }
                    break;
                case "CustomerAttributes":
                    foreach (var item in jsonResult[table.ClassName] as IEnumerable<CustomerAttributes>)
                    {
                        // Existing attribute rows are matched on the pair CustomerCode plus
                        // CategoryTypeId, so an incoming item replaces only the row for that
                        // customer and category.
                        if (item != null)
                            SQLiteConnection.Table<CustomerAttributes>().Delete(i => i.CustomerCode == item.CustomerCode && i.CategoryTypeId == item.CategoryTypeId);
                        // Unlike the other cases, this one writes the record itself here,
                        // inserting or replacing it together with its children in one call.
                        SQLiteConnection.InsertOrReplaceWithChildren(item, true);
                    }
                    break;
                case "Session":
                    foreach (Session item in jsonResult[table.ClassName] as IEnumerable<Session>)
                    {
                        if (SQLiteConnection.Table<Session>().Any(p => p.Id == item.Id))
                        {
                            // Payment summaries are keyed by SessionPaymentSummaryId and
                            // denominations by SessionId, both matched against the session's Id.
                            SQLiteConnection.Table<PaymentSummary>().Delete(i => i.SessionPaymentSummaryId == item.Id);
                            SQLiteConnection.Table<Denomination>().Delete(i => i.SessionId == item.Id);
                            // The incoming session takes CloseCashInHand from the stored row, so
                            // the local value survives the overwrite. The Any check above ensures
                            // FirstOrDefault finds a row here.
                            item.CloseCashInHand = SQLiteConnection.Table<Session>().FirstOrDefault(p=>p.Id == item.Id).CloseCashInHand;
                        }
                    }
                    break;
                case "TaxSlabs":
                    foreach (Evvevo.POS.CoreHelper.DataBase.Models.TaxSlabs taxSlab in jsonResult[table.ClassName] as IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.TaxSlabs>)
                    {
                        if (SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.TaxSlabs>().Any(p => p.TaxSlabId == taxSlab.TaxSlabId))
                        {
                            // Here the parent row is deleted along with its details, so the
                            // incoming slab is written to an empty key rather than replacing in
                            // place. PriceLevel and LoyaltyProgram below follow the same pattern.
                            SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.TaxSlabs>().Delete(i => i.TaxSlabId == taxSlab.TaxSlabId);
                            SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.TaxSlabDetails>().Delete(i => i.TaxSlabId == taxSlab.TaxSlabId);
                        }
                    }
                    break;
                case "TransactionPrefixes":
                    foreach (Evvevo.POS.CoreHelper.DataBase.Models.TransactionPrefixes transPrefix in jsonResult[table.ClassName] as IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.TransactionPrefixes>)
                    {
                        if (SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.TransactionPrefixes>().Any(p => p.Id == transPrefix.Id))
                            SQLiteConnection.Table<TransactionPrefixFields>().Delete(i => i.TransPrefixId == transPrefix.Id);
                    }
                    break;
                case "PriceLevel":
                    foreach (Evvevo.POS.CoreHelper.DataBase.Models.PriceLevel priceLevel in jsonResult[table.ClassName] as IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.PriceLevel>)
                    {
                        if (SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.PriceLevel>().Any(p => p.Id == priceLevel.Id))
                        {
                            SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.PriceLevel>().Delete(i => i.Id == priceLevel.Id);
                            SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.PriceLevelDetail>().Delete(i => i.PriceLevelId == priceLevel.Id);
                            SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.PriceSlabs>().Delete(i => i.PriceLevelId == priceLevel.Id);
                        }
                    }
                    break;
                case "LoyaltyProgram":
                    foreach (Evvevo.POS.CoreHelper.DataBase.Models.LoyaltyProgram loyaltyProg in jsonResult[table.ClassName] as IEnumerable<Evvevo.POS.CoreHelper.DataBase.Models.LoyaltyProgram>)
                    {
                        if (SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.LoyaltyProgram>().Any(p => p.Id == loyaltyProg.Id))
                        {
                            SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.LoyaltyProgram>().Delete(i => i.Id == loyaltyProg.Id);
                            SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.LoyaltyCalculationSlabDetail>().Delete(i => i.LoyaltyId == loyaltyProg.Id);
                            SQLiteConnection.Table<Evvevo.POS.CoreHelper.DataBase.Models.LoyaltySlabDetail>().Delete(i => i.LoyaltyId == loyaltyProg.Id);
                        }
                    }
                    break;
                case "Product":
                    IEnumerable<Product> productList = jsonResult[table.ClassName] as IEnumerable<Product>;
                    // The ingredient clean-up runs for the whole batch as soon as one product is
                    // Combo or ASSEMBLY. For example, a batch of three products where only one is
                    // Combo still clears ingredients for all three codes that have any.
                    if (productList.Any(i => i.PreparationStatus == "Combo" || i.PreparationStatus == "ASSEMBLY"))
                    {
                        foreach (Product item in productList)
                        {
                            // Ingredients are matched by ProductCode against the product's Id.
                            if (SQLiteConnection.Table<Ingredient>().Any(i => i.ProductCode == item.Id))
                                SQLiteConnection.Table<Ingredient>().Delete(i => i.ProductCode == item.Id);
                        }
                    }
                    break;
                default:
                    break;

            }
        }



        /// <summary>
        /// Virtual, so a derived engine can replace it. The license work runs through Task.Run on
        /// the thread pool, and the returned task completes when that run finishes.
        /// </summary>
        public virtual async Task GetAddonLicenseDetails(CancellationToken token)
        {
            await Task.Run(() => GetDOAddonLicenseDetails(token));
        }

        /// <summary>
        /// Returns true when the table is skipped, when the API reports no records, or when every
        /// page has been stored. It returns false when the API call fails or any step throws.
        /// Pagination is handled by recursion, so a false from a later page is passed back to the
        /// first caller.
        /// </summary>
        private async Task<bool> SyncTable(TablesSync table, Dictionary<string, string> variables, string paginationQuery, bool isPagination, CancellationToken token,
            bool incrementalSync = false)
        {
            try
            {
                // The syncTS key is compared without regard to case. An empty value means there is
                // no timestamp to sync from, so the method returns true before any API request is
                // made.
                foreach (KeyValuePair<string, string> keyValuePair in variables)
                {
                    if (keyValuePair.Key.Equals("syncTS", StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.IsNullOrEmpty(keyValuePair.Value))
                        {
                            return true;
                        }
                    }
                }


                // The request timeout comes from the loaded config rather than being fixed here.
                var apiResult = await GetSyncTableAPIResult(table, variables, paginationQuery, isPagination, token, incrementalSync, string.Empty, false, ConfigFileResolver.ConfigInfo.APIRequestTimeOut, false);
                if (apiResult.IsSuccess)
                {
                    // The stopwatch measures the no-record check plus deserialization, and is
                    // logged on both the early-exit path and the normal path.
                    Stopwatch watch = Stopwatch.StartNew();
                    string json = apiResult.JSONString;
                    // The API signals an empty result with a text marker instead of an empty list,
                    // so the raw string is searched before any parsing.
                    bool noRecordsCheck = json.Contains("No record available") || string.IsNullOrEmpty(json);
                    if (noRecordsCheck)
                    {
                        watch.Stop();
                        Log.Debug(string.Format("Timer stopped as response is no record available or empty. Time taken : {0}", watch.ElapsedMilliseconds), MethodBase.GetCurrentMethod());
                        return true;
                    }

                    // With NullValueHandling.Ignore, JSON nulls are skipped during deserialization
                    // and the target properties keep their default values.
                    JsonSerializerSettings settings = new JsonSerializerSettings()
                    {
                        NullValueHandling = NullValueHandling.Ignore,
                    };

                    ResultType jsonResult = JsonConvert.DeserializeObject<ResultType>(json, settings);
                    watch.Stop();
                    Log.Debug(string.Format("Deserialized Time taken : {0}", watch.ElapsedMilliseconds), MethodBase.GetCurrentMethod());
                    // The third argument is true only for the first page of a full sync. It is
                    // false for every incremental run and for every follow-up page, because
                    // follow-up calls pass isPagination as true.
                    await UpdateRealmTable(table, jsonResult, !incrementalSync && !isPagination, token, incrementalSync);
                    // HasMorePage is honoured only when the app type declares that property.
                    // Otherwise the page counters decide. For example, CurrentPage 2 of TotalPages
                    // 5 continues, while TotalPages 1 or CurrentPage 5 of 5 stops.
                    if ((jsonResult.HasMorePage && AppSettings.WebReporter.AppType.HasMorePageProperty)
                      || (jsonResult.TotalPages > 1 && jsonResult.CurrentPage != jsonResult.TotalPages))
                    {
                        int number = jsonResult.CurrentPage + 1;
                        // The page parameter is appended to a query that already has parameters,
                        // so it starts with an ampersand. For example, CurrentPage 2 gives
                        // "&page=3".
                        string pageQuery = "&page=" + number;
                        if (string.IsNullOrEmpty(table.FullSyncQuery) && !incrementalSync)
                        {
                            // A full sync with no FullSyncQuery has no existing query string, so
                            // the page parameter must open one, giving "?page=3" for the same
                            // example.
                            pageQuery = "?page=" + number;
                        }
                        // Each further page is a nested call with the same variables and token, so
                        // the call depth grows by one per page.
                        return await SyncTable(table, variables, pageQuery, true, token, incrementalSync);
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including network, parsing and database errors, is wrapped as a
                // data and database error, logged, and turned into a false result instead of being
                // rethrown.
                Evvevo.POS.Core.Exceptions.InternalException internalException =
                        ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Data, ErrorCode.DataBaseError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return false;
            }
        }
    }
}
