/*
 * Decides whether a sale can use the customer's loyalty points, and assigns salesman credit points
 * to cart products after offers are recalculated. HandleLoyaltyCards reads the loyalty programs,
 * optionally refreshes the customer and their points from the live service, and returns a
 * LoyaltytSaleValidation status. SetBillGridItems runs the offer calculation on a background
 * thread. It then picks a salesman and passes the resulting products to HandleSalesMan, which
 * fills each product's SalesManCreditPoint. Both paths write into the shared CartSegment: the
 * customer object may be replaced, and on failure the charges and discounts are reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess.Common;
using Evvevo.POS.Common.Settings;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Common.Utilities;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Dao;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.Integrations.BreadthSoft;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.BusinessAccess.CheckVoucher;
using Evvevo.POS.LocalService.ApiGateway;
using Evvevo.POS.Platform.Payment.Common.Helper;
using Evvevo.POS.Platform.Payment.DataAccess;
using Evvevo.POS.Platform.Payment.Repository;
using Evvevo.POS.Platform.Payment.Views;
using Evvevo.POS.Platform.PaymentPage.Helpers;
using Evvevo.POS.Platform.PaymentPage.Views;
using Evvevo.POS.Platform.Receipt.GenerateReceipt;
using Evvevo.POS.Platform.SyncEngine.Enums;
using Evvevo.POS.Platform.SyncEngine.Models.GoPOSWebBilling;
using Evvevo.POS.Platform.SyncEngine.POSWebApi;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Cursors = System.Windows.Input.Cursors;
using DialogResult = Evvevo.POS.WPF.Shared.Helpers.DialogResult;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        /// <summary>
        /// Starts from Success, so a payment that does not need a customer or credit points, or a
        /// cart with no Customer, returns Success untouched. Otherwise it returns NoActive when
        /// there are no programs, and Fail when live fetching is off, the connection check fails,
        /// or anything throws. On the live path it returns NotAllowed, NoPoints, LiveFetchFail or
        /// Success.
        /// </summary>
        public async Task<LoyaltytSaleValidation> HandleLoyaltyCards(PaymentBase payment, PaymentWrapper wrapper)
        {
            var loyaltySaleValidation = LoyaltytSaleValidation.Success;
            var customerBuildHelper = new CustomerBuildHelperAccess();
            Window loadingwindow = null;
            // The loading window exists only for express tender. Every return path below closes it
            // when it was created, so a new exit path must do the same.
            if (this.IsExpressTender)
            {
                loadingwindow = ShowWindowHelper.ShowLoadingWindow(Resources.Payment, null, false, null, false, false, false);
            }
            try
            {
                // The type pattern binds the cart's customer to a local. Later steps may replace
                // that local with the live copy.
                if (payment.IsCustomerNeed
                    && payment.IsGetCreditPoints
                    && this.CartSegment.Customer is not null
                    && this.CartSegment.Customer is Customer customer)
                {
                    var loyaltySchemes = await new LoyaltyProgramRepositry().GetLoyaltyProgram(this.SyncEngine);
                    // An errored, null or empty program list ends the check as NoActive before any
                    // live request is made.
                    if (loyaltySchemes is null || loyaltySchemes.HasError || loyaltySchemes.Result is null || loyaltySchemes.Result.Count is 0)
                    {
                        if (this.IsExpressTender && loadingwindow is not null)
                        {
                            ShowWindowHelper.ShowLoadingClose(loadingwindow);
                        }
                        return LoyaltytSaleValidation.NoActive;
                    }

                    var checkLiveFetch = AppSettings.WebReporter.AppType.LiveCustomerFetching;



                    // The live path needs both the setting and a reachable web reporter link.
                    // Offline, or with the setting off, the result is Fail even though programs
                    // exist.
                    if (checkLiveFetch && await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink, 2))
                    {
                        wrapper.LoyaltyPrograms = loyaltySchemes.Result;
                        // On success the cart holds the live customer. On failure the local
                        // customer is kept and LiveFetchFail is set, but the checks below still
                        // run and can overwrite that status.
                        var liveCustomer = await customerBuildHelper.GetLiveCustomerAsync(customer, this.SyncEngine);
                        if (liveCustomer is not null && !liveCustomer.HasError && liveCustomer.Result is not null)
                        {
                            customer = liveCustomer.Result;
                            this.CartSegment.Customer = customer;
                        }
                        else
                        {
                            loyaltySaleValidation = LoyaltytSaleValidation.LiveFetchFail;
                        }

                        // The applicability flag is read from whichever customer object is
                        // current: the live one if the fetch worked, otherwise the local one.
                        if (!customer.IsLoyaltyApplicable)
                        {
                            loyaltySaleValidation = LoyaltytSaleValidation.NotAllowed;
                        }
                        else
                        {
                            var loyaltyLivePoints = await customerBuildHelper.GetLiveCustomerLoyaltyPointsInfosAsync(customer, this.SyncEngine);

                            if (loyaltyLivePoints is not null && !loyaltyLivePoints.HasError && loyaltyLivePoints.Result is not null)
                            {

                                // Deep clone as we are getting this customer from referance
                                var tempCustomer = (this.CartSegment.Customer as Customer).ToModel();
                                tempCustomer.LoyaltyPoints = loyaltyLivePoints.Result;
                                this.CartSegment.Customer = tempCustomer;
                                // The result is NoPoints when the list is empty, or when both
                                // point and amount totals are zero or less. Example: points [0, 0]
                                // and amounts [0, 5] give an amount total of 5, so the result is
                                // Success.
                                if (tempCustomer.LoyaltyPoints?.Count is 0 || (tempCustomer.LoyaltyPoints.Sum(i => i.LoyaltyPoints) <= 0 && tempCustomer.LoyaltyPoints.Sum(i => i.LoyaltyAmount) <= 0))
                                {
                                    loyaltySaleValidation = LoyaltytSaleValidation.NoPoints;
                                }
                                else
                                {
                                    loyaltySaleValidation = LoyaltytSaleValidation.Success;
                                }
                            }
                            else
                            {
                                loyaltySaleValidation = LoyaltytSaleValidation.LiveFetchFail;
                            }
                        }
                    }
                    else
                    {
                        loyaltySaleValidation = LoyaltytSaleValidation.Fail;
                    }
                }
            }
            catch
            {
                // Any exception inside the check is reduced to Fail after the loading window is
                // closed.
                if (this.IsExpressTender && loadingwindow is not null)
                {
                    ShowWindowHelper.ShowLoadingClose(loadingwindow);
                }
                return loyaltySaleValidation = LoyaltytSaleValidation.Fail;
            }

            if (this.IsExpressTender && loadingwindow is not null)
            {
                ShowWindowHelper.ShowLoadingClose(loadingwindow);
            }

            return loyaltySaleValidation;
        }
        /// <summary>
        /// Each product takes the Value of the first credit point entry whose CategoryID matches
        /// its CategoryId, or 0 when none match. When both that value and the store level point are
        /// 0, the salesman's DefaultCreditPoint is used instead. Example: entries {A: 3} and a
        /// product in category B with store level 0 gives 0, so the default applies. A null
        /// salesman leaves the products unchanged.
        /// </summary>
        private async Task HandleSalesMan(SalesMan sale, List<Product> products)
        {
            if (sale is not null)
            {
                foreach (var item in products)
                {
                    item.SalesManCreditPoint = (from SalesManCreditPoint salemanCredit in sale.SalesManCreditPoints
                                                where salemanCredit.CategoryID == item.CategoryId
                                                select salemanCredit.Value).FirstOrDefault();
                    if (item.SalesManStoreLevelCreditPoint == 0 && item.SalesManCreditPoint == 0)
                    {
                        await Task.Run(() =>
                        {
                            item.SalesManCreditPoint = sale.DefaultCreditPoint;
                        });
                    }
                }
            }
        }

        /// <summary>
        /// async void, so callers cannot await it or see its failures. Every exception is logged
        /// here and resets the cart charges.
        /// </summary>
        private async void SetBillGridItems(IEnumerable<Product> item, CancellationToken token)
        {
            try
            {
                // Return carts (sales or order return) pass no active offers. The amount passed
                // excludes the extra charges. Example: total 120 with misc 5, packing 3, freight 2
                // and delivery 10 passes 100.
                var offerCalculation = await Task.Run(() =>
                    new OfferCalculationAccess().PerformOfferCalculation((this.CartSegment.CartType == Core.Domain.Models.CartType.SalesReturn || this.CartSegment.CartType == Core.Domain.Models.CartType.OrderReturn) ? null : this.activeOffers,
                        item,
                        null,
                        this.SyncEngine,
                        true,
                        this.PaymentToClientBridge.TotalAmount - (this.CartSegment.MiscCharges + this.CartSegment.PackingCharge + this.CartSegment.FreightCharges + this.CartSegment.DeliveryCharge),
                        this.CartSegment,
                        this.BillGridModelItems.MultipleOfferList,
                        this.BillGridModelItems.NextProductListResult,
                        this.BillGridModelItems.IsConfirmationAccepted,
                        token));

                if (offerCalculation is not null && !offerCalculation.HasError)
                {
                    // Credit points are assigned only when the calculation produced product info
                    // and no warning limit was reached. Otherwise nothing further happens here.
                    if (offerCalculation.Result is not null && offerCalculation.Result.SetProductInfoResult is not null && !offerCalculation.Result.IsWarningReached)
                    {
                        await Task.Run(() =>
                        {
                            // With a customer, the salesman linked to that customer is loaded.
                            // Without one, the current salesman is used.
                            var salesMan = this.CartSegment.Customer is not null ? new SalesManDao().Get((this.CartSegment.Customer as Customer).SalesManId) : Employee.CurrentSalesMan;
                            if (salesMan != null)
                            {
                                // Mix-match products are the ones whose mix-match out XML is not
                                // empty.
                                var mixedMatches = (from c in offerCalculation.Result.SetProductInfoResult.Products where !string.IsNullOrEmpty(c.NWProductMixMatchDetails?.NWMixMatchOutXml) select c).ToList();
                                if (mixedMatches?.Count > 0)
                                {
                                    // These products come from the same list handled next, so they
                                    // receive credit points twice with the same result. GetResult
                                    // blocks the background thread until each pass finishes.
                                    TaskAwaiter producingtask = HandleSalesMan(salesMan, mixedMatches).GetAwaiter();
                                    producingtask.GetResult();
                                }

                                TaskAwaiter truelist = HandleSalesMan(salesMan, offerCalculation.Result.SetProductInfoResult.Products).GetAwaiter();
                                truelist.GetResult();

                                if (this.CartSegment != null)
                                {
                                    // The chosen salesman is recorded on the cart only after
                                    // credit points are assigned.
                                    this.CartSegment.SalesMan = salesMan;
                                }
                            }
                        });
                    }
                }
                else
                {
                    // An errored or null calculation result clears charges, discount and manual
                    // discount, the same reset the catch block applies.
                    this.CartSegment.Charges = 0;
                    this.CartSegment.Discount = 0;
                    this.CartSegment.ManualDiscount = 0;
                }
            }
            catch (Exception ex)
            {
                LogFile.WriteErrorLogToFile(ex);
                if (CartSegment is not null)
                {
                    CartSegment.Charges = 0;
                    CartSegment.Discount = 0;
                    CartSegment.ManualDiscount = 0;
                }

            }
        }
    }
}
