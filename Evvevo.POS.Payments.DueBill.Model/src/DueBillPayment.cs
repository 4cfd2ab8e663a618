/*
 * Defines a due-bill tender that joins the shared payment flow under an extension identifier read
 * from the application settings. Several of its overrides return fixed answers: no customer is
 * needed, the credit limit is not checked, and split payments and sales returns are off, while the
 * express tender screen is shown. Performing the payment only marks the base class's wrapper
 * successful and returns it.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;
using System;
using System.Windows;
using System.Threading.Tasks;
using System.Threading;
using Evvevo.POS.Core.Extension;

namespace Evvevo.POS.Payments.DueBill.Model
{
    public class DueBillPayment : PaymentBase
    {
        /// <summary>
        /// Set once when the type is first used and passed to the base constructor, so every
        /// instance carries the same extension identifier.
        /// </summary>
        public static readonly Guid DueBillExtensionUID = Evvevo.POS.Payments.DueBill.Model.Properties.Settings.Default.ExtensionUID;

        /// <summary>
        /// Starts true and is returned unchanged by AreParametersOk, so parameters count as valid
        /// unless a caller sets this to false.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;


        public override bool IsWorkForSalesReturn { get; set; } = false;


        public override bool IsMultiTypePayment { get; set; } = false;


        public DueBillPayment(PaymentWrapper payment, string id, string name) : base(payment, DueBillExtensionUID, id, name)
        {
            // The wrapper is kept here as well as passed to the base constructor; the payment step
            // below reads base.PaymentWrapper, not this property.
            Payment = payment;
        }

        public PaymentWrapper Payment { get; set; }

        public override PaymentCatagory Catagory => PaymentCatagory.DUE_BILL;

        public override bool IsShowExpressTenderScreen
        {
            get => true;
        }


        public override bool IsCustomerNeed
        {
            get => false;
        }

        public override string TenderButtonContent 
        {
            get => Resources.Mark_DueBill; 
        }

        public override bool IsCheckCustomerCreditLimit
        {
            get => false;
        }

        public override bool IsWorkWithSplitPayment
        {
            get => false;
        }

        /// <summary>
        /// GridLength(190) is a fixed width of 190 device-independent units for the popup's
        /// extended column.
        /// </summary>
        public override GridLength PopupExtendedGridWidth => new GridLength(190); 

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            var operationRes = new OperationResult<string>();
           
            operationRes.Result = "Your DueBill payment process was successed"; 
            
            return operationRes;
        }

        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // No outside call is made: the base wrapper is flagged successful and returned as the
            // result, with nothing else set on it.
            base.PaymentWrapper.IsSuccess = true;
            var operationRes = new OperationResult<PaymentWrapper>();
            operationRes.Result = base.PaymentWrapper;

            return operationRes;
        }
    }
}
