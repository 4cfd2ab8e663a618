/*
 * Describes a pharmacy sale cart as an extension, with fixed metadata under the "SaleCarts"
 * category, and creates new carts of that kind on request.
 */
#region Namespace

using Evvevo.POS.Core.Extension;
using Evvevo.POS.SaleCart.Pharmacy.Model;
using System;
using System.Globalization;

#endregion Namespace

namespace Evvevo.POS.SaleCart.Pharmacy
{
    /// <summary>
    /// The UID comes from the constant on PharmacySaleCart, so the extension and its carts share
    /// one identifier.
    /// </summary>
    public class PharmacyExtension : SaleCartExtensionBase
    {
        #region Properties
        /// <summary>
        /// Extension Category Name
        /// </summary>
        public override string CategoryName { get => "SaleCarts"; }

        /// <summary>
        /// Extension UID
        /// </summary>
        public override Guid UID { get { return PharmacySaleCart.PharmacyExtensionUID; } }

        /// <summary>
        /// Extension Name
        /// </summary>
        public override string Name => "Pharmacy";

        /// <summary>
        /// Extension Author
        /// </summary>
        public override string Author => "Evvevo";

        /// <summary>
        /// Extension Description
        /// </summary>
        public override string Description => string.Empty;

        /// <summary>
        /// Extension DataProvider
        /// </summary>
        public override object DataProvider => null;

        #endregion Properties

        #region InheritedMethods

        /// <summary>
        /// Each call returns a separate cart with its own freshly generated id.
        /// </summary>
        public override SaleCartBase BuildNew()
        {
            // The "N" format gives 32 hex digits with no hyphens, and the cart is labelled with
            // this extension's Name.
            return new PharmacySaleCart(Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }

        #endregion InheritedMethods
    }
}
