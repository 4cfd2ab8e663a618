/*
 * Adds WPF-specific members to the inherited PdfExtension: a fixed shortcut key, empty icon and
 * resource sequences, and an edit view model lookup.
 */
using Evvevo.POS.Export.Pdf.Model;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Export.Pdf.WPF
{
    public sealed class PdfExportWPF : PdfExtension, IExportWPFExtension
    {

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // The iterator yields no items, so callers get an empty sequence rather than null.
            yield break;
        }

        public Key GetKey()
        {
            // Every call returns F2.
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield break;
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through an
        /// IExportWPFExtension reference.
        /// </summary>
        ViewModelBase<T> IExportWPFExtension.GetEditViewModel<T>(T model)
        {
            var exportModel = model as PdfExport;
            return null;
        }
    }
}
