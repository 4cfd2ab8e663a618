/*
 * Reprint search control that, on Escape or Delete, asks its ReprintSearchViewModel data context
 * to reset the search, but only while the reset button is showing.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintSearchView.xaml
    /// </summary>
    public partial class ReprintSearchView : UserControl
    {
        public ReprintSearchView()
        {
            InitializeComponent();
            // PreviewKeyDown tunnels, so this handler sees keys before the focused child control
            // does.
            PreviewKeyDown += CloseOnEscape;
        }
        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            var viewModel = DataContext as ReprintSearchViewModel;
            
            if (viewModel != null && viewModel.ShowSearchResetButton && 
                (e.Key == Key.Escape || e.Key == Key.Delete))
            {
                viewModel.ResetSearch();
            }
        }
    }
}
