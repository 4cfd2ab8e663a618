/*
 * Holds one prescription detail line for a customer as a SQLite row and a JSON object, with the
 * same name for each column and its JSON key. No property is marked as primary key, so a table
 * built from this class has no key.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Newtonsoft.Json;
using SQLite;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    [JsonObject]
    public class OptPrescriptionDtl : IOptPrescriptionDtl
    {
	    /// <summary>
	    /// CustCode and ReferenceNo are the only integer fields, so Newtonsoft throws when their
	    /// JSON value cannot convert to an int.
	    /// </summary>
	    [Column("custCode")]
	    [JsonProperty("custCode")]
	    public int CustCode	{ get; set;}

	    [Column("referenceName")]
	    [JsonProperty("referenceName")]
	    public string ReferenceName { get; set;}

	    [Column("referenceNo")]
	    [JsonProperty("referenceNo")]
	    public int ReferenceNo { get; set;}

	    [Column("lenses")]
	    [JsonProperty("lenses")]
	    public string Lenses    { get; set;}

	    /// <summary>
	    /// Svkry is the only property whose C# name differs from its column and JSON key, so
	    /// queries and payloads must use SV_KRY.
	    /// </summary>
	    [Column("SV_KRY")]
	    [JsonProperty("SV_KRY")]
	    public string Svkry     { get; set;}

	    /// <summary>
	    /// This and the measurement fields after it are strings, so values are stored exactly as
	    /// received and callers must parse them before any numeric use.
	    /// </summary>
	    [Column("sph")]
	    [JsonProperty("sph")]
	    public string Sph       { get; set;}

	    [Column("cyl")]
	    [JsonProperty("cyl")]
	    public string Cyl       { get; set;}

	    [Column("axis")]
	    [JsonProperty("axis")]
	    public string Axis      { get; set;}

	    [Column("addi")]
	    [JsonProperty("addi")]
	    public string Addi      { get; set;}

	    [Column("pd")]
	    [JsonProperty("pd")]
	    public string Pd        { get; set;}

	    [Column("va")]
	    [JsonProperty("va")]
	    public string Va        { get; set;}

	    [Column("prism")]
	    [JsonProperty("prism")]
	    public string Prism     { get; set;}

	    [Column("fh")]
	    [JsonProperty("fh")]
	    public string Fh        { get; set;}

	    [Column("us")]
	    [JsonProperty("us")]
	    public string Us        { get; set;}

	    [Column("lensdia")]
	    [JsonProperty("lensdia")]
	    public string Lensdia   { get; set;}

	    [Column("bc")]
	    [JsonProperty("bc")]
	    public string Bc        { get; set;}
	}
}
