/*
 * Feedback kinds numbered from 1, so the default value 0 names no member.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum FeedbackType
    {
        Appreciation = 1,
        Suggestion = 2,
        Issue = 3
    }
}
