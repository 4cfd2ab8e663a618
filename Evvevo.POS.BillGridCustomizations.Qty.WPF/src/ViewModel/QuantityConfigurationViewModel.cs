/*
 * Holds the editing state for one bill line's quantity and free quantity. The constructor reads
 * the model's Product and the app settings to set decimal precision, visibility flags and stock
 * text. The Quantity and FreeQuantity setters check typed text and write accepted numbers back to
 * the Product. They then recompute validity through VerifyQuantities, and
 * IsInternalValidParameters mirrors that result into the model. The stepper methods change the
 * Product first and then assign the text properties, so clicks pass through the same checks as
 * typing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.Qty.Model;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.Qty.WPF.ViewModel
{
    public class QuantityConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>
    {
        #region Fields
        private string quantity;
        /// <summary>
        /// decimalDigit is the precision both setters check input against; DecimalPlaces only
        /// exposes the same number for binding.
        /// </summary>
        private int decimalDigit;
        private bool isInternalValidParameters;
        private int decimalPlaces;
        private bool allowNegative;
        private string lineItemBatchNumber;
        private string availableStock;

        private string serviceTypeStock;
        private double stock;
        private Visibility showStockDetails;
        
        private string freeQuantity;
        private Visibility freeQuantityVisibility;
        private Visibility lineItemBatchNumberVisibility;
        private Visibility freeQuantityErrorVisibility;
        private ICommand addClickCommand;
        private ICommand removeClickCommand;
        private ICommand addFreeQuantityClickCommand;
        private ICommand removeFreeQuantityClickCommand;
        #endregion
        #region Constructor
        public QuantityConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null)
            : base(model)
      {
            // The constructor casts Model's Product to Product
            // throughout; only this first read tolerates a null product.
            bool isFree = Model?.Product is Product product && product.IsFree;
            // A model must be passed, because Model and model are dereferenced directly from here
            // on. isSales is true for Invoice and SalesOrder carts and only affects free-quantity
            // visibility.
            bool isSales = Model.CartType == CartType.Invoice || Model.CartType == CartType.SalesOrder;
            CartType = model.CartType;
            // Products with AllowUnit "Y" get 0 digits, so the setters reject any '.'. For
            // example, "2.5" is refused while "2" is accepted.
            decimalDigit = Model.Product is Product p && p.AllowUnit == "Y" ? 0 : (Model?.Product as Product).DecimalDigitsValue;
            DecimalPlaces = decimalDigit;
            // CurrentQty and CurrentFreeQty keep the opening values; nothing later in this class
            // changes them.
            this.CurrentQty = (Model?.Product as Product).Quantity;
            CurrentFreeQty = (Model?.Product as Product).FreeQuantity;
            ShowWeighingScaleFailMessage = (Model?.Product as Product).IsWeighableFailure;
            HasWeighingMachineConfigured = (Model?.Product as Product).IsWeighableValue && !Core.Settings.ConfigFileResolver.ConfigInfo.WeighingScale;
            // This assignment goes through the Quantity setter. At this point freeQuantity is
            // still null, so VerifyQuantities returns false; the FreeQuantity assignment on the
            // next line recomputes validity.
            Quantity = (Model?.Product as Product).Quantity.ToString();
            FreeQuantity = (Model?.Product as Product).FreeQuantity.ToString();
            AllowNegative = (Model?.Product as Product).IsReturn;
            // A SkuDetail, when present, supplies the stock figure in place of the product's own
            // Stock.
            Stock = (Model?.Product as Product).SkuDetail == null ? (Model?.Product as Product).Stock : (Model?.Product as Product).SkuDetail.StockQuantity;
            ShowStockDetails = (Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.ShowStockInQuantityPopup || Core.Settings.AppSettings.WebReporter.GetConfigBoolValues("DISPS") || Core.Settings.AppSettings.WebReporter.AppType.BalanceQty) ? Visibility.Visible : Visibility.Collapsed;
            // The free-quantity row is visible only for Invoice or SalesOrder carts and non-free
            // products, and only when both free-quantity settings are on.
            FreeQuantityVisibility = ((Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity && Core.Settings.AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity && !isFree) && isSales).ToVisibility();
            // Under the same first two settings that show stock details, ", " is appended, so a
            // SkuNo of "B12" becomes "B12, ".
            LineItemBatchNumber = (Core.Settings.AppSettings.WebReporter.CurrentBaseProduct.ShowStockInQuantityPopup || Core.Settings.AppSettings.WebReporter.GetConfigBoolValues("DISPS")) ? $"{(Model?.Product as Product).SkuNo}, " : $"{(Model?.Product as Product).SkuNo}";
            // The batch row is visible only when the product is not "Serialized", not an open item
            // and not a "Child" preparation, and its SkuNo is neither empty nor "None".
            LineItemBatchNumberVisibility = (Model?.Product as Product).ProductType != "Serialized" && !(Model?.Product as Product).IsOpenItem && (Model?.Product as Product).PreparationStatus != "Child" && !string.IsNullOrEmpty(LineItemBatchNumber) && !string.IsNullOrEmpty((Model?.Product as Product).SkuNo) && (Model?.Product as Product).SkuNo != "None" ? Visibility.Visible : Visibility.Collapsed;
            AvailableStock = Core.Settings.AppSettings.WebReporter.AppType.AvailableStock;
            // With third-party login access, the product's own ServiceTypeStock text is used;
            // otherwise the Stock number is formatted as text.
            ServiceTypeStock = Core.Settings.AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? (Model?.Product as Product).ServiceTypeStock : this.Stock.ToString();
        }

        /// <summary>
        /// Each command is created on first read and then cached in its field.
        /// </summary>
        public ICommand AddClickCommand => addClickCommand ?? (addClickCommand = new RelayCommand(AddCustomization));

        public ICommand RemoveClickCommand => removeClickCommand ?? (removeClickCommand = new RelayCommand(RemoveCustomization));
     
        public ICommand AddFreeQuantityClickCommand => addFreeQuantityClickCommand ?? (addFreeQuantityClickCommand = new RelayCommand(AddFreeQuantityCustomization));

        public ICommand RemoveFreeQuantityClickCommand => removeFreeQuantityClickCommand ?? (removeFreeQuantityClickCommand = new RelayCommand(RemoveFreeQuantityCustomization));
        #endregion

        public double CurrentQty { get; set; }

        public double CurrentFreeQty { get; set; }

        public Visibility FreeQuantityVisibility {
            get{ return this.freeQuantityVisibility; }
            set{ this.freeQuantityVisibility = value; OnPropertyChanged(nameof(FreeQuantityVisibility));     }
        }

        public CartType CartType { get; set; }

        public bool IsInternalValidParameters {
            get
            {
                return isInternalValidParameters;
            }
            // The value is also written to the model, which must be a QtyCustomization for the
            // cast to succeed; no change notification is raised.
            set
            {
                isInternalValidParameters = value;
                ((QtyCustomization)Model).IsValidParameters = value;
            }
        }
        public Visibility FreeQuantityErrorVisibility
        {
            get
            {
                return freeQuantityErrorVisibility;
            }
            set
            {
                freeQuantityErrorVisibility = value;
                OnPropertyChanged(nameof(FreeQuantityErrorVisibility));
            }
        }

        public bool ShowWeighingScaleFailMessage { get; set; }

        public bool HasWeighingMachineConfigured { get; set; }

        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged(nameof(DecimalPlaces));
            }
        }

        public double Stock
        {
            get
            {
                return stock;
            }
            set
            {
                stock = value;
                OnPropertyChanged(nameof(Stock));
            }
        }

        public Visibility ShowStockDetails
        {
            get
            {
                return showStockDetails;
            }
            set
            {
                showStockDetails = value;
                OnPropertyChanged(nameof(ShowStockDetails));
            }
        }

        public bool AllowNegative
        {
            get
            {
                return allowNegative;
            }
            set
            {
                allowNegative = value;
                OnPropertyChanged(nameof(AllowNegative));
            }
        }

        public string LineItemBatchNumber
        {
            get
            {
                return lineItemBatchNumber;
            }
            set
            {
                lineItemBatchNumber = value;
                OnPropertyChanged(nameof(LineItemBatchNumber));
            }
        }

        public string AvailableStock
        {
            get
            {
                return availableStock;
            }
            set
            {
                availableStock = value;
                OnPropertyChanged(nameof(AvailableStock));
            }
        }

        public string ServiceTypeStock
        {
            get
            {
                return serviceTypeStock;
            }
            set
            {
                serviceTypeStock = value;
                OnPropertyChanged(nameof(ServiceTypeStock));
            }
        }

        public Visibility LineItemBatchNumberVisibility
        {
            get
            {
                return lineItemBatchNumberVisibility;
            }
            set
            {
                lineItemBatchNumberVisibility = value;
                OnPropertyChanged(nameof(LineItemBatchNumberVisibility));
            }
        }

        public string Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                // Empty text and a lone "." are stored so the user can keep typing, but they
                // always mark the line invalid.
                if (string.IsNullOrEmpty(value))
                {
                    quantity = value;
                    this.IsInternalValidParameters = false;
                }
                else if (value == ".")
                {
                    quantity = value;
                    this.IsInternalValidParameters = false;
                }
                else if (((!((Model?.Product as Product).IsFree || value.Contains("-")) && !(Model?.Product as Product).IsFree) && ((decimalDigit == 0 && !value.Contains(".")) || (decimalDigit > 0 && value.Count(x => x == '.') <= 1 && StringHelper.CheckDigits(value, true, decimalDigit)))) || (Model?.Product as Product).IsReturn)
                {
                    // This branch is reached by any return product. Otherwise the product must not
                    // be free and the text must have no '-' and fit the precision: no '.' when
                    // decimalDigit is 0, else at most one '.' and a passing CheckDigits. So the
                    // quantity of a free, non-return product cannot be typed at all.
                    double n;
                    // Text that fails to parse is not stored, and validity is then recomputed from
                    // the previous text.
                    if (double.TryParse(value, out n) && StringHelper.CheckDigits(value, true, decimalDigit))
                    {
                        quantity = value;
                        (Model?.Product as Product).Quantity = n;
                    }

                    this.IsInternalValidParameters = VerifyQuantities();
                }

                // The notification is raised even when the input was rejected, so listeners read
                // back the unchanged value.
                OnPropertyChanged(nameof(Quantity));
            }
        }

        public string FreeQuantity
        {
            get
            {
                return freeQuantity;
            }
            set
            {
                // When free quantity is disabled for the product, every input is ignored, the
                // product's free quantity is kept, and the error is shown for a differing input.
                if ((Model?.Product as Product).ProductProperty.IsEnableFreeQuantity)
                {
                    // Same handling as Quantity: empty text or a lone "." is kept for typing but
                    // marks the line invalid.
                    if (string.IsNullOrEmpty(value))
                    {
                        freeQuantity = value;
                        this.IsInternalValidParameters = false;
                    }
                    else if (value == ".")
                    {
                        freeQuantity = value;
                        this.IsInternalValidParameters = false;
                    }
                    else if (((!value.Contains("-") || (Model?.Product as Product).IsReturn) && ((decimalDigit == 0 && !value.Contains(".")) || (decimalDigit > 0 && value.Count(x => x == '.') <= 1 && StringHelper.CheckDigits(value, true, decimalDigit)))) && double.TryParse(value, out _))
                    {
                        // Accepted text has no '-' unless the product is a return, fits the same
                        // precision rules as Quantity, and parses as a number.
                        freeQuantity = value;
                        // A positive value sets IsFreeQuantityApplied and exactly 0 clears it; a
                        // negative return value leaves the flag as it was.
                        if (Convert.ToDouble(value) > 0)
                        {
                            (Model?.Product as Product).ProductProperty.IsFreeQuantityApplied = true;
                        }
                        else if (Convert.ToDouble(value) == 0)
                        {
                            (Model?.Product as Product).ProductProperty.IsFreeQuantityApplied = false;
                        }
                        if (double.TryParse(value, out double n))
                        {
                            (Model?.Product as Product).FreeQuantity = n;
                        }
                        // Only accepted input hides the error; rejected input changes nothing
                        // except raising the notification.
                        this.FreeQuantityErrorVisibility = Visibility.Collapsed;
                        this.IsInternalValidParameters = VerifyQuantities();
                    }
                }
                else
                {
                    freeQuantity = (Model?.Product as Product).FreeQuantity.ToString();
                    this.IsInternalValidParameters = VerifyQuantities();
                    // For example, with a stored free quantity of 0, typing "3" keeps "0" and
                    // shows the error, while typing "0" hides it.
                    this.FreeQuantityErrorVisibility = value == freeQuantity ? Visibility.Collapsed : Visibility.Visible;
                }
                OnPropertyChanged(nameof(FreeQuantity));
            }
        }

        // added for quantity Precondition checking
        private bool VerifyQuantities()
        {
            // Both texts must parse, and at least one of them must be nonzero. In a sales-order
            // context, neither may exceed its sale-return limit: with SaleReturnQty 5, a qty of 6
            // fails. Negative quantities pass, so return lines stay valid.
            double qty;
            bool isQuantityValid = double.TryParse(quantity, out qty);

            double freeQty;
            bool isFreeQuantityValid = double.TryParse(freeQuantity, out freeQty);

            if (!(isQuantityValid && isFreeQuantityValid))
            {
                return false;
            }
            else if(freeQty == 0 && qty == 0)
            {
                return false;
            }
            else if ((CartType == CartType.SalesOrder || (Model?.Product as Product)?.IsAutoLoadForSo == true ) && ((qty > (Model?.Product as Product)?.SaleReturnQty) || (freeQty > (Model?.Product as Product)?.SaleReturnFreeQty)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Read only by AddCustomization, where it applies the sales-order cap.
        /// </summary>
        public bool IsSOToSalesConversionProcess { get; set; }

        #region SO                
        /// <summary>
        /// Increase Quantity
        /// </summary>
        public void AddCustomization()
        {
            Product product = this.Model?.Product as Product;
            // The condition reduces to: cart is SalesOrder, or SO-to-sales conversion is in
            // progress, or IsAutoLoadForSo. Then the increment is capped by SaleReturnQty: 4
            // becomes 5 when the cap is 5, and at 5 a click does nothing.
            if (!(this.CartType != CartType.SalesOrder && !this.IsSOToSalesConversionProcess) || product.IsAutoLoadForSo)
            {
                double tempQty = product.Quantity + 1;
                if (tempQty <= product.SaleReturnQty)
                {
                    product.Quantity = product.Quantity + 1;
                    // The setter parses the text back into product.Quantity and recomputes
                    // validity.
                    this.Quantity = product.Quantity.ToString();
                }
            }
            else
            {
                // A return line is first made negative and then moved one step further from zero:
                // 3 becomes -4 and -2 becomes -3. Other lines add 1.
                product.Quantity = product.IsReturn ? (product.Quantity > 0 ? -(product.Quantity) : product.Quantity) - 1 : product.Quantity + 1;
                this.Quantity = product.Quantity.ToString();
            }
        }

        /// <summary>
        /// Decrease Quantity
        /// </summary>
        public void RemoveCustomization()
        {
            Product product = this.Model?.Product as Product;
            // A decrement happens only above 1, so 2 becomes 1 and 1.5 becomes 0.5, but 1 stays 1.
            if (product.Quantity > 1)
            {
                product.Quantity = product.Quantity - 1;
                this.Quantity = product.Quantity.ToString();
            }
            else if (product.IsReturn && product.Quantity < -1)
            {
                // Return lines move toward zero and stop at -1: -3 becomes -2.
                product.Quantity = product.Quantity + 1;
                this.Quantity = product.Quantity.ToString();
            }
            else if (this.CartType == CartType.SalesOrder)
            {
                // At the floor, a sales-order line reassigns its unchanged value, which reruns
                // validation and notification.
                product.Quantity = product.Quantity;
                this.Quantity = product.Quantity.ToString();
            }
        }
        #endregion
        #region Free Quantity

        /// <summary>
        /// Increase Quantity for Free Quantity
        /// </summary>
        public void AddFreeQuantityCustomization()
        {

            // Nothing happens when the model has no Product.
            if (this.Model?.Product as Product is Product product)
            {
                // Checking IsEnableFreeQuantity is Enabled
                if (product.ProductProperty.IsEnableFreeQuantity)
                {
                    // Only SalesOrder carts are capped here, and the cap is product.SaleReturnQty.
                    if (this.CartType == CartType.SalesOrder)
                    {
                        double tempQty = product.FreeQuantity + 1;
                        if (tempQty <= product.SaleReturnQty)
                        {
                            product.FreeQuantity = product.FreeQuantity + 1;
                            this.FreeQuantity = product.FreeQuantity.ToString();
                        }
                    }
                    else
                    {
                        // Same sign handling as AddCustomization: a return free quantity of 2
                        // becomes -3.
                        product.FreeQuantity = product.IsReturn ? (product.FreeQuantity > 0 ? -(product.FreeQuantity) : product.FreeQuantity) - 1 : product.FreeQuantity + 1;
                        this.FreeQuantity = product.FreeQuantity.ToString();
                    }

                    // The error is hidden after every click while free quantity is enabled, even
                    // when the cap left the value unchanged.
                    this.FreeQuantityErrorVisibility = Visibility.Collapsed;
                }
                else
                {
                    this.FreeQuantityErrorVisibility = Visibility.Visible;
                }
            }

        }

        /// <summary>
        /// Decrease Quantity
        /// </summary>
        public void RemoveFreeQuantityCustomization()
        {
            if (this.Model?.Product as Product is Product product)
            {
                // Checking IsEnableFreeQuantity is Enabled
                if (product.ProductProperty.IsEnableFreeQuantity)
                {
                    // The threshold here is 1 or more, so free quantity can drop to 0: 1 becomes
                    // 0.
                    if (product.FreeQuantity >= 1)
                    {
                        product.FreeQuantity = product.FreeQuantity - 1;
                        this.FreeQuantity = product.FreeQuantity.ToString();
                    }
                    else if (product.IsReturn && product.FreeQuantity < -1)
                    {
                        product.FreeQuantity = product.FreeQuantity + 1;
                        this.FreeQuantity = product.FreeQuantity.ToString();
                    }
                    else if (this.CartType == CartType.SalesOrder)
                    {
                        // Reassigning the same value reruns the FreeQuantity setter's checks and
                        // notification.
                        product.FreeQuantity = product.FreeQuantity;
                        this.FreeQuantity = product.FreeQuantity.ToString();
                    }

                    this.FreeQuantityErrorVisibility = Visibility.Collapsed;
                }
                else
                {
                    this.FreeQuantityErrorVisibility = Visibility.Visible;
                }
            }

        }

        #endregion
    }
}
