/*
 * Groups what a login returns: an active session count, a registration number, a list of login
 * locations and one organization record. None of these classes carry serialization attributes, so
 * any mapping relies on the property names exactly as written.
 */
using Evvevo.POS.Core.Domain.Interfaces;

using System;
using System.Collections.Generic;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	public class LoginInfo
	{
		public int ActiveSessionCount { get; set; }
		public string UserRegistrationNumber { get; set; }
		/// <summary>
		/// The property shares its name with the LoginLocation class but holds a list of them.
		/// </summary>
		public List<LoginLocation> LoginLocation { get; set; }
		public LoginOrganization Organization { get; set; }
	}
	/// <summary>
	/// Each location carries both Name and LocationName alongside its numeric Id.
	/// </summary>
	public class LoginLocation
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public string LocationName { get; set; }
	}
	/// <summary>
	/// Counters such as TotalNodes/UsedNodes, TotalUsers/UsedUsers, UsedLocations and ExpiryDays
	/// are ints, while ExpiryDate, Offset, FiscalYear and ClearDataCount stay strings that callers
	/// must parse themselves.
	/// </summary>
	public class LoginOrganization
	{
		public string Name { get; set; }
		public string CurrencySymbol { get; set; }
		public string FiscalYear { get; set; }
		public string CountryName { get; set; }
		public string Version { get; set; }
		public string Offset { get; set; }
		public string TimeZone { get; set; }
		public string Language { get; set; }
		public int QtyDecimal { get; set; }
		public string DateFormat { get; set; }
		public string CurrencyFormat { get; set; }
		public string ClearDataCount { get; set; }
		public string StartUp { get; set; }
		public string CustomerId { get; set; }
		public int TotalNodes { get; set; }
		public int TotalUsers { get; set; }
		public int UsedLocations { get; set; }
		public string WebAppVersion { get; set; }
		public int UsedNodes { get; set; }
		public int UsedUsers { get; set; }
		public int ExpiryDays { get; set; }
		public string ExpiryDate { get; set; }
		public string OrderId { get; set; }
		public string ProductCode { get; set; }
		public string InstallType { get; set; }
		public string Plan { get; set; }
	}
}
