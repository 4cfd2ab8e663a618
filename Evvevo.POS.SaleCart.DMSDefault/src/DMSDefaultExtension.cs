/*
 * Describes a sale cart extension with fixed metadata and builds each new DMSDefaultSaleCart with
 * a fresh identifier and the extension's name.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.SaleCart.DMSDefault.Model;
using System;
using System.Globalization;

namespace Evvevo.POS.SaleCart.DMSDefault
{
    public class DMSDefaultExtension : SaleCartExtensionBase
    {
        public override Guid UID
        {
            // The UID comes from a static value on the cart type rather than being generated here.
            get { return DMSDefaultSaleCart.DMSDefaultExtensionUID; }
        }

        public override string CategoryName => "SaleCarts";
        public override object DataProvider => null;
        public override string Name => "DMSDefault";
        public override string Author => "Evvevo";
        public override string Description => string.Empty;

        public override SaleCartBase BuildNew()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call yields a new id;
            // Name passes "DMSDefault".
            return new DMSDefaultSaleCart(Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
