/*
 * Header bar that calls SalesViewModel.HeaderMenuSelection for combo box selections, but only for
 * user-driven ones. Opening the dropdown sets one flag, and pressing Enter while it is open sets
 * another; the selection handler consumes and clears both. Tooltips are filled when they open, one
 * of them with the last web reporter sync time.
 */
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for HeaderView.xaml
    /// </summary>
    public partial class HeaderView : UserControl
    {
        /// <summary>
        /// Set while the combo box dropdown is open; DropDownClosed clears it.
        /// </summary>
        bool isUserInteraction = false;
        /// <summary>
        /// Records Enter pressed with the dropdown open, and outlasts DropDownClosed so the
        /// following selection change still counts as a user choice.
        /// </summary>
        bool isEnterInteraction = false;
        public HeaderView()
        {
            InitializeComponent();
        }
        #region PROPERTIES

        public static readonly DependencyProperty ShowHeaderSelectionProperty = DependencyProperty.Register("ShowHeaderSelection", typeof(Visibility), typeof(HeaderView), new PropertyMetadata(Visibility.Collapsed));

        public Visibility ShowHeaderSelection
        {
            get { return (Visibility)GetValue(ShowHeaderSelectionProperty); }
            set { SetValue(ShowHeaderSelectionProperty, value); }
        }
        #endregion

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var comboBox = (ComboBox)sender;
            if (comboBox == null || !comboBox.IsLoaded) { return; }
            // Selection changes made in code reach here with both flags false and are ignored;
            // clearing the flags first means each later change needs new interaction.
            if ((isUserInteraction || isEnterInteraction) && comboBox?.DataContext is SalesViewModel viewModel)
            {
                isEnterInteraction = false;
                isUserInteraction = false;
                viewModel.HeaderMenuSelection();
            }
        }

        private void Event_ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            isUserInteraction = true;
        }

        private void Event_ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            isUserInteraction = false;
        }

        private void ComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (isUserInteraction && e.Key == Key.Enter)
            {
                isEnterInteraction = true;
            }
            else if (!isUserInteraction && (e.Key == Key.Down || e.Key == Key.Up))
            {
                e.Handled = true;
            }
        }

        private void Button_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            Button obj = sender as Button;
            // Built each time the tooltip opens. With a DateFormat set, the date uses the
            // invariant culture and a 12-hour time is appended, so 14:05:09 shows as 02:05:09 PM;
            // otherwise the default DateTime text is used.
            obj.ToolTip = (((AppSettings.WebReporter.LastSyncTime.HasValue) ? ("Last Sync Time :" + ((!string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.DateFormat)) ? (AppSettings.WebReporter.LastSyncTime?.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) + AppSettings.WebReporter.LastSyncTime?.ToString(" hh:mm:ss tt")) : AppSettings.WebReporter.LastSyncTime?.ToString())) : "Previous sync not completed successfully"));
        }

        private void Button_ToolTipOpening_1(object sender, ToolTipEventArgs e)
        {
            Button obj = sender as Button;
            obj.ToolTip = "New Cart";
        }
    }
}
