/*
 * Defines a custom-tender payment option on top of PaymentBase. The constructor passes the wrapped
 * payment, a fixed extension id, an id and a name to the base, then starts an empty model.
 * Overridden flags describe how the option behaves, such as allowing split payments and skipping
 * the customer credit check. The focus settings point at a numeric up-down input.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.CustomTender.Model.Properties;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Payments.CustomTender.Model
{
    public class CustomTenderPayment : PaymentBase
    {
        /// <summary>
        /// Read once from application settings when the type is first initialised, so every
        /// instance shares the same extension id.
        /// </summary>
        public static readonly Guid CardExtensionUID = Settings.Default.ExtensionUID;

        #region Constructor

        public CustomTenderPayment(PaymentWrapper payment, string id, string name) : base(payment, CardExtensionUID, id, name)
        {
            // Keeps the wrapper in this class's own property as well as handing it to the base.
            Payment = payment;
            Model = new CustomTenderModel();
        }

        #endregion Constructor

        #region Properties
        public CustomTenderModel Model { get; set; }
        /// <summary>
        /// Both validity flags start true, so AreParametersOk passes until something sets one of
        /// them to false.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;
        public bool IsValidCartNumberParameters { get; set; } = true;
        public PaymentWrapper Payment { get; set; }

        public override PaymentCatagory Catagory => PaymentCatagory.CUSTOM_TENDER;

        public override bool IsShowExpressTenderScreen => true;

        public override bool IsCustomerNeed => false;

        public override bool IsWorkWithSplitPayment => true;

        public override bool IsCheckCustomerCreditLimit => false;

        public override bool IsWorkForSalesReturn { get; set; } = false;

        public override bool IsMultiTypePayment { get; set; } = false;

        public override bool IsNifMandatory => true;

        public override bool ShowNumericKeyBoard { get; set; } = false;
        public override double VirtualKeyBoardHeight { get; set; } = 200;
        public override string FocusPropertyName { get; set; } = "Payments_CustomTender";
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        #endregion Properties

        #region Public Methods & Functions

        public override bool AreParametersOk()
        {
            return IsValidParameters && IsValidCartNumberParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            // Model.Name is interpolated directly, so a name that was never set shows up as empty
            // text.
            return new OperationResult<string>() { Result = $"Your card payment with {Model.Name} bank was successed" };
        }

        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // Completes at once without awaiting anything or checking the cancellation token: it
            // sets IsSuccess on PaymentWrapper and returns that same wrapper.
            PaymentWrapper.IsSuccess = true;
            return new OperationResult<PaymentWrapper>() { Result = PaymentWrapper };
        }
        #endregion Public Methods & Functions
    }
}
