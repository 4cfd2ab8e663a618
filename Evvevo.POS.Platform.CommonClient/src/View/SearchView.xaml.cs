/*
 * Code-behind for the search box. When the search box gains focus, the settings flyout and the
 * sales customization flyout are told to close, and in the Standard view the bill selection is
 * cleared. When it loses focus in the Standard view with bill items present, Tab is bound to the
 * view model's DataGridFocusCommand.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SearchView.xaml
    /// </summary>
    public partial class SearchView : UserControl
    {
        public SearchView()
        {
            InitializeComponent();
        }

        private void AutoSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                if (DataContext is SearchViewModel viewModel)
                {
                    // Calls the settings view model's flyout setting and marks the sales
                    // customization flyout to close when the search box gains focus.
                    viewModel.Model.Model.SettingsBasicViewModel.FlyoutSetting();
                    viewModel.Model.Model.SalesViewModel.SalesCustmizationViewModel.FlyoutSettingClose = true;
                    if (ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Standard)
                    {
                        // Standard view only: clears the selected bill row while the search box is
                        // in use.
                        viewModel.Model.BillGridViewModel.SelectedBillItem = null;
                    }
                }
            }
        }

        private void AutoSearch_LostFocus(object sender, RoutedEventArgs e)
        {
            if (ConfigFileResolver.ConfigInfo.View == Evvevo.POS.Core.Settings.View.Standard)
            {
                if (DataContext is SearchViewModel viewModel)
                {
                    // The null-conditional chain makes a missing model or bill list count as zero
                    // items, so no binding is added.
                    if (viewModel?.Model?.BillGridViewModel?.BillItem?.Count > 0)
                    {
                        var keyGesture = new KeyGesture(Key.Tab);
                        var keyBind = new KeyBinding(viewModel.DataGridFocusCommand, keyGesture);
                        // A new Tab KeyBinding is added each time this branch runs; this code
                        // never removes any.
                        this.InputBindings.Add(keyBind);
                    }
                }
            }
        }
    }
}
