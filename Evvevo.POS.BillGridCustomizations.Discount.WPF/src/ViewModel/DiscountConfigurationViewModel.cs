/*
 * Drives the discount editor for one bill line. The constructor reads the product's stored mode
 * and value, works out the percentage cap, and then sets the mode flags; each flag setter feeds
 * the current text back through UIDiscount. UIDiscount is the central step: it checks the text,
 * compares it with the cap for the active mode, writes the percentage or the amount onto the
 * product while zeroing the other, and reports validity to the model through
 * IsInternalValidParameters. SwitchDiscountType, which the shortcut command calls, changes mode by
 * setting one flag true and the other false.
 */
using Evvevo.POS.BillGridCustomizations.Discount.Model;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.BillGridCustomizations.Discount.WPF.ViewModel
{
    public class DiscountConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        private string uiDiscount;
        private double dafaultValue = 0;
        /// <summary>
        /// Percentage cap, set once in the constructor; in amount mode it is turned into a money
        /// cap against the product total.
        /// </summary>
        private double maxDisCount = 0;
        private string validationMessage;
        private int decimalPlaces = 0;
        private string uiAmountSymbol;
        private bool isInternalValidParameters;
        private bool isPercentage;
        private DiscountMode billDiscountMode;
        private bool isAmount;
        private bool showPercentageOption;
        private bool showAmountOption;
        /// <summary>
        /// Starts as Visible, the enum's zero value, until a valid entry collapses it.
        /// </summary>
        private Visibility isValidMessage;

        public double zeroValue { get; set; } = 0.0d;
        public int DecimalPlaces
        {
            get => decimalPlaces;
            set
            {
                decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
            }
        }

        public string UIAmountSymbol
        {
            get => uiAmountSymbol;
            set
            {
                uiAmountSymbol = value;
                OnPropertyChanged("UIAmountSymbol");
            }
        }

        public string ValidationMessage
        {
            get => validationMessage;
            set
            {
                validationMessage = value;
                OnPropertyChanged("ValidationMessage");
            }
        }

        public Visibility IsValidMessage
        {
            get => isValidMessage;
            set
            {
                isValidMessage = value;
                OnPropertyChanged("IsValidMessage");
            }
        }

        /// <summary>
        /// Setting false leaves any shown message in place; either way the flag is copied to the
        /// model so the host can tell whether the entry is usable.
        /// </summary>
        public bool IsInternalValidParameters
        {
            get => isInternalValidParameters;
            set
            {
                isInternalValidParameters = value;
                if (value)
                {
                    IsValidMessage = Visibility.Collapsed;
                    ValidationMessage = string.Empty;
                }
                (Model as Model.DiscountCustomization).IsValidParameters = value;
            }
        }

        public bool IsPercentage
        {
            get => isPercentage;
            set
            {
                isPercentage = value;
                if (value)
                {
                    BillDiscountMode = DiscountMode.Percentage;
                }

                OnPropertyChanged("IsPercentage");
                // Feeding the current text back in revalidates it under the new mode. During a
                // switch both flags can be true for a moment, and the second setter's pass decides
                // the final state.
                UIDiscount = uiDiscount;
            }
        }

        public DiscountMode BillDiscountMode
        {
            get => billDiscountMode;
            set
            {
                billDiscountMode = value;
                (Model.Product as CoreHelper.DataBase.Models.Product).DiscountMode = value.ToString();
                OnPropertyChanged("BillDiscountMode");
            }
        }

        public bool IsAmount
        {
            get => isAmount;
            set
            {
                isAmount = value;
                if (value)
                {
                    BillDiscountMode = DiscountMode.Amount;
                }
                OnPropertyChanged("IsAmount");
                // For example, currency "$" gives " ($)".
                UIAmountSymbol = string.Format(" (" + ConfigFileResolver.ConfigInfo.Currency + ")");
                UIDiscount = uiDiscount;
            }
        }

        public string UIDiscount
        {
            get => uiDiscount;
            set
            {
                // Empty text or a lone dot is kept so the user can keep typing, but it is marked
                // invalid and the product is left unchanged.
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
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 &&
                    StringHelper.CheckDigits(value))
                {
                    uiDiscount = value;
                    var discountValue = value.ConvertDouble();
                    // For example, a total of 250 with a 20% cap gives an amount cap of 50.
                    var maxValue = (Model.Product as CoreHelper.DataBase.Models.Product).Total * maxDisCount / 100;

                    // Over-limit text stays in the box, but the product keeps its last accepted
                    // discount.
                    if (IsPercentage && discountValue > maxDisCount)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Core.Properties.Resources.Max + ": " + maxDisCount + "%";
                    }
                    else if (IsAmount && discountValue > maxValue)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Core.Properties.Resources.Max + ": " + maxValue.RoundedStringWithCurrency();
                    }
                    else if (discountValue >= 0)
                    {
                        uiDiscount = value;

                        // Only one kind of discount is carried at a time: in amount mode, "10"
                        // sets ItemDiscountAmount to 10 and ItemDiscountPercentage to 0.
                        if (IsPercentage)
                        {
                            (Model.Product as CoreHelper.DataBase.Models.Product).ItemDiscountPercentage = value.ConvertDouble();
                            (Model.Product as CoreHelper.DataBase.Models.Product).ItemDiscountAmount = 0;
                        }
                        else
                        {
                            (Model.Product as CoreHelper.DataBase.Models.Product).ItemDiscountAmount = value.ConvertDouble();
                            (Model.Product as CoreHelper.DataBase.Models.Product).ItemDiscountPercentage = 0;
                        }
                        IsInternalValidParameters = true;
                    }

                }

                // Raised on every path, including rejected input.
                OnPropertyChanged("UIDiscount");
            }
        }

        public bool ShowPercentageOption
        {
            get => showPercentageOption;
            set
            {
                showPercentageOption = value;
                OnPropertyChanged("ShowPercentageOption");
            }
        }

        public bool ShowAmountOption
        {
            get => showAmountOption;
            set
            {
                showAmountOption = value;
                OnPropertyChanged("ShowAmountOption");
            }
        }
        /// <summary>
        /// Each read builds a new command that passes its string parameter to SwitchDiscountType.
        /// </summary>
        ICommand IBillGridCustomizationViewModel.ShortcutCommand => new RelayCommand<string>(SwitchDiscountType);

        public DiscountConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null) : base(model)
        {
            // Falls back to 2 only when the configuration factory is null.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2;

            // The parse ignores case, and it throws if the stored mode is null or isn't a
            // DiscountMode name.
            BillDiscountMode = (DiscountMode)Enum.Parse(typeof(DiscountMode), (Model.Product as CoreHelper.DataBase.Models.Product)?.DiscountMode, true);

            // The field is written directly because validating now would compare against
            // maxDisCount, which is still 0 and would reject any positive value.
            if (BillDiscountMode == DiscountMode.Percentage)
            {
                uiDiscount = (Model.Product as CoreHelper.DataBase.Models.Product)?.ItemDiscountPercentage.RoundedString();
                dafaultValue = (Model.Product as CoreHelper.DataBase.Models.Product).ItemDiscountPercentage;
            }
            else if (BillDiscountMode == DiscountMode.Amount)
            {
                uiDiscount = (Model.Product as CoreHelper.DataBase.Models.Product)?.ItemDiscountAmount.RoundedString();
                dafaultValue = (Model.Product as CoreHelper.DataBase.Models.Product).ItemDiscountAmount;
            }
            // Restaurant setups replace the text with the selected variant's discount value; the
            // text is null when no variant is selected.
            if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
            {
                uiDiscount = (Model.Product as CoreHelper.DataBase.Models.Product).SelectedVariant?.DiscountValue.RoundedString();
            }

            // The cap must be set before the flags, because their setters rerun UIDiscount, which
            // reads it.
            maxDisCount = GetMaxDiscountPercentage();
            IsPercentage = BillDiscountMode == DiscountMode.Percentage;
            IsAmount = BillDiscountMode == DiscountMode.Amount;
            // Mode 0 shows both options, 1 shows only percentage, and 2 shows only amount; any
            // other value shows neither.
            ShowPercentageOption = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 1 || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 0;
            ShowAmountOption = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 2 || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 0;
        }

        /// <summary>
        /// Returns the lower of the user setting (its tag depends on the cart type) and the
        /// product's own maximum. For example, a setting of 30 and a product maximum of 50 give 30;
        /// when the two are equal, the product's value is used.
        /// </summary>
        private double GetMaxDiscountPercentage()
        {
            double maxpercentValue = 100;
            double ItemMaxdiscount = Model.CartType == Core.Domain.Models.CartType.SalesOrder ? AppSettings.WebReporter.GetUserDoubleValues(maxpercentValue, "ORDER_MAXDISC") : AppSettings.WebReporter.GetUserDoubleValues(maxpercentValue, "MAXDISC");
            if (ItemMaxdiscount < (Model.Product as CoreHelper.DataBase.Models.Product).MaxItemDiscountPercentage)
                maxpercentValue = ItemMaxdiscount;
            else
                maxpercentValue = (Model.Product as CoreHelper.DataBase.Models.Product).MaxItemDiscountPercentage;

            return maxpercentValue;
        }

        /// <summary>
        /// Any value other than "Amount", including null, selects percentage. The new flag is set
        /// first so that the mode written to the product follows the switch.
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
