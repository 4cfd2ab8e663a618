/*
 * Defines a wallet tender for the point-of-sale checkout, built on PaymentBase. Its extension
 * identifier comes from application settings, and its flags tell the checkout how to present and
 * route the tender. Its customization step marks the wrapped payment successful without any
 * further checks.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using System.Threading;
using Evvevo.POS.WPF.Shared.Controls;


namespace Evvevo.POS.Payments.Wallet.Model
{
    public class WalletPayment : PaymentBase
    {
        /// <summary>
        /// Read once, when the class is first used, from the application-scoped ExtensionUID
        /// setting; the constructor passes it to the base, so every wallet payment carries the same
        /// extension identifier.
        /// </summary>
        public static readonly Guid WalletExtensionUID = Properties.Settings.Default.ExtensionUID;

        /// <summary>
        /// AreParametersOk returns this unchanged, so validity depends entirely on whoever sets it;
        /// it starts as true.
        /// </summary>
        public bool IsValidParameters {get; set;}       = true;

        public bool IsValidCartNumberParameters {get; set; }    = true;


        public override bool IsWorkForSalesReturn {get; set; } =    false;
        public override bool IsMultiTypePayment {   get; set; } =   false;
        public override bool ShowNumericKeyBoard {  get; set; } =   false;
        public override double VirtualKeyBoardHeight {get; set;} =  200  ;
        public override double VirtualKeyBoardWidth {get; set;} =   800  ;
        public override bool AllowExcessAmount {get; set;} =        false;
        public override string FocusPropertyName {get; set;} =      "Payments_Wallet";
        public override Type FocusElementType {get; set;} = typeof(NumericUpDown);


        public WalletPayment(
                PaymentWrapper payment,
               string id,
               string name)
            : base(payment, WalletExtensionUID, id, name)
        {
            // Keeps its own reference to the wrapper that was also handed to the base constructor.
            Payment = payment;
        }

        public PaymentWrapper Payment { get; set; }

        /// <summary>
        /// Reported to the checkout under the wallet category.
        /// </summary>
        public override PaymentCatagory Catagory => PaymentCatagory.WALLET;

        public override bool IsShowExpressTenderScreen => true;

        public override bool IsCustomerNeed => false;

        public override bool IsWorkWithSplitPayment => true;

        public override bool IsCheckCustomerCreditLimit => false;

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Marks the base PaymentWrapper as successful and returns it; nothing is awaited, so the
        /// token is never observed and the task completes synchronously.
        /// </summary>
        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken token)
        {
            PaymentWrapper.IsSuccess = true;

            return new OperationResult<PaymentWrapper> { Result = PaymentWrapper };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string> { Result = "Your wallet payment succeeded" };
        }

    }
}
