/*
 * Classifies a customer's registration. Only the first nine members have display text in a
 * Description attribute. Regular is 0 and is the default.
 */
using System.ComponentModel;

namespace Evvevo.POS.Core.Domain.Models
{
    /// <summary>
    /// Members take implicit values from 0 in order. Description holds the text shown to the user.
    /// </summary>
    public enum CustomerRegType
    {
        [Description("Registered Business - Regular")]
        Regular,
        [Description("Registered Business - Composition")]
        Composite,
        [Description("UnRegistered Business")]
        UnRegistered,
        [Description("Consumer")]
        Consumer,
        [Description("Overseas")]
        Overseas,
        [Description("Special Economic Zone")]
        SpecialEconomicZone,
        [Description("Deemed Export")]
        DeemedExport,
        [Description("Tax Deductor")]
        TaxDeductor,
        [Description("SEZ Developer")]
        SEZDeveloper,
        /// <summary>
        /// From Address onward members have no Description and number 9 upward in order, so Address
        /// is 9 and UnRegisterHospital is 26. Inserting any member above them shifts these values.
        /// </summary>
        Address,
        ATTRIBUTE,
        BANGLADESH,
        BHUTAN,
        Charges,
        ExemptedRegister,
        GSTIN,
        Interstate,
        JK,
        NEPAL,
        /// <summary>
        /// NONE is 19, not 0, so an unset value reads as Regular and not as NONE.
        /// </summary>
        NONE,
        PAN,
        PARTIALLY_REGISTERED,
        Register,
        RegisteredButTemporary,
        TourisTempVisitor,
        UnRegisteredComp,
        UnRegisterHospital
    }
}
