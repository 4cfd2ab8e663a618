/*
 * Maps an audit header, naming the user, register, dates, type and customer, to a SQLite row and
 * to JSON.
 */
using System;
using System.Collections.Generic;
using Evvevo.POS.Core.Domain.Interfaces;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
	[JsonObject]
    public class ClientAudit: IClientAudit<AuditDetail>
	{
        [JsonProperty("id"), Column("id"), PrimaryKey]
        public int Id { get; set; }

        [JsonProperty("userName"), Column("userName")]
        public string UserName { get; set; }

        [JsonProperty("registerName"), Column("registerName")]
        public string RegisterName { get; set; }

        [JsonProperty("tranDate"), Column("tranDate")]
        public string TranDate { get; set; }

        [JsonProperty("invoiceDate"), Column("invoiceDate")]
        public string InvoiceDate { get; set; }

        [JsonProperty("type"), Column("type")]
        public string Type { get; set; }

        [JsonProperty("customerId"), Column("customerId")]
        public long CustomerId { get; set; }

        /// <summary>
        /// The column is named ClientUID but the JSON key is clientUID, so renaming one leaves the
        /// other unchanged.
        /// </summary>
        [JsonProperty("clientUID"), Column("ClientUID")]
        public string ClientUID { get; set; }

        /// <summary>
        /// The OneToMany attribute keeps this list out of the table's columns. SQLiteNetExtensions'
        /// WithChildren calls load, insert and delete the AuditDetail rows whose AuditId matches
        /// this Id.
        /// </summary>
        [JsonProperty("details"), Column("details"), OneToMany(CascadeOperations = CascadeOperation.All)]
        public List<AuditDetail> Details { get; set; }
    }
}
