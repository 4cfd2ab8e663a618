/*
 * Describes a sale-cart extension with fixed metadata, and creates DefaultSaleCart instances
 * through BuildNew. Its UID is read from DefaultSaleCart, and each new cart is given this
 * extension's Name.
 */
using System;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.SaleCart.Default.Model;
namespace Evvevo.POS.SaleCart.Default
{
    public class DefaultExtension : SaleCartExtensionBase
    {
        public override string Name
        {
            get
            {
                return "Default";
            }
        }
        public override Guid UID
        {
            get
            {
                // Reads the static value on DefaultSaleCart, so the extension and its carts share
                // one identifier.
                return DefaultSaleCart.DefaultExtensionUID;
            }
        }
        public override string Author
        {
            get
            {
                return "Evvevo";
            }
        }
        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }
        public override string CategoryName
        {
            get
            {
                return "SaleCarts";
            }
        }
        public override object DataProvider
        {
            get
            {
                return null;
            }
        }

        public override SaleCartBase BuildNew()
        {
            // Each call makes a new GUID. The "N" format writes it as 32 hex digits with no
            // hyphens, so every cart gets its own id.
            return new DefaultSaleCart(Guid.NewGuid().ToString("N",System.Globalization.CultureInfo.InvariantCulture) , this.Name);
        }
    }
}
