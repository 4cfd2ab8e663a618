/*
 * Multiple offer modes Issue (0), Next (1) and Bill (2).
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum MultipleOffertype
    {
        Issue = 0,
        Next = 1,
        Bill = 2
    }
}
