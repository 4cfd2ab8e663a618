/*
 * Adds a DlExpiryDate check in front of DistributionVertical's customer validation; every other
 * answer is inherited unchanged.
 */
using Evvevo.POS.Core.Domain.Interfaces;
using System;
using Evvevo.POS.Core;
using System.Globalization;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class PharmaDistributionVertical : DistributionVertical
    {
        public override bool PreCustomerAddValidations(ICustomer customer, out string validationMessage)
        {

            // The setting is read first, so when it is off the date is never parsed. A blank date,
            // or one not in dd/MM/yyyy form, also skips the check.
            if (AppSettings.WebReporter.GetConfigBoolValues(true, "DLEXPIRYBLOCK") &&
                DateTime.TryParseExact(customer.DlExpiryDate, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dlExpiryDate))
            {
                // The parsed date is midnight, so a DlExpiryDate equal to today already fails
                // against DateTime.Now.
                if (dlExpiryDate < DateTime.Now)
                {
                    validationMessage = string.Format(CultureInfo.CurrentCulture, Evvevo.POS.Core.Properties.Resources.CustomerDlDateExpired, dlExpiryDate.ToString("dd MMMM yyyy", CultureInfo.CurrentCulture));
                    return false;
                }
            }

            return base.PreCustomerAddValidations(customer, out validationMessage);
        }
    }

}
