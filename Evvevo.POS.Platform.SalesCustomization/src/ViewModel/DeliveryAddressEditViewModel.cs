/*
 * Backs the delivery-address editor for a sale: it edits the DeliveryAddress held by the wrapping
 * ViewModelBase and keeps the address passed to the constructor as EditDeliveryAddress. The
 * constructor fills gaps from the cart's customer, picks a GST state entry and a mailing-address
 * type, and sets layout values from settings. Mobile and ShippingStateCodes write through to
 * DeliveryAddress, so the bound object tracks the form. The CanValidate override runs
 * DeliveryAddressValidation, which checks fields in a fixed order and stops at the first failure.
 * SaveValidation passes both addresses to the DeliveryTypeViewModel, and cancelling a filled form
 * asks for confirmation first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using System.Text.RegularExpressions;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public class DeliveryAddressEditViewModel : OkCancelViewModel<ViewModelBase<DeliveryAddress>>
    {
        private ICommand okCommand;
        private ICommand cancelCommand;
        private DeliveryAddress deliveryAddress;
        private List<string> deliveryAddressTypes;
        private string validationMessage;
        private Visibility validationVisibility = Visibility.Collapsed;
        private Visibility hasVirtualKeypad = Visibility.Collapsed;
        private double maxHeightForPopup;
        private Thickness deliveryAddressScrollMargin;
        private GstStateMaster shippingStateCodes;
        private DeliveryTypeViewModel deliveryTypeViewModel;
        /// <summary>
        /// The address object handed to the constructor, kept apart from DeliveryAddress (taken
        /// from the wrapping model) and passed together with it to SaveValidation.
        /// </summary>
        private Evvevo.POS.CoreHelper.DataBase.Models.DeliveryAddress editDeliveryAddress;
        private string mobile;

        public DeliveryAddressEditViewModel(DeliveryTypeViewModel deliveryTypeViewModel, DeliveryAddress deliveryAddress, ViewModelBase<DeliveryAddress> model, bool isVirtualKeyBoardRequired, object gstStatemaster)
        : base(model, null, null, true, null, false)
        {
            EditDeliveryAddress = deliveryAddress;
            this.DeliveryTypeViewModel = deliveryTypeViewModel;
            Content = model;
            this.IsVirtualKeyBoardRequired = isVirtualKeyBoardRequired;
            this.DeliveryAddress = model.Model;
            // The customer comes from the cart of the SalesCustomizationViewModel that owns the
            // DeliveryTypeViewModel.
            var customer = (this.DeliveryTypeViewModel.Model as SalesCustomizationViewModel).CartSegment.Customer as CoreHelper.DataBase.Models.Customer;
            // Only a fresh address, with neither name nor mobile set, is prefilled from the
            // customer; an address with either field set is left as it is.
            if (DeliveryAddress.ShippingName == null && DeliveryAddress.Mobile == null)
            {
                DeliveryAddress.ShippingName = customer.Name;
                Mobile = customer.Mobile ?? string.Empty;
            }
            // The Mobile setter writes accepted values into DeliveryAddress.Mobile, so this
            // re-reads whatever was just accepted; if nothing was, the field becomes an empty
            // string.
            Mobile = DeliveryAddress != null && !string.IsNullOrEmpty(DeliveryAddress.Mobile) ? DeliveryAddress.Mobile : string.Empty;
            GstStateMaster = gstStatemaster as IEnumerable<CoreHelper.DataBase.Models.GstStateMaster>;
            // Fallback chain: the address's own state when it converts to a positive number;
            // otherwise the location's StateCode when location details exist and that code is
            // nonzero; otherwise the organization's StateCode, or 0. E.g. State null, location
            // code 0 and organization code 33 give 33; State "29" gives 29.
            var stateCode = this.deliveryAddress == null || this.deliveryAddress.State == null || Convert.ToInt32(this.deliveryAddress.State) <= 0 ?
            AppSettings.WebReporter.ConfigurationFactory?.LocationDetails != null
            && AppSettings.WebReporter.ConfigurationFactory?.LocationDetails.StateCode != 0 ?
            AppSettings.WebReporter.ConfigurationFactory?.LocationDetails?.StateCode :
            AppSettings.WebReporter.ConfigurationFactory?.Organization?.StateCode ?? 0 :
            Convert.ToInt32(this.deliveryAddress.State);
            // A code with no matching entry yields null, and the ShippingStateCodes setter then
            // clears DeliveryAddress.State; a code of 0 selects the first entry in the list.
            if (stateCode > 0)
            {
                this.ShippingStateCodes = this.GstStateMaster?.FirstOrDefault(i => i.Code == stateCode);
            }
            else
            {
                this.ShippingStateCodes = this.GstStateMaster?.FirstOrDefault();
            }
            // Union drops duplicates, so an existing type such as "Office" is not listed twice,
            // while a custom value like "Farm" is appended as a fifth choice; a null or blank
            // value is filtered out on the next line.
            var deliveryAddressTypes = new List<string>() { "Residence", "Office", "Business", "Others" }.Union(new List<string>() { DeliveryAddress.MailingAddress?.Trim() });
            DeliveryAddressTypes = deliveryAddressTypes.Where(x => !string.IsNullOrEmpty(x)).ToList();
            // An address without a type defaults to the first choice, "Residence".
            if (string.IsNullOrEmpty(DeliveryAddress.MailingAddress?.Trim()))
            {
                DeliveryAddress.MailingAddress = DeliveryAddressTypes.FirstOrDefault();
            }
            OkCaption = Resources.Done;
            this.OnPropertyChanged("DeliveryAddress");
            HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;
            MaxHeightForPopup = AppSettings.WebReporter.CalculateScrollHeight();
            // The two visibilities are always opposites, switched by ThirdPartyLoginAccess, the
            // same flag that decides which fields DeliveryAddressValidation requires.
            AddressVisibility = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Collapsed : Visibility.Visible;
            AddressEditVisibility = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Visible : Visibility.Collapsed;
        }
        public bool IsVirtualKeyBoardRequired { get; set; }
        public ICommand OkCommand
        {
            get
            {
                // Built once, with OnDeliveryConfirmation as the action and the CanValidate
                // override as the second argument.
                return okCommand ?? (okCommand = new RelayCommand<Window>(OnDeliveryConfirmation, this.CanValidate));
            }
        }
        public ICommand CancelButtonCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand<Window>(OnCancel));
            }
        }

        public Thickness DeliveryAddressScrollMargin
        {
            get
            {
                return deliveryAddressScrollMargin;
            }
            set
            {
                deliveryAddressScrollMargin = value;
                this.OnPropertyChanged("DeliveryAddressScrollMargin");
            }
        }

        public GstStateMaster ShippingStateCodes
        {
            get
            {
                return shippingStateCodes;
            }
            set
            {
                // Writes the state back as its numeric code string, or null when the selection is
                // cleared, so DeliveryAddress.State follows the selected entry.
                this.DeliveryAddress.State = value != null ? value.Code.ToString() : null;
                this.shippingStateCodes = value;
                this.OnPropertyChanged("ShippingStateCodes");
            }
        }
        public string Mobile
        {
            get
            {
                return mobile;
            }
            set
            {
                // The condition reduces to: accept when the value is empty or equals " Mobile
                // Number" ignoring case, otherwise only when it matches MobileNumberRegex.
                // Rejected input leaves both the field and DeliveryAddress.Mobile unchanged and
                // raises no notification.
                if (!(!value.Equals(" Mobile Number", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(value)) || Regex.IsMatch(value, AppSettings.WebReporter.AppType.MobileNumberRegex))
                {
                    mobile = value;
                    DeliveryAddress.Mobile = value;
                    OnPropertyChanged("Mobile");
                }
            }
        }

        public DeliveryAddress DeliveryAddress
        {
            get
            {
                return deliveryAddress;
            }
            set
            {
                deliveryAddress = value;
                this.OnPropertyChanged("DeliveryAddress");
            }
        }
        public double MaxHeightForPopup
        {
            get
            {
                return maxHeightForPopup;
            }
            set
            {
                maxHeightForPopup = value;
                this.OnPropertyChanged("MaxHeightForPopup");
            }
        }

        public IEnumerable<GstStateMaster> GstStateMaster { get; set; }
        public Visibility AddressVisibility { get; set; }
        public Visibility AddressEditVisibility { get; set; }

        public List<string> DeliveryAddressTypes
        {
            get
            {
                return deliveryAddressTypes;
            }
            set
            {
                deliveryAddressTypes = value;
                this.OnPropertyChanged("DeliveryAddressTypes");
            }
        }

        public string ValidationMessage
        {
            get
            {
                return validationMessage;
            }
            set
            {
                validationMessage = value;
                this.OnPropertyChanged("ValidationMessage");
            }
        }

        public Visibility ValidationVisibility
        {
            get
            {
                return validationVisibility;
            }
            set
            {
                validationVisibility = value;
                this.OnPropertyChanged("ValidationVisibility");
            }
        }
        public Visibility HasVirtualKeypad
        {
            get
            {
                return hasVirtualKeypad;
            }
            set
            {
                hasVirtualKeypad = value;
                this.OnPropertyChanged("HasVirtualKeypad");
            }
        }

        public Evvevo.POS.CoreHelper.DataBase.Models.DeliveryAddress EditDeliveryAddress
        {
            get
            {
                return editDeliveryAddress;
            }
            set
            {
                editDeliveryAddress = value;
                OnPropertyChanged("EditDeliveryAddress");
            }
        }

        public DeliveryTypeViewModel DeliveryTypeViewModel
        {
            get
            {
                return deliveryTypeViewModel;
            }
            set
            {
                deliveryTypeViewModel = value;
                OnPropertyChanged("DeliveryTypeViewModel");
            }
        }
        /// <summary>
        /// Checks apply only to delivery type Id 1; any other type, or no selection, passes at
        /// once. Fields are checked in a fixed order (name, mobile, door no., street, address,
        /// city, pin code), and the first failure returns its message and shows the validation
        /// area; assigning ValidationMessage is left to the caller.
        /// </summary>
        public bool DeliveryAddressValidation(out string validationMessage)
        {
            validationMessage = string.Empty;
            if (DeliveryTypeViewModel.SelectedDeliveryType?.Id != 1)
            {
                return true;
            }

            if (string.IsNullOrEmpty(this.DeliveryAddress.ShippingName?.Trim()))
            {
                validationMessage = "Name must not be empty";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            var nameRegex = new Regex("^[0-9a-zA-Z_%\\~\\\\\\{\\}\\|\\&quot;\\*\\^\\#\\-\\=\\;\\.\\$@\\?\\,\\&amp;\\+\\(\\)\\[\\]\\:\\'\\`\\/\\!\\s]+$");
            //Name
            if (!string.IsNullOrEmpty(this.DeliveryAddress.ShippingName?.Trim()) &&
                (string.IsNullOrWhiteSpace(this.DeliveryAddress.ShippingName) || !nameRegex.IsMatch(this.DeliveryAddress.ShippingName)))
            {
                validationMessage = "Name is not valid";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            if (string.IsNullOrEmpty(this.DeliveryAddress.Mobile?.Trim()))
            {
                validationMessage = "Mobile must not be empty";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            //Mobile
            var regexItem = new Regex("^\\d+$");
            // Mobile must be digits only and between ValidMobileNumberLength and 16 characters
            // long. E.g. with a minimum of 10, "98765" fails as too short and "98765 43210" fails
            // the digits-only check.
            if (!(!string.IsNullOrWhiteSpace(this.DeliveryAddress.Mobile) && this.DeliveryAddress.Mobile.Length <= 16 && this.DeliveryAddress.Mobile.Length >= AppSettings.WebReporter.AppType.ValidMobileNumberLength) || !regexItem.IsMatch(this.DeliveryAddress.Mobile))
            {
                validationMessage = "Mobile number is not valid";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }

            // Door no., street, city and pin code are required only when ThirdPartyLoginAccess is
            // off; Address is required only when it is on.
            if (string.IsNullOrEmpty(this.DeliveryAddress.DoorNo?.Trim()) && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                validationMessage = "Door no. must not be empty";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            if (string.IsNullOrEmpty(this.DeliveryAddress.Street?.Trim()) && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                validationMessage = "Street must not be empty";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            //Address 2
            var address2Regex = new Regex("^[0-9a-zA-Z_%\\~\\\\{\\}\\|\\&quot;\\*\\^\\#\\-\\=\\;\\.\\$@\\?\\,\\&amp;\\+\\(\\)\\[\\]\\:'\\`\\/\\!\\s]+$");
            // Street, reported as "Address 2", may be at most 150 characters, and the length
            // counts leading and trailing spaces because it is taken on the untrimmed value.
            if (!string.IsNullOrEmpty(this.DeliveryAddress.Street?.Trim()) &&
                (!(!string.IsNullOrWhiteSpace(this.DeliveryAddress.Street) && this.DeliveryAddress.Street.Length <= 150) || !address2Regex.IsMatch(this.DeliveryAddress.Street)))
            {
                validationMessage = "Address 2 is not valid";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            if (string.IsNullOrEmpty(this.DeliveryAddress.Address?.Trim()) && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                validationMessage = "Address must not be empty";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            //Address
            var addressRegex = new Regex("^[0-9a-zA-Z_%\\~\\\\{\\}\\|\\&quot;\\*\\^\\#\\-\\=\\;\\.\\$@\\?\\,\\&amp;\\+\\(\\)\\[\\]\\:'\\`\\/\\!\\s]+$");
            // Like the other fields, Address is only checked for format when present: at most
            // 150 characters and only the allowed character set.
            if (!string.IsNullOrEmpty(this.DeliveryAddress.Address?.Trim()) &&
                (!(!string.IsNullOrWhiteSpace(this.DeliveryAddress.Address) && this.DeliveryAddress.Address.Length <= 150) || !addressRegex.IsMatch(this.DeliveryAddress.Address)))
            {
                validationMessage = "Address is not valid";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            if (string.IsNullOrEmpty(this.DeliveryAddress.Place?.Trim()) && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                validationMessage = "City must not be empty";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            //City
            var cityRegex = new Regex("^[0-9a-zA-Z_%\\~\\\\{\\}\\|\\&quot;\\*\\^\\#\\-\\=\\;\\.\\$@\\?\\,\\&amp;\\+\\(\\)\\[\\]\\:'\\`\\/\\!\\s]+$");
            // City text is kept in Place and has the same 150-character and character-set limits
            // as the street.
            if (!string.IsNullOrEmpty(this.DeliveryAddress.Place?.Trim()) &&
                (!(!string.IsNullOrWhiteSpace(this.DeliveryAddress.Place) && this.DeliveryAddress.Place.Length <= 150) || !cityRegex.IsMatch(this.DeliveryAddress.Place)))
            {
                validationMessage = "City is not valid";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            if (string.IsNullOrEmpty(this.DeliveryAddress.PinCode?.Trim()) && !AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                validationMessage = "Pin Code must not be empty";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            //Pincode
            var pincodeRegex = new Regex("^[0-9a-zA-Z_%\\~\\\\{\\}\\|\\&quot;\\*\\^\\#\\-\\=\\;\\.\\$@\\?\\,\\&amp;\\+\\(\\)\\[\\]\\:'\\`\\/\\!\\s]+$");
            // Pin code has no length limit, only the character-set check.
            if (!string.IsNullOrEmpty(this.DeliveryAddress.PinCode?.Trim()) &&
                (string.IsNullOrWhiteSpace(this.DeliveryAddress.PinCode) || !pincodeRegex.IsMatch(this.DeliveryAddress.PinCode)))
            {
                validationMessage = "Zip Code is not valid";
                this.ValidationVisibility = Visibility.Visible;
                return false;
            }
            // Reached only when every applicable check passed; the visibility is cleared here
            // while the message is left to the caller.
            this.ValidationVisibility = Visibility.Collapsed;
            return true;
        }

        public async void OnDeliveryConfirmation(Window window)
        {
            // Hands the window to the inherited Validate; the field rules themselves sit in
            // DeliveryAddressValidation, reached through the CanValidate override.
            Validate(window);
        }
        /// <summary>
        /// Passes the original address and the edited one to DeliveryTypeViewModel.SaveValidation;
        /// does nothing while DeliveryAddress is null.
        /// </summary>
        public void SaveValidation()
        {
            if(DeliveryAddress != null)
            {
                DeliveryTypeViewModel.SaveValidation(EditDeliveryAddress, DeliveryAddress);
            }
        }
        /// <summary>
        /// Copies the outcome of DeliveryAddressValidation into ValidationMessage and
        /// ValidationVisibility, clearing both on success, and still requires the base check to
        /// pass.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            string validationMessage;
            var isValid = DeliveryAddressValidation(out validationMessage);
            if (!isValid)
            {
                this.ValidationVisibility = Visibility.Visible;
                this.ValidationMessage = validationMessage;
            }
            else
            {
                ValidationVisibility = Visibility.Collapsed;
                ValidationMessage = string.Empty;
            }
            return isValid && base.CanValidate(w);
        }

        private async void OnCancel(Window window)
        {
            // True when the six listed fields are all empty, meaning nothing was entered; such a
            // form closes without a prompt.
            bool isValid = string.IsNullOrEmpty(DeliveryAddress.ShippingName) && string.IsNullOrEmpty(DeliveryAddress.Place) && string.IsNullOrEmpty(DeliveryAddress.DoorNo) && string.IsNullOrEmpty(DeliveryAddress.Street) &&
                           string.IsNullOrEmpty(DeliveryAddress.Mobile) && string.IsNullOrEmpty(DeliveryAddress.PinCode);
            if (isValid)
            {
                Cancel(window);
            }
            else
            {
                // A partly filled form closes only when the user answers Yes; any other answer
                // keeps the dialog open.
                if (AlertHelper.ConfirmShippingAddress() == WPF.Shared.Helpers.DialogResult.Yes)
                {
                    Cancel(window);
                }
            }
        }
    }
}
