/*
 * Defines the return redemption note payment type on top of PaymentBase, setting how the tender
 * screen shows and focuses its input and which flows it takes part in. Its extension identifier
 * comes from application settings and its customer requirement from web reporter configuration.
 * Performing the payment just marks the wrapped payment as successful and returns it.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Payments.RRN.Model
{
    public class RRNPayment : PaymentBase
    {
        /// <summary>
        /// Read once, when the class is first used, from the application-scoped ExtensionUID
        /// setting, then passed to the base constructor for every instance.
        /// </summary>
        public static readonly Guid RRNExtensionUID = Properties.Settings.Default.ExtensionUID;

        /// <summary>
        /// Defaults to true, so AreParametersOk passes unless a caller sets this to false.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;
        public override bool IsWorkForSalesReturn { get; set; } = true;
        public override double VirtualKeyBoardHeight { get; set; } = 130;
        public override bool ShowNumericKeyBoard { get; set; } = false;
        public override bool IsMultiTypePayment { get; set; } = false;
        public override string FocusPropertyName { get; set; } = "Payments_RRN";
        public override Type FocusElementType { get; set; } = typeof(WatermarkTextBox);

        public RRNPayment(PaymentWrapper payment, string id, string name) : base(payment, RRNExtensionUID, id, name)
        {
            Payment = payment;
        }

        public PaymentWrapper Payment { get; set; }
        public override PaymentCatagory Catagory => PaymentCatagory.RETURN_REDEEMPTION_NOTE;

        /// <summary>
        /// It determines whether the payment is shown in express tender screen.
        /// </summary>
        public override bool IsShowExpressTenderScreen => true;

        /// <summary>
        /// Read from configuration on each access, so a changed setting applies without recreating
        /// the payment.
        /// </summary>
        public override bool IsCustomerNeed => AppSettings.WebReporter.ConfigurationFactory.CustomerMandatoryForRRN;

        public override bool IsCheckCustomerCreditLimit => false;

        public override bool IsWorkWithSplitPayment => true;//To confirm whether payment is working or not in split payment

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Performs no external step: it sets IsSuccess on the base class's wrapper and returns
        /// that same wrapper, without consulting the token.
        /// </summary>
        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken token)
        {
            base.PaymentWrapper.IsSuccess = true;
            return new OperationResult<PaymentWrapper> { Result = base.PaymentWrapper };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string> { Result = "Your RRN payment was completed" };
        }
    }
}
