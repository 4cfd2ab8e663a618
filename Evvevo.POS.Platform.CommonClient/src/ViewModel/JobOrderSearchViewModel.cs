/*
 * Wraps a JobOrderViewModel as the model of a search view, exposing search text, the name of the
 * template the view shows, and a flag the view can bind to for moving keyboard focus. Three
 * commands are created lazily on first read and reused after that, routing selection to
 * ExecuteSearch, focus events to GotFocus and focus requests to Focus. The template name starts as
 * DefaultTemplate in the constructor, and GetSearchValues sets it back to that value.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.DataAccess;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class JobOrderSearchViewModel : ViewModelBase<JobOrderViewModel>
    {
        private string searchText;
        private ICommand selectedItemCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;
        private string searchViewTemplateName;
        private bool userShouldEditValueNow = true;

        public JobOrderSearchViewModel(JobOrderViewModel model) : base(model)
        {
            // This assigns through the property, so a change notification is raised during
            // construction.
            SearchViewTemplateName = "DefaultTemplate";
        }
       

        public ICommand SelectedItemCommand
        {
            // The command is built on first read and cached, so later reads return the same
            // instance.
            get => selectedItemCommand ??
                   (selectedItemCommand = new RelayCommand<object>(ExecuteSearch, null));
        }

        public ICommand GotFocusCommand
        {
            get => gotFocusCommand ??
                   (gotFocusCommand = new RelayCommand(GotFocus, null));
        }

        public ICommand AssignFocusCommand
        {
            get => assignFocusCommand ??
                   (assignFocusCommand = new RelayCommand(Focus, null));
        }

        public string SearchText
        {
            get
            {
                return searchText;
            }

            set
            {
                // Every assignment raises the notification, even when the new text equals the old.
                searchText = value;
                OnPropertyChanged("SearchText");
            }
        }

        public bool UserShouldEditValueNow
        {
            get
            {
                return userShouldEditValueNow;
            }
            set
            {
                userShouldEditValueNow = value;
                OnPropertyChanged("UserShouldEditValueNow");
            }
        }

        public string SearchViewTemplateName
        {
            get
            {
                return searchViewTemplateName;
            }

            set
            {
                searchViewTemplateName = value;
                OnPropertyChanged("SearchViewTemplateName");
            }
        }

        /// <summary>
        /// Setting false then true raises two change notifications, so a binding watching the flag
        /// sees a change even when it was already true. The value always ends true.
        /// </summary>
        public void Focus()
        {
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
        }

        /// <summary>
        /// This always returns null, and the token is not read. An error while resetting the
        /// template name is logged and swallowed rather than thrown.
        /// </summary>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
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
            if (result == null)
                return;

        }

        private void GotFocus()
        {
               
        }
    }
}
