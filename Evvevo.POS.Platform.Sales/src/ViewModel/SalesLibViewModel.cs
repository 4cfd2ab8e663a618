/*
 * The sales screen's view model, holding the bill grid, the totals, nearby offers and bill-grid
 * customization as sub view models. Its offer, touch-view and cart-segment properties read
 * straight from Model.SalesToClientBridge. The constructor registers itself with the mediator and
 * builds the bill grid and totals. CreateSubSalesElements adds offers and customization later.
 * CreateAndMaintainBillGridModel replaces the grid on Model.SalesViewModel with a fresh one that
 * carries over the old grid's state.
 */
using System.Collections.Generic;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Windows;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Platform.BillGridCustomization.LibraryBridge;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    public class SalesLibViewModel:ViewModelBase<MainSalesLibViewModel>
    {
        private Visibility isExpanderHighLightOptions;

        #region Constructor
        public SalesLibViewModel(MainSalesLibViewModel model, CartType cartType = CartType.Invoice ) : base(model)
        {
            // Runs before the sub view models are created, so anything the mediator reads from
            // this instance here sees BillGridViewModel and TotalViewModel still null.
            this.Model.SalesVerticalMediater.SalesViewModelIntialization(this);

            ProductAccess = new ProductRepositryAccess();

            BillGridViewModel = new BillGridLibViewModel(this, cartType);

            // The flag passed to the totals model is true only for a BillRetrieved cart.
            TotalViewModel = new TotalLibViewModel(this, cartType == CartType.BillRetrieved);
        }
        #endregion
        #region Model and View
        public TotalLibViewModel TotalViewModel { get; set; }

        public NearByOffersViewModel NearByOffersViewModel { get; set; }

        public BillGridLibViewModel BillGridViewModel { get; set; }

        public BillGridCustomization.ViewModel.BillGridCustomizationViewModel BillGridCustomizationViewModel { get; set; }

        #endregion
        #region ViewModel Properites

        internal List<Offer> ActiveOffers
        {
            // Because of the `as` cast, this returns null rather than throwing when the bridge's
            // value is not a List<Offer>.
            get { return this.Model.SalesToClientBridge.ActiveOffers as List<Offer>; }
        }

        internal bool IsTouchView
        {
            get { return this.Model.SalesToClientBridge.IsTouchView; }
        }

        internal IEnumerable<Offer> ConfirmBeforeBillingOffers
        {
            // Like ActiveOffers, this is null when the bridge's value is not an
            // IEnumerable<Offer>.
            get { return this.Model.SalesToClientBridge.ConfirmBeforeBillingOffers as IEnumerable<Offer>; }
        }

        internal Visibility IsExpanderHighLightOptions
        {
            get { return isExpanderHighLightOptions; }
            set
            {
                isExpanderHighLightOptions = value;
                OnPropertyChanged("IsExpanderHighLightOptions");
            }
        }

        public ProductRepositryAccess ProductAccess { get; set; }

        public CartSegment CartSegment
        {
            get { return this.Model.SalesToClientBridge.CartSegment; }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Builds the offers and customization models. The customization model takes the client
        /// bridge and Model.SalesLibraryInstance.BillGridModelItems, which must already be set when
        /// this is called.
        /// </summary>
        internal void CreateSubSalesElements()
        {
            NearByOffersViewModel = new NearByOffersViewModel(this);
            
            #region billgridcustomationlibrary
            BillGridCustomizationViewModel = new BillGridCustomization.ViewModel.BillGridCustomizationViewModel(new Platform.BillGridCustomization.LibraryBridge.BillGridCustomizationLibrary(this), Model.SalesToClientBridge, Model.SalesLibraryInstance.BillGridModelItems);
            #endregion
        }
        /// <summary>
        /// Builds a new grid for Model.SalesViewModel, not for this instance, and copies over the
        /// old grid's offers, next-product result, items, sales-order fields and stock validation
        /// result. It then installs the new grid and refreshes its items through UpdateProductItem.
        /// </summary>
        internal void CreateAndMaintainBillGridModel()
        {
            // The item list is taken from the old grid before the replacement is built, and it is
            // assigned to the new grid afterwards.
            List<Product> billItems = Model.SalesViewModel.BillGridViewModel.BillItem;
            // The cart type falls back to Invoice when SalesViewModel or its CartSegment is null.
            BillGridViewModel = new BillGridLibViewModel(Model.SalesViewModel, Model.SalesViewModel?.CartSegment?.CartType ?? CartType.Invoice);
            BillGridViewModel.MultipleOfferList = Model.SalesViewModel.BillGridViewModel.MultipleOfferList;
            BillGridViewModel.NextProductListResult = Model.SalesViewModel.BillGridViewModel.NextProductListResult;
            BillGridViewModel.BillItem = billItems;
            BillGridViewModel.SONoContent = Model.SalesViewModel.BillGridViewModel.SONoContent;
            BillGridViewModel.SONoVisiblity = Model.SalesViewModel.BillGridViewModel.SONoVisiblity;
            BillGridViewModel.SOToSalesMismatch = Model.SalesViewModel.BillGridViewModel.SOToSalesMismatch;
            BillGridViewModel.StockValidationResponse = Model.SalesViewModel.BillGridViewModel.StockValidationResponse;
            // The swap happens only after every field is copied, so UpdateProductItem runs on a
            // grid that already holds the old state.
            Model.SalesViewModel.BillGridViewModel = BillGridViewModel;
            Model.SalesViewModel.BillGridViewModel.UpdateProductItem(false, false,false,false,true,true,false);
         }

        /// <summary>
        /// Rebuilds the totals and the grid for the given cart type. As in the constructor, the
        /// totals flag is true only for BillRetrieved.
        /// </summary>
        internal void CreateBillViewSalesElement(CartType cartType)
        {
            TotalViewModel = new TotalLibViewModel(this, cartType == CartType.BillRetrieved);

            BillGridViewModel = new BillGridLibViewModel(this, cartType);
        }
        #endregion
    }
}
