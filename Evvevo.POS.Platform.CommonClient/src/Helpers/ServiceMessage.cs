using SQLite;

namespace Evvevo.POS.Platform.CommonClient
{
    /// <summary>
    /// A row of the message service's database: the latest word from the server for this
    /// register, e.g. "block" (stop billing, with Message as the reason) or "Ordered" (a new
    /// online order, OrderId).
    /// </summary>
    public class ServiceMessage
    {
        [PrimaryKey, AutoIncrement, Column("id")]
        public long Id { get; set; }

        [Column("orderId")]
        public long OrderId { get; set; }

        [Column("status")]
        public string Status { get; set; }

        [Column("message")]
        public string Message { get; set; }
    }
}
