/*
 * Stages a job order can be in, stored as fixed integer codes. Most members carry a Description
 * attribute with display text, which code can read through System.ComponentModel in place of the
 * member name. The codes are persisted or exchanged as numbers, so renumbering or reordering
 * members changes what existing values mean. Values 1 to 19 form one contiguous run and a second
 * run starts at 50.
 */
using System.ComponentModel;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public enum JobOrderStaus
    {
        [Description("Job Order Raised in Store")]
        JobOrderReceivedFromStore = 1,
        [Description("Frame Request for Outlet")]
        FrameRequestForOutlet = 2,
        [Description("Frame Request for Outlet - Approved")]
        FrameRequestForOutletApproved = 3,
        [Description("Frame Request for Outlet - Rejected")]
        FrameRequestForOutletRejected = 4,
        [Description("Frame received in good condition")]
        FrameReceivedInGoodCondition = 5,
        [Description("Lens Stock Requested")]
        LensStockRequested = 6,
        [Description("Lens Stock issued")]
        LemsStockIssued = 7,
        [Description("Lens Ordering")]
        LensOrdering = 8,
        [Description("Lens received in good condition")]
        LensReceivedInGoodCondition = 9,
        [Description("Purchase QC Passed")]
        PurchaseQcPassed = 10,
        [Description("Purchase QC Rejected")]
        PurchaseQcRejected = 11,
        [Description("Ready for Fitting")]
        ReadyForFitting = 12,
        [Description("Fitment In-House")]
        FitmentInHouse = 13,
        [Description("Fitment Outside")]
        FitmentOutside = 14,
        [Description("Fitment Done")]
        FitmentDone = 15,
        [Description("Fitment QC Passed")]
        FitmentQcPassed = 16,
        [Description("Frame Request to WH for Lab")]
        FrameRequestToWhForLab = 17,
        [Description("Lens Ordering for Lab")]
        LensOrderingForLab = 18,
        [Description("Dispatch done")]
        ReadyToDispatch = 19,
        /// <summary>
        /// The numbering jumps from 19 to 50 here, so any range check that treats codes 1 to 19 as
        /// one group never includes this member or the ones after it.
        /// </summary>
        [Description("Product got received for against the order")]       
        JobOrderRecived = 50,
        /// <summary>
        /// Members from here to the end have no Description attribute, so a Description lookup
        /// finds nothing for them.
        /// </summary>
        Called = 51,
        Delivered = 52,
        CustomerNotified = 53,
        Ready = 54,
        CustomerPickup = 55,
    }
}
