/*
 * Defines a third-party finance payment type for the point-of-sale payment framework, built on
 * PaymentBase. Its extension identity comes from an application setting, read once into a static
 * field and passed to the base constructor with the caller's id and name. Overrides state its
 * category, that it needs a customer, allows split payments, skips credit-limit checks and is not
 * offered for sales returns. Performing the payment marks the wrapper successful with no outside
 * call, and a fixed success message is returned afterward.
 */
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.ThirdPartyFinance.Model.Properties;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Threading;
using System.Threading.Tasks;
using OperationResult = Evvevo.POS.Core.Common.OperationResult<Evvevo.POS.Core.Domain.Models.PaymentWrapper>;

namespace Evvevo.POS.Payments.ThirdPartyFinance.Model
{
    public class ThirdPartyFinancePayment : PaymentBase
    {
        public static readonly Guid ThirdPartyFinanceExtensionUID = Settings.Default.ExtensionUID;
        public bool IsValidParameters { get; set; } = true;
        public override bool IsWorkForSalesReturn { get; set; } = false;
        public override bool IsMultiTypePayment { get; set; } = false;
        public override string FocusPropertyName { get; set; } = "Payments_ThirdPartyFinance";
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public ThirdPartyFinancePayment(PaymentWrapper payment, string id, string name) : base(payment, ThirdPartyFinanceExtensionUID, id, name)
        {
            Payment = payment;
        }

        public PaymentWrapper Payment { get; set; }

        public override PaymentCatagory Catagory => PaymentCatagory.Third_Party_Finance;

        public override bool IsShowExpressTenderScreen => true;

        public override bool IsCustomerNeed => true;

        public override bool IsWorkWithSplitPayment { get => true; }
        public override bool IsCheckCustomerCreditLimit { get => false; }

        /// <summary>
        /// Reports only the IsValidParameters flag, which starts true, so validation passes unless
        /// something sets it to false.
        /// </summary>
        public override bool AreParametersOk()
        {
            return this.IsValidParameters;
        }

        public override Core.Common.IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Completes synchronously: it sets IsSuccess on the base PaymentWrapper and returns that
        /// same wrapper, with no condition checked.
        /// </summary>
        public override async Task<OperationResult> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            this.PaymentWrapper.IsSuccess = true;

            return new OperationResult() { Result = this.PaymentWrapper };
        }

        public override Core.Common.OperationResult<string> OnSuccessResultMessage()
        {
            return new Core.Common.OperationResult<string>() { Result = "Your Third Party Finance payment was completed" };
        }
    }
}
