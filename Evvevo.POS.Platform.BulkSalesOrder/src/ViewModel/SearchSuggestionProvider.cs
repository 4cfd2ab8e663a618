/*
 * Supplies search suggestions for a bulk order view model by pushing the typed filter into that
 * model and returning its search values. An empty filter, any other model type, and any thrown
 * exception all yield null instead of a list. Barcode detection is always declined.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.Controls;

namespace Evvevo.POS.Platform.BulkSalesOrder.ViewModel
{
    public class SearchSuggestionProvider : ISuggestionProvider
    {
        public IEnumerable GetSuggestions(string filter, object model, out bool selection)
        {
            // The out flag is set to true before any return, so callers see true even when null
            // comes back.
            selection = true;
            try
            {
                if (string.IsNullOrEmpty(filter))
                    return null;

                if (model is BulkOrderViewModel)
                {
                    var masterViewModel = model as BulkOrderViewModel;
                    // This writes the filter into the shared view model as a side effect, and the
                    // value stays there after this call returns.
                    masterViewModel.SearchText = filter;
                    // With CancellationToken.None this lookup cannot be cancelled from here.
                    var searchList = masterViewModel.GetSearchValues(CancellationToken.None);

                    return searchList;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Failures are wrapped and logged, then turned into null, so the caller gets no
                // suggestions rather than an exception.
                var internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                    InternalExceptionType.BusinessLogic, ErrorCode.SearchFail, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return null;
            }
        }

        public bool IsBarcodeValue(string filter, object model)
        {
            // Returns false whatever the input, so no filter is ever treated as a barcode here.
            return false;
        }
    }
}
