/*
 * Lets the user choose a cash drawer open sequence from a list read out of
 * CashDrawerSequence.json, narrow it by manufacturer or model, and test it on the drawer. The
 * constructor sizes the view for the on-screen keypad and then loads the list. The full list is
 * kept in InitialSequence and the shown, possibly filtered list in Sequence. Each load and each
 * non-empty search selects the first shown entry, and the selection decides whether OK is enabled.
 * Testing, from the command or the Enter key, sends the selected sequence through
 * PeripheralsHelper and reports success in CashDrawerSeqMsg.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    public class CashDrawerSequenceViewModel : OkCancelViewModel<CashDrawerViewModel>
    {
        private bool enableOkButton;
        private ICommand testCashDrawer;
        private ICommand enterClickCommand;
        private Visibility hasVirtualKeypad = Visibility.Collapsed;
        private string cashDrawerSearch;
        private string cashDrawerSeqMsg;
        private List<CashDrawerSequence> sequence;
        /// <summary>
        /// Full loaded list that searches filter from; searching builds new lists and never changes
        /// this one.
        /// </summary>
        private List<CashDrawerSequence> initialSequence;
        private CashDrawerSequence selectedSequence;
        private double cashDrawerSequnceViewMinHeight;
        public CashDrawerSequenceViewModel(CashDrawerViewModel model)
            : base(model, Resources.Select, null, true, null, false, true)
        {
            HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;
            // With the keypad shown the minimum height is 230, otherwise 300.
            CashDrawerSequnceViewMinHeight = HasVirtualKeypad == Visibility.Visible ? 230 : 300;
            // Loading here means the list and its first selection exist before the view binds.
            LoadAllCashDrawerSequence();
        }

        #region "Property"

        public List<CashDrawerSequence> InitialSequence
        {
            get
            {
                return initialSequence;
            }
            set
            {
                initialSequence = value;
                OnPropertyChanged("InitialSequence");
            }
        }
        public List<CashDrawerSequence> Sequence
        {
            get
            {
                return sequence;
            }
            set
            {
                sequence = value;
                OnPropertyChanged("Sequence");
            }
        }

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
        public string CashDrawerSeqMsg
        {
            get
            {
                return cashDrawerSeqMsg;
            }
            set
            {
                cashDrawerSeqMsg = value;
                OnPropertyChanged("CashDrawerSeqMsg");
            }
        }
        public CashDrawerSequence SelectedSequence
        {
            get { return selectedSequence; }
            set
            {
                selectedSequence = value;
                // A search with no matches leaves Sequence empty, so FirstOrDefault gives null and
                // OK is turned off.
                if (value == null)
                {
                    EnableOkButton = false;
                }
                else
                {
                    EnableOkButton = true;
                }
                OnPropertyChanged("SelectedSequence");
            }
        }
        public string CashDrawerSearch
        {
            get
            {
                return cashDrawerSearch;
            }
            set
            {
                cashDrawerSearch = value;
                // The list is refiltered on every change of the search text, before the change
                // notification is raised.
                SearchCashDrawerSequence(value);
                OnPropertyChanged("CashDrawerSearch");
            }
        }
        public bool EnableOkButton
        {
            get
            {
                return enableOkButton;
            }
            set
            {
                enableOkButton = value;
                OnPropertyChanged("EnableOkButton");
            }
        }

        public double CashDrawerSequnceViewMinHeight
        {
            get
            {
                return cashDrawerSequnceViewMinHeight;
            }
            set
            {
                cashDrawerSequnceViewMinHeight = value;
                OnPropertyChanged("CashDrawerSequnceViewMinHeight");
            }

        }

        public ICommand EnterClickCommand
        {
            get
            {
                if (enterClickCommand == null)
                {
                    enterClickCommand = new RelayCommand<object>(ExecuteEnterCommand);
                }

                return enterClickCommand;
            }
        }

        public ICommand TestCashDrawer
        {
            get
            {
                if (testCashDrawer == null)
                {
                    testCashDrawer = new RelayCommand(CheckCashDrawerAsync);
                }

                return testCashDrawer;
            }
        }

        #endregion

        #region "Methods"

        public async void LoadAllCashDrawerSequence()
        {
            try
            {
                CashDrawerSeqMsg = string.Empty;
                InitialSequence = LoadSequenceData();
                // Sequence and InitialSequence start as the same list instance until a search
                // replaces Sequence.
                Sequence = InitialSequence;
                // An empty list gives a null selection, which disables OK.
                SelectedSequence = Sequence.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }

        public void SearchCashDrawerSequence(string searchQuery)
        {
            try
            {
                if (!string.IsNullOrEmpty(searchQuery))
                {
                    List<CashDrawerSequence> matchingSequences = new List<CashDrawerSequence>();
                    // Prefix matches go in first. A null Manufacturer or Model would throw here,
                    // and the catch below logs the error and shows it.
                    matchingSequences.AddRange(InitialSequence.Where(i => i.Manufacturer.StartsWith(searchQuery, StringComparison.OrdinalIgnoreCase) || i.Model.StartsWith(searchQuery, StringComparison.OrdinalIgnoreCase)));
                    // Every prefix match also matches here, so this pass adds duplicates behind
                    // the prefix matches.
                    matchingSequences.AddRange(InitialSequence.Where(i => StringHelper.Contains(i.Manufacturer, searchQuery, StringComparison.OrdinalIgnoreCase) || StringHelper.Contains(i.Model, searchQuery, StringComparison.OrdinalIgnoreCase)));

                    // Grouping keeps the first occurrence per manufacturer, model and sequence, so
                    // prefix matches lead. For example, query "ac" over "Ace" and "Place": "Ace"
                    // is added twice and "Place" once, and the result is Ace, Place.
                    Sequence = matchingSequences.GroupBy(j => new { j.Manufacturer, j.Model, j.Sequence }).Select(j => j.First()).ToList();
                    SelectedSequence = Sequence.FirstOrDefault();
                }
                else
                {
                    // An empty query restores the full list but leaves the current selection as it
                    // was.
                    Sequence = InitialSequence;
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }

        private List<CashDrawerSequence> LoadSequenceData()
        {
            // Stays empty when the file is missing or empty, or when reading fails; such errors
            // are logged, not shown.
            List<CashDrawerSequence> sequenceList = new List<CashDrawerSequence>();
            try
            {
                string jsonString = LoadData("CashDrawerSequence.json");

                if (!string.IsNullOrEmpty(jsonString))
                {
                    CashDrawerSequenceDetails cashDrawer = JsonConvert.DeserializeObject<CashDrawerSequenceDetails>(jsonString);
                    sequenceList = cashDrawer.SequenceList;
                }
            }
            catch (Exception ex)
            {
                Core.Exceptions.InternalException internalEx = Core.Exceptions.ExceptionHandler.Exception(ex, ex.Message, "", "", "",
              Core.Exceptions.InternalExceptionType.Common, ErrorCode.ASSEMBLYCASHDRAWERCONFIGURATION, ExceptionType.ERROR);
                Log.Error(internalEx, MethodBase.GetCurrentMethod());
            }
            return sequenceList;
        }

        public string LoadData(string fileName)
        {
            try
            {
                string json;
                // The assembly's CodeBase URI is turned into a local path, and its directory is
                // the base for the assets folder.
                string curDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                string filrPath = Path.Combine(curDir, "SyncHelpers", "Assets", fileName);
                // A missing file falls through to return null, which LoadSequenceData treats as no
                // data.
                if (File.Exists(filrPath))
                {
                    using (StreamReader reader = new StreamReader(@filrPath))
                    {
                        json = reader.ReadToEnd();
                    }

                    return json;
                }
            }
            catch (Exception ex)
            {
                Core.Exceptions.InternalException internalEx = Core.Exceptions.ExceptionHandler.Exception(ex, ex.Message, "", "", "",
              Core.Exceptions.InternalExceptionType.Common, ErrorCode.ASSEMBLYCASHDRAWERCONFIGURATION, ExceptionType.ERROR);
                Log.Error(internalEx, MethodBase.GetCurrentMethod());
            }
            return null;
        }

        /// <summary>
        /// This method handles the Enter key event on sequence grid
        /// </summary>
        /// <param name="dataGrid"></param>
        public void ExecuteEnterCommand(object dataGrid)
        {
            // CheckCashDrawerAsync returns without waiting for the drawer, so focus is restored
            // while the test is still running.
            CheckCashDrawerAsync();
            // Focus is restored only when the command parameter is a DataGrid; any other value
            // just runs the test.
            if (dataGrid != null && dataGrid is DataGrid)
            {
                DataGrid grid = dataGrid as DataGrid;
                SetFocusOnGrid(grid, grid.SelectedIndex);
            }
        }
        /// <summary>
        /// Method to set focus.
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="index"></param>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            if (grid.Items.Count == 0)
            {
                return;
            }
            // With nothing selected, SelectedIndex is -1; it is clamped to 0, so the first row is
            // shown and selected.
            index = index > 0 ? index : 0;
            grid.ScrollIntoView(grid.Items.GetItemAt(index));
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;
            // ContainerFromIndex gives null when the row has no container yet, and then focus is
            // not moved.
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
            row?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private async void CheckCashDrawerAsync()
        {
            // With no selection nothing is sent and the previous message stays.
            if (SelectedSequence != null)
            {
                OperationResult<string> result = await PeripheralsHelper.OpenCashDrawer(CancellationToken.None, SelectedSequence.Sequence);
                if (!result.HasError)
                {
                    // The message is the sequence label, the sequence in parentheses, then the
                    // sent text.
                    CashDrawerSeqMsg = Resources.CashDrawer_Sequence + " (" + SelectedSequence.Sequence + ") " + Resources.Cash_Drawer_Seq_Send_Msg;
                }
                else
                {
                    // A failed open clears the message, so no success text is left showing.
                    CashDrawerSeqMsg = string.Empty;
                }
            }
        }
        #endregion
    }
}
