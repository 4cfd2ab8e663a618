/*
 * Registers EFT as a payment extension, supplying its identity metadata and building a new EFT
 * payment object for each wrapped payment it receives.
 */
using System;
using System.Globalization;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.EFT.Model;

namespace Evvevo.POS.Payments.EFT
{
    public class EFTExtension : PaymentExtensionBase
    {
        public override string CategoryName => "Payments";
        public override Guid UID => Model.EFT.EFTExtensionUID;
        public override string Name => "EFT";
        public override string UniqueName => "EFT";
        public override string Author => "Evvevo";
        public override string Description => string.Empty;
        public override Object DataProvider => null;

        public override PaymentBase BuildNew(PaymentWrapper payment)
        {
            // Each call passes a new GUID formatted with "N" (32 hex digits, no hyphens) and the
            // extension's Name, so every built payment gets a distinct string.
            return new Model.EFT(payment,
                       Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture),
                       Name);
        }
    }
}
