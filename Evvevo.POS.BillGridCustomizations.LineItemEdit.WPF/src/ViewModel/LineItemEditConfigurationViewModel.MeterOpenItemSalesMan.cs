/*
 * Holds the bindable state of the line item edit dialog for meter quantity, open item price and
 * remarks, item remarks, price levels, sales person selection and disease selection. The text
 * setters check the typed input, copy accepted values onto the product behind Model.Product and
 * then recompute one of the validity flags (IsMeterValid, IsOpenItemValid, IsValidSalesMan) before
 * calling SetInternalValidParameters. Sales person picking runs from GetSearchValues through
 * SalesManSerach to ExecuteSearch and AssignSalesMan, and ItemRemove undoes a pick. Sales person
 * data is written to CurrentProduct in AssignSalesMan but to Model.Product in ItemRemove, and the
 * sales person check reads CurrentProduct.RepCode, so both must refer to the product being edited.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.Controls;
using System.Reflection;
using System.Threading;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel
{
    public partial class LineItemEditConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        /// <summary>
        /// Backing list for InsuranceClaimDiseaseList; replacing it raises a change notification,
        /// but items added to it are reported only through the collection's own events.
        /// </summary>
        private ObservableCollection<DiseaseMaster> insuranceClaimDiseases;

        /// <summary>
        /// Builds the price level choices for the edited product by fetching every level
        /// synchronously, keeping those that apply to this product and adding a "None" entry.
        /// Model.Product must be a Product with an Id.
        /// </summary>
        public void SetPriceLevels()
        {
            IEnumerable<PriceLevel> items = new PriceLevelAccess().GetPriceLevels((CurrentModel.SyncEngine as SyncEngine), CancellationToken.None)?.Result.Result;
            List<PriceLevel> priceLevels = new List<PriceLevel>();
            // When the fetch returns null or nothing, the list stays empty, so the result holds
            // only the "None" entry.
            if (items != null && items.Count() > 0)
            {
                long itemId = (Model.Product as Product).Id;
                // A level is kept when it covers all items, or when it is "Specific" and its
                // detail list has an entry whose Id equals the product Id. For item 5 with levels
                // A ("All"), B ("Specific", details 5 and 9) and C ("Specific", no details), the
                // list holds A and B.
                priceLevels = items.Where(i => (i.ItemListType == "All") || (i.ItemListType == "Specific" && i.PriceLevelDetail != null && i.PriceLevelDetail.Count > 0 && i.PriceLevelDetail.Any(j => j.Id == itemId)))?.ToList();
            }
            // Id -1 is the same value RemovePriceList writes to PriceLevelId, so this entry stands
            // for "no price level". Sorting by Id puts it before any level with a larger Id.
            priceLevels.Add(new PriceLevel() { Id = -1, Description = "None", Name = "None" });
            PriceLevels = new ObservableCollection<PriceLevel>(priceLevels.OrderBy(i => i.Id));
        }
        /// <summary>
        /// Clears the item's price level by setting the -1 "None" id and marking the item-wise
        /// price level as applied, then hides the remove button.
        /// </summary>
        public void RemovePriceList()
        {
            (Model.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).PriceLevelId = -1;
            (Model.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).IsItemWisePriceLevelApplied = true;
            ShowRemovePricelevelButton = Visibility.Collapsed;
        }
        public int DecimalMeterPlaces
        {
            get
            {
                return decimalMeterPlaces;
            }
            set
            {
                decimalMeterPlaces = value;
                OnPropertyChanged("DecimalMeterPlaces");
            }
        }
        public Visibility ShowMeterVisibility
        {
            get
            {
                return showMeterVisibility;
            }

            set
            {
                showMeterVisibility = value;
                base.OnPropertyChanged("ShowMeterVisibility");
            }
        }
        public bool IsMeterAvailable
        {
            get
            {
                return isMeterAvailable;
            }
            set
            {
                isMeterAvailable = value;
                OnPropertyChanged("IsMeterAvailable");
            }
        }
        /// <summary>
        /// Meter text typed by the user. Accepted text is stored, and a positive number is also
        /// written to Product.Meters; rejected text is dropped, so uiMeter keeps its old value.
        /// </summary>
        public string UIMeter
        {
            get
            {
                return uiMeter;
            }
            set
            {
                // Empty text and a lone "." are stored so the user can clear the box or begin a
                // decimal, but neither changes Product.Meters.
                if(string.IsNullOrEmpty(value))
                {
                    uiMeter = value;
                }
                else if (value == ".")
                {
                    uiMeter = value;
                }
                else if ((!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && Evvevo.POS.Core.Helpers.StringHelper.CheckDigits(value)))
                {
                    // Reached only for text with no minus sign, at most one dot, no leading dot
                    // and passing CheckDigits; for example "2.5" passes but "1.2.3" and "-3" are
                    // rejected.
                    uiMeter = value;
                    double valDigit = DoubleHelper.ConvertDouble(value);
                    // Zero, such as "0" or "0.00", is kept as text but leaves Product.Meters as it
                    // was; IsMeterValidParameters then reports it as invalid.
                    if (valDigit == 0 || valDigit== 0.0)
                    {
                        uiMeter = value;
                    }
                    else if (valDigit >= 0)
                    {
                        // Only here does the product change: typing "2.5" sets Meters to 2.5.
                        uiMeter = value;
                        (this.Model.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).Meters = DoubleHelper.ConvertDouble(value);
                    }
                }
                // Validity is recomputed on every set, including rejected input, and must come
                // before SetInternalValidParameters, which runs after the meter flag is refreshed.
                SetMeterValidParameters();
                SetInternalValidParameters();
                OnPropertyChanged("UIMeter");
            }
        }
        public bool IsMeterValid { get; set; }
        public void SetMeterValidParameters()
        {
            IsMeterValid = IsMeterValidParameters();
        }
        /// <summary>
        /// Returns false only when a meter is expected and the stored text is empty, ".", or a
        /// well-formed zero. When IsMeterAvailable is false, or the text is a well-formed positive
        /// number, it returns true.
        /// </summary>
        public bool IsMeterValidParameters()
        {
            if(IsMeterAvailable)
            {
                if (string.IsNullOrEmpty(uiMeter))
                {
                    return false;
                }
                else if (uiMeter == ".")
                {
                    return false;
                }
                else if ((!uiMeter.Contains("-") && uiMeter.Count(x => x == '.') <= 1 && uiMeter.First() != '.' && Evvevo.POS.Core.Helpers.StringHelper.CheckDigits(uiMeter)))
                {
                    // Here "0" and "0.0" return false, while "2.5" returns true.
                    double valDigit = DoubleHelper.ConvertDouble(uiMeter);
                    if (valDigit == 0 || valDigit == 0.0)
                    {
                        return false;
                    }
                    else if (valDigit >= 0)
                    {
                        return true;
                    }
                }
            }
            // Reached when no meter is expected and also when the stored text fails the format
            // test.
            return true;
        }
        public string OpenItemValidationMessage
        {
            get
            {
                return openItemValidationMessage;
            }

            set
            {
                openItemValidationMessage = value;
                OnPropertyChanged("OpenItemValidationMessage");
            }
        }
        public string OpenItemRemarkMandatoryMessage
        {
            get
            {
                return openItemRemarkMandatoryMessage;
            }

            set
            {
                openItemRemarkMandatoryMessage = value;
                OnPropertyChanged("OpenItemRemarkMandatoryMessage");
            }
        }
        public Visibility IsValidMessageForOpenItem
        {
            get
            {
                return isValidMessageForOpenItem;
            }

            set
            {
                isValidMessageForOpenItem = value;
                OnPropertyChanged("IsValidMessageForOpenItem");
            }
        }
        public Visibility IsValidMessageForOpenItemRemark
        {
            get
            {
                return isValidMessageForOpenItemRemark;
            }

            set
            {
                isValidMessageForOpenItemRemark = value;
                OnPropertyChanged("IsValidMessageForOpenItemRemark");
            }
        }
        public Visibility ShowOpenItemVisibility
        {
            get
            {
                return showOpenItemVisibility;
            }

            set
            {
                showOpenItemVisibility = value;
                OnPropertyChanged("ShowOpenItemVisibility");
            }
        }
        public bool IsOpenItemAvailable
        {
            get
            {
                return isOpenItemAvailable;
            }
            set
            {
                isOpenItemAvailable = value;
                OnPropertyChanged("IsOpenItemAvailable");
            }
        }
        /// <summary>
        /// Price typed for an open item. Input is checked only while IsOpenItemAvailable is true;
        /// otherwise nothing is stored, but the checks and refreshes at the end still run.
        /// </summary>
        public string UIPriceForOpenItem
        {
            get
            {
                return uiPriceForOpenItem;
            }
            set
            {
                if (IsOpenItemAvailable)
                {
                    // Empty text is stored and shows the empty price message; the product's edited
                    // price keeps its last value.
                    if (string.IsNullOrEmpty(value))
                    {
                        uiPriceForOpenItem = value;
                        IsValidMessageForOpenItem = Visibility.Visible;
                        OpenItemValidationMessage = Resources.Extension_Price_EmptyValue;
                    }
                    else if (value == ".")
                    {
                        // A lone "." is stored with no message, but IsOpenItemValidParameters
                        // still treats it as invalid.
                        uiPriceForOpenItem = value;
                    }
                    else if ((!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && Evvevo.POS.Core.Helpers.StringHelper.CheckDigits(value)))
                    {
                        // Well-formed text is also passed to UIPrice, so the regular price box
                        // shows the same value before the zero check.
                        uiPriceForOpenItem = value;
                        UIPrice = value;
                        var valDigit = DoubleHelper.ConvertDouble(value);
                        // Only a positive value marks the price as edited and sets EditedPrice;
                        // "12.50" sets 12.50 and hides the message, while "0" shows the zero value
                        // message and leaves EditedPrice unchanged.
                        if (valDigit > 0)
                        {
                            (this.Model.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).IsPriceEditApplied = true;
                            (this.Model.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).EditedPrice = DoubleHelper.ConvertDouble(value);
                            IsValidMessageForOpenItem = Visibility.Collapsed;
                        }
                        else
                        {
                            IsValidMessageForOpenItem = Visibility.Visible;
                            OpenItemValidationMessage = Resources.Extension_Price_ZeroValue;
                        }
                    }
                }
                // The open item flag is refreshed first, then the discount display, then the
                // overall validity, so SetInternalValidParameters sees the current flag.
                IsValidOpenItemCheck();
                RefereshDiscountUI(0, false);
                SetInternalValidParameters();
                OnPropertyChanged("UIPriceForOpenItem");
            }
        }

        /// <summary>
        /// Read from configuration on every access and never raises a change notification, so
        /// bindings see a new value only when another property change makes them read it again.
        /// </summary>
        public bool IsRemarksEnabled
        {
            get
            {
                return AppSettings.WebReporter.ConfigurationFactory.AllowRemarksForOpenItem;
            }
        }

        /// <summary>
        /// Remark for an open item. When remarks are enabled, only non-empty text is copied to
        /// Product.OpenItemRemarks; clearing the box leaves the product's last remark in place and
        /// shows the mandatory message.
        /// </summary>
        public string OpenItemRemarks
        {
            get
            {
                return openItemRemarks;
            }
            set
            {
                if (IsRemarksEnabled)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        openItemRemarks = value;
                        IsValidMessageForOpenItemRemark = Visibility.Visible;
                        OpenItemRemarkMandatoryMessage = Resources.Extension_OpenItem_Remark_Mandatory;
                    }
                    else
                    {
                        openItemRemarks = value;
                        (this.Model.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).OpenItemRemarks = value;
                        IsValidMessageForOpenItemRemark = Visibility.Collapsed;
                    }
                }
                else
                {
                    // With remarks disabled the text is kept only in the view model and never
                    // reaches the product.
                    openItemRemarks = value;
                }
                IsValidOpenItemCheck();
                SetInternalValidParameters();
                OnPropertyChanged("OpenItemRemarks");
            }
        }
        public bool IsOpenItemValid { get; set; }
        /// <summary>
        /// Stores the result of IsOpenItemValidParameters so bindings and
        /// SetInternalValidParameters can read it without repeating the checks.
        /// </summary>
        public void IsValidOpenItemCheck()
        {
            IsOpenItemValid = IsOpenItemValidParameters();
        }
        /// <summary>
        /// Checks the remark first and then the price, so a missing mandatory remark makes the item
        /// invalid even with a good price. For example, remark "" with remarks enabled gives false,
        /// and remark "x" with price "5" gives true.
        /// </summary>
        public bool IsOpenItemValidParameters()
        {
            if(IsOpenItemAvailable)
            {
                if(IsRemarksEnabled && string.IsNullOrEmpty(OpenItemRemarks))
                {
                    return false;
                }
                else if (string.IsNullOrEmpty(uiPriceForOpenItem))
                {
                    return false;
                }
                else if (uiPriceForOpenItem == ".")
                {
                    return false;
                }
                else if ((!uiPriceForOpenItem.Contains("-") && uiPriceForOpenItem.Count(x => x == '.') <= 1 && uiPriceForOpenItem.First() != '.' && Evvevo.POS.Core.Helpers.StringHelper.CheckDigits(uiPriceForOpenItem)))
                {
                    var valDigit = DoubleHelper.ConvertDouble(uiPriceForOpenItem);
                    // A well-formed price must be above zero; "0" and "0.0" return false.
                    if (valDigit > 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
            // Reached when the item is not an open item and also when the price text fails the
            // format test.
            return true;
        }

        /// <summary>
        /// Every set is also copied to the product's ItemRemarks, including null and empty text.
        /// </summary>
        public string ItemRemarks
        {
            get
            {
                return itemRemarks;
            }

            set
            {
                itemRemarks = value;
                (this.Model?.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).ItemRemarks = value;
                OnPropertyChanged("ItemRemarks");
            }
        }
        public Visibility ShowItemRemarksVisibility
        {
            get
            {
                return showItemRemarksVisibility;
            }

            set
            {
                showItemRemarksVisibility = value;
                OnPropertyChanged("ShowItemRemarksVisibility");
            }
        }
        public bool IsItemRemarksAvailable
        {
            get
            {
                return isItemRemarksAvailable;
            }

            set
            {
                isItemRemarksAvailable = value;
                OnPropertyChanged("IsItemRemarksAvailable");
            }
        }
        /// <summary>
        /// Each command is built on first read and cached in its field, so every binding shares one
        /// instance.
        /// </summary>
        public ICommand SelectedItemCommand
        {
            get
            {
                return selectedItemCommand ??
                    (selectedItemCommand = new RelayCommand<object>(ExecuteSearch));
            }
        }
        public ICommand ItemRemoveCommand
        {
            get
            {
                return itemRemoveCommand ??
                    (itemRemoveCommand = new RelayCommand<object>(ItemRemove));
            }
        }
        public ICommand LoadedCommand
        {
            get
            {
                return loadedCommand ??
                    (loadedCommand = new RelayCommand(Load));
            }
        }
        /// <summary>
        /// The product that sales person selection writes to and that IsSalesManValidParameters
        /// reads; it must be set before AssignSalesMan or the sales person check runs.
        /// </summary>
        public Product CurrentProduct { get; set; }
        public SalesMan CurrentSalesMan { get; set; }
        public bool IsSalesManFocus
        {
            get
            {
                return isSalesManFocus;
            }
            set
            {
                isSalesManFocus = value;
                OnPropertyChanged("IsSalesManFocus");
            }
        }
        public string SelectedSalesManName
        {
            get
            {
                return selectedSalesManName;
            }
            set
            {
                selectedSalesManName = value;
                OnPropertyChanged("SelectedSalesManName");
            }
        }
        public string SelectedSalesManRepCode
        {
            get
            {
                return selectedSalesManRepCode;
            }
            set
            {
                selectedSalesManRepCode = value;
                OnPropertyChanged("SelectedSalesManRepCode");
            }
        }
        public Visibility LiveSearchTextBoxVisibility
        {
            get
            {
                return liveSearchTextBoxVisibility;
            }
            set
            {
                liveSearchTextBoxVisibility = value;
                OnPropertyChanged("LiveSearchTextBoxVisibility");

            }
        }
        public Visibility SelectedSalesManVisibility
        {
            get
            {
                return selectedSalesManVisibility;
            }
            set
            {
                selectedSalesManVisibility = value;
                OnPropertyChanged("SelectedSalesManVisibility");

            }
        }

        public ObservableCollection<string> TagItems
        {
            get
            {
                return tagItems;
            }
            set
            {
                tagItems = value;
                OnPropertyChanged("TagItems");

            }
        }

        public ObservableCollection<string> DiseaseTagItems
        {
            get
            {
                return diseaseTagItems;
            }
            set
            {
                diseaseTagItems = value;
                OnPropertyChanged("DiseaseTagItems");

            }
        }

        public ObservableCollection<SalesMan> SalesManList
        {
            get
            {
                return salesManList;
            }
            set
            {
                salesManList = value;
                OnPropertyChanged("SalesManList");
            }
        }

        /// <summary>
        /// Each keystroke updates the mandatory marker. It is shown only when the "ITEMSM" setting
        /// is on and no sales person tag is chosen; TagItems must already be non-null.
        /// </summary>
        public string SearchText
        {

            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
                if (AppSettings.WebReporter.GetConfigBoolValues("ITEMSM") && TagItems.Count <= 0)
                {
                    IsSalesManMandatory = Visibility.Visible;
                }
                else
                {
                    IsSalesManMandatory = Visibility.Collapsed;
                }
                OnPropertyChanged("SearchText");
            }
        }
        /// <summary>
        /// Supplies results to the sales person search box. Empty text returns null without a
        /// lookup.
        /// </summary>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                if (!String.IsNullOrEmpty(SearchText))
                {
                    return SalesManSerach(searchText);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Any failure in the lookup is logged as a warning and the method returns null, so
                // a failed search shows no results instead of throwing into the search box.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.General_Error, (ExceptionType)(int)ExceptionType.WARNING);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            return null;
        }
        /// <summary>
        /// Looks up sales persons matching the text and always returns a non-empty sequence.
        /// </summary>
        private IEnumerable SalesManSerach(string text)
        {
            // Blocks on the async repository call, so the caller waits until the lookup finishes.
            IEnumerable allproducts = new SalesManRepositryAccess().GetSalesManBySearchAsync(text, this.CurrentModel.SyncEngine, CancellationToken.None).Result?.Result;

            // MoveNext is used only to test for at least one match without listing the whole
            // sequence.
            if (allproducts != null && allproducts.GetEnumerator().MoveNext())
            {
                return allproducts;
            }
            else
            {
                // A placeholder row with UserId -1 stands in for "no match"; ExecuteSearch skips
                // picks with that id, so it can never be assigned.
                List<SalesMan> list = new List<SalesMan>()
                {
                new SalesMan() {  Name = "No sales person found!", UserId =-1}
                };
                return list;
            }
        }

        /// <summary>
        /// Handles a pick from the search box; the parameter is expected to be the
        /// LiveSearchTextBox itself, whose template must contain a ListBox named "PART_ListBox".
        /// </summary>
        private void ExecuteSearch(object result)
        {
            if (result == null)
            {
                return;
            }

            ListBox listbox = (result as LiveSearchTextBox).Template.FindName("PART_ListBox", result as LiveSearchTextBox) as ListBox;
            SalesMan currentSalesMan = listbox.SelectedItem as SalesMan;

            // Ignores the "No sales person found!" placeholder. A null selection is passed on, and
            // AssignSalesMan does nothing with it.
            if (currentSalesMan != null && currentSalesMan.UserId == -1)
            {
                return;
            }
            AssignSalesMan(currentSalesMan);
        }
        /// <summary>
        /// Clears the chosen sales person and returns the UI to search mode: the search box
        /// reappears, the mandatory marker is shown and the product's RepCode and commission are
        /// set to 0.
        /// </summary>
        private void ItemRemove(object result)
        {

            SelectedSalesManVisibility = Visibility.Collapsed;
            LiveSearchTextBoxVisibility = Visibility.Visible;
            IsSalesManMandatory= Visibility.Visible;
            TagItems.Clear();
            SelectedSalesManName = string.Empty;
            SelectedSalesManRepCode = string.Empty;
            (this.Model?.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).RepCode = 0;
            (this.Model?.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).RepCommision = 0d;
            // With RepCode now 0, the sales person check fails whenever the "ITEMSM" setting is
            // on, and the overall validity is recomputed after it.
            SetSalesManValidParameters();
            SetInternalValidParameters();
        }
        /// <summary>
        /// Records a chosen sales person on CurrentProduct, shows it as a single tag and swaps the
        /// search box for the selected name. Null input leaves everything unchanged.
        /// </summary>
        private void AssignSalesMan(SalesMan currentSalesMan)
        {
            if (currentSalesMan != null)
            {
                IsSalesManMandatory = Visibility.Collapsed;
                CurrentSalesMan = currentSalesMan;
                if (CurrentSalesMan != null)
                {
                    // The UserId is converted to an int for RepCode; a UserId of 12 gives RepCode
                    // 12, which passes the RepCode > 0 check in IsSalesManValidParameters.
                    CurrentProduct.RepCode = Convert.ToInt32(CurrentSalesMan.UserId);
                    // The commission comes from GetCommission, which gives 0 for "Ageing" type
                    // sales persons.
                    CurrentProduct.RepCommision = GetCommission(CurrentSalesMan, CurrentProduct);
                }
               

                TagItems.Clear();
                TagItems.Add(CurrentSalesMan.Name);

                SelectedSalesManName = CurrentSalesMan.Name;
                // The rep code is shown with a separator prefix, so UserId 12 shows as " | 12".
                SelectedSalesManRepCode = " | " + CurrentSalesMan.UserId.ToString();

                // A sales person with a null Name keeps the search box visible and the selected
                // name hidden.
                if (SelectedSalesManName != null)
                {
                    SelectedSalesManVisibility = Visibility.Visible;
                    LiveSearchTextBoxVisibility = Visibility.Collapsed;
                }
                else
                {
                    SelectedSalesManVisibility = Visibility.Collapsed;
                    LiveSearchTextBoxVisibility = Visibility.Visible;
                }
                // Validity is recomputed only after RepCode and TagItems are set, because the
                // sales person check reads both.
                SetSalesManValidParameters();
                SetInternalValidParameters();
            }
        }
        /// <summary>
        /// Returns the sales person's RepCommision unless the commission type is "Ageing" in any
        /// letter case, in which case it returns 0; a null sales person also gives 0.
        /// </summary>
        private double GetCommission(SalesMan salesMan, Product product)
        {
            double commission = 0;
            if (salesMan != null && !string.Equals(salesMan.CommissionType, "Ageing", StringComparison.OrdinalIgnoreCase))
            {
                commission = salesMan.RepCommision;
            }

            return commission;
        }
        /// <summary>
        /// Runs when the view loads and gives focus to the sales person box only when sales person
        /// entry is available.
        /// </summary>
        private void Load()
        {
            IsSalesManFocus = IsSalesManAvailable;
        }
        public Visibility ShowSalesManVisiblity
        {
            get
            {
                return showSalesManVisiblity;
            }

            set
            {
                showSalesManVisiblity = value;
                base.OnPropertyChanged("ShowSalesManVisiblity");
            }
        }

        public Visibility ShowSalesManMandatoryUXVisiblity
        {
            get
            {
                return showSalesManMandatoryUXVisiblity;
            }

            set
            {
                showSalesManMandatoryUXVisiblity = value;
                base.OnPropertyChanged("ShowSalesManMandatoryUXVisiblity");
            }
        }

        public bool IsSalesManAvailable
        {
            get
            {
                return isSalesManAvailable;
            }
            set
            {
                isSalesManAvailable = value;
                OnPropertyChanged("IsSalesManAvailable");

            }
        }

        public bool IsSalesManMandatoryUXAvailable
        {
            get
            {
                return isSalesManMandatoryUXAvailable;
            }
            set
            {
                isSalesManMandatoryUXAvailable = value;
                OnPropertyChanged("IsSalesManMandatoryUXAvailable");

            }
        }

        public bool IsValidSalesMan { get; set; }
        public void SetSalesManValidParameters()
        {
            IsValidSalesMan = IsSalesManValidParameters();
        }
        /// <summary>
        /// Returns false only when sales person entry is shown (available or mandatory), the
        /// "ITEMSM" setting is on and no sales person is recorded. With the setting on and RepCode
        /// 12, the result follows TagItems.Any(); with the setting off it is true; when neither
        /// sales person flag is set it is true.
        /// </summary>
        public bool IsSalesManValidParameters()
        {
            if(IsSalesManAvailable || IsSalesManMandatoryUXAvailable)
            {
                // CurrentProduct must be non-null whenever either sales person flag is set,
                // because RepCode is read here first.
                if (AppSettings.WebReporter.GetConfigBoolValues("ITEMSM") && CurrentProduct.RepCode <= 0)
                {
                    return false;
                }
                else if (!AppSettings.WebReporter.GetConfigBoolValues("ITEMSM"))
                {
                    return true;
                }
                else if (TagItems != null)
                {
                    // Reached only with the setting on and RepCode above 0, so the result is
                    // whether any tag exists; the second half of the expression cannot be true
                    // here.
                    return (TagItems.Any() && AppSettings.WebReporter.GetConfigBoolValues("ITEMSM")) || (!AppSettings.WebReporter.GetConfigBoolValues("ITEMSM"));
                }
            }
            // Also returned when TagItems is null while the setting is on and RepCode is above 0.
            return true;
        }

        /// <summary>
        /// Built on first read and cached, like the sales person commands.
        /// </summary>
        public ICommand SelectedDiseaseCommand
        {
            get
            {
                return selectedDiseaseCommand ??
                    (selectedDiseaseCommand = new RelayCommand<object>(ExecuteDiseaseSearch));
            }
        }
        public ICommand SelectedDiseaseRemoveCommand
        {
            get
            {
                return selectedDiseaseRemoveCommand ??
                    (selectedDiseaseRemoveCommand = new RelayCommand<object>(DiseaseRemove));
            }
        }

        public DiseaseMaster CurrentInsuranceClaimDisease { get; set; }
        public ObservableCollection<DiseaseMaster> InsuranceClaimDiseaseList
        {
            get
            {
                return insuranceClaimDiseases;
            }
            set
            {
                insuranceClaimDiseases = value;
                OnPropertyChanged("InsuranceClaimDiseaseList");
            }
        }

        public string DiseaseSearchText
        {
            get
            {
                return diseasesearchText;
            }
            set
            {
                diseasesearchText = value;
                OnPropertyChanged("DiseaseSearchText");
            }
        }

        public string SelectedDisease
        {
            get
            {
                return selectedDisease;
            }
            set
            {
                selectedDisease = value;
                OnPropertyChanged("SelectedDisease");

            }
        }

        public string SelectedDiseaseId
        {
            get
            {
                return selectedDiseaseId;
            }
            set
            {
                selectedDiseaseId = value;
                OnPropertyChanged("SelectedDiseaseId");

            }
        }



        public Visibility LiveSearchDiseaseTextBoxVisibility
        {
            get
            {
                return liveSearchDiseaseTextBoxVisibility;
            }
            set
            {
                liveSearchDiseaseTextBoxVisibility = value;
                OnPropertyChanged("LiveSearchDiseaseTextBoxVisibility");


            }
        }
        public Visibility SelectedDiseaseVisibility
        {
            get
            {
                return selectedDiseaseVisibility;
            }
            set
            {
                selectedDiseaseVisibility = value;
                OnPropertyChanged("SelectedDiseaseVisibility");

            }
        }
    }
}
