/*
 * Drives the category and product tile panel of the sales screen. It builds the category list: a
 * built-in "All Items" entry with Id 0, an optional "Favorites" entry with Id -1, then the active,
 * displayable categories from the repository. It loads products whenever SelectedCategoryItem
 * changes. Paging state (SelectedIndex, PageSize, TotalIndex, StartIndex, EndIndex) is shared by
 * the selection setter, Next, Previous and LoadMore, and PageSepartion must run after
 * SelectedIndex changes and before each repository query. Category search filters
 * SearchCategoryItem into CategoryItem and reselects the first hit, which reloads products. Tile
 * clicks either add a product to the cart of the parent SalesViewModel or start filling an empty
 * favourite slot.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using static Evvevo.POS.Core.Settings.AppSettings;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SearchOption = Evvevo.POS.Core.Domain.Models.SearchOption;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class CategoryProductsViewModel : ViewModelBase<SalesViewModel>
    {
        /// <summary>
        /// The list the view shows; after a category search it holds only the matches, while
        /// searchCategoryItem keeps the full list that searches start from.
        /// </summary>
        private IEnumerable<Category> categoryItem;
        private IEnumerable<Category> searchCategoryItem;
        private Category selectedCategoryItem;
        private IEnumerable<Product> products;
        /// <summary>
        /// True only while the "All Items" entry (Id 0) is selected; LoadMore reads it to decide
        /// whether the per-category count limits paging.
        /// </summary>
        private bool isAllCategory = false;
        private int itemHeight;
        private int itemWidth;
        private string categorySearchValue;
        private ICommand productClickCommand;
        private ICommand favDeleteClickCommand;
        private ICommand nextCommand, previousCommand, showCategoryListCommand, loadMoreCommand;
        private Visibility isProductSelectionByScanOnlyVisibility = Visibility.Collapsed;
        private Visibility categoryVisibility = Visibility.Visible;
        private Visibility showLoadMoreButton;
        private bool isScrolBarVisible = false;
        private Visibility showCategoriesInSalesCart = Visibility.Collapsed;
        private Visibility noItemVisibility = Visibility.Collapsed;
        private Visibility noCategoryVisibility = Visibility.Collapsed;
        /// <summary>
        /// ListView whose inner ScrollViewer IsVerticalScrollBarVisible inspects; while it is null
        /// that check returns false.
        /// </summary>
        private ListView _myListView;
        public int CategoryFirstColumnDefinition { get; set; } = 0;

        public int CategorySecondColumnDefinition { get; set; } = 1;

        public string CategoryFirstColumnDefinitionWidth { get; set; } = "Auto";

        public string CategorySecondColumnDefinitionWidth { get; set; } = "8*";

        /// <summary>
        /// Starting page size; the SelectedCategoryItem setter recomputes it from the panel size
        /// once CategoryProductItemControl is assigned.
        /// </summary>
        public int PageSize { get; set; } = 35;

        public bool IsCustomizationRunning { get; set; } = false;

        private Thickness categoryScrollViewerMargin;

        /// <summary>
        /// Kept as a double and set from the number of entries in CategoryItem, built-in entries
        /// included.
        /// </summary>
        private double totalCategoryCount;



        public CategoryProductsViewModel(SalesViewModel model) : base(model)
        {

            // The category panel starts visible unless the configuration says it is collapsed
            // manually.
            model.CategoryVisibility = !ConfigFileResolver.ConfigInfo.IsCategorySearchCollapseManually ? Visibility.Visible : Visibility.Collapsed;
            // Scan-only selection is on when the scan-only setting is set and either third-party
            // login access is off or users are explicitly limited to scanning; in that mode no
            // categories or product counts are loaded.
            IsProductSelectionByScanOnly = AppSettings.WebReporter.ConfigurationFactory.SerachByScanOnly && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.AllowUserProductsOnlyByScan);
            IsProductSelectionByScanOnlyVisibility = BoolHelper.ToInverseVisibility(IsProductSelectionByScanOnly);
            CategoryRepositry = new CategoryRepositryAccess();

            CategoryItem = new List<Category>();

            // Built-in "All Items" entry; Id 0 is the value the SelectedCategoryItem setter treats
            // as "page through every product".
            Category category = new Category();
            category.Name = "All Items";
            category.Id = 0;
            List<Category> tempCategory = new List<Category>();
            tempCategory.Add(category);

            if (!IsProductSelectionByScanOnly)
            {
                // The repository calls are blocked on with .Result, so the constructor waits for
                // the category list before continuing.
                CategoryItem = CategoryRepositry.GetCategoriesAsync(model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result;
                CategoryItem = CategoryItem.Where(i => i.ShouldDisplayCategory && i.Status == "Active");
                tempCategory.AddRange(CategoryItem?.ToList());
                // Total product count over all categories; it drives the page count for "All
                // Items" and is 0 when the call returns no result.
                TotalCount = CategoryRepositry.GetProductsCount(model.Model.SyncHelper.SyncEngine, CancellationToken.None, false).Result?.Result ?? 0;

                // With 100 products and the default PageSize of 35, TotalIndex is Ceiling(100 /
                // 35.0) = 3 pages.
                TotalIndex = (int)Math.Ceiling((double)TotalCount / PageSize);
                SelectedIndex = 1;

                PageSepartion();
            }

            // Evaluated while CategoryItem still holds only the repository categories (or the
            // empty list in scan-only mode), so Any() means at least one real category exists;
            // after the next line the list always contains "All Items".
            ShowCategoriesInSalesCart = ((ConfigFileResolver.ConfigInfo.EnableFavoriteOption && AppSettings.WebReporter.AppType.ShowFavoriteOption) || CategoryItem.Any()) ? Visibility.Visible : Visibility.Collapsed;

            // The display list becomes "All Items" followed by the active categories.
            CategoryItem = tempCategory;

            // Prepends "Favorites" when enabled and selects the first entry, which already
            // triggers a product load.
            AddFavItems();

            // Tile sizes are set here, after the first selection; the page-size calculation that
            // divides by them runs only when CategoryProductItemControl is assigned, which the
            // constructor does not do.
            ItemTileSizeChanges();
            SearchCategoryItem = CategoryItem;
            TotalCategoryCount = CategoryItem.Count();
            // When "All Items" is the only entry (no real categories and favourites off), the
            // whole category panel and its search box are hidden.
            if (CategoryItem.Count() == 1 && CategoryItem.FirstOrDefault().Name == "All Items")
            {

                model.CategoryCollapseVisibility = Visibility.Collapsed;
                CategoryVisibility = Visibility.Collapsed;
                model.CategoryVisibility = Visibility.Collapsed;
                model.IsAvailableCategorySearch = false;
                model.CategorySearchBoxVisibility = System.Windows.Visibility.Collapsed;
                model.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["CatCollapseBackgroundBrush"];
            }
            // Selecting the first entry again reloads its products with the paging state set
            // above.
            SelectedCategoryItem = CategoryItem?.FirstOrDefault();
            // Scan-only mode shows the scan prompt instead of the configured empty-list message.
            NoItemsFoundMessage = IsProductSelectionByScanOnly ? Resources.Search_By_Scan : AppSettings.WebReporter.AppType.NoItemsFoundMessage;
            SelectedFavProduct = null;
            SetCategoryScrollViewerMargin();
            // Right-hand layout swaps the two grid columns and their widths, putting the product
            // area first.
            if (ConfigFileResolver.ConfigInfo.EnableRightHandOption)
            {
                CategoryFirstColumnDefinition = 1;
                CategorySecondColumnDefinition = 0;
                CategoryFirstColumnDefinitionWidth = "8*";
                CategorySecondColumnDefinitionWidth = "Auto";
            }
            else
            {
                CategoryFirstColumnDefinition = 0;
                CategorySecondColumnDefinition = 1;
                CategoryFirstColumnDefinitionWidth = "Auto";
                CategorySecondColumnDefinitionWidth = "8*";
            }
        }

        public CategoryProducts CategoryProductsView { get; set; }

        /// <summary>
        /// Right-hand layout with a visible category panel gets a -7.5 right margin, right-hand
        /// with a collapsed panel gets 5, and every other case gets no margin.
        /// </summary>
        public void SetCategoryScrollViewerMargin()
        {
            if (ConfigFileResolver.ConfigInfo.EnableRightHandOption && CategoryVisibility == Visibility.Visible)
            {
                CategoryScrollViewerMargin = new Thickness(0, 0, -7.5, 0);
            }
            else if (ConfigFileResolver.ConfigInfo.EnableRightHandOption && CategoryVisibility == Visibility.Collapsed)
            {
                CategoryScrollViewerMargin = new Thickness(0, 0, 5, 0);
            }
            else
            {
                CategoryScrollViewerMargin = new Thickness(0, 0, 0, 0);
            }
        }

        public Thickness CategoryScrollViewerMargin
        {
            get
            {
                return categoryScrollViewerMargin;
            }
            set
            {
                categoryScrollViewerMargin = value;
                OnPropertyChanged(nameof(CategoryScrollViewerMargin));
            }
        }

        /// <summary>
        /// Set once in the constructor; while true the SelectedCategoryItem setter only stores the
        /// value and loads nothing.
        /// </summary>
        public bool IsProductSelectionByScanOnly { get; set; }
        public Visibility CategoryVisibility
        {
            get
            {
                return categoryVisibility;
            }
            set
            {
                categoryVisibility = value;
                OnPropertyChanged(nameof(CategoryVisibility));
            }
        }
        public Visibility IsProductSelectionByScanOnlyVisibility
        {
            get
            {
                return isProductSelectionByScanOnlyVisibility;
            }
            set
            {
                isProductSelectionByScanOnlyVisibility = value;
                OnPropertyChanged(nameof(IsProductSelectionByScanOnlyVisibility));
            }
        }

        public Visibility ShowCategoriesInSalesCart
        {
            get
            {
                return showCategoriesInSalesCart;
            }
            set
            {
                showCategoriesInSalesCart = value;
                OnPropertyChanged(nameof(ShowCategoriesInSalesCart));
            }
        }

        public double TotalCategoryCount
        {
            get
            {
                return totalCategoryCount;
            }
            set
            {
                totalCategoryCount = value;
                OnPropertyChanged(nameof(TotalCategoryCount));
            }
        }

        /// <summary>
        /// Set to true by SetSelectedCategory around a selection made from the search list, so the
        /// setter keeps the current search text instead of clearing it.
        /// </summary>
        public bool CategoryMenuSlection { get; set; }

        public CategoryRepositryAccess CategoryRepositry { get; set; }

        public ICommand ProductClickCommand
        {
            // Each command is created on first read and then reused for later bindings.
            get { return productClickCommand ?? (productClickCommand = new RelayCommand<Product>(ProductSelection)); }
        }

        public ICommand FavDeleteClickCommand
        {
            get { return favDeleteClickCommand ?? (favDeleteClickCommand = new RelayCommand<Product>(DeleteFavProductSelection)); }
        }

        public ICommand NextCommand
        {
            get { return nextCommand ?? (nextCommand = new RelayCommand(Next)); }
        }

        public ICommand PreviousCommand
        {
            get { return previousCommand ?? (previousCommand = new RelayCommand(Previous)); }
        }
        public ICommand LoadMoreCommand
        {
            get { return loadMoreCommand ?? (loadMoreCommand = new RelayCommand(LoadMore)); }
        }
        public ICommand ShowCategoryListCommand
        {
            get { return showCategoryListCommand ?? (showCategoryListCommand = new RelayCommand(ShowCategoryList)); }
        }

        /// <summary>
        /// CategoryItem property is set here and bounded in the view.
        /// </summary>
        public IEnumerable<Category> CategoryItem
        {
            get { return categoryItem; }
            set
            {
                categoryItem = value;
                OnPropertyChanged(nameof(CategoryItem));
            }
        }
        /// <summary>
        /// Full category list that CategorySearch filters from; the constructor sets it to the
        /// unfiltered CategoryItem.
        /// </summary>
        public IEnumerable<Category> SearchCategoryItem
        {
            get { return searchCategoryItem; }
            set
            {
                searchCategoryItem = value;
                OnPropertyChanged(nameof(SearchCategoryItem));
            }
        }

        public Visibility NoItemVisibility
        {
            get { return noItemVisibility; }
            set { noItemVisibility = value; OnPropertyChanged(nameof(NoItemVisibility)); }
        }
        public bool IsScrolBarVisible
        {
            get { return isScrolBarVisible; }
            set { isScrolBarVisible = value; OnPropertyChanged(nameof(IsScrolBarVisible)); }
        }
        public Visibility NoCategoryVisibility
        {
            get { return noCategoryVisibility; }
            set { noCategoryVisibility = value; OnPropertyChanged(nameof(NoCategoryVisibility)); }
        }
        // All properties which related to product pagenation on all side
        public int SelectedIndex
        {
            get; set;
        }
        /// <summary>
        /// One-shot flag: while true the selection setter skips every product load and the
        /// favourite-mode reset, then sets it back to false.
        /// </summary>
        public bool DontCheckProduct
        {
            get; set;
        }

        /// <summary>
        /// Number of pages; computed as Ceiling(TotalCount / PageSize) from the all-products count
        /// even when a single category is selected.
        /// </summary>
        public int TotalIndex { get; set; }

        public int TotalCount { get; set; }

        /// <summary>
        /// Product count of the selected real category, filled by the selection setter and used by
        /// LoadMore to hide its button.
        /// </summary>
        public int CategoryWiseCount { get; set; }

        /// <summary>
        /// Zero-based offset of the first product on the current page, set by PageSepartion.
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Number of products requested per page; PageSepartion sets it to PageSize.
        /// </summary>
        public int EndIndex { get; set; }
        /// <summary>
        /// Add category selection and display the product based on the selected category.
        /// </summary>
        public Category SelectedCategoryItem
        {
            get { return selectedCategoryItem; }
            // Each assignment resets paging to page 1 and reloads products, so assigning the same
            // category again still queries the repository.
            set
            {
                selectedCategoryItem = value;
                if (!IsProductSelectionByScanOnly)
                {
                    SelectedIndex = 1;
                    int tmpNext;
                    // The page size is recomputed from the panel's current size only when the
                    // items control is known.
                    if (CategoryProductItemControl != null)
                    {
                        var panelWidth = CategoryProductItemControl.ActualWidth;
                        var panelHeight = (CategoryProductItemControl.ActualHeight - 100); // Top and Bottom Pagination is added in Width. So we need to remove that from height so, that we can calclaute proper PageSize
                        var count1 = panelWidth / ItemWidth;
                        var count2 = panelHeight / ItemHeight;
                        // Tiles per row times rows. A panel of 800 x 600 with medium tiles (120 x
                        // 125) gives Floor(800 / 120) = 6 columns and Floor(500 / 125) = 4 rows,
                        // so PageSize is 24; with TotalCount 100, TotalIndex becomes Ceiling(100 /
                        // 24.0) = 5.
                        var pageSize = ((int)Math.Floor(count1) * (int)Math.Floor(count2));
                        PageSize = pageSize;
                        var totalPage = (double)TotalCount / PageSize;
                        TotalIndex = (int)Math.Ceiling(totalPage);
                    }
                    // Paging offsets are computed before the null check, so even a null selection
                    // resets StartIndex to the first page.
                    PageSepartion();

                    tmpNext = SelectedIndex + 1;
                    if (value == null) return;
                    // The cart-view-only flag is passed to every repository query here, so that
                    // cart type can receive a different product set.
                    bool isCartViewOnly = Model.CartSegment.CartType == CartType.CartViewOnly;

                    SelectedFavProduct = null;
                    // Id -1 is "Favorites": the whole favourites list is loaded at once, so there
                    // is no load-more button.
                    if (value.Id == -1 && !DontCheckProduct)
                    {
                        IsAllCategory = false;
                        Products = CategoryRepositry.GetFavItems(Model.Model.SyncHelper.SyncEngine, CancellationToken.None, isCartViewOnly)?.Result?.Result;
                        ShowLoadMoreButton = Visibility.Collapsed;
                    }
                    else if (value.Id == 0 && !DontCheckProduct)
                    {
                        IsAllCategory = true;
                        Products = CategoryRepositry.GetProductsByIndex(value, EndIndex, StartIndex, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, isCartViewOnly)?.Result?.Result;

                        if (TotalCount > PageSize)
                        {
                            ShowLoadMoreButton = Visibility.Visible;
                        }
                        else
                        {
                            ShowLoadMoreButton = Visibility.Collapsed;
                        }
                    }
                    else if (!DontCheckProduct)
                    {
                        if (!CategoryMenuSlection)
                        {
                            Model?.SearchViewModel?.ClearSerachText();
                        }

                        IsAllCategory = false;
                        Products = CategoryRepositry.GetProductsByIndex(value, EndIndex, StartIndex, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, isCartViewOnly)?.Result?.Result;
                        CategoryWiseCount = CategoryRepositry.GetProductsCategoryWiseCount(value, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, isCartViewOnly).Result?.Result ?? 0;
                        if (CategoryWiseCount > PageSize)
                        {
                            ShowLoadMoreButton = Visibility.Visible;
                        }
                        else
                        {
                            ShowLoadMoreButton = Visibility.Collapsed;
                        }
                    }
                    // Picking any entry other than "Favorites" ends favourite-add mode, restoring
                    // item-name search and removing its tag.
                    if (value.Id != -1 && Model?.SearchViewModel?.CurrentSearchModule == SearchModule.FavoriteAdd && !DontCheckProduct)
                    {
                        // Setting search type as Item after product is displayed based on the category				
                        Model.SearchViewModel.CurrentSearchModule = SearchModule.ItemName;
                        Model.SearchViewModel.ClearTagItem();
                    }
                    DontCheckProduct = false;
                    // Raised only outside scan-only mode; in scan-only mode the field changes
                    // without a notification.
                    OnPropertyChanged(nameof(SelectedCategoryItem));
                }
            }
        }

        /// <summary>
        /// Empty favourite slot the user clicked; AddFavAsyncProductInSegment inserts into its
        /// FavId and its Position is copied onto the chosen product.
        /// </summary>
        public Product SelectedFavProduct { get; set; }

        public Product SelectedDelFavProduct { get; set; }

        public Product SelectedAddedFavProduct { get; set; }

        /// <summary>
        /// products property is set here and bounded in the view.
        /// </summary>        
        public IEnumerable<Product> Products
        {
            get { return products; }
            set
            {
                products = value;
                // Count() enumerates the sequence, so the "no items" message shows for null and
                // for empty results alike.
                NoItemVisibility = (products == null || products.Count() <= 0) ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged(nameof(Products));
            }
        }

        public bool IsAllCategory
        {
            get { return isAllCategory; }
            set
            {
                isAllCategory = value;
                OnPropertyChanged(nameof(IsAllCategory));
            }
        }

        public string CategorySearchValue
        {
            get { return categorySearchValue; }
            set
            {
                categorySearchValue = value;
                // Every change of the text runs a new category search, which may change the
                // selection and reload products.
                CategorySearch(value);
                OnPropertyChanged(nameof(CategorySearchValue));
            }
        }
        public Visibility ShowLoadMoreButton
        {
            get { return showLoadMoreButton; }
            set { showLoadMoreButton = value; OnPropertyChanged("ShowLoadMoreButton"); }
        }
        public int ItemHeight
        {
            get { return itemHeight; }
            set
            {
                itemHeight = value;
                OnPropertyChanged(nameof(ItemHeight));
            }
        }

        public int ItemWidth
        {
            get { return itemWidth; }
            set
            {
                itemWidth = value;
                OnPropertyChanged(nameof(ItemWidth));
            }
        }

        /// <summary>
        /// Computed on each read by walking the visual tree of MyListView.
        /// </summary>
        public Visibility CategorySearchVisible => IsVerticalScrollBarVisible().ToVisibility();

        public ListView MyListView
        {
            get
            {
                return _myListView;
            }
            set
            {
                _myListView = value;
            }
        }

        public ItemsControl CategoryProductItemControl { get; set; }

        public string NoItemsFoundMessage { get; set; }

        /// <summary>
        /// Tile sizes in device-independent units by configured size; any other value falls back to
        /// the medium size.
        /// </summary>
        public void ItemTileSizeChanges()
        {
            switch (ConfigFileResolver.ConfigInfo.ItemTileSizeType)
            {
                case AppSettings.ItemTileSizeType.Large:
                    ItemHeight = 145;
                    ItemWidth = 140;
                    break;
                case AppSettings.ItemTileSizeType.Medium:
                    ItemHeight = 125;
                    ItemWidth = 120;
                    break;
                case AppSettings.ItemTileSizeType.Small:
                    ItemHeight = 96;
                    ItemWidth = 74;
                    break;
                default:
                    ItemHeight = 125;
                    ItemWidth = 120;
                    break;
            }
        }
        /// <summary>
        /// Shows either the category label or the category search box, never both.
        /// </summary>
        public void SetCategorySearchVisibility(bool value)
        {
            if (value)
            {
                Model.CategoryTextVisibility = Visibility.Collapsed;
                Model.CategorySearchBoxVisibility = Visibility.Visible;
            }
            else
            {
                Model.CategoryTextVisibility = Visibility.Visible;
                Model.CategorySearchBoxVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Moves forward one page while the next index is within TotalIndex; unlike the selection
        /// setter it always passes false as the cart-view-only flag.
        /// </summary>
        public async void Next()
        {
            var tmpNext = SelectedIndex + 1;
            if (tmpNext <= TotalIndex)
            {
                SelectedIndex += 1;
                PageSepartion();
                Products = CategoryRepositry.GetProductsByIndex(SelectedCategoryItem, EndIndex, StartIndex, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false)?.Result?.Result;
            }
        }

        /// <summary>
        /// check on all scroll if scrollbar is visible
        /// </summary>
        /// <returns>true if it visible</returns>
        public bool IsVerticalScrollBarVisible()
        {
            // No list view attached yet means no scroll bar can be reported.
            if (MyListView == null)
            {
                return false;
            }
            DependencyObject GetScrollViewer = MyListView;
            // Walks down the first-child chain only, returning at the first ScrollViewer; a tree
            // whose first branch has none returns false.
            while (VisualTreeHelper.GetChildrenCount(GetScrollViewer) > 0)
            {
                GetScrollViewer = VisualTreeHelper.GetChild(GetScrollViewer, 0);
                if (GetScrollViewer is ScrollViewer)
                {
                    var scrollViewer = GetScrollViewer as ScrollViewer;

                    return scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible;
                }
            }
            return false;
        }
        /// <summary>
        /// Rebuilds the favourites entry and selects the first visible category; isCallFromMenu
        /// additionally recomputes category panel visibility, collapse icon and background.
        /// </summary>
        public void AddFavItems(bool isCallFromMenu = false)
        {
            if (ConfigFileResolver.ConfigInfo.EnableFavoriteOption && AppSettings.WebReporter.AppType.ShowFavoriteOption)
            {
                Category fav = new Category();
                fav.Name = "Favorites";
                fav.Id = -1;
                List<Category> tempCategory = new List<Category> { fav };
                // Any existing "Favorites" entry is removed before the new one is prepended, so
                // repeated calls never add a second one.
                CategoryItem = CategoryItem.Where(i => (i.Id != -1));
                tempCategory.AddRange(CategoryItem);
                CategoryItem = tempCategory;
            }
            else
            {
                CategoryItem = CategoryItem.Where(i => (i.Id != -1));
            }

            // The "no categories" message shows only when the list is empty after the favourites
            // step.
            NoCategoryVisibility = CategoryItem.Any() ? Visibility.Collapsed : Visibility.Visible;

            if (!ConfigFileResolver.ConfigInfo.EnableFavoriteOption)
            {
                if (!CategoryItem.Any())
                {
                    SearchCategoryItem = SearchCategoryItem.Where(i => (i.Id != -1));
                    SelectedCategoryItem = SearchCategoryItem?.FirstOrDefault();
                }
                else
                {
                    CategoryItem = CategoryItem.Where(i => (i.Id != -1));
                    SelectedCategoryItem = CategoryItem?.FirstOrDefault();
                }
            }
            else
            {
                // With favourites on, the first entry of the display list is chosen, or the first
                // of the full list when the display list is empty.
                SelectedCategoryItem = CategoryItem.Any() ? CategoryItem?.FirstOrDefault() : SearchCategoryItem.FirstOrDefault();
            }
            if (isCallFromMenu)
            {
                // Same rule as in the constructor: only "All Items" left means the category panel
                // is hidden.
                if (CategoryItem.Count() == 1 && CategoryItem.FirstOrDefault().Name == "All Items")
                {
                    Model.CategoryCollapseVisibility = Visibility.Collapsed;
                    CategoryVisibility = Visibility.Collapsed;
                    Model.CategoryVisibility = Visibility.Collapsed;
                }
                else
                {
                    Model.CategoryCollapseVisibility = Visibility.Visible;
                    CategoryVisibility = Visibility.Visible;
                    Model.CategoryVisibility = Visibility.Visible;
                }

                Model.SetCollapseIconPath();
                Model.SetCollapseBackground();
            }
        }
        /// <summary>
        /// Only acts while a category search is active; it re-applies the favourites setting to
        /// SearchCategoryItem and selects its first entry.
        /// </summary>
        public void CheckRightHandConfigChanges()
        {
            if (!string.IsNullOrEmpty(CategorySearchValue))
            {
                if (!ConfigFileResolver.ConfigInfo.EnableFavoriteOption)
                {
                    SearchCategoryItem = SearchCategoryItem.Where(i => (i.Id != -1));
                }
                else
                {
                    Category fav = new Category();
                    fav.Name = "Favorites";
                    fav.Id = -1;
                    List<Category> tempCategory = new List<Category> { fav };
                    SearchCategoryItem = SearchCategoryItem.Where(i => (i.Id != -1));
                    tempCategory.AddRange(SearchCategoryItem);
                    SearchCategoryItem = tempCategory;
                }
                SelectedCategoryItem = SearchCategoryItem.FirstOrDefault();
            }
        }
        /// <summary>
        /// Case-insensitive match through ToUpper. For "CO", "Coffee" and "Cookies" come first as
        /// prefix matches, then "Hot Cocoa" as a contains-only match, each group in list order; an
        /// empty text restores the full list.
        /// </summary>
        public IEnumerable CategorySearch(string searchText)
        {
            if (ConfigFileResolver.ConfigInfo.EnableFavoriteOption && (!SearchCategoryItem.Any(i => i.Id == -1)))
            {
                List<Category> data = SearchCategoryItem.ToList();
                data.Add(new Category { Name = "Favorites", Id = -1 });
            }
            // Each search starts from the full list, so narrowing is never applied on top of an
            // earlier result.
            CategoryItem = SearchCategoryItem;
            if (!string.IsNullOrEmpty(searchText))
            {
                // Runs before the matching so that SearchCategoryItem reflects the current
                // favourites setting.
                CheckRightHandConfigChanges();
                var startsWith = SearchCategoryItem.Where(i => i.Name.ToUpper().StartsWith(searchText.ToUpper()))?.ToList();

                if (startsWith != null)
                {
                    startsWith.AddRange(SearchCategoryItem.Where(i => !i.Name.ToUpper().StartsWith(searchText.ToUpper()) && i.Name.ToUpper().Contains(searchText.ToUpper())));
                    CategoryItem = startsWith;
                }
            }
            if (!CategoryItem.Any())
            {
                NoCategoryVisibility = Visibility.Visible;
                // No match: the message is shown and "All Items" (Id 0) from the full list is
                // selected, so products remain listed.
                SelectedCategoryItem = SearchCategoryItem.FirstOrDefault(i => i.Id == 0);
            }
            else
            {
                NoCategoryVisibility = Visibility.Collapsed;
                SelectedCategoryItem = CategoryItem?.FirstOrDefault();
            }
            return CategoryItem;
        }

        /// <summary>
        /// Moves back one page while the previous index is at least 1, always passing false as the
        /// cart-view-only flag.
        /// </summary>
        public async void Previous()
        {
            var tmpNext = SelectedIndex - 1;
            if (tmpNext > 0)
            {
                SelectedIndex -= 1;
                PageSepartion();
                Products = CategoryRepositry.GetProductsByIndex(SelectedCategoryItem, EndIndex, StartIndex, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false)?.Result?.Result;
            }
        }
        /// <summary>
        /// Switches the shared search box into category mode with a category tag and focus; the
        /// search text is set to a single space.
        /// </summary>
        public void ShowCategoryList()
        {
            Model.SearchViewModel.CurrentSearchModule = SearchModule.Category;
            Model.SearchViewModel.CurrentsmartSearch = new SmartSearch { Name = SearchOption.Category.ToString() };
            Model.SearchViewModel.AddNewTagItem(SearchOption.Category.ToString());
            Model.SearchViewModel.Focus();
            Model.SearchViewModel.SearchText = " ";
            Model.SearchViewModel.Focus();

        }
        public async void LoadMore()
        {
            // Favourites are loaded in full, so load-more does nothing while "Favorites" is
            // selected.
            if (SelectedCategoryItem.Id == -1) return;
            var tmpNext = SelectedIndex + 1;
            if (tmpNext <= TotalIndex)
            {
                SelectedIndex += 1;
                PageSepartion();
                // Reaching the last page by the all-products count hides the button.
                if (tmpNext == TotalIndex)
                {
                    ShowLoadMoreButton = Visibility.Collapsed;
                }

                if (!IsAllCategory && CategoryWiseCount != 0)
                {
                    // For a real category the button also hides once the next page reaches that
                    // category's count: with 50 products and PageSize 24, page 2 gives 24 + 24 =
                    // 48 (button stays) and page 3 gives 48 + 24 = 72 (hidden).
                    if (StartIndex + EndIndex >= CategoryWiseCount)
                    {
                        ShowLoadMoreButton = Visibility.Collapsed;
                    }
                }

                // Loads everything up to the new page from offset 0 rather than one page, so the
                // shown list grows: page 3 with PageSize 24 requests 72 products.
                Products = CategoryRepositry.GetProductsByIndex(SelectedCategoryItem, EndIndex * tmpNext, 0, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false)?.Result?.Result;
            }
        }
        /// <summary>
        /// Adds the product picked in the search list into the favourite slot the user clicked
        /// earlier; without a selected slot and a product selection it shows the add error.
        /// </summary>
        public async Task AddFavProductInSegment(object product)
        {
            try
            {
                OperationResult<bool> result = new OperationResult<bool>();
                // The Product is read from the selected item of the live search box's PART_ListBox
                // template part.
                if (SelectedFavProduct != null && product != null && ((product as LiveSearchTextBox).Template.FindName("PART_ListBox", product as LiveSearchTextBox) as ListBox).SelectedItem is Product product1)
                {
                    SelectedAddedFavProduct = product1;
                    // The new favourite takes the position of the empty slot it fills.
                    SelectedAddedFavProduct.Position = SelectedFavProduct.Position;
                    IsBusy = false;
                    Model.IsBusy = false;
                    // The insert runs on a worker task through ExecuteAsync; failures go to
                    // ShowWindowHelper.ShowError and a completed result goes to OnAddScuccess.
                    Task<OperationResult<bool>> Tsk(CancellationToken token) => Task.Run(() => AddFavAsyncProductInSegment(product1, token));
                    Action<Exception> errorAction = ShowWindowHelper.ShowError;
                    Action<OperationResult<bool>> success = OnAddScuccess;
                    ExecuteAsync(Tsk, null, errorAction, null, success, true, true, Resources.WPF_Shared_Task_InProgress, false, Model, false, null);
                }
                else
                {
                    AlertHelper.AddFavItemError();
                }
            }
            catch (Exception ex)
            {
                SelectedAddedFavProduct = null;
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.FAVORITIES_ADD, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }

        }

        /// <summary>
        /// Applies a category picked from the live search box list, with CategoryMenuSlection set
        /// around the assignment so the search text is kept.
        /// </summary>
        public async Task SetSelectedCategory(object category)
        {
            if (category != null && (((category as LiveSearchTextBox).Template.FindName("PART_ListBox", category as LiveSearchTextBox) as ListBox).SelectedItem is Category categoryItem))
            {
                CategoryMenuSlection = true;
                SelectedCategoryItem = categoryItem;
                CategoryMenuSlection = false;
            }
        }

        /// <summary>
        /// Reports the outcome using SelectedAddedFavProduct, so that field must still be set when
        /// this runs; it is cleared here afterwards.
        /// </summary>
        private async void OnAddScuccess(OperationResult<bool> result)
        {
            if (result.Result)
            {
                AlertHelper.AddFavItemMessage(SelectedAddedFavProduct.Name);
            }
            else
            {
                AlertHelper.AddFavItemError();
            }

            Model.SearchViewModel.Focus();
            SelectedAddedFavProduct = null;
        }

        /// <summary>
        /// Inserts into the slot's FavId and, on success, replaces Products with the reloaded
        /// favourites list.
        /// </summary>
        private async Task<OperationResult<bool>> AddFavAsyncProductInSegment(Product product, CancellationToken cancellationToken)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                if (product != null)
                {
                    result = await CategoryRepositry.InsertProductToFavItem(SelectedFavProduct.FavId, product, Model.Model.SyncHelper.SyncEngine, cancellationToken);
                    if (result != null && result.Result)
                    {
                        OperationResult<IEnumerable<Product>> operationResult = await CategoryRepositry.GetFavItems(Model.Model.SyncHelper.SyncEngine, cancellationToken);
                        Products = operationResult?.Result;
                    }
                    else
                    {
                        result.Result = false;
                    }
                }
                else if (result != null)
                {
                    result.Result = false;
                }
                return result;
            }
            catch (Exception ex)
            {
                // An exception is logged and the last result is returned, so the caller sees a
                // failure or default result rather than the exception.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.FAVORITIES_ADD, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return result;
            }
        }
        /// <summary>
        /// Handles a tile click: it checks the session prompt, a running bind, the sales-order
        /// restriction and the customer requirement in that order, then either adds the product to
        /// the cart or starts filling a favourite slot.
        /// </summary>
        private async void ProductSelection(Product product)
        {
            try
            {
                // When IsSessionAvialble is true the user is asked about opening a session and the
                // click does nothing else, whatever the answer.
                if (Model.IsSessionAvialble)
                {
                    var sessionResult = AlertHelper.OpenSessionMessage();
                    if (sessionResult == DialogResult.Yes)
                    {
                        Model.InvokeSessionCreation();
                    }
                    return;
                }

                SelectedFavProduct = null;
                Log.Info("Product Selection Step 1", MethodBase.GetCurrentMethod());
                // A click while an item is still being bound is ignored so the same product is not
                // added twice.
                if (Model.BillGridViewModel.IsBindItemRunning)
                {
                    Model?.SearchViewModel?.Focus();
                    return;
                }
                // With this sales setting on, no product can be added once the cart has a sales
                // order number.
                if (AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales && Model.CartSegment.SalesOrderNumber != 0)
                {
                    Model.SalesLibraryInstance.SalesToClientBridge.ShowAlertToast(Resources.JantaSales_RestrictionMessage);
                    return;
                }
                // When a customer is required first and none is set, answering Yes switches the
                // search box to customer search and stops; answering No lets the click continue to
                // add the product.
                if (Model.CartSegment.Customer == null && ((Model.CartSegment.CartType == CartType.SalesOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess) || AppSettings.WebReporter.ConfigurationFactory.PerformCustomerAdditionFirstBeforeBilling))
                {
                    var customerSelectionMandate = AlertHelper.CustomerSelectionMandate();
                    if (customerSelectionMandate == DialogResult.Yes)
                    {
                        List<Product> productRequired = new List<Product>
                        {
                            new Product { Name = string.Empty }
                        };
                        if ((Model.CartSegment.CartType == CartType.SalesOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess) || AppSettings.WebReporter.ConfigurationFactory.PerformCustomerAdditionFirstBeforeBilling)
                        {
                            Model.SetCustomerSearchTag();
                        }
                        else
                        {
                            Model.GetDefaultTags();
                        }
                        return;
                    }
                }
                // Only real products (Id above 0) go to the cart.
                if (product != null && product.Id > 0)
                {
                    if (Model.IsProductSelected)
                    {
                        Model.SalesLibraryAccess.BindSaleCartViewAsync(true);
                        Model.IsProductSelected = false;
                    }
                    // Set before the bind so that further clicks hit the guard above; this method
                    // resets it only in the catch.
                    Model.BillGridViewModel.IsBindItemRunning = true;
                    await Model.BillGridViewModel.BindSalesItem(product);
                    // Unless touch input keeps the search text, a product added after a search
                    // clears both searches and returns to the first category.
                    if ((!string.IsNullOrEmpty(Model?.SearchViewModel.SearchText) && !ConfigFileResolver.ConfigInfo.TouchRetainSearchText) || (!string.IsNullOrEmpty(CategorySearchValue) && !ConfigFileResolver.ConfigInfo.TouchRetainSearchText))
                    {
                        Model?.SearchViewModel?.ClearSerachText();
                        CategorySearchValue = string.Empty;
                        AddFavItems();
                        SelectedCategoryItem = CategoryItem?.FirstOrDefault();
                    }
                    Model?.SearchViewModel?.Focus();

                }
                else if (product != null && product.Id == 0 && product.IsFavAdd)
                {
                    SelectedFavProduct = product;
                    Model.SearchViewModel.CurrentSearchModule = SearchModule.FavoriteAdd;
                    Model.SearchViewModel.CurrentsmartSearch = new SmartSearch { Name = SearchOption.Favorite.ToString() };
                    Model.SearchViewModel.AddNewTagItem(SearchOption.Favorite.ToString());
                    Model.SearchViewModel.Focus();
                }
            }
            catch (Exception ex)
            {
                // Clearing the flag lets later clicks through after a failed bind.
                Model.BillGridViewModel.IsBindItemRunning = false;
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.FAVORITIES_ADD, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }

        }
        /// <summary>
        /// Remembers the product for the result message and runs the delete on a worker task
        /// through ExecuteAsync, with OnDeleteScuccess as the completion handler.
        /// </summary>
        private async void DeleteFavProductSelection(Product product)
        {
            try
            {
                SelectedDelFavProduct = product;
                IsBusy = false;
                Model.IsBusy = false;
                Task<OperationResult<bool>> Tsk(CancellationToken token) => Task.Run(() => DeleteAsyncFavProductSelection(product, token));
                Action<Exception> errorAction = ShowWindowHelper.ShowError;
                Action<OperationResult<bool>> success = OnDeleteScuccess;
                ExecuteAsync(Tsk, null, errorAction, null, success, true, true, Resources.WPF_Shared_Task_InProgress, false, Model, false, null);
            }
            catch (Exception ex)
            {
                SelectedDelFavProduct = null;
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.FAVORITIES_ADD, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }

        }

        /// <summary>
        /// Reports the outcome using the product stored before the delete, then clears it.
        /// </summary>
        private async void OnDeleteScuccess(OperationResult<bool> result)
        {
            if (result.Result)
            {
                AlertHelper.RemoveFavItemMessage(SelectedDelFavProduct.Name);
            }
            else
            {
                AlertHelper.RemoveFavItemError();
            }
            SelectedDelFavProduct = null;
            Model.SearchViewModel.Focus();
        }

        /// <summary>
        /// Deletes the favourite and, on success, replaces Products with the reloaded favourites
        /// list; a null product or failed delete returns a false result.
        /// </summary>
        private async Task<OperationResult<bool>> DeleteAsyncFavProductSelection(Product product, CancellationToken cancellationToken)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            try
            {
                if (product != null)
                {
                    result = await CategoryRepositry.DeleteProductToFavItem(product, Model.Model.SyncHelper.SyncEngine, cancellationToken);
                    if (result != null && result.Result)
                    {
                        OperationResult<IEnumerable<Product>> operationResult = await CategoryRepositry.GetFavItems(Model.Model.SyncHelper.SyncEngine, cancellationToken);
                        Products = operationResult?.Result;
                    }
                    else
                    {
                        result.Result = false;
                    }
                }
                else if (result != null)
                {
                    result.Result = false;
                }
                return result;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.FAVORITIES_ADD, ExceptionType.ERROR, true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                return result;
            }
        }
        /// <summary>
        /// Clamps SelectedIndex into 1..TotalIndex and derives the query window; page 3 with
        /// PageSize 35 gives StartIndex 70 and EndIndex 35.
        /// </summary>
        private void PageSepartion()
        {
            int itemsCount = TotalCount;
            int selectedIndex = SelectedIndex;
            int pageSize = PageSize;
            int totalIndex = TotalIndex;

            int totalIndexLocal = TotalIndex;

            if (selectedIndex < 1)
            {
                selectedIndex = 1;
            }
            else if (selectedIndex > totalIndexLocal)
            {
                selectedIndex = totalIndexLocal;
            }

            StartIndex = ((selectedIndex - 1) * pageSize);
            EndIndex = PageSize;
            SelectedIndex = selectedIndex;

        }
        /// <summary>
        /// Releases references held by this view model and its parent link.
        /// </summary>
        public override void OnDispose()
        {
            CategoryItem = null;
            CategoryRepositry = null;
            // The selection setter returns before any repository call when given null, so clearing
            // the repository first does not affect this step.
            SelectedCategoryItem = null;
            SelectedDelFavProduct = null;
            SelectedFavProduct = null;
            SelectedAddedFavProduct = null;
            Products = null;
            Model = null;
            GC.SuppressFinalize(this);
        }
    }
}
