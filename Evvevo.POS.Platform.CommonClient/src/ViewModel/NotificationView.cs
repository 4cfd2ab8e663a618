/*
 * Provides WPF view-model pieces for a sales order grid and for choosing the stock outlet of a
 * job-order line. SalesOrderGridView holds per-row state and raises change notifications for most
 * of its properties. The converters filter detail lists and map lens types and order statuses to
 * visibility and brushes. For the stock lookup, GetOutletSelection hands SelectSalesOrder to
 * ExecuteAsync along with LoadOutletViewSuccess. SelectSalesOrder builds outlet rows with live
 * stock levels, and LoadOutletViewSuccess consumes the resulting OperationResult by opening the
 * dialog and writing the chosen outlet back. Inside the dialog, OkCommand runs CanValidate, which
 * needs at least one checked row before Validate is called.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Data;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Platform.CommonClient.Helpers;
    using Evvevo.POS.Platform.CommonClient.View;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;

    /// <summary>
    /// SalesOrderGridView
    /// </summary>
    public class SalesOrderGridView : ViewModelBase
    {
        #region Private Members

        private bool isCompleted;
        private Visibility isCompletedVisibility;
        private bool checkStatus;
        private List<SalesOrderDetail> salesOrderDetails;
        private Outlet oultet;
        #endregion Private Members

        #region Public Members

        public int RowId { get; set; }

        public OptPrescriptionMaster PrescriptionDtl { get; set; }

        public List<SalesOrderDetail> SalesOrderDetails
        {
            get { return salesOrderDetails; }
            set
            {
                salesOrderDetails = value;
                OnPropertyChanged("SalesOrderDetails");
            }
        }

        public bool CheckStatus
        {
            get { return checkStatus; }
            set
            {
                checkStatus = value;
                OnPropertyChanged("CheckStatus");
            }
        }

        public bool IsCompleted
        {
            get { return isCompleted; }
            set
            {
                isCompleted = value;
                OnPropertyChanged("IsCompleted");
            }
        }
        public Visibility IsCompletedVisibility
        {
            get { return isCompletedVisibility; }
            set
            {
                isCompletedVisibility = value;
                OnPropertyChanged("IsCompletedVisibility");
            }
        }

        /// <summary>
        /// The setter raises no property change notification, unlike the other settable members of
        /// this class, so a binding to Oultet will not see later assignments.
        /// </summary>
        public Outlet Oultet
        {
            get { return oultet; }
            set { oultet = value; }
        }

        /// <summary>
        /// Starts as ORDERED, so a new row gets the ORDERED brush from StatusColorConverter until
        /// CurrentStatus is assigned.
        /// </summary>
        private SalesOrderStaus currentStatus = SalesOrderStaus.ORDERED;
        public SalesOrderStaus CurrentStatus
        {
            get
            {
                return currentStatus;
            }
            set
            {
                currentStatus = value;
                OnPropertyChanged("CurrentStatus");
            }
        }

        #endregion Public Members
    }

    /// <summary>
    /// A one-way converter that hides detail lines whose ItemType is "K" from a bound list.
    /// </summary>
    public sealed class SalesOrderDetailsConverter : IValueConverter
    {
        /// <summary>
        /// The private constructor allows only this one shared instance, which is reached through
        /// Instance.
        /// </summary>
        static readonly IValueConverter InstanceValue = new SalesOrderDetailsConverter();

        SalesOrderDetailsConverter() { }

        public static IValueConverter Instance
        {
            get { return InstanceValue; }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The filtered result is a lazy sequence rather than a List, and it is evaluated each
            // time it is enumerated. For example, lines with ItemType "K", "k" and "F" yield only
            // the "F" line, because the comparison ignores case. Any value that is not a
            // List<SalesOrderDetail> gives null.
            return (value != null) && (value as List<SalesOrderDetail>) != null ?
                (value as List<SalesOrderDetail>).Where(i => !i.ItemType.Equals("K", StringComparison.OrdinalIgnoreCase)) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Returns null because the converter only works one way.
            return null;
        }
    }

    public sealed class LensSourcingVisbiltyConverter : IValueConverter
    {
        static readonly IValueConverter InstanceValue = new LensSourcingVisbiltyConverter();

        LensSourcingVisbiltyConverter() { }

        public static IValueConverter Instance
        {
            get { return InstanceValue; }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Gives Visible only for a SalesOrderDetail whose LensType is "RL" or "LL", ignoring
            // case. For example, "rl" gives Visible, while "F", a null LensType or a non-detail
            // value all give Collapsed.
            return (value != null && value is SalesOrderDetail && (((SalesOrderDetail)value).LensType != null &&
                                                                 (((SalesOrderDetail)value).LensType.Equals("RL", StringComparison.OrdinalIgnoreCase) ||
                                                                  ((SalesOrderDetail)value).LensType.Equals("LL", StringComparison.OrdinalIgnoreCase)))) ?
                                                                                                                     Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }


    public sealed class FrameSourcingVisbiltyConverter : IValueConverter
    {
        static readonly IValueConverter InstanceValue = new FrameSourcingVisbiltyConverter();

        FrameSourcingVisbiltyConverter() { }

        public static IValueConverter Instance
        {
            get { return InstanceValue; }
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Gives Visible when LensType is "F", "N" or empty, ignoring case, and Collapsed
            // otherwise, including a null LensType. This is not the exact complement of
            // LensSourcingVisbiltyConverter: a LensType such as "X" collapses both.
            return (value != null && value is SalesOrderDetail &&
                                                          (((SalesOrderDetail)value).LensType != null &&
                                                          (((SalesOrderDetail)value).LensType.Equals("F", StringComparison.OrdinalIgnoreCase) ||
                                                           ((SalesOrderDetail)value).LensType.Equals("N", StringComparison.OrdinalIgnoreCase)
                                                           || ((SalesOrderDetail)value).LensType.Equals("", StringComparison.OrdinalIgnoreCase)))) ?
                                                                                              Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    public class StatusColorConverter : IValueConverter
    {
        /// <summary>Gets the instance.</summary>
        /// <value>The instance.</value>
        public static IValueConverter Instance
        {
            // Unlike the singleton converters above, every read of Instance builds a new
            // converter.
            get { return new StatusColorConverter(); }
        }

        /// <summary>Converts the specified value.</summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>object.</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The "as" cast turns any value that is not a SalesOrderStaus into null, which
                // matches no case. That value, and any status other than these three, falls
                // through to the default brush. Each call parses a new brush from its hex string.
                switch (value as SalesOrderStaus?)
                {
                    case SalesOrderStaus.ORDERED:
                        return new System.Windows.Media.BrushConverter().ConvertFromString("#ECB529") as System.Windows.Media.SolidColorBrush;
                    case SalesOrderStaus.OUTLETRECEIVED:
                        return new System.Windows.Media.BrushConverter().ConvertFromString("#FFFF00") as System.Windows.Media.SolidColorBrush;
                    case SalesOrderStaus.Completed:
                        return new System.Windows.Media.BrushConverter().ConvertFromString("#498739") as System.Windows.Media.SolidColorBrush;
                }
            }
            return new System.Windows.Media.BrushConverter().ConvertFromString("#808000") as System.Windows.Media.SolidColorBrush;
        }

        /// <summary>ConvertBack</summary>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="value">The value.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>object.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way binding is supported.
            throw new NotSupportedException();
        }
    }


public class JobOrderStockLookupViewModel : OkCancelViewModel<JobOrderSelectionViewModel>
    {


        #region private field
        private OutletType outletType;
        private List<OutletSelectionView> outletSelectionView;
        private Product product;
        private OutletSelectionView selectedoutletView;
        private SalesOrderDetail salesOrderDetail;
        private System.Windows.Input.ICommand okCommand;

        #endregion

        /// <summary>
        /// Starts with an empty outlet list, because SelectSalesOrder appends rows to it rather
        /// than replacing it.
        /// </summary>
        public JobOrderStockLookupViewModel(JobOrderSelectionViewModel model, SalesOrderDetail salesOrderDetail)
            : base(model)
        {
            OutletSelectionView = new List<OutletSelectionView>();
            SalesOrderDetail = salesOrderDetail;
        }

        #region Command
        public System.Windows.Input.ICommand OkCommand
        {
            // The command is created once, on first read. The Window passed as the command
            // parameter goes on to CanValidate.
            get { return okCommand ?? (okCommand = new RelayCommand<Window>((w) => CanValidate(w))); }
        }
        #endregion

        #region Public field


        public SalesOrderDetail SalesOrderDetail
        {
            get { return salesOrderDetail; }
            set { salesOrderDetail = value; }
        }

        public OutletType OutletType
        {
            get { return outletType; }
            set { outletType = value; }
        }

        public Product Product
        {
            get { return product; }
            set { product = value; }
        }

        public List<OutletSelectionView> OutletSelectionView
        {
            get { return outletSelectionView; }
            set
            {
                outletSelectionView = value;
            }
        }

        public OutletSelectionView SelectedoutletView
        {
            get { return selectedoutletView; }
            set { selectedoutletView = value; }
        }

        #endregion

        #region Public Method
        public async void GetOutletSelection()
        {
            IsBusy = false;
            try
            {
                // This try only covers starting ExecuteAsync. Failures inside SelectSalesOrder are
                // caught there and returned in the OperationResult instead of being thrown.
                ExecuteAsync(token => SelectSalesOrder(token), null, ShowWindowHelper.ShowError, null, LoadOutletViewSuccess, true, true, "Fetching sales order");
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }
        #endregion
        protected async void CanValidate(Window w)
        {
            try
            {
                // If OK is pressed with no row checked, an alert is shown and Validate is skipped,
                // so the dialog is not validated. Exceptions here are only logged, never shown to
                // the user.
                if(!OutletSelectionView.Any(i=>i.IsSelected))
                {
                    AlertHelper.SelectAlteaseOneItem();
                    return;
                }
                Validate(w);
            }           
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
        }
        /// <summary>
        /// Outlets are fetched for the sourcing type chosen by ItemType. Live stock is then checked
        /// one outlet at a time, each call awaited in turn. Rows are added to the existing
        /// OutletSelectionView list, so running this twice on the same instance repeats every
        /// outlet.
        /// </summary>
        private async Task<OperationResult<List<OutletSelectionView>>> SelectSalesOrder(System.Threading.CancellationToken token)
        {
            var operationResult = new OperationResult<List<OutletSelectionView>>();

            try
            {
                //Check the Sourcing Type by the Item Type, if RL or LL go with Lens Source Setting
                //otherwise go with Job Optical Source

                var optResult = await new DomainHelper.DataEngine.DataAccess.OutletRepositryAccess().GetOutletByTypeAsync(!SalesOrderDetail.ItemType.Equals("RL", StringComparison.OrdinalIgnoreCase) && !SalesOrderDetail.ItemType.Equals("LL", StringComparison.OrdinalIgnoreCase) ? SalesOrderDetail.JobSourcing?.OpticalSource.GetDescription()?.ToUpper() : SalesOrderDetail.LensSourcing?.LensSource.GetDescription()?.ToUpper(), Content?.Model?.Model?.Model?.SyncHelper?.SyncEngine, token);

                // If optResult or its Result is null, the foreach throws. A failed stock check for
                // any single outlet also ends the loop. In both cases the whole fetch goes to the
                // catch below and no partial list is returned.
                foreach (var outlet in optResult?.Result)
                {
                    var res = await new DomainHelper.BusinessEngine.DataAccess.LiveStockCheckAccess().GetLiveStockAsync(outlet.Domain, SalesOrderDetail.ItemCode,Content?.Model?.Model?.Model?.SyncHelper?.SyncEngine, token);
                    // Every row starts unselected. Preselecting the outlet already assigned
                    // happens later, in LoadOutletViewSuccess.
                    OutletSelectionView.Add(new OutletSelectionView { OutletName = outlet.Name, OutletId = outlet.Id, CurrentStockLevel =res.Result,IsSelected=false,Outlet=outlet });
                }
                operationResult.Result = OutletSelectionView;
            }
            catch (Exception exception)
            {
                // The error is wrapped with ErrorCode.FailedToFetchOutletDetails and returned on
                // the result instead of being rethrown, so LoadOutletViewSuccess can show it.
                var internalException=ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.Common,
                    ErrorCode.FailedToFetchOutletDetails);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }
            return operationResult;

        }

        private void LoadOutletViewSuccess(OperationResult<List<OutletSelectionView>> operationResult)
        {
             // The dialog opens only for a result that is non-null, has no error and contains at
             // least one outlet. An empty list falls to the final branch and its generic alert.
             if (operationResult?.Result != null && !operationResult.HasError && operationResult.Result.Count() > 0)
            {
                OutletSelectionView = operationResult.Result;
                var model = new Evvevo.POS.Platform.CommonClient.View.JobOrderStockLookup(this);
                // Checks the row for the outlet already stored on the detail line, so reopening
                // the dialog shows the earlier choice. If that outlet is no longer listed, nothing
                // is checked.
                if(OutletSelectionView.Any(i=>i.OutletId==SalesOrderDetail.SourcingOutLetId))
                {
                    OutletSelectionView.FirstOrDefault(i => i.OutletId == SalesOrderDetail.SourcingOutLetId).IsSelected = true;
                }
                // Opens a fixed 550 by 490, non-resizable dialog. The detail line is changed only
                // when the dialog returns OK.
                if (ShowWindowHelper.ShowDialog(Resources.Stock_Look_Up, model, 550, 490, 550, 490, resizeMode: System.Windows.ResizeMode.NoResize) == DialogResult.OK)
                {

                    // When several rows are checked, the first checked row in list order supplies
                    // the id, name and Outlet. CanValidate has already ensured at least one row is
                    // checked. UpdateSourcing is called after all three assignments so it sees the
                    // new values.
                    SalesOrderDetail.SourcingOutLetId = OutletSelectionView.FirstOrDefault(i => i.IsSelected).OutletId;
                    SalesOrderDetail.SourcingContent = OutletSelectionView.FirstOrDefault(i => i.IsSelected).OutletName;
                    SalesOrderDetail.Outlet = OutletSelectionView.FirstOrDefault(i => i.IsSelected).Outlet;
                    Content.UpdateSourcing();
                }

            }
             else if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
             {
                 ClientException.ShowError(operationResult.InternalException);
             }
             else
            {
                AlertHelper.ErrorFetchingSalesOrders();
            }
        }
    }

/// <summary>
/// One row of the stock lookup grid, pairing an outlet with its live stock level and its selection
/// flag. None of its properties raise change notifications.
/// </summary>
public class OutletSelectionView
{
    private string outletName;
    private int outletId;
    private double currentStockLevel;

    public bool IsSelected { get; set; }
    public Outlet Outlet { get; set; }

    public string OutletName
    {
        get { return outletName; }
        set { outletName = value; }
    }

    public int OutletId
    {
        get { return outletId; }
        set { outletId = value; }
    }

    public double CurrentStockLevel
    {
        get { return currentStockLevel; }
        set { currentStockLevel = value; }
    }
}
}
