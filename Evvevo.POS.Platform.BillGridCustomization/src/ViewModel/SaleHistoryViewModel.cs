namespace Evvevo.POS.Platform.BillGridCustomization.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.DataAccess.Helpers;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.WPF.Shared.Controls;
    using Evvevo.POS.WPF.Shared.ViewModel;

    /// <summary>
    /// Represents a class for populating rate history of the selected bill item
    /// </summary>
    public class SaleHistoryViewModel : OkCancelViewModel<BillGridCustomizationViewModel>
    {
        /// <summary>
        /// Represents a private field which will contain total count of object.
        /// </summary>
        private int totalcount;

        /// <summary>
        /// Represents a private field which will contain minimum height of scroll viewer.
        /// </summary>
        private double saleHistoryViewMinHeight;

        /// <summary>
        /// Represents a private field which will contain height of scroll viewer.
        /// </summary>
        private double saleHistoryViewHeight;

        /// <summary>
        /// Represents a private field which will contain width of scroll viewer.
        /// </summary>
        private double saleHistoryViewWidth;

        /// <summary>
        /// Represents a flag to remove default overlay text from search
        /// </summary>
        private bool removeFlag;

        /// <summary>
        /// Represents a private field which will contain search text.
        /// </summary>
        private string searchText;

        /// <summary>
        /// Represents a private field which will contain search view template name.
        /// </summary>
        private string searchViewTemplateName;

        /// <summary>
        /// Represents a private field which will contain the price for display of selected item image
        /// </summary>
        private string uiPrice;

        /// <summary>
        /// Represents a private field which will contain the MRP for display of selected item image
        /// </summary>
        private string uiMRP;

        /// <summary>
        /// Represents a private field which will contain customer search text.
        /// </summary>
        private string customerSearchText;

        /// <summary>
        /// Represents a private field which will contain water mark text.
        /// </summary>
        private string waterMarkText;

        /// <summary>
        /// Represents a private field which will contain customer name shown in search.
        /// </summary>
        private string customerNameInSearchText;

        /// <summary>
        /// Represents a private field which will contain customer address shown in search.
        /// </summary>
        private string customerAddressInSearchText;

        /// <summary>
        /// Represents a private field which will contain selected product.
        /// </summary>
        private Product selectedProduct;

        /// <summary>
        /// Represents a private field which will contain selected customer.
        /// </summary>
        private Customer selectedCustomer;

        /// <summary>
        /// Represents a private field which will contain selected item image.
        /// </summary>
        private BitmapImage selectedItemImage;

        /// <summary>
        /// Represents a private field which will contain a list of objects of type SaleHistory.
        /// </summary>
        private List<SaleHistory> saleHistoryList;

        /// <summary>
        /// Represents a private field which will contain a list of objects of type SaleHistory.
        /// </summary>
        private List<SaleHistory> saleHistoryListView;

        /// <summary>
        /// Assigning the tagitems as observable collection.
        /// </summary>
        private ObservableCollection<string> tagItems;

        /// <summary>
        /// Represents a private field which will contain selected item command.
        /// </summary>
        private ICommand selectedItemCommand;

        /// <summary>
        /// Represents a private field of type ICommand which will contain item remove command.
        /// </summary>
        private ICommand itemRemoveCommand;

        /// <summary>
        /// Represents a private field of type ICommand which will contain customer remove command.
        /// </summary>
        private ICommand removeCustomerCommand;

        /// <summary>
        /// Represents a private field which will contain visibility for adding customer
        /// </summary>
        private Visibility addCustomerVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for removing customer
        /// </summary>
        private Visibility removeCustomerVisibility;

        /// <summary>
        /// Represents a private field which will contain empty sale history visibility.
        /// </summary>
        private Visibility emptySalesHistoryVisibility;

        /// <summary>
        /// Represents a private field which will contain none empty sale history visibility.
        /// </summary>
        private Visibility nonEmptySalesHistoryVisibility;

      
        /// <summary>
        /// a private field which will contain visibility for CustomerVisibility. 
        /// </summary>
        private Visibility customerVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for invoice number.
        /// </summary>
        private Visibility invoiceNumberVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for invoice date.
        /// </summary>
        private Visibility invoiceDateVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for sku no.
        /// </summary>
        private Visibility skuNoVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for quantity.
        /// </summary>
        private Visibility quantityVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for free quantity.
        /// </summary>
        private Visibility freeQuantityVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for price.
        /// </summary>
        private Visibility priceVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for mrp.
        /// </summary>
        private Visibility mrpVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for item tax percentage.
        /// </summary>
        private Visibility itemTaxPercentageVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for percentage discount.
        /// </summary>
        private Visibility pdiscVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for cash discount.
        /// </summary>
        private Visibility cdiscVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for sales discount.
        /// </summary>
        private Visibility sdiscVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for id.
        /// </summary>
        private Visibility idVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for amount.
        /// </summary>
        private Visibility amountVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for rep name.
        /// </summary>
        private Visibility repNameVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for item name.
        /// </summary>
        private Visibility itemNameVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for customer name.
        /// </summary>
        private Visibility customerNameVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for customer place.
        /// </summary>
        private Visibility customerPlaceVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for Bill No.
        /// </summary>
        private Visibility billNoVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for Landing.
        /// </summary>
        private Visibility landingVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for ItemDiscountAmount.
        /// </summary>
        private Visibility itemDiscountAmountVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for BillDate.
        /// </summary>
        private Visibility billDateVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for BillDiscountAmount.
        /// </summary>
        private Visibility billDiscountAmountVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for ExpiryDate.
        /// </summary>
        private Visibility expiryDateVisibility;

        /// <summary>
        /// Represents a private field which will contain visibility for IsFree.
        /// </summary>
        private Visibility isFreeVisibility;

        /// <summary>
        ///  visibility property for Customer Address 2 
        /// </summary>
        private Visibility customerAddress2Visibility;

        /// <summary>
        /// visibility property for customer search box 
        /// </summary>
        private Visibility showSearchForCustomerVisibility;

        /// <summary>
        /// visibility property for  VerticalBaseHasVirtualKeypad
        /// </summary>
        private Visibility hasVirtualKeypad;

        /// <summary>
        /// visibility property for show search in address bar
        /// </summary>
        private Visibility addressBarVisibility;

        /// <summary>
        /// Removed button visibility
        /// </summary>
        private Visibility removeButtonVisibility;
      

        /// <summary>
        /// Initializes a new instance of the <see cref="SaleHistoryViewModel" /> class.
        /// </summary>
        /// <param name="model">Model for Bill Grid Customization</param>
        public SaleHistoryViewModel(BillGridCustomizationViewModel model)
            : base(model, null, null, true, null, false, true)
        {
            this.customerVisibility = Visibility.Collapsed;
            this.invoiceNumberVisibility = Visibility.Collapsed;
            this.invoiceDateVisibility = Visibility.Collapsed;
            this.skuNoVisibility = Visibility.Collapsed;
            this.quantityVisibility = Visibility.Collapsed;
            this.freeQuantityVisibility = Visibility.Collapsed;
            this.priceVisibility = Visibility.Collapsed;
            this.mrpVisibility = Visibility.Collapsed;
            this.itemTaxPercentageVisibility = Visibility.Collapsed;
            this.pdiscVisibility = Visibility.Collapsed;
            this.cdiscVisibility = Visibility.Collapsed;
            this.sdiscVisibility = Visibility.Collapsed;
            this.idVisibility = Visibility.Collapsed;
            this.amountVisibility = Visibility.Collapsed;
            this.repNameVisibility = Visibility.Collapsed;
            this.itemNameVisibility = Visibility.Collapsed;
            this.customerNameVisibility = Visibility.Collapsed;
            this.customerPlaceVisibility = Visibility.Collapsed;
            this.billNoVisibility = Visibility.Collapsed;
            this.landingVisibility = Visibility.Collapsed;
            this.itemDiscountAmountVisibility = Visibility.Collapsed;
            this.billDateVisibility = Visibility.Collapsed;
            this.billDiscountAmountVisibility = Visibility.Collapsed;
            this.expiryDateVisibility = Visibility.Collapsed;
            this.isFreeVisibility = Visibility.Collapsed;
            this.customerAddress2Visibility = Visibility.Collapsed;
            this.showSearchForCustomerVisibility = Visibility.Collapsed;
            this.hasVirtualKeypad = Visibility.Collapsed;
            this.removeButtonVisibility = Visibility.Collapsed;
            this.addressBarVisibility = Visibility.Collapsed;

            this.SelectedProduct = model.SelectedBillItem;
            this.SelectedCustomer = model.SalesToClientBridge.CartSegment.Customer as Customer;
          
            this.CustomerVisibility = this.SelectedCustomer != null
                                      ? Visibility.Visible
                                      : Visibility.Collapsed;

            this.ShowSearchForCustomerVisibility = Visibility.Visible;



            // price for proper selected item image update
            this.UiPrice = this.SelectedProduct?.EditedPrice.ToString(
                CultureInfo.InvariantCulture);

            // MRP for proper selected item image update
            this.UiMRP = this.SelectedProduct?.Mrp.ToString(CultureInfo.InvariantCulture);

            this.BillGridCustomizationViewModel = model;
            this.SmartSearches = this.GetSearchTypes();
            this.CurrentSearchModule = SearchModule.Customer;
            this.TagItems = new ObservableCollection<string>();
            this.WaterMarkText = Resources.Rate_History_Select_Customer;
            this.AddCustomerVisibility = Visibility.Visible;
            this.RemoveCustomerVisibility = Visibility.Collapsed;
            this.RemoveButtonVisibility = Visibility.Visible;
            this.SaleHistoryViewHeight = 410;
            this.SaleHistoryViewMinHeight = 48;
            this.saleHistoryViewWidth = 1000;        
            this.AssignBatchItemImage();
        }

        /// <summary>
        /// Gets a value for Selected Item Command
        /// </summary>
        public ICommand SelectedItemCommand
        {
            get
            {
                return this.selectedItemCommand ?? (this.selectedItemCommand = new RelayCommand<object>(this.ExecuteSearch));
            }
        }

        /// <summary>
        /// Gets a value for Item Remove Command
        /// </summary>
        public ICommand ItemRemoveCommand
        {
            get
            {
                return this.itemRemoveCommand ?? (this.itemRemoveCommand = new RelayCommand<object>(this.RemoveItem));
            }
        }

        /// <summary>
        /// Gets a value for customer removal
        /// </summary>
        public ICommand CustomerRemoveCommand
        {
            get
            {
                return this.removeCustomerCommand ?? (this.removeCustomerCommand = new RelayCommand(this.RemoveCustomer));
            }
        }

        /// <summary>
        /// Gets or sets a value for current search Module
        /// </summary>
        public SearchModule CurrentSearchModule { get; set; }

        /// <summary>
        /// Gets or sets a value for current smart search
        /// </summary>
        public SmartSearch CurrentsmartSearch { get; set; }

        /// <summary>
        /// Gets or sets a value for Customer List
        /// </summary>
        public ObservableCollection<Customer> CustomerList { get; set; }

        /// <summary>
        /// Gets or sets a value for  Search Types
        /// </summary>
        public List<SmartSearch> SmartSearches { get; set; }

        /// <summary>
        /// Gets or sets a value for Bill Grid Customization View Model
        /// </summary>
        public BillGridCustomizationViewModel BillGridCustomizationViewModel { get; set; }

        /// <summary>
        /// Gets or sets a value for WaterMarkText
        /// </summary>
        public string WaterMarkText
        {
            get
            {
                return this.waterMarkText;
            }

            set
            {
                this.waterMarkText = value;
                this.OnPropertyChanged("WaterMarkText");
            }
        }

        /// <summary>
        /// Gets or sets a value for RemoveFlag
        /// </summary>
        public bool RemoveFlag
        {
            get
            {
                return this.removeFlag;
            }

            set
            {
                this.removeFlag = value;
            }
        }

        /// <summary>
        /// Gets or sets a value for CustomerNameInSearchText
        /// </summary>
        public string CustomerNameInSearchText
        {
            get
            {
                return this.customerNameInSearchText;
            }

            set
            {
                this.customerNameInSearchText = value;
                this.OnPropertyChanged("CustomerNameInSearchText");
            }
        }

        /// <summary>
        /// Gets or sets a value for CustomerAddressInSearchText
        /// </summary>
        public string CustomerAddressInSearchText
        {
            get
            {
                return this.customerAddressInSearchText;
            }

            set
            {
                this.customerAddressInSearchText = value;
                this.OnPropertyChanged("CustomerAddressInSearchText");
            }
        }

        /// <summary>
        /// Gets or sets a value for Sales History View Minimum Height
        /// </summary>
        public double SaleHistoryViewMinHeight
        {
            get
            {
                return this.saleHistoryViewMinHeight;
            }

            set
            {
                this.saleHistoryViewMinHeight = value;
                this.OnPropertyChanged("SaleHistoryViewMinHeight");
            }
        }

        /// <summary>
        /// Gets or sets a value for Sales History View Height
        /// </summary>
        public double SaleHistoryViewHeight
        {
            get
            {
                return this.saleHistoryViewHeight;
            }

            set
            {
                this.saleHistoryViewHeight = value;
                this.OnPropertyChanged("SaleHistoryViewHeight");
            }
        }

        /// <summary>
        /// Gets or sets a value for Sales History View Width
        /// </summary>
        public double SaleHistoryViewWidth
        {
            get
            {
                return this.saleHistoryViewWidth;
            }

            set
            {
                this.saleHistoryViewWidth = value;
                this.OnPropertyChanged("SaleHistoryViewWidth");
            }
        }

        /// <summary>
        /// Gets or sets a value for Tag Items
        /// </summary>
        public ObservableCollection<string> TagItems
        {
            get
            {
                return this.tagItems;
            }

            set
            {
                this.tagItems = value;
                this.OnPropertyChanged("TagItems");
            }
        }

        /// <summary>
        /// Gets or sets a value for Search View Template Name
        /// </summary>
        public string SearchViewTemplateName
        {
            get
            {
                return this.searchViewTemplateName;
            }

            set
            {
                this.searchViewTemplateName = value;
                this.OnPropertyChanged("SearchViewTemplateName");
            }
        }

        /// <summary>
        /// Gets or sets a value for Selected Product
        /// </summary>
        public Product SelectedProduct
        {
            get
            {
                return this.selectedProduct;
            }

            set
            {
                this.selectedProduct = value;
                this.OnPropertyChanged("SelectedProduct");
            }
        }

        /// <summary>
        /// Gets or sets a value for Selected Customer
        /// </summary>
        public Customer SelectedCustomer
        {
            get
            {
                return this.selectedCustomer;
            }

            set
            {
                this.selectedCustomer = value;
                this.OnPropertyChanged("SelectedCustomer");
            }
        }

        /// <summary>
        /// Gets or sets a value for Sale History List
        /// </summary>
        public List<SaleHistory> SaleHistoryList
        {
            get
            {
                return this.saleHistoryList;
            }

            set
            {
                this.saleHistoryList = value;
                this.OnPropertyChanged("SaleHistoryList");
            }
        }

        /// <summary>
        /// Gets or sets the price for display of selected item image
        /// </summary>
        public string UiPrice
        {
            get
            {
                return this.uiPrice;
            }

            set
            {
                this.uiPrice = value;
                this.OnPropertyChanged("UiPrice");
            }
        }

        /// <summary>
        /// Gets or sets the MRP for display of selected item image
        /// </summary>
        public string UiMRP
        {
            get
            {
                return this.uiMRP;
            }

            set
            {
                this.uiMRP = value;
                this.OnPropertyChanged("UiMRP");
            }
        }

        /// <summary>
        /// Gets or sets a value for Total Count
        /// </summary>
        public int TotalCount
        {
            get
            {
                return this.totalcount;
            }

            set
            {
                this.totalcount = value;
                this.OnPropertyChanged("TotalCount");
            }
        }

        /// <summary>
        /// Gets or sets the invoice number visibility.
        /// </summary>
        public Visibility InvoiceNumberVisibility
        {
            get
            {
                return this.invoiceNumberVisibility;
            }

            set
            {
                this.invoiceNumberVisibility = value;
                this.OnPropertyChanged("InvoiceNumberVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the invoice date visibility.
        /// </summary>
        public Visibility InvoiceDateVisibility
        {
            get
            {
                return this.invoiceDateVisibility;
            }

            set
            {
                this.invoiceDateVisibility = value;
                this.OnPropertyChanged("InvoiceDateVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the sku no visibility.
        /// </summary>
        public Visibility SkuNoVisibility
        {
            get
            {
                return this.skuNoVisibility;
            }

            set
            {
                this.skuNoVisibility = value;
                this.OnPropertyChanged("SkuNoVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the quantity visibility.
        /// </summary>
        public Visibility QuantityVisibility
        {
            get
            {
                return this.quantityVisibility;
            }

            set
            {
                this.quantityVisibility = value;
                this.OnPropertyChanged("QuantityVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the free quantity visibility.
        /// </summary>
        public Visibility FreeQuantityVisibility
        {
            get
            {
                return this.freeQuantityVisibility;
            }

            set
            {
                this.freeQuantityVisibility = value;
                this.OnPropertyChanged("FreeQuantityVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the price visibility.
        /// </summary>
        public Visibility PriceVisibility
        {
            get
            {
                return this.priceVisibility;
            }

            set
            {
                this.priceVisibility = value;
                this.OnPropertyChanged("PriceVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the MRP visibility.
        /// </summary>
        public Visibility MrpVisibility
        {
            get
            {
                return this.mrpVisibility;
            }

            set
            {
                this.mrpVisibility = value;
                this.OnPropertyChanged("MrpVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the item tax percentage visibility.
        /// </summary>
        public Visibility ItemTaxPercentageVisibility
        {
            get
            {
                return this.itemTaxPercentageVisibility;
            }

            set
            {
                this.itemTaxPercentageVisibility = value;
                this.OnPropertyChanged("ItemTaxPercentageVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the PDISC visibility.
        /// </summary>
        public Visibility PdiscVisibility
        {
            get
            {
                return this.pdiscVisibility;
            }

            set
            {
                this.pdiscVisibility = value;
                this.OnPropertyChanged("PdiscVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the cdisc visibility.
        /// </summary>
        public Visibility CdiscVisibility
        {
            get
            {
                return this.cdiscVisibility;
            }

            set
            {
                this.cdiscVisibility = value;
                this.OnPropertyChanged("CdiscVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the sdisc visibility.
        /// </summary>
        public Visibility SdiscVisibility
        {
            get
            {
                return this.sdiscVisibility;
            }

            set
            {
                this.sdiscVisibility = value;
                this.OnPropertyChanged("SdiscVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the Id visibility.
        /// </summary>
        public Visibility IdVisibility
        {
            get
            {
                return this.idVisibility;
            }

            set
            {
                this.idVisibility = value;
                this.OnPropertyChanged("IdVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the amount visibility.
        /// </summary>
        public Visibility AmountVisibility
        {
            get
            {
                return this.amountVisibility;
            }

            set
            {
                this.amountVisibility = value;
                this.OnPropertyChanged("AmountVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the rep name visibility.
        /// </summary>
        public Visibility RepNameVisibility
        {
            get
            {
                return this.repNameVisibility;
            }

            set
            {
                this.repNameVisibility = value;
                this.OnPropertyChanged("RepNameVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the item name visibility.
        /// </summary>
        public Visibility ItemNameVisibility
        {
            get
            {
                return this.itemNameVisibility;
            }

            set
            {
                this.itemNameVisibility = value;
                this.OnPropertyChanged("ItemNameVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the customer name visibility.
        /// </summary>
        public Visibility CustomerNameVisibility
        {
            get
            {
                return this.customerNameVisibility;
            }

            set
            {
                this.customerNameVisibility = value;
                this.OnPropertyChanged("CustomerNameVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the customer place visibility.
        /// </summary>
        public Visibility CustomerPlaceVisibility
        {
            get
            {
                return this.customerPlaceVisibility;
            }

            set
            {
                this.customerPlaceVisibility = value;
                this.OnPropertyChanged("CustomerPlaceVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the bill no visibility.
        /// </summary>
        public Visibility BillNoVisibility
        {
            get
            {
                return this.billNoVisibility;
            }

            set
            {
                this.billNoVisibility = value;
                this.OnPropertyChanged("BillNoVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the landing visibility.
        /// </summary>
        public Visibility LandingVisibility
        {
            get
            {
                return this.landingVisibility;
            }

            set
            {
                this.landingVisibility = value;
                this.OnPropertyChanged("LandingVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the item discount amount visibility.
        /// </summary>
        public Visibility ItemDiscountAmountVisibility
        {
            get
            {
                return this.itemDiscountAmountVisibility;
            }

            set
            {
                this.itemDiscountAmountVisibility = value;
                this.OnPropertyChanged("ItemDiscountAmountVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the BillDate visibility.
        /// </summary>
        public Visibility BillDateVisibility
        {
            get
            {
                return this.billDateVisibility;
            }

            set
            {
                this.billDateVisibility = value;
                this.OnPropertyChanged("BillDateVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the BillDiscountAmount visibility.
        /// </summary>
        public Visibility BillDiscountAmountVisibility
        {
            get
            {
                return this.billDiscountAmountVisibility;
            }

            set
            {
                this.billDiscountAmountVisibility = value;
                this.OnPropertyChanged("BillDiscountAmountVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the ExpiryDate visibility.
        /// </summary>
        public Visibility ExpiryDateVisibility
        {
            get
            {
                return this.expiryDateVisibility;
            }

            set
            {
                this.expiryDateVisibility = value;
                this.OnPropertyChanged("ExpiryDateVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the IsFree visibility.
        /// </summary>
        public Visibility IsFreeVisibility
        {
            get
            {
                return this.isFreeVisibility;
            }

            set
            {
                this.isFreeVisibility = value;
                this.OnPropertyChanged("IsFreeVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the CustomerVisibility
        /// </summary>
        public Visibility CustomerVisibility
        {
            get
            {
                return this.customerVisibility;
            }

            set
            {
                this.customerVisibility = value;
                this.OnPropertyChanged("CustomerVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the virtual keypad visibility
        /// </summary>
        public Visibility HasVirtualKeypad
        {
            get
            {
                return this.hasVirtualKeypad;
            }

            set
            {
                this.hasVirtualKeypad = value;
                this.OnPropertyChanged("HasVirtualKeypad");
            }
        }

        /// <summary>
        /// Gets or sets the CustomerSearchText
        /// </summary>
        public string CustomerSearchText
        {
            get
            {
                return this.customerSearchText;
            }

            set
            {
                // The typed text is stored only while no filter is active (the view still holds
                // every row) and the value is not empty; an empty value clears the text only when
                // RemoveFlag is set. Any other value keeps the previous text, so the list is
                // refiltered with the old filter.
                if (this.SaleHistoryList.Count == this.SaleHistoryListView.Count && value != string.Empty)
                {
                    this.customerSearchText = value;
                }
                else if (value == string.Empty && this.RemoveFlag)
                {
                    this.customerSearchText = string.Empty;
                }

                // The filter is a case-insensitive substring match on CustomerName using invariant
                // upper-casing, so typing "ram" keeps a row whose name is "Ram Kumar". Empty rows
                // never reach this check because ConstructSalesHistory replaces a blank name with
                // "..".
                this.SaleHistoryListView = string.IsNullOrEmpty(this.customerSearchText)
                    ? this.SaleHistoryList
                    : this.SaleHistoryList.FindAll(
                        i =>
                        i.CustomerName.ToUpper(CultureInfo.InvariantCulture)
                        .Contains(this.customerSearchText.ToUpper(CultureInfo.InvariantCulture)));

                // Newest invoice first. Rows with the same InvoiceDate are ordered by InvoiceNo,
                // which is copied from Id, so the higher Id comes first.
                this.SaleHistoryListView = this.SaleHistoryListView
                    .OrderByDescending(i => i.InvoiceDate)
                    .ThenByDescending(j => j.InvoiceNo).ToList();

                // The empty and non-empty panels are chosen from the count before the "SA" filter
                // below. A customer who has rows but none of type "SA" therefore shows the
                // non-empty panel over an empty grid.
                if (this.SaleHistoryListView.Count > 0)
                {
                    this.EmptySalesHistoryVisibility = Visibility.Collapsed;
                    this.NonEmptySalesHistoryVisibility = Visibility.Visible;
                }
                else
                {
                    this.EmptySalesHistoryVisibility = Visibility.Visible;
                    this.NonEmptySalesHistoryVisibility = Visibility.Collapsed;
                }

                // Only rows of transaction type "SA" are kept while the customer search is shown.
                // Every path in this class sets ShowSearchForCustomerVisibility to Visible except
                // SetVirtualKeyBoardProperties when there are fewer than 5 rows.
                if (this.ShowSearchForCustomerVisibility == Visibility.Visible)
                {
                    this.SaleHistoryListView =
                        this.SaleHistoryListView.Where(i => i.TransactionType == "SA").ToList();
                }

                // The SaleHistoryListView setter has already raised this change and updated
                // TotalCount, so this notification is sent again.
                this.OnPropertyChanged("SaleHistoryListView");
                this.OnPropertyChanged("CustomerSearchText");
            }
        }

        /// <summary>
        /// Gets or sets the CustomerAddress2Visibility
        /// </summary>
        public Visibility CustomerAddress2Visibility
        {
            get
            {
                return this.customerAddress2Visibility;
            }

            set
            {
                this.customerAddress2Visibility = value;
                this.OnPropertyChanged("CustomerAddress2Visibility");
            }
        }

        /// <summary>
        /// Gets or sets the ShowSearchForCustomerVisibility
        /// </summary>
        public Visibility ShowSearchForCustomerVisibility
        {
            get
            {
                return this.showSearchForCustomerVisibility;
            }

            set
            {
                this.showSearchForCustomerVisibility = value;
                this.OnPropertyChanged("ShowSearchForCustomerVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the AddCustomerVisibility
        /// </summary>
        public Visibility AddCustomerVisibility
        {
            get
            {
                return this.addCustomerVisibility;
            }

            set
            {
                this.addCustomerVisibility = value;
                this.OnPropertyChanged("AddCustomerVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the RemoveCustomerVisibility
        /// </summary>
        public Visibility RemoveCustomerVisibility
        {
            get
            {
                return this.removeCustomerVisibility;
            }

            set
            {
                this.removeCustomerVisibility = value;
                this.OnPropertyChanged("RemoveCustomerVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the RemoveButtonVisibility
        /// </summary>
        public Visibility RemoveButtonVisibility
        {
            get
            {
                return this.removeButtonVisibility;
            }

            set
            {
                this.removeButtonVisibility = value;
                this.OnPropertyChanged("RemoveButtonVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value for Sale History List View
        /// </summary>
        public List<SaleHistory> SaleHistoryListView
        {
            get
            {
                return this.saleHistoryListView;
            }

            set
            {
                this.saleHistoryListView = value;
                // TotalCount always follows the assigned list. Assigning null throws here because
                // Count is read before any check.
                this.TotalCount = this.SaleHistoryListView.Count;
                this.OnPropertyChanged("SaleHistoryListView");
                this.OnPropertyChanged("TotalCount");
            }
        }

        /// <summary>
        /// Gets or sets a value for Selected Item Image
        /// </summary>
        public BitmapImage SelectedItemImage
        {
            get
            {
                return this.selectedItemImage;
            }

            set
            {
                this.selectedItemImage = value;
                this.OnPropertyChanged("SelectedItemImage");
            }
        }

        /// <summary>
        /// Gets or sets the SearchText
        /// </summary>
        public string SearchText
        {
            get
            {
                return this.searchText;
            }

            set
            {
                this.searchText = value;
                this.OnPropertyChanged("SearchText");
            }
        }

        /// <summary>
        /// Gets or sets the AddressBarVisibility
        /// </summary>
        public Visibility AddressBarVisibility
        {
            get
            {
                return this.addressBarVisibility;
            }

            set
            {
                this.addressBarVisibility = value;
                this.OnPropertyChanged("AddressBarVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the EmptySalesHistoryVisibility
        /// </summary>
        public Visibility EmptySalesHistoryVisibility
        {
            get
            {
                return this.emptySalesHistoryVisibility;
            }

            set
            {
                this.emptySalesHistoryVisibility = value;
                this.OnPropertyChanged("EmptySalesHistoryVisibility");
            }
        }

        /// <summary>
        /// Gets or sets the NonEmptySalesHistoryVisibility
        /// </summary>
        public Visibility NonEmptySalesHistoryVisibility
        {
            get
            {
                return this.nonEmptySalesHistoryVisibility;
            }

            set
            {
                this.nonEmptySalesHistoryVisibility = value;
                this.OnPropertyChanged("NonEmptySalesHistoryVisibility");
            }
        }

        /// <summary>
        /// Gets or sets sale history visibility.
        /// </summary>
        private SaleHistoryVisibility saleHistoryVisibility { get; set; }

        /// <summary>
        /// Assign Batch Item Image
        /// </summary>
        public void AssignBatchItemImage()
        {
            // An image is loaded when either the remote or the local URL is present. Otherwise the
            // image is cleared so that nothing from a previous item remains.
            if (this.SelectedProduct?.ImageUrl != null || this.SelectedProduct?.ImageLocalUrl != null)
            {
                this.SelectedItemImage = ImageSourcHelper.GetBitmapImage(
                this.SelectedProduct,
                this.BillGridCustomizationViewModel.SalesToClientBridge.GetSyncEngine() as
                Platform.SyncEngine.Helpers.SyncEngine);
            }
            else
            {
                this.SelectedItemImage = null;
            }
        }

        /// <summary>
        /// It shows the sales history of the selected customer
        /// </summary>
        /// <param name="saleHistory">List of customer sales</param>
        /// <returns>list of Sales for given param</returns>
        public List<SaleHistory> GetSalesHistory(List<SaleHistory> saleHistory)
        {
            this.ShowSearchForCustomerVisibility = Visibility.Visible;
            this.CustomerVisibility = Visibility.Collapsed;
            // SelectedCustomer is read without a null check here, unlike in
            // GetAllCustomerSalesHistory. This method therefore requires a customer to be set. The
            // address bar is hidden only when both address lines are empty.
            this.AddressBarVisibility = ListHelper.IsNullOrEmpty(this.SelectedCustomer.Address1) && ListHelper.IsNullOrEmpty(this.SelectedCustomer.Address2) ? Visibility.Collapsed : Visibility.Visible;
            // Passing true asks the product settings for the column layout used for a single
            // customer's history.
            this.SetRateHistoryColumnsVisibility(true);
            return this.ConstructSalesHistory(saleHistory);
        }

        /// <summary>
        /// It shows all customer sales history
        /// </summary>
        /// <param name="saleHistory">List of all customer sales</param>
        /// <returns>All customer sales list</returns>
        public List<SaleHistory> GetAllCustomerSalesHistory(List<SaleHistory> saleHistory)
        {
            this.ShowSearchForCustomerVisibility = Visibility.Visible;
            this.CustomerVisibility = Visibility.Collapsed;
            if (this.SelectedCustomer != null)
            {
                this.AddressBarVisibility = ListHelper.IsNullOrEmpty(this.SelectedCustomer.Address1) && ListHelper.IsNullOrEmpty(this.SelectedCustomer.Address2) ? Visibility.Collapsed : Visibility.Visible;
            }

            // Passing false asks for the layout used when showing all customers' sales.
            this.SetRateHistoryColumnsVisibility(false);
            return this.ConstructSalesHistory(saleHistory);
        }

        /// <summary>
        /// This function sets the virtual keyboard property 
        /// </summary>
        public void SetVirtualKeyBoardProperties()
        {
            // The customer search box is only offered when there are at least 5 rows. With fewer
            // rows the box is hidden and the view falls through to the height calculation below.
            if (this.SaleHistoryList.Count >= 5)
            {
                this.ShowSearchForCustomerVisibility = Visibility.Visible;

                // With the built-in keyboard the list is made shorter (210 instead of 410) to
                // leave room for the keypad. That branch still goes on to the height calculation
                // below.
                if (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
                {
                    this.HasVirtualKeypad = Visibility.Visible;
                    this.SaleHistoryViewMinHeight = 48;
                    this.SaleHistoryViewHeight = 210;
                }
                else
                {
                    this.HasVirtualKeypad = Visibility.Collapsed;
                    this.SaleHistoryViewMinHeight = 48;
                    this.SaleHistoryViewHeight = 410;
                    // Without the built-in keyboard the fixed 410 height is kept and the
                    // calculation below is skipped.
                    return;
                }
            }
            else
            {
                this.ShowSearchForCustomerVisibility = Visibility.Collapsed;
                this.SaleHistoryViewHeight = 410;
                // The field is written directly, so no change notification is raised for the
                // minimum height here. It already holds 48 from the constructor unless changed
                // elsewhere.
                this.saleHistoryViewMinHeight = 48;
            }

            // The height is rounded down to whole rows of 54 units, so no row is cut off. For
            // example, 300 remaining gives 300 / 54 = 5.55, which truncates to 5, and 5 × 54 =
            // 270.
            double scrollViewerRemainHeight = AppSettings.WebReporter.CalculateScrollHeight();
            double count = scrollViewerRemainHeight / 54;

            this.SaleHistoryViewHeight = Math.Truncate(count) * 54;
        }

        /// <summary>
        /// Gets Search Values
        /// </summary>
        /// <param name="token"> Cancellation Token Value</param>
        /// <returns>Search Values</returns>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                this.SearchViewTemplateName = "CustomerTemplateWithMobileAndEmail";
                // A query starting with "@" switches to the smart search list instead of searching
                // customers. An empty query returns nothing.
                if (!string.IsNullOrEmpty(this.SearchText))
                {
                    if (this.SearchText.StartsWith("@", StringComparison.Ordinal))
                    {
                        this.CurrentSearchModule = SearchModule.SmartSearch;
                        return this.SmartSearches;
                    }

                    return this.CustomerSearch(this.searchText);
                }
            }
            catch (Exception exception)
            {
                // Any failure in the search is logged to the Windows log only and is not shown to
                // the user. The method then returns an empty result.
                var exceptionExtracted = ExceptionHandler.Exception(exception, exception.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.DataAccessProcess,
                             ErrorCode.NullReference, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(exceptionExtracted, MethodBase.GetCurrentMethod());
            }

            return Enumerable.Empty<List<SmartSearch>>();
        }

        /// <summary>
        /// Executes the search
        /// </summary>
        /// <param name="result">Search control raising the command</param>
        public void ExecuteSearch(object result)
        {
            if (result == null)
            {
                return;
            }

            switch (this.CurrentSearchModule)
            {
                case SearchModule.Customer:
                    {
                        this.TagItems?.Clear();
                        // The flag is cleared before CustomerSearchText is assigned so that a
                        // later empty assignment does not wipe the chosen filter until
                        // RemoveCustomer sets the flag again.
                        this.removeFlag = false;
                        // The selected customer is taken from the list box named "PART_ListBox"
                        // inside the LiveSearchTextBox template. A result of any other type, or a
                        // template without that part, throws here.
                        var selectedItem =
                      (((result as LiveSearchTextBox).Template.FindName("PART_ListBox", result as LiveSearchTextBox) as ListBox).SelectedItem as Customer);

                        this.CustomerNameInSearchText = selectedItem?.Name;

                        // With no selection, only the name is cleared. The current filter and the
                        // visibilities are left as they are.
                        if (selectedItem == null) break;

                        // The two address lines are joined with ",  " only when both are present.
                        // For example, "12 Main St" and "Town" give "12 Main St,  Town".
                        this.CustomerAddressInSearchText = (selectedItem?.Address1 ?? string.Empty) + (!string.IsNullOrEmpty(selectedItem.Address1) && !string.IsNullOrEmpty(selectedItem.Address2) ? ",  " : string.Empty) + selectedItem.Address2;

                        this.AddressBarVisibility = ListHelper.IsNullOrEmpty(this.CustomerAddressInSearchText) ? Visibility.Collapsed : Visibility.Visible;

                        this.CustomerSearchText = selectedItem?.Name;

                        this.CustomerNameVisibility = Visibility.Collapsed;

                        this.CustomerPlaceVisibility = Visibility.Collapsed;

                        this.AddCustomerVisibility = Visibility.Collapsed;

                        this.RemoveCustomerVisibility = Visibility.Visible;

                        this.RemoveButtonVisibility = Visibility.Visible;

                        this.WaterMarkText = string.Empty;

                        // Runs after the filter is applied. At this point SaleHistoryList must
                        // already be set, because it is read for the row count.
                        this.SetVirtualKeyBoardProperties();

                        if (selectedItem != null)
                        {
                            this.TagItems?.Add(Resources.CustomerAt);
                        }
                    }

                    break;
            }
        }

       /// <summary>
       /// Removes the selected customer from the search
       /// </summary>
        private void RemoveCustomer()
        {
            this.RemoveCustomerVisibility = Visibility.Collapsed;

            this.RemoveButtonVisibility = Visibility.Collapsed;

            this.AddCustomerVisibility = Visibility.Visible;

            this.CustomerNameVisibility = Visibility.Visible;

            this.CustomerPlaceVisibility = Visibility.Visible;

            // Setting the flag first lets the empty assignment below actually clear the filter
            // text instead of keeping the old name.
            this.removeFlag = true;

            this.CustomerSearchText = string.Empty;

            this.CustomerNameInSearchText = string.Empty;

            this.WaterMarkText = Resources.Rate_History_Select_Customer;

            // The view is rebuilt directly from the full list: only "SA" rows, newest first. This
            // matches what the CustomerSearchText setter produces with no filter.
            this.SaleHistoryListView = this.SaleHistoryList;

            this.SaleHistoryListView = this.SaleHistoryListView.Where(i => i.TransactionType == "SA").ToList();

            this.SaleHistoryListView = this.SaleHistoryListView
                .OrderByDescending(i => i.InvoiceDate)
                .ThenByDescending(j => j.InvoiceNo).ToList();

            this.TagItems.Clear();
        }

        /// <summary>
        /// Get Search Types
        /// </summary>
        /// <returns>Returns the smart search list</returns>
        private List<SmartSearch> GetSearchTypes()
        {
            // The only smart search offered is the customer search, with Id 2.
            var result = new List<SmartSearch>()
            {
                new SmartSearch() { Name = "Customer", Id = 2, IsVerticalBase = false, BindView = BindView.None }
            };
            return result;
        }

        /// <summary>
        /// Remove items from search
        /// </summary>
        /// <param name="result">Object of event</param>
        private void RemoveItem(object result)
        {
            // A null argument resets the smart search back to the plain customer search. Any
            // non-null argument does nothing.
            if (result == null)
            {
                this.CurrentsmartSearch = null;
                this.CurrentSearchModule = SearchModule.Customer;
            }
        }

        /// <summary>
        /// Customer search
        /// </summary>
        /// <param name="text">Customer name search</param>
        /// <returns>Customer list</returns>
        private IEnumerable CustomerSearch(string text)
        {
            // The asynchronous lookup is waited on synchronously with .Result, so this call blocks
            // the calling thread until the customer query finishes.
            var listItems = new CustomerRepositryAccess().GetCustomerBySearchAsync(
                          text, this.BillGridCustomizationViewModel.SalesToClientBridge.GetSyncEngine() as
                          Platform.SyncEngine.Helpers.SyncEngine, CancellationToken.None, false).Result.Result;

            // An empty or null result switches the search view to the empty template so a "no
            // match" view is shown.
            if (listItems != null && listItems.GetEnumerator().MoveNext())
            {
                return listItems;
            }
            else
            {
               this.SearchViewTemplateName = "EmptyTemplate1";
            }

            return Enumerable.Empty<List<Customer>>();
        }


        /// <summary>
        /// To construct sale history
        /// </summary>
        /// <param name="saleHistory"> Saleshistory list</param>
        /// <returns>Returns the ConstructedSalesHistory</returns>
        private List<SaleHistory> ConstructSalesHistory(List<SaleHistory> saleHistory)
        {
            // Each row is copied into a new SaleHistory with its display fields filled in. The
            // input list is not changed, and an empty input gives an empty list.
            var constructedSalesHistory = new List<SaleHistory>();
            foreach (SaleHistory history in saleHistory)
            {
                constructedSalesHistory.Add(
                    new SaleHistory
                    {
                        SkuNo = history.SkuID,
                        Quantity = history.Quantity,
                        FreeQuantity = history.FreeQuantity,
                        Price = history.Price,
                        Mrp = history.Mrp,
                        ItemTaxPercentage = history.ItemTaxPercentage,
                        Pdisc = history.Pdisc,
                        Cdisc = history.Cdisc,
                        Sdisc = history.Sdisc,
                        Id = history.Id,
                        Amount = history.Amount,
                        RepName = history.RepName,
                        ItemName = history.ItemName,
                        CustomerName = ListHelper.IsNullOrEmpty(history.CustomerName) ? ".." : history.CustomerName,
                        CustomerPlace = ListHelper.IsNullOrEmpty(history.CustomerPlace) ? ".." : history.CustomerPlace,
                        BillNo = history.BillNo,
                        Landing = history.Landing,
                        ItemDiscountAmount = history.ItemDiscountAmount,
                        BillDate =
                        Convert.ToDateTime(history.BillDate, CultureInfo.InvariantCulture).
                        ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                        BillDiscountAmount = history.BillDiscountAmount,
                        ExpiryDate =
                        Convert.ToDateTime(history.ExpiryDate, CultureInfo.InvariantCulture).
                        ToString("dd/MM/yyyy", CultureInfo.InvariantCulture),
                        IsFreeValue = history.IsFree ? "Y" : "N",
                        Code = history.Code,
                        FreeQuantityVisibility = history.FreeQuantity > 0 ? Visibility.Visible : Visibility.Collapsed,
                        ZeroFreeQuantityVisibility = history.FreeQuantity == 0 ? Visibility.Visible : Visibility.Collapsed,
                        TransactionType = history.TransactionType,
                        InvoiceDate = DateTime.ParseExact(history.BillDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                        InvoiceNo = history.Id
                    });
            }

            return constructedSalesHistory;
        }

        /// <summary>
        /// sets visibility of rate history columns based on  settings.<para />
        /// Available Columns are<para />
        /// CustomerVisibility
        /// CustomerNameVisibility,,CustomerPlaceVisibility,
        /// CustomerAddress2Visibility,InvoiceNumberVisibility,InvoiceDateVisibility,SkuNoVisibility,
        /// QuantityVisibility,FreeQuantityVisibility,PriceVisibility,MrpVisibility,itemTaxPercentageVisibility,
        /// pdiscVisibility,CdiscVisibility,SdiscVisibility,IdVisibility,AmountVisibility,RepNameVisibility,
        /// ItemNameVisibility,BillNoVisibility,LandingVisibility,
        /// ItemDiscountAmountVisibility,BillDateVisibility,BillDiscountAmountVisibility,
        /// ExpiryDateVisibility,IsFreeVisibility
        /// </summary>
        /// <param name="customerVisibility">Customer Visibility name</param>
        public void SetRateHistoryColumnsVisibility(bool customerVisibility)
        {
            // Column visibilities come from the current base product's settings. The result must
            // be a SaleHistoryVisibility, or the cast throws.
            this.saleHistoryVisibility = (SaleHistoryVisibility)AppSettings.WebReporter.CurrentBaseProduct.SetSaleHistoryColumnsVisibility(customerVisibility);

            this.InvoiceNumberVisibility = this.saleHistoryVisibility.InvoiceNumberVisibility;
            this.InvoiceDateVisibility = this.saleHistoryVisibility.InvoiceDateVisibility;
            this.SkuNoVisibility = this.saleHistoryVisibility.SkuNoVisibility;
            this.QuantityVisibility = this.saleHistoryVisibility.QuantityVisibility;
            this.FreeQuantityVisibility = this.saleHistoryVisibility.FreeQuantityVisibility;
            this.PriceVisibility = this.saleHistoryVisibility.PriceVisibility;
            this.MrpVisibility = this.saleHistoryVisibility.MrpVisibility;
            this.ItemTaxPercentageVisibility = this.saleHistoryVisibility.ItemTaxPercentageVisibility;
            this.PdiscVisibility = this.saleHistoryVisibility.PdiscVisibility;
            this.CdiscVisibility = this.saleHistoryVisibility.CdiscVisibility;
            this.SdiscVisibility = this.saleHistoryVisibility.SdiscVisibility;
            this.IdVisibility = this.saleHistoryVisibility.IdVisibility;
            this.AmountVisibility = this.saleHistoryVisibility.AmountVisibility;
            this.RepNameVisibility = this.saleHistoryVisibility.RepNameVisibility;
            this.ItemNameVisibility = this.saleHistoryVisibility.ItemNameVisibility;
            this.CustomerNameVisibility = this.saleHistoryVisibility.CustomerNameVisibility;
            this.CustomerPlaceVisibility = this.saleHistoryVisibility.CustomerPlaceVisibility;
            this.BillNoVisibility = this.saleHistoryVisibility.BillNoVisibility;
            this.LandingVisibility = this.saleHistoryVisibility.LandingVisibility;
            this.ItemDiscountAmountVisibility = this.saleHistoryVisibility.ItemDiscountAmountVisibility;
            this.BillDateVisibility = this.saleHistoryVisibility.BillDateVisibility;
            this.BillDiscountAmountVisibility = this.saleHistoryVisibility.BillDiscountAmountVisibility;
            this.ExpiryDateVisibility = this.saleHistoryVisibility.ExpiryDateVisibility;
            this.IsFreeVisibility = this.saleHistoryVisibility.IsFreeVisibility;
            this.CustomerAddress2Visibility = this.saleHistoryVisibility.CustomerAddress2Visibility;
        }
    }
}
