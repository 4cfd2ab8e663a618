/*
 * Wraps ShowWindowHelper.ShowMessage in one named method per payment-screen situation, so a caller
 * raises a warning, confirmation or error box with a single call instead of repeating its twelve
 * arguments. Each wrapper fixes a title, a localized body from Resources, an icon, a button set
 * and optional button captions. Wrappers that return DialogResult hand the user's choice back so
 * the caller can branch, while void ones discard it. A few choose their text from
 * AppSettings.WebReporter at call time, and GetHelpInfo, the one member that shows no box, looks
 * up help entries from the same settings. The class keeps no state, so its methods can be called
 * in any order.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.Platform.Payment
{
    /// <summary>
    /// Static and without fields, so each member reads only its arguments, Resources and
    /// AppSettings. Being internal, it can be reached only from inside its own assembly.
    /// </summary>
    internal static class AlertHelper
    {
        /// <summary>
        /// Error icon with only an OK button; being void, it gives the caller no result. The
        /// trailing flags false, true, false, false, false are the ones most wrappers here pass.
        /// </summary>
        public static void InvalidUserInput()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.InvalidUserInput, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Offers OK and Cancel, with the OK button captioned Select_Customer. The returned
        /// DialogResult lets the tender step tell a request to pick a customer apart from a
        /// dismissal.
        /// </summary>
        public static DialogResult CustomerSelectionMandateTender()
        {
            return ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.Add_Customer_WarningMsg, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.Select_Customer, "", "", false, true, false, false, false);
        }

        /// <summary>
        /// The message argument is shown only when ThirdPartyLoginAccess is set. Otherwise it is
        /// ignored and the fixed Cust_Add_Warning_Msg text appears instead. The setting is read on
        /// every call, so a change shows from the next alert on.
        /// </summary>
        public static DialogResult CustomerSelectionMandate(string message)
        {
            return ShowWindowHelper.ShowMessage(Resources.Select_Customer, AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? message : Resources.Cust_Add_Warning_Msg, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.Select, "", "", false, true, false, false, false);
        }

        public static DialogResult DoctorSelectionMandate()
        {
            return ShowWindowHelper.ShowMessage(Resources.Select_Doctor, Resources.Doctor_Mandatory, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Select_Doctor, "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Formats amount into the resource text with the invariant culture. A placeholder with no
        /// format specifier therefore shows 2500.75 with a period whatever the UI culture is. The
        /// method is void, so it only informs.
        /// </summary>
        public static void CustomerSelectionMandateBasedOnAmount(double amount)
        {
            ShowWindowHelper.ShowMessage(Resources.Select_Customer, string.Format(CultureInfo.InvariantCulture, Resources.CustomerSelectionMandateBasedOnAmount, amount), MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// With editCustomer false, the default, the single OK button is captioned Edit_Customer;
        /// passing true gives it the plain OK caption instead. Either way only OK is offered, and
        /// the amount is formatted invariantly as in the method above.
        /// </summary>
        public static DialogResult CustomerFillingMandateBasedOnAmount(double amount, bool editCustomer = false)
        {
            string okCaption = editCustomer ? Resources.WPF_Shared_OkCancel_OkCaption : Resources.Edit_Customer;
            return ShowWindowHelper.ShowMessage(Resources.Missing_Customer_Details, string.Format(CultureInfo.InvariantCulture, Resources.CustomerFillingMandateBasedOnAmount, amount), MessageBoxImage.Exclamation, MessageBoxButton.OK, okCaption, "", "", false, true, false, false, false);
        }

        public static void ExcessAmountWarning()
        {
            ShowWindowHelper.ShowMessage(Resources.Excess_Payment, Resources.ExcessAmountWarning, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void CustomerExcessCheck()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.CustomerExcessCheck, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Shows a connection-failure title with Try_Again on the OK button. With
        /// ThirdPartyLoginAccess set, the body becomes the third-party connection text; otherwise
        /// it is the credit-limit text. The returned result carries the choice between Try_Again
        /// and Cancel.
        /// </summary>
        public static DialogResult CustomerCreditLimitCheck()
        {
            return ShowWindowHelper.ShowMessage(Resources.Connection_Failure, AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Resources.Connection_Failure_RalnedexMsg : Resources.CustomerCreditLimitCheck, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.Try_Again, "", "", false, true, false, false, false);
        }

        public static void CustomerLoyaltyCheck()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.CustomerLoyaltyCheck, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void ToAllowCustomerCredit()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.ToAllowCustomerCredit, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void ToAllowCustomerLoyalty()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.ToAllowCustomerLoyalty, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void CustomerFetchingException()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.CustomerFetchingException, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void NoActiveLoyalty()
        {
            ShowWindowHelper.ShowMessage(Resources.Warning, Resources.No_Active_Loyalty, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Pairs the PartialDueNotSupportHeader title with the general not-supported body text,
        /// using an information icon and an OK button.
        /// </summary>
        public static void PaymentNotSupportForThisAction()
        {
            ShowWindowHelper.ShowMessage(Resources.PartialDueNotSupportHeader, Resources.PaymentNotSupportForThisAction, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void NoPointsOrAmountForLoyalty()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Loyalty_No_Points_Or_Amount, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Shows the caller's message verbatim under the UnabletoSave title. With only OK offered,
        /// the returned result can only report how the box was closed.
        /// </summary>
        public static DialogResult OrderSaveFailed(string message)
        {
            return ShowWindowHelper.ShowMessage(Resources.UnabletoSave, message, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void GiftVoucherNoVouchersSoldMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.GiftVoucher_No_Voucher_Sold, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void GiftVoucherFailMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.GiftVoucher_Fail_Message, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void GiftVoucherNoVouchersAvailable()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.GiftVoucher_No_Voucher_Available, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void ParameterValidation()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.ParameterValidation, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// currencyValue fills the first format argument and paymnetType the second, so a template
        /// "{0} by {1}" gives "45.00 by Cash" for ("45.00", "Cash"). Both are already strings, so
        /// the invariant culture formats no number here. The Yes and No buttons are captioned
        /// Submit and Cancel.
        /// </summary>
        public static DialogResult SubmitDirectPayment(string currencyValue, string paymnetType)
        {
            return ShowWindowHelper.ShowMessage(Resources.Submit_Bill, string.Format(CultureInfo.InvariantCulture, Resources.Submit_Direct_Payment, currencyValue, paymnetType), MessageBoxImage.Asterisk, MessageBoxButton.YesNo, Resources.Submit, Resources.Cancel, "", false, true, false, false, false);
        }

        public static DialogResult OnlyFreeItemsCannotBeSoldMessage()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.OnlyFreeItemsCannotBeSold, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// OKCancel with empty strings for all three captions, unlike most confirmations here,
        /// which name their OK button.
        /// </summary>
        public static DialogResult SubmitPayment()
        {
            return ShowWindowHelper.ShowMessage(Resources.Payment, Resources.SubmitPayment, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, "", "", "", false, true, false, false, false);
        }

        public static void ExcesstenderNotAllowed()
        {
            ShowWindowHelper.ShowMessage(Resources.Payment, Resources.ExcesstenderNotAllowed, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static DialogResult ConfirmBeforePrintMessage(CartType cartType = CartType.Import)
        {
            // Only CartType.SalesOrder gets the order-specific print text. Import, the default, and
            // every other cart type fall through to the export text.
            return ShowWindowHelper.ShowMessage(Resources.Information, cartType == CartType.SalesOrder ? Resources.ExportOrder_PrintConfirmationMessage : Resources.Export_PrintConfirmationMessage, MessageBoxImage.Question, MessageBoxButton.YesNo, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Asks before a bill is marked as a credit sale, with the OK button captioned
        /// Mark_As_CreditSale. CollectionEntryCreditSaleValidation at the end of the class reuses
        /// this title and caption with different body text.
        /// </summary>
        public static DialogResult CreditSaleConfirmation()
        {
            return ShowWindowHelper.ShowMessage(Resources.MarkasCreditSale_Header, Resources.CreditSale_Confimation_Msg, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Mark_As_CreditSale, "", "", false, true, false, false, false);
        }

        public static void SaleReturnError()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.SaleReturnError, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void SaleOrderError()
        {
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.SalesOrderError, MessageBoxImage.Error, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Shows the network-error text under the NoInternet title, with an information icon and
        /// only OK, so the caller gets nothing to branch on.
        /// </summary>
        public static void SaleOrderInternetError()
        {
            ShowWindowHelper.ShowMessage(Resources.NoInternet, Resources.Network_Error, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void CreditSaleRestrictionForWlkcx()
        {
            ShowWindowHelper.ShowMessage(Resources.Credit_Sale_Restriction, Resources.CreditSale_Restriction_WlkCx, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// isDelivery picks the delivery-specific body and the shorter Select caption. Otherwise
        /// the box shows the general body with the Select_Customer caption. Both branches use
        /// OKCancel with an information icon.
        /// </summary>
        public static DialogResult CustomerMandatoryWarning(bool isDelivery = false)
        {
            return isDelivery ? ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.DeliveryCustomerMandatoryWarning, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Select, "", "", false, true, false, false, false) : ShowWindowHelper.ShowMessage(Resources.Select_Customer, Resources.CustomerMandatoryWarning, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Select_Customer, "", "", false, true, false, false, false);
        }

        /// <summary>
        /// This and the two SODiscrepency methods below share one layout: OKCancel with the OK
        /// button captioned RemoveProceed. They differ only in title and body, so callers can
        /// handle the three results the same way.
        /// </summary>
        public static DialogResult InactiveItemInCart()
        {
            return ShowWindowHelper.ShowMessage(Resources.Inactive_item, Resources.InactiveItemInCart, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.RemoveProceed, "", "", false, true, false, false, false);
        }

        public static DialogResult SODiscrepencyBatch()
        {
            return ShowWindowHelper.ShowMessage(Resources.MissingSerialorBatch, Resources.SODiscrepencyBatchORSerial, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.RemoveProceed, "", "", false, true, false, false, false);
        }

        public static DialogResult SODiscrepencyInsufficientStock()
        {
            return ShowWindowHelper.ShowMessage(Resources.Insufficient_Stock, Resources.SODiscrepencyInsufficientStock, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.RemoveProceed, "", "", false, true, false, false, false);
        }

        public static void CustomerAddressMandatoryWithBilling()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Payment_CustomerAddressMandatory, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Unlike the void CustomerAddressMandatoryWithBilling above, which only informs, this
        /// variant returns the choice between the Update and Cancel captions.
        /// </summary>
        public static DialogResult CustomerAddressMandatoryWithBillingForThirdParty()
        {
            return ShowWindowHelper.ShowMessage(Resources.Missing_Address, Resources.Payment_CustomerAddressMandatoryForThirdParty, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.Update, Resources.Cancel, "", false, true, false, false, false);
        }

        /// <summary>
        /// Returns null when HelpInfos() yields null, because the ?. chain stops there, and also
        /// when no entry matches, because FirstOrDefault gives null for this reference type. When
        /// several entries share the key, the first one in sequence order wins.
        /// </summary>
        public static HelpInfo GetHelpInfo(string key)
        {
            return AppSettings.WebReporter.AppType.HelpInfos()?.Where(i => i.Key== key)?.FirstOrDefault();
        }

        public static void SaleReturnEnableError()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.SaleReturnEnableError, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void BillAmountLessThanZeroMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Alert, Resources.BillAmountLessThanZero, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// itemNameList is appended straight after the resource text with no separator, so any
        /// spacing or list layout must come from the resource or the caller. A null list appends
        /// nothing, since string concatenation treats null as empty.
        /// </summary>
        public static void ItemAmountLessthanZeroWhenWithoutReturn(string itemNameList)
        {
            ShowWindowHelper.ShowMessage(Resources.Alert, Resources.ItemAmountLessthanZeroWhenWithoutReturn + itemNameList, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Shown when split tender is restricted in multi-currency mode; OK only, information icon.
        /// </summary>
        public static void MultiCurrencySplitTenderRestriction()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Payments_Restrict_Split_Mode, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// This and the order variant below differ only in body text. Both use OKCancel with the OK
        /// button captioned Select.
        /// </summary>
        public static DialogResult SalesManSelectionMandate()
        {
            return ShowWindowHelper.ShowMessage(Resources.Salesman, Resources.SalesManSelectionMandate, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.Select, "", "", false, true, false, false, false);
        }

        public static DialogResult SalesManSelectionMandateForOrder()
        {
            return ShowWindowHelper.ShowMessage(Resources.Salesman, Resources.SalesManSelectionMandateForOrder, MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.Select, "", "", false, true, false, false, false);
        }

        public static void NoValidCurrencyExchangeRateAvailable()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.NoCurrencyOrExchangeRateIsValid, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void CurrencyDetailsNotAvailable()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.NoActiveCurrencyMastersAvailable, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// This overload formats the amount invariantly into its resource, while the parameterless
        /// overload below shows fixed text. Both are void, so nothing in either method acts on the
        /// Edit_Customer button.
        /// </summary>
        public static void NifNumberMandatoryForCustomer(double amount)
        {
            ShowWindowHelper.ShowMessage(Resources.Missing_Customer_Details, string.Format(CultureInfo.InvariantCulture, Resources.NifNumberMandatoryForCustomer, amount), MessageBoxImage.Exclamation, MessageBoxButton.OK, Resources.Edit_Customer, "", "", false, true, false, false, false);
        }

        public static void NifNumberMandatoryForCustomer()
        {
            ShowWindowHelper.ShowMessage(Resources.Missing_Customer_Details, Resources.MandateNifNumberForCustomer, MessageBoxImage.Exclamation, MessageBoxButton.OK, Resources.Edit_Customer, "", "", false, true, false, false, false);
        }

        public static void BillAmountEqualToZeroMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.BillAmount_Zero_Validation, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// string.Format is called without a culture here, so both margins follow the current
        /// culture: 12.5 appears as "12,5" under a comma-decimal culture. billMargin fills the
        /// first argument and profitMargin the second.
        /// </summary>
        public static void AlertProfitMarginForCart(double billMargin, double profitMargin)
        {
            ShowWindowHelper.ShowMessage(Resources.NotAllowed, string.Format(Resources.Bill_Profit_Margin, billMargin, profitMargin), MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// This method and the order and receipt methods below confirm finishing with a zero bill.
        /// Each uses OKCancel, with the OK button named for the action that follows.
        /// </summary>
        public static DialogResult CompleteSaleZeroBillingAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Complete_Sale_Header, Resources.CompleteSale_ZeroBilling_Alert, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.CompleteSale, "", "", false, true, false, false, false);
        }

        public static DialogResult CompleteOrderZeroBillingAlert()
        {
            // The title is built by appending " ?" to SaveOrderContent rather than taken from a
            // resource of its own.
            return ShowWindowHelper.ShowMessage(Resources.SaveOrderContent + " ?", Resources.CompleteOrder_ZeroBilling_Alert, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Save, "", "", false, true, false, false, false);
        }

        public static DialogResult CompleteReceiptZeroBillingAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Complete_Receipt_Header, Resources.Complete_Receipt_WithZeroBalance, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.CompleteReceipt, "", "", false, true, false, false, false);
        }

        public static DialogResult UnrecordedPaymentAlert()
        {
            // Offers only OK, captioned Clear_Proceed, so the returned result cannot carry a
            // Cancel choice.
            return ShowWindowHelper.ShowMessage(Resources.UnrecoredPayment_Header, Resources.UnrecordedPayments_Alert, MessageBoxImage.Asterisk, MessageBoxButton.OK, Resources.Clear_Proceed, "", "", false, true, false, false, false);
        }

        public static DialogResult RemoveTenderAlert(string paymentName)
        {
            return ShowWindowHelper.ShowMessage(Resources.Remove_Payment_Header, string.Format(CultureInfo.InvariantCulture, Resources.Remove_Payment_Msg, paymentName), MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, Resources.Remove, "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Uses the caller's text as the body, with Yes and No captioned Cancel_Transaction and
        /// Check_Status_Again. Its last flag is true, as in CompleteTransactionAlert,
        /// IntegratedPaymentNotReachServer and CancelPermissionDeniedAlert; every other wrapper
        /// passes false there.
        /// </summary>
        public static DialogResult CancelTransactionAlert(string cancellationMsg)
        {
            return ShowWindowHelper.ShowMessage(Resources.Cancel_Transaction_Header, cancellationMsg, MessageBoxImage.Asterisk, MessageBoxButton.YesNo, Resources.Cancel_Transaction, Resources.Check_Status_Again, "", false, true, false, false, true);
        }

        public static DialogResult InsuranceClaimWarning()
        {
            return ShowWindowHelper.ShowMessage(Resources.Insurance_Claim, Resources.InsuranceClaim_Popup, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, "", "", "", false, true, false, false, false);
        }

        public static DialogResult CompleteTransactionAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.Complete_Transaction_Header, Resources.Complete_Transaction_Msg, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Complete_Transaction, "", "", false, true, false, false, true);
        }

        /// <summary>
        /// paymentName is formatted invariantly into the processed-payment text. The method is
        /// void, so the box only informs.
        /// </summary>
        public static void ProcessedPaymentAlert(string paymentName)
        {
            ShowWindowHelper.ShowMessage(Resources.Payment_Processed_Header, string.Format(CultureInfo.InvariantCulture, Resources.Payment_Processed_Msg, paymentName), MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void IntegratedPaymentNotReachServer(string paymentName)
        {
            ShowWindowHelper.ShowMessage(Resources.Information, string.Format(CultureInfo.InvariantCulture, Resources.IntegratedPaymentNotReachServer, paymentName), MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, true);
        }

        public static DialogResult InsuranceClaimRejected()
        {
            return ShowWindowHelper.ShowMessage(Resources.Insurance_Claim, Resources.InsuranceClaimRejected, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Inserts the caller's failure text into the InsuranceClaimFailed template and returns the
        /// OK or Cancel choice under the Insurance_Claim title.
        /// </summary>
        public static DialogResult InsuranceFailMessage(string failmessage)
        {
            return ShowWindowHelper.ShowMessage(Resources.Insurance_Claim, string.Format(CultureInfo.InvariantCulture, Resources.InsuranceClaimFailed, failmessage), MessageBoxImage.Exclamation, MessageBoxButton.OKCancel, "", "", "", false, true, false, false, false);
        }

        public static DialogResult CustomerFeildsMandatory()
        {
            return ShowWindowHelper.ShowMessage(Resources.Insurance_Claim, Resources.CustomerFeildMantoryForInsurance, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static DialogResult DoctorFeildsMandatory()
        {
            return ShowWindowHelper.ShowMessage(Resources.Insurance_Claim, Resources.DoctorMandatoryForInsurance, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// customerName is formatted into the mismatch text. OK only, so the returned result cannot
        /// carry a choice.
        /// </summary>
        public static DialogResult PrescriptionNotMatchCustomer(string customerName)
        {
            return ShowWindowHelper.ShowMessage(Resources.PrescriptionNotMatching, string.Format(CultureInfo.InvariantCulture, Resources.PrescriptionNotMatchCustomer, customerName), MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }


        public static DialogResult DiseaseIdMandatory()
        {
            return ShowWindowHelper.ShowMessage(Resources.Insurance_Claim, Resources.DiseaseIdMandatory, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static DialogResult PrescriptionMandatory()
        {
            return ShowWindowHelper.ShowMessage(Resources.Insurance_Claim, Resources.PrescriptionMandatory, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// This name differs from CollectionEntryCreditSaleValidation further down only by a
        /// lowercase e. Because C# names are case-sensitive, they are two separate methods with
        /// different titles, texts and buttons.
        /// </summary>
        public static DialogResult CollectionentryCreditSaleValidation()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.CollectionentryCustomerDependant, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static DialogResult CollectionentryCustomerValidation()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.CollectionEntryCustomerValidation, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static DialogResult MultiplePaymentWithSameIntegratedPayment()
        {
            return ShowWindowHelper.ShowMessage(Resources.Information, Resources.MultiplePaymentWithSameIntegratedPayment, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// The body comes from AppSettings.WebReporter.EFTLicenseExpiredContent at call time rather
        /// than from Resources, so its text follows the settings instead of the localized
        /// resources.
        /// </summary>
        public static void EFTLicenseExpiredMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Alert, AppSettings.WebReporter.EFTLicenseExpiredContent, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static void AlertEmptyInvoiceMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.UnableToSaveTheInvoiceNow, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// The body is concatenated with no separators added. For loanamount "5000" and tender
        /// "Card" it is Save_Order_Message + "5000" + Save_Order_Message_Continued + "(Card)" +
        /// Advance_Order_Message.
        /// </summary>
        public static DialogResult BFLSalesOrderAdvanceMessage(string loanamount, string tender)
        {
            return ShowWindowHelper.ShowMessage(Resources.Save_Order, Resources.Save_Order_Message + loanamount + Resources.Save_Order_Message_Continued + "(" + tender + ")" + Resources.Advance_Order_Message, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// Same assembly of text as the order variant above, but it starts with Save_Sale_Message
        /// under the Save_Sale title while reusing the order continuation pieces.
        /// </summary>
        public static DialogResult BFLSaveSaleMessage(string loanamount, string tender)
        {
            return ShowWindowHelper.ShowMessage(Resources.Save_Sale, Resources.Save_Sale_Message + loanamount + Resources.Save_Order_Message_Continued + "(" + tender + ")" + Resources.Advance_Order_Message, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, "", "", "", false, true, false, false, false);
        }

        public static DialogResult ZeroAdvanceAmount()
        {
            // The title is Complete_Order_Message with "?" appended, and the same text without it
            // captions the OK button.
            return ShowWindowHelper.ShowMessage(Resources.Complete_Order_Message + "?", Resources.Zero_Amount_Sales_Order, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Complete_Order_Message, "", "", false, true, false, false, false);
        }

        public static void AdvanceAmountResetMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.Salesorder_AdvanceAmount_reset_message, MessageBoxImage.Asterisk, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        /// <summary>
        /// This method and the three below share the UnauthorizedAccess title and
        /// PermissionDenied_Msg body. They differ in buttons: here Yes and No are captioned
        /// Try_Again and Syncnow; the next method offers OK as Try_Again; the one after uses
        /// Try_Again and Cancel; the last shows a plain void OK box.
        /// </summary>
        public static DialogResult PermissionDeniedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.PermissionDenied_Msg, MessageBoxImage.Exclamation, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Syncnow, "", false, true, false, false, false);
        }

        public static DialogResult CancelPermissionDeniedAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.PermissionDenied_Msg, MessageBoxImage.Exclamation, MessageBoxButton.OK, Resources.Try_Again, "", "", false, true, false, false, true);
        }

        public static DialogResult AppPermissionRestrictionAlert()
        {
            return ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.PermissionDenied_Msg, MessageBoxImage.Exclamation, MessageBoxButton.YesNo, Resources.Try_Again, Resources.Cancel, "", false, true, false, false, false);
        }

        public static void CustomerPermissionRestrictionAlert()
        {
            ShowWindowHelper.ShowMessage(Resources.UnauthorizedAccess, Resources.PermissionDenied_Msg, MessageBoxImage.Exclamation, MessageBoxButton.OK, "", "", "", false, true, false, false, false);
        }

        public static DialogResult FreePlanRestrictionAlertMessage()
        {
            // The Cancel text goes to the third caption argument while the second is left empty,
            // unlike other OKCancel wrappers that pass at most the first caption.
            return ShowWindowHelper.ShowMessage(Resources.Offline_Billing_Restricted, Resources.Free_Plan_Restriction_Message, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Try_Again, "", Resources.Cancel, false, true, false, false, false);
        }

        public static void InvoiceLimitReachedAlertMessage()
        {
            // Void, so the explicit OK caption only labels the single button and no result reaches
            // the caller.
            ShowWindowHelper.ShowMessage(Resources.Invoice_Limit_Reached, Resources.Invoice_Limit_Reached_Message, MessageBoxImage.Asterisk, MessageBoxButton.OK, Resources.WPF_Shared_OkCancel_OkCaption, "", "", false, true, false, false, false);
        }

        public static DialogResult CollectionEntryCreditSaleValidation()
        {
            return ShowWindowHelper.ShowMessage(Resources.MarkasCreditSale_Header, Resources.Credit_Sales_Message, MessageBoxImage.Asterisk, MessageBoxButton.OKCancel, Resources.Mark_As_CreditSale, "", "", false, true, false, false, false);
        }
    }
}
