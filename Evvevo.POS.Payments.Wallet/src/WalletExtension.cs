/*
 * Defines the wallet payment method for the point-of-sale extension system. Fixed metadata
 * properties identify it, and BuildNew creates each payment. The UID is taken from WalletPayment,
 * so the extension and its payments share one identifier.
 */
using System;
using System.Globalization;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Payments.Wallet.Model;

namespace Evvevo.POS.Payments.Wallet
{
    public class WalletExtension : PaymentExtensionBase
    {
        public override string CategoryName
        {
            get
            {
                return "Payments";
            }
        }

        public override Guid UID
        {
            get { return WalletPayment.WalletExtensionUID; }
        }

        public override string Name
        {
            get { return Resources.PaymentExtension_Wallet; }
        }

        public override string UniqueName
        {
            get { return "Wallet"; }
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

        public override PaymentBase BuildNew(PaymentWrapper paymentWrapper)
        {
            // Each call gets a fresh identifier in "N" format: 32 hex digits with no hyphens. The
            // new payment also receives the localized display Name.
            return new WalletPayment(paymentWrapper, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
