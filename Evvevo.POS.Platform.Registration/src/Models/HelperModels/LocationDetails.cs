using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.CoreHelper.DataBase.Models;

using System.Collections.Generic;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	/// <summary>
	/// Paged list of Location records with the same counters as CounterDetails, but without JSON
	/// attributes, so a serializer uses the property names as they stand.
	/// </summary>
	public class LocationDetails : ILocationDetails<Location>
	{
		public List<Location> Locations { get; set; }

		public int Count { get; set; }
		public int TotalRecords { get; set; }
		public int CurrentPage { get; set; }
		public int PerPage { get; set; }
		public int TotalPages { get; set; }
		public bool HasMorePage { get; set; }
	}
}
