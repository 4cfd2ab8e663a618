/*
 * Defines the credit-card payment type for the POS. It registers under an extension UID read from
 * application settings and keeps the entered card details in a CardModel. It reports fixed
 * capabilities such as split-payment support, the express tender screen, and mandatory NIF and
 * bank details. Validation rests on two caller-settable flags, and performing the payment only
 * marks the result successful.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.Controls;

namespace Evvevo.POS.Payments.Card.Model
{
    public class CardPayment : PaymentBase
    {
        #region Declarations

        /// <summary>
        /// Read once when the type is first used, and the same UID is handed to the base
        /// constructor. The setting's default value applies unless the application configuration
        /// overrides it.
        /// </summary>
        public new static readonly Guid CardExtensionUID = Properties.Settings.Default.ExtensionUID;

        #endregion

        public CardPayment(PaymentWrapper payment, string id, string name) :
            base(payment, CardExtensionUID, id, name)
        {
            Payment = payment;
            // Created empty here so OnSuccessResultMessage can read Model.Name without a null
            // check on Model; a null Name just interpolates as empty text.
            Model = new CardModel();
        }

        #region Properties

        public CardModel Model { get; set; }
        public PaymentWrapper Payment { get; set; }
        public override PaymentCatagory Catagory { get => PaymentCatagory.CREDIT_CARD; }
        public override bool IsShowExpressTenderScreen { get => true; }
        public override bool IsCustomerNeed { get => false; }
        public override bool IsWorkWithSplitPayment { get => true; }
        public override bool IsCheckCustomerCreditLimit { get => false; }
        public override bool IsNifMandatory { get => true; }
        public bool IsValidParameters { get; set; } = true;
        public bool IsValidCartNumberParameters { get; set; } = true;
        public override bool IsWorkForSalesReturn { get; set; } = false;
        public override bool IsMultiTypePayment { get; set; } = false;
        public override bool ShowNumericKeyBoard { get; set; } = false;
        public override double VirtualKeyBoardHeight { get; set; } = 200;
        public override string FocusPropertyName { get; set; } = "Payments_Card";
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);
        public override bool IsBankDetailsRequired { get; set; } = true; 

        #endregion

        // returns True; when all required properties are filled.
        public override bool AreParametersOk()
        {
            // Both flags start true, so parameters count as OK until other code clears one of
            // them.
            return IsValidParameters && IsValidCartNumberParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string> { Result = $"Your card payment with {Model.Name} bank was successed" };
        }

        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // No card processing happens here: the success flag is set directly, and the method
            // finishes synchronously because it awaits nothing.
            PaymentWrapper.IsSuccess = true;

            return new OperationResult<PaymentWrapper>() { Result = PaymentWrapper };
        }
    }
}
