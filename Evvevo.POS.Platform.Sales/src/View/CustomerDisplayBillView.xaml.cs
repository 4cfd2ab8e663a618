/*
 * Code-behind for the bill grid control used as the sales cart. It reaches the DataGrid inside
 * SaleCart's template by a fixed visual-tree walk to set selection, keyboard focus and scroll
 * position. Dependency properties carry display options that are copied into the
 * BillGridLibViewModel when the data context changes; the restrict option also decides whether
 * rows get a disabled style on load. Key and focus handlers notify the sales client through
 * SalesToClientBridge when navigation reaches the grid's first or last row. Failures in these
 * walks are caught and logged as UI errors instead of thrown.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Media;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for CustomerDisplayBillView.xaml
    /// </summary>
    public partial class CustomerDisplayBillView : UserControl
    {
        public CustomerDisplayBillView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copied into the view model's DefaultAsStandard whenever a BillGridLibViewModel becomes
        /// the data context.
        /// </summary>
        public static readonly DependencyProperty IsStandardProperty = DependencyProperty.Register("IsStandard", typeof(bool), typeof(CustomerDisplayBillView), new PropertyMetadata(false));
        public bool IsStandard
        {
            get { return (bool)GetValue(IsStandardProperty); }
            set { SetValue(IsStandardProperty, value); }
        }

        /// <summary>
        /// Registered under the CLR property's name, IsRestrictSelectOption, so XAML binds to it by
        /// that name. When true, the model is marked restricted, edit controls collapse, and rows
        /// get DisableRowStyle on load.
        /// </summary>
        public static readonly DependencyProperty IsSelectOptionProperty = DependencyProperty.Register("IsRestrictSelectOption", typeof(bool), typeof(CustomerDisplayBillView), new PropertyMetadata(false));
        public bool IsRestrictSelectOption
        {
            get { return (bool)GetValue(IsSelectOptionProperty); }
            set { SetValue(IsSelectOptionProperty, value); }
        }

        public static readonly DependencyProperty IsSnapViewProperty = DependencyProperty.Register("IsSnapView", typeof(Boolean), typeof(CustomerDisplayBillView), new PropertyMetadata(false));
        public Boolean IsSnapView
        {
            get { return (Boolean)GetValue(IsSnapViewProperty); }
            set { SetValue(IsSnapViewProperty, value); }
        }

        /// <summary>
        /// Chooses which row to select and focus. With defaultValue true, the last row is chosen:
        /// for 5 items SelectedIndex becomes 4 and SetFocusOnGrid(grid, 4) follows. With a
        /// non-negative index, that row is selected and focus moves on from it, and the method
        /// returns without SetFocusOnGrid. Otherwise the current selection is focused, and an empty
        /// selection (-1) becomes row 0.
        /// </summary>
        public void SetBillGridFocus(bool defaultValue = false,int index = -1)
        {
            try
            {
                // Skips everything until SaleCart has visual children, as before its template is
                // applied.
                if (VisualTreeHelper.GetChildrenCount(SaleCart) != 0)
                {

                    // Walks SaleCart, its first child, then Border, ContentPresenter and Grid down
                    // to the DataGrid, always taking child 0. This depends on the layout of the
                    // template.
                    DependencyObject childBorder = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border1 = VisualTreeHelper.GetChild(childBorder, 0) as Border;
                    ContentPresenter contentPresenter = VisualTreeHelper.GetChild(border1, 0) as ContentPresenter;

                    Grid grid = VisualTreeHelper.GetChild(contentPresenter, 0) as Grid;
                    DataGrid dataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;

                    if (defaultValue)
                    {
                        dataGrid.SelectedIndex = dataGrid.Items.Count - 1;
                    }
                    else if (index > -1)
                    {
                        // The index is assigned before and after the switch to single full-row
                        // selection, so it holds under the new mode.
                        dataGrid.SelectedIndex = index;
                        dataGrid.SelectionMode = DataGridSelectionMode.Single;
                        dataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
                        dataGrid.SelectedIndex = index;
                        // ContainerFromIndex gives null for a row whose container has not been
                        // generated; the null check then skips the focus move.
                        DataGridRow selectedRow = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(index);
                        if (selectedRow != null)
                        {
                            // Moves keyboard focus to the next element after the selected row
                            // rather than onto the row itself.
                            selectedRow.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        return;
                    }
                    SetFocusOnGrid(dataGrid, dataGrid.SelectedIndex);
                }

            }
            catch (Exception e)
            {
                // Logged with ErrorCode.X116 as a UI exception. The caller sees no error and the
                // grid keeps whatever state it had reached.
                InternalException internalException = ExceptionHandler.Exception(e, e.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.X116, ExceptionType.ERROR); Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Uses the same template walk, then takes the DataGrid's first visual child as a Decorator
        /// whose Child is its ScrollViewer. Nothing happens when the grid is empty or either part
        /// is missing.
        /// </summary>
        public void MoveScrollLast()
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(SaleCart) != 0)
                {
                    DependencyObject childBorder = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border1 = VisualTreeHelper.GetChild(childBorder, 0) as Border;
                    ContentPresenter contentPresenter = VisualTreeHelper.GetChild(border1, 0) as ContentPresenter;

                    Grid grid = VisualTreeHelper.GetChild(contentPresenter, 0) as Grid;
                    DataGrid dataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;
                    if (dataGrid != null && dataGrid.Items.Count > 0)
                    {
                        Decorator border = VisualTreeHelper.GetChild(dataGrid, 0) as Decorator;
                        if (border != null)
                        {
                            ScrollViewer scrollViewer = border.Child as ScrollViewer;
                            if (scrollViewer != null)
                            {
                                scrollViewer.ScrollToEnd();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, e.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.X116, ExceptionType.ERROR); Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Mirrors MoveScrollLast but scrolls the same ScrollViewer to the top.
        /// </summary>
        public void MoveScrollTop()
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(SaleCart) != 0)
                {
                    DependencyObject childBorder = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border1 = VisualTreeHelper.GetChild(childBorder, 0) as Border;
                    ContentPresenter contentPresenter = VisualTreeHelper.GetChild(border1, 0) as ContentPresenter;

                    Grid grid = VisualTreeHelper.GetChild(contentPresenter, 0) as Grid;
                    DataGrid dataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;
                    if (dataGrid != null && dataGrid.Items.Count > 0)
                    {
                        Decorator border = VisualTreeHelper.GetChild(dataGrid, 0) as Decorator;
                        if (border != null)
                        {
                            ScrollViewer scrollViewer = border.Child as ScrollViewer;
                            if (scrollViewer != null)
                            {
                                scrollViewer.ScrollToTop();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                InternalException internalException = ExceptionHandler.Exception(e, e.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.X116, ExceptionType.ERROR); Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Clamps any negative index to 0, so -1 selects the first row. It then forces single
        /// full-row selection and gives that row both logical and keyboard focus.
        /// </summary>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            index = index > 0 ? index : 0;
            grid.SelectionMode = DataGridSelectionMode.Single;
            grid.SelectionUnit = DataGridSelectionUnit.FullRow;
            grid.SelectedIndex = index;

            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);

            // The row is made focusable first, so the two focus calls below can take effect.
            row.Focusable = true;
            FocusManager.SetFocusedElement(row, row);
            Keyboard.Focus(row);
        }

        /// <summary>
        /// Marking the event handled stops WPF's default boundary feedback, which shifts the
        /// hosting window when a touch pan reaches the end of the scroll range.
        /// </summary>
        private void SaleCart_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Pushes the control's options into a BillGridLibViewModel context. Any other context
        /// type, or null, is ignored.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                BillGridLibViewModel model = this.DataContext as BillGridLibViewModel;
                if (model != null)
                {
                    if (sender != null)
                    {
                        CustomerDisplayBillView customerDisplayBillView = sender as CustomerDisplayBillView;
                        // The instance named BillViewSnap returns early and writes nothing, so the
                        // model keeps the option values set from elsewhere.
                        if (customerDisplayBillView != null && customerDisplayBillView.Name == "BillViewSnap")
                        {
                            return;
                        }
                    }            

                    model.DefaultAsStandard = this.IsStandard;
                    model.IsRestrictSelectionAvailable = this.IsRestrictSelectOption;
                    // Edit controls collapse when selection is restricted and are visible
                    // otherwise.
                    model.IsrestrictEdit = this.IsRestrictSelectOption ? Visibility.Collapsed : Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Runs only for a restricted control that has a data context and an applied template.
        /// UpdateLayout applies the new row style at once instead of on the next layout pass.
        /// </summary>
        private void SaleCart_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(SaleCart) != 0 && IsRestrictSelectOption && this.DataContext != null)
                {
                    BillGridLibViewModel model = this.DataContext as BillGridLibViewModel;
                    DependencyObject childBorder = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border1 = VisualTreeHelper.GetChild(childBorder, 0) as Border;
                    ContentPresenter contentPresenter = VisualTreeHelper.GetChild(border1, 0) as ContentPresenter;

                    Grid grid = VisualTreeHelper.GetChild(contentPresenter, 0) as Grid;
                    DataGrid dataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;
                    if (dataGrid != null)
                    {
                        dataGrid.RowStyle = (Style)Application.Current.Resources["DisableRowStyle"];
                        dataGrid.UpdateLayout();
                    }
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.X116, ExceptionType.ERROR); Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Swallows Shift and Ctrl with Up or Down, which blocks those combined moves in the grid.
        /// A plain Down is still checked below; so is a modified one, since marking it handled does
        /// not end the method.
        /// </summary>
        private void SaleCart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DependencyObject childBorder;

            if ((e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up) || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down) || (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Up) || (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Down))
            {
                e.Handled = true;
            }
            if (e.Key == Key.Down)
            {
                try
                {
                    if (VisualTreeHelper.GetChildrenCount(SaleCart) != 0)
                    {
                        childBorder = VisualTreeHelper.GetChild(SaleCart, 0);
                        Border border1 = VisualTreeHelper.GetChild(childBorder, 0) as Border;
                        ContentPresenter contentPresenter = VisualTreeHelper.GetChild(border1, 0) as ContentPresenter;
                        Grid grid = VisualTreeHelper.GetChild(contentPresenter, 0) as Grid;
                        DataGrid dataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;
                        // In the preview phase SelectedIndex is still the row before the key moves
                        // it. With 3 items and row 2 selected, Down hands control to
                        // CurrentViewOnFocus on the sales client.
                        if (dataGrid.SelectedIndex == (dataGrid.Items.Count) - 1)
                        {
                            BillGridLibViewModel customerDisplayModel = this.DataContext as BillGridLibViewModel;
                            customerDisplayModel.Model.Model.SalesToClientBridge.CurrentViewOnFocus();
                        }
                    }
                }
                catch (Exception exception)
                {
                    InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.X116, ExceptionType.ERROR); Log.Error(internalException, MethodBase.GetCurrentMethod());
                }
            }
        }

        /// <summary>
        /// Fires before the grid loses keyboard focus and reloads the grid through RefreshDataGrid
        /// when focus leaves at an edge.
        /// </summary>
        private void SaleCart_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(SaleCart) != 0)
                {
                    DependencyObject childBorder = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border1 = VisualTreeHelper.GetChild(childBorder, 0) as Border;
                    ContentPresenter contentPresenter = VisualTreeHelper.GetChild(border1, 0) as ContentPresenter;

                    Grid grid = VisualTreeHelper.GetChild(contentPresenter, 0) as Grid;
                    DataGrid dataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;

                    // The edges are Tab on the last row or Shift+Tab on the first. With 4 items,
                    // Tab from row 3 or Shift+Tab from row 0 matches. Modifiers must equal Shift
                    // exactly, so Ctrl+Shift+Tab does not.
                    if ((dataGrid.SelectedIndex == (dataGrid.Items.Count-1) && (e.KeyboardDevice.IsKeyDown(Key.Tab))) || (dataGrid.SelectedIndex == 0&&(e.KeyboardDevice.Modifiers == ModifierKeys.Shift) && (e.KeyboardDevice.IsKeyDown(Key.Tab))))
                    {
                        BillGridLibViewModel  model = this.DataContext as BillGridLibViewModel;
                        model.Model.Model.SalesToClientBridge.RefreshDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.X116, ExceptionType.ERROR); Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
    }
}
