/*
 * Feeds the live-search box's salesman suggestions. It writes the typed filter into the view
 * model's SearchText and returns whatever GetSearchValues finds. An empty filter, any other model
 * type, or an exception yields null.
 */
using Evvevo.POS.BillGridCustomizations.AddAt.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.Controls;
using System.Collections;
using System.Threading;

namespace Evvevo.POS.BillGridCustomizations.AddAt.WPF
{
    public class StateSuggestionProvider : ISuggestionProvider
    {
        public IEnumerable GetSuggestions(string filter, object model, out bool selection)
        {
            // Assigned before the try, so every return path, including the catch, leaves the out
            // flag true.
            selection = true;

            try
            {
                if (!string.IsNullOrEmpty(filter))
                {

                    if (model != null && model is AddAtConfigurationViewModel viewModel)
                    {
                        viewModel.SearchText = filter;
                        // The call blocks until results come back; it cannot be cancelled here.
                        IEnumerable salesMan = viewModel.GetSearchValues(CancellationToken.None);
                        selection = true;

                        return salesMan;

                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch { return null; }
        }

        public bool IsBarcodeValue(string filter, object model)
        {
            try
            {
                // Reports true for every filter and model.
                return true;
            }
            catch { return false; }
        }
    }
}
