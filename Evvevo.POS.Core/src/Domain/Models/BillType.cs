/*
 * Bill tax classes None, Taxable, Excempted and Both, implicitly valued 0 to 3.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum BillType
    {
        None,
        Taxable,
        Excempted,
        Both
    }
}
