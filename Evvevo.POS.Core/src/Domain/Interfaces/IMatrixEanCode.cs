/*
 * Declares the EAN code and price for one matrix variant. ItemId and all ten Category slots are
 * strings, unlike the int ids in IMatrixDetail.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IMatrixEanCode
    {
        int Id { get; set; }
        string ItemId { get; set; }
        string Category1 { get; set; }
        string Category2 { get; set; }
        string Category3 { get; set; }
        string Category4 { get; set; }
        string Category5 { get; set; }
        string Category6 { get; set; }
        string Category7 { get; set; }
        string Category8 { get; set; }
        string Category9 { get; set; }
        string Category10 { get; set; }
        /// <summary>
        /// EanCode and Price belong to the whole combination of categories above.
        /// </summary>
        string EanCode { get; set; }
        double Price { get; set; }
    }
}
