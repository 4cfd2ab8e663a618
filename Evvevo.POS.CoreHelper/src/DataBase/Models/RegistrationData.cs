/*
 * Stores a registration record in SQLite: contact details, company and location identifiers,
 * install type, and four related objects linked one-to-one. Through SQLiteNetExtensions those
 * related objects are not columns of this table. The cascade setting makes the with-children
 * insert and read calls write and load them together with this record.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class RegistrationData : IRegistrationData<StoreUrl, DemoUrl, Register, Location>
    {
        [Column("mobileNumber")]
        public string MobileNumber { get; set; }

        [Column("emailId")]
        public string EmailId { get; set; }

        /// <summary>
        /// The relationship attribute derives from sqlite-net's Ignore, so the Column name here
        /// creates no column. The object is saved and loaded only by the cascade calls, and a plain
        /// Insert or Get leaves it out.
        /// </summary>
        [Column("storeUrl")]
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public StoreUrl StoreUrl { get; set; }

        [Column("demoUrl")]
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public DemoUrl DemoUrl { get; set; }

        [Column("register")]
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Register Register { get; set; }

        [Column("webReporterExtension")]
        public string WebReporterExtension { get; set; }
        
        [Column("installationType")]
        public string InstallationType { get; set; }

        [Column("customerId")]
        public string CustomerId { get; set; }

        [Column("location")]
        [OneToOne(CascadeOperations = CascadeOperation.All)]
        public Location Location { get; set; }

        /// <summary>
        /// Not auto-incremented, so callers assign the key.
        /// </summary>
        [PrimaryKey]
        [Column("id")]
        public int Id { get; set; }

        [Column("IsEvaluationUser")]
        public bool IsEvaluationUser { get; set; }

        /// <summary>
        /// The enum is stored as its integer value by default.
        /// </summary>
        [Column("installedAs")]
        public InstalledAsType InstalledAs { get; set; }

        [Column("locationId")]
        public long LocationId { get; set; }

        [Column("baseProductName")]
        public string BaseProductName { get; set; }

        [Column("companyId")]
        public long CompanyId { get; set; }

        [Column("companyName")]
        public string CompanyName { get; set; }

        [Column("locationName")]
        public string LocationName { get; set; }

        [Column("sessionIdFromRegister")]
        public long SessionIdFromRegister { get; set; }
    }
}
