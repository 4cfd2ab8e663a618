/*
 * Builds the payment pieces for one screen and holds them together. The constructor creates the
 * payment view model from the given page model and cart segment and gives that view model a link
 * back to this instance. It then wraps the view model in a PaymentLibraryAccess. The bridge and
 * bill-grid properties start unset and are left for callers to assign. AssignPaymentClientElements
 * fills the button key labels from shortcut bindings, which it looks up with the view model's sync
 * engine.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.Payment.Helpers;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.Payment
{
    public class PaymentLibraryInstance
    {
        public PaymentLibraryAccess PaymentLibraryAccess { get; set; }
         public IPaymentToClientBridge PaymentToClientBridge { get; set; }
         public IBillGridModelItems BillGridModelItems { get; set; }
        public PaymentLibViewModel PaymentLibViewModel { get; set; }
        
        public PaymentLibraryInstance(ViewModelBase model, CartSegment cartSegment, bool beforeLoginCreation = false, 
            bool isSaleReturnPage = false, bool isReceiptsPage=false)
        {            
            PaymentLibViewModel = new PaymentLibViewModel(model, cartSegment, beforeLoginCreation, isSaleReturnPage, isReceiptsPage);
            PaymentLibViewModel.PaymentLibraryInstance = this;
            PaymentLibraryAccess = new PaymentLibraryAccess(PaymentLibViewModel);
        }
                
        public void AssignPaymentClientElements()
        {
            // When the otherPayments key is null or empty, the label takes that same value;
            // otherwise the key is wrapped, so F5 gives " [F5]". The key is looked up again for
            // each use, up to twice here.
            PaymentLibViewModel.PaymentKey = string.IsNullOrEmpty(ShortcutBindings.GetKey(PaymentLibViewModel.SyncEngine, "otherPayments")) ?
                                        ShortcutBindings.GetKey(PaymentLibViewModel.SyncEngine, "otherPayments") : " [" + ShortcutBindings.GetKey(PaymentLibViewModel.SyncEngine, "otherPayments") + "]";
            // Uses the same format for saveOrder, except that a null or empty key gives
            // string.Empty.
            PaymentLibViewModel.SalesOrderButtonKey = string.IsNullOrEmpty(ShortcutBindings.GetKey(PaymentLibViewModel.SyncEngine, "saveOrder")) ?
                                                 string.Empty : $" [{ShortcutBindings.GetKey(PaymentLibViewModel.SyncEngine, "saveOrder")}]";
        }       

    }
}
