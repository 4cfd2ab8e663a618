/*
 * Holds the bindable state and commands of the line-item edit view model. Most properties store a
 * backing field and raise OnPropertyChanged with their own name, and commands are built on first
 * read and then cached. Most of the logic is in the Quantity setter. It checks and parses the
 * typed quantity text, writes it into the model's Product, rebuilds the stock text, and then runs
 * a fixed chain of validation and price refresh calls before it notifies.
 * IsInternalValidParameters clears or sets the validation messages and copies its value into the
 * model. The delegate properties are hooks that owners assign so the view model can call out to
 * them.
 */
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel
{
    public partial class LineItemEditConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        /// <summary>
        /// Built on first read and stored in moreDetailsCommand, so every binding shares the same
        /// RelayCommand, which runs MoreDetailsMethod. The other command properties in this file
        /// follow the same lazy pattern.
        /// </summary>
        public ICommand MoreDetailsCommand
        {
            get
            {
                return moreDetailsCommand ?? (moreDetailsCommand = new RelayCommand(MoreDetailsMethod));
            }
        }

        /// <summary>
        /// The auto-properties from here down to SetFooterVisibilityToTrue raise no
        /// PropertyChanged, so a bound view does not pick up assignments made after it has read
        /// them.
        /// </summary>
        public LineItemEditCustomization CurrentModel { get; set; }

        public double CurrentQty { get; set; }

        public string TagId { get; set; }

        /// <summary>
        /// Starts at defaultShadow, while the other opacity values start at 0.
        /// </summary>
        public double Opacity { get; set; } = defaultShadow;

        public double DiscountOpacity { get; set; }

        public double PriceOpacity { get; set; }

        public double FreeOpacity { get; set; }

        public bool PriceEdit { get; set; }

        public bool DiscountEdit { get; set; }

        public bool FreeEdit { get; set; }

        public double CurrentFreeQty { get; set; }

        public double ItemDiscountAmount { get; set; }

        /// <summary>
        /// These delegate hooks stay null until an owner assigns them. Through them the view model
        /// can reach tax calculation, sale history and footer visibility without holding a
        /// reference to the owner.
        /// </summary>
        public Func<object, object> CalculateTaxForSingleItem { get; set; }

        public Action InvokeSaleHistory { get; set; }

        public Action SetFooterVisibilityToFalse { get; set; }

        public Action SetFooterVisibilityToTrue { get; set; }

        /// <summary>
        /// Rebuilt by the Quantity setter as UpdateStockDetails + AvailableStock + ": " + a number
        /// formatted with "0.######" in the invariant culture. Like the other full properties here,
        /// the setter stores the value and raises OnPropertyChanged with the exact property name,
        /// and that string must match the name or bindings will not refresh.
        /// </summary>
        public string StockDetails
        {
            get
            {
                return stockDetails;
            }
            set
            {
                stockDetails = value;
                OnPropertyChanged("StockDetails");
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }

        public Visibility FreeQuantityVisibility
        {
            get
            {
                return freeQuantityVisibility;
            }
            set
            {
                freeQuantityVisibility = value;
                OnPropertyChanged("FreeQuantityVisibility");
            }
        }

        public bool IsQuantityEditEnabled
        {
            get
            {
                return isQuantityEditEnabled;
            }
            set
            {
                isQuantityEditEnabled = value;
                OnPropertyChanged("IsQuantityEditEnabled");
            }
        }

        public CartType CartType { get; set; }

        /// <summary>
        /// Setting true hides and empties every validation message (price, discount, open item,
        /// volume discount, special offer) and collapses the exceed label. Setting false leaves
        /// those messages as they are and only decides the exceed label. Either way the value is
        /// copied to the model's IsValidParameters through an explicit cast, so Model must be a
        /// LineItemEditCustomization. This setter raises no PropertyChanged for itself.
        /// </summary>
        public bool IsInternalValidParameters
        {
            get
            {
                return isInternalValidParameters;
            }

            set
            {
                isInternalValidParameters = value;
                if (value)
                {
                    IsValidMessageForPrice = Visibility.Collapsed;
                    PriceValidationMessage = string.Empty;
                    IsValidMessageForDiscount = Visibility.Collapsed;
                    DiscountValidationMessage = string.Empty;
                    IsValidMessageForOpenItem = Visibility.Collapsed;
                    OpenItemValidationMessage = string.Empty;
                    IsValidMessageForVolumeDiscount = Visibility.Collapsed;
                    ValidationMessagevolumeDiscount = string.Empty;
                    IsValidMessageForSpecialOffer = Visibility.Collapsed;
                    SpecialOfferValidationMessage = string.Empty;
                    QtyExceedLabelVisibility = Visibility.Collapsed;
                }
                else
                {
                    // The exceed label shows only when IsValidQty is false and
                    // CheckQuantityAsExceed() also returns false. Because && short-circuits,
                    // CheckQuantityAsExceed runs only when IsValidQty is false.
                    if (!IsValidQty && !CheckQuantityAsExceed())
                    {
                        QtyExceedLabelVisibility = Visibility.Visible;
                    }
                    else
                    {
                        QtyExceedLabelVisibility = Visibility.Collapsed;
                    }
                }
                ((LineItemEditCustomization)Model).IsValidParameters = value;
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
                OnPropertyChanged("FreeQuantityErrorVisibility");
            }
        }

        /// <summary>
        /// Holds a Visibility value, not a bool, so bindings set the element's visibility directly.
        /// </summary>
        public Visibility IsSalesManMandatory
        {
            get
            {
                return isSalesManMandatory;
            }
            set
            {
                isSalesManMandatory = value;
                OnPropertyChanged("IsSalesManMandatory");
            }
        }

        /// <summary>
        /// Neither weighing-scale flag raises change notification.
        /// </summary>
        public bool ShowWeighingScaleFailMessage { get; set; }

        public bool HasWeighingMachineConfigured { get; set; }

        /// <summary>
        /// Written by the IsInternalValidParameters setter; this notification is what makes the
        /// exceed label appear or disappear.
        /// </summary>
        public Visibility QtyExceedLabelVisibility
        {
            get
            {
                return qtyExceedLabelVisibility;
            }

            set
            {
                qtyExceedLabelVisibility = value;
                OnPropertyChanged("QtyExceedLabelVisibility");
            }
        }

        /// <summary>
        /// Composed once, when the instance is created, as "&lt;Note&gt;: &lt;Conversion_Note&gt;"
        /// from the resource strings. It is not recomputed afterwards and raises no notification.
        /// </summary>
        public string ConversionNoteText { get; set; } = $"{Resources.Note}: {Resources.Conversion_Note}";

        #region Properties

        /// <summary>
        /// Holds a count of decimal places; nothing in this file reads it.
        /// </summary>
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

        public bool RightToLeft
        {
            get
            {
                return rightToLeft;
            }
            set
            {
                rightToLeft = value;
                OnPropertyChanged("RightToLeft");
            }
        }

        public int RoundOffDecimalPlaces
        {
            get
            {
                return roundOffDecimalPlaces;
            }
            set
            {
                roundOffDecimalPlaces = value;
                OnPropertyChanged("RoundOffDecimalPlaces");
            }
        }

        public int RoundOffDecimalPlacesWithValue
        {
            get
            {
                return roundOffDecimalPlacesWithValue;
            }
            set
            {
                roundOffDecimalPlacesWithValue = value;
                OnPropertyChanged("RoundOffDecimalPlacesWithValue");
            }
        }

        /// <summary>
        /// Base figure for products with more than one SKU detail. The Quantity setter displays
        /// Stock minus the entered quantity without changing Stock itself.
        /// </summary>
        public double Stock
        {
            get
            {
                return stock;
            }

            set
            {
                stock = value;
                OnPropertyChanged("Stock");
            }
        }

        /// <summary>
        /// Running stock for the single-SKU case. It holds the stock left after the line's current
        /// quantity has been taken out. The Quantity setter adds the old quantity back and
        /// subtracts the new one: 10 with an old quantity of 2 and a new one of 5 gives 10 + 2 - 5
        /// = 7.
        /// </summary>
        public double PreviousServiceTypeStock
        {
            get
            {
                return previousServiceTypeStock;
            }

            set
            {
                previousServiceTypeStock = value;
                OnPropertyChanged("PreviousServiceTypeStock");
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
                OnPropertyChanged("ShowStockDetails");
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
                OnPropertyChanged("AllowNegative");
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
                OnPropertyChanged("LineItemBatchNumber");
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
                OnPropertyChanged("AvailableStock");
            }
        }

        /// <summary>
        /// Text placed before AvailableStock whenever StockDetails is rebuilt.
        /// </summary>
        public string UpdateStockDetails
        {
            get
            {
                return updateStockDetails;
            }
            set
            {
                updateStockDetails = value;
                OnPropertyChanged("UpdateStockDetails");
            }
        }

        /// <summary>
        /// Stock as text. With a weighing machine configured, the Quantity setter parses it with
        /// DoubleHelper.ConvertDouble, rounds it to 6 places and uses it to reset
        /// PreviousServiceTypeStock.
        /// </summary>
        public string ServiceTypeStock
        {
            get
            {
                return serviceTypeStock;
            }
            set
            {
                serviceTypeStock = value;
                OnPropertyChanged("ServiceTypeStock");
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
                OnPropertyChanged("LineItemBatchNumberVisibility");
            }
        }

        public Visibility ShowQuantityVisibility
        {
            get
            {
                return showQuantityVisibility;
            }
            set
            {
                showQuantityVisibility = value;
                OnPropertyChanged("ShowQuantityVisibility");
            }
        }

        /// <summary>
        /// Bool flag that raises notification; nothing in this file reads or sets it.
        /// </summary>
        public bool IsQuantityAvailable
        {
            get
            {
                return isQuantityAvailable;
            }
            set
            {
                isQuantityAvailable = value;
                OnPropertyChanged("IsQuantityAvailable");
            }
        }

        public bool IsValidRefreshDiscountUI
        {
            get
            {
                return isValidRefreshDiscountUI;
            }
            set
            {
                isValidRefreshDiscountUI = value;
                OnPropertyChanged("IsValidRefreshDiscountUI");
            }
        }

        /// <summary>
        /// Bound to the quantity text box. The setter runs on every keystroke that changes the
        /// text, so partial input such as "" or "." has to be handled without parsing.
        /// </summary>
        public string Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                // product is the line's Product taken from the model, and the branches below read
                // and write it directly.
                var product = Model?.Product as Product;
                // Empty text is stored as it is, and product.Quantity keeps its old value. Only
                // the stock text changes, back to the figure before this line's quantity was taken
                // out.
                if (string.IsNullOrEmpty(value))
                {
                    quantity = value;
                    // The stock text is rebuilt only with ThirdPartyLoginAccess enabled and
                    // outside sales orders. The multi-SKU form takes priority over the
                    // running-stock form.
                    bool showSkuStock = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                        && product.SkuDetails.Count > 1
                        && CartType != CartType.SalesOrder;
                    if (showSkuStock)
                    {
                        StockDetails = UpdateStockDetails + AvailableStock + ": " + Stock.ToString("0.######", CultureInfo.InvariantCulture);
                    }
                    else if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && CartType != CartType.SalesOrder)
                    {
                        // Adds the product's still-current quantity back for display; for example,
                        // 7 + 5 shows 12. PreviousServiceTypeStock itself is left unchanged.
                        double restoredStock = PreviousServiceTypeStock + product.Quantity;
                        StockDetails = UpdateStockDetails + AvailableStock + ": " + restoredStock.ToString("0.######", CultureInfo.InvariantCulture);
                    }
                }
                else if (value == ".")
                {
                    // A lone decimal point is kept as typed so the user can go on entering digits,
                    // but it is not parsed or applied to the product.
                    quantity = value;
                }
                else
                {
                    // A minus sign is allowed only on free products. The decimal check runs when
                    // decimalDigit is non-zero or the text has a '.'. It fails on decimalDigit <=
                    // 0, more than one '.', a failed CheckDigits, or a failed CheckWholeValue
                    // against 1000000. For example, with decimalDigit 0 the text "1.5" fails, and
                    // with decimalDigit 2 "1.5.0" fails on the two dots.
                    bool hasInvalidSign = !product.IsFree && value.Contains("-");
                    bool hasInvalidDecimals = (decimalDigit != 0 || value.Contains("."))
                        && (decimalDigit <= 0
                            || value.Count(x => x == '.') > 1
                            || !StringHelper.CheckDigits(value, true, decimalDigit)
                            || !StringHelper.CheckWholeValue(value, 1000000));
                    // Input that fails either check is accepted only for return products.
                    // Otherwise quantity keeps its previous value, but the validation chain and
                    // the Quantity notification below still run, so the box falls back to the old
                    // text.
                    bool isAcceptable = (hasInvalidSign || hasInvalidDecimals) ? product.IsReturn : true;

                    if (isAcceptable)
                    {
                        double parsedQuantity;
                        // Even accepted text is applied only if it parses as a double in the
                        // current culture and passes CheckDigits. A failed parse leaves both
                        // quantity and product.Quantity unchanged.
                        if (double.TryParse(value, out parsedQuantity) && StringHelper.CheckDigits(value, true, decimalDigit))
                        {
                            quantity = value;
                            product.InvokeSetPriceLevel = true;
                            // previousQuantity is read before product.Quantity is overwritten. It
                            // is 0 when a weighing machine is configured, because in that case
                            // PreviousServiceTypeStock is reloaded from ServiceTypeStock below.
                            double previousQuantity = product.ProductProperty.ShowWeighingMachineConfigured ? 0d : product.Quantity;
                            product.Quantity = parsedQuantity;

                            bool showSkuStock = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess
                                && product.SkuDetails.Count > 1
                                && CartType != CartType.SalesOrder;
                            if (showSkuStock)
                            {
                                // Display only. With Stock 20 and a new quantity of 3 the text
                                // shows 17, and Stock stays 20.
                                StockDetails = UpdateStockDetails + AvailableStock + ": " + (Stock - parsedQuantity).ToString("0.######", CultureInfo.InvariantCulture);
                            }
                            else if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                            {
                                // The weighing-machine reload must come before the running-stock
                                // arithmetic so that the arithmetic starts from ServiceTypeStock
                                // rather than the old running value.
                                if (product.ProductProperty.ShowWeighingMachineConfigured)
                                {
                                    PreviousServiceTypeStock = DoubleHelper.RoundedDouble(DoubleHelper.ConvertDouble(ServiceTypeStock), 6);
                                }
                                // For sales orders the running stock and its text are left
                                // untouched.
                                if (CartType != CartType.SalesOrder)
                                {
                                    // Adds the old quantity back, then subtracts the new one, and
                                    // stores the result so the next edit starts from it. For
                                    // example, 7 + 5 - 2 = 10.
                                    double stockBeforeEdit = PreviousServiceTypeStock + previousQuantity;
                                    PreviousServiceTypeStock = stockBeforeEdit - parsedQuantity;
                                    StockDetails = UpdateStockDetails + AvailableStock + ": " + PreviousServiceTypeStock.ToString("0.######", CultureInfo.InvariantCulture);
                                }
                            }
                        }
                        // Runs whenever the input was acceptable, even if parsing failed. It
                        // refreshes the discount UI with 0 and false, and only for lines that are
                        // neither returns nor free.
                        if (!product.IsReturn && !product.IsFree)
                        {
                            RefereshDiscountUI(0d, false);
                        }
                    }
                }
                // Runs for every assignment, including empty, ".", and rejected text. The order is
                // quantity validity, free quantity, flat offer, price UI with UIPrice, price
                // validation, then SetInternalValidParameters. The Quantity notification comes
                // last, so the view reads the value after all of these updates.
                IsValidQtyCheck();
                FreeQtycheck();
                UpdateFreeQuantityFlatOffer();
                RefreshPriceUI(UIPrice, false, false);
                ValidPriceCheck(false);
                SetInternalValidParameters();
                OnPropertyChanged("Quantity");
            }
        }

        public ICommand AddClickCommand
        {
            get
            {
                return addClickCommand ?? (addClickCommand = new RelayCommand(AddCustomization));
            }
        }

        public ICommand RemoveClickCommand
        {
            get
            {
                return removeClickCommand ?? (removeClickCommand = new RelayCommand(RemoveCustomization));
            }
        }

        /// <summary>
        /// To add the FreeQuantity via Command
        /// </summary>
        public ICommand AddFreeQuantityClickCommand
        {
            get
            {
                return addFreeQuantityClickCommand ?? (addFreeQuantityClickCommand = new RelayCommand(AddFreeQuantityCustomization));
            }
        }

        /// <summary>
        /// Uses the generic RelayCommand, so the view's command parameter reaches PasswordAuthClick
        /// as a string.
        /// </summary>
        public ICommand PasswordAuthClickCommand
        {
            get
            {
                return passwordAuthClickCommand ?? (passwordAuthClickCommand = new RelayCommand<string>(PasswordAuthClick));
            }
        }

        /// <summary>
        /// To remove the FreeQuantity via Command
        /// </summary>
        public ICommand RemoveFreeQuantityClickCommand
        {
            get
            {
                return removeFreeQuantityClickCommand ?? (removeFreeQuantityClickCommand = new RelayCommand(RemoveFreeQuantityCustomization));
            }
        }

        public ICommand RefreshItemDetailsCommand
        {
            get
            {
                return refreshItemDetailsCommand ?? (refreshItemDetailsCommand = new RelayCommand(RefreshItemDetails));
            }
        }

        /// <summary>
        /// Command to clear the salesman search text
        /// </summary>
        public ICommand ClearSalesmanSearchTextCommand
        {
            get { return clearSalesmanSearchTextCommand ?? (clearSalesmanSearchTextCommand = new RelayCommand(ClearSalesmanSearchText)); }
        }

        /// <summary>
        /// Hook assigned by an owner: it takes the entered string and a CancellationToken and
        /// completes with an OperationResult wrapping a PasswordAuthenticationResult. It is null
        /// until assigned.
        /// </summary>
        public Func<string, CancellationToken, Task<OperationResult<PasswordAuthenticationResult>>> PerformPasswordAuthentication { get; set; }

        public Product SelectedProduct
        {
            get
            {
                return selectedProduct;
            }

            set
            {
                selectedProduct = value;
                OnPropertyChanged("SelectedProduct");
            }
        }

        public Customer SelectedCustomer
        {
            get
            {
                return selectedCustomer;
            }

            set
            {
                selectedCustomer = value;
                OnPropertyChanged("SelectedCustomer");
            }
        }

        /// <summary>
        /// Price text that the rate history feature binds to; it notifies on every assignment.
        /// </summary>
        public string UiPriceForRateHistory
        {
            get
            {
                return uiPriceForRateHistory;
            }

            set
            {
                uiPriceForRateHistory = value;
                OnPropertyChanged("UiPriceForRateHistory");
            }
        }

        #endregion Properties

        #region SaleHistory

        /// <summary>
        /// MRP text for sale history. Each Visibility property in this region follows the
        /// store-and-notify pattern. In WPF, Collapsed removes the element from layout and Hidden
        /// keeps its space.
        /// </summary>
        public string UiMRP
        {
            get
            {
                return uiMRP;
            }

            set
            {
                uiMRP = value;
                OnPropertyChanged("UiMRP");
            }
        }

        public Visibility InvoiceNumberVisibility
        {
            get
            {
                return invoiceNumberVisibility;
            }
            set
            {
                invoiceNumberVisibility = value;
                OnPropertyChanged("InvoiceNumberVisibility");
            }
        }

        public Visibility InvoiceDateVisibility
        {
            get
            {
                return invoiceDateVisibility;
            }
            set
            {
                invoiceDateVisibility = value;
                OnPropertyChanged("InvoiceDateVisibility");
            }
        }

        public Visibility SkuNoVisibility
        {
            get
            {
                return skuNoVisibility;
            }
            set
            {
                skuNoVisibility = value;
                OnPropertyChanged("SkuNoVisibility");
            }
        }

        public Visibility QuantityVisibility
        {
            get
            {
                return quantityVisibility;
            }
            set
            {
                quantityVisibility = value;
                OnPropertyChanged("QuantityVisibility");
            }
        }

        public Visibility SaleHistoryFreeQuantityVisibility
        {
            get
            {
                return saleHistoryfreeQuantityVisibility;
            }
            set
            {
                saleHistoryfreeQuantityVisibility = value;
                OnPropertyChanged("SaleHistoryFreeQuantityVisibility");
            }
        }

        public Visibility PriceVisibility
        {
            get
            {
                return priceVisibility;
            }
            set
            {
                priceVisibility = value;
                OnPropertyChanged("PriceVisibility");
            }
        }

        public Visibility MrpVisibility
        {
            get
            {
                return mrpVisibility;
            }
            set
            {
                mrpVisibility = value;
                OnPropertyChanged("MrpVisibility");
            }
        }

        public Visibility IdVisibility
        {
            get
            {
                return idVisibility;
            }
            set
            {
                idVisibility = value;
                OnPropertyChanged("IdVisibility");
            }
        }

        public Visibility BillNoVisibility
        {
            get
            {
                return billNoVisibility;
            }
            set
            {
                billNoVisibility = value;
                OnPropertyChanged("BillNoVisibility");
            }
        }

        public Visibility LandingVisibility
        {
            get
            {
                return landingVisibility;
            }
            set
            {
                landingVisibility = value;
                OnPropertyChanged("LandingVisibility");
            }
        }

        public Visibility BillDateVisibility
        {
            get
            {
                return billDateVisibility;
            }
            set
            {
                billDateVisibility = value;
                OnPropertyChanged("BillDateVisibility");
            }
        }

        /// <summary>
        /// Paired with HideSalesHistoryVisibility. The two are set separately, so whoever sets them
        /// decides whether they stay opposite.
        /// </summary>
        public Visibility ShowSalesHistoryVisibility
        {
            get
            {
                return showSalesHistoryVisibility;
            }
            set
            {
                showSalesHistoryVisibility = value;
                OnPropertyChanged("ShowSalesHistoryVisibility");
            }
        }

        /// <summary>
        /// Runs ShowSalesHistoryAction; the hide, rate-history and rate-edit commands below are
        /// built and cached in the same way.
        /// </summary>
        public ICommand ShowSalesHistoryCommand
        {
            get
            {
                return showSalesHistoryCommand ?? (showSalesHistoryCommand = new RelayCommand(ShowSalesHistoryAction));
            }
        }

        public ICommand HideSalesHistoryCommand
        {
            get
            {
                return hideSalesHistoryCommand ?? (hideSalesHistoryCommand = new RelayCommand(HideSalesHistoryAction));
            }
        }

        public ICommand ShowMoreRateHistoryCommand
        {
            get
            {
                return showMoreRateHistoryCommand ?? (showMoreRateHistoryCommand = new RelayCommand(ShowMoreRateHistoryAction));
            }
        }

        public ICommand BackToFormRateHistoryCommand
        {
            get
            {
                return backToFormRateHistoryCommand ?? (backToFormRateHistoryCommand = new RelayCommand(BackToFormRateHistoryAction));
            }
        }

        public ICommand RateEditSalesHistoryCommand
        {
            get
            {
                return rateEditSalesHistoryCommand ?? (rateEditSalesHistoryCommand = new RelayCommand(RateEditSalesHistoryAction));
            }
        }

        public Visibility HideSalesHistoryVisibility
        {
            get
            {
                return hideSalesHistoryVisibility;
            }
            set
            {
                hideSalesHistoryVisibility = value;
                OnPropertyChanged("HideSalesHistoryVisibility");
            }
        }

        public Visibility RateHistoryFeatureVisibility
        {
            get
            {
                return rateHistoryFeatureVisibility;
            }
            set
            {
                rateHistoryFeatureVisibility = value;
                OnPropertyChanged("RateHistoryFeatureVisibility");
            }
        }

        /// <summary>
        /// Unlike its neighbours, this setter raises no PropertyChanged, so a view bound to it does
        /// not see changes.
        /// </summary>
        public bool ShowRateHistoryFlag
        {
            get
            {
                return showRateHistoryFlag;
            }

            set
            {
                showRateHistoryFlag = value;
            }
        }

        /// <summary>
        /// Visibility for the empty rate-history state, paired with the dropdown visibilities
        /// below.
        /// </summary>
        public Visibility EmptyRateHistoryVisibility
        {
            get
            {
                return emptyRateHistoryVisibility;
            }

            set
            {
                emptyRateHistoryVisibility = value;
                OnPropertyChanged("EmptyRateHistoryVisibility");
            }
        }

        public Visibility NoDropdownVisibility
        {
            get
            {
                return noDropdownVisibility;
            }

            set
            {
                noDropdownVisibility = value;
                OnPropertyChanged("NoDropdownVisibility");
            }
        }

        public Visibility DropdownVisibility
        {
            get
            {
                return dropdownVisibility;
            }

            set
            {
                dropdownVisibility = value;
                OnPropertyChanged("DropdownVisibility");
            }
        }

        /// <summary>
        /// A plain List: notification fires only when the whole list is replaced, and adding or
        /// removing items in place does not update the view.
        /// </summary>
        public List<SaleHistory> SaleHistoryListView
        {
            get
            {
                return saleHistoryListView;
            }
            set
            {
                saleHistoryListView = value;
                OnPropertyChanged("SaleHistoryListView");
            }
        }

        #endregion SaleHistory
    }
}
