/*
 * Defines a cheque tender on top of PaymentBase. Its fixed flags require a customer and bank
 * details, allow split payments, skip the credit-limit check and exclude sales returns. The
 * constructor keeps the wrapper and creates an empty ChequeModel. AreParametersOk combines two
 * validity flags that outside code sets. Performing the payment does no outside work: it marks the
 * wrapper as successful and returns it, and the success message uses Model.Name as the bank name.
 */
using System;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.Core.Extension;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Payments.Cheque.Model.Properties;

namespace Evvevo.POS.Payments.Cheque.Model
{
    public class ChequePayment : PaymentBase
    {
        /// <summary>
        /// Read once from application settings when the type initializes, so every instance passes
        /// the same extension identifier to the base constructor.
        /// </summary>
        public static readonly Guid ChequeExtensionUID = Settings.Default.ExtensionUID;

        /// <summary>
        /// Both flags start true, so AreParametersOk passes until outside code clears one of them.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;
        public bool IsValidCartNumberParameters { get; set; } = true;

        public override bool IsWorkForSalesReturn { get; set; } = false;
        public override bool IsMultiTypePayment { get; set; } = false;
        public override Core.Domain.Models.PaymentCatagory Catagory { get => PaymentCatagory.CHEQUE; }
        public override bool IsShowExpressTenderScreen { get => true; }
        public override bool ShowNumericKeyBoard { get; set; } = false;
        public override double VirtualKeyBoardHeight { get; set; } = 200;
        public override double VirtualKeyBoardWidth { get; set; } = 800;
        public override bool IsCustomerNeed { get => true; }
        public override bool IsWorkWithSplitPayment { get => true; }
        public override bool IsCheckCustomerCreditLimit { get => false; }
        public override bool IsBankDetailsRequired { get; set; } = true;

        public override string FocusPropertyName { get; set; } = "Payments_Cheque";
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public ChequePayment(PaymentWrapper payment, string id, string name) : base(payment, ChequeExtensionUID, id, name)
        {
            Payment = payment;
            Model = new ChequeModel();
        }

        public ChequeModel Model { get; set; }
        public PaymentWrapper Payment { get; set; }

        public override bool AreParametersOk()
        {
            // One false flag is enough to fail: IsValidParameters true with
            // IsValidCartNumberParameters false returns false.
            return IsValidParameters && IsValidCartNumberParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            // While Model.Name is still null, interpolation leaves an empty gap before "bank".
            return new OperationResult<string>() { Result = $"Your cheque payment with {Model.Name} bank was successed" };
        }

        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // Success is set without reading Model or the cancellation token.
            PaymentWrapper.IsSuccess = true;
            return new OperationResult<PaymentWrapper>() { Result = PaymentWrapper };
        }
    }
}
