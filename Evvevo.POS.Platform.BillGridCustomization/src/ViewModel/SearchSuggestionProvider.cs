/*
 * Supplies search suggestions. When the filter is non-empty and the model is a
 * SaleHistoryViewModel, the filter is written to SearchText, then GetSearchValues runs without
 * cancellation and its result is returned. Every other case gives an empty sequence.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Evvevo.POS.Platform.BillGridCustomization.ViewModel
{
    public class SearchSuggestionProvider : ISuggestionProvider
    {
        public IEnumerable GetSuggestions(string filter, object model, out bool selection)
        {
            // Set before the try, so selection is true on every path, including a caught
            // exception.
            selection = true;
            try
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    if (model is SaleHistoryViewModel)
                    {
                        SaleHistoryViewModel posModel = model as SaleHistoryViewModel;
                        posModel.SearchText = filter;
                        IEnumerable values = posModel.GetSearchValues(CancellationToken.None);
                        return values;
                    }
                    return Enumerable.Empty<List<Core.Domain.Models.SmartSearch>>();
                }
                return Enumerable.Empty<List<Core.Domain.Models.SmartSearch>>();
            }
            catch (Exception ex)
            {
                InternalException iex = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.ExtensionProcess, ErrorCode.BGC_ERR_Search, ExceptionType.ERROR, true);
                Core.Exceptions.Log.Error(iex, MethodBase.GetCurrentMethod());
                // Failures are logged under BGC_ERR_Search, and the caller gets null rather than
                // an empty sequence.
                return null;
            }
        }

        public bool IsBarcodeValue(string filter, object model)
        {
            // Always false, so no filter is treated as a barcode.
            return false;
        }
    }
}
