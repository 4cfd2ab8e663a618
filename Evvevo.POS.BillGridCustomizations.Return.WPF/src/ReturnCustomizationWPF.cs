/*
 * Adapts the return bill-grid extension to WPF by supplying its icon resources, an F2 shortcut key
 * and an empty set of extra resources through the WPF extension interface.
 */
using Evvevo.POS.BillGridCustomizations.Return.Model;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.Return.WPF
{
    public class ReturnCustomizationWPF : Evvevo.POS.BillGridCustomizations.Return.ReturnExtension, IBillGridCustomizationWPFExtension
    {
        public ReturnCustomizationWPF()
        {
            // IconKey is static, so every instance writes the same shared value, and readers see
            // the Name of the most recently constructed instance.
            ReturnCustomizationWPF.IconKey = this.Name;
        }

        public static string IconKey { get; set; }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // The iterator body runs on each enumeration, so each pass builds a new dictionary
            // loaded from the named assembly's component path.
            yield return new ResourceDictionary()
            {
                Source = new Uri(@"Evvevo.POS.BillGridCustomizations.Return.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative)
            };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            // yield break yields an empty sequence rather than null.
            yield break;
        }

        /// <summary>
        /// As an explicit implementation, this is reachable only through an
        /// IBillGridCustomizationWPFExtension reference.
        /// </summary>
        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem, Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            return null;
        }
    }
}
