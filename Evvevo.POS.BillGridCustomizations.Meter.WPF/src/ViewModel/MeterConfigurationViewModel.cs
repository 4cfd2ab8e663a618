/*
 * Backs the meter edit form with two text fields, quantity and meters, each checked as it is set.
 * Accepted text is parsed and written straight into the model's Product as Quantity or Meters.
 * Each field's result is mirrored into the MeterCustomization's IsQuantityValidParameters or
 * IsMeterValidParameters flag. The constructor seeds both fields from the product and fixes the
 * allowed decimal digits before assigning the quantity text, since the Quantity setter depends on
 * them.
 */
using Evvevo.POS.BillGridCustomizations.Meter.Model;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;

namespace Evvevo.POS.BillGridCustomizations.Meter.WPF.ViewModel
{
    public class MeterConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>
    {
        public double zeroValue { get; set; } = 0;

        /// <summary>
        /// Product quantity captured at construction; the decimal quantity path uses it as the
        /// sales-return ceiling.
        /// </summary>
        public double CurrentQty { get; set; }

        public CartType CartType { get; set; }

        private string uiMeter;
        private string quantity;
        private int decimalDigit;
        private int decimalMeterPlaces;

        double dafaultValue;

        public MeterConfigurationViewModel(BillGridCustomizationBase model = null,
            Func<object, object> calculateTaxForSingleItem = null):base(model)
        {
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            DecimalMeterPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            // Assigned to the field rather than UIMeter, so the meter validity flag stays false
            // until the meter text is set through the property.
            uiMeter = Model.Product is Product m? m.Meters.RoundedString():null;
            dafaultValue = (Model.Product as Product).Meters;
            // CartType and decimalDigit are set before Quantity because its setter reads both.
            // With AllowUnit "Y", the only case MeterCustomizationWPF builds this view model for,
            // decimalDigit is 0, so only whole quantities pass.
            CartType = model.CartType;
            decimalDigit = (Model.Product as Product).AllowUnit == "Y" ? 0 : (Model?.Product as Product).DecimalDigitsValue;
            DecimalPlaces = decimalDigit;
            // Goes through the setter, so the starting quantity is validated and the quantity flag
            // is set.
            Quantity = (Model?.Product as Product).Quantity.ToString();

            CurrentQty = (Model?.Product as Product).Quantity;
        }

        private int decimalPlaces;

        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
            }
        }

        public int DecimalMeterPlaces
        {
            get { return decimalMeterPlaces; }
            set
            {
                decimalMeterPlaces = value;
                OnPropertyChanged("DecimalMeterPlaces");
            }
        }

        private bool isQtyInternalValidParameters;
        private bool isMeterInternalValidParameters;

        public bool IsQtyInternalValidParameters
        {
            get { return isQtyInternalValidParameters; }
            set
            {
                // Copies the result onto the model's IsQuantityValidParameters; raises no change
                // notification.
                isQtyInternalValidParameters = value;
                (Model as MeterCustomization).IsQuantityValidParameters = value;
            }
        }

        public bool IsMeterInternalValidParameters
        {
            get { return isMeterInternalValidParameters; }
            set
            {
                isMeterInternalValidParameters = value;
                (Model as MeterCustomization).IsMeterValidParameters = value;
            }
        }

        public string Quantity
        {
            get { return quantity; }
            set
            {
                // Empty text and a lone "." are stored as typed but marked invalid.
                if (string.IsNullOrEmpty(value))
                {
                    quantity = value;
                    IsQtyInternalValidParameters = false;
                }
                else if (value == ".")
                {
                    quantity = value;
                    IsQtyInternalValidParameters = false;
                }
                else if (decimalDigit == 0 && !value.Contains(".") && !string.IsNullOrEmpty(value))
                {
                    // Whole-number path for decimalDigit 0. For example, "3" stores 3 in
                    // Product.Quantity and is valid, while "0" is kept but invalid. On a sales
                    // return, a value above the product's SaleReturnQty is invalid and is not
                    // written to the product.
                    quantity = value;
                    var tempQty = value.ConvertDouble();
                    if (tempQty <= 0d)
                    {
                        IsQtyInternalValidParameters = false;
                    }
                    else
                    {
                        if (CartType == CartType.SalesReturn && tempQty > (Model?.Product as Product)?.SaleReturnQty)
                        {
                            IsQtyInternalValidParameters = false;
                        }
                        else
                        {
                            IsQtyInternalValidParameters = true;
                            (Model?.Product as Product).Quantity = tempQty;
                        }
                    }
                }
                else
                {
                    // Decimal path: needs decimalDigit above 0, no "-", at most one "." and not in
                    // first place, and a passing CheckDigits. With decimalDigit 0, text like "2.5"
                    // fails here, so quantity keeps its previous text. On a sales return, the
                    // limit on this path is CurrentQty.
                    if (decimalDigit > 0 && !value.Contains("-") && (value.Count(x => x == '.') <= 1 && value.First() != '.') && StringHelper.CheckDigits(value, true, decimalDigit))
                    {
                        quantity = value;
                        var tempQty = value.ConvertDouble();
                        if (CartType == CartType.SalesReturn && tempQty > CurrentQty)
                        {
                            IsQtyInternalValidParameters = false;
                        }
                        else if (tempQty > 0d)
                        {
                            quantity = value;
                            (Model?.Product as Product).Quantity = value.ConvertDouble();
                            IsQtyInternalValidParameters = true;
                        }
                        else if (tempQty == 0d)
                        {
                            quantity = value;
                            IsQtyInternalValidParameters = false;
                        }
                    }
                }
                // Raised on every call, including for rejected input, so bindings re-read
                // quantity, which may still hold the earlier text.
                OnPropertyChanged("Quantity");
            }
        }

        public string UIMeter
        {
            get { return uiMeter; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    uiMeter = value;
                    IsMeterInternalValidParameters = false;
                }
                else if (value == ".")
                {
                    uiMeter = value;
                    IsMeterInternalValidParameters = false;
                }
                else
                {
                    // Same format rules as the decimal quantity path, but CheckDigits gets false
                    // and 0, and there is no sales-return limit. For example, "12.5" sets
                    // Product.Meters to 12.5 and is valid, while "0" is stored but invalid.
                    if (!value.Contains("-") && (value.Count(x => x == '.') <= 1 && value.First() != '.') && StringHelper.CheckDigits(value, false, 0))
                    {
                        uiMeter = value;
                        var tempQty = value.ConvertDouble();
                        if (tempQty == 0d)
                        {
                            uiMeter = value;
                            IsMeterInternalValidParameters = false;
                        }
                        else if (tempQty >= 0d)
                        {
                            uiMeter = value;
                            (Model.Product as Product).Meters = value.ConvertDouble();
                            IsMeterInternalValidParameters = true;
                        }
                    }
                }
                // As with Quantity, raised even when the text was rejected and uiMeter was left
                // unchanged.
                OnPropertyChanged("UIMeter");
            }
        }
    }
}
