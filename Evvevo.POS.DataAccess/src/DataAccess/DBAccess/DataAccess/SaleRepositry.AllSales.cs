/*
 * Looks up sales either by passing a filter query string to GetSales or by reading the local
 * SQLite Sale table, and the flags and app settings decide which. A query string is "q=" followed
 * by comma-separated field==value clauses, and the load-more route adds a page number. Local reads
 * narrow rows by date, customer or invoice text, and some cases keep only 200 rows. They can also
 * filter by the configured user, register and location, and they return rows newest first. Any
 * exception is logged and returned inside the result instead of being thrown.
 */
using Evvevo.POS.DataAccess.BusinessAccess.Vertical;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    public partial class SaleRepositry : ISaleRepository
    {
        /// <summary>
        /// Each server route returns early with whatever GetSales yields, so only the local SQLite
        /// route fills operationResult here. A null or empty local result leaves Result unset
        /// rather than holding an empty list.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Sale>>> GetSalesAllAsync(string attributes, long customerId, bool isCustomerSearch, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token, bool isSaleasSO = false, bool loadmore = false, long pageNo = 0, bool noInternet = false, string filter = null, bool isDueBill = false)
        {
            OperationResult<IEnumerable<Sale>> operationResult = new OperationResult<IEnumerable<Sale>>();
            try
            {
                IEnumerable<Sale> sales = null;
                // Load-more takes precedence over every other flag, and a customer id wins over
                // invoice text. With customerId 42, location Id 3, WarehouseId 7, filter "Paid"
                // and pageNo 2, the url becomes
                // "?q=customerId==42,locationId==3,warehouseId==7,status==Paid&page=2".
                if (loadmore)
                {
                    string url = string.Empty;
                    string locQuery = string.Empty;
                    string conditionalQue = string.Empty;

                    if (customerId > 0)
                    {
                        conditionalQue = $"?q=customerId=={customerId}";
                        // Without location details the customer clause is sent alone.
                        url = AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null ? $"{conditionalQue},locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id},warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}" : conditionalQue;
                    }
                    else if (!string.IsNullOrEmpty(attributes))
                    {
                        locQuery = $"?q=invoiceNo=={attributes}";
                        url = AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null ? $"{locQuery},locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id},warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}" : locQuery;
                    }
                    else
                    {
                        // Unlike the back-office route below, this route appends warehouseId even
                        // when it is zero.
                        url = AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null ? $"?q=locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id},warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}" : string.Empty;
                    }

                    // The status clause opens "?q=" itself when no earlier clause exists, so the
                    // string never starts with a bare comma.
                    if (!string.IsNullOrEmpty(filter))
                        url = !string.IsNullOrEmpty(url) ? $"{url},status=={filter}" : $"?q=status=={filter}";

                    // Paging is joined with "&" after a query, or starts the string with "?" when
                    // there is none, giving for example "?page=0".
                    url = !string.IsNullOrEmpty(url) ? $"{url}&page={pageNo}" : $"?page={pageNo}";

                    return await GetSales(url, syncEngine, token, false);
                }
                // Back office with connectivity always queries the server and never pages. Setting
                // noInternet sends back office to the live or local routes below instead.
                if (ConfigFileResolver.ConfigInfo.AppType == AppType.OCBackOffice && noInternet == false)
                {
                    string querycheck = string.Empty;
                    if (customerId > 0)
                    {
                        querycheck = $"?q=customerId=={customerId}";
                    }
                    else if (!string.IsNullOrEmpty(attributes))
                    {
                        querycheck = $"?q=invoiceNo=={attributes}";
                    }
                    if (isDueBill)
                    {
                        // This opens a new "?q=" when neither customer nor invoice is given. The
                        // location clause below is then added to that string rather than opening a
                        // new "?q=".
                        querycheck += string.IsNullOrEmpty(querycheck) ? $"?q=isDueBill==true" : $",isDueBill==true";
                    }
                    if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null && !string.IsNullOrEmpty(querycheck))
                    {
                        querycheck += $",locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id}";
                        // A zero or negative warehouse id is left out, so the query then filters
                        // by location alone.
                        if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId > 0)
                        {
                            querycheck += $",warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}";
                        }
                    }
                    else if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails != null && string.IsNullOrEmpty(querycheck))
                    {
                        querycheck = $"?q=locationId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.Id}";
                        if (AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId > 0)
                        {
                            querycheck += $",warehouseId=={AppSettings.WebReporter.ConfigurationFactory.LocationDetails.WarehouseId}";
                        }                        
                    }
                    if (!string.IsNullOrEmpty(filter))
                        querycheck += string.IsNullOrEmpty(querycheck) ? $"?q=status=={filter}" : $",status=={filter}";
                    return await GetSales(querycheck, syncEngine, token, false);
                }
                // This is the default list: with no search text and no customer search, only local
                // rows are read.
                if (string.IsNullOrEmpty(attributes) && isCustomerSearch == false)
                {
                    if(AppSettings.WebReporter.ConfigurationFactory.ShowlastNdaysbills > 0)
                    {
                        var ndays = AppSettings.WebReporter.ConfigurationFactory.ShowlastNdaysbills;
                        // With ShowlastNdaysbills 7, the cutoff is midnight seven days before
                        // today. Only the date part is compared, so any sale on the cutoff day is
                        // kept.
                        var configDate = DateTime.Now.AddDays((ndays) * -1).Date;
                        // AsEnumerable moves the filtering into memory, because SaleDate is
                        // converted per row with Convert.ToDateTime. A value that does not parse
                        // throws and ends up in the catch below.
                        sales = syncEngine.SQLiteConnection.Table<Sale>()?.AsEnumerable()?.Where(i => Convert.ToDateTime(i.SaleDate).Date >= configDate);
                    }
                    else
                    {
                        sales = syncEngine.SQLiteConnection.Table<Sale>();
                    }
                    // Only the 200 newest rows by sale date, then invoice number, are kept.
                    sales = sales?.OrderByDescending(i => i.SaleDate)?.ThenByDescending(j => j.InvoiceNo)?.Take(200)?.ToList();
                }
                else if (isCustomerSearch == false && !string.IsNullOrEmpty(attributes) && DoubleHelper.IsNumeric(attributes) && AppSettings.WebReporter.AppType.LiveProductFetching && AppSettings.WebReporter.ConfigurationFactory.TransacionFetchFromOffline == false)
                {
                    // The live route is used only for numeric invoice text when offline
                    // transaction fetch is off. These queries have no leading "?" and are scoped
                    // by register name rather than by location.
                    var query = attributes != string.Empty ? $"q=invoiceNo=={attributes},registerName=={AppSettings.WebReporter.RegisterName}" : string.Empty;
                    return await GetSales(query, syncEngine, token, false);
                }
                else if (isCustomerSearch == true && AppSettings.WebReporter.AppType.LiveProductFetching && AppSettings.WebReporter.ConfigurationFactory.TransacionFetchFromOffline == false)
                {
                    // Customer search on the live route always filters by customerId, even when it
                    // is zero. It narrows further by invoice number only when the text is numeric.
                    var query = $"q=customerId=={customerId},registerName=={AppSettings.WebReporter.RegisterName}";
                    if(!string.IsNullOrEmpty(attributes) && DoubleHelper.IsNumeric(attributes))
                    {
                        query += $",invoiceNo=={attributes}";
                    }
                    return await GetSales(query, syncEngine, token, false);
                }
                if (isCustomerSearch)
                {
                    // A known customer loads all of that customer's sales with no 200 cap.
                    // Otherwise the 200 newest sales are taken before any invoice filter.
                    if (customerId > 0)
                    {
                        sales = syncEngine.SQLiteConnection.Table<Sale>()?.Where(i => i.CustomerId == customerId)?.ToList()?.OrderByDescending(i => i.SaleDate).ThenByDescending(j => j.InvoiceNo);
                    }
                    else
                    {
                        sales = syncEngine.SQLiteConnection.Table<Sale>()?.OrderByDescending(i => i.SaleDate)?.ThenByDescending(j => j.InvoiceNo)?.Take(200)?.ToList();
                    }
                    // The invoice filter runs after the cap, so with no customer it only matches
                    // among those 200 rows. Non-numeric text is ignored in customer search.
                    if (!string.IsNullOrEmpty(attributes) && DoubleHelper.IsNumeric(attributes))
                    {
                        var invoice = Convert.ToInt64(attributes, CultureInfo.InvariantCulture);
                        sales = sales?.Where(i => i.InvoiceNo == invoice);
                    }
                }
                else if(sales == null)
                {
                    // This branch is reached only when the default branch did not run. It does a
                    // case-insensitive substring match on the prefixed number, so "inv1" matches
                    // "INV10". Sales-as-order searches the prefixed order number instead and
                    // breaks date ties by order number.
                    if (isSaleasSO)
                        sales = syncEngine.SQLiteConnection.Table<Sale>()?.Where(i => i.SalesActAsOrderNoWithPrefix.ToUpper().Contains(attributes.ToUpper()))?.ToList()?.OrderByDescending(i => i.SaleDate)?.ThenByDescending(j => j.SalesOrderNo);
                    else
                        sales = syncEngine.SQLiteConnection.Table<Sale>()?.Where(i => i.InvoiceNoWithPrefix.ToUpper().Contains(attributes.ToUpper()))?.ToList()?.OrderByDescending(i => i.SaleDate)?.ThenByDescending(j => j.InvoiceNo);
                }                    
                // Count() enumerates the whole sequence. A null or empty result skips to the end,
                // and the method returns with Result unset.
                if (sales != null && sales.Count() > 0)
                {
                    if (AppSettings.WebReporter.AppType.FilterTransactionBasedonUserName)
                    {
                        // Register and location ids are turned into strings and compared with the
                        // settings values, so they must match that text exactly.
                        sales = sales.Where(i => i.ThirdPartyUserId == AppSettings.WebReporter.ThidPartyRegisterUserId && i.RegisterId.ToString() == AppSettings.WebReporter.RegisterId && i.LocationId.ToString() == AppSettings.WebReporter.LocationId);
                    }

                    var saleresult = new ConcurrentBag<Sale>();
                    // The bag holds rows in no fixed order, which is why they are sorted again by
                    // date and invoice number below.
                    Parallel.ForEach(sales, new ParallelOptions { MaxDegreeOfParallelism = 50 }, sale =>
                    {
                        saleresult.Add(sale);
                    });
                    operationResult.Result = saleresult?.OrderByDescending(i => i.SaleDate).ThenByDescending(j => j.InvoiceNo);
                    return operationResult;
                }
            }
            catch (Exception exception)
            {
                // Every failure is recorded with ErrorCode.NoDataFound and marked for sync,
                // including any exception thrown by GetSales or by parsing a sale date.
                InternalException internalException = ExceptionHandler.Exception(
                                                exception: exception,
                                                message: string.Empty,
                                                description: "",
                                                helpLink: "",
                                                helpLinkCaption: "",
                                                exceptionHandlerType: InternalExceptionType.Common,
                                                exceptionErrorCode: ErrorCode.NoDataFound,
                                                exceptionType: ExceptionType.ERROR,
                                                isToSync: true,
                                                openChat: false,
                                                showMoreInformation: false,
                                                showTryAgainMessage: false,
                                                showContactSupportMessage: false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // Callers must check InternalException, since Result stays unset on failure.
                operationResult.InternalException = internalException;
                return operationResult;
            }
            return operationResult;
        }
    }
}
