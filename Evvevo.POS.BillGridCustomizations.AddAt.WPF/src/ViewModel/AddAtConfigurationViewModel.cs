/*
 * Backs the AddAt edit dialog, where a meter quantity and a salesman are chosen for one product
 * line. The constructor blocks on repository calls to load every salesman and preselects one by
 * the product's RepCode. When the ITEMSM setting is on, it also fetches that salesman and assigns
 * it with commission. Edits write straight through to the shared Product and AddAtCustomization:
 * RepCode, RepCommision, Meters and the two validity flags. Live search runs through
 * StateSuggestionProvider, then GetSearchValues, and the pick arrives through SelectedItemCommand.
 */
using System.Threading;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.AddAt.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Evvevo.POS.BillGridCustomizations.AddAt.WPF.ViewModel
{
    public class AddAtConfigurationViewModel : ViewModelBase<Core.Extension.BillGridCustomizationBase>
    {
        private int decimalPlaces;
        /// <summary>
        /// Holds the meter text exactly as typed, even when it is not a usable number, so the box
        /// shows the user's input.
        /// </summary>
        private string uiMeter;

        public ICommand SelectedItemCommand => selectedItemCommand ?? (selectedItemCommand = new RelayCommand<object>(x => ExecuteSearch(x)));
        public AddAtConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null) : base(model)
        {
            // This default is replaced a few lines below by the product's rounded Meters, or by
            // null when there is no product.
            uiMeter = "0.00";
            {
                CurrentModel = Model as AddAtCustomization;
                CurrentProduct = CurrentModel?.Product as Product;
                // Falls back to 0 decimal places when no configuration factory is set.
                DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
                uiMeter = CurrentProduct?.Meters.RoundedString();
                TagItems = new ObservableCollection<string>();
                SearchText = string.Empty;
                Product product = Model.Product as Product;
                // Must run before preselection because it fills SalesManList.
                SetSalesMan();
                if (SalesManList != null && SalesManList.Count > 0)
                {
                    if (product.RepCode > 0)
                    {
                        // If the product's RepCode is not in the list, this selects null, and the
                        // setter then resets RepCode to 0, so the ITEMSM lookup below is skipped.
                        SelectedSalesMan = SalesManList.FirstOrDefault(i => i.UserId == product.RepCode);
                    }
                    else
                    {
                        // The list is sorted by UserId, so this is normally the "None" entry (0);
                        // selecting it sets RepCode to 0 and marks the salesman invalid.
                        SelectedSalesMan = SalesManList.FirstOrDefault();
                    }
                }
            }

            // With ITEMSM off, a salesman is optional, so the flag is forced valid whatever was
            // preselected.
            if (!AppSettings.WebReporter.GetConfigBoolValues("ITEMSM"))
                IsSalesManInternalValidParameters = true;
            else if (CurrentProduct.RepCode > 0)
            {
                // Blocks on the async lookup; a null result is ignored by AssignSalesMan.
                var salesMan = new SalesManRepositryAccess().GetSalesManByIdAsync(CurrentProduct.RepCode, CurrentModel.SyncEngine, CancellationToken.None).Result?.Result;
                AssignSalesMan(salesMan);
            }
        }

        public AddAtCustomization CurrentModel { get; set; }

        public Product CurrentProduct { get; set; }

        public SalesMan CurrentSalesMan { get; set; }

        public int DecimalPlaces
        {
            get { return decimalPlaces; }

            set
            {
                decimalPlaces = value;
                OnPropertyChanged(nameof(DecimalPlaces));
            }
        }

        #region RowBinding
        /// <summary>
        /// Mirrors the flag onto the model for the host to read; no change notification is raised.
        /// </summary>
        public bool IsMeterInternalValidParameters
        {
            get { return isMeterInternalValidParameters; }

            set
            {
                isMeterInternalValidParameters = value;
                (Model as AddAtCustomization).IsMeterValidParameters = value;
            }
        }

        public bool IsSalesManInternalValidParameters
        {
            get { return isSalesManInternalValidParameters; }

            set
            {
                isSalesManInternalValidParameters = value;
                (Model as AddAtCustomization).IsSalesManValidParameters = value;
            }
        }

        public bool IsSalesManFocus
        {
            get { return isSalesManFocus; }

            set
            {
                isSalesManFocus = value;
                OnPropertyChanged(nameof(IsSalesManFocus));
            }
        }

        public bool IsMeterFocus
        {
            get { return isMeterFocus; }

            set
            {
                isMeterFocus = value;
                OnPropertyChanged(nameof(IsMeterFocus));
            }
        }

        public bool IsSalesManVisiblity
        {
            get { return isSalesManVisiblity; }

            set
            {
                isSalesManVisiblity = value;
                OnPropertyChanged(nameof(IsSalesManVisiblity));
            }
        }

        public bool IsMeterVisiblity
        {
            get { return isMeterVisibility; }

            set
            {
                isMeterVisibility = value;
                OnPropertyChanged(nameof(IsMeterVisiblity));
            }
        }
        #endregion

        public ICommand ItemRemoveCommand => itemRemoveCommand ?? (itemRemoveCommand = new RelayCommand<object>(x => ItemRemove(x)));
        public ICommand LoadedCommand => loadedCommand ?? (loadedCommand = new RelayCommand(Load));
        private bool isMeterInternalValidParameters;
        private bool isSalesManInternalValidParameters;
        private bool isSalesManFocus;
        private bool isMeterFocus;
        private bool isSalesManVisiblity;
        private bool isMeterVisibility;
        private ICommand selectedItemCommand;
        private ICommand itemRemoveCommand;
        private ICommand loadedCommand;
        private ObservableCollection<string> tagItems;
        private ObservableCollection<SalesMan> salesManList;
        private SalesMan salesMan;

        public ObservableCollection<string> TagItems
        {
            get { return tagItems; }
            set
            {
                tagItems = value;
                OnPropertyChanged(nameof(TagItems));
            }
        }

        public ObservableCollection<SalesMan> SalesManList
        {
            get { return salesManList; }
            set
            {
                salesManList = value;
                OnPropertyChanged(nameof(SalesManList));
            }
        }

        /// <summary>
        /// A salesman is valid only when UserId &gt; 0, so both "None" (0) and the "No salesman
        /// found!" placeholder (-1) count as invalid; unlike AssignSalesMan, this leaves
        /// RepCommision unchanged.
        /// </summary>
        public SalesMan SelectedSalesMan
        {
            get { return salesMan; }
            set
            {
                salesMan = value;
                (Model.Product as Product).RepCode = value?.UserId ?? 0;
                IsSalesManInternalValidParameters = salesMan?.UserId > 0;
                OnPropertyChanged(nameof(SelectedSalesMan));
            }
        }

        /// <summary>
        /// Accepts only unsigned decimal text. "2.5" stores Meters = 2.5 and marks it valid. "",
        /// "." or "0.0" are kept as text but marked invalid. "-1", ".5" or "1.2.3" leave both the
        /// old text and the flag unchanged, though the change notification still fires.
        /// </summary>
        public string UIMeter
        {
            get { return uiMeter; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    uiMeter = value;
                    IsMeterInternalValidParameters = false;
                }
                else if (value == ".")
                {
                    uiMeter = value;
                    IsMeterInternalValidParameters = false;
                }
                else
                {
                    if (value.Contains('-') == false &&
                       value.Count(x => x == '.') <= 1 &&
                       value.First() != '.' && value.CheckDigits())
                    {
                        uiMeter = value;

                        var meterValue = value.ConvertDouble();

                        if ((meterValue == 0) || (meterValue == 0f))
                        {
                            uiMeter = value;
                            IsMeterInternalValidParameters = false;
                        }
                        else if (meterValue >= 0 && CurrentProduct != null)
                        {
                            uiMeter = value;
                            CurrentProduct.Meters = value.ConvertDouble();
                            IsMeterInternalValidParameters = true;
                        }
                    }
                }
                OnPropertyChanged(nameof(UIMeter));
            }
        }
        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set
            {
                searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }
        /// <summary>
        /// Reads the current SearchText; any failure is logged under the SearchQuery error code and
        /// turned into null.
        /// </summary>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                if (!string.IsNullOrEmpty(SearchText))
                    return SalesManSerach(searchText);

                return null;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty,
                                           InternalExceptionType.Application, ErrorCode.SearchQuery, ExceptionType.ERROR, true);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
            }
            return null;
        }
        /// <summary>
        /// An empty or null result becomes a single placeholder with UserId -1, so the list shows a
        /// message; ExecuteSearch ignores that placeholder.
        /// </summary>
        IEnumerable SalesManSerach(string text)
        {
            var list = new SalesManRepositryAccess().GetSalesManBySearchAsync(text, CurrentModel.SyncEngine,  CancellationToken.None).Result?.Result;
            // MoveNext checks for at least one item without counting the whole sequence.
            if (list != null && list.GetEnumerator().MoveNext())
            {
                return list; // Return results if found
            }
            else
            {
                var SalesManSearchResult = new List<SalesMan>
                {
                    new SalesMan() { Name = "No salesman found!",UserId = -1 },
                };
                return SalesManSearchResult;
            }
        }
        /// <summary>
        /// Expects the command parameter to be the LiveSearchTextBox and reads its selection from
        /// the "PART_ListBox" template part.
        /// </summary>
        private void ExecuteSearch(object result)
        {
            if (result is LiveSearchTextBox liveSearchTextBox)
            {
                var listbox = liveSearchTextBox.Template.FindName("PART_ListBox", liveSearchTextBox) as System.Windows.Controls.ListBox;
                var salesMan = listbox.SelectedItem as SalesMan;
                if (salesMan?.UserId == -1)
                {
                    return;
                }

                AssignSalesMan(salesMan);
            }
        }
        private void ItemRemove(object result)
        {
            // && binds tighter than ||, so this means (tags present and ITEMSM on) or ITEMSM off;
            // for example, ITEMSM on with no tags gives false.
            IsSalesManInternalValidParameters = Enumerable.Any(tagItems) && AppSettings.WebReporter.GetConfigBoolValues("ITEMSM") || !AppSettings.WebReporter.GetConfigBoolValues("ITEMSM");
        }
        /// <summary>
        /// Null input changes nothing. Otherwise it sets RepCode and commission on the product,
        /// replaces the tags with the salesman's name, and recomputes validity.
        /// </summary>
        private void AssignSalesMan(SalesMan currentSalesMan)
        {
            if (currentSalesMan != null)
            {
                CurrentSalesMan = currentSalesMan;
                if (CurrentSalesMan != null)
                {
                    CurrentProduct.RepCode = CurrentSalesMan.UserId;
                    CurrentProduct.RepCommision = GetCommission(CurrentSalesMan, CurrentProduct);
                }

                TagItems.Clear();
                TagItems.Add(CurrentSalesMan.Name);

                IsSalesManInternalValidParameters = Enumerable.Any(tagItems) && AppSettings.WebReporter.GetConfigBoolValues("ITEMSM") || !AppSettings.WebReporter.GetConfigBoolValues("ITEMSM");
            }
        }
        /// <summary>
        /// Zero is returned only for an "Ageing" commission type (any casing) or a null salesman.
        /// </summary>
        private double GetCommission(SalesMan salesMan, Product product)
        {
            double commision = 0;

            // A null CommissionType counts as a non-ageing type.
            if (salesMan != null && !string.Equals(salesMan.CommissionType, "Ageing", StringComparison.OrdinalIgnoreCase))
            {
                commision = salesMan.RepCommision;
            }
            return commision;
        }

        /// <summary>
        /// Runs from LoadedCommand. The meter box is shown and focused only when AllowUnit is
        /// exactly "Y". The salesman box shows when ITEMSM is on and takes focus only if the meter
        /// box does not.
        /// </summary>
        private void Load()
        {
            IsMeterVisiblity = (CurrentProduct.AllowUnit == "Y");
            IsMeterFocus = (CurrentProduct.AllowUnit == "Y") ? true : false;
            IsSalesManVisiblity = (AppSettings.WebReporter.GetConfigBoolValues("ITEMSM"));
            IsSalesManFocus = (!IsMeterFocus && IsSalesManVisiblity) ? true : false;
        }

        public void SetSalesMan()
        {
            // Searches with a single space to fetch the full salesman list, blocking on the
            // result.
            IEnumerable<SalesMan> list = new SalesManRepositryAccess().GetSalesManBySearchAsync(" ", CurrentModel.SyncEngine, CancellationToken.None).Result?.Result;

            if (list != null && list.Count() > 0)
            {
                var temp= list.ToList();
                // Adds a "None" entry with UserId 0; ordering by UserId puts it before every
                // positive id.
                temp.Add(new SalesMan() { UserId = 0, Name = "None" });
                // A null or empty result leaves SalesManList unset, so the constructor skips
                // preselection.
                SalesManList = new ObservableCollection<SalesMan>(temp.OrderBy(i => i.UserId));
            }
        }
    }
}
