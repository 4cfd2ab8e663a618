using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Evvevo.POS.WPF.Shared.ExtensionHelper
{
    /// <summary>
    /// The extension lists that screens offer to pick from.
    /// </summary>
    public static class PaymentAvailableTypes
    {
        /// <summary>
        /// The export extensions that the resolver found, in its order, as view models.
        /// </summary>
        public static IEnumerable<ExtensionViewModel> SetExportAvaialbleTypes()
        {
            return CoreConfigurationHelper.GetExportWPFExtensions().Select(extension => new ExtensionViewModel(extension)).ToList();
        }
    }
}
