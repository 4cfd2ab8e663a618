/*
 * Defines a point-of-sale payment type that plugs into PaymentBase under an extension identifier
 * read from application settings. Its overrides show the express tender screen, allow split
 * payments, skip customer selection and credit-limit checks, and exclude sales returns. Performing
 * the payment only marks the PaymentWrapper successful and returns it, and success always reports
 * a fixed message.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;


namespace Evvevo.POS.Payments.IntegratedPayment.Model
{
    public class IntegratedPayment : PaymentBase
    {
        /// <summary>
        /// Read once from the settings default when the class is first used, so every instance
        /// shares this identifier.
        /// </summary>
        public static readonly Guid IntegratedPaymentExtensionUID = Properties.Settings.Default.ExtensionUID;
        /// <summary>
        /// AreParametersOk returns this flag, so validation passes unless a caller sets it to
        /// false.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;
        public override bool IsWorkForSalesReturn { get; set; } = false;
        /// <summary>
        /// The numeric keyboard is hidden when the app type is a custom payment group.
        /// </summary>
        public override bool ShowNumericKeyBoard { get; set; } = !AppSettings.WebReporter.AppType.IsCustomPaymentGroup;
        public override bool IsMultiTypePayment { get; set; } = false;
        public override string FocusPropertyName { get; set; } = "Payments_IntegratedPayment";
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public IntegratedPayment(PaymentWrapper payment, string id, string name)
        : base(payment, IntegratedPaymentExtensionUID, id, name)
        {
            // The wrapper given to the base constructor is also kept in Payment.
            Payment = payment;
        }
        public PaymentWrapper Payment { get; set; }

        public override PaymentCatagory Catagory => PaymentCatagory.IntegratedPayment;

        public override bool IsShowExpressTenderScreen => true;

        public override bool IsCustomerNeed => false;

        public override bool IsWorkWithSplitPayment => true;

        public override bool IsCheckCustomerCreditLimit => false;

        public override string TenderHeaderContent => Core.Properties.Resources.Amount_Processed;

        public override string TenderButtonContent => Core.Properties.Resources.Initiate_Payment;

        public override GridLength PopupExtendedGridWidth => new GridLength(190);

        public override bool AreParametersOk() => IsValidParameters;

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public async override Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // The success flag is set unconditionally, so this step never returns a failed result.
            PaymentWrapper.IsSuccess = true;
            return new OperationResult<PaymentWrapper>()
            {
                Result = PaymentWrapper
            };

        }
        public override OperationResult<string> OnSuccessResultMessage() => new OperationResult<string>()
        {
            Result = $"Your Integrated payment was completed"
        };
    }
}
