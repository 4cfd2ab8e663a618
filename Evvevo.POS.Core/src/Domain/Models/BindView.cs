/*
 * Target views None, Tab, SaleCart and Both, valued 0 to 3. The trailing comma adds no member.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum BindView
    {
        None,
        Tab,
        SaleCart,
        Both,
    }
}
