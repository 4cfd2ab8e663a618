/*
 * Defines a credit-sale payment type for the POS payment framework by overriding base-class flags
 * and hooks. Its extension identifier comes from an application setting and goes to the base
 * constructor along with the id and name. The overrides declare that it needs a customer, checks
 * the customer's credit limit, requires a NIF, works with sales returns and split payments, and
 * shows the express tender screen. Performing the payment calls no outside service: it marks the
 * wrapper successful and returns it.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Payments.CreditSale.Model
{
    public class CreditSalePayment :PaymentBase
    {
        /// <summary>
        /// Static readonly, so the setting is read once, when the type is first used, and all
        /// instances share that value.
        /// </summary>
        public static readonly Guid CreditSaleExtensionUID = Properties.Settings.Default.ExtensionUID;
      
        
        public override bool IsWorkForSalesReturn { get; set; } = true;

        public override bool IsMultiTypePayment { get; set; } = false;

        public CreditSalePayment(PaymentWrapper payment, string id, string name) : base(payment, CreditSaleExtensionUID, id, name)
        {
            this.Payment = payment;
        }
        public PaymentWrapper Payment { get; set; }
        public override PaymentCatagory Catagory { get => PaymentCatagory.CREDIT_SALE; }

        /// <summary>
        /// AreParametersOk returns this flag as is, so setting it to false makes the parameter
        /// check fail.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;

        #region [Virtual Properties]
           

        public override bool IsShowExpressTenderScreen { get => true; }

        public override bool IsCustomerNeed { get => true;  }

        public override bool IsWorkWithSplitPayment { get => true; }

        public override bool IsCheckCustomerCreditLimit { get => true; }

        public override bool IsNifMandatory { get => true; }

        /// <summary>
        /// Set from app settings when each instance is built. The numeric keyboard is off when the
        /// app type is a custom payment group.
        /// </summary>
        public override bool ShowNumericKeyBoard { get; set; } = !Core.Settings.AppSettings.WebReporter.AppType.IsCustomPaymentGroup;

        public override string FocusPropertyName { get; set; } = "Payments_CreditSale";

        public override Type FocusElementType { get; set; } = typeof(WPF.Shared.Controls.NumericUpDown);

        public override string TenderHeaderContent { get => Resources.Credit_Sale_Amount; }

        public override string TenderButtonContent { get => Resources.Add_Credit_Amount; }

        #endregion [Virtual Properties]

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
            return new OperationResult<string> { Result = "Your Credit Sale payment process was successed" };
        }

        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // The success flag is set on the wrapper itself, so callers holding the returned
            // result see the same object.
            this.PaymentWrapper.IsSuccess = true;
            return new OperationResult<PaymentWrapper>() { Result = this.PaymentWrapper };
        }
    }
}
