namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Percentage is 0 and is the default.
    /// </summary>
    public enum DiscountMode
    {
        Percentage = 0,
        Amount = 1,
        Amt = 2,
        Flat = 3,
        Nil = 4,
        None = 5,
        Per = 6,
        Percent = 7,
        Rate = 8,
        Value = 9,
    }
}
