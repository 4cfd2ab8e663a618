/*
 * Defines a loyalty-category payment on top of PaymentBase. It registers under an extension GUID
 * read from application settings and fixes the payment screen's flags and keypad sizes. It
 * completes without any external call by marking the payment wrapper successful and returning it.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Payments.Loyalty.Model
{
    public class LoyaltyPayment : PaymentBase
    {
        /// <summary>
        /// Set once, when the type is first initialized, from application settings; the constructor
        /// hands it to the base, so every instance shares this one extension identity.
        /// </summary>
        public static readonly Guid LoyaltyExtensionUID = Evvevo.POS.Payments.Loyalty.Model.Properties.Settings.Default.ExtensionUID;
        /// <summary>
        /// Defaults to true and nothing here clears it, so AreParametersOk passes unless a caller
        /// sets it false.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;
        public PaymentWrapper Payment { get; set; }
        public override PaymentCatagory Catagory => PaymentCatagory.Loyalty;
        public override bool IsShowExpressTenderScreen => false;
        public override bool IsWorkForSalesReturn { get; set; } = false;
        public override bool IsMultiTypePayment { get; set; } = false;
        /// <summary>
        /// A customer must be attached, yet the credit-limit check below is skipped.
        /// </summary>
        public override bool IsCustomerNeed => true;
        public override bool IsWorkWithSplitPayment => true;
        public override bool ShowNumericKeyBoard { get; set; } = true;
        public override bool AllowExcessAmount { get; set; } = false;
        public override bool IsCheckCustomerCreditLimit => false;
        public override double VirtualKeyBoardHeight { get; set; } = 130.0;
        public override double VirtualKeyBoardWidth { get; set; } = 450.0;
        public override double Width { get; set; } = 750;
        public override bool IsGetCreditPoints { get; set; } = true;
        public override string FocusPropertyName { get; set; } = "Payments_Loyalty";
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        /// <summary>
        /// The wrapper goes to the base constructor and is also kept in Payment.
        /// </summary>
        public LoyaltyPayment(PaymentWrapper payment, string id, string name) : base(payment, LoyaltyPayment.LoyaltyExtensionUID, id, name)
        {
            this.Payment = payment;
        }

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
            return new OperationResult<string> { Result = "Your loyalty payment was successed" };
        }

        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // No balance or points are checked here; the wrapper is flagged successful and
            // returned as the result.
            PaymentWrapper.IsSuccess = true;
            return new OperationResult<PaymentWrapper> { Result = PaymentWrapper };
        }
    }
}
