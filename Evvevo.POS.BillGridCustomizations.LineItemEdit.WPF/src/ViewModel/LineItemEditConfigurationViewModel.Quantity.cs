/*
 * Manages the quantity and free-quantity side of the line-item edit view model. Typed quantity
 * strings are checked for format and against sales-return limits, and the results are combined
 * with other flags into IsInternalValidParameters. Caps for the item, volume and special-offer
 * discounts are recalculated from price, quantity and product totals. They drive both the
 * on-screen messages and the IsValidRefreshDiscountUI flag, which quantity validation then reads.
 * RefreshItemDetails recalculates tax through a delegate and copies the results back;
 * UpdateFreeQuantityFlatOffer pushes the best current flat offer's free quantity through the
 * FreeQuantity setter. Both refreshes are skipped while isCallFromConstructor is set.
 */
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel
{
    public partial class LineItemEditConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        private void UpdateFreeQuantityFlatOffer()
        {
            // Skipped during construction so that the initial property assignments do not apply
            // offers before the view model is fully set up.
            if (isCallFromConstructor)
                return;

            Product itemdetails = Model.Product as Product;

            // An offer qualifies only if the line quantity reaches its threshold, today falls in
            // its period and it grants free units. Offers whose BatchId matches the selected SKU
            // sort first, then the highest threshold, then the highest Id. For example, with
            // quantity 7 and thresholds of 5 and 10, only the 5-unit offer qualifies.
            var offer = itemdetails.FlatOffers?.Where(i =>
                itemdetails.Quantity >= i.Quantity && CheckValidPeriod(i.FromDate, i.ToDate) && i.FreeQuantity > 0)
                    ?.OrderBy(i => i.BatchId == itemdetails.SkuDetail.Id ? -1 : 1).ThenByDescending(i => i.Quantity).ThenByDescending(i => i.Id)?.FirstOrDefault();

            var objOfferMgmt = new OfferManagement();
            if (offer != null)
            {

                // The offer result goes through the FreeQuantity setter rather than the field, so
                // the free-quantity and quantity checks rerun. When no offer qualifies, the
                // current free quantity is left unchanged.
                FreeQuantity = DoubleHelper.RoundedString(
                    objOfferMgmt.ApplyFlatOfferFreeQuantity(itemdetails, offer, (Customer)Model.Customer));
            }
        }

        /// <summary>
        /// Both ends are compared as local calendar dates and are inclusive, so an offer whose end
        /// date is today still applies.
        /// </summary>
        private bool CheckValidPeriod(DateTimeOffset start, DateTimeOffset end)
        {
            var today = DateTime.Now.Date;
            return today.Date >= start.ToLocalTime().Date && today <= end.ToLocalTime().Date;
        }



        /// <summary>
        /// Plain stored flag with no change notification; IsValidQtyCheck keeps it up to date and
        /// SetInternalValidParameters reads it.
        /// </summary>
        public bool IsValidQty
        {
            get => isValidQty;
            set => isValidQty = value;
        }

        private void IsValidQtyCheck()
        {
            IsValidQty = IsQuantityValidParameters();
        }

        /// <summary>
        /// Empty input and a lone "." count as unfinished typing and are invalid. The result also
        /// depends on IsValidRefreshDiscountUI, so an out-of-range discount makes the quantity
        /// invalid too.
        /// </summary>
        public bool IsQuantityValidParameters()
        {
            if (string.IsNullOrEmpty(quantity))
            {
                return false;
            }

            if (quantity == ".")
            {
                return false;
            }

            if (!IsValidRefreshDiscountUI)
            {
                return false;
            }

            // Because && binds tighter than ||, a return item always goes on to VerifyQuantities.
            // Other items need no minus sign (free items may have one) and a well-formed decimal
            // part. When neither case holds, the method falls through and returns true.
            if (((Model?.Product as Product).IsFree || !quantity.Contains("-"))
                && ((decimalDigit == 0 && !quantity.Contains(".")) || (decimalDigit > 0 && quantity.Count(x => x == '.') <= 1 && StringHelper.CheckDigits(quantity, true, decimalDigit)))
                || (Model?.Product as Product).IsReturn)
            {
                return VerifyQuantities();
            }

            return true;
        }

        /// <summary>
        /// Free items bypass all other checks. Every other item needs all nine stored flags to be
        /// true, so each flag must be refreshed before this runs, as the FreeQuantity setter does.
        /// </summary>
        public void SetInternalValidParameters()
        {
            if ((Model.Product as Product).IsFree)
            {
                IsInternalValidParameters =
                    true; // Free not validate the rest of the quantity, price, Discount and others
            }
            else if (!IsValidQty || !IsValidFreeQty || !IsvalidPriceLevel
                                 || !IsValidDiscount || !IsMeterValid || !IsOpenItemValid || !IsValidSalesMan || !IsVolumeDiscountValid || !IsSpecialOfferValid)
            {
                IsInternalValidParameters = false;
            }
            else
            {
                IsInternalValidParameters = true;
            }
        }


        /// <summary>
        /// Passes the product to the CalculateTaxForSingleItem delegate. Only a Product result is
        /// copied back; any other result leaves the line untouched.
        /// </summary>
        public void RefreshItemDetails()
        {
            if (!isCallFromConstructor)
            {
                var returnvalue = CalculateTaxForSingleItem.Invoke((Model?.Product as Product)) as OperationResult<object>;
                if (returnvalue.Result != null && returnvalue.Result is Product)
                {
                    // Properties are assigned before the discount UI refresh because that refresh
                    // reads the new Total and maxVolumeDisCount.
                    AssignProductProperties((Product)returnvalue.Result);
                    RefereshDiscountUI();
                }
            }
        }

        private void AssignProductProperties(Product result)
        {
            Log.Info("Inside AssignProductProperties", MethodBase.GetCurrentMethod(), "");
            (Model?.Product as Product).MaxItemDiscountPercentage
                    = result.MaxItemDiscountPercentage;
            (Model?.Product as Product).Total = result.Total == 0
                ? result.Quantity * result.EditedPrice
                : result.Total;
            this.ItemDiscountAmount = result.ItemDiscountAmount;

            // Recomputed here so that the volume-discount cap used by RefereshDiscountUI matches
            // the freshly calculated product.
            this.maxVolumeDisCount = GetMaxDiscountPercentageForVolumeDiscount();
            Log.Info("Inside AssignProductProperties ends", MethodBase.GetCurrentMethod(), "");
        }

        public void RefereshDiscountUI(double editedPrice = 0, bool isEditUIPrice = false)
        {
            Log.Info("Inside RefereshDiscountUI", MethodBase.GetCurrentMethod(), "");
            // The absolute quantity is used so that return lines with negative quantities get the
            // same cap as sales.
            double quantity = (DoubleHelper.ConvertDouble(Quantity) < 0) ? (DoubleHelper.ConvertDouble(Quantity) * -1) : DoubleHelper.ConvertDouble(Quantity);
            // Item discount cap in money: for price 50, quantity −4 and maxDisCount 10, the cap is
            // 50 × 4 × 10 / 100 = 20.
            double maxAmount = DoubleHelper.RoundedDouble((DoubleHelper.ConvertDouble(UIPrice) * quantity) * maxDisCount / 100);
            if (IsPercentage && DoubleHelper.ConvertDouble(UIDiscount) > maxDisCount)
            {
                IsValidMessageForDiscount = Visibility.Visible;
                DiscountValidationMessage = Resources.Discount_Validation_Msg + maxDisCount + "%";
            }
            else if (IsAmount && DoubleHelper.ConvertDouble(UIDiscount) > maxAmount)
            {
                IsValidMessageForDiscount = Visibility.Visible;
                DiscountValidationMessage = Resources.DiscountAmt_ValidationMsg + DoubleHelper.RoundedStringWithCurrency(maxAmount);
            }
            else
            {
                IsValidMessageForDiscount = Visibility.Collapsed;
                DiscountValidationMessage = string.Empty;
            }

            // The info message is shown whether or not the discount is currently over the cap.
            if (IsPercentage)
            {
                MaxDiscountInfoMessage = Resources.Max + ": " + maxDisCount + "%";
            }
            else if (IsAmount)
            {
                MaxDiscountInfoMessage = Resources.Max + ": " + DoubleHelper.RoundedStringWithCurrency(maxAmount);
            }

            // The volume cap is based on total per unit of volume. A TotalVolume of zero or less
            // divides by 1 instead. For example, Total 200, volume 4 and a 10% cap give 200 / 4 ×
            // 10 / 100 = 5.
            double maxVolAmount = DoubleHelper.RoundedDouble((Model?.Product as Product).Total / (((Model?.Product as Product).TotalVolume) > 0 ? ((Model?.Product as Product).TotalVolume) : 1) * maxVolumeDisCount / 100);
            if (IsPercentageForVolumeDiscount && DoubleHelper.ConvertDouble(UIVolumeDiscount) > maxVolumeDisCount)
            {
                IsValidMessageForVolumeDiscount = Visibility.Visible;
                ValidationMessagevolumeDiscount = Resources.Discount_Validation_Msg + maxVolumeDisCount + "%)";
            }
            else if (IsAmountForVolumeDiscount && DoubleHelper.ConvertDouble(UIVolumeDiscount) > maxVolAmount)
            {
                IsValidMessageForVolumeDiscount = Visibility.Visible;
                ValidationMessagevolumeDiscount = Resources.DiscountAmt_ValidationMsg + DoubleHelper.RoundedStringWithCurrency(maxVolAmount);
            }
            else
            {
                IsValidMessageForVolumeDiscount = Visibility.Collapsed;
                ValidationMessagevolumeDiscount = string.Empty;
            }

            if (IsPercentageForVolumeDiscount)
            {
                MaxVolumeDiscountInfoMessage = Resources.Max + ": " + maxVolumeDisCount + "%)";
            }
            else if (IsAmountForVolumeDiscount)
            {
                MaxVolumeDiscountInfoMessage = Resources.Max + ": " + DoubleHelper.RoundedStringWithCurrency(maxVolAmount);
            }

            // This cap uses the same per-volume base as IsRefreshDiscountUIValidParameters, so the
            // message and the validity check agree.
            double maxSOAmount = DoubleHelper.RoundedDouble((Model?.Product as Product).Total / (((Model?.Product as Product).TotalVolume) > 0 ? ((Model?.Product as Product).TotalVolume) : 1) * maxSpecialOfferDisCount / 100);
            // Same three-step pattern as the item and volume discounts: a percentage over its cap
            // or an amount over its computed cap shows the message, and anything else clears it.
            if (IsPercentageForSpecialOffer && DoubleHelper.ConvertDouble(UISpecialOfferDiscount) > maxSpecialOfferDisCount)
            {
                IsValidMessageForSpecialOffer = Visibility.Visible;
                SpecialOfferValidationMessage = Resources.Discount_Validation_Msg + maxSpecialOfferDisCount + "%)";
            }
            else if (IsAmountForSpecialOffer && DoubleHelper.ConvertDouble(UISpecialOfferDiscount) > maxSOAmount)
            {
                IsValidMessageForSpecialOffer = Visibility.Visible;
                SpecialOfferValidationMessage = Resources.DiscountAmt_ValidationMsg + DoubleHelper.RoundedStringWithCurrency(maxSOAmount);
            }
            else
            {
                IsValidMessageForSpecialOffer = Visibility.Collapsed;
                SpecialOfferValidationMessage = string.Empty;
            }

            if (IsPercentageForSpecialOffer)
            {
                MaxSpecialOfferDiscountInfoMessage = Resources.Max + ": " + maxSpecialOfferDisCount + "%)";
            }
            else if (IsAmountForSpecialOffer)
            {
                MaxSpecialOfferDiscountInfoMessage = Resources.Max + ": " + DoubleHelper.RoundedStringWithCurrency(maxSOAmount);
            }

            // The validity flag is recalculated after the messages, using the same formulas, so
            // the visible message and IsValidRefreshDiscountUI agree.
            IsValidRefreshDiscountCheck();
            ValidDiscountCheck();
            Log.Info("Inside RefereshDiscountUI ends", MethodBase.GetCurrentMethod(), "");
        }

        public void IsValidRefreshDiscountCheck()
        {
            IsValidRefreshDiscountUI = IsRefreshDiscountUIValidParameters();
        }

        /// <summary>
        /// Mirrors RefereshDiscountUI's cap formulas without touching the UI and returns false at
        /// the first cap exceeded. The closing log entry is written only when every cap passes.
        /// </summary>
        public bool IsRefreshDiscountUIValidParameters()
        {
            Log.Info("Inside IsRefreshDiscountUIValidParameters", MethodBase.GetCurrentMethod(), "");
            double quantity = (DoubleHelper.ConvertDouble(Quantity) < 0) ? (DoubleHelper.ConvertDouble(Quantity) * -1) : DoubleHelper.ConvertDouble(Quantity);
            double maxAmount = DoubleHelper.RoundedDouble((DoubleHelper.ConvertDouble(UIPrice) * quantity) * maxDisCount / 100);
            if (IsPercentage && DoubleHelper.ConvertDouble(UIDiscount) > maxDisCount)
            {
                return false;
            }
            else if (IsAmount && DoubleHelper.ConvertDouble(UIDiscount) > maxAmount)
            {
                return false;
            }

            double maxVolAmount = DoubleHelper.RoundedDouble((Model?.Product as Product).Total / (((Model?.Product as Product).TotalVolume) > 0 ? ((Model?.Product as Product).TotalVolume) : 1) * maxVolumeDisCount / 100);
            if (IsPercentageForVolumeDiscount && DoubleHelper.ConvertDouble(UIVolumeDiscount) > maxVolumeDisCount)
            {
                return false;
            }
            else if (IsAmountForVolumeDiscount && DoubleHelper.ConvertDouble(UIVolumeDiscount) > maxVolAmount)
            {
                return false;
            }

            double maxSOAmount = DoubleHelper.RoundedDouble((Model?.Product as Product).Total / (((Model?.Product as Product).TotalVolume) > 0 ? ((Model?.Product as Product).TotalVolume) : 1) * maxSpecialOfferDisCount / 100);
            if (IsPercentageForSpecialOffer && DoubleHelper.ConvertDouble(UISpecialOfferDiscount) > maxSpecialOfferDisCount)
            {
                return false;
            }
            else if (IsAmountForSpecialOffer && DoubleHelper.ConvertDouble(UISpecialOfferDiscount) > maxSOAmount)
            {
                return false;
            }

            Log.Info("Inside IsRefreshDiscountUIValidParameters ends", MethodBase.GetCurrentMethod(), "");
            return true;
        }

        #region Free quantity

        public Visibility ShowFreeQuantityVisibility
        {
            get { return showFreeQuantityVisibility; }
            set
            {
                showFreeQuantityVisibility = value;
                OnPropertyChanged("ShowFreeQuantityVisibility");
            }
        }

        public bool IsFreeQuantityAvailable
        {
            get { return isFreeQuantityAvailable; }
            set
            {
                isFreeQuantityAvailable = value;
                OnPropertyChanged("IsFreeQuantityAvailable");
            }
        }

        /// <summary>
        /// Only changes the value when free quantity is enabled for the product. Validation and
        /// change notification run for every assignment, including rejected ones.
        /// </summary>
        public string FreeQuantity
        {
            get => freeQuantity;
            set
            {
                if ((Model?.Product as Product).ProductProperty.IsEnableFreeQuantity)
                {
                    // Empty text and a lone "." are stored as typed so that the user can keep
                    // editing, but they are not pushed to the product.
                    if (string.IsNullOrEmpty(value))
                    {
                        freeQuantity = value;
                    }
                    else if (value == ".")
                    {
                        freeQuantity = value;
                    }
                    else if (!value.Contains("-") && ((decimalDigit == 0 && !value.Contains(".")) ||
                             (decimalDigit > 0 && value.Count(x => x == '.') <= 1 &&
                              StringHelper.CheckDigits(value, true, decimalDigit))) && double.TryParse(value, out _))
                    {
                        freeQuantity = value;
                        // A positive value marks the free quantity as applied on the product, and
                        // zero clears the mark. The parsed number is then copied to
                        // Product.FreeQuantity.
                        if (Convert.ToDouble(value) > 0)
                        {
                            (Model?.Product as Product).ProductProperty.IsFreeQuantityApplied = true;
                        }
                        else if (Convert.ToDouble(value) == 0)
                        {
                            (Model?.Product as Product).ProductProperty.IsFreeQuantityApplied = false;
                            FreeContentErrorVisibility = Visibility.Collapsed;
                        }

                        if (double.TryParse(value, out double result))
                            (Model?.Product as Product).FreeQuantity = result;
                        FreeQuantityErrorVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // With free quantity disabled, the value is forced to "0.00". The error is
                    // shown only once construction has finished, so loading the line does not flag
                    // it.
                    freeQuantity = "0.00";
                    if (!isCallFromConstructor)
                    {
                        FreeQuantityErrorVisibility = Visibility.Visible;
                    }
                }

                // Free quantity is validated before quantity, then the combined flag is rebuilt.
                // VerifyQuantities reads both strings, so changing one can change the other's
                // validity.
                FreeQtycheck();
                IsValidQtyCheck();
                SetInternalValidParameters();
                OnPropertyChanged("FreeQuantity");
            }
        }

        private void FreeQtycheck()
        {
            IsValidFreeQty = IsFreeQuantityValidParameters();
        }
        public bool IsFreeQuantityValidParameters()
        {
            // Free quantity validation only for volumetric. because  in other verticals in the Product RSP we ll have the price calculation for quantity 1
            //in volumetric we ll update the free quantity after calculation. so we need to validate free quantity.
            if (AppSettings.WebReporter.CurrentVertical.IsVolumetric)
            {
                // Empty or "." is invalid here. Well-formed text goes on to VerifyQuantities, and
                // any other text falls through to true.
                if ((Model?.Product as Product).ProductProperty.IsEnableFreeQuantity)
                {
                    if (string.IsNullOrEmpty(freeQuantity))
                    {
                        return false;
                    }
                    if (freeQuantity == ".")
                    {
                        return false;
                    }
                    if (!freeQuantity.Contains("-") && ((decimalDigit == 0 && !freeQuantity.Contains(".")) ||
                               (decimalDigit > 0 && freeQuantity.Count(x => x == '.') <= 1 &&
                                StringHelper.CheckDigits(freeQuantity, true, decimalDigit))))
                    {
                        return VerifyQuantities();
                    }
                }
            }


            return true;
        }

        public bool IsValidFreeQty
        {
            get => isValidFreeQty;
            set => isValidFreeQty = value;
        }

        /// <summary>
        /// Both strings must parse as numbers, so an empty free quantity also makes the quantity
        /// check fail. A line with zero quantity and zero free quantity is invalid.
        /// </summary>
        private bool VerifyQuantities()
        {
            bool isQuantityValid = double.TryParse(quantity, out var qty);
            bool isFreeQuantityValid = double.TryParse(freeQuantity, out var freeQty);

            double maxSalesQty = (Model?.Product as Product)?.SaleReturnQty ?? 0;

            // The sales-return limit is expressed in base units. Dividing by ConversionFactor
            // moves it into the selected unit: a limit of 12 with factor 6 allows 2, so a quantity
            // of 3 fails.
            if ((Model?.Product as Product).SelectedConversion != null && (Model?.Product as Product).ConversionFactor != 0)
            {
                maxSalesQty /= (Model?.Product as Product).ConversionFactor;
            }

            if (!isQuantityValid || !isFreeQuantityValid) return false;

            if (freeQty == 0 && qty == 0) return false;
            // The limits apply only to sales-order carts or lines loaded automatically for a sales
            // order. Free quantity is checked against SaleReturnFreeQty without conversion.
            if ((CartType == CartType.SalesOrder
                        || (Model?.Product as Product)?.IsAutoLoadForSo == true) && (qty > maxSalesQty
                        || freeQty > (Model?.Product as Product)?.SaleReturnFreeQty))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Read by AddCustomization so that the sales-return limit also applies while a sales order
        /// is being converted to a sale.
        /// </summary>
        public bool IsSOToSalesConversionProcess { get; set; }

        public void AddCustomization()
        {
            Product product = Model?.Product as Product;
            // Validate salesreturn qty in sales order and sales order conversion flow
            if (CartType == CartType.SalesOrder
                || IsSOToSalesConversionProcess
                || product.IsAutoLoadForSo)
            {
                // In sales-order flows, an increment that would exceed SaleReturnQty is silently
                // ignored. For example, with a limit of 5 and a quantity of 5, the quantity stays
                // at 5.
                double availableQty = product.Quantity + 1;
                if (availableQty > product.SaleReturnQty)
                {
                    return;
                }
                product.Quantity += 1;
                Quantity = product.Quantity + "";
                return;
            }
            // Return lines grow away from zero: 3 is first made −3 and then becomes −4, and −2
            // becomes −3. Other lines simply add one.
            product.Quantity = product.IsReturn ? (product.Quantity > 0 ? product.Quantity * -1 : product.Quantity) - 1
                : product.Quantity + 1;
            // Assigning the string form to Quantity routes the new value back through that
            // property.
            Quantity = product.Quantity + "";
        }

        public void RemoveCustomization()
        {
            Product product = Model?.Product as Product;
            // Steps down only while above 1, so a positive quantity is not reduced to 1 or below
            // by this path.
            if (product.Quantity > 1)
            {
                product.Quantity -= 1;
                Quantity = product.Quantity + "";
                return;
            }

            // Return quantities step toward −1 (for example −3 becomes −2) and stop there.
            if (product.IsReturn && product.Quantity < -1)
            {
                product.Quantity += 1;
                Quantity = product.Quantity + "";
                return;
            }

            // For sales orders, the quantity is reassigned unchanged, which only re-runs the
            // Quantity property. Other lines at the limit are left alone.
            if (CartType == CartType.SalesOrder)
            {
                product.Quantity = product.Quantity;
                Quantity = product.Quantity + "";
                return;
            }

        }

        /// <summary>
        /// Maps a UI element name to its tag id; an unrecognised name returns an empty string.
        /// </summary>
        public string GetTagId(string uiName)
        {
            string res = string.Empty;
            switch (uiName)
            {
                case "discount":
                    res = "AIDISC";
                    break;
                case "price":
                    res = "REDTT";
                    break;
                case "free":
                    res = "FREEQTY";
                    break;
            }
            return res;
        }
        #endregion
    }
}
