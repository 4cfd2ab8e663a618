using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.WPF.Shared.ExtensionHelper
{
    /// <summary>
    /// What a plug-in adds for the WPF client: its icons and resources, merged into the
    /// application resources, and its shortcut key.
    /// </summary>
    public interface IWPFExtension
    {
        IEnumerable<ResourceDictionary> GetIcons();

        Key GetKey();

        IEnumerable<ResourceDictionary> GetResources();
    }

    /// <summary>
    /// Each WPF extension kind extends its Core kind, so RuntimeConfiguration resolves it, and
    /// gives the view model that edits a base object it built. GetEditViewModel returns null for
    /// a model of another extension.
    /// </summary>
    public interface IPaymentWPFExtension : IPaymentExtension, IWPFExtension
    {
        ViewModelBase<T> GetEditViewModel<T>(T model);
    }

    public interface IBillGridCustomizationWPFExtension : IBillGridCustomizationExtension, IWPFExtension
    {
        ViewModelBase<T> GetEditViewModel<T>(T model, Func<object, object> calculateTaxForSingleItem,
            Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication,
            Action footerDisplayTrue, Action footerDisplayFalse, Action invokeRateHistory);
    }

    public interface ISaleCartWPFExtension : ISaleCartExtension, IWPFExtension
    {
        ViewModelBase<T> GetEditViewModel<T>(T model, Action callback, Action<object> update, Action<object, string, bool> customization, Action lineItemCustomization);
    }

    public interface IExportWPFExtension : IExportExtension, IWPFExtension
    {
        ViewModelBase<T> GetEditViewModel<T>(T model);
    }

    public interface ICustomerWPFExtension : ICustomerExtension, IWPFExtension
    {
        ViewModelBase<T> GetEditViewModel<T>(T model);
    }

    public interface IProductInputWPFExtension : IProductInputExtension, IWPFExtension
    {
        ViewModelBase<T> GetEditViewModel<T>(T model);
    }

    public interface IIntegrationWPFExtension : IIntegrationExtension, IWPFExtension
    {
        ViewModelBase<T> GetEditViewModel<T>(T model);
    }

    public interface IProductSearchWPFExtension : IProductSearchExtension, IWPFExtension
    {
    }
}
