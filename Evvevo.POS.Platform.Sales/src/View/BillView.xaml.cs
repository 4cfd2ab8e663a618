/*
 * Code-behind for the bill grid view: it holds three bool dependency properties set from markup,
 * copies two of them into the BillGridLibViewModel when the DataContext changes, and reaches the
 * DataGrid inside the SaleCart template by walking a fixed visual-tree path (SaleCart child 0,
 * Border, ContentPresenter, Grid, DataGrid). Public methods select, focus and scroll rows of that
 * grid. The key and focus handlers hand control to the SalesToClientBridge when focus leaves the
 * grid's first or last row. Most methods catch any exception and only log it through
 * ExceptionHandler and Log, so callers never see a failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;

using Evvevo.POS.Core.Exceptions;

using Evvevo.POS.Platform.Sales.ViewModel;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for BillView.xaml.
    /// </summary>
    public partial class BillView
    {

        /// <summary>
        /// Constructor Of BillView.
        /// </summary>
        public BillView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Dependency property For View Settings of Default as Standard
        /// </summary>
        public static readonly DependencyProperty IsStandardProperty =
            DependencyProperty.Register("IsStandard", typeof(bool),
            typeof(BillView), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets the is standard.
        /// </summary>
        /// <value>
        /// The is standard.
        /// </value>
        public bool IsStandard
        {
            // The default is false from the metadata. The value reaches the view model's
            // DefaultAsStandard only inside UserControl_DataContextChanged, so a later change has
            // no effect until the DataContext changes again.
            get { return (bool)GetValue(IsStandardProperty); }
            set { SetValue(IsStandardProperty, value); }
        }
        /// <summary>
        /// Dependency property For Select Option
        /// </summary>
        public static readonly DependencyProperty IsSelectOptionProperty =
        DependencyProperty.Register("IsRestrictSelectOption", typeof(bool),
        typeof(BillView), new PropertyMetadata(false));

        /// <summary>
        /// Gets or sets a value indicating whether this instance is restrict select option.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is restrict select option; otherwise, <c>false</c>.
        /// </value>
        public bool IsRestrictSelectOption
        {
            // The backing field is registered under the name "IsRestrictSelectOption", so XAML and
            // bindings use that name, the same as this wrapper. When true it collapses
            // IsrestrictEdit in the view model and applies DisableRowStyle when SaleCart loads.
            get { return (bool)GetValue(IsSelectOptionProperty); }
            set { SetValue(IsSelectOptionProperty, value); }
        }
        /// <summary>
        /// Dependency property For Snap View
        /// </summary>
        public static readonly DependencyProperty IsSnapViewProperty =
DependencyProperty.Register("IsSnapView", typeof(bool),
typeof(BillView), new PropertyMetadata(false));
      
        /// <summary>
        /// Gets or sets a value indicating whether this instance is snap view.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is snap view; otherwise, <c>false</c>.
        /// </value>
        public bool IsSnapView
        {
            // Read only in SaleCart_Loaded, and there only when IsRestrictSelectOption is also
            // true.
            get { return (bool)GetValue(IsSnapViewProperty); }
            set { SetValue(IsSnapViewProperty,value); }
        }
        /// <summary>
        /// Sets the bill grid focus.
        /// </summary>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <param name="index">The index.</param>
        public void SetBillGridFocus(bool defaultValue = false, int index = -1)
        {
            // Any failure in the tree walk, such as a level of the template having an unexpected
            // type, is logged here and the focus request is dropped.
            try
            {
                // SaleCart has no visual children until its template is applied, so a call made
                // before that does nothing.
                if (VisualTreeHelper.GetChildrenCount(SaleCart) > 0)
                {
                    // Each level is taken as child 0 with an "as" cast. A template with a
                    // different shape yields null, and the next GetChild call throws into the
                    // catch below.
                    DependencyObject contentPresenter = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border = VisualTreeHelper.GetChild(contentPresenter, 0) as Border;
                    ContentPresenter saleCartContentPresenter = VisualTreeHelper.GetChild(border, 0) as ContentPresenter;
                    Grid grid = VisualTreeHelper.GetChild(saleCartContentPresenter, 0) as Grid;
                    DataGrid contentDataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;
                    
                    // With defaultValue true the last row is selected and focused, so an empty
                    // grid gets SelectedIndex -1, which means no selection and no focus.
                    if (defaultValue)
                    {
                        // With 5 rows this selects index 4 and then SetFocusOnGrid gives keyboard
                        // focus to row 4.
                        contentDataGrid.SelectedIndex = contentDataGrid.Items.Count - 1;
                        SetFocusOnGrid(contentDataGrid, contentDataGrid.SelectedIndex);
                    }
                    else if (index > -1)
                    {
                        // If the grid leaves SelectedIndex at -1, the previous index is tried. For
                        // example, after the last of 5 rows is removed, index 4 selects nothing,
                        // so row 3 is selected instead.
                        contentDataGrid.SelectedIndex = index;
                        if (contentDataGrid.SelectedIndex == -1)
                        {
                            contentDataGrid.SelectedIndex = index - 1;
                        }
                        // On an empty grid both attempts leave nothing selected, so there is
                        // nothing to scroll to.
                        if (contentDataGrid.SelectedItem != null)
                        {
                            contentDataGrid.ScrollIntoView(contentDataGrid.SelectedItem);
                        }
                        // Keyboard focus moves to the row only when the customization asks for
                        // quantity editing by shortcut key or for keeping the selected row
                        // focused. Otherwise the row is only selected and scrolled into view.
                        if (DataContext != null && DataContext is BillGridLibViewModel)
                        {
                            if ((DataContext as BillGridLibViewModel).Model.BillGridCustomizationViewModel.IsQuantityEditUsingShortcutKey || (DataContext as BillGridLibViewModel).Model.BillGridCustomizationViewModel.IsRetainSelectedRowFocus)
                            {
                                contentDataGrid.SelectionMode = DataGridSelectionMode.Single;
                                contentDataGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
                                // ContainerFromIndex returns null for a row whose container has
                                // not been generated, which is why the null check follows.
                                DataGridRow row = (DataGridRow)contentDataGrid.ItemContainerGenerator.ContainerFromIndex(contentDataGrid.SelectedIndex);
                                if (row != null)
                                {
                                    // Focus moves onward from the row to the next element in the
                                    // navigation order, unlike SetFocusOnGrid, which focuses the
                                    // row itself.
                                    row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); 
                                }
                            }
                        }
                    }
                    else
                    {
                        // Neither the flag nor an index was given, so the current selection is
                        // refocused. SetFocusOnGrid ignores -1, so an unselected grid is left
                        // alone.
                        SetFocusOnGrid(contentDataGrid, contentDataGrid.SelectedIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.UIExceptionCode, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ie, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Moves the scroll last.
        /// </summary>
        public void MoveScrollLast()
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(SaleCart) > 0)
                {
                    DependencyObject contentPresenter = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border = VisualTreeHelper.GetChild(contentPresenter, 0) as Border;
                    ContentPresenter saleCartContentPresenter = VisualTreeHelper.GetChild(border, 0) as ContentPresenter;
                    Grid grid = VisualTreeHelper.GetChild(saleCartContentPresenter, 0) as Grid;
                    DataGrid contentDataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;

                    // Unlike SetBillGridFocus, a missing or empty grid is checked here, so an
                    // empty bill simply skips scrolling.
                    if (contentDataGrid != null && contentDataGrid.Items.Count > 0)
                    {
                        // The grid's first visual child is expected to be a Decorator whose Child
                        // is the ScrollViewer. If either cast fails, nothing scrolls and no error
                        // is raised.
                        var border1 = VisualTreeHelper.GetChild(contentDataGrid, 0) as Decorator;

                        if (border1 != null)
                        {
                            var scroll = border1.Child as ScrollViewer;

                            if (scroll != null)
                            {
                                scroll.ScrollToEnd();
                            }
                        }
                    }
                }

                // This runs whether or not SaleCart had children, so the customer-facing display
                // is scrolled even when the bill grid is not yet built.
                var objBillGridLibViewModel = DataContext as BillGridLibViewModel;

                if (objBillGridLibViewModel != null)
                {
                    // Forwarded only when BillViewContent is a CustomerFacingDisplayView; any
                    // other content is left as it is.
                    var objCustomerFacingDisplayView = objBillGridLibViewModel.BillViewContent as CustomerFacingDisplayView;

                    if (objCustomerFacingDisplayView != null)
                    {
                        objCustomerFacingDisplayView.MoveScrollLast();
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.UIExceptionCode, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ie, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Moves the scroll top.
        /// </summary>
        public void MoveScrollTop()
        {
            try
            {
                // Same tree walk as MoveScrollLast, but unlike MoveScrollLast nothing is forwarded
                // to the customer-facing display.
                if (VisualTreeHelper.GetChildrenCount(SaleCart) > 0)
                {
                    DependencyObject contentPresenter = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border = VisualTreeHelper.GetChild(contentPresenter, 0) as Border;
                    ContentPresenter saleCartContentPresenter = VisualTreeHelper.GetChild(border, 0) as ContentPresenter;
                    Grid grid = VisualTreeHelper.GetChild(saleCartContentPresenter, 0) as Grid;
                    DataGrid contentDataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;

                    if (contentDataGrid != null && contentDataGrid.Items.Count > 0)
                    {
                        var border1 = VisualTreeHelper.GetChild(contentDataGrid, 0) as Decorator;

                        if (border1 != null)
                        {
                            var scroll = border1.Child as ScrollViewer;

                            if (scroll != null)
                            {
                                scroll.ScrollToTop();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.UIExceptionCode, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ie, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Sets row focus 
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="index"></param>
        private void SetFocusOnGrid(DataGrid grid, int index)
        {
            // -1 means no row is selected, so nothing is focused. Other out-of-range values are
            // not checked here.
            if (index != -1)
            {
                // Single full-row selection is set before SelectedIndex, so the assignment selects
                // exactly one whole row.
                grid.SelectionMode = DataGridSelectionMode.Single;

                grid.SelectionUnit = DataGridSelectionUnit.FullRow;

                grid.SelectedIndex = index;

                // Null when the row's container has not been generated, in which case the row is
                // selected but not focused.
                var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);

                if (row != null)
                {
                    // The row is made focusable first, because Keyboard.Focus cannot give focus to
                    // an element that is not focusable.
                    row.Focusable = true;

                    // Using the row as its own focus scope records it as the logical focus, and
                    // Keyboard.Focus then gives it keyboard focus as well.
                    FocusManager.SetFocusedElement(row, row);

                    Keyboard.Focus(row);
                }
            }
        }

        #region    "======= Events ======="

        /// <summary>
        /// Handles the ManipulationBoundaryFeedback event of the SaleCart control. This event will occur when content inside contentPresenter controll reach end of the page(scrolling Vertically) . Setting e.Handled for to prevent inner elments from Touch handling. 
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ManipulationBoundaryFeedbackEventArgs"/> instance containing the event data.</param>
        private void SaleCart_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Marking the event handled stops WPF from shifting the containing window when a touch
            // pan goes past the scroll limit.
            e.Handled = true;
        }
        /// <summary>
        /// Handles the DataContextChanged event of the UserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The values are copied once for each DataContext change. Any other DataContext type,
            // or null, is ignored.
            if (DataContext != null && DataContext is BillGridLibViewModel)
            {
                // An instance named "BillViewSnap" returns before writing, so only other instances
                // push IsStandard and IsRestrictSelectOption into the view model. IsrestrictEdit
                // becomes Collapsed when selection is restricted and Visible otherwise.
                if (sender != null && sender is BillView && (sender as BillView).Name == "BillViewSnap")
                {
                    return;
                }
                (DataContext as BillGridLibViewModel).DefaultAsStandard = IsStandard;
                (DataContext as BillGridLibViewModel).IsRestrictSelectionAvailable = IsRestrictSelectOption;
                (DataContext as BillGridLibViewModel).IsrestrictEdit = IsRestrictSelectOption ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        /// <summary>
        /// Handles the Loaded event of the Salecart control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        void SaleCart_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The disabled row style and the snap fonts apply only to a restricted-selection
                // view that already has a DataContext.
                if (VisualTreeHelper.GetChildrenCount(SaleCart) > 0 && IsRestrictSelectOption && DataContext != null)
                {
                    // model is null when the DataContext is not a BillGridLibViewModel, and then
                    // the font step below is skipped.
                    var model = (DataContext as BillGridLibViewModel);
                    DependencyObject contentPresenter = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border = VisualTreeHelper.GetChild(contentPresenter, 0) as Border;
                    ContentPresenter saleCartContentPresenter = VisualTreeHelper.GetChild(border, 0) as ContentPresenter;
                    Grid grid = VisualTreeHelper.GetChild(saleCartContentPresenter, 0) as Grid;
                    DataGrid contentDataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;
                    // The font sizes are placed in the grid's own Resources, so lookups inside the
                    // grid for NameFontSize and InlineFontSize find these values before any with
                    // the same name higher up.
                    if(IsSnapView && model != null && model.Model.Model.SalesToClientBridge.SnapViewFont != null)
                    {
                        contentDataGrid.Resources["NameFontSize"]= model.Model.Model.SalesToClientBridge.SnapViewFont.HeaderFontSize;
                        contentDataGrid.Resources["InlineFontSize"]= model.Model.Model.SalesToClientBridge.SnapViewFont.InLineFontSize;
                    }
                    if (contentDataGrid != null)
                    {
                        // The row style is replaced with the application-level DisableRowStyle,
                        // and UpdateLayout applies it right away instead of on the next layout
                        // pass.
                        contentDataGrid.RowStyle = (Style)(Application.Current.Resources["DisableRowStyle"]);

                        contentDataGrid.UpdateLayout();
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.UIExceptionCode, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ie, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Shift or Control with Up or Down is marked handled, so those chords do not reach the
        /// grid. Down alone is still checked after this for leaving the last row.
        /// </summary>
        void SaleCart_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Up) || (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.Key == Key.Down) || (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Up) || (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Down)) 
            {
                e.Handled = true;
            }
            if (e.Key == Key.Down)
            {
                try
                {

                    if (VisualTreeHelper.GetChildrenCount(SaleCart) > 0)
                    {
                        DependencyObject contentPresenter = VisualTreeHelper.GetChild(SaleCart, 0);
                        Border border = VisualTreeHelper.GetChild(contentPresenter, 0) as Border;
                        ContentPresenter saleCartContentPresenter = VisualTreeHelper.GetChild(border, 0) as ContentPresenter;
                        Grid grid = VisualTreeHelper.GetChild(saleCartContentPresenter, 0) as Grid;
                        DataGrid contentDataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;

                        // With 3 rows and SelectedIndex 2, Down hands focus back through
                        // CurrentViewOnFocus. On an empty grid SelectedIndex -1 equals 0 - 1, so
                        // Down also hands focus back.
                        if (contentDataGrid.SelectedIndex == contentDataGrid.Items.Count - 1) //To handle Down key focus to button if the focus is in last element
                        {
                            BillGridLibViewModel model = this.DataContext as BillGridLibViewModel;
                            model.Model.Model.SalesToClientBridge.CurrentViewOnFocus(false, false);    
                        }
                    }

                }
                catch (Exception ex)
                {
                    InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.UIExceptionCode, ExceptionType.ERROR, true, false, false, false, false);
                    Log.Error(ie, MethodBase.GetCurrentMethod());
                }
            }
        }
        /// <summary>
        /// Tab on the last row, or Shift+Tab on the first row, makes the bridge refresh the grid
        /// before focus leaves. As with Down, an empty grid matches the last-row test because -1
        /// equals 0 - 1.
        /// </summary>
        private void SaleCart_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                if (VisualTreeHelper.GetChildrenCount(SaleCart) > 0)
                {
                    DependencyObject contentPresenter = VisualTreeHelper.GetChild(SaleCart, 0);
                    Border border = VisualTreeHelper.GetChild(contentPresenter, 0) as Border;
                    ContentPresenter saleCartContentPresenter = VisualTreeHelper.GetChild(border, 0) as ContentPresenter;
                    Grid grid = VisualTreeHelper.GetChild(saleCartContentPresenter, 0) as Grid;
                    DataGrid contentDataGrid = VisualTreeHelper.GetChild(grid, 0) as DataGrid;
                    //To Key focus set to Grid while if focus is lost  (Lost Hover,Disable hover,etc)
                    if ((contentDataGrid.SelectedIndex == contentDataGrid.Items.Count - 1 && e.KeyboardDevice.IsKeyDown(Key.Tab)) || (contentDataGrid.SelectedIndex == 0 && e.KeyboardDevice.Modifiers == ModifierKeys.Shift && e.KeyboardDevice.IsKeyDown(Key.Tab)))
                    {
                        BillGridLibViewModel model = this.DataContext as BillGridLibViewModel;
                        model.Model.Model.SalesToClientBridge.RefreshDataGrid(); //Last & Firstrow Focus set Call back send to Client.
                    }
                }

            }
            catch (Exception ex)
            {
                InternalException ie = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.UIException, ErrorCode.UIExceptionCode, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ie, MethodBase.GetCurrentMethod());
            }
        }
        #endregion
    }
}
