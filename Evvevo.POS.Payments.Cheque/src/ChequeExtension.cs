/*
 * Describes cheque payments as a payment extension. It reports a fixed category, name and
 * identifier, and creates a new cheque payment for each wrapped payment it is given.
 */
using System;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.Cheque.Model;
using Evvevo.POS.Core.Domain.Models;
using System.Globalization;
namespace Evvevo.POS.Payments.Cheque
{
    public class ChequeExtension : PaymentExtensionBase
    {
        public override string CategoryName
        {
            get { return "Payments"; }
        }

        /// <summary>
        /// Read from the payment model, so the extension and its payments use one shared
        /// identifier.
        /// </summary>
        public override Guid UID
        {
            get { return ChequePayment.ChequeExtensionUID; }
        }

        public override string Name
        {
            get { return "Cheque"; }
        }

        public override string UniqueName
        {
            get { return "Cheque"; }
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

        /// <summary>
        /// Each call makes a new GUID in "N" format (32 hex digits, no hyphens) as the payment's
        /// identifier and passes the extension name along.
        /// </summary>
        public override Evvevo.POS.Core.Extension.PaymentBase BuildNew(PaymentWrapper payment)
        {
            return new ChequePayment(payment, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
