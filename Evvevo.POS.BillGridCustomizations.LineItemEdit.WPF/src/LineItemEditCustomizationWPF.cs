/*
 * Plugs the line-item edit customization into the WPF bill grid: it supplies the icon and
 * configuration XAML dictionaries, binds the F2 key, and builds the edit view model from a
 * customization model plus the callbacks the host passes in. The constructor records the
 * extension's Name in a static icon key.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;


namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF
{
    public sealed class LineItemEditCustomizationWPF : LineItemEditExtension, IBillGridCustomizationWPFExtension
    {
        #region Properties
        /// <summary>
        /// Static, so it holds the Name of whichever instance was constructed most recently.
        /// </summary>
        public static string IconKey { get; set; }
        #endregion

        #region Constructors
        public LineItemEditCustomizationWPF()
        {
            IconKey = Name;
        }
        #endregion Constructors

        #region UI
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // Created lazily, one new dictionary each time the caller enumerates the sequence.
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative) };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF;component/WPF/View/LineItemEditConfiguration.xaml", UriKind.Relative) };
        }

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<dynamic, dynamic> calculateTaxForSingleItem, Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            var lineItemEditModel = model as LineItemEditCustomization;
            // Returns null when the model is not a LineItemEditCustomization; the final as-cast
            // also yields null if the built view model is not a ViewModelBase of the requested T.
            return lineItemEditModel == null ? null : new LineItemEditConfigurationViewModel(lineItemEditModel, calculateTaxForSingleItem, performPasswordAuthentication, footerDisplayTrue, footerDisplayFalse, invokeRateHistory) as ViewModelBase<T>;
        }
        #endregion
    }
}
