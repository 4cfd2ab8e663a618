/*
 * Declares property-only contracts for two record shapes: a bill adjusted against a receipt, and
 * an insurance claim response. The response contract is generic, so each implementation picks its
 * own header, rejected-item and paid-item types. The item contracts are in turn generic over the
 * type they use for DUR translation data. Amounts on the adjustment bill are doubles, but every
 * field on the claim header and item contracts is a string, so numeric claim values must be parsed
 * by the caller. PaymentID is the only numeric claim member.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// Links to its receipt through ReceiptId; BillDate is held as text rather than a date type, so
    /// any date arithmetic needs parsing first.
    /// </summary>
    public interface IReceiptAdjustmentBill
    {
        long Id { get; set; }
        long BillNo { get; set; }
        long ReceiptId { get; set; }
        string BillReferenceNumber { get; set; }
        double Shortage { get; set; }
        double Excess { get; set; }
        double DiscountAmount { get; set; }
        double DiscountPercentage { get; set; }
        double AdjustedAmount { get; set; }
        double EditedAdjustedAmount { get; set; }
        string BillDate { get; set; }
        double BillAmount { get; set; }
        double Balance { get; set; }
    }

    /// <summary>
    /// B is the header type, C the rejected-item type and P the paid-item type; nothing here
    /// constrains them, so an implementation may pair this with IInsuranceClaimResponseHeader and
    /// the item contracts below or with other types.
    /// </summary>
    public interface IInsuranceClaimResponse<B, C, P>
    {
        B ResponseHeader { set; get; }
        System.Collections.Generic.List<C> ItemRejectedResponse { set; get; }
        System.Collections.Generic.List<P> ItemPaidResponse { set; get; }
        long PaymentID { set; get; }
    }

    public interface IInsuranceClaimResponseHeader
    {
        string SequenceNumber { set; get; }
        string TransactionCode { set; get; }
        string ItemCount { set; get; }
        string HeaderResponseStatus { set; get; }
        string PatientRefNumber { set; get; }
        string PlanCode { set; get; }
        string TotalClaimedAmount { set; get; }
        string TotalAmountToBePaid { set; get; }
    }

    public interface IInsuranceClaimItemRejectedResponse<B>
    {
        string ItemNumber { set; get; }
        string ResponseStatus { set; get; }
        string RxClaimNumber { set; get; }
        string DURResponseData { set; get; }
        string AuthNumber { set; get; }
        string RejectCount { set; get; }
        string RejectCode01 { set; get; }
        string SchemeRejectMessage { set; get; }
        /// <summary>
        /// Rejected items carry a list of translations, whereas a paid item carries a single one of
        /// type B.
        /// </summary>
        System.Collections.Generic.List<B> DURTranslation { set; get; }
    }

    public interface IInsuranceClaimItemPaidResponse<B>
    {
        string ItemNumber { set; get; }
        string ResponseStatus { set; get; }
        string RxClaimNumber { set; get; }
        string PatientPayAmount { set; get; }
        string OverchargedAmount { set; get; }
        string FinalSchemeCost { set; get; }
        string Proffee { set; get; }
        string TotalVAT { set; get; }
        string TotalAmountPaid { set; get; }
        string CoPayAmount { set; get; }
        string ReferencePriceAmountPaid { set; get; }
        string OtherAmountPaid { set; get; }
        string SavingsAmountPaid { set; get; }
        string BenefitsExceeded { set; get; }
        string MessageInformation { set; get; }
        string DURResponseData { set; get; }
        string AuthNumber { set; get; }
        B DURTranslation { set; get; }
    }
    public interface IInsuranceClaimDURTranslation
    {
        string DURConflictReason { set; get; }
        string ClinicalSignificanceCode { set; get; }
        string OtherPharmacyIndicator { set; get; }
        string PreviousDateOfFill { set; get; }
        string QuantityOfPreviousFill { set; get; }
        string DatabaseIndicator { set; get; }
        string OtherPrescriberIndicator { set; get; }
        string FreeText { set; get; }
    }
}
