/*
 * Stores auto-numbered rows in SQLite, each holding a previous login time as text.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class AnalyticsRealm : IAnalyticsRealm
    {
        [PrimaryKey, AutoIncrement, Column("autoId")]
        public int AutoId { get; set; }
        [Column("previousLoginTime")]
        public string PreviousLoginTime { get; set; }
    }
}
