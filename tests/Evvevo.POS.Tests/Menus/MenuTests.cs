/*
 * Drives MenuLibViewModel and AboutViewModel, with the client bridge replaced by a Moq mock. The
 * tests check four things: menu commands reach the client as enum values, each followed by
 * TriggerClearTagItem; nothing is sent when CheckPOSAccess returns false; the menu list follows
 * the store settings; and the help and About links come from GetBrandingConstants. The constructor
 * sets static settings and mock replies afresh for each test. Dispose hands the settings back to
 * TillSettings.
 */
using System;
using System.Linq;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Menus;
using Evvevo.POS.Platform.Menus.ViewModel;
using Evvevo.POS.Tests.Payments;
using Moq;
using Xunit;

namespace Evvevo.POS.Tests.Menus
{
    /// <summary>
    /// The side menu and About of Platform.Menus, joined as Platform.CommonClient joins them (MenusLibraryInstance, its
    /// MenusLibraryAccess and MenusToChilderenBridge). The client side of the bridge,
    /// IMenusToClientBridge (MenusClientLibrary, which drives the client's windows), is a
    /// mock that records what the menus dispatch.
    /// </summary>
    [Collection("ConfigFileResolver")]
    public sealed class MenuTests : IDisposable
    {
        private readonly TillSettings settings = new TillSettings();
        private readonly Mock<IMenusToClientBridge> client = new Mock<IMenusToClientBridge> { DefaultValue = DefaultValue.Mock };
        private readonly MenusLibraryInstance library;

        public MenuTests()
        {
            ConfigFileResolver.ConfigInfo.Printer = "None";
            settings.Factory.AllowReceiptOption = true;
            settings.Factory.AllowSession = true;
            settings.Factory.Location = new Evvevo.POS.CoreHelper.DataBase.Models.Location();
            // The register name set here is read back as AboutRegisterName.
            AppSettings.WebReporter.RegisterName = "Counter 1";
            client.Setup(i => i.CheckPOSAccess()).ReturnsAsync(true);
            // The reply puts the requested key after a fixed prefix, so each assertion can see
            // which branding key a link was built from.
            client.Setup(i => i.GetBrandingConstants(It.IsAny<string>())).Returns<string>(value => "https://brand.example/" + value);
            client.Setup(i => i.RegisterLibraryAccess.BaseProductDetails).Returns((IBaseProductDetails)null);
            // The library is wired to the mock before any view model is made from it.
            library = new MenusLibraryInstance { MenusToClientBridge = client.Object };
        }

        public void Dispose()
        {
            settings.Dispose();
        }

        [Fact]
        public void MenuActionsAreDispatchedToTheClient()
        {
            var menu = NewMenu();

            menu.MenuAction.Execute("transactions");
            menu.HelpMenuAction.Execute("Feedback");
            menu.GeneralMenuAction.Execute("ForceFullSync");

            client.Verify(i => i.TriggerClientMenus(It.IsAny<AppSettings.MenuList>()), Times.Once);
            client.Verify(i => i.TriggerClientMenus(AppSettings.MenuList.Transactions));
            client.Verify(i => i.TriggerClientHelpMenus(AppSettings.HelpMenuList.Feedback), Times.Once);
            client.Verify(i => i.TriggerClientGeneralMenus(AppSettings.GeneralMenuList.ForceFullSync), Times.Once);
            // Three actions were run, so TriggerClearTagItem is expected three times.
            client.Verify(i => i.TriggerClearTagItem(), Times.Exactly(3));
        }

        [Fact]
        public void MenuIsNotOpenedWithoutPOSAccess()
        {
            // Moq uses the most recent setup, so this overrides the constructor's true for this
            // test.
            client.Setup(i => i.CheckPOSAccess()).ReturnsAsync(false);

            NewMenu().MenuAction.Execute("Transactions");

            client.Verify(i => i.TriggerClientMenus(It.IsAny<AppSettings.MenuList>()), Times.Never);
            client.Verify(i => i.TriggerClearTagItem(), Times.Never);
        }

        [Fact]
        public void MenusOfferOnlyWhatTheStoreAllows()
        {
            var names = NewMenu().Menus.Select(i => i.Name).ToList();

            Assert.Contains("Receipts", names);
            Assert.Contains("Session", names);
            // Nothing set in the constructor enables CollectionEntry or Widget, so neither should
            // be offered.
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
            // Each call makes a new view model over the same library and its bridge.
            return new MenuLibViewModel(library.MenusLibInstanceViewModel, library.MenusLibraryAccess.MenusToChilderenBridge);
        }
    }
}
