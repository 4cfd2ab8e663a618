/*
 * Shows a reprint selection grid bound to a ReprintSelectionFWViewModel. Wheel turns over the grid
 * are raised again on the control's ScrollViewer. Once the SalesReturn grid loads, its rows take
 * the application's DisableRowStyle.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for ReprintSelectionFW.xaml
    /// </summary>
    public partial class ReprintSelectionFW : UserControl
    {
        public ReprintSelectionFW(ReprintSelectionFWViewModel model)
        {
            this.DataContext = model;
            this.InitializeComponent();
        }

        private void DataGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            // Raising the event on the ScrollViewer lets the outer viewer scroll while the pointer
            // is over the grid.
            this.ScrollViewer.RaiseEvent(eventArg);
        }

        private void SalesReturn_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ReprintSelectionFWViewModel viewModel = this.DataContext as ReprintSelectionFWViewModel;
                // The style is applied only when the grid already has visual children and a data
                // context is set.
                if (VisualTreeHelper.GetChildrenCount(SalesReturn) != 0 && this.DataContext != null)
                {
                    SalesReturn.RowStyle = (Style)Application.Current.Resources["DisableRowStyle"];
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a resource that is not a Style, is converted by
                // ExceptionHandler and logged with this method instead of being thrown.
                InternalException IntEx = ExceptionHandler.Exception(ex);
                Log.Error(IntEx, MethodBase.GetCurrentMethod());
            }
        }
    }
}
