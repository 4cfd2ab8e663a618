/*
 * Feeds the autocomplete controls of the line-item edit view. Each provider hands the typed filter
 * to the LineItemEditConfigurationViewModel passed as the model and returns that view model's
 * search results, one provider for disease states and one for states. Both report selection as
 * true and return null rather than throwing.
 */
using Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.Controls;
using System.Collections;
using System.Threading;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF
{
    public class DiseaseStateSuggestionProvider : ISuggestionProvider
    {
        public IEnumerable GetSuggestions(string filter, object model, out bool selection)
        {
            // Assigned before the try so the out parameter is set on every return path, including
            // the catch.
            selection = true;
            try
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    if (model != null && model is LineItemEditConfigurationViewModel viewModel)
                    {
                        // The search call takes only a token, so the filter reaches it through
                        // this property and must be set first.
                        viewModel.DiseaseSearchText = filter;
                        var results = viewModel.GetDiseaseSearchValues(CancellationToken.None);
                        selection = true;
                        return results;
                    }
                    return null;
                }
                return null;
            }
            catch
            {
                // A failure during the search yields no suggestions rather than an exception in
                // the control.
                return null;
            }
        }

        public bool IsBarcodeValue(string filter, object model)
        {
            try
            {
                // Reports true for any filter and model.
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    public class StateSuggestionProvider : ISuggestionProvider
    {
        public IEnumerable GetSuggestions(string filter, object model, out bool selection)
        {
            selection = true;
            try
            {
                if (!string.IsNullOrEmpty(filter))
                {
                    if (model != null && model is LineItemEditConfigurationViewModel viewModel)
                    {
                        // Same order as the disease provider: the search text is set before
                        // GetSearchValues runs.
                        viewModel.SearchText = filter;
                        var results = viewModel.GetSearchValues(CancellationToken.None);
                        selection = true;
                        return results;
                    }
                    return null;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        public bool IsBarcodeValue(string filter, object model)
        {
            try
            {
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
