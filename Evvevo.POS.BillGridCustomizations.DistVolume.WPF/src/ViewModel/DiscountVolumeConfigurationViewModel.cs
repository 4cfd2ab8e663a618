/*
 * Edits a product's discount per litre, in either amount or percentage mode, and checks it against
 * a ceiling. The ceiling is the smaller of the user's configured maximum and the product's own
 * maximum percentage. The constructor loads the current discount and computes that ceiling before
 * it sets the mode flags, because the IsAmount and IsPercentage setters feed the stored text back
 * through UIDiscount for checking. Accepted values are written straight onto the Product, and
 * validity is mirrored to the model's IsValidParameters. The F2 shortcut command calls
 * SwitchDiscountType.
 */
#region NameSpaces

using System;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.DisctVolume.Model;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Linq;

#endregion

namespace Evvevo.POS.BillGridCustomizations.DistVolume.WPF.ViewModel
{
    internal class DiscountVolumeConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        private string uiDiscount;
        private double dafaultValue;
        public double zeroValue { get; set; } = 0.0;
        private double maxDisCount;
        private string validationMessage;
        private int decimalPlaces;
        private bool isInternalValidParameters;
        private bool isPercentage;
        private DiscountMode billDiscountMode;
        private string billDiscountModeContent;
        private bool isAmount;
        private bool showPercentageOption;
        private bool showAmountOption;
        private Visibility isValidMessage;
        public DiscountVolumeConfigurationViewModel(BillGridCustomizationBase model = null,
            Func<object, object> calculateTaxForSingleItem = null)
            : base(model)
        {
            // Falls back to two decimals when no configuration factory is loaded.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2;
            BillDiscountMode = DiscountMode.Amount;
            uiDiscount = base.Model.Product is Product product?DoubleHelper.RoundedString(product.ItemDiscountAmountPerLitre):null;
            dafaultValue = (base.Model.Product as Product).ItemDiscountAmountPerLitre;
            // Must run before IsPercentage and IsAmount below, since their setters check
            // UIDiscount against maxDisCount.
            maxDisCount = GetMaxDiscountPercentage();
            IsPercentage = BillDiscountMode == DiscountMode.Percentage;
            IsAmount = BillDiscountMode == DiscountMode.Amount;
            // AllowedItemDiscountMode: 0 shows both options, 1 shows percentage only, 2 shows
            // amount only; any other value hides both.
            ShowPercentageOption = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 1 || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 0;
            ShowAmountOption = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 2 || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == 0;
        }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
            }
        }
         public string ValidationMessage
        {
            get { return validationMessage; }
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
        /// Raises no change notification of its own. A false value only marks the model invalid;
        /// the message is shown only by the over-limit branches of UIDiscount.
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
                ((DiscountVolumeCustomization)base.Model).IsValidParameters = value;
            }
        }
        public string BillDiscountModeContent
        {
            get => billDiscountModeContent;
            set
            {
                billDiscountModeContent = value;
                OnPropertyChanged("BillDiscountModeContent");
            }
        }
        /// <summary>
        /// Setting false leaves BillDiscountMode as it is; only true switches the mode. Either way
        /// the current text is checked again under the new flags.
        /// </summary>
        public bool IsPercentage
        {
            get => isPercentage;
            set
            {
                isPercentage = value;
                if (value == true)
                {
                    BillDiscountMode = DiscountMode.Percentage;
                    BillDiscountModeContent = "%";
                }
                OnPropertyChanged("IsPercentage");
                UIDiscount = uiDiscount;
            }
        }
        /// <summary>
        /// Also stores the mode name on the Product, so the chosen mode travels with the line.
        /// </summary>
        public DiscountMode BillDiscountMode
        {
            get => billDiscountMode;

            set
            {
                billDiscountMode = value;
                (base.Model.Product as Product).DiscountMode = value.ToString();
                OnPropertyChanged("BillDiscountMode");
            }
        }
        public bool IsAmount
        {
            get => isAmount;
            set
            {
                isAmount = value;
                if (value == true)
                {
                    BillDiscountMode = DiscountMode.Amount;
                    BillDiscountModeContent = ConfigFileResolver.ConfigInfo.Currency;
                }
                OnPropertyChanged("IsAmount");
                UIDiscount = uiDiscount;
            }
        }

        /// <summary>
        /// Text that has a '-', more than one '.', or fails CheckDigits is rejected: the field
        /// keeps its old value, and the change event makes the box show it again.
        /// </summary>
        public string UIDiscount
        {
            get => uiDiscount;

            set
            {
                // Empty text and a lone "." are kept so typing can go on, but they mark the line
                // invalid without changing the Product.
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
                    uiDiscount = value;
                    double uiDiscountPerLitre = DoubleHelper.ConvertDouble(value);
                    var product = (Product)base.Model.Product;
                    // Turns the percentage ceiling into a per-litre amount. Example: Total 500,
                    // TotalVolume 10, ceiling 20% gives 500/10*20/100 = 10 per litre. A zero
                    // volume divides by 1 instead.
                    double maxDiscount = product.Total / (product.TotalVolume > 0 ? product.TotalVolume : 1) * maxDisCount / 100;
                    // An over-limit value stays in the text box but is never written to the
                    // Product, which keeps its last accepted discount.
                    if (IsPercentage && uiDiscountPerLitre > maxDisCount)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;                        
                        ValidationMessage = Resources.Max + ": " + maxDisCount.ToString() + "%)";
                    }
                    else if (IsAmount && uiDiscountPerLitre > maxDiscount)
                    {
                        IsInternalValidParameters = false;
                        IsValidMessage = Visibility.Visible;
                        ValidationMessage = Resources.Max + ": " + DoubleHelper.RoundedStringWithCurrency(maxDiscount);
                    }
                    else if (uiDiscountPerLitre >= 0)
                    {
                        uiDiscount = value;
                        (base.Model.Product as Product).ItemDiscountAmountPerLitre = DoubleHelper.ConvertDouble(value);
                        IsInternalValidParameters = true;
                    }
                }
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
        /// Returns the smaller of the user limit (100 when unset) and the product's
        /// MaxItemDiscountPercentage. Example: a user limit of 30 and a product maximum of 15 give
        /// 15.
        /// </summary>
        private double GetMaxDiscountPercentage()
        {
           double maxDiscount = 100.00;
           double userConfigDiscValue=base.Model.CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetUserDoubleValues(100.00, "ORDER_MAXDISC") : AppSettings.WebReporter.GetUserDoubleValues(100.00, "MAXDISC");
            if (userConfigDiscValue < (base.Model.Product as Product).MaxItemDiscountPercentage)
                maxDiscount = userConfigDiscValue;
            else
                maxDiscount = (base.Model.Product as Product).MaxItemDiscountPercentage;
            return maxDiscount;
        }

        ICommand IBillGridCustomizationViewModel.ShortcutCommand
        {
            get
            {
                // A new command is built on every read, and it sends its string parameter to
                // SwitchDiscountType.
                return new RelayCommand<string>(SwitchDiscountType);
            }
        }
        /// <summary>
        /// Any value other than "Amount" selects percentage. The chosen flag is set true first, so
        /// the mode it sets is not changed when the other flag is then cleared.
        /// </summary>
        private void SwitchDiscountType(string value)
        {
            if (value == "Amount")
            {
                this.IsAmount = true;
                this.IsPercentage = false;
            }
            else
            {
                this.IsPercentage = true;
                this.IsAmount = false;
            }
        }
    }

}
