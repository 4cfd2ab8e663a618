/*
 * Payment categories without explicit numbers, so each value equals its position: CASH is 0, EFT
 * is 15 and OtherCharges is 19. Inserting a member shifts every later value.
 */
using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    public enum PaymentCatagory
    {
        [Description("CASH")]
        CASH,
        [Description("CHEQUE")]
        CHEQUE,
        [Description("COUPON")]
        COUPON,
        [Description("CREDIT CARD")]
        CREDIT_CARD,
        [Description("CREDIT SALE")]
        CREDIT_SALE,
        [Description("DUE BILL")]
        DUE_BILL,
        /// <summary>
        /// Loyalty's Description reads "REDEEM LOYALTY", not its member name.
        /// </summary>
        [Description("REDEEM LOYALTY")]
        Loyalty,
        [Description("RETURN REDEEMPTION NOTE")]
        RETURN_REDEEMPTION_NOTE,
        [Description("Third Party Finance")]
        Third_Party_Finance,
        [Description("VOUCHER")]
        VOUCHER,
        [Description("WALLET")]
        WALLET,
        [Description("Multi_Currency")]
        Multi_Currency,
        [Description("CUSTOM TENDER")]
        CUSTOM_TENDER,
        [Description("Integrated Payment")]
        IntegratedPayment,
        [Description("INSURANCE CLAIM")]
        INSURANCE_CLAIM,
        [Description("EFT")]
        EFT,
        /// <summary>
        /// This member and the three after it have no Description attribute, unlike those above
        /// them.
        /// </summary>
        ADVANCECOLLECTION,
        AdvanceUsage,
        Other,
        OtherCharges
    }
}
