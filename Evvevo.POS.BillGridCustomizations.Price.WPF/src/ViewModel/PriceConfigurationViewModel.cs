/*
 * Backs the price editor. It holds the entered price as text, checks each change against MRP,
 * cost, minimum selling price, per-unit discounts and child-item rules, and writes EditedPrice
 * back to the product only when every check passes. Validity flows through
 * IsInternalValidParameters, which mirrors onto the model's IsValidParameters and clears the
 * message when true. The constructor records the starting price so that a later change can be
 * flagged as a price edit. When a unit conversion is selected, it scales MRP, cost and minimum
 * price to that unit.
 */
using Evvevo.POS.BillGridCustomizations.Price.Model;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Evvevo.POS.BillGridCustomizations.Price.WPF.ViewModel
{
    public class PriceConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>
    {
        private string uiPrice;
        /// <summary>
        /// The EditedPrice at construction; UIPrice compares accepted input against it to decide
        /// whether to flag a price edit.
        /// </summary>
        private double dafaultValue;
        private string validationMessage;
        private string uiPriceContent;
        private int decimalPlaces;
        private bool isInternalValidParameters;
        private Visibility isValidMessage;

        public PriceConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null) : base(model)
        {
            var Product = (model as PriceCustomization).Product as Product;
            // Falls back to 2 decimal places when ConfigurationFactory or its RoundOffValue is
            // null.
            DecimalPlaces = (AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue) ?? 2;
            this.uiPrice = ((model as PriceCustomization).Product as Product) == null ? null : ((model as PriceCustomization).Product as Product).EditedPrice.RoundedString();
            this.dafaultValue = ((model as PriceCustomization).Product as Product).EditedPrice;
            // Assigned through the property so the model's flag is written back and, when true,
            // any message is cleared.
            IsInternalValidParameters = (model as PriceCustomization).IsValidParameters;
            // With a selected conversion, values are per converted unit: Mrp 10 and
            // ConversionFactor 12 give an MRP of 120 after rounding.
            this.MRP = Product.SelectedConversion == null ? Product.Mrp : (Product.Mrp * Product.ConversionFactor).RoundedDouble();
            this.COST = Product.SelectedConversion == null ? Product.Cost : (Product.Cost * Product.ConversionFactor).RoundedDouble();
            this.MinimumSellingPrice = Product.SelectedConversion == null ? Product.MinSellingPrice : (Product.MinSellingPrice * Product.ConversionFactor).RoundedDouble();
            this.UiPriceContent = $"{Resources.Price}" + $" ({ConfigFileResolver.ConfigInfo.Currency})";
        }

        public double zeroValue { get; set; } = 0;

        public double MRP { get; set; } = 0;

        public double COST { get; set; } = 0;

        public double MinimumSellingPrice { get; set; } = 0;

        public int DecimalPlaces
        {
            get => decimalPlaces;
            set { decimalPlaces = value; this.OnPropertyChanged(nameof(DecimalPlaces)); }
        }

        public string UiPriceContent
        {
            get => this.uiPriceContent;
            set { this.uiPriceContent = value; this.OnPropertyChanged(nameof(UiPriceContent)); }
        }

        public string ValidationMessage
        {
            get => this.validationMessage;
            set { this.validationMessage = value; this.OnPropertyChanged(nameof(ValidationMessage)); }
        }

        public Visibility IsValidMessage
        {
            get => this.isValidMessage;
            set { this.isValidMessage = value; this.OnPropertyChanged(nameof(IsValidMessage)); }
        }

        /// <summary>
        /// Only a true value hides the message; false leaves the current message and visibility for
        /// the caller to set.
        /// </summary>
        public bool IsInternalValidParameters
        {
            get => this.isInternalValidParameters;
            set
            {
                this.isInternalValidParameters = value;
                if (value)
                {
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = string.Empty;
                }

                (this.Model as PriceCustomization).IsValidParameters = value;
            }
        }

        /// <summary>
        /// Empty text and a lone "." are kept so typing can continue but marked invalid. Text
        /// containing "-", more than one dot or failing the digit check is not stored at all.
        /// </summary>
        public string UIPrice
        {
            get => this.uiPrice;
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.uiPrice = value;
                    this.IsInternalValidParameters = false;
                }
                else if (value == ".")
                {
                    this.uiPrice = value;
                    this.IsInternalValidParameters = false;
                }
                else if ((!value.Contains("-") && value.Count(x => x == '.') <= 1) && StringHelper.CheckDigits(value))
                {
                    this.uiPrice = value;
                    var enteredPrice = DoubleHelper.ConvertDouble(value);
                    // The checks are evaluated in order and the first failing one sets the
                    // message. Child items skip the MRP and cost comparisons.
                    if (AppSettings.WebReporter.ConfigurationFactory.RateEditAllowMrpValidation && (Model.Product as Product).PreparationStatus != "Child" && enteredPrice > MRP)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Resources.Extension_Price_MRP;
                    }
                    else if (AppSettings.WebReporter.ConfigurationFactory.SellingRateShouldNotBeLessThanPurchasePrice && (Model.Product as Product).PreparationStatus != "Child" && enteredPrice < (Model.Product as Product).Cost)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Resources.Extension_Purchase;
                    }
                    else if (AppSettings.WebReporter.ConfigurationFactory.SellingRateShouldNotBeLessThanLandingCost && (Model.Product as Product).PreparationStatus != "Child" && enteredPrice < (Model.Product as Product).Cost)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Resources.Extension_Landing_Cost;
                    }
                    else if ((Model.Product as Product).ValidateMinSellingPrice == 1 && this.MinimumSellingPrice > 0 && enteredPrice < this.MinimumSellingPrice)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Resources.Extension_Selling_Price;
                    }
                    else if ((Model.Product as Product).ItemDiscountAmount / (Model.Product as Product).Quantity > enteredPrice)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Resources.Extension_Discount_Amount;
                    }
                    else if ((Model.Product as Product).SpecialOfferItemDiscountAmount > 0 && (Model.Product as Product).SpecialOfferItemDiscountAmount / (Model.Product as Product).Quantity > enteredPrice)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Resources.Extension_Offer_Disc_Amount;
                    }
                    else if ((Model.Product as Product).PreparationStatus == "Child" && enteredPrice == 0)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Resources.Extension_SellingPrice_Child_nonZero;
                    }
                    else
                    {
                        // Only this branch writes EditedPrice. IsPriceEditApplied is set when the
                        // value differs from the starting price and is never reset here; a default
                        // of 50 with an input of "50.0" writes 50 but leaves the flag untouched.
                        if (enteredPrice >= 0)
                        {
                            this.IsInternalValidParameters = true;
                            if (DoubleHelper.ConvertDouble(value) != this.dafaultValue)
                            {
                                (Model.Product as Product).IsPriceEditApplied = true;
                            }
                            (Model.Product as Product).EditedPrice = DoubleHelper.ConvertDouble(value);
                        }
                    }
                }
                // Raised on every path, including rejected text, so a bound view re-reads the
                // stored value.
                this.OnPropertyChanged(nameof(UIPrice));
            }

        }
    }
}
