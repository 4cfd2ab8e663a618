/*
 * Supplies insurance claim payments to the payment extension system. Fixed properties identify the
 * extension, and the display name is read from shared resources. BuildNew wraps each incoming
 * payment in an InsuranceClaimPayment, and UID reuses that class's identifier.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.InsuranceClaim.Model;
using System;
using System.Globalization;

namespace Evvevo.POS.Payments.InsuranceClaim
{
    public class InsuranceClaimExtension : PaymentExtensionBase
    {
        public override string CategoryName
        {
            get => "Payments";
        }

        public override Guid UID 
        { 
            get => InsuranceClaimPayment.InsuranceClaimExtensionUID; 
        }

        public override string Name 
        {
            get 
            {
                return Core.Properties.Resources.PaymentsExtension_InsuranceClaim;
            }
        }

        public override string UniqueName { get => "Insurance Claim"; }
        public override string Author { get => "Evvevo"; }
        public override string Description { get => string.Empty; }
        public override object DataProvider { get => null; }

        public override PaymentBase BuildNew(PaymentWrapper payment)
        {
            // Every call gets a new id of 32 hex digits without hyphens, so payments built from
            // the same wrapper still get distinct ids.
            return new InsuranceClaimPayment(payment, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
