/*
 * Backs the search box of the job order receipt screen and is created by a
 * JobOrderReceiptViewModel, which it keeps as its model. Its three commands are built lazily and
 * cached. The parent drives it by calling Focus, which flips UserShouldEditValueNow so the bound
 * view sees a fresh change. GetSearchValues resets the template name to "DefaultTemplate" and
 * returns null. ExecuteSearch returns at once for a null argument and otherwise does nothing.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class JobOrderReceiptSearchViewModel : ViewModelBase<JobOrderReceiptViewModel>
    {
        private string searchText;
        private ICommand selectedItemCommand;
        private ICommand gotFocusCommand;
        private ICommand assignFocusCommand;
        private string searchViewTemplateName;
        /// <summary>
        /// Starts true, so the first Focus call produces a real false-then-true change.
        /// </summary>
        private bool userShouldEditValueNow = true;

        public JobOrderReceiptSearchViewModel(JobOrderReceiptViewModel model) : base(model)
        {
            // The same template name is set again by GetSearchValues.
            SearchViewTemplateName = "DefaultTemplate"; 
        }

        public ICommand SelectedItemCommand
        {
            get
            {
                // The command is built on first read and then reused, so every binding gets the
                // same instance.
                if (selectedItemCommand == null)
                {
                    selectedItemCommand = new RelayCommand<object>(ExecuteSearch);
                }
                return selectedItemCommand;
            }
        }

        public ICommand GotFocusCommand
        {
            get
            {
                if (gotFocusCommand == null)
                {
                    gotFocusCommand = new RelayCommand(GotFocus);
                }
                return gotFocusCommand;
            }
        }

        public ICommand AssignFocusCommand
        {
            get
            {
                if (assignFocusCommand == null)
                {
                    assignFocusCommand = new RelayCommand(Focus);
                }
                return assignFocusCommand;
            }
        }

        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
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
        /// Setting false and then true raises two PropertyChanged events. A binding that reacts to
        /// the value becoming true therefore fires again even when the flag was already true.
        /// </summary>
        public void Focus()
        {
            UserShouldEditValueNow = false;
            UserShouldEditValueNow = true;
        }

        /// <summary>
        /// The token is not read. Any exception from the template reset is logged, and the method
        /// returns null on both paths.
        /// </summary>
        public IEnumerable GetSearchValues(CancellationToken token)
        {
            try
            {
                SearchViewTemplateName = "DefaultTemplate";
            }
            catch (Exception e)
            {
                Log.Error(e, MethodBase.GetCurrentMethod());
            }
            return null;
        }

        public async void ExecuteSearch(object result)
        {
            if (result == null) return;
        }

        private void GotFocus()
        {
        }
    }
}
