/*
 * Builds the tab strip for a sale. The constructor takes the smart searches bound to tabs, first
 * from the receipt search for returns and then from the regular search view model, and removes
 * some of them depending on layout and settings. It then asks SetContent to build a view for each
 * tab and stores that view on the SmartSearch itself. SetContent maps each search to a WPF view.
 * Touch layouts get touch variants only outside a sales return, and all vertical-based tabs share
 * one VerticalTabContentViewModel held on the sales model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Common;
using System.Windows;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SyncEngine;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class TabViewContentViewModel : ViewModelBase<SalesViewModel>
    {

        public TabViewContentViewModel(SalesViewModel model) : base(model)
        {
            // Return branch: every product tab gets its content built, and the count covers them.
            if (model.CartSegment.CartType == CartType.SalesReturn && model.ReceiptsSearchViewModel != null && model.Model.CurrentVertical != null)
            {
                CategoryItem = model.ReceiptsSearchViewModel?.SmartSearches.Where(i => i.BindView == BindView.Tab);
                foreach (var g in CategoryItem)
                {
                    g.Content = SetContent(g);
                }
                SmartSearchCount = CategoryItem.Count();
            }
            // This runs after the return branch, so when both search view models exist the regular
            // searches replace CategoryItem and SmartSearchCount.
            if (model.SearchViewModel != null && model.Model.CurrentVertical != null)
            {
                // Where is deferred, so CategoryItem is a query that the later filters stack onto,
                // and each enumeration re-runs it against the current SmartSearches.
                CategoryItem = model.SearchViewModel?.SmartSearches.Where(i => i.BindView == BindView.Tab);
                // Touch layouts drop the delivery address tab.
                if (base.Model.IsTouchView)
                    CategoryItem = CategoryItem.Where(i => i.Name != POSClientConstants.DeliveryAddress);
                // The salesman tab is removed only when both settings are true; with sales person
                // disabled but no third-party login access, it stays.
                if (AppSettings.WebReporter.ConfigurationFactory.SalesPersonDisabled && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    CategoryItem = CategoryItem.Where(i => i.Name != POSClientConstants.SalesMan);
                }
                // Setting Content on the loop variable persists because the items are the
                // SmartSearch objects held by the source list, so enumerating CategoryItem again
                // yields them with their views.
                foreach (var g in CategoryItem)
                {
                    g.Content = SetContent(g);
                }
                // Count enumerates the filtered query again, but SetContent is not called a second
                // time.
                SmartSearchCount = CategoryItem.Count();
            }
        }

        private int smartSearchCount;
        public int SmartSearchCount
        {
            get
            {
                return smartSearchCount;
            }
            set
            {
                smartSearchCount = value;
                OnPropertyChanged(nameof(SmartSearchCount));
            }
        }
        private IEnumerable<SmartSearch> categoryItem;
        public IEnumerable<SmartSearch> CategoryItem
        {
            get { return categoryItem; }
            set
            {
                categoryItem = value;

                OnPropertyChanged(nameof(CategoryItem));
            }
        }

        /// <summary>
        /// Returns the view object for one tab, or null when the parsed option matches none of the
        /// cases below.
        /// </summary>
        public object SetContent(SmartSearch smartSearch)
        {

            if (smartSearch.IsVerticalBase)
            {
                // This is created at most once per sales model, with no item, so its cart view
                // starts hidden; every vertical-based tab reuses this same instance.
                base.Model.VerticalTabContentViewModel = base.Model.VerticalTabContentViewModel ?? new VerticalTabContentViewModel(base.Model, smartSearch, null);

                // Touch variants apply only outside a sales return, so a return in touch view
                // falls back to the regular layout.
                if (base.Model.IsTouchView && (base.Model.CartSegment.CartType != CartType.SalesReturn))
                {

                    return new VerticalTabContentTouch(base.Model.VerticalTabContentViewModel);
                }

                else
                {
                    return new VerticalTabContent(base.Model.VerticalTabContentViewModel);

                }
            }
            else
            {
                // For example, in touch view on a normal sale, a tab parsing to Customer gets
                // CustomerViewTouch, while the same tab on a return gets CustomerView.
                switch (EnumHelper.ParseEnum<SearchOption>(smartSearch.Name))
                {
                    case SearchOption.Customer:
                        if (base.Model.IsTouchView && (base.Model.CartSegment.CartType != CartType.SalesReturn))
                        {
                            return new CustomerViewTouch(base.Model.CustomerViewViewModel);
                        }
                        return new CustomerView(base.Model.CustomerViewViewModel);

                    case SearchOption.DeliveryAddress:
                        return new DeliveryView(base.Model.DeliveryViewModel);


                    case SearchOption.SalesPerson:
                        if (base.Model.IsTouchView && (base.Model.CartSegment.CartType != CartType.SalesReturn))
                        {
                            return new SalesManViewTouch(base.Model.SalesManViewModel);
                        }
                        return new SalesManView(base.Model.SalesManViewModel);

                    // This uses the shared view model already stored on the sales model as it is
                    // and does not create one.
                    case SearchOption.Verticals:
                        return new VerticalTabContent(base.Model.VerticalTabContentViewModel);

                }
                return null;
            }
        }
    }
}
