/*
 * Holds the totals panel shown beside a bill: numeric totals, their currency-formatted strings,
 * per-row visibility flags, layout margins and the low-margin warning. Callers assign the numeric
 * totals, and most of those setters copy the value into Model.CartSegment. Several string getters
 * rebuild their text from the matching number on every read, so the cart can hold an assigned
 * string while the panel shows the formatted number. Visibility does not react to changes:
 * SetUIVisibility reads the current totals, cart and bill grid and sets each row, and
 * SetBillMarginColor sets the margin flags and the bridge's button states, so both must run after
 * the values they read. GetTaxBeforeDiscountValue and GetTotalViewOrder order the tax and discount
 * rows, SetTaxSummaryMargin picks margins for the current view, and ChargesRefreshCommand hands a
 * refresh to the bill grid.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.Platform.BillGridCustomization.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    /// <summary>
    /// Summary panel state for the billing screen. Most numeric setters write the same value
    /// through to Model.CartSegment, so they need a non-null cart.
    /// </summary>
    public class TotalLibViewModel : ViewModelBase<SalesLibViewModel>
    {
        #region Fields and Properties
        /// <summary>
        /// Grand total behind TotalAmount. UITotalAmount's getter formats this number whenever a
        /// binding reads it, so the panel shows this value rather than any string assigned to
        /// UITotalAmount.
        /// </summary>
        private double totalAmount = 0;
        /// <summary>
        /// The four charge strings start as "0.00" and are never derived from numbers in this
        /// class; they change only when a caller assigns UIDeliveryCharge, UIMiscCharges,
        /// UIPackingCharges or UIFreightCharges.
        /// </summary>
        private string uiDeliveryCharge = "0.00";
        private string uiMiscCharges = "0.00";
        private string uiPackingCharges = "0.00";
        private string uiFreightCharges = "0.00";
        /// <summary>
        /// Replaced by the UITotalAmount getter on its first read, so this starting text never
        /// reaches a binding that reads through the property.
        /// </summary>
        private string uiTotalAmount = "0.0";
        /// <summary>
        /// Item, bill and overall discount totals. The bill total alone feeds the discount text,
        /// while the bill and item totals together decide the combined discount row in
        /// SetUIVisibility.
        /// </summary>
        private double totalItemDiscountAmount = 0;
        private double totalBillDiscountAmount = 0;
        private double totalDiscountAmount = 0;
        private string uiTotalDiscountAmount = "0.0";
        private double billDiscountPercentage = 0;
        /// <summary>
        /// Bracketed percentage text such as "(5%)". Only the BillDiscountPercentage setter
        /// rebuilds it, so it stays null until that setter first runs.
        /// </summary>
        private string billDiscountPercentageContent;
        private double billDiscountAmount = 0;
        private double totalPriceWithoutTax = 0;
        private double subtotal = 0;
        private string uitotalPriceWithoutTax = "0.0";
        private string uiSubTotal = "0.0";
        private double totalTaxAmount = 0;
        private string uiTotalTaxAmount = "0.0";
        /// <summary>
        /// Rounding adjustment behind RoundOffAmount. Nothing here restricts its sign, and
        /// UIRoundOffAmount formats whatever value it holds.
        /// </summary>
        private double roundOffAmount = 0;
        private double advanceAmount = 0;
        private string uiRoundOffAmount = "0.0";
        private string uiAdvanceAmount = "0.0";
        /// <summary>
        /// Both collapse flags are overwritten from the config file at the end of the constructor,
        /// so these initial values apply only while the constructor runs.
        /// </summary>
        private bool isTouchSaleSummaryCollapse = true;
        private bool isStandardsalesSummaryCollapse = false;
        /// <summary>
        /// Line count behind TotalProduct. Assigning TotalProduct also rebuilds both product labels
        /// and the remark text from this count and the quantity fields below.
        /// </summary>
        private int totalProduct = 0;
        private string uiTotalProduct;
        private string transactionUITotalProduct;
        /// <summary>
        /// The TotalProduct setter reads these three fields directly, not through their properties,
        /// when it builds the product labels.
        /// </summary>
        private double totalQuantity = 0;
        private double totalFreeQuantity = 0;
        private double totalVolume = 0;
        private double deliveryCharge = 0;
        private double miscCharges = 0;
        private bool isBillDiscountOfferApplied;
        private string uiOfferDiscountString;
        /// <summary>
        /// Set once in the constructor from the configuration factory's rounding value. The
        /// formatting calls in this class do not pass it, so changing it does not alter the strings
        /// built here.
        /// </summary>
        private int decimalPlaces;
        private bool isEnableAmountEditing;
        private bool isSalesSummaryCollapsed;
        private ICommand chargesRefreshCommand;
        private bool showDeliveryCharges;
        /// <summary>
        /// Row positions used by the layout: discount first and tax second until GetTotalViewOrder
        /// or the config lookup swaps them.
        /// </summary>
        private int discountRowOrder = 1;
        private int taxRowOrder = 2;
        private bool showAdvanceCharges = false;
        private double totalItemExtraCess = 0;
        /// <summary>
        /// Label texts for the discount rows. They are stored and announced as given, with no
        /// formatting applied in this class.
        /// </summary>
        private string flatDiscountUIContent;
        private string transactionBillRemark;
        private string itemDiscountUIContent;
        private string totalDiscountContnet;
        /// <summary>
        /// SchemeOfferResult and SpecialOfferResult store these without writing to the cart and
        /// without a change notification, so a binding picks up a new value only when it re-reads
        /// for another reason.
        /// </summary>
        private double schemeOfferResult = 0;
        private double specialOfferResult = 0;
        private string uiTotalItemDiscountAmount;
        private string uiTotalBillDiscountAmount;
        private string uiTotalItemExtraCess;
        /// <summary>
        /// Offer discount totals. Each is mirrored to a cart field when set, and SetUIVisibility
        /// opens the matching row whenever the value is non-zero.
        /// </summary>
        private double totalSpecialBillDiscount = 0;
        private double totalSchemeBillDiscount = 0;
        private double totalSchemeDiscount = 0;
        private double totalSpecialDiscountAmount = 0;
        private double totalFlatOfferDiscountAmount = 0;
        /// <summary>
        /// Percentages for the scheme and special bill offers, mirrored to the cart. No visibility
        /// rule in this class reads them.
        /// </summary>
        private double schemeBillDiscountPercent = 0;
        private double specialBillDiscountPercent = 0;
        /// <summary>
        /// Most visibility fields from here on are recomputed by SetUIVisibility. The remaining
        /// ones are set by the TotalProduct setter or by callers.
        /// </summary>
        private Visibility isEnableAmountEditingVisibility;
        private Visibility isTotalBillDiscountVisibility;
        private Visibility isTotaltemDiscountVisibility;
        private Visibility isBillDiscountPercentageVisibility;
        private Visibility isBillOfferVisibility;
        private Visibility isTotalBillDiscountItemDiscountVisibility;
        private Visibility isAdvanceVisibility;
        private Visibility isTotalItemExtraCessVisisbility;
        private string schemeDiscountUIContent;
        private string specialDiscountUIContent;
        private string specialBillDiscountUIContent;
        private string schemeBillDiscountUIContent;
        private string billDiscountContent;
        private Visibility isTotalSchemeItemDiscountAmountVisibility;
        private Visibility isTotalSpecialItemDiscountAmountVisibility;
        private Visibility isTotalSchemeIBillDiscountAmountVisibility;
        private Visibility isTotalSpecialIBillDiscountAmountVisibility;
        private Visibility isTotalFlatDiscountAmountVisibility;
        private Visibility isOfferBillDiscountVisibilty;
        private Visibility isSchemeBillDiscountVisibility;
        private Visibility showBillRemarksVisibility;
        /// <summary>
        /// Both start collapsed. The TotalProduct setter opens the volume row for volumetric
        /// verticals and sets the product row otherwise.
        /// </summary>
        private Visibility showVolumeUIProduct = Visibility.Collapsed;
        private Visibility uiTotalProductVisibility = Visibility.Collapsed;
        private bool paymentPageTotal = false;
        private Visibility receiptTotalVisibility;
        /// <summary>
        /// Fixed by the constructor argument. SetUIVisibility and the TotalProduct setter read it
        /// to switch between receipt and normal totals.
        /// </summary>
        private bool isReceiptPage;
        private Visibility receiptVisibility;
        /// <summary>
        /// The charge rows stay collapsed until SetUIVisibility finds a positive charge on the
        /// cart.
        /// </summary>
        private Visibility deliveryChargeVisibility = Visibility.Collapsed;
        private Visibility packingChargeVisibility = Visibility.Collapsed;
        private Visibility miscChargeVisibility = Visibility.Collapsed;
        private Visibility freightChargeVisibility = Visibility.Collapsed;
        private Visibility setVisibilityForSalesSummaryHeader;
        private Thickness taxSummaryMargin;
        private Thickness totalTextMargin;
        private Thickness scrollViewerMargin;
        private Thickness salesSummaryPanelMargin;
        private string salesSummaryHeader;
        /// <summary>
        /// Profit text starts as "0.0" and changes only when a caller assigns the UI profit
        /// properties. The numeric profit fields are not formatted into it here.
        /// </summary>
        private string uiTotalProfitPercentage = "0.0";
        private string uiTotalProfitAmount = "0.0";
        /// <summary>
        /// Profit rows start collapsed. SetUIVisibility can open the detail rows but never closes
        /// them, and it closes the overall row when the bill is empty or both detail rows are
        /// collapsed.
        /// </summary>
        private Visibility isBillProfitVisibility = Visibility.Collapsed;
        private Visibility isBillProfitAmountVisibility = Visibility.Collapsed;
        private Visibility isBillProfitPercentageVisibility = Visibility.Collapsed;
        /// <summary>
        /// Numeric profit values read by SetUIVisibility and SetBillMarginColor. Neither value is
        /// formatted into the profit strings in this class.
        /// </summary>
        private double totalProfitPercentage = 0;
        private double totalProfitAmount = 0;
        /// <summary>
        /// Outputs of SetBillMarginColor, which clears all of them before it decides again on each
        /// call.
        /// </summary>
        private bool lessBillMarginColor = false;
        private bool greaterBillMargin = false;
        private Visibility lessBillMarginMessageVisibility = Visibility.Collapsed;
        private string lessBillMarginMessage;
        /// <summary>
        /// Payment-side strings and their visibility flags are only stored and announced. Nothing
        /// in this class computes them, so the flags keep their collapsed start value until a
        /// caller sets them.
        /// </summary>
        private string uiTotalAmountForSplit;
        private string uIWriteOffAmount;
        private Visibility uIWriteOffAmountVisibility = Visibility.Collapsed;
        private Visibility uIBalanceDueVisibility = Visibility.Collapsed;
        private string uIBalanceDueAmount;
        private string uIPaidAmount;
        private Visibility uIPaidAmountVisibility = Visibility.Collapsed;
        private Visibility uIWriteOffAmountBorderVisibility = Visibility.Collapsed;
        private string uICreditsAppliedAmount;
        private Visibility uICreditsAppliedAmountVisibility = Visibility.Collapsed;
        /// <summary>
        /// After SetUIVisibility exactly one of these two is Visible: the collection view for
        /// collection carts and the sales view for any other cart.
        /// </summary>
        private Visibility salesViewVisibility;
        private Visibility collectionEntryVisibility;

        /// <summary>
        /// The receipt flag must be set before SetUIVisibility, which reads it to choose the
        /// receipt rows. The header depends on the cart type, and a null cart falls through to the
        /// sales header.
        /// </summary>
        public TotalLibViewModel(SalesLibViewModel model, bool isReceiptsPage)
            : base(model)
        {
            isReceiptPage = isReceiptsPage;
            // Falls back to 0 decimal places when there is no configuration factory.
            DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
            // Copied once from the current base product. A later change there is not picked up by
            // this view model.
            BillDiscountContent = AppSettings.WebReporter.CurrentBaseProduct.BillDiscountContent;
            // The null check on a bool always passes, so delivery charges follow the vertical
            // option alone. A null CurrentVertical makes the comparison false and skips the block.
            if (AppSettings.WebReporter.CurrentVertical?.IsDeliveryChargeOption != null && AppSettings.WebReporter.CurrentVertical.IsDeliveryChargeOption)
            {
                // Only ever set to true here. When the option is off, the flag keeps its false
                // default.
                ShowDeliveryCharges = true;
            }
            // Nothing else in this class opens the advance row, so it stays collapsed unless a
            // caller sets IsAdvanceVisibility.
            IsAdvanceVisibility = Visibility.Collapsed;
            if (Model.CartSegment?.CartType == CartType.OrderProcessing)
            {
                SalesSummaryHeader = Resources.OrderSummary_Header;
            }
            else if (Model.CartSegment?.CartType == CartType.CollectionEntry)
            {
                SalesSummaryHeader = Resources.Collection_Summary_Grouping_UI;
            }
            else
            {
                SalesSummaryHeader = Resources.Sales_Summary_Grouping_UI;
            }
            // Runs while every total is still zero, so every amount-driven row starts collapsed.
            // IsEnableAmountEditing is still false at this point, so the editing row depends only
            // on the cart config. Model.BillGridViewModel must already exist, because
            // SetUIVisibility reads its BillItem.
            SetUIVisibility();
            // The standard collapse flag is the negation of the config value, while the touch flag
            // is copied as is.
            IsStandardsalesSummaryCollapse = !ConfigFileResolver.ConfigInfo.IsStandardsalesSummaryCollapse;
            IsTouchSaleSummaryCollapse = ConfigFileResolver.ConfigInfo.IsTouchSaleSummaryCollapse;
        }
        public Thickness SalesSummaryPanelMargin
        {
            get
            {
                return salesSummaryPanelMargin;
            }
            set
            {
                salesSummaryPanelMargin = value;
                // Notification names are string literals here and throughout the class, so
                // renaming a property needs the matching string changed as well, or its bindings
                // stop updating.
                OnPropertyChanged("SalesSummaryPanelMargin");
            }
        }
        public Thickness TaxSummaryMargin
        {
            get
            {
                return taxSummaryMargin;
            }
            set
            {
                taxSummaryMargin = value;
                OnPropertyChanged("TaxSummaryMargin");
            }
        }
        public Thickness TotalTextMargin
        {
            get
            {
                return totalTextMargin;
            }
            set
            {
                totalTextMargin = value;
                OnPropertyChanged("TotalTextMargin");
            }
        }
        public Thickness ScrollViewerMargin
        {
            get
            {
                return scrollViewerMargin;
            }
            set
            {
                scrollViewerMargin = value;
                OnPropertyChanged("ScrollViewerMargin");
            }
        }
        public Visibility SetVisibilityForSalesSummaryHeader
        {
            get
            {
                return setVisibilityForSalesSummaryHeader;
            }
            set
            {
                setVisibilityForSalesSummaryHeader = value;
                OnPropertyChanged("SetVisibilityForSalesSummaryHeader");
            }
        }
        public Visibility CollectionEntryVisibility
        {
            get
            {
                return collectionEntryVisibility;
            }
            set
            {
                collectionEntryVisibility = value;
                OnPropertyChanged("CollectionEntryVisibility");
            }
        }
        public Visibility SalesViewVisibility
        {
            get
            {
                return salesViewVisibility;
            }
            set
            {
                salesViewVisibility = value;
                OnPropertyChanged("SalesViewVisibility");
            }
        }
        public string SalesSummaryHeader
        {
            get
            {
                return salesSummaryHeader;
            }
            set
            {
                salesSummaryHeader = value;
                OnPropertyChanged("SalesSummaryHeader");
            }
        }
        public string BillDiscountContent
        {
            get
            {
                return billDiscountContent;
            }
            set
            {
                billDiscountContent = value;
                OnPropertyChanged("BillDiscountContent");
            }
        }
        public bool IsTouchSaleSummaryCollapse
        {
            get
            {
                return isTouchSaleSummaryCollapse;
            }
            set
            {
                isTouchSaleSummaryCollapse = value;
                OnPropertyChanged("IsTouchSaleSummaryCollapse");
            }
        }

        public bool IsStandardsalesSummaryCollapse
        {
            get
            {
                return isStandardsalesSummaryCollapse;
            }
            set
            {
                isStandardsalesSummaryCollapse = value;
                OnPropertyChanged("IsStandardsalesSummaryCollapse");
            }
        }
        /// <summary>
        /// Only SetUIVisibility reads it, together with IsEnableAmountEditing. Changing it later
        /// does not refresh the editing row until SetUIVisibility runs again.
        /// </summary>
        public bool ShowDeliveryCharges
        {
            get
            {
                return showDeliveryCharges;
            }
            set
            {
                showDeliveryCharges = value;
                OnPropertyChanged("ShowDeliveryCharges");
            }
        }
        public bool IsReceiptPage
        {
            // Changing this later does not run SetUIVisibility again, so the receipt rows keep
            // their old state until that method is called.
            get { return isReceiptPage; }
            set
            {
                isReceiptPage = value;
                OnPropertyChanged("IsReceiptPage");
            }
        }
        /// <summary>
        /// GetTotalViewOrder writes this together with TaxRowOrder. A direct assignment changes
        /// only this one position.
        /// </summary>
        public int DiscountRowOrder
        {
            get
            {
                return discountRowOrder;
            }
            set
            {
                discountRowOrder = value;
                OnPropertyChanged("DiscountRowOrder");
            }
        }
        public int TaxRowOrder
        {
            get
            {
                return taxRowOrder;
            }
            set
            {
                taxRowOrder = value;
                OnPropertyChanged("TaxRowOrder");
            }
        }

        public bool ShowAdvanceCharges
        {
            get
            {
                return showAdvanceCharges;
            }
            set
            {
                showAdvanceCharges = value;
                OnPropertyChanged("ShowAdvanceCharges");
            }
        }
        public double TotalSpecialBillDiscount
        {
            get
            {
                return totalSpecialBillDiscount;
            }
            set
            {
                totalSpecialBillDiscount = value;
                // Mirrors the value into the cart. Visibility of the offer rows is not refreshed
                // until SetUIVisibility runs.
                Model.CartSegment.TotalSpecialBillDiscountAmount = value;
                OnPropertyChanged("TotalSpecialBillDiscount");
            }
        }
        public double SchemeOfferResult
        {
            get { return schemeOfferResult; }
            set { schemeOfferResult = value; }
        }
        public double SpecialOfferResult
        {
            get { return specialOfferResult; }
            set { specialOfferResult = value; }
        }
        /// <summary>
        /// SetUIVisibility reads this for both the combined offer row and the scheme bill row.
        /// </summary>
        public double TotalSchemeBillDiscount
        {
            get
            {
                return totalSchemeBillDiscount;
            }
            set
            {
                totalSchemeBillDiscount = value;
                Model.CartSegment.TotalSchemeBillDiscountAmount = value;
                OnPropertyChanged("TotalSchemeBillDiscount");
            }
        }
        public double SchemeBillDiscountPercent
        {
            get
            {
                return schemeBillDiscountPercent;
            }
            set
            {
                schemeBillDiscountPercent = value;
                Model.CartSegment.SchemeBillDiscountPercent = value;
                OnPropertyChanged("SchemeBillDiscountPercent");
            }
        }
        public double SpecialBillDiscountPercent
        {
            get
            {
                return specialBillDiscountPercent;
            }
            set
            {
                specialBillDiscountPercent = value;
                Model.CartSegment.SpecialBillDiscountPercent = value;
                OnPropertyChanged("SpecialBillDiscountPercent");
            }
        }
        /// <summary>
        /// Has no effect on the UI until SetUIVisibility runs, which combines it with
        /// ShowDeliveryCharges.
        /// </summary>
        public bool IsEnableAmountEditing
        {
            get
            {
                return isEnableAmountEditing;
            }
            set
            {
                // The incoming value is kept only for an order-processing cart that is not a print
                // screen; every other cart forces false. No change notification is raised, so
                // bindings to this property do not update.
                isEnableAmountEditing = Model.CartSegment.IsPrintScreen == false && Model.CartSegment.CartType == CartType.OrderProcessing ? value : false;
            }
        }
        public bool IsSalesSummaryCollapsed
        {
            get { return isSalesSummaryCollapsed; }
            set
            {
                isSalesSummaryCollapsed = value;
                OnPropertyChanged("IsSalesSummaryCollapsed");
            }
        }
        public Visibility IsEnableAmountEditingVisibility
        {
            get { return isEnableAmountEditingVisibility; }
            set
            {
                isEnableAmountEditingVisibility = value;
                OnPropertyChanged("IsEnableAmountEditingVisibility");
            }
        }

        public Visibility ReceiptTotalVisibility
        {
            get { return receiptTotalVisibility; }
            set
            {
                receiptTotalVisibility = value;
                OnPropertyChanged("ReceiptTotalVisibility");
            }
        }

        public Visibility ReceiptVisibility
        {
            get { return receiptVisibility; }
            set
            {
                receiptVisibility = value;
                OnPropertyChanged("ReceiptVisibility");
            }
        }

        /// <summary>
        /// This and the other amount-driven flags are overwritten on each SetUIVisibility call, so
        /// a value assigned directly lasts only until the next call.
        /// </summary>
        public Visibility IsTotalBillDiscountVisibility
        {
            get { return isTotalBillDiscountVisibility; }
            set
            {
                isTotalBillDiscountVisibility = value;
                OnPropertyChanged("IsTotalBillDiscountVisibility");
            }
        }
        public Visibility IsAdvanceVisibility
        {
            get { return isAdvanceVisibility; }
            set
            {
                isAdvanceVisibility = value;
                OnPropertyChanged("IsAdvanceVisibility");
            }
        }
        public Visibility IsTotalBillDiscountItemDiscountVisibility
        {
            get { return isTotalBillDiscountItemDiscountVisibility; }
            set
            {
                isTotalBillDiscountItemDiscountVisibility = value;
                OnPropertyChanged("IsTotalBillDiscountItemDiscountVisibility");
            }
        }
        public Visibility IsTotalItemExtraCessVisisbility
        {
            get { return isTotalItemExtraCessVisisbility; }
            set
            {
                isTotalItemExtraCessVisisbility = value;
                OnPropertyChanged("IsTotalItemExtraCessVisisbility");
            }
        }
        public Visibility IsBillOfferVisibility
        {
            get { return isBillOfferVisibility; }
            set
            {
                isBillOfferVisibility = value;
                OnPropertyChanged("IsBillOfferVisibility");
            }
        }
        public Visibility IsTotaltemDiscountVisibility
        {
            get { return isTotaltemDiscountVisibility; }
            set
            {
                isTotaltemDiscountVisibility = value;
                OnPropertyChanged("IsTotaltemDiscountVisibility");
            }
        }
        public Visibility IsTotalSchemeItemDiscountAmountVisibility
        {
            get { return isTotalSchemeItemDiscountAmountVisibility; }
            set
            {
                isTotalSchemeItemDiscountAmountVisibility = value;
                OnPropertyChanged("IsTotalSchemeItemDiscountAmountVisibility");
            }
        }

        /// <summary>
        /// SetUIVisibility opens this from TotalSpecialBillDiscount alone. The scheme bill discount
        /// has its own flag below.
        /// </summary>
        public Visibility IsOfferBillDiscountVisibilty
        {
            get { return isOfferBillDiscountVisibilty; }
            set
            {
                isOfferBillDiscountVisibilty = value;
                OnPropertyChanged("IsOfferBillDiscountVisibilty");
            }
        }
        public Visibility IsSchemeBillDiscountVisibility
        {
            get { return isSchemeBillDiscountVisibility; }
            set
            {
                isSchemeBillDiscountVisibility = value;
                OnPropertyChanged("IsSchemeBillDiscountVisibility");
            }
        }

        public Visibility IsTotalSchemeIBillDiscountAmountVisibility
        {
            get { return isTotalSchemeIBillDiscountAmountVisibility; }
            set
            {
                isTotalSchemeIBillDiscountAmountVisibility = value;
                OnPropertyChanged("IsTotalSchemeIBillDiscountAmountVisibility");
            }
        }
        public Visibility IsTotalSpecialIBillDiscountAmountVisibility
        {
            get { return isTotalSpecialIBillDiscountAmountVisibility; }
            set
            {
                isTotalSpecialIBillDiscountAmountVisibility = value;
                OnPropertyChanged("IsTotalSpecialIBillDiscountAmountVisibility");
            }
        }
        public Visibility IsTotalSpecialItemDiscountAmountVisibility
        {
            get { return isTotalSpecialItemDiscountAmountVisibility; }
            set
            {
                isTotalSpecialItemDiscountAmountVisibility = value;
                OnPropertyChanged("IsTotalSpecialItemDiscountAmountVisibility");
            }
        }
        public Visibility IsTotalFlatDiscountAmountVisibility
        {
            get { return isTotalFlatDiscountAmountVisibility; }
            set
            {
                isTotalFlatDiscountAmountVisibility = value;
                OnPropertyChanged("IsTotalFlatDiscountAmountVisibility");
            }
        }
        public Visibility IsBillDiscountPercentageVisibility
        {
            get { return isBillDiscountPercentageVisibility; }
            set
            {
                isBillDiscountPercentageVisibility = value;
                OnPropertyChanged("IsBillDiscountPercentageVisibility");
            }
        }

        public Visibility UIWriteOffAmountVisibility
        {
            get { return uIWriteOffAmountVisibility; }
            set
            {
                uIWriteOffAmountVisibility = value;
                OnPropertyChanged("UIWriteOffAmountVisibility");
            }
        }

        public Visibility UIBalanceDueVisibility
        {
            get { return uIBalanceDueVisibility; }
            set
            {
                uIBalanceDueVisibility= value;
                OnPropertyChanged("UIBalanceDueVisibility");
            }
        }
        
        public Visibility ShowBillRemarksVisibility
        {
            get { return showBillRemarksVisibility; }
            set
            {
                showBillRemarksVisibility = value;
                OnPropertyChanged("ShowBillRemarksVisibility");
            }
        }
        /// <summary>
        /// Only ever switched to Visible, by the TotalProduct setter for volumetric verticals.
        /// Nothing in this class collapses it again.
        /// </summary>
        public Visibility ShowVolumeUIProduct
        {
            get { return showVolumeUIProduct; }
            set
            {
                showVolumeUIProduct = value;
                OnPropertyChanged("ShowVolumeUIProduct");
            }
        }

        public Visibility UITotalProductVisibility
        {
            get { return uiTotalProductVisibility; }
            set
            {
                uiTotalProductVisibility = value;
                OnPropertyChanged("UITotalProductVisibility");
            }
        }

        /// <summary>
        /// Follows the cart's DeliveryCharge, which the DeliveryCharge setter also writes. Only a
        /// value above zero opens it, so a zero or negative charge keeps it collapsed.
        /// </summary>
        public Visibility DeliveryChargeVisibility
        {
            get { return deliveryChargeVisibility; }
            set
            {
                deliveryChargeVisibility = value;
                OnPropertyChanged("DeliveryChargeVisibility");
            }
        }

        public Visibility PackingChargeVisibility
        {
            get { return packingChargeVisibility; }
            set
            {
                packingChargeVisibility = value;
                OnPropertyChanged("PackingChargeVisibility");
            }
        }

        /// <summary>
        /// Reads the cart's MiscCharges, which the MiscCharges property in this class does not
        /// write, so assigning MiscCharges here never opens this row by itself.
        /// </summary>
        public Visibility MiscChargeVisibility
        {
            get { return miscChargeVisibility; }
            set
            {
                miscChargeVisibility = value;
                OnPropertyChanged("MiscChargeVisibility");
            }
        }

        public Visibility FreightChargeVisibility
        {
            get { return freightChargeVisibility; }
            set
            {
                freightChargeVisibility = value;
                OnPropertyChanged("FreightChargeVisibility");
            }
        }

        public bool PaymentPageTotal
        {
            get { return paymentPageTotal; }
            set
            {
                paymentPageTotal = value;
                OnPropertyChanged("PaymentPageTotal");
            }
        }

        public string ItemDiscountUIContent
        {
            get
            {
                return this.itemDiscountUIContent;
            }

            set
            {
                this.itemDiscountUIContent = value;
                this.OnPropertyChanged("ItemDiscountUIContent");
            }
        }
        public string FlatDiscountUIContent
        {
            get
            {
                return this.flatDiscountUIContent;
            }

            set
            {
                this.flatDiscountUIContent = value;
                this.OnPropertyChanged("FlatDiscountUIContent");
            }
        }
        public string SchemeDiscountUIContent
        {
            get
            {
                return this.schemeDiscountUIContent;
            }

            set
            {
                this.schemeDiscountUIContent = value;
                this.OnPropertyChanged("SchemeDiscountUIContent");
            }
        }
        public string SpecialDiscountUIContent
        {
            get
            {
                return this.specialDiscountUIContent;
            }

            set
            {
                this.specialDiscountUIContent = value;
                this.OnPropertyChanged("SpecialDiscountUIContent");
            }
        }
        public string SchemeBillDiscountUIContent
        {
            get
            {
                return this.schemeBillDiscountUIContent;
            }

            set
            {
                this.schemeBillDiscountUIContent = value;
                this.OnPropertyChanged("SchemeBillDiscountUIContent");
            }
        }
        public string SpecialBillDiscountUIContent
        {
            get
            {
                return this.specialBillDiscountUIContent;
            }

            set
            {
                this.specialBillDiscountUIContent = value;
                this.OnPropertyChanged("SpecialBillDiscountUIContent");
            }
        }
        public string TotalDiscountContnet
        {
            get
            {
                return this.totalDiscountContnet;
            }

            set
            {
                this.totalDiscountContnet = value;
                this.OnPropertyChanged("TotalDiscountContnet");
            }
        }
        public ICommand ChargesRefreshCommand
        {
            get
            {
                // Created lazily on first read and reused afterwards. Running it reloads the cart
                // items through the bill grid.
                return chargesRefreshCommand ?? (chargesRefreshCommand = new RelayCommand(ChargeRefresh));
            }
        }
        public int DecimalPlaces
        {
            get
            {
                return decimalPlaces;
            }
            set
            {
                decimalPlaces = value;
                OnPropertyChanged("DecimalPlaces");
            }
        }

        public double TotalAmount
        {
            get
            {
                return totalAmount;
            }
            set
            {
                totalAmount = value;
                // Written to the cart without a change notification. Bindings see the new value
                // only through UITotalAmount.
                Model.CartSegment.TotalAmount = value;
            }
        }
        /// <summary>
        /// Gets or sets UIOfferDiscountString 
        /// <value>
        /// Set/get string value to bill Offer discount 
        /// </value>
        /// </summary>
        public string UIOfferDiscountString
        {
            // Plain stored text. No bill-offer value in this class is formatted into it.
            get
            {
                return uiOfferDiscountString;
            }
            set
            {
                uiOfferDiscountString = value;
                OnPropertyChanged("UIOfferDiscountString");
            }
        }
        public string UITotalAmount
        {
            get
            {
                // The getter reformats from TotalAmount on every read, so a string assigned
                // through the setter is overwritten on the next read. The setter still pushes the
                // assigned string to the cart.
                uiTotalAmount = DoubleHelper.RoundedStringWithCurrency(TotalAmount);
                return uiTotalAmount;
            }
            set
            {
                uiTotalAmount = value;
                Model.CartSegment.UITotalAmount = value;
                // The notification makes the binding read the value again, and the getter then
                // returns the formatted TotalAmount while the cart keeps the assigned string.
                // Example: TotalAmount 120.5 and an assignment of "abc" leave the cart with "abc"
                // and the panel with the currency-formatted 120.5.
                OnPropertyChanged("UITotalAmount");
            }
        }

        public string UITotalAmountForSplit
        {
            get { return uiTotalAmountForSplit; }
            set
            {
                uiTotalAmountForSplit = value;
                OnPropertyChanged("UITotalAmountForSplit");
            }
        }

        public double TotalSchemeItemDiscountAmount
        {
            get
            {
                return totalSchemeDiscount;
            }
            set
            {
                // The backing field is totalSchemeDiscount. No notification is raised, and
                // SetUIVisibility reads this value for the scheme item row.
                totalSchemeDiscount = value;
                Model.CartSegment.TotalSchemeItemDiscountAmount = value;
            }
        }

        public double TotalSpecialItemDiscountAmount
        {
            get
            {
                return totalSpecialDiscountAmount;
            }
            set
            {
                // No notification is raised. SetUIVisibility reads this value for the special item
                // row.
                totalSpecialDiscountAmount = value;
                Model.CartSegment.TotalSpecialItemDiscountAmount = value;
            }
        }
        public double TotalFlatOfferDiscountAmount
        {
            get
            {
                return totalFlatOfferDiscountAmount;
            }
            set
            {
                totalFlatOfferDiscountAmount = value;
                // Mirrored into the cart's TotalFlatItemDiscountAmount, a field with a different
                // name. SetUIVisibility reads it for the flat discount row.
                Model.CartSegment.TotalFlatItemDiscountAmount = value;
            }
        }
        public double TotalItemDiscountAmount
        {
            get
            {
                return totalItemDiscountAmount;
            }
            set
            {
                // SetUIVisibility reads this for the item discount row and, together with
                // TotalBillDiscountAmount, for the combined row.
                totalItemDiscountAmount = value;
                Model.CartSegment.TotalItemDiscountAmount = value;
            }
        }
        public string UITotalItemDiscountAmount
        {
            get
            {
                return uiTotalItemDiscountAmount;
            }
            set
            {
                // Stored as given, unlike UITotalAmount. No numeric total is formatted into it
                // here.
                uiTotalItemDiscountAmount = value;
                OnPropertyChanged("UITotalItemDiscountAmount");
            }
        }
        /// <summary>
        /// UI Discount Amount
        /// </summary>
        public string UIotalBillDiscountAmount
        {
            get
            {
                return uiTotalBillDiscountAmount;
            }
            set
            {
                uiTotalBillDiscountAmount = value;
                // The notification name follows the property's own spelling, so bindings must use
                // UIotalBillDiscountAmount exactly as written.
                OnPropertyChanged("UIotalBillDiscountAmount");
            }
        }
        public double TotalBillDiscountAmount
        {
            get
            {
                return totalBillDiscountAmount;
            }
            set
            {
                totalBillDiscountAmount = value;
                // Also drives the UITotalDiscountAmount text, but raises no notification. The
                // displayed discount text refreshes only when UITotalDiscountAmount is announced,
                // for example by assigning it.
                Model.CartSegment.TotalBillDiscountAmount = value;
            }
        }
        public double TotalDiscountAmount
        {
            get
            {
                return totalDiscountAmount;
            }
            set
            {
                totalDiscountAmount = value;
                // Written only to the cart. None of the display strings or visibility rules in
                // this class read it.
                Model.CartSegment.TotalDiscountAmount = value;
            }
        }
        public string UITotalDiscountAmount
        {
            get
            {
                // Formatted from the bill discount only, not TotalDiscountAmount, and always
                // prefixed with a minus sign, so a zero discount shows as "-" followed by the
                // formatted zero.
                uiTotalDiscountAmount = "-" + DoubleHelper.RoundedStringWithCurrency(TotalBillDiscountAmount);
                return uiTotalDiscountAmount;

            }
            set
            {
                // The cart receives the assigned string, while the panel shows the text rebuilt
                // from TotalBillDiscountAmount. Example: with a bill discount of 10, the panel
                // shows "-" followed by the formatted 10, whatever string was assigned.
                uiTotalDiscountAmount = value;
                Model.CartSegment.UITotalDiscountAmount = value;
                // Setting the text also asks the bridge to refresh its customized UI, so every
                // assignment triggers that refresh.
                Model.Model.SalesToClientBridge.SalesCustomizationRefreshUI();
                OnPropertyChanged("UITotalDiscountAmount");
            }
        }
        /// <summary>
        /// Bill Discount Percentage
        /// </summary>
        public double BillDiscountPercentage
        {
            get
            {
                return billDiscountPercentage;
            }
            set
            {
                // BillDiscountPercentage itself raises no notification. Only the bracketed content
                // string built next is announced.
                billDiscountPercentage = value;
                Model.CartSegment.BillDiscountPercentage = value;
                // Non-sales carts show the bridge's BillDiscount in brackets, e.g. "(5%)"; sales
                // carts show nothing. The text comes from the bridge, not from the value just
                // assigned.
                this.BillDiscountPercentageContent = Model.CartSegment.CartType != CartType.Invoice ? "(" + DoubleHelper.RoundedDouble(Model.Model.SalesToClientBridge.BillDiscount) + "%)" : string.Empty;
            }
        }
        public string BillDiscountPercentageContent
        {
            get
            {
                return billDiscountPercentageContent;
            }
            set
            {
                billDiscountPercentageContent = value;
                this.OnPropertyChanged("BillDiscountPercentageContent");
            }
        }
        /// <summary>
        /// Bill Discount Amount
        /// </summary>
        public double BillDiscountAmount
        {
            get
            {
                return billDiscountAmount;
            }
            set
            {
                billDiscountAmount = value;
                Model.CartSegment.BillDiscountAmount = value;
                // Every assignment triggers a bridge UI refresh, and no property change is raised
                // for this value itself.
                Model.Model.SalesToClientBridge.SalesCustomizationRefreshUI();
            }
        }
        /// <summary>
        /// Total Price Without Tax
        /// </summary>
        public double TotalPriceWithoutTax
        {
            get
            {
                return totalPriceWithoutTax;
            }
            set
            {
                totalPriceWithoutTax = value;
                // UITotalPriceWithoutTax formats this value when read. Setting this property alone
                // raises no notification for that string.
                Model.CartSegment.TotalPriceWithoutTax = value;
            }
        }

        public double TotalItemExtraCess
        {
            get
            {
                return totalItemExtraCess;
            }
            set
            {
                totalItemExtraCess = value;
                // A non-zero value opens the extra cess row at the next SetUIVisibility.
                // UITotalItemExtraCess is a separate stored string and is not derived from this
                // value.
                Model.CartSegment.TotalItemExtraCess = value;
            }
        }

        public string UITotalItemExtraCess
        {
            get
            {
                return uiTotalItemExtraCess;
            }
            set
            {
                uiTotalItemExtraCess = value;
                OnPropertyChanged("UITotalItemExtraCess");
            }
        }

        public double SubTotal
        {
            get
            {
                return subtotal;
            }
            set
            {
                subtotal = value;
                // UISubTotal formats this value on each read. No notification is raised here.
                Model.CartSegment.SubTotal = value;
            }
        }

        public string UITotalPriceWithoutTax
        {

            get
            {
                // Like UITotalAmount, the getter rebuilds the string from the numeric value, so
                // the setter's string lasts only until the next read.
                uitotalPriceWithoutTax = DoubleHelper.RoundedStringWithCurrency(TotalPriceWithoutTax);
                return uitotalPriceWithoutTax;
            }
            set
            {
                uitotalPriceWithoutTax = value;
                Model.CartSegment.UITotalPriceWithoutTax = value;
                OnPropertyChanged("UITotalPriceWithoutTax");
            }
        }
        public string UISubTotal
        {
            get
            {
                // Same pattern as UITotalAmount: an assigned string reaches the cart, but reads
                // return the formatted SubTotal.
                uiSubTotal = DoubleHelper.RoundedStringWithCurrency(SubTotal);
                return uiSubTotal;
            }
            set
            {
                uiSubTotal = value;
                Model.CartSegment.UISubTotal = value;
                OnPropertyChanged("UISubTotal");
            }
        }
        /// <summary>
        /// Total Tax amount
        /// </summary>
        public double TotalTaxAmount
        {
            get
            {
                return totalTaxAmount;
            }
            set
            {
                totalTaxAmount = value;
                Model.CartSegment.TotalTaxAmount = value;
            }
        }

        public string UITotalTaxAmount
        {
            get
            {
                // Rebuilt from TotalTaxAmount on every read. An assigned string survives only in
                // the cart.
                uiTotalTaxAmount = DoubleHelper.RoundedStringWithCurrency(TotalTaxAmount);
                return uiTotalTaxAmount;
            }
            set
            {
                uiTotalTaxAmount = value;
                Model.CartSegment.UITotalTaxAmount = value;
                OnPropertyChanged("UITotalTaxAmount");
            }
        }
        /// <summary>
        /// Round Off Amounnt
        /// </summary>
        public double RoundOffAmount
        {
            get
            {
                return roundOffAmount;
            }
            set
            {
                roundOffAmount = value;
                Model.CartSegment.RoundOffAmount = value;
            }
        }

        public string UIRoundOffAmount
        {
            get
            {
                uiRoundOffAmount = DoubleHelper.RoundedStringWithCurrency(RoundOffAmount);
                return uiRoundOffAmount;
            }
            set
            {
                uiRoundOffAmount = value;
                Model.CartSegment.UIRoundOffAmount = value;
                OnPropertyChanged("UIRoundOffAmount");
            }
        }

        public string UITotalProfitAmount
        {
            get
            {
                return uiTotalProfitAmount;
            }
            set
            {
                uiTotalProfitAmount = value;
                // Unlike the formatted totals, this string is returned as stored, so it changes
                // only when a caller assigns it. TotalProfitAmount is not formatted into it.
                Model.CartSegment.UITotalProfitAmount = value;
                OnPropertyChanged("UITotalProfitAmount");
            }
        }
        public string UITotalProfitPercentage
        {
            get
            {
                return uiTotalProfitPercentage;
            }
            set
            {
                uiTotalProfitPercentage = value;
                Model.CartSegment.UITotalProfitPercentage = value;
                OnPropertyChanged("UITotalProfitPercentage");
            }
        }

        /// <summary>
        /// Not written to the cart and raises no notification. Both SetUIVisibility and
        /// SetBillMarginColor read it, so set it before calling them.
        /// </summary>
        public double TotalProfitAmount
        {
            get { return totalProfitAmount; }
            set
            {
                totalProfitAmount = value;
            }
        }

        /// <summary>
        /// SetBillMarginColor compares this value against the margin thresholds, so it must be set
        /// before that call.
        /// </summary>
        public double TotalProfitPercentage
        {
            get { return totalProfitPercentage; }
            set
            {
                totalProfitPercentage = value;
            }
        }

        public Visibility IsBillProfitVisibility
        {
            get { return isBillProfitVisibility; }
            set
            {
                // Assigned by SetUIVisibility, whose last check can collapse it again within the
                // same call.
                isBillProfitVisibility = value;
                OnPropertyChanged("IsBillProfitVisibility");
            }
        }
        public Visibility IsBillProfitAmountVisibility
        {
            get { return isBillProfitAmountVisibility; }
            set
            {
                isBillProfitAmountVisibility = value;
                OnPropertyChanged("IsBillProfitAmountVisibility");
            }
        }

        public Visibility IsBillProfitPercentageVisibility
        {
            get { return isBillProfitPercentageVisibility; }
            set
            {
                isBillProfitPercentageVisibility = value;
                OnPropertyChanged("IsBillProfitPercentageVisibility");
            }
        }
        /// <summary>
        /// Kept only locally. UIAdvanceAmount reformats from it on every read.
        /// </summary>
        public double AdvanceAmount
        {
            get
            {
                return advanceAmount;
            }
            set
            {
                advanceAmount = value;
            }
        }

        public string UIAdvanceAmount
        {
            get
            {
                // The setter's text is never sent to the cart, and it lasts only until the next
                // read, which rebuilds it from AdvanceAmount.
                uiAdvanceAmount = DoubleHelper.RoundedStringWithCurrency(AdvanceAmount);
                return uiAdvanceAmount;
            }
            set
            {
                uiAdvanceAmount = value;
                OnPropertyChanged("UIAdvanceAmount");
            }
        }
        public bool IsBillDiscountOfferApplied
        {
            get
            {
                return isBillDiscountOfferApplied;
            }
            set
            {
                isBillDiscountOfferApplied = value;
                OnPropertyChanged("IsBillDiscountOfferApplied");
            }
        }

        public bool LessBillMarginColor
        {
            get { return lessBillMarginColor; }
            set
            {
                lessBillMarginColor = value;
                OnPropertyChanged("LessBillMarginColor");
            }
        }

        public bool GreaterBillMargin
        {
            get { return greaterBillMargin; }
            set
            {
                greaterBillMargin = value;
                                OnPropertyChanged("GreaterBillMargin");
            }
        }

        public Visibility LessBillMarginMessageVisibility
        {
            get { return lessBillMarginMessageVisibility; }
            set
            {
                lessBillMarginMessageVisibility = value;
                OnPropertyChanged("LessBillMarginMessageVisibility");
            }
        }

        public string LessBillMarginMessage
        {
            get { return lessBillMarginMessage; }
            set
            {
                lessBillMarginMessage = value;
                OnPropertyChanged("LessBillMarginMessage");
            }
        }

        /// <summary>
        /// Besides the cart, the setter uses the current vertical and the sales bridge without null
        /// checks, so both must be present whenever this property is assigned.
        /// </summary>
        public int TotalProduct
        {
            get
            {
                return totalProduct;
            }
            set
            {
                totalProduct = value;
                // The count is pushed to the bridge and the cart before the labels are built. The
                // labels read totalQuantity, totalFreeQuantity and totalVolume as they stand now,
                // so set those before TotalProduct or the labels go stale.
                Model.Model.SalesToClientBridge.SetTotalItemCount(value);
                Model.CartSegment.TotalProduct = value;
                // Shown quantity is paid plus free quantity. Example: 3 items, quantity 5 and free
                // 1 gives "(<items>: 3, <qty>: 6)", with the volume appended only for volumetric
                // verticals.
                UITotalProduct = "(" + Resources.No_Of_Items + ": " +
                    totalProduct + ", " + Resources.Quantity + ": " +
                    (totalQuantity + totalFreeQuantity) +
                    (AppSettings.WebReporter.CurrentVertical.IsVolumetric ? ", " + Resources.Volume + ":" + totalVolume : string.Empty) + ")";

                // The transaction line uses a different format from the bracketed label: no
                // brackets, the two parts joined by "  |  ", and no separator added after either
                // resource text. Example: 3 items, quantity 5 and free 1 give the item text
                // followed by 3, then the quantity text followed by 6.
                TransactionUITotalProduct = Resources.Transaction_TotalItem + totalProduct + "  |  " +
                    Resources.Transaction_TotalQuantity + (totalQuantity + totalFreeQuantity) +
                    (AppSettings.WebReporter.CurrentVertical.IsVolumetric ? ", " + Resources.Volume + ":" + totalVolume : string.Empty);

                // Built even for empty or null remarks, because concatenation treats null as
                // empty, so the result is just the label and colon. Whether the remark shows is
                // decided separately on the next line.
                TransactionBillRemark = Resources.Note + ": " + Model.CartSegment.BillRemarks;
                // Remarks are shown only when the app type allows them and the remark is neither
                // null, empty nor a single space.
                ShowBillRemarksVisibility = AppSettings.WebReporter.AppType.ShowBillRemarkOption ? !string.IsNullOrEmpty(Model.CartSegment.BillRemarks) && Model.CartSegment.BillRemarks != " " ? Visibility.Visible : Visibility.Collapsed : Visibility.Collapsed;
                // For volumetric verticals only the volume row is made visible.
                // UITotalProductVisibility is left untouched and keeps its last value.
                if (AppSettings.WebReporter.CurrentVertical.IsVolumetric)
                {
                    ShowVolumeUIProduct = Visibility.Visible;
                }
                else
                {
                    // Collapsed for an empty bill, for collection carts and on the receipt page.
                    UITotalProductVisibility = value == 0 || Model.CartSegment?.CartType == CartType.CollectionEntry || IsReceiptPage? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The TotalProduct setter builds this, so a direct assignment is overwritten the next time
        /// TotalProduct is set. The same holds for TransactionUITotalProduct and
        /// TransactionBillRemark.
        /// </summary>
        public string UITotalProduct
        {
            get
            {
                return uiTotalProduct;
            }
            set
            {
                uiTotalProduct = value;
                OnPropertyChanged("UITotalProduct");
            }
        }

        public string TransactionUITotalProduct
        {
            get
            {
                return transactionUITotalProduct;
            }
            set
            {
                transactionUITotalProduct = value;
                OnPropertyChanged("TransactionUITotalProduct");
            }
        }

        public string TransactionBillRemark
        {
            get
            {
                return transactionBillRemark;
            }
            set
            {
                transactionBillRemark = value;
                OnPropertyChanged("TransactionBillRemark");
            }
        }

        public double TotalQuantity
        {
            get { return totalQuantity; }
            set
            {
                // Raises its own notification but does not rebuild UITotalProduct. The labels are
                // rebuilt only when TotalProduct is assigned.
                totalQuantity = value;
                Model.CartSegment.TotalQuantity = value;
                OnPropertyChanged("TotalQuantity");
            }
        }
        public double TotalFreeQuantity
        {
            get { return totalFreeQuantity; }
            set
            {
                // Added to TotalQuantity in both product labels. It is never shown on its own
                // here.
                totalFreeQuantity = value;
                Model.CartSegment.TotalFreeQuantity = value;
                OnPropertyChanged("TotalFreeQuantity");
            }
        }

        public double TotalVolume
        {
            get { return totalVolume; }
            set
            {
                // Appears in the product labels only for volumetric verticals, and only after
                // TotalProduct is set again.
                totalVolume = value;
                Model.CartSegment.TotalVolume = value;
                OnPropertyChanged("TotalVolume");
            }
        }

        public double DeliveryCharge
        {
            get
            {
                return deliveryCharge;
            }
            set
            {
                // No notification is raised here. The delivery row reads the cart value written on
                // this line at the next SetUIVisibility.
                deliveryCharge = value;
                Model.CartSegment.DeliveryCharge = value;
            }
        }

        public double MiscCharges
        {
            get
            {
                return miscCharges;
            }
            set
            {
                miscCharges = value;
                OnPropertyChanged("MiscCharges");
            }
        }
        public string UIDeliveryCharge
        {
            get
            {
                return uiDeliveryCharge;
            }
            set
            {
                // Stored text, not derived from DeliveryCharge, so the two can differ unless
                // callers set both.
                uiDeliveryCharge = value;
                OnPropertyChanged("UIDeliveryCharge");
            }
        }

        public string UIMiscCharges
        {
            get
            {
                return uiMiscCharges;
            }
            set
            {
                uiMiscCharges = value;
                OnPropertyChanged("UIMiscCharges");
            }
        }
        public string UIPackingCharges
        {
            get
            {
                return uiPackingCharges;
            }
            set
            {
                uiPackingCharges = value;
                OnPropertyChanged("UIPackingCharges");
            }
        }

        public string UIWriteOffAmount
        {
            get
            {
                return uIWriteOffAmount;
            }
            set
            {
                uIWriteOffAmount = value;
                OnPropertyChanged("UIWriteOffAmount");
            }
        }

        public string UIBalanceDueAmount
        {
            get
            {
                return uIBalanceDueAmount;
            }
            set
            {
                uIBalanceDueAmount = value;
                OnPropertyChanged("UIBalanceDueAmount");
            }
        }

        public string UIFreightCharges
        {
            get
            {
                return uiFreightCharges;
            }
            set
            {
                uiFreightCharges = value;
                OnPropertyChanged("UIFreightCharges");
            }
        }

        public string UIPaidAmount
        {
            get
            {
                return uIPaidAmount;
            }
            set
            {
                uIPaidAmount = value;
                OnPropertyChanged("UIPaidAmount");
            }
        }

        public Visibility UIPaidAmountVisibility
        {
            get { return uIPaidAmountVisibility; }
            set
            {
                uIPaidAmountVisibility = value;
                OnPropertyChanged("UIPaidAmountVisibility");
            }
        }

        public Visibility UIWriteOffAmountBorderVisibility
        {
            get { return uIWriteOffAmountBorderVisibility; }
            set
            {
                uIWriteOffAmountBorderVisibility = value;
                OnPropertyChanged("UIWriteOffAmountBorderVisibility");
            }
        }

        public string UICreditsAppliedAmount
        {
            get
            {
                return uICreditsAppliedAmount;
            }
            set
            {
                uICreditsAppliedAmount = value;
                OnPropertyChanged("UICreditsAppliedAmount");
            }
        }

        public Visibility UICreditsAppliedAmountVisibility
        {
            get { return uICreditsAppliedAmountVisibility; }
            set
            {
                uICreditsAppliedAmountVisibility = value;
                OnPropertyChanged("UICreditsAppliedAmountVisibility");
            }
        }
        #endregion

        #region PropertyValueSetter
        /// <summary>
        /// Derives every summary row's visibility from the current totals and cart. Call it again
        /// after the totals change, because setters such as TotalBillDiscountAmount do not refresh
        /// visibility.
        /// </summary>
        public void SetUIVisibility()
        {
            // The editing row also shows whenever the cart config marks delivery charges as
            // applicable, regardless of the editing flag or the vertical option.
            IsEnableAmountEditingVisibility = (IsEnableAmountEditing && ShowDeliveryCharges) || Model?.CartSegment?.CartConfigSegment?.IsDeliveryChargeApplicable == true ? Visibility.Visible : Visibility.Collapsed;
            // The non-zero tests are exact double comparisons, so a leftover such as 0.0000001
            // from arithmetic opens the row, and a negative amount opens it as well.
            IsTotalBillDiscountVisibility = TotalBillDiscountAmount != 0 ? Visibility.Visible : Visibility.Collapsed;
            IsTotaltemDiscountVisibility = TotalItemDiscountAmount != 0 ? Visibility.Visible : Visibility.Collapsed;
            // The combined offer row opens if either offer bill discount is non-zero, while the
            // two separate rows further down open one each. Example: scheme 0 and special 5 open
            // the combined and special rows but not the scheme row.
            IsBillOfferVisibility = TotalSchemeBillDiscount != 0 || TotalSpecialBillDiscount != 0 ? Visibility.Visible : Visibility.Collapsed;
            IsTotalItemExtraCessVisisbility = TotalItemExtraCess != 0 ? Visibility.Visible : Visibility.Collapsed;
            // The combined row appears only when both bill and item discounts are non-zero.
            IsTotalBillDiscountItemDiscountVisibility = TotalBillDiscountAmount != 0 && TotalItemDiscountAmount != 0 ? Visibility.Visible : Visibility.Collapsed;
            // The receipt and non-receipt totals exclude each other, and both depend only on
            // IsReceiptPage.
            ReceiptTotalVisibility = IsReceiptPage ? Visibility.Collapsed : Visibility.Visible;
            ReceiptVisibility = IsReceiptPage ? Visibility.Visible : Visibility.Collapsed;
            IsTotalSchemeItemDiscountAmountVisibility = TotalSchemeItemDiscountAmount != 0 ? Visibility.Visible : Visibility.Collapsed;
            IsTotalSpecialItemDiscountAmountVisibility = TotalSpecialItemDiscountAmount != 0 ? Visibility.Visible : Visibility.Collapsed;
            IsTotalFlatDiscountAmountVisibility = TotalFlatOfferDiscountAmount != 0 ? Visibility.Visible : Visibility.Collapsed;
            IsOfferBillDiscountVisibilty = TotalSpecialBillDiscount != 0 ? Visibility.Visible : Visibility.Collapsed;
            IsSchemeBillDiscountVisibility = TotalSchemeBillDiscount != 0 ? Visibility.Visible : Visibility.Collapsed;
            // The lifted comparison with a null CartSegment is false, so charge rows collapse when
            // there is no cart.
            DeliveryChargeVisibility = Model.CartSegment?.DeliveryCharge > 0 ? Visibility.Visible : Visibility.Collapsed;
            PackingChargeVisibility = Model.CartSegment?.PackingCharge > 0 ? Visibility.Visible : Visibility.Collapsed;
            MiscChargeVisibility = Model.CartSegment?.MiscCharges > 0 ? Visibility.Visible : Visibility.Collapsed;
            FreightChargeVisibility = Model.CartSegment?.FreightCharges > 0 ? Visibility.Visible : Visibility.Collapsed;

            // With a null cart the lifted CartType is null, so the collection view collapses and
            // the sales view shows, because null is not equal to CollectionEntry.
            CollectionEntryVisibility = Model.CartSegment?.CartType == CartType.CollectionEntry ? Visibility.Visible : Visibility.Collapsed;
            SalesViewVisibility = Model.CartSegment?.CartType != CartType.CollectionEntry ? Visibility.Visible : Visibility.Collapsed;

            // The overall profit row is switched on only when a configuration factory exists and
            // the bill has items. Otherwise it keeps its previous value until the final check
            // below.
            if (AppSettings.WebReporter.ConfigurationFactory != null && Model.BillGridViewModel.BillItem.Count() != 0)
            {
                // Becomes Visible only when both the billing profit setting and profit-margin
                // calculation are on. If either is off, the row collapses here.
                IsBillProfitVisibility = AppSettings.WebReporter.ConfigurationFactory.ShowProfitInBilling && AppSettings.WebReporter.CurrentBaseProduct.CalculateProfitMargin ? Visibility.Visible : Visibility.Collapsed;
            }
            // The percentage and amount rows are only ever switched to Visible here, never back to
            // Collapsed, so once shown they stay shown for the life of this view model.
            if (TotalProfitPercentage != 0 && AppSettings.WebReporter.CurrentBaseProduct.CalculateProfitMargin)
            {
                IsBillProfitPercentageVisibility = Visibility.Visible;
            }
            // A negative profit also counts as non-zero, so a loss opens the amount row as long as
            // profit margins are calculated.
            if (TotalProfitAmount != 0  && AppSettings.WebReporter.CurrentBaseProduct.CalculateProfitMargin)
            {
                IsBillProfitAmountVisibility = Visibility.Visible;
            }
            // The final check wins: an empty bill, or both detail rows collapsed, hides the profit
            // row even if it was just made visible above.
            if (Model.BillGridViewModel.BillItem?.Count() == 0 || (IsBillProfitPercentageVisibility == Visibility.Collapsed && isBillProfitAmountVisibility == Visibility.Collapsed))
            {
                IsBillProfitVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Chooses four margins from the view and the hand option and assigns each through its
        /// notifying property. The constructor does not call it, so the margins stay at the default
        /// zero Thickness until a caller runs it.
        /// </summary>
        public void SetTaxSummaryMargin()
        {
            // Only the Fast view (whose cart rows also take right-hand margins) with the
            // right-hand option uses the right-hand margins. Every other layout uses the same
            // default set.
            if (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
            {
                if (ConfigFileResolver.ConfigInfo.EnableRightHandOption == true)
                {
                    // Thickness arguments are left, top, right, bottom. The right-hand layout
                    // widens the left tax margin from 16 to 23, and its negative right margins
                    // extend the scroll viewer and total text 7 units to the right.
                    TaxSummaryMargin = new Thickness(23, 0, 23, 2);
                    ScrollViewerMargin = new Thickness(0, 0, -7, 0);
                    TotalTextMargin = new Thickness(0, 0, -7, 0);
                    // Cast from an application resource, so a missing key or a non-Thickness value
                    // throws at this point.
                    SalesSummaryPanelMargin = (Thickness)Application.Current.Resources["SalesSummaryMarginRHV"];
                }
                else
                {
                    // This branch sets the same values as the non-Touch branch below, so a change
                    // to the default margins must be made in both places.
                    TaxSummaryMargin = new Thickness(16, 0, 23, 2);
                    ScrollViewerMargin = new Thickness(0, 0, 0, 0);
                    TotalTextMargin = new Thickness(0, 0, 0, 0);
                    SalesSummaryPanelMargin = (Thickness)Application.Current.Resources["RightSevenMargin"];
                }
            }
            else
            {
                TaxSummaryMargin = new Thickness(16, 0, 23, 2);
                ScrollViewerMargin = new Thickness(0, 0, 0, 0);
                TotalTextMargin = new Thickness(0, 0, 0, 0);
                SalesSummaryPanelMargin = (Thickness)Application.Current.Resources["RightSevenMargin"];
            }

        }

        private void ChargeRefresh()
        {
            // Sole action of ChargesRefreshCommand. It passes the request to the bill grid and
            // does no calculation in this class.
            Model.BillGridViewModel.RefreshCartItems(false);
        }
        #endregion
        #region Bill Calculation
        /// <summary>
        /// Get Tax and Discount Row order From Config Setting
        /// </summary>
        public void GetTaxBeforeDiscountValue()
        {
            // The try block covers the config lookup, the JSON parse and GetTotalViewOrder alike,
            // so an exception from any of them ends in the default order.
            try
            {
                // Without a configuration factory, the method returns with the row orders as they
                // were and never reaches the default reset in the catch.
                if (AppSettings.WebReporter.ConfigurationFactory != null)
                {
                    // The POSCONFIG string decides the order. When it yields true, tax is placed
                    // above discount. When it yields false, the current orders are left unchanged
                    // rather than reset.
                    var discountRowORder = JsonHelper.GetConfigValue(AppSettings.WebReporter.GetConfigStringValues("POSCONFIG"));
                    if (discountRowORder)
                    {
                        // Puts tax in row 1 and discount in row 2.
                        GetTotalViewOrder(true);
                    }
                }
            }
            catch
            {
                // Any failure while reading the configuration falls back to the default order:
                // discount first, tax second.
                DiscountRowOrder = 1;
                TaxRowOrder = 2;
            }
        }
        /// <summary>
        /// Sets the row positions used by the summary layout. The two orders are always swapped as
        /// a pair so they never share a position.
        /// </summary>
        public void GetTotalViewOrder(bool isTaxBeforeDiscount)
        {
            // Example: true gives tax 1 and discount 2. False restores the constructor defaults of
            // discount 1 and tax 2.
            if (isTaxBeforeDiscount)
            {
                TaxRowOrder = 1;
                DiscountRowOrder = 2;
            }
            else
            {
                TaxRowOrder = 2;
                DiscountRowOrder = 1;
            }
        }
        /// <summary>
        /// Recomputes the low-margin flag, the message and the bridge button states from
        /// TotalProfitPercentage, TotalProduct and the customer. Call it after those values change,
        /// because nothing here reacts to them on its own.
        /// </summary>
        public void SetBillMarginColor()
        {
            // Resets every output first, so a bill that has recovered its margin clears an earlier
            // warning or block.
            LessBillMarginColor = false;
            // Cleared on every call and set again only in the final else branch, when the
            // threshold check ran and passed.
            GreaterBillMargin = false;
            LessBillMarginMessageVisibility = Visibility.Collapsed;
            // The main button is enabled again on every call. Only control mode below can disable
            // it.
            Model.Model.SalesToClientBridge.BillMarginButtonControl = true;
            // The split button starts enabled when there is no DO number or when there is a sales
            // order number; otherwise it starts disabled before the margin check runs.
            Model.Model.SalesToClientBridge.BillMarginButtonControlSplit = string.IsNullOrEmpty(Model.CartSegment.DONumber) || Model.CartSegment?.SalesOrderNumber != 0 ? true : false;
            // Direct cast, so a Customer property holding any other non-null type throws here. A
            // null customer stays null and disables the customer-threshold branch.
            var customer = (Customer)Model.CartSegment?.Customer;

            // Enters the margin check in two cases: profit margin is calculated, the bill has
            // items and the customer has a positive minimum margin; or the bill has items and the
            // configured minimum margin is positive. && binds tighter than ||, so the second case
            // does not depend on the profit-margin setting or on a customer being present.
            if (AppSettings.WebReporter.CurrentBaseProduct.CalculateProfitMargin && TotalProduct > 0
                    && customer != null && customer.MinimumMarginControl > 0
                || TotalProduct > 0 && AppSettings.WebReporter.ConfigurationFactory?.MinimumMarginFromProfitConfig > 0)
            {
                // Either threshold that the bill falls below triggers the low-margin state. With
                // no customer, the lifted comparison against a null minimum is false, so only the
                // configured minimum applies. Example: customer minimum 12, configured minimum 8,
                // profit 10 gives a low margin because 10 < 12.
                if (TotalProfitPercentage < customer?.MinimumMarginControl ||
                    TotalProfitPercentage < AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig)
                {
                    // If neither the warning option nor the control option is on, this color flag
                    // is the only effect: no message, and both buttons keep the states set at the
                    // top.
                    LessBillMarginColor = true;
                    // A warning takes precedence over control. When both options are set, the
                    // message is shown but the bridge buttons stay enabled.
                    if (AppSettings.WebReporter.ConfigurationFactory.WarningOnMinimumMarginControl)
                    {
                        LessBillMarginMessageVisibility = Visibility.Visible;
                        // The warning quotes the customer minimum whenever one is set, even when
                        // the bill fell below only the configured minimum.
                        if (customer?.MinimumMarginControl > 0)
                        {
                            // Example: profit 10 with a customer minimum of 12 fills the warning
                            // with 10 and 12.
                            LessBillMarginMessage = string.Format(Resources.Bill_Margin_Warning, TotalProfitPercentage, customer?.MinimumMarginControl);
                        }
                        else
                        {
                            // Reached only when no customer minimum is set, so the configured
                            // minimum is quoted. Example: profit 5 with a configured minimum of 8
                            // gives 5 and 8.
                            LessBillMarginMessage = string.Format(Resources.Bill_Margin_Warning, TotalProfitPercentage, AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig);
                        }
                    }
                    else if (AppSettings.WebReporter.ConfigurationFactory.ControlOnMinimumMargin)
                    {
                        // Control mode blocks the bridge buttons, including the split button,
                        // until a later call finds the margin acceptable again.
                        LessBillMarginMessageVisibility = Visibility.Visible;
                        Model.Model.SalesToClientBridge.BillMarginButtonControl = false;
                        Model.Model.SalesToClientBridge.BillMarginButtonControlSplit = false;
                        // In control mode the message quotes whichever threshold was actually
                        // breached, checking the customer threshold first.
                        if (TotalProfitPercentage < customer?.MinimumMarginControl)
                        {
                            LessBillMarginMessage = string.Format(Resources.Bill_Margin_Warning, TotalProfitPercentage, customer?.MinimumMarginControl);
                        }
                        else if (TotalProfitPercentage < AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig)
                        {
                            // Example: customer minimum 12, configured minimum 15 and profit 13
                            // skip the customer case because 13 is not below 12, so the message
                            // quotes 15.
                            LessBillMarginMessage = string.Format(Resources.Bill_Margin_Warning, TotalProfitPercentage, AppSettings.WebReporter.ConfigurationFactory.MinimumMarginFromProfitConfig);
                        }
                    }
                }
                else
                {
                    // Set only when the margin check ran and neither threshold was breached. An
                    // empty bill or a bill with no thresholds leaves both flags false.
                    GreaterBillMargin = true;
                }
            }
        }
        #endregion
    }
}
