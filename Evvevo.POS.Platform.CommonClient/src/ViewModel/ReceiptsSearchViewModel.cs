/*
 * Runs the customer search box of the receipts screen. It supplies results to a live search text
 * box, handles the user's pick and resets the search. GetSearchValues returns the shortcut list
 * for text starting with @, or the customers matching the text, with a placeholder entry and a
 * different template when nothing matches. ExecuteSearch reads the selection from the text box's
 * PART_ListBox and, for a customer, has the receipts view model sync that customer's receipts.
 * CurrentSearchModule steers both methods, and TagItems holds the single tag shown for the current
 * choice.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Input;

    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.CommonClient.Helpers;
    using Evvevo.POS.WPF.Shared.Controls;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using Core.Properties;

    [SuppressMessage(
        "StyleCop.CSharp.NamingRules",
        "SA1313:ParameterNamesMustBeginWithLowerCaseLetter",
        Justification = "VS code analysis.")]
    public class ReceiptsSearchViewModel : ViewModelBase<SalesViewModel>
    {
        private ICommand gotFocusCommand;

        private ICommand selectedItemCommand;

        private ICommand assignFocusCommand;

        private ICommand itemRemoveCommand;
        private ICommand resetSearchCommand;

        private string searchText;

        private ObservableCollection<string> tagItems;

        private string searchViewTemplateName;

        private bool showSearchResetButton = false;

        private bool showFocus;

        private bool userShouldEditValueNow = true;

        private double popupHeight;

        private string waterMarkText;

        /// <summary>
        /// Order matters: DefaultValues creates TagItems, which later methods clear without a null
        /// check. The watermark appends the key bound to selectCustomer in brackets, so a binding
        /// of F3 gives the customer prompt followed by " [F3]".
        /// </summary>
        public ReceiptsSearchViewModel(SalesViewModel model)
            : base(model)
        {
            this.ShowFocus = true;
            this.SmartSearches = this.GetSearchTypes();
            this.DefaultValues();
            this.CurrentSearchModule = SearchModule.Customer;
            this.WaterMarkText = Resources.Search_Customer + " [" + ShortcutBindings.GetKey(this.Model.Model.SyncHelper.SyncEngine, "selectCustomer") + "]";
        }

        /// <summary>
        /// Entries listed when the text starts with @; GetSearchTypes fills it with the single
        /// Customer entry.
        /// </summary>
        public List<SmartSearch> SmartSearches { get; set; }

        #region COMMANDS

        /// <summary>
        /// Each command here is created on first read and cached, so every binding receives the
        /// same instance.
        /// </summary>
        public ICommand SelectedItemCommand
        {
            get
            {
                return this.selectedItemCommand ??
                       (this.selectedItemCommand =
                        new RelayCommand<object>(this.ExecuteSearch, null));
            }
        }

        public ICommand ItemRemoveCommand
        {
            get
            {
                return this.itemRemoveCommand ??
                       (this.itemRemoveCommand =
                        new RelayCommand<object>(this.RemoveItem, null));
            }
        }

        public ICommand AssignFocusCommand
        {
            get
            {
                return this.assignFocusCommand ??
                       (this.assignFocusCommand =
                        new RelayCommand(this.Focus, null));
            }
        }
        public ICommand ResetSearchCommand
        {
            get
            {
                return this.resetSearchCommand ??
                       (this.resetSearchCommand =
                        new RelayCommand(this.ResetSearch, null));
            }
        }
        public ICommand GotFocusCommand
        {
            get
            {
                return this.gotFocusCommand ??
                       (this.gotFocusCommand =
                        new RelayCommand(this.GotFocus, null));
            }
        }

        #endregion
        /// <summary>
        /// Decides how GetSearchValues and ExecuteSearch treat input. It starts as Customer, and
        /// GetSearchValues switches it to Shortcut or EmptyArray.
        /// </summary>
        public SearchModule CurrentSearchModule { get; set; }

        /// <summary>
        /// The current choice is either a shortcut entry or a SmartSearch built from a picked
        /// customer's name and Id; it is null after DefaultValues or after RemoveItem with a null
        /// argument.
        /// </summary>
        public SmartSearch CurrentsmartSearch { get; set; }

        public ObservableCollection<string> TagItems
        {
            get
            {
                return this.tagItems;
            }

            set
            {
                this.tagItems = value;
                this.OnPropertyChanged("TagItems");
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
                this.OnPropertyChanged("SearchText");
            }
        }

        public string WaterMarkText
        {
            get
            {
                return this.waterMarkText;
            }

            set
            {
                this.waterMarkText = value;
                this.OnPropertyChanged("WaterMarkText");
            }
        }

        public string SearchViewTemplateName
        {
            get
            {
                return this.searchViewTemplateName;
            }

            set
            {
                this.searchViewTemplateName = value;
                this.OnPropertyChanged("SearchViewTemplateName");
            }
        }

        public bool ShowSearchResetButton
        {
            get
            {
                return this.showSearchResetButton;
            }

            set
            {
                this.showSearchResetButton = value;
                this.OnPropertyChanged("ShowSearchResetButton");
            }
        }
        public bool ShowFocus
        {
            get
            {
                return this.showFocus;
            }

            set
            {
                this.showFocus = value;
                this.OnPropertyChanged("ShowFocus");
            }
        }

        public bool UserShouldEditValueNow
        {
            get
            {
                return this.userShouldEditValueNow;
            }

            set
            {
                this.userShouldEditValueNow = value;
                this.OnPropertyChanged("UserShouldEditValueNow");
            }
        }

        /// <summary>
        /// Set to 180 or 400 by Focus and GotFocus, depending on the virtual keyboard.
        /// </summary>
        public double PopupHeight
        {
            get
            {
                return this.popupHeight;
            }

            set
            {
                this.popupHeight = value;
                this.OnPropertyChanged("PopupHeight");
            }
        }

        /// <summary>
        /// Setting UserShouldEditValueNow to false and then true raises two change notifications,
        /// so a bound control sees a transition even when the value was already true.
        /// </summary>
        public void Focus()
        {
            this.UserShouldEditValueNow = false;
            this.UserShouldEditValueNow = true;
            this.Model.IsProductSelected = false;

            // The short popup (180) needs both a required virtual keyboard and the Touch view;
            // otherwise it is 400. GotFocus checks only the keyboard flag, so outside Touch with
            // the keyboard required, GotFocus gives 180 and Focus gives 400.
            this.PopupHeight = this.Model.IsVirtualKeyBoardRequired && ConfigFileResolver.ConfigInfo.View == View.Touch ? 180 : 400;

            this.Model.ReceiptsViewModel.ShowVirtualKeypad = this.Model.IsVirtualKeyBoardRequired;
        }

        /// <summary>
        /// Only one shortcut exists, Customer with Id 1; SetSearchModule later parses its Name as a
        /// SearchOption.
        /// </summary>
        private List<SmartSearch> GetSearchTypes()
        {
            List<SmartSearch> result = new List<SmartSearch>
            {
                new SmartSearch { Name = "Customer", Id = 1, IsVerticalBase = false, BindView = BindView.None }
            };

            return result;
        }

        /// <summary>
        /// Each call resets the template to CustomerTemplate and the module to Customer, so a
        /// previous Shortcut or EmptyArray state does not carry over. Empty text returns null, and
        /// so does any exception, which is logged.
        /// </summary>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                this.SearchViewTemplateName = "CustomerTemplate";
                this.CurrentSearchModule = SearchModule.Customer;

                if (!string.IsNullOrEmpty(this.SearchText))
                {
                    // An ordinal prefix check, so text such as "@cu" lists the shortcut entries
                    // instead of searching customers.
                    if (this.SearchText.StartsWith("@", StringComparison.Ordinal))
                    {
                        this.CurrentSearchModule = SearchModule.Shortcut;
                        return this.SmartSearches;
                    }

                    // The module was just set to Customer, so this switch reaches the customer
                    // search.
                    switch (this.CurrentSearchModule)
                    {
                        case SearchModule.Customer:
                            return this.CustomerSearch(this.searchText);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }

            return null;
        }

        /// <summary>
        /// The argument is used as the LiveSearchTextBox itself; the chosen item is read from its
        /// PART_ListBox template part, not from the argument's value.
        /// </summary>
        public async void ExecuteSearch(object result)
        {
            if(result == null) return;
            if (!string.IsNullOrEmpty(result.ToString()) || this.CurrentSearchModule == SearchModule.Customer)
            {
                ShowSearchResetButton = true;
            }

            switch (this.CurrentSearchModule)
            {
                // In Shortcut mode the picked entry becomes the only tag and sets the module
                // through SetSearchModule; with nothing selected the tags are left unchanged.
                case SearchModule.Shortcut:
                    this.CurrentsmartSearch = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox", result as LiveSearchTextBox) as System.Windows.Controls.ListBox).SelectedItem as SmartSearch;
                    if (this.CurrentsmartSearch == null)
                    {
                        break;
                    }

                    this.TagItems.Clear();
                    this.TagItems.Add(this.CurrentsmartSearch.Name);
                    this.SetSearchModule(this.CurrentsmartSearch);
                    break;
                // Tags are cleared before the lookup, so any previous tag is removed even when
                // nothing is selected. A selected Customer triggers ReceiptSyncAlone and is kept
                // as a SmartSearch marked IsSubCategory. The EmptyArray module has no case, so
                // picking the "Customer not found!" placeholder never reaches a sync.
                case SearchModule.Customer:
                    this.TagItems.Clear();
                    Customer selectedCustomer = ((result as LiveSearchTextBox).Template.FindName("PART_ListBox", result as LiveSearchTextBox) as System.Windows.Controls.ListBox).SelectedItem as Customer;
                    if (selectedCustomer != null)
                    {
                        this.Model.ReceiptsViewModel.ReceiptSyncAlone(selectedCustomer);
                        this.CurrentsmartSearch = new SmartSearch
                        {
                            Name = selectedCustomer.Name,
                            Id = selectedCustomer.Id,
                            IsSubCategory = true
                        };
                    }

                    break;
            }
        }

        /// <summary>
        /// An invalid auth token ends the call, and the application restarts only if the logout
        /// succeeds. A failed year-end check also ends it. Otherwise the given entry becomes the
        /// Customer-module selection and the only tag, and the search box is refocused.
        /// </summary>
        public async void VerticalTagChange(SmartSearch smartSearch)
        {
            if (!ValidationHelper.ValidateAuthTokenStatus())
            {
                if (await this.Model.Model.RegisterLibraryAccess.LogoutWithoutReset())
                {
                    ValidationHelper.RestartApplication();
                }

                return;
            }

            if (!ValidationHelper.ValidateYearEndProcessCheck(false, false).Result)
            {
                return;
            }

            this.CurrentSearchModule = SearchModule.Customer;
            this.CurrentsmartSearch = smartSearch;
            this.AddNewTagItem(smartSearch?.Name.ToString(System.Globalization.CultureInfo.InvariantCulture));
            this.Focus();
        }
        /// <summary>
        /// Keeps exactly one tag, clears the typed text and picks the watermark from the tag name.
        /// </summary>
        public void AddNewTagItem(string name)
        {
            this.TagItems.Clear();
            this.TagItems.Add(name);
            this.SearchText = string.Empty;
            this.SetWaterMarkText(name);
        }

        /// <summary>
        /// The name is parsed as a SearchOption with None as the fallback. Customer and
        /// CustomerMobile get the customer watermark, and any other name, including null, gets the
        /// generic prompt. If parsing throws, the exception is wrapped and logged, and the generic
        /// prompt is used.
        /// </summary>
        private void SetWaterMarkText(string searchName)
        {
            try
            {
                switch (EnumHelper.TryParseEnum<SearchOption>(searchName, SearchOption.None))
                {
                    case SearchOption.Customer:
                    case SearchOption.CustomerMobile:
                        this.WaterMarkText = Resources.SearchOption_Customer_WaterMark;
                        break;
                    default:
                        this.WaterMarkText = Resources.Type_here_to_search;
                        break;
                }
            }
            catch (Exception ex)
            {
                InternalException ie = ExceptionHandler.Exception(ex, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.ErrorWhileFetchingSalesReturnDetails, ExceptionType.ERROR, true, false, false, false, false);

                Log.Error(ie, MethodBase.GetCurrentMethod());
                this.WaterMarkText = Resources.Type_here_to_search;
            }
        }

        /// <summary>
        /// Switches the cart to Invoice and builds a vertical tab view model for the value.
        /// SetContent runs on the current tab view model, which is then replaced by a fresh one.
        /// Finally the code waits synchronously for the vertical's cart segment update.
        /// </summary>
        public void AssingVerticalContent(object value, SmartSearch smartSearch)
        {
            this.Model.CartSegment.CartType = CartType.Invoice;
            this.Model.VerticalTabContentViewModel = new VerticalTabContentViewModel(this.Model, smartSearch, value);
            this.Model.TabViewContentViewModel.SetContent(smartSearch);

            this.Model.TabViewContentViewModel = new TabViewContentViewModel(this.Model);

            // The null-conditional ?.Result sets VerticalObjects to null when the returned wrapper
            // is null.
            this.Model.CartSegment.VerticalObjects = this.Model.Model.CurrentVertical.OnCartSegementCollection(this.Model.CartSegment.VerticalObjects, value, CancellationToken.None).Result?.Result;
        }

        /// <summary>
        /// Only a null argument resets the selection and the module; removing a named tag leaves
        /// both as they are.
        /// </summary>
        private void RemoveItem(object result)
        {
            if (result == null)
            {
                this.CurrentsmartSearch = null;
                this.CurrentSearchModule = SearchModule.Customer;
            }
        }

        /// <summary>
        /// Restores the starting state and creates the TagItems collection that the other methods
        /// rely on.
        /// </summary>
        private void DefaultValues()
        {
            this.CurrentSearchModule = SearchModule.Customer;
            this.TagItems = new ObservableCollection<string>();
            this.CurrentsmartSearch = null;
        }

        /// <summary>
        /// Waits synchronously for the repository search. A result with at least one customer is
        /// returned as is. A null or empty result is replaced by a single placeholder customer, and
        /// the module switches to EmptyArray with ShortcutTemplate so a later pick is not treated
        /// as a customer.
        /// </summary>
        private IEnumerable CustomerSearch(string text)
        {
            var data = new CustomerRepositryAccess().GetCustomerBySearchAsync(text, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true);
            IEnumerable<Customer> result = data.Result.Result;
            if (result != null && result.GetEnumerator().MoveNext())
            {
                return result;
            }

            List<Customer> customers = new List<Customer>() { new Customer() { Name = "Customer not found!" } };
            this.CurrentSearchModule = SearchModule.EmptyArray;
            this.SearchViewTemplateName = "ShortcutTemplate";
            return customers;
        }

        /// <summary>
        /// Parses the entry's name as a SearchOption; both branches set the Customer module.
        /// </summary>
        private void SetSearchModule(SmartSearch smartSearch)
        {
            SearchOption smartSearchOption = EnumHelper.ParseEnum<SearchOption>(smartSearch.Name);
            switch (smartSearchOption)
            {
                case SearchOption.Customer:
                    this.CurrentSearchModule = SearchModule.Customer;
                    break;
                default:
                    this.CurrentSearchModule = SearchModule.Customer;
                    break;
            }
        }

        /// <summary>
        /// Hides the focus hint and sizes the popup from the keyboard flag alone, without the Touch
        /// view check used by Focus.
        /// </summary>
        private void GotFocus()
        {
            this.ShowFocus = false;
            this.PopupHeight = this.Model.IsVirtualKeyBoardRequired ? 180 : 400;
            this.Model.ReceiptsViewModel.ShowVirtualKeypad = this.Model.IsVirtualKeyBoardRequired;
        }
        /// <summary>
        /// Undoes a customer pick: it hides the reset button, drops the tag, removes the chosen
        /// customer, empties the text and returns the receipts view to its initial screen.
        /// </summary>
        public void ResetSearch()
        {
            this.ShowSearchResetButton = false;
            if (TagItems.Count > 0)
            {
                TagItems.Clear();
            }

            this.Model.CustomerViewViewModel.CustomerRemove();
            this.SearchText = string.Empty;
            this.Model.ReceiptsViewModel.InitialReceiptsScreen(false);
        }
    }
}
