/*
 * Supplies the WPF side of the mail export extension: no icons or resource dictionaries, F2 as its
 * key, and the edit view model hook.
 */
using Evvevo.POS.Export.Mail.Model;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Export.Mail.WPF
{
    public sealed class MailExportWPF : MailExtension, IExportWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // Using yield break yields an empty sequence rather than null, so callers can
            // enumerate the result directly.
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
        /// Implemented explicitly, so it can be called only through an IExportWPFExtension
        /// reference.
        /// </summary>
        ViewModelBase<T> IExportWPFExtension.GetEditViewModel<T>(T model)
        {
            MailExport mailExportModel = model as MailExport;
            return null;
        }
    }
}
