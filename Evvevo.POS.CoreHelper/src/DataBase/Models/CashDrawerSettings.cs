/*
 * Stores a cash drawer Sequence string in a SQLite row keyed by Id; no JSON mapping is declared.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;



namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class CashDrawerSettings : ICashDrawerSettings
    {

        [Column("id")]
        [PrimaryKey]
        public int Id { get; set; }
        [Column("sequence")]
        public string Sequence { get; set; }
        
    }
}
