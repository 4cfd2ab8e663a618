/*
 * Backs a price-level picker dialog: it keeps the full list of price levels and a separately
 * bound, possibly filtered list, and sizes the grid from the screen and keyboard settings. Setting
 * PriceLevelDetails copies the whole list into PriceLevelBindingDetails, whose setter reruns
 * SetVisibilityForSearch to decide whether the search box and virtual keypad show and to recompute
 * the grid height, minimum height and width. Typing in PriceListSearchText narrows the bound list
 * by name and then either moves focus to the first row or shows the empty-result text.
 * PriceLevelDetails must be set before search text is, and ContentView must hold the
 * PriceLevelView before a search finds any matches.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Platform.SalesCustomization.View;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    /// <summary>
    /// OK/Cancel dialog view model whose content is the sales customization view model passed in.
    /// </summary>
    public class PriceLevelViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        public PriceLevelViewModel(SalesCustomizationViewModel model)
            : base(model)
        {
            Content = model;
            // The watermark is the localized search text followed by the configured "search"
            // shortcut key in square brackets.
            PricelevelSearchWatermark = Resources.Search_Watermark + " [" + new ShortcutRepositryAccess().GetKey(model.SyncEngine, "search") + "]";
        }


        public string ExpiryFormat
        {
            get;
            set;
        }

        public object ContentView
        {
            get;
            set;
        }

        public string PricelevelSearchWatermark
        {
            get; set;
        }

        ICommand priceLevelClickCommand;

        public ICommand PriceLevelClickCommand
        {
            // Created on first read and reused afterwards; the command receives the dialog Window
            // as its parameter.
            get { return priceLevelClickCommand ?? (priceLevelClickCommand = new RelayCommand<Window>(Validate, CanValidate)); }
        }

        IEnumerable<PriceLevel> priceLevelDetails;
        public IEnumerable<PriceLevel> PriceLevelDetails
        {

            get
            {
                return priceLevelDetails;
            }
            set
            {
                priceLevelDetails = value;
                // Assigning a new full list also resets the filtered view to the whole list, which
                // in turn recomputes the search visibility and grid sizes.
                PriceLevelBindingDetails = value;
                OnPropertyChanged("PriceLevelDetails");
            }
        }

        IEnumerable<PriceLevel> priceLevelBindingDetails;

        public IEnumerable<PriceLevel> PriceLevelBindingDetails
        {
            get
            {
                return priceLevelBindingDetails;
            }
            set
            {
                priceLevelBindingDetails = value;
                // Layout is recomputed on every change of the bound list, including each search
                // keystroke.
                SetVisibilityForSearch();
                OnPropertyChanged("PriceLevelBindingDetails");
            }
        }

        private PriceLevel selectedPriceLevelItem;
        public PriceLevel SelectedPriceLevelItem
        {
            get
            {
                return selectedPriceLevelItem;
            }
            set
            {
                selectedPriceLevelItem = value;
            }
        }

        private Visibility showPriceListSearchEmptyText = Visibility.Collapsed;
        public Visibility ShowPriceListSearchEmptyText
        {
            get
            {
                return showPriceListSearchEmptyText;
            }
            set
            {
                showPriceListSearchEmptyText = value;
                OnPropertyChanged("ShowPriceListSearchEmptyText");
            }
        }

        private Visibility hasVirtualKeypad = Visibility.Collapsed;
        public Visibility HasVirtualKeypad
        {
            get
            {
                return hasVirtualKeypad;
            }
            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged("HasVirtualKeypad");
            }
        }

        private Visibility showPriceListSearch;
        public Visibility ShowPriceListSearch
        {
            get
            {
                return showPriceListSearch;
            }
            set
            {
                showPriceListSearch = value;
                OnPropertyChanged("ShowPriceListSearch");
            }
        }
        private double priceListViewHeight;
        public double PriceListViewHeight
        {
            get
            {
                return priceListViewHeight;
            }
            set
            {
                priceListViewHeight = value;
                OnPropertyChanged("PriceListViewHeight");
            }
        }

        private double priceListViewWidth;
        public double PriceListViewWidth
        {
            get
            {
                return priceListViewWidth;
            }
            set
            {
                priceListViewWidth = value;
                OnPropertyChanged("PriceListViewWidth");
            }
        }

        private double priceListViewMinHeight;
        public double PriceListViewMinHeight
        {
            get
            {
                return priceListViewMinHeight;
            }
            set
            {
                priceListViewMinHeight = value;
                OnPropertyChanged("PriceListViewMinHeight");
            }
        }

        private string priceListSearchText;
        public string PriceListSearchText
        {
            get
            {
                return priceListSearchText;
            }
            set
            {
                priceListSearchText = value;
                // Matching is a case-insensitive substring test on Name, so "ret" matches
                // "Retail"; null or empty text restores the full list. The Where is lazy and runs
                // again each time the bound list is enumerated.
                PriceLevelBindingDetails = string.IsNullOrEmpty(value) ? PriceLevelDetails : PriceLevelDetails.Where(i => i.Name.ToUpper().Contains(value.ToUpper()));
                if (PriceLevelBindingDetails?.Count() > 0)
                {
                    // Needs ContentView to be a PriceLevelView, since the result of the as-cast is
                    // used without a null check.
                    PriceListFirstItemFocus();
                    ShowPriceListSearchEmptyText = Visibility.Collapsed;
                }
                else
                {
                    // When nothing matches, the selection is cleared and the empty-result text is
                    // shown.
                    SelectedPriceLevelItem = null;
                    ShowPriceListSearchEmptyText = Visibility.Visible;
                    // Uses the same minimum heights as SetVisibilityForSearch: 266 with the
                    // built-in keyboard, 374 without.
                    PriceListViewMinHeight = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? 266 : 374;
                }
            }
        }

        public void SetVisibilityForSearch()
        {
            // Counts the full list rather than the filtered one, so the search box appears with
            // five or more levels and stays visible while a search narrows the rows.
            if(PriceLevelDetails.Count()>= 5)
            {
                ShowPriceListSearch = Visibility.Visible;
                if (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
                {
                    HasVirtualKeypad = Visibility.Visible;
                    PriceListViewMinHeight = 266;
                }
                else
                {
                    HasVirtualKeypad = Visibility.Collapsed;
                    PriceListViewMinHeight = 374;
                }
            }
            else
            {
                ShowPriceListSearch = Visibility.Collapsed;
                HasVirtualKeypad = Visibility.Collapsed;
                PriceListViewMinHeight = 374;
            }
            // Without the built-in keyboard, 50 is taken off the scroll height. For a scroll
            // height of 600 that leaves 550, which holds 10 whole rows of 54, so the height
            // becomes 540. The width is 60% of the main window's actual width.
            var availableHeight = AppSettings.WebReporter.CalculateScrollHeight() - (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? 0 : 50);
            var visibleRows = availableHeight / 54;
            PriceListViewHeight = Math.Truncate(visibleRows) * 54;
            PriceListViewWidth = Application.Current.MainWindow.ActualWidth * 60 / 100;
        }

        private void PriceListFirstItemFocus()
        {
            // ContentView is typed as object, so the view assigned to it is cast back to reach its
            // grid-focus method.
            PriceLevelView priceLevelView = ContentView as PriceLevelView;
            priceLevelView.SetFirstFocusOnGrid();
        }
    }
}
