using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Payments.Coupon.Model
{
    /// <summary>
    /// Coupon payment class
    /// </summary>
    public class CouponPayment : PaymentBase
    {
        #region Public Static Read Only Member

        /// <summary>
        /// UID of the extension
        /// </summary>
        public static readonly Guid CouponExtensionUID = Properties.Settings.Default.ExtensionUID;

        #endregion

        #region Public properties

        /// <summary>
        /// Is valid parameters 
        /// </summary>
        public bool IsValidParameters { get; set; } = true;

        /// <summary>
        /// To enable which payment will work for sales return
        /// </summary>
        public override bool IsWorkForSalesReturn { get; set; } = false;

        ///<inheritdoc/>
        public override bool IsMultiTypePayment { get; set; } = true;

        /// <summary>
        /// Height value to display in window
        /// </summary>
        public override double Height { get; set; } = 370;

        /// <summary>
        /// Width value to display in window
        /// </summary>
        public override double Width { get; set; } = 450;

        /// <summary>
        /// Height value to display in window TouchView
        /// </summary>
        public override double TouchViewHeight { get; set; } = 370;

        /// <summary>
        /// Width value to display in window TouchView
        /// </summary>
        public override double TouchViewWidth { get; set; } = 450;

        /// <summary>
        /// To get control property name based on this name, it will be focused
        /// </summary>
        public override string FocusPropertyName { get; set; } = "Payments_Coupon";

        /// <summary>
        /// Get type of the control
        /// </summary>
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        #endregion Public properties


        #region Constructor

        /// <summary>
        /// Constructor for Coupon Payment
        /// </summary>
        public CouponPayment(PaymentWrapper payment, string id, string name)
            : base(payment, CouponExtensionUID, id, name)
        {
            // The base constructor also receives the wrapper; keeping it here exposes it through
            // the public Payment property, which callers may replace independently of what the
            // base holds.
            Payment = payment;
        }
        #endregion Constructor

        #region Property

        /// <summary>
        /// Payment
        /// </summary>
        public PaymentWrapper Payment { get; set; }

        /// <summary>
        /// Catagory
        /// </summary>
        public override PaymentCatagory Catagory
        {
            get
            {
                // The coupon category is reported for every instance and has no setter to change
                // it.
                return PaymentCatagory.COUPON;
            }
        }

        ///<inheritdoc/>
        public override bool IsShowExpressTenderScreen => true;

        ///<inheritdoc/>
        public override bool IsCustomerNeed => false;

        ///<inheritdoc/>
        public override bool IsWorkWithSplitPayment => true;

        ///<inheritdoc/>
        public override bool IsCheckCustomerCreditLimit => false;
        #endregion

        /// <summary>
        /// Method to specify whether to execute the payment process
        /// </summary>
        /// <returns></returns>
        public override bool AreParametersOk()
        {
            // Defaults to true and is never cleared in this class, so the payment process runs
            // unless a caller sets IsValidParameters to false.
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        ///<inheritdoc/>
        public override OperationResult<string> OnSuccessResultMessage()
        {
            // This fixed text is returned for every successful coupon payment, whatever amount was
            // tendered.
            return new OperationResult<string>() { Result = "Your card was successed" };
        }

        ///<inheritdoc/>
        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // Coupon tender has nothing external to confirm, so every attempt is marked successful
            // and the cancellation token is never consulted. The method has no await, so it
            // completes synchronously.
            PaymentWrapper.IsSuccess = true;
            return new OperationResult<PaymentWrapper>() { Result = PaymentWrapper };
        }
    }
}
