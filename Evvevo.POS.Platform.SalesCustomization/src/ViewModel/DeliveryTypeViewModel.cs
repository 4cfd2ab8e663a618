/*
 * Backs a delivery dialog for the current cart, where the user picks a delivery type, date, time
 * and shipping address. The constructor reads app settings and config flags to decide which
 * sections show, loads the delivery types once, and writes a default HomeDeliveryAttribute onto
 * the cart. Setting DeliveryAddresses feeds DeliveryAddressesFiltered, whose setter recomputes the
 * address-panel visibility flags; the filter text and the customer-address toggle re-run the
 * filtering. Adding or editing an address swaps a DeliveryAddressEditView into AddNewContent, and
 * SaveValidation merges the result back into the list. OK runs OnDeliveryConfirmation, which
 * validates the date and time, rewrites the cart's delivery attribute and hands the chosen address
 * to the client bridge.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public class DeliveryTypeViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        #region Properties
        private TimeSpan selectedTime;
        bool showDeliveryType;
        System.Windows.Visibility showDeliveryTypeVisibility;
        bool showDeliveryDate;
        System.Windows.Visibility showDeliveryDateVisibility;
        bool showDeliveryTime;
        System.Windows.Visibility showDeliveryTimeVisibility;
        DateTime selectedDate;
        IEnumerable<HomeDeliveryType> deliveryTypes;
        HomeDeliveryType selectedDeliveryType;
        /// <summary>
        /// Holds the delivery type as of the last confirmation; CancelValidate restores
        /// SelectedDeliveryType from it.
        /// </summary>
        HomeDeliveryType selectedDeliveryAttribute;
        ICommand okCommand;
        ICommand addAddressCommand;
        ICommand cancelButtonCommand;
        ICommand resetButtonCommand;
        DateTime currentDate;
        /// <summary>
        /// The full address list; deliveryAddressesFiltered is the view of it after the text filter
        /// and the customer-address toggle are applied.
        /// </summary>
        List<DeliveryAddress> deliveryAddresses;
        DeliveryAddress selectedDeliveryAddress;
        System.Windows.Visibility deliveryAddressesVisibility;
        System.Windows.Visibility noAddressesVisiblity;
        System.Windows.Visibility showAddressesVisiblity;
        string deliveryAddressFilter;
        List<DeliveryAddress> deliveryAddressesFiltered;
        System.Windows.Visibility deliveryAddressFilterVisibility;
        System.Windows.Visibility addAddressButtonVisiblity;
        System.Windows.Visibility customerAddressSelectorVisibility;
        bool useCustomerAddressAsShippingAddress;
        DeliveryAddress customerDeliveryAddress;
        public long shippingAddressListBoxHeight;
        System.Windows.Visibility noAddressesFoundVisiblity;
        double deliveryPopupHeight;
        private Thickness deliveryTypeScrollMargin;
        private DeliveryAddress selectedDeliveryAddressDetails;
        private object model;
        private object addNewcontent;
        public ICommand viewOtherAddressCommand;
        private Visibility showDeliveryEdit;
        private Visibility showDeliveryAddressOption;
        public ICommand OkCommand
        {
            // The OK button is enabled through CanValidate, so while the edit pane is open it
            // stays disabled until the address editor's validation passes.
            get { return okCommand ?? (okCommand = new RelayCommand<Window>(OnDeliveryConfirmation, CanValidate)); }
        }

        public ICommand AddAddressCommand
        {
            get { return addAddressCommand ?? (addAddressCommand = new RelayCommand(OnAddAddress)); }
        }

        public ICommand ViewOtherAddressCommand
        {
            get { return viewOtherAddressCommand ?? (viewOtherAddressCommand = new RelayCommand(ViewOtherAddress)); }
        }

        public ICommand CancelButtonCommand
        {
            get { return cancelButtonCommand ?? (cancelButtonCommand = new RelayCommand<Window>(CancelValidate)); }
        }

        public ICommand ResetButtonCommand
        {
            get { return resetButtonCommand ?? (resetButtonCommand = new RelayCommand<Window>(ResetDeliveryBill)); }
        }
        public ICommand EditAddressCommand
        {
            // A new command is built on every read, unlike the cached commands above.
            get { return new RelayCommand<DeliveryAddress>(OnEditAddress); }
        }

        public DeliveryAddressEditViewModel DeliveryAddressEditViewModel { get; set; }

        public object Model
        {
            get
            {
                return model;
            }

            set
            {
                model = value;
                OnPropertyChanged("Model");
            }
        }
        /// <summary>
        /// Private auto-property that backs IsSaveEnable; the constructor sets it to true.
        /// </summary>
        private bool isSaveEnable { get; set; }
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                OnPropertyChanged("IsSaveEnable");
            }
        }
        private Visibility fulfillmentVisibility;

        public Thickness DeliveryTypeScrollMargin
        {
            get
            {
                return deliveryTypeScrollMargin;
            }

            set
            {
                deliveryTypeScrollMargin = value;
                OnPropertyChanged("DeliveryTypeScrollMargin");
            }
        }
        private Visibility deliveryTypeBorderVisibility = Visibility.Visible;
        public Visibility DeliveryTypeBorderVisibility
        {
            get { return deliveryTypeBorderVisibility; }
            set
            {
                deliveryTypeBorderVisibility = value;
                OnPropertyChanged("DeliveryTypeBorderVisibility");
            }
        }
        public System.Windows.Visibility DeliveryAddressesVisibility
        {
            get
            {
                return deliveryAddressesVisibility;
            }
            set
            {
                deliveryAddressesVisibility = value;
                // The border shows only when both the address panel and the delivery-type section
                // are visible, so ShowDeliveryTypeVisibility must already hold its final value
                // whenever this setter runs.
                DeliveryTypeBorderVisibility = deliveryAddressesVisibility == Visibility.Visible && ShowDeliveryTypeVisibility == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
                OnPropertyChanged("DeliveryAddressesVisibility");
            }
        }

        public long ShippingAddressListBoxHeight
        {
            get
            {
                return shippingAddressListBoxHeight;
            }
            set
            {
                shippingAddressListBoxHeight = value;
                OnPropertyChanged("ShippingAddressListBoxHeight");
            }
        }
        public System.Windows.Visibility DeliveryAddressFilterVisibility
        {
            get => deliveryAddressFilterVisibility;
            set
            {
                deliveryAddressFilterVisibility = value;
                OnPropertyChanged("DeliveryAddressFilterVisibility");
            }
        }

        public string DeliveryAddressFilter
        {
            get
            {
                return deliveryAddressFilter;
            }

            set
            {
                deliveryAddressFilter = value;
                OnPropertyChanged("DeliveryAddressFilter");
                // Filtering runs on every change of the text, so each keystroke rebuilds
                // DeliveryAddressesFiltered and its visibility flags.
                ComputeDeliveryAddressesFiltered();
            }
        }
        public double DeliveryPopupHeight
        {
            get { return deliveryPopupHeight; }
            set
            {
                deliveryPopupHeight = value;
                OnPropertyChanged("DeliveryPopupHeight");
            }
        }
        public object AddNewContent
        {
            get
            {
                return addNewcontent;
            }

            set
            {
                addNewcontent = value;
                OnPropertyChanged("AddNewContent");
            }
        }

        public DeliveryAddress SelectedDeliveryAddressDetails
        {
            get
            {
                return selectedDeliveryAddressDetails;
            }

            set
            {
                selectedDeliveryAddressDetails = value;
                OnPropertyChanged("SelectedDeliveryAddressDetails");
            }
        }
        /// <summary>
        /// Rebuilds the visible address list from DeliveryAddresses, optionally puts the customer's
        /// own address at the front, and raises the change so the list box refreshes.
        /// </summary>
        void ComputeDeliveryAddressesFiltered()
        {
            if (!String.IsNullOrEmpty(deliveryAddressFilter))
            {
                // Matching serializes each address to JSON and checks for a case-insensitive
                // substring, so text in any serialized field counts, including the JSON key names;
                // for example, "main" matches an address whose street is "Main Rd".
                DeliveryAddressesFiltered = DeliveryAddresses.Where(addr =>
                {
                    string serializedAddress = JsonConvert.SerializeObject(addr);
                    return serializedAddress.ToLower().Contains(deliveryAddressFilter.ToLower());
                }).ToList();
            }
            else
            {
                // With no filter the filtered list is the same instance as DeliveryAddresses, not
                // a copy.
                DeliveryAddressesFiltered = DeliveryAddresses;
            }
            if (UseCustomerAddressAsShippingAddress && CustomerDeliveryAddress != null)
            {
                // Union puts the customer address first and drops later entries the type's
                // equality treats as the same, so the customer address always sits at index 0.
                DeliveryAddressesFiltered = (new List<DeliveryAddress>() { CustomerDeliveryAddress }).Union(DeliveryAddressesFiltered).ToList();
                // The customer address becomes the selection only when nothing is selected yet; an
                // existing choice is kept.
                if (SelectedDeliveryAddress == null)
                {
                    SelectedDeliveryAddress = CustomerDeliveryAddress;
                }
            }
            OnPropertyChanged("DeliveryAddressesFiltered");
        }
        public System.Windows.Visibility FulfillmentVisibility
        {
            get
            {
                return fulfillmentVisibility;
            }
            set
            {
                fulfillmentVisibility = value;
                OnPropertyChanged("FulfillmentVisibility");
            }
        }
        public List<DeliveryAddress> DeliveryAddressesFiltered
        {
            get => deliveryAddressesFiltered;

            set
            {
                deliveryAddressesFiltered = value;
                // Three cases. First, creating addresses is not allowed and the list is empty: the
                // panel shows with the "none found" message. Second, creation is not allowed: the
                // panel follows the app type's delivery-date setting. Otherwise, creation is
                // allowed. The value must not be null, because its Count is read.
                if (!AppSettings.WebReporter.CurrentBaseProduct.AllowToCreateDeliveryAddress && deliveryAddressesFiltered.Count == 0)
                {
                    DeliveryAddressesVisibility = System.Windows.Visibility.Visible;
                    NoAddressesVisiblity = System.Windows.Visibility.Collapsed;
                    ShowAddressesVisiblity = System.Windows.Visibility.Visible;
                    AddAddressButtonVisiblity = System.Windows.Visibility.Collapsed;
                    SelectedDeliveryAddressDetails = SelectedDeliveryAddress;
                    NoAddressesFoundVisiblity = System.Windows.Visibility.Visible;
                }
                else if (!AppSettings.WebReporter.CurrentBaseProduct.AllowToCreateDeliveryAddress)
                {
                    DeliveryAddressesVisibility = AppSettings.WebReporter.AppType.ShowDeliveryDate ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed; ;
                    NoAddressesVisiblity = BoolHelper.ToVisibility(deliveryAddressesFiltered.Count == 0);
                    ShowAddressesVisiblity = BoolHelper.ToInverseVisibility(deliveryAddressesFiltered.Count == 0);
                    NoAddressesFoundVisiblity = System.Windows.Visibility.Collapsed;
                    AddAddressButtonVisiblity = System.Windows.Visibility.Collapsed;
                    SelectedDeliveryAddressDetails = SelectedDeliveryAddress;
                }
                else
                {
                    // The panel is hidden only when no delivery type is chosen (null or Id 0) and
                    // third-party login access is on.
                    DeliveryAddressesVisibility = (((SelectedDeliveryType?.Id ?? 0) == 0 && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    NoAddressesVisiblity = BoolHelper.ToVisibility(deliveryAddressesFiltered.Count == 0);
                    ShowAddressesVisiblity = BoolHelper.ToInverseVisibility(deliveryAddressesFiltered.Count == 0);
                    // The add button shows only when at least one address exists.
                    AddAddressButtonVisiblity = BoolHelper.ToInverseVisibility(deliveryAddressesFiltered.Count == 0);
                    // The search box appears only for more than three addresses: four show it and
                    // three do not. It is always hidden under third-party login access.
                    DeliveryAddressFilterVisibility = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? System.Windows.Visibility.Collapsed : BoolHelper.ToVisibility(deliveryAddressesFiltered.Count > 3);
                    SelectedDeliveryAddressDetails = SelectedDeliveryAddress;
                    NoAddressesFoundVisiblity = System.Windows.Visibility.Collapsed;
                }
                OnPropertyChanged("DeliveryAddressesFiltered");
            }
        }

        public DeliveryAddress CustomerDeliveryAddress
        {
            get
            {
                return customerDeliveryAddress;
            }

            set
            {
                customerDeliveryAddress = value;
            }
        }

        public List<DeliveryAddress> DeliveryAddresses
        {
            get
            {
                return deliveryAddresses;
            }

            set
            {
                deliveryAddresses = value;
                // The unfiltered value is applied first so the visibility flags update at once;
                // ComputeDeliveryAddressesFiltered below then reapplies the current filter text
                // and the customer address.
                DeliveryAddressesFiltered = value;
                // Here the box's visibility is decided from the full list's count, while the
                // DeliveryAddressesFiltered setter decides it from the filtered count.
                DeliveryAddressFilterVisibility = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? System.Windows.Visibility.Collapsed : BoolHelper.ToVisibility(deliveryAddresses.Count > 3);
                OnPropertyChanged("DeliveryAddresses");
                ComputeDeliveryAddressesFiltered();
            }
        }

        public DeliveryAddress SelectedDeliveryAddress
        {
            get
            {
                return selectedDeliveryAddress;
            }

            set
            {
                selectedDeliveryAddress = value;
                OnPropertyChanged("SelectedDeliveryAddress");
            }
        }

        public bool UseCustomerAddressAsShippingAddress
        {
            get => useCustomerAddressAsShippingAddress;
            set
            {
                useCustomerAddressAsShippingAddress = value;
                OnPropertyChanged("UseCustomerAddressAsShippingAddress");
                // Toggling re-runs the filter, so the customer address is added to or dropped from
                // the front of the list at once.
                ComputeDeliveryAddressesFiltered();
            }
        }

        public System.Windows.Visibility CustomerAddressSelectorVisibility
        {
            get
            {
                return customerAddressSelectorVisibility;
            }

            set
            {
                customerAddressSelectorVisibility = value;
                OnPropertyChanged("CustomerAddressSelectorVisibility");
            }
        }

        public System.Windows.Visibility AddAddressButtonVisiblity
        {
            get
            {
                return addAddressButtonVisiblity;
            }

            set
            {
                addAddressButtonVisiblity = value;
                OnPropertyChanged("AddAddressButtonVisiblity");
            }
        }
        public System.Windows.Visibility NoAddressesVisiblity
        {
            get
            {
                return noAddressesVisiblity;
            }

            set
            {
                noAddressesVisiblity = value;
                OnPropertyChanged("NoAddressesVisiblity");
            }
        }
        public System.Windows.Visibility ShowAddressesVisiblity
        {
            get
            {
                return showAddressesVisiblity;
            }

            set
            {
                showAddressesVisiblity = value;
                OnPropertyChanged("ShowAddressesVisiblity");
            }
        }

        public System.Windows.Visibility NoAddressesFoundVisiblity
        {
            get
            {
                return noAddressesFoundVisiblity;
            }

            set
            {
                noAddressesFoundVisiblity = value;
                OnPropertyChanged("NoAddressesFoundVisiblity");
            }
        }
        public bool ShowDeliveryType
        {
            get
            {
                return showDeliveryType;
            }

            set
            {
                showDeliveryType = value;
                OnPropertyChanged("ShowDeliveryType");
            }
        }

        public System.Windows.Visibility ShowDeliveryTypeVisibility
        {
            get
            {
                return showDeliveryTypeVisibility;
            }

            set
            {
                showDeliveryTypeVisibility = value;
                OnPropertyChanged("ShowDeliveryTypeVisibility");
            }
        }
        public bool ShowDeliveryDate
        {
            get
            {
                return showDeliveryDate;
            }

            set
            {
                showDeliveryDate = value;
                OnPropertyChanged("ShowDeliveryDate");
            }
        }

        public System.Windows.Visibility ShowDeliveryDateVisibility
        {
            get
            {
                return showDeliveryDateVisibility;
            }

            set
            {
                showDeliveryDateVisibility = value;
                OnPropertyChanged("ShowDeliveryDateVisibility");
            }
        }
        public bool ShowDeliveryTime
        {
            get
            {
                return showDeliveryTime;
            }

            set
            {
                showDeliveryTime = value;
                OnPropertyChanged("ShowDeliveryTime");
            }
        }

        public System.Windows.Visibility ShowDeliveryTimeVisibility
        {
            get
            {
                return showDeliveryTimeVisibility;
            }

            set
            {
                showDeliveryTimeVisibility = value;
                OnPropertyChanged("ShowDeliveryTimeVisibility");
            }
        }
        public IEnumerable<HomeDeliveryType> DeliveryTypes
        {
            get
            {
                return deliveryTypes;
            }

            set
            {
                deliveryTypes = value;
                OnPropertyChanged("DeliveryTypes");
            }
        }

        public HomeDeliveryType SelectedDeliveryType
        {
            get
            {
                return selectedDeliveryType;
            }

            set
            {
                selectedDeliveryType = value;
                // Under third-party login access the address panel shows only for the type with Id
                // 1; without that access it always shows.
                DeliveryAddressesVisibility = (value?.Id != 1 && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess) ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                if (value?.Id == 1)
                {
                    // Choosing the type with Id 1 keeps the current address or falls back to the
                    // first address in the list (null if the list is empty).
                    SelectedDeliveryAddress = SelectedDeliveryAddress != null ? SelectedDeliveryAddress : DeliveryAddresses?.FirstOrDefault();
                }
                if (Content.CartSegment.CartType == CartType.Receiving)
                {
                    // Only receiving carts update fulfillment: it shows for the type with Id 2
                    // when package-based tracking is on. For other cart types it keeps its current
                    // value.
                    FulfillmentVisibility = (value?.Id == 2 && AppSettings.WebReporter.ConfigurationFactory.PackageBasedTracking) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                OnPropertyChanged("SelectedDeliveryType");
            }
        }

        public HomeDeliveryType SelectedDeliveryAttribute
        {
            get
            {
                return selectedDeliveryAttribute;
            }

            set
            {
                selectedDeliveryAttribute = value;
                OnPropertyChanged("SelectedDeliveryAttribute");
            }
        }

        public TimeSpan SelectedTime
        {
            get
            {
                return selectedTime;
            }

            set
            {
                selectedTime = value;
                OnPropertyChanged("SelectedTime");
            }
        }

        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }

            set
            {
                selectedDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }

        public DateTime CurrentDate
        {
            get
            {
                return currentDate;
            }
            set
            {
                currentDate = value;
                OnPropertyChanged("CurrentDate");
            }
        }
        public bool IsVirtualKeyBoardRequired { get; set; }
        public HomeDeliveryAttribute HomeDeliveryAttribute { get; set; }
        #endregion
        public DeliveryTypeViewModel(SalesCustomizationViewModel model, bool isVirtualKeyBoardRequired) : base(model, null, null)
        {
            // Backing fields are set directly, so these initial states raise no change
            // notifications.
            showDeliveryTypeVisibility = Visibility.Collapsed;
            showDeliveryDateVisibility = Visibility.Collapsed;
            showDeliveryTimeVisibility = Visibility.Collapsed;
            deliveryAddressFilterVisibility = Visibility.Collapsed;
            noAddressesFoundVisiblity = Visibility.Collapsed;
            this.showDeliveryEdit = Visibility.Collapsed;
            this.showDeliveryAddressOption = Visibility.Visible;
            this.IsSaveEnable = true;
            this.fulfillmentVisibility = System.Windows.Visibility.Collapsed;

            Model = model;
            ShowDeliveryType = AppSettings.WebReporter.GetConfigBoolValues("GB_DLVTYPE");
            ShowDeliveryTypeVisibility = BoolHelper.ToVisibility(ShowDeliveryType);

            // The date section needs three conditions: the app type shows a delivery date,
            // third-party login access is off, and the GB_HIDEDELDT flag is off.
            ShowDeliveryDate = AppSettings.WebReporter.AppType.ShowDeliveryDate
                && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                && !AppSettings.WebReporter.GetConfigBoolValues("GB_HIDEDELDT");
            ShowDeliveryDateVisibility = BoolHelper.ToVisibility(ShowDeliveryDate);

            ShowDeliveryTime = AppSettings.WebReporter.AppType.ShowDeliveryTime && !AppSettings.WebReporter.GetConfigBoolValues("GB_HIDEDELTM");
            ShowDeliveryTimeVisibility = BoolHelper.ToVisibility(ShowDeliveryTime);

            // Assigning an empty list runs the DeliveryAddresses setter, so the panel flags start
            // in the empty-list state. These flags are then overridden by the next lines.
            DeliveryAddresses = new List<DeliveryAddress>();
            SelectedDeliveryAddress = null;
            DeliveryAddressesVisibility = AppSettings.WebReporter.AppType.ShowDeliveryDate ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            DeliveryTypeBorderVisibility = BoolHelper.ToVisibility(ShowDeliveryType && AppSettings.WebReporter.AppType.ShowDeliveryDate);
            CustomerAddressSelectorVisibility = BoolHelper.ToVisibility(AppSettings.WebReporter.ConfigurationFactory.AssignCustomerInfoToShippingAddress);
            if (ShowDeliveryType)
            {
                // The async call is blocked on with .Result, so the constructor waits for the
                // delivery types. A null task gives a null response, and the list is then left
                // unset.
                OperationResult<IEnumerable<HomeDeliveryType>> response = new DeliveryTypeRepositryAccess().GetAllDeliveryTypeAsync(model.SyncEngine, System.Threading.CancellationToken.None)?.Result;
                if (response != null && !response.HasError && response.Result != null && response.Result.Count() > 0)
                {
                    var tempDeliveryTypes = new List<HomeDeliveryType>();
                    // Id 2 is moved to the front; if no type has id 2, nothing is added at
                    // the front of the list.
                    tempDeliveryTypes.AddRange(response.Result.Where(i => i.Id == 2).Take(1));
                    // The first line above adds at most one type with Id 2, and this line adds
                    // every other type in its original order. So for Ids 1, 2 and 3 the list
                    // becomes 2, 1, 3.
                    tempDeliveryTypes.AddRange(response.Result.Where(i => i.Id != 2));
                    
                    DeliveryTypes = tempDeliveryTypes;
                    if (SelectedDeliveryType == null)
                    {
                        
                        // The default is the type with Id 1 for receiving carts and Id 2
                        // otherwise; it stays null when no such type exists.
                        SelectedDeliveryType = Content.CartSegment.CartType == CartType.Receiving ? DeliveryTypes.FirstOrDefault(i => i.Id == 1) : deliveryTypes.FirstOrDefault(i => i.Id == 2);//To set Default value in Customer Delivery Type 
                    }
                }
            }
            Content = model;
            // The hour offset comes from GB_DLVTIME, with 0 as the fallback.
            int timespanHour = AppSettings.WebReporter.GetConfigIntValues(0, "GB_DLVTIME");
            IsVirtualKeyBoardRequired = isVirtualKeyBoardRequired;
            // Default date is now plus the configured hour offset and 20 minutes, e.g. 3 hours
            // from 22:30 gives 01:50 on the next day.
            SelectedDate = DateTime.Now.AddHours(timespanHour).AddMinutes(20);//To set Default value in Delivery Date
            TimeSpan timeSelected = SelectedDate.TimeOfDay;
            // The time is that moment's time of day, so 23:50 plus 20 minutes gives 00:10 on the
            // next day's date.
            SelectedTime = timeSelected;//(Minimum 20 Mins)To set Default value in Delivery Time
            CurrentDate = DateTime.Now;
            // DeliveryTime is written without zero padding, so 09:05 becomes "9 : 5". DeliveryDate
            // keeps only the date part and appends a zero midnight time. With the type section
            // hidden, the type is "None" in upper case and the id is 0.
            HomeDeliveryAttribute = new HomeDeliveryAttribute()
            {
                Id = Content.CartSegment.CartId.ToString(),
                DeliveryDate = SelectedDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00",
                DeliveryTime = $"{SelectedTime.Hours} : {SelectedTime.Minutes}",
                DeliveryType = ShowDeliveryType ? SelectedDeliveryType?.DeliveryType :StringHelper.ConvertUpper("None"),
                DeliveryId = ShowDeliveryType ? SelectedDeliveryType?.Id ?? 0 : 0
            };
            Content.CartSegment.HomeDeliveryAttribute = HomeDeliveryAttribute;
            // The popup height comes from a shared settings calculation rather than from this
            // dialog's content.
            DeliveryPopupHeight = AppSettings.WebReporter.CalculateScrollHeight();
        }
        /// <summary>
        /// The handler is async void, so any failure in the state-list fetch is not reported back
        /// to the command.
        /// </summary>
        protected async void OnAddAddress()
        {
            // Hides the add button and address options and shows the edit pane before loading, so
            // CanValidate now checks the editor.
            AddAddressButtonVisiblity = System.Windows.Visibility.Collapsed;
            ShowDeliveryEdit = System.Windows.Visibility.Visible;
            ShowDeliveryAddressOption= System.Windows.Visibility.Collapsed;
           
            var viewModelBase = new ViewModelBase<DeliveryAddress>(new DeliveryAddress());
            SalesCustomizationViewModel sale = Model as SalesCustomizationViewModel;
            OperationResult<IEnumerable<GstStateMaster>> response = await new CustomerRepositry().GetAllGstStateMasterAsync(sale.SyncEngine, System.Threading.CancellationToken.None);
            // A null original address marks this editor as creating a new address. The GST state
            // list from the repository is passed in to fill its state choices.
            this.DeliveryAddressEditViewModel = new DeliveryAddressEditViewModel(this, null, viewModelBase, IsVirtualKeyBoardRequired, response.Result);
            AddNewContent = new DeliveryAddressEditView(DeliveryAddressEditViewModel);
        }
        public async void ViewOtherAddress()
        {
            ShowDeliveryEdit = Visibility.Collapsed;
            ShowDeliveryAddressOption = Visibility.Visible;
            // Going back to the list shows the add button only if at least one address exists and
            // CustomerPermission is 1 or at least 4; for example, 2 or 3 hide it.
            AddAddressButtonVisiblity = DeliveryAddresses.Count()>0 && (AppSettings.WebReporter.ConfigurationFactory.CustomerPermission == 1 || AppSettings.WebReporter.ConfigurationFactory.CustomerPermission >= 4) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// For a null address the edit pane is shown but no editor is built, so
        /// DeliveryAddressEditViewModel keeps its previous value.
        /// </summary>
        public async void OnEditAddress(DeliveryAddress deliveryAddress)
        {
            AddAddressButtonVisiblity = System.Windows.Visibility.Collapsed;
            ShowDeliveryEdit = System.Windows.Visibility.Visible;
            ShowDeliveryAddressOption = Visibility.Collapsed;
            if (deliveryAddress != null)
            {
                // The editor works on the ToModel result, and the original list entry is passed
                // alongside it.
                var clonedAddress = deliveryAddress.ToModel();
                var viewModelBase = new ViewModelBase<DeliveryAddress>(clonedAddress);
                SalesCustomizationViewModel sale = Model as SalesCustomizationViewModel;
                var customerRepositry = new CustomerRepositry();
               
                OperationResult<IEnumerable<GstStateMaster>> response = await  customerRepositry.GetAllGstStateMasterAsync(sale.SyncEngine, System.Threading.CancellationToken.None);
                this.DeliveryAddressEditViewModel = new DeliveryAddressEditViewModel(this, deliveryAddress, viewModelBase,IsVirtualKeyBoardRequired, response.Result);
                AddNewContent = new DeliveryAddressEditView(DeliveryAddressEditViewModel);
            }
        }

        /// <summary>
        /// Applies an edited or new address to the list. With a non-null deliveryAddress its fields
        /// are overwritten from clonedAddress; with null, clonedAddress is inserted as a new entry.
        /// Either path needs the cart's customer to be a Customer, because its Id is read through
        /// an "as" cast.
        /// </summary>
        public void SaveValidation(DeliveryAddress deliveryAddress, DeliveryAddress clonedAddress)
        {
            if (deliveryAddress != null)
            {
                // IsEdited is only ever set here, never cleared, so an address stays marked once a
                // compared field has changed.
                if (!CompareDeliveryAddress(deliveryAddress, clonedAddress))
                {
                    deliveryAddress.IsEdited = true;
                }

                // SaveOldAddress is called before any field is overwritten, so it sees the values
                // from before the edit.
                deliveryAddress.SaveOldAddress();
                deliveryAddress.Address = clonedAddress.Address;
                deliveryAddress.Address1 = clonedAddress.Address1;
                deliveryAddress.DoorNo = clonedAddress.DoorNo;
                deliveryAddress.Email = clonedAddress.Email;
                deliveryAddress.LandMark = clonedAddress.LandMark;
                deliveryAddress.MailingAddress = clonedAddress.MailingAddress;
                deliveryAddress.Mobile = clonedAddress.Mobile;
                deliveryAddress.PinCode = clonedAddress.PinCode;
                deliveryAddress.Place = clonedAddress.Place;
                deliveryAddress.ShippingName = clonedAddress.ShippingName;
                deliveryAddress.Street = clonedAddress.Street;
                deliveryAddress.State = clonedAddress.State;
                // The state code is converted from State, so State must hold a value
                // Convert.ToInt32 accepts.
                deliveryAddress.ShippingStateCode = Convert.ToInt32(clonedAddress.State);
                deliveryAddress.ShippingCountryCode = clonedAddress.ShippingCountryCode;
                deliveryAddress.CustomerId = (Content.CartSegment.Customer as Customer).Id;
                SelectedDeliveryAddress = deliveryAddress;
                Content.DeliveryAddressDetails = Content.FormatDeliveryAddress(clonedAddress);
                // Reassigning a new copy of the list runs the DeliveryAddresses setter, which
                // re-filters and refreshes the visibility flags.
                DeliveryAddresses = DeliveryAddresses.ToList();
            }
            else
            {
                clonedAddress.IsAdded = true;
                clonedAddress.CustomerId = (Content.CartSegment.Customer as Customer).Id;
                var deliveryAddressDetail = DeliveryAddresses.ToList();
                // A new address goes to the front of the list, and the whole list is reassigned so
                // the setter re-filters it.
                deliveryAddressDetail.Insert(0, clonedAddress);
                DeliveryAddresses = deliveryAddressDetail;
                SelectedDeliveryAddress = clonedAddress;
            }
        }

        /// <summary>
        /// Returns true when the two addresses match on the eight joined fields, ignoring case.
        /// "Main St" and "MAIN ST" count as unchanged, and a null field joins as empty, so null and
        /// "" compare equal. Email, DoorNo, LandMark, Address1, MailingAddress and
        /// ShippingCountryCode are not compared, so edits to them alone do not set IsEdited.
        /// </summary>
        private bool CompareDeliveryAddress(DeliveryAddress deliveryAddress, DeliveryAddress clonedDeliveryAddress)
        {
            var existingAddress = String.Join("-:-", new[]
            {
                        deliveryAddress.ShippingName, deliveryAddress.Mobile, deliveryAddress.Address,
                        deliveryAddress.Street, deliveryAddress.Place, deliveryAddress.State,
                        deliveryAddress.Country, deliveryAddress.PinCode
                    });
            var modifiedAddress = String.Join("-:-", new[]
            {
                        clonedDeliveryAddress.ShippingName, clonedDeliveryAddress.Mobile, clonedDeliveryAddress.Address,
                        clonedDeliveryAddress.Street, clonedDeliveryAddress.Place, clonedDeliveryAddress.State,
                        clonedDeliveryAddress.Country, clonedDeliveryAddress.PinCode
                    });

            return String.Equals(existingAddress, modifiedAddress, StringComparison.OrdinalIgnoreCase);
        }

        public void SetVisibilityForDeliveryAddress()
        {
            // The details text is empty when no address is selected; the checks below key off that
            // text.
            Content.DeliveryAddressDetails = SelectedDeliveryAddress != null ? Content.FormatDeliveryAddress(SelectedDeliveryAddress) : string.Empty;
            Content.ShowDeliveryAddress = AppSettings.WebReporter.AppType.ShowDeliveryAddress &&
                                                     !string.IsNullOrEmpty(Content.DeliveryAddressDetails) && !string.IsNullOrWhiteSpace(Content.DeliveryAddressDetails) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            Content.ShowDeliveryAddressEditButtonVisibility = Content.ShowDeliveryAddress == Visibility.Visible
                ? System.Windows.Visibility.Visible
                : System.Windows.Visibility.Collapsed;
            // By operator precedence this reads as (no shown type or no type name, and no address
            // text) or SONOContent present. For example, with a type named but no address, the
            // remove button still shows.
            Content.ShowDeliveryRemoveButton = ((Content.ShowDeliveryType != Visibility.Visible || string.IsNullOrEmpty(Content.DeliveryTypeName)) && (string.IsNullOrEmpty(Content.DeliveryAddressDetails) || string.IsNullOrWhiteSpace(Content.DeliveryAddressDetails)) || !string.IsNullOrEmpty(Content.CartSegment.SONOContent)) ?
                                                    System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;

        }

        /// <summary>
        /// Handles OK. It snapshots the list, commits any open editor, validates the date and time,
        /// and writes the delivery attribute. It then either passes the selected address to the
        /// client bridge or resolves other pending address edits before closing. Any exception is
        /// logged and shown as a warning, and the dialog stays open.
        /// </summary>
        protected async void OnDeliveryConfirmation(Window window)
        {
            try
            {
                // Copies made with ToModel before anything changes; the discard path below
                // restores the list from them.
                var addresses = new List<DeliveryAddress>();
                foreach (DeliveryAddress addr in DeliveryAddresses)
                {
                    addresses.Add(addr.ToModel());
                }
                if (ShowDeliveryEdit == System.Windows.Visibility.Visible)
                {
                    // An open edit pane is committed first, so the address checks below see the
                    // edited values.
                    DeliveryAddressEditViewModel.SaveValidation();
                }
                // Each check runs only when its section is shown, and a failure returns early with
                // the dialog still open.
                if (ShowDeliveryDate && !DateValidation())
                {
                    AlertHelper.InvalidDateWarning();
                    return;
                }

                if (ShowDeliveryTime && !TimeValidation())
                {
                    AlertHelper.InvalidTimeWarning();
                    return;
                }

                // This attribute is built the same way as the one in the constructor, but from the
                // current selections.
                HomeDeliveryAttribute = new HomeDeliveryAttribute()
                {
                    Id = Content.CartSegment.CartId.ToString(),
                    DeliveryDate = SelectedDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + " 00:00:00",
                    DeliveryTime = $"{SelectedTime.Hours} : {SelectedTime.Minutes}",
                    DeliveryType = ShowDeliveryType ? SelectedDeliveryType?.DeliveryType : StringHelper.ConvertUpper("None"),
                    DeliveryId = ShowDeliveryType ? SelectedDeliveryType?.Id ?? 0 : 0
                };
                Content.CartSegment.HomeDeliveryAttribute = HomeDeliveryAttribute;

                var address = SelectedDeliveryAddress;
                if (address != null)
                {
                    // Counts the other addresses in the filtered list that were edited, or added
                    // and already given an Id above 0; the selected address is excluded.
                    int isEditedAddressCount = DeliveryAddressesFiltered.Where(addr => addr != address && (addr.IsEdited || (addr.IsAdded && addr.Id > 0))).Count();
                    if (isEditedAddressCount > 0)
                    {
                        AddAddressButtonVisiblity = System.Windows.Visibility.Collapsed;
                        if (AlertHelper.EditedAddressExists() == DialogResult.Yes)
                        {
                            // Yes returns, leaving the dialog open and the list untouched.
                            return;
                        }
                        else
                        {
                            // Here list is the same instance as DeliveryAddresses, so the Remove
                            // below changes it in place.
                            var list = DeliveryAddresses;
                            if (SelectedDeliveryAddress.IsAdded && SelectedDeliveryAddress.Id > 0)
                            {
                                list.Remove(SelectedDeliveryAddress);
                            }
                            else if (DeliveryAddressesFiltered.Any(addr => addr != address))
                            {
                                // When other addresses exist, the list falls back to the snapshot
                                // taken at the start, which undoes their pending edits.
                                list = addresses;
                            }
                            DeliveryAddresses = new ObservableCollection<DeliveryAddress>(list).ToList();
                            // After the reset the first address is selected, and in this branch
                            // the client bridge is not given any address.
                            SelectedDeliveryAddress = DeliveryAddresses.FirstOrDefault();
                        }
                    }
                    else
                    {
                        Content.SalesCustomizationToClientBridge.SetDeliveryAddress(address);
                    }
                }
                else
                {
                    Content.SalesCustomizationToClientBridge.SetDeliveryAddress(null);
                }

                // Records the confirmed type so that a later cancel can return to it.
                SelectedDeliveryAttribute = SelectedDeliveryType;
                dialogResultSet = false;
                Validate(window);
            }
            catch (Exception ex)
            {
                InternalException appEx = ExceptionHandler.Exception(ex, string.Empty, description: "",
                                          helpLink: "", helpLinkCaption: "",
                                          exceptionHandlerType: InternalExceptionType.Common, ErrorCode.ucBILL_PRNT_FAIL,
                                          exceptionType: ExceptionType.WARNING);
                Log.Error(appEx, System.Reflection.MethodBase.GetCurrentMethod());
                Content.ClientException(appEx, string.Empty);
            }
        }
        private async void CancelValidate(Window window)
        {
            // The previous confirmed type is restored unless the current type has Id 2.
            if (SelectedDeliveryAttribute != null && SelectedDeliveryType.Id != 2)
            {
                SelectedDeliveryType = SelectedDeliveryAttribute; //reset to Previous selection
            }
            dialogResultSet = false;
            Cancel(window);
        }

        private void ResetDeliveryBill(Window window)
        {
            if (DeliveryTypes != null)
            {
                // Resets to the first type in the list, which is the type with Id 2 when one
                // exists, because of the ordering in the constructor.
                SelectedDeliveryType = DeliveryTypes.FirstOrDefault();
            }
            Content.ClearDeliveryBill();
            dialogResultSet = false;
            Cancel(window);
        }

        /// <summary>
        /// While the edit pane is open, OK needs an existing editor whose address passes
        /// validation. A failure puts the editor's message in place; a pass clears it and hides it
        /// before deferring to the base check.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            if (showDeliveryEdit == System.Windows.Visibility.Visible)
            {
                if (DeliveryAddressEditViewModel == null)
                {
                    return false;
                }
                bool result = DeliveryAddressEditViewModel.DeliveryAddressValidation(out string message);
                if (!result)
                {
                    DeliveryAddressEditViewModel.ValidationMessage = message;
                    return false;
                }
                else
                {
                    DeliveryAddressEditViewModel.ValidationVisibility = System.Windows.Visibility.Collapsed;
                    DeliveryAddressEditViewModel.ValidationMessage = string.Empty;
                    return base.CanValidate(w);
                }
            }
            else
            {
                return base.CanValidate(w);
            }
        }

        private bool DateValidation()
        {
            if (SelectedDate != null)
            {
                // Only the date part is compared, so any time today passes and yesterday fails.
                return SelectedDate.Date >= DateTime.Now.Date;
            }
            return false;
        }

        /// <summary>
        /// A later date always passes and an earlier date fails. For today the selected hour and
        /// minute must be strictly after the current ones: at 14:05, selecting 14:05 fails and
        /// 14:06 passes.
        /// </summary>
        private bool TimeValidation()
        {
            if (SelectedTime != null)
            {
                if (SelectedDate.Date > DateTime.Now.Date)
                {
                    return true;
                }

                if (SelectedDate.Date == DateTime.Now.Date)
                {
                    // Both spans get the same 60 seconds, so seconds never affect the comparison.
                    var current = new TimeSpan(DateTime.Now.TimeOfDay.Hours, DateTime.Now.TimeOfDay.Minutes, 60);
                    var selected = new TimeSpan(SelectedTime.Hours, SelectedTime.Minutes, 60);
                    return selected > current;
                }
            }
            return false;
        }

        public System.Windows.Visibility ShowDeliveryEdit
        {
            get
            {
                return showDeliveryEdit;
            }

            set
            {
                showDeliveryEdit = value;
                OnPropertyChanged("ShowDeliveryEdit");
            }
        }
        public System.Windows.Visibility ShowDeliveryAddressOption
        {
            get
            {
                return showDeliveryAddressOption;
            }

            set
            {
                showDeliveryAddressOption = value;
                OnPropertyChanged("ShowDeliveryAddressOption");
            }
        }
    }
}
