/*
 * Edit view model for an open-item line, where the user types a price and, when the setting is on,
 * a remark. Accepted values are written straight into the Product: EditedPrice with
 * IsPriceEditApplied, and OpenItemRemarks. Validity is held in IsInternalValidParameters, which is
 * mirrored to the model's IsValidParameters. It is shown through the ValidationMessage and
 * IsValidMessage pair. RefreshInvalidParameters recomputes validity from both fields, checking
 * remarks before price. It runs after each accepted edit, and silently during construction.
 */
using System;
using System.Linq;
using System.Windows;
using Evvevo.POS.BillGridCustomizations.OpenItem.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Settings;


namespace Evvevo.POS.BillGridCustomizations.OpenItem.WPF.ViewModel
{
    public class OpenItemConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>
    {
        public double zeroValue { get; set; } = 0;

        int decimalPlaces;
        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set { decimalPlaces = value; OnPropertyChanged("DecimalPlaces"); }
        }

        string uiPrice;
        string validationMessage;
        bool isInternalValidParameters;
        string itemRemarks;



        public OpenItemConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null) : base(model)
        {
            var product = Model.Product as Product;
            // Falls back to 0 decimal places when no configuration factory is set.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            // A zero EditedPrice shows an empty box rather than "0"; for example, 12.5 shows as
            // its rounded string, while 0 shows as "".
            this.uiPrice = Model.Product as Product == null ? null : (Model.Product as Product).EditedPrice != 0 ? DoubleHelper.RoundedString((Model.Product as Product).EditedPrice)  : string.Empty;
            this.itemRemarks = (Model.Product as Product).OpenItemRemarks;
            // Passing false computes the initial validity without showing an error on a freshly
            // opened editor.
            RefreshInvalidParameters(false);
            ValidationMessage = string.Empty;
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
                OnPropertyChanged("ValidationMessage");
            }
        }

        System.Windows.Visibility isValidMessage;

        public System.Windows.Visibility IsValidMessage
        {
            get
            {
                return isValidMessage;
            }
            set
            {
                isValidMessage = value;

                OnPropertyChanged("IsValidMessage");
            }
        }

        public bool IsInternalValidParameters
        {
            get { return isInternalValidParameters; }
            // Setting true clears any message. Setting false keeps the current text, so callers
            // set their own message. Either value is copied to the model for the outer code.
            set
            {
                isInternalValidParameters = value;
                if (value)
                {
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = string.Empty;
                }
                ((OpenItemCustomization)Model).IsValidParameters = value;
                OnPropertyChanged("IsInternalValidParameters");
            }
        }

        public string UIPrice
        {
            get
            {
                return uiPrice;
            }
            set
            {
                // Empty text or a lone "." is stored but marks the input invalid without any
                // message.
                if (string.IsNullOrEmpty(value))
                {
                    uiPrice = value;
                    IsInternalValidParameters = false;
                }
                else if (value == ".")
                {
                    uiPrice = value;
                    this.IsInternalValidParameters = false;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, false, 0))
                {
                    uiPrice = value;
                    var valueConvert = DoubleHelper.ConvertDouble(value);
                    // Only a positive value reaches the product. "0" or "0.00" keeps the old
                    // EditedPrice and shows the zero-price message.
                    if (valueConvert > 0)
                    {
                        this.IsInternalValidParameters = true;
                        (Model.Product as Product).IsPriceEditApplied = true;
                        (Model.Product as Product).EditedPrice = DoubleHelper.ConvertDouble(value);
                        IsValidMessage = Visibility.Collapsed;
                        ValidationMessage = string.Empty;
                        // Runs after the price is accepted, so a missing mandatory remark can turn
                        // validity back to false.
                        RefreshInvalidParameters();
                    }
                    else
                    {
                        this.IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;

                        ValidationMessage = "Price should not be zero value";
                    }

                }
                OnPropertyChanged("UIPrice");
            }
        }

        public bool IsRemarksEnabled
        {
            get
            {
                // Read from settings on every access; false when there is no configuration
                // factory.
                return AppSettings.WebReporter.ConfigurationFactory?.AllowRemarksForOpenItem ?? false;
            }
        }

        public string ItemRemarks
        {
            get
            {
                return itemRemarks;
            }
            set
            {
                // An empty remark is first flagged invalid with the mandatory message, even when
                // remarks are disabled. The refresh then recomputes from the price, so with
                // remarks off and a positive price the line ends valid again. The product keeps
                // its previous remark in this case.
                if (string.IsNullOrEmpty(value))
                {
                    itemRemarks = value;
                    this.IsInternalValidParameters = false;
                    IsValidMessage = Visibility.Visible;
                    ValidationMessage = "Open item remarks is mandatory";
                    RefreshInvalidParameters();
                }
                else
                {
                    itemRemarks = value;
                    (Model.Product as Product).OpenItemRemarks = value;
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = string.Empty;
                    RefreshInvalidParameters();
                }
                OnPropertyChanged("ItemRemarks");
            }
        }

        /// <summary>
        /// The remarks rule wins over the price rule. For example, with remarks enabled, remark "x"
        /// and price "0", the result is invalid with the zero-price message. A false argument hides
        /// messages instead of showing them.
        /// </summary>
        private void RefreshInvalidParameters(bool setValidationMessage=true)
        {
            if (IsRemarksEnabled && string.IsNullOrEmpty(ItemRemarks))
            {
                this.IsInternalValidParameters = false;
                if (setValidationMessage)
                {
                    IsValidMessage = Visibility.Visible;
                    ValidationMessage = "Open item remarks is mandatory";
                }
                else
                {
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = string.Empty;
                }
            }
            else if (string.IsNullOrEmpty(UIPrice))
            {
                // An empty price is invalid but leaves the current message untouched.
                this.IsInternalValidParameters = false;
            }
            else if (!string.IsNullOrEmpty(UIPrice))
            {
                // Uses the same positive-value test as the UIPrice setter, so both paths agree on
                // what counts as a valid price.
                var valueConvert = DoubleHelper.ConvertDouble(UIPrice);
                if (valueConvert > 0)
                {
                    this.IsInternalValidParameters = true;
                }
                else
                {
                    this.IsInternalValidParameters = false;
                    if (setValidationMessage)
                    {
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = "Price should not be zero value";
                    }
                    else
                    {
                        IsValidMessage = Visibility.Collapsed;
                        ValidationMessage = string.Empty;
                    }
                }
            }
        }
    }

}
