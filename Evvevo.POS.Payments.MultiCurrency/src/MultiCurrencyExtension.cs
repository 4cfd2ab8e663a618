namespace Evvevo.POS.Payments.MultiCurrency
{
    using Evvevo.POS.Core.Extension;
    using Evvevo.POS.Payments.MultiCurrency.Model;
    using System;
    using System.Globalization;

    /// <summary>
    /// Extension for integration with handling multicurrency payment
    /// </summary>
    public class MultiCurrencyExtension : PaymentExtensionBase
    {
        /// <summary>
        /// Gets the extension's category name
        /// </summary>
        public override string CategoryName
        {
            get
            {
                return "Payments";
            }
        }

        /// <summary>
        /// Gets the unique id of the multicurrency extension
        /// </summary>
        public override Guid UID
        {
            get
            {
                // Returns the shared identifier declared on MultiCurrencyPayment, so the extension
                // and the payments it builds report the same id.
                return MultiCurrencyPayment.MultiCurrencyExtensionUID;
            }
        }

        /// <summary>
        /// Gets the extension name
        /// </summary>
        public override string Name
        {
            get
            {
                // The display name comes from the core resources, so it follows the current UI
                // culture; BuildNew also stamps this localized text onto each payment.
                return Core.Properties.Resources.PaymentsExtension_MultiCurrency;
            }
        }

        /// <summary>
        /// Gets the extension unique name
        /// </summary>
        public override string UniqueName
        {
            get
            {
                // Unlike Name, this value is fixed and not localized, so it stays the same across
                // UI languages.
                return "MultiCurrency";
            }
        }

        /// <summary>
        /// Gets the extension author
        /// </summary>
        public override string Author
        {
            get
            {
                return "Evvevo";
            }
        }

        /// <summary>
        /// Gets the extension description
        /// </summary>
        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the extension data provider
        /// </summary>
        public override object DataProvider
        {
            // This extension supplies no data provider, so callers receive null here.
            get { return null; }
        }

        /// <summary>
        /// Override method to create the new MultiCurrencyPayment object with the passed payment details, a new unique key and the extension name
        /// </summary>
        /// <param name="payment">payment details</param>
        /// <returns>MultiCurrencyPayment extension object</returns>
        public override PaymentBase BuildNew(Core.Domain.Models.PaymentWrapper payment)
        {
            // Each payment gets its own key: "N" format gives 32 hex digits with no hyphens or
            // braces, and the invariant culture keeps the text independent of the machine's locale
            // settings.
            return new MultiCurrencyPayment(payment, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }
    }
}
