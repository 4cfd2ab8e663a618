/*
 * Drives the keyboard-shortcut help screen. The constructor creates its ShortcutView and loads the
 * shortcut list from ShortcutRepositryAccess through the sync engine. It then rewrites a few key
 * names for display, picks one header row per shortcut group, and fills the search watermark and
 * help key from stored key bindings. Typing into the search box reloads the list and filters it by
 * name, switching between the list and an empty-result message, while clearing the text replaces
 * the whole screen with a freshly built view model. Exit returns to the view that redirected here,
 * if any, or to the view Model.GetView(null) returns.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using ShortcutView = Evvevo.POS.Platform.CommonClient.View.ShortcutView;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class ShortcutViewModel : ViewModelBase<MainViewModel>
    {
        private IEnumerable<ShortcutDisplayHelp> shortcutDisplayHelpList;
        private IEnumerable<Shortcut> shortcutsList;
        private IEnumerable<Shortcut> shortcutsDisplay;
        private ICommand exitCommand;
        private ICommand clearCommand;
        private ICommand shortcutscreenSearchCommand;
        private Shortcut selectedShortcutGroup;
        private string shortcutSearchlText;
        private Visibility searchlTextClearButtonVisibility = Visibility.Collapsed;
        private Visibility searchlEmptyTextVisibility = Visibility.Collapsed;
        private string shortcutHelpKey;
        private string searchWaterMarkText;
        private Visibility shortCutListVisibility;
        private Visibility hasVirtualKeypad = Visibility.Collapsed;
        private Key keyPressed;
        private ModifierKeys modifiers;
        private bool isSearchTextBoxFocussed;

        /// <summary>
        /// Lists are generated right after the view is created. The help key is then read from the
        /// repository under the name "viewShortcuts" and wrapped in brackets, so a stored key F2
        /// shows as "[F2]".
        /// </summary>
        public ShortcutViewModel(SalesViewModel model) : base(model.Model)
        {
            ShortcutView = new ShortcutView(this);
            GenerateShortcutHelp();

            DataAccess.DBAccess.DataAccess.ShortcutRepositry iShortCutRepositoryAccess = new Evvevo.POS.DomainHelper.DataEngine.DataAccess.ShortcutRepositryAccess();

            ShortcutHelpKey = "[" + iShortCutRepositoryAccess.GetKey(Model.SyncHelper.SyncEngine, "viewShortcuts") + "]";

            SearchFocus();
            // The on-screen keypad is shown only when the configuration asks for the built-in
            // keyboard.
            if (ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired)
            {
                HasVirtualKeypad = Visibility.Visible;
            }
            else
            {
                HasVirtualKeypad = Visibility.Collapsed;
            }
        }

        #region Command
        public ICommand ExitCommand => exitCommand ?? (exitCommand = new RelayCommand(Exit));

        public ICommand ClearCommand => clearCommand ?? (clearCommand = new RelayCommand(SearchlTextClearMethod));

        public ICommand ShortcutscreenSearchCommand => shortcutscreenSearchCommand ?? (shortcutscreenSearchCommand = new RelayCommand(SearchFocus));
        #endregion Command

        public ShortcutView ShortcutView { get; set; }
        /// <summary>
        /// RedirectFromOtherView and OtherView are read by Exit and copied into the view model
        /// built when the search text is cleared.
        /// </summary>
        public bool RedirectFromOtherView { get; set; }
        public object OtherView { get; set; }
        public string SearchKey { get; set; }
        public bool IsSearchTextBoxFocussed
        {
            get
            {
                return isSearchTextBoxFocussed;
            }
            set
            {
                isSearchTextBoxFocussed = value;
                OnPropertyChanged(nameof(IsSearchTextBoxFocussed));
            }
        }
        public void SearchlTextClearMethod()
        {
            SearchlTextClearButtonVisibility = Visibility.Collapsed;
            ShortcutSearchlText = string.Empty;
        }

        /// <summary>
        /// Setting false before true makes the bound value really change each time, so a focus
        /// binding that reacts to the change fires even if the box was already marked focused.
        /// </summary>
        public void SearchFocus()
        {
            IsSearchTextBoxFocussed = false;
            IsSearchTextBoxFocussed = true;
        }

        /// <summary>
        /// Goes back to OtherView only when RedirectFromOtherView is set and OtherView is not null;
        /// otherwise it goes to the view from Model.GetView(null). The redirect fields are then
        /// reset, so the next visit starts without the redirect flag.
        /// </summary>
        public void Exit()
        {
            Model.AssignNewContent(RedirectFromOtherView && OtherView != null ? OtherView : Model.GetView(null));
            RedirectFromOtherView = false;
            OtherView = false;
        }

        /// <summary>
        /// get the List of items shown in the quick help (View Shortcuts)
        /// </summary>
        public IEnumerable<ShortcutDisplayHelp> ShortcutDisplayHelpList
        {
            get
            {
                return shortcutDisplayHelpList;
            }
            set
            {
                shortcutDisplayHelpList = value;
            }
        }

        /// <summary>
        /// get the list of items shown in screen
        /// </summary>
        public IEnumerable<Shortcut> ShortcutsList
        {
            get
            {
                return shortcutsList;
            }
            set
            {
                shortcutsList = value;
                OnPropertyChanged(nameof(ShortcutsList));
            } 
        }

        /// <summary>
        /// To set the watermark text for search textbox
        /// </summary>
        public string SearchWaterMarkText
        {
            get
            {
                return searchWaterMarkText;
            }
            set
            {
                searchWaterMarkText = value;
                OnPropertyChanged(nameof(SearchWaterMarkText));
            } 
        }

        /// <summary>
        /// Distinct group to header 
        /// </summary>
        public IEnumerable<Shortcut> ShortcutsDisplay
        {
            get
            {
                return shortcutsDisplay;
            }
            set
            {
                shortcutsDisplay = value;
            }
        }

        /// <summary>
        /// selected item from shortcut listbox
        /// </summary>
        public Shortcut SelectedShortcutGroup
        {
            get
            {
                return selectedShortcutGroup;
            }
            set
            {
                selectedShortcutGroup = value;
                OnPropertyChanged(nameof(SelectedShortcutGroup));
            }
        }

        /// <summary>
        /// property binded with search textbox in view
        /// </summary>
        public string ShortcutSearchlText
        {
            get
            {
                return shortcutSearchlText;
            }
            // Every change refetches the list from the repository. ReplaceShortcutKeyName runs at
            // the end of both branches because a fresh list carries the raw key names again.
            set
            {
                shortcutSearchlText = value;
                if (!string.IsNullOrEmpty(value))
                {
                    // Each non-empty search waits synchronously for a fresh list, then keeps items
                    // whose Name contains the text, ignoring case by upper-casing both sides;
                    // items with a null Name are dropped. Searching "pr" keeps "Print" and
                    // "Reprint".
                    ShortcutsList = new ShortcutRepositryAccess().GetShortcutsAsync(Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result;
                    ShortcutsList = ShortcutsList?.Where(i => i.Name != null && i.Name.ToUpper().Contains(value.ToUpper()));
                    SearchlTextClearButtonVisibility = Visibility.Visible;
                    // Count() enumerates the filtered query; no match shows the empty-result
                    // message and hides the list.
                    if (ShortcutsList == null || ShortcutsList.Count() == 0)
                    {
                        SearchlEmptyTextVisibility = Visibility.Visible;
                        ShortCutListVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        SearchlEmptyTextVisibility = Visibility.Collapsed;
                        ShortCutListVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Intially Hide X button if text empty 
                    SearchlTextClearButtonVisibility = Visibility.Collapsed;
                    ShortCutListVisibility = Visibility.Visible;
                    ShortcutsList = new ShortcutRepositryAccess().GetShortcutsAsync(Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result;
                    // Clearing the text does more than reset the list. It builds a new
                    // ShortcutViewModel, hands it this instance's redirect state so its Exit still
                    // returns to the right view, and swaps its ShortcutView into the window. That
                    // constructor regenerates groups, watermark and focus, while the full list
                    // loaded just above stays on this instance.
                    ShortcutViewModel shortcutVM = new ShortcutViewModel(Model.SalesViewModel);
                    shortcutVM.RedirectFromOtherView = RedirectFromOtherView;
                    shortcutVM.OtherView = OtherView;
                    Model.AssignNewContent(shortcutVM.ShortcutView);
                }
                // Runs for both branches; with an empty search it rewrites the list just reloaded
                // into this instance.
                ReplaceShortcutKeyName(ShortcutsList);
            }
        }
        /// <summary>
        /// Shortcut to open this ShortcutView
        /// </summary>
        public string ShortcutHelpKey
        {
            get
            {
                return shortcutHelpKey;
            }
            set
            {
                shortcutHelpKey = value;
                OnPropertyChanged(nameof(ShortcutHelpKey));
            } 
        }

        public Visibility SearchlTextClearButtonVisibility
        {
            get
            {
                return searchlTextClearButtonVisibility;
            }
            set
            {
                searchlTextClearButtonVisibility = value;
                OnPropertyChanged(nameof(SearchlTextClearButtonVisibility));
            }
        }

        public Visibility SearchlEmptyTextVisibility
        {
            get
            {
                return searchlEmptyTextVisibility;
            }
            set
            {
                searchlEmptyTextVisibility = value;
                OnPropertyChanged(nameof(SearchlEmptyTextVisibility));
            }
        }

        /// <summary>
        /// to hide shortcut listbox
        /// </summary>
        public Visibility ShortCutListVisibility
        {
            get
            {
                return shortCutListVisibility;
            }
            set
            {
                shortCutListVisibility = value;
                OnPropertyChanged(nameof(ShortCutListVisibility));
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
                OnPropertyChanged(nameof(HasVirtualKeypad));
            }
        }

        /// <summary>
        /// for virtual keypad
        /// </summary>
        public Key KeyPressed
        {
            get
            {
                return keyPressed;
            }
            set
            {
                keyPressed = value;
            }
        }

        /// <summary>
        /// for virtual keypad
        /// </summary>
        public ModifierKeys Modifiers
        {
            get
            {
                return modifiers;
            }
            set
            {
                modifiers = value;
            }
        }

        /// <summary>
        /// Replace some shortcut key names for better user experience.  ex : OemQuestion -to-  ? 
        /// </summary>
        /// <param name="shortcutsList">List of shortcuts as parameter</param>
        public void ReplaceShortcutKeyName(IEnumerable<Shortcut> shortcutsList)
        {
            // Changes the Key of each matching Shortcut object in place, mapping only OemQuestion,
            // OemPlus and OemMinus to ?, + and -; other keys stay as they are. It then assigns the
            // sequence to ShortcutsList, which raises the change notification. A null sequence
            // leaves ShortcutsList untouched.
            if (shortcutsList != null)
            {
                //for omm question mark ("?")
                foreach (var itemList in shortcutsList)
                {
                    if (itemList?.Key == "OemQuestion")
                    {
                        itemList.Key = "?";
                    }
                    else if (itemList?.Key == "OemPlus")
                    {
                        itemList.Key = "+";
                    }
                    else if (itemList?.Key == "OemMinus")
                    {
                        itemList.Key = "-";
                    }
                }
                ShortcutsList = shortcutsList;
            }
        }

        /// <summary>
        /// Called from the constructor. It fills ShortcutsList, ShortcutsDisplay,
        /// SelectedShortcutGroup and the search watermark in that order, since the display list and
        /// selection are derived from the loaded shortcuts.
        /// </summary>
        private void GenerateShortcutHelp()
        {
            DataAccess.DBAccess.DataAccess.ShortcutRepositry iShortCutRepositoryAccess = new Evvevo.POS.DomainHelper.DataEngine.DataAccess.ShortcutRepositryAccess();

            // Loaded synchronously. The grouping below keeps the first shortcut of each
            // ShortcutGroup in order of first appearance, so groups A, A, B give two header rows,
            // A and B, and the first of them becomes the selected row.
            ShortcutsList = iShortCutRepositoryAccess.GetShortcutsAsync(Model.SyncHelper.SyncEngine, CancellationToken.None).Result?.Result;
            // Replace some shortcut key names for better user experience.
            ReplaceShortcutKeyName(ShortcutsList);
            // Create Distinct Group to header 
            ShortcutsDisplay = ShortcutsList.GroupBy(i => i.ShortcutGroup).Select(j => j.First()).ToList();
            // Highlight default row in list
            SelectedShortcutGroup = ShortcutsDisplay.FirstOrDefault();
            //replace water mark text in search column with search key on options
            //get key from options (local db)
            SearchKey = iShortCutRepositoryAccess.GetKey(Model.SyncHelper.SyncEngine, "search");
            // The search key is read from stored options under "search"; with a key of F3, the
            // watermark reads the Search resource followed by " [F3]".
            SearchWaterMarkText = Evvevo.POS.Core.Properties.Resources.Search + " ["  + SearchKey + "]";
        }
    }
}
