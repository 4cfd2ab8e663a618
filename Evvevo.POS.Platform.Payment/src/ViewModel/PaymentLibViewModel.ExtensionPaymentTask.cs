/// <summary>
/// Payment Lib ViewModel
/// </summary>

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Payment.DataAccess;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.View;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json.Linq;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public partial class PaymentLibViewModel : OkCancelViewModel<ViewModelBase>
    {
        #region Events

        /// <summary>
        /// Pays with the given tender: it becomes the current extension and the OK step runs with
        /// it.
        /// </summary>
        public async Task PaymentTask(ExtensionViewModel extension)
        {
            // Marks a payment as running before the tender is set; the exit paths of
            // ExtensionPaymentTask call EnablePaymentRunning to release that state when they stop
            // early.
            StartPaymentRunning();
            // ExtensionPaymentTask reads the tender from CurrentExtensionViewModel, so it must be
            // set before the call below.
            CurrentExtensionViewModel = extension;
            await ExtensionPaymentTask();
        }

        /// <summary>
        /// On ok command, it will take the ViewModel and proceed the funcitonality as on model.
        /// </summary>
        protected async override void OnOkCommand()
        {
            // Runs the same flow as PaymentTask but does not call StartPaymentRunning or set the
            // tender, so it uses whatever CurrentExtensionViewModel already holds.
            await ExtensionPaymentTask();
        }

        /// <summary>
        /// Runs the OK step for CurrentExtensionViewModel, so that callers can await it.
        /// </summary>
        private async Task ExtensionPaymentTask()
        {
            // The tender is copied to a local and the property is cleared before the first await,
            // so the rest of this run works only from the local copy.
            var item = CurrentExtensionViewModel;
            CurrentExtensionViewModel = null;
            PaymentWrapper wrapper;
            PaymentMadeEvent paymentMadeEvent;
            // The cart total is read once here and reused later for wrapper.Amount,
            // wrapper.PaidAmount and payment.PayableAmount, even if the cart total changes during
            // the awaits that follow.
            double totalAmount = CartSegment.TotalAmount;
            // Checks are ordered from general to tender-specific: payment validations, vertical
            // pre-sales checks, customer configuration, then tender rules; the first failure ends
            // the run.
            var isvalidated = await PaymentValidations();

            if (!isvalidated)
            {
                EnablePaymentRunning();
                return;
            }
            // The vertical for the current business type gets the bill items and cart before any
            // tender is built; a null response counts as a pass.
            var response = await AppSettings.WebReporter.CurrentVertical.OnPreSalesPushValidations(BillGridModelItems.BillItem, CartSegment, default(CancellationToken));

            if (response != null && response.HasError)
            {
                // The severity is forced to ERROR before the exception is passed to
                // ClientException, and smart search is enabled again so the cashier can keep
                // working.
                response.InternalException.ExceptionType = ExceptionType.ERROR;
                ClientException(response.InternalException);
                PaymentToClientBridge.EnableDefaultSmartSerach();
                EnablePaymentRunning();
                return;
            }

            //Validate Customer Account
            if (CustomerConfigurationCheck())
            {
                // A true result from CustomerConfigurationCheck ends the run here.
                EnablePaymentRunning();
                return;
            }

            // For AnyAmountSale the amount is the advance plus the net loan, for example 200 + 300
            // = 500; other carts use the captured total. AnyAmountSale and Receipt carts offer the
            // account payment types, and other carts offer the regular active types. Doctor stays
            // null when VerticalObjects is not a Dictionary.
            wrapper = new PaymentWrapper()
            {
                Payment = new PaymentType(),
                Amount = CartSegment.CartType == CartType.AnyAmountSale ? CartSegment.AdvanceAmount + CartSegment.TotalNetLoanAmount : totalAmount,
                Customer = CartSegment.Customer,
                Doctor = ((CartSegment.VerticalObjects as Dictionary<string, object>)?[POSConstants.Doctor] as Doctor),
                Payments = (CartSegment.CartType == CartType.AnyAmountSale || CartSegment.CartType == CartType.Receipt) ?
                    PaymentHelper.ActiveAccountPaymentTypes : PaymentHelper.ActivePaymentTypes,
                CouponMasters = PaymentHelper.ActiveCouponMasters
            };
            // The clicked tender's model is used when it implements IPaymentWPFExtension;
            // otherwise the first registered WPF payment extension is used. Either one is then
            // treated as an IPaymentExtension.
            var paynemt = (item.Model is IPaymentWPFExtension ? item.Model : CoreConfigurationHelper.GetPaymentWPFExtensions().FirstOrDefault()) as IPaymentExtension;
            // BuildNew creates the payment object from the wrapper, and the tender's name, id,
            // cart type and sync engine are then copied onto it.
            var payment = paynemt.BuildNew(wrapper);
            payment.CustomTypeName = item.CustomTypeName;
            payment.CustomTypeId = item.CustomTypeId;
            payment.CartType = CartSegment.CartType;
            payment.SyncEngine = SyncEngine;
            // For a sales return, a tender that does not support returns ends the run here without
            // any alert.
            if (CartSegment.CartType == CartType.SalesReturn && !payment.IsWorkForSalesReturn)
            {
                EnablePaymentRunning();
                return;
            }
            // A prescription that belongs to a different customer than the selected one, and is
            // not a new-type prescription, blocks payment. That prescription's customer is looked
            // up only so the alert can show their name.
            if (CartSegment?.VerticalObjects != null && CartSegment.VerticalObjects.ContainsKey(POSConstants.Prescription))
                if (CartSegment.VerticalObjects[POSConstants.Prescription] is Prescription prescriptionObj && CartSegment.Customer is Customer customer && !Equals(prescriptionObj.Prescriptionforcustomer, customer.Id) && !prescriptionObj.PrescriptionTypeNew)
                {
                    var prescriptionCustomer = await new CustomerRepositryAccess().GetAllCustomerIdORMobileBySearchAsync(prescriptionObj.Prescriptionforcustomer, string.Empty, SyncEngine, CancellationToken.None);
                    AlertHelper.PrescriptionNotMatchCustomer(prescriptionCustomer.Result.Name);
                    EnablePaymentRunning();
                    return;
                }

            // For collection entries paid by credit sale, loyalty, cheque, or RRN when the
            // configuration makes a customer mandatory for RRN, the collected sales are checked
            // against the customer.
            if (CartSegment.CartType == CartType.CollectionEntry && (payment.CustomTypeName == Resources.PaymentsExtension_Credit_Sale || payment.CustomTypeName == Resources.PaymentExtension_Loyalty || payment.CustomTypeName == "Cheque" || (AppSettings.WebReporter.ConfigurationFactory.CustomerMandatoryForRRN && payment.CustomTypeName == "RRN")))
            {
                var collectionEntrySales = PaymentToClientBridge.CollectionEntrySale as IEnumerable<Sale>;
                var customer = CartSegment.Customer as Customer;
                var collectionentrycustomer = collectionEntrySales.First().Customers.First().CustomerId;
                // Each collected sale must have a customer on its first Customers entry. If a
                // customer is selected, every sale must belong to that customer, for example sales
                // for customers 5 and 7 with customer 5 selected fail the second check.
                if (collectionEntrySales.Any(x => x.Customers.First().CustomerId == null))
                {
                    AlertHelper.CollectionentryCreditSaleValidation();
                    EnablePaymentRunning();
                    return;
                }
                else if (customer != null && collectionEntrySales.Any(x => x.Customers.First().CustomerId != customer.Id))
                {
                    AlertHelper.CollectionentryCustomerValidation();
                    EnablePaymentRunning();
                    return;
                }
            }
            // These defaults mean that when no insurance claim is made, wrapper.InsuranceResponse
            // later receives the Result of an empty OperationResult.
            OperationResult<InsuranceClaimResponse> insuranceClaimResult = new OperationResult<InsuranceClaimResponse>();
            InsuranceClaimRequest insuranceClaimRequest = new InsuranceClaimRequest();
            // Pharmacy validation applies to every tender except credit sale. It checks, in order,
            // the customer, the doctor, the customer's claim fields, the doctor's fields, a
            // disease id on every bill line and the prescription, then runs the insurance claim.
            if (payment.Catagory != PaymentCatagory.CREDIT_SALE && AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation)
            {
                if (payment.IsCustomerNeed && CartSegment.Customer == null)
                {
                    EnablePaymentRunning();
                    // The busy state is released before the dialog; answering Yes opens customer
                    // selection.
                    if (AlertHelper.CustomerSelectionMandateTender() == DialogResult.Yes)
                        PaymentToClientBridge.CustomerClick();
                    return;
                }
                // A selected customer requires a doctor in VerticalObjects; the doctor picker is
                // opened for the cashier.
                if (CartSegment.Customer != null && ((CartSegment.VerticalObjects as Dictionary<string, object>)?[POSConstants.Doctor]) == null)
                {
                    AlertHelper.DoctorSelectionMandate();
                    PaymentToClientBridge.DoctorClick();
                    EnablePaymentRunning();
                    return;
                }
                // The customer must have both MediscorPcnCode and MediClaimId and also a Gender;
                // missing any one of the three shows the mandatory-fields alert.
                if (CartSegment.Customer != null && (!(!string.IsNullOrEmpty((CartSegment.Customer as Customer).MediscorPcnCode) && !string.IsNullOrEmpty((CartSegment.Customer as Customer).MediClaimId)) || string.IsNullOrEmpty((CartSegment.Customer as Customer).Gender)))
                {
                    AlertHelper.CustomerFeildsMandatory();
                    EnablePaymentRunning();
                    return;
                }
                // A doctor found in VerticalObjects needs both PracticeNumber and
                // PrescriberBhfNumber.
                if (CartSegment.VerticalObjects != null && CartSegment.VerticalObjects.ContainsKey(POSConstants.Doctor) && (CartSegment.VerticalObjects as Dictionary<string, object>)?[POSConstants.Doctor] is Doctor doctor && (doctor.PracticeNumber == null || doctor.PrescriberBhfNumber == null))
                {
                    AlertHelper.DoctorFeildsMandatory();
                    EnablePaymentRunning();
                    return;
                }
                // A single bill line with no DiseaseId blocks the claim.
                if (BillGridModelItems.ModelBillItem.Any(i => i.DiseaseId == null))
                {
                    AlertHelper.DiseaseIdMandatory();
                    EnablePaymentRunning();
                    return;
                }
                // The prescription key must be present when VerticalObjects exists; when
                // VerticalObjects is null this check is skipped.
                if (CartSegment.VerticalObjects != null && !CartSegment.VerticalObjects.ContainsKey(POSConstants.Prescription))
                {
                    AlertHelper.PrescriptionMandatory();
                    EnablePaymentRunning();
                    return;
                }
                wrapper.Doctor = ((CartSegment.VerticalObjects as Dictionary<string, object>)?[POSConstants.Doctor] as Doctor);
                // The server payment type for this tender supplies InsurancePk for the insurer
                // lookup and the Id stored on the claim response below.
                var activePaymentType = await GetPaymentType(payment.CustomTypeId, wrapper);

                var insuranceClaimView = new InsuranceClaimViewModel(BillGridModelItems.ModelBillItem, (CartSegment.VerticalObjects as Dictionary<string, object>)?[POSConstants.Doctor] as Doctor, CartSegment, CartSegment.Customer as Customer, wrapper);
                insuranceClaimView.OkCaption = Resources.Proceed_To_Claim;
                var view = new InsuranceClaimView(insuranceClaimView);
                // The claim dialog is modal; Cancel ends the run, and any other result goes on to
                // build and post the claim.
                var dialogResult = ShowWindowHelper.ShowDialog("Insurance Claim", view, 700, 500, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true);
                if (dialogResult == DialogResult.Cancel)
                {
                    EnablePaymentRunning();
                    return;
                }
                var insuranceClaimAccess = new InsuranceClaimAccess();
                var insuranceClaimBuilderAcces = new InsuranceClaimBuilderAccess();
                var insurances = await insuranceClaimAccess.GetInsurance(activePaymentType.InsurancePk, CancellationToken.None);
                InvoiceReturnDetail invoiceNumber;
                InvoiceDetailRepositryAccess = new InvoiceDetailRepositryAccess();
                // The invoice number obtained here goes into the claim request, so the claim is
                // tied to the invoice this sale will use.
                invoiceNumber = await GetInvoiceNumber();
                // Only the first insurance returned for the tender's InsurancePk is passed to the
                // builder; a null insurance result passes null.
                var claimRequestResult = await insuranceClaimBuilderAcces.GetInsuranceClaimBuilderAsync(BillGridModelItems.ModelBillItem, (CartSegment.VerticalObjects as Dictionary<string, object>)?[POSConstants.Doctor] as Doctor, CartSegment, CartSegment.Customer as Customer, insurances?.Result.FirstOrDefault(), invoiceNumber.InvoiceNumber, CancellationToken.None);

                insuranceClaimRequest = claimRequestResult.Result;

                // The loading window is shown only around the claim POST and closed right after
                // it, before the result is checked.
                var loadingWindow = ShowWindowHelper.ShowLoadingWindow(Resources.Post_SaleReturn, null, false, null, false, false, false);


                insuranceClaimResult = await insuranceClaimAccess.POSTInsuranceClaimAsync(insuranceClaimRequest, SyncEngine, CancellationToken.None);


                ShowWindowHelper.ShowLoadingClose(loadingWindow);
                // On failure, the exception message is parsed as JSON and the first value of its
                // last property is shown. A message that is not JSON is shown as it is.
                if (insuranceClaimResult.HasError || insuranceClaimResult.Result == null)
                {
                    EnablePaymentRunning();
                    var errorMessage = insuranceClaimResult.InternalException?.Message ?? string.Empty;
                    var displayErrorMessage = errorMessage;
                    try
                    {
                        JObject jsonError = JObject.Parse(errorMessage);
                        // For a message such as {"status":400,"message":"Denied"}, the last
                        // property is message and its value Denied is shown; when that value is an
                        // array or object, its JSON text is shown.
                        displayErrorMessage = jsonError.Last.First.ToString();
                    }
                    catch (Exception)
                    {
                    }
                    AlertHelper.InsuranceFailMessage(displayErrorMessage);
                    return;
                }
                // The claim response is kept on the view model with PaymentID set to the server
                // payment type id, so it can be linked to this tender.
                InsuranceClaimResponse = new InsuranceClaimResponse();
                InsuranceClaimResponse = insuranceClaimResult.Result;
                InsuranceClaimResponse.PaymentID = activePaymentType.Id;

            }
            // On the payment page, a previous tender of RRN, Due Bill or Coupon (case-insensitive)
            // suppresses the unrecorded-payment alert for this switch.
            if (IsPaymentPage && PreviousSelectedTender != null && ((PreviousSelectedTender.Model.UniqueName.Equals("RRN", StringComparison.OrdinalIgnoreCase) || PreviousSelectedTender.Model.UniqueName.Equals("Due Bill", StringComparison.OrdinalIgnoreCase)) || PreviousSelectedTender.Model.UniqueName.Equals("Coupon", StringComparison.OrdinalIgnoreCase)))
                RestrictUnrecordedAlert = true;
            else
                RestrictUnrecordedAlert = false;

            // Balance still owed on the bill, for example a total of 1000 with 600 paid leaves
            // 400.
            var balanceToCollect = PaymentToClientBridge.TotalAmount - TotalPaidAmt;

            // The alert is a candidate only on the payment page, with tenders enabled, no payment
            // added since the last tender, no dialog mode and no suppression from above.
            bool stateValidationToShowIfUnrecordState = IsPaymentPage && IsEnableTender && IsPaymentAdded == false && ShowDialogInPaymentPage == false && !RestrictUnrecordedAlert;

            // Without custom payment groups, the alert also needs a previous tender other than
            // IntegratedPayment and a positive balance, for example 400 in the case above.
            if (!AppSettings.WebReporter.AppType.IsCustomPaymentGroup)
                stateValidationToShowIfUnrecordState = stateValidationToShowIfUnrecordState && PreviousSelectedTender != null && PreviousSelectedTender.Name != "IntegratedPayment" && balanceToCollect > 0;

            // With custom payment groups the alert is never shown. Declining it puts the previous
            // tender back as the selection and stops the run.
            if (!AppSettings.WebReporter.AppType.IsCustomPaymentGroup & stateValidationToShowIfUnrecordState)
            {
                if (AlertHelper.UnrecordedPaymentAlert() != DialogResult.OK)
                {
                    SelectedTenderPayment = PreviousSelectedTender;
                    EnablePaymentRunning();
                    return;
                }
            }
            if ((CartSegment.CartType == CartType.SalesReturn) && !payment.IsWorkForSalesReturn)
            {
                AlertHelper.SaleReturnEnableError();
                EnablePaymentRunning();
                return;
            }

            // With a threshold of 500 and a bill of 750, a selected customer with an empty or
            // blank NifNumber gets the alert and the customer editor opens. A threshold of 0 or no
            // customer skips this check.
            if (payment.IsNifMandatory && AppSettings.WebReporter.ConfigurationFactory.NifMandatoryForBillMoreThan > 0 &&
                CartSegment.TotalAmount > AppSettings.WebReporter.ConfigurationFactory.NifMandatoryForBillMoreThan &&
                CartSegment.Customer is Customer customer1 && (string.IsNullOrEmpty(customer1.NifNumber) || string.IsNullOrWhiteSpace(customer1.NifNumber.Trim())))
            {
                AlertHelper.NifNumberMandatoryForCustomer(AppSettings.WebReporter.ConfigurationFactory.NifMandatoryForBillMoreThan);
                PaymentToClientBridge.CustomerEditTrigger();
                EnablePaymentRunning();
                return;
            }
            // The server payment type matching the tender id is put on the wrapper; null means the
            // tender is not enabled on the server.
            wrapper.Payment = await GetPaymentType(payment.CustomTypeId, wrapper);
            if (wrapper.Payment == null)
            {
                ShowWindowHelper.ShowMessage(Resources.Warning, Resources.PaymentNotEnableInServer, MessageBoxImage.Asterisk, MessageBoxButton.OK);
                EnablePaymentRunning();
                return;
            }
            // The payment group is looked up by the category's description. With custom payment
            // groups, the generic "CUSTOM TENDER" category is replaced by the server type so the
            // specific group is found.
            var activeType = EnumHelper.GetDescription(payment.Catagory);
            if (AppSettings.WebReporter.AppType.IsCustomPaymentGroup && activeType.Equals("CUSTOM TENDER", StringComparison.OrdinalIgnoreCase))
                activeType = wrapper.Payment.Type;
            paymentGroup = await GetPaymentGroup(activeType);
            wrapper.Payment.GroupId = paymentGroup.Id;
            wrapper.PaymentCatagory = payment.Catagory;
            wrapper.POSPaymentType = paymentGroup.Name;
            wrapper.POSPaymentTypeName = payment.CustomTypeName;
            wrapper.POSPaymentTypeId = payment.CustomTypeId;
            // PaidAmount is what remains of the captured total, for example 1000 − 600 = 400.
            wrapper.PaidAmount = totalAmount - TotalPaidAmt;
            wrapper.InsuranceResponse = insuranceClaimResult.Result;
            wrapper.Product = this.BillGridModelItems.ModelBillItem;
            wrapper.ServiceCharge = wrapper.Payment.ServiceCharge;
            wrapper.ServiceChargeAmount = wrapper.Payment.ServiceChargeAmount;
            payment.PayableAmount = totalAmount;
            payment.IsExpressTender = IsExpressTender;
            payment.IsPaymentPage = IsPaymentPage;
            // Cleared so that the next tender switch can tell whether this one recorded a payment,
            // which the unrecorded-payment check above relies on.
            IsPaymentAdded = false;
            Prescription prescription = null;
            if (CartSegment.VerticalObjects != null &&
                CartSegment.VerticalObjects.ContainsKey(POSConstants.Prescription))
            {
                prescription = CartSegment.VerticalObjects[POSConstants.Prescription] as Prescription;
            }
            // The receipt text gets "-" when the cart has no prescription.
            wrapper.PrescriptionNumber = prescription == null ? "-" : prescription.UserPrescriptionid;
            // The event carries the group's invoice and order prefixes; BillType is the category
            // description for integrated payments and the group name for all others.
            paymentMadeEvent = new PaymentMadeEvent
            {
                InvoicePrefix = paymentGroup?.InvoicePrefix,
                OrderPrefix = paymentGroup?.SalesActAsOrderPrefix,
                PaymentGroupId = paymentGroup.Id,
                BillType = ((payment.Catagory == PaymentCatagory.IntegratedPayment) ? EnumHelper.GetDescription(payment.Catagory) : paymentGroup.Name),
            };
            // A total of zero or less outside AnyAmountSale is allowed only with CASH unless zero
            // billing is enabled for all tenders. On Yes, ToBePaid is set to 0 and the sale
            // completes without a tender view; on No, the payment page is cancelled.
            if (CartSegment.TotalAmount <= 0 && CartSegment.CartType != CartType.AnyAmountSale)
            {
                if (!AppSettings.WebReporter.AppType.AllowZeroBillingWithAllTenders && payment.Catagory != PaymentCatagory.CASH)
                {
                    AlertHelper.BillAmountEqualToZeroMessage();
                    EnablePaymentRunning();
                    return;
                }
                ShowTenderButton = Visibility.Collapsed;
                var zeroBillResult = CartSegment.CartType == CartType.Receipt ? AlertHelper.CompleteReceiptZeroBillingAlert() : AlertHelper.CompleteSaleZeroBillingAlert();
                if (zeroBillResult == DialogResult.Yes)
                {
                    ToBePaid = 0;
                    await NonViewModelPayment(payment, paymentMadeEvent, wrapper);
                }
                else
                {
                    EnablePaymentRunning();
                    if (IsPaymentPage)
                        PaymentToClientBridge.PaymentPageCancel(false, false);
                    return;
                }
            }
            else
            {
                // Single-type tenders require the server payment type's Status to be exactly
                // "Active"; multi-type tenders skip this check.
                if (!payment.IsMultiTypePayment && (wrapper.Payment == null || (wrapper.Payment != null && wrapper.Payment.Status != "Active")))
                {
                    ShowWindowHelper.ShowMessage(Resources.Warning, Resources.PaymentNotEnableInServer, MessageBoxImage.Asterisk, MessageBoxButton.OK);
                    EnablePaymentRunning();
                    return;
                }
                // A customer is needed when the tender asks for one, the server marks it mandatory
                // or it processes payment links; receipts are exempt.
                if ((payment.IsCustomerNeed || payment.PaymentWrapper.Payment.IsCustomerMandatory || wrapper.Payment.ProcessingType == "payment_link") && CartSegment.Customer == null && CartSegment.CartType != CartType.Receipt)
                {
                    // Outside the payment page, or when dialogs are shown there, the cashier is
                    // asked to pick a customer and the run stops. On the payment page without
                    // dialogs, a hint is shown and the flow continues.
                    if (!IsPaymentPage || ShowDialogInPaymentPage)
                    {
                        DialogResult result = DialogResult.Cancel;
                        // An advance collection on a sales return only shows the return error, and
                        // result stays Cancel so no customer search opens.
                        if (payment.Catagory == PaymentCatagory.ADVANCECOLLECTION)
                        {
                            if (CartSegment.CartType == CartType.SalesReturn)
                                AlertHelper.SaleReturnEnableError();
                            else
                                result = AlertHelper.CustomerSelectionMandateTender();
                        }
                        else
                        {
                            result = AlertHelper.CustomerSelectionMandateTender();
                        }
                        if (result == DialogResult.Yes)
                        {

                            PaymentToClientBridge.PaymentPageCancel(false, false);
                            PaymentToClientBridge.SetCustomerSmartSearch();
                        }

                        EnablePaymentRunning();
                        return;
                    }
                    ShowAddCustomerMessage = Visibility.Visible;
                }
                // Outside the payment page the credit-sale tender check runs, and integrated
                // payments go to the QR view model instead of the normal tender flow.
                if (!isPaymentPage)
                {
                    var creditValidation = await CreditSaleTenderValidation(payment);
                    if (!creditValidation.Result)
                    {
                        return;
                    }
                    if (payment.Catagory == PaymentCatagory.IntegratedPayment)
                    {
                        // The payment and its event are stored on the view model before the QR
                        // flow starts, so that flow can complete the sale with them after this
                        // method returns.
                        PaymentBase = payment;
                        PaymentMadeEvent = paymentMadeEvent;
                        await IntegratedPaymentQRViewModel.InitializeIntegratedPayment();
                        EnablePaymentRunning();
                        return;
                    }
                }
                // Loyalty-point tenders are checked against the selected customer; on success the
                // wrapper's customer is refreshed from the cart.
                if (payment.IsCustomerNeed && payment.IsGetCreditPoints && CartSegment.Customer != null && CartSegment.Customer is Customer)
                {
                    var calculateResult = await IsValidCustomerLoyaltyPointsOperations(payment, wrapper);
                    if (calculateResult != LoyaltytSaleValidation.Success)
                    {
                        LoyaltyPointsValidationErrors(calculateResult);
                        EnablePaymentRunning();
                        return;
                    }
                    wrapper.Customer = CartSegment.Customer;
                }
                if (payment.IsGetVoucherDetails)
                {
                    // Voucher details are fetched into the wrapper; any result other than Success
                    // shows the matching error and stops.
                    var calculateResult = await IsFetchGiftVoucherDetails(wrapper);
                    if (calculateResult != GiftVoucherValidation.Success)
                    {
                        GiftVoucherValidationErrors(calculateResult);
                        EnablePaymentRunning();
                        return;
                    }
                }
                if (payment.IsBankDetailsRequired)
                {
                    await Banks(wrapper);
                }
                if (payment.GetCurrencyDetails)
                {
                    var resp = await new PaymentRepositry().GetCurrencyMasters(SyncEngine);
                    var getCurrenncyMasters = resp.Result;
                    var getCustomPayment = PaymentHelper.ActivePaymentTypes.FirstOrDefault(i => i.Type == "Multi_Currency");

                    // Currency exchange needs currency masters, the multi-currency tender built by
                    // PaymentHelper.GetPaymentTypes, and at least one rate still valid after filtering.
                    if (!resp.HasError && !ListHelper.IsNullOrEmpty(resp.Result) && getCustomPayment != null)
                    {
                        // The masters are filtered against the multi-currency tender; if no rate
                        // is left, payment stops with the no-valid-rate alert.
                        var onlineCurrency = GetUpdatedCurrencyMaster(getCurrenncyMasters, getCustomPayment);
                        if (ListHelper.IsNullOrEmpty(onlineCurrency))
                        {
                            AlertHelper.NoValidCurrencyExchangeRateAvailable();
                            EnablePaymentRunning();
                            return;
                        }
                        wrapper.CurrencyMasters = onlineCurrency;
                    }
                    else
                    {
                        AlertHelper.CurrencyDetailsNotAvailable();
                        EnablePaymentRunning();
                        return;
                    }
                }
                // Express tenders skip the split handling below and keep the PayableAmount of the
                // captured total set earlier.
                if (!IsExpressTender)
                {
                    if (this.SplitPayments != null && this.SplitPayments.Count() > 0)
                    {
                        // The outstanding amount here uses AlreadyPaidAmt, which the branch below
                        // sets when an existing split is reopened.
                        var toBeCollected = PaymentToClientBridge.TotalAmount - AlreadyPaidAmt;

                        // A due bill cannot be added while a balance remains; for example, a total
                        // of 1000 with 600 paid is blocked. The flags set here send the screen
                        // back to the previous tender.
                        if (payment.Catagory == PaymentCatagory.DUE_BILL && PaymentToClientBridge.TotalAmount - TotalPaidAmt > 0)
                        {
                            var msg = Resources.You_cannot_use + payment.CustomTypeName + " " + Resources.Due_Bill_Message;
                            ShowRedAlertToastMessage(msg);
                            PreviousPaymentAction = AssignPreviousTenderScreen;
                            AssignPreviousTender = true;
                            EnablePaymentRunning();
                            return;
                        }
                        else if ((!AppSettings.WebReporter.AppType.AllowMultipleSameTenders || AssignPreviousTender || toBeCollected > 0) && this.SplitPayments.Any(p => p.PaymentCatagory == payment.Catagory))
                        {
                            // Payment-link, dynamic UPI QR and gateway-terminal tenders cannot be
                            // repeated while a balance remains unless duplicates are allowed.
                            if (!AppSettings.WebReporter.AppType.AllowMultipleSameTenders && (wrapper.Payment.ProcessingType == "payment_link" || wrapper.Payment.ProcessingType == "dynamic_upi_qrcode" || wrapper.Payment.ProcessingType == "integrated_gateway_terminal") && (PaymentToClientBridge.TotalAmount - TotalPaidAmt > 0))
                            {
                                AlertHelper.MultiplePaymentWithSameIntegratedPayment();
                                PreviousPaymentAction = AssignPreviousTenderScreen;
                                AssignPreviousTender = true;
                                EnablePaymentRunning();
                                return;
                            }
                            var innerPayment = this.SplitPayments.First(p => p.PaymentCatagory == payment.Catagory);
                            var paidAmountInPayment = innerPayment.PaidAmount;
                            payment.PayableAmount = paidAmountInPayment;
                            // The reopened split's denominations, cards, vouchers, loyalty and
                            // currency choices are copied into the wrapper so the tender view
                            // opens with them filled in.
                            wrapper.DenominationHelpers = innerPayment.DenominationHelpers;
                            // With splits of cash 300 and card 200, reopening card gives
                            // AlreadyPaid 300 and PayableAmount 200 when duplicates are not
                            // allowed; when they are allowed, AlreadyPaid is 500.
                            wrapper.AlreadyPaid = !AppSettings.WebReporter.AppType.AllowMultipleSameTenders ? this.SplitPayments.Sum(i => i.PaidAmount) - paidAmountInPayment : this.SplitPayments.Sum(i => i.PaidAmount);
                            wrapper.SelectedCouponMaster = innerPayment.SelectedCouponMaster;
                            wrapper.SelectedPayment = innerPayment.SelectedPayment;
                            wrapper.CardName = innerPayment.CardName;
                            wrapper.CardNumber = innerPayment.CardNumber;
                            wrapper.Note = innerPayment.Note;
                            wrapper.LoyaltyPrograms = innerPayment.LoyaltyPrograms;
                            wrapper.SelectedLoyaltyProgram = innerPayment.SelectedLoyaltyProgram;
                            wrapper.BankDetails = innerPayment.BankDetails;
                            wrapper.GiftVouchers = innerPayment.GiftVouchers;
                            wrapper.RedeemedVoucherList = innerPayment.RedeemedVoucherList;
                            wrapper.CurrencyMasters = innerPayment.CurrencyMasters;
                            wrapper.SelectedCurrencyMaster = innerPayment.SelectedCurrencyMaster;
                            wrapper.ExchangeRate = innerPayment.ExchangeRate;
                            AlreadyPaidAmt = wrapper.AlreadyPaid;
                            AssignPreviousTender = false;
                            innerPayment = null;
                        }
                        else
                        {
                            // The remaining amount uses advance plus net loan for AnyAmountSale
                            // carts with an advance, and the bridge total otherwise; for example,
                            // 1000 total with 1000 paid gives 0 and triggers the excess warning.
                            var payableAmount = (CartSegment.CartType == CartType.AnyAmountSale && CartSegment.AdvanceAmount > 0 ? CartSegment.AdvanceAmount + CartSegment.TotalNetLoanAmount : PaymentToClientBridge.TotalAmount) - TotalPaidAmt;
                            if (payableAmount <= 0)
                            {
                                AlertHelper.ExcessAmountWarning();
                                PreviousPaymentAction = AssignPreviousTenderScreen;
                                AssignPreviousTender = true;
                                EnablePaymentRunning();
                                return;
                            }
                            wrapper.AlreadyPaid = this.SplitPayments.Sum(i => i.PaidAmount);
                            // A new split is offered the ToBePaid amount held by the view model,
                            // not the payableAmount computed above.
                            payment.PayableAmount = ToBePaid;
                        }
                    }
                    else
                    {
                        // With no splits yet, nothing is counted as paid and the full captured
                        // total is payable.
                        wrapper.AlreadyPaid = default(double);
                        payment.PayableAmount = totalAmount;
                    }
                }
                // When this setting is on, any existing Multi_Currency split blocks adding another
                // tender, whether or not the new tender uses currency details.
                if (AppSettings.WebReporter.CurrentBaseProduct.RestrictMultiCurrencyInSplit && ((payment.GetCurrencyDetails && this.SplitPayments != null && this.SplitPayments.Any() && this.SplitPayments.Any(i => i.PaymentCatagory == PaymentCatagory.Multi_Currency)) || (!payment.GetCurrencyDetails && this.SplitPayments != null && this.SplitPayments.Any() && this.SplitPayments.Any(i => i.PaymentCatagory == PaymentCatagory.Multi_Currency))))
                {
                    AlertHelper.MultiCurrencySplitTenderRestriction();
                    PreviousPaymentAction = AssignPreviousTenderScreen;
                    AssignPreviousTender = true;
                    EnablePaymentRunning();
                    return;
                }
                var content = GetContent(payment, item);
                ShowTenderButton = Visibility.Visible;
                // Advance collection, integrated payment and due bill tenders have no view outside
                // the payment page, so they complete through NonViewModelPayment.
                if (content != null && (content.Model.Catagory == PaymentCatagory.ADVANCECOLLECTION || content.Model.Catagory == PaymentCatagory.IntegratedPayment || content.Model.Catagory == PaymentCatagory.DUE_BILL) && !IsPaymentPage)
                    content = null;
                // Tenders with a view are shown through OnViewModelPayment; others are recorded
                // directly.
                if (content != null)
                {
                    await OnViewModelPayment(content, payment, paymentMadeEvent, wrapper);
                }
                else
                {
                    await NonViewModelPayment(payment, paymentMadeEvent, wrapper);
                }
                if (wrapper.SelectedLoyaltyProgram != null)
                {
                    this.SelectedLoyaltyProgram = wrapper.SelectedLoyaltyProgram as LoyaltyProgram;
                    // The chosen loyalty program is copied back once payment returns. Redeemed
                    // points are kept only for point-based programs and are 0 for amount-based
                    // ones, while the redeemed amount is always copied.
                    this.RedeemedPoints = (wrapper.SelectedLoyaltyProgram as LoyaltyProgram).IsAmountBased == false ? wrapper.RedeemPoints : default(double);
                    this.RedeemedAmount = wrapper.RedeemPointsInAmount;
                }
            }
        }


        #endregion
    }
}
