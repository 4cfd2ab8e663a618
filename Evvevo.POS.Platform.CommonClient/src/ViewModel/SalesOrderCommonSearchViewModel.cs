/*
 * Drives the search box used when loading sales orders. A submitted filter is checked against a
 * character whitelist and then passed to the owning load view model's CommonSalesOrderAccess.
 * While a non-empty filter or a customer search is active, the text box is collapsed and a reset
 * button is shown. ResetSearch reverses this, returns to page 1 and reruns with an empty filter.
 * Each command is created on first read and cached in its field.
 */
using Evvevo.POS.Core.Properties;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.CoreHelper;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SalesOrderCommonSearchViewModel : ViewModelBase<SalesOrderCommonLoadViewModel>
    {
        private string searchText;
        private ICommand selectedItemCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;
        private ICommand resetSearchCommand;
        private string searchViewTemplateName;
        private string searchTextContent;
        private bool userShouldEditValueNow = true;
        private bool showSearchResetButton = false;
        private Visibility showSearchTextBox = Visibility.Visible;

        /// <summary>
        /// Accepts a filter only if it has at least one character and every character is in this
        /// set; ReprintSearchAccess skips the check for null or empty filters.
        /// </summary>
        private static Regex LoadSORegex = new Regex("^[0-9a-zA-Z_\\~\\|\\&quot;\\*\\^\\#\\-\\.\\$@\\?\\&amp;\\+\\(\\)\\[\\]\\:\\'\\/\\!\\s]+$");

        public SalesOrderCommonSearchViewModel(SalesOrderCommonLoadViewModel model) : base(model)
        {
            SearchViewTemplateName = "DefaultTemplate";
            // The watermark ends with the key the shortcut repository returns for "search", read
            // through model.Content.Model.SyncHelper, so that chain is dereferenced during
            // construction.
            SearchWatermarkText = Resources.Search_by_ordernumber + " [" + new ShortcutRepositryAccess().GetKey(model.Content.Model.SyncHelper.SyncEngine, "search") + "]";
        }

        public ICommand AssignFocusCommand
        {
            get { return assignFocusCommand ?? (assignFocusCommand = new RelayCommand(Focus, null)); }
        }

        public ICommand ResetSearchCommand
        {
            get { return resetSearchCommand ?? (resetSearchCommand = new RelayCommand(ResetSearch, null)); }
        }

        public ICommand SelectedItemCommand
        {
            get { return selectedItemCommand ?? (selectedItemCommand = new RelayCommand<object>(ExecuteSearch, null)); }
        }

        public ICommand GotFocusCommand
        {
            get { return gotFocusCommand ?? (gotFocusCommand = new RelayCommand(GotFocus, null)); }
        }

        public string SearchWatermarkText { get; set; }

        public string SearchText
        {
            get { return searchText; }
            set
            {
                // Only the CRLF pair is removed, so pasted "SO12\r\n" becomes "SO12" while a lone
                // "\n" stays.
                if (value != null && value.Contains("\r\n"))
                {
                    value = value.Replace("\r\n", string.Empty);
                }
                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        public string SearchViewTemplateName
        {
            get { return searchViewTemplateName; }
            set
            {
                searchViewTemplateName = value;
                OnPropertyChanged("SearchViewTemplateName");
            }
        }

        public bool UserShouldEditValueNow
        {
            get { return userShouldEditValueNow; }
            set
            {
                userShouldEditValueNow = value;
                OnPropertyChanged("UserShouldEditValueNow");
            }
        }

        public bool ShowSearchResetButton
        {
            get { return showSearchResetButton; }
            set
            {
                showSearchResetButton = value;
                OnPropertyChanged("ShowSearchResetButton");
            }
        }

        public string SearchTextContent
        {
            get { return searchTextContent; }
            set
            {
                searchTextContent = value;
                OnPropertyChanged("SearchTextContent");
            }
        }

        public Visibility ShowSearchTextBox
        {
            get { return showSearchTextBox; }
            set
            {
                showSearchTextBox = value;
                OnPropertyChanged("ShowSearchTextBox");
            }
        }

        public async void ExecuteSearch(object result)
        {
            if (result == null)
                return;
            string filter = result.ToString();
            // Hides the text box before validating; it is shown again when no reset button
            // appears, so the user can search again.
            ShowSearchTextBox = Visibility.Collapsed;
            ReprintSearchAccess(filter);
            // After a rejected filter, the reset-button flag keeps its earlier value, so the box
            // reappears only if no earlier search had set it; an empty filter likewise leaves the
            // flag unchanged.
            if (!ShowSearchResetButton)
                ShowSearchTextBox = Visibility.Visible;
        }

        public void Focus()
        {
            // Setting false then true raises two change notifications, so a bound view sees a
            // transition even when the value was already true.
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
        }

        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                // Resetting the template is the only effect; the method returns null on every
                // path, including after a logged exception.
                SearchViewTemplateName = "DefaultTemplate";
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            return null;
        }

		public void ResetSearch()
		{
			// The page is reset before the search below runs, so the query starts from the first
			// page.
			Model.PageNo = 1;
			ShowSearchTextBox = Visibility.Visible;
			ShowSearchResetButton = false;
			SearchTextContent = string.Empty;
			SearchText = string.Empty;
			// An empty filter passes without the regex check and does not set the reset button, so
			// the text box stays visible.
			ReprintSearchAccess(string.Empty);
		}

        public void ReprintSearchAccess(string filter,bool isCustomerSearch = false, long customerId = 0)
        {
			// The submitted filter is kept in SearchTextContent even when the check below rejects
			// it.
			SearchText = string.Empty;
			SearchTextContent = filter;
			// A rejected filter only raises a warning; the model is not queried and the visibility
			// flags stay as they were.
			if (!String.IsNullOrEmpty(filter) && !LoadSORegex.IsMatch(filter))
			{
				AlertHelper.LadSOSearchRegexWarning();
			}
			else{
				// A customer search collapses the box even with an empty filter; for example,
				// filter "" with isCustomerSearch true shows the reset button and queries with the
				// given customer id.
				if (!String.IsNullOrEmpty(filter) || isCustomerSearch)
				{
					ShowSearchResetButton = true;
					ShowSearchTextBox = Visibility.Collapsed;
				}
				Model.CommonSalesOrderAccess(filter, isCustomerSearch, customerId);
			}

        }

        private void GotFocus()
        {
        }
    }
}
