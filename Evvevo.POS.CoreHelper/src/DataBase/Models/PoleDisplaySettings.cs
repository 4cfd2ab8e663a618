/*
 * Stores one pole display setting row in SQLite only, since it carries no JSON attributes.
 */
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class PoleDisplaySettings : Evvevo.POS.Core.Domain.Interfaces.IPoleDisplaySettings
    {
        [Column("id"), PrimaryKey]
        public int Id { get; set; }

        [Column("displayCurrencySymbol")]
        public bool DisplayCurrencySymbol { get; set; }
    }
}
