/*
 * Builds audit records for cart or hold activity and for menu usage, but does not save or send
 * them. The two GetAuditBuilderAsync overloads build a ClientAudit from either a cart with its
 * products or a Hold. Each audit gets a fresh GUID, the day's start and the current time, the
 * audit type name, and the register, user and customer. Items become AuditDetail lines through the
 * matching private BuildProduct overload. GetMenuAuditBuilderAsync fills a MenuAudit from the
 * current base product's menu data. Failures inside a build are logged and returned in the
 * OperationResult's InternalException rather than thrown.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using static Evvevo.POS.Core.Settings.AppSettings;
using AuditDetail = Evvevo.POS.CoreHelper.HelperModels.AuditDetail;
using ClientAudit = Evvevo.POS.CoreHelper.HelperModels.ClientAudit;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class AuditBuilder
    {
        /// <summary>
        /// Builds the audit from a live cart. RegisterName comes from the registration data.
        /// CustomerId is 0 unless the cart has a Customer whose Id is positive. Each Product passes
        /// through the IEnumerable&lt;Product&gt; BuildProduct, so unit conversion is applied.
        /// </summary>
        public virtual async Task<OperationResult<ClientAudit>> GetAuditBuilderAsync(CartSegment cart, IEnumerable<Product> products, RegistrationData registrationData, AuditType auditType, CancellationToken token)
        {
            OperationResult<ClientAudit> audit = new OperationResult<ClientAudit>();
            try
            {
                // InvoiceDate keeps only the calendar day, with the time forced to 00:00:00, while
                // TranDate records the full local time. Invariant culture keeps digits and
                // separators fixed whatever the machine's regional settings are.
                string startDate = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                string currentDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                // ClientUID gets a new GUID on every call, so two audits built for the same cart
                // are still distinct records.
                var sale = new ClientAudit()
                {
                    ClientUID = Guid.NewGuid().ToString(),
                    InvoiceDate = startDate,
                    TranDate = currentDate,
                    Type = auditType.ToString(),
                    RegisterName = registrationData.Register.Name,
                    CustomerId = cart?.Customer == null ? 0 : (cart.Customer as Customer).Id > 0 ? (cart.Customer as Customer).Id : 0,
                    UserName = WebReporter.UserName,
                    Details = BuildProduct(products),
                };
                audit.Result = sale;
                return audit;
            }
            catch (Exception exception)
            {
                // Any failure while building, such as a null registrationData or a missing
                // Register, is wrapped, logged and returned in InternalException, with Result left
                // unset.
                var internalException = ExceptionHandler.Exception(exception, exception.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                audit.InternalException = internalException;
                return audit;
            }
        }

        /// <summary>
        /// Builds the audit from a held transaction instead of a cart. The register name comes from
        /// the global WebReporter settings, CustomerId is copied from the hold as is, and hold
        /// lines go through the HoldProduct BuildProduct with no unit conversion.
        /// </summary>
        public virtual async Task<OperationResult<ClientAudit>> GetAuditBuilderAsync(Hold hold, AuditType auditType, CancellationToken token)
        {
            OperationResult<ClientAudit> audit = new OperationResult<ClientAudit>();
            try
            {
                string startDate = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00";
                string currentDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                var sale = new ClientAudit()
                {
                    ClientUID = Guid.NewGuid().ToString(),
                    InvoiceDate = startDate,
                    TranDate = currentDate,
                    Type = auditType.ToString(),
                    RegisterName = WebReporter.RegisterName,
                    CustomerId = hold.CustomerId,
                    UserName = WebReporter.UserName,
                    Details = BuildProduct(hold.Products),
                };
                audit.Result = sale;
                return audit;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, exception.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                audit.InternalException = internalException;
                return audit;
            }
        }

        public virtual async Task<OperationResult<MenuAudit>> GetMenuAuditBuilderAsync(CancellationToken token)
        {
            OperationResult<MenuAudit> operationResult = new OperationResult<MenuAudit>();
            MenuAudit menuAudit = new MenuAudit();
            try
            {
                // The menu id and name are read as strings from the data map of the current base
                // product held in WebReporter. Remarks is always "TRANSACTION", and both SessionId
                // and UserName carry the logged-in user name.
                var map = WebReporter.CurrentBaseProduct.GetMenuAuditDataMap();
                // Gives the same yyyy-MM-dd HH:mm:ss shape as TranDate in the other builders, but
                // from two separate reads of the clock.
                menuAudit.AuditDate = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " " + DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                menuAudit.MenuId = map.GetValue<string>("menuId");
                menuAudit.MenuName = map.GetValue<string>("menuName");
                menuAudit.RegisterName = WebReporter.RegisterName;
                menuAudit.Remarks = "TRANSACTION";
                menuAudit.SessionId = WebReporter.UserName;
                menuAudit.UserName = WebReporter.UserName;
                operationResult.Result = menuAudit;
            }
            catch (Exception exception)
            {
                // On failure the partly filled MenuAudit is dropped, and the result carries only
                // the logged exception.
                var internalException = ExceptionHandler.Exception(exception, exception.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;
        }

        /// <summary>
        /// Copies each held line one to one, taking EditedPrice, Quantity and ProductId as stored.
        /// An empty list gives an empty detail list.
        /// </summary>
        private List<AuditDetail> BuildProduct(List<HoldProduct> products)
        {
            var details = new List<AuditDetail>();
            foreach (var product in products)
            {

                var detail = new AuditDetail
                {
                    Price = product.EditedPrice,
                    Quantity = product.Quantity,
                    ProductId = product.ProductId,
                };
                details.Add(detail);
            }
            return details;
        }

        /// <summary>
        /// Turns cart products into audit lines, with ProductId taken from the product's Id.
        /// </summary>
        private List<AuditDetail> BuildProduct(IEnumerable<Product> products)
        {
            var details = new List<AuditDetail>();
            foreach (var product in products)
            {
                var quantity = product.Quantity;
                var conversionQty = quantity;

                // Quantity is scaled only when a conversion is selected. For example, quantity 2
                // with factor 12 is recorded as 24.
                if (product.SelectedConversion != null)
                {
                    conversionQty = quantity * product.ConversionFactor;
                }

                // The price is divided by ConversionFactor for every product, whether or not a
                // conversion is selected. With edited price 24 and factor 12 the detail price is
                // 2, and with factor 1 the price passes through unchanged.
                double priceBasedOnConversion = product.EditedPrice / product.ConversionFactor;

                var detail = new AuditDetail
                {
                    Price = priceBasedOnConversion,
                    Quantity = conversionQty,
                    ProductId = product.Id,
                };
                details.Add(detail);
            }
            return details;
        }
    }
}
