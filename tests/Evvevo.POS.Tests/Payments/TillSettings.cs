using System;
using System.Collections.Generic;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Xunit;

namespace Evvevo.POS.Tests.Payments
{
    /// <summary>
    /// Sets the static settings the payment and bill-grid rules read (app type, product, vertical,
    /// configuration factory, POSConfiguration) for one test, and puts the previous ones back.
    /// </summary>
    internal sealed class TillSettings : IDisposable
    {
        private readonly IAppType appType = AppSettings.WebReporter.AppType;
        private readonly IProductSpecifications baseProduct = AppSettings.WebReporter.CurrentBaseProduct;
        private readonly IVerticalSpecfications vertical = AppSettings.WebReporter.CurrentVertical;
        private readonly ConfigurationFactory factory = AppSettings.WebReporter.ConfigurationFactory;

        public TillSettings()
        {
            AppSettings.WebReporter.AppType = AppType;
            AppSettings.WebReporter.CurrentBaseProduct = BaseProduct;
            AppSettings.WebReporter.CurrentVertical = Vertical;
            AppSettings.WebReporter.ConfigurationFactory = Factory;
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { Currency = "$" };
        }

        public EVVEVOApp AppType { get; } = new EVVEVOApp();

        public RetailEasySpecification BaseProduct { get; } = new RetailEasySpecification();

        public RetailVertical Vertical { get; } = new RetailVertical();

        public ConfigurationFactory Factory { get; } = new ConfigurationFactory
        {
            RoundOffValue = 2,
            Configuration = new List<IConfiguration>(),
            UserConfiguration = new List<IUserConfiguration>()
        };

        /// <summary>Organisation setting (GetConfigBoolValues and the like).</summary>
        public TillSettings Config(string tagId, string value)
        {
            Factory.Configuration.Add(new Configuration { TagId = tagId, ConfigValue = value });
            return this;
        }

        /// <summary>Setting of the signed-in user (GetUserConfig... and UserConfiguration).</summary>
        public TillSettings UserConfig(string tagId, string value)
        {
            Factory.UserConfiguration.Add(new UserConfiguration { TagId = tagId, ConfigValue = value });
            return this;
        }

        /// <summary>
        /// Builds a tender the way the payment screen does (the extension's BuildNew on the wrapper),
        /// sets on it what the screen sets, and asks the WPF extension for its editor.
        /// </summary>
        public static (TPayment Payment, TViewModel ViewModel) Tender<TPayment, TViewModel>(IPaymentWPFExtension extension, PaymentWrapper wrapper, Action<TPayment> set = null) where TPayment : PaymentBase
        {
            var payment = (TPayment)extension.BuildNew(wrapper);
            set?.Invoke(payment);
            return (payment, Assert.IsType<TViewModel>(extension.GetEditViewModel<PaymentBase>(payment)));
        }

        /// <summary>
        /// The name of a view model's Visibility property value; the tests compile without WPF, so
        /// they read it by reflection.
        /// </summary>
        public static string Visibility(object viewModel, string propertyName)
        {
            return viewModel.GetType().GetProperty(propertyName).GetValue(viewModel).ToString();
        }

        public void Dispose()
        {
            AppSettings.WebReporter.AppType = appType;
            AppSettings.WebReporter.CurrentBaseProduct = baseProduct;
            AppSettings.WebReporter.CurrentVertical = vertical;
            AppSettings.WebReporter.ConfigurationFactory = factory;
            ConfigFileResolver.ConfigInfo = null;
        }
    }
}
