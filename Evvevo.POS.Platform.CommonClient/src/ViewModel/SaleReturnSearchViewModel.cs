/*
 * Runs the search box of the sale-return screen. The bound Products getter calls GetSearchValues
 * on every read, which picks a search mode from the typed text and the tag chips and returns
 * smart-search options, customers or items as suggestions. When the user confirms, ExecuteSearch
 * reads CurrentSearchModule to turn the picked entry or the typed text into a filter header for
 * Model.SalesReturnViewModel.SaleReturnSyncAlone, then sets the mode back to invoice number.
 * CurrentSearchModule, CurrentsmartSearch and TagItems carry state between those two paths: a tag
 * picked in smart mode makes later typing search customers or items, and a customer tag narrows
 * the next invoice search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Extension;
using System.Threading;
using System.Windows.Controls;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SaleReturnSearchViewModel : WPF.Shared.ViewModel.ViewModelBase<SalesViewModel>
    {
        #region private fields
        private string searchText;
        private ICommand selectedItemCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;
        private ICommand cashDrawerCommand;
        private ICommand resetSearchCommand;
        /// <summary>
        /// The Products getter overwrites this field on every read, so a value stored through the
        /// setter is replaced the next time the view reads Products.
        /// </summary>
        private IEnumerable products;
        private ObservableCollection<string> tagItems;
        private string searchViewTemplateName;
        private double popupHeight;
        /// <summary>
        /// Starts true. Focus sets it to false and then true, so the binding always gets a false
        /// followed by a true.
        /// </summary>
        private bool userShouldEditValueNow = true;
        private String salesReturnSearchWaterMark;
        private bool showSearchResetButton = false;
        #endregion

        #region Constructor
        public SaleReturnSearchViewModel( SalesViewModel model): base(model)
        {
            ProductAccess = new ProductRepositryAccess();
            TagItems = new ObservableCollection<string>();
            // Without a current vertical, SmartSearches and CurrentsmartSearch stay null, so
            // typing "@" alone returns no list.
            if(model.Model.CurrentVertical != null)
            {
                SmartSearches = GetSearchTypes();
                // First() picks the "Customer" option. GetSearchValues ignores it until a tag is
                // present, because with no tags the mode is forced to InvoiceNo.
                CurrentsmartSearch = SmartSearches?.First();
            }
            SearchViewTemplateName = "DefaultTemplate";
            // Builds the watermark from the localized prompt and the key bound to the "search"
            // shortcut, shown in square brackets.
            SalesReturnSearchWaterMark = Resources.Type_here_to_search + " [" + ShortcutBindings.GetKey(model.Model.SyncHelper.SyncEngine, "search") + "]";
        }
        #endregion
     
        #region Commands
        /// <summary>
        /// The command parameter goes to ExecuteSearch. In smart, customer and product modes it
        /// must be the LiveSearchTextBox, whose PART_ListBox selection is read. In invoice mode its
        /// ToString() text is the query.
        /// </summary>
        public ICommand SelectedItemCommand { get { return selectedItemCommand ?? (selectedItemCommand = new WPF.Shared.ViewModel.RelayCommand<object>(ExecuteSearch, null)); } }
        public ICommand GotFocusCommand { get { return gotFocusCommand ?? (gotFocusCommand = new WPF.Shared.ViewModel.RelayCommand(GotFocus, null)); } }
        public ICommand AssignFocusCommand { get { return assignFocusCommand ?? (assignFocusCommand = new WPF.Shared.ViewModel.RelayCommand(Focus, null)); } }
        public ICommand CashDrawerCommand { get { return cashDrawerCommand ?? (cashDrawerCommand = new WPF.Shared.ViewModel.RelayCommand(OpenCashDrawer, null)); } }
        public ICommand ResetSearchCommand { get { return resetSearchCommand ?? (resetSearchCommand = new WPF.Shared.ViewModel.RelayCommand(ResetSearch, null)); } }
        #endregion Commands

        #region Properties
        public SearchModule CurrentSearchModule { get;set;}
        public SmartSearch CurrentsmartSearch { get;set; }
        public IEnumerable<WPF.Shared.ViewModel.ExtensionViewModel> CustomerMasters { get; }
        public ProductSearchBase SearchBase { get; set; }
        public ProductRepositryAccess ProductAccess { get; set; }
        public List<SmartSearch> SmartSearches { get; set; }
        public String SalesReturnSearchWaterMark { get { return salesReturnSearchWaterMark; } set { salesReturnSearchWaterMark = value; OnPropertyChanged("SalesReturnSearchWaterMark"); } }
        public ObservableCollection<string> TagItems { get { return tagItems; } set { tagItems = value; OnPropertyChanged("TagItems"); } }
       
        public string SearchText{get { return searchText; }
            set { searchText = value;
                OnPropertyChanged("SearchText");
            }}

        public double PopupHeight { get { return popupHeight; } set { popupHeight = value; OnPropertyChanged("PopupHeight"); } }

        /// <summary>
        /// Each read runs the search again with no cancellation. The repository calls block on
        /// their tasks, so the lookup runs on the thread that reads the binding.
        /// </summary>
        public IEnumerable Products
        {
            get
            {
                products = GetSearchValues(CancellationToken.None);
                return products;
            }
            set { products = value; OnPropertyChanged("Products");}
        }

        public bool UserShouldEditValueNow
        {
            get { return userShouldEditValueNow; }
            set { userShouldEditValueNow = value; OnPropertyChanged("UserShouldEditValueNow"); }
        }
        public bool ShowSearchResetButton
        {
            get { return showSearchResetButton; }
            set { showSearchResetButton = value; OnPropertyChanged("ShowSearchResetButton"); }
        }
        public string SearchViewTemplateName
        {
            get { return searchViewTemplateName; }
            set { searchViewTemplateName = value; OnPropertyChanged("SearchViewTemplateName"); }
        }
        #endregion
       
        #region OpenCashDrawer
        /// <summary>
        /// If no cash drawer is configured, the drawer is not opened and an error toast is shown
        /// instead.
        /// </summary>
        public async void OpenCashDrawer()
        {            
            if (ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable)
            {
                PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
            }
            else
            {
                Model.SalesReturnViewModel.ToastMessage = Resources.Cash_Drawer_Err_msg;
                // Collapsed is set before Visible so the visibility changes and the toast shows
                // again even when it was already visible.
                Model.SalesReturnViewModel.ShowToastMsg = System.Windows.Visibility.Collapsed;
                Model.SalesReturnViewModel.ShowToastMsg = System.Windows.Visibility.Visible;
            }
        }
        #endregion OpenCashDrawer

        #region Functions
        public void Focus()
        {
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
            Model.IsProductSelected = false;
            // The popup is 180 high when the virtual keyboard is required on the touch view, and
            // 400 in every other case.
            PopupHeight = ((Model.IsVirtualKeyBoardRequired && ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch) ? 180 : 400);
            Model.SalesReturnViewModel.ShowVirtualKeypad = Model.IsVirtualKeyBoardRequired;
            Model.SalesReturnViewModel.ShowVirtualKeypadVisibility = Model.SalesReturnViewModel.ShowVirtualKeypad.ToVisibility();
        }

        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                // Resets the template on each call so an earlier "EmptyTemplate1" does not stay
                // once results come back.
                SearchViewTemplateName = "DefaultTemplate";

                // With no tag chip the typed text counts as an invoice number. A tag switches the
                // mode to customer or item through SetSearchModeule.
                if (TagItems.Count == 0)
                {
                    CurrentSearchModule = SearchModule.InvoiceNo;
                }
                else if (TagItems.Count > 0)
                {
                    SetSearchModeule(CurrentsmartSearch);
                }

                // Empty text skips all branches and returns null at the end while keeping
                // DefaultTemplate.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    if (SearchText.StartsWith("@", StringComparison.Ordinal))
                    {
                        if (SearchText.Equals("@"))
                        {
                            CurrentSearchModule = SearchModule.Smart;
                            return SmartSearches;
                        }
                        else if (SearchText.ToLower(CultureInfo.InvariantCulture).StartsWith("@c ", StringComparison.OrdinalIgnoreCase) && SearchText.Length > 3)
                        {
                            CurrentSearchModule = SearchModule.Customer;
                            return CustomerSerach(SearchText.Substring(3));
                        }
                        else if (SearchText.ToLower(CultureInfo.InvariantCulture).StartsWith("@i ", StringComparison.OrdinalIgnoreCase) && SearchText.Length > 3)
                        {
                            CurrentSearchModule = SearchModule.ProductSearch;
                            return ItemNameSerach(SearchText.Substring(3));
                        }
                        else if (SearchText.ToLower(CultureInfo.InvariantCulture).StartsWith("@", StringComparison.OrdinalIgnoreCase) && SearchText.Length > 1)
                        {
                            CurrentSearchModule = SearchModule.Smart;
                            string key = SearchText.Substring(1);
                            return key.Equals(" ") ? SmartSearches : SmartSearches.Where(i => i.Name.StartsWith(key, StringComparison.OrdinalIgnoreCase));
                        }
                        else
                        {
                            SearchViewTemplateName = "EmptyTemplate1";
                            return null;
                        }
                    }
                    else
                    {
                        // Without an "@" prefix, only a tag-selected customer or item mode gives
                        // suggestions. In invoice mode the default case shows the empty template,
                        // and the number is only used when it is submitted through ExecuteSearch.
                        switch (CurrentSearchModule)
                        {
                            case SearchModule.Customer:
                                return CustomerSerach(SearchText);
                            case SearchModule.ProductSearch:
                                return ItemNameSerach(SearchText);
                            default:
                                SearchViewTemplateName = "EmptyTemplate1";
                                return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookups is logged as a business-logic error, and the method
                // then returns null with no suggestions.
                InternalException exception = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.LoadSalesProductsFailed, ExceptionType.ERROR);
                Log.Error(exception, MethodBase.GetCurrentMethod());
            }
            return null;
        }

        public async void ExecuteSearch(object result)
        {
            // A null parameter is ignored. Nothing is synced and the toast is left as it is.
            if (result == null) return;

            // The reset button also appears for an empty result while in customer or product mode,
            // because the check looks at the mode as well as the text.
            if ((!string.IsNullOrEmpty(result.ToString())) || CurrentSearchModule == SearchModule.Customer || CurrentSearchModule == SearchModule.ProductSearch)
            {
                ShowSearchResetButton = true;
            }
            switch (CurrentSearchModule)
            {
                case SearchModule.Smart:
                    {
                        // The option picked from the text box's list becomes the only tag chip,
                        // and the mode is set from it so that later typing searches customers or
                        // items.
                        CurrentsmartSearch = (((result as LiveSearchTextBox).Template.FindName("PART_ListBox", (result as LiveSearchTextBox)) as ListBox).SelectedItem as SmartSearch);
                        TagItems.Clear();
                        TagItems.Add(CurrentsmartSearch.Name);
                        SetSearchModeule(CurrentsmartSearch);
                        break;
                    }
                case SearchModule.Customer:
                    {
                        // Writes the field directly, so no SearchText change notification is
                        // raised here.
                        searchText = string.Empty;
                        CurrentSearchModule = SearchModule.InvoiceNo;
                        TagItems.Clear();
                        Customer selectedCustomer = ((result as LiveSearchTextBox)?.Template?.FindName("PART_ListBox", (result as LiveSearchTextBox)) as ListBox)?.SelectedItem as Customer;
                        if (selectedCustomer != null)
                        {
                            // With customer id 42, for example, the header is "q=customerId==42",
                            // and SaleReturnSyncAlone loads that customer's sales.
                            string header = $"q=customerId=={selectedCustomer.Id}";
                            Model.SalesReturnViewModel.SaleReturnSyncAlone(header, false);
                            // IsSubCategory marks this tag as a customer. The InvoiceNo case
                            // checks the flag before it adds the tag's Id as customerId.
                            CurrentsmartSearch = new SmartSearch() { Name = selectedCustomer.Name, Id = selectedCustomer.Id, IsSubCategory = true };
                            TagItems.Add(CurrentsmartSearch.Name);
                        }
                        break;
                    }
                case SearchModule.ProductSearch:
                    {
                        searchText = string.Empty;
                        CurrentSearchModule = SearchModule.InvoiceNo;
                        TagItems.Clear();
                        Product selectedProduct = ((result as LiveSearchTextBox)?.Template?.FindName("PART_ListBox", (result as LiveSearchTextBox)) as ListBox)?.SelectedItem as Product;
                        if (selectedProduct != null)
                        {
                            // This header uses the plain "itemCode=" form and not the "q=" query
                            // form used for customers and invoices.
                            string header = $"itemCode={selectedProduct.Id}";
                            Model.SalesReturnViewModel.SaleReturnSyncAlone(header, false);
                            // Not a sub-category tag: an invoice search after it is not narrowed by
                            // customer id, which this product's id is not.
                            CurrentsmartSearch = new SmartSearch() { Name = selectedProduct.Name, Id = selectedProduct.Id, IsSubCategory = false };
                            TagItems.Add(CurrentsmartSearch.Name);
                        }
                        break;
                    }
                case SearchModule.InvoiceNo:
                    {
                        CurrentSearchModule = SearchModule.InvoiceNo;
                        // An empty result loads the sales without a filter.
                        if (string.IsNullOrEmpty(result.ToString()))
                        {
                            Model.SalesReturnViewModel.SaleReturnSyncAlone(string.Empty, false);
                        }
                        else if (TagItems.Count > 0 && CurrentsmartSearch.IsSubCategory)
                        {
                            // With customer 42 tagged and "1001" typed, the header is
                            // "q=customerId==42,invoiceNo==1001".
                            string header = $"q=customerId=={CurrentsmartSearch.Id},invoiceNo=={result}";
                            Model.SalesReturnViewModel.SaleReturnSyncAlone(header, false);
                        }
                        else if (result != null && !DoubleHelper.IsNumeric(result))
                        {
                            // Removes the spaces and splits off the first two characters as the
                            // prefix. "AB 123" becomes "AB123", with prefix "AB" and number "123",
                            // giving "q=invoicePrefix==AB,invoiceNo==123". If the rest is not
                            // numeric, only the prefix filter is sent.
                            String filter = result.ToString().Replace(" ", string.Empty).Trim();
                            if (filter.Length >= 2)
                            {
                                String invoicePrefix = filter.Substring(0, 2);
                                String invoiceNo = string.Empty;
                                if (filter.Length > 2)
                                {
                                    invoiceNo = filter.Substring(2);
                                }
                                string header = $"q=invoicePrefix=={invoicePrefix}";
                                if (!string.IsNullOrEmpty(invoicePrefix) && DoubleHelper.IsNumeric(invoiceNo))
                                {
                                    header = header + $",invoiceNo=={invoiceNo}";
                                }
                                Model.SalesReturnViewModel.SaleReturnSyncAlone(header, false);
                            }
                            else
                            {
                                // A non-numeric entry shorter than two characters, such as "A",
                                // reloads the unfiltered list.
                                Model.SalesReturnViewModel.SaleReturnSyncAlone(string.Empty, false);
                            }
                        }
                        else if (result != null)
                        {
                            // Numeric input such as "1001" is sent as "q=invoiceNo==1001".
                            string header = $"q=invoiceNo=={result}";
                            Model.SalesReturnViewModel.SaleReturnSyncAlone(header, false);
                        }
                        // Clearing the tags after every invoice search means a customer tag
                        // narrows only this one search.
                        TagItems.Clear();
                        break;
                    }
                // Phone and email modes sync nothing. Only the reset button and toast updates
                // around the switch still apply.
                case SearchModule.PhoneNoSearch:
                    break;
                case SearchModule.EmailSearch:
                    break;
            }
            // Hides any toast that is showing, including a cash-drawer error, after every search
            // that passes the null check.
            Model.SalesReturnViewModel.ShowToastMsg = Visibility.Collapsed;
        }

        private IEnumerable CustomerSerach(string text)
        {
            // The first .Result blocks until the repository task finishes, and the second reads
            // the Result of the returned object.
            IEnumerable result = new CustomerRepositryAccess().GetCustomerBySearchAsync(text, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true).Result.Result;
            // MoveNext checks whether there is at least one customer without reading the whole
            // sequence. No match shows the empty template and returns null.
            if (result != null && result.GetEnumerator().MoveNext())
            {
                CurrentSearchModule = SearchModule.Customer;
                return result;
            }
            SearchViewTemplateName = "EmptyTemplate1";
            return null;
        }
        private IEnumerable ItemNameSerach(string text)
        {
            // Searches products by name only, blocking in the same way as the customer search.
            IEnumerable result = new ProductRepositryAccess().GetProuctsBySearchAsync(text, ProductSearchCatagory.Name,
                                                                                          Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true).Result.Result;
            if (result != null && result.GetEnumerator().MoveNext())
            {
                CurrentSearchModule = SearchModule.ProductSearch;
                return result;
            }
            SearchViewTemplateName = "EmptyTemplate1";
            return null;
        }
        private List<SmartSearch> GetSearchTypes()
        {
            // The names are parsed as SearchOption values in SetSearchModeule, so they must match
            // those enum names for the options to map to customer and item modes.
            List<SmartSearch> searchModule = new List<SmartSearch>() { new SmartSearch() { Name = "Customer", Id = 2, IsVerticalBase = false, BindView = BindView.None },
                                                                     new SmartSearch() {Name = "ItemName", Id = 3, IsVerticalBase =false,BindView = BindView.None}
                                                                    };
            return searchModule;
        }
        private void SetSearchModeule(SmartSearch smartSearch)
        {
            // "Customer" maps to the customer search and "ItemName" to the product search. Any
            // other parsed value falls back to invoice-number search.
            switch (EnumHelper.ParseEnum<SearchOption>(smartSearch.Name))
            {
                case SearchOption.Customer:
                    CurrentSearchModule = SearchModule.Customer;
                    break;
                case SearchOption.ItemName:
                    CurrentSearchModule = SearchModule.ProductSearch;
                    break;
                default:
                    CurrentSearchModule = SearchModule.InvoiceNo;
                    break;
            }
        }
        /// <summary>
        /// Same popup and keypad setup as Focus, but it does not touch UserShouldEditValueNow or
        /// Model.IsProductSelected.
        /// </summary>
        private void GotFocus()
        {
            PopupHeight = ((Model.IsVirtualKeyBoardRequired && ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch) ? 180 : 400);
            Model.SalesReturnViewModel.ShowVirtualKeypad = Model.IsVirtualKeyBoardRequired;
            Model.SalesReturnViewModel.ShowVirtualKeypadVisibility = Model.SalesReturnViewModel.ShowVirtualKeypad.ToVisibility();
        }

        public void ResetSearch()
        {
            ShowSearchResetButton = false;
            if (TagItems.Count > 0)
            {
                TagItems.Clear();
            }
            // An empty result runs the InvoiceNoSearch path when no customer or item mode is
            // active, which reloads the unfiltered sale list. Smart mode ("@" typed) has no
            // picked entry to take, so it goes back to the invoice-number search first.
            if (CurrentSearchModule == SearchModule.Smart)
            {
                CurrentSearchModule = SearchModule.InvoiceNo;
            }
            // If the mode is still Customer or ProductSearch, ExecuteSearch shows the reset button
            // again. It then finds no list selection in the string, so it clears the tags, sets
            // invoice mode and sends no sync.
            ExecuteSearch(string.Empty);
        }
        #endregion Functions
    }
}
