/*
 * Reads and writes customer data and related lookup tables in the local SQLite database, reached
 * through the SyncEngine's shared SQLiteConnection. Every public method catches its own exceptions
 * and returns a fresh OperationResult. Failures are logged and usually reported through
 * InternalException, while Result stays at its default. Reads use parameterized SQL or sqlite-net
 * table queries, and most of them treat a Status of "I" as inactive. Writes lock the connection,
 * run InsertOrReplaceWithChildren or Delete inside RunInTransaction, and then call Commit.
 * Customers created locally get negative ids counting down from -1, and RemoveTempCustomerAsync
 * deletes only ids at or below zero.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using cust = Evvevo.POS.CoreHelper.DataBase.Models;

namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    /// <summary>
    /// Holds no state of its own: each call receives the SyncEngine whose connection it uses. Every
    /// public member is virtual, so a subclass can replace it. The async methods contain no await,
    /// so they run to completion synchronously and hand back an already finished task.
    /// </summary>
    public class CustomerRepositry
    {
        /// <summary>
        /// Returns up to 50 customers whose name, mobile, mobile1 or customerCode contain the
        /// search text. A numeric text can also match the id, and an enabled setting adds the
        /// alias. Inactive customers are excluded. SQL picks the rows with prefix matches first,
        /// and the rows are then re-sorted by Name in memory.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<Customer>>> GetCustomerBySearchAsync(string name, SyncEngine syncEngine,
            CancellationToken token, bool allowNegtiveCustomerCode)
        {
            var result = new OperationResult<IEnumerable<Customer>>();

            try
            {
                // Strips only leading spaces, so " 98" becomes "98". A whitespace-only text such
                // as two spaces skips this trim and is later searched literally as "%  %".
                if (name != " " && !string.IsNullOrWhiteSpace(name))
                {
                    name = name.TrimStart();
                }

                var whereQuery = string.Empty;
                var parameters = new List<object>();
                // A null or empty text, or a single space, leaves whereQuery empty, so the query
                // lists active customers with no text filter.
                if (!string.IsNullOrEmpty(name) && name != " ")
                {
                    // The same contains pattern fills each positional placeholder, so "98" becomes
                    // "%98%" for all four columns.
                    var containsPattern = "%" + name + "%";
                    whereQuery = whereQuery + " name like ? OR mobile like ? OR mobile1 like ? OR customerCode like ? ";
                    parameters.AddRange(new object[] { containsPattern, containsPattern, containsPattern, containsPattern });

                    // When the text is also a positive whole number, it is compared with the id by
                    // value. For example, "42" appends " OR id = 42 ". Zero, negatives and
                    // non-parsable text add nothing here.
                    if (DoubleHelper.IsNumeric(name))
                    {
                        long code = 0;
                        var convert = long.TryParse(name, out code);
                        if (convert && code > 0)
                        {
                            whereQuery += string.Format(" OR id = {0} ", code);
                        }
                    }
                    // The alias placeholder is appended after the four column placeholders, and
                    // its value is added at the same point. The parameter list must follow the
                    // order of the ? marks in the final SQL: four contains values, an optional
                    // alias value, and then the three prefix values for ORDER BY.
                    if (AppSettings.WebReporter.ConfigurationFactory.CustomerAliasSearch)
                    {
                        whereQuery = whereQuery + " OR customerAlias like ? ";
                        parameters.Add(containsPattern);
                    }
                }

                // ifnull maps a null Status to 'A', so customers with a null status count as
                // active and only 'I' is filtered out. The parentheses keep the OR chain from
                // escaping that status condition.
                var finalWhereQuery = string.IsNullOrEmpty(whereQuery) ? " WHERE ifnull(status, 'A') <> 'I' " : " WHERE (" + whereQuery + ") AND ifnull(status, 'A') <> 'I' ";
                // Unless negative codes are allowed, locally created customers (which have
                // negative ids) are hidden. Id 0 is hidden as well.
                if (!allowNegtiveCustomerCode)
                {
                    finalWhereQuery += " AND id > 0 ";
                }
                
                // The CASE expression ranks rows whose name, mobile or customerCode start with the
                // text ahead of rows that only contain it. LIMIT 50 is applied after that ranking.
                var query = "SELECT * FROM Customer " + finalWhereQuery
                           + " order by case when (name like ? OR mobile like ? OR customerCode like ?) THEN 0 else 1 END LIMIT 50";
                // For a null or empty search, the prefix pattern is "%", which ranks every row
                // with a non-null value equally. The three values are still added because the
                // ORDER BY always has three placeholders.
                var startsPattern = name + "%";
                parameters.AddRange(new object[] { startsPattern, startsPattern, startsPattern });

                // Only the SQL text with its ? marks is logged, not the bound search values.
                Core.Exceptions.Log.Info("completeQuery ---- " + query,
                                                         MethodBase.GetCurrentMethod(), String.Empty);

                // The SQL LIMIT already caps the rows at 50. The final OrderBy returns them
                // alphabetically by Name, so the prefix ranking decides only which rows are kept,
                // not their order in the result.
                result.Result = syncEngine.SQLiteConnection.Query<Customer>(query, parameters.ToArray())?.Take(50).OrderBy(i => i.Name);
                return result;
            }
            catch (Exception ex)
            {
                // On any failure the exception is converted, logged and stored, and Result stays
                // null.
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns the first customer whose code matches exactly and whose Status is not "I".
        /// sqlite-net turns the lambda into SQL, where NULL &lt;&gt; 'I' is not true, so the
        /// explicit null and empty checks are what keep customers without a status.
        /// </summary>
        public virtual async Task<OperationResult<Customer>> GetCustomerByCustomerCode(string customerCode, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<Customer>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<Customer>().FirstOrDefault(p => (p.Status == null || p.Status == string.Empty || p.Status != "I") && p.CustomerCode == customerCode);
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Finds a customer by id, or by id or mobile when a mobile is supplied. An empty mobile,
        /// or the literal "0", means the lookup uses the id alone. Inactive rows are returned only
        /// when considerInactiveCustomer is true. If the id and the mobile match different rows,
        /// the first row the query yields wins, since there is no ordering.
        /// </summary>
        public virtual async Task<OperationResult<Customer>> GetCustomerIdORMobileBySearchAsync(long id, string mobile, SyncEngine syncEngine,
            CancellationToken token,bool considerInactiveCustomer=false)
        {
            var result = new OperationResult<Customer>();

            try
            {
                if (!string.IsNullOrEmpty(mobile) && !mobile.Equals("0", StringComparison.Ordinal))
                {
                    result.Result = syncEngine.SQLiteConnection.Table<Customer>().FirstOrDefault(p => (p.Status == null || p.Status == string.Empty || considerInactiveCustomer || (!considerInactiveCustomer && p.Status != "I")) && (p.Id == id || p.Mobile == mobile));
                }
                else
                {
                    result.Result = syncEngine.SQLiteConnection.Table<Customer>().FirstOrDefault(p => (p.Status == null || p.Status == string.Empty || considerInactiveCustomer || (!considerInactiveCustomer && p.Status != "I")) && p.Id == id);
                }
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Matches SaleCustomer rows on ClientUID alone, compared with the id string, and applies
        /// no status filter.
        /// </summary>
        public virtual async Task<OperationResult<SaleCustomer>> GetCustomerUsingClientUID(string id, string mobile, SyncEngine syncEngine,
          CancellationToken token, bool considerInactiveCustomer = false)
        {
            var result = new OperationResult<SaleCustomer>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<SaleCustomer>().FirstOrDefault(p => p.ClientUID == id );
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }


        /// <summary>
        /// Same id-or-mobile rule as GetCustomerIdORMobileBySearchAsync, including the empty or "0"
        /// mobile case, but with no status filter, so inactive customers are found too.
        /// </summary>
        public virtual async Task<OperationResult<Customer>> GetAllCustomerIdORMobileBySearchAsync(long id, string mobile, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<Customer>();

            try
            {
                if (!string.IsNullOrEmpty(mobile) && !mobile.Equals("0", StringComparison.Ordinal))
                {
                    result.Result = syncEngine.SQLiteConnection.Table<Customer>().FirstOrDefault(p => p.Id == id || p.Mobile == mobile);
                }
                else
                {
                    result.Result = syncEngine.SQLiteConnection.Table<Customer>().FirstOrDefault(p => p.Id == id);
                }
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns the attribute rows whose CustomerCode column equals the given customer id, as a
        /// materialized list. An empty list means there are no attributes. Unlike its neighbours,
        /// this method is synchronous.
        /// </summary>
        public virtual OperationResult<IEnumerable<CustomerAttributes>> GetCustomerAttributesByCustIdAsync(long id,
            SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<CustomerAttributes>>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<CustomerAttributes>()?.Where(p => p.CustomerCode == id).ToList();
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Builds a SELECT column list from every public instance property of Customer that carries
        /// an attribute named ColumnAttribute. The first constructor argument is used as the column
        /// name, and names in ignoreList are skipped. For example, columns id and name with
        /// ignoreList ["name"] give "cust.id as id".
        /// </summary>
        private string GetColumnDetails(string[] ignoreList)
        {
            string columnDetails = string.Empty;
            var properties = typeof(Customer).GetProperties(BindingFlags.Public | BindingFlags.Instance)?.ToList();
            if (properties != null)
            {
                foreach (var prop in properties)
                {
                    foreach(var propData in prop.CustomAttributes)
                    {
                        if(propData.AttributeType.Name == "ColumnAttribute")
                        {
                            var columnKey = propData.ConstructorArguments.FirstOrDefault();
                            if(!ignoreList.Contains(columnKey.Value))
                            {
                                // A comma is added only before the second and later entries, so
                                // the list has no leading or trailing comma.
                                columnDetails += !string.IsNullOrEmpty(columnDetails) ? "," : string.Empty;
                                columnDetails += string.Format("cust.{0} as {1}", columnKey.Value, columnKey.Value);
                            }
                        }
                    }
                }
            }
            return columnDetails;
        }
        /// <summary>
        /// The method use to save the customer in local.
        /// </summary>
        /// <param name="customer">The customer</param>
        /// <param name="syncEngine">Platform sync engine</param>
        /// <param name="token">Cancellation token</param>
        /// <returns>True or exception</returns>
        public virtual async Task<OperationResult<bool>> SaveCustomerLocalAsync(Customer customer, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>();

            try
            {
                if (customer != null)
                {
                    // Only a new customer (not being edited, and with Id 0) gets a generated id.
                    // An edited customer, or one with an id already set, keeps its id.
                    if(!customer.IsCustomerEdit && customer.Id == 0)
                    {
                        // The default of -1 is used when the table is empty or its smallest id is
                        // not negative.
                        long custId = -1;
                        if (syncEngine.SQLiteConnection.Table<cust.Customer>().Count() > 0)
                        {
                            // The table is sorted ascending and the first row is taken, so despite
                            // the name maxId this is the smallest id. For example, ids {-3, 5, 7}
                            // give -3, so the new id is -4. Ids {2, 5} leave the default of -1.
                            long? maxId = syncEngine.SQLiteConnection.Table<cust.Customer>()?.ToList()?.OrderBy(i => i.Id)?.First()?.Id;
                            if (maxId != null && maxId < 0)
                            {
                                custId = (long)maxId - 1;
                            }
                        }
                        customer.Id = custId;
                    }
                    // The converted object returned by ToModel is what gets written, not the
                    // customer passed in. The new id was set on the customer before conversion.
                    var dbCustomer = customer.ToModel();

                    // Locking the connection object serializes this write with the other methods
                    // here that lock the same object. Commit is called after the transaction block
                    // returns, while the lock is still held.
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            // With recursive true, SQLiteNetExtensions writes the customer and its
                            // related child objects. A row with the same primary key is replaced,
                            // not duplicated.
                            syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(dbCustomer, true);
                        });

                        syncEngine.SQLiteConnection.Commit();
                    }
                    // Result becomes true only when a customer was given. A null customer returns
                    // Result false without an InternalException.
                    result.Result = true;
                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Builds a new UnicodeCustomer keyed by customer.Id, copying its names, addresses and
        /// SyncTS. It must be called after the customer has its final id, for example the negative
        /// id set by SaveCustomerLocalAsync. A null argument fails inside the try block and is
        /// reported through InternalException.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveUnicodeCustomerLocalAsync(Customer customer, UnicodeCustomer unicodeCustomer, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>();

            try
            {
                var dbCustomer = new UnicodeCustomer()
                {
                    CustomerId = customer.Id,
                    CustomerUnicodeAddress1 = unicodeCustomer.CustomerUnicodeAddress1,
                    CustomerUnicodeAddress2 = unicodeCustomer.CustomerUnicodeAddress2,
                    CustomerUnicodeName = unicodeCustomer.CustomerUnicodeName,
                    SyncTS = unicodeCustomer.SyncTS
                };

                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(dbCustomer, true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }
                result.Result = true;

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns every customer category row with no filtering. An empty table gives an empty
        /// list, not null.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<CustomerCategories>>> GetCustomerCategoriesAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<CustomerCategories>>();

            try
            {
                var masterAttributes = new List<CustomerCategories>();
                masterAttributes.AddRange(syncEngine.SQLiteConnection.Table<CustomerCategories>().ToList()?.Select(i => i));
                result.Result = masterAttributes;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns every customer route row with no filtering. The identity Select only copies the
        /// rows into the list.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<CustomerRoute>>> GetCustomerRoutesAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<CustomerRoute>>();

            try
            {
                var masterAttributes = new List<CustomerRoute>();
                masterAttributes.AddRange(syncEngine.SQLiteConnection.Table<CustomerRoute>().ToList()?.Select(i => i));
                result.Result = masterAttributes;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns every attribute-visibility row with no filtering.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<CustomerAttributesVisibilty>>> GetCustomerAttributesVisibilityAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<CustomerAttributesVisibilty>>();

            try
            {
                var masterAttributes = new List<CustomerAttributesVisibilty>();
                masterAttributes.AddRange(syncEngine.SQLiteConnection.Table<CustomerAttributesVisibilty>().ToList()?.Select(i => i));
                result.Result = masterAttributes;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Loads every master attribute row and marks each one as a list box or a text box, based
        /// on whether it has ListItems.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<CustomerMasterAttribute>>> GetAllCustomerMasterAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<CustomerMasterAttribute>>();

            try
            {
                var masterAttributes = new List<CustomerMasterAttribute>();
                masterAttributes.AddRange(syncEngine.SQLiteConnection.Table<CustomerMasterAttribute>().ToList()?.Select(i => i));

                foreach (var customerAttr in masterAttributes)
                {
                    if (customerAttr.ListItems != null)
                    {
                        // ListItems holds comma-separated entries, and the text after "~" in each
                        // entry becomes an allowed value. For example, "1~Gold,2~Silver" gives
                        // ["Gold", "Silver"]. An entry with no "~", including an empty ListItems,
                        // throws at tildaSplit[1], so the whole call returns an InternalException
                        // and no attributes.
                        var commaSplit = customerAttr.ListItems.Split(',');
                        customerAttr.IsListBox = true;
                        customerAttr.ListValidationItems = new List<string>();
                        foreach (var commaValue in commaSplit)
                        {
                            var tildaSplit = commaValue.Split('~');
                            var matchvalue = tildaSplit[1];
                            customerAttr.ListValidationItems.Add(matchvalue);
                        }
                    }
                    else
                    {
                        // A null ListItems means free text, so ListValidationItems is not created
                        // for this attribute.
                        customerAttr.IsTextBox = true;
                    }
                }

                result.Result = masterAttributes;
                return result;

            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Returns every state master row with no filtering.
        /// </summary>
        public virtual async Task<OperationResult<IEnumerable<GstStateMaster>>> GetAllGstStateMasterAsync(SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable<GstStateMaster>>();

            try
            {
                var masterAttributes = new List<GstStateMaster>();
                masterAttributes.AddRange(syncEngine.SQLiteConnection.Table<GstStateMaster>().ToList()?.Select(i => i));
                result.Result = masterAttributes;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Writes the customer exactly as given, with no id generation and no null check, using the
        /// same lock, transaction and Commit sequence as SaveCustomerLocalAsync.
        /// </summary>
        public virtual async Task<OperationResult<bool>> SaveLiveCustomerAsync(Customer customer, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>();

            try
            {
                lock (syncEngine.SQLiteConnection)
                {
                    syncEngine.SQLiteConnection.RunInTransaction(() =>
                    {
                        syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(customer, true);
                    });

                    syncEngine.SQLiteConnection.Commit();
                }
                result.Result = true;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Reports whether any customer, active or inactive, has exactly this mobile. Result starts
        /// false, so an exception also leaves false, with InternalException set.
        /// </summary>
        public virtual async Task<OperationResult<bool>> IsCustomerExists(string mobile, SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<bool>();

            try
            {
                int count = 0;
                result.Result = false;
                // The query count is computed in SQL and converted to int, and any non-zero count
                // means the customer exists.
                var data = syncEngine.SQLiteConnection.Table<Customer>().Where(p => p.Mobile == mobile)?.Count();
                count = (int)data;
                if (count != 0)
                {
                    result.Result = true;
                    return result;
                }
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }
            return result;

        }
        /// <summary>
        /// Returns the UnicodeCustomer row linked to the customer id, or null when there is none.
        /// </summary>
        public virtual async Task<OperationResult<UnicodeCustomer>> GetUnicodeCustomerIdORMobileBySearchAsync(long id, SyncEngine syncEngine,
            CancellationToken token)
        {
            var result = new OperationResult<UnicodeCustomer>();

            try
            {
                result.Result = syncEngine.SQLiteConnection.Table<UnicodeCustomer>().FirstOrDefault(p => p.CustomerId == id);
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Method to delete temp customer
        /// </summary>
        /// <param name="id">Temp Customer Id</param>
        /// <param name="syncEngine">SyncEngine</param>
        /// <param name="token">cancellation token</param>
        /// <returns>OperationResult<bool></returns>
        public virtual async Task<OperationResult<bool>> RemoveTempCustomerAsync(long id, SyncEngine syncEngine,
            CancellationToken token)
        {
            var result = new OperationResult<bool>();

            try
            {
                // Only ids of zero or less are deleted, matching the negative ids given by
                // SaveCustomerLocalAsync. A positive id deletes nothing, yet Result is still true.
                if (id <= 0)
                {
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            // Both deletes run in one transaction and go by primary key, so the
                            // customer row and the UnicodeCustomer row whose key equals id are
                            // removed together.
                            syncEngine.SQLiteConnection.Delete<Customer>(id);
                            syncEngine.SQLiteConnection.Delete<UnicodeCustomer>(id);
                        });

                        syncEngine.SQLiteConnection.Commit();
                    }
                }
                result.Result = true;
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Get Sale Customer By Id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<SaleCustomer>> GetSaleCustomerById(long id, SyncEngine syncEngine,
            CancellationToken token)
        {
            var operationResult = new OperationResult<SaleCustomer>();
            try
            {
                // Looks the customer up by id with no status filter, so inactive customers are
                // converted as well.
                var customer = syncEngine.SQLiteConnection.Table<Customer>()?.FirstOrDefault(p => p.Id == id);
                if (customer == null)
                {
                    // Throwing inside the try block sends a missing record through the same catch
                    // path, so the caller gets an InternalException instead of an exception.
                    throw new Exception("Customer record does not exist. Please do a incremental sync and try again");
                }

                // Only the listed fields are copied into the SaleCustomer, and all other
                // properties keep their defaults.
                operationResult.Result = new SaleCustomer()
                {
                    Id = customer.Id,
                    Name = customer.Name,
                    Address1 = customer.Address1,
                    Address2 = customer.Address2,
                    Email = customer.Email,
                    GstNumber = customer.GstNumber,
                    Mobile = customer.Mobile,
                    MediscorPcnCode = customer.MediscorPcnCode,
                    MediClaimId = customer.MediClaimId,
                    DependentSlNo = customer.DependentSlNo,
                    PrimaryHolder = customer.PrimaryHolder,
                    PrimaryHolderId = customer.PrimaryHolderId,
                };
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Get Gst Master By StateCode
        /// </summary>
        /// <param name="stateCode"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<GstStateMaster>> GetGstMasterByStateCode(int stateCode, SyncEngine syncEngine,
            CancellationToken token)
        {
            var operationResult = new OperationResult<GstStateMaster>();
            try
            {
                var stateMaster = syncEngine.SQLiteConnection.Table<GstStateMaster>().FirstOrDefault(p => p.Code == stateCode);
                // A missing state code gives an InternalException with a null Result, built
                // without throwing.
                if (stateMaster == null)
                {
                    var customException = ExceptionHandler.Exception(Core.Helpers.ExceptionHelper.CustomException("State master is null"),"State master is null");
                    Core.Exceptions.Log.Error(customException, MethodBase.GetCurrentMethod());
                    operationResult.InternalException = customException;
                    return operationResult;
                }
                operationResult.Result = stateMaster;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                // Any other failure returns a fallback state with code 0 named "Others" and sets
                // no InternalException, so the caller sees a normal result.
                operationResult.Result = new GstStateMaster() { Code = 0, Name = "Others", ShortName = "Others" };
            }

            return operationResult;
        }

        /// <summary>
        /// Get DefaultCustomer
        /// </summary>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<Customer>> GetDefaultCustomer(SyncEngine syncEngine, CancellationToken token)
        {
            var result = new OperationResult<Customer>();

            try
            {
                // Returns the first customer flagged as default, with no ordering or status
                // filter, or null when none is flagged.
                result.Result = syncEngine.SQLiteConnection.Table<Customer>().FirstOrDefault(p => p.DefaultCustomer);
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Save Quick Add Customer
        /// </summary>
        /// <param name="customer"></param>
        /// <param name="syncEngine"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public virtual async Task<OperationResult<bool>> SaveQuickAddCustomerAsync(Customer customer, SyncEngine syncEngine, CancellationToken token)
        {
            var operationResult = new OperationResult<bool>();

            try
            {
                // Unlike SaveCustomerLocalAsync, no id is generated. The customer is written as
                // given, and a null customer sets Result false explicitly.
                if (customer != null)
                {
                    lock (syncEngine.SQLiteConnection)
                    {
                        syncEngine.SQLiteConnection.RunInTransaction(() =>
                        {
                            syncEngine.SQLiteConnection.InsertOrReplaceWithChildren(customer, true);
                        });

                        syncEngine.SQLiteConnection.Commit();
                    }
                    operationResult.Result = true;
                }
                else
                {
                    operationResult.Result = false;
                }

                return operationResult;
            }
            catch (Exception ex)
            {
                // Failures here are tagged with ErrorCode.CL_SaveCustomerError, so callers can
                // tell this save error apart from the generic conversions used by the other
                // methods.
                var internalException = ExceptionHandler.Exception(ex, exceptionErrorCode: ErrorCode.CL_SaveCustomerError);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
