/*
 * Registers the optical sale cart as an extension in the "SaleCarts" category, sharing the cart's
 * default UID, and builds new carts on request.
 */
using System;

using Evvevo.POS.Core.Extension;
using Evvevo.POS.SaleCart.Optical.Model;

namespace Evvevo.POS.SaleCart.Optical
{
    public class OpticalExtension : SaleCartExtensionBase
    {
        public override string CategoryName => "SaleCarts";

        public override Guid UID => OpticalSaleCart.DefaultExtensionUID;

        public override string Name => "Optical";

        public override string Author => "Evvevo";

        public override string Description => String.Empty;

        public override object DataProvider => null;

        public override SaleCartBase BuildNew()
        {
            // The "N" format yields 32 hex digits without hyphens; the extension's Name becomes
            // the cart's second argument.
            return new OpticalSaleCart(Guid.NewGuid().ToString("N"), Name);
        }
    }
}
