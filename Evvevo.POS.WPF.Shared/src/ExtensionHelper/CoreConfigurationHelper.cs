using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.WPF.Shared.ExtensionHelper
{
    /// <summary>
    /// The WPF extensions among those that the resolvers of CoreConfiguration.Instance found.
    /// A resolver that is not set gives no extensions.
    /// </summary>
    public static class CoreConfigurationHelper
    {
        public static IEnumerable<IPaymentWPFExtension> GetPaymentWPFExtensions()
        {
            return Get<IPaymentWPFExtension>(CoreConfiguration.Instance.PaymentFactory);
        }

        public static IEnumerable<IBillGridCustomizationWPFExtension> GetBillGridCustomizationWPFExtensions()
        {
            return Get<IBillGridCustomizationWPFExtension>(CoreConfiguration.Instance.BillGridCustomizationFactory);
        }

        public static IEnumerable<ICustomerWPFExtension> GetCustomerWPFExtensions()
        {
            return Get<ICustomerWPFExtension>(CoreConfiguration.Instance.CustomerFactory);
        }

        public static IEnumerable<IProductInputWPFExtension> GetProductInputWPFExtensions()
        {
            return Get<IProductInputWPFExtension>(CoreConfiguration.Instance.ProductInputFactory);
        }

        public static IEnumerable<IProductSearchWPFExtension> GetProductSearchWPFExtensions()
        {
            return Get<IProductSearchWPFExtension>(CoreConfiguration.Instance.ProductSearchFactory);
        }

        public static IEnumerable<IIntegrationWPFExtension> GetIntegrationWPFExtensions()
        {
            return Get<IIntegrationWPFExtension>(CoreConfiguration.Instance.IntegrationFactory);
        }

        public static IEnumerable<IExportWPFExtension> GetExportWPFExtensions()
        {
            return Get<IExportWPFExtension>(CoreConfiguration.Instance.ExportFactory);
        }

        /// <summary>
        /// Icons and resources of every WPF extension of every kind, for the application
        /// resources.
        /// </summary>
        public static IEnumerable<ResourceDictionary> GetAllResources()
        {
            CoreConfiguration configuration = CoreConfiguration.Instance;
            // The order here sets the order of the returned dictionaries. SaleCartFactory has no
            // getter above, but its resources are included.
            IEnumerable<IExtensionResolver<IExtension>> resolvers = new IExtensionResolver<IExtension>[]
            {
                configuration.PaymentFactory,
                configuration.ProductSearchFactory,
                configuration.BillGridCustomizationFactory,
                configuration.ExportFactory,
                configuration.ProductInputFactory,
                configuration.SaleCartFactory,
                configuration.CustomerFactory,
                configuration.IntegrationFactory
            };
            return resolvers
                .SelectMany(resolver => Get<IWPFExtension>(resolver))
                .SelectMany(extension => (extension.GetIcons() ?? Enumerable.Empty<ResourceDictionary>()).Concat(extension.GetResources() ?? Enumerable.Empty<ResourceDictionary>()))
                .ToList();
        }

        private static IEnumerable<T> Get<T>(IExtensionResolver<IExtension> resolver)
        {
            // A null resolver or a null list gives no extensions. OfType keeps only extensions of
            // type T and drops nulls.
            return resolver?.GetExtensions()?.OfType<T>() ?? Enumerable.Empty<T>();
        }
    }
}
