/*
 * Wraps a PaymentLibraryInstance for a SalesViewModel. The constructor builds the instance from
 * the sales model, its cart segment and page flags, attaches a client bridge and a bill-grid
 * adapter, and then calls AssignPaymentClientElements. The two read-only properties pass straight
 * through to the instance, so they follow it if PaymentLibraryInstance is replaced.
 */
using Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge;
using Evvevo.POS.Platform.Payment;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class PaymentViewModel : ViewModelBase<SalesViewModel>
    {
        public PaymentViewModel(SalesViewModel model, bool beforeLoginCreation = false)
            : base(model)
        {
            // beforeLoginCreation defaults to false; the return-page and receipt-page flags are
            // passed as bool values read at this moment.
            PaymentLibraryInstance = new PaymentLibraryInstance(model, model.CartSegment, beforeLoginCreation, model.IsSaleReturnPage, model.IsReceiptPage);
            PaymentLibraryInstance.PaymentToClientBridge = new PaymentClientLibrary(Model);
            PaymentLibraryInstance.BillGridModelItems = new BillGridModelLibrary(Model);
            // This runs last, after both adapters have been assigned on the instance.
            PaymentLibraryInstance.AssignPaymentClientElements();
        }
        public PaymentLibraryInstance PaymentLibraryInstance { get;set; }
        public PaymentLibViewModel PaymentLibViewModel { get {  return PaymentLibraryInstance.PaymentLibViewModel; } }
        public Core.LibraryHelper.IPaymentLibrary PaymentLibraryAccess { get { return PaymentLibraryInstance.PaymentLibraryAccess; } }
    }
}
