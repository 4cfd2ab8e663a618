/*
 * Connects bill-grid customization to the sales view model. Each call forwards to the
 * BillGridViewModel held by Model, casting loosely typed arguments to Product on the way, so Model
 * must be set before any method runs. The two settable properties are plain state held for
 * callers.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Sales.ViewModel;
using System;

namespace Evvevo.POS.Platform.BillGridCustomization.LibraryBridge
{
    internal class BillGridCustomizationLibrary : IBillGridToSalesBridge
    {

        public BillGridCustomizationLibrary(SalesLibViewModel model)
        {
            Model = model;
        }
        public SalesLibViewModel Model { get; set; }

        public void SetTaxCalculationForAllItems()
        {
            Model.BillGridViewModel.SetTaxCalculationForAllItems();
        }
        

        /// <summary>
        /// Awaits the bill grid's add-by-product call for the given SKU and returns its result. An
        /// item that is not a Product arrives there as null.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> BatchSelectionProcess(object item, int skuid)
        {
            return await Model.BillGridViewModel.AddNewItemByProduct(item as Product, skuid); 
        }

        public bool SerialSelectionProcess(object item, int skuid)
        {
            return Model.BillGridViewModel.SerialSelectionProcess(item as Product, skuid);
        }

        public bool IsAutoLoadDiscrepencyClosed { get; set; }
        public double SelectedBatchQuantity { get; set; }


        public void SetAndTriggerAutoProductFlow(object item)
        {
            Model.BillGridViewModel.SetAndTriggerAutoProductFlow(item);
        }
    }
}
