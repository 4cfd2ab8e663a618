using System.Collections;

namespace Evvevo.POS.WPF.Shared.Controls
{
    /// <summary>
    /// Supplies the suggestions of a LiveSearchTextBox; model is the box's DataContext.
    /// </summary>
    public interface ISuggestionProvider
    {
        /// <summary>
        /// The suggestions for filter; selection tells whether the first one is to be selected.
        /// </summary>
        IEnumerable GetSuggestions(string filter, object model, out bool selection);

        /// <summary>
        /// True when filter is a scanned barcode, for which no suggestions are shown.
        /// </summary>
        bool IsBarcodeValue(string filter, object model);
    }
}
