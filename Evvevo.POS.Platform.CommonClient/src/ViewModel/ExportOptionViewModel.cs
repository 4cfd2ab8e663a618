/*
 * Turns the current cart, or an object passed in, into printed or exported output for sales,
 * returns, orders, receipts and collection entries. Export runs the user-facing checks in turn:
 * confirmation, profile choice, profile validation and printer setup. It then calls PerformExport
 * once per listed sale, or once for a single object. PerformExport builds the print model through
 * GetPrintModel, gathers the main print profile and any extra ones, and hands everything to
 * PerformExportOperation, which runs the chosen export extension. Profiles and field lists come
 * from a repository lookup by code when a profile is chosen at every print, and otherwise from
 * stored print settings keyed by cart type and the due-bill flag. ExportWrapper is rebuilt on
 * every export or preview, and the executeduebillprint field ties a due-bill copy to the regular
 * copy printed after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Export.ExportHelper;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.DataBase.Models.Export;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.BusinessAccess.Mail;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Core.Settings;
using Preferences = Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.HelperModels;
using Newtonsoft.Json;
using System.Windows.Documents;
using System.Reflection;
using System.Threading;
using Evvevo.POS.ExportRuntime.ExportBase;
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
   /// <summary>
   /// View model over the sales screen. Its Model is the SalesViewModel, and Model.Model is the
   /// outer object holding the settings view models, the current content and the sync helper that
   /// every repository call here passes along.
   /// </summary>
   public class ExportOptionViewModel : ViewModelBase<SalesViewModel>
    {
        /// <summary>
        /// Builds the option lists once per instance; AvailableTypesWithoutNone is a get-only
        /// property, so this constructor is the only place it can be replaced.
        /// </summary>
        public ExportOptionViewModel(SalesViewModel model) : base(model)
        {
            // The full option list comes from the payment helper. In the filter that follows, the
            // Xps entry is dropped only when third-party login access is on, while None and Mail
            // are dropped in both cases.
            this.AvailableTypes = PaymentAvailableTypes.SetExportAvaialbleTypes();
            //Remove the option like None, Xps, Mail for document
            this.AvailableTypesWithoutNone = Preferences.AppType.ThirdPartyLoginAccess ? this.AvailableTypes?.Where(i => i.Name != "None" && i.Name != "Xps" && i.Name != "Mail") : this.AvailableTypes?.Where(i => i.Name != "None" && i.Name != "Mail");
            // The repository is later cast to ExportRepositry for profile and field lookups by
            // code.
            this.ExportRepositry = new ExportRepositryAccess();
            // Counts the unfiltered list, so None and Mail are included; a null list gives zero.
            this.ExtensionCount = this.AvailableTypes?.Count() ?? 0;
            // A sales-order cart gets an extra Generate Invoice option unless the order status is
            // "Full supply" and third-party login access is off. Example: status "Full supply"
            // with access off keeps the filtered list as it is, while any other status adds the
            // option.
            if (this.Model.CartSegment.CartType == CartType.SalesOrder && ((Preferences.AppType.ThirdPartyLoginAccess) || model.SalesOrderCommon?.Status != "Full supply"))
            {
                // The Generate Invoice entry goes first, and the filtered options follow in their
                // existing order.
                var list = new List<ExtensionViewModel>();
                IExportWPFExtension generateButton = new GenerateInvoiceWPFExtension();
                var extension = new ExtensionViewModel(generateButton);
                list.Add(extension);
                list.AddRange(this.AvailableTypesWithoutNone);
                this.AvailableTypesWithoutNone = list;
            }
        }

        private ICommand exportClickCommand;
        /// <summary>
        /// Lazily creates one RelayCommand that routes a clicked option to the one-argument Export;
        /// later reads return the same instance.
        /// </summary>
        public ICommand ExportClickCommand
        {
            get
            {
                return this.exportClickCommand ?? (this.exportClickCommand = new RelayCommand<ExtensionViewModel>(Export));
            }
        }

        /// <summary>
        /// Holds the wrapper built by the latest GetFlowDocument or PerformExportOperation call;
        /// each of those calls replaces it.
        /// </summary>
        public ExportWrapper ExportWrapper { get; set; }

        public ExportRepositryAccess ExportRepositry { get; set; }

        /// <summary>
        /// Serves only as a scratch holder while a service-sale journal is split; GetPrintModel
        /// hands the object to the sale and then clears this property again.
        /// </summary>
        public DirectPrintString DirectPrintString { get; set; }

        /// <summary>
        /// Marks that a due-bill copy has already printed, so the follow-up Export call started by
        /// PerformExport does not begin yet another due copy. Export's finally block lowers it
        /// whenever isDueBill is false.
        /// </summary>
        private bool executeduebillprint = false;
        private int extensionCount;
        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public int ExtensionCount
        {
            get
            {
                return this.extensionCount;
            }
            set
            {
                this.extensionCount = value;
                this.OnPropertyChanged("ExtensionCount");
            }
        }

        /// <summary>
        /// Every option returned by the payment helper, including None and Mail.
        /// </summary>
        public IEnumerable<ExtensionViewModel> AvailableTypes { get; }
        /// <summary>
        /// Options for views that hide None and Mail, and also Xps under third-party login, with
        /// Generate Invoice first for qualifying sales orders.
        /// </summary>
        public IEnumerable<ExtensionViewModel> AvailableTypesWithoutNone { get; }

        /// <summary>
        /// Command entry point: exports the current cart with an unrestricted view and every other
        /// option at its default, so isDueBill is true. The call is not awaited, so errors are
        /// handled inside the longer overload.
        /// </summary>
        public async void Export(ExtensionViewModel item)
        {
            this.Export(item, false, this.Model.CartSegment.CartType);
        }

        //sendMail is used to send Mail directly if given in request
        public async void Export(ExtensionViewModel item, bool isRestrictView, CartType cartType, object localObject = null, bool sendMail = false, bool isDueBill = true, bool isDueReprint = false)
        {
            // The guards run in order and each can end the export: null option, Generate Invoice,
            // None, the confirm dialog, the profile check, then the printer check. Any exception
            // is logged and shown here rather than passed on, because an async void method cannot
            // be awaited by its caller.
            try
            {
                // A null option is reported to the user as an error with a fixed message, and
                // nothing is printed.
                if (item == null)
                {
                    var errorMessage = @"Facing error while generating bill receipt. Please restart GoBill and proceed further.";
                    var exception = ExceptionHandler.Exception(new Exception("Export print object is null."), errorMessage);
                    ClientException.ShowError(exception);
                    return;
                }
                else if (item.UniqueName == "Generate Invoice")
                {
                    // Generate Invoice prints nothing. It opens a fresh sales screen and loads the
                    // current sales order into it, with a loading window shown while the order is
                    // read.
                    var loadingWindow=   ShowWindowHelper.ShowLoadingWindow("Fetching Details...", this);

                    // The new sales model and its view must be in place before the loader is
                    // built, because the loader takes the new SalesViewModel from Model.Model.
                    Model.Model.CreateNewSalesModel();
                    Model.Model.AssignNewContent(Model.Model.GetView());
                    var viewModel = new SalesOrderCommonLoadViewModel(this.Model.Model.SalesViewModel);
                    viewModel.SelectedSalesOrderItem = (this.Model.SalesOrderCommon);
                    // CancellationToken.None means this load cannot be cancelled from here.
                    SOLoadState soLoadState = await viewModel.InitializeSOToSales(CancellationToken.None);

                    // The loading window closes once the order has been read, before the cart is
                    // filled from the returned load state.
                    ShowWindowHelper.ShowLoadingClose(loadingWindow, false);

                    await viewModel.LoadSaleCartSuccessTask(soLoadState);
                    return;

                }
                else if (item.Name == "None")
                {
                    // None is a valid choice that exports nothing.
                    return;
                }
                else
                {
                    // The confirmation is skipped for mail, both when sendMail requests it
                    // directly and when the chosen option is named Mail. Any answer other than Yes
                    // ends the export.
                    if (Preferences.ConfigurationFactory.ConfirmBeforePrint && !sendMail && item.Name != "Mail")
                    {
                        var msgAction = AlertHelper.ConfirmBeforePrintMessage(cartType);
                        if (msgAction != DialogResult.Yes)
                        {
                            return;
                        }
                    }

                    // An empty code means the stored profile for the cart type is used. A code is
                    // picked only when selection at every print is on and this is not a direct
                    // mail.
                    string profileCode = string.Empty;
                    if (Preferences.ConfigurationFactory.PrintingSelectionAtEveryTime && !sendMail)
                    {
                        profileCode = this.GetProfileCode(cartType);
                    }

                    // Decides whether the due-invoice profile applies. When the first payment is a
                    // DUE BILL, the first call gives true because isDueBill defaults to true. The
                    // follow-up call from PerformExport passes isDueBill false and gets false
                    // unless this is a reprint. For any other payment, only isDueReprint counts.
                    bool isDueCart = Model?.Sale?.Payments?.FirstOrDefault()?.Type == "DUE BILL" ? isDueBill || isDueReprint : isDueReprint;
                    var printProfileDetail = await this.GetPrintProfileDetail(cartType, profileCode, sendMail, isDueCart);
                    // sendMail fills the isOnlineOrder parameter of GetPrintFieldDetails, so a
                    // sales order sent by mail takes the sales field list instead of the
                    // sales-order one.
                    var printFieldDetails = await this.GetPrintFieldDetails(cartType, profileCode, sendMail, isDueCart);

                    // A missing profile or field list stops here; ValidatePrintProfile decides
                    // whether the user sees a warning.
                    if (await ValidatePrintProfile(isRestrictView, printProfileDetail, printFieldDetails))
                    {
                        // A Printer option needs a configured printer name. An empty name or the
                        // literal "None" shows a warning and ends the export.
                        if (item != null && item.CategoryName == "Printer" && (string.IsNullOrEmpty(Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.Printer) || Evvevo.POS.Core.Settings.ConfigFileResolver.ConfigInfo.Printer == "None"))
                        {
                            // Under a restricted view the warning offers no navigation. Otherwise
                            // a Yes answer opens the configuration screen at a fixed settings
                            // category.
                            var printAction = AlertHelper.PrinterConfigEnableWarning(!isRestrictView);
                            if (!isRestrictView && printAction == DialogResult.Yes)
                            {
                                this.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(this.Model.Model.Content);
                                this.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                            }
                            return;
                        }

                        // When the screen holds a list of sales, each one is exported in turn with
                        // the same profile and fields, and localObject is ignored. Otherwise the
                        // single localObject is exported, and GetPrintModel falls back to the cart
                        // when it is null.
                        if (!ListHelper.IsNullOrEmpty(this.Model.SaleList))
                        {
                            foreach (var sale in this.Model.SaleList)
                            {
                                await PerformExport(printProfileDetail, printFieldDetails, cartType, item, sale, sendMail, isDueReprint);
                            }
                        }
                        else
                        {
                            await PerformExport(printProfileDetail, printFieldDetails, cartType, item, localObject, sendMail, isDueReprint);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is wrapped with an empty message, logged with this method as
                // context, and shown to the user.
                var exception = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                ClientException.ShowError(exception);
                exception = null;
            }
            finally
            {
                // Only the follow-up due call, which passes isDueBill false, lowers the flag. It
                // does so whether its export succeeded, returned early or threw.
                if (!isDueBill)
                {
                    this.executeduebillprint = false;
                }
            }
        }

        /// <summary>
        /// Returns true only when both the profile and its fields are present. With selection at
        /// every print on, a missing part fails without a message unless ignorePrintSelectionConfig
        /// is set; otherwise the user is warned. The method contains no await and finishes
        /// synchronously.
        /// </summary>
        public async Task<bool> ValidatePrintProfile(bool isRestrictView, PrintProfileDetail printProfileDetail, List<PrintFieldDetail> printFieldDetails, bool ignorePrintSelectionConfig = false)
        {
            if (Preferences.ConfigurationFactory.PrintingSelectionAtEveryTime && (printProfileDetail == null || printFieldDetails == null) && !ignorePrintSelectionConfig)
            {
                return false;
            }

            if (printProfileDetail == null || printFieldDetails == null)
            {
                // Under a restricted view the warning comes without the offer to open settings,
                // and the result is false whatever the answer.
                var printAction = AlertHelper.ExportConfigEnableWarning(!isRestrictView);
                if (!isRestrictView && printAction == DialogResult.Yes)
                {
                    this.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(this.Model.Model.Content);
                    this.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the print model for one object, collects the main profile plus any extra
        /// profiles, and runs the export. For a due bill it then starts a second, regular copy
        /// through Export.
        /// </summary>
        public async Task PerformExport(PrintProfileDetail printProfileDetail, List<PrintFieldDetail> printFieldDetails, CartType cartType, ExtensionViewModel item, object localObject, bool sendMail, bool isDueReprint = false)
        {
            // Currency and coin names come from the profile when set and fall back to the
            // configured ones. Example: a profile with an empty CurrencyName and CurrencyUnitName
            // "Cents" uses the configured currency name with "Cents". Item grouping is off when
            // there is no profile.
            var operationResult = await GetPrintModel(localObject, cartType, new CancellationToken(), string.IsNullOrEmpty(printProfileDetail?.CurrencyName) ? ConfigFileResolver.ConfigInfo.CurrencyName : printProfileDetail.CurrencyName, string.IsNullOrEmpty(printProfileDetail?.CurrencyUnitName) ? ConfigFileResolver.ConfigInfo.CoinName : printProfileDetail.CurrencyUnitName, printProfileDetail?.IsItemGroupingEnabled ?? false);

            // A failed model build is shown to the user, and nothing is exported.
            if (operationResult != null && operationResult.HasError)
            {
                ClientException.ShowError(operationResult.InternalException);
                return;
            }

            // Mail needs a customer address unless sending was requested directly. Without an
            // address, a toast asks for one and the export ends.
            if (item.UniqueName == Resources.ExportExtension_Mail && !sendMail && string.IsNullOrEmpty(operationResult.Result.CustomerEmail))
            {
                Model.PaymentViewModel.PaymentLibViewModel.ToastAlertMessage = Resources.Email_Address_Mandatory;
                // Setting Collapsed first makes the following Visible a real change of value, so
                // the toast appears again even if it was already showing.
                Model.PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Collapsed;
                Model.PaymentViewModel.PaymentLibViewModel.ShowAlertToastMsg = Visibility.Visible;
                return;
            }

            // Set when any extra profile code cannot be found. The export still runs with the
            // profiles that were found, and the user is told afterwards.
            var multipleProfileNotFound = false;

            // The first wrapper entry is the main profile; extra profiles are appended after it in
            // the order of their codes.
            var profileWrapperDataList = new List<ProfileWrapperData>
            {
                new ProfileWrapperData
                {
                    PrintProfileDetail = printProfileDetail,
                    PrintFieldDetails = printFieldDetails,
                    IsValueBasedPrint = printProfileDetail?.IsValueBasedPrintEnabled ?? false
                }
            };

            if (printProfileDetail?.IsMultiProfilePrint == true)
            {
                // ProfileCodes is a comma-separated list, with each entry trimmed. Example: "P1,
                // P2" gives "P1" and "P2". Empty entries stay in the list and are looked up as
                // empty codes.
                var profileCodeList = printProfileDetail.ProfileCodes.Split(',')
                    .Select(i => i.Trim())
                    .ToList();

                foreach (var profileCode in profileCodeList)
                {
                    // Codes are looked up one after another through the repository, with the
                    // receipt flag set for receipt carts.
                    var profileResult = await ((ExportRepositry)this.ExportRepositry)?.GetPrintProfileDetailAsync(profileCode, this.Model.Model.SyncHelper.SyncEngine, new CancellationToken(), cartType == CartType.Receipt);

                    if (profileResult?.Result != null)
                    {
                        // The field list is fetched only for a found profile, and it may itself be
                        // null in the added entry.
                        var fieldResult = await ((ExportRepositry)this.ExportRepositry)?.GetPrintFieldDetailAsync(profileCode, this.Model.Model.SyncHelper.SyncEngine, new CancellationToken(), cartType == CartType.Receipt);

                        profileWrapperDataList.Add(new ProfileWrapperData
                        {
                            PrintProfileDetail = profileResult?.Result,
                            PrintFieldDetails = fieldResult?.Result,
                            IsValueBasedPrint = profileResult?.Result?.IsValueBasedPrintEnabled ?? false
                        });
                    }
                    else
                    {
                        multipleProfileNotFound = true;
                    }
                }
            }

            // A due copy prints when the first payment is a DUE BILL and no due copy has run yet
            // in this chain, or when a due reprint is requested. In the follow-up call the flag is
            // already set, so this is false there and no third copy starts.
            var isDuePrint = (this.executeduebillprint == false ? Model?.Sale?.Payments?.FirstOrDefault()?.Type == "DUE BILL" : false) || isDueReprint;
            // Runs synchronously; the export name it builds gets a "_due" suffix when isDuePrint
            // is true.
            this.PerformExportOperation(item, printProfileDetail, printFieldDetails, operationResult?.Result?.ToModel(), profileWrapperDataList, sendMail, isDuePrint);
            // The missing-profile alert appears after the export has run.
            if (multipleProfileNotFound)
            {
                AlertHelper.MultipleProfileNotFound();
            }

            // After a due copy, Export is called once more with isDueBill false so a second copy
            // prints with the regular sales profile. The flag is raised before that call, and the
            // nested call lowers it when it finishes.
            if (isDuePrint)
            {
                this.executeduebillprint = true;
                this.Export(item, false, cartType, localObject, isDueBill: false);
            }
        }

        /// <summary>
        /// Builds FlowDocuments for preview using the same profile and model steps as Export, but
        /// with only the main profile and without the confirmation, printer or mail checks.
        /// </summary>
        public async Task<OperationResult<List<FlowDocument>>> GetFlowDocument(object sale, CartType cartType, CancellationToken token, bool isDueBill = false, bool isCollectionPreview = false)
        {
            OperationResult<List<FlowDocument>> result = new OperationResult<List<FlowDocument>>();

            try
            {
                string profileCode = string.Empty;
                // Same profile-code rule as Export, without the sendMail exception.
                if (Preferences.ConfigurationFactory.PrintingSelectionAtEveryTime)
                {
                    profileCode = this.GetProfileCode(cartType);
                }

                // sendMail is passed as false, so the code lookup applies whenever selection at
                // every print is on.
                PrintProfileDetail printProfileDetail = await this.GetPrintProfileDetail(cartType, profileCode, false, isDueBill);
                List<PrintFieldDetail> printFieldDetails = await this.GetPrintFieldDetails(cartType, profileCode, false, isDueBill);

                // With selection at every print on, a missing part returns the empty result, whose
                // Result is null, without any warning.
                if (Preferences.ConfigurationFactory.PrintingSelectionAtEveryTime && (printProfileDetail == null || printFieldDetails == null))
                {
                    return result;
                }

                // Otherwise the warning always offers the settings screen, because this path has
                // no restricted view.
                if (printProfileDetail == null || printFieldDetails == null)
                {
                    var printAction = AlertHelper.ExportConfigEnableWarning(true);
                    if (printAction == DialogResult.Yes)
                    {
                        Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(Model.Model.Content);
                        Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                    }
                    return result;
                }

                // isCollectionPreview makes a collection-entry cart build its model from a Sale
                // instead of a CollectionEntry.
                var operationResult = await GetPrintModel(sale, cartType, new CancellationToken(), string.IsNullOrEmpty(printProfileDetail?.CurrencyName) ? ConfigFileResolver.ConfigInfo.CurrencyName : printProfileDetail.CurrencyName, string.IsNullOrEmpty(printProfileDetail?.CurrencyUnitName) ? ConfigFileResolver.ConfigInfo.CoinName : printProfileDetail.CurrencyUnitName, printProfileDetail?.IsItemGroupingEnabled ?? false, isCollectionPreview);

                // Only the main profile is wrapped; IsMultiProfilePrint is not expanded for
                // previews.
                List<ProfileWrapperData> profileWrapperDataList = new List<ProfileWrapperData>();
                profileWrapperDataList.Add(new ProfileWrapperData() { PrintProfileDetail = printProfileDetail, PrintFieldDetails = printFieldDetails, IsValueBasedPrint = printProfileDetail?.IsValueBasedPrintEnabled ?? false });

                // This replaces the shared ExportWrapper. Unlike PerformExportOperation, the
                // wrapper's own IsValueBasedPrint keeps its default, and the flag is carried only
                // in the wrapper data entry.
                ExportWrapper = new ExportWrapper()
                {
                    Name = "POS",
                    HasPixel = true,
                    PrintProfileDetail = printProfileDetail,
                    PrintFieldDetails = printFieldDetails,
                    PrintModel = operationResult.Result.ToModel(),
                    PrintWrapperData = profileWrapperDataList,
                };
                IExportConfiguration export = new ExportWrapperBase();
                // The runtime's result is cast to ExportResult and its documents to
                // List<FlowDocument>; each as-cast gives null for any other runtime type.
                var exportResult = export.GetFlowDocument(ExportWrapper, false) as ExportResult;
                List<FlowDocument> documents = exportResult.FlowDocuments as List<FlowDocument>;

                result.Result = documents;
                return result;
            }
            catch (Exception ex)
            {
                // Unlike Export, this method logs a failure and then rethrows the inner exception
                // of the wrapped one, so callers must handle it.
                var exception = ExceptionHandler.Exception(ex, ex.Message);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                throw exception.InnerException;
            }

        }

        /// <summary>
        /// Asks the configuration view model for a profile code for this cart type, passing false
        /// as its second argument.
        /// </summary>
        public string GetProfileCode(CartType cartType)
        {
            return this.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.GetProfileCode(cartType, false);
        }

        /// <summary>
        /// Resolves the main print profile. With selection at every print on and no direct mail, it
        /// is looked up by code; otherwise it is read from stored print settings by cart type.
        /// isDueBill matters only for cart types that reach the default branch.
        /// </summary>
        public async Task<PrintProfileDetail> GetPrintProfileDetail(CartType cartType, string profile, bool sendMail = false, bool isDueBill = false)
        {
            if (Preferences.ConfigurationFactory.PrintingSelectionAtEveryTime && !sendMail)
            {
                var printProfileDetailResult = await ((ExportRepositry)this.ExportRepositry)?.GetPrintProfileDetailAsync(profile, this.Model.Model.SyncHelper.SyncEngine, new CancellationToken(), cartType == CartType.Receipt);

                // The lookup's Result is returned as is, and it can be null when the code is not
                // found.
                return printProfileDetailResult.Result;
            }

            // Both return kinds share the sales-return profile, while Invoice, DYNAMICSALE and any
            // other unlisted type fall to the default. Each as-cast yields null when the stored
            // object is not a PrintProfileDetail, and ValidatePrintProfile then treats the profile
            // as missing.
            switch (cartType)
            {
                case CartType.SalesReturn:
                    return Preferences.PrintSettings.SalesReturnPrintProfileDetail as PrintProfileDetail;
                case CartType.SalesOrder:
                    return Preferences.PrintSettings.SalesOrderPrintProfileDetail as PrintProfileDetail;
                case CartType.JobOrder:
                    return Preferences.PrintSettings.JobOrderPrintProfileDetail as PrintProfileDetail;
                case CartType.ItemWiseSalesReturn:
                    return Preferences.PrintSettings.SalesReturnPrintProfileDetail as PrintProfileDetail;
                case CartType.Receipt:
                    return Preferences.PrintSettings.ReceiptsPrintProfileDetail as PrintProfileDetail;
                case CartType.CollectionEntry:
                    return Preferences.PrintSettings.CollectionEntryPrintProfileDetail as PrintProfileDetail;
                case CartType.KitchenOrderTicket:
                    return Preferences.PrintSettings.KitchenOrdersPrintProfileDetail as PrintProfileDetail;
                // Example: an invoice with isDueBill true uses the due-invoice profile, and with
                // false it uses the sales profile.
                default:
                    if(isDueBill)
                        return Preferences.PrintSettings.DueInvoicePrintProfileDetail as PrintProfileDetail;
                    return Preferences.PrintSettings.SalesPrintProfileDetail as PrintProfileDetail;
            }
        }

        /// <summary>
        /// Builds mail data for the invoice. The method has no await and blocks on the mail call's
        /// Result before returning.
        /// </summary>
        public async Task<MailInvoiceData> MailInvoiceData(CartSegment cartSegment, PrintModel printModel, bool sendMail)
        {
            // The invoice number without its prefix must parse as a long; long.Parse throws on
            // anything else.
            long invoiceNo = long.Parse(printModel.InvoiceNoWithoutPrefix);
            // BillDate must be a two-digit day, a two-digit month and a four-digit year separated
            // by slashes. It is rewritten as year-month-day with a midnight time, and any other
            // layout throws FormatException.
            string date = DateTime.ParseExact(printModel.BillDate, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture).ToString("yyyy-MM-dd") + " 00:00:00";
            TriggerMail triggerMail = new TriggerMailAccess();
            // Only the customer address, invoice number, date, the cart's DONumber and sendMail
            // vary; the other arguments are fixed, including "pdf" twice.
            var mailInvoiceData = triggerMail.GetMailInvoiceData(printModel.CustomerEmail, "", "", invoiceNo, date, null, null, "", "pdf", "pdf", cartSegment.DONumber, sendMail).Result.Result;
            return mailInvoiceData;
        }

        /// <summary>
        /// Resolves the field list the same way as GetPrintProfileDetail, with two differences. The
        /// code lookup runs whenever selection at every print is on, and a sales order flagged as
        /// online takes the sales field list.
        /// </summary>
        public async Task<List<PrintFieldDetail>> GetPrintFieldDetails(CartType cartType, string profile, bool isOnlineOrder = false, bool isDueBill = false)
        {
            if (Preferences.ConfigurationFactory.PrintingSelectionAtEveryTime)
            {
                var printFieldDetailsResult = await ((ExportRepositry)this.ExportRepositry)?.GetPrintFieldDetailAsync(profile, this.Model.Model.SyncHelper.SyncEngine, new CancellationToken(), cartType == CartType.Receipt);

                // Null when the code has no field list.
                return printFieldDetailsResult.Result;
            }

            switch (cartType)
            {
                case CartType.SalesReturn:
                    return Preferences.PrintSettings.SalesReturnPrintFieldDetails as List<PrintFieldDetail>;
                case CartType.SalesOrder:
                    // Export passes sendMail here, so a mailed sales order prints with the sales
                    // fields.
                    return isOnlineOrder ? Preferences.PrintSettings.SalesPrintFieldDetails as List<PrintFieldDetail> : Preferences.PrintSettings.SalesOrderPrintFieldDetails as List<PrintFieldDetail>;
                case CartType.JobOrder:
                    return Preferences.PrintSettings.JobOrderPrintFieldDetails as List<PrintFieldDetail>;
                case CartType.ItemWiseSalesReturn:
                    return Preferences.PrintSettings.SalesReturnPrintFieldDetails as List<PrintFieldDetail>;
                case CartType.Receipt:
                    return Preferences.PrintSettings.ReceiptsPrintFieldDetails as List<PrintFieldDetail>;
                case CartType.CollectionEntry:
                    return Preferences.PrintSettings.CollectionEntryPrintFieldDetails as List<PrintFieldDetail>;
                case CartType.KitchenOrderTicket:
                    return Preferences.PrintSettings.KitchenOrdersPrintFieldDetails as List<PrintFieldDetail>;
                // Due bills reach the due-invoice fields only through the default branch, matching
                // the profile side.
                default:
                    if(isDueBill)
                        return Preferences.PrintSettings.DueInvoicePrintFieldDetails as List<PrintFieldDetail>;
                    return Preferences.PrintSettings.SalesPrintFieldDetails as List<PrintFieldDetail>;
            }
        }

        /// <summary>
        /// Builds the export wrapper from the chosen profiles and the model, then runs the selected
        /// export extension and blocks until it finishes. A null main profile only shows the
        /// settings warning.
        /// </summary>
        private void PerformExportOperation(ExtensionViewModel item, PrintProfileDetail printProfileDetail, List<PrintFieldDetail> printFieldDetails, PrintModel printModel, IEnumerable<ProfileWrapperData> profileWrapperDataList, bool sendMail, bool isDue = false)
        {
            if (printProfileDetail == null)
            {
                var printAction = AlertHelper.ExportConfigEnableWarning(true);
                if (printAction == DialogResult.Yes)
                {
                    Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(Model.Model.Content);
                    Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                }
            }
            else
            {
                // Replaces the shared ExportWrapper; PrintWrapperData carries every profile entry,
                // with the main one first.
                ExportWrapper = new ExportWrapper()
                {
                    Name = "POS",
                    HasPixel = true,
                    PrintProfileDetail = printProfileDetail,
                    PrintFieldDetails = printFieldDetails,
                    PrintModel = printModel.ToModel(),
                    IsValueBasedPrint = printProfileDetail.IsValueBasedPrintEnabled,
                    PrintWrapperData = profileWrapperDataList,
                };

                // The name handed to the extension. Example: InvoiceNo "S12" and CustomerName
                // "CustA" give "S12_CustA"; with no customer name the name is "S12". A due copy
                // appends "_due", as in "S12_CustA_due". A null model leaves the name empty.
                string value = string.Empty;
                if (printModel != null)
                {
                    value = printModel.InvoiceNo + (string.IsNullOrEmpty(printModel.CustomerName) ? string.Empty : "_" + printModel.CustomerName);
                    value = isDue ? value + "_due" : value;
                }

                // Uses the option's own extension, or the first configured one when the option
                // model is not an export extension. BuildNew creates an instance bound to this
                // wrapper.
                var exportExtension = (item.Model as IExportWPFExtension ?? CoreConfigurationHelper.GetExportWPFExtensions().FirstOrDefault()).BuildNew(ExportWrapper);

                // For a mail extension, mail data is fetched synchronously, and the name is
                // replaced by the mail content resource.
                if (exportExtension.SendMail)
                {
                    ExportWrapper.MailInvoiceData = MailInvoiceData(Model.CartSegment, printModel, sendMail).Result;
                    value = Resources.Mail_Content;
                }

                // The extension's own wrapper must carry both fields and a profile; otherwise the
                // user is told the profile is not valid, and nothing is exported.
                if (exportExtension != null && exportExtension.ExportWrapper.PrintFieldDetails != null && exportExtension.ExportWrapper.PrintProfileDetail != null)
                {
                    // Runs with the configured printer name and blocks until done; its return
                    // value is discarded.
                    _ = exportExtension.OnPerformExportCustomization(ConfigFileResolver.ConfigInfo.Printer, value).Result;
                }
                else
                {
                    AlertHelper.NotAValidPrintProfile();
                }
            }
        }

        /// <summary>
        /// Turns the cart, or the passed object, into a PrintModel by cart type, filling in
        /// products and customers from the local repositories first. Failures are logged and the
        /// result built so far is returned, which is null when the failure came before the model
        /// was constructed.
        /// </summary>
        private async Task<OperationResult<PrintModel>> GetPrintModel(object localObject, CartType cartType, CancellationToken token, string currencyName, string currencyCoinName, bool isItemGroup, bool isCollectionPreview = false)
        {
            Log.Info("Inside get print model");
            OperationResult<PrintModel> printModelResult = null;
            try
            {
                // Cart types not listed here build nothing and return null.
                switch (cartType)
                {
                    case CartType.SalesOrder:
                    case CartType.JobOrder:
                    case CartType.KitchenOrderTicket:
                        {
                            // Orders take one of two shapes: SalesOrderCommon when the common
                            // order process is on, and SalesOrder otherwise.
                            if (Preferences.CurrentVertical.IsCommonSalesOrderProcess)
                            {
                                var productResult = new OperationResult<List<Product>>();
                                // A passed object of another type falls back to the current cart's
                                // order.
                                var salesOrderCommon = localObject as SalesOrderCommon ?? this.Model.SalesOrderCommon;
                                var productAccess = new ProductRepositryAccess();
                                // Products are fetched in one call and attached by Id; lines with
                                // no match keep their current Product.
                                var productIdList = salesOrderCommon.Products.Select(i => i.Id).ToList();
                                productResult = await productAccess.GetItemByIdList(productIdList, this.Model.Model.SyncHelper.SyncEngine, token);

                                if (productResult.Result != null && productResult.Result.Count > 0)
                                {
                                    salesOrderCommon.Products.ForEach(i =>
                                    {
                                        if (productResult.Result.FirstOrDefault(j => i.Id == j.Id) != null)
                                        {
                                            i.Product = productResult.Result.FirstOrDefault(j => i.Id == j.Id);
                                        }

                                    });
                                }

                                // A second lookup by the same ids, whose result is passed to
                                // ConstructModel.
                                var  getItemByIdResult = await productAccess.GetItemByID(GetSalesOrderCommonProductIdList(salesOrderCommon.Products), this.Model.Model.SyncHelper.SyncEngine, token);

                                var unicodeCustomerResult = new OperationResult<UnicodeCustomer>();
                                var unicodeCustomer = new UnicodeCustomer();

                                // Only the first customer is used. Its unicode fields feed the
                                // print, its state name is filled from the GST master by state
                                // code, and the customer list is cut down to that one customer.
                                if (salesOrderCommon?.Customers?.Count > 0)
                                {
                                    unicodeCustomer = new UnicodeCustomer
                                    {
                                        CustomerUnicodeName = salesOrderCommon?.Customers?.FirstOrDefault()?.UnicodeName,
                                        CustomerUnicodeAddress1 = salesOrderCommon?.Customers?.FirstOrDefault()?.UnicodeAddress1,
                                        CustomerUnicodeAddress2 = salesOrderCommon?.Customers?.FirstOrDefault()?.UnicodeAddress2,
                                        CustomerUnicodeArea = salesOrderCommon?.Customers?.FirstOrDefault()?.UnicodeAddress2,
                                    };
                                    unicodeCustomerResult.Result = unicodeCustomer;

                                    var customerData = salesOrderCommon?.Customers?.FirstOrDefault();
                                    var gstCheckResult = await new CustomerRepositryAccess().GetGstMasterByStateCode(customerData.StateCode, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                                    if (gstCheckResult != null && gstCheckResult.Result != null)
                                    {
                                        customerData.StateName = gstCheckResult.Result.Name;
                                    }
                                    salesOrderCommon.Customers = new List<SalesOrderCommonCustomer>() { customerData };
                                }

                                // This overload receives the profile's currency and coin names and
                                // its grouping flag.
                                printModelResult = await new PrintExtensionAccess().ConstructModel(salesOrderCommon, getItemByIdResult.Result, unicodeCustomerResult.Result, isItemGroup, this.Model.Model.SyncHelper.SyncEngine, currencyName, currencyCoinName);
                            }
                            else
                            {
                                // The other order shape, with the cart's SalesOrder as the
                                // fallback.
                                var salesOrder = localObject as SalesOrder ?? this.Model.SalesOrder;

                                var productAccess = new ProductRepositryAccess();

                                // Each line's product is fetched one at a time by ItemCode; a
                                // failed or empty lookup leaves the line unchanged.
                                foreach (var salesOrderDetail in salesOrder.SalesOrderDetails)
                                {
                                    var salesOrderDetailItemResult = await productAccess.GetProuctByIdAsync(salesOrderDetail.ItemCode, this.Model.Model.SyncHelper.SyncEngine, token);

                                    if (!salesOrderDetailItemResult.HasError && salesOrderDetailItemResult.Result != null)
                                    {
                                        salesOrderDetail.Product = salesOrderDetailItemResult.Result;
                                    }
                                }

                                var getItemByIdResult = await productAccess.GetItemByID(GetProductIdList(salesOrder.SalesOrderDetails), this.Model.Model.SyncHelper.SyncEngine, token);

                                var unicodeCustomerResult = new OperationResult<UnicodeCustomer>();
                                var unicodeCustomer = new UnicodeCustomer();
                                // With no customer object the id comes from CustCode; with one, it
                                // comes from the object's Id.
                                long CusId = salesOrder.Customers == null ? salesOrder.CustCode : salesOrder.Customers?.Id ?? 0;

                                // A customer object whose id is 0 supplies the unicode fields
                                // directly, and any other case searches the customer by CusId.
                                // Example: CustCode 57 with no customer object searches id 57.
                                if (CusId == 0 && salesOrder?.Customers != null)
                                {
                                    unicodeCustomer = new UnicodeCustomer
                                    {
                                        CustomerUnicodeName = salesOrder?.Customers?.UnicodeName,
                                        CustomerUnicodeAddress1 = salesOrder?.Customers?.UnicodeAddress1,
                                        CustomerUnicodeAddress2 = salesOrder?.Customers?.UnicodeAddress2,
                                        CustomerUnicodeArea = salesOrder?.Customers?.UnicodeAddress2,
                                    };
                                    unicodeCustomerResult.Result = unicodeCustomer;
                                }
                                else
                                {
                                    CustomerRepositry customerAccess = new CustomerRepositryAccess();
                                    unicodeCustomerResult = await customerAccess.GetUnicodeCustomerIdORMobileBySearchAsync(CusId, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);
                                }

                                // This overload gets the configured currency and coin names and no
                                // grouping flag.
                                printModelResult = await new PrintExtensionAccess().ConstructModel(salesOrder, getItemByIdResult.Result, unicodeCustomerResult.Result, ConfigFileResolver.ConfigInfo.CurrencyName, ConfigFileResolver.ConfigInfo.CoinName);
                            }

                            break;
                        }
                    case CartType.Invoice:
                    case CartType.DYNAMICSALE:
                        {
                            var productResult = new OperationResult<List<Product>>();
                            // With the service-sale setting on, the sale is first posted to the
                            // service. The returned journal, QR text and reference number are
                            // stored on the cart's Sale before the print model is built.
                            if (Preferences.ConfigurationFactory.ShouldCallServiceSale)
                            {
                                // Built from the cart's Sale and bill items, not from localObject.
                                var serviceSalesBuilderResult = await new SaleBuilderAccess().GetServiceSalesBuilderAsync(this.Model.Sale, this.Model.BillGridViewModel.ModelBillItem, this.Model.CartSegment.IsPrintScreen, token);
                                if (serviceSalesBuilderResult?.Result != null)
                                {
                                    var postSalesResult = await new SalesServiceRepositryAccess().PostSalesAsync(serviceSalesBuilderResult.Result, token);
                                    if (!postSalesResult.HasError && postSalesResult?.Result != null)
                                    {
                                        this.DirectPrintString = new DirectPrintString();
                                        string journal = postSalesResult.Result.Journal;
                                        // A bare line feed counts as a line break when
                                        // Environment.NewLine is absent, and with no line break
                                        // left the header is empty. Example:
                                        // "H1\r\nH2\r\nF\r\n" loses its trailing break and becomes
                                        // "H1\r\nH2\r\nF". The footer is then "F" and the header
                                        // is "H1\r\nH2".
                                        int lastLineBreak = journal.LastLineBreakIndex();
                                        journal = lastLineBreak >= 0 ? journal.Remove(lastLineBreak) : journal;
                                        int headerEnd = journal.LastLineBreakIndex();
                                        this.DirectPrintString.FooterText = journal.Split('\n').Last();
                                        this.DirectPrintString.HeaderText = headerEnd >= 0 ? journal.Remove(headerEnd) : string.Empty;
                                        this.DirectPrintString.QRCodeText = postSalesResult.Result.VerificationQRCode;
                                        this.Model.Sale.PrintString = this.DirectPrintString;
                                        // The service's IN value becomes the sale's transaction
                                        // reference.
                                        this.Model.Sale.TransactionRefNo = postSalesResult.Result.IN;
                                        this.DirectPrintString = null;
                                    }
                                    else
                                    {
                                        // This throw is caught by this method's own catch block,
                                        // so the caller receives a null result instead of the
                                        // exception.
                                        throw postSalesResult.InternalException.InnerException;
                                    }
                                }
                            }

                            Log.Info("Contract 1");
                            // From here on the passed Sale is used when given, and the cart's Sale
                            // otherwise.
                            var sale = localObject as Sale ?? this.Model.Sale;

                            var productAccess = new ProductRepositryAccess();
                            var productIdList = sale.Products.Select(i => i.Id).ToList();
                            var productIdResult = await productAccess.GetItemByIdList(productIdList, this.Model.Model.SyncHelper.SyncEngine, token);

                            productResult.Result = productIdResult.Result;

                            // With third-party login access and a sales-order number on the cart,
                            // the sale prints that number with an empty order prefix.
                            if (Preferences.AppType.ThirdPartyLoginAccess && !string.IsNullOrEmpty(this.Model.CartSegment.SONOContent))
                            {
                                sale.SalesOrderNo = this.Model.CartSegment.SONOContent;
                                sale.SalesActAsOrderPrefix = string.Empty;
                            }

                            if (productResult.Result != null && productResult.Result.Count > 0)
                            {
                                // Same attach-by-Id rule as in the sales-order branch.
                                sale.Products.ForEach(i =>
                                {
                                    if (productResult.Result.FirstOrDefault(j => i.Id == j.Id) != null)
                                        i.Product = productResult.Result.FirstOrDefault(j => i.Id == j.Id);
                                });
                            }

                            Log.Info("Contract 2");
                            var unicodeProductResult = new OperationResult<List<UnicodeProduct>>();

                            Log.Info("Contract 4");
                            var salesItems = sale.Products;
                            // Unicode product data is read for the sale's products and passed on
                            // to ConstructModel.
                            unicodeProductResult = await productAccess.GetUnicodeProductListAsync(sale.Products, this.Model.Model.SyncHelper.SyncEngine, token);
                            Log.Info("Contract 5");
                            var unicodeCustomerResult = new OperationResult<UnicodeCustomer>();
                            var unicodeCustomer = new UnicodeCustomer();
                            // CusId decides below whether the customer comes from the sale itself
                            // or from a search.
                            var CusId = (int)sale?.CustomerId;
                            // As with orders, the first customer gets its state name from the GST
                            // master and becomes the only customer.
                            if (sale?.Customers?.Count > 0)
                            {
                                var customerData = sale?.Customers?.FirstOrDefault();
                                var gstCheckResult = await new CustomerRepositryAccess().GetGstMasterByStateCode(customerData.StateCode, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                                if (gstCheckResult != null && gstCheckResult.Result != null)
                                {
                                    customerData.StateName = gstCheckResult.Result.Name;
                                }
                                sale.Customers = new List<SaleCustomer>() { customerData };
                            }
                            Log.Info("Contract 6");
                            if (CusId == 0 && sale?.Customers?.Count > 0)
                            {
                                //NOTE: For when searching customer from Sales Return.
                                unicodeCustomer = new UnicodeCustomer
                                {
                                    CustomerUnicodeName = sale?.Customers?.FirstOrDefault()?.UnicodeName,
                                    CustomerUnicodeAddress1 = sale?.Customers?.FirstOrDefault()?.UnicodeAddress1,
                                    CustomerUnicodeAddress2 = sale?.Customers?.FirstOrDefault()?.UnicodeAddress2,
                                    CustomerUnicodeArea = sale?.Customers?.FirstOrDefault()?.UnicodeAddress2,
                                };
                                unicodeCustomerResult.Result = unicodeCustomer;
                            }
                            else
                            {
                                CustomerRepositry customerAccess = new CustomerRepositryAccess();
                                // The search uses sale.CustomerId and the caller's token.
                                unicodeCustomerResult = await customerAccess.GetUnicodeCustomerIdORMobileBySearchAsync(sale.CustomerId, this.Model.Model.SyncHelper.SyncEngine, token);
                            }
                            Log.Info("Contract 7");
                            // Uses the profile's currency and coin names and its grouping flag.
                            printModelResult = await new PrintExtensionAccess().ConstructModel(sale, unicodeProductResult.Result, unicodeCustomerResult.Result, isItemGroup, this.Model.Model.SyncHelper.SyncEngine, currencyName, currencyCoinName);

                            break;
                        }
                    case CartType.SalesReturn:
                    case CartType.ItemWiseSalesReturn:
                        {
                            // Returns use the passed SaleReturn when given, and the cart's
                            // otherwise.
                            var saleReturn = localObject as SaleReturn ?? this.Model.SaleReturn;
                            var productAccess = new ProductRepositryAccess();

                            if (saleReturn?.Customers?.Count > 0)
                            {
                                var customerData = saleReturn?.Customers?.FirstOrDefault();
                                var gstCheckResult = await new CustomerRepositryAccess().GetGstMasterByStateCode(customerData.StateCode, this.Model.Model.SyncHelper.SyncEngine, CancellationToken.None);

                                if (gstCheckResult != null && gstCheckResult.Result != null)
                                {
                                    customerData.StateName = gstCheckResult.Result.Name;
                                }
                                saleReturn.Customers = new List<SaleReturnCustomer>() { customerData };
                            }

                            var productList = new List<Product>();

                            // Each returned product is fetched by Id, and found products are both
                            // attached to their line and collected for the service-sale request.
                            if (saleReturn != null && saleReturn.Products != null)
                            {
                                foreach (var product in saleReturn.Products)
                                {
                                    var productResult = await productAccess.GetProuctByIdAsync(product.Id, this.Model.Model.SyncHelper.SyncEngine, token);

                                    if (!productResult.HasError && productResult.Result != null)
                                    {
                                        productList.Add(productResult.Result);
                                        product.Product = productResult.Result;
                                    }
                                }
                            }

                            if (Preferences.ConfigurationFactory.ShouldCallServiceSale)
                            {
                                // Posts the cart's SaleReturn with the collected products, not the
                                // passed object.
                                var serviceSalesBuilderResult = await new SaleBuilderAccess().GetServiceSalesBuilderAsync(this.Model.SaleReturn, productList, this.Model.CartSegment.IsPrintScreen, token);
                                if (serviceSalesBuilderResult?.Result != null)
                                {
                                    var postSalesResult = await new SalesServiceRepositryAccess().PostSalesAsync(serviceSalesBuilderResult.Result, token);
                                    if (!postSalesResult.HasError && postSalesResult?.Result != null)
                                    {
                                        this.DirectPrintString = new DirectPrintString();
                                        string journal = postSalesResult.Result.Journal;
                                        // Same journal layout and line-break rule as the sales
                                        // branch: the trailing break is dropped, the last line
                                        // becomes the footer and the rest becomes the header.
                                        int lastLineBreak = journal.LastLineBreakIndex();
                                        journal = lastLineBreak >= 0 ? journal.Remove(lastLineBreak) : journal;
                                        int headerEnd = journal.LastLineBreakIndex();
                                        this.DirectPrintString.FooterText = journal.Split('\n').Last();
                                        this.DirectPrintString.HeaderText = headerEnd >= 0 ? journal.Remove(headerEnd) : string.Empty;
                                        this.DirectPrintString.QRCodeText = postSalesResult.Result.VerificationQRCode;
                                        this.Model.SaleReturn.PrintString = this.DirectPrintString;
                                        this.Model.SaleReturn.TransactionRefNo = postSalesResult.Result.IN;
                                        this.DirectPrintString = null;
                                    }
                                    else
                                    {
                                        // Caught by this method's own catch block, as in the sales
                                        // branch.
                                        throw postSalesResult.InternalException.InnerException;
                                    }
                                }
                            }

                            // No product or customer lookups are passed for returns.
                            printModelResult = await new PrintExtensionAccess().ConstructModel(saleReturn, null, null, isItemGroup, this.Model.Model.SyncHelper.SyncEngine, currencyName, currencyCoinName);
                            break;
                        }
                    case CartType.Receipt:
                        {
                            var salesReceipt = localObject as Receipts ?? this.Model.Receipts;
                            // Only the first receipt customer is kept.
                            if (salesReceipt?.Customers?.Count > 0)
                            {
                                var customerData = salesReceipt.Customers.FirstOrDefault();
                                salesReceipt.Customers = new List<ReceiptCustomers>() { customerData };
                            }
                            printModelResult = await new PrintExtensionAccess().ConstructModel(salesReceipt, null, null, isItemGroup, this.Model.Model.SyncHelper.SyncEngine, currencyName, currencyCoinName);
                            break;
                        }
                    case CartType.CollectionEntry:
                        {
                            // A preview builds from a Sale with the profile's currency, while a
                            // real collection entry uses the configured currency and coin names.
                            if (isCollectionPreview)
                            {
                                var sale = localObject as Sale ?? this.Model.Sale;
                                printModelResult = await new PrintExtensionAccess().ConstructModel(sale, null, null, isItemGroup, this.Model.Model.SyncHelper.SyncEngine, currencyName, currencyCoinName);
                            }
                            else
                            {
                                var collectionEntry = localObject as CollectionEntry ?? this.Model.CollectionEntry;
                                printModelResult = await new PrintExtensionAccess().ConstructModel(collectionEntry, null, null, isItemGroup, this.Model.Model.SyncHelper.SyncEngine, ConfigFileResolver.ConfigInfo.CurrencyName, ConfigFileResolver.ConfigInfo.CoinName);
                            }
                            break;
                        }
                    default:
                        break;
                }
                // The finished result is written to the log as JSON, with null values omitted and
                // a custom contract resolver.
                var printModelResultJsonSerializerSettings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    ContractResolver = new JsonIgnoreAttributeIgnorerContractResolver()
                };
                var printModelResultJson = JsonConvert.SerializeObject(printModelResult, printModelResultJsonSerializerSettings);
                Log.Info("***Print String***** ");
                Log.Info(printModelResultJson);
                return printModelResult;
            }
            catch (Exception ex)
            {
                // Returns whatever was assigned before the failure.
                Log.Error(ex);
                return printModelResult;
            }
        }

        /// <summary>
        /// One ItemCode per line in line order, with duplicates kept.
        /// </summary>
        private List<long> GetProductIdList(List<SalesOrderDetail> salesOrderDetails)
        {
            var productIdList = new List<long>();

            foreach (var item in salesOrderDetails)
            {
                productIdList.Add(item.ItemCode);
            }

            return productIdList;
        }

        /// <summary>
        /// One Id per product line in order, with duplicates kept; used for the second product
        /// lookup of the common order shape.
        /// </summary>
        private List<long> GetSalesOrderCommonProductIdList(List<SalesOrderCommonProduct> salesOrderDetails)
        {
            var productIdList = new List<long>();

            foreach (var item in salesOrderDetails)
            {
                productIdList.Add(item.Id);
            }

            return productIdList;
        }

    }

}
