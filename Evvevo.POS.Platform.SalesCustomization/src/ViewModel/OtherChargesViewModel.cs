/*
 * Holds the delivery, packing, miscellaneous and freight charges for the current cart. Each charge
 * has a text property bound to an input box and a double that carries the accepted number. The
 * constructor fills the text from the cart's positive charges and then calls SetVisibility, which
 * uses product settings, configuration flags and the cart type to decide which charge rows appear.
 * Each text setter filters input: empty text resets the number to zero, a lone '.' is kept as text
 * only, and other text is accepted only when it passes the digit checks. Only the doubles hold
 * parsed numbers; the strings keep what was typed.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public class OtherChargesViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        /// <summary>
        /// Raw text shown in the input boxes; it stays null until a positive charge is loaded or
        /// the user types.
        /// </summary>
        private string deliveryCharges;
        private string packingCharges;
        private string miscCharges;
        private string freightCharges;

        public OtherChargesViewModel(SalesCustomizationViewModel salesCustomizationViewModel, bool isVirtualKeyBoardRequired)
            : base(salesCustomizationViewModel)
        {
            // Only positive charges are copied as text, so a zero charge shows an empty box rather
            // than "0". InvariantCulture keeps '.' as the separator, e.g. 25.5 becomes "25.5",
            // which matches the setter's dot checks.
            if (salesCustomizationViewModel.CartSegment.DeliveryCharge > 0)
            {
                // Assigning through the DeliveryCharges setter also sets DeliveryCharge, provided
                // the formatted text passes its checks.
                DeliveryCharges = salesCustomizationViewModel.CartSegment.DeliveryCharge.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                DeliveryCharge = 0.0;
            }

            if (salesCustomizationViewModel.CartSegment.PackingCharge > 0)
            {
                PackingCharges = salesCustomizationViewModel.CartSegment.PackingCharge.ToString(CultureInfo.InvariantCulture);
                // Set directly as well as through the text setter, so PackingCharge holds the cart
                // value even if the text checks reject the formatted number.
                PackingCharge = salesCustomizationViewModel.CartSegment.PackingCharge;
            }
            else
            {
                PackingCharge = 0.0;
            }

            if (salesCustomizationViewModel.CartSegment.MiscCharges > 0)
            {
                MiscCharges = salesCustomizationViewModel.CartSegment.MiscCharges.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                MiscCharge = 0.0;
            }

            if (salesCustomizationViewModel.CartSegment.FreightCharges > 0)
            {
                FreightCharges = salesCustomizationViewModel.CartSegment.FreightCharges.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                FreightCharge = 0.0;
            }
            
            // Row visibility is computed once here. The visibility properties raise change
            // notifications, so calling this again would refresh an open dialog.
            SetVisibility();

            this.IsVirtualKeyBoardRequired = isVirtualKeyBoardRequired.ToVisibility();
        }

        public Visibility IsVirtualKeyBoardRequired { get; set; }

        /// <summary>
        /// Parsed values kept in step by the text setters: 0 for empty text, the converted number
        /// for accepted text, and the old value for rejected text or a lone '.'.
        /// </summary>
        public double DeliveryCharge { get; set; }

        public double PackingCharge { get; set; }

        public double MiscCharge { get; set; }

        public double FreightCharge { get; set; }

        public string DeliveryCharges
        {
            get 
            {
                return this.deliveryCharges;
            }

            // Worked cases. "" or null stores the text and sets DeliveryCharge to 0. "." is stored
            // as text but fails the First() != '.' test below, so DeliveryCharge keeps its old
            // value. "12.5" has no '-', one dot and a leading digit, so if the StringHelper checks
            // accept it, the text is stored and DeliveryCharge becomes 12.5. "1..2" and "-3" leave
            // both fields unchanged.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.deliveryCharges = value;
                    this.DeliveryCharge = 0;
                }
                else if (value == ".")
                {
                    this.deliveryCharges = value;
                }

                // Text with a leading '.' is rejected here, so a lone '.' is kept only by the
                // branch above, and input such as ".5" is refused outright.
                if (!string.IsNullOrEmpty(value) && StringHelper.IsNumeric(value) && !value.Contains("-") &&
                   value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, false, 0))
                {
                    this.deliveryCharges = value;
                    double deliveryChargesValue = value.ConvertDouble();
                    if (deliveryChargesValue >= 0)
                    {
                        this.deliveryCharges = value;
                        this.DeliveryCharge = value.ConvertDouble();
                    }
                    else if (Convert.ToInt32(deliveryChargesValue) == 0)
                    {
                        this.deliveryCharges = value;
                        this.DeliveryCharge = 0;
                    }
                }

                // Raised even when the input was rejected, so the binding can read back the stored
                // text.
                this.OnPropertyChanged(() => this.DeliveryCharges);
            }
        }

        public string PackingCharges
        {
            get 
            {
                return this.packingCharges;
            }

            // Same filtering as DeliveryCharges: empty resets PackingCharge to 0, a lone '.' is
            // kept as text only, and other text must pass every check.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.packingCharges = value;
                    this.PackingCharge = 0;
                }
                else if (value == ".")
                {
                    this.packingCharges = value;
                }

                if (!string.IsNullOrEmpty(value) && StringHelper.IsNumeric(value) && !value.Contains("-") &&
                   value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, false, 0))
                {
                    this.packingCharges = value;
                    double packingChargesValue = value.ConvertDouble();

                    if (packingChargesValue >= 0)
                    {
                        this.packingCharges = value;
                        this.PackingCharge = value.ConvertDouble();
                    }
                    else if (Convert.ToInt32(packingChargesValue) == 0)
                    {
                        this.packingCharges = value;
                        this.PackingCharge = 0;
                    }
                }

                this.OnPropertyChanged(() => this.PackingCharges);
            }
        }

        public string MiscCharges
        {
            get 
            {
                return this.miscCharges;
            }

            // Same rules as the other charges; only the order of the checks differs, which does
            // not change the outcome.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.miscCharges = value;
                    this.MiscCharge = 0;
                }
                else if (value == ".")
                {
                    this.miscCharges = value;
                }

                if (!string.IsNullOrEmpty(value) && !value.Contains("-") && StringHelper.IsNumeric(value) &&
                    value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, false, 0))
                {
                    this.miscCharges = value;
                    double miscChargesValue = value.ConvertDouble();

                    if (miscChargesValue >= 0)
                    {
                        this.miscCharges = value;
                        this.MiscCharge = value.ConvertDouble();
                    }
                    else if (Convert.ToInt32(miscChargesValue) == 0)
                    {
                        this.miscCharges = value;
                        this.MiscCharge = 0;
                    }
                }

                this.OnPropertyChanged(() => this.MiscCharges);
            }
        }

        public string FreightCharges
        {
            get 
            {
                return this.freightCharges;
            }

            // Same filtering as the other charges, applied to the freight fields.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.freightCharges = value;
                    this.FreightCharge = 0;
                }
                else if (value == ".")
                {
                    this.freightCharges = value;
                }

                if (!string.IsNullOrEmpty(value) && !value.Contains("-") && StringHelper.IsNumeric(value) &&
                   value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value, false, 0))
                {
                    this.freightCharges = value;
                    double freightChargesValue = value.ConvertDouble();

                    if (freightChargesValue >= 0)
                    {
                        this.freightCharges = value;
                        this.FreightCharge = value.ConvertDouble();
                    }
                    else if (Convert.ToInt32(freightChargesValue) == 0)
                    {
                        this.freightCharges = value;
                        this.FreightCharge = 0;
                    }
                }

                this.OnPropertyChanged(() => this.FreightCharges);
            }
        }

        /// <summary>
        /// All four rows start collapsed until the constructor runs SetVisibility.
        /// </summary>
        Visibility deliveryChargesVisibility = Visibility.Collapsed;

        public Visibility DeliveryChargesVisibility
        {
            get
            {
                return this.deliveryChargesVisibility;
            }
            set
            {
                this.deliveryChargesVisibility = value;
                OnPropertyChanged(() => this.DeliveryChargesVisibility);
            }
        }
        
        Visibility packingChargesVisibility = Visibility.Collapsed;

        public Visibility PackingChargesVisibility
        {
            get
            {
                return this.packingChargesVisibility;
            }
            set
            {
                this.packingChargesVisibility = value;
                OnPropertyChanged(() => this.PackingChargesVisibility);
            }
        }
        
        Visibility freightChargesVisibility = Visibility.Collapsed;

        public Visibility FreightChargesVisibility
        {
            get
            {
                return this.freightChargesVisibility;
            }
            set
            {
                this.freightChargesVisibility = value;
                OnPropertyChanged(() => this.FreightChargesVisibility);
            }
        }

        Visibility miscChargesVisibility = Visibility.Collapsed;

        public Visibility MiscChargesVisibility
        {
            get
            {
                return this.miscChargesVisibility;
            }
            set
            {
                this.miscChargesVisibility = value;
                OnPropertyChanged(() => this.MiscChargesVisibility);
            }
        }

        /// <summary>
        /// ValidateOtherChargesVisibility picks one of two modes. When it is true, each row follows
        /// its configuration flag. Delivery also needs the product's DeliveryChargesVisibility to
        /// be false, and freight needs FreightChargesVisibility false and a cart that is not
        /// POSPharmacy. When it is false, delivery follows the product's DeliveryChargesVisibility,
        /// misc and packing show if that flag is set or the cart is not POSPharmacy, and freight is
        /// always visible.
        /// </summary>
        public void SetVisibility()
        {
            this.DeliveryChargesVisibility = AppSettings.WebReporter.CurrentBaseProduct.ValidateOtherChargesVisibility ?
            (!AppSettings.WebReporter.CurrentBaseProduct.DeliveryChargesVisibility && AppSettings.WebReporter.ConfigurationFactory.DeliveryCharge)
                .ToVisibility() : AppSettings.WebReporter.CurrentBaseProduct.DeliveryChargesVisibility.ToVisibility();

            // Example with validation off, the product's DeliveryChargesVisibility false and a
            // POSPharmacy cart: misc and packing collapse, delivery follows the false flag, and
            // freight stays visible. The same settings with any other cart type show misc and
            // packing.
            this.MiscChargesVisibility = Evvevo.POS.Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.ValidateOtherChargesVisibility ?
            AppSettings.WebReporter.ConfigurationFactory.MiscelleneousCharge.ToVisibility() : (AppSettings.WebReporter.CurrentBaseProduct.DeliveryChargesVisibility ?
            Visibility.Visible : (this.Content.CartSegment.CartType != CartType.POSPharmacy ? Visibility.Visible : Visibility.Collapsed));

            this.PackingChargesVisibility = Evvevo.POS.Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.ValidateOtherChargesVisibility ?
            AppSettings.WebReporter.ConfigurationFactory.PackingCharge.ToVisibility() : (Evvevo.POS.Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.DeliveryChargesVisibility ? Visibility.Visible : (this.Content.CartSegment.CartType != CartType.POSPharmacy ? Visibility.Visible : Visibility.Collapsed));

            // Unlike the other rows, freight has no product-flag fallback when validation is off;
            // it is set to Visible directly.
            this.FreightChargesVisibility = Evvevo.POS.Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.ValidateOtherChargesVisibility ?
            (!AppSettings.WebReporter.CurrentBaseProduct.FreightChargesVisibility && this.Content.CartSegment.CartType != CartType.POSPharmacy
            && AppSettings.WebReporter.ConfigurationFactory.FreightCharge).ToVisibility() : Visibility.Visible;
        }
    }
}
