/*
 * Exposes a restaurant sale-cart kind as an extension, with fixed metadata and a factory method
 * that creates each new cart.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.SaleCart.Restaurant.Model;
using System;
using System.Globalization;

namespace Evvevo.POS.SaleCart.Restaurant
{
    public class RestaurantExtension : SaleCartExtensionBase
    {
        public override string CategoryName { get { return "SaleCarts"; } }

        /// <summary>
        /// The identifier comes from RestaurantSaleCart.RestaurantExtensionUID, so both types refer
        /// to the same value.
        /// </summary>
        public override Guid UID { get { return RestaurantSaleCart.RestaurantExtensionUID; } }

        public override string Name { get { return "Restaurant"; } }

        public override string Author { get { return "Evvevo"; } }

        public override string Description { get { return string.Empty; } }

        public override object DataProvider { get { return null; } }

        public override SaleCartBase BuildNew()
        {
            // Each cart gets a fresh GUID as 32 hex digits without hyphens ("N" format), and
            // carries this extension's Name, "Restaurant".
            return new RestaurantSaleCart(Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }
    }
}
