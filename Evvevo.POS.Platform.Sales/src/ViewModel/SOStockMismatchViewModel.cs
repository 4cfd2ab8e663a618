/*
 * An OK/Cancel dialog model that shows the list of mismatched products from the bill grid's stock
 * validation response.
 */
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
   public class SOStockMismatchViewModel: OkCancelViewModel<BillGridLibViewModel>
    {
        public SOStockMismatchViewModel(BillGridLibViewModel model)
            : base(model)
        {
            // The list is read once, at construction, so later validation responses are not
            // reflected. A null StockValidationResponse throws here.
            MatchProductList = model.StockValidationResponse.MatchProductList;
        }

        public List<MisMatchProductList> MatchProductList { get; set; }
    }
}
