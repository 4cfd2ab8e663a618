/*
 * Defines the cash tender type on top of PaymentBase, reporting fixed capabilities: cash category,
 * express tender screen, split payments and sales returns allowed, no customer or credit-limit
 * check. Validity is controlled from outside through IsValidParameters, which AreParametersOk
 * simply returns. Performing the payment involves no external step: it marks the wrapper
 * successful and hands it back.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Payments.Cash.Model.Properties;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Payments.Cash.Model
{
    public class CashPayment : PaymentBase
    {
        /// <summary>
        /// The wrapper goes to the base constructor with the cash extension id and is also kept in
        /// Payment.
        /// </summary>
        public CashPayment(PaymentWrapper payment, string id, string name) : base(payment, CashExtensionUID, id, name)
        {
            Payment = payment;
        }

        /// <summary>
        /// Read once from the application settings when the type initializes, so every cash payment
        /// shares the same extension id.
        /// </summary>
        public static readonly Guid CashExtensionUID = Settings.Default.ExtensionUID;

        /// <summary>
        /// Starts false, so AreParametersOk fails until other code sets this to true.
        /// </summary>
        public bool IsValidParameters { get; set; } = false;

        public PaymentWrapper Payment { get; set; }

        public override PaymentCatagory Catagory
        {
            get { return PaymentCatagory.CASH; }
        }

        public override bool IsShowExpressTenderScreen {
            get { return true; }
        }
        
        public override bool IsCustomerNeed
        {
            get { return false; }
        }

        public override bool IsWorkWithSplitPayment
        {
            get { return true; }
        }

        public override bool IsCheckCustomerCreditLimit
        {
            get { return false; }
        }

        public override bool IsWorkForSalesReturn { get; set; } = true;
        /// <summary>
        /// Evaluated per instance at construction, so the keypad is hidden whenever the app type is
        /// a custom payment group.
        /// </summary>
        public override bool ShowNumericKeyBoard { get; set; } = !AppSettings.WebReporter.AppType.IsCustomPaymentGroup;
        public override bool IsMultiTypePayment { get; set; } = false;

        public override string TenderHeaderContent { get { return Resources.Amount_Received; } }

        public override string FocusPropertyName { get; set; } = "Payments_Cash";
        public override Type FocusElementType { get; set; } = typeof(NumericUpDown);

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override async Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken cancellationToken)
        {
            // Sets IsSuccess on PaymentWrapper and returns that object as the result.
            PaymentWrapper.IsSuccess = true;
            return new OperationResult<PaymentWrapper>() { Result = PaymentWrapper };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>() { Result = $"Your cash payment was completed" };
        }
    }
}
