/*
 * Builds a printable PrintModel for a sales order, such as a bill or order slip. Totals, dates,
 * lens and frame lines and prescription due dates are mapped straight from the SalesOrder. The
 * model then passes through a fixed chain of helpers, and each step's returned model feeds the
 * next. Any exception is caught, logged and handed back inside the OperationResult, so callers
 * check InternalException instead of catching.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public partial class PrintExtension
    {
        /// <summary>
        /// The caller gets a result whose Result is set only if every step succeeds.
        /// </summary>
        public virtual async Task<OperationResult<PrintModel>> ConstructModel(SalesOrder saleOrder, List<UnicodeProduct> unicodeProducts, UnicodeCustomer unicodeCustomer, string currencyName = "Rupees", string coinName = "Paise")
        {
            var operationResult = new OperationResult<PrintModel>();

            try
            {
                // Numbers formatted with "0.################" drop trailing zeros, so 12.50
                // becomes "12.5". Balance is OrderAmount minus AdvanceAmount, so 1000 with 300
                // paid gives 700. GrossAmount adds both discounts back and removes tax, so order
                // 1000, bill discount 50, item discount 20 and tax 90 give 980. YouHaveSavedAmount
                // is the sum of MaxRate times Quantity minus the sum of ItemRate times Quantity.
                // Frame falls back to the first detail with an empty ItemType. In "dd/MM/yyyy",
                // the "/" becomes the current culture's date separator.
                var printModel = new PrintModel
                {
                    UserName = AppSettings.WebReporter.UserName ?? string.Empty,
                    AdvanceAmount = saleOrder.AdvanceAmount,
                    Balance = saleOrder.OrderAmount - saleOrder.AdvanceAmount,
                    DeliveryAmount = saleOrder.DeliveryAmount,
                    TotalAmount = saleOrder.OrderAmount,
                    TotalBillDiscountAmount = saleOrder.BillOfferTotalAmount,
                    TotalItemDiscountAmount = saleOrder.BillOfferAmount,
                    TotalTaxAmount = saleOrder.TotalTaxAmount,
                    TotalCGSTAmount = saleOrder?.TotalSaleTaxSummary?.TotalCGSTAmount ?? 0,
                    TotalSGSTAmount = saleOrder?.TotalSaleTaxSummary?.TotalSGSTAmount ?? 0,
                    GrossAmount = saleOrder.OrderAmount + saleOrder.BillOfferTotalAmount + saleOrder.BillOfferAmount - saleOrder.TotalTaxAmount,
                    RoundOffAmount = saleOrder.RoundOff,
                    TotalBillDiscountPercentage = saleOrder.BillOfferPercentage,
                    TotalProducts = saleOrder.NumberOfItems.ToString("0.################", CultureInfo.InvariantCulture),
                    BillDate = saleOrder.OrderDate?.ToDate().ToString("dd/MM/yyyy", CultureInfo.CurrentCulture),
                    JobOrderNumber = saleOrder.JobOrderDetails?.FirstOrDefault()?.JobOrderNo.ToString() ?? string.Empty,
                    InvoiceNo = saleOrder.OrderPk.ToString("0.################", CultureInfo.InvariantCulture),
                    SalesOrderNumber = saleOrder.OrderNo.ToString("0.################", CultureInfo.InvariantCulture),
                    Products = BuildProducts(saleOrder.SalesOrderDetails, unicodeProducts, saleOrder),
                    SaleTaxSummary = BuildTaxSummary(saleOrder.SaleTaxSummary),
                    TotalQuantity = saleOrder.SalesOrderDetails.Sum(i => i.Quantity).ToString(),
                    TotalFreeQuantity = "0",
                    SalesOrderPk = saleOrder.OrderPk,
                    LeftLens = saleOrder.SalesOrderDetails.FirstOrDefault(i => i.ItemType.Equals("LL", StringComparison.OrdinalIgnoreCase))?.ItemName,
                    RightLens = saleOrder.SalesOrderDetails.FirstOrDefault(i => i.ItemType.Equals("RL", StringComparison.OrdinalIgnoreCase))?.ItemName,
                    Frame = saleOrder.SalesOrderDetails.FirstOrDefault(i => i.ItemType.Equals("F", StringComparison.OrdinalIgnoreCase))?.ItemName ?? saleOrder.SalesOrderDetails.FirstOrDefault(i => i.ItemType.Equals(string.Empty, StringComparison.OrdinalIgnoreCase))?.ItemName,
                    SalesMan = saleOrder.RepCode.ToString(),
                    SalesManName = saleOrder.SalesManName,
                    DeliveryDate = saleOrder.PrescriptionMasters?.FirstOrDefault()?.DueDate.ToDate().ToString("dd/MM/yyyy", CultureInfo.CurrentCulture),
                    DeliveryMode = saleOrder.DeliveryName,
                    DeliveryTime = saleOrder.PrescriptionMasters?.FirstOrDefault()?.DueDate.ToDate().ToString("hh:mm tt", CultureInfo.CurrentCulture),
                    TotalAmountWithoutTax = saleOrder.OrderAmount - saleOrder.TotalTaxAmount,
                    LocationBillPrefix = !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Location?.BillPrefix) ?
                        AppSettings.WebReporter.ConfigurationFactory.Location.BillPrefix : string.Empty,
                    TotalDiscountAmount = GetTotalDiscountAmount(saleOrder),
                    YouHaveSavedAmount = saleOrder.SalesOrderDetails.Sum(i => i.MaxRate * i.Quantity) - saleOrder.SalesOrderDetails.Sum(i => i.ItemRate * i.Quantity),
                    Time = saleOrder.OrderDate.ToDate().ToString("hh:mm tt", CultureInfo.CurrentCulture)
                };

                // These steps run after the initializer, so each sees the values mapped above.
                // Each takes the model and returns the one used from then on, so the reassignment
                // must be kept.
                printModel = ProcessCalculations(printModel, saleOrder);
                // The null argument is passed as the last parameter of BuildCustomer.
                printModel = BuildCustomer(printModel, saleOrder, unicodeCustomer, null);
                printModel.PrintPrescription = PrescriptionDetails(saleOrder);

                printModel = ConstructLocationDetails(printModel);
                printModel = ConstructShopDetails(printModel, saleOrder.Organization);

                // Result is assigned only here, after every step above has finished without
                // throwing.
                operationResult.Result = printModel;
            }

            catch (Exception ex)
            {
                // The caught exception is wrapped as a data-access, business-access error so it
                // can be logged and returned.
                var exceptionHandler = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                InternalExceptionType.DataAccessProcess, ErrorCode.BusinessAccessException, ExceptionType.ERROR);
                Log.Error(exceptionHandler, MethodBase.GetCurrentMethod());
                // The exception is stored rather than rethrown, so a failed build still returns
                // normally. Result has not been assigned on this path.
                operationResult.InternalException = exceptionHandler;
            }

            return operationResult;
        }
    }
}
