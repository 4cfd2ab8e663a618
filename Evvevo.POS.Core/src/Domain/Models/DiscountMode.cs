/*
 * A discount is a percentage (0), an amount (1), or Nil, which is 4.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum DiscountMode
    {
        Percentage = 0,
        Amount = 1,
        Nil = 4
    }
}
