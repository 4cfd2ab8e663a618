using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    /// <summary>
    /// The sync_meta table: per synced class (the sync meta's class name), the time it was last
    /// synced. The sync engine clears it with the resource stamp when it fetches a table anew.
    /// </summary>
    [Table("sync_meta")]
    public class SyncMetaDetail
    {
        [PrimaryKey]
        [Column("ClassName")]
        public string ClassName { get; set; }

        [Column("LastSyncDateTime")]
        public string LastSyncDateTime { get; set; }
    }
}
