/*
 * Provides the bound search box for SalesOrderLoadViewModel, exposing the text, template name and
 * focus commands that the view binds to. GetSearchValues resets the template to "DefaultTemplate"
 * and returns null, so the box offers no suggestions. ExecuteSearch returns without acting on any
 * argument. Focus re-triggers the edit flag so the view can respond, and GotFocus has no body.
 */
#region Using Directives

using System;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.ViewModel;

#endregion Using Directives

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SalesOrderSearchViewModel : ViewModelBase<SalesOrderLoadViewModel>
    {
        private string searchText;
        /// <summary>
        /// Starts true so the box is editable before Focus is first called.
        /// </summary>
        private bool userShouldEditValueNow = true;
        private ICommand selectedItemCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;
        private string searchViewTemplateName;

        public SalesOrderSearchViewModel(SalesOrderLoadViewModel model) : base(model)
        {
            SearchViewTemplateName = "DefaultTemplate";
        }

        #region Commands

        public ICommand SelectedItemCommand => selectedItemCommand ?? (selectedItemCommand = new RelayCommand<object>(ExecuteSearch));
        public ICommand GotFocusCommand => gotFocusCommand ?? (gotFocusCommand = new RelayCommand(GotFocus));
        public ICommand AssignFocusCommand => assignFocusCommand ?? (assignFocusCommand = new RelayCommand(Focus));

        #endregion Commands

        #region Public Properties

        public string SearchText
        {
            get { return searchText; }
            set { searchText = value; OnPropertyChanged("SearchText"); }
        }

        public bool UserShouldEditValueNow
        {
            get { return userShouldEditValueNow; }
            set { userShouldEditValueNow = value; OnPropertyChanged("UserShouldEditValueNow"); }
        }

        public string SearchViewTemplateName
        {
            get { return searchViewTemplateName; }
            set { searchViewTemplateName = value; OnPropertyChanged("SearchViewTemplateName"); }
        }

        #endregion Public Properties

        #region Public Methods

        public void Focus()
        {
            // Two assignments produce two change notifications, so the view is signalled even when
            // the flag was already true.
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
        }

        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                // The template is reset on every suggestion request, and the method then returns
                // null, so no suggestion list is produced.
                SearchViewTemplateName = "DefaultTemplate";
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            return null;
        }

        public async void ExecuteSearch(object result)
        {
            // Both null and non-null results return without side effects.
            if (result == null) return;
        }

        #endregion Public Methods

        #region Private Methods

        private void GotFocus()
        {
        }

        #endregion Private Methods
    }
}
