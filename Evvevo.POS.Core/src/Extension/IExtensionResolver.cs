/*
 * Plug-in contracts in which every extension kind inherits the IExtension metadata set and adds a
 * single BuildNew factory returning its own base type. Each factory takes what that kind needs: a
 * payment or export wrapper, the POS container, an untyped product, five untyped objects for
 * customers, or nothing. IExtensionResolver looks extensions up by UID or lists them and also
 * exposes a BasePath. IExtensionItem links an item back to its extension through ExtensionUID.
 */
using System;
using System.Collections.Generic;

namespace Evvevo.POS.Core.Extension
{
    public interface IExtension
    {
        Guid UID { get; }

        int SortIndex { get; }

        string Name { get; }

        string UniqueName { get; }

        string Version { get; }

        string Author { get; }

        string Description { get; }

        string CategoryName { get; }

        object DataProvider { get; }
    }

    public interface IExtensionItem : Core.Common.IItem
    {
        Guid ExtensionUID { get; }
    }

    public interface IPaymentExtension : Core.Extension.IExtension
    {
        PaymentBase BuildNew(Domain.Models.PaymentWrapper pos);
    }

    public interface ICustomerExtension : Core.Extension.IExtension
    {
        CustomerBase BuildNew(object gstStateMasters, object customerAttributesVisibility, object customerCategories, object customerRoutes, object customerPriceLevelResult);
    }

    public interface IProductSearchExtension : Core.Extension.IExtension
    {
        ProductSearchBase BuildNew(Evvevo.POS.Core.Common.POSContainer pos);
    }

    public interface IIntegrationExtension : Core.Extension.IExtension
    {
        IntegrationBase BuildNew();
    }

    public interface IBillGridCustomizationExtension : Core.Extension.IExtension
    {
        BillGridCustomizationBase BuildNew(object product);
    }

    public interface IProductInputExtension : Core.Extension.IExtension
    {
        ProductInputBase BuildNew(object product);
    }

    public interface ISaleCartExtension : Core.Extension.IExtension
    {
        SaleCartBase BuildNew();
    }
    public interface IExportExtension : Core.Extension.IExtension
    {
        ExportBase BuildNew(Domain.Models.ExportWrapper pos);
    }

    /// <summary>
    /// Covariant in T, so a resolver for one extension kind can be used where
    /// IExtensionResolver&lt;IExtension&gt; is expected; T must be a reference type implementing
    /// IExtension.
    /// </summary>
    public interface IExtensionResolver<out T> where T : class, Core.Extension.IExtension
    {
        string BasePath { get; }

        T GetExtension(Guid uid);

        IEnumerable<T> GetExtensions();
    }
}
