namespace Evvevo.POS.BillGridCustomizations.Remarks.WPF
{
    using Evvevo.POS.BillGridCustomizations.Remarks.Model;
    using Evvevo.POS.BillGridCustomizations.Remarks.WPF.ViewModel;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Extension;
    using Evvevo.POS.WPF.Shared.ExtensionHelper;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Represents Remarks Customization.
    /// </summary>
    public class RemarksCustomizationWPF: RemarksExtension, IBillGridCustomizationWPFExtension
    {
        /// <summary>
        /// Gets or sets the icon key.
        /// </summary>
        public static string IconKey { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemarksCustomizationWPF"/> class.
        /// </summary>
        public RemarksCustomizationWPF()
        {
            // IconKey is static, so every new instance overwrites it with its own Name; the last
            // one constructed decides the value all instances see.
            IconKey = Name;
        }

        /// <summary>
        /// Gets the icons.
        /// </summary>
        public IEnumerable<ResourceDictionary> GetIcons()
        {
            // A relative pack URI in the component form; it resolves only while the assembly keeps
            // this name and the XAML stays at WPF/View/ControlIcons.xaml.
            yield return new ResourceDictionary { Source = new Uri("Evvevo.POS.BillGridCustomizations.Remarks.WPF;component/WPF/View/ControlIcons.xaml", UriKind.Relative) };
        }

        /// <summary>
        /// Gets the key to invoke Remarks Customization.
        /// </summary>
        /// <returns>Key to invoke Remarks Customization.</returns>
        public Key GetKey()
        {
            // F2 opens this editor from the bill grid, so another customization returning F2 would
            // compete for the same key.
            return Key.F2;
        }

        /// <summary>
        /// Gets the resources required to customize remarks.
        /// </summary>
        /// <returns> Resources required to customize remarks.</returns>
        public IEnumerable<ResourceDictionary> GetResources()
        {
            // Same component URI rule as the icons; this dictionary supplies the editing view for
            // the view model below.
            yield return new ResourceDictionary() { Source = new Uri("Evvevo.POS.BillGridCustomizations.Remarks.WPF;component/WPF/View/RemarksConfiguration.xaml", UriKind.Relative) };
        }

        /// <summary>
        /// Gets the Edit ViewModel for Remarks Customization.
        /// </summary>
        /// <typeparam name="T">Remarks Customization EditViewModel type.</typeparam>
        /// <param name="model">Model for Remarks Customization.</param>
        /// <param name="calculateTaxForSingleItem">Calculate Tax For Single Item Method.</param>
        /// <param name="performPasswordAuthentication">Performs Authentication of User.</param>
        /// <returns>View Model for Remarks Customization EditViewModel.</returns>
        ViewModelBase<T> IBillGridCustomizationWPFExtension.GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem, Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication, Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory)
        {
            // Any model that is not a RemarksCustomization yields null rather than an exception,
            // so callers must expect no view model.
            var extension = model as RemarksCustomization;
            // Only the tax delegate is passed on; the authentication, footer and rate history
            // callbacks are not used here.
            return extension == null ? null : new RemarksConfigurationViewModel(extension, calculateTaxForSingleItem) as ViewModelBase<T>;
        }
    }
}
