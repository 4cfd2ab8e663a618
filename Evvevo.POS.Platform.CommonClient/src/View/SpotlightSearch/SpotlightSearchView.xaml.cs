/*
 * Code-behind for the search view: the SearchViewModel comes in through the constructor, focusing
 * the search box has the settings view model run its flyout setting, and Escape closes the shared
 * dialog window when one is open.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View.SpotlightSearch
{
    public partial class SpotlightSearchView : UserControl
    {
        public SpotlightSearchView(SearchViewModel searchViewModel)
        {
            DataContext = searchViewModel;
            InitializeComponent();
            this.PreviewKeyDown += new KeyEventHandler(CloseOnEscape);
        }

        private void AutoSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            SearchViewModel searchViewModel;
            // The as-cast yields null for any other DataContext type, so the call is skipped
            // rather than throwing.
            if (this.DataContext != null && (searchViewModel = this.DataContext as SearchViewModel) != null)
            {
                searchViewModel.Model.Model.SettingsBasicViewModel.FlyoutSetting();
            }
        }
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // With no dialog open, Escape is left unhandled and keeps routing.
                if (ShowWindowHelper.DialogWindow != null)
                {
                    ShowWindowHelper.DialogWindow.Close();
                    // Marking the key handled stops this Escape from reaching later handlers once
                    // the dialog has closed.
                    e.Handled = true;
                }
            }
        }
    }
}
