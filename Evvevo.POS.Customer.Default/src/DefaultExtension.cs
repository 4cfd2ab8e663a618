using System;
using System.Globalization;
using Evvevo.POS.Core.Extension;
using Model = Evvevo.POS.Customer.Default.Model;

namespace Evvevo.POS.Customer.Default
{
    /// <summary>
    /// Provides the default implementation for CustomerExtension.
    /// </summary>
    /// <seealso cref="Evvevo.POS.Core.Extension.CustomerExtensionBase" />
    public class DefaultExtension : CustomerExtensionBase
    {
        /// <summary>
        /// Gets the name of the category.
        /// </summary>
        /// <value>The name of the category.</value>
        public override string CategoryName => "Customers";
        /// <summary>
        /// Gets the unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        public override Guid UID => Model.DefaultCustomer.DefaultExtensionUID;
        /// <summary>
        /// Gets the name of the extension.
        /// </summary>
        /// <value>The name.</value>
        public override string Name => "Default";
        /// <summary>
        /// Gets the name of the author.
        /// </summary>
        /// <value>The name of the author.</value>
        public override string Author => "Evvevo";
        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public override string Description => string.Empty;

        /// <summary>
        /// Gets the data provider instance.
        /// </summary>
        public override object DataProvider { get; }

        /// <summary>
        /// Builds new instance of CustomerBase implementation.
        /// </summary>
        /// <param name="gstStateMasters">The gst state masters.</param>
        /// <param name="customerAttributesVisibility">The customer attributes visibility.</param>
        /// <param name="customerCategories">The customer categories.</param>
        /// <param name="custommerRoutes">The customer custommer routes.</param>
        /// <param name="customerPriceLevel">The customer custommer price levels.</param>
        /// <returns>CustomerBase.</returns>
        public override CustomerBase BuildNew(object gstStateMasters, object customerAttributesVisibility,
                                              object customerCategories, object custommerRoutes, object customerPriceLevel)
            => new Model.DefaultCustomer(gstStateMasters, customerAttributesVisibility, customerCategories,
                                         custommerRoutes, customerPriceLevel, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture),
                                         Name);
    }
}
