/*
 * Plugs the custom tender payment into the WPF shell. It supplies one resource dictionary for the
 * configuration view, no shortcut key and no icons, and builds the edit view model for a payment.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Payments.CustomTender.Model;
using Evvevo.POS.Payments.CustomTender.WPF.ViewModel;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Payments.CustomTender.WPF
{
public sealed class CustomTenderPaymentWPF : CustomTenderExtension, IPaymentWPFExtension
{
public IEnumerable<ResourceDictionary> GetResources()
{
yield return new ResourceDictionary {Source = new Uri("Evvevo.POS.Payments.CustomTender.WPF;component/WPF/View/CustomTenderPaymentConfiguration.xaml", UriKind.Relative)};
}

public Key GetKey()
{
    return Key.None;
}

public IEnumerable<ResourceDictionary> GetIcons()
{
    yield break;
}

/// <summary>
/// Returns null unless the model is a CustomTenderPayment. The as-cast also gives null when
/// ViewModelBase&lt;PaymentBase&gt; does not convert to ViewModelBase&lt;T&gt;.
/// </summary>
ViewModelBase<T> IPaymentWPFExtension.GetEditViewModel<T>(T model)
{
    return (model as CustomTenderPayment) is CustomTenderPayment customTenderPayment
        ? new CustomTenderPaymentConfigurationViewModel(customTenderPayment) as ViewModelBase<T>
        : null;
}
}
}
