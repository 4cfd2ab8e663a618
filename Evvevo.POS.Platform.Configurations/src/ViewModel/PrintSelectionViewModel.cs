/*
 * Holds a list of print profiles and the currently chosen one, raising a change notification on
 * every property set so a bound view stays in step.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;

using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    public class PrintSelectionViewModel : OkCancelViewModel<ConfigurationViewModel>
    {
        private List<PrintProfileDetail> printProfileItems;
        private PrintProfileDetail selectedPrintProfile;

        public PrintSelectionViewModel(ConfigurationViewModel model, List<PrintProfileDetail> printProfileItems, PrintProfileDetail selectedPrintProfileItem) : base(model, null, null, true, null, false, true)
        {
            PrintProfileItems = printProfileItems;
            // When no selection is passed, the first profile becomes the default; an empty list
            // leaves it null, and a null list then throws ArgumentNullException.
            SelectedPrintProfile = selectedPrintProfileItem == null ? printProfileItems.FirstOrDefault() : selectedPrintProfileItem;
        }

        public List<PrintProfileDetail> PrintProfileItems
        {
            get
            {
                return printProfileItems;
            }

            set
            {
                printProfileItems = value;
                // The name string must match the property name exactly, or bindings never see the
                // update.
                OnPropertyChanged("PrintProfileItems");
            }
        }

        public PrintProfileDetail SelectedPrintProfile
        {
            get
            {
                return selectedPrintProfile;
            }

            set
            {
                // No equality check, so setting the same profile still raises a notification.
                selectedPrintProfile = value;
                OnPropertyChanged("SelectedPrintProfile");
            }
        }
    }
}
