/*
 * Backs a live-search box on the prescription screen that fills one frame or lens slot with a
 * product. GetSearchValues turns the typed text into results. An "@" prefix lists smart-search
 * names built by GetSearchTypes. Other text goes through ProductSearch, which filters the
 * PrescriptionViewModel's preloaded product lists for a frame or lens slot, or queries
 * ProductRepositryAccess when the slot type is None. ExecuteSearch reads the chosen row from the
 * LiveSearchTextBox's PART_ListBox, writes price, quantity, pair and barcode into the matching
 * FrameAndLensDtls entry and shows the product name as the only tag; ExecuteDelete clears that
 * entry. CurrentSearchModule is set while searching and read when a row is chosen, so a search
 * must run before a selection is handled.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.Sales.Helpers;
using System.ComponentModel;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Core.Settings;
using System.Linq;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    /// <summary>
    /// Search Item
    /// </summary>
    ///
    public class PrescriptionSearchViewModel : ViewModelBase<SalesLibViewModel>
    {
        #region fields

        /// <summary>
        /// Null or empty text makes GetSearchValues return null without touching any repository.
        /// </summary>
        private string searchText = null;
        private ICommand selectedItemCommand;
        private ICommand selectedRemoveCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;

        /// <summary>
        /// Holds the TagItems
        /// </summary>
        private ObservableCollection<string> tagItems;

        private string searchViewTemplateName = null;
        /// <summary>
        /// When true, plain-text product searches return null; only "@" smart-search listing still
        /// yields results.
        /// </summary>
        private bool isScanOnly;

        #endregion fields

        #region constructor

        public PrescriptionSearchViewModel(SalesLibViewModel model, PrescriptionViewModel prescriptionViewModel, FrameAndLensType frameAndLens) : base(model)
        {
            FrameAndLensType = frameAndLens;
            PrescriptionViewModel = prescriptionViewModel;
            ProductAccess = new ProductRepositryAccess();
            TagItems = new ObservableCollection<string>();
            if (AppSettings.WebReporter.CurrentVertical != null)
            {
                SmartSearches = GetSearchTypes();
                CurrentsmartSearch = SmartSearches?.First();
            }
            // Read with 0 as the fallback; a value of 1 or 2 switches this view model to
            // scan-only.
            var namingConvention = AppSettings.WebReporter.GetConfigIntValues(0, "AFPBE");
            isScanOnly = (namingConvention == 2 || namingConvention == 1);
            SearchViewTemplateName = "DefaultTemplateForPrescriptionProduct";
        }

        /// <summary>
        /// Chooses which FrameAndLensDtls entry is written or cleared and which product list
        /// GetProuctsBySearchAsync filters.
        /// </summary>
        public FrameAndLensType FrameAndLensType { get; set; }
        public PrescriptionViewModel PrescriptionViewModel { get; set; }

        #endregion constructor

        #region properties
        /// <summary>
        /// Command to handle the selected item from live search
        /// </summary>
        public ICommand SelectedItemCommand
        {
            // Created once on first read; the command parameter is passed to ExecuteSearch, which
            // expects the LiveSearchTextBox itself.
            get
            {
                if (selectedItemCommand == null)
                    selectedItemCommand = new RelayCommand<object>(ExecuteSearch);
                return selectedItemCommand;
            }
        }

        /// <summary>
        /// Command to handle the selected item removal from tag
        /// </summary>
        public ICommand SelectedItemRemoveCommand
        {
            get
            {
                if (selectedRemoveCommand == null)
                {
                    selectedRemoveCommand = new RelayCommand<object>(ExecuteDelete);
                }
                return selectedRemoveCommand;
            }
        }

        /// <summary>
        /// Runs GotFocus, which has an empty body.
        /// </summary>
        public ICommand GotFocusCommand
        {
            get
            {
                if (gotFocusCommand == null)
                {
                    gotFocusCommand = new RelayCommand(GotFocus);
                }
                return gotFocusCommand;
            }
        }

        /// <summary>
        /// Runs Focus, which toggles UserShouldEditValueNow to prompt the view.
        /// </summary>
        public ICommand AssignFocusCommand
        {
            get
            {
                if (assignFocusCommand == null)
                {
                    assignFocusCommand = new RelayCommand(Focus);
                }
                return assignFocusCommand;
            }
        }

        /// <summary>
        /// Set by GetSearchValues, ProductSearch, SetSearchModeule and smart-search selection;
        /// ExecuteSearch branches on it to decide how to read the chosen row.
        /// </summary>
        public SearchModule CurrentSearchModule { get; set; }

        /// <summary>
        /// current smartSearch Used for multiple tag search
        /// </summary>
        public SmartSearch CurrentsmartSearch { get; set; }

        /// <summary>
        /// Customer master items
        /// </summary>
        public IEnumerable<ExtensionViewModel> CustomerMasters { get; }

        /// <summary>
        /// Base search entity
        /// </summary>
        public ProductSearchBase SearchBase { get; set; }

        public ProductRepositryAccess ProductAccess { get; set; }

        /// <summary>
        /// smart search list Used for multiple tag search
        /// </summary>
        public List<SmartSearch> SmartSearches { get; set; }

        /// <summary>
        /// Holds the TagItems
        /// </summary>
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

        /// <summary>
        /// Gets or sets the filter text.
        /// </summary>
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

        private bool userShouldEditValueNow = true;

        /// <summary>
        /// Bound by the view; Focus relies on each set raising PropertyChanged, even when the value
        /// is unchanged.
        /// </summary>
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

        /// <summary>
        /// Search Template Name Using for xaml Template Binding Key
        /// </summary>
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
        #endregion properties

        #region methods

        /// <summary>
        /// Focus Refresh
        /// </summary>
        public void Focus()
        {
            // Setting false then true raises two change notifications and leaves the value true,
            // so the view reacts even if it was already true.
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
        }

        /// <summary>
        /// Filters the list based on the filter text.
        /// </summary>
        /// <returns>The list of product based on the filter text</returns>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            IEnumerable result = null;

            try
            {
                // With no tag, the module resets to SaleReturnDefault on the sale-return page and
                // to SaleDefault otherwise. With a tag, SetSearchModeule sets SaleDefault whatever
                // smart search was picked.
                if (TagItems.Count == 0)
                {

                    //Setting the CurrentSearch mode to default whenever NO Tag is selected.
                    //current default Value for SearchModule  is based on the SaleReturn mode
                    CurrentSearchModule = Model.Model.SalesToClientBridge.IsSaleReturnPage ? SearchModule.SaleReturnDefault :SearchModule.SaleDefault;

                }
                else if (TagItems.Count > 0)
                {
                    SetSearchModeule(CurrentsmartSearch);
                }

                // Empty text leaves result null, so the list shows nothing.
                if (!String.IsNullOrEmpty(SearchText))
                {
                    if (SearchText.StartsWith("@", StringComparison.Ordinal))
                    {

                        // A bare "@" switches to smart-search mode and returns the full list
                        // unfiltered.
                        if (SearchText == "@")
                        {
                            CurrentSearchModule = SearchModule.SmartSearchMode;
                            result = SmartSearches;
                        }

                        else if (SearchText.ToLower(System.Globalization.CultureInfo.InvariantCulture).StartsWith("@", StringComparison.OrdinalIgnoreCase) && SearchText.Length > 1)
                        {

                            CurrentSearchModule = SearchModule.SmartSearchMode;
                            var text = SearchText.Substring(1);
                            // Example: "@pr" gives text "pr" and keeps names starting with "pr" in
                            // any case; "@ " gives a single space, which returns every smart
                            // search.
                            result = text != " " ? SmartSearches.Where(i => i.Name.StartsWith(text, StringComparison.OrdinalIgnoreCase)) : SmartSearches;
                        }
                        else
                        {
                            result = null;
                        }

                    }
                    else
                    {
                        // CustomerSearchMode and SaleDefault search by name through ProductSearch,
                        // PurchaseReturnDefault by id. Any other module, including
                        // SaleReturnDefault, queries the repository directly by name with the
                        // caller's token.
                        switch (CurrentSearchModule)
                        {
                            case SearchModule.CustomerSearchMode:
                            case SearchModule.SaleDefault:
                                result = isScanOnly ? null : ProductSearch(SearchText, ProductSearchCatagory.Name);
                                break;
                            case SearchModule.PurchaseReturnDefault:
                                result = isScanOnly ? null : ProductSearch(SearchText, ProductSearchCatagory.Id);
                                break;
                            default:
                                // Blocks on the repository task and takes the Result of the value
                                // it returns; failures surface as exceptions caught below.
                                result = isScanOnly ? null : ProductAccess.GetProuctsBySearchAsync(this.SearchText, ProductSearchCatagory.Name, Model.Model.SyncEngine, token, false, false).Result.Result;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the search path is logged and null is returned, so the box shows
                // no results.
                Log.Error(ex, MethodBase.GetCurrentMethod());
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Ignores its argument and clears price, MRP, category, barcode and product on the entry
        /// whose Type equals FrameAndLensType; Qty and Pair keep their values. It assumes such an
        /// entry exists, then refreshes the prescription view model.
        /// </summary>
        public async void ExecuteDelete(object result)
        {
            var selectedItem = PrescriptionViewModel.FrameAndLensDtls.FirstOrDefault(i => i.Type == FrameAndLensType);
            selectedItem.Price = 0;
            selectedItem.Mrp = 0;
            selectedItem.Category = null;
            selectedItem.Barcode = null;
            selectedItem.SelectedProduct = null;
            PrescriptionViewModel.Refresh();
        }

        /// <summary>
        /// Method to assign the selected result to the property
        /// </summary>
        /// <param name="result">string</param>
        public async void ExecuteSearch(object result)
        {
            // A null selection shows the scanned-item-not-found alert only in EanCode mode; in
            // every other mode it is ignored silently.
            if (CurrentSearchModule == SearchModule.EanCode && result == null)
            {
                AlertHelper.ScannedItemNotFound();
                return;
            }

            if (result == null) return;

            switch (CurrentSearchModule)
            {

                case SearchModule.SmartSearchMode:
                    // Picking a smart search makes it the single tag; SetSearchModeule then sets
                    // SaleDefault, so the next typed text searches products instead of "@"
                    // options.
                    CurrentsmartSearch = (((result as LiveSearchTextBox)?.Template.FindName("PART_ListBox", (result as LiveSearchTextBox)) as ListBox).SelectedItem as SmartSearch);
                    AddNewTagItem(CurrentsmartSearch.Name);
                    SetSearchModeule(CurrentsmartSearch);
                    break;

                case SearchModule.CustomerSearchMode:
                case SearchModule.EanCode:
                case SearchModule.SaleDefault:
                case SearchModule.PurchaseReturnDefault:
                    // EmptyArray has no case here, so choosing the "Item not found." placeholder
                    // row changes nothing.
                    var item = (((result as LiveSearchTextBox)?.Template.FindName("PART_ListBox", (result as LiveSearchTextBox)) as ListBox).SelectedItem as Product);
                    var selectedItem = PrescriptionViewModel.FrameAndLensDtls.FirstOrDefault(i => i.Type == FrameAndLensType);
                    // The product is converted to a model before its values are copied into the
                    // slot; the model is what gets stored as SelectedProduct.
                    Product loadModel = item.ToModel();
                    selectedItem.Price = loadModel.Price;
                    selectedItem.Mrp = loadModel.Mrp;
                    // A frame gets Qty 2 and Pair "1"; a left or right lens gets Qty 1 and Pair
                    // ".5".
                    selectedItem.Qty = FrameAndLensType == FrameAndLensType.Frame ? 2 : 1;
                    selectedItem.Pair = FrameAndLensType == FrameAndLensType.Frame ? "1": ".5";
                    selectedItem.Category = loadModel.CategoryName;
                    selectedItem.Barcode = loadModel.BarCode;
                    // Copies the slot's quantity, price and pair back onto the model, so
                    // SelectedProduct carries the same values as the slot row, with EditedPrice
                    // starting at the list price.
                    loadModel.Quantity = selectedItem.Qty;
                    loadModel.Price = selectedItem.Price;
                    loadModel.EditedPrice = selectedItem.Price;
                    loadModel.QuantityInUnit = selectedItem.Pair;
                    // RightLens maps to "R" and LeftLens to "L"; Frame and every other type map to
                    // "N".
                    loadModel.OpticalDetail.LensType = FrameAndLensType == FrameAndLensType.RightLens ? "R" : FrameAndLensType == FrameAndLensType.LeftLens ? "L" : "N";
                    selectedItem.SelectedProduct = loadModel; 
                    PrescriptionViewModel.Refresh();
                    AddNewTagItem(loadModel.Name);
                    break;
            }

        }

        /// <summary>
        /// Keeps at most one tag by clearing before adding. Emptying SearchText raises
        /// PropertyChanged so the box clears.
        /// </summary>
        public void AddNewTagItem(string name)
        {
            TagItems.Clear();
            TagItems.Add(name);
            SearchText = string.Empty;
        }

        ///Search
        private IEnumerable ProductSearch(string searchText, ProductSearchCatagory catagory)
        {
            IEnumerable result = null;
                // Slot type None searches the repository; frame and lens slots filter the lists
                // already loaded on PrescriptionViewModel.
                if (this.FrameAndLensType == FrameAndLensType.None)
                {
                    result = ProductAccess.GetProuctsBySearchAsync(searchText, catagory, Model.Model.SyncEngine, CancellationToken.None, false, false).Result.Result;
                }
                else
                {
                    // Waits synchronously on the in-memory search; a null task result falls
                    // through to the not-found placeholder.
                    result = GetProuctsBySearchAsync(searchText, catagory)?.Result;
                }


            //If search not found then make it blanck
            if (result != null && result.GetEnumerator().MoveNext())
            {
                return result;
            }


            // Null or empty results become a single placeholder row. Setting EmptyArray makes
            // ExecuteSearch ignore it, and the next GetSearchValues call resets the module from
            // TagItems.
            var notFoundItem = new List<Product>() { new Product() {
                Name = "Item not found."
            } };
            CurrentSearchModule = SearchModule.EmptyArray;
            return notFoundItem;
        }

        private async Task<IEnumerable<Product>> GetProuctsBySearchAsync(string name, ProductSearchCatagory catagory)
        {
            IEnumerable<Product> result = null;
            try
            {
                // LeftLens searches LeftLensProducts and RightLens searches RightLensProducts;
                // every other type, such as Frame, searches Products. A null or empty list returns
                // null.
                IEnumerable<Product> productsCollection = FrameAndLensType == FrameAndLensType.LeftLens ? PrescriptionViewModel?.LeftLensProducts
                    : FrameAndLensType == FrameAndLensType.RightLens ? PrescriptionViewModel?.RightLensProducts : PrescriptionViewModel?.Products;
                if (productsCollection != null && productsCollection.Count() > 0)
                {
                    List<Product> products = new List<Product>();
                    string searchName = "*" + name + "*";
                    int code = 0;
                    // For the Id category the text is parsed into code; text that does not parse
                    // leaves code at 0, so only products with Id 0 match.
                    if (catagory == ProductSearchCatagory.Id)
                    {
                        bool converResult = int.TryParse(name, out code);
                    }
                    else if (DoubleHelper.IsNumeric(name) && catagory != ProductSearchCatagory.Id)
                    {
                        // For numeric text in the Name category, products whose Id equals the
                        // number are added first, ahead of the name and alias matches.
                        bool convert = int.TryParse(name, out code);
                        products.AddRange(productsCollection?.Where(p => p.Id == code)?.ToList());
                    }
                    // A single space returns the first 50 products. Otherwise id or name/alias
                    // matching applies, case-insensitive through ToUpper, capped at 50. Example:
                    // "ray" matches a name "Ray Frame" or an alias containing "RAY".
                    products.AddRange(name == " " ? productsCollection.Take(50)
                                      : catagory == ProductSearchCatagory.Id ? productsCollection.Where(p => p.Id == code).Take(50)
                                      : productsCollection.Where(p => p.Name.ToUpper().Contains(name.ToUpper()) || p.AliasName.ToUpper().Contains(name.ToUpper())).Take(50));
                    result = products;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Errors are logged and null is returned, which ProductSearch turns into the
                // not-found placeholder.
                Log.Error(ex, MethodBase.GetCurrentMethod());
                return null;
            }
        }

        /// <summary>
        /// Search Tags For Search
        /// </summary>
        /// <returns></returns>
        private List<SmartSearch> GetSearchTypes()
        {
            // Lists every SearchOption value except SalesPerson, Customer and EditCustomer. Id is
            // the value's position in the enum's value array, not its numeric value.
            var searches = Enum.GetValues(typeof(SearchOption));
            var smartSearche = new List<SmartSearch>();
            for (int i = default; i < searches.Length; i++)
            {
                var smartSearch = searches.GetValue(i)?.ToString();
                if (smartSearch != SearchOption.SalesPerson.ToString() && smartSearch != SearchOption.Customer.ToString() && smartSearch != SearchOption.EditCustomer.ToString())
                {
                    smartSearche.Add(new SmartSearch { Name = smartSearch, Id = i, IsVerticalBase = false, BindView = BindView.None }); // setting hardcoded bind view for all the Products in search view 
                }
            }

            return smartSearche;
        }

        /// <summary>
        /// Ignores the smart search passed in and always selects SaleDefault, so every tag leads to
        /// the same product search.
        /// </summary>
        private void SetSearchModeule(SmartSearch smartSearch)
        {
            CurrentSearchModule = SearchModule.SaleDefault;
        }
        private void GotFocus()
        {
        }

        #endregion methods
    }
}
