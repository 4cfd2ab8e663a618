using Evvevo.POS.Core.Domain.Interfaces;

using Newtonsoft.Json;

using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
	/// <summary>
	/// Represents the result that returned from the getState Service
	/// </summary>
	[JsonObject]
	public class StateDetails : IStateDetails<State>
	{
		/// <summary>
		/// Gets or sets the list of State from the result of the StateDetails service
		/// </summary>
		[JsonProperty("states")]
		public List<State> StateList { get; set; }
	}

	/// <summary>
	/// Represents the State details fetched from the StateDetails service
	/// </summary>
	[JsonObject]
	public class State : IState
	{

		/// <summary>
		/// State code as returned by the state service.
		/// </summary>
		[JsonProperty("code")]
		public string Code { get; set; }
		/// <summary>
		/// Display name of the state.
		/// </summary>
		[JsonProperty("name")]
		public string Name { get; set; }
	}
}
