/*
 * Shows a list bound to a ReprintViewModel and copies each key press on it into the model so the
 * model can react to keys.
 */
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for SalesasSOMode.xaml
    /// </summary>
    public partial class SalesasSOMode : UserControl
    {
        public SalesasSOMode(ReprintViewModel model)
        {
            this.DataContext = model;
            this.InitializeComponent();
        }

        private void ReprintListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ReprintViewModel vmodel = this.DataContext as ReprintViewModel;
            vmodel.Modifiers = e.KeyboardDevice.Modifiers;
            vmodel.KeyPressed = e.Key;
            // Up and Down are marked handled unless the modifiers are exactly Control, so plain Up
            // or Shift+Up does not move the list while Ctrl+Up passes through.
            if ((e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Up) ||
                (e.KeyboardDevice.Modifiers != ModifierKeys.Control && e.Key == Key.Down))
            {
                e.Handled = true;
            }
        }
    }
}
