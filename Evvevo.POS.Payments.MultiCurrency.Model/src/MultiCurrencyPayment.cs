namespace Evvevo.POS.Payments.MultiCurrency.Model
{
    using global::Evvevo.POS.Core.Common;
    using global::Evvevo.POS.Core.Domain.Models;
    using global::Evvevo.POS.Core.Extension;
    using global::Evvevo.POS.Payments.MultiCurrency.Model.Properties;
    using global::Evvevo.POS.WPF.Shared.Controls;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Represents an instance of multiCurrency payment.
    /// </summary>
    public class MultiCurrencyPayment : PaymentBase
    {
        /// <summary>
        ///  Provides the details of multiCurrency payment extension.
        /// </summary>
        public static readonly Guid MultiCurrencyExtensionUID = Settings.Default.ExtensionUID;

        #region Controllable Properties

        /// <summary>
        /// Gets or sets a value indicating whether the payment extension is satisfying the standard param requirements or not.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether the extension will work for sales return.
        /// </summary>
        public override bool IsWorkForSalesReturn { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether the extension will perform extension-level changes for a given payment.
        /// </summary>
        public override bool IsMultiTypePayment { get; set; } = false;

        /// <summary>
        /// Gets or sets a value indicating whether the currency details has to be updated for this payment type or not.
        /// </summary>
        public override bool GetCurrencyDetails { get; set; } = true;

        /// <summary>
        /// Gets or Sets the height of Multi Currency Control.
        /// </summary>
        public override double Height { get; set; } = 550;

        /// <summary>
        /// Gets or sets the Name of the Control which has to get focus initially.
        /// </summary>
        public override string FocusPropertyName { get; set; } = "Payments_MultiCurrency";

        /// <summary>
        /// Gets or Sets the Type of the Control which has to get focus initially.
        /// </summary>
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiCurrencyPayment"/> class.
        /// </summary>
        /// <param name="payment">The Multi Currency Payment details as a wrapper.</param>
        /// <param name="id">The Multi Currency Payment's ID.</param>
        /// <param name="name">The Multi Currency Payment's name.</param>
        public MultiCurrencyPayment(PaymentWrapper payment, string id, string name)
            : base(payment, MultiCurrencyExtensionUID, id, name)
        {
            // Keeps its own reference to the wrapper passed in; the base class also receives it,
            // so both should point at the same payment object unless one side is reassigned later.
            this.Payment = payment;
        }

        /// <summary>
        /// Gets or sets Represents Instance of PaymentWrapper Class.
        /// </summary>
        public PaymentWrapper Payment { get; set; }

        /// <summary>
        /// Gets the category of the payment extension.
        /// </summary>
        public override PaymentCatagory Catagory => PaymentCatagory.Multi_Currency;

        /// <summary>
        /// Gets a value indicating whether a payment extension can show express tender screen or not.
        /// </summary>
        public override bool IsShowExpressTenderScreen => true;

        /// <summary>
        /// Gets a value indicating whether the payment extension is accepting the customer in the payment extension itself. In case of credit, need to set true.
        /// </summary>
        public override bool IsCustomerNeed => false;

        /// <summary>
        /// Gets a value indicating whether a payment extension will work with split payment.
        /// </summary>
        public override bool IsWorkWithSplitPayment => true;

        /// <summary>
        /// Gets a value indicating whether the payment extension has to check for the customer credit limit.
        /// </summary>
        public override bool IsCheckCustomerCreditLimit => false;

        /// <summary>
        /// Method to check whether this extension is satisfying the standard param requirements.
        /// </summary>
        /// <returns>A bool value indicating whether the parameters are valid(true) or not(false).</returns>
        public override bool AreParametersOk()
        {
            // Only reports the flag, which starts true and is never cleared here, so this
            // extension passes the parameter check unless a caller sets IsValidParameters to
            // false.
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc/>
        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // No prompt, device or external call happens here: the payment is marked successful
            // unconditionally, and the cancellation token is never observed. The method has no
            // await, so it completes synchronously and returns an already finished task.
            this.PaymentWrapper.IsSuccess = true;
            // The result carries the same wrapper instance rather than a copy, so the IsSuccess
            // change above is visible to anyone already holding that wrapper. No error is ever set
            // on this result.
            return new OperationResult<PaymentWrapper>
            {
                Result = this.PaymentWrapper
            };
        }

        /// <inheritdoc/>
        public override OperationResult<string> OnSuccessResultMessage()
        {
            // The message is fixed text and ignores the amount and currency actually paid, so it
            // is shown the same way for every completed multi-currency payment.
            return new OperationResult<string>
            {
                Result = "Your MultiCurrency payment was completed"
            };
        }
    }
}
