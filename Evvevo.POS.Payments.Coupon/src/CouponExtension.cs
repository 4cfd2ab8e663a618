/*
 * Declares coupon payments as a payment extension in the "Payments" category, with fixed name,
 * author and identifier values. BuildNew wraps a given payment in a CouponPayment, tagged with a
 * newly generated identifier and this extension's name.
 */
using System;
using Evvevo.POS.Core.Domain.Models;
using System.Globalization;

using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.Coupon.Model;

namespace Evvevo.POS.Payments.Coupon
{
    public class CouponExtension : PaymentExtensionBase
    {
        public override string CategoryName
        {
            get
            {
                return "Payments";
            }
        }

        /// <summary>
        /// Reads the identifier from CouponPayment, so the extension and the payments it builds
        /// share one value.
        /// </summary>
        public override Guid UID
        {
            get
            {
                return CouponPayment.CouponExtensionUID;
            }
        }

        public override string Name
        {
            get
            {
                return "Coupon";
            }
        }

        public override string UniqueName
        {
            get
            {
                return "Coupon";
            }
        }

        public override string Author
        {
            get
            {
                return "Evvevo";
            }
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object DataProvider
        {
            get
            {
                return null;
            }
        }

        public override PaymentBase BuildNew(PaymentWrapper payment)
        {
            // Format "N" gives 32 hex digits without hyphens, and each call draws a new Guid, so
            // two builds from the same wrapper get different identifiers.
            return new CouponPayment(payment, Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
