/*
 * Code-behind for the order search bar. It focuses the search combo during construction and moves
 * keyboard focus to the auto-search key box once that box has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.WPF.Shared.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesOrderSearchView.xaml
    /// </summary>
    public partial class SalesOrderSearchView : UserControl
    {
        public SalesOrderSearchView()
        {
            InitializeComponent();
            SearchCombo.Focus();
        }

        private void AutoSearchKey_Loaded(object sender, RoutedEventArgs e)
        {
            // Logical focus and keyboard focus are both set, and the element is also made
            // focusable afterwards.
            AutoSearchKey.Focus();
            Keyboard.Focus(AutoSearchKey);
            AutoSearchKey.Focusable = true;
        }
    }
}
