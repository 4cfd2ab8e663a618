/*
 * Pairs a ThirdPartySalesSearch value with a description string.
 */
namespace Evvevo.POS.Core.Domain.Models.SalesOrder
{
    public class ThirdPartySalesSearchItem
    {
        public ThirdPartySalesSearch Name { get; set; }

        public string Description { get; set; }
    }
}
