/*
 * Builds the line-item edit popup's state from the cart product held in the model. It reads
 * quantities, stock, batch, price, discount modes, price levels, salesman, disease, unit
 * conversion and the sale/return/free state from the Product, combines them with application and
 * config-file settings, and fills the backing fields and properties. isCallFromConstructor stays
 * true while these fields are filled and is cleared just before SetAllValidParameters runs and
 * RefreshItemDetails starts on a background task. Several steps depend on earlier ones, such as
 * the stock text on the batch visibility and the volume and special-offer modes on IsPercentage
 * and IsAmount.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess.Insurance;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Threading;
using System.Threading.Tasks;
using System;
using System.Linq;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel;

public partial class LineItemEditConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>,IBillGridCustomizationViewModel
{
    /// <summary>
    /// Every argument is optional and passed as null when omitted; the tax and password delegates
    /// are stored for later calls, and model goes to the base class, which exposes it as Model.
    /// </summary>
    public LineItemEditConfigurationViewModel(BillGridCustomizationBase model = null,
        Func<dynamic, dynamic> calculateTaxForSingleItem = null,
        Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> performPasswordAuthentication = null,
        Action footerDisplayTrue = null,
        Action footerDisplayFalse = null, 
        Action invokeRateHistory = null):base(model)
    {
        Log.Info("Inside lineitem constructor", MethodBase.GetCurrentMethod(), "");
        // The `as` casts give null when Model is not a LineItemEditCustomization or its Product is
        // not a Product.
        CurrentModel = Model as LineItemEditCustomization;
        CurrentProduct = CurrentModel?.Product as Product;
        // Set here and cleared near the end, so everything assigned in between runs with the flag
        // true.
        isCallFromConstructor = true;
        CalculateTaxForSingleItem = calculateTaxForSingleItem;
        PerformPasswordAuthentication = performPasswordAuthentication;

        // isSaleCart is true only for Invoice or SalesOrder carts and feeds the free-quantity
        // visibility below.
        bool isSaleCart = Model.CartType == CartType.Invoice || Model.CartType == CartType.SalesOrder;
        CartType = model.CartType;

        // The salesman field is shown only when the product has no positive RepCode and ITEMSM is
        // on; for example, RepCode 0 with ITEMSM true gives !(false || false), which is Visible.
        isSalesManMandatory = !(Model?.Product as Product is { RepCode: > 0 } || !AppSettings.WebReporter.GetConfigBoolValues("ITEMSM")) ? Visibility.Visible: Visibility.Collapsed;

        // Products with AllowUnit "Y" use 0 decimal digits; all others use their
        // DecimalDigitsValue.
        decimalDigit = Model.Product as Product is { AllowUnit: "Y" } ? 0 : (Model?.Product as Product).DecimalDigitsValue;
        decimalPlaces = decimalDigit;


        RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
        
        // When Model.Product is not a Product, these quantity and flag reads fall back to 0, "0"
        // or false.
        CurrentQty = Model?.Product as Product is { Quantity: var quantity } ? quantity : 0;
        CurrentFreeQty = Model?.Product as Product is { FreeQuantity: var freeQuantity } ? freeQuantity : 0;
        ShowWeighingScaleFailMessage = Model?.Product as Product is { IsWeighableFailure: var isWeightableFailure }
            ? isWeightableFailure
            : false;
        // A weighing machine counts as configured only for a weighable product when the config
        // file's WeighingScale is off and the product property asks for it.
        HasWeighingMachineConfigured = Model?.Product as Product is
            { IsWeighableValue: true } &&
            !ConfigFileResolver.ConfigInfo.WeighingScale &&
            (Model.Product as Product).ProductProperty.ShowWeighingMachineConfigured;
        Quantity = Model?.Product as Product is { Quantity: var qty } ? qty.ToString() : "0";
        FreeQuantity = Model?.Product as Product is { FreeQuantity: var freeQty } ? freeQty.ToString() : "0";

        // Negative entry follows the product's IsReturn flag.
        allowNegative = Model?.Product as Product is { IsReturn: var isReturn }
            ? isReturn
            : false;  

        // Stock prefers SkuDetail.StockQuantity when a SkuDetail exists, then the product's Stock,
        // then 0.
        stock = Model?.Product as Product is
            { SkuDetail: { } skuDetail }
            ? skuDetail.StockQuantity
            : Model?.Product as Product is { Stock: var skuDetailStock }
                ? skuDetailStock
                : 0;

        // Free quantity is offered only when both free-quantity settings are on and the cart is a
        // sale cart; ToVisibility turns the combined flag into a Visibility.
        freeQuantityVisibility =
            ((AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity && AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity) &&
             isSaleCart).ToVisibility();

        // Either branch takes the product's SkuNo, or an empty string when Model.Product is not a
        // Product.
        lineItemBatchNumber = AppSettings.WebReporter.CurrentBaseProduct.ShowStockInQuantityPopup || AppSettings.WebReporter.GetConfigBoolValues("DISPS")
            ? Model?.Product as Product is { SkuNo: var skuNo } ? skuNo : string.Empty
            : Model?.Product as Product is { SkuNo: var sku } ? sku : string.Empty;

        // The batch row needs a non-null product that is not Serialized, not an open item and not
        // a Child preparation, with a non-empty LineItemBatchNumber and a SkuNo that is non-empty
        // and not "None".
        lineItemBatchNumberVisibility = (Model?.Product as Product is { ProductType: not "Serialized" }
                                        and { IsOpenItem: false }
                                        and { PreparationStatus: not "Child" }
                                        and { } && !string.IsNullOrEmpty(LineItemBatchNumber) &&
                                        !string.IsNullOrEmpty(Model?.Product as Product is { SkuNo: var skuValue } ? skuValue : string.Empty)
                                        && Model?.Product as Product is { SkuNo: var skuNumber }
                                        && skuNumber != "None")
            .ToVisibility();

        availableStock = AppSettings.WebReporter.AppType.AvailableStock;

        // With third-party login access the stock text is the product's ServiceTypeStock or "0";
        // otherwise it is the Stock property as a string.
        serviceTypeStock = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Model?.Product as Product is { ServiceTypeStock: var serviceStockValue } ? serviceStockValue : 0.ToString() : Stock.ToString();

       
        // The displayed stock text is kept as a number so later edits can compare against it.
        PreviousServiceTypeStock = ServiceTypeStock.ConvertDouble();

        // The batch prefix is added only when the batch row is visible and a SkuDetail exists; the
        // comma separates it from the stock part.
        updateStockDetails = lineItemBatchNumberVisibility is Visibility.Visible &&
                             Model?.Product as Product is { SkuDetail: not null }
            ? $"{Resources.BillGridCustomizationsExtension_Batch}{lineItemBatchNumber}"
            : string.Empty;
        if (!string.IsNullOrEmpty(updateStockDetails))
        {
            updateStockDetails += ", ";
        }

        // For example, batch B12 with 40 in stock gives the batch label, "B12, ", then the
        // available-stock label, ": 40"; without a batch only the label and ": 40" remain.
        stockDetails = $"{updateStockDetails}{availableStock}: {serviceTypeStock}";
        // Stock details are hidden when any of three groups holds; for example, stock-in-popup on,
        // BalanceQty on and an inventory-tracked non-service product makes all three false, so
        // they show.
        showStockDetails = (!AppSettings.WebReporter.CurrentBaseProduct.ShowStockInQuantityPopup && !AppSettings.WebReporter.GetConfigBoolValues("DISPS") && !AppSettings.WebReporter.AppType.BalanceQty) ||
                           ((!AppSettings.WebReporter.AppType.BalanceQty || !(Model?.Product as Product is { IsInventoryTracking: true }) || Model?.Product as Product is { ProductType: { } productType } && productType.Equals("SERVICE", StringComparison.OrdinalIgnoreCase)) &&
                            (AppSettings.WebReporter.AppType.BalanceQty || Model?.Product as Product is { AllowNegativeStock: true })) ||
                           (string.IsNullOrEmpty(stockDetails) ||
                            Model?.Product as Product is { ProductType: { } serviceProductType } && serviceProductType.Equals("Service", StringComparison.OrdinalIgnoreCase))
            ? Visibility.Collapsed :
            Visibility.Visible;
        
         var product = (Model.Product as Product);
        // Without a ConfigurationFactory, these round-off fields fall back to 2 and 0.
        roundOffDecimalPlacesWithValue = (AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 2);
        roundOffDecimalPlaces = (AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0);
        SetVisibility(product, false);

        SetPasswordAuthenticationVisibility();

        // The price box shows Price when tax must be refreshed and EditedPrice otherwise;
        // dafaultValue keeps the EditedPrice either way.
        uiPrice = (Model.Product as Product).ProductProperty.IsShouldRefreshTaxCalculation ? (Model.Product as Product)?.Price.RoundedString() : (Model.Product as Product)?.EditedPrice.RoundedString();
        dafaultValue = (Model.Product as Product).EditedPrice;
        // MRP, cost and minimum selling price are scaled to the selected unit; for example, Mrp 10
        // with ConversionFactor 12 gives 120, passed through RoundedDouble.
        MRP = product.SelectedConversion == null
            ? product.Mrp
            : (product.Mrp * product.ConversionFactor).RoundedDouble();
        COST = product.SelectedConversion == null
            ? product.Cost
            : (product.Cost * product.ConversionFactor).RoundedDouble();
        MinimumSellingPrice = product.SelectedConversion == null
            ? product.MinSellingPrice
            : (product.MinSellingPrice * product.ConversionFactor).RoundedDouble();
        // The label is the Price resource followed by the config-file currency in parentheses.
        uiPriceContent = $"{Resources.Price}{string.Format(" (" + ConfigFileResolver.ConfigInfo.Currency + ")")}";   

        // The product's DiscountMode string is parsed case-insensitively, defaulting to
        // "Percentage"; a name the enum lacks makes Enum.Parse throw.
        billDiscountMode = (DiscountMode)Enum.Parse(typeof(DiscountMode), Model.Product as Product is { DiscountMode: var discountMode } ? discountMode : DiscountMode.Percentage.ToString(), true);
        
        if (BillDiscountMode == DiscountMode.Percentage)
        {
            uiDiscount = (Model.Product as Product)?.ItemDiscountPercentage.RoundedString();
        }
        else if (BillDiscountMode == DiscountMode.Amount)
        {
            uiDiscount = (Model.Product as Product)?.ItemDiscountAmount.RoundedString();
        }

        // In the restaurant vertical the variant's DiscountValue replaces the value chosen above;
        // it becomes null when there is no SelectedVariant.
        if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical)
        {
            uiDiscount = (Model.Product as Product)?.SelectedVariant?.DiscountValue.RoundedString();
        }

        ItemDiscountAmount = (Model.Product as Product)?.ItemDiscountAmount ?? 0;

        IsPercentage = BillDiscountMode == DiscountMode.Percentage;
        IsAmount = BillDiscountMode == DiscountMode.Amount;
        // Percentage is offered when the global item-discount mode allows it and, under
        // third-party login, the user's mode also allows it.
        ShowPercentageOption = (AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Percentage || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Both) && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.AllowedUserItemDiscountMode == (int)ItemDiscountMode.Percentage || AppSettings.WebReporter.ConfigurationFactory.AllowedUserItemDiscountMode == (int)ItemDiscountMode.Both);
        // Amount has the same two checks and is also hidden for category-wise invoice splits and
        // return items.
        ShowAmountOption = !AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceCategoryWise() && !AppSettings.WebReporter.ConfigurationFactory.ShouldSplitMultiInvoiceWithAllCategory()  && !product.IsReturn && (AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Amount || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Both) && (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || AppSettings.WebReporter.ConfigurationFactory.AllowedUserItemDiscountMode == (int)ItemDiscountMode.Amount || AppSettings.WebReporter.ConfigurationFactory.AllowedUserItemDiscountMode == (int)ItemDiscountMode.Both);
        maxDisCount = GetMaxDiscountPercentage();
        // Price levels are set up only when item-wise price-list discount applies.
        if (AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable)
        {
            SetPriceLevels();
            ShowRemovePricelevelButton = (Model.Product as Product).PriceLevelId > 0 ? Visibility.Visible : Visibility.Collapsed;
            if (PriceLevels != null && PriceLevels.Count > 0)
            {
                // A product with a PriceLevelId selects the matching level, or null if none
                // matches; otherwise the first level is selected.
                if(product.PriceLevelId > 0)
                {
                    SelectedPriceLevel = PriceLevels.FirstOrDefault(i => i.Id == product.PriceLevelId);
                }
                else
                {
                    SelectedPriceLevel = PriceLevels.FirstOrDefault();
                }
            }
            else
            {
                // A null or empty level list marks price levels unavailable and hides that
                // section.
                IsPriceLevelAvailable = false;
                ShowPriceLevelVisibility = Visibility.Collapsed;
            }
        }

        decimalMeterPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
        uiMeter = (Model.Product as Product)?.Meters.RoundedString();

        // uiPriceForOpenItem keeps its current value when EditedPrice is 0.
        uiPriceForOpenItem = Model.Product as Product is { EditedPrice: not 0 } ? (Model.Product as Product)?.EditedPrice.RoundedString() : uiPriceForOpenItem;
        OpenItemRemarks = (Model.Product as Product)?.OpenItemRemarks;
        itemRemarks = Model?.Product as Product is { ItemRemarks: { } remarks }  ? remarks : string.Empty;

        tagItems = new ObservableCollection<string>();
        searchText = string.Empty;
        // A positive RepCode loads the salesman by blocking on the async lookup; a null outer
        // result gives null for AssignSalesMan.
        if (CurrentProduct.RepCode > 0)
        {
            var repositry = new SalesManRepositryAccess();
            var salesMan = repositry.GetSalesManByIdAsync(CurrentProduct.RepCode, CurrentModel.SyncEngine, CancellationToken.None).Result?.Result;
            AssignSalesMan(salesMan);
        }
        else
        {
            // Without a salesman the search box shows and the selected-salesman display hides.
            liveSearchTextBoxVisibility = Visibility.Visible;
            selectedSalesManVisibility = Visibility.Collapsed;
        }
        
        DiseaseVisibility = AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation ? Visibility.Visible : Visibility.Collapsed;
        DiseaseTagItems = new ObservableCollection<string>();
        DiseaseSearchText = string.Empty;
        // SelectedDisease is read as it stands before the disease lookup below.
        if (SelectedDisease != null)
        {
            LiveSearchDiseaseTextBoxVisibility = Visibility.Collapsed;
            SelectedDiseaseVisibility = Visibility.Visible;
        }
        else
        {
            LiveSearchDiseaseTextBoxVisibility = Visibility.Visible;
            SelectedDiseaseVisibility = Visibility.Collapsed;
        }

        // A non-null DiseaseId starts a blocking lookup keyed by ProductProperty.DiseasePk;
        // otherwise SetInternalValidParameters runs.
        if (CurrentProduct.DiseaseId != null)
        {
            var diseaseRepository = new DiseaseRepositoryAccess();
            var disease = diseaseRepository.GetInsuranceClaimDiseaseByIdAsync((Model?.Product as Product).ProductProperty.DiseasePk, CurrentModel.SyncEngine, CancellationToken.None).Result?.Result;
            AssignInsuranceClaimDisease(disease);
        }
        else
        {
            SetInternalValidParameters();
        }

        // For conversion products the mapping whose Id matches SelectedConversion is chosen, or
        // the first mapping when none is selected, and the conversion note is hidden.
        if (Model.Product != null && Model.Product as Product is { ConversionApplicable: true })
        {
            conversionMapping = Model.Product as Product is { ConversionMappings: { } mapping } ? mapping : null;
            this.selectedConversion = (Model.Product as Product).SelectedConversion != null
                ? Model.Product as Product is { ConversionMappings: { } mappings } ? mappings.FirstOrDefault(i => i.Id == (Model.Product as Product).SelectedConversion.Id) : null
                : Model.Product as Product is { ConversionMappings: { } conversionMappings } ? conversionMappings.FirstOrDefault() : null;
            this.ConversionNoteVisibility = Visibility.Collapsed;
        }

        // Volume discount is always Amount in the volumetric vertical; otherwise it copies the
        // item mode, and if neither IsPercentage nor IsAmount holds it stays unassigned here.
        if (AppSettings.WebReporter.CurrentVertical.IsVolumetric)
        {
            BillDiscountModeForVolumeDiscount = DiscountMode.Amount;
        }
        else
        {
            if (IsPercentage)
            {
                BillDiscountModeForVolumeDiscount = DiscountMode.Percentage;
            }
            else if (IsAmount)
            {
                BillDiscountModeForVolumeDiscount = DiscountMode.Amount;
            }
        }
        uiVolumeDiscount = (Model.Product as Product)?.ItemDiscountAmountPerLitre.RoundedString();
        IsPercentageForVolumeDiscount = BillDiscountModeForVolumeDiscount == DiscountMode.Percentage;
        IsAmountForVolumeDiscount = BillDiscountModeForVolumeDiscount == DiscountMode.Amount;
        // Unlike the item discount options, these check only the global mode, not the user's mode
        // or the split and return conditions.
        showPercentageOptionForVolumeDiscount = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Percentage || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Both;
        showAmountOptionForVolumeDiscount = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Amount || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Both;
        maxVolumeDisCount = GetMaxDiscountPercentageForVolumeDiscount();
        
        // Quantity is editable only when the product has no DoNumber.
        isQuantityEditEnabled = string.IsNullOrEmpty(Model?.Product as Product is { DoNumber: var doNumber } ? doNumber : string.Empty);

        // Special-offer mode is chosen by the same rules as the volume-discount mode.
        if (AppSettings.WebReporter.CurrentVertical.IsVolumetric)
        {
            BillDiscountModeForSpecialOffer = DiscountMode.Amount;
        }
        else
        {
            if (IsPercentage)
            {
                BillDiscountModeForSpecialOffer = DiscountMode.Percentage;
            }
            else if (IsAmount)
            {
                BillDiscountModeForSpecialOffer = DiscountMode.Amount;
            }
        }
        maxSpecialOfferDisCount = GetMaxSpecialOfferDiscountPercentage();
        uiSpecialOfferDiscount = (Model.Product as Product)?.SpecialOfferItemDiscountAmountPerVolume.RoundedString();
        IsPercentageForSpecialOffer = BillDiscountModeForSpecialOffer == DiscountMode.Percentage;
        IsAmountForSpecialOffer = BillDiscountModeForSpecialOffer == DiscountMode.Amount;
        showPercentageOptionForSpecialOffer = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Percentage || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Both;
        showAmountOptionForSpecialOffer = AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Amount || AppSettings.WebReporter.ConfigurationFactory.AllowedItemDiscountMode == (int)ItemDiscountMode.Both;

        // The first matching case wins, so a product flagged both free and return is treated as a
        // return.
        if (product == null)
        {
            IsSale = true;
        }
        else if (!product.IsFree && !product.IsReturn)
        {
            IsSale = true;
        }
        else if (product.IsReturn)
        {
            IsReturn = true;
        }
        else if (product.IsFree)
        {
            IsFree = true;
        }
        // ShowMoreDetailsButton sets moreDetails; otherwise moreDetailsButtonVisibility is set
        // when any section is available, and if neither holds both are left as they are.
        if (product.ProductProperty.ShowMoreDetailsButton == true)
        {
            moreDetails = Visibility.Visible;
        }
        else if (IsItemDiscountAvailable || IsPriceLevelAvailable || IsMeterAvailable || IsOpenItemAvailable || IsItemRemarksAvailable || IsVolumnDiscountAvailable || IsSpecialOfferAvailable || IsProcessingTypeAvailable || IsReturnAvailable || IsFreeAvailable)
        {
            moreDetailsButtonVisibility = Visibility.Visible;
        }
        // The flag is cleared before SetAllValidParameters and the refresh task, so both run as
        // non-constructor calls.
        isCallFromConstructor = false;
        Log.Info("Inside lineitem constructor ends", MethodBase.GetCurrentMethod(), "");
        SetAllValidParameters();
        // The refresh runs in the background; the constructor neither waits for it nor observes
        // its exceptions.
        _ = Task.Run(() => RefreshItemDetails());

        // When free-item password authentication is visible, the Free option is hidden.
        if (ShowFreePswdAuth == Visibility.Visible)
        {
            FreeVisiblity = Visibility.Collapsed;
        }
    }
}
