/*
 * Provides the invoice search box: it puts keyboard focus in the search field when that field
 * loads and resets the search on Escape or Delete.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesInvoiceSearchView.xaml
    /// </summary>
    public partial class SalesInvoiceSearchView : UserControl
    {
        public SalesInvoiceSearchView()
        {
            InitializeComponent();
            this.PreviewKeyDown += CloseOnEscape;
        }

        private void AutoSearchKey_Loaded(object sender, RoutedEventArgs e)
        {
            AutoSearchKey.Focus();
            Keyboard.Focus(AutoSearchKey);
            AutoSearchKey.Focusable = true;
        }

        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            // DataContext is not set here, so when it is not a ReprintSearchViewModel the handler
            // does nothing; a reset runs only while ShowSearchResetButton is true.
            var reprintSearchViewModel = this.DataContext as ReprintSearchViewModel;
            if (reprintSearchViewModel != null && reprintSearchViewModel.ShowSearchResetButton && (e.Key == Key.Escape || e.Key == Key.Delete))
            {
                reprintSearchViewModel.ResetSearch();
            }
        }
    }
}
