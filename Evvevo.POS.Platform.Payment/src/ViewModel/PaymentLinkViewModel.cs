/*
 * View model for a dialog that sends a payment link to the customer's mobile number and then
 * follows that transaction. It wraps an IntegratedPaymentQRViewModel, and all sending, processing
 * and cancelling are delegated to it. The constructor fills in the customer's name, address and
 * amount due, plus a deduplicated list of the customer's mobile numbers, and selects the first
 * one. Each assignment of a mobile number is filtered and then validated, and validation decides
 * whether sending is enabled. A successful send switches the dialog to its sent state and then
 * awaits the payment status on a worker thread. If the payment succeeds, the dialog closes and the
 * result goes back to the payment screen.
 */
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using System.Linq;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.WPF.Shared.Helpers;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public class PaymentLinkViewModel : OkCancelViewModel<IntegratedPaymentQRViewModel>
    {
        private string customerMobileNo;
        private string customerName;
        private string customerAddress;
        private string tobepaid;
        private string payUResponseMsg;
        /// <summary>
        /// Initially only the send button is shown; the response message, icons, spinner, cancel
        /// button and address are hidden until needed.
        /// </summary>
        private System.Windows.Visibility payUResponseMsgVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility successfullicon = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility warningicon = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility payULoading = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility sendButtonVisibility = System.Windows.Visibility.Visible;
        private System.Windows.Visibility cancelButtonVisibility = System.Windows.Visibility.Collapsed;
        private ICommand sendCommand;
        private ICommand cancelTransactionCommand;
        /// <summary>
        /// Sending starts disabled and is enabled only once PerformValidation accepts a mobile
        /// number.
        /// </summary>
        private bool payUSended = true;
        private bool isEnablepayUSended = false;
        private bool isEnableCancelTransaction = true;
        private string okButtonContent;
        private string mandatoryMsg;
        private string cancelButtonContent;
        private System.Windows.Visibility customerAddressVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility payUCheckREsponse = System.Windows.Visibility.Collapsed;
        private List<string> mobileNumber;
        private string selectedCustomerMobileNo;
        private System.Windows.Visibility hasVirtualKeypad = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// The cart's customer must be a Customer instance; otherwise customer is null and reading
        /// Name throws.
        /// </summary>
        public PaymentLinkViewModel(IntegratedPaymentQRViewModel model) : base(model, isMovable: true)
        {
            this.Content = model;
            var customer = model.Content.CartSegment.Customer as Customer;
            this.CustomerName = customer.Name;
            this.CustomerAddress = customer.Address1;
            // The address row appears only when Address1 is non-empty.
            CustomerAddressVisibility = !string.IsNullOrEmpty(CustomerAddress) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // The amount shown is ToBePaid when it is positive; otherwise the cart's TotalAmount
            // is used, for example when ToBePaid is 0.
            this.Tobepaid = model.Content.ToBePaid > 0 ? DoubleHelper.RoundedStringWithCurrency(model.Content.ToBePaid) : DoubleHelper.RoundedStringWithCurrency(model.Content.CartSegment.TotalAmount);
            this.CancelButtonContent = Core.Properties.Resources.Cancel;
            this.MobileNumber = new List<string>();
            // The list is built before the selection below, which assigns through the setter so
            // validation runs. With no numbers the selection is null, and the mandatory marker "*"
            // is shown.
            TrimCustomerMobileNo(customer);
            this.CustomerMobileNo = this.MobileNumber.FirstOrDefault();
            this.HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public ICommand SendCommand => this.sendCommand ?? (this.sendCommand = new RelayCommand(this.SendPaymentClick));

        public ICommand CancelTransactionCommand => this.cancelTransactionCommand ?? (this.cancelTransactionCommand = new RelayCommand(this.CancelTransactionClick));

        /// <summary>
        /// CustomerName and CustomerAddress raise no change notification, so they are meant to be
        /// set only in the constructor.
        /// </summary>
        public string CustomerName
        {
            get
            {
                return this.customerName;
            }

            set
            {
                this.customerName = value;
            }
        }

        public Visibility HasVirtualKeypad
        {
            get
            {
                return this.hasVirtualKeypad;
            }

            set
            {
                this.hasVirtualKeypad = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.HasVirtualKeypad));
            }
        }

        public string CustomerAddress
        {
            get
            {
                return this.customerAddress;
            }
            set
            {
                this.customerAddress = value;
            }
        }
        public string SelectedCustomerMobileNo
        {
            get
            {
                return this.selectedCustomerMobileNo;
            }
            set
            {
                // Filtering matches CustomerMobileNo: null, empty and the " Mobile Number"
                // placeholder are stored as is, and any other value only if it matches the regex
                // and is numeric. Validation runs on the current CustomerMobileNo.
                if (value != null && !value.Equals(" Mobile Number", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value))
                {
                    if (Regex.IsMatch(value, AppSettings.WebReporter.AppType.MobileNumberRegex) && StringHelper.IsNumeric(value))
                    {
                        this.selectedCustomerMobileNo = value;
                    }
                }
                else
                {
                    this.selectedCustomerMobileNo = value;
                }
                this.PerformValidation(this.customerMobileNo);
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.SelectedCustomerMobileNo));
            }
        }
        public string CustomerMobileNo
        {
            get
            {
                return this.customerMobileNo;
            }
            set
            {
                // A non-empty value other than the " Mobile Number" placeholder (compared
                // case-insensitively) is stored only if it matches MobileNumberRegex and is all
                // numeric. A rejected value keeps the previous number, but validation and the
                // change notification still run.
                if (value != null && !value.Equals(" Mobile Number", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value))
                {
                    if (Regex.IsMatch(value, AppSettings.WebReporter.AppType.MobileNumberRegex) && StringHelper.IsNumeric(value))
                    {
                        this.customerMobileNo = value;
                    }
                }
                else
                {
                    this.customerMobileNo = value;
                }
                this.PerformValidation(this.customerMobileNo);
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.CustomerMobileNo));
            }
        }
        /// <summary>
        /// Holds the distinct, trimmed numbers from the customer record, in the order added by
        /// TrimCustomerMobileNo.
        /// </summary>
        public List<string> MobileNumber
        {
            get
            {
                return this.mobileNumber;
            }

            set
            {
                this.mobileNumber = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.MobileNumber));
            }
        }
        public string OkButtonContent
        {
            get
            {
                return this.okButtonContent;
            }
            set
            {
                this.okButtonContent = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.OkButtonContent));
            }
        }

        public string CancelButtonContent
        {
            get
            {
                return this.cancelButtonContent;
            }
            set
            {
                this.cancelButtonContent = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.CancelButtonContent));
            }
        }
        public string PayUResponseMsg
        {
            get
            {
                return this.payUResponseMsg;
            }
            set
            {
                this.payUResponseMsg = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.PayUResponseMsg));
            }
        }

        public string MandatoryMsg
        {
            get
            {
                return this.mandatoryMsg;
            }
            set
            {
                this.mandatoryMsg = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.MandatoryMsg));
            }
        }
        public bool PayUSended
        {
            get
            {
                return this.payUSended;
            }
            set
            {
                this.payUSended = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.PayUSended));
            }
        }

        public bool IsEnablePayUSended
        {
            get
            {
                return this.isEnablepayUSended;
            }
            set
            {
                this.isEnablepayUSended = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.IsEnablePayUSended));
            }
        }
        public bool IsEnableCancelTransaction
        {
            get
            {
                return this.isEnableCancelTransaction;
            }
            set
            {
                this.isEnableCancelTransaction = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.IsEnableCancelTransaction));
            }
        }

        public Visibility PayUResponseMsgVisibility
        {
            get
            {
                return this.payUResponseMsgVisibility;
            }
            set
            {
                this.payUResponseMsgVisibility = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.PayUResponseMsgVisibility));
            }
        }
        public Visibility SendButtonVisibility
        {
            get
            {
                return this.sendButtonVisibility;
            }
            set
            {
                this.sendButtonVisibility = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.SendButtonVisibility));
            }
        }

        public Visibility CancelButtonVisibility
        {
            get
            {
                return this.cancelButtonVisibility;
            }
            set
            {
                this.cancelButtonVisibility = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.CancelButtonVisibility));
            }
        }

        public Visibility CustomerAddressVisibility
        {
            get
            {
                return this.customerAddressVisibility;
            }
            set
            {
                this.customerAddressVisibility = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.CustomerAddressVisibility));
            }
        }

        public Visibility Warningicon
        {
            get
            {
                return this.warningicon;
            }
            set
            {
                this.warningicon = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.Warningicon));
            }
        }

        public Visibility Successfullicon
        {
            get
            {
                return this.successfullicon;
            }
            set
            {
                this.successfullicon = value;
                this.OnPropertyChanged(nameof(PaymentLinkViewModel.Successfullicon));
            }
        }

        public Visibility PayUCheckREsponse
        {
            get
            {
                return this.payUCheckREsponse;
            }
            set
            {
                this.payUCheckREsponse = value;
                this.OnPropertyChanged(nameof(PayUCheckREsponse));
            }
        }

        public Visibility PayULoading
        {
            get
            {
                return this.payULoading;
            }
            set
            {
                this.payULoading = value;
                this.OnPropertyChanged(nameof(PayULoading));
            }
        }

        public string Tobepaid
        {
            get
            {
                return this.tobepaid;
            }
            set
            {
                this.tobepaid = value;
                this.OnPropertyChanged(nameof(Tobepaid));
            }
        }

        /// <summary>
        /// The wrapped model's cancel is used only after a link has been sent, shown by the hidden
        /// send button, and only while success, the response check or the network-error message is
        /// showing. In any other state nothing is pending, so the dialog closes, payment is
        /// re-enabled, focus is reset and the integrated-payment values are cleared.
        /// </summary>
        public async void CancelTransactionClick()
        {
            if (this.SendButtonVisibility == System.Windows.Visibility.Collapsed && (this.Successfullicon == System.Windows.Visibility.Visible || this.PayUCheckREsponse == System.Windows.Visibility.Visible || this.Content.IntegratedPaymentErrorMessage == Core.Properties.Resources.IntegratedPayment_NetworkError))
            {
                this.Content.CancelTransactionClick();
            }
            else
            {
                this.Content.CloseIntegratedPaymentDialog();
                this.Content.Content.EnablePaymentRunning();
                this.Content.ResetFocus();
                this.Content.ResetIntegratedPaymentValues();
            }
        }

        /// <summary>
        /// The old message and icons are cleared, the spinner is shown and sending is disabled
        /// while the request is in flight, so it cannot be sent twice.
        /// </summary>
        public async void SendPaymentClick()
        {
            this.PayUResponseMsgVisibility = System.Windows.Visibility.Collapsed;
            this.Warningicon = System.Windows.Visibility.Collapsed;
            this.Successfullicon = System.Windows.Visibility.Collapsed;
            this.PayULoading = System.Windows.Visibility.Visible;
            this.IsEnablePayUSended = false;
            OperationResult<IntegratedPaymentResult> operationResult = await this.Content.InitiatePayUTransaction(this.CustomerMobileNo);
            this.PayULoading = System.Windows.Visibility.Collapsed;
            this.IsEnablePayUSended = true;
            // On success, the returned transaction id is copied to the payment screen, and the
            // dialog switches to the sent state: the success icon shows, Send is replaced by
            // "Cancel Transaction", and PayUSended is set to false.
            if (operationResult != null && !operationResult.HasError)
            {
                this.Content.IntegratedPaymentPayU = operationResult.Result.IntegratedPaymentPayU;
                this.PayUResponseMsg = this.Content.IntegratedPaymentPayU.Message;
                this.PayUResponseMsgVisibility = System.Windows.Visibility.Visible;
                Content.Content.TransactionId = this.Content.IntegratedPaymentPayU.TransactionId;
                this.Successfullicon = System.Windows.Visibility.Visible;
                this.Warningicon = System.Windows.Visibility.Collapsed;
                this.SendButtonVisibility = System.Windows.Visibility.Collapsed;
                this.CancelButtonVisibility = System.Windows.Visibility.Visible;
                this.PayUSended = false;
                this.CancelButtonContent = "Cancel Transaction";
                // Processing runs on a thread-pool thread so the dialog stays responsive while the
                // status is awaited.
                OperationResult<bool> paymentStatus = await System.Threading.Tasks.Task.Run(() => this.Content.ProcessIntegratedPayment());
                // IsPaymentSucceeded is checked and then set, so a successful payment is forwarded
                // to TenderClickEventResult only once.
                if (paymentStatus.Result && !this.Content.IsPaymentSucceeded)
                {
                    this.Content.CloseIntegratedPaymentDialog();

                    this.Content.IsPaymentSucceeded = true;
                    if (ShowWindowHelper.DialogWindow != null)
                    {
                        ShowWindowHelper.DialogWindow.Close();
                    }
                    Content.Content.TenderClickEventResult(paymentStatus);
                }
            }
            else
            {
                // The failure text comes from the wrapped exception's inner exception. With a null
                // result, the previous message stays and only the warning is shown.
                if (operationResult != null)
                {
                    this.PayUResponseMsg = operationResult.InternalException.InnerException.Message;
                }

                this.PayUResponseMsgVisibility = System.Windows.Visibility.Visible;
                this.Warningicon = System.Windows.Visibility.Visible;
                this.Successfullicon = System.Windows.Visibility.Collapsed;
            }
        }
        /// <summary>
        /// A number is valid when it is not blank, has a length from ValidMobileNumberLength up to
        /// 16 inclusive, matches MobileNumberRegex and is numeric. For example, with a minimum
        /// length of 10, a 17-digit number fails on length alone. Any exception, such as one raised
        /// by the configured pattern, is logged and treated as invalid.
        /// </summary>
        public bool IsValidMobileNumber(string mobileNumber)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(mobileNumber))
                {
                    if (mobileNumber.Length <= 16 && mobileNumber.Length >= AppSettings.WebReporter.AppType.ValidMobileNumberLength)
                    {
                        if (Regex.IsMatch(mobileNumber, AppSettings.WebReporter.AppType.MobileNumberRegex) && StringHelper.IsNumeric(mobileNumber))
                            return true;
                        else
                            return false;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                InternalException iex = ExceptionHandler.Exception(ex, ex.Message, exceptionHandlerType: InternalExceptionType.ServerAccessProcess, exceptionErrorCode: ErrorCode.Payment_IsValidMobileNumber);
                Log.Error(iex, MethodBase.GetCurrentMethod());
                return false;
            }
        }
        /// <summary>
        /// Numbers are checked in the order Mobile, Mobile1, Mobile2, Mobile3, so the default
        /// selection is the first of these that is present.
        /// </summary>
        public void TrimCustomerMobileNo(Customer customer)
        {
            CheckAndAddMobileToList(customer.Mobile);
            CheckAndAddMobileToList(customer.Mobile1);
            CheckAndAddMobileToList(customer.Mobile2);
            CheckAndAddMobileToList(customer.Mobile3);
        }
        /// <summary>
        /// Values are trimmed before testing, so whitespace-only entries are skipped, and " 98" and
        /// "98" give a single entry.
        /// </summary>
        public void CheckAndAddMobileToList(string mobile)
        {
            if ((!string.IsNullOrEmpty(mobile?.Trim())) && !this.MobileNumber.Any(i => i == mobile.Trim()))
            {
                this.MobileNumber.Add(mobile.Trim());
            }
        }

        /// <summary>
        /// An empty number shows the "*" marker and disables sending. A non-empty number clears the
        /// marker to a space, and sending is enabled only if IsValidMobileNumber accepts it.
        /// </summary>
        public void PerformValidation(string mobileNumber)
        {
            if (!string.IsNullOrEmpty(mobileNumber))
            {
                if (!IsValidMobileNumber(mobileNumber))
                {
                    this.MandatoryMsg = " ";
                    this.IsEnablePayUSended = false;
                }
                else
                {
                    this.MandatoryMsg = " ";
                    this.IsEnablePayUSended = true;
                }
            }
            else
            {
                this.MandatoryMsg = "*";
                this.IsEnablePayUSended = false;
            }
        }


    }
}
