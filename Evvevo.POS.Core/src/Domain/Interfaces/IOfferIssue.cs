/*
 * Declares one numbered issue of an offer: what it is issued on, its type and value, and an extra
 * condition.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IOfferIssue
    {
        int OfferId { get; set; }
        int SlNo { get; set; }
        string IssueOn { get; set; }
        string OfferType { get; set; }
        double OfferValue { get; set; }
        int ExtraCondition { get; set; }
        double ExtraConditionValue { get; set; }
        int Id { get; set; }
    }
}
