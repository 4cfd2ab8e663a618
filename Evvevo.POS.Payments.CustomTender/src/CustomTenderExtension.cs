/*
 * Describes a custom tender payment type to the POS extension host through fixed metadata, and
 * builds a new CustomTenderPayment around a given payment wrapper on each BuildNew call.
 */
using System;
using System.Globalization;

using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Payments.CustomTender.Model;

namespace Evvevo.POS.Payments.CustomTender
{
    public class CustomTenderExtension : PaymentExtensionBase
    {
        public override string CategoryName
        {
            get
            {
                return "Payments";
            }
        }

        /// <summary>
        /// Returns the constant defined on CustomTenderPayment, so the extension and its payment
        /// model share one identifier.
        /// </summary>
        public override Guid UID
        {
            get
            {
                return CustomTenderPayment.CardExtensionUID;
            }
        }

        public override string Name
        {
            get
            {
                return Core.Properties.Resources.PaymentExtension_CustomTender;
            }
        }

        /// <summary>
        /// A fixed string that does not change with culture, unlike Name, which is read from
        /// localized resources.
        /// </summary>
        public override string UniqueName
        {
            get
            {
                return "CustomTender";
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

        /// <summary>
        /// Each call creates a fresh Guid in "N" format (32 hex digits, no hyphens, invariant
        /// culture) and passes it, together with the localized Name, to the payment.
        /// </summary>
        public override PaymentBase BuildNew(PaymentWrapper payment)
        {
            return new CustomTenderPayment(payment,
                Guid
                    .NewGuid()
                    .ToString("N", CultureInfo.InvariantCulture),
                Name);
        }
    }
}
