/*
 * Holds the data for a reprinted transaction: RePrintContent carries header fields, totals and
 * discount and offer figures, along with a sequence of ReprintProduct lines and an optional
 * ReprintLabelContent. Each ...WithCurrency property formats its numeric partner through
 * DoubleHelper.RoundedStringWithCurrency on every read, so only the double needs setting. None of
 * the classes raise change notifications. All values should therefore be in place before a view
 * reads them, because later changes will not refresh a bound display.
 */
using System.Windows;
using Evvevo.POS.Core.Helpers;
using System.Collections.Generic;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class ReprintProduct
    {
        public int Slno { get; set; }

        public long Id { get; set; }

        public string Name { get; set; }

        public double Quantity { get; set; }

        public double FreeQuantity { get; set; }

        public double Price { get; set; }
        /// <summary>
        /// Recomputed from Price on every get rather than cached, so it always reflects the current
        /// Price.
        /// </summary>
        public string PriceWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(Price);
            }
        }

        public double Amount { get; set; }
        public string AmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(Amount);
            }
        }

        public double ItemDiscountAmount { get; set; }
        public string ItemDiscountAmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(ItemDiscountAmount);
            }
        }
        /// <summary>
        /// Kept as a preformatted string, unlike the amount, so no rounding or currency formatting
        /// is applied here.
        /// </summary>
        public string ItemDiscountPercentage { get; set; }
        /// <summary>
        /// Has no initializer, so it takes the enum's default value, Visible, unless a caller sets
        /// it.
        /// </summary>
        public Visibility ProductSerialNumberVisibility { get; set; }
        public string ProductSerialNumberString { get; set; }
        public double DataGridRowHeight { get; set; }
    }

    public class RePrintContent
    {
        public string CustomerName { set; get; }

        public string SalesManName { set; get; }

        /// <summary>
        /// Starts Collapsed, so the salesman row stays hidden unless a caller explicitly switches
        /// it on.
        /// </summary>
        public Visibility ShowSalesMan { set; get; } = Visibility.Collapsed;

        public string CustomerMobile { set; get; }

        public string TransNumber { set; get; }

        public string TransDate { set; get; }

        public string ReprintReturnDate { set; get; }

        public string ReprintBillRemarks { set; get; }
        public Visibility ShowReprintBillRemark { set; get; } = Visibility.Collapsed;

        public string ManualBillNO { set; get; }

        public string ManualBillDate { set; get; }

        public double ManualBillAmount { set; get; }

        public string AdjustedBillNo { set; get; }

        /// <summary>
        /// Null until assigned. If a lazy query is assigned here, it is re-run each time the
        /// sequence is enumerated.
        /// </summary>
        public IEnumerable<ReprintProduct> ReprintProducts { set; get; }

        public ReprintLabelContent LabelContent { get; set; }

        public double TotalAmount { set; get; }

        public string TotalAmountWithCurrency
        {
            get
            {
               return DoubleHelper.RoundedStringWithCurrency(TotalAmount);
            }
        }

        /// <summary>
        /// Typed dynamic, so member access on it is resolved only at run time and a mismatch
        /// surfaces as a runtime error rather than a compile error.
        /// </summary>
        public dynamic TranscationBuilder { set; get; }      

        public double BillDiscountAmount { set; get; }

        public string BillDiscountAmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(BillDiscountAmount);
            }
        }
        public string BillDiscountPercentage { get; set; }

        /// <summary>
        /// Backing field that starts as Collapsed; the property adds no logic over it.
        /// </summary>
        private Visibility isBillDiscountApplied = Visibility.Collapsed;

        public Visibility IsBillDiscountApplied
        {
            get { return isBillDiscountApplied; }
            set { isBillDiscountApplied = value; }
        }

        public double BillOfferAmount { get; set; }
        public string BillOfferAmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(BillOfferAmount);
            }
        }
        /// <summary>
        /// Unlike IsBillDiscountApplied, this and the other offer and scheme visibilities have no
        /// initializer and default to Visible. A caller must set Collapsed to hide a row, for
        /// example when its amount is zero.
        /// </summary>
        public Visibility IsBillOfferAmountVisibility { get; set; }

        public double BillSchemeDiscountAmount { get; set; }
        public string BillSchemeDiscountAmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(BillSchemeDiscountAmount);
            }
        }
        public Visibility IsBillSchemeOfferAmountVisibility { get; set; }        

        public double ItemOfferAmount { get; set; }
        /// <summary>
        /// Formats ItemOfferAmount despite the repeated "Amount" in the name.
        /// </summary>
        public string ItemOfferAmountAmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(ItemOfferAmount);
            }
        }
        public Visibility IsItemOfferAmountVisibility { get; set; }

        public double ItemFlatOfferAmount { set; get; }
        public string ItemFlatOfferAmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(ItemFlatOfferAmount);
            }
        }
        public Visibility IsFlatOfferAmountVisibility { get; set; }

        public double ItemSchemeDiscountAmount { get; set; }
        public string ItemSchemeDiscountAmountWithCurrency
        {
            get
            {
                return DoubleHelper.RoundedStringWithCurrency(ItemSchemeDiscountAmount);
            }
        }
        public Visibility IsItemSchemeOfferAmountVisibility { get; set; }        
    }

    /// <summary>
    /// Plain holder for the label's transaction number, date and party name;
    /// RePrintContent.LabelContent stays null until one is assigned.
    /// </summary>
    public class ReprintLabelContent
    {
        public string TransNumber { get; set; }
        public string TransDate { get; set; }
        public string PartyName { get; set; }
    }
}
