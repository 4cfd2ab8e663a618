/*
 * Edits the per-unit special-offer discount of one product in the bill grid, as an amount or a
 * percentage. The constructor loads the product's current discount, opens in amount mode, shows
 * the mode options that configuration allows, computes the percentage cap, and then re-validates
 * the loaded text. Every entry goes through the UIDiscount setter, which checks it against the cap
 * and, when it is valid, writes it to the product. Its verdict flows through
 * IsInternalValidParameters to the model's IsValidParameters. Switching mode re-runs that setter,
 * so the current text is judged under the new mode.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Windows;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using System.Linq;
using Evvevo.POS.BillGridCustomizations.MSplOffer.Model;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using DiscountMode = Evvevo.POS.Core.Domain.Models.DiscountMode;
using CartType = Evvevo.POS.Core.Domain.Models.CartType;

namespace Evvevo.POS.BillGridCustomizations.MSplOffer.WPF.ViewModel
{
    class MSplOfferConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
       
        private string uiDiscount;
        
        private double dafaultValue; 

        /// <summary>
        /// Cap in percent. It stays 0 until the constructor's last steps, so validations run
        /// earlier in the constructor reject any positive amount.
        /// </summary>
        private double maxDisCount = 0;

        private string validationMessage;

        private int decimalPlaces;

        private bool isInternalValidParameters = false;

        private bool isPercentage;

        private DiscountMode billDiscountMode;

        private string billDiscountModeContent;

        private bool isAmount;

        private bool showPercentageOption = false;

        private bool showAmountOption = false;

        public double zeroValue { get; set; } = 0;

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged(nameof(DecimalPlaces));
            }
        }

        public string ValidationMessage
        {
            get { return validationMessage; }
            set
            {
                validationMessage = value;
                OnPropertyChanged(nameof(ValidationMessage));
            }
        }

        private Visibility isValidMessage;
        public Visibility IsValidMessage
        {
            get { return isValidMessage; }
            set
            {
                isValidMessage = value;
                OnPropertyChanged(nameof(IsValidMessage));
            }
        }

        /// <summary>
        /// Raises no change notification of its own. True also hides and clears the message, while
        /// false leaves the message as the failing check set it.
        /// </summary>
        public bool IsInternalValidParameters
        {
            get { return isInternalValidParameters; }
            set
            {
                isInternalValidParameters = value;
                if(value)
                {
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = string.Empty;
                }
                ((MSplOfferCustomization)Model).IsValidParameters = value;
            }
        }

        public string BillDiscountModeContent
        {
            get { return billDiscountModeContent; }
            set
            {
                billDiscountModeContent = value;
                OnPropertyChanged(nameof(BillDiscountModeContent));
            }
        }

        /// <summary>
        /// Setting false leaves BillDiscountMode as it was; only true switches mode and symbol.
        /// Either way the current text is re-validated.
        /// </summary>
        public bool IsPercentage
        {
            get { return isPercentage; }
            set
            {
                isPercentage = value;
                if (value)
                {
                    BillDiscountMode = DiscountMode.Percentage;
                    BillDiscountModeContent = "%";
                }
                OnPropertyChanged(nameof(IsPercentage));
                UIDiscount = uiDiscount;
            }
        }

        /// <summary>
        /// Mirrors the mode onto the product as the enum's name, e.g. "Percentage" or "Amount".
        /// </summary>
        public DiscountMode BillDiscountMode
        { get { return billDiscountMode; }
             set { billDiscountMode = value;
                (Model.Product as Product).DiscountMode = value.ToString();
                OnPropertyChanged(nameof(BillDiscountMode));
            }
        }

        public bool IsAmount
        {
            get { return isAmount; }
            set
            {
                isAmount = value;
                if (value)
                {
                    BillDiscountMode = DiscountMode.Amount;
                    BillDiscountModeContent = ConfigFileResolver.ConfigInfo.Currency;
                }
                OnPropertyChanged(nameof(IsAmount));
                UIDiscount = uiDiscount;
            }
        }

        /// <summary>
        /// The single path by which typed text reaches the product. Only text that passes every
        /// check updates SpecialOfferItemDiscountAmountPerVolume, stored as the raw number in
        /// either mode.
        /// </summary>
        public string UIDiscount
        {
            get { return uiDiscount; }
            set
            {
                // Empty text or a lone dot is kept so the user can keep typing, but it marks the
                // entry invalid without touching the product.
                if (string.IsNullOrEmpty(value))
                {
                    uiDiscount = value;
                    IsInternalValidParameters = false;
                }
                else if (value == ".")
                {
                    uiDiscount = value;
                    IsInternalValidParameters = false;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && StringHelper.CheckDigits(value))
                {

                    // Text with a minus sign, more than one dot, or failing CheckDigits never
                    // reaches here; it leaves the stored text and validity unchanged.
                    uiDiscount = value;
                    var dollarDisountValue = DoubleHelper.ConvertDouble(value);
                    var productTemp = (Model.Product as Product);
                    // Per-unit price times the cap; a TotalVolume of zero or less counts as 1.
                    // E.g. Total 50, TotalVolume 5 and cap 20 give 10 * 20 / 100 = 2, so 2.5 in
                    // amount mode is rejected.
                    var dollarMaxDiscountValue = (productTemp.Total / (productTemp.TotalVolume > 0 ? productTemp.TotalVolume : 1) * maxDisCount / 100);
                    if (IsPercentage && dollarDisountValue > maxDisCount)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Core.Properties.Resources.Max + ": " + maxDisCount.ToString() + "%)";
                    }
                    else if (IsAmount && dollarDisountValue > dollarMaxDiscountValue)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Core.Properties.Resources.Max + ": " + DoubleHelper.RoundedStringWithCurrency(dollarMaxDiscountValue);
                    }
                    else if (dollarDisountValue >= 0)
                    {
                        uiDiscount = value;
                        (Model.Product as Product).SpecialOfferItemDiscountAmountPerVolume = DoubleHelper.ConvertDouble(value);                        
                        IsInternalValidParameters = true;
                    }
                }
                // Raised on every path, so listeners are notified even when the text was rejected
                // and the old value kept.
                OnPropertyChanged(nameof(UIDiscount));
            }
        }

        public bool ShowPercentageOption
        {
            get { return showPercentageOption; }
            set
            {
                showPercentageOption = value;
                OnPropertyChanged(nameof(ShowPercentageOption));
            }
        }

        public bool ShowAmountOption
        {
            get { return showAmountOption; }
            set
            {
                showAmountOption = value;
                OnPropertyChanged(nameof(ShowAmountOption));
            }
        }

        System.Windows.Input.ICommand IBillGridCustomizationViewModel.ShortcutCommand => new RelayCommand<string>(SwitchDiscountType);

        public MSplOfferConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null)
                : base(model)
        {
            // Falls back to 2 places when there is no configuration factory.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2;
            // Amount is set here, before the flags, so IsPercentage below is false and IsAmount
            // true. The editor therefore always opens in amount mode, whatever mode the product
            // stored.
            BillDiscountMode = DiscountMode.Amount;
            var product = Model.Product as Product;
            // Assigned to the field, bypassing validation; the setter runs that follow check it.
            uiDiscount = product == null ? null : DoubleHelper.RoundedString(product.SpecialOfferItemDiscountAmountPerVolume);
            dafaultValue = (Model.Product as Product).SpecialOfferItemDiscountAmountPerVolume;
            IsPercentage = (BillDiscountMode == DiscountMode.Percentage); ;
            IsAmount = (BillDiscountMode == DiscountMode.Amount);
            // AllowedItemDiscountMode 0 shows both options, 1 only percentage, 2 only amount.
            ShowPercentageOption = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 1 || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 0;
            ShowAmountOption = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 2 || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 0;
            maxDisCount = GetMaxDiscountPercentage();
            // Needed last: the setter runs triggered by IsPercentage and IsAmount used a cap of 0,
            // so this pass sets the real validity and message.
            UIDiscount = uiDiscount;
         }

        /// <summary>
        /// Takes the smaller of the user's limit and the product's MaxItemDiscountPercentage. The
        /// user limit is read under ORDER_MAXDISC for sales-order carts and MAXDISC otherwise, with
        /// 100 passed as the default. E.g. user 30 and product 25 give 25.
        /// </summary>
        private double GetMaxDiscountPercentage()
        {
            double maxDiscountPercentage = 100;

            double maxAmount = Model.CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetUserDoubleValues(maxDiscountPercentage, "ORDER_MAXDISC") : AppSettings.WebReporter.GetUserDoubleValues(maxDiscountPercentage, "MAXDISC");
            if (maxAmount < (Model.Product as Product).MaxItemDiscountPercentage)
            {
                maxDiscountPercentage = maxAmount;
            }
            else
            {
                maxDiscountPercentage = (Model.Product as Product).MaxItemDiscountPercentage;
            }

            return maxDiscountPercentage;
        }

        /// <summary>
        /// Only the exact string "Amount" picks amount mode; anything else, null included, picks
        /// percentage. The new mode is set true first and the old one false second, so the final
        /// re-validation runs with consistent flags.
        /// </summary>
        private void SwitchDiscountType(string value)
        {
            if (value == "Amount")
            {
                IsAmount = true;
                IsPercentage = false;
            }
            else
            {
                IsPercentage = true;
                IsAmount = false;
            }
        }
    }
}
