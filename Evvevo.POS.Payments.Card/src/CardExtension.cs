using System;
using System.Globalization;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.Card.Model;

namespace Evvevo.POS.Payments.Card
{
    /// <summary>
    /// Describes the card payment option to the payment extension framework with fixed metadata and
    /// creates card payments on request.
    /// </summary>
    public class CardExtension : PaymentExtensionBase
    {
        #region Overrides

        public override string CategoryName
        {
            get { return "Payments"; }
        }

        public override Guid UID
        {
            // Reuses the identifier defined on CardPayment, so the extension and the payments it
            // builds share one value.
            get { return CardPayment.CardExtensionUID; }
        }

        public override string Name
        {
            get { return Evvevo.POS.Core.Properties.Resources.PaymentExtension_Card; }
        }

        public override string UniqueName
        {
            get { return "Card"; }
        }

        public override string Author
        {
            get { return "Evvevo"; }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override object DataProvider
        {
            get { return null; }      
        }
        public override PaymentBase BuildNew(PaymentWrapper payment)
        {
            // Each call gets a fresh identifier: format "N" gives 32 hex digits with no hyphens,
            // and invariant culture keeps it locale-independent; the localized Name is passed
            // along.
            return new CardPayment(payment, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name)
            { };
        }
        #endregion
    }
}
