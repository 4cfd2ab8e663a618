using System;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;

namespace Evvevo.POS.Payments.InsuranceClaim.Model
{
    /// <summary>
    /// Insurance claim tender. The claim is posted by the payment screen before this tender
    /// opens; the claim response reaches it through PaymentWrapper.InsuranceResponse. It has no
    /// Model part of its own, so it is built with the InsuranceClaim extension.
    /// </summary>
    public class InsuranceClaimPayment : PaymentBase
    {
        /// <summary>
        /// Read once from application settings when the type is first used.
        /// </summary>
        public static readonly Guid InsuranceClaimExtensionUID = Properties.Settings.Default.ExtensionUID;

        public InsuranceClaimPayment(PaymentWrapper payment, string id, string name) : base(payment, InsuranceClaimExtensionUID, id, name)
        {
            Payment = payment;
        }

        public PaymentWrapper Payment { get; set; }
        public bool IsValidParameters { get; set; } = true;
        public override PaymentCatagory Catagory => PaymentCatagory.INSURANCE_CLAIM;
        public override bool IsShowExpressTenderScreen => true;
        /// <summary>
        /// The claim is made for the customer of the sale, so one must be selected.
        /// </summary>
        public override bool IsCustomerNeed => true;
        public override bool IsWorkWithSplitPayment => true;
        public override bool IsCheckCustomerCreditLimit => false;
        public override bool IsWorkForSalesReturn { get; set; } = false;
        public override bool IsMultiTypePayment { get; set; } = false;
        public override bool ShowNumericKeyBoard { get; set; } = false;

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // The claim was already posted and answered before this tender opened.
            PaymentWrapper.IsSuccess = true;
            return new OperationResult<PaymentWrapper>() { Result = PaymentWrapper };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>() { Result = "Your insurance claim payment was completed" };
        }
    }
}
