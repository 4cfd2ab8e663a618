/*
 * Adds WPF hooks to the print export extension: it supplies no icons or resource dictionaries,
 * reports F2 as its key, and returns no edit view model.
 */
using System.Windows.Input;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using System.Collections.Generic;
using System.Windows;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Export.Print.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Export.Print;
using System.Windows.Markup;

namespace Evvevo.POS.Export.Print.WPF 
{
	public sealed class PrintExportWPF : PrintExtension, IExportWPFExtension, IExportExtension, IExtension, IWPFExtension
	{
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // The yield break makes this an iterator, so callers get an empty sequence rather than
            // null and can enumerate it without a null check.
            yield break;
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }

        ViewModelBase<T> IExportWPFExtension.GetEditViewModel<T>(T model)
        {
            var _PrintExportModel = model as PrintExport;
            return null;
        }
    }
}
