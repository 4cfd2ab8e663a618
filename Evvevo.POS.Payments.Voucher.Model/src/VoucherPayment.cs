using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Payments.Voucher.Model
{
    /// <summary>
    /// Voucher tender for sales only, with split payment allowed and no quick-tender screen. The
    /// window opens at 450 by 370 and focus goes to the WatermarkTextBox named Payments_Voucher, so
    /// that element name has to match the one in the tender view.
    /// </summary>
    public class VoucherPayment : PaymentBase
    {
        /// <summary>
        /// Read once from application settings when the type is first used; every instance is
        /// registered to the base under this same identifier, so changing the setting value moves
        /// all voucher payments to a different extension ID.
        /// </summary>
        public static readonly Guid VoucherExtensionUID = Properties.Settings.Default.ExtensionUID;

        /// <summary>
        /// Starts true and nothing in this class sets it false, so AreParametersOk passes unless
        /// outside code clears this flag before tender.
        /// </summary>
        public bool IsValidParameters { get; set; } = true;
        #region Public Override
        /// <summary>
        /// Used to notify the payment is work for Sales/Sales return/Both
        /// </summary>
        public override bool IsWorkForSalesReturn { get; set; } = false;

        /// <summary>
        /// IsMultiTypePayment used to notify, the payment will direct pay or not
        /// if True - multi type screen will be shown and payment can make from multi screen
        /// if False - Direct pay the payments
        /// </summary>
        public override bool IsMultiTypePayment { get; set; } = false;

        /// <summary>
        /// ShowNumericKeyboard is used to notify Touch keyboard need to enabled
        /// if True - will show virtual touch keyboard
        /// </summary>
        public override bool ShowNumericKeyBoard { get; set; } = false;

        /// <summary>
        /// Height of the virtual keyboard, virtual keyboard screen will resized automatically
        /// default value - 130
        /// </summary>
        public override double VirtualKeyBoardHeight { get; set; } = 130;
        /// <summary>
        /// Width of the virtual keyboard screen size
        /// default value - 750
        /// </summary>
        public override double VirtualKeyBoardWidth { get; set; } = 750;
        /// <summary>
        /// Width of the tender window
        /// default value - 450
        /// </summary>
        public override double Width { get; set; } = 450;
        /// <summary>
        /// Height of the tender window
        /// default value - 370
        /// </summary>
        public override double Height { get; set; } = 370;

        /// <summary>
        /// Used to notify Is credit point authenticate on this screen
        /// </summary>
        public override bool IsGetCreditPoints { get; set; } = false;
        /// <summary>
        /// Used to notify Is voucher details get on this screen
        /// </summary>
        public override bool IsGetVoucherDetails { get; set; } = true;
        /// <summary>
        /// Used to notify Screen focus on element name
        /// </summary>
        public override string FocusPropertyName { get; set; } = "Payments_Voucher";
        /// <summary>
        /// Used to notify Screen focus on element Type
        /// </summary>
        public override Type FocusElementType { get; set; } = typeof(WatermarkTextBox);
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor of VoucherPayment
        /// </summary>
        /// <param name="payment"></param>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public VoucherPayment(PaymentWrapper payment, string id, string name) : base(payment, VoucherExtensionUID, id, name)
        {
            // Keeps its own reference besides the one handed to the base constructor;
            // OnPerformPaymentCustomization works on the base PaymentWrapper, so replacing this
            // property later does not change which wrapper gets marked successful.
            Payment = payment;
        }
        #endregion

        /// <summary>
        /// Settable from outside; it is separate from base.PaymentWrapper and is not read anywhere
        /// in this class.
        /// </summary>
        public PaymentWrapper Payment { get; set; }

        /// <summary>
        /// Used to Get the pament catagory
        /// use Evvevo.POS.Core.Domain.Models.PaymentCatagory enum
        /// </summary>
        public override PaymentCatagory Catagory => PaymentCatagory.VOUCHER;

        #region Over riding Property
        /// <summary>
        /// Used to Get IsShowExpressTenderScreen
        /// </summary>
        public override bool IsShowExpressTenderScreen => false;

        /// <summary>
        /// Used to Get IsCustomerNeed
        /// </summary>
        public override bool IsCustomerNeed => false;

        /// <summary>
        /// Used to Get IsWorkWithSplitPayment
        /// </summary>
        public override bool IsWorkWithSplitPayment => true;

        /// <summary>
        /// Used to Get IsCheckCustomerCreditLimit
        /// </summary>
        public override bool IsCheckCustomerCreditLimit => false;
        #endregion

        /// <summary>
        /// AreParametersOk - returns whether the parameters are valid, as held in the IsValidParameters property.
        /// </summary>
        /// <returns></returns>
        public override bool AreParametersOk()
        {
            // Check whether parameters are valid and return that bool value
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Used to send success message, if payment successfully completed. This message will show only in Express Tender Screen
        /// </summary>
        /// <returns></returns>
        public override OperationResult<string> OnSuccessResultMessage()
        {
            // Because IsShowExpressTenderScreen is always false for this tender, this text is only
            // seen if the host shows it somewhere other than the express screen.
            return new OperationResult<string> { Result = "Your voucher payment was succeeded" };
        }

        /// <summary>
        /// Want to do any customization in post payment then this method is frequently triggered for each transaction
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // If we want to mark this payment as success payment to tender then IsSuccess property to true
            base.PaymentWrapper.IsSuccess = true;

            // Returns the same wrapper that was just flagged, so the caller receives the voucher
            // payment already marked successful; no voucher check happens here, so every payment
            // of this type passes.
            return new OperationResult<PaymentWrapper> { Result = PaymentWrapper };
        }
    }
}
