using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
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
    /// SalesLibraryAccess with the retail mediator), on a till, with the plug-ins that
    /// RuntimeConfiguration finds under the extension folder given (the Extensions folder the
    /// client ships beside its program), as the client's start makes it. The client's bridges (SalesClientLibrary and BillGridModelLibrary)
    /// work on the client's own sales screen, so ISalesToClientBridge is a mock holding the cart,
    /// and IBillGridModelItems hands each call to the grid view model's member of the same name,
    /// as BillGridModelLibrary does. The cart views are WPF controls: without WPF (the Linux test
    /// run) the grid and totals are made while no vertical and no settings are set (they then
    /// build no views, and no sale cart), and what those parts of the constructors set is set
    /// after; with WPF (withViews, under Wine) they are made as in the client.
    /// </summary>
    internal sealed class SalesScreen : IDisposable
    {
        private readonly Till till;

        public SalesScreen(Till till, CartType cartType, string extensionFolder, bool withViews = false)
        {
            this.till = till;
            ConfigFileResolver.ConfigInfo.ExtensionFolderPath = extensionFolder;
            CoreConfiguration.Instance = new RuntimeConfiguration<IPaymentWPFExtension, IProductSearchWPFExtension, IBillGridCustomizationWPFExtension, IExportWPFExtension,
                IProductInputWPFExtension, ISaleCartWPFExtension, ICustomerWPFExtension, IIntegrationWPFExtension>(null, null, null, null, null, null, null, null);
            Cart = new CartSegment(Guid.NewGuid()) { CartType = cartType };
            Client.Setup(i => i.CartSegment).Returns(Cart);
            Client.Setup(i => i.GetSyncEngine()).Returns(till.SyncEngine);
            Client.Setup(i => i.ValidateAuthTokenStatus()).Returns(true);
            Client.Setup(i => i.ValidateYearEndProcessCheck()).ReturnsAsync(true);
            var instance = new SalesLibraryInstance { SalesToClientBridge = Client.Object };
            var vertical = AppSettings.WebReporter.CurrentVertical;
            var settings = AppSettings.WebReporter.ConfigurationFactory;
            if (!withViews)
            {
                AppSettings.WebReporter.CurrentVertical = null;
                AppSettings.WebReporter.ConfigurationFactory = null;
            }
            instance.SalesLibraryAccess.AssignSalesElements(cartType, Mediater);
            AppSettings.WebReporter.CurrentVertical = vertical;
            AppSettings.WebReporter.ConfigurationFactory = settings;
            Sales = MainSalesLibViewModel.Instance.SalesViewModel;
            var items = DispatchProxy.Create<IBillGridModelItems, GridItems>();
            ((GridItems)items).Grid = Sales.BillGridViewModel;
            instance.BillGridModelItems = items;
            instance.SalesLibraryAccess.CreateSubSalesElements();
            if (!withViews)
            {
                // What the skipped parts of the constructors set from the settings.
                Sales.BillGridViewModel.BillItem = new List<Product>();
                Sales.BillGridViewModel.MultipleOfferList = new List<MultipleOffersResult>();
                typeof(BillGridLibViewModel).GetField("taxRoundOffDigits", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Sales.BillGridViewModel, 2);
                Sales.TotalViewModel.DecimalPlaces = settings.RoundOffValue;
            }
        }

        public CartSegment Cart { get; }

        public Mock<ISalesToClientBridge> Client { get; } = new Mock<ISalesToClientBridge> { DefaultValue = DefaultValue.Mock };

        public RetailSalesMediater Mediater { get; } = new RetailSalesMediater();

        public SalesLibViewModel Sales { get; }

        public BillGridLibViewModel Grid => Sales.BillGridViewModel;

        /// <summary>
        /// A barcode scanned: looked up as the scanner's search does
        /// (SearchViewModel.GetSearchResult: the active products of that EAN code), and what it
        /// found bound as the search binds a scan; done when the bill grid has done with it.
        /// </summary>
        public async Task ScanAsync(string barcode)
        {
            List<Product> found = (await Sales.ProductAccess.GetProuctListByEanCodeAsync(barcode, till.SyncEngine, CancellationToken.None, false)).Result;
            Grid.IsBindItemRunning = true;
            await Grid.BindSalesItem(found?.SingleOrDefault(), true, false, 0, false);
            for (int wait = 0; Grid.IsBindItemRunning && wait < 200; wait++)
            {
                await Task.Delay(50);
            }
        }

        public void Dispose()
        {
            CoreConfiguration.Instance = null;
        }

        /// <summary>
        /// Stand-in for BillGridModelLibrary: each member goes to the grid's member of the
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
