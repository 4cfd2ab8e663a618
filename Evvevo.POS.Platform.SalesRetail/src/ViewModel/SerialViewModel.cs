/*
 * A dialog view model for picking serial numbers of a product, filtered by typed or scanned text
 * and limited to a required quantity. Assigning SerialNumberDetails stores the full list, shares
 * it with the grid-bound SerialNumberBindingDetails, and recalculates the dialog heights; every
 * later reassignment of the bound list also recomputes which serial columns show. Typing into
 * SerialText filters the bound list across all five serial fields and then passes the text to the
 * scanner handler. When the text ends in CR/LF, that handler checks the first match and confirms
 * at once. Row checks go through Checkvalidation, which caps the checked count at TotalQty and
 * drives OkButtonEnabled, which in turn gates the confirm commands through CanValidate.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;


using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SalesRetail.Helper;

using Evvevo.POS.Platform.SalesRetail.View;
using Evvevo.POS.WPF.Shared.Helpers;

using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.DataAccess.Helpers;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
namespace Evvevo.POS.Platform.SalesRetail.ViewModel
{
    /// <summary>
    /// View Model to provide binding and its command to select the serial numbers of an item
    /// </summary>
    public class SerialViewModel : OkCancelViewModel<SalesLibViewModel>
    {
        private System.Windows.Input.ICommand serialClickCommand;
        /// <summary>
        /// Full serial list for the product. Checkvalidation counts checked rows here, and Reset
        /// restores the grid from it.
        /// </summary>
        private ObservableCollection<SerialNumberDetail> serialNumberDetails;
        /// <summary>
        /// Subset of SerialNumberDetails currently shown in the grid. It is replaced on every
        /// filter rather than edited in place.
        /// </summary>
        private ObservableCollection<SerialNumberDetail> serialNumberBindingDetails;
        private SerialNumberDetail selectedSerialNumber;
        private ICommand searchCommand;
        private ICommand resetCommand;
        private ICommand serialCartFocus;
        private string serialText;
        /// <summary>
        /// Buffer for scanner input. ItemAdditionUsingBarcodeScanner appends to it, strips CR/LF
        /// from it and clears it after a completed scan.
        /// </summary>
        private string barcodeItemSearchText;
        private Visibility isSerailNo2Visibale = Visibility.Collapsed;
        private Visibility isSerailNo3Visibale = Visibility.Collapsed;
        private Visibility isSerailNo4Visibale = Visibility.Collapsed;
        private Visibility isSerailNo5Visibale = Visibility.Collapsed;
        private Visibility showSerialNoSearch = Visibility.Visible;
        private double serialViewHeight = 0;
        /// <summary>
        /// Starting minimum height; ToCalculateHeight overwrites it with 216 or 378 as soon as a
        /// serial list is assigned.
        /// </summary>
        private double serialViewMinHeight = 89;
        private BitmapImage serialItemImage;
        /// <summary>
        /// Number of rows currently checked; it is recounted by Checkvalidation.
        /// </summary>
        private double selectedQty;
        /// <summary>
        /// Upper limit on checked rows that Checkvalidation enforces.
        /// </summary>
        private double totalQty;
        private Visibility serialSelectionVisibility = Visibility.Collapsed;
        private Visibility serialNameVisibility = Visibility.Visible;

        private ICommand checkCommand;
        private ICommand oKCommmand;
        private ICommand enterClickCommand;
        private ICommand serialEnterCommand;
        private ICommand tabCheckCommand;
        private Visibility showSerialSearchEmptyText = Visibility.Collapsed;
        private Visibility hasVirtualKeypad = Visibility.Collapsed;
        private Visibility showAlertToastMsg = Visibility.Collapsed;
        private string searchWatermark;
        private bool okButtonEnabled = false;
        private Visibility showSearchResetButton = Visibility.Collapsed;

        /// <summary>
        /// Called whenever SerialViewModel instance is created
        /// </summary>
        public SerialViewModel(SalesLibViewModel model)
            : base(model)
        {
            // Content supplies Model.SyncEngine to the shortcut lookup below, to Reset and to the
            // image loader, so it is set before the watermark is built.
            Content = model;
            // Watermark is the resource text followed by the configured "search" shortcut key in
            // brackets. Reset rebuilds the same string.
            this.SearchWatermark = Evvevo.POS.Core.Properties.Resources.Serial_No_Search_Text + " [" + new ShortcutRepositryAccess().GetKey(Content?.Model.SyncEngine, "search") + "]";
        }

        /// <summary>
        /// Product must be set before calling. The image loads only when the product has a remote
        /// or local image URL; otherwise it is cleared to null, so an image left from an earlier
        /// product is not shown.
        /// </summary>
        public void AssignSerialItemImage()
        {
            if (Product?.ImageUrl != null || Product?.ImageLocalUrl != null)
            {
                SerialItemImage = ImageSourcHelper.GetBitmapImage(Product, Content?.Model.SyncEngine);
            }
            else
            {
                this.SerialItemImage = null;
            }
        }

        public ICommand ResetSearchCommand
        {
            get
            {
                // Each command below is created lazily on first read, and the same instance is
                // returned afterwards.
                return resetCommand ?? (resetCommand = new RelayCommand(Reset));
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return searchCommand ?? (searchCommand = new RelayCommand(Search));
            }
        }
        public ICommand SerialCartFocus
        {
            get
            {
                return serialCartFocus ?? (serialCartFocus = new RelayCommand(SerialCartFocusShortcut));
            }
        }
        /// <summary>
        /// The focus commands cast this to SerialView, so it must hold that view before Search,
        /// SerialCartFocus or TabCheckCommand runs.
        /// </summary>
        public object ContentView { get; set; }

        public Product Product { get; set; }

        public string SearchWatermark
        {
            get { return searchWatermark; }
            set { searchWatermark = value; OnPropertyChanged("SearchWatermark"); }
        }

        public Visibility ShowSearchResetButton
        {
            get { return showSearchResetButton; }
            set { showSearchResetButton = value; OnPropertyChanged("ShowSearchResetButton"); }
        }

        /// <summary>
        /// Confirmation is blocked only in selection mode with nothing checked. When
        /// SerialSelectionVisibility is Collapsed, this always returns true, whatever
        /// OkButtonEnabled is.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            if (!OkButtonEnabled&&SerialSelectionVisibility==Visibility.Visible)
            {
                return false;
            }
            else
                return true;
        }
        public ICommand SerialClickCommand
        {
            // A click confirms only when CanValidate allows it, and Validates then ignores clicks
            // in selection mode.
            get { return serialClickCommand ?? (serialClickCommand = new RelayCommand<Window>(Validates, CanValidate)); }
        }

        public ICommand SerialEnterCommand
        {
            get { return serialEnterCommand ?? (serialEnterCommand = new RelayCommand<Window>(ValidateEnter, CanValidate)); }
        }

        public ICommand CheckCommand
        {
            // Runs after a row's check box changes, receiving that row so it can be unchecked
            // again if the limit is exceeded.
            get { return checkCommand ?? (checkCommand = new RelayCommand<SerialNumberDetail>(Checkvalidation)); }
        }

        public ICommand OkCommand
        {
            // OkCommand has no can-execute guard and always calls the inherited Validate.
            get { return oKCommmand ?? (oKCommmand = new RelayCommand<Window>(OKValidation)); }
        }

        public ICommand EnterClickCommand
        {
            // Uses the same handler as SerialEnterCommand but without the CanValidate guard.
            get { return enterClickCommand ?? (enterClickCommand = new RelayCommand<Window>(ValidateEnter)); }
        }

        public ICommand TabCheckCommand
        {
            get { return tabCheckCommand ?? (tabCheckCommand = new RelayCommand(TabContentCheck)); }
        }
        public string BarcodeItemSearchText
        {
            get { return barcodeItemSearchText; }
            set { barcodeItemSearchText = value; OnPropertyChanged("BarcodeItemSearchText"); }
        }
        public Visibility IsSerailNo2Visibale
        {
            get { return isSerailNo2Visibale; }
            set { isSerailNo2Visibale = value; OnPropertyChanged("IsSerailNo2Visibale"); }
        }
        public bool OkButtonEnabled
        {
            get { return okButtonEnabled; }
            set { okButtonEnabled = value; OnPropertyChanged("OkButtonEnabled"); }
        }
        public Visibility IsSerailNo3Visibale
        {
            get { return isSerailNo3Visibale; }
            set { isSerailNo3Visibale = value; OnPropertyChanged("IsSerailNo3Visibale"); }
        }

        public Visibility HasVirtualKeypad
        {
            get { return hasVirtualKeypad; }
            set { hasVirtualKeypad = value; OnPropertyChanged("HasVirtualKeypad"); }
        }

        public Visibility IsSerailNo4Visibale
        {
            get { return isSerailNo4Visibale; }
            set { isSerailNo4Visibale = value; OnPropertyChanged("IsSerailNo4Visibale"); }
        }

        public Visibility IsSerailNo5Visibale
        {
            get { return isSerailNo5Visibale; }
            set { isSerailNo5Visibale = value; OnPropertyChanged("IsSerailNo5Visibale"); }
        }

        public Visibility ShowSerialNoSearch
        {
            get { return showSerialNoSearch; }
            set
            {
                showSerialNoSearch = value;
                OnPropertyChanged("ShowSerialNoSearch");
            }
        }

        public Visibility ShowSerialSearchEmptyText
        {
            get { return showSerialSearchEmptyText; }
            set
            {
                showSerialSearchEmptyText = value;
                OnPropertyChanged("ShowSerialSearchEmptyText");
            }
        }

        public double SerialViewHeight
        {
            get { return serialViewHeight; }
            set { serialViewHeight = value; OnPropertyChanged("SerialViewHeight"); }
        }

        public double SerialViewMinHeight
        {
            get { return serialViewMinHeight; }
            set { serialViewMinHeight = value; OnPropertyChanged("SerialViewMinHeight"); }
        }

        public BitmapImage SerialItemImage
        {
            get { return serialItemImage; }
            set { serialItemImage = value; OnPropertyChanged("SerialItemImage"); }
        }

        public double SelectedQty
        {
            get { return selectedQty; }
            set { selectedQty = value; OnPropertyChanged("SelectedQty"); }
        }
        public double TotalQty
        {
            get { return totalQty; }
            set { totalQty = value; OnPropertyChanged("TotalQty"); }
        }

        public Visibility ShowAlertToastMsg
        {
            get { return showAlertToastMsg; }
            set { showAlertToastMsg = value; OnPropertyChanged("ShowAlertToastMsg"); }
        }

        public Visibility SerialSelectionVisibility
        {
            get { return serialSelectionVisibility; }
            set { serialSelectionVisibility = value; OnPropertyChanged("SerialSelectionVisibility"); }
        }

        public Visibility SerialNameVisibility
        {
            get { return serialNameVisibility; }
            set { serialNameVisibility = value; OnPropertyChanged("SerialNameVisibility"); }
        }

        /// <summary>
        /// Setting the text re-filters the grid and then hands the same text to the scanner
        /// handler, so every keystroke or scan passes through both steps.
        /// </summary>
        public string SerialText
        {
            get { return serialText; }
            set
            {
                serialText = value;

                if (!string.IsNullOrEmpty(value))
                {
                    // Case-insensitive substring match on any of the five serial fields. For
                    // example, "ab" matches a row whose SerialNo3 is "XAB9". ToUpper is called on
                    // every field, so all five are expected to be non-null.
                    SerialNumberBindingDetails = new ObservableCollection<SerialNumberDetail>(SerialNumberDetails.Where(i =>
                        i.SerialNo1.ToUpper().Contains(value.ToUpper()) ||
                        i.SerialNo2.ToUpper().Contains(value.ToUpper()) ||
                         i.SerialNo3.ToUpper().Contains(value.ToUpper()) ||
                         i.SerialNo4.ToUpper().Contains(value.ToUpper()) ||
                         i.SerialNo5.ToUpper().Contains(value.ToUpper())));
                }
                else
                {
                    // Empty text shows the whole list again. The new collection copies the item
                    // references, so later replacements of the grid list leave SerialNumberDetails
                    // as it was.
                    var SerialnumberitemSearch = from item in SerialNumberDetails
                                                 select item;
                    this.SerialNumberBindingDetails = new ObservableCollection<SerialNumberDetail>(SerialnumberitemSearch);
                }
                // This runs after filtering, so a scan ending in CR/LF re-filters without the line
                // break and can auto-select.
                this.ItemAdditionUsingBarcodeScanner();
                OnPropertyChanged("SerialText");
            }
        }
        
        /// <summary>
        /// Decides between a completed scan and ordinary typing. The buffer gets the current text
        /// appended, so the CR/LF test depends on the end of the current text. Example: SerialText
        /// "AB12\r\n" leaves the buffer ending in CR/LF, the buffer becomes "AB12", the first
        /// matching row is checked and the dialog is confirmed. Typing "AB" takes the else branch
        /// and only filters.
        /// </summary>
        public async void ItemAdditionUsingBarcodeScanner()
        {
            this.BarcodeItemSearchText = this.BarcodeItemSearchText + this.serialText;
            if (this.BarcodeItemSearchText.EndsWith("\r\n", StringComparison.CurrentCulture))
            {
                // The buffer is rebuilt from the current text without CR/LF rather than kept as
                // the accumulated string, which drops any earlier concatenated input.
                this.BarcodeItemSearchText = this.SerialText.Replace("\r\n", String.Empty);
                ShowSearchResetButton = Visibility.Visible;
                ShowSerialSearchEmptyText = Visibility.Collapsed;
                if (!string.IsNullOrEmpty(this.BarcodeItemSearchText))
                {
                    SerialNumberBindingDetails = new ObservableCollection<SerialNumberDetail>(SerialNumberDetails.Where(i =>
                        i.SerialNo1.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper()) ||
                        i.SerialNo2.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper()) ||
                        i.SerialNo3.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper()) ||
                        i.SerialNo4.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper()) ||
                        i.SerialNo5.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper())));
                }
                else
                {
                    var SerialnumberitemSearch = from item in SerialNumberDetails
                                                 select item;
                    SerialNumberBindingDetails = new ObservableCollection<SerialNumberDetail>(SerialnumberitemSearch);
                }
                // The null-conditional makes a null list compare as false, which shows the
                // empty-result text.
                if (this.SerialNumberBindingDetails?.Count() > 0)
                {
                    ShowSerialSearchEmptyText = Visibility.Collapsed;
                    SelectedSerialNumber = this.SerialNumberBindingDetails.FirstOrDefault();
                    // The first match is checked directly, without going through Checkvalidation,
                    // so SelectedQty and the TotalQty limit are not applied before confirming.
                    SelectedSerialNumber.IsChecked = true;
                    // ValidateEnter confirms here because a row is now checked, using the shared
                    // dialog window instead of a command parameter.
                    ValidateEnter(ShowWindowHelper.DialogWindow);
                }
                else
                {
                    ShowSerialSearchEmptyText = Visibility.Visible;
                    // These are the same minimum heights ToCalculateHeight uses for the keyboard
                    // and non-keyboard layouts.
                    SerialViewMinHeight = Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? 216 : 378;
                }
                // Clearing the buffer makes the next scan start from empty text.
                this.BarcodeItemSearchText = string.Empty;
            }
            else
            {
                if (serialText == string.Empty)
                {
                    // Reset sets SerialText to empty only when it is not already empty. That stops
                    // the loop of setter, this method and Reset after a single pass.
                    Reset();
                }
                else
                {
                    ShowSearchResetButton = Visibility.Visible;
                    // While typing, the buffer is overwritten with the current text, so filtering
                    // uses exactly what is in the box.
                    this.BarcodeItemSearchText = this.SerialText.Replace("\r\n", String.Empty);
                    if (!string.IsNullOrEmpty(this.BarcodeItemSearchText))
                    {
                        SerialNumberBindingDetails = new ObservableCollection<SerialNumberDetail>(SerialNumberDetails.Where(i =>
                        i.SerialNo1.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper()) ||
                        i.SerialNo2.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper()) ||
                        i.SerialNo3.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper()) ||
                        i.SerialNo4.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper()) ||
                        i.SerialNo5.ToUpper().Contains(this.BarcodeItemSearchText.ToUpper())));
                    }
                    else
                    {
                        var SerialnumberitemSearch = from item in SerialNumberDetails
                                                     select item;
                        this.SerialNumberBindingDetails = new ObservableCollection<SerialNumberDetail>(SerialnumberitemSearch);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the grid to a copy of the full list, hides the reset button and empty-result
        /// text, and clears the search text and rebuilds the watermark.
        /// </summary>
        private void Reset() 
        { 
            this.SerialNumberBindingDetails = new ObservableCollection<SerialNumberDetail>(this.SerialNumberDetails);
            ShowSearchResetButton = Visibility.Collapsed;
            ShowSerialSearchEmptyText = Visibility.Collapsed;
            // The guard matters because assigning SerialText runs the setter, which calls back
            // into Reset when the text is empty.
            if (this.SerialText != string.Empty)
            {
                this.SerialText = string.Empty;
            }
            this.SearchWatermark = Evvevo.POS.Core.Properties.Resources.Serial_No_Search_Text + " [" + new ShortcutRepositryAccess().GetKey(Content?.Model.SyncEngine, "search") + "]";
        }
        
        /// <summary>
        /// Toggles the selected row from the keyboard, but only in selection mode. The toggle is
        /// applied to a copy of the filtered rows, which then replaces SerialNumberDetails; that
        /// also resets the grid list and recalculates heights. The row limit is enforced
        /// afterwards, and focus returns to the same grid index.
        /// </summary>
        private void TabContentCheck()
        {
            if ((SelectedSerialNumber != null) && (serialSelectionVisibility == Visibility.Visible))
            {
                var serials = new ObservableCollection<SerialNumberDetail>(this.SerialNumberBindingDetails);
                // Sets the matching row to the opposite of the selected row's current check state.
                // The match is by AId, so a selected row that is not in the filtered list would
                // give a null result here.
                serials.FirstOrDefault(i => i.AId == this.SelectedSerialNumber.AId).IsChecked = !this.SelectedSerialNumber.IsChecked;
                this.SerialNumberDetails = serials;
                this.Checkvalidation(this.SelectedSerialNumber);
                (ContentView as SerialView).SetFirstFocusOnGrid((ContentView as SerialView).SerialViewGrid.SelectedIndex);
            }
        }

        /// <summary>
        /// Serial columns 2 to 5 show only when at least one visible row has a value other than
        /// empty or "0" in that field. For example, if every SerialNo4 is "0" or "", column 4
        /// collapses. Column 1 has no flag. This runs on every change of the grid list, so the
        /// columns follow the filter.
        /// </summary>
        private void setSerailNoVisibility()
        {
            this.IsSerailNo2Visibale = SerialNumberBindingDetails.Where(i =>
                            i.SerialNo2 != "0" && 
                            !string.IsNullOrEmpty(i.SerialNo2)).Any() ? Visibility.Visible : Visibility.Collapsed;
            this.IsSerailNo3Visibale = SerialNumberBindingDetails.Where(i =>
                           i.SerialNo3 != "0" && 
                           !string.IsNullOrEmpty(i.SerialNo3)).Any() ? Visibility.Visible : Visibility.Collapsed;
            this.IsSerailNo4Visibale = SerialNumberBindingDetails.Where(i =>
                           i.SerialNo4 != "0" && 
                           !string.IsNullOrEmpty(i.SerialNo4)).Any() ? Visibility.Visible : Visibility.Collapsed;
            this.IsSerailNo5Visibale = SerialNumberBindingDetails.Where(i =>
                           i.SerialNo5 != "0" && 
                           !string.IsNullOrEmpty(i.SerialNo5)).Any() ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Enforces the TotalQty limit. With TotalQty 2 and a third row just checked, the count is
        /// 3, so the toast appears, that row is unchecked, the count drops back to 2 and
        /// SelectedQty becomes 2.
        /// </summary>
        private async void Checkvalidation(SerialNumberDetail skuDetailGroupView)
        {
            // The toast is hidden first so that it stays visible only for the check that went over
            // the limit.
            ShowAlertToastMsg = Visibility.Collapsed;
            // Counts over the full list, not just the filtered rows, so checks hidden by a filter
            // still count toward the limit.
            var selectedCount = this.SerialNumberDetails.Where(i => i.IsChecked).Count();
            if (selectedCount > this.TotalQty)
            {
                ShowAlertToastMsg = Visibility.Visible;
                skuDetailGroupView.IsChecked = false;
                // The unchecked row is also cleared by AId in a fresh copy of the grid list.
                // Assigning that copy raises the change and recomputes column visibility.
                var serials = new ObservableCollection<SerialNumberDetail>(this.SerialNumberBindingDetails);
                if (serials.FirstOrDefault(i => i.AId == skuDetailGroupView.AId) != null)
                {
                    serials.FirstOrDefault(i => i.AId == skuDetailGroupView.AId).IsChecked = false;
                }
                this.SerialNumberBindingDetails = serials;
                selectedCount = this.SerialNumberDetails.Where(i => i.IsChecked).Count();
                OnPropertyChanged("SerialNumberBindingDetails");
              
            }
            this.SelectedQty = selectedCount;
            // OK is enabled while at least one row is checked, which is what CanValidate tests in
            // selection mode.
            this.OkButtonEnabled = SelectedQty > 0;

           
        }

        /// <summary>
        /// In selection mode a click never confirms; only Enter, Tab or OK can. Otherwise it goes
        /// to the inherited Validate.
        /// </summary>
        private void Validates(Window window)
        {
            if (this.serialSelectionVisibility == Visibility.Visible)
            {
            }
            else
            {
               Validate(window);
            }
        }
        private void ValidateEnter(Window window)
        {
            // Counts checked rows among the filtered rows only. In selection mode, Enter does
            // nothing when none of the visible rows are checked.
            if (this.serialSelectionVisibility == Visibility.Visible && this.SerialNumberBindingDetails.Where(i => i.IsChecked).Count() <= 0)
            {
            }
            else
            {
                Validate(window);
            }
        }
        private void OKValidation(Window window)
        {
            Validate(window);
        }
        /// <summary>
        /// Used to set the serial list heights and search visibility based on the serial count and keyboard settings
        /// </summary>
        public void ToCalculateHeight()
        {
            if (serialNumberDetails.Count() > 5)
            {
                ShowSerialNoSearch = Visibility.Visible;
                if (Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
                {
                    HasVirtualKeypad = Visibility.Visible;
                    SerialViewMinHeight = 216;
                }
                else
                {
                    HasVirtualKeypad = Visibility.Collapsed;
                    SerialViewMinHeight = 378;
                }
            }
            else
            {
                ShowSerialNoSearch = Evvevo.POS.Core.Settings.AppSettings.WebReporter.AppType.IsSerialItemSearchAvailable ? Visibility.Visible : Visibility.Collapsed;
                SerialViewMinHeight = 378;
            }
            // The scroll area is reduced by 50 with the built-in keyboard or by 140 without it.
            double availableScrollHeight = Evvevo.POS.Core.Settings.AppSettings.WebReporter.CalculateScrollHeight() - (Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? 50 : 140);
            double  total = availableScrollHeight / 54;
            // The height is rounded down to whole 54-unit rows, then one row is removed. For
            // example, a scroll height of 700 without the keyboard gives 560 / 54 = 10.37, so 10 ×
            // 54 − 54 = 486.
            SerialViewHeight = Math.Truncate(total) * 54 - 54;
        }

        public ObservableCollection<SerialNumberDetail> SerialNumberDetails
        {
            get { return serialNumberDetails; }
            // Both fields receive the same collection instance, so until the first filter or Reset
            // the grid edits the full list directly. No change notification is raised for this
            // property itself.
            set
            {
                serialNumberDetails = value;
                SerialNumberBindingDetails = value;
                ToCalculateHeight();
            }
        }
        public ObservableCollection<SerialNumberDetail> SerialNumberBindingDetails
        {
            get { return serialNumberBindingDetails; }
            // Every assignment recomputes the serial column visibility before notifying the grid.
            set
            {
                serialNumberBindingDetails = value;
                setSerailNoVisibility();
                OnPropertyChanged("SerialNumberBindingDetails");
            }
        }

        /// <summary>
        /// This property raises no change notification. It is only read by the scanner, tab and
        /// check logic here.
        /// </summary>
        public SerialNumberDetail SelectedSerialNumber
        {
            get { return selectedSerialNumber; }
            set
            {
                selectedSerialNumber = value;
             }
         }
        /// <summary>
        /// Shows the reset button and moves keyboard focus to the view's search box.
        /// </summary>
        private void Search()
        {
            ShowSearchResetButton = Visibility.Visible;
            SerialView serialView = ContentView as SerialView;
            serialView.FocusSearch();
        }

        /// <summary>
        /// Moves focus to the serial grid through the view.
        /// </summary>
        private void SerialCartFocusShortcut()
        {
            SerialView serialView = ContentView as SerialView;
            serialView.SetSerialViewFocus();
        }

        /// <summary>
        /// Puts focus on the first grid row, at index 0.
        /// </summary>
        private void SerialFirstItemFocus()
        {
            SerialView serialView = ContentView as SerialView;
            serialView.SetFirstFocusOnGrid(0);
        }
        
    }
}
