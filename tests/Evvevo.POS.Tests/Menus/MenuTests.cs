using System;
using System.Linq;
using System.Threading.Tasks;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.Platform.Menus;
using Evvevo.POS.Platform.Menus.ViewModel;
using Evvevo.POS.Tests.Sessions;
using Xunit;

namespace Evvevo.POS.Tests.Menus
{
    /// <summary>
    /// The side menu and About of 099, joined as 022 joins them (MenusLibraryInstance, its
    /// MenusLibraryAccess and MenusToChilderenBridge). The client side of the bridge,
    /// IMenusToClientBridge, is 022's MenusClientLibrary, which does not build yet: a
    /// BridgeRecorder stands in for it and records what the menus dispatch.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public class MenuTests
    {
        private readonly IMenusToClientBridge client;
        private readonly MenusLibraryInstance library;

        public MenuTests()
        {
            ConfigFileResolver.ConfigInfo = new ConfigFileClass { Printer = "None" };
            AppSettings.WebReporter.AppType = new EVVEVOApp();
            AppSettings.WebReporter.CurrentBaseProduct = new RetailEasySpecification();
            AppSettings.WebReporter.CurrentVertical = new RetailVertical();
            AppSettings.WebReporter.ConfigurationFactory = new ConfigurationFactory { AllowReceiptOption = true, AllowCollectionEntry = false, AllowSession = true, Location = new Evvevo.POS.CoreHelper.DataBase.Models.Location() };
            AppSettings.WebReporter.RegisterName = "Counter 1";
            client = BridgeRecorder.Create<IMenusToClientBridge>(
                ("CheckPOSAccess", Task.FromResult(true)),
                ("GetBrandingConstants", (Func<object[], object>)(args => "https://brand.example/" + args[0])),
                ("get_RegisterLibraryAccess", BridgeRecorder.Create<IRegisterLibraryAccess>(("get_BaseProductDetails", null))));
            library = new MenusLibraryInstance { MenusToClientBridge = client };
        }

        [Fact]
        public void MenuActionsAreDispatchedToTheClient()
        {
            var menu = NewMenu();

            menu.MenuAction.Execute("transactions");
            menu.HelpMenuAction.Execute("Feedback");
            menu.GeneralMenuAction.Execute("ForceFullSync");

            var calls = BridgeRecorder.Of(client);
            Assert.Equal(AppSettings.MenuList.Transactions, Assert.Single(calls.CallsOf("TriggerClientMenus"))[0]);
            Assert.Equal(AppSettings.HelpMenuList.Feedback, Assert.Single(calls.CallsOf("TriggerClientHelpMenus"))[0]);
            Assert.Equal(AppSettings.GeneralMenuList.ForceFullSync, Assert.Single(calls.CallsOf("TriggerClientGeneralMenus"))[0]);
            Assert.Equal(3, calls.CallsOf("TriggerClearTagItem").Count());
        }

        [Fact]
        public void MenuIsNotOpenedWithoutPOSAccess()
        {
            BridgeRecorder.Of(client).Returns["CheckPOSAccess"] = Task.FromResult(false);

            NewMenu().MenuAction.Execute("Transactions");

            Assert.Empty(BridgeRecorder.Of(client).CallsOf("TriggerClientMenus"));
            Assert.Empty(BridgeRecorder.Of(client).CallsOf("TriggerClearTagItem"));
        }

        [Fact]
        public void MenusOfferOnlyWhatTheStoreAllows()
        {
            var names = NewMenu().Menus.Select(i => i.Name).ToList();

            Assert.Contains("Receipts", names);
            Assert.Contains("Session", names);
            Assert.DoesNotContain("CollectionEntry", names);
            Assert.DoesNotContain("Widget", names);
        }

        [Fact]
        public void HelpMenuCarriesTheContactsAndAboutTheLinks()
        {
            var help = NewMenu().HelpMenus;
            var about = new AboutViewModel(library.MenusLibInstanceViewModel);

            Assert.Equal("https://brand.example/MailUsUrlContent", help.Single(i => i.Name == "EMail").Values);
            Assert.Equal("https://brand.example/CompanyContactNumber", help.Single(i => i.Name == "ContactNumber").Values);
            Assert.Equal("https://brand.example/CompanyUrl", about.AboutMenus.Single(i => i.AboutMenu == AboutMenu.WebSite).HyperLink);
            Assert.Equal("Counter 1", about.AboutRegisterName);
            Assert.Equal("None", about.PrinterMode);
        }

        private MenuLibViewModel NewMenu()
        {
            return new MenuLibViewModel(library.MenusLibInstanceViewModel, library.MenusLibraryAccess.MenusToChilderenBridge);
        }
    }
}
