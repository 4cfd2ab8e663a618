/*
 * Code-behind for the cash drawer sequence grid. It binds the grid to its view model and stops
 * Shift or Control with Up or Down from reaching the grid, so the grid does not act on those key
 * chords.
 */
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for CashDrawerSequenceView.xaml
    /// </summary>
    public partial class CashDrawerSequenceView : UserControl
    {
        public CashDrawerSequenceView(CashDrawerSequenceViewModel cashDrawerSequenceViewModel)
        {
            InitializeComponent();
            DataContext = cashDrawerSequenceViewModel;
        }

        private void SequenceGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Because && binds tighter than ||, each line is one whole chord. Modifiers must match
            // exactly, so Ctrl+Shift+Up is not caught and passes through.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up ||
           e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down ||
           e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Up ||
           e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Down)
            {
                // Marking the preview event handled stops the grid's own KeyDown handling.
                // Ancestors' PreviewKeyDown handlers have already run, because tunnelling events
                // travel down from the root.
                e.Handled = true;
            }
        }
    }
}
