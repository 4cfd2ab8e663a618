/*
 * Exposes the XPS export as a WPF export extension that reports F2 as its key and supplies no
 * icons, resources or edit view model.
 */
using System.Collections.Generic;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using System.Windows;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows.Input;
using Evvevo.POS.Export.Xps.Model;

namespace Evvevo.POS.Export.Xps.WPF
{
    public sealed class XpsExportWPF : XpsExtension, IExportWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // An empty sequence rather than null lets callers enumerate it directly.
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

        /// <summary>
        /// Explicit implementation, reachable only through the interface, and always returns null.
        /// </summary>
        ViewModelBase<T> IExportWPFExtension.GetEditViewModel<T>(T model)
        {
            return null;
        }
    }
}
