/*
 * Persists application-wide settings as SQLite rows: an application-tour flag and an API migration
 * version, keyed by a caller-assigned Id.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    using Evvevo.POS.Core.Domain.Interfaces;

    using SQLite;
    public class ApplicationProperties : IApplicationProperties
    {
        [PrimaryKey]
        [Column("id")]
        public int Id { get; set; }

        [Column("showApplicationTour")]
        public bool ShowApplicationTour { get; set; }

        [Column("apiMigrationVersion")]
        public int ApiMigrationVersion { get; set; }
    }
}
