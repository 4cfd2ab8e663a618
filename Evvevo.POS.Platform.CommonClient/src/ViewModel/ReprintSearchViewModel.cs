/*
 * Drives the reprint screen's smart search box: it turns typed text into suggestion lists, handles
 * a picked suggestion, and sends the final filter to the parent model's loaders. GetSearchValues
 * reads SearchText and returns categories (after "@"), customers (after "@c " or while in customer
 * mode) or null. ExecuteSearch takes the chosen entry: a customer becomes a tag and is used as a
 * filter, and anything else goes through GetReprintSearchAccessResult. ReprintSearchAccess then
 * picks a loader on the parent model by the selected reprint mode. CurrentSearchModule,
 * CurrentsmartSearch and TagItems are shared state that these steps read and rewrite between
 * calls.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Model is the owning ReprintViewModel, and Model.Model is the view model above that; loaders,
    /// watermark, toast and keypad state all live on those objects.
    /// </summary>
    public class ReprintSearchViewModel : ViewModelBase<ReprintViewModel>
    {
        public ReprintSearchViewModel(ReprintViewModel model)
            : base(model)
        {
            // TagItems is created first because GetSearchValues and ResetSearch read its Count
            // without a null check.
            this.TagItems = new ObservableCollection<string>();
            // GetSearchTypes always returns one entry, so First() cannot throw here and
            // CurrentsmartSearch starts as the "Customer" entry.
            this.SmartSearches = this.GetSearchTypes();
            this.CurrentsmartSearch = SmartSearches?.First();
            this.SearchViewTemplateName = "EmptyTemplate";
            this.ShowRepintComboForThirdParty =  AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible :  Visibility.Collapsed;
        }
        #region Search Command
        private ICommand selectedItemCommand;
        public ICommand SelectedItemCommand
        {
            get
            {
                // The command is created on first read and cached, so every binding gets the same
                // instance.
                return selectedItemCommand ?? (selectedItemCommand = new RelayCommand<object>(ExecuteSearch));
            }
        }

        private ICommand gotFocusCommand;

        public ICommand GotFocusCommand
        {
            get
            {
                return gotFocusCommand ?? (gotFocusCommand = new RelayCommand(GotFocus));
            }
        }

        private ICommand assignFocusCommand;
        public ICommand AssignFocusCommand
        {
            get
            {
                return assignFocusCommand ?? (assignFocusCommand = new RelayCommand(Focus));
            }
        }
        private ICommand cashDrawerCommand;
        public ICommand CashDrawerCommand
        {
            get
            {
                return cashDrawerCommand ?? (cashDrawerCommand = new RelayCommand(OpenCashDrawer));
            }
        }

        private ICommand resetSearchCommand;
        public ICommand ResetSearchCommand
        {
            get
            {
                return resetSearchCommand ?? (resetSearchCommand = new RelayCommand(ResetSearch));
            }
        }

        private ICommand itemRemoveCommand;
        public ICommand ItemRemoveCommand
        {
            get
            {
                return itemRemoveCommand ?? (itemRemoveCommand = new RelayCommand<object>(RemoveItem));
            }
        }
        /// <summary>
        /// Decides how ExecuteSearch treats a picked entry and whether GetSearchValues runs a
        /// customer lookup for plain text.
        /// </summary>
        public SearchModule CurrentSearchModule { get; set; }
        public SmartSearch CurrentsmartSearch { get; set; }
        public string ReprintWaterMark { get; set; }
        public List<SmartSearch> SmartSearches { get; set; }
        private ObservableCollection<string> tagItems;
        public ObservableCollection<string> TagItems
        {
            get
            {
                return this.tagItems;
            }
            set
            {
                this.tagItems = value;
                this.OnPropertyChanged(nameof(this.TagItems));
            }
        }
        private double popupHeight;
        public double PopupHeight
        {
            get
            {
                return this.popupHeight;
            }
            set
            {
                this.popupHeight = value;
                this.OnPropertyChanged(nameof(this.PopupHeight));
            }
        }


        private string searchText;
        #endregion
        /// <summary>
        /// Shows a toast when the configuration reports no cash drawer; otherwise asks
        /// PeripheralsHelper to open it.
        /// </summary>
        public async void OpenCashDrawer()
        {
            bool isCDApply = ConfigFileResolver.ConfigInfo.IsCashDrawerAvailable;
            if(!isCDApply)
            {
                Model.ToastMessage = Resources.Cash_Drawer_Err_msg;
                // ShowToastMsg is set to Collapsed before Visible, so the value always goes from
                // Collapsed to Visible, even when the toast is already showing.
                Model.ShowToastMsg = System.Windows.Visibility.Collapsed;
                Model.ShowToastMsg = System.Windows.Visibility.Visible;
            }
            else { 
                PeripheralsHelper.OpenCashDrawer(CancellationToken.None);
            }
        }
        public void Focus()
        {
            // The popup is 180 high only when the virtual keyboard is required and the view is
            // Touch; any other case gives 400.
            PopupHeight = this.Model.Model.IsVirtualKeyBoardRequired && ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? 180 : 400;
            this.Model.ShowVirtualKeypad = this.Model.Model.IsVirtualKeyBoardRequired;
            this.Model.ShowVirtualKeypadVisibility = this.Model.ShowVirtualKeypad.ToVisibility();
            // The flag is set to false and then to true, so a change notification is raised even
            // when it was already true, and the view can focus the box again.
            this.UserShouldEditValueNow = false;
            this.UserShouldEditValueNow = true;
        }
        /// <summary>
        /// Clears the reset button and tags, restores the watermark and reruns the search
        /// unfiltered. With an empty filter and no customer, ReprintSearchAccess leaves the reset
        /// button hidden.
        /// </summary>
        public void ResetSearch()
        {
            ShowSearchResetButton = false;
            ShowRepintComboForThirdParty = AppSettings.WebReporter.AppType.SalesActAsOrder ? Visibility.Visible : Visibility.Collapsed;
            if (this.TagItems.Count > 0)
            {
                this.TagItems.Clear();
            }
            // Without SalesActAsOrder the watermark is the generic text. With it, the selected
            // third-party mode picks the text: OrderNumber gives the order-number hint, and any
            // other mode gives the invoice-number hint.
            Model.ReprintSearchWaterMark = !AppSettings.WebReporter.AppType.SalesActAsOrder ? Resources.Type_here_to_search :
                 Model.SelectedThirdPartReprintMode.Name.Equals(ThirdPartyReprintSearch.OrderNumber) ? Resources.Reprint_SearchBy_OrderNo : Resources.Reprint_SearchBy_InvoiceNo;
            this.ReprintSearchAccess(string.Empty);
        }
        /// <summary>
        /// Only a null argument triggers work: the watermark is restored and focus goes back to the
        /// box. Any non-null value is ignored.
        /// </summary>
        private void RemoveItem(object result)
        {
            if (result == null)
            {
                Model.ReprintSearchWaterMark = !AppSettings.WebReporter.AppType.SalesActAsOrder ? Resources.Type_here_to_search :
                     Model.SelectedThirdPartReprintMode.Name.Equals(ThirdPartyReprintSearch.OrderNumber) ? Resources.Reprint_SearchBy_OrderNo : Resources.Reprint_SearchBy_InvoiceNo;
                this.Focus();
            }
        }

        private bool userShouldEditValueNow = true;
        private bool showSearchResetButton = false;
        private Visibility showRepintComboForThirdParty;

        /// <summary>
        /// Any non-empty filter or a customer search shows the reset button and hides the
        /// third-party combo. The non-short-circuit | evaluates both sides, which is harmless for
        /// these plain bools.
        /// </summary>
        public void ReprintSearchAccess(string filter, bool isCustomerSearch = false, long customerId = 0)
        {
            if (!string.IsNullOrEmpty(filter) | isCustomerSearch)
            {
                ShowSearchResetButton = true;
                ShowRepintComboForThirdParty = Visibility.Collapsed;
            }

            switch (Model.SelectedReprintMode)
            {
                case ReprintMode.Sale:
                    // An order-number search under SalesActAsOrder passes the extra true flag;
                    // every other Sale search uses the three-argument call.
                    if ((AppSettings.WebReporter.AppType.SalesActAsOrder) && Model.SelectedThirdPartReprintMode.Name == ThirdPartyReprintSearch.OrderNumber)
                    {
                        this.Model.SalesSyncAlone(filter, customerId, isCustomerSearch, true);
                    }
                    else
                    {
                        this.Model.SalesSyncAlone(filter, customerId, isCustomerSearch);
                    }
                    break;
                case ReprintMode.SaleOrder:
                    // Only the common sales-order path receives the customer; the other path gets
                    // just the filter text.
                    if (AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                        this.Model.GetSalesOrderCommonAccess(filter, customerId, isCustomerSearch);
                    else
                        this.Model.GetSalesOrderAccess(filter);
                    break;
                // The return query is built here. Customer 42 with "INV1" gives
                // "q=customerId==42,billNo==INV1". "INV1" alone gives "q=billNo==INV1&". An empty
                // filter without a customer gives "".
                case ReprintMode.SaleReturn:
                    string query = "";
                    string dataInfo = filter;
                    if (isCustomerSearch)
                    {
                        query += "q=customerId==" + customerId;
                        if (!string.IsNullOrEmpty(dataInfo))
                        {
                            query += ",billNo==" + dataInfo;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(dataInfo))
                        {
                            query = @"q=billNo==" + dataInfo + "&";
                        }
                    }

                    this.Model.GetSalesReturnAccess(query);
                    break;
                // Receipts take only the filter text, so a customer selection is not applied to
                // them. Reprint modes not listed in this switch load nothing.
                case ReprintMode.Receipts:
                    this.Model.GetReceiptAccess(filter);
                    break;
            }
        }
        /// <summary>
        /// A null result means nothing was picked. In customer mode the not-found alert is shown;
        /// in any other mode it returns silently.
        /// </summary>
        public async void ExecuteSearch(object result)
        {
            if (result == null)
            {
                if (CurrentSearchModule == SearchModule.Customer)
                {
                    AlertHelper.CustomerNotfoundMessage(true, true);
                }
                return;

            }
            switch (CurrentSearchModule)
            {
                case SearchModule.Customer:
                    // The module goes back to ItemName before the lookup, so text typed afterwards
                    // is not treated as another customer search.
                    CurrentSearchModule = SearchModule.ItemName;
                    TagItems.Clear();
                    // The picked entry is read from the PART_ListBox part of the LiveSearchTextBox
                    // template, so result must be that control here.
                    var listbox = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox", result as LiveSearchTextBox)) as ListBox;

                    Customer selectedValue = listbox.SelectedItem as Customer;

                    if (selectedValue != null)
                    {
                        ReprintSearchAccess(string.Empty, true, selectedValue.Id);
                        // The customer becomes the current smart search with IsSubCategory true.
                        // That flag, plus the tag, makes GetReprintSearchAccessResult filter later
                        // searches by this customer's Id.
                        CurrentsmartSearch = new SmartSearch() { Name = selectedValue.Name, Id = selectedValue.Id, IsSubCategory = true };
                        TagItems.Add(CurrentsmartSearch.Name);

                    }
                    break;
                case SearchModule.Category:
                    // If no category is selected in the list, the entry is treated as plain search
                    // text instead.
                    var listCategory = ((result as LiveSearchTextBox)?.Template?.FindName("PART_ListBox", result as LiveSearchTextBox)) as ListBox;
                    var selectedCategory = listCategory?.SelectedItem as SmartSearch;
                    if (selectedCategory == null)
                    {
                        this.GetReprintSearchAccessResult(result);
                        break;
                    }

                    CurrentsmartSearch = selectedCategory;
                    this.TagItems.Clear();
                    this.TagItems.Add(CurrentsmartSearch.Name);
                    // The chosen category replaces any existing tag, and its name sets the module
                    // for the next lookup.
                    this.SetSearchModeule(this.CurrentsmartSearch);

                    break;
                default:
                    this.GetReprintSearchAccessResult(result);
                    break;
            }
        }

        /// <summary>
        /// The result's text is the filter. With a customer tag, say Id 7, the text "100" becomes
        /// ReprintSearchAccess("100", true, 7); empty text reloads everything unfiltered.
        /// </summary>
        public void GetReprintSearchAccessResult(object result)
        {
            this.CurrentSearchModule = SearchModule.ItemName;

            if (string.IsNullOrEmpty(result.ToString()))
            {
                ReprintSearchAccess(string.Empty);
            }
            else if (this.CurrentsmartSearch != null && this.TagItems.Count > 0 && this.CurrentsmartSearch.IsSubCategory)
            {
                var dataInfo = result.ToString();
                ReprintSearchAccess(dataInfo, true, this.CurrentsmartSearch.Id);
            }
            else if (result != null)
            {
                var dataInfo = result.ToString();
                ReprintSearchAccess(dataInfo);
            }
        }
        /// <summary>
        /// Returns the suggestion list for the current SearchText and sets SearchViewTemplateName
        /// to choose the view. An empty SearchText returns null while keeping DefaultTemplate. Any
        /// exception is logged and also gives null.
        /// </summary>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                this.SearchViewTemplateName = "DefaultTemplate";
                // With no tag the module resets to ItemName; with a tag it is recomputed from
                // CurrentsmartSearch before the text is read.
                if (this.TagItems.Count == 0)
                {
                    this.CurrentSearchModule = SearchModule.ItemName;
                }
                else if (this.TagItems.Count > 0)
                {
                    this.SetSearchModeule(this.CurrentsmartSearch);
                }
                if (!string.IsNullOrEmpty(this.SearchText))
                {
                    if (this.SearchText.StartsWith("@", StringComparison.Ordinal))
                    {
                        if (this.SearchText == "@")
                        {
                            this.CurrentSearchModule = SearchModule.Category;
                            return this.SmartSearches;
                        }
                        // "@c acme" searches customers for "acme". "@c " itself is only 3
                        // characters long, so it falls through to the category filter with "c ",
                        // which "Customer" does not match.
                        if (this.SearchText.ToLower(CultureInfo.InvariantCulture).StartsWith("@c ", StringComparison.OrdinalIgnoreCase) && this.SearchText.Length > 3)
                        {
                            this.CurrentSearchModule = SearchModule.Customer;
                            return this.CustomerSerach(this.SearchText.Substring(3));
                        }
                        else if (this.SearchText.ToLower(CultureInfo.InvariantCulture).StartsWith("@", StringComparison.OrdinalIgnoreCase) && this.SearchText.Length > 1)
                        {
                            this.CurrentSearchModule = SearchModule.Category;
                            var text = this.SearchText.Substring(1);
                            // "@ " lists every category; "@cu" keeps the categories whose names
                            // start with "cu", ignoring case.
                            var category = text == " " ? this.SmartSearches : this.SmartSearches.Where(i => i.Name.StartsWith(text, StringComparison.OrdinalIgnoreCase));
                            return category;
                        }
                        else
                        {
                            this.SearchViewTemplateName = "EmptyTemplate1";
                            return null;
                        }
                    }
                    else
                    {
                        // Plain text only gives suggestions in customer mode. Any other mode shows
                        // EmptyTemplate1 and returns null.
                        switch (this.CurrentSearchModule)
                        {
                            case SearchModule.Customer:
                                return this.CustomerSerach(searchText);
                            default:
                                this.SearchViewTemplateName = "EmptyTemplate1";
                                return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            return null;
        }
        private IEnumerable CustomerSerach(string text)
        {
            // Blocks until the repository task finishes, then reads the Result of the returned
            // object.
            var result = new CustomerRepositryAccess().GetCustomerBySearchAsync(text, Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true).Result.Result;
            // MoveNext checks that at least one customer was found without counting the whole
            // sequence.
            if ((result != null) && result.GetEnumerator().MoveNext())
            {
                CurrentSearchModule = SearchModule.Customer;
                return result;
            }
            else
            {
                this.SearchViewTemplateName = "EmptyTemplate1";
                return null;
            }
        }

        /// <summary>
        /// Turns a smart search name into a SearchOption. Customer switches to customer mode and
        /// the generic watermark; any other option goes back to ItemName.
        /// </summary>
        private void SetSearchModeule(SmartSearch smartSearch)
        {
            SearchOption searchOption = EnumHelper.ParseEnum<SearchOption>(smartSearch.Name);
            switch (searchOption)
            {
                case SearchOption.Customer:
                    CurrentSearchModule = SearchModule.Customer;
                    Model.ReprintSearchWaterMark = Resources.Type_here_to_search;
                    break;
                default:
                    CurrentSearchModule = SearchModule.ItemName;
                    break;
            }
        }
        private List<SmartSearch> GetSearchTypes()
        {
            var searchTypes = new List<SmartSearch>();
            // The only suggestion type. Its Name is the text SetSearchModeule parses, and Id 2 is
            // carried along unused by this class's search paths.
            searchTypes.Add(new SmartSearch() { Name = "Customer", Id = 2, IsVerticalBase = false, BindView = BindView.None });
            return searchTypes;
        }

        /// <summary>
        /// Does the same keypad and popup setup as Focus, but without toggling
        /// UserShouldEditValueNow.
        /// </summary>
        private void GotFocus()
        {
            PopupHeight = this.Model.Model.IsVirtualKeyBoardRequired && ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? 180 : 400;
            this.Model.ShowVirtualKeypad = this.Model.Model.IsVirtualKeyBoardRequired;
            this.Model.ShowVirtualKeypadVisibility = this.Model.ShowVirtualKeypad.ToVisibility();
        }

        public bool UserShouldEditValueNow
        {
            get
            {
                return this.userShouldEditValueNow;
            }
            set
            {
                userShouldEditValueNow = value;
                this.OnPropertyChanged(nameof(this.UserShouldEditValueNow));
            }
        }

        public Visibility ShowRepintComboForThirdParty
        {
            get
            {
                return showRepintComboForThirdParty;
            }
            set
            {
                showRepintComboForThirdParty = value;
                this.OnPropertyChanged(nameof(this.ShowRepintComboForThirdParty));
            }
        }

        public bool ShowSearchResetButton
        {
            get
            {
                return showSearchResetButton;
            }
            set
            {
                showSearchResetButton = value;
                this.OnPropertyChanged(nameof(this.ShowSearchResetButton));
            }
        }

        public string SearchText
        {
            get
            {
                return this.searchText;
            }
            set
            {
                this.searchText = value;
                this.OnPropertyChanged(nameof(this.SearchText));
            }
        }

        private string searchViewTemplateName;
        public string SearchViewTemplateName
        {
            get
            {
                return this.searchViewTemplateName;
            }
            set
            {
                this.searchViewTemplateName = value;
                this.OnPropertyChanged(nameof(this.SearchViewTemplateName));
            }
        }
    }
}
