/*
 * Drives a screen that builds a list of products to reorder. It loads the items suggested by the
 * server into a grid, adds single products found by search or scan, and posts each row's product
 * code and required quantity back to the server. Server calls run on the thread pool through the
 * inherited ExecuteAsync. Each call gets a handler that applies the result to the grid and a
 * second handler that moves focus. The grid data lives only in IndentList, which is always
 * replaced with a new list rather than changed in place, so that every change raises a property
 * notification. Load refuses to run while the grid has rows, and a successful save clears the grid
 * so that a new load can start.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using Evvevo.POS.BusinessAccess;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.CommonClient.Helpers;
    using Evvevo.POS.Platform.CommonClient.View;
    using Evvevo.POS.WPF.Shared.Controls;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using static Evvevo.POS.Core.Settings.AppSettings;

    /// <summary>
    /// Indent View Model.
    /// </summary>
    public class IndentViewModel : ViewModelBase<SalesViewModel>
    {
        /// <summary>
        /// The Full Close Command.
        /// </summary>
        private ICommand fullCloseCommand;

        /// <summary>
        /// The Load Command.
        /// </summary>
        private ICommand loadCommand;

        /// <summary>
        /// The Clear Command.
        /// </summary>
        private ICommand clearCommand;

        /// <summary>
        /// The Grid Focus Command.
        /// </summary>
        private ICommand gridFocusCommand;

        /// <summary>
        /// The Generate Indent Command.
        /// </summary>
        private ICommand generateIndentCommand;

        /// <summary>
        /// The Indent List.
        /// </summary>
        private IEnumerable<IntentGridList> indentList;

        /// <summary>
        /// The Selected Indent Item.
        /// </summary>
        private IntentGridList selectedIndentList;

        /// <summary>
        /// The Is Indent Selected.
        /// </summary>
        private bool isIndentSelected;

        /// <summary>
        /// The Avg Sold Qty Header Name.
        /// </summary>
        private string avgSoldQtyheaderName;

        /// <summary>
        /// Initializes a new instance of the <see cref="IndentViewModel"/> class.
        /// </summary>
        /// <param name="model">The Associate.</param>
        public IndentViewModel(SalesViewModel model)
            : base(model)
        {
            // The header text is built once here from the configured number of days, so a setting
            // of 30 gives "Avg sold Qty in 30 days". Nothing else in this class sets it again.
            this.AvgSoldQtyheaderName = string.Format(CultureInfo.InvariantCulture, "Avg sold Qty in {0} days", AppSettings.WebReporter.ConfigurationFactory.AvgSalesQtyinDays);
            // The list starts empty rather than null because Load, Validtion and the lookup path
            // call Count() or ToList() on it without a null check.
            this.IndentList = new List<IntentGridList>();
            // Created here so that later calls to Focus and OnlyFocus, made after loads and cell
            // edits, always have an instance to use.
            this.SearchViewModel = new IndentProductSearchViewModel(this);
        }

        /// <summary>
        /// Gets or sets the Search View Model.
        /// </summary>
        /// <value>
        /// The Search View Model.
        /// </value>
        public IndentProductSearchViewModel SearchViewModel { get; set; }

        /// <summary>
        /// Gets the FullClose Command.
        /// </summary>
        public ICommand FullCloseCommand => this.fullCloseCommand ??= new RelayCommand(this.RedirectMainPage);

        /// <summary>
        /// Gets the Load Command.
        /// </summary>
        public ICommand LoadCommand => this.loadCommand ??= new RelayCommand(this.Load);

        /// <summary>
        /// Gets the Clear Command.
        /// </summary>
        public ICommand ClearCommand => this.clearCommand ??= new RelayCommand(this.Clear);

        /// <summary>
        /// Gets the Generate Indent Command.
        /// </summary>
        public ICommand GenerateIndentCommand => this.generateIndentCommand ??= new RelayCommand(this.GenerateIndent);

        /// <summary>
        /// Gets the Grid Focus Command.
        /// </summary>
        public ICommand GridFocusCommand => this.gridFocusCommand ??= new RelayCommand(this.GridFocus);

        /// <summary>
        /// Gets or sets the Indent List.
        /// </summary>
        /// <value>
        /// The Indent List.
        /// </value>
        public IEnumerable<IntentGridList> IndentList
        {
            get
            {
                return this.indentList;
            }

            set
            {
                // The property only notifies when it is assigned, so callers copy the rows into a
                // new list, change the copy and assign it back. Adding to the existing list would
                // not refresh the grid.
                this.indentList = value;
                this.OnPropertyChanged(nameof(this.IndentList));
            }
        }

        /// <summary>
        /// Gets or sets the Avg Sold Qty Header Name.
        /// </summary>
        /// <value>
        /// The Avg Sold Qty Header Name.
        /// </value>
        public string AvgSoldQtyheaderName
        {
            get
            {
                return this.avgSoldQtyheaderName;
            }

            set
            {
                this.avgSoldQtyheaderName = value;
                this.OnPropertyChanged(nameof(this.AvgSoldQtyheaderName));
            }
        }

        /// <summary>
        /// A field-by-field copy of the selected row, made by ToModel. It is refreshed whenever the
        /// selection changes and again on each cell edit.
        /// </summary>
        public IntentGridList ClonedSelectedIndentList { get; set; }

        /// <summary>
        /// Holds the same object as SelectedIndentList, not a copy, so edits made through the grid
        /// show up here too.
        /// </summary>
        public IntentGridList ModelSelectedIndentList { get; set; }

        /// <summary>
        /// Gets or sets the Selected Indent Item.
        /// </summary>
        /// <value>
        /// The Selected Indent Item
        /// </value>
        public IntentGridList SelectedIndentList
        {
            get
            {
                return this.selectedIndentList;
            }

            set
            {
                this.selectedIndentList = value;
                // ToModel returns null for null, so clearing the selection also clears the clone.
                this.ClonedSelectedIndentList = this.ToModel(this.selectedIndentList);
                this.ModelSelectedIndentList = this.selectedIndentList;
                this.OnPropertyChanged(nameof(this.SelectedIndentList));
                // Runs after the notification and moves keyboard focus to the grid only when the
                // list has rows and a row is selected.
                this.GridSelectionProgress();
            }
        }

        /// <summary>
        /// Gets or sets the Item is selected.
        /// </summary>
        /// <value>
        /// The Item Selected boolean value.
        /// </value>
        public bool IsIndentSelected
        {
            get
            {
                return this.isIndentSelected;
            }

            set
            {
                this.isIndentSelected = value;
                // Setting false clears the selection through the SelectedIndentList setter, which
                // also nulls both copies. Setting true leaves the current selection as it is.
                if (!value)
                {
                    this.SelectedIndentList = null;
                }

                this.OnPropertyChanged(nameof(this.IsIndentSelected));
            }
        }

        /// <summary>
        /// Adds the chosen product to the Indent Items.
        /// </summary>
        /// <returns>The return type is task.</returns>
        public async System.Threading.Tasks.Task BindProductItem(object item, bool isEancode)
        {
            try
            {
                Product product = null;

                // When isEancode is true, the caller has already resolved a Product. Otherwise
                // item must be a LiveSearchTextBox, and the product is the selected entry of the
                // PART_ListBox inside its template. A wrong type makes the as-cast yield null, and
                // the NullReferenceException that follows is handled by the catch below.
                if (isEancode)
                {
                    product = item as Product;
                }
                else
                {
                    product = (((item as LiveSearchTextBox).Template.FindName("PART_ListBox", item as LiveSearchTextBox) as ListBox).SelectedItem as Product);
                }

                // With no product selected the method does nothing and shows no message.
                if (product != null)
                {
                  // The lookup runs on the thread pool and receives the cancellation token that
                  // ExecuteAsync hands to the delegate.
                  Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<OperationResult<IntentGridList>>> task = async (System.Threading.CancellationToken token) => await System.Threading.Tasks.Task.Run(() => this.GetIndentBasedonProductFromServer(product, token));

                  Action<Exception> action = ShowWindowHelper.ShowError;

                  // IndentItemSuccess appends the returned row and IndentItemFocus selects it by
                  // RowNo. Errors from the lookup come back inside the result rather than as
                  // exceptions.
                  this.ExecuteAsync(task, this.IndentItemSuccess, action, null, this.IndentItemFocus, true, true, Resources.WPF_Shared_Task_InProgress, false, null, false, null);
                }
            }
            catch (Exception exception)
            {
                // Only errors raised while reading the product from the search box reach this
                // point. They are logged and then shown to the user.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.NoDataFound, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException, null);
            }
        }

        /// <summary>
        /// Handles the end of a cell edit in the Indent grid.
        /// </summary>
        public void CellChanged(object sender, System.Windows.Controls.DataGridCellEditEndingEventArgs e)
        {
            // Edits that end while no row is selected are ignored, because Validtion reads
            // SelectedIndentList without a null check.
            if (this.SelectedIndentList != null)
            {
                this.Validtion();
            }
        }

        /// <summary>
        /// Validations the.
        /// </summary>
        private void Validtion()
        {
            try
            {
                // This local is never changed, so the check below depends only on
                // IsAddedThroughSearch.
                bool isLoading = false;
                // Assigning a copy of the rows raises the IndentList change, and the clone is
                // taken again so that it reflects the selected row as it stands after the edit.
                var items = this.IndentList.ToList();
                this.ClonedSelectedIndentList = this.ToModel(this.SelectedIndentList);
                this.IndentList = items;

                // A row added by product lookup has its flag cleared on its first edit, so focus
                // moves from the grid back to the search box only once per added row. The row is
                // matched by RowNo; if none matches, FirstOrDefault returns null and the catch
                // below handles it.
                if (this.SelectedIndentList.IsAddedThroughSearch && !isLoading)
                {
                    items.FirstOrDefault(w => w.RowNo == this.SelectedIndentList.RowNo).IsAddedThroughSearch = false;
                    this.IndentList = items;

                    if (this.Model.Model.Content is IndentView indentView)
                    {
                        indentView.IndentGridFocus();
                    }

                    // This call comes after the grid focus call, so the search view model acts
                    // last.
                    this.SearchViewModel.OnlyFocus();
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.NoDataFound, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException, null);
            }
        }

        /// <summary>
        /// Redirect to Main Page.
        /// </summary>
        private void RedirectMainPage()
        {
            // First a new Invoice sales model is created on the outer model. Then this view
            // model's Model is pointed at the outer model's SalesViewModel, and that model's view
            // is made the current content.
            this.Model.Model.CreateNewSalesModel(false, Core.Domain.Models.CartType.Invoice, false, false);
            this.Model = this.Model.Model.SalesViewModel;
            this.Model.Model.AssignNewContent(this.Model.Model.GetView());
        }

        /// <summary>
        /// The To Model.
        /// </summary>
        /// <param name="indentItemList">The Indent Item List.</param>
        private IntentGridList ToModel(IntentGridList indentItemList)
        {
            // A null row maps to null, which is how a cleared selection clears
            // ClonedSelectedIndentList.
            if (indentItemList == null)
            {
                return null;
            }

            // Builds a new instance, so later edits to the selected row object are not seen
            // through the clone.
            IntentGridList intentGrid = new IntentGridList()
            {
                AlreadyIndentstock = indentItemList.AlreadyIndentstock,

                IndentStock = indentItemList.IndentStock,

                IsAddedThroughSearch = indentItemList.IsAddedThroughSearch,

                MaxStock = indentItemList.MaxStock,

                MinStock = indentItemList.MinStock,

                OrderedQty = indentItemList.OrderedQty,

                ProductCode = indentItemList.ProductCode,

                ProductName = indentItemList.ProductName,

                RowNo = indentItemList.RowNo,

                Stock = indentItemList.Stock,

                ReqQty = indentItemList.ReqQty,

                LastPurschaseDate = indentItemList.LastPurschaseDate,

                LastSaleDate = indentItemList.LastSaleDate,

                AvgSoldQty = indentItemList.AvgSoldQty,

                Priority = indentItemList.Priority,

                PriorityColor = indentItemList.PriorityColor
            };

            return intentGrid;
        }

        /// <summary>
        /// Load Indent.
        /// </summary>
        private async void Load()
        {
            // Loading is refused while the grid holds any rows. The user sees the ClearIndentGrid
            // alert and has to clear the grid first; Clear and a successful save both empty it.
            if (this.IndentList.Count() > 0)
            {
                AlertHelper.ClearIndentGrid();

                return;
            }

            this.IsBusy = false;

            try
            {
                Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<OperationResult<IEnumerable<IntentGridList>>>> task = async (System.Threading.CancellationToken token) => await System.Threading.Tasks.Task.Run(() => this.GetIndentFromServer(token));

                Action<Exception> action = ShowWindowHelper.ShowError;

                // IndentItemListSuccess replaces the grid with the loaded rows and
                // IndentItemListFocus sends focus to the search box. GetIndentFromServer catches
                // its own exceptions and returns them in the result, so this catch covers only
                // setting up the call.
                this.ExecuteAsync(task, this.IndentItemListSuccess, action, null, this.IndentItemListFocus, true, true, Resources.WPF_Shared_Task_InProgress, false, null, false, null);
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.NoDataFound, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException, null);
            }
        }

        /// <summary>
        /// Post Indent Save.
        /// </summary>
        private async void GenerateIndent()
        {
            // Whatever is in the grid at this moment is posted. An empty grid sends an empty item
            // list.
            this.IsBusy = false;

            try
            {
                Func<System.Threading.CancellationToken, System.Threading.Tasks.Task<OperationResult<bool>>> task = async (System.Threading.CancellationToken token) => await System.Threading.Tasks.Task.Run(() => this.PostGenerateIndent(token));

                Action<Exception> action = ShowWindowHelper.ShowError;

                // No focus handler is passed here. PostIndentSuccess shows the saved alert and
                // then empties the grid.
                this.ExecuteAsync(task, this.PostIndentSuccess, action, null, null, true, true, Resources.WPF_Shared_Task_InProgress, false, null, false, null);
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.NoDataFound, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException, null);
            }
        }

        /// <summary>
        /// Post Indent Save.
        /// </summary>
        private async System.Threading.Tasks.Task<OperationResult<bool>> PostGenerateIndent(System.Threading.CancellationToken token)
        {
            OperationResult<OperationResult<bool>> operationResult = new OperationResult<OperationResult<bool>>();
            GenerateIndent indent = new GenerateIndent();
            List<IndentGenerateItems> indentItemLists = new List<IndentGenerateItems>();

            // The location id is parsed with int.Parse, so a non-numeric setting throws a
            // FormatException. This method has no try block, so that error leaves as a faulted
            // task.
            indent.LocationId = int.Parse(AppSettings.WebReporter.LocationId);

            foreach (var item in this.IndentList)
            {
                // Each row sends its ReqQty as IndentStock, not its own IndentStock value. A row
                // with MinStock 0 shows IndentStock 0 but still sends, for example, a ReqQty of
                // 12.
                indentItemLists.Add(new IndentGenerateItems() { ProductCode = item.ProductCode, IndentStock = item.ReqQty });
            }

            indent.IndentItemList = indentItemLists;

            // The repository result is returned unchanged whether or not it has an error.
            // PostIndentSuccess decides what to do based on HasError.
            OperationResult<bool> indentResult = await new IndentRepositryAccess().PostIndentSave(indent, token);

            if (indentResult.HasError)
            {
                operationResult.InternalException = indentResult.InternalException;
                return indentResult;
            }

            return indentResult;
        }

        /// <summary>
        /// Get Indent List From Server.
        /// </summary>
        /// <param name="token">The Cancellation Token.</param>
        /// <returns>The return the Task<OperationResult<IntentGridList>> type.</returns>
        private async System.Threading.Tasks.Task<OperationResult<IEnumerable<IntentGridList>>> GetIndentFromServer(System.Threading.CancellationToken token)
        {
            OperationResult<IEnumerable<IntentGridList>> result = new OperationResult<IEnumerable<IntentGridList>>();

            try
            {
                OperationResult<IEnumerable<IndentList>> indentResult = await new IndentRepositryAccess().GetIndentListAccess(this.Model.Model.SyncHelper.SyncEngine, token);

                if (indentResult.HasError)
                {
                    result.InternalException = indentResult.InternalException;
                    return result;
                }

                // Only the first list in the response is used. An empty response, a null first
                // entry, or a null or empty item list all fall through to the "No Result Found!"
                // error below.
                if (indentResult != null && indentResult.Result?.Count() > 0 && indentResult.Result.FirstOrDefault()?.IndentItemList?.Count > 0)
                {
                    IEnumerable<IntentGridList> indentList = await this.GetIntentGridList(indentResult.Result.FirstOrDefault().IndentItemList);
                    result.Result = indentList;
                }
                else
                {
                    // An empty server answer is reported as an error, so IndentItemListSuccess
                    // shows a message and leaves the grid as it was.
                    Exception ex = ExceptionHelper.CustomException("No Result Found!");
                    result.InternalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.EMPTY_TAX_ACCOUNT, ExceptionType.ERROR, false, false, false, false, false);
                    return result;
                }
            }
            catch (Exception exception)
            {
                // Exceptions are logged and returned inside the result instead of thrown, so the
                // success handler shows them through its HasError branch.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.NoDataFound, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// Get Indent Item Based on Product From Server.
        /// </summary>
        /// <param name="token">The Cancellation Token.</param>
        /// <returns>The return the Task<OperationResult<IntentGridList>> type.</returns>
        private async System.Threading.Tasks.Task<OperationResult<IntentGridList>> GetIndentBasedonProductFromServer(Product product, System.Threading.CancellationToken token)
        {
            OperationResult<IntentGridList> result = new OperationResult<IntentGridList>();

            try
            {
                // The product's Id is what is sent to the server for the lookup.
                OperationResult<IEnumerable<IndentList>> indentResult = await new IndentRepositryAccess().GetIndentListFromProductCodeAccess(product.Id, this.Model.Model.SyncHelper.SyncEngine, token);

                if (indentResult.HasError)
                {
                    result.InternalException = indentResult.InternalException;

                    return result;
                }

                if (indentResult != null && indentResult.Result?.Count() > 0 && indentResult.Result.FirstOrDefault()?.IndentItemList?.Count > 0)
                {
                    // The new row number is the current row count plus one, so a grid with 5 rows
                    // gives row 6. Only the first item of the first list is used, and isServer
                    // true marks the row as added through search. Adding the same product twice
                    // gives two rows.
                    IntentGridList indentItem = GetIndentItem(this.IndentList.Count() + 1, indentResult.Result.FirstOrDefault().IndentItemList.FirstOrDefault(), true);

                    result.Result = indentItem;
                }
                else
                {
                    Exception ex = ExceptionHelper.CustomException("No Result Found!");
                    result.InternalException = ExceptionHandler.Exception(ex, ex.Message, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.EMPTY_TAX_ACCOUNT, ExceptionType.ERROR, false, false, false, false, false);
                    return result;
                }
            }
            catch (Exception exception)
            {
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.NoDataFound, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
            }

            return result;
        }

        /// <summary>
        /// The Indent Item List Success. This method fills the grid with the loaded indent items.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private async void IndentItemListSuccess(OperationResult<IEnumerable<IntentGridList>> operationResult)
        {
            // On error the message is shown and the grid keeps its rows. Otherwise the loaded rows
            // replace the grid completely.
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException, null);
            }
            else
            {
                this.IndentList = operationResult.Result;
            }
        }

        /// <summary>
        /// The Indent Item Success. This method adds the found indent item to the grid.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private async void IndentItemSuccess(OperationResult<IntentGridList> operationResult)
        {
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException, null);
            }
            else
            {
                // A result with no error and no row adds nothing.
                if (operationResult.Result != null)
                {
                    // The rows are copied, the new row is added and the list is assigned back, so
                    // the notification fires.
                    var intentGrids = this.IndentList.ToList();
                    intentGrids.Add(operationResult.Result);
                    this.IndentList = intentGrids;
                }
            }
        }

        /// <summary>
        /// Indent Item List Focus.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private async void IndentItemListFocus(OperationResult<IEnumerable<IntentGridList>> operationResult)
        {
            // This runs whether or not the load failed.
            this.SearchViewModel.Focus();
        }

        /// <summary>
        /// Indent Item Focus.
        /// </summary>
        /// <param name="operationResult">The operation result.</param>
        private async void IndentItemFocus(OperationResult<IntentGridList> operationResult)
        {
            // The row is found only if it is already in IndentList. If it is missing, the
            // selection becomes null and no grid focus happens.
            if (!operationResult.HasError)
            {
                this.SelectedIndentList = this.IndentList.FirstOrDefault(i => i.RowNo == operationResult.Result.RowNo);
                this.GridSelectionProgress();
            }
        }

        private async void PostIndentSuccess(OperationResult<bool> operationResult)
        {
            if (operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException, null);
            }
            else
            {
                // After the save alert the grid is emptied, which lets Load run again.
                AlertHelper.IndentSave();
                this.Clear();
            }
        }

        /// <summary>
        /// Get Intent Grid List.
        /// </summary>
        /// <param name="indentItemLists">The Indent Item List.</param>
        private async System.Threading.Tasks.Task<IEnumerable<IntentGridList>> GetIntentGridList(List<IndentItemList> indentItemLists)
        {
            // Row numbers are 1-based and follow the server's order, so three items get 1, 2 and
            // 3.
            List<IntentGridList> intentGridLists = new List<IntentGridList>();

            int rowNo = 1;
            foreach (IndentItemList indentItemList in indentItemLists)
            {
                // false marks these rows as loaded rather than added through search, so editing
                // them does not send focus back to the search box.
                IntentGridList gridList = GetIndentItem(rowNo, indentItemList, false);

                intentGridLists.Add(gridList);
                rowNo++;
            }

            return intentGridLists;
        }

        /// <summary>
        /// Get Indent Item.
        /// </summary>
        /// <param name="rowNo">The rowNo.</param>
        /// <param name="indentItemList">The Indent Item List.</param>
        private IntentGridList GetIndentItem(int rowNo, IndentItemList indentItemList, bool isServer)
        {
            // IndentStock is forced to 0 when MinStock is 0, while ReqQty always takes the
            // server's IndentStock; with MinStock 0 and IndentStock 8 the row shows IndentStock 0
            // and ReqQty 8. Stock and ReqQty are converted to whole numbers. A date must match
            // "yyyy-MM-dd HH:mm:ss" exactly and is shortened to its date part; null or empty gives
            // an empty string, and any other format throws a FormatException that the calling
            // method catches. isServer sets IsAddedThroughSearch, and PriorityColor is derived
            // from Priority.
            return new IntentGridList()
            {
                AlreadyIndentstock = indentItemList.AlreadyIndentstock,

                IndentStock = indentItemList.MinStock == 0 ? 0 : indentItemList.IndentStock,

                IsAddedThroughSearch = isServer,

                MaxStock = indentItemList.MaxStock,

                MinStock = indentItemList.MinStock,

                OrderedQty = indentItemList.OrderedQty,

                ProductCode = indentItemList.ProductCode,

                ProductName = indentItemList.ProductName,

                RowNo = rowNo,

                Stock = Convert.ToInt32(indentItemList.Stock),

                ReqQty = Convert.ToInt32(indentItemList.IndentStock),

                LastPurschaseDate = !string.IsNullOrEmpty(indentItemList.LastPurchaseDate) ? DateTime.ParseExact(indentItemList.LastPurchaseDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") : string.Empty,

                LastSaleDate = !string.IsNullOrEmpty(indentItemList.LastSalesDate) ? DateTime.ParseExact(indentItemList.LastSalesDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") : string.Empty,

                AvgSoldQty = indentItemList.AverageSoldQty,

                Priority = indentItemList.Priority,

                PriorityColor = this.GetPriorityColor(indentItemList.Priority)
            };
        }

        /// <summary>
        /// The Clear.
        /// </summary>
        private async void Clear()
        {
            // Only the rows are replaced. The selection and the cloned row are not reset here.
            this.IndentList = new List<IntentGridList>();
        }

        /// <summary>
        /// Handles the Grid Selection Progress.
        /// </summary>
        private async void GridSelectionProgress()
        {
            // A null list, an empty list or no selection leaves focus where it is.
            if (this.IndentList?.Count() > 0 && this.SelectedIndentList != null)
            {
                this.GridFocus();
            }
        }

        /// <summary>
        /// Handles the Grid Focus.
        /// </summary>
        private async void GridFocus()
        {
            // Focus moves only when the outer model's current content is an IndentView. On any
            // other screen this does nothing.
            if (this.Model.Model.Content is IndentView indentView)
            {
                indentView.IndentGridFocus();
            }
        }

        /// <summary>
        /// Gets the priority color.
        /// </summary>
        /// <param name="priority">The priority.</param>
        /// <returns>The priority color.</returns>
        private string GetPriorityColor(int priority)
        {
            // Priorities 1 to 4 map to the names Red, Orange, Yellow and Pink from System.Drawing.
            // Any other value, including 0, gives an empty string.
            string color = string.Empty;
            switch (priority)
            {
                case 1:
                    color = System.Drawing.Color.Red.Name;
                    break;
                case 2:
                    color = System.Drawing.Color.Orange.Name;
                    break;
                case 3:
                    color = System.Drawing.Color.Yellow.Name;
                    break;
                case 4:
                    color = System.Drawing.Color.Pink.Name;
                    break;
            }

            return color;
        }
    }
}
