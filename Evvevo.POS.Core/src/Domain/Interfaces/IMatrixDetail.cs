/*
 * Declares one matrix variant of an item as ten numbered category slots. Each slot holds an int id
 * and its name.
 */
namespace Evvevo.POS.Core.Domain.Interfaces
{
    public interface IMatrixDetail
    {
        /// <summary>
        /// Id is a string while ItemId is a long, so the two must not be treated as the same kind
        /// of key.
        /// </summary>
        string Id { get; set; }
        long ItemId { get; set; }
        /// <summary>
        /// The slots run Category1 to Category10 in id and name pairs; any slot not in use still
        /// carries a value of its type.
        /// </summary>
        int Category1 { get; set; }
        string Category1Name { get; set; }
        int Category2 { get; set; }
        string Category2Name { get; set; }
        int Category3 { get; set; }
        string Category3Name { get; set; }
        int Category4 { get; set; }
        string Category4Name { get; set; }
        int Category5 { get; set; }
        string Category5Name { get; set; }
        int Category6 { get; set; }
        string Category6Name { get; set; }
        int Category7 { get; set; }
        string Category7Name { get; set; }
        int Category8 { get; set; }
        string Category8Name { get; set; }
        int Category9 { get; set; }
        string Category9Name { get; set; }
        int Category10 { get; set; }
        string Category10Name { get; set; }
    }
}
