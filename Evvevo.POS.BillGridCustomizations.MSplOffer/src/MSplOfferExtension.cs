#region Using Directives
using System;
using Evvevo.POS.BillGridCustomizations.MSplOffer.Model;
using Evvevo.POS.Core.Extension;
#endregion Using Directives

namespace Evvevo.POS.BillGridCustomizations.MSplOffer
{
    /// <summary>
    /// Manual Special Offer Extension
    /// </summary>
    public class MSplOfferExtension : BillGridCustomizationExtensionBase
    {
        public override string CategoryName
        {
            get { return "BillGridCustomization"; }
        }

        /// <summary>
        /// UID
        /// </summary>
        public override Guid UID
        {
            get
            {
                // The extension's UID is the customization's static identifier, so both always
                // report the same value.
                return MSplOfferCustomization.MSplOfferCustomizationExtensionUID;
            }
        }

        /// <summary>
        /// Unique Name
        /// </summary>
        public override string UniqueName
        {
            // Stays fixed because the extension registers under this name, unlike the display
            // name.
            get { return "ManualSpecialOffer"; }
        }

        /// <summary>
        /// Name - Gets display in UI
        /// </summary>
        public override string Name
        {
            get { return "Special Offer"; }
        }

        /// <summary>
        /// Author
        /// </summary>
        public override string Author
        {
            get { return "Evvevo"; }
        }

        /// <summary>
        /// Description
        /// </summary>
        public override string Description
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Data Provider
        /// </summary>
        public override object DataProvider
        {
            // No data provider is supplied; callers receive null here.
            get { return null; }
        }

        /// <summary>
        /// Builds a new instance
        /// </summary>
        public override BillGridCustomizationBase BuildNew(object product)
        {
            // Each call gets a fresh identifier, so two customizations built for the same product
            // never share one. Format "N" gives 32 hex digits with no hyphens or braces, and the
            // invariant culture keeps that text the same on every machine locale.
            return new MSplOfferCustomization(product, Guid.NewGuid().ToString("N", System.Globalization.CultureInfo.InvariantCulture), Name);
        }
    }
}
