/*
 * Exposes the lubricant sale cart as an extension in the "SaleCarts" category, with fixed
 * descriptive metadata, and builds a new cart each time one is requested.
 */
using System;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.SaleCart.Lubricant.Model;
using System.Globalization;

namespace Evvevo.POS.SaleCart.Lubricant
{
   public class LubricantExtension:SaleCartExtensionBase
    {
        public override string CategoryName
        {
            get
            {
                return "SaleCarts";
            }
        }

        public override Guid UID
        {
            get
            {
                // Taken from the cart class, so the extension and the cart type read the
                // identifier from one place.
                return LubricantSaleCart.LubricantExtensionUID;
            }
        }

        public override string Name
        {
            get
            {
                return "Lubricant";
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
                return String.Empty;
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
            // Each call makes a new cart whose id is a fresh Guid written as 32 hex digits with no
            // hyphens ("N" format), and passes this extension's Name, "Lubricant", along with it.
            return new LubricantSaleCart(Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
