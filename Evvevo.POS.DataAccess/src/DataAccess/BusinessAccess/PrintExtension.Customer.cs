/*
 * Fills the customer section of a print model from the transaction object passed in: a sale, sales
 * order, common sales order, sale return or receipt. Each transaction type has its own block. It
 * copies the attached customer's fields onto the model, puts empty strings or zero in place of
 * missing values, and fetches the stored customer record through CustomerRepositry. After those
 * blocks, a stored record that was found supplies formatted birth and anniversary dates and three
 * extra phone numbers. Outstanding balances are adjusted by the transaction's credit-sale payments
 * for sales and for returns with Id 0. The customer category name is read from the local SQLite
 * database.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        /// <summary>
        /// Changes and returns the same printModel; a null model skips all work and is returned as
        /// null. The sale argument is tested against five types in separate if statements, so an
        /// object of none of those types leaves the model unchanged. unicodeCustomer may be null,
        /// and then the local-language name and address fields repeat the plain ones. syncEngine is
        /// passed to the repository lookup and also supplies the SQLite connection for the category
        /// query.
        /// </summary>
        private PrintModel BuildCustomer(PrintModel printModel, object sale, UnicodeCustomer unicodeCustomer, SyncEngine syncEngine)
        {
            try
            {
                if (printModel != null)
                {
                    // Holds the stored customer record fetched by a matching type block; it stays
                    // null when no lookup runs, and the date and phone section at the end is then
                    // skipped.
                    Evvevo.POS.CoreHelper.DataBase.Models.Customer customerEntry = null;
                    if (sale is Sale)
                    {
                        var currentSale = sale as Sale;
                        // Only the first customer attached to the sale is printed; a null or empty
                        // Customers list leaves saleCustomer null, and every field below then
                        // falls back to an empty string or zero.
                        var saleCustomer = currentSale.Customers?.FirstOrDefault();
                        // When saleCustomer is null the lifted comparison null >= 0 is false, so
                        // no lookup happens. The call blocks on the async repository method, reads
                        // the completed task's Result and then that object's own Result to reach
                        // the customer record.
                        if (saleCustomer?.CustomerId >= 0)
                        {
                            customerEntry =
                            new CustomerRepositry().GetCustomerIdORMobileBySearchAsync(saleCustomer.CustomerId,
                            "0", syncEngine, System.Threading.CancellationToken.None, false).Result.Result;
                        }
                        // Every copied field uses ?? so that a missing customer or a missing field
                        // prints as empty text or zero instead of null.
                        printModel.CustomerAddress1 = saleCustomer?.Address1 ?? string.Empty;
                        printModel.CustomerStateName = saleCustomer?.StateName ?? string.Empty;
                        printModel.CustomerAddress2 = saleCustomer?.Address2 ?? string.Empty;
                        printModel.CustomerGstNumber = saleCustomer?.GstNumber ?? string.Empty;
                        printModel.CustomerPanNumber = saleCustomer?.PanNumber ?? string.Empty;
                        printModel.CustomerAadharNumber = saleCustomer?.AadharNumber ?? string.Empty;
                        printModel.CustomerVatTin = saleCustomer?.VatTin ?? string.Empty;
                        printModel.CustomerMobile = saleCustomer?.Mobile ?? string.Empty;
                        printModel.CustomerName = saleCustomer?.Name ?? string.Empty;

                        // The numeric id is formatted as text with invariant culture and is an
                        // empty string only when there is no customer.
                        printModel.CustomerId =
                        saleCustomer != null ? saleCustomer.CustomerId.ToString(CultureInfo.InvariantCulture) : string.Empty;
                        printModel.CustomerEmail = saleCustomer?.Email ?? string.Empty;
                        // Local-language fields use the unicode customer when present, otherwise
                        // the plain values just assigned, so these lines must come after Address1,
                        // Address2 and Name. Area falls back to Address2, the same value as
                        // Street.
                        printModel.CustomerUnicodeDoor = unicodeCustomer?.CustomerUnicodeAddress1 ?? printModel.CustomerAddress1;
                        printModel.CustomerUnicodeStreet = unicodeCustomer?.CustomerUnicodeAddress2 ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeArea = unicodeCustomer?.CustomerUnicodeArea ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeName = unicodeCustomer?.CustomerUnicodeName ?? printModel.CustomerName;
                        // The state code is formatted with invariant culture, or left empty when
                        // there is no customer.
                        printModel.CustomerStateCode = saleCustomer != null ? saleCustomer.StateCode.ToString(CultureInfo.InvariantCulture) : string.Empty;
                        printModel.CustomerShippingName = saleCustomer?.ShippingName ?? string.Empty;
                        printModel.CustomerShippingDoorNo = saleCustomer?.ShippingDoorNo ?? string.Empty;
                        printModel.CustomerShippingStreet = saleCustomer?.ShippingStreet ?? string.Empty;
                        printModel.CustomerShippingLandmark = saleCustomer?.ShippingLandmark ?? string.Empty;
                        printModel.CustomerShippingPlace = saleCustomer?.ShippingPlace ?? string.Empty;
                        printModel.CustomerShippingPincode = saleCustomer?.ShippingPincode ?? string.Empty;
                        printModel.CustomerShippingMobile = saleCustomer?.ShippingMobile ?? string.Empty;
                        // Outstanding on the print is the customer's stored balance plus this
                        // sale's credit-sale payments, matched on payment type without regard to
                        // case. Example: stored 500 with credit payments of 200 and 50 prints 750;
                        // a live fetched bill adds 0 and prints 500.
                        double? amount = saleCustomer?.Outstanding;
                        //We don't require live fecthed bill as the payments from outside will not update in live bill
                        //so i am not calculating credit in that case. instead i will just use the outstanding coming from live bill
                        double? currentTransactionAmount = currentSale.IsLiveFetchedBill ? 0 : currentSale.Payments.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount);
                        // Nullable arithmetic makes the total null when there is no customer, and
                        // that case prints 0 rather than the payment total.
                        double? currentOutstanding = amount + currentTransactionAmount;
                        printModel.Outstanding = currentOutstanding.HasValue ? currentOutstanding.Value : 0;
                        printModel.CurrentLoyaltyAmount = saleCustomer?.CurrentLoyaltyAmount ?? 0;
                        printModel.CurrentLoyaltyPoints = saleCustomer?.CurrentLoyaltyPointsValue ?? 0;
                        printModel.LoyaltyPoints = saleCustomer?.LoyaltyPointsValue ?? 0;
                        printModel.LoyaltyAmount = saleCustomer?.LoyaltyAmount ?? 0;
                        printModel.CustomerNifNumber = saleCustomer?.NifNumber ?? string.Empty;
                        printModel.CreditDays = saleCustomer?.CreditDays ?? 0;
                        printModel.CreditLimit = saleCustomer?.CreditLimit ?? 0;
                        printModel.CustomerPinCode = saleCustomer?.Pincode ?? string.Empty;
                        printModel.CustomerStreet = saleCustomer?.Street ?? string.Empty;
                        printModel.CustomerDistrict = saleCustomer?.District ?? string.Empty;
                        printModel.CustomerCity = saleCustomer?.City ?? string.Empty;
                        printModel.CustomerAddress3 = saleCustomer?.Address3 ?? string.Empty;
                        printModel.CustomerCode = saleCustomer?.CustomerCode ?? string.Empty;
                        printModel.CustomerContactPerson = saleCustomer?.ContactPerson ?? string.Empty;
                        printModel.CustomerCID = saleCustomer?.CID ?? string.Empty;
                        // Redeemed points and amount are totals over all loyalty detail rows of
                        // the sale, or 0 when the sale has no loyalty details.
                        printModel.RedeemedLoyaltyPoints = currentSale.LoyaltyDetails?.Sum(i => i.RedeemedPoints) ?? 0;
                        printModel.RedeemedLoyaltyAmount = currentSale.LoyaltyDetails?.Sum(i => i.RedeemedAmount) ?? 0;
                        // Reset first so that a customer without a matching category row prints an
                        // empty category name.
                        printModel.CustomerCategoryName = String.Empty;
                        printModel.CustomerBirthDate = saleCustomer?.BirthDate ?? String.Empty;
                        printModel.CustomerAnniversityDate = saleCustomer?.AnniversaryDate ?? String.Empty;
                        // The category lookup needs a customer, a non-negative type code and a
                        // sync engine for its connection.
                        if (saleCustomer != null && saleCustomer.CustomerTypeCode >= 0 && syncEngine != null)
                        {
                            var sql = "select * from CustomerCategories where id = ?";
                            // The type code is bound to the ? placeholder as a query parameter;
                            // only the first returned row's Name is used.
                            List<CustomerCategories> dbCustomerCategories = syncEngine.SQLiteConnection.Query<CustomerCategories>(sql, saleCustomer.CustomerTypeCode);
                            if (dbCustomerCategories != null && dbCustomerCategories.Count > 0)
                            {
                                printModel.CustomerCategoryName =
                                dbCustomerCategories.FirstOrDefault()?.Name ?? String.Empty;
                            }
                        }
                    }

                    // The type blocks are separate ifs rather than else-ifs, and each one that
                    // looks up a customer assigns customerEntry.
                    if (sale is SalesOrder)
                    {
                        var salesOrder = sale as SalesOrder;
                        // Sales orders carry a single customer object rather than a list, so no
                        // FirstOrDefault is applied here.
                        var saleOrderCustomer = salesOrder.Customers;
                        if (saleOrderCustomer?.CustomerId >= 0)
                        {
                            customerEntry =
                            (new Evvevo.POS.DataAccess.DBAccess.DataAccess.CustomerRepositry()).GetCustomerIdORMobileBySearchAsync(saleOrderCustomer.CustomerId, "0", syncEngine, System.Threading.CancellationToken.None, false).Result.Result;
                        }
                        // EmrNumber is assigned only in this block; other transaction types leave
                        // the model's existing value in place.
                        printModel.EmrNumber = saleOrderCustomer?.EmrNumber ?? string.Empty;
                        printModel.CustomerAddress1 = saleOrderCustomer?.Address1 ?? string.Empty;
                        printModel.CustomerAddress2 = saleOrderCustomer?.Address2 ?? string.Empty;
                        printModel.CustomerGstNumber = saleOrderCustomer?.GstNumber ?? string.Empty;
                        printModel.CustomerMobile = saleOrderCustomer?.Mobile ?? string.Empty;
                        printModel.CustomerName = saleOrderCustomer?.Name ?? string.Empty;
                        printModel.CustomerId = saleOrderCustomer != null ? saleOrderCustomer.CustomerId.ToString(CultureInfo.InvariantCulture) : string.Empty;
                        printModel.CustomerPanNumber = saleOrderCustomer?.PanNumber ?? string.Empty;
                        printModel.CustomerVatTin = saleOrderCustomer?.VatTin ?? string.Empty;
                        printModel.CustomerUnicodeDoor = unicodeCustomer?.CustomerUnicodeAddress1 ?? printModel.CustomerAddress1;
                        printModel.CustomerUnicodeStreet = unicodeCustomer?.CustomerUnicodeAddress2 ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeArea = unicodeCustomer?.CustomerUnicodeArea ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeName = unicodeCustomer?.CustomerUnicodeName ?? printModel.CustomerName;
                        printModel.CustomerStreet = saleOrderCustomer?.Street ?? string.Empty;
                        printModel.CustomerDistrict = saleOrderCustomer?.District ?? string.Empty;
                        printModel.CustomerCity = saleOrderCustomer?.City ?? string.Empty;
                        printModel.CustomerAddress3 = saleOrderCustomer?.Address3 ?? string.Empty;
                        printModel.CustomerCode = saleOrderCustomer?.CustomerCode ?? string.Empty;
                        printModel.CustomerContactPerson = saleOrderCustomer?.ContactPerson ?? string.Empty;
                        printModel.CustomerCID = saleOrderCustomer?.CID ?? string.Empty;
                        printModel.CustomerBirthDate = saleOrderCustomer?.BirthDate ?? String.Empty;
                        printModel.CustomerAnniversityDate = saleOrderCustomer?.AnniversaryDate ?? String.Empty;
                    }

                    if (sale is SalesOrderCommon)
                    {
                        var salesOrder = sale as SalesOrderCommon;
                        // Common sales orders take the first listed customer, as sales do.
                        var saleOrderCustomer = salesOrder.Customers?.FirstOrDefault();
                        if (saleOrderCustomer?.CustomerId >= 0)
                        {
                            customerEntry =
                            (new Evvevo.POS.DataAccess.DBAccess.DataAccess.CustomerRepositry()).GetCustomerIdORMobileBySearchAsync(saleOrderCustomer.CustomerId, "0", syncEngine, System.Threading.CancellationToken.None, false).Result.Result;
                        }
                        printModel.CustomerAddress1 = saleOrderCustomer?.Address1 ?? string.Empty;
                        printModel.CustomerStateName = saleOrderCustomer?.StateName ?? string.Empty;
                        printModel.CustomerAddress2 = saleOrderCustomer?.Address2 ?? string.Empty;
                        printModel.CustomerGstNumber = saleOrderCustomer?.GstNumber ?? string.Empty;
                        printModel.CustomerPanNumber = saleOrderCustomer?.PanNumber ?? string.Empty;
                        printModel.CustomerAadharNumber = saleOrderCustomer?.AadharNumber ?? string.Empty;
                        printModel.CustomerMobile = saleOrderCustomer?.Mobile ?? string.Empty;
                        printModel.CustomerName = saleOrderCustomer?.Name ?? string.Empty;
                        printModel.CustomerId = saleOrderCustomer != null ? saleOrderCustomer.CustomerId.ToString(CultureInfo.InvariantCulture) : string.Empty;
                        printModel.CustomerEmail = saleOrderCustomer?.Email ?? string.Empty;
                        printModel.CustomerUnicodeDoor = unicodeCustomer?.CustomerUnicodeAddress1 ?? printModel.CustomerAddress1;
                        printModel.CustomerUnicodeStreet = unicodeCustomer?.CustomerUnicodeAddress2 ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeArea = unicodeCustomer?.CustomerUnicodeArea ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeName = unicodeCustomer?.CustomerUnicodeName ?? printModel.CustomerName;
                        printModel.CustomerStateCode = saleOrderCustomer != null ? saleOrderCustomer.StateCode.ToString(CultureInfo.InvariantCulture) : string.Empty;
                        // The balance is printed as stored, with no credit-sale adjustment for the
                        // order.
                        printModel.Outstanding = saleOrderCustomer?.Outstanding ?? 0;
                        printModel.CustomerStateCode = saleOrderCustomer != null ? saleOrderCustomer.StateCode.ToString(CultureInfo.InvariantCulture) : string.Empty;
                        printModel.CustomerPinCode = saleOrderCustomer?.Pincode ?? string.Empty;
                        printModel.CustomerStreet = saleOrderCustomer?.Street ?? string.Empty;
                        printModel.CustomerDistrict = saleOrderCustomer?.District ?? string.Empty;
                        printModel.CustomerCity = saleOrderCustomer?.City ?? string.Empty;
                        printModel.CustomerAddress3 = saleOrderCustomer?.Address3 ?? string.Empty;
                        printModel.CustomerCode = saleOrderCustomer?.CustomerCode ?? string.Empty;
                        printModel.CustomerContactPerson = saleOrderCustomer?.ContactPerson ?? string.Empty;
                        printModel.CustomerCID = saleOrderCustomer?.CID ?? string.Empty;
                    }
                    if (sale is SaleReturn)
                    {
                        var currentSale = sale as SaleReturn;
                        // Returns also print only the first listed customer.
                        var saleCustomer = currentSale?.Customers?.FirstOrDefault();
                        if (saleCustomer?.CustomerId >= 0)
                        {
                            customerEntry =
                            new CustomerRepositry().GetCustomerIdORMobileBySearchAsync(saleCustomer.CustomerId,
                            "0", syncEngine, System.Threading.CancellationToken.None, false).Result.Result;
                        }
                        // Returns copy fewer fields than sales: no email, shipping details,
                        // loyalty values or credit terms are set here.
                        printModel.CustomerAddress1 = saleCustomer?.Address1 ?? string.Empty;
                        printModel.CustomerAddress2 = saleCustomer?.Address2 ?? string.Empty;
                        printModel.CustomerGstNumber = saleCustomer?.GstNumber ?? string.Empty;
                        printModel.CustomerMobile = saleCustomer?.Mobile ?? string.Empty;
                        printModel.CustomerName = saleCustomer?.Name ?? string.Empty;

                        printModel.CustomerId =
                        saleCustomer != null ? saleCustomer.CustomerId.ToString(CultureInfo.InvariantCulture) : string.Empty;
                        printModel.CustomerPanNumber = saleCustomer?.PanNumber ?? string.Empty;
                        printModel.CustomerAadharNumber = saleCustomer?.AadharNumber ?? string.Empty;
                        printModel.CustomerVatTin = saleCustomer?.VatTin ?? string.Empty;
                        printModel.CustomerUnicodeDoor = unicodeCustomer?.CustomerUnicodeAddress1 ?? printModel.CustomerAddress1;
                        printModel.CustomerUnicodeStreet = unicodeCustomer?.CustomerUnicodeAddress2 ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeArea = unicodeCustomer?.CustomerUnicodeArea ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeName = unicodeCustomer?.CustomerUnicodeName ?? printModel.CustomerName;
                        // For a return, the credit-sale payments are subtracted from the stored
                        // balance, and only while the return's Id is 0; a return with a nonzero Id
                        // uses the stored balance as it is. Example: stored 500 with a 200 credit
                        // payment on a return with Id 0 prints 300.
                        double? amount = saleCustomer?.Outstanding;
                        double? currentTransactionAmount = currentSale.Id != 0 ? 0 : currentSale.Payments.Where(i => i.Type.Equals("CREDIT SALE", StringComparison.OrdinalIgnoreCase))?.Sum(j => j.Amount);
                        double? currentOutstanding = amount - currentTransactionAmount;
                        printModel.Outstanding = currentOutstanding.HasValue ? currentOutstanding.Value : 0;
                        printModel.CustomerStateCode = saleCustomer != null ? saleCustomer.StateCode.ToString(CultureInfo.InvariantCulture) : string.Empty;
                        printModel.CustomerPinCode = saleCustomer?.Pincode ?? string.Empty;
                        printModel.CustomerStreet = saleCustomer?.Street ?? string.Empty;
                        printModel.CustomerDistrict = saleCustomer?.District ?? string.Empty;
                        printModel.CustomerCity = saleCustomer?.City ?? string.Empty;
                        printModel.CustomerAddress3 = saleCustomer?.Address3 ?? string.Empty;
                        printModel.CustomerCode = saleCustomer?.CustomerCode ?? string.Empty;
                        printModel.CustomerContactPerson = saleCustomer?.ContactPerson ?? string.Empty;
                        printModel.CustomerCID = saleCustomer?.CID ?? string.Empty;
                    }
                    if (sale is Receipts)
                    {
                        var receipts = sale as Receipts;
                        // Receipts identify the customer by Id rather than CustomerId, and only
                        // the name, mobile and two address lines are copied.
                        var receiptCustomers = receipts?.Customers?.FirstOrDefault();
                        if (receiptCustomers?.Id >= 0)
                        {
                            customerEntry =
                            new CustomerRepositry().GetCustomerIdORMobileBySearchAsync(receiptCustomers.Id,
                            "0", syncEngine, System.Threading.CancellationToken.None, false).Result.Result;
                        }
                        printModel.CustomerAddress1 = receiptCustomers?.Address1 ?? string.Empty;
                        printModel.CustomerAddress2 = receiptCustomers?.Address2 ?? string.Empty;
                        printModel.CustomerMobile = receiptCustomers?.Mobile ?? string.Empty;
                        printModel.CustomerName = receiptCustomers?.Name ?? string.Empty;
                        printModel.CustomerUnicodeDoor = unicodeCustomer?.CustomerUnicodeAddress1 ?? printModel.CustomerAddress1;
                        printModel.CustomerUnicodeStreet = unicodeCustomer?.CustomerUnicodeAddress2 ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeArea = unicodeCustomer?.CustomerUnicodeArea ?? printModel.CustomerAddress2;
                        printModel.CustomerUnicodeName = unicodeCustomer?.CustomerUnicodeName ?? printModel.CustomerName;
                    }
                    // Runs after the type blocks, so the record from the last matching lookup
                    // supplies these values. It overrides the birth and anniversary dates copied
                    // from sale and sales order customers, and blanks them when the stored record
                    // has none.
                    if (customerEntry != null)
                    {
                        // Non-empty stored dates go through the ToDate helper and print as
                        // day/month/year with invariant culture; for example, 5 March 1990 prints
                        // as 05/03/1990.
                        printModel.CustomerBirthDate = string.IsNullOrEmpty(customerEntry.BirthDate) ? string.Empty: customerEntry.BirthDate?.ToDate("").Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? string.Empty;
                        printModel.CustomerAnniversityDate = string.IsNullOrEmpty(customerEntry.AnniversaryDate) ? string.Empty: customerEntry.AnniversaryDate?.ToDate("").Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) ?? string.Empty;
                        // The three phone numbers come only from the stored record; without one,
                        // this method does not assign them.
                        printModel.CustomerPhone1 = customerEntry.Mobile1 ?? string.Empty;
                        printModel.CustomerPhone2 = customerEntry.Mobile2 ?? string.Empty;
                        printModel.CustomerPhone3 = customerEntry.Mobile3 ?? string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookups or the mapping is wrapped as a business logic error
                // with code ERR_101370 and logged together with the current method.
                var internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                InternalExceptionType.BusinessLogic, ErrorCode.ERR_101370, ExceptionType.ERROR);
                Log.Error(internalException, MethodInfo.GetCurrentMethod());
                // The wrapper's InnerException is rethrown rather than the wrapper itself, so
                // callers see that exception's type, and no print model is returned on this path.
                throw internalException.InnerException;
            }
            // Returns the same instance that was passed in, which may be null.
            return printModel;
        }
    }
}
