namespace Evvevo.POS.Payments.ThirdPartyFinance
{
    using Core.Domain.Models;
    using Core.Extension;
    using Evvevo.POS.Payments.ThirdPartyFinance.Model;
    using System;
    using System.Globalization;

    /// <summary>
    /// Implement payment extension
    /// </summary>
    /// <seealso cref="PaymentExtensionBase" />
    public class ThirdPartyFinanceExtension : PaymentExtensionBase
    {
        /// <summary>
        /// Gets the name of the category.
        /// </summary>
        public override string CategoryName => "Payments";

        /// <summary>
        ///  Gets the Unique id for the Third Party Finance
        /// </summary>
        public override System.Guid UID
        {
            get
            {
                // The id comes from the payment model, so the extension and the payments it builds
                // always report the same value.
                return ThirdPartyFinancePayment.ThirdPartyFinanceExtensionUID;
            }
        }

        /// <summary>
        ///  Gets the name of the extension.
        /// </summary>
        public override string Name => "Third Party Finance";

        /// <summary>
        /// Gets the UniqueName.
        /// </summary>
        public override string UniqueName => "ThirdPartyFinance";

        /// <summary>
        /// Gets the author.
        /// </summary>
        public override string Author => "Evvevo";

        /// <summary>
        /// Gets the description.
        /// </summary>
        public override string Description => string.Empty;

        /// <summary>
        /// Gets the data provider.
        /// </summary>
        public override object DataProvider => null;

        /// <summary>
        /// Builds the New.
        /// </summary>
        /// <param name="payment">The payment.</param>
        /// <returns>
        /// The payment object
        /// </returns>
        public override PaymentBase BuildNew(PaymentWrapper payment)
        {
            // Each call builds a new payment record with a fresh reference: a new Guid in "N"
            // format, 32 hex digits with no hyphens or braces. The invariant culture keeps the
            // text the same on every till locale. Name is passed as the payment's label, so
            // renaming the extension changes that label on new records.
            return new ThirdPartyFinancePayment(payment, System.Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }
    }
}
