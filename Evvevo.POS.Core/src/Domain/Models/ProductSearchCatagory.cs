/*
 * Product search fields Name, Id, Code, BatchNo and EanCode, implicitly 0 to 4.
 */
namespace Evvevo.POS.Core.Domain.Models
{
    public enum ProductSearchCatagory
    {
        Name,
        Id,
        Code,
        BatchNo,
        EanCode
    }
}
