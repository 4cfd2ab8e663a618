namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel
{
    using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
    using Evvevo.POS.Core.Extension;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.WPF.Shared;
    using Evvevo.POS.WPF.Shared.ExtensionHelper;
    using Evvevo.POS.WPF.Shared.Helpers;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Evvevo.POS.Core;
    using System.Windows.Controls;
    using Evvevo.POS.CoreHelper.DataBase;
    using Evvevo.POS.CoreHelper;
    using Evvevo.POS.DomainHelper;
    using Evvevo.POS.DataAccess;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using Evvevo.POS.Core.Domain.Models;

    /// <summary>
    /// Defines the <see cref="LineItemEditConfigurationViewModel" />.
    /// </summary>
    public partial class LineItemEditConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        #region Private Fields

        /// <summary>
        /// Defines the moreDetailsCommand.
        /// </summary>
        private ICommand moreDetailsCommand;

        /// <summary>
        /// Defines the moreDetails.
        /// </summary>
        private Visibility moreDetails;

        /// <summary>
        /// Defines the moreDetailsButtonVisibility.
        /// </summary>
        private Visibility moreDetailsButtonVisibility;

        /// <summary>
        /// Defines the quantity.
        /// </summary>
        private string quantity;

        /// <summary>
        /// Defines the decimalDigit.
        /// </summary>
        private int decimalDigit;

        /// <summary>
        /// Defines the isInternalValidParameters.
        /// </summary>
        private bool isInternalValidParameters;

        /// <summary>
        /// Defines the decimalPlaces.
        /// </summary>
        private int decimalPlaces;

        /// <summary>
        /// Defines the roundOffDecimalPlaces.
        /// </summary>
        private int roundOffDecimalPlaces;

        /// <summary>
        /// Defines the roundOffDecimalPlacesWithValue.
        /// </summary>
        private int roundOffDecimalPlacesWithValue;

        /// <summary>
        /// Defines the availableStock.
        /// </summary>
        private string availableStock;

        /// <summary>
        /// Defines the allowNegative.
        /// </summary>
        private bool allowNegative;

        /// <summary>
        /// Defines the serviceTypeStock.
        /// Used to assign Stock value and change in title bar without affecting Stock value
        /// </summary>
        private string serviceTypeStock;

        /// <summary>
        /// Defines the previousServiceTypeStock.
        /// </summary>
        private double previousServiceTypeStock;

        /// <summary>
        /// Defines the stock.
        /// </summary>
        private double stock;

        /// <summary>
        /// Defines the uiPriceForRateHistory.
        /// </summary>
        private string uiPriceForRateHistory;

        /// <summary>
        /// Defines the showStockDetails.
        /// </summary>
        private Visibility showStockDetails;

        /// <summary>
        /// Defines the freeQuantity.
        /// </summary>
        private string freeQuantity;

        /// <summary>
        /// Defines the freeQuantityVisibility.
        /// </summary>
        private Visibility freeQuantityVisibility;

        /// <summary>
        /// Defines the lineItemBatchNumberVisibility.
        /// </summary>
        private Visibility lineItemBatchNumberVisibility;

        /// <summary>
        /// Defines the lineItemBatchNumber.
        /// </summary>
        private string lineItemBatchNumber;

        /// <summary>
        /// Defines the showQuantityVisibility.
        /// </summary>
        private Visibility showQuantityVisibility;

        /// <summary>
        /// Defines the showFreeQuantityVisibility.
        /// </summary>
        private Visibility showFreeQuantityVisibility;

        /// <summary>
        /// Defines the liveSearchDiseaseTextBoxVisibility.
        /// </summary>
        private Visibility liveSearchDiseaseTextBoxVisibility;

        /// <summary>
        /// Defines the selectedDiseaseVisibility.
        /// </summary>
        private Visibility selectedDiseaseVisibility;

        /// <summary>
        /// Defines the isItemDiscountAvailable.
        /// </summary>
        private bool isItemDiscountAvailable;

        /// <summary>
        /// Defines the freeQuantityErrorVisibility.
        /// </summary>
        private Visibility freeQuantityErrorVisibility;

        /// <summary>
        /// Defines the addClickCommand.
        /// </summary>
        private ICommand addClickCommand;

        /// <summary>
        /// Defines the cancelButtonCommand.
        /// </summary>
        private ICommand cancelButtonCommand;

        /// <summary>
        /// Defines the removeClickCommand.
        /// </summary>
        private ICommand removeClickCommand;

        /// <summary>
        /// Defines the addFreeQuantityClickCommand.
        /// </summary>
        private ICommand addFreeQuantityClickCommand;

        /// <summary>
        /// Defines the passwordAuthClickCommand.
        /// </summary>
        private ICommand passwordAuthClickCommand;

        /// <summary>
        /// Defines the removeFreeQuantityClickCommand.
        /// </summary>
        private ICommand removeFreeQuantityClickCommand;

        /// <summary>
        /// Defines the refreshItemDetailsCommand.
        /// </summary>
        private ICommand refreshItemDetailsCommand;

        /// <summary>
        /// Defines the uiPrice.
        /// </summary>
        private string uiPrice;

        /// <summary>
        /// Defines the dafaultValue.
        /// </summary>
        private double dafaultValue;

        /// <summary>
        /// Defines the priceValidationMessage.
        /// </summary>
        private string priceValidationMessage;

        /// <summary>
        /// Defines the discountValidationMessage.
        /// </summary>
        private string discountValidationMessage;

        /// <summary>
        /// Defines the maxDiscountInfoMessage.
        /// </summary>
        private string maxDiscountInfoMessage;

        /// <summary>
        /// Defines the maxSpecialOfferDiscountInfoMessage.
        /// </summary>
        private string maxSpecialOfferDiscountInfoMessage;

        /// <summary>
        /// Defines the maxVolumeDiscountInfoMessage.
        /// </summary>
        private string maxVolumeDiscountInfoMessage;

        /// <summary>
        /// Defines the uiPriceContent.
        /// </summary>
        private string uiPriceContent;

        /// <summary>
        /// Defines the showPriceVisibility.
        /// </summary>
        private Visibility showPriceVisibility;

        /// <summary>
        /// Defines the showPricePswdAuth.
        /// </summary>
        private Visibility showPricePswdAuth;

        /// <summary>
        /// Defines the showQuantityPswdAuth.
        /// </summary>
        private Visibility showQuantityPswdAuth;

        /// <summary>
        /// Defines the showFreePswdAuth.
        /// </summary>
        private Visibility showFreePswdAuth;

        /// <summary>
        /// Defines the showReturnPswdAuth.
        /// </summary>
        private Visibility showReturnPswdAuth;

        /// <summary>
        /// Defines the showDiscountPswdAuth.
        /// </summary>
        private Visibility showDiscountPswdAuth;

        /// <summary>
        /// Defines the showDiscountPswdAuthUi.
        /// </summary>
        private Visibility showDiscountPswdAuthUi;

        /// <summary>
        /// Defines the isPriceAvailable.
        /// </summary>
        private bool isPriceAvailable;

        /// <summary>
        /// Defines the isValidMessageForPrice.
        /// </summary>
        private Visibility isValidMessageForPrice;

        /// <summary>
        /// Defines the isValidMessageForDiscount.
        /// </summary>
        private Visibility isValidMessageForDiscount;

        /// <summary>
        /// Defines the showItemDiscountVisibility.
        /// </summary>
        private Visibility showItemDiscountVisibility;

        /// <summary>
        /// Defines the isValidRefreshDiscountUI.
        /// </summary>
        private bool isValidRefreshDiscountUI;

        /// <summary>
        /// Defines the isQuantityAvailable.
        /// </summary>
        private bool isQuantityAvailable;

        /// <summary>
        /// Defines the isFreeQuantityAvailable.
        /// </summary>
        private bool isFreeQuantityAvailable;

        /// <summary>
        /// Defines the uiDiscount.
        /// </summary>
        private string uiDiscount;

        /// <summary>
        /// Defines the maxDisCount.
        /// </summary>
        private double maxDisCount;

        /// <summary>
        /// Defines the uiAmountSymbol.
        /// </summary>
        private string uiAmountSymbol;

        /// <summary>
        /// Defines the isPercentage.
        /// </summary>
        private bool isPercentage;

        /// <summary>
        /// Defines the isDiscountAsAmount.
        /// </summary>
        private bool isDiscountAsAmount;

        /// <summary>
        /// Defines the billDiscountMode.
        /// </summary>
        private DiscountMode billDiscountMode;

        /// <summary>
        /// Defines the isAmount.
        /// </summary>
        private bool isAmount;

        /// <summary>
        /// Defines the showPercentageOption.
        /// </summary>
        private bool showPercentageOption;

        /// <summary>
        /// Defines the showAmountOption.
        /// </summary>
        private bool showAmountOption;

        /// <summary>
        /// Defines the selectedPriceLevel.
        /// </summary>
        private PriceLevel selectedPriceLevel;

        /// <summary>
        /// Defines the priceLevels.
        /// </summary>
        private ObservableCollection<PriceLevel> priceLevels;

        /// <summary>
        /// Defines the resetPriceLevelCommand.
        /// </summary>
        private ICommand resetPriceLevelCommand;

        /// <summary>
        /// Defines the showRemovePricelevelButton.
        /// </summary>
        private Visibility showRemovePricelevelButton;

        /// <summary>
        /// Defines the showPriceLevelVisibility.
        /// </summary>
        private Visibility showPriceLevelVisibility;

        /// <summary>
        /// Defines the isPriceLevelAvailable.
        /// </summary>
        private bool isPriceLevelAvailable;

        /// <summary>
        /// Defines the showMeterVisibility.
        /// </summary>
        private Visibility showMeterVisibility;

        /// <summary>
        /// Defines the isMeterAvailable.
        /// </summary>
        private bool isMeterAvailable;

        /// <summary>
        /// Defines the uiMeter.
        /// </summary>
        private string uiMeter;

        /// <summary>
        /// Defines the decimalMeterPlaces.
        /// </summary>
        private int decimalMeterPlaces;

        /// <summary>
        /// Defines the uiPriceForOpenItem.
        /// </summary>
        private string uiPriceForOpenItem;

        /// <summary>
        /// Defines the openItemValidationMessage.
        /// </summary>
        private string openItemValidationMessage;

        /// <summary>
        /// Defines the openItemRemarkMandatoryMessage.
        /// </summary>
        private string openItemRemarkMandatoryMessage;

        /// <summary>
        /// Defines the openItemRemarks.
        /// </summary>
        private string openItemRemarks;

        /// <summary>
        /// Defines the isValidMessageForOpenItem.
        /// </summary>
        private Visibility isValidMessageForOpenItem;

        /// <summary>
        /// Defines the isValidMessageForOpenItemRemark.
        /// </summary>
        private Visibility isValidMessageForOpenItemRemark;

        /// <summary>
        /// Defines the showOpenItemVisibility.
        /// </summary>
        private Visibility showOpenItemVisibility;

        /// <summary>
        /// Defines the isOpenItemAvailable.
        /// </summary>
        private bool isOpenItemAvailable;

        /// <summary>
        /// Defines the itemRemarks.
        /// </summary>
        private string itemRemarks;

        /// <summary>
        /// Defines the showItemRemarksVisibility.
        /// </summary>
        private Visibility showItemRemarksVisibility;

        /// <summary>
        /// Defines the isItemRemarksAvailable.
        /// </summary>
        private bool isItemRemarksAvailable;

        /// <summary>
        /// Defines the isSalesManInternalValidParameters.
        /// </summary>
        private bool isSalesManInternalValidParameters;

        /// <summary>
        /// Defines the isSalesManFocus.
        /// </summary>
        private bool isSalesManFocus;

        /// <summary>
        /// Defines the selectedSalesManName.
        /// </summary>
        private string selectedSalesManName;

        /// <summary>
        /// Defines the selectedSalesManRepCode.
        /// </summary>
        private string selectedSalesManRepCode;

        /// <summary>
        /// Defines the isSalesManVisiblity.
        /// </summary>
        private bool isSalesManVisiblity;

        /// <summary>
        /// Defines the selectedItemCommand.
        /// </summary>
        private ICommand selectedItemCommand;

        /// <summary>
        /// Defines the selectedDiseaseRemoveCommand.
        /// </summary>
        private ICommand selectedDiseaseRemoveCommand;

        /// <summary>
        /// Defines the itemRemoveCommand.
        /// </summary>
        private ICommand itemRemoveCommand;

        /// <summary>
        /// Defines the loadedCommand.
        /// </summary>
        private ICommand loadedCommand;

        /// <summary>
        /// Defines the selectedDiseaseCommand.
        /// </summary>
        private ICommand selectedDiseaseCommand;

        /// <summary>
        /// Defines the tagItems.
        /// </summary>
        private ObservableCollection<string> tagItems;

        /// <summary>
        /// Defines the diseaseTagItems.
        /// </summary>
        private ObservableCollection<string> diseaseTagItems;

        /// <summary>
        /// Defines the salesManList.
        /// </summary>
        private ObservableCollection<SalesMan> salesManList;

        /// <summary>
        /// Defines the salesMan.
        /// </summary>
        private SalesMan salesMan;

        /// <summary>
        /// Defines the searchText.
        /// </summary>
        private string searchText;

        /// <summary>
        /// Defines the diseasesearchText.
        /// </summary>
        private string diseasesearchText;

        /// <summary>
        /// Defines the selectedDisease.
        /// </summary>
        private string selectedDisease;

        /// <summary>
        /// Defines the selectedDiseaseId.
        /// </summary>
        private string selectedDiseaseId;

        /// <summary>
        /// Defines the showSalesManVisiblity.
        /// </summary>
        private Visibility showSalesManVisiblity;

        /// <summary>
        /// Defines the showSalesManMandatoryUXVisiblity.
        /// </summary>
        private Visibility showSalesManMandatoryUXVisiblity;

        /// <summary>
        /// Defines the isSalesManAvailable.
        /// </summary>
        private bool isSalesManAvailable;

        /// <summary>
        /// Defines the isSalesManMandatoryUXAvailable.
        /// </summary>
        private bool isSalesManMandatoryUXAvailable;

        /// <summary>
        /// Defines the isSalesManMandatory.
        /// </summary>
        private Visibility isSalesManMandatory;

        /// <summary>
        /// Defines the liveSearchTextBoxVisibility.
        /// </summary>
        private Visibility liveSearchTextBoxVisibility;

        /// <summary>
        /// Defines the selectedSalesManVisibility.
        /// </summary>
        private Visibility selectedSalesManVisibility;

        /// <summary>
        /// Defines the <see cref="conversionMapping" />.
        /// </summary>
        private IEnumerable<ConversionMapping> conversionMapping;

        /// <summary>
        /// Defines the <see cref="selectedConversionName" />.
        /// </summary>
        private string selectedConversionName;

        /// <summary>
        /// Defines the <see cref="selectedConversion" />.
        /// </summary>
        private ConversionMapping selectedConversion;

        /// <summary>
        /// Defines the <see cref="conversionNoteVisibility" />.
        /// </summary>
        private Visibility conversionNoteVisibility;

        /// <summary>
        /// The showConversionVisibility.
        /// </summary>
        private Visibility showConversionVisibility;

        /// <summary>
        /// The isConversionAvailable.
        /// </summary>
        private bool isConversionAvailable;

        /// <summary>
        /// Defines the uiVolumeDiscount.
        /// </summary>
        private string uiVolumeDiscount;

        /// <summary>
        /// Defines the maxVolumeDisCount.
        /// </summary>
        private double maxVolumeDisCount;

        /// <summary>
        /// Defines the volumeDiscountValidationMessage.
        /// </summary>
        private string volumeDiscountValidationMessage;

        /// <summary>
        /// Defines the isPercentageForVolumeDiscount.
        /// </summary>
        private bool isPercentageForVolumeDiscount;

        /// <summary>
        /// Defines the billDiscountModeForVolumeDiscount.
        /// </summary>
        private DiscountMode billDiscountModeForVolumeDiscount;

        /// <summary>
        /// Defines the billDiscountModeContent.
        /// </summary>
        private string billDiscountModeContent;

        /// <summary>
        /// Defines the isAmountForVolumeDiscount.
        /// </summary>
        private bool isAmountForVolumeDiscount;

        /// <summary>
        /// Defines the showPercentageOptionForVolumeDiscount.
        /// </summary>
        private bool showPercentageOptionForVolumeDiscount;

        /// <summary>
        /// Defines the showAmountOptionForVolumeDiscount.
        /// </summary>
        private bool showAmountOptionForVolumeDiscount;

        /// <summary>
        /// Defines the isValidMessageForVolumeDiscount.
        /// </summary>
        private Visibility isValidMessageForVolumeDiscount;

        /// <summary>
        /// Defines the showVolumeDiscountVisibility.
        /// </summary>
        private Visibility showVolumeDiscountVisibility;

        /// <summary>
        /// Defines the isVolumnDiscountAvailable.
        /// </summary>
        private bool isVolumnDiscountAvailable;

        /// <summary>
        /// Defines the uiSpecialOfferDiscount.
        /// </summary>
        private string uiSpecialOfferDiscount;

        /// <summary>
        /// Defines the maxSpecialOfferDisCount.
        /// </summary>
        private double maxSpecialOfferDisCount;

        /// <summary>
        /// Defines the specialOfferValidationMessage.
        /// </summary>
        private string specialOfferValidationMessage;

        /// <summary>
        /// Defines the isPercentageForSpecialOffer.
        /// </summary>
        private bool isPercentageForSpecialOffer;

        /// <summary>
        /// Defines the billDiscountModeForSpecialOffer.
        /// </summary>
        private DiscountMode billDiscountModeForSpecialOffer;

        /// <summary>
        /// Defines the billDiscountModeContentForSpecialOffer.
        /// </summary>
        private string billDiscountModeContentForSpecialOffer;

        /// <summary>
        /// Defines the isAmountForSpecialOffer.
        /// </summary>
        private bool isAmountForSpecialOffer;

        /// <summary>
        /// Defines the showPercentageOptionForSpecialOffer.
        /// </summary>
        private bool showPercentageOptionForSpecialOffer;

        /// <summary>
        /// Defines the showAmountOptionForSpecialOffer.
        /// </summary>
        private bool showAmountOptionForSpecialOffer;

        /// <summary>
        /// Defines the isValidMessageForSpecialOffer.
        /// </summary>
        private Visibility isValidMessageForSpecialOffer;

        /// <summary>
        /// Defines the showSpecialOfferVisibility.
        /// </summary>
        private Visibility showSpecialOfferVisibility;

        /// <summary>
        /// Defines the isSpecialOfferAvailable.
        /// </summary>
        private bool isSpecialOfferAvailable;

        /// <summary>
        /// Defines the processingTypeVisibility.
        /// </summary>
        private Visibility processingTypeVisibility;

        /// <summary>
        /// Defines the freeVisiblity.
        /// </summary>
        private Visibility freeVisiblity;

        /// <summary>
        /// Defines the returnVisiblity.
        /// </summary>
        private Visibility returnVisiblity;

        /// <summary>
        /// Defines the isProcessingTypeAvailable.
        /// </summary>
        private bool isProcessingTypeAvailable;

        /// <summary>
        /// Defines the isFreeAvailable.
        /// </summary>
        private bool isFreeAvailable;

        /// <summary>
        /// Defines the isReturnAvailable.
        /// </summary>
        private bool isReturnAvailable;

        /// <summary>
        /// Defines the freeContentErrorVisibility.
        /// </summary>
        private Visibility freeContentErrorVisibility;

        /// <summary>
        /// Defines the isFree.
        /// </summary>
        private bool isFree;

        /// <summary>
        /// Defines the isReturn.
        /// </summary>
        private bool isReturn;

        /// <summary>
        /// Defines the isSale.
        /// </summary>
        private bool isSale;

        /// <summary>
        /// Defines the saleCommand.
        /// </summary>
        private ICommand saleCommand;

        /// <summary>
        /// Defines the freeCommand.
        /// </summary>
        private ICommand freeCommand;

        /// <summary>
        /// Defines the returnCommand.
        /// </summary>
        private ICommand returnCommand;

        /// <summary>
        /// Defines the clearSalesmanSearchTextCommand.
        /// </summary>
        private ICommand clearSalesmanSearchTextCommand;

        /// <summary>
        /// Defines the isCallFromConstructor.
        /// </summary>
        private bool isCallFromConstructor;

        /// <summary>
        /// Defines the stockDetails.
        /// </summary>
        private string stockDetails;

        /// <summary>
        /// Defines the updateStockDetails.
        /// </summary>
        private string updateStockDetails;

        /// <summary>
        /// Defines the userName.
        /// </summary>
        private string userName;

        /// <summary>
        /// Defines the dialogResultSet.
        /// </summary>
        protected bool dialogResultSet = false;

        /// <summary>
        /// Defines the dialogResult.
        /// </summary>
        private DialogResult dialogResult;

        /// <summary>
        /// Defines the diseaseVisibility.
        /// </summary>
        private Visibility diseaseVisibility;

        /// <summary>
        /// Defines the rightToLeft.
        /// </summary>
        private bool rightToLeft;

        /// <summary>
        /// Defines the isQuantityEditEnabled.
        /// </summary>
        private bool isQuantityEditEnabled;

        #endregion
        #region Constructor

        /// <summary>
        /// The showRateHistoryFlag.
        /// </summary>
        private bool showRateHistoryFlag;

        /// <summary>
        /// The uiPriceSaleHistory.
        /// </summary>
        private string uiPriceSaleHistory;

        /// <summary>
        /// Defines the uiMRP.
        /// </summary>
        private string uiMRP;

        /// <summary>
        /// Defines the selectedProduct.
        /// </summary>
        private Product selectedProduct;

        /// <summary>
        /// Defines the selectedCustomer.
        /// </summary>
        private Customer selectedCustomer;

        /// <summary>
        /// Defines the saleHistoryListView.
        /// </summary>
        private List<SaleHistory> saleHistoryListView = new List<SaleHistory>();

        /// <summary>
        /// Defines the showSalesHistoryCommand.
        /// </summary>
        private ICommand showSalesHistoryCommand;

        /// <summary>
        /// Defines the hideSalesHistoryCommand.
        /// </summary>
        private ICommand hideSalesHistoryCommand;

        /// <summary>
        /// Defines the backToFormRateHistoryCommand.
        /// </summary>
        private ICommand backToFormRateHistoryCommand;

        /// <summary>
        /// Defines the showMoreRateHistoryCommand.
        /// </summary>
        private ICommand showMoreRateHistoryCommand;

        /// <summary>
        /// Defines the rateEditSalesHistoryCommand.
        /// </summary>
        private ICommand rateEditSalesHistoryCommand;

        /// <summary>
        /// Defines the customerVisibility.
        /// </summary>
        private Visibility customerVisibility;

        /// <summary>
        /// Defines the invoiceNumberVisibility.
        /// </summary>
        private Visibility invoiceNumberVisibility;

        /// <summary>
        /// Defines the invoiceDateVisibility.
        /// </summary>
        private Visibility invoiceDateVisibility;

        /// <summary>
        /// Defines the skuNoVisibility.
        /// </summary>
        private Visibility skuNoVisibility;

        /// <summary>
        /// Defines the quantityVisibility.
        /// </summary>
        private Visibility quantityVisibility;

        /// <summary>
        /// Defines the saleHistoryfreeQuantityVisibility.
        /// </summary>
        private Visibility saleHistoryfreeQuantityVisibility;

        /// <summary>
        /// Defines the priceVisibility.
        /// </summary>
        private Visibility priceVisibility;

        /// <summary>
        /// Defines the mrpVisibility.
        /// </summary>
        private Visibility mrpVisibility;

        /// <summary>
        /// Defines the idVisibility.
        /// </summary>
        private Visibility idVisibility;

        /// <summary>
        /// Defines the billNoVisibility.
        /// </summary>
        private Visibility billNoVisibility;

        /// <summary>
        /// Defines the landingVisibility.
        /// </summary>
        private Visibility landingVisibility;

        /// <summary>
        /// Defines the billDateVisibility.
        /// </summary>
        private Visibility billDateVisibility;

        /// <summary>
        /// Defines the showSalesHistoryVisibility.
        /// </summary>
        private Visibility showSalesHistoryVisibility;

        /// <summary>
        /// Defines the hideSalesHistoryVisibility.
        /// </summary>
        private Visibility hideSalesHistoryVisibility;

        /// <summary>
        /// Defines the rateHistoryFeatureVisibility.
        /// </summary>
        private Visibility rateHistoryFeatureVisibility;

        /// <summary>
        /// Defines the emptyRateHistoryVisibility.
        /// </summary>
        private Visibility emptyRateHistoryVisibility;

        /// <summary>
        /// Defines the saleHistoryDataGridVisibility.
        /// </summary>
        private Visibility saleHistoryDataGridVisibility;

        /// <summary>
        /// Defines the noDropdownVisibility.
        /// </summary>
        private Visibility noDropdownVisibility;

        /// <summary>
        /// Defines the dropdownVisibility.
        /// </summary>
        private Visibility dropdownVisibility;

        /// <summary>
        /// The qtyExceedLabelVisibility.
        /// </summary>
        private Visibility qtyExceedLabelVisibility;

        /// <summary>
        /// The isValidQty.
        /// </summary>
        private bool isValidQty = false;

        /// <summary>
        /// The isValidFreeQty.
        /// </summary>
        private bool isValidFreeQty = false;

        #endregion
    }
}
