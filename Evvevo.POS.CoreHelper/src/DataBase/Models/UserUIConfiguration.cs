/*
 * Persists per-user UI layout in SQLite, one row per UserId, since that caller-assigned key has no
 * auto-increment.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using Evvevo.POS.Core.Domain.Interfaces;

    using SQLite;

    public class UserUIConfiguration : IUserUIConfiguration
    {
        [PrimaryKey]
        [Column("userId")]
        public long UserId { get; set; }

        [Column("gridSplitterWidth")]
        public double GridSplitterWidth { get; set; }
    }
}
