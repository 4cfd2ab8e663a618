using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.Platform.Sales;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.SalesRetail.Helper;
using Evvevo.POS.Tests.DataAccess;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Moq;

namespace Evvevo.POS.Tests.Sales
{
    /// <summary>
    /// The sales screen's view models joined as the client joins them (SalesLibraryInstance,
    /// SalesLibraryAccess with the retail mediator), on a till, with the bill-grid plug-ins that
    /// config.extension names found by ExtensionResolver. The client's bridges (022's
    /// SalesClientLibrary and BillGridModelLibrary) work on the client's own sales screen, so
    /// ISalesToClientBridge is a mock holding the cart, and IBillGridModelItems hands each call to
    /// the grid view model's member of the same name, as BillGridModelLibrary does. The cart views are WPF controls, so the grid and totals are made while no vertical and
    /// no settings are set (they then build no views), and what those parts of the constructors
    /// set is set after.
    /// </summary>
    internal sealed class SalesScreen : IDisposable
    {
        private readonly string extensions = Path.Combine(Path.GetTempPath(), "evvevo-sales-" + Guid.NewGuid().ToString("N"));

        public SalesScreen(Till till, CartType cartType, params string[] billGridPlugins)
        {
            Directory.CreateDirectory(extensions);
            File.WriteAllLines(Path.Combine(extensions, "config.extension"), billGridPlugins.Select(i => "IBillGridCustomizationWPFExtension;" + i));
            CoreConfiguration.Instance = new RuntimeConfiguration<IPaymentWPFExtension, IProductSearchWPFExtension, IBillGridCustomizationWPFExtension, IExportWPFExtension,
                IProductInputWPFExtension, ISaleCartWPFExtension, ICustomerWPFExtension, IIntegrationWPFExtension>(extensions, extensions, extensions, extensions, extensions, extensions, extensions, extensions);
            Cart = new CartSegment(Guid.NewGuid()) { CartType = cartType };
            Client.Setup(i => i.CartSegment).Returns(Cart);
            Client.Setup(i => i.GetSyncEngine()).Returns(till.SyncEngine);
            Client.Setup(i => i.ValidateAuthTokenStatus()).Returns(true);
            Client.Setup(i => i.ValidateYearEndProcessCheck()).ReturnsAsync(true);
            var instance = new SalesLibraryInstance { SalesToClientBridge = Client.Object };
            var vertical = AppSettings.WebReporter.CurrentVertical;
            var settings = AppSettings.WebReporter.ConfigurationFactory;
            AppSettings.WebReporter.CurrentVertical = null;
            AppSettings.WebReporter.ConfigurationFactory = null;
            instance.SalesLibraryAccess.AssignSalesElements(cartType, Mediater);
            AppSettings.WebReporter.CurrentVertical = vertical;
            AppSettings.WebReporter.ConfigurationFactory = settings;
            Sales = MainSalesLibViewModel.Instance.SalesViewModel;
            var items = DispatchProxy.Create<IBillGridModelItems, GridItems>();
            ((GridItems)(object)items).Grid = Sales.BillGridViewModel;
            instance.BillGridModelItems = items;
            instance.SalesLibraryAccess.CreateSubSalesElements();
            // What the skipped parts of the constructors set from the settings.
            Sales.BillGridViewModel.BillItem = new List<Product>();
            Sales.BillGridViewModel.MultipleOfferList = new List<MultipleOffersResult>();
            typeof(BillGridLibViewModel).GetField("taxRoundOffDigits", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Sales.BillGridViewModel, 2);
            Sales.TotalViewModel.DecimalPlaces = settings.RoundOffValue;
        }

        public CartSegment Cart { get; }

        public Mock<ISalesToClientBridge> Client { get; } = new Mock<ISalesToClientBridge> { DefaultValue = DefaultValue.Mock };

        public RetailSalesMediater Mediater { get; } = new RetailSalesMediater();

        public SalesLibViewModel Sales { get; }

        public BillGridLibViewModel Grid => Sales.BillGridViewModel;

        public void Dispose()
        {
            CoreConfiguration.Instance = null;
            Directory.Delete(extensions, true);
        }

        /// <summary>
        /// Stand-in for 022's BillGridModelLibrary: each member goes to the grid's member of the
        /// same name and parameter types (and defaults for the grid's further optional ones).
        /// </summary>
        public class GridItems : DispatchProxy
        {
            public BillGridLibViewModel Grid { get; set; }

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                var types = targetMethod.GetParameters().Select(i => i.ParameterType).ToArray();
                // Where the grid's member has more parameters (optional ones after those of the
                // interface), as BillGridModelLibrary calls it: the rest take their defaults.
                var method = typeof(BillGridLibViewModel).GetMethod(targetMethod.Name, types)
                    ?? typeof(BillGridLibViewModel).GetMethods().Single(i => i.Name == targetMethod.Name && i.GetParameters().Length > types.Length
                        && i.GetParameters().Take(types.Length).Select(p => p.ParameterType).SequenceEqual(types) && i.GetParameters().Skip(types.Length).All(p => p.IsOptional));
                args = (args ?? new object[0]).Concat(method.GetParameters().Skip(types.Length).Select(p => p.DefaultValue)).ToArray();
                try
                {
                    return method.Invoke(Grid, args);
                }
                catch (TargetInvocationException exception)
                {
                    throw exception.InnerException;
                }
            }
        }
    }
}
