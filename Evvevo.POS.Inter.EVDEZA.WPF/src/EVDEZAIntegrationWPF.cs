/*
 * Supplies the WPF hooks for the EVDEZA extension: no icons, no extra resources, no edit view
 * model, and the F2 key.
 */
#region using

using System.Collections.Generic;
using System.Net.Security;
using System.Web;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Printing;
using System.Windows.Threading;



using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Inter.EVDEZA;
using Evvevo.POS.Inter.EVDEZA.WPF;
using Evvevo.POS.Inter.EVDEZA.Model;

#endregion using

namespace Evvevo.POS.Inter.EVDEZA.WPF
{
    public sealed class EVDEZAIntegrationWPF : EVDEZAExtension, IIntegrationWPFExtension
    {
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // yield break returns an empty, non-null sequence, unlike GetResources.
            yield break;
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            // Returns null rather than an empty sequence, so callers must check before
            // enumerating.
            return null;
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IIntegrationWPFExtension reference;
        /// returns null for every model.
        /// </summary>
        ViewModelBase<T> IIntegrationWPFExtension.GetEditViewModel<T>(T model)
        {
            return null;
        }
    }
}
