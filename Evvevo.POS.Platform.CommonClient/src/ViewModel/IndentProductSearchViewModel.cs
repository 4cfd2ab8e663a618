/*
 * Drives the product search box of the indent screen. SearchText and the optional tag selection
 * decide a SearchModule, reading Products runs a blocking repository search for that module, and
 * choosing a result hands it to the owning IndentViewModel to bind as an indent item. Every
 * assignment to CurrentSearchModule also picks the data template name the view uses for results,
 * so searching, not-found handling and selection each change the visible template as a side
 * effect. A configuration value read once in the constructor can switch to scan-only mode, where
 * name and code searches return nothing and show an empty template.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

using System.Windows;
using System.Windows.Media.Animation;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class IndentProductSearchViewModel : ViewModelBase<IndentViewModel>
    {
        private string searchText;
        private string searchViewTemplateName;
        private ICommand selectedItemCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;
        private IEnumerable products;
        private ObservableCollection<string> tagItems;
        private SearchModule currentSearchModule;
        /// <summary>
        /// Starts true; Focus and OnlyFocus switch it off and back on to signal the view.
        /// </summary>
        private bool userShouldEditValueNow = true;
        /// <summary>
        /// Fixed at construction; when set, it suppresses name and code searches and their result
        /// template.
        /// </summary>
        private bool isScanOnly;

        public IndentProductSearchViewModel(IndentViewModel model)
            : base(model)
        {
            ProductAccess = new ProductRepositryAccess();
            TagItems = new ObservableCollection<string>();
            // A value of 1 or 2 from this setting enables scan-only mode, and any other value
            // leaves normal searching on.
            int searchOption = AppSettings.WebReporter.GetConfigIntValues(0, "AFPBE");
            isScanOnly = searchOption == 2 || searchOption == 1;
            SmartSearches = GetSearchTypes();
            // The first entry built by GetSearchTypes becomes the initial smart search.
            CurrentsmartSearch = SmartSearches?.First();
        }
        public ICommand SelectedItemCommand
        {
            get
            {
                return selectedItemCommand ?? (selectedItemCommand = new RelayCommand<object>(ExecuteSearch));
            }
        }
        public ICommand GotFocusCommand
        {
            get
            {
                return gotFocusCommand ?? (gotFocusCommand = new RelayCommand(GotFocus));
            }
        }
        public ICommand AssignFocusCommand { get { return assignFocusCommand ?? (assignFocusCommand = new RelayCommand(Focus)); } }
        public bool IsPerformingEancodeOptimization { get; set; }
        public SearchModule CurrentSearchModule
        {
            get
            {
                return currentSearchModule;
            }

            set
            {
                currentSearchModule = value;
                // Each assignment recalculates SearchViewTemplateName, even when the value is
                // unchanged; the module property itself raises no change notification.
                ToSetSearchTemplate(value);
            }
        }
        public bool IsTouchViewDefault { get; set; }
        public SmartSearch CurrentsmartSearch { get; set; }

        public ProductSearchBase SearchBase { get; set; }

        public ProductRepositryAccess ProductAccess { get; set; }

        public List<SmartSearch> SmartSearches { get; set; }

        public ObservableCollection<string> TagItems
        {
            get
            {
                return tagItems;
            }
            set
            {
                tagItems = value;
                OnPropertyChanged("TagItems");
            }
        }

        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        public string SearchViewTemplateName
        {
            get
            {
                return searchViewTemplateName;
            }
            set
            {
                searchViewTemplateName = value;
                OnPropertyChanged("SearchViewTemplateName");
            }
        }

        public IEnumerable Products
        {
            get
            {
                // Each read runs the whole search again on the calling thread without
                // cancellation, and it replaces whatever the setter stored.
                products = GetSearchValues(CancellationToken.None);
                return products;
            }
            set
            {
                products = value;
                OnPropertyChanged("Products");
            }
        }

        public bool UserShouldEditValueNow
        {
            get
            {
                return userShouldEditValueNow;
            }
            set
            {
                userShouldEditValueNow = value;
                OnPropertyChanged("UserShouldEditValueNow");
            }
        }

        public void Focus()
        {
            // Setting false and then true raises two notifications, so a binding on this flag sees
            // a change even though the value ends as true; the owner's indent selection flag is
            // cleared as well.
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
            Model.IsIndentSelected = false;
        }
        public void OnlyFocus()
        {
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
        }


        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                // With no tags, the search falls back to item names; with tags, the current smart
                // search chooses the module.
                if (TagItems.Count == 0)
                {
                    CurrentSearchModule = SearchModule.ItemName;
                }
                else if (TagItems.Count > 0)
                {
                    SetSearchModeule(CurrentsmartSearch);
                }

                // A null or empty SearchText skips the search and ends in the null return below.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    switch (CurrentSearchModule)
                    {
                        // The enum's default value is searched the same way as ItemName.
                        case default(SearchModule):
                        case SearchModule.ItemName:
                            return isScanOnly ? null : ProductSearch(SearchText, ProductSearchCatagory.Name);
                        case SearchModule.ItemCode:
                            return isScanOnly ? null : ProductSearch(SearchText, ProductSearchCatagory.Id);
                        default:
                            // Other modules, such as VerticalBase, search by name with the
                            // caller's token and return the raw result, without the not-found
                            // placeholder.
                            return (isScanOnly) ? null : ProductAccess.GetProuctsBySearchAsync(SearchText, ProductSearchCatagory.Name, Model.Model.Model.SyncHelper.SyncEngine, token, false, false).Result.Result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and turned into a null result, so the bound list shows
                // nothing.
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.IsServiceSearchLoad, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            return null;
        }

        public async void ExecuteSearch(object result)
        {
            // A null selection while scanning by EAN means the scanned code matched nothing, so
            // the user is alerted; any other null selection is ignored.
            if (CurrentSearchModule == SearchModule.EanCode && result == null)
            {
                AlertHelper.ScannedItemNotFound();
                return;
            }
            if (result == null) { return; }

            // Modules not listed here, including ItemEnquiry after a not-found search, leave the
            // selection unbound.
            switch (CurrentSearchModule)
            {
                case default(SearchModule):
                case SearchModule.ItemName:
                case SearchModule.ItemCode:
                    // The boolean tells BindProductItem whether the item came from an EAN scan;
                    // afterwards the module and tags are reset so the next search starts as a
                    // plain name search.
                    await Model.BindProductItem(result, false);
                    CurrentSearchModule = SearchModule.ItemName;
                    TagItems.Clear();
                    break;
                case SearchModule.EanCode:
                    await Model.BindProductItem(result, true);
                    CurrentSearchModule = SearchModule.ItemName;
                    TagItems.Clear();
                    break;
            }
        }
        private IEnumerable ProductSearch(string searchText, ProductSearchCatagory catagory)
        {
            // Blocks until the asynchronous repository call completes, then takes the inner
            // result.
            IEnumerable products = ProductAccess.GetProuctsBySearchAsync(searchText, catagory, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false, false).Result.Result;
            // Calling MoveNext on a fresh enumerator tests for at least one item without counting
            // the whole sequence.
            if (products != null && products.GetEnumerator().MoveNext())
            {
                return products;
            }
            else
            {
                // When nothing matches, one placeholder product carries the message and the module
                // moves to ItemEnquiry, which ToSetSearchTemplate maps to DefaultTemplate; while
                // the module stays ItemEnquiry, selecting the placeholder binds nothing.
                List<Product> productNotFound = new List<Product>() { new Product() { Name = "Item not found." } };
                CurrentSearchModule = SearchModule.ItemEnquiry;
                return productNotFound;
            }
        }

        private void SetSearchModeule(SmartSearch smartSearch)
        {
            // A vertical-based smart search takes precedence over its name; otherwise the name is
            // parsed as a SearchOption, and anything other than ItemCode maps to ItemName.
            if (smartSearch.IsVerticalBase)
            {
                CurrentSearchModule = SearchModule.VerticalBase;
            }
            else
            {
                switch (EnumHelper.ParseEnum<SearchOption>(smartSearch.Name))
                {
                    case SearchOption.ItemName:
                        CurrentSearchModule = SearchModule.ItemName;
                        break;
                    case SearchOption.ItemCode:
                        CurrentSearchModule = SearchModule.ItemCode;
                        break;
                    default:
                        CurrentSearchModule = SearchModule.ItemName;
                        break;
                }
            }
        }
        private void GotFocus()
        {
            // Focusing the search box clears the owner's current indent selection.
            Model.SelectedIndentList = null;
            Model.IsIndentSelected = false;
        }

        private List<SmartSearch> GetSearchTypes()
        {
            Array availableSearchTypes = Enum.GetValues(typeof(SearchOption));
            List<SmartSearch> smartSearches = new List<SmartSearch>();
            // Only the first two values returned by Enum.GetValues become smart searches, each
            // using its index as Id and bound to the sale cart view.
            for (int i = 0; i < 2; i++)
            {
                string name = availableSearchTypes.GetValue(i)?.ToString();
                smartSearches.Add(new SmartSearch() { Name = name, Id = i, IsVerticalBase = false, BindView = BindView.SaleCart });
            }
            return smartSearches;
        }

        private void ToSetSearchTemplate(SearchModule searchModule)
        {
            // Scan-only mode uses the empty template for name and code searches; EanCode and the
            // other modules keep their usual templates.
            if (isScanOnly && (searchModule == SearchModule.ItemName || searchModule == SearchModule.ItemCode))
            {
                SearchViewTemplateName = "EmptyTemplate";
            }
            else
            {
                switch (searchModule)
                {
                    case SearchModule.ItemName:
                    case SearchModule.ItemCode:
                    case SearchModule.EanCode:
                    case SearchModule.Enquiry:
                        // With the DISPS setting on, the vertical's ShowAliasInLOV flag chooses
                        // between the alias template and the stock template; with DISPS off, the
                        // plain product template is used.
                        SearchViewTemplateName = AppSettings.WebReporter.GetConfigBoolValues("DISPS") ? AppSettings.WebReporter.CurrentVertical.ShowAliasInLOV ? "ProductTemplateWithAlias" : "ProductTemplateWithStock" : "ProductTemplate"; break;
                    case SearchModule.ProductGroup:
                    case SearchModule.Focused:
                    case SearchModule.Plugin:
                    case SearchModule.VerticalBase:
                    default:
                        // Group, focused, plugin and vertical searches, plus any unlisted module
                        // such as ItemEnquiry, share the default template.
                        SearchViewTemplateName = "DefaultTemplate";
                        break;
                }
            }
        }
    }
}
