/*
 * Registers the meter bill-grid customization with the WPF shell. It supplies an F2 shortcut, two
 * XAML resource dictionaries loaded by relative pack URI, and an edit view model. GetEditViewModel
 * takes the grid item's model and builds a MeterConfigurationViewModel only when the product's
 * AllowUnit is "Y". Either way, it records the outcome in the model's IsNotApplicableForProduct
 * flag.
 */
using Evvevo.POS.BillGridCustomizations.Meter.Model;
using Evvevo.POS.Core.Common;
using Evvevo.POS.BillGridCustomizations.Meter.WPF.ViewModel;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.BillGridCustomizations.Meter.WPF
{
    public sealed class MeterCustomizationWPF : MeterExtension, IBillGridCustomizationWPFExtension
    {
        /// <summary>
        /// Static, so all instances share one value; each constructor call overwrites it with Name.
        /// </summary>
        public static string IconKey { get; set; }
        public MeterCustomizationWPF()
        {
            IconKey = Name;
        }

        public IEnumerable<ResourceDictionary> GetIcons()
        {
            yield return new ResourceDictionary()
            {
                Source = new Uri(
                    "Evvevo.POS.BillGridCustomizations.Meter.WPF;component/WPF/View/ControlIcons.xaml",
                    UriKind.Relative)
            };
        }

        public Key GetKey()
        {
            return Key.F2;
        }

        public IEnumerable<ResourceDictionary> GetResources()
        {
            yield return new ResourceDictionary()
            {
                Source = new Uri(
                    "Evvevo.POS.BillGridCustomizations.Meter.WPF;component/WPF/View/MeterConfiguration.xaml",
                    UriKind.Relative)
            };
        }

        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model,
            Func<object, object> calculateTaxForSingleItem, 
            Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, 
            Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory) 
        {
            var meterModel = model as MeterCustomization;
            // A missing product or any AllowUnit other than "Y" gets no editor: the flag is set
            // true and null is returned.
            if(meterModel.Product != null && (meterModel.Product as Product).AllowUnit == "Y")
            {
                meterModel.IsNotApplicableForProduct = false;
            }
            else
            {
                meterModel.IsNotApplicableForProduct = true;
                return null;
            }
            // The calculateTaxForSingleItem delegate is passed into the view model. The as-cast to
            // ViewModelBase<T> yields null unless T is BillGridCustomizationBase, because the view
            // model derives from ViewModelBase<BillGridCustomizationBase>.
            return meterModel == null ? null : new MeterConfigurationViewModel(meterModel, calculateTaxForSingleItem) as ViewModelBase<T>;
        }
    }
}
