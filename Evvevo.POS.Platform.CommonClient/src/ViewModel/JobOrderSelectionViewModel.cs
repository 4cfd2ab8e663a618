/*
 * Turns the rows of a sales order into job orders on a selection screen. ToInitializeModel groups
 * the order's details by RowId into grid rows, gives each frame or lens detail a default job or
 * lens source and a default LAB outlet, and looks up the customer and the salesman. The submit
 * command runs ToSubmitSaleOrderProcess off the UI thread over the checked rows. For each row it
 * checks the sourcing, builds a stock transfer when a Warehouse job source is present, stores the
 * row's prescription in SalesOrder.PrescriptionMasters, then builds and posts the job order and
 * marks the row completed; SaleOrderSubmitSuccess then prints and reloads. The print command only
 * refreshes the prescription masters before exporting, and both commands depend on
 * ToInitializeModel having filled SalesOrderDetails and JobOrderBuilder.
 */
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Registration.ViewModel;
using Evvevo.POS.Platform.Sales.Helpers;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Wraps a JobOrderViewModel as Model; the chains Model.Model and Model.Model.Model reach the
    /// cart segment, bill grid, search view model, registration data, session and sync engine used
    /// throughout.
    /// </summary>
    public class JobOrderSelectionViewModel : ViewModelBase<JobOrderViewModel>
    {
        /// <summary>
        /// Grid rows, one per distinct RowId of SalesOrder.SalesOrderDetails. Each row's
        /// CheckStatus decides whether submit handles it.
        /// </summary>
        private ObservableCollection<SalesOrderGridView> salesOrderDetails;
        private SalesOrderGridView selectedSalesOrderDetail;
        private ICommand loadSaleCartCommand;
        private ICommand printSaleCartCommand;
        private ICommand loadOutlet;
        private ICommand checkCommand;
        private ICommand jobSourcingSelectionCommand;
        private ICommand lensSourcingSelectionCommand;
        /// <summary>
        /// True while at least one grid row is not completed, as set by ToInitializeModel.
        /// </summary>
        private bool isSubmitEnabled;

        // For only print option during completed job order
        private Visibility isPrintEnabled = Visibility.Collapsed;

        /// <summary>
        /// Initializes a new instance of the <see cref="JobOrderSelectionViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="salesOrder">The sales order.</param>
        public JobOrderSelectionViewModel(JobOrderViewModel model, SalesOrder salesOrder) : base(model)
        {
            SalesOrder = salesOrder;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is submit enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is submit enabled; otherwise, <c>false</c>.</value>
        public bool IsSubmitEnabled
        {
            get
            {
                return this.isSubmitEnabled;
            }

            set
            {
                this.isSubmitEnabled = value;
                this.OnPropertyChanged(nameof(IsSubmitEnabled));
                // IsPrintEnabled is computed from this flag and has no change notice of its own,
                // so it must be raised here too or the print button would not refresh.
                this.OnPropertyChanged(nameof(IsPrintEnabled));
            }
        }

        /// <summary>
        /// Gets or sets the is print enabled.
        /// </summary>
        /// <value>The is print enabled.</value>
        public Visibility IsPrintEnabled
        {
            get
            {
                // Whatever the setter stored is replaced on every read by
                // BoolHelper.ToInverseVisibility of IsSubmitEnabled, so print visibility always
                // follows the submit flag.
                isPrintEnabled = BoolHelper.ToInverseVisibility(IsSubmitEnabled);
                return isPrintEnabled;
            }
            set
            {
                this.isPrintEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the prescription DTLS.
        /// </summary>
        /// <value>The prescription DTLS.</value>
        public List<OptPrescriptionDtl> PrescriptionDtls { get; set; }

        /// <summary>
        /// Gets or sets the job order builder.
        /// </summary>
        /// <value>The job order builder.</value>
        public JobOrderBuilderAccess JobOrderBuilder { get; set; }

        /// <summary>
        /// Gets or sets the job order processor access.
        /// </summary>
        /// <value>The job order processor access.</value>
        public JobOrderProcessorAccess JobOrderProcessorAccess { get; set; }

        /// <summary>
        /// Gets or sets the optical sources.
        /// </summary>
        /// <value>The optical sources.</value>
        public IEnumerable<OpticalSourceSettingsDetail> OpticalSources { get; set; }

        /// <summary>
        /// Gets or sets the lens sources.
        /// </summary>
        /// <value>The lens sources.</value>
        public IEnumerable<LensSourceSettingsDetail> LensSources { get; set; }

        /// <summary>
        /// Gets or sets the name of the customer.
        /// </summary>
        /// <value>The name of the customer.</value>
        public string CustomerName { get; set; }

        /// <summary>
        /// Gets or sets the customer mobile.
        /// </summary>
        /// <value>The customer mobile.</value>
        public string CustomerMobile { get; set; }

        /// <summary>
        /// Gets or sets the sales order.
        /// </summary>
        /// <value>The sales order.</value>
        public SalesOrder SalesOrder { get; set; }

        /// <summary>
        /// Gets the load sale cart command.
        /// </summary>
        /// <value>The load sale cart command.</value>
        public ICommand LoadSaleCartCommand
        {
            get
            {
                // Each command is created on first read and cached, so bindings always get the
                // same instance.
                return this.loadSaleCartCommand ??
                (this.loadSaleCartCommand = new RelayCommand(this.SaleOrderProcess));
            }
        }

        /// <summary>
        /// Gets the print sale cart command.
        /// </summary>
        /// <value>The print sale cart command.</value>
        public ICommand PrintSaleCartCommand
        {
            get
            {
                return this.printSaleCartCommand ??
                (this.printSaleCartCommand = new RelayCommand(this.SaleOrderPrintProcess));
            }
        }

        /// <summary>
        /// Gets the load outlet.
        /// </summary>
        /// <value>The load outlet.</value>
        public ICommand LoadOutlet
        {
            get
            {
                return this.loadOutlet ??
                (this.loadOutlet = new RelayCommand<SalesOrderDetail>(this.SelectOutlet));
            }
        }

        /// <summary>
        /// Gets the check command.
        /// </summary>
        /// <value>The check command.</value>
        public ICommand CheckCommand
        {
            get
            {
                return this.checkCommand ??
                (this.checkCommand = new RelayCommand<SalesOrderDetail>(this.CheckValitation));
            }
        }

        /// <summary>
        /// Gets the job sourcing selection command.
        /// </summary>
        /// <value>The job sourcing selection command.</value>
        public ICommand JobSourcingSelectionCommand
        {
            get
            {
                // Runs after the user changes a detail's job source, resetting its outlet choice.
                return this.jobSourcingSelectionCommand ??
                (this.jobSourcingSelectionCommand = new RelayCommand<SalesOrderDetail>(this.JobSourcingSelection));
            }
        }

        /// <summary>
        /// Gets the lens sourcing selection command.
        /// </summary>
        /// <value>The lens sourcing selection command.</value>
        public ICommand LensSourcingSelectionCommand
        {
            get
            {
                return this.lensSourcingSelectionCommand ??
                (this.lensSourcingSelectionCommand = new RelayCommand<SalesOrderDetail>(this.LensSourcingSelection));
            }
        }

        /// <summary>
        /// Gets or sets the model product details.
        /// </summary>
        /// <value>The model product details.</value>
        public ObservableCollection<SalesOrderGridView> SalesOrderDetails
        {
            get
            {
                return salesOrderDetails;
            }
            set
            {
                salesOrderDetails = value;
                // The whole collection is replaced rather than edited, so this notice is what
                // makes the grid rebind.
                OnPropertyChanged(nameof(SalesOrderDetails));
            }
        }

        /// <summary>
        /// Gets or sets the selected bill item.
        /// </summary>
        /// <value>The selected bill item.</value>
        public SalesOrderGridView SelectedSalesOrderDetail
        {
            get
            {
                return this.selectedSalesOrderDetail;
            }

            set
            {
                this.selectedSalesOrderDetail = value;
                this.OnPropertyChanged(nameof(this.SelectedSalesOrderDetail));
            }
        }

        /// <summary>
        /// Toes the initialize model.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Task.</returns>
        public async Task ToInitializeModel(CancellationToken token)
        {
            // Status, completed flag and visibility come from the first detail of each group only.
            // For example, details with RowId 1, 1 and 2 give two rows, the first holding two
            // details. The prescription is the master with the same RowId, or null. CheckStatus
            // starts true, so every row is selected for submit by default.
            var salesOrderDetailsTmp = SalesOrder.SalesOrderDetails.GroupBy(item => item.RowId, (key, group) => new SalesOrderGridView
            {
                RowId = key,
                CurrentStatus = group.FirstOrDefault().SalesOrderStatusdtl,
                IsCompleted = group.FirstOrDefault().SalesOrderStatusdtl == SalesOrderStaus.Completed,
                IsCompletedVisibility = BoolHelper.ToInverseVisibility(group.FirstOrDefault().SalesOrderStatusdtl == SalesOrderStaus.Completed),
                PrescriptionDtl = this.SalesOrder?.PrescriptionMasters?.FirstOrDefault(i => i.RowId == key),
                SalesOrderDetails = group.ToList(),
                CheckStatus = true
            }).ToList();

            // With no details the flag is left as it was. With one completed row and one open row,
            // Any finds the open one and submit is enabled.
            if (salesOrderDetailsTmp.Count > 0)
            {
                IsSubmitEnabled = salesOrderDetailsTmp.Any(i => !i.IsCompleted);
            }

            // The first entry of each list becomes the default source below; an empty list leaves
            // JobSourcing or LensSourcing null.
            this.OpticalSources = this.Model.OpticalSources;
            this.LensSources = this.Model.LensSources;

            // The LAB outlets are fetched once and shared by all lens details. The test reads
            // Model.Model.Model.SyncHelper without null checks, so that chain must already be set.
            var outLets = this.Model.Model.Model.SyncHelper.SyncEngine == null ?
               await new OutletRepositryAccess().GetOutletByTypeAsync("LAB", null, token) :
               await new OutletRepositryAccess().GetOutletByTypeAsync("LAB", this.Model?.Model?.Model?.SyncHelper?.SyncEngine, token);

            foreach (var salesOrderitem in salesOrderDetailsTmp)
            {
                foreach (var item in salesOrderitem.SalesOrderDetails)
                {
                    string itemtype = item.ItemType;
                    // One product lookup per detail. When it succeeds, the product's
                    // PreparationStatus replaces ItemType for the "Own Lens" test and for
                    // LensType; otherwise ItemType is used.
                    var product = await new ProductRepositry().GetProuctByIdAsync(item.ItemCode, this.Model.Model.Model.SyncHelper.SyncEngine, token);
                    if (product != null && product.HasError == false && product.Result != null)
                    {
                        itemtype = product.Result.PreparationStatus;
                    }

                    // Frames ("F"), own-lens items and details with an empty ItemType get the
                    // first optical source. Source selection stays enabled unless that source is
                    // IAmSending. For example, ItemType "F" with PreparationStatus "Own Lens" gets
                    // LensType "N"; a plain frame keeps "F".
                    if (item.ItemType.Equals("F", StringComparison.OrdinalIgnoreCase) || itemtype.Equals("Own Lens", StringComparison.OrdinalIgnoreCase) || item.ItemType.Equals("", StringComparison.OrdinalIgnoreCase))
                    {
                        item.JobSourcing = this.OpticalSources.FirstOrDefault();
                        item.IsEnableSourceSelection = !(item.JobSourcing != null && item.JobSourcing.OpticalSource == OpticalSource.IAmSending);
                        item.SourcingOutLetId = 0;
                        item.LensType = itemtype.Equals("Own Lens", StringComparison.OrdinalIgnoreCase) ? "N" : item.ItemType;
                        item.SourcingContent = "Choose from source";
                    }
                    else if (item.ItemType.Equals("RL", StringComparison.OrdinalIgnoreCase) || item.ItemType.Equals("LL", StringComparison.OrdinalIgnoreCase))
                    {
                        // Right and left lens details ("RL", "LL") get the first lens source, with
                        // selection enabled only when a source exists and it is not Direct.
                        // Details of any other ItemType get no sourcing defaults.
                        item.LensSourcing = this.LensSources.FirstOrDefault();
                        item.IsEnableSourceSelection = (item != null && item.LensSourcing != null && item.LensSourcing.LensSource != LensSource.Direct);
                        // An open lens defaults to the first LAB outlet when any were found. A
                        // completed lens, or an empty result, gets outlet 0 and the placeholder
                        // text.
                        if (item.SalesOrderStatusdtl != SalesOrderStaus.Completed && outLets?.Result != null && outLets.Result.Count() > 0)
                        {
                            item.SourcingOutLetId = outLets.Result.FirstOrDefault().Id;
                            item.SourcingContent = outLets.Result.FirstOrDefault().Name;
                            item.Outlet = outLets.Result.FirstOrDefault();
                        }
                        else
                        {
                            item.SourcingOutLetId = 0;
                            item.SourcingContent = "Choose from source";
                        }

                        item.LensType = item.ItemType;
                    }
                }
            }

            // Built only after every default is filled, so the grid binds once to finished rows.
            SalesOrderDetails = new ObservableCollection<SalesOrderGridView>(salesOrderDetailsTmp);

            // A CustCode of zero or below skips the lookup. A failed lookup leaves Customers,
            // CustomerName and CustomerMobile as they were.
            if (SalesOrder.CustCode > 0)
            {
                var customer = await new CustomerBuildHelperAccess().GetLiveCustomerByIdAsync(SalesOrder.CustCode, this.Model.Model.Model.SyncHelper.SyncEngine, token);
                Customer customerTmp = customer?.Result;

                if (customer?.Result != null)
                {
                    SalesOrder.Customers = customerTmp.ToSalesOrderCustomer();
                    CustomerName = customerTmp?.Name;
                    CustomerMobile = customerTmp?.Mobile;
                }
            }

            // Same pattern for the salesman: only a positive RepCode with a found record sets
            // SalesManName.
            if (SalesOrder.RepCode > 0)
            {
                var salesMan = await new SalesManRepositryAccess().GetSalesManByIdAsync(SalesOrder.RepCode, this.Model.Model.Model.SyncHelper.SyncEngine, token);
                SalesMan salesManTmp = salesMan?.Result;

                if (salesMan?.Result != null)
                {
                    SalesOrder.SalesManName = salesManTmp.Name;
                }
            }

            // Created last. ToSubmitSaleOrderProcess reads JobOrderBuilder, so this method must
            // finish before submit runs.
            JobOrderBuilder = new JobOrderBuilderAccess();
            JobOrderProcessorAccess = new JobOrderProcessorAccess();
        }

        /// <summary>
        /// Tabs the check valitation.
        /// </summary>
        public async void TabCheckValitation()
        {
            // Nothing happens when no row is selected.
            if (SelectedSalesOrderDetail == null)
            {
                return;
            }

            // Both branches leave CheckStatus false, so this always unchecks the selected row and
            // then refreshes the grid through a change on SalesOrderDetails.
            if (SelectedSalesOrderDetail.CheckStatus)
            {
                SelectedSalesOrderDetail.CheckStatus = false;
                this.OnPropertyChanged(nameof(SalesOrderDetails));
            }
            else if (!SelectedSalesOrderDetail.CheckStatus)
            {
                SelectedSalesOrderDetail.CheckStatus = false;
                this.OnPropertyChanged(nameof(SalesOrderDetails));
                return;
            }
        }

        /// <summary>
        /// Sales the order process.
        /// </summary>
        public async void SaleOrderProcess()
        {
            // The work delegate runs ToSubmitSaleOrderProcess on a pool thread through Task.Run.
            // ShowWindowHelper.ShowError is passed as the error handler, and
            // SaleOrderSubmitSuccess receives the OperationResult.
            this.IsBusy = false;
            try
            {
                // ExecuteAsync is not awaited, so the catch below sees only exceptions thrown
                // before that call returns.
                this.ExecuteAsync(async (token) => await Task.Run(() => this.ToSubmitSaleOrderProcess(token)), null, ShowWindowHelper.ShowError, null, this.SaleOrderSubmitSuccess, true, true, "SaleOrderProcess...");
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }

        /// <summary>
        /// Assigns the print properties.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Task.</returns>
        public async Task<OperationResult<bool>> AssignPrintProperties(CancellationToken token)
        {
            // Result starts false and becomes true only when grid rows and prescription details
            // both exist. The prescriptions are fetched by the customer code as a string (CustCode
            // 42 gives "42"), using CancellationToken.None, so cancelling does not stop this
            // fetch.
            OperationResult<bool> operationResult = new OperationResult<bool>() { Result = false };
            var prescriptionResult = await new PrescriptionProcessorAccess().GetPrescriptionListAsync(SalesOrder.CustCode.ToString(), CancellationToken.None);

            // A failed or empty fetch keeps any PrescriptionDtls loaded earlier.
            if (prescriptionResult != null && !prescriptionResult.HasError && prescriptionResult.Result.Count > 0)
            {
                PrescriptionDtls = prescriptionResult.Result;
            }

            // Each row with a prescription master gets a fresh copy in
            // SalesOrder.PrescriptionMasters, with empty lens strings filled from
            // PrescriptionDtls, so the export has lens data to print.
            if (this.SalesOrderDetails != null && this.SalesOrderDetails.Count > 0 && this.PrescriptionDtls != null && this.PrescriptionDtls.Count > 0)
            {
                foreach (var salesOrderitem in SalesOrderDetails)
                {
                    if (salesOrderitem.PrescriptionDtl != null)
                    {
                        this.AssignPrescriptionMaster(salesOrderitem.PrescriptionDtl, salesOrderitem.RowId);
                    }
                }

                // True even when no row carried a prescription, as long as both lists were
                // non-empty.
                operationResult.Result = true;
            }

            return operationResult;
        }

        /// <summary>
        /// Sales the order print process.
        /// </summary>
        public async void SaleOrderPrintProcess()
        {
            // Same pattern as SaleOrderProcess, but runs AssignPrintProperties and passes its
            // result to JobOrderPrint.
            this.IsBusy = false;
            try
            {
                this.ExecuteAsync(async (token) => await Task.Run(() => this.AssignPrintProperties(token)), null, ShowWindowHelper.ShowError, null, this.JobOrderPrint, true, true, "Generating print data...");
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }

        /// <summary>
        /// Selects the outlet.
        /// </summary>
        /// <param name="salesOrderDetail">The sales order detail.</param>
        public async void SelectOutlet(SalesOrderDetail salesOrderDetail)
        {
            try
            {
                // The lookup view model receives this view model and the detail, then shows the
                // outlet selection.
                JobOrderStockLookupViewModel jobOrderStockLookupViewModel = new JobOrderStockLookupViewModel(this, salesOrderDetail);
                jobOrderStockLookupViewModel.GetOutletSelection();
            }
            catch (Exception ex)
            {
                ex.Equals(MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Updates the sourcing.
        /// </summary>
        public void UpdateSourcing()
        {
            // JobSourcingSelection and LensSourcingSelection call this after resetting a detail,
            // so bound views re-read the rows.
            OnPropertyChanged(nameof(SalesOrderDetails));
        }

        /// <summary>
        /// To the submit sale order process.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Task.</returns>
        private async Task<OperationResult<bool>> ToSubmitSaleOrderProcess(CancellationToken token)
        {
            // Only checked rows are processed. Prescription details are reloaded first, so that
            // AssignPrescriptionMaster can build missing lens strings.
            OperationResult<bool> operationResult = new OperationResult<bool>();
            List<SalesOrderGridView> salesOrderGridViewsTmp = SalesOrderDetails?.Where(i => i.CheckStatus == true)?.ToList();
            operationResult = new OperationResult<bool>();
            var prescriptionResult = await new PrescriptionProcessorAccess().GetPrescriptionListAsync(SalesOrder?.CustCode.ToString(), CancellationToken.None);
            if (prescriptionResult != null && !prescriptionResult.HasError && prescriptionResult.Result.Count > 0)
            {
                PrescriptionDtls = prescriptionResult.Result;
            }

            // With no checked row, an error result is returned and nothing is posted. Each later
            // failure also returns at once, and rows handled earlier in the loop stay posted and
            // marked completed.
            if (salesOrderGridViewsTmp == null || salesOrderGridViewsTmp.Count == 0)
            {
                var exceptionTmp = operationResult?.InternalException?.InnerException ?? ExceptionHelper.CustomException("Please check at least one item!");
                operationResult.InternalException = ExceptionHandler.Exception(exceptionTmp, exceptionTmp.Message, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.InvalidPhoneNumber, ExceptionType.ERROR, false, false, false, false, false);
                operationResult.Result = false;
                return operationResult;
            }

            foreach (var item in salesOrderGridViewsTmp)
            {
                // Stays empty unless the stock transfer builder returns a string; it is passed to
                // GetJobOrderBuilderAsync as the row's item type.
                var itemType = string.Empty;

                // A frame detail with no job source stops the whole submit at this row.
                if (item.SalesOrderDetails.Any(i => i.JobSourcing == null && i.ItemType.Equals("F", StringComparison.OrdinalIgnoreCase)))
                {
                    var exceptionTmp = operationResult?.InternalException?.InnerException ?? ExceptionHelper.CustomException("Please select Job sourcing type!");
                    operationResult.InternalException = ExceptionHandler.Exception(exceptionTmp, exceptionTmp.Message, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.InvalidPhoneNumber, ExceptionType.ERROR, false, false, false, false, false);
                    operationResult.Result = false;
                    return operationResult;
                }

                // Rows with at least one Warehouse job source come here. Rows whose job sources
                // are Outlet with no Warehouse are refused in the else branch.
                if (item.SalesOrderDetails.Any(i => i?.JobSourcing?.OpticalSource == OpticalSource.Warehouse))
                {
                    // A detail here is Internal, so the All-External test fails for a group of
                    // one detail, which is refused. A group of several details, such as a frame
                    // with its lenses, goes on to the stock transfer branch below.
                    if (item.SalesOrderDetails.Count == 1 && (!item.SalesOrderDetails.All(i => i?.JobSourcing?.OpticalSource == OpticalSource.Outlet) || item.SalesOrderDetails.Any(i => i?.LensSourcing?.LensSource != LensSource.Direct)))
                    {
                        var exceptionTmp = operationResult?.InternalException?.InnerException ?? ExceptionHelper.CustomException("Invalid lab sourcing selection!");
                        operationResult.InternalException = ExceptionHandler.Exception(exceptionTmp, exceptionTmp.Message, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.InvalidPhoneNumber, ExceptionType.ERROR, false, false, false, false, false);
                        operationResult.Result = false;
                        return operationResult;
                    }
                    else
                    {
                        // The cart segment is replaced by a new one with a fresh Guid and the same
                        // cart type, and sub-sales elements are rebuilt for it, so the stock
                        // transfer below works on a new segment.
                        CartType cartType = this.Model.Model.CartSegment.CartType;
                        this.Model.Model.CartSegment = new CartSegment(Guid.NewGuid());
                        this.Model.Model.CartSegment.CartType = cartType;
                        // saleProducts is a lazy query over the Outlet-sourced details; the first
                        // of them supplies the outlet used for the GST check.
                        var saleProducts = item.SalesOrderDetails.Where(i => i?.JobSourcing?.OpticalSource == OpticalSource.Outlet);
                        var outletTmp = item.SalesOrderDetails.FirstOrDefault(i => i?.JobSourcing?.OpticalSource == OpticalSource.Outlet);

                        this.Model.Model.CreateSubSalesElements(this.Model.Model.CartSegment.CartType);

                        List<Product> productList = new List<Product>();

                        // The live stock register of a segment keyed by SalesOrder.ClientUID is
                        // cleared only when Outlet-sourced details exist; ClientUID must be Guid
                        // text or the Guid constructor throws. The clear result is not checked.
                        if (saleProducts != null && saleProducts.Count() > 0)
                        {
                            CartSegment cartSegment = new CartSegment(new Guid(this.SalesOrder.ClientUID));
                            var clearResult = await new StockServiceAccess().LiveStockRegisterDirectClearAsync(cartSegment, Model.Model.Model.SyncHelper.SyncEngine, token);
                        }

                        foreach (var saleProduct in saleProducts)
                        {
                            // Each Outlet-sourced detail is loaded from the repository, replaced
                            // by the bill grid's live product when one is returned, and filled
                            // from the detail by BuildProduct.
                            var product = await new ProductRepositry().GetProuctByIdAsync(saleProduct.ItemCode, this.Model.Model.Model.SyncHelper.SyncEngine, token);

                            if (product != null && !product.HasError && product.Result != null)
                            {
                                var productEntity = await this.Model.Model.BillGridViewModel.GetLiveProduct(product.Result, false, token);
                                var tmpProduct = productEntity?.Result ?? product.Result;
                                await this.BuildProduct(tmpProduct, saleProduct);
                                // The same GST number as the organization marks the product
                                // GST-exempt. Any other number leaves the product taxed and marks
                                // the segment external with the outlet's state code.
                                if (outletTmp != null && outletTmp.Outlet.GstNo == AppSettings.WebReporter.ConfigurationFactory.Organization.GstNo)
                                {
                                    tmpProduct.IsGstExempted = true;
                                }
                                else if (outletTmp != null && AppSettings.WebReporter.ConfigurationFactory.Organization.GstNo != outletTmp.Outlet.GstNo)
                                {
                                    this.Model.Model.CartSegment.IsExternalStateCode = true;
                                    this.Model.Model.CartSegment.ExternalStateCode = outletTmp.Outlet.StateCode;
                                }

                                // Only TaxName is set here; no tax amount is computed.
                                await this.TaxCalculation(tmpProduct, this.Model.Model.Model.SyncHelper.SyncEngine, token);

                                // Ties the product back to its detail by Slno, the same value
                                // BuildProduct set.
                                tmpProduct.RowId = saleProduct.Slno;
                                productList.Add(tmpProduct);
                            }
                        }

                        // Offers are applied to the collected list, which may be empty when every
                        // lookup failed.
                        this.Model.Model.BillGridViewModel.OfferCalculationResult(productList);
                        Outlet outletLabTmp = outletTmp?.Outlet;
                        // Only details with a lens sourcing are tested; a frame has none.
                        // When all lenses are Direct, the first LAB outlet replaces the outlet
                        // taken from the external item, and that item's outlet is kept only if no
                        // LAB outlet is found.
                        if (item.SalesOrderDetails.All(i => i.LensSourcing == null || i.LensSourcing.LensSource == LensSource.Direct))
                        {
                            var outLets = this.Model.Model.Model.SyncHelper.SyncEngine == null ?
                            await new OutletRepositryAccess().GetOutletByTypeAsync("LAB", null, token) :
                            await new OutletRepositryAccess().GetOutletByTypeAsync("LAB", this.Model?.Model?.Model?.SyncHelper?.SyncEngine, token);

                            outletLabTmp = outLets?.Result?.FirstOrDefault() ?? outletLabTmp;
                        }

                        // Built from the sales order, the bill grid's items, the new segment,
                        // registration data, the active session cast with as (null if it is
                        // another type) and the chosen outlet. Its string Result becomes the row's
                        // item type.
                        var stockTransferBuilder = await new StockTransferBuilderAccess().GetStockTransferBuilderAsync(this.SalesOrder, this.Model.Model.BillGridViewModel.ModelBillItem, this.Model.Model.CartSegment, this.Model.Model.Model.RegistrationData, this.Model.Model.Model.SessionLibrary.ActiveSession as Evvevo.POS.CoreHelper.DataBase.Models.Session, outletLabTmp, token);
                        if (stockTransferBuilder != null && stockTransferBuilder.Result != null)
                        {
                            itemType = stockTransferBuilder.Result;
                        }
                    }
                }
                else if (item.SalesOrderDetails.Any(i => i?.JobSourcing?.OpticalSource == OpticalSource.Outlet))
                {
                    // Outlet job sources without a Warehouse source are refused for the whole
                    // submit.
                    var exceptionTmp = operationResult?.InternalException?.InnerException ?? ExceptionHelper.CustomException("Invalid lab sourcing selection!");
                    operationResult.InternalException = ExceptionHandler.Exception(exceptionTmp, exceptionTmp.Message, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.InvalidPhoneNumber, ExceptionType.ERROR, false, false, false, false, false);
                    operationResult.Result = false;
                    return operationResult;
                }

                // The prescription is added to SalesOrder.PrescriptionMasters before building.
                // Any earlier master for the row is replaced.
                if (item.PrescriptionDtl != null)
                {
                    // Must run before the builder, which reads the sales order's masters.
                    this.AssignPrescriptionMaster(item.PrescriptionDtl, item.RowId);
                }

                // The builder gets every detail of the row, not only the Outlet-sourced ones.
                OperationResult<List<JobOrder>> jobOrder = await this.JobOrderBuilder.GetJobOrderBuilderAsync(this.SalesOrder, item.SalesOrderDetails, item.PrescriptionDtl, item.RowId, itemType, token);

                if (jobOrder == null || jobOrder.HasError || jobOrder.Result == null)
                {
                    var exceptionTmp = operationResult?.InternalException?.InnerException ?? ExceptionHelper.CustomException("There is an issue in job order builder. Please try again!");
                    operationResult.InternalException = ExceptionHandler.Exception(exceptionTmp, exceptionTmp.Message, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.InvalidPhoneNumber, ExceptionType.ERROR, false, false, false, false, false);
                    operationResult.Result = false;
                    return operationResult;
                }

                // Posted through a new processor instance, not the JobOrderProcessorAccess
                // property.
                OperationResult<string> result = await new JobOrderProcessorAccess().PostJobOrderAsync(jobOrder.Result, this.Model.Model.Model.SyncHelper.SyncEngine, token);

                if (result == null || result.HasError)
                {
                    var exceptionTmp = operationResult?.InternalException?.InnerException ?? ExceptionHelper.CustomException("There is an issue in job order builder. Please try again!");
                    operationResult.InternalException = ExceptionHandler.Exception(exceptionTmp, exceptionTmp.Message, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.InvalidPhoneNumber, ExceptionType.ERROR, false, false, false, false, false);
                    operationResult.Result = false;
                    return operationResult;
                }

                // The posted result is converted to the job order number and stamped on every job
                // order; for example "1057" gives 1057, while non-numeric text makes
                // Convert.ToInt32 throw. SalesOrder.JobOrderDetails is overwritten per row, so
                // after several rows it holds the last row's job orders.
                var jobOrderDetail = jobOrder.Result ?? new List<JobOrder>();
                if (jobOrderDetail.Count > 0)
                {
                    foreach (var i in jobOrderDetail)
                    {
                        i.JobOrderNo = Convert.ToInt32(result.Result);
                    }

                    this.SalesOrder.JobOrderDetails = jobOrderDetail;
                }

                // The row is unchecked and shown as completed, so a repeat submit skips it.
                item.CheckStatus = false;
                item.IsCompleted = true;
                item.IsCompletedVisibility = BoolHelper.ToInverseVisibility(item.IsCompleted);
                item.CurrentStatus = SalesOrderStaus.Completed;
            }

            // Reached only after every checked row was posted.
            operationResult.Result = true;

            return operationResult;
        }

        /// <summary>
        /// Assigns the prescription master.
        /// </summary>
        /// <param name="prescriptionMaster">The prescription master.</param>
        /// <param name="rowNo">The row no.</param>
        private void AssignPrescriptionMaster(OptPrescriptionMaster prescriptionMaster, int rowNo)
        {
            // The list is recreated only when it is null or empty. Masters of other rows are kept,
            // and any master already held for this row is replaced by the new one.
            if (this.SalesOrder.PrescriptionMasters == null || this.SalesOrder.PrescriptionMasters?.Count == 0)
            {
                this.SalesOrder.PrescriptionMasters = new List<OptPrescriptionMaster>();
            }

            // A copy is made so the caller's master is not changed. LeftLens and RightLens are
            // kept when non-empty; otherwise they are built from PrescriptionDtls, with 1 meaning
            // left and 2 meaning right.
            var presMaster = new OptPrescriptionMaster
            {
                RowId = rowNo,
                PrescriptionId = prescriptionMaster.PrescriptionId,
                DoctorCode = prescriptionMaster.DoctorCode,
                OrderNo = prescriptionMaster.OrderNo,
                PrescriptionDate = prescriptionMaster.PrescriptionDate,
                DueDate = prescriptionMaster.DueDate,
                PrescriptionName = prescriptionMaster.PrescriptionName,
                DoctorInfo = prescriptionMaster.DoctorInfo
            };

            presMaster.LeftLens = string.IsNullOrEmpty(prescriptionMaster.LeftLens) ? GetLensString(prescriptionMaster.PrescriptionId, 1) : prescriptionMaster.LeftLens;
            presMaster.RightLens = string.IsNullOrEmpty(prescriptionMaster.RightLens) ? GetLensString(prescriptionMaster.PrescriptionId, 2) : prescriptionMaster.RightLens;

            // ToList takes a snapshot first, because removing from the list while enumerating the
            // Where query would throw.
            var existingMasters = this.SalesOrder.PrescriptionMasters.Where(i => i.RowId == rowNo).ToList();
            foreach (var existingMaster in existingMasters)
            {
                this.SalesOrder.PrescriptionMasters.Remove(existingMaster);
            }

            this.SalesOrder.PrescriptionMasters.Add(presMaster);
        }

        /// <summary>
        /// Gets the lens string.
        /// </summary>
        /// <param name="prescriptionId">The prescription id.</param>
        /// <param name="lensType">Type of the lens.</param>
        /// <returns>System.String.</returns>
        private string GetLensString(int prescriptionId, int lensType)
        {
            // When PrescriptionDtls is not loaded, an empty string is returned. When an id matches but no detail exists for
            // that eye, the serializer returns "null".
            if (PrescriptionDtls != null && PrescriptionDtls.Any(i => i.ReferenceNo == prescriptionId))
            {
                // Lens type 1 selects the "LE" detail and any other value the "RE" detail,
                // compared case-insensitively. For example, prescription 7 with LE and RE details
                // returns the LE detail serialized as JSON for the left lens.
                if (lensType == 1)
                {
                    return JsonConvert.SerializeObject(PrescriptionDtls.FirstOrDefault(i => i.ReferenceNo == prescriptionId && i.Lenses.Equals("LE", StringComparison.OrdinalIgnoreCase)));
                }
                else
                {
                    return JsonConvert.SerializeObject(PrescriptionDtls.FirstOrDefault(i => i.ReferenceNo == prescriptionId && i.Lenses.Equals("RE", StringComparison.OrdinalIgnoreCase)));
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds the product.
        /// </summary>
        /// <param name="temp">The temporary.</param>
        /// <param name="saleProduct">The sale product.</param>
        /// <returns>Task.</returns>
        private async Task BuildProduct(Product temp, SalesOrderDetail saleProduct)
        {
            // A null detail leaves the product unchanged. Price starts at Cost, and a free detail
            // gets EditedPrice 0, a price-edit flag and OfferType.Free.
            if (saleProduct != null)
            {
                temp.RowId = saleProduct.Slno;
                temp.Price = temp.Cost;
                temp.ItemBillDiscountPercentage = saleProduct.DiscountPercentage;
                temp.ItemBillDiscountAmount = saleProduct.DiscountAmount;
                temp.Quantity = saleProduct.Quantity;
                temp.SaleReturnQty = saleProduct.Quantity;
                temp.EditedPrice = saleProduct.Free ? 0 : temp.Price;
                temp.IsPriceEditApplied = saleProduct.Free;
                temp.OfferAppliedType = saleProduct.Free ? OfferType.Free : OfferType.None;
                temp.RepCode = saleProduct.RepCode;

                // The unicode name is marked mapped only when the lookup returns non-empty text.
                var prodUnicode = await this.Model.Model.SearchViewModel.ProductAccess.GetProductUniCodeName(temp.Id, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                if (prodUnicode != null && !prodUnicode.HasError && !string.IsNullOrEmpty(prodUnicode.Result))
                {
                    temp.UnicodeName = prodUnicode.Result;
                    temp.IsUnicodeMapped = true;
                }
                else
                {
                    temp.IsUnicodeMapped = false;
                }

                // A price level name is looked up only for a positive PriceLevelId.
                if (temp.PriceLevelId > 0)
                {
                    var priceLevel = await new PriceLevelAccess().GetPriceLevelByIdAsync(temp.PriceLevelId, this.Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);

                    if (priceLevel != null && !priceLevel.HasError && priceLevel.Result != null)
                    {
                        temp.PriceLevelName = priceLevel.Result.Name;
                    }
                }

                if (temp?.SkuDetails?.Count() > 0)
                {
                    // The SKU matching the detail's SkuId is preferred, falling back to the first
                    // SKU. Its cost then overrides Price and Cost, and EditedPrice becomes
                    // CostWithoutTax unless the item is free. For example, a SKU with Cost 120 and
                    // CostWithoutTax 100 gives Price 120 and EditedPrice 100.
                    var skuDetail = temp.SkuDetails?.FirstOrDefault(i => i.Id == saleProduct.SkuId);

                    if (skuDetail == null)
                    {
                        skuDetail = temp.SkuDetails?.FirstOrDefault();
                    }

                    if (skuDetail != null)
                    {
                        temp.SkuNo = skuDetail.SkuNo;
                        temp.SupplierName = skuDetail.SupplierName;
                        temp.Price = skuDetail.Cost;
                        temp.Mrp = skuDetail.Mrp;
                        temp.Cost = skuDetail.Cost;
                        temp.Stock = skuDetail.StockQuantity;
                        temp.MinSellingPrice = skuDetail.MinSellingPrice;
                        temp.BarCode = skuDetail.BarCode;
                        temp.SkuDetail = skuDetail;
                        temp.CostWithoutTax = skuDetail.CostWithoutTax;
                        temp.EditedPrice = saleProduct.Free ? 0 : skuDetail.CostWithoutTax;
                    }
                }

                if (temp.ProductType.ToUpper(CultureInfo.InvariantCulture) == "SERIALIZED")
                {
                }

                if (temp.ConversionApplicable)
                {
                    // The lookup task is started here and awaited below.
                    var conversionDetails = new ConversionRepositryAccess().GetConversionMappingAsync(temp.Id, this.Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);
                    if (conversionDetails != null)
                    {
                        var conversionDetail = await conversionDetails;
                        if (conversionDetail != null && !conversionDetail.HasError && conversionDetail.Result != null && conversionDetail.Result.Any())
                        {
                            // The list starts with a "None" entry of Id 0, followed by the mapped
                            // conversions. SelectedConversion is set only when ConvCode is
                            // non-zero and matches a ConversionId.
                            temp.ConversionMappings = new List<ConversionMapping>()
                                    {
                                        new ConversionMapping() { Id = 0, Name = "None", Rate = 0 }
                                    };

                            temp.ConversionMappings.AddRange(conversionDetail.Result.Select(i => i.ToModel()));

                            if (saleProduct.ConvCode != 0 && temp.ConversionMappings.Any(i => i.ConversionId == saleProduct.ConvCode))
                            {
                                temp.SelectedConversion = temp.ConversionMappings.FirstOrDefault(i => i.ConversionId == saleProduct.ConvCode);
                            }
                        }
                    }
                }

                // The ten category fields of the detail form the key for the matrix lookup. When a
                // matrix is found, its display string is fetched as well.
                var matrix = new SaleMatrixDetail()
                {
                    Category1 = saleProduct.Catagory1,
                    Category2 = saleProduct.Catagory2,
                    Category3 = saleProduct.Catagory3,
                    Category4 = saleProduct.Catagory4,
                    Category5 = saleProduct.Catagory5,
                    Category6 = saleProduct.Catagory6,
                    Category7 = saleProduct.Catagory7,
                    Category8 = saleProduct.Catagory8,
                    Category9 = saleProduct.Catagory9,
                    Category10 = saleProduct.Catagory10,
                };

                var mod = await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(matrix, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                if (mod != null && !mod.HasError && mod.Result != null)
                {
                    temp.MatrixDetail = mod.Result;
                    var matrixval = await new MatrixRepositryAccess().GetMatrixValueString(temp.MatrixDetail, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                    if (matrixval != null && !matrixval.HasError && matrixval.Result != null)
                    {
                        temp.MatrixDetailValue = matrixval.Result;
                    }
                }
            }
        }

        /// <summary>
        /// Taxes the calculation.
        /// </summary>
        /// <param name="product">The product.</param>
        /// <param name="syncEngine">The synchronize engine.</param>
        /// <param name="token">The token.</param>
        /// <returns>Task.</returns>
        private async Task TaxCalculation(Product product, Platform.SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            TaxCalculatorAccess taxCalculator = new TaxCalculatorAccess();
            // The product's tax is looked up by TaxId, and only its name is copied. The result's
            // error flag is not checked, only a non-null Result.
            var taxResult = await new TaxesRepositoryAccess().GetTaxByIdAsync(product.TaxId, syncEngine, token);

            if (taxResult != null && taxResult.Result != null)
            {
                product.TaxName = taxResult.Result.Name;
            }
        }

        /// <summary>
        /// Sales the order submit success.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void SaleOrderSubmitSuccess(OperationResult<bool> operationResult)
        {
            // The warning path needs HasError together with an InternalException; every other
            // result reaches the success path.
            if (operationResult != null && operationResult.HasError && operationResult.InternalException != null)
            {
                ShowWindowHelper.ShowMessage(Resources.Warning, operationResult.InternalException.Message, System.Windows.MessageBoxImage.Exclamation, System.Windows.MessageBoxButton.OK, "", "", "", false, true, false, false, false);
            }
            else
            {
                ShowWindowHelper.ShowMessage(Resources.Information, "Job order submitted successfully!", System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxButton.OK, "", "", "", false, true, false, false, false);
                // Printing runs before the parent view model reinitializes its sales orders.
                this.JobOrderDirectPrint();
                this.Model.SalesOrderInitializeSyncAlone();
            }
        }

        /// <summary>
        /// Jobs the order direct print.
        /// </summary>
        private void JobOrderDirectPrint()
        {
            // The organization and sales order are handed to the parent before export. The export
            // type is the one whose UniqueName equals the configured DefaultExport, or null if
            // none matches. This call passes true as the second argument, where JobOrderPrint
            // passes false.
            this.SalesOrder.Organization = AppSettings.WebReporter.ConfigurationFactory.Organization;
            Model.Model.SalesOrder = this.SalesOrder;
            ExportOptionViewModel exportOptionViewModel = new ExportOptionViewModel(Model.Model);
            exportOptionViewModel.Export(exportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), true, CartType.SalesOrder, null, false, true, false);
        }

        /// <summary>
        /// Jobs the order print.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private void JobOrderPrint(OperationResult<bool> operationResult)
        {
            // Printing goes ahead only for a non-null result with no error and Result true.
            if (operationResult == null || operationResult.HasError || operationResult.Result == false)
            {
                ShowWindowHelper.ShowMessage(Resources.Error, "Error generating print data for jobOrder!", System.Windows.MessageBoxImage.Error, System.Windows.MessageBoxButton.OK, "", "", "", false, true, false, false, false);
            }
            else
            {
                this.SalesOrder.Organization = AppSettings.WebReporter.ConfigurationFactory.Organization;
                Model.Model.SalesOrder = this.SalesOrder;
                ExportOptionViewModel exportOptionViewModel = new ExportOptionViewModel(Model.Model);
                exportOptionViewModel.Export(exportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, CartType.SalesOrder, null, false, true, false);
            }
        }

        /// <summary>
        /// Checks the valitation.
        /// </summary>
        /// <param name="saleProduct">The sale product.</param>
        private async void CheckValitation(SalesOrderDetail saleProduct)
        {
        }

        /// <summary>
        /// Jobs the sourcing selection.
        /// </summary>
        /// <param name="saleProduct">The sale product.</param>
        private async void JobSourcingSelection(SalesOrderDetail saleProduct)
        {
            try
            {
                // A null detail throws here, and the catch returns without a message. Otherwise
                // selection is enabled unless the source is IAmSending, and the outlet is reset to
                // 0 with the placeholder text.
                saleProduct.IsEnableSourceSelection = !(saleProduct != null && saleProduct.JobSourcing != null && saleProduct.JobSourcing.OpticalSource == OpticalSource.IAmSending);
                saleProduct.SourcingOutLetId = 0;
                saleProduct.SourcingContent = "Choose from source";
                this.UpdateSourcing();
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Lenses the sourcing selection.
        /// </summary>
        /// <param name="saleProduct">The sale product.</param>
        private async void LensSourcingSelection(SalesOrderDetail saleProduct)
        {
            try
            {
                if (saleProduct != null)
                {
                    // Selection stays enabled for any lens source other than Direct. The outlet
                    // chosen earlier is cleared, so the user must pick again.
                    saleProduct.IsEnableSourceSelection = (saleProduct != null && saleProduct.LensSourcing != null && saleProduct.LensSourcing.LensSource != LensSource.Direct);
                    saleProduct.SourcingOutLetId = 0;
                    saleProduct.SourcingContent = "Choose from source";
                    this.UpdateSourcing();
                }
            }
            catch (Exception)
            {
                return;
            }
        }
    }
}
