/*
 * Gives callers sales-library operations through ISalesLibraryAccess by delegating to the shared
 * MainSalesLibViewModel. AssignSalesElements must run first: it stores the vertical mediator and
 * creates the SalesViewModel that every other method dereferences. The grid calls go on through
 * that view model's BillGridViewModel. TriggerNotifyOffer is the one method that builds UI itself,
 * showing an offer dialog and reporting how it was closed.
 */
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.LibraryHelper.VerticalSales;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Platform.Sales.View;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Windows;
using Evvevo.POS.CoreHelper;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Sales
{
    public class SalesLibraryAccess : ISalesLibraryAccess
    {

        public SalesLibraryAccess(MainSalesLibViewModel mainRegisterLibViewModel)
        {
            MainSalesLibViewModel = mainRegisterLibViewModel;
        }

        internal MainSalesLibViewModel MainSalesLibViewModel { get; set; }

        public void AssignSalesElements(CartType cartType,ISalesVerticalMediater salesVerticalMediater)
        {
            MainSalesLibViewModel.SalesVerticalMediater = salesVerticalMediater;
            // Replaces any earlier SalesViewModel, so later calls act on the cart type given here.
            MainSalesLibViewModel.SalesViewModel = new SalesLibViewModel(MainSalesLibViewModel, cartType); 
        }

        public void CreateSubSalesElements()
        {
            MainSalesLibViewModel.SalesViewModel.CreateSubSalesElements();
        }

        /// <summary>
        /// CreateSubSalesElements
        /// </summary>
        /// <param name="cartType"></param> 
        public void CreateSubSalesElements(CartType cartType)
        {
            MainSalesLibViewModel.SalesViewModel.CreateBillViewSalesElement(cartType);
        }

        public void BindSaleCartViewAsync(bool isNullSelected = false, bool isRemove = false)
        {
            MainSalesLibViewModel.SalesViewModel.BillGridViewModel.MoveLastScrollFocus();
        }

        public void CreateAndMaintainBillGridModel()
        {
            MainSalesLibViewModel.SalesViewModel.CreateAndMaintainBillGridModel();
        }

        public bool TriggerNotifyOffer(object offers)
        {
            IEnumerable<NotificationOffers> offerResults = offers as IEnumerable<NotificationOffers>;

            // Keeps only offers of type NotifyWhenAmountReach and projects each to its Offer. They
            // are passed along with the current cart total taken from TotalViewModel.
            NotifyOffersViewModel notifyOffersViewModel = new NotifyOffersViewModel(MainSalesLibViewModel.SalesViewModel, offerResults.Where(i => i.NotificationOfferType == NotificationOfferType.NotifyWhenAmountReach).Select(j => j.Offer), MainSalesLibViewModel.SalesViewModel.TotalViewModel.TotalAmount);
            View.NotifyOffers notifyOffers = new View.NotifyOffers(notifyOffersViewModel);
            // Opens a fixed 550 by 490 modal dialog that cannot be resized. Cancel yields false;
            // any other result yields true.
            if (ShowWindowHelper.ShowDialog(Resources.Offer_notifications, notifyOffers, 550, 490, 550, 490, SizeToContent.WidthAndHeight, ResizeMode.NoResize) == DialogResult.Cancel) return false;
            else return true;

        }

        public object CalculateSplitBillTax(object products)
        {
            // A products argument that is not a List<Product> reaches the split-item calculation
            // as null.
            return MainSalesLibViewModel.SalesViewModel.BillGridViewModel.CalculateCartForSplitItems(products as List<Product>);
        }
    }
}
