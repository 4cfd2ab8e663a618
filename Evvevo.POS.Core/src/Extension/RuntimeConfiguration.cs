/*
 * Builds the core configuration from eight extension resolvers, one for each extension kind:
 * payments, product search, bill-grid customization, exports, product input, sale carts, customers
 * and integrations. Each optional path overrides the default for its kind, and a null path falls
 * back to a fixed subfolder of ConfigFileResolver.ConfigInfo.ExtensionFolderPath. Because ??
 * short-circuits, that setting is read only for arguments left null. The resolvers do not scan any
 * folders until they are first queried.
 */
using System.IO;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Core.Extension
{
    public sealed class RuntimeConfiguration<T, U, V, W, X, Y, Z, I> : CoreConfiguration
        where T : class, IPaymentExtension
        where U : class, IProductSearchExtension
        where V : class, IBillGridCustomizationExtension
        where W : class, IExportExtension
        where X : class, IProductInputExtension
        where Y : class, ISaleCartExtension
        where Z : class, ICustomerExtension
        where I : class, IIntegrationExtension
    {
        /// <summary>
        /// An explicit path that is relative, like a default built from a relative
        /// ExtensionFolderPath, is resolved by ExtensionResolver against the application directory.
        /// For example, a folder path of "Ext" gives "Ext\Payments" under the executable's folder.
        /// </summary>
        public RuntimeConfiguration(
            string paymentsBasePath = null,
            string productSearchBasePath = null,
            string billGridCustomizationPath = null,
            string exportsBasePath = null,
            string productInputBasePath = null,
            string saleCartBasePath = null,
            string customerBasePath = null,
            string integrationBasePath = null)
            : base(
                new ExtensionResolver<T>(paymentsBasePath ?? Path.Combine(ConfigFileResolver.ConfigInfo.ExtensionFolderPath, "Payments")),
                new ExtensionResolver<U>(productSearchBasePath ?? Path.Combine(ConfigFileResolver.ConfigInfo.ExtensionFolderPath, "ProductSearchOptions")),
                new ExtensionResolver<V>(billGridCustomizationPath ?? Path.Combine(ConfigFileResolver.ConfigInfo.ExtensionFolderPath, "BillGridCustomizations")),
                new ExtensionResolver<W>(exportsBasePath ?? Path.Combine(ConfigFileResolver.ConfigInfo.ExtensionFolderPath, "Exports")),
                new ExtensionResolver<X>(productInputBasePath ?? Path.Combine(ConfigFileResolver.ConfigInfo.ExtensionFolderPath, "ProductInputs")),
                new ExtensionResolver<Y>(saleCartBasePath ?? Path.Combine(ConfigFileResolver.ConfigInfo.ExtensionFolderPath, "SaleCarts")),
                new ExtensionResolver<Z>(customerBasePath ?? Path.Combine(ConfigFileResolver.ConfigInfo.ExtensionFolderPath, "Customers")),
                new ExtensionResolver<I>(integrationBasePath ?? Path.Combine(ConfigFileResolver.ConfigInfo.ExtensionFolderPath, "Integrations"))
                )
        {
        }
    }
}
