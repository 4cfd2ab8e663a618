/*
 * Holds one process-wide configuration object that maps extension identifiers to builders for
 * payments, product search, bill grid customization, export, product input, sale carts, customers
 * and integrations. The entry point assigns a concrete subclass to Instance once. After that, core
 * code calls a BuildNew method with an extension Guid; the matching resolver looks up that
 * extension and, if it finds one, has it build a fresh object from the given arguments. Reading
 * Instance before it is set throws, so IsConfigured is the check for code that may run earlier.
 */
using System;

using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;

namespace Evvevo.POS.Core.Common
{

    /// <summary>
    /// Provides globally-accessible, application-scoped settings.
    /// The object graph used to initialize an instance of this class is reachable
	/// from every core class, so keep in mind the consequences to memory usage and
	/// garbage collection before adding objects or trees to this type.
    /// </summary>
    public abstract class CoreConfiguration
    {
        private static CoreConfiguration instance;

        public static CoreConfiguration Instance
        {
            // Fails at the first read instead of returning null, so a missing setup shows up here
            // rather than as a later null dereference.
            get => instance ?? throw new InvalidOperationException("Core Configuration settings must be set at the application entry point, and before any call to its get accessor");
            // Nothing guards this setter: assigning again replaces the shared instance, and
            // assigning null makes Instance throw again and IsConfigured return false.
            set => instance = value;
        }

        public static bool IsConfigured => instance != null;

        /// <summary>
        /// Protected because the class is abstract, so a subclass supplies the eight resolvers.
        /// None is checked for null, and a null resolver makes its BuildNew method throw
        /// NullReferenceException.
        /// </summary>
        protected CoreConfiguration(
            
            IExtensionResolver<IPaymentExtension> paymentFactory,
            IExtensionResolver<IProductSearchExtension> productSearchFactory,
            IExtensionResolver<IBillGridCustomizationExtension> billGridCustomizationFactory,
            IExtensionResolver<IExportExtension> exportFactory,
            IExtensionResolver<IProductInputExtension> productInputFactory,
            IExtensionResolver<ISaleCartExtension> saleCartFactory,
            IExtensionResolver<ICustomerExtension> customerFactory,
            IExtensionResolver<IIntegrationExtension> integrationFactory
            )
        {
           
            PaymentFactory = paymentFactory;
            ProductSearchFactory = productSearchFactory;
            BillGridCustomizationFactory = billGridCustomizationFactory;
            ExportFactory = exportFactory;
            ProductInputFactory = productInputFactory;
            SaleCartFactory = saleCartFactory;
            CustomerFactory = customerFactory;
            IntegrationFactory = integrationFactory;
        }


        public IExtensionResolver<IPaymentExtension> PaymentFactory { get; }

        public IExtensionResolver<IProductSearchExtension> ProductSearchFactory { get; }

        public IExtensionResolver<IBillGridCustomizationExtension> BillGridCustomizationFactory { get; }

        public IExtensionResolver<IExportExtension> ExportFactory { get; }

        //item input
        public IExtensionResolver<IProductInputExtension> ProductInputFactory { get; }

        //sale cart
        public IExtensionResolver<ISaleCartExtension> SaleCartFactory { get; }
        public PaymentBase BuildNewPayment(PaymentWrapper payment, Guid extensionUID)
        {
            // When GetExtension returns null for an unknown Guid, the ?. operator passes that null
            // through as the result, so callers must check what they get back.
            return PaymentFactory.GetExtension(extensionUID)?.
                BuildNew(payment);
        }
        public ProductSearchBase BuildNewProductSearch(POSContainer container, Guid extensionUID)
        {
            return ProductSearchFactory.GetExtension(extensionUID)?.
                BuildNew(container);
        }
      
        public BillGridCustomizationBase BuildNewBillGridCustomization(object product, Guid extensionUID)
        {
            return BillGridCustomizationFactory.GetExtension(extensionUID)?.
                BuildNew(product);
        }
        public ExportBase BuildNewExport(ExportWrapper export, Guid extensionUID)
        {
            return ExportFactory.GetExtension(extensionUID)?.
                BuildNew(export);
        }

        public ProductInputBase BuildNewProductInput(object product, Guid extensionUID)
        {
            return ProductInputFactory.GetExtension(extensionUID)?.
                BuildNew(product);
        }

        public SaleCartBase BuildNewSaleCart(Guid extensionUID)
        {
            // Unlike the other builders, sale carts and integrations take no input, and BuildNew
            // is called with no arguments.
            return SaleCartFactory.GetExtension(extensionUID)?.
                BuildNew();
        }

        public CustomerBase BuildNewCustomer(object  gstMasterAttributes, object customerAttributesVisibility, object customerCategories,
            object customerRoutes, object customerPriceLevel, Guid extensionUID)
        {
            return CustomerFactory.GetExtension(extensionUID)?.
                BuildNew(gstMasterAttributes, customerAttributesVisibility, customerCategories, customerRoutes, customerPriceLevel);
        }

        public IExtensionResolver<ICustomerExtension> CustomerFactory { get; }

        public IntegrationBase BuildNewIntegration(Guid extensionUID)
        {
            return IntegrationFactory.GetExtension(extensionUID)?.
                BuildNew();
        }

        public IExtensionResolver<IIntegrationExtension> IntegrationFactory { get; }

        /// <summary>
        /// There is one name per extension kind, in the same order as the resolvers. PaymentsFolder
        /// and BillGridCustomizationsFolder hold the same text as POSClientConstants.Payments and
        /// POSClientConstants.BillGridCustomizations.
        /// </summary>
        public const string PaymentsFolder = "Payments";
        public const string ProductSearchOptionsFolder = "ProductSearchOptions";
        public const string BillGridCustomizationsFolder = "BillGridCustomizations";
        public const string ExportsFolder = "Exports";
        public const string ProductInputsFolder = "ProductInputs";
        public const string SaleCartsFolder = "SaleCarts";
        public const string CustomersFolder = "Customers";
        public const string IntegrationsFolder = "Integrations";
    }
}
