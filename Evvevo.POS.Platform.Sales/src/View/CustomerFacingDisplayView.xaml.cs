/*
 * Shows the cart grid with a BillGridLibViewModel as its data context and, once the grid's visual
 * tree exists, applies configured font sizes and an application-wide row style to it. The Loaded
 * handler reads the font settings from the view model's SalesToClientBridge, while MoveScrollLast
 * switches user interaction with the grid off. Both methods catch every exception, convert it
 * through ExceptionHandler and log it, so nothing propagates to the caller and the control stays
 * in place.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Platform.Sales.ViewModel;
using System.Reflection;
using Evvevo.POS.CoreHelper.DataBase;

namespace Evvevo.POS.Platform.Sales.View
{
    /// <summary>
    /// Interaction logic for CustomerFacingDisplayView.xaml
    /// </summary>
    public partial class CustomerFacingDisplayView : UserControl
    {

        public CustomerFacingDisplayView(BillGridLibViewModel billGridLibViewModel)
        {
            // Assigned before InitializeComponent so that bindings created while the XAML loads
            // already see the view model.
            this.DataContext = billGridLibViewModel;
            InitializeComponent();

        }
        /// <summary>
        /// With this constructor the data context is inherited or set later; if it is null the
        /// Loaded handler changes nothing, and if it is some other type only the row style is
        /// applied.
        /// </summary>
        public CustomerFacingDisplayView()
        {
            InitializeComponent();
        }

        private void Salescart_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A grid with no visual children has not built its template yet, so that load
                // leaves fonts and row style untouched.
                if (VisualTreeHelper.GetChildrenCount(SalesCart) != 0)
                {
                    if (this.DataContext != null)
                    {
                        var dataContext = this.DataContext as BillGridLibViewModel;
                        var datagrid = SalesCart;

                        if (dataContext != null && dataContext.Model.Model.SalesToClientBridge.SnapViewFont != null)
                        {
                            // Writing into the grid's own resources means lookups of NameFontSize
                            // and InlineFontSize made from inside the grid find these values
                            // before any application-level entry with the same key.
                            datagrid.Resources["NameFontSize"] = dataContext.Model.Model.SalesToClientBridge.SnapViewFont.HeaderFontSize;
                            datagrid.Resources["InlineFontSize"] = dataContext.Model.Model.SalesToClientBridge.SnapViewFont.InLineFontSize;
                        }


                        if (datagrid != null)
                        {
                            // UpdateLayout runs a layout pass at once so the rows are measured
                            // with the new style and font sizes.
                            datagrid.RowStyle = (Style)Application.Current.Resources["DisableRowStyle"];
                            datagrid.UpdateLayout();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }

        public void MoveScrollLast()
        {
            try
            {
                // Disabling the grid blocks selection and editing, while the grid is still marked
                // focusable.
                SalesCart.IsEnabled = false;
                SalesCart.Focusable = true;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
        }
    }
}
