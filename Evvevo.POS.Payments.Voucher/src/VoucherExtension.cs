namespace Evvevo.POS.Payments.Voucher
{
    using System;
    using System.Globalization;
    using Extension = Core.Extension;
    using Model;

    /// <summary>
    /// Defines VoucherExtension
    /// </summary>
    public class VoucherExtension : Extension.PaymentExtensionBase
    {
        /// <summary>
        /// Gets the card group name which will be used in the POS settings
        /// </summary>
        public override string CategoryName => "Payments";

        /// <summary>
        /// Gets the UID of the voucher
        /// </summary>
        public override Guid UID
        {
            get
            {
                // The identity comes from VoucherPayment's constant, so the extension and the
                // payments it builds report the same UID.
                return VoucherPayment.VoucherExtensionUID;
            }
        }

        /// <summary>
        /// Gets the name to be displayed on the Side Console
        /// </summary>
        public override string Name => Core.Properties.Resources.PaymentExtension_Voucher;

        /// <summary>
        /// Gets the unique name for the voucher payment extension
        /// </summary>
        public override string UniqueName => "Voucher";

        /// <summary>
        /// Gets the Evvevo reference
        /// </summary>
        public override string Author => "Evvevo";

        /// <summary>
        /// Gets the description of the Voucher Payment Extension
        /// </summary>
        public override string Description => string.Empty;

        /// <summary>
        /// Gets the  extension's data provider
        /// </summary>
        public override object DataProvider => null;

        /// <summary>
        /// The new Voucher Payment Instance
        /// </summary>
        /// <param name="payment">The payment object</param>
        /// <returns>The voucher payment instance</returns>
        public override Core.Extension.PaymentBase BuildNew(Core.Domain.Models.PaymentWrapper payment)
        {
            // Each call gets a new GUID, so no two payments built here share a reference. The "N"
            // format gives 32 hex digits with no hyphens, and the invariant culture keeps that
            // text the same on any machine locale.
            return new VoucherPayment(payment, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), this.Name);
        }
    }
}
