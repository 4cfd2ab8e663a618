/*
 * Drives the screen that reprints, previews or exports a copy of a sales return. The constructor
 * stores the reprint content and prepares export options for the cart type. It then creates the
 * ReprintSelectionFW view bound to itself, installs it as the parent's Content, and derives the
 * visibility of the manual and adjusted bill fields. Preview renders flow documents, or offers to
 * open the configuration view when no print profile is set. Reprint can first post the return to a
 * sales service, which rebuilds the items and cart values on the shared this.Model.Model and
 * stores the returned journal on the sale. It then exports through the default export type or
 * triggers a background reprint.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;
    using global::System.Globalization;
    using global::System.Linq;
    using global::System.Reflection;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::System.Windows;
    using global::System.Windows.Documents;
    using global::System.Windows.Input;
    using Evvevo.POS.BusinessAccess.DataAccess;
    using Evvevo.POS.BusinessEngine.DataAccess;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.CoreHelper.HelperModels;
    using Evvevo.POS.DataAccess.BusinessAccess;
    using Evvevo.POS.DataAccess.DBAccess.DataAccess;
    using Evvevo.POS.DataAccess.Helpers;
    using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
    using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
    using Evvevo.POS.Platform.CommonClient.Helpers;
    using Evvevo.POS.Platform.CommonClient.View;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;

    /// <summary>
    /// Reads and changes state on this.Model.Model, the parent's model, such as CartSegment,
    /// SaleReturn, BillDiscount and BillDiscountMode, so its steps affect what the parent shows.
    /// </summary>
    public class ReprintSelectionFWViewModel : ViewModelBase<ReprintViewModel>
    {
        /// <summary>
        /// Only read by LoadSaleCartSuccess, where null means no sale is loaded.
        /// </summary>
        private ObservableCollection<SaleProduct> saleProducts;
        private ICommand reprintClickCommand;
        private ICommand salesPreviewClickCommand;
        private string uiBillDiscountAmount;
        private string uiBillDiscountPercentage;
        private ExportOptionViewModel exportOptionViewModel;
        private Visibility freeQuantityVisibility;
        private string manualBillNo;
        private string manualBillDate;
        private double manualBillAmount;
        private Visibility manualBillVisibility;
        private string adjustedBillNumber;
        /// <summary>
        /// Despite its name, this holds the visibility of the adjusted bill number; the text itself
        /// is in adjustedBillNumber.
        /// </summary>
        private Visibility adjustedBillNo;
        private Thickness marginValue;
        public ReprintSelectionFWViewModel(ReprintViewModel model, RePrintContent rePrintContent)
            : base(model)
        {
            // RePrintContent must be assigned before AssignExportOptions, which reads its
            // TranscationBuilder.
            this.RePrintContent = rePrintContent;
            // For a sales return this also stores the rebuilt SaleReturn on the parent's model
            // before the view is created.
            this.AssignExportOptions(this.Model.Model.CartSegment.CartType, this.RePrintContent.TranscationBuilder);
            ReprintSelectionFW content = new ReprintSelectionFW(this);
            this.Model.Content = content;
            this.Model.Model.BillGridViewModel.IsBindItemRunning = false;
            // The free quantity column is shown only when both the ShowFreeQunatity setting and
            // the current product's InlineFreeQuantity are true.
            this.FreeQuantityVisibility = (AppSettings.WebReporter.ConfigurationFactory.ShowFreeQunatity && AppSettings.WebReporter.CurrentBaseProduct.InlineFreeQuantity).ToVisibility();
            this.ManualBillNo = rePrintContent.ManualBillNO;
            // The stored value is parsed by DateHelper.ToDate and reduced to its date part. For 5
            // March 2024 the result is "03/05/2024"; the "/" in the format is the current
            // culture's date separator.
            this.ManualBillDate = DateHelper.ToDate(rePrintContent.ManualBillDate, string.Empty).Date.ToString("MM/dd/yyyy");
            this.ManualBillAmount = rePrintContent.ManualBillAmount;
            this.AdjustedBillNumber = rePrintContent.AdjustedBillNo;
            // Visible only for a real number: null, "" and a single space " " all collapse it,
            // while "A12" shows it.
            this.AdjustedBillNo = ((!string.IsNullOrEmpty(this.AdjustedBillNumber)) && this.AdjustedBillNumber != " ") ? Visibility.Visible : Visibility.Collapsed;
            // Hidden when an adjusted number is set (even " "), when the amount is exactly 0, or
            // when the manual number is a single space. For example, no adjusted number, amount
            // 150 and number "M7" give Visible, but amount 0 gives Collapsed.
            this.ManualBillVisibility = (!string.IsNullOrEmpty(this.AdjustedBillNumber) || this.ManualBillAmount == 0 || (!string.IsNullOrEmpty(this.ManualBillNo) && this.ManualBillNo == " ")) ? Visibility.Collapsed : Visibility.Visible;
        }
        public Visibility FreeQuantityVisibility
        {
            get
            {
                return this.freeQuantityVisibility;
            }

            set
            {
                this.freeQuantityVisibility = value;
                this.OnPropertyChanged("FreeQuantityVisibility");
            }
        }
        public DirectPrintString DirectPrintString { get; set; }
        public ObservableCollection<Product> ModelBillItem { get; set; }
        public ReprintProcessorAccess ReprintProcessorAccess { get; set; }
        public RePrintContent RePrintContent { get; set; }
        public double DataGridRowHeight { get; set; }
        /// <summary>
        /// Both commands are created on first access and then reused for the lifetime of the view
        /// model.
        /// </summary>
        public ICommand ReprintClickCommand => this.reprintClickCommand ?? (this.reprintClickCommand = new RelayCommand(this.ReprintClick));
        public ICommand SalesPreviewClickCommand => this.salesPreviewClickCommand ?? (this.salesPreviewClickCommand = new RelayCommand(this.PrintPreviewClick));
        public ExportOptionViewModel ExportOptionViewModel
        {
            get
            {
                return this.exportOptionViewModel;
            }
            set
            {
                this.exportOptionViewModel = value;
                this.OnPropertyChanged("ExportOptionViewModel");
            }
        }
        public ObservableCollection<SaleProduct> SaleProducts
        {
            get
            {
                return this.saleProducts;
            }

            set
            {
                this.saleProducts = value;
                this.OnPropertyChanged("SaleProducts");
            }
        }
        /// <summary>
        /// Computed from the parent's BillDiscount, which ToAssignCartValues sets. Nothing here
        /// raises a change notification for it.
        /// </summary>
        public bool IsBillDiscountApplied
        {
            get { return this.Model.Model.BillDiscount > 0; }
        }
        public string UiBillDiscountAmount
        {
            get
            {
                return this.uiBillDiscountAmount;
            }

            set
            {
                this.uiBillDiscountAmount = value;
                this.OnPropertyChanged("UiBillDiscountAmount");
            }
        }
        public string ManualBillNo
        {
            get
            {
                return this.manualBillNo;
            }

            set
            {
                this.manualBillNo = value;
                this.OnPropertyChanged("ManualBillNo");
            }
        }
        public string ManualBillDate
        {
            get
            {
                return this.manualBillDate;
            }

            set
            {
                this.manualBillDate = value;
                this.OnPropertyChanged("ManualBillDate");
            }
        }
        public double ManualBillAmount
        {
            get
            {
                return this.manualBillAmount;
            }

            set
            {
                this.manualBillAmount = value;
                this.OnPropertyChanged("ManualBillAmount");
            }
        }
        public Visibility ManualBillVisibility
        {
            get
            {
                return this.manualBillVisibility;
            }

            set
            {
                this.manualBillVisibility = value;
                this.OnPropertyChanged("ManualBillVisibility");
            }
        }
        public Visibility AdjustedBillNo
        {
            get
            {
                return this.adjustedBillNo;
            }

            set
            {
                this.adjustedBillNo = value;
                this.OnPropertyChanged("AdjustedBillNo");
            }
        }
        public string AdjustedBillNumber
        {
            get
            {
                return this.adjustedBillNumber;
            }

            set
            {
                this.adjustedBillNumber = value;
                this.OnPropertyChanged("AdjustedBillNumber");
            }
        }
        public string UiBillDiscountPercentage
        {
            get
            {
                return this.uiBillDiscountPercentage;
            }

            set
            {
                this.uiBillDiscountPercentage = value;
                this.OnPropertyChanged("UiBillDiscountPercentage");
            }
        }

        /// <summary>
        /// async void, so the catch block below is the only place its failures are handled and
        /// shown.
        /// </summary>
        public async void PrintPreviewClick()
        {
            // When a selection is asked for at every print, no profile is looked up; otherwise the
            // saved sales return profile code is read.
            string profile = AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime ? string.Empty : this.Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.GetProfileCode(CartType.SalesReturn, false);
            try
            {
                // With per-print selection off, an empty profile or "0" means none is configured,
                // so the user is warned instead of shown a preview.
                if (!AppSettings.WebReporter.ConfigurationFactory.PrintingSelectionAtEveryTime && (string.IsNullOrEmpty(profile) || profile == "0"))
                {
                    // isRestrictView is always false here, so the warning is shown unrestricted
                    // and only a Yes answer changes anything.
                    bool isRestrictView = false;
                    DialogResult dialogResult = AlertHelper.PrintPreviewConfigEnableWarning(!isRestrictView);
                    if (isRestrictView == false && dialogResult == DialogResult.Yes)
                    {
                        // Opens the configuration view from the main content and selects category
                        // 3 in it.
                        this.Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(this.Model.Model.Model.Content);
                        this.Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                    }
                }
                else
                {
                    // Builds the documents with the "Sales Return - Copy" title. It uses
                    // CancellationToken.None, so this call cannot be cancelled.
                    OperationResult<List<FlowDocument>> result = await this.Model.Model.GetFlowDocument(this.RePrintContent.TranscationBuilder, CancellationToken.None, "Sales Return - Copy", CartType.SalesReturn, false, false);
                    if (result.HasError)
                    {
                        ClientException.ShowError(result.InternalException);
                    }
                    else
                    {
                        this.Model.Model.ShowPrintPreview(result.Result);
                    }
                }
            }
            catch (Exception exception)
            {
                // Any exception is wrapped with empty context strings, logged against this method
                // and shown to the user.
                InternalException internalException = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// The two guards run before any work. A sales return in server print mode, or a default
        /// export of "None", shows an alert and stops.
        /// </summary>
        public async void ReprintClick()
        {
            if (this.Model.Model.CartSegment.CartType == CartType.SalesReturn && ConfigFileResolver.ConfigInfo.TargetPrinter.IsServerPrint())
            {
                AlertHelper.SalesReturnReprintNotAllowedInServerMode();
                return;
            }
            if (ConfigFileResolver.ConfigInfo.DefaultExport == "None")
            {
                AlertHelper.ConfigureExportAlert();
                return;
            }
            // With service sales on, the return is first posted on a thread pool thread, and
            // PerformReprint is given to ExecuteAsync as a callback for the outcome.
            if (AppSettings.WebReporter.ConfigurationFactory.ShouldCallServiceSale)
            {
                Func<CancellationToken, Task<OperationResult<bool>>> backgoundMethod = async (tempToken) => await Task.Run(() => this.GetSalesServiceReprintAsync(tempToken, true));
                Action<Exception> exceptionAction = ShowWindowHelper.ShowError;
                base.ExecuteAsync(
                    backgoundMethod,
                    null,
                    exceptionAction,
                    null,
                    this.PerformReprint,
                    true,
                    true,
                    "Posting service sales",
                    true);
            }
            else
            {
                // Without service posting, PerformReprint is called directly with a successful
                // result, so it passes its error check.
                this.PerformReprint(new OperationResult<bool> { Result = true });
            }
        }
        /// <summary>
        /// Only a sales return cart gets export options; for any other cart type
        /// ExportOptionViewModel stays unset.
        /// </summary>
        private void AssignExportOptions(CartType cartType, object builder)
        {
            switch (cartType)
            {
                case CartType.SalesReturn:
                    var saleReturn = this.Model.Model.GetHelperSale(builder, "Sales Return - Copy");
                    // The helper sale is cast with "as", so the model's SaleReturn becomes null if
                    // the helper returns any other type.
                    this.Model.Model.SaleReturn = saleReturn as SaleReturn;
                    // Created after SaleReturn is stored on the model it receives.
                    this.ExportOptionViewModel = new ExportOptionViewModel(this.Model.Model);
                    break;
            }
        }
        /// <summary>
        /// A null result is treated like success; only a result with HasError stops here.
        /// </summary>
        private async void PerformReprint(OperationResult<bool> operationResult)
        {
            if (operationResult != null && operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
                return;
            }
            // Stored in a property because the background lambda below reads it when it runs.
            this.ReprintProcessorAccess = new ReprintProcessorAccess();
            Reprint reprint = new Reprint
            {
                DisableAutocut = 0,
                PrintNo = this.RePrintContent.TransNumber,
                CounterName = AppSettings.WebReporter.RegisterName
            };
            // A new ExportOptionViewModel, separate from the one bound to the view.
            var exportOptionViewModel = new ExportOptionViewModel(this.Model.Model);
            // The local export path needs a local print target, at least one available export
            // type, and a non-empty default export name. Otherwise the reprint goes through the
            // reprint processor.
            if (ConfigFileResolver.ConfigInfo.TargetPrinter.IsLocalPrint() && exportOptionViewModel?.AvailableTypes != null && exportOptionViewModel.AvailableTypes.Any() && !string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo?.DefaultExport))
            {
                // Picks the type whose UniqueName equals the default export; if none matches,
                // FirstOrDefault gives null and that is passed on as is. The sale is rebuilt from
                // the builder with the copy title.
                exportOptionViewModel.Export(exportOptionViewModel.AvailableTypes.FirstOrDefault(i => i.UniqueName == ConfigFileResolver.ConfigInfo.DefaultExport), false, CartType.SalesReturn, this.Model.Model.GetHelperSale(this.RePrintContent.TranscationBuilder, "Sales Return - Copy"), false, true, false);
            }
            else
            {
                // TriggerReprint runs on a thread pool thread, and ReprintSuccess reports the
                // outcome.
                Func<CancellationToken, Task<OperationResult<bool>>> backgroundMethod = async (token) => await Task.Run(() => this.ReprintProcessorAccess.TriggerReprint(reprint, token));
                Action<Exception> exceptionAction = ShowWindowHelper.ShowError;
                base.ExecuteAsync(backgroundMethod, this.ReprintSuccess, exceptionAction, null, null, true, true, Resources.WPF_Shared_Task_InProgress, false);
            }
        }
        /// <summary>
        /// Maps each returned line to a service detail, with an empty list for no products. The
        /// discount is the item discount plus that line's share of the bill discount, for example 5
        /// + 2.5 = 7.5.
        /// </summary>
        private IEnumerable<ServiceSalesDetails> GetServiceSalesDetails(SaleReturn saleReturn)
        {
            List<ServiceSalesDetails> serviceSalesDetails = new List<ServiceSalesDetails>();
            foreach (var saleReturnedProduct in saleReturn.Products)
            {
                ServiceSalesDetails serviceSalesDetail = new ServiceSalesDetails
                {
                    Name = saleReturnedProduct.Name,
                    Discount = saleReturnedProduct.ItemDiscountAmount + saleReturnedProduct.BillDiscountAmount,
                    Quantity = saleReturnedProduct.Quantity,
                    TotalAmount = saleReturnedProduct.Amount,
                    UnitPrice = saleReturnedProduct.Price
                };
                serviceSalesDetails.Add(serviceSalesDetail);
            }
            return serviceSalesDetails;
        }
        /// <summary>
        /// Runs on a thread pool thread via ReprintClick. It returns Result true only when both the
        /// builder and the post succeed; on either failure it carries that step's exception with
        /// Result left false.
        /// </summary>
        private async Task<OperationResult<bool>> GetSalesServiceReprintAsync(CancellationToken token, bool isCopyPosting = false)
        {
            OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {
                // If the builder is not a SaleReturn, saleReturn is null and the next line throws,
                // which is logged and rethrown below.
                SaleReturn saleReturn = this.RePrintContent.TranscationBuilder as SaleReturn;
                // Changes the shared builder object itself, so later builds from
                // TranscationBuilder see the bill number as the invoice number.
                saleReturn.InvoiceNo = saleReturn.BillNo;
                List<SaleProductReturn> subProducts = new List<SaleProductReturn>(saleReturn.Products);
                // Replaces ModelBillItem with items rebuilt from the product store, with
                // quantities net of earlier returns.
                this.ModelBillItem = await this.GetProductsAsync(subProducts, saleReturn);
                this.Model.Model.CartSegment = this.ToAssignCartValues(this.Model.Model.CartSegment, saleReturn);
                TaxCalculator taxCalculator = new TaxCalculator();
                // Tax is calculated for the rebuilt items and cart segment before the service sale
                // is built from them.
                OperationResult<bool> operationTaCalculatorResult = taxCalculator.CalculateTaxForCartAsync(this.ModelBillItem, this.Model.Model.CartSegment, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                SaleBuilderAccess saleBuilderAccess = new SaleBuilderAccess();
                OperationResult<ServiceSales> operationServiceBuilderResult = await saleBuilderAccess.GetServiceSalesBuilderAsync(saleReturn, this.ModelBillItem, true, token);
                if (!operationServiceBuilderResult.HasError && operationServiceBuilderResult.Result != null)
                {
                    SalesServiceRepositry salesService = new SalesServiceRepositryAccess();
                    OperationResult<ServiceSalesResult> result = await salesService.PostSalesAsync(operationServiceBuilderResult.Result, token);
                    if (!result.HasError && result.Result != null)
                    {
                        string fiscalPrintString = result.Result.Journal;
                        // The journal is trimmed twice from its end: first the text after the last
                        // newline is dropped, then the last remaining line becomes the footer and
                        // everything before it the header. A bare line feed is accepted as a line
                        // break when Environment.NewLine is absent, and with no line break left
                        // the header is empty.
                        int lastLineBreak = fiscalPrintString.LastLineBreakIndex();
                        if (lastLineBreak >= 0)
                        {
                            fiscalPrintString = fiscalPrintString.Remove(lastLineBreak);
                        }
                        int headerEnd = fiscalPrintString.LastLineBreakIndex();
                        // For the journal "A\nB\nC\ntail", the first trim leaves "A\nB\nC", so the
                        // footer is "C" and the header "A\nB". A journal "ABC" with no break gives
                        // footer "ABC" and an empty header.
                        this.DirectPrintString = new DirectPrintString
                        {
                            FooterText = fiscalPrintString.Split('\n').Last(),
                            HeaderText = headerEnd >= 0 ? fiscalPrintString.Remove(headerEnd) : string.Empty,
                            QRCodeText = result.Result.VerificationQRCode
                        };
                        // The print string is attached to the same object as
                        // RePrintContent.TranscationBuilder, so anything later built from that
                        // builder can reach it.
                        saleReturn.PrintString = this.DirectPrintString;
                        operationResult.Result = true;
                    }
                    else
                    {
                        operationResult.InternalException = result.InternalException;
                    }
                }
                else
                {
                    operationResult.InternalException = operationServiceBuilderResult.InternalException;
                }
            }
            catch (Exception exception)
            {
                // Rethrown after logging, so the exception action passed to ExecuteAsync handles
                // it rather than this method's result.
                Log.Error(exception, MethodBase.GetCurrentMethod());
                throw;
            }
            return operationResult;
        }

        private void ReprintSuccess(OperationResult<bool> operationResult)
        {
            // Success needs both Result true and no error; anything else shows the carried
            // exception.
            if (operationResult.Result && (!operationResult.HasError))
            {
                ShowWindowHelper.ShowMessage(Resources.Reprint, Resources.Transaction_Successful);
            }
            else
            {
                ClientException.ShowError(operationResult.InternalException);
            }
        }

        /// <summary>
        /// Rebuilds cart items one by one, awaiting each lookup in turn. Lines whose product lookup
        /// fails or returns null are skipped, so the result can have fewer items than the input.
        /// </summary>
        private async Task<ObservableCollection<Product>> GetProductsAsync(List<SaleProductReturn> saleProducts, SaleReturn sale)
        {
            var bill = new ObservableCollection<Product>();
            foreach (var saleProduct in saleProducts)
            {
                // Looks the product up by its Id, formatted with the invariant culture, through
                // the EAN code lookup.
                var productResult = await new ProductRepositryAccess().GetProuctByEanCodeAsync(saleProduct.Id.ToString(CultureInfo.InvariantCulture), this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                if (!productResult.HasError && productResult.Result != null)
                {
                    {
                        var product = productResult.Result.ToModel();
                        product.BillNo = saleProduct.BillNo;
                        product.RowNo = saleProduct.RowNo;
                        product.RowSeQ = saleProduct.RowNo;
                        product.ItemDiscountPercentage = saleProduct.ItemDiscountPercentage;
                        product.ItemDiscountAmount = saleProduct.ItemDiscountAmount;
                        product.ItemBillDiscountPercentage = saleProduct.BillDiscountPercentage;
                        product.ItemBillDiscountAmount = saleProduct.BillDiscountAmount;
                        product.TaxId = saleProduct.TaxId;
                        // Quantity is what is left after earlier returns: 5 sold and 2 returned
                        // give 3. Free quantity and SaleReturnQty are derived the same way.
                        product.Quantity = (saleProduct.Quantity - saleProduct.ReturnQuantity);
                        product.FreeQuantity = saleProduct.FreeQuantity - saleProduct.ReturnFreeQuantity;
                        product.Meters = 1;
                        product.SaleReturnQty = (saleProduct.Quantity - saleProduct.ReturnQuantity);
                        product.SkuNo = saleProduct?.SkuNo;
                        product.EditedPrice = saleProduct.Price;
                        product.PriceLevelId = saleProduct.PriceLevelId;
                        product.RepCode = saleProduct.RepCode;
                        product.RepCommision = saleProduct.RepCommision;
                        // A line whose original quantity is negative is marked as a return.
                        product.IsReturn = saleProduct.Quantity < 0;
                        var unicodedataResponse = await this.Model.Model.SearchViewModel.ProductAccess.GetProductUniCodeName(product.Id, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                        // The unicode name is used only when the lookup succeeds with a non-empty
                        // string; otherwise the product is marked unmapped.
                        if (unicodedataResponse != null && (!unicodedataResponse.HasError) && !string.IsNullOrEmpty(unicodedataResponse.Result))
                        {
                            product.UnicodeName = unicodedataResponse.Result;
                            product.IsUnicodeMapped = true;
                        }
                        else
                        {
                            product.IsUnicodeMapped = false;
                        }
                        // The price level name is looked up only for a positive price level id.
                        if (product.PriceLevelId > 0)
                        {
                            var priceLevelResult = await new PriceLevelAccess().GetPriceLevelByIdAsync(product.PriceLevelId, this.Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);
                            if (priceLevelResult != null && !priceLevelResult.HasError && priceLevelResult.Result != null)
                            {
                                product.PriceLevelName = priceLevelResult.Result.Name;
                            }
                        }
                        product.PricePickedFrom = saleProduct.PricePickedFrom;
                        // The selling price always comes from the sale line. A matching SKU
                        // supplies MRP, cost, stock and barcode; with no SKU list or no match, the
                        // MRP comes from the sale line.
                        if (product?.SkuDetails.Count > 0)
                        {
                            var skuDetail = product?.SkuDetails?.FirstOrDefault(i => saleProduct.SkuId == i.Id);
                            if (skuDetail != null)
                            {
                                product.SkuNo = skuDetail.SkuNo;
                                product.SupplierName = skuDetail.SupplierName;
                                product.Price = product.EditedPrice;
                                product.Mrp = skuDetail.Mrp;
                                product.Cost = skuDetail.Cost;
                                product.Stock = skuDetail.StockQuantity;
                                product.MinSellingPrice = skuDetail.MinSellingPrice;
                                product.BarCode = skuDetail.BarCode;
                                product.SkuDetail = skuDetail;
                                product.CostWithoutTax = skuDetail.CostWithoutTax;
                            }
                            else
                            {
                                product.Price = saleProduct.Price;
                                product.EditedPrice = saleProduct.Price;
                                product.Mrp = saleProduct.Mrp;
                            }
                        }
                        else
                        {
                            product.Price = saleProduct.Price;
                            product.EditedPrice = saleProduct.Price;
                            product.Mrp = saleProduct.Mrp;
                        }
                        if (product != null && product.ConversionApplicable)
                        {
                            var result = await new ConversionRepositryAccess().GetConversionMappingAsync(product.Id, this.Model?.Model?.Model?.SyncHelper?.SyncEngine, CancellationToken.None);
                            if (result != null && !result.HasError && result.Result != null && result.Result.Any())
                            {
                                // The list always starts with a "None" entry (Id 0, Rate 0),
                                // followed by the mapped conversions.
                                product.ConversionMappings = new List<ConversionMapping>();
                                product.ConversionMappings.Add(new ConversionMapping
                                {
                                    Id = 0,
                                    Name = @"None",
                                    Rate = 0,
                                });
                                product.ConversionMappings.AddRange(result.Result?.Select(i => i.ToModel()));
                                // The sold conversion is preselected only when the line has a
                                // non-zero ConversionId and that id is in the list.
                                if (saleProduct.ConversionId != 0 && product.ConversionMappings.Any(i => i.ConversionId == saleProduct.ConversionId))
                                {
                                    product.SelectedConversion = product.ConversionMappings.FirstOrDefault(i => i.ConversionId == saleProduct.ConversionId);
                                    product.NotAppliedConversion = true;
                                }
                            }
                        }
                        // Matrix details are matched to the line by RowNo. The first lookup is by
                        // sale id; if it fails, the detail is read from the sale matrix data and
                        // its ItemId set to the line's product id. In both cases its value string
                        // is then loaded.
                        if (sale != null && sale.MatrixDetails != null && sale.MatrixDetails.Any(i => i.RowNo == saleProduct.RowNo))
                        {
                            var matrixDetail = sale.MatrixDetails.FirstOrDefault(i => i.RowNo == saleProduct.RowNo);
                            var matrixDetailResult = await new MatrixRepositryAccess().GetMatrixDeatilBySaleIdAsync(matrixDetail, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                            if (matrixDetailResult != null && !matrixDetailResult.HasError && matrixDetailResult.Result != null)
                            {
                                product.MatrixDetail = matrixDetailResult.Result;
                                var matrixStringResult = await new MatrixRepositryAccess().GetMatrixValueString(product.MatrixDetail, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                                if (matrixStringResult != null && !matrixStringResult.HasError && matrixStringResult.Result != null)
                                {
                                    product.MatrixDetailValue = matrixStringResult.Result;
                                }
                            }
                            else
                            {
                                var saleMatrixDetailResult = await new CategoryRepositryAccess().GetMatrixDetailFromSaleMatrixDetailAsync(matrixDetail, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                                if (!saleMatrixDetailResult.HasError)
                                {
                                    var matrixdetail = saleMatrixDetailResult.Result;
                                    matrixdetail.ItemId = saleProduct.Id;
                                    product.MatrixDetail = matrixdetail;
                                    var matrixStringResult = await new MatrixRepositryAccess().GetMatrixValueString(product.MatrixDetail, this.Model.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                                    if (matrixStringResult != null && !matrixStringResult.HasError && matrixStringResult.Result != null)
                                    {
                                        product.MatrixDetailValue = matrixStringResult.Result;
                                    }
                                }
                            }
                        }
                        bill.Add(product);
                    }
                }
            }
            return bill;
        }
        /// <summary>
        /// Changes and returns the same segment object it is given, and also sets BillDiscount and
        /// BillDiscountMode on the parent's model.
        /// </summary>
        private CartSegment ToAssignCartValues(CartSegment cartSegment, SaleReturn saleReturn)
        {
            cartSegment.CartType = CartType.SalesReturn;
            cartSegment.PriceLevelId = saleReturn.PriceLevelId;
            cartSegment.SaleReturn = saleReturn;
            // Reset first, so a value from an earlier cart never remains.
            this.Model.Model.BillDiscount = 0;
            // An amount wins over a percentage. Amount 20 with 10% gives Amount mode and
            // BillDiscount 20; amount 0 with 10% gives Percentage mode and BillDiscount 10.
            if (saleReturn.TotalBillDiscountAmount > 0)
            {
                cartSegment.BillDiscountAmount = saleReturn.TotalBillDiscountAmount;
                cartSegment.BillDiscountMode = DiscountMode.Amount;
                this.Model.Model.BillDiscount = cartSegment.BillDiscountAmount;
            }
            else
            {
                cartSegment.BillDiscountPercentage = saleReturn.TotalBillDiscountPercentage;
                cartSegment.BillDiscountMode = DiscountMode.Percentage;
                this.Model.Model.BillDiscount = cartSegment.BillDiscountPercentage;
            }
            // Both display strings are always set, whichever mode applies, for example "10%" and
            // the currency symbol followed by "20".
            this.UiBillDiscountPercentage = saleReturn.TotalBillDiscountPercentage + @"%";
            this.UiBillDiscountAmount = ConfigFileResolver.ConfigInfo.Currency + saleReturn.TotalBillDiscountAmount;
            this.Model.Model.BillDiscountMode = cartSegment.BillDiscountMode;
            // Whether tax is calculated before discount is read from the sale's stored config
            // details.
            cartSegment.IsTaxBeforeDiscount = JsonHelper.GetConfigValue(saleReturn.ConfigDetails);
            return cartSegment;
        }
        /// <summary>
        /// A null SaleProducts clears the busy flag and asks for at least one item. A true result
        /// recomputes the totals in the cart's tax order, and false clears the flag and shows an
        /// error.
        /// </summary>
        private async void LoadSaleCartSuccess(bool result)
        {
            if (this.SaleProducts == null)
            {
                this.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                AlertHelper.SelectAlteaseOneItem();
                return;
            }
            if (result)
            {
                this.Model.Model.TotalViewModel.GetTotalViewOrder(this.Model.Model.CartSegment.IsTaxBeforeDiscount);
            }
            else
            {
                this.Model.Model.BillGridViewModel.IsBindItemRunning = false;
                ShowWindowHelper.ShowError(new Exception("Unable to process the selected sale!"));
            }
        }
    }
}
