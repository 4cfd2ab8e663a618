using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///     This class takes over the responsiblity of ending and computing the final value of the sales and puching to billing
    /// </summary>
    public abstract class PaymentBase : IExtensionItem
    {
        /// <exclude/>
        protected PaymentBase(PaymentWrapper payment, Guid typeUID, string id, string name)
        {
            // A null PaymentWrapper throws ArgumentNullException, so PaymentWrapper is never null
            // once the object exists; it is get-only and can't be replaced.
            this.ExtensionUID = typeUID;
            this.Id = id;
            this.Name = name;
            this.PaymentWrapper = payment ?? throw new ArgumentNullException(nameof(payment));
        }

        /// <summary>
        /// Top Section Payment in Payment Section Window view.
        /// </summary>
        public virtual double Height { get; set; } = 330.0;
        
        /// <summary>
        /// Width of the Payment Section Window.
        /// </summary>
        public virtual double Width { get; set; } = 430.0;
        
        /// <summary>
        /// TouchView Top Section Payment in Payment Section Window view.
        /// </summary>
        public virtual double TouchViewHeight { get; set; } = 500.0;

        /// <summary>
        /// TouchView Width of the Payment Section Window.
        /// </summary>
        public virtual double TouchViewWidth { get; set; } = 430.0;

        /// <summary>
        /// Amount to be paid.
        /// </summary>
        public double PayableAmount { get; set; }

        /// <summary>
        /// Make Visible on KeyPad True or False. 
        /// </summary>
        public virtual bool ShowNumericKeyBoard { get; set; } = true;

        /// <summary>
        /// KeyPad Width.
        /// </summary>
        public virtual double VirtualKeyBoardWidth { get; set; } = 250.0;

        /// <summary>
        /// KeyBoard Height.
        /// </summary>
        public virtual double VirtualKeyBoardHeight { get; set; } = 200.0;

        /// <summary>
        /// For: example Cash Payment that tiype of payment has excess section true
        /// For Example ChequePayment that tiype of payment has excess section false.  
        /// </summary>
        public virtual bool AllowExcessAmount { get; set; } = true;

        /// <summary>
        /// try to get  voucher no and vocher amount.
        /// </summary>
        public virtual bool IsGetVoucherDetails { get; set; } = false;

        /// <summary>
        /// Off by default; a payment type turns it on by overriding or setting it.
        /// </summary>
        public virtual bool GetCurrencyDetails { get; set; } = false;

        /// <summary>
        /// Press Cash button Caption Text Like (Tender,Ok ....)
        /// </summary>
        public virtual string DialogVirtualOkCaption { get; set; } = Resources.Tender;

        /// <summary>
        /// Add Payment button in Payment Section Window.
        /// </summary>
        public virtual string TenderButtonContent { get; set; } = Resources.Add_Payment;

        /// <summary>
        /// Header text in Payment Section Window.
        /// </summary>
        public virtual string TenderHeaderContent { get; set; } = Resources.Amount_Received;

        /// <summary>
        /// Off by default; a payment type turns it on by overriding or setting it.
        /// </summary>
        public virtual bool IsNifMandatory { get; set; } = false;

        /// <summary>
        /// Off by default; a payment type turns it on by overriding or setting it.
        /// </summary>
        public virtual bool IsBankDetailsRequired { get; set; } = false;
        /// <summary>
        /// created paytm payment code.
        /// </summary>
        public virtual string CustomTypeName { get; set; }

        /// <summary>
        /// created paytm payment code.
        /// </summary>
        public virtual Int64 CustomTypeId { get; set; }

        /// <summary>
        /// gpoints need to get.
        /// </summary>
        public virtual bool IsGetCreditPoints { get; set; }

        /// <summary>
        /// dynamically forcus textPropertyName in PaymentTemplate
        /// </summary>
        public virtual Type FocusElementType { get; set; } = null;

        /// <summary>
        /// dynamically forcus textPropertyName in PaymentTemplate
        /// </summary>
        public virtual string FocusPropertyName { get; set; } = string.Empty;

        /// <summary>
        /// dynamically set popupextendgrid width
        /// </summary>
        public virtual GridLength PopupExtendedGridWidth { get; set; } = new GridLength(150);

        /// <summary>
        ///     clone
        /// </summary>
        public abstract IItem Clone(bool newId = false);

        /// <summary>
        ///     Able to Stop executing other extention
        /// </summary>
        public abstract bool AreParametersOk();

        /// <summary>
        ///     this will be called at time of cash payment
        /// </summary>
        public abstract Task<OperationResult<PaymentWrapper>> OnPerformPaymentCustomization(CancellationToken token);

        /// <summary>
        ///     When Success Do The Need Full Things
        /// </summary>
        public virtual OperationResult<bool> OnSuccess()
        {
            // The default always reports success; override it when a payment type has its own
            // completion condition.
            return new OperationResult<bool> { Result = true };
        }

        /// <summary>
        ///     display success Message
        /// </summary>
        public abstract OperationResult<string> OnSuccessResultMessage();

        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public Guid ExtensionUID { get; }

        /// <summary>
        ///     PaymentType
        /// </summary>
        public PaymentWrapper PaymentWrapper { get; }

        /// <summary>
        /// POS IsExpressTender.
        /// </summary>
        public bool IsExpressTender { get; set; }

        /// <summary>
        /// Payment page flag.
        /// </summary>
        public bool IsPaymentPage { get; set; }

        /// <summary>
        /// Need Sales Return Data
        /// </summary>
        public abstract bool IsWorkForSalesReturn { get; set; }

        /// <summary>
        ///     Shoud Popup Tender Screen in Expess Tender mode
        /// </summary>
        public abstract bool IsShowExpressTenderScreen { get; }

        /// <summary>
        ///     Customer Should Be there in Sale For this Tender Type(Like Credit Note)
        /// </summary>
        public abstract bool IsCustomerNeed { get; }

        /// <summary>
        /// true or false change to customer credit limit at cart is customer credit limit.
        /// </summary>
        public abstract bool IsCheckCustomerCreditLimit { get; }

        /// <summary>
        /// poinit whether payment type allow to collect split amount
        /// </summary>
        public abstract bool IsWorkWithSplitPayment { get; }

        /// <summary>
        /// Selct Payment GroupMethod
        /// </summary>
        public abstract PaymentCatagory Catagory { get; }

        /// <summary>
        /// check the method is sales or return
        /// </summary>
        public CartType CartType { get; set; }

        /// <summary>
        /// syncengine access with paymentObject
        /// </summary>
        public object SyncEngine { get; set; }

        /// <summary>
        /// paymentObject,connect both.
        /// </summary>
        public object PaymentObject { get; set; }

        /// <summary>
        /// allow multicurrency to access cash payment.
        /// </summary>
        public abstract bool IsMultiTypePayment { get; set; }
    }
}
