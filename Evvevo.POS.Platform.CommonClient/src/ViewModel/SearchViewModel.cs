/*
 * Turns typed or scanned text on the sales screen into candidate lists of products, customers,
 * salespeople, categories, vertical items or search tags, and then acts on the item the user
 * picks. Text comes in through GetSuggestions, which writes SearchText or SpotlightSearchText and
 * calls GetSearchValues. That method runs the session, year-end and bill-date checks, settles
 * CurrentSearchModule from the tag items or an "@" prefix, and hands off to a per-module search. A
 * pick, an add button or a scan hit ends in ExecuteSearch, which switches on CurrentSearchModule
 * to bind the choice to the cart and then clears the tags. CurrentSearchModule is the shared state
 * that links these steps, and each assignment to it also picks the list template, so the order of
 * assignments matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using SearchOption = Evvevo.POS.Core.Domain.Models.SearchOption;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    #region SearchViewModel

    /// <summary>
    /// Model is the owning SalesViewModel and Model.Model is its parent, which supplies the current
    /// vertical, the sync engine passed to the repository calls and the session library. Many
    /// repository calls here block on .Result while the calling thread waits.
    /// </summary>
    public class SearchViewModel : ViewModelBase<SalesViewModel>
    {
        #region Private Variables

        /// <summary>
        /// Backing field for Products. The getter overwrites it on every read, so a value stored
        /// through the setter only lasts until the next read.
        /// </summary>
        private IEnumerable products;
        private string spotlightSearchText;
        private string waterMarkText;
        private string spotlightWaterMarkText;
        private ObservableCollection<string> tagItems;
        private ObservableCollection<string> spotlightTagItems;
        private SearchModule currentSearchModule;
        private string searchViewTemplateName;
        private ResourceDictionary spotLightSearchViewTemplate;
        /// <summary>
        /// Set once in the constructor. When true, the product-name searches in GetSearchValues
        /// return null, and product modules on a PI cart get the "EmptyTemplate" list template.
        /// </summary>
        private bool isScanOnly;
        /// <summary>
        /// Starts true. The focus helpers set it false and then true, so listeners get two change
        /// notifications even when the value was already true.
        /// </summary>
        private bool userShouldEditValueNow = true;
        private string emptyListCustomTextContent;
        private string buttonContent;
        private ExtensionViewModel selectedType;
        private ICommand selectedItemCommand;
        private ICommand itemRemoveCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;
        private ICommand searchFocusCommand;
        private ICommand dataGridFocusCommand;
        private ICommand addCustomerCommand;
        private ICommand closePopup;
        /// <summary>
        /// Default watermark worked out in the constructor. ClearTagItem and RemoveItem put it back
        /// after a tag is dropped.
        /// </summary>
        private string waterMarkGlobalContent;
        private double popupHeight;
        private double itemAdditionSpotLightWidth;
        private double itemAdditionSpotLightKeyBoardWidth;
        private double spotLightViewHeight;
        private Thickness spotLightViewMargin;
        private double spotLightTransparentColumn;
        private double spotLightEscTransparentColumn;
        Visibility hasVirtualKeypad;
        /// <summary>
        /// Set by CustomerAddDialog to the AddCustomer taken from the dialog, or left null when the
        /// dialog is cancelled. AddCustomerExecution uses it in preference to a fresh OnAddCustomer
        /// call, because after a quick-add post it carries the Id the server returned.
        /// </summary>
        private AddCustomer CustomerResultObject;
        private Visibility addCustomerButtonVisibility = Visibility.Collapsed;
        /// <summary>
        /// Works with ListOfItems so that a preset list is served by exactly one GetSearchValues
        /// call and then dropped on the next one.
        /// </summary>
        public bool IsDefaultItemLoaded { get; set; } = false;
        /// <summary>
        /// Preset result list. AddCustomerAction sets it when a scan of the spotlight text finds
        /// more than one product, and GetSuggestions still runs a search for an empty filter while
        /// it is non-null.
        /// </summary>
        public IEnumerable ListOfItems { get; set; }
        /// <summary>
        /// Passed as the last argument of BindSalesItem when ExecuteSearch binds in the
        /// ProductSearch and SpotlightSearchWithCode modules.
        /// </summary>
        public bool IsPerformingEancodeOptimization { get; set; }
        /// <summary>
        /// True while AddCustomerExecution is running. While it is set, ExecuteSearch and
        /// AddCustomerAction leave the shared dialog window open, and the AddCustomer case does not
        /// start a second add flow.
        /// </summary>
        public bool IsAddCustomerInvoked { get; set; } = false;


        #endregion

        #region Constructor

        /// <summary>
        /// The order of steps matters here. AvailableTypes must exist before SelectedType is
        /// assigned, because the SelectedType setter builds SearchBase. ButtonContentReset runs
        /// last because it reads CurrentSearchModule and the settings.
        /// </summary>
        public SearchViewModel(SalesViewModel model) : base(model)
        {
            // AvailableTypes stays null when no product-search extensions are configured.
            // SelectedType then becomes null and SearchBase is not built.
            AvailableTypes = CoreConfigurationHelper.GetProductSearchWPFExtensions()?.Select(p => new ExtensionViewModel(p)).ToList();
            SelectedType = AvailableTypes?.FirstOrDefault();
            ProductAccess = new ProductRepositryAccess();
            CustomerMasters = CoreConfigurationHelper.GetCustomerWPFExtensions()?.Select(p => new ExtensionViewModel(p))?.ToList();
            TagItems = new ObservableCollection<string>();
            SpotlightTagItems = new ObservableCollection<string>();
            if (Model.Model.CurrentVertical != null)
            {
                // SmartSearches is filled only when the parent has a current vertical, and
                // CurrentsmartSearch is then its first entry. Otherwise both stay null, and the
                // "@" tag list in GetFilterSearchTypes has nothing to filter.
                SmartSearches = GetSearchTypes();
                CurrentsmartSearch = SmartSearches?.First();
            }
            // The shortcut key bound to "search" is appended in brackets when one exists. For
            // example, a key "F3" gives Type_here_to_search + " [F3]", and with no key the plain
            // text is used.
            waterMarkGlobalContent = string.IsNullOrEmpty(ShortcutBindings.GetKey(Model.Model.SyncHelper.SyncEngine, "search")) ? Resources.Type_here_to_search : Resources.Type_here_to_search + " [" + ShortcutBindings.GetKey(model.Model.SyncHelper.SyncEngine, "search") + "]";
            // Scan-only needs SerachByScanOnly to be on, and then either a login without
            // ThirdPartyLoginAccess or AllowUserProductsOnlyByScan.
            isScanOnly = AppSettings.WebReporter.ConfigurationFactory.SerachByScanOnly && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.AllowUserProductsOnlyByScan);
            if (isScanOnly)
            {
                // In scan-only mode the watermark adds " / " plus the scan hint before the
                // optional bracketed key, for example Type_here_to_search + " / " + Search_By_Scan
                // + " [F3]".
                waterMarkGlobalContent = string.IsNullOrEmpty(ShortcutBindings.GetKey(Model.Model.SyncHelper.SyncEngine, "search")) ? Resources.Type_here_to_search + " / " + Resources.Search_By_Scan : Resources.Type_here_to_search + " / " + Resources.Search_By_Scan + " [" + ShortcutBindings.GetKey(model.Model.SyncHelper.SyncEngine, "search") + "]";
            }
            WaterMarkText = waterMarkGlobalContent;
            // The popup is 180 high when a virtual keypad is shown in the Touch view
            // configuration, and 400 otherwise. GotFocus recomputes the same rule.
            PopupHeight = Model.HasVirtualKeypad && Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? 180 : 400;
            ButtonContentReset();
        }

        #endregion

        #region Public

        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings always get
        /// the same instance.
        /// </summary>
        public ICommand SelectedItemCommand => selectedItemCommand ?? (selectedItemCommand = new RelayCommand<object>(ExecuteSearch));

        public ICommand ItemRemoveCommand => itemRemoveCommand ?? (itemRemoveCommand = new RelayCommand<object>(RemoveItem));

        public ICommand GotFocusCommand => gotFocusCommand ?? (gotFocusCommand = new RelayCommand(GotFocus));

        public ICommand AssignFocusCommand => assignFocusCommand ?? (assignFocusCommand = new RelayCommand(Focus));

        public ICommand SearchFocusCommand => searchFocusCommand ?? (searchFocusCommand = new RelayCommand(StandardSearchViewFocus));

        /// <summary>
        /// Model.BillGridViewModel is read on the first access of this command, not when the object
        /// is constructed.
        /// </summary>
        public ICommand DataGridFocusCommand => dataGridFocusCommand ?? (dataGridFocusCommand = new RelayCommand(Model.BillGridViewModel.SetFocusForLastElement));

        public ICommand AddNewCustomer => addCustomerCommand ?? (addCustomerCommand = new RelayCommand(AddCustomerAction));

        public ICommand ClosePopup => closePopup ?? (closePopup = new RelayCommand(ClosePopupAction));

        /// <summary>
        /// The setter raises no change notification of its own. Instead it calls
        /// ToSetSearchTemplate, which sets SearchViewTemplateName (and that property notifies).
        /// Assigning the same value again still recomputes the template.
        /// </summary>
        public SearchModule CurrentSearchModule
        {
            get => currentSearchModule;
            set
            {
                currentSearchModule = value;
                ToSetSearchTemplate(value);
            }
        }

        /// <summary>
        /// Spotlight layout values. These setters and the ones that follow store the value and
        /// raise PropertyChanged under the property's name, with no checks on range.
        /// </summary>
        public double SpotLightViewHeight
        {
            get
            {
                return spotLightViewHeight;
            }
            set
            {
                spotLightViewHeight = value;
                OnPropertyChanged("SpotLightViewHeight");
            }
        }

        public Thickness SpotLightViewMargin
        {
            get
            {
                return spotLightViewMargin;
            }
            set
            {
                spotLightViewMargin = value;
                OnPropertyChanged("SpotLightViewMargin");
            }
        }
        public double SpotLightTransparentColumn
        {
            get
            {
                return spotLightTransparentColumn;
            }
            set
            {
                spotLightTransparentColumn = value;
                OnPropertyChanged("SpotLightTransparentColumn");
            }
        }

        public double SpotLightEscTransparentColumn
        {
            get
            {
                return spotLightEscTransparentColumn;
            }
            set
            {
                spotLightEscTransparentColumn = value;
                OnPropertyChanged("SpotLightEscTransparentColumn");
            }
        }
        /// <summary>
        /// GetSuggestions sets this true only for the length of its empty-filter touch-view call,
        /// so that GetSearchValues can select the first category.
        /// </summary>
        public bool IsTouchViewDefault { get; set; }
        /// <summary>
        /// The active search tag. SetSearchModeule, VerticalSearch, GetSearchResult and the
        /// vertical cases of ExecuteSearch read it.
        /// </summary>
        public SmartSearch CurrentsmartSearch { get; set; }
        /// <summary>
        /// Set true by GetSearchResult and set false at the start of ExecuteSearch.
        /// </summary>
        public bool IsScanRunning { get; set; }
        public IEnumerable<ExtensionViewModel> CustomerMasters { get; }
        public IEnumerable<ExtensionViewModel> AvailableTypes { get; }
        /// <summary>
        /// When true, ExecuteSearch skips the customer-not-found prompt and continues even with a
        /// null result. GetSearchResult resets it to false.
        /// </summary>
        public bool IsCustomerScanning { get; set; } = false;
        /// <summary>
        /// Scanned customer text. The Customer case of ExecuteSearch binds by it when no list item
        /// was picked, passes it to the background customer fetch, and then clears it.
        /// </summary>
        public string CustomerScanValue { get; set; } = string.Empty;
        public ProductSearchBase SearchBase { get; set; }
        public ProductRepositryAccess ProductAccess { get; set; }
        /// <summary>
        /// Gets or sets the vertical tags.
        /// </summary>
        /// <value>The vertical tags.</value>
        public List<SmartSearch> SmartSearches { get; set; }
        /// <summary>
        /// Set by GetProductFromEanCode when the chooser is cancelled. It stops ExecuteSearch
        /// showing the scanned-item-not-found alert for the null result that follows, and
        /// ExecuteSearch resets it afterwards.
        /// </summary>
        public bool IsPopupCancelled { get; set; }
        /// <summary>
        /// Holds at most one tag, because AddNewTagItem clears it before adding. GetSearchValues
        /// and RemoveItem derive the module from whether it is empty.
        /// </summary>
        public ObservableCollection<string> TagItems
        {
            get => tagItems;

            set
            {
                tagItems = value;
                OnPropertyChanged("TagItems");
            }
        }
        /// <summary>
        /// A non-empty list makes GetSuggestions send its filter to SpotlightSearchText rather than
        /// SearchText.
        /// </summary>
        public ObservableCollection<string> SpotlightTagItems
        {
            get => spotlightTagItems;

            set
            {
                spotlightTagItems = value;
                OnPropertyChanged("SpotlightTagItems");
            }
        }

        private string searchText = string.Empty;

        public string SearchText
        {
            get => searchText;
            set
            {
                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }
        private IEnumerable spotLightItemAdditionSource;
        public IEnumerable SpotLightItemAdditionSource
        {
            get => spotLightItemAdditionSource;
            set
            {
                spotLightItemAdditionSource = value;
                OnPropertyChanged("SpotLightItemAdditionSource");
            }
        }

        public string SpotlightSearchText
        {
            get => spotlightSearchText;
            set
            {
                spotlightSearchText = value;
                OnPropertyChanged("SpotlightSearchText");
            }
        }

        /// <summary>
        /// Read straight from the settings each time it is read. The view is not told when that
        /// setting changes.
        /// </summary>
        public double SpotlightSearchWidth => AppSettings.WebReporter.SpotLightSearchWidth;

        public double PopupHeight
        {
            get => popupHeight;

            set
            {
                popupHeight = value;
                OnPropertyChanged("PopupHeight");
            }
        }

        public double ItemAdditionSpotLightWidth
        {
            get => itemAdditionSpotLightWidth;

            set
            {
                itemAdditionSpotLightWidth = value;
                OnPropertyChanged("ItemAdditionSpotLightWidth");
            }
        }

        public double ItemAdditionSpotLightKeyBoardWidth
        {
            get => itemAdditionSpotLightKeyBoardWidth;

            set
            {
                itemAdditionSpotLightKeyBoardWidth = value;
                OnPropertyChanged("ItemAdditionSpotLightKeyBoardWidth");
            }
        }

        public string WaterMarkText
        {
            get => waterMarkText;

            set
            {
                waterMarkText = value;
                OnPropertyChanged("WaterMarkText");
            }
        }

        public string SpotlightWaterMarkText
        {
            get => spotlightWaterMarkText;

            set
            {
                spotlightWaterMarkText = value;
                OnPropertyChanged("SpotlightWaterMarkText");
            }
        }

        public string SearchViewTemplateName
        {
            get => searchViewTemplateName;

            set
            {
                searchViewTemplateName = value;
                OnPropertyChanged("SearchViewTemplateName");
            }
        }

        public ResourceDictionary SpotLightSearchViewTemplate
        {
            get => spotLightSearchViewTemplate;
            set
            {
                spotLightSearchViewTemplate = value;
                OnPropertyChanged("SpotLightSearchViewTemplate");
            }
        }

        /// <summary>
        /// A null value is stored without a notification, and SearchBase is left as it was. A
        /// non-null value rebuilds SearchBase from its model as an IProductSearchWPFExtension,
        /// falling back to the first configured extension.
        /// </summary>
        public ExtensionViewModel SelectedType
        {
            get => selectedType;

            set
            {
                selectedType = value;
                if (SelectedType != null)
                {
                    SearchBase = (SelectedType.Model as IProductSearchWPFExtension ?? CoreConfigurationHelper.GetProductSearchWPFExtensions().FirstOrDefault())
                        .BuildNew(Model.Model.POS.Model);
                    OnPropertyChanged("SelectedType");
                }
            }
        }

        /// <summary>
        /// Every read runs a full GetSearchValues with CancellationToken.None, including its checks
        /// and side effects on the search text and module.
        /// </summary>
        public IEnumerable Products
        {
            get
            {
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
            get => this.userShouldEditValueNow;

            set
            {
                userShouldEditValueNow = value;
                OnPropertyChanged("UserShouldEditValueNow");
            }
        }

        public string EmptyListCustomTextContent
        {
            get => this.emptyListCustomTextContent;
            set
            {
                emptyListCustomTextContent = value;
                OnPropertyChanged("EmptyListCustomTextContent");
            }
        }

        public string ButtonContent
        {
            get => buttonContent;
            set
            {
                buttonContent = value;
                OnPropertyChanged("ButtonContent");
            }
        }

        public Visibility HasVirtualKeypad
        {
            get => hasVirtualKeypad;
            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged("HasVirtualKeypad");
            }
        }

        /// <summary>
        /// Collapsed by default. When no customer was picked and this is still collapsed, the
        /// Customer case of ExecuteSearch shows the permission-denied alert.
        /// </summary>
        public Visibility AddCustomerButtonVisibility
        {
            get => addCustomerButtonVisibility;
            set
            {
                addCustomerButtonVisibility = value;
                OnPropertyChanged("AddCustomerButtonVisibility");
            }
        }



        #endregion

        #region Private Methods
        /// <summary>
        /// Does nothing unless setFocus is true. With true it has the same effect as Focus.
        /// </summary>
        public void PerformFocus(bool setFocus = false)
        {
            if (setFocus)
            {
                UserShouldEditValueNow = false;
                UserShouldEditValueNow = true;
                Model.IsProductSelected = false;
            }
        }

        /// <summary>
        /// Focus textbox for touch view fav item selection
        /// </summary>
        public void Focus()
        {
            // Toggling false then true fires two change notifications. Clearing IsProductSelected
            // afterwards hands input back to the search box.
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
            Model.IsProductSelected = false;
        }

        /// <summary>
        /// While the model reports IsSessionAvialble, the user is asked about opening a session and
        /// Yes starts it, so no focus change happens. Otherwise focus goes to the sales view, and
        /// in the Touch view configuration the search box is refocused.
        /// </summary>
        public void StandardSearchViewFocus()
        {
            if (Model.IsSessionAvialble)
            {
                DialogResult dialogResult = AlertHelper.OpenSessionMessage();
                if (dialogResult == DialogResult.Yes)
                {
                    Model.InvokeSessionCreation();
                }
            }
            else

            {
                Model.Model.SalesViewModel.SalesCustmizationViewModel.SalesViewFocus(false);
                if (Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.View== Core.Settings.View.Touch)
                {
                    Focus();
                }
            }
        }

        /// <summary>
        /// Handles the popup's add button. The shared dialog window is closed first unless an
        /// add-customer flow is already running. What happens next depends on the current module:
        /// product mode scans, vertical modes add an item, and anything else adds a customer.
        /// </summary>
        public async void AddCustomerAction()
        {
            if (!IsAddCustomerInvoked && ShowWindowHelper.DialogWindow != null)
            {
                ShowWindowHelper.DialogWindow.Close();
            }
            if (CurrentSearchModule == SearchModule.ProductType)
            {
                // Runs the scan chain on the spotlight text. A single non-null product switches to
                // SpotlightSearchWithCode, so ExecuteSearch binds it as a code scan. An empty or
                // null text, or an SG cart (which returns an empty list), ends in the not-found
                // alert.
                var result = GetSearchResult(SpotlightSearchText);
                if (!ListHelper.IsNullOrEmpty(result))
                {
                    if (result.Count == 1 && result.FirstOrDefault() != null)
                    {
                        CurrentSearchModule = SearchModule.SpotlightSearchWithCode;
                        ExecuteSearch(result.FirstOrDefault());
                    }
                    else
                    {
                        // Several matches are held in ListOfItems, so the next GetSearchValues
                        // call returns them once instead of searching again.
                        ListOfItems = result;
                    }
                }
                else
                {
                    AlertHelper.ScannedItemNotFound();
                }
            }
            else if (CurrentSearchModule == SearchModule.VerticalBase || CurrentSearchModule == SearchModule.AddVerticalItem)
            {
                // In a vertical search (the doctor) the add button adds the vertical's item.
                CurrentSearchModule = SearchModule.AddVerticalItem;
                ExecuteSearch(null);
            }
            else
            {
                // Any other module becomes AddCustomer. That lets the null result pass
                // ExecuteSearch's early-return guard and reach AddCustomerExecution.
                CurrentSearchModule = SearchModule.AddCustomer;
                ExecuteSearch(null);
            }
        }

        /// <summary>
        /// Closes the shared dialog window if one is open, and always clears the shared reference
        /// so later checks see no dialog.
        /// </summary>
        public async void ClosePopupAction()
        {
            if (ShowWindowHelper.DialogWindow != null)
            {
                ShowWindowHelper.DialogWindow.Close();
            }
            ShowWindowHelper.DialogWindow = null;
        }

        /// <summary>
        /// Clearing a selected bill item also starts a cart rebind, which is not awaited, so the
        /// method returns before the rebind finishes.
        /// </summary>
        public void SalesReturnFocus()
        {
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
            if (Model.BillGridViewModel.SelectedBillItem != null)
            {
                Model.BillGridViewModel.SelectedBillItem = null;
                Model.SalesLibraryAccess.BindSaleCartViewAsync(true);
            }

            Model.IsProductSelected = false;

        }

        /// <summary>
        /// Only the first matching branch applies, and any case not listed leaves ButtonContent
        /// unchanged. For example, with name null, module Customer and a VSG cart, nothing is
        /// written. IsRemoveTagItem overrides every other case with the fixed scan prompt.
        /// </summary>
        public void ButtonContentReset(string name = null)
        {
            if (AppSettings.WebReporter.IsRemoveTagItem)
            {
                ButtonContent = "Search in EAN Code, Bar Code and other Scan Codes...";
            }
            else if (string.Equals(name, Resources.AssociateSalesperson))
            {
                ButtonContent = string.Empty;
            }
            else if (CurrentSearchModule == SearchModule.Customer)
            {
                if (!AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit
                     && Model.CartSegment?.CartType != CartType.VSG
                     && Model.CartSegment?.CartType != CartType.SGRI)
                {
                    ButtonContent = Resources.New_Customer_Content1 + Resources.New_Customer_Content2;
                }
            }
            else if (CurrentSearchModule == SearchModule.VerticalBase)
            {
                ButtonContent = Resources.Add_New_Doctor_Content1 + Resources.Add_New_Doctor_Content2;
            }
        }

        /// <summary>
        /// Central search dispatcher. Blocking checks return null, each module returns its own
        /// list, and any exception is logged and also ends in null. Several branches change
        /// CurrentSearchModule, which is why GetSuggestions reads the module again after this call.
        /// </summary>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                // A preset list is served once. Suppose AddCustomerAction set ListOfItems to [a,
                // b]. On the first call the flag is false, so [a, b] is returned and the flag
                // becomes true. On the second call both are cleared and a normal search runs.
                if (IsDefaultItemLoaded)
                {
                    IsDefaultItemLoaded = false;
                    ListOfItems = null;
                }

                if (ListOfItems != null)
                {
                    IsDefaultItemLoaded = true;
                    return ListOfItems;
                }

                // For PI carts with both settlement settings on, a true answer from the same-day
                // settlement check clears both search texts and stops the search.
                if (AppSettings.WebReporter.ConfigurationFactory.Settlement
                    && AppSettings.WebReporter.ConfigurationFactory.SameDaySettlement
                    && Model.CartSegment?.CartType == CartType.PI)
                {
                    // The active session comes from the menu's session library and is cast to the
                    // database Session model. Its settlement date and status feed the check.
                    Evvevo.POS.CoreHelper.DataBase.Models.Session activeSession = Model.Model.SettingsBasicViewModel.MenuViewModel.MenusLibraryInstance.MenusLibraryAccess.SessionLibrary.ActiveSession as Evvevo.POS.CoreHelper.DataBase.Models.Session;
                    if (ValidationHelper.SameDaySettlement(activeSession.SettlementDate, activeSession.SettlementStatus).Result)
                    {
                        SearchText = string.Empty;
                        SpotlightSearchText = string.Empty;
                        return null;
                    }
                }

                // The year-end check is told whether the cart is PI. When it fails, both texts are
                // cleared and the button text is reset before returning null.
                if (!ValidationHelper.ValidateYearEndProcessCheck(Model.CartSegment.CartType == CartType.PI).Result)
                {
                    SearchText = string.Empty;
                    SpotlightSearchText = string.Empty;
                    ButtonContentReset();
                    return null;
                }

                // When AllowJantaSales is on and the cart has a non-zero SalesOrderNumber, only
                // the Customer and AddCustomer modules may search. Any other module shows a toast
                // and returns null. ExecuteSearch repeats the same rule.
                if (CurrentSearchModule != SearchModule.Customer
                    && CurrentSearchModule != SearchModule.AddCustomer
                    && AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales
                    && Model.CartSegment.SalesOrderNumber != 0)
                {
                    Model.SalesLibraryInstance.SalesToClientBridge.ShowAlertToast(Resources.JantaSales_RestrictionMessage);
                    return null;
                }

                // When back-dated entries are not allowed, searching moves an older bill date to
                // today. Bill and order edits keep their date.
                if (!AppSettings.WebReporter.ConfigurationFactory.AllowBackDatedEntries
                    && Model.CartSegment.BillDate.Date < DateTime.Now.Date
                    && !Model.CartSegment.IsBillEdit
                    && !Model.CartSegment.IsOrderEdit)
                {
                    Model.CartSegment.BillDate = DateTime.Now.Date;
                }

                // With no tags of either kind, the module falls back to Customer on the
                // sale-return page and to ProductType elsewhere. With only a spotlight tag, the
                // current module is kept.
                if (TagItems.Count == 0 && SpotlightTagItems.Count == 0)
                {
                    CurrentSearchModule = Model.IsSaleReturnPage ? SearchModule.Customer : SearchModule.ProductType;
                }
                else if (TagItems.Count > 0)
                {
                    SetSearchModeule(CurrentsmartSearch);
                }

                // For the touch default list, when no category with an Id above 0 is selected, the
                // first category is selected.
                if (IsTouchViewDefault && string.IsNullOrEmpty(SearchText) && !(Model.CategoryProductsViewModel.SelectedCategoryItem.Id > 0))
                {
                    Model.CategoryProductsViewModel.SelectedCategoryItem = Model.CategoryProductsViewModel.CategoryItem?.FirstOrDefault();
                }

                // When both texts are empty, nothing below runs and the method ends with null.
                if (!(string.IsNullOrEmpty(SearchText) && string.IsNullOrEmpty(SpotlightSearchText)))
                {
                    // "@" commands are read only from the main box, and only while the spotlight
                    // text is empty. Traces: "@" gives every tag type; "@c milk" gives a customer
                    // search for "milk"; "@c " has length 3, so it falls to the tag filter with "c
                    // "; "@ " gives every tag type.
                    if (string.IsNullOrEmpty(SpotlightSearchText) && SearchText.StartsWith("@", StringComparison.Ordinal))
                    {
                        if (SearchText == "@")
                        {
                            CurrentSearchModule = SearchModule.HashtagSearchType;
                            return GetFilterSearchTypes();
                        }
                        if (SearchText.ConvertLower().StartsWith("@c ", StringComparison.OrdinalIgnoreCase) && SearchText.Length > 3)
                        {
                            CurrentSearchModule = SearchModule.Customer;
                            return CustomerSerach(SearchText.Substring(3));
                        }
                        if (SearchText.ConvertLower().StartsWith("@", StringComparison.OrdinalIgnoreCase) && SearchText.Length > 1)
                        {
                            CurrentSearchModule = SearchModule.HashtagSearchType;
                            string search = SearchText.Substring(1);
                            // GetFilterSearchTypes returns a List<SmartSearch>, so the cast
                            // succeeds and tag names are matched by prefix, ignoring case.
                            return search == " " ? GetFilterSearchTypes() as IEnumerable<SmartSearch> : (GetFilterSearchTypes() as IEnumerable<SmartSearch>).Where(i => i.Name.StartsWith(search, StringComparison.OrdinalIgnoreCase));
                        }
                        return null;
                    }
                    // Dispatch on the module chosen above. Scan-only mode suppresses the
                    // product-name lists by returning null.
                    switch (CurrentSearchModule)
                    {
                        case SearchModule.Default:
                        case SearchModule.ProductType:
                        case SearchModule.Favorite:
                            // The spotlight text is used when the spotlight is open, and the main
                            // box text otherwise.
                            return isScanOnly ? null : ProductSearch(Model.IsSpotlightSearch ? SpotlightSearchText : SearchText, ProductSearchCatagory.Name);
                        case SearchModule.ProductTypeWithCode:
                            return isScanOnly ? null : ProductSearch(SearchText, ProductSearchCatagory.Code);
                        case SearchModule.Customer:
                        case SearchModule.AddCustomer:
                            return CustomerSerach(SpotlightSearchText);
                        case SearchModule.SalesPerson:
                            return SalesManSerach(SpotlightSearchText);
                        case SearchModule.EditCustomer:
                            return CustomerSerach(SpotlightSearchText, true);
                        case SearchModule.VerticalBase:
                        case SearchModule.AddVerticalItem:
                            // The vertical searches by the tag's name (e.g. "Doctor"); the
                            // spotlight's tag item is only its caption. The text is the box's in
                            // use, as for products.
                            return VerticalSearch(Model.IsSpotlightSearch ? SpotlightSearchText : SearchText, CurrentsmartSearch?.Name);
                        // Reads the backing field, which holds the same value as SearchText.
                        case SearchModule.Category:
                            return GetCategorySearch(searchText);
                        default:
                            // Any module not listed above gets a plain spotlight product search
                            // that honours the cancellation token. Only this branch uses the
                            // token. The spotlight's text is in SpotlightSearchText.
                            return isScanOnly ? null : ProductAccess.GetProuctsBySearchAsync(Model.IsSpotlightSearch ? SpotlightSearchText : SearchText, ProductSearchCatagory.Name, Model.Model.SyncHelper.SyncEngine, token, false, false).Result.Result;
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException expense = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.SearchViewModel, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(expense, MethodBase.GetCurrentMethod());
            }
            return null;
        }

        /// <summary>
        /// Scan lookup chain. It returns null for empty text and otherwise a list that may be
        /// empty. Every step after the first two branches runs only while the list is still empty,
        /// so the earliest hit wins. A product is accepted as "ACTIVE" by an upper-cased compare.
        /// The VSG flag is passed on to most lookups.
        /// </summary>
        public List<Product> GetSearchResult(string filter)
        {
            if (String.IsNullOrEmpty(filter))
            {
                return null;
            }
            else
            {
                var searchResult = new List<Product>();
                IsScanRunning = true;
                IsCustomerScanning = false;
                CustomerScanValue = string.Empty;
                // SG carts do no lookup here. They only switch to SpotlightSearchWithCode and
                // return an empty list.
                if (Model.CartSegment.CartType == CartType.SG)
                {
                    CurrentSearchModule = SearchModule.SpotlightSearchWithCode;
                    return searchResult;
                }
                else if (CurrentSearchModule == SearchModule.VerticalBase)
                {
                    PerformVerticalBaseSearch(filter, CurrentsmartSearch.Name);
                    return searchResult;
                }
                else
                {
                    // Embedded-weight barcodes are tried only when that option is on and a
                    // weighable profile is configured.
                    if (ListHelper.IsNullOrEmpty(searchResult) && AppSettings.WebReporter.ConfigurationFactory.AllowEmbeddedBarcode && AppSettings.WebReporter.WeighableBarcodeProfile != null)
                    {
                        Log.Info("Weighable barcode scan -------- starts", MethodBase.GetCurrentMethod(), "");
                        WeighableBarcodeSearch weighableBarcodeSearch = new WeighableBarcodeAccess();
                        OperationResult<Product> weighableProduct = weighableBarcodeSearch.GetWeighableProduct(Model.Model.SyncHelper.SyncEngine, filter, CancellationToken.None, Model.CartSegment.CartType == CartType.VSG)?.Result;
                        if (weighableProduct != null && !weighableProduct.HasError && weighableProduct.Result?.Status?.ConvertUpper() == "ACTIVE")
                        {
                            searchResult.Add(weighableProduct.Result);
                        }
                        Log.Info("Weighable barcode scan -------- ends", MethodBase.GetCurrentMethod(), "");
                    }
                    // With ScanOnlyByItemAliasName on, the alias lookup runs at this early step.
                    // With it off, the same lookup runs later, after the SKU barcode step, so each
                    // scan tries aliases at most once.
                    if (ListHelper.IsNullOrEmpty(searchResult) && AppSettings.WebReporter.ConfigurationFactory.ScanOnlyByItemAliasName)
                    {
                        Log.Info("Scan only by item alias name scan -------- starts", MethodBase.GetCurrentMethod(), "");
                        OperationResult<List<Product>> prods = ProductAccess.GetProductListByAliasNameAsync(filter, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, Model.CartSegment.CartType == CartType.VSG).Result;
                        if (prods != null && !prods.HasError && !ListHelper.IsNullOrEmpty(prods.Result))
                        {
                            searchResult.AddRange(prods.Result);
                        }
                        Log.Info("Scan only by item alias name scan -------- ends", MethodBase.GetCurrentMethod(), "");
                    }
                    if (ListHelper.IsNullOrEmpty(searchResult) && AppSettings.WebReporter.ConfigurationFactory.ShouldCheckEasyBarcodeForScanning)
                    {
                        OperationResult<Product> product = ProductAccess.GetProductByEasyBarcodeAsync(filter, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, Model.CartSegment.CartType == CartType.VSG).Result;
                        if (product != null && !product.HasError && product.Result != null)
                        {
                            searchResult.Add(product.Result);
                        }
                    }
                    // Looks up the EAN-code detail record. A product found here is added whether
                    // or not the conversion and SKU adjustments below apply.
                    if (ListHelper.IsNullOrEmpty(searchResult) && AppSettings.WebReporter.ConfigurationFactory.ShouldCheckEancodeDetailForScanning)
                    {
                        Log.Info("Product eancode detail scan -------- starts", MethodBase.GetCurrentMethod(), "");
                        Product product = ProductAccess.GetProuctByEanCodeDetailAsync(filter, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, Model.CartSegment.CartType == CartType.VSG)?.Result?.Result;
                        if (product != null)
                        {
                            // When the detail names a conversion, its mapping is loaded. A
                            // non-zero ConversionPrice replaces the mapped Rate: a ConversionPrice
                            // of 12.5 gives Rate 12.5, while 0 keeps the mapped rate.
                            if (product.SelectedEanCodeDetail != null && !String.IsNullOrEmpty(product.SelectedEanCodeDetail.ConversionName))
                            {
                                var conversion = new ConversionRepositryAccess().GetConversionMappingAsync(product.Id, product.SelectedEanCodeDetail.ConversionName, Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result;
                                if (conversion != null && !conversion.HasError && conversion.Result != null)
                                {
                                    ConversionMapping conversionMapping = conversion.Result;
                                    if (product.SelectedEanCodeDetail.ConversionPrice != 0)
                                    {
                                        conversionMapping.Rate = product.SelectedEanCodeDetail.ConversionPrice;
                                    }
                                    product.SelectedConversion = conversionMapping;
                                    product.IsEanCodeBasedConversion = true;
                                }
                            }
                            // The SKU selection below runs only when every SKU price equals the
                            // detail's price. An empty SkuDetails list passes this test, while a
                            // null list skips it.
                            if (product.SelectedEanCodeDetail != null && product.SkuDetails?.All(i => i.Price == product.SelectedEanCodeDetail.Price) == true)
                            {
                                // A sales return, an open item, negative stock allowed, or
                                // assembly preparation lets the first group be used even when it
                                // has no stock.
                                bool add = Model.CartSegment.CartType == CartType.SalesReturn
                                        || product.IsOpenItem
                                        || product.AllowNegativeStock
                                        || product.PreparationStatus?.ConvertUpper() == "ASSEMBLY";

                                // The SKU details are reloaded for the scanned code and then
                                // grouped by the fields of the "batchSelection" layout.
                                product.SkuDetails = ProductAccess.GetSkuDetailsListAsync(filter, product.Id, Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result?.ToList();

                                var layout = new LayoutRepositry();
                                var uilayout = layout.FindUILayountNameAsync(Model.Model.SyncHelper.SyncEngine, "batchSelection", CancellationToken.None).Result.Result;
                                var ModifiedColumnList = layout.SortedLayoutFieldsAsync(uilayout, CancellationToken.None).Result.Result;

                                var skuDetailItAll = GroupingHelper.GetGroupedSkuDetailsList(product, GroupingHelper.GetGroupByFields(ModifiedColumnList), false);
                                if (skuDetailItAll != null && skuDetailItAll.Count > 0)
                                {
                                    // Prefers the first group with stock above zero, unless the
                                    // add flag above is set.
                                    if (!add && skuDetailItAll.FirstOrDefault(i => i.StockQuantity > 0) != null)
                                    {
                                        product.SkuDetail = skuDetailItAll.FirstOrDefault(i => i.StockQuantity > 0);
                                    }
                                    else
                                    {
                                        product.SkuDetail = skuDetailItAll.FirstOrDefault();
                                    }
                                }
                            }
                            searchResult.Add(product);
                        }
                        Log.Info("Product eancode detail scan -------- ends", MethodBase.GetCurrentMethod(), "");
                    }

                    // Several header EAN matches open the chooser, and its result is added. That
                    // result is null when the chooser is cancelled or the pick is not active. A
                    // single match is added only when active.
                    if (ListHelper.IsNullOrEmpty(searchResult))
                    {
                        Log.Info("Product header eancode scan -------- starts", MethodBase.GetCurrentMethod(), "");
                        var products = ProductAccess.GetProuctListByEanCodeAsync(filter, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, Model.CartSegment.CartType == CartType.VSG).Result.Result;
                        if (!ListHelper.IsNullOrEmpty(products))
                        {
                            if (products.Count > 1)
                            {
                                searchResult.Add(GetProductFromEanCode(products, Model));
                            }
                            else
                            {
                                if (products.FirstOrDefault().Status.ConvertUpper() == "ACTIVE")
                                {
                                    var product = products.FirstOrDefault();
                                    if (product != null)
                                    {
                                        searchResult.Add(product);
                                    }
                                }
                            }
                        }
                        Log.Info("Product header eancode scan -------- ends", MethodBase.GetCurrentMethod(), "");
                    }

                    // Finds the SKU by barcode and then loads its parent product with the SKU
                    // model.
                    if (ListHelper.IsNullOrEmpty(searchResult))
                    {
                        Log.Info("Sku detail barcode scan -------- starts", MethodBase.GetCurrentMethod(), "");
                        SkuDetail skuDetail = ProductAccess.GetSkuDetailsByBarcodeAsync(filter, Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result;
                        if (skuDetail != null)
                        {
                            SkuDetail sDetail = skuDetail.ToModel();
                            Product product = ProductAccess.GetProductBySkuDetailsAsync(sDetail, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, Model.CartSegment.CartType == CartType.VSG)?.Result?.Result;
                            // As in the EAN-detail step, with IsGroupSkuBySkuNo as one more reason
                            // to skip the stock preference.
                            bool add = Model.CartSegment.CartType == CartType.SalesReturn
                                       || product.IsOpenItem
                                       || product.AllowNegativeStock
                                       || product.PreparationStatus?.ConvertUpper() == "ASSEMBLY"
                                       || AppSettings.WebReporter.AppType.IsGroupSkuBySkuNo;
                            // Batches are regrouped unless DoNotGroupBatches is set or the product
                            // is a Child or Parent. "barCode" is added to the layout's group
                            // fields so that batches with different barcodes stay separate.
                            if (!AppSettings.WebReporter.ConfigurationFactory.DoNotGroupBatches && product.PreparationStatus != "Child" && product.PreparationStatus != "Parent")
                            {
                                var layout = new LayoutRepositry();
                                var uilayout = layout.FindUILayountNameAsync(Model.Model.SyncHelper.SyncEngine, "batchSelection", CancellationToken.None).Result.Result;
                                var ModifiedColumnList = layout.SortedLayoutFieldsAsync(uilayout, CancellationToken.None).Result.Result;
                                var groupByFields = GroupingHelper.GetGroupByFields(ModifiedColumnList);
                                groupByFields.Add("barCode");
                                var groupedSkuDetailsList = GroupingHelper.GetGroupedSkuDetailsList(product, groupByFields, false);
                                product.SkuDetails = groupedSkuDetailsList;
                            }
                            if (product != null)
                            {
                                if (!add && product.SkuDetails != null && product.SkuDetails.Count > 0)
                                {
                                    // Without the add flag, the first in-stock SKU whose barcode
                                    // equals the scanned text (ignoring case) becomes SkuDetail.
                                    // If none matches, SkuDetail is left as it was.
                                    if (product.SkuDetails.FirstOrDefault(i => i.StockQuantity > 0 && filter.Equals(i.BarCode,StringComparison.OrdinalIgnoreCase)) != null)
                                    {
                                        product.SkuDetail = product.SkuDetails.FirstOrDefault(i => i.StockQuantity > 0 && filter.Equals(i.BarCode, StringComparison.OrdinalIgnoreCase));
                                    }
                                }
                                if (product.ProductType.Equals("matrix", StringComparison.OrdinalIgnoreCase))
                                {
                                    // The matrix key is the product Id followed by ten "-"-joined
                                    // categories. For Id 42 with Category1 "Red", Category2 "L"
                                    // and the rest empty strings, it is "42-Red-L--------".
                                    string matrixEanCode = new StringBuilder().Append(product.Id).Append("-").Append(sDetail.Category1)
                                       .Append("-").Append(sDetail.Category2)
                                       .Append("-").Append(sDetail.Category3)
                                       .Append("-").Append(sDetail.Category4)
                                       .Append("-").Append(sDetail.Category5)
                                       .Append("-").Append(sDetail.Category6)
                                       .Append("-").Append(sDetail.Category7)
                                       .Append("-").Append(sDetail.Category8)
                                       .Append("-").Append(sDetail.Category9)
                                       .Append("-").Append(sDetail.Category10).ToString();
                                    product.MatrixEanCode = matrixEanCode;
                                }
                            }
                            if (product != null)
                            {
                                searchResult.Add(product);
                            }
                        }
                        Log.Info("Sku detail barcode scan -------- ends", MethodBase.GetCurrentMethod(), "");
                    }

                    // The alias lookup for when ScanOnlyByItemAliasName is off. Any non-error list
                    // is added, even an empty one.
                    if (ListHelper.IsNullOrEmpty(searchResult) && !AppSettings.WebReporter.ConfigurationFactory.ScanOnlyByItemAliasName)
                    {
                        Log.Info("Item alias name (not config) scan -------- starts", MethodBase.GetCurrentMethod(), "");
                        OperationResult<List<Product>> prods = ProductAccess.GetProductListByAliasNameAsync(filter, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, Model.CartSegment.CartType == CartType.VSG).Result;
                        if (prods != null && !prods.HasError && prods.Result != null)
                        {
                            searchResult.AddRange(prods.Result);
                        }
                        Log.Info("Item alias name (not config) scan -------- ends", MethodBase.GetCurrentMethod(), "");
                    }

                    // Looks up the matrix EAN record, builds the same "ItemId-c1-…-c10" key from
                    // it, and loads the product by the record's ItemId. The product is used only
                    // when active.
                    if (ListHelper.IsNullOrEmpty(searchResult) && AppSettings.WebReporter.ConfigurationFactory.ShouldCheckMatrixEancodeForScanning)
                    {
                        Log.Info("Matrix Eancode scan -------- starts", MethodBase.GetCurrentMethod(), "");
                        MatrixEanCode matrixEanCode = new MatrixRepositryAccess().GetMatrixEanCodeAsync(filter, Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result;
                        if (matrixEanCode != null)
                        {
                            string matrixId = new StringBuilder().Append(matrixEanCode.ItemId).Append("-").Append(matrixEanCode.Category1)
                               .Append("-").Append(matrixEanCode.Category2)
                               .Append("-").Append(matrixEanCode.Category3)
                               .Append("-").Append(matrixEanCode.Category4)
                               .Append("-").Append(matrixEanCode.Category5)
                               .Append("-").Append(matrixEanCode.Category6)
                               .Append("-").Append(matrixEanCode.Category7)
                               .Append("-").Append(matrixEanCode.Category8)
                               .Append("-").Append(matrixEanCode.Category9)
                               .Append("-").Append(matrixEanCode.Category10).ToString();
                            var product = ProductAccess.GetProuctByEanCodeAsync(matrixEanCode.ItemId, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, Model.CartSegment.CartType == CartType.VSG).Result?.Result;
                            if (product != null && product.Status.ConvertUpper() == "ACTIVE")
                            {
                                product.MatrixEanCode = matrixId;
                                searchResult.Add(product);
                            }
                        }
                        Log.Info("Matrix Eancode scan -------- ends", MethodBase.GetCurrentMethod(), "");
                    }

                    // Serial numbers for the cart type. Several matches open the chooser over
                    // their products, and one match loads that product directly.
                    if (ListHelper.IsNullOrEmpty(searchResult) && AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.ShouldCheckSerialNoForScanning)
                    {
                        Log.Info("Serial Number scan -------- starts", MethodBase.GetCurrentMethod(), "");
                        var serialNumbers = new SerialItemRepositryAccess().GetSerialNumberUsingSerialNo(filter, Model.CartSegment.CartType, Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
                        if (!ListHelper.IsNullOrEmpty(serialNumbers))
                        {
                            if (serialNumbers.Count > 1)
                            {
                                List<Product> serialprods = new List<Product>();
                                foreach (var serialNumber in serialNumbers)
                                {
                                    serialprods.Add(ProductAccess.GetProuctByIdAsync(serialNumber.ItemId, Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result);
                                }
                                if (serialprods.Count > 0)
                                {
                                    searchResult.Add(GetProductFromEanCode(serialprods, this));
                                }
                            }
                            else
                            {
                                searchResult.Add(ProductAccess.GetProuctByIdAsync(serialNumbers.FirstOrDefault().ItemId, Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result);
                            }
                            // When the first result is active, it gets its matching serial, and
                            // SkuDetail becomes the grouped SKU at the serial's location and
                            // price. The list is then replaced by that single product.
                            if (!ListHelper.IsNullOrEmpty(searchResult) && searchResult.FirstOrDefault()?.Status.ConvertUpper() == "ACTIVE")
                            {
                                var product = searchResult.FirstOrDefault();
                                var serialNumber = serialNumbers.FirstOrDefault(i => i.ItemId == product.Id);
                                product.SerialNumber = serialNumber;
                                var layout = new LayoutRepositry();
                                var uilayout = layout.FindUILayountNameAsync(Model.Model.SyncHelper.SyncEngine, "batchSelection", CancellationToken.None).Result.Result;
                                var ModifiedColumnList = layout.SortedLayoutFieldsAsync(uilayout, CancellationToken.None).Result.Result;
                                var skuDetailItAll = GroupingHelper.GetGroupedSkuDetailsList(product, GroupingHelper.GetGroupByFields(ModifiedColumnList), false);
                                product.SkuDetail = skuDetailItAll?.FirstOrDefault(i => i.LocationId == serialNumber.LocationId && i.Price == serialNumber.Price);
                                searchResult = new List<Product> { product };
                            }
                        }
                        Log.Info("Serial Number scan -------- ends", MethodBase.GetCurrentMethod(), "");
                    }
                    // Final fallback by exact product name. On a hit, the item search text is
                    // cleared and focus returns to the sales screen.
                    if (ListHelper.IsNullOrEmpty(searchResult))
                    {
                        var product = ProductAccess.GetProductByNameAsync(filter, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, Model.CartSegment.CartType == CartType.VSG).Result;
                        if (product != null && product.Result != null)
                        {
                            searchResult.Add(product.Result);
                            Model.ItemSearchText = string.Empty;
                            Model.SetFocus();
                        }
                    }
                    return searchResult;
                }
            }
        }
        /// <summary>
        /// Shared entry point for the live search boxes, where model is the view model of the box
        /// asking. The selection output is false only when the search ended in CustomerCodeType,
        /// which the placeholder rows use. The Job order, Reprint and SO models always leave it
        /// true. Any other model type returns null.
        /// </summary>
        public IEnumerable GetSuggestions(string filter, object model, out bool selection)
        {
            selection = true;
            try
            {
                bool ListOfItemsValue = false;
                if (model is SearchViewModel searchModel)
                {
                    // A pending ListOfItems lets an empty filter still reach GetSearchValues, so
                    // the preset list can be delivered.
                    ListOfItemsValue = (searchModel).ListOfItems != null;
                }
                if (!string.IsNullOrEmpty(filter) || ListOfItemsValue)
                {
                    if (model is SearchViewModel)
                    {
                        SearchViewModel temp = model as SearchViewModel;
                        // An active spotlight tag routes the filter to the spotlight text, and
                        // otherwise it goes to the main box text.
                        if (temp.SpotlightTagItems.Count > 0)
                        {
                            temp.SpotlightSearchText = filter;
                        }
                        else
                        {
                            temp.SearchText = filter;
                        }
                        var list = temp.GetSearchValues(CancellationToken.None);
                        selection = temp.CurrentSearchModule != SearchModule.CustomerCodeType;
                        return list;
                    }
                    else if (model is SaleReturnSearchViewModel)
                    {
                        var temp = model as SaleReturnSearchViewModel;
                        temp.SearchText = filter;
                        var list = temp.GetSearchValues(CancellationToken.None);
                        selection = temp.CurrentSearchModule != SearchModule.CustomerCodeType;
                        return list;
                    }
                    else if (model is ReceiptsSearchViewModel)
                    {
                        var temp = model as ReceiptsSearchViewModel;
                        temp.SearchText = filter;
                        var list = temp.GetSearchValues(CancellationToken.None);
                        selection = temp.CurrentSearchModule != SearchModule.CustomerCodeType;
                        return list;
                    }
                    else if (model is JobOrderSearchViewModel)
                    {
                        var temp = model as JobOrderSearchViewModel;
                        temp.SearchText = filter;
                        return temp.GetSearchValues(CancellationToken.None);
                    }
                    else if (model is IndentProductSearchViewModel)
                    {
                        var temp = model as IndentProductSearchViewModel;
                        temp.SearchText = filter;
                        var list = temp.GetSearchValues(CancellationToken.None);
                        selection = temp.CurrentSearchModule != SearchModule.CustomerCodeType;
                        return list;
                    }
                    else if (model is ReprintSearchViewModel)
                    {
                        var temp = model as ReprintSearchViewModel;
                        temp.SearchText = filter;
                        return temp.GetSearchValues(CancellationToken.None);
                    }
                    else if (model is SOSearchViewModel)
                    {
                        var temp = model as SOSearchViewModel;
                        temp.SearchText = filter;
                        return temp.GetSearchValues(CancellationToken.None);
                    }
                    else
                    {
                        return null;
                    }
                }
                // An empty filter on the touch view, in a product module, loads the default list.
                // IsTouchViewDefault is true only for the length of that call.
                if (string.IsNullOrEmpty(filter) && model is SearchViewModel temp1 && temp1.Model.IsTouchView &&
                   (temp1.CurrentSearchModule == SearchModule.ProductType || temp1.CurrentSearchModule == SearchModule.ProductTypeWithCode || temp1.CurrentSearchModule == SearchModule.Default))
                {
                    temp1.SearchText = filter;
                    temp1.IsTouchViewDefault = true;
                    var list = temp1.GetSearchValues(CancellationToken.None);
                    selection = temp1.CurrentSearchModule != SearchModule.CustomerCodeType;
                    temp1.IsTouchViewDefault = false;
                    return list;
                }

                (model as SearchViewModel)?.ButtonContentReset();
                return null;
            }
            catch (Exception ex)
            {
                InternalException expense = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.GetSuggestions, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(expense, MethodBase.GetCurrentMethod());
            }
            return null;
        }

        /// <summary>
        /// Called for picks, add buttons and scan hits. result is the live search box whose list
        /// holds the selection, a Product from a scan, or null. Because the method is async void,
        /// callers cannot await it or observe its exceptions.
        /// </summary>
        public async void ExecuteSearch(object result)
        {
            Log.Info("----------------------Inside Execute Search---------------------", null, "");
            // The shared dialog window is left open while an add-customer flow owns it.
            if (!IsAddCustomerInvoked && ShowWindowHelper.DialogWindow != null && ShowWindowHelper.DialogWindow != null)
            {
                ShowWindowHelper.DialogWindow.Close();
                ShowWindowHelper.DialogWindow = null;
            }
            IsScanRunning = false;
            // A code scan with no product shows the not-found alert unless the chooser was just
            // cancelled. On the touch view it also resets the category, then stops.
            if (CurrentSearchModule == SearchModule.SpotlightSearchWithCode && result == null)
            {
                if (!IsPopupCancelled)
                {
                    AlertHelper.ScannedItemNotFound();
                }
                if (Model.IsTouchView)
                {
                    Model.CategoryProductsViewModel.SelectedCategoryItem = Model.CategoryProductsViewModel.CategoryItem?.FirstOrDefault();
                }
                IsPopupCancelled = false;
                return;
            }
            // && binds tighter than ||, so the Customer-tag test applies only together with
            // CustomerCodeType. Answering Yes (when quick add is allowed) switches to AddCustomer,
            // so the null guard below lets the call go on into AddCustomerExecution.
            if (!IsCustomerScanning
                && (CurrentSearchModule == SearchModule.Customer
                    || CurrentSearchModule == SearchModule.EditCustomer
                    || TagItems.Any(i => i.Equals("Customer", StringComparison.OrdinalIgnoreCase))
                          && CurrentSearchModule == SearchModule.CustomerCodeType)
                 && result == null
                 && Model.CartSegment.CartType != CartType.VSG)
            {
                DialogResult defaultResult = AlertHelper.CustomerNotfoundMessage(AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit, true);
                if (!AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit && defaultResult == DialogResult.Yes)
                {
                    CurrentSearchModule = SearchModule.AddCustomer;
                }
            }
            else if ((CurrentSearchModule == SearchModule.SalesPerson || (CurrentsmartSearch != null && CurrentsmartSearch.Name == "SalesPerson"))
                && result == null)
            {
                AlertHelper.SalesManNotFound();
                return;
            }
            IsPopupCancelled = false;
            // Past this point a null result continues only for customer scanning, AddCustomer or
            // AddVerticalItem.
            if (!IsCustomerScanning && result == null && CurrentSearchModule != SearchModule.AddCustomer && CurrentSearchModule != SearchModule.AddVerticalItem)
            {
                return;
            }
            if (CurrentSearchModule != SearchModule.Customer
                && CurrentSearchModule != SearchModule.AddCustomer
                && AppSettings.WebReporter.ConfigurationFactory.AllowJantaSales
                && Model.CartSegment.SalesOrderNumber != 0)
            {
                Model.SalesLibraryInstance.SalesToClientBridge.ShowAlertToast(Resources.JantaSales_RestrictionMessage);
                return;
            }
            switch (CurrentSearchModule)
            {
                case SearchModule.HashtagSearchType:
                    // Reads the chosen SmartSearch from the box's PART_ListBox template part. That
                    // choice becomes the single tag and sets the module.
                    CurrentsmartSearch = (((ListBox)((LiveSearchTextBox)result).Template.FindName("PART_ListBox", (LiveSearchTextBox)result)).SelectedItem as SmartSearch);
                    AddNewTagItem(CurrentsmartSearch?.Name);
                    SetSearchModeule(CurrentsmartSearch);
                    break;
                case SearchModule.Customer:
                    {
                        // A customer that is already set on a sale return cannot be replaced.
                        if (Model.IsAlreadyCustomerInSaleReturn == true)
                        {
                            AlertHelper.RestrictCustomerInSaleReturn();
                            return;
                        }
                        // Reset customer related attributes
                        if (Model.CartSegment.Customer != null)
                        {
                            Model.SalesCustmizationViewModel.ShowDoNoTag = Visibility.Collapsed;
                            Model.SalesCustmizationViewModel.IsDOValidated = false;
                            Model.CartSegment.DONumber = string.Empty;
                        }
                        if (!IsAddCustomerInvoked && ShowWindowHelper.DialogWindow != null && ShowWindowHelper.DialogWindow != null)
                        {
                            ShowWindowHelper.DialogWindow.Close();
                            ShowWindowHelper.DialogWindow = null;
                        }
                        // The module is set back to ProductType before binding, so the next text
                        // typed searches products.
                        CurrentSearchModule = SearchModule.ProductType;
                        Customer customer = null;
                        if (result != null)
                        {
                            if (result is SpotLightLiveSearchTextBox)
                            {
                                customer = (((ListBox)((SpotLightLiveSearchTextBox)result).Template.FindName("PART_ListBox", (SpotLightLiveSearchTextBox)result)).SelectedItem as Customer);
                            }
                            else
                            {
                                customer = (((ListBox)((LiveSearchTextBox)result).Template.FindName("PART_ListBox", (LiveSearchTextBox)result)).SelectedItem as Customer);
                            }
                        }
                        if (customer == null && AddCustomerButtonVisibility == Visibility.Collapsed)
                        {
                            AlertHelper.PermissionDeniedAlert();
                            return;
                        }
                        // For a scanned customer with no list pick, the live lookup binds by the
                        // scanned text, and a failed lookup stops here.
                        if (customer == null && !string.IsNullOrEmpty(CustomerScanValue))
                        {
                            bool bindResult = await Model.CustomerViewViewModel.GetLiveAndBindCustomerItemForScan(result, CustomerScanValue, null);
                            if (!bindResult)
                                return;

                            customer = Model.CustomerViewViewModel.Customer;
                        }

                        if (customer != null)
                        {
                            // SGRI carts only record the customer on the customer view instead of
                            // binding the cart.
                            if (Model.CartSegment.CartType != CartType.SGRI)
                            {
                                await Model.CustomerViewViewModel.BindViewCart(customer, false, false, false, false, true, false, false);
                            }
                            else
                            {
                                Model.CustomerViewViewModel.Customer = customer;
                            }
                        }
                        // Non-consumer customers get the vertical's defaults. Each entry with a
                        // null value activates that tag through VerticalTagChange, and each other
                        // entry fills the vertical tab. When several entries have null values, the
                        // last one processed is the active tag.
                        if (!ValidationHelper.IsConsumerCustomer)
                        {
                            Model.TabViewContentViewModel = new TabViewContentViewModel(Model);
                            var values = Model.Model.CurrentVertical.OnBindDefaultCartSegement(SmartSearches, Model.CartSegment.Customer, Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result;
                            if (values != null)
                            {
                                foreach (var item in values)
                                {
                                    if (item.Value == null)
                                    {
                                        VerticalTagChange(item.Key);
                                    }
                                    else
                                    {
                                        AssingVerticalContent(item.Value, item.Key);
                                    }
                                }
                            }

                            // When a customer is mandatory and none is on the cart, the customer
                            // picker is opened again. Otherwise the search box takes focus.
                            if (AppSettings.WebReporter.ConfigurationFactory.CustomerMandatory && Model.CartSegment.Customer == null && Model.CartSegment.CartType != CartType.SGRI)
                            {
                                Model.CustomerClick();
                            }
                            else
                            {
                                Focus();
                            }

                            if (Model.CartSegment.CartType != CartType.SGRI)
                            {
                                // The live customer refresh is started in the background and is
                                // not awaited.
                                Task.Run(async () => Model.CustomerViewViewModel.GetLiveAndBindCustomerItem(CustomerScanValue, customer));
                            }
                            CustomerScanValue = string.Empty;
                        }
                        break;
                    }
                case SearchModule.SalesPerson:
                    {
                        // The SalesMan is taken from whichever box type sent the pick.
                        var salesMan = result is SpotLightLiveSearchTextBox ? (((ListBox)((SpotLightLiveSearchTextBox)result).Template.FindName("PART_ListBox", (SpotLightLiveSearchTextBox)result)).SelectedItem as SalesMan) :
                                   (((ListBox)((LiveSearchTextBox)result).Template.FindName("PART_ListBox", (LiveSearchTextBox)result)).SelectedItem as SalesMan);

                        // With the "REPCHNGBLK" user flag set, a change is blocked when the cart
                        // customer's SalesManCode equals the current salesman's UserId.
                        if (AppSettings.WebReporter.GetUserConfigBoolValues("REPCHNGBLK") && Model.CustomerViewViewModel.Customer != null && Model.CustomerViewViewModel.Customer.Id > 0
                            && Model.SalesManViewModel.SalesMan != null && Model.CustomerViewViewModel.Customer.SalesManCode == Model.SalesManViewModel.SalesMan.UserId)
                        {
                            AlertHelper.SalesmanChangeBlocked();
                            return;
                        }
                        if (ShowWindowHelper.DialogWindow != null && ShowWindowHelper.DialogWindow != null)
                        {
                            ShowWindowHelper.DialogWindow.Close();
                            ShowWindowHelper.DialogWindow = null;
                        }
                        // Only a salesman with a UserId above 0 is bound, and then the vertical
                        // defaults for that salesman are applied the same way as for customers.
                        if (salesMan != null && salesMan.UserId > 0)
                        {
                            await Model.SalesManViewModel.GetLiveAndBindSalesManItem(result);
                            CurrentSearchModule = Model.IsSaleReturnPage ? SearchModule.Customer : SearchModule.ProductType;
                            ClearTagItem();
                            Model.TabViewContentViewModel = new TabViewContentViewModel(Model);
                            var values = Model.Model.CurrentVertical.OnBindDefaultCartSegement(SmartSearches, salesMan, Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result;
                            if (values != null)
                            {
                                foreach (var item in values)
                                {
                                    if (item.Value == null)
                                    {
                                        VerticalTagChange(item.Key);
                                    }
                                    else
                                    {
                                        AssingVerticalContent(item.Value, item.Key);
                                    }
                                }
                            }
                        }
                        break;
                    }
                case SearchModule.AddCustomer:
                    // Prevents a second add dialog while one is already running.
                    if (!IsAddCustomerInvoked)
                    {
                        await AddCustomerExecution("");
                    }
                    break;
                case SearchModule.EditCustomer:
                    {
                        Model.DisableVirtualKeyBoard();
                        var searchCustomer = (((ListBox)((LiveSearchTextBox)result).Template.FindName("PART_ListBox", (LiveSearchTextBox)result)).SelectedItem as Customer);
                        if (searchCustomer != null)
                        {
                            // On a sales return, only the customer already on the cart may be
                            // edited. Picking a different one shows a message and clears the tag.
                            if (Model.CartSegment.CartType == CartType.SalesReturn && Model.CartSegment.Customer != null)
                            {
                                Customer customer = Model.CartSegment.Customer as Customer;
                                if (customer.Id != searchCustomer.Id)
                                {
                                    AlertHelper.ExistingCustomerRemoveMessage();
                                    ClearTagItem();
                                    return;
                                }
                            }
                            await EditCustomerAction(searchCustomer);
                        }
                        break;
                    }
                case SearchModule.Default:
                case SearchModule.ProductType:
                case SearchModule.ProductTypeWithCode:
                    // GotFocus returns early while IsBindItemRunning is true, so setting it before
                    // the bind keeps focus handling out during binding.
                    Model.BillGridViewModel.IsBindItemRunning = true;
                    await Model.BillGridViewModel.BindSalesItem(result, false, false, 0, false);
                    CurrentSearchModule = SearchModule.ProductType;
                    ClearTagItem();
                    break;
                case SearchModule.Favorite:
                    // Favourites go through the category grid's own add path, not through
                    // BindSalesItem.
                    await Model.CategoryProductsViewModel.AddFavProductInSegment(result);
                    CurrentSearchModule = SearchModule.ProductType;
                    ClearTagItem();
                    break;
                case SearchModule.Category:
                    {
                        await Model.CategoryProductsViewModel.SetSelectedCategory(result);
                        ClearTagItem();
                        break;
                    }
                case SearchModule.ProductSearch:
                case SearchModule.SpotlightSearchWithCode:
                    Model.BillGridViewModel.IsBindItemRunning = true;
                    // Spotlight code scans, and the single product a scan found, bind with the
                    // code flag set and pass on the EAN optimisation flag; a pick in the spotlight
                    // box hands over the box, whose selected product is bound.
                    await Model.BillGridViewModel.BindSalesItem(result, result is Product, false, 0, IsPerformingEancodeOptimization);
                    CurrentSearchModule = SearchModule.ProductType;
                    ClearTagItem();
                    break;
                case SearchModule.VerticalBase:
                    // The vertical case expects the spotlight box and reads its selected item.
                    var value = (((ListBox)((SpotLightLiveSearchTextBox)result).Template.FindName("PART_ListBox", (SpotLightLiveSearchTextBox)result)).SelectedItem);
                    if (!CurrentsmartSearch.IsSubCategory)
                    {
                        // A "Doctor" tag is given tab binding and its doctor resources before the
                        // BindView test below reads them.
                        if (CurrentsmartSearch.Name == "Doctor")
                        {
                            CurrentsmartSearch.BindView = BindView.Tab;
                            CurrentsmartSearch.ResourceName = Resources.Data_Access_Doctor;
                            CurrentsmartSearch.UIResourceName = Resources.DOCTOR_UI;
                            CurrentsmartSearch.UITouchResourceName = Resources.DOCTOR_TOUCH_UI;
                            CurrentsmartSearch.IsVerticalBase = true;
                        }
                        if (CurrentsmartSearch.BindView == BindView.Tab)
                        {
                            AssingVerticalContent(value, CurrentsmartSearch);
                        }
                        else
                        {
                            await Model.BillGridViewModel.BindSalesItem(result, false, false, 0, false);
                        }
                        CurrentSearchModule = SearchModule.ProductType;
                        ClearTagItem();
                    }
                    else
                    {
                        // Sub-category tags drill down. The vertical returns a child SmartSearch,
                        // which becomes the new tag, and the tags are not cleared.
                        var smartSearch = Model.Model.CurrentVertical?.OnSubSmartSearch(value, CancellationToken.None).Result?.Result;
                        if (smartSearch != null)
                        {
                            CurrentsmartSearch = smartSearch;
                            SetSearchModeule(CurrentsmartSearch);
                            AddNewTagItem(CurrentsmartSearch.Name);
                        }
                    }
                    break;
                case SearchModule.AddVerticalItem:
                    // Without customer extensions, nothing is added and the method goes straight
                    // to the reset at the end of this case.
                    if (CustomerMasters != null)
                    {
                        if (CurrentsmartSearch.Name == "Doctor")
                        {
                            CurrentsmartSearch.BindView = BindView.Tab;
                            CurrentsmartSearch.ResourceName = Resources.Data_Access_Doctor;
                            CurrentsmartSearch.UIResourceName = Resources.DOCTOR_UI;
                            CurrentsmartSearch.UITouchResourceName = Resources.DOCTOR_TOUCH_UI;
                            CurrentsmartSearch.IsVerticalBase = true;
                        }
                        // The vertical names the extension used for its item, and the matching
                        // extension builds a placeholder CustomerBase, which is given the main box
                        // text.
                        var extensionName = await Model.Model.CurrentVertical.GetVerticalItemName(CancellationToken.None);
                        var verticalModel = CustomerMasters?.ToList()?.Find(i => i.Name == extensionName.Result);
                        var customerBase = (verticalModel?.Model as ICustomerWPFExtension ?? CoreConfigurationHelper.GetCustomerWPFExtensions().FirstOrDefault())
                            .BuildNew(new object(),
                             new object(), new object(), new object(), new object());
                        customerBase.SearchText = SearchText;
                        var viewModel = GetContent(customerBase, verticalModel);
                        if (viewModel != null)
                        {
                            var verticalViewModel = new AddVerticalItemViewModel(viewModel, Model.IsVirtualKeyBoardRequired, extensionName.Result);
                            // Cancelling the dialog or failing validation returns without clearing
                            // the tag, so the user stays in the vertical search.
                            if (await VerticalAddDialog(verticalViewModel, customerBase, viewModel))
                            {
                                AssingVerticalContent(customerBase.OnAddCustomer()?.Result,
                                    CurrentsmartSearch);
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    CurrentSearchModule = Model.IsSaleReturnPage ? SearchModule.Customer : SearchModule.ProductType;
                    ClearTagItem();
                    break;
            }
        }

        /// <summary>
        /// IsAddCustomerInvoked is set first so that ExecuteSearch and AddCustomerAction leave the
        /// dialog window alone. Every normal exit resets it.
        /// </summary>
        public async Task AddCustomerExecution(string searchValue = "")
        {
            IsAddCustomerInvoked = true;
            Model.DisableVirtualKeyBoard();
            // Customers cannot be added on a sale return. That exit keeps the tags.
            if (Model.IsAlreadyCustomerInSaleReturn == true || Model.IsSaleReturnPage == true)
            {
                AlertHelper.RestrictCustomerInSaleReturn();
                IsAddCustomerInvoked = false;
                return;
            }

            if (CustomerMasters != null)
            {
                var customerModel = CustomerMasters?.ToList()?.Find(i => i.Name == Model.Model.CurrentVertical.AddCustomerExtensionName);

                // The spotlight text is captured into a local before the awaits below, and the
                // local shadows the property for the rest of the method.
                string SpotlightSearchText = this.SpotlightSearchText;

                // The master lists are loaded one after another and passed to the extension's
                // form. Any of them may be null.
                var operationResult = await new CustomerRepositryAccess().GetAllGstStateMasterAsync(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                var customerAttributesVisibilityResult = await new CustomerRepositryAccess().GetCustomerAttributesVisibilityAsync(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                var customerCategoriesResult = await new CustomerRepositryAccess().GetCustomerCategoriesAsync(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                var customerRoutesResult = await new CustomerRepositryAccess().GetCustomerRoutesAsync(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                var customerPriceLevelResult = await new PriceLevelAccess().GetPriceLevelsWithoutChildren(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                var customerBase = ((customerModel?.Model as ICustomerWPFExtension ?? CoreConfigurationHelper.GetCustomerWPFExtensions().FirstOrDefault()))
                    .BuildNew(operationResult?.Result, customerAttributesVisibilityResult?.Result, customerCategoriesResult?.Result, customerRoutesResult?.Result, customerPriceLevelResult?.Result);


                // The form is prefilled with the spotlight text, or with searchValue when the
                // spotlight text is empty, minus newlines. For example, "9876" +
                // Environment.NewLine becomes "9876".
                customerBase.SearchText = (string.IsNullOrEmpty(SpotlightSearchText)) ? searchValue.Replace(Environment.NewLine, string.Empty) : SpotlightSearchText.Replace(Environment.NewLine, string.Empty);
                customerBase.SyncEngine = Model.Model.SyncHelper.SyncEngine;

                customerBase.CartType = Model.CartSegment.CartType;

                customerBase.IsEdit = false;
                var viewModel = GetContent(customerBase, customerModel);
                if (viewModel != null)
                {
                    var editViewModel = new AddCustomerEditViewModel(viewModel, Model.IsVirtualKeyBoardRequired);
                    if (await CustomerAddDialog(editViewModel, customerBase, viewModel, false))
                    {
                        // The dialog's own result object is preferred, because it carries the
                        // server Id after a quick-add post.
                        AddCustomer addCustomer = CustomerResultObject == null ? (customerBase.OnAddCustomer()?.Result as AddCustomer) : CustomerResultObject;
                        Model.CartSegment.Customer = addCustomer.Customer as Customer;
                        Model.CartSegment.UnicodeCustomer = addCustomer.UnicodeCustomer as UnicodeCustomer;
                        await Model.CustomerViewViewModel.SaveBindCustomerItem(Model.CartSegment.Customer as Customer);
                        // A new tab view model is created before the vertical defaults are applied
                        // to it.
                        Model.TabViewContentViewModel = new TabViewContentViewModel(Model);

                        var values = Model.Model.CurrentVertical.OnBindDefaultCartSegement(SmartSearches, Model.CartSegment.Customer, Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result;
                        if (values != null)
                        {
                            foreach (var item in values)
                            {
                                if (item.Value == null)
                                {
                                    VerticalTagChange(item.Key);
                                }
                                else
                                {
                                    AssingVerticalContent(item.Value, item.Key);
                                }
                            }
                        }
                    }
                    else
                    {
                        IsAddCustomerInvoked = false;
                        ClearTagItem();
                        return;
                    }
                }
            }
            IsAddCustomerInvoked = false;
            ClearTagItem();
        }

        /// <summary>
        /// Like AddCustomerExecution, but the form opens with the picked customer and its unicode
        /// record (null when that lookup errors) and IsEdit set. After OK the result comes from
        /// OnAddCustomer, not from CustomerResultObject.
        /// </summary>
        public async Task EditCustomerAction(Customer searchCustomer)
        {
            var unicodeCustomer = await new CustomerRepositryAccess().GetUnicodeCustomerIdORMobileBySearchAsync(searchCustomer.Id, Model.Model.SyncHelper.SyncEngine,CancellationToken.None);
            var customerModel = CustomerMasters?.ToList()?.Find(i => i.Name == Model.Model.CurrentVertical.AddCustomerExtensionName);

            var operationResult = await new CustomerRepositryAccess().GetAllGstStateMasterAsync(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            var customerAttributesVisibilityResult = await new CustomerRepositryAccess().GetCustomerAttributesVisibilityAsync(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            var customerCategoriesResult = await new CustomerRepositryAccess().GetCustomerCategoriesAsync(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            var customerRoutesResult = await new CustomerRepositryAccess().GetCustomerRoutesAsync(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
            var customerPriceLevelResult = await new PriceLevelAccess().GetPriceLevelsWithoutChildren(Model.Model.SyncHelper.SyncEngine, CancellationToken.None);


            var customerBase = ((customerModel?.Model as ICustomerWPFExtension ?? CoreConfigurationHelper.GetCustomerWPFExtensions().FirstOrDefault()))
                .BuildNew(operationResult?.Result, customerAttributesVisibilityResult?.Result, customerCategoriesResult?.Result, customerRoutesResult?.Result, customerPriceLevelResult?.Result);

            customerBase.SearchText = SearchText;
            customerBase.SyncEngine = Model.Model.SyncHelper.SyncEngine;
            customerBase.IsEdit = true;

            customerBase.CartType = Model.CartSegment.CartType;

            customerBase.CustomerObject = new AddCustomer
            {
                Customer = searchCustomer.ToModel(),
                UnicodeCustomer = unicodeCustomer.HasError == true ? null : unicodeCustomer?.Result,
            };
            var viewModel = GetContent(customerBase, customerModel);
            if (viewModel != null)
            {
                var editViewModel = new AddCustomerEditViewModel(viewModel, Model.IsVirtualKeyBoardRequired);
                if (await CustomerAddDialog(editViewModel, customerBase, viewModel, true))
                {
                    AddCustomer addCustomer = customerBase.OnAddCustomer()?.Result as AddCustomer;
                    Model.CartSegment.Customer = addCustomer.Customer as Customer;
                    // A non-zero Id marks the customer as edited, and an Id of 0 clears the mark.
                    if ((Model.CartSegment.Customer as Customer).Id != 0)
                    {
                        (Model.CartSegment.Customer as Customer).IsCustomerEdit = true;
                    }
                    else
                    {
                        (Model.CartSegment.Customer as Customer).IsCustomerEdit = false;
                    }
                    Model.CartSegment.UnicodeCustomer = addCustomer.UnicodeCustomer as UnicodeCustomer;
                    await Model.CustomerViewViewModel.SaveBindCustomerItem(Model.CartSegment.Customer as Customer);
                    Model.TabViewContentViewModel = new TabViewContentViewModel(Model);
                    var values = Model.Model.CurrentVertical.OnBindDefaultCartSegement(SmartSearches, Model.CartSegment.Customer as Customer, Model.Model.SyncHelper.SyncEngine, CancellationToken.None)?.Result?.Result;
                    if (values != null)
                    {
                        foreach (var item in values)
                        {
                            if (item.Value == null)
                            {
                                VerticalTagChange(item.Key);
                            }
                            else
                            {
                                AssingVerticalContent(item.Value, item.Key);
                            }
                        }
                    }
                }
                else
                {
                    ClearTagItem();
                    return;
                }
            }
            ClearTagItem();
        }

        /// <summary>
        /// An expired auth token logs out, and after a successful logout the application restarts.
        /// A failed year-end check stops the change. Otherwise the tag becomes active in
        /// VerticalBase and the box takes focus.
        /// </summary>
        public async void VerticalTagChange(SmartSearch smartSearch)
        {
            if (!ValidationHelper.ValidateAuthTokenStatus())
            {
                if (await Model.Model.RegisterLibraryAccess.LogoutWithoutReset())
                {
                    ValidationHelper.RestartApplication();
                }
                return;
            }
            if (!ValidationHelper.ValidateYearEndProcessCheck(Model.CartSegment.CartType == CartType.PI).Result)
                return;

            CurrentSearchModule = SearchModule.VerticalBase;
            CurrentsmartSearch = smartSearch;
            AddNewTagItem(smartSearch?.Name.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Focus();
        }
        /// <summary>
        /// Returns two fixed tags. Doctor binds to a tab with the doctor resources, and Generic
        /// binds to the sale cart as a sub-category. Both are vertical tags.
        /// </summary>
        public async Task<OperationResult<List<SmartSearch>>> OnSearchTagValues(CancellationToken token)
        {
            OperationResult<List<SmartSearch>> operationResult = new OperationResult<List<SmartSearch>>();
            var smartSearches = new List<SmartSearch>()
            {
                new SmartSearch()
                {
                    Name = "Doctor",
                    BindView = BindView.Tab,
                    IsVerticalBase = true,
                    ResourceName = Resources.Data_Access_Doctor,
                    UIResourceName = Resources.DOCTOR_UI,
                    UITouchResourceName = Resources.DOCTOR_TOUCH_UI
                },
                new SmartSearch()
                {
                    Name = "Generic",
                    BindView = BindView.SaleCart,
                    IsVerticalBase = true,
                    IsSubCategory = true
                }
            };
            operationResult.Result = smartSearches;
            return operationResult;
        }
        /// <summary>
        /// The order matters. The new vertical tab model is created before SetContent is called on
        /// the current tab view model, which is then replaced. Finally the vertical merges value
        /// into the cart's VerticalObjects.
        /// </summary>
        public void AssingVerticalContent(object value, SmartSearch smartSearch)
        {
            Model.VerticalTabContentViewModel = new VerticalTabContentViewModel(Model, smartSearch, value);
            Model.TabViewContentViewModel.SetContent(smartSearch);
            Model.TabViewContentViewModel = new TabViewContentViewModel(Model);
            Model.CartSegment.VerticalObjects = Model.Model.CurrentVertical.OnCartSegementCollection(Model.CartSegment.VerticalObjects, value, CancellationToken.None)?.Result?.Result;
        }
        /// <summary>
        /// The tag list is replaced, not appended to, and the typed text is cleared so the next
        /// text searches within the new tag.
        /// </summary>
        public void AddNewTagItem(string name)
        {
            this.TagItems.Clear();
            this.TagItems.Add(name);
            this.SearchText = string.Empty;
            this.SetWaterMarkText(name);
        }

        public void AddNewSpotlightTagItem(string name, string watermarkName)
        {
            this.SpotlightTagItems.Clear();
            this.SpotlightTagItems.Add(name);
            this.SpotlightWaterMarkText = watermarkName;
            // The salesperson tag uses its own watermark. ButtonContentReset then clears the
            // button text for that tag.
            if (string.Equals(name, Resources.AssociateSalesperson))
            {
                this.SpotlightWaterMarkText = Resources.SalesmanSearchWatermark;
            }
            ButtonContentReset(name);
        }

        public void ClearSerachText()
        {
            this.SearchText = string.Empty;
        }

        /// <summary>
        /// customerId receives the scanned text from GetSearchResult. IsBusy is cleared before the
        /// base class's ExecuteAsync runs the vertical barcode search. Errors go to
        /// ShowWindowHelper.ShowError, and results go to VerticalBaseSearch.
        /// </summary>
        public void PerformVerticalBaseSearch(string customerId, string searchTagName)
        {
            IsBusy = false;
            ExecuteAsync(
                (token) => Model.Model.CurrentVertical.PerformVerticalSpecificBarcodeSearch(customerId, searchTagName, Model.CartSegment, token),
                null,
                ShowWindowHelper.ShowError,
                null,
                VerticalBaseSearch,
                true, true, "Fetching Emr data");
        }

        /// <summary>
        /// Returning to Default also switches the list to "DefaultTemplate". The search texts and
        /// the spotlight tag are left unchanged.
        /// </summary>
        public void ClearTagItem()
        {
            CurrentSearchModule = SearchModule.Default;
            this.TagItems.Clear();
            this.WaterMarkText = waterMarkGlobalContent;
        }

        /// <summary>
        /// The spotlight counterpart: the spotlight text, button text and module are reset as well
        /// as the spotlight tag.
        /// </summary>
        public void ClearSpotlightTagItem()
        {
            this.SpotlightSearchText = string.Empty;
            ButtonContentReset();
            CurrentSearchModule = SearchModule.Default;
            this.SpotlightTagItems.Clear();
        }

        #endregion

        #region Private Method
        /// <summary>
        /// Callers pass non-empty lists, since the first item is preselected. OK returns the pick
        /// only when it is active, Cancel sets IsPopupCancelled, and any other result returns null.
        /// </summary>
        public Product GetProductFromEanCode(List<Product> eancodeProductlist, object model)
        {
            if (ShowWindowHelper.DialogWindow != null && ShowWindowHelper.DialogWindow != null)
            {
                ShowWindowHelper.DialogWindow.Close();
                ShowWindowHelper.DialogWindow = null;
            }
            Product selectedProduct = null;
            var editable = new EanCodeProductsViewModel(model as SalesViewModel)
            {
                EanCodeProductDetails = eancodeProductlist,
                SelectedEanCodeItem = eancodeProductlist.First()
            };
            EanCodeProductsView eanCodeProductView = new EanCodeProductsView(editable);
            DialogResult result = ShowWindowHelper.ShowDialog(Resources.Select_Item, eanCodeProductView, 500, 250, 550,
                  490, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false);
            if (result == DialogResult.OK)
            {
                if (editable.SelectedEanCodeItem.Status.ConvertUpper() == "ACTIVE")
                {
                    selectedProduct = editable.SelectedEanCodeItem;
                }
            }
            else if (result == DialogResult.Cancel)
            {
                IsPopupCancelled = true;
            }
            return selectedProduct;
        }

        /// <summary>
        /// Acts only when the parameter is null. The text is cleared, the module is recomputed as
        /// GetSearchValues does, and the default watermark is restored.
        /// </summary>
        private void RemoveItem(object result)
        {
            if (result == null)
            {
                this.ClearSerachText();
                if (TagItems.Count == 0)
                {
                    CurrentSearchModule = Model.IsSaleReturnPage ? SearchModule.Customer : SearchModule.ProductType;
                }
                else if (TagItems.Count > 0)
                {
                    SetSearchModeule(CurrentsmartSearch);
                }
                this.WaterMarkText = waterMarkGlobalContent;
            }
        }

        /// <summary>
        /// The tag name is parsed into SearchOption, with None as the fallback. Names with no
        /// watermark case, vertical tags among them, get the default search watermark, and so does
        /// any exception.
        /// </summary>
        private void SetWaterMarkText(string searchName)
        {
            try
            {
                switch (EnumHelper.TryParseEnum(searchName, SearchOption.None))
                {
                    case SearchOption.Customer:
                    case SearchOption.EditCustomer:
                        this.WaterMarkText = Resources.SearchOption_Customer_WaterMark;
                        break;
                    case SearchOption.ItemCode:
                        this.WaterMarkText = Resources.SearchOption_ItemCode_WaterMark;
                        break;
                    case SearchOption.ItemName:
                        this.WaterMarkText = Resources.SearchOption_ItemName_WaterMark;
                        break;
                    case SearchOption.SalesPerson:
                        this.WaterMarkText = Resources.SearchOption_SalesMan_WaterMark;
                        break;
                    default:
                        this.WaterMarkText = string.IsNullOrEmpty(ShortcutBindings.GetKey(Model.Model.SyncHelper.SyncEngine, "search")) ? Resources.Type_here_to_search : Resources.Type_here_to_search + " [" + ShortcutBindings.GetKey(Model.Model.SyncHelper.SyncEngine, "search") + "]";
                        break;
                }
            }
            catch (Exception ex)
            {
                InternalException expense = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.SetWaterMarkText, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(expense, MethodBase.GetCurrentMethod());
                this.WaterMarkText = string.IsNullOrEmpty(ShortcutBindings.GetKey(Model.Model.SyncHelper.SyncEngine, "search")) ? Resources.Type_here_to_search : Resources.Type_here_to_search + " [" + ShortcutBindings.GetKey(Model.Model.SyncHelper.SyncEngine, "search") + "]";
            }
        }

        /// <summary>
        /// On success a returned Customer is bound to the cart and the tags are cleared, whatever
        /// kind of result came back. On failure the error is shown and the tags stay.
        /// </summary>
        private async void VerticalBaseSearch(OperationResult<object> operationResult)
        {
            if (operationResult != null && !operationResult.HasError)
            {
                if (operationResult.Result is Customer)
                {
                    await Model.CustomerViewViewModel.BindViewCart(operationResult.Result as Customer, false, false, false, false, true, true);
                }
                ClearTagItem();
            }
            else
            {
                ClientException.ShowError(operationResult?.InternalException);
            }
        }

        /// <summary>
        /// A non-empty result sets Customer, or EditCustomer when isEdit is true. What a miss does
        /// depends on whether the spotlight is open.
        /// </summary>
        private IEnumerable CustomerSerach(string text, bool isEdit = false)
        {
            var customers = new CustomerRepositryAccess().GetCustomerBySearchAsync(text, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, true).Result.Result;
            if (customers != null && customers.GetEnumerator().MoveNext())
            {
                ButtonContentReset();
                CurrentSearchModule = isEdit ? SearchModule.EditCustomer : SearchModule.Customer;
                return customers;
            }
            else
            {
                // A spotlight miss stays in Customer, shows the not-found text, and (when quick
                // add is allowed on this cart type) offers to add the typed text as a new
                // customer. The empty result is returned.
                if (Model.IsSpotlightSearch)
                {
                    CurrentSearchModule = SearchModule.Customer;
                    EmptyListCustomTextContent = Resources.Customer_Not_Found_Message;
                    if (!String.IsNullOrWhiteSpace(text) && !AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit
                        && Model.CartSegment?.CartType != CartType.VSG
                        && Model.CartSegment?.CartType != CartType.SGRI)
                    {
                        ButtonContent = Resources.New_Customer_Content1 + " '" + text + "' " + Resources.As + Resources.New_Customer_Content2;
                    }
                }
                else
                {
                    // A main-box miss returns one placeholder row. When quick add is restricted,
                    // the module is CustomerCodeType, so the selection output is false. Otherwise
                    // the module is AddCustomer and picking the row starts the add flow. A VSG
                    // cart gets an empty list and the module is left unchanged.
                    List<Customer> Customer = new List<Customer>();
                    if (AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit)
                    {
                        Customer.Add(new Customer()
                        {
                            Name = "No Customers found!"
                        });

                        CurrentSearchModule = SearchModule.CustomerCodeType;
                    }
                    else if (Model.CartSegment.CartType != CartType.VSG)
                    {
                        Customer.Add(new Customer()
                        {
                            Name = "Customer not found. Add new customer."
                        });
                        CurrentSearchModule = SearchModule.AddCustomer;
                    }
                    return Customer;
                }
                return customers;
            }
        }

        /// <summary>
        /// The module is SalesPerson whether or not anything is found. A miss only adds the
        /// not-found text.
        /// </summary>
        private IEnumerable SalesManSerach(string text)
        {
            var customers = new SalesManRepositryAccess().GetSalesManBySearchAsync(text, Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result.Result;
            if (customers != null && customers.GetEnumerator().MoveNext())
            {
                CurrentSearchModule = SearchModule.SalesPerson;
                return customers;
            }
            else
            {
                EmptyListCustomTextContent = Resources.Salesperson_Not_Found_Content;
                CurrentSearchModule = SearchModule.SalesPerson;
                return customers;
            }
        }

        private IEnumerable ProductSearch(string searchText, ProductSearchCatagory catagory)
        {
            // A customer is required first on sales returns outside the common sales-order
            // process, or when customer-first billing is configured.
            if (Model.CartSegment.Customer == null && ((Model.CartSegment.CartType == CartType.SalesReturn && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess) || AppSettings.WebReporter.ConfigurationFactory.PerformCustomerAdditionFirstBeforeBilling))
            {
                DialogResult result = AlertHelper.CustomerSelectionMandate();
                if (result == DialogResult.Yes)
                {
                    // Answering Yes returns one blank product row with CustomerCodeType, so the
                    // selection output is false and the box moves to the customer tag. Any other
                    // answer continues with the product search.
                    List<Product> invalidObj = new List<Product>() { new Product() { Name = string.Empty } };
                    if ((Model.CartSegment.CartType == CartType.SalesReturn && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess) || AppSettings.WebReporter.ConfigurationFactory.PerformCustomerAdditionFirstBeforeBilling)
                    {
                        Model.SetCustomerSearchTag();
                    }
                    else
                    {
                        Model.GetDefaultTags();
                    }
                    CurrentSearchModule = SearchModule.CustomerCodeType;
                    return invalidObj;
                }
            }
            var products = Model.CartSegment.CartType == CartType.VSG ? ProductAccess.GetProuctsBySearchAsync(searchText, catagory, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false, true).Result.Result
                : ProductAccess.GetProuctsBySearchAsync(searchText, catagory, Model.Model.SyncHelper.SyncEngine, CancellationToken.None, false, false).Result.Result;
            // On the touch view, results go to the category grid under the Id 0 category and
            // nothing is listed in the box. With PageSize 20 and 15 products, the load-more button
            // is hidden.
            if (Model.IsTouchView && CurrentSearchModule != SearchModule.Favorite)
            {
                SearchViewTemplateName = "NullTemplate";
                Model.CategoryProductsViewModel.DontCheckProduct = true;
                Model.CategoryProductsViewModel.SelectedCategoryItem = Model.CategoryProductsViewModel.CategoryItem?.FirstOrDefault(i => i.Id == 0);
                Model.CategoryProductsViewModel.Products = products;
                if (!(Model.CategoryProductsViewModel.Products.Count() > Model.CategoryProductsViewModel.PageSize))
                {
                    Model.CategoryProductsViewModel.ShowLoadMoreButton = Visibility.Collapsed;
                }
                return null;
            }
            if (products != null && products.GetEnumerator().MoveNext())
            {
                return products;
            }
            else
            {
                EmptyListCustomTextContent = "Item not found.";
                CurrentSearchModule = SearchModule.ProductType;
                return null;
            }
        }

        /// <summary>
        /// Searches the vertical's data for the tag. A hit sets VerticalBase and clears the
        /// empty-list text.
        /// </summary>
        public IEnumerable VerticalSearch(string searchText, string tagName)
        {
            var model = Model.Model.CurrentVertical.OnSearchDatabaseCollection(searchText, tagName, Model.Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result;
            if (model != null && model.GetEnumerator().MoveNext())
            {
                EmptyListCustomTextContent = string.Empty;
                CurrentSearchModule = SearchModule.VerticalBase;
                return model;
            }
            else
            {
                // On a miss, the vertical decides whether the tag allows creating an item. If it
                // does, the module becomes AddVerticalItem, so the add button creates one. An open
                // spotlight also shows the doctor texts.
                var isConstant = Model.Model.CurrentVertical.IsCreateVerticalItem(tagName, CancellationToken.None).Result;
                if (Model.IsSpotlightSearch)
                {
                    EmptyListCustomTextContent = "Doctor not found.";
                    if (!String.IsNullOrWhiteSpace(searchText) && !AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit
                        && Model.CartSegment?.CartType != CartType.VSG)
                    {
                        ButtonContent = Resources.Add_New_Doctor_Content1 + " '" + searchText + "' " + Resources.As + Resources.Add_New_Doctor_Content2;
                    }
                }
                if (isConstant != null && isConstant.Result)
                {
                    CurrentSearchModule = SearchModule.AddVerticalItem;
                }
                else
                {
                    CurrentSearchModule = SearchModule.VerticalBase;
                }
                return model;
            }
        }

        /// <summary>
        /// " " lists every category. Other text is trimmed and matched anywhere in the name,
        /// ignoring case, so "  bev" matches "Beverages". Without a category list the result is
        /// null.
        /// </summary>
        private IEnumerable GetCategorySearch(string searchText)
        {
            IEnumerable model;
            if (Model?.CategoryProductsViewModel?.CategoryItem == null) { 
                model = null;
            }
            else if (searchText == " ")
            {
                model = Model.CategoryProductsViewModel.CategoryItem;
            }
            else
            {
                model = Model.CategoryProductsViewModel.CategoryItem.Where(i => i.Name.Contains(searchText.Trim(), StringComparison.OrdinalIgnoreCase));
            }
            return model;
        }

        /// <summary>
        /// Builds the tag list from SearchOption, and each tag's Id is the enum position.
        /// SalesPerson is included only when both salesman settings allow it, and DeliveryAddress
        /// always binds to a tab. None and Favorite are left out, and EditCustomer is left out when
        /// quick add is restricted. The vertical's tags are added at the end.
        /// </summary>
        public List<SmartSearch> GetSearchTypes()
        {
            Array values = Enum.GetValues(typeof(SearchOption));
            List<SmartSearch> smartSearches = new List<SmartSearch>();
            OperationResult<List<SmartSearch>> verticalSmartSearch;
            for (int i = 0; i < values.Length; i++)
            {
                string value = values.GetValue(i)?.ToString();
                if (value == "SalesPerson" && AppSettings.WebReporter.CurrentBaseProduct != null && AppSettings.WebReporter.CurrentBaseProduct.ShowSalesMan && AppSettings.WebReporter.AppType.ShowSalesManTab)
                {
                    smartSearches.Add(new SmartSearch()
                    {
                        Name = value,
                        Id = i,
                        IsVerticalBase = false,
                        BindView = BindView.Tab
                    });
                }
                else if (value == "DeliveryAddress")
                {
                    smartSearches.Add(new SmartSearch()
                    {
                        Name = value,
                        Id = i,
                        IsVerticalBase = false,
                        BindView = BindView.Tab
                    });
                }
                else if (value != "SalesPerson" && value != "None" && value != "Favorite")
                {
                    if (AppSettings.WebReporter.CurrentBaseProduct.RestrictQuickAddCustomerAndEdit && value == "EditCustomer")
                    { continue; }
                    smartSearches.Add(new SmartSearch()
                    {
                        Name = value,
                        Id = i,
                        IsVerticalBase = false,
                        BindView = value == "Customer" ? BindView.Tab : BindView.SaleCart
                    });
                }
            }
            verticalSmartSearch = Model.Model.CurrentVertical.OnSearchTagValues(CancellationToken.None)?.Result;
            if (verticalSmartSearch != null)
            {
                smartSearches.AddRange(verticalSmartSearch.Result);
            }
            return smartSearches;
        }

        /// <summary>
        /// A modal dialog. Invalid input shows a warning and reopens the dialog recursively, and
        /// that result decides the outcome. With SaveQuickAddCustomer, the customer is posted only
        /// when a connection check passes. A server Id marks the customer billable and saves it
        /// locally, and a failure shows a toast. OK always yields true, and Cancel yields false.
        /// </summary>
        private async Task<bool> CustomerAddDialog(AddCustomerEditViewModel editViewModel, Core.Extension.CustomerBase customerBase, ViewModelBase<CustomerBase> viewModel, bool isEdit = false)
        {
            bool finalResult = false;
            editViewModel.OkCaption = Resources.Done;
            Model.DisableVirtualKeyBoard();
            CustomerResultObject = null;
            if (ShowWindowHelper.ShowDialog(isEdit ? Resources.Edit_Customer : Resources.Add_Customer, new AddCustomerEditView(editViewModel), 900, 250, 900, 250, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false, true, false, false, false, true) == DialogResult.OK)
            {
                Model.EnableVirtualKeyBoard();
                var temp = customerBase.OnAddCustomer()?.Result as AddCustomer;
                if (!customerBase.AreParametersOk())
                {
                    ShowWindowHelper.ShowMessage(Resources.Error, Resources.Please_fill_vaid_items, MessageBoxImage.Warning);
                    editViewModel = new AddCustomerEditViewModel(viewModel, Model.IsVirtualKeyBoardRequired);
                    finalResult = await CustomerAddDialog(editViewModel, customerBase, viewModel, isEdit);
                }

                else if (AppSettings.WebReporter.ConfigurationFactory.SaveQuickAddCustomer)
                {
                    // No connection only shows a toast, and the dialog still counts as accepted.
                    if (!await CheckConnectionHelper.CheckConnection(AppSettings.WebReporter.WebReporterLink, 0.02))
                    {
                        Model.SetAlertToastMessage(Resources.Customer_Post_Check_Connection);
                        finalResult = true;
                    }
                    else if (temp != null)
                    {
                        var custObj = temp.Customer as Customer;
                        var unicodeCustObj = temp.UnicodeCustomer as UnicodeCustomer;
                        CustomerBuildHelper customerBuildHelper = new CustomerBuildHelper();
                        CustomerRepositry customerRepositry = new CustomerRepositry();

                        var operationResult = await customerRepositry.GetGstMasterByStateCode(custObj.StateCode, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        var customer = customerBuildHelper.BuildQuickAddCustomer(custObj, unicodeCustObj, Model.CartSegment, Model.Model.SyncHelper.SyncEngine, operationResult.Result, Model.Model.SettingsBasicViewModel.MenuViewModel.MenusLibraryInstance.MenusLibraryAccess.SessionLibrary.ActiveSession as Evvevo.POS.CoreHelper.DataBase.Models.Session);
                        // A positive Id tells the post that the customer already exists.
                        bool customerExists = custObj.Id > 0;
                        var customerPostResult = await customerBuildHelper.PostQuickAddCustomer(isEdit,customerExists, customer, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        if (!string.IsNullOrEmpty(customerPostResult.Result))
                        {
                            custObj.Id = Convert.ToInt64(customerPostResult.Result);
                            custObj.AllowBilling = true;
                            temp.Customer = custObj;
                            await customerRepositry.SaveQuickAddCustomerAsync(custObj, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (unicodeCustObj != null && unicodeCustObj.HasValue)
                            {
                                await customerRepositry.SaveUnicodeCustomerLocalAsync(custObj, unicodeCustObj, Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            }
                            Model.SetToastMessage(Resources.Customer_Saved_Successfully);
                        }
                        else
                        {
                            if (customerPostResult.HasError && !string.IsNullOrEmpty(customerPostResult.InternalException.Message))
                            {
                                Model.SetAlertToastMessage(customerPostResult.InternalException.Message);
                            }
                            else
                            {
                                Model.SetAlertToastMessage(Resources.Customer_Post_Error_Message);
                            }
                        }
                        finalResult = true;
                    }
                }
                else
                {
                    finalResult = true;
                }
                CustomerResultObject = temp;
            }
            else
            {
                Model.EnableVirtualKeyBoard();
                finalResult = false;
            }
            return finalResult;
        }

        /// <summary>
        /// Unlike the customer dialog, invalid input is not retried and simply returns false.
        /// </summary>
        private async Task<bool> VerticalAddDialog(AddVerticalItemViewModel verticalViewModel, Core.Extension.CustomerBase customerBase, ViewModelBase<CustomerBase> viewModel)
        {
            if (ShowWindowHelper.ShowDialog(Resources.PaymentsExtension_Add + " " + verticalViewModel.Header, new AddVerticalItemView(verticalViewModel), 650, 300, 650, 300, SizeToContent.WidthAndHeight, ResizeMode.NoResize, true, true, false) == DialogResult.OK)
            {
                if (customerBase.AreParametersOk())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Vertical tags map to VerticalBase. Other tag names map through SearchOption, and any
        /// unmapped option falls back to ProductType.
        /// </summary>
        private void SetSearchModeule(SmartSearch smartSearch)
        {
            if (smartSearch.IsVerticalBase)
            {
                CurrentSearchModule = SearchModule.VerticalBase;
            }
            else
            {
                switch (Core.Helpers.EnumHelper.ParseEnum<SearchOption>(smartSearch.Name))
                {
                    case SearchOption.Customer:
                        CurrentSearchModule = SearchModule.Customer;
                        break;
                    case SearchOption.ItemName:
                        CurrentSearchModule = SearchModule.ProductType;
                        break;
                    case SearchOption.Favorite:
                        CurrentSearchModule = SearchModule.Favorite;
                        break;
                    case SearchOption.Category:
                        CurrentSearchModule = SearchModule.Category;
                        break;
                    case SearchOption.ItemCode:
                        CurrentSearchModule = SearchModule.ProductTypeWithCode;
                        break;
                    case SearchOption.EditCustomer:
                        CurrentSearchModule = SearchModule.EditCustomer;
                        break;
                    case SearchOption.SalesPerson:
                        CurrentSearchModule = SearchModule.SalesPerson;
                        break;
                    default:
                        CurrentSearchModule = SearchModule.ProductType;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns null when there is no extension or it is not an ICustomerWPFExtension. Callers
        /// then skip the dialog.
        /// </summary>
        private ViewModelBase<CustomerBase> GetContent(CustomerBase item, ExtensionViewModel extension)
        {
            return (extension?.Model as ICustomerWPFExtension)?.GetEditViewModel(item);
        }

        public void GotFocus()
        {
            if (Model.IsSessionAvialble)
            {
                DialogResult dialogResult = AlertHelper.OpenSessionMessage();
                if (dialogResult == DialogResult.Yes)
                {
                    Model.InvokeSessionCreation();
                }
            }
            else
            {
                Log.Info("Inside GotFocus", MethodBase.GetCurrentMethod(), "");
                // Focus events are ignored while an item bind is running.
                if (Model.BillGridViewModel.IsBindItemRunning) return;
                Log.Info("GotFocus exec started", MethodBase.GetCurrentMethod(), "");

                if (Model.BillGridViewModel.SelectedBillItem != null)
                {
                    Model.BillGridViewModel.SelectedBillItem = null;
                }

                // An automatically hidden keyboard is brought back when the screen needs one,
                // before the popup height is recomputed.
                if (Model.IsKeyboardHiddenAutomatically)
                {
                    Model.HasVirtualKeypad = Model.IsVirtualKeyBoardRequired;
                    Model.HasVirtualKeypadVisibility = Model.HasVirtualKeypad.ToVisibility();
                }
                PopupHeight = Model.HasVirtualKeypad && Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch ? 180 : 400;
                Model.IsProductSelected = false;
                Log.Info("GotFocus Completed", MethodBase.GetCurrentMethod(), "");
            }
        }

        /// <summary>
        /// Scan-only PI carts get "EmptyTemplate" for both product modules. Otherwise the module
        /// picks the template. For product modules the touch view uses "NullTemplate", except for
        /// Favorite, and the "DISPS" flag chooses between the alias and stock templates.
        /// </summary>
        private void ToSetSearchTemplate(SearchModule searchModule)
        {
            if (isScanOnly && Model.CartSegment.CartType == CartType.PI && (searchModule == SearchModule.ProductType || searchModule == SearchModule.ProductTypeWithCode))
            {
                SearchViewTemplateName = "EmptyTemplate";
                return;
            }

            switch (searchModule)
            {
                case SearchModule.ProductType:
                case SearchModule.ProductTypeWithCode:
                case SearchModule.SpotlightSearchWithCode:
                case SearchModule.EmptyArray:
                case SearchModule.Favorite:
                    SearchViewTemplateName = (Model.IsTouchView && searchModule != SearchModule.Favorite) ? "NullTemplate"
                     : AppSettings.WebReporter.GetConfigBoolValues("DISPS") ? (AppSettings.WebReporter.CurrentVertical.ShowAliasInLOV ? "ProductTemplateWithAlias" : "ProductTemplateWithStock") : AppSettings.WebReporter.AppType.ProductSerachTemplateName;
                    return;

                case SearchModule.Customer:
                case SearchModule.EditCustomer:
                    SearchViewTemplateName = GetCustomerSearchTemplate();
                    return;

                case SearchModule.SalesPerson:
                    SearchViewTemplateName = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? "SalesManTemplate" : "SalesManTemplateWithCode";
                    return;

                case SearchModule.AddCustomer:
                case SearchModule.HashtagSearchType:
                    SearchViewTemplateName = "ShortcutTemplate";
                    return;

                case SearchModule.AddVerticalItem:
                case SearchModule.VerticalBase:
                    SearchViewTemplateName = "VerticalDoctorTemplate";
                    return;

                case SearchModule.Default:
                case SearchModule.Category:
                default:
                    SearchViewTemplateName = "DefaultTemplate";
                    return;
            }
        }

        /// <summary>
        /// | is a non-short-circuit OR on bools and gives the same answer here. The first matching
        /// option wins, in this order: area/rep with address, area/rep, alias, address. For
        /// example, with area/rep off and both alias and address on, the alias template is used.
        /// Third-party logins keep the plain spotlight name.
        /// </summary>
        public string GetCustomerSearchTemplate(bool isSpotLightSearch = false)
        {
            string customerTemplateName;
            if (Model.IsSpotlightSearch | isSpotLightSearch)
            {
                customerTemplateName = "Spotlight" + AppSettings.WebReporter.AppType.CustomerSerachTemplateName;
                if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                {
                    return customerTemplateName;
                }
                if (AppSettings.WebReporter.CurrentVertical.DisplayCustomerRepAreaInLov && AppSettings.WebReporter.ConfigurationFactory.ShowAddressInSearchLov)
                {
                    customerTemplateName = "SpotlightCustomerTemplateWithAreaRepAddr";
                }
                else if (AppSettings.WebReporter.CurrentVertical.DisplayCustomerRepAreaInLov)
                {
                    customerTemplateName = "SpotlightCustomerTemplateWithAreaRep";
                }
                else if (AppSettings.WebReporter.ConfigurationFactory.CustomerAliasSearch)
                {
                    customerTemplateName = "SpotlightCustomerTemplateWithAlias";
                }
                else if (AppSettings.WebReporter.ConfigurationFactory.ShowAddressInSearchLov)
                {
                    customerTemplateName = "SpotlightCustomerTemplateWithAddress";
                }
            }
            else
            {
                customerTemplateName = AppSettings.WebReporter.AppType.CustomerSerachTemplateName;
                if (AppSettings.WebReporter.CurrentVertical.DisplayCustomerRepAreaInLov && AppSettings.WebReporter.ConfigurationFactory.ShowAddressInSearchLov)
                {
                    customerTemplateName = "CustomerTemplateWithAreaRepAddr";
                }
                else if (AppSettings.WebReporter.CurrentVertical.DisplayCustomerRepAreaInLov)
                {
                    customerTemplateName = "CustomerTemplateWithAreaRep";
                }
                else if (AppSettings.WebReporter.ConfigurationFactory.CustomerAliasSearch)
                {
                    customerTemplateName = "CustomerTemplateWithAlias";
                }
                else if (AppSettings.WebReporter.ConfigurationFactory.ShowAddressInSearchLov)
                {
                    customerTemplateName = "CustomerTemplateWithAddress";
                }
            }

            return customerTemplateName;
        }

        /// <summary>
        /// Uses the same rule as the non-touch product branch of ToSetSearchTemplate, with no
        /// touch-view or scan-only handling.
        /// </summary>
        public string GetItemSearchTemplate()
        {
            string customerTemplateName = AppSettings.WebReporter.GetConfigBoolValues("DISPS") ? (AppSettings.WebReporter.CurrentVertical.ShowAliasInLOV ? "ProductTemplateWithAlias" : "ProductTemplateWithStock") : AppSettings.WebReporter.AppType.ProductSerachTemplateName;
            return customerTemplateName;
        }

        #endregion
        /// <summary>
        /// The "@" list never offers Category, DeliveryAddress, Customer or EditCustomer, because
        /// the last filter removes three of them in every case. Third-party logins also lose
        /// SalesPerson.
        /// </summary>
        private IEnumerable GetFilterSearchTypes()
        {
            List<SmartSearch> searchResult = new List<SmartSearch>();
            if (!Model.IsTouchView && Model.CartSegment.CartType != CartType.VSG)
            {
                searchResult = SmartSearches.Where(i => i.Name != "Category").ToList();
            }
            else
            {
                searchResult = SmartSearches.Where(i => i.Name != "Category" && i.Name != "EditCustomer").ToList();
            }

            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                searchResult = searchResult.Where(i => i.Name != "DeliveryAddress" && i.Name != "SalesPerson").ToList();
            }

            searchResult = searchResult.Where(i => i.Name != "DeliveryAddress" && i.Name != "Customer" && i.Name != "EditCustomer").ToList();
            return searchResult;
        }
    }

    #endregion
}
