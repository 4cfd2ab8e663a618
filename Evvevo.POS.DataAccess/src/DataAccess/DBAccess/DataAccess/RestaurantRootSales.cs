namespace Evvevo.POS.DataAccess.DBAccess.DataAccess
{
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// Represents a Restaurant Root sales
    /// </summary>
    public class RestaurantRootSales
    {
        /// <summary>
        /// Gets or sets the restaurant sales.
        /// </summary>
        [JsonProperty("Sales")]
        public IEnumerable<RestaurantSale> Sales { get; set; }
    }
}
