/*
 * Holds one WPF Visibility value for each column or field of a sale history view, so a binding can
 * show, hide or collapse each one separately. The class raises no change notifications, so values
 * set after a binding has read them are not pushed to the view by this class.
 */
using System.Windows;

namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public class SaleHistoryVisibility
    {
            /// <summary>
            /// An unset property holds default(Visibility), which is Visible, so every field shows
            /// unless a caller hides it.
            /// </summary>
            public Visibility InvoiceNumberVisibility { get; set; }
            public Visibility InvoiceDateVisibility { get; set; }
            public Visibility SkuNoVisibility { get; set; }
            public Visibility QuantityVisibility { get; set; }
            public Visibility FreeQuantityVisibility { get; set; }
            public Visibility PriceVisibility { get; set; }
            public Visibility MrpVisibility { get; set; }
            public Visibility ItemTaxPercentageVisibility { get; set; }
            public Visibility PdiscVisibility { get; set; }
            public Visibility CdiscVisibility { get; set; }
            public Visibility SdiscVisibility { get; set; }
            public Visibility IdVisibility { get; set; }
            public Visibility AmountVisibility { get; set; }
            public Visibility RepNameVisibility { get; set; }
            public Visibility ItemNameVisibility { get; set; }
            public Visibility CustomerNameVisibility { get; set; }
            public Visibility CustomerPlaceVisibility { get; set; }
            public Visibility BillNoVisibility { get; set; }
            public Visibility LandingVisibility { get; set; }
            public Visibility ItemDiscountAmountVisibility { get; set; }
            public Visibility BillDateVisibility { get; set; }
            public Visibility BillDiscountAmountVisibility { get; set; }
            public Visibility ExpiryDateVisibility { get; set; }
            public Visibility IsFreeVisibility { get; set; }
           public Visibility CustomerAddress2Visibility { get; set; }
    }
}
