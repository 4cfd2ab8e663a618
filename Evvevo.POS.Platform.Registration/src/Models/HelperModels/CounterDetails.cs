/*
 * Maps one page of a paged JSON register listing onto a list of Register objects plus its paging
 * counters, using snake_case keys such as total_records, and exposes them through ICounterDetails.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.CoreHelper.DataBase.Models;

using Newtonsoft.Json;

using System.Collections.Generic;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	[JsonObject]
	public class CounterDetails : ICounterDetails<Register>
	{
		[JsonProperty("registers")]
		public List<Register> Registers { get; set; }
		[JsonProperty("count")]
		public int Count { get; set; }
		[JsonProperty("total_records")]
		public int TotalRecords { get; set; }
		[JsonProperty("current_page")]
		public int CurrentPage { get; set; }
		[JsonProperty("per_page")]
		public int PerPage { get; set; }
		[JsonProperty("total_pages")]
		public int TotalPages { get; set; }
		/// <summary>
		/// The JSON key is has_more_pages, so the singular C# name can change freely as long as
		/// this attribute string stays.
		/// </summary>
		[JsonProperty("has_more_pages")]
		public bool HasMorePage { get; set; }
	}
}
