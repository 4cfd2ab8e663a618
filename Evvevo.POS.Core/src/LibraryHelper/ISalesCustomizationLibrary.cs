/*
 * Sales customization controls: a delivery-bill flag, price-level handling, and clear and refresh
 * calls for remarks, DO number, prescription, bill date, other charges and discounts. Recalling a
 * crashed sale and holding a bill are asynchronous, and crashHold in PerformHoldBill defaults to
 * false.
 */
using System.Threading.Tasks;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface ISalesCustomizationLibrary
    {
        bool IsDeliveryBill { get; set; }
        Task PerformRecallCrashedSaleAsync(bool isNotManualSync);
        void ClearDeliveryBill();
        void KeepExistingAppliedPriceLevel();
        void ResetAppliedPriceLevel(bool checkInactivePricelist = false);
        Task PerformHoldBill(bool crashHold = false );
        void RefreshPriceLevelUI();
        void SetHoldItemCount();
        void RefreshUI();
        void ClearBillRemarks();
        void ClearDONumber();
        void ClearPrescription();
        void ClearBillDate();
        void SalesCustomizationClearCartRefreshUI();
        void SalesCustomizationClearOtherCharges();
        void BillDiscountRefresh();
    }
}
