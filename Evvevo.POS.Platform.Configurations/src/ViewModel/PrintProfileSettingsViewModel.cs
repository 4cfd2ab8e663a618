/*
 * Backs the print-profile settings screen. For each document kind (invoice, sales order, job
 * order, sales return, receipt, kitchen order, collection entry, due invoice) it holds the
 * available profiles, the chosen profile and visibility flags, and the constructor derives those
 * flags from AppSettings.WebReporter switches. The item lists must be filled before
 * AssignSelectedPrintProfile runs; it reads the saved PrintProfileSettings and pushes each stored
 * code back through the matching Selected…PrintProfile setter. Each setter that receives a
 * non-null profile updates Model.PrintProfileSettings, starts an unawaited save, and loads profile
 * and field details into the shared AppSettings.WebReporter.PrintSettings. The preview commands
 * fetch the latest transaction of a kind, check that a non-zero profile code is saved, and render
 * it through MenusToClientBridge as flow documents.
 */
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess.Settings;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Configurations.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    /// <summary>
    /// State is split between this view model's own fields and two shared objects:
    /// Model.PrintProfileSettings, which holds the saved codes as strings, and
    /// AppSettings.WebReporter.PrintSettings, which holds the loaded profile and field details.
    /// Changing a selection updates both of them.
    /// </summary>
    public class PrintProfileSettingsViewModel : ViewModelBase<ConfigurationViewModel>
    {
        /// <summary>
        /// Current selection per document kind. A setter ignores null, so a field keeps its last
        /// non-null value once it has been set.
        /// </summary>
        private PrintProfileDetail selectedPrintProfile, selectedSalesOrderPrintProfile, selectedSalesReturnPrintProfile, selectedJobOrderPrintProfile;
        private List<PrintProfileDetail> printProfileItems;
        private List<PrintProfileDetail> salesOrderPrintProfileItems, dueInvoicePrintProfileItems;
        private List<PrintProfileDetail> jobOrderPrintProfileItems;
        private List<PrintProfileDetail> salesReturnPrintProfileItems;
        private List<PrintProfileDetail> receiptsPrintProfileItems;
        private List<PrintProfileDetail> kitchenOrdersPrintProfileItems;
        /// <summary>
        /// These feature flags start Collapsed, and only the constructor switches them to Visible.
        /// </summary>
        private Visibility supportSO = Visibility.Collapsed;
        private Visibility supportDueInvoice = Visibility.Collapsed;
        private Visibility supportJobOrder = Visibility.Collapsed, supportSalesReturn = Visibility.Collapsed;
        /// <summary>
        /// This is the only visibility flag that starts Visible; the constructor overwrites it from
        /// the country-specific ShowPreview setting.
        /// </summary>
        private Visibility showPrinterSelectionGroup = Visibility.Visible;
        private ICommand salesPreviewClickCommand, salesOrderPreviewClickCommand, jobOrderPreviewClickCommand;
        private ICommand salesReturnPreviewClickCommand, receiptsPreviewClickCommand, kitchenOrdersPreviewClickCommand;
        private Visibility showReceiptPrint = Visibility.Collapsed, showKitchenOrdersPrint = Visibility.Collapsed;
        private PrintProfileDetail selectedReceiptsPrintProfile, selectedKitchenOrdersPrintProfile;
        private PrintProfileDetail selectedCollectionEntryPrintProfile;
        private List<PrintProfileDetail> collectionEntryPrintProfileItems;
        private Visibility showCollectionEntryPrint = Visibility.Collapsed;
        private PrintProfileDetail selectedDueInvoicePrintProfile;
        /// <summary>
        /// Per-kind printer selection groups start hidden and are shown by the matching profile
        /// setter once a non-zero profile code is stored.
        /// </summary>
        private Visibility showInvoicePrinterSelectionGroup = Visibility.Collapsed;
        private Visibility showDueInvoicePrinterSelectionGroup = Visibility.Collapsed;
        private Visibility showSOPrinterSelectionGroup = Visibility.Collapsed;
        private Visibility showCollectionEntryPrinterSelectionGroup = Visibility.Collapsed;
        private ICommand collectionEntryPreviewClickCommand;
        private ICommand dueInvoicePreviewClickCommand;
        /// <summary>
        /// Reads feature switches once at construction; later changes to AppSettings are not
        /// reflected unless these properties are set again.
        /// </summary>
        public PrintProfileSettingsViewModel(ConfigurationViewModel model) : base(model)
        {
            // Sales orders need both the app type and the current base product to allow them. The
            // null-conditional comparison to true treats a missing base product as false.
            if (AppSettings.WebReporter.AppType.HasSalesOrderOption && AppSettings.WebReporter.CurrentBaseProduct?.HasSalesOrderOption == true)
            {
                SupportSO = Visibility.Visible;
            }
            if (AppSettings.WebReporter.CurrentVertical?.IsAvailableJobOrderOption == true)
            {
                SupportJobOrder = Visibility.Visible;
            }
            // Any null along the AppType or CurrentBaseProduct chain yields false, which
            // BoolHelper turns into the hidden state.
            SupportSalesReturn = BoolHelper.ToVisibility(AppSettings.WebReporter.AppType?.HasSalesReturnOption == true &&
                AppSettings.WebReporter.CurrentBaseProduct?.HasSalesReturn == true && AppSettings.WebReporter.AppType?.HasSalesReturnOption == true);
            if (AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.AllowReceiptOption == true)
            {
                ShowReceiptPrint = Visibility.Visible;
            }
            if (AppSettings.WebReporter.CurrentVertical != null && AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical == true)
            {
                ShowKitchenOrdersPrint = Visibility.Visible;
            }
            if (AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.AllowCollectionEntry == true)
            {
                ShowCollectionEntryPrint = Visibility.Visible;
            }
            // Due invoices need AllowCollectionDue on the configuration factory and a positive
            // IsDueInvoice answer from the menus bridge reached through Model.Model.
            if ((AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.AllowCollectionDue == true) && (Model.Model.MenusToClientBridge.IsDueInvoice()))
            {
                SupportDueInvoice = Visibility.Visible;
            }
            // When CountrySpecific is null the preview defaults to true, so the printer selection
            // group stays visible.
            bool showPreview = AppSettings.WebReporter.CountrySpecific?.ShowPreview ?? true;
            ShowPrinterSelectionGroup = showPreview ? Visibility.Visible : Visibility.Collapsed;
        }
        public PrintProfileSettingsView PrintProfileSettingsView { get; set; }
        /// <summary>
        /// Each command is created lazily on the first get and the same RelayCommand instance is
        /// returned afterwards, so bindings keep one instance per preview action.
        /// </summary>
        public ICommand SalesPreviewClickCommand { get { return salesPreviewClickCommand ?? (salesPreviewClickCommand = new RelayCommand(SalesPrintPreview)); } }
        public ICommand SalesOrderPreviewClickCommand { get { return salesOrderPreviewClickCommand ?? (salesOrderPreviewClickCommand = new RelayCommand(SalesOrderPrintPreview)); } }
        public ICommand JobOrderPreviewClickCommand { get { return jobOrderPreviewClickCommand ?? (jobOrderPreviewClickCommand = new RelayCommand(JobOrderPrintPreview)); } }
        public ICommand SalesReturnPreviewClickCommand { get { return salesReturnPreviewClickCommand ?? (salesReturnPreviewClickCommand = new RelayCommand(SalesReturnPrintPreview)); } }
        public ICommand ReceiptsPreviewClickCommand { get { return receiptsPreviewClickCommand ?? (receiptsPreviewClickCommand = new RelayCommand(ReceiptsPrintPreview)); } }
        public ICommand KitchenOrdersPreviewClickCommand { get { return kitchenOrdersPreviewClickCommand ?? (kitchenOrdersPreviewClickCommand = new RelayCommand(KitchenOrdersPrintPreview)); } }
        public ICommand CollectionEntryPreviewClickCommand { get { return collectionEntryPreviewClickCommand ?? (collectionEntryPreviewClickCommand = new RelayCommand(CollectionEntryPrintPreview)); } }
        public ICommand DueInvoicePreviewClickCommand { get { return dueInvoicePreviewClickCommand ?? (dueInvoicePreviewClickCommand = new RelayCommand(DueInvoicePrintPreview)); } }
        /// <summary>
        /// The list setters only store the list and raise PropertyChanged; they do not touch the
        /// current selection or the saved settings.
        /// </summary>
        public List<PrintProfileDetail> PrintProfileItems { get { return printProfileItems; } set { printProfileItems = value; OnPropertyChanged("PrintProfileItems"); } }
        public Visibility SupportSO { get { return supportSO; } set { supportSO = value; OnPropertyChanged(nameof(SupportSO)); } }
        public Visibility SupportDueInvoice { get { return supportDueInvoice; } set { supportDueInvoice = value; OnPropertyChanged(nameof(SupportDueInvoice)); } }
        public Visibility SupportJobOrder { get { return supportJobOrder; } set { supportJobOrder = value; OnPropertyChanged(nameof(SupportJobOrder)); } }
        public Visibility ShowCollectionEntryPrint { get { return showCollectionEntryPrint; } set { showCollectionEntryPrint = value; OnPropertyChanged(nameof(ShowCollectionEntryPrint)); } }
        public Visibility SupportSalesReturn { get { return supportSalesReturn; } set { supportSalesReturn = value; OnPropertyChanged(nameof(SupportSalesReturn)); } }
        public Visibility ShowReceiptPrint { get { return showReceiptPrint; } set { showReceiptPrint = value; OnPropertyChanged(nameof(ShowReceiptPrint)); } }
        public Visibility ShowKitchenOrdersPrint { get { return showKitchenOrdersPrint; } set { showKitchenOrdersPrint = value; OnPropertyChanged(nameof(ShowKitchenOrdersPrint)); } }
        public List<PrintProfileDetail> SalesOrderPrintProfileItems { get { return salesOrderPrintProfileItems; } set { salesOrderPrintProfileItems = value; OnPropertyChanged("SalesOrderPrintProfileItems"); } }
        public List<PrintProfileDetail> DueInvoicePrintProfileItems { get { return dueInvoicePrintProfileItems; } set { dueInvoicePrintProfileItems = value; OnPropertyChanged("DueInvoicePrintProfileItems"); } }
        public Visibility ShowPrinterSelectionGroup { get { return showPrinterSelectionGroup; } set { showPrinterSelectionGroup = value; OnPropertyChanged(nameof(ShowPrinterSelectionGroup)); } }
        public List<PrintProfileDetail> JobOrderPrintProfileItems { get { return jobOrderPrintProfileItems; } set { jobOrderPrintProfileItems = value; OnPropertyChanged("JobOrderPrintProfileItems"); } }
        /// <summary>
        /// A null value, such as a lookup that found nothing, leaves the current profile and saved
        /// code unchanged but still raises PropertyChanged. For a non-null profile the code is
        /// stored as text, and the invoice printer group is shown only when that text is not "0"
        /// (code 5 gives "5", Visible; code 0 gives "0", Collapsed). The save then starts without
        /// being awaited, and the profile and field details are fetched synchronously into the
        /// shared print settings.
        /// </summary>
        public PrintProfileDetail SelectedPrintProfile { get { return selectedPrintProfile; } set { if (value != null) { selectedPrintProfile = value; Model.PrintProfileSettings.SalesPrintProfileCode = value?.ProfileCode.ToString(); ShowInvoicePrinterSelectionGroup = Model.PrintProfileSettings.SalesPrintProfileCode != "0" ? Visibility.Visible : Visibility.Collapsed; WritePrintProfileConfig(); AppSettings.WebReporter.PrintSettings.SalesPrintProfileDetail = GetPrintProfileDetailAsync(value?.ProfileCode.ToString()); AppSettings.WebReporter.PrintSettings.SalesPrintFieldDetails = GetPrintFieldDetails(value?.ProfileCode.ToString()); } OnPropertyChanged("SelectedPrintProfile"); } }
        /// <summary>
        /// Same pattern as the invoice setter, driving the sales-order printer group from the
        /// stored sales-order code.
        /// </summary>
        public PrintProfileDetail SelectedSalesOrderPrintProfile { get { return selectedSalesOrderPrintProfile; } set { if (value != null) { selectedSalesOrderPrintProfile = value; Model.PrintProfileSettings.SalesOrderPrintProfileCode = value?.ProfileCode.ToString(); ShowSOPrinterSelectionGroup = Model.PrintProfileSettings.SalesOrderPrintProfileCode != "0" ? Visibility.Visible : Visibility.Collapsed; WritePrintProfileConfig(); AppSettings.WebReporter.PrintSettings.SalesOrderPrintProfileDetail = GetPrintProfileDetailAsync(value?.ProfileCode.ToString()); AppSettings.WebReporter.PrintSettings.SalesOrderPrintFieldDetails = GetPrintFieldDetails(value?.ProfileCode.ToString()); } OnPropertyChanged("SelectedSalesOrderPrintProfile"); } }
        public List<PrintProfileDetail> SalesReturnPrintProfileItems { get { return salesReturnPrintProfileItems; } set { salesReturnPrintProfileItems = value; OnPropertyChanged("SalesReturnPrintProfileItems"); } }
        /// <summary>
        /// Unlike the invoice and sales-order setters, the job-order setter changes no
        /// printer-group visibility; it stores the code, starts the save and loads the details.
        /// </summary>
        public PrintProfileDetail SelectedJobOrderPrintProfile { get { return selectedJobOrderPrintProfile; } set { if (value != null) { selectedJobOrderPrintProfile = value; Model.PrintProfileSettings.JobOrderPrintProfileCode = value?.ProfileCode.ToString(); WritePrintProfileConfig(); AppSettings.WebReporter.PrintSettings.JobOrderPrintProfileDetail = GetPrintProfileDetailAsync(value?.ProfileCode.ToString()); ; AppSettings.WebReporter.PrintSettings.JobOrderPrintFieldDetails = GetPrintFieldDetails(value?.ProfileCode.ToString()); ; } OnPropertyChanged("SelectedJobOrderPrintProfile"); } }
        /// <summary>
        /// Same steps as the job-order setter for sales returns, with no visibility change.
        /// </summary>
        public PrintProfileDetail SelectedSalesReturnPrintProfile { get { return selectedSalesReturnPrintProfile; } set { if (value != null) { selectedSalesReturnPrintProfile = value; Model.PrintProfileSettings.SalesReturnPrintProfileCode = value?.ProfileCode.ToString(); WritePrintProfileConfig(); AppSettings.WebReporter.PrintSettings.SalesReturnPrintProfileDetail = GetPrintProfileDetailAsync(value?.ProfileCode.ToString()); ; AppSettings.WebReporter.PrintSettings.SalesReturnPrintFieldDetails = GetPrintFieldDetails(value?.ProfileCode.ToString()); } OnPropertyChanged("SelectedSalesReturnPrintProfile"); } }
        public List<PrintProfileDetail> ReceiptsPrintProfileItems { get { return receiptsPrintProfileItems; } set { receiptsPrintProfileItems = value; OnPropertyChanged("ReceiptsPrintProfileItems"); } }
        public List<PrintProfileDetail> KitchenOrdersPrintProfileItems { get { return kitchenOrdersPrintProfileItems; } set { kitchenOrdersPrintProfileItems = value; OnPropertyChanged("KitchenOrdersPrintProfileItems"); } }
        /// <summary>
        /// Kitchen orders follow the job-order pattern; the code stored here is later parsed with
        /// Int32.Parse in AssignSelectedPrintProfile.
        /// </summary>
        public PrintProfileDetail SelectedKitchenOrdersPrintProfile { get { return selectedKitchenOrdersPrintProfile; } set { if (value != null) { selectedKitchenOrdersPrintProfile = value; Model.PrintProfileSettings.KitchenOrdersPrintProfileCode = value?.ProfileCode.ToString(); WritePrintProfileConfig(); AppSettings.WebReporter.PrintSettings.KitchenOrdersPrintProfileDetail = GetPrintProfileDetailAsync(value?.ProfileCode.ToString()); ; AppSettings.WebReporter.PrintSettings.KitchenOrdersPrintFieldDetails = GetPrintFieldDetails(value?.ProfileCode.ToString()); } OnPropertyChanged("SelectedKitchenOrdersPrintProfile"); } }
        public PrintProfileDetail SelectedReceiptsPrintProfile
        {
            get { return selectedReceiptsPrintProfile; }
            set
            {
                // Null is ignored so that a failed lookup cannot clear the stored receipt code.
                if (value != null)
                {
                    selectedReceiptsPrintProfile = value;
                    Model.PrintProfileSettings.ReceiptsPrintProfileCode = value?.ProfileCode.ToString();
                    WritePrintProfileConfig();
                    // Receipts are the only kind that passes true as the accounts flag, the same
                    // flag GetPrintProfileDetails uses to choose the accounts profile list.
                    AppSettings.WebReporter.PrintSettings.ReceiptsPrintProfileDetail = GetPrintProfileDetailAsync(value?.ProfileCode.ToString(), true);
                    AppSettings.WebReporter.PrintSettings.ReceiptsPrintFieldDetails = GetPrintFieldDetails(value?.ProfileCode.ToString(), true);
                }
                OnPropertyChanged("SelectedReceiptsPrintProfile");
            }
        }
        /// <summary>
        /// Like the invoice setter, the collection-entry setter shows its printer group only for a
        /// stored code other than "0".
        /// </summary>
        public PrintProfileDetail SelectedCollectionEntryPrintProfile { get { return selectedCollectionEntryPrintProfile; } set { if (value != null) { selectedCollectionEntryPrintProfile = value; Model.PrintProfileSettings.CollectionEntryPrintProfileCode = value?.ProfileCode.ToString(); ShowCollectionEntryPrinterSelectionGroup = Model.PrintProfileSettings.CollectionEntryPrintProfileCode != "0" ? Visibility.Visible : Visibility.Collapsed; WritePrintProfileConfig(); AppSettings.WebReporter.PrintSettings.CollectionEntryPrintProfileDetail = GetPrintProfileDetailAsync(value?.ProfileCode.ToString()); AppSettings.WebReporter.PrintSettings.CollectionEntryPrintFieldDetails = GetPrintFieldDetails(value?.ProfileCode.ToString()); } OnPropertyChanged("SelectedCollectionEntryPrintProfile"); } }
        /// <summary>
        /// Due invoices store their own code and group visibility, but load details with the
        /// default non-accounts flag like invoices.
        /// </summary>
        public PrintProfileDetail SelectedDueInvoicePrintProfile { get { return selectedDueInvoicePrintProfile; } set { if (value != null) { selectedDueInvoicePrintProfile = value; Model.PrintProfileSettings.DueInvoicePrintProfileCode = value?.ProfileCode.ToString(); ShowDueInvoicePrinterSelectionGroup = Model.PrintProfileSettings.DueInvoicePrintProfileCode != "0" ? Visibility.Visible : Visibility.Collapsed; WritePrintProfileConfig(); AppSettings.WebReporter.PrintSettings.DueInvoicePrintProfileDetail = GetPrintProfileDetailAsync(value?.ProfileCode.ToString()); AppSettings.WebReporter.PrintSettings.DueInvoicePrintFieldDetails = GetPrintFieldDetails(value?.ProfileCode.ToString()); } OnPropertyChanged("SelectedDueInvoicePrintProfile"); } }
        public List<PrintProfileDetail> CollectionEntryPrintProfileItems { get { return collectionEntryPrintProfileItems; } set { collectionEntryPrintProfileItems = value; OnPropertyChanged("CollectionEntryPrintProfileItems"); } }
        public Visibility ShowInvoicePrinterSelectionGroup { get { return showInvoicePrinterSelectionGroup; } set { showInvoicePrinterSelectionGroup = value; OnPropertyChanged(nameof(ShowInvoicePrinterSelectionGroup)); } }
        public Visibility ShowDueInvoicePrinterSelectionGroup { get { return showDueInvoicePrinterSelectionGroup; } set { showDueInvoicePrinterSelectionGroup = value; OnPropertyChanged(nameof(ShowDueInvoicePrinterSelectionGroup)); } }
        public Visibility ShowSOPrinterSelectionGroup { get { return showSOPrinterSelectionGroup; } set { showSOPrinterSelectionGroup = value; OnPropertyChanged(nameof(ShowSOPrinterSelectionGroup)); } }
        public Visibility ShowCollectionEntryPrinterSelectionGroup { get { return showCollectionEntryPrinterSelectionGroup; } set { showCollectionEntryPrinterSelectionGroup = value; OnPropertyChanged(nameof(ShowCollectionEntryPrinterSelectionGroup)); } }
        /// <summary>
        /// Blocks on the repository task and returns its Result as is; the HasError flag is not
        /// consulted. Passing true switches to the accounts profile list, which the receipt setter
        /// pairs with.
        /// </summary>
        public List<PrintProfileDetail> GetPrintProfileDetails(bool fetchAccountsData = false)
        {
            List<PrintProfileDetail> printProfileDetails = new List<PrintProfileDetail>();
            if (fetchAccountsData)
            {
                printProfileDetails = new ExportRepositryAccess().GetAccountsPrintProfileDetailsAsync(Model.SyncEngine, CancellationToken.None).Result.Result;
            }
            else
            {
                printProfileDetails = new ExportRepositryAccess().GetPrintProfileDetailsAsync(Model.SyncEngine, CancellationToken.None).Result.Result;
            }
            return printProfileDetails;
        }
        public void AssignSelectedPrintProfile()
        {
            // Reads the saved settings synchronously, passing the invoice profile list along. On
            // an error or a null result the method returns before any selection changes, so the
            // previous selections and settings stay as they were.
            OperationResult<PrintProfileSettings> readResult = Model.SettingsProcessorAccess.ReadPrintProfileSettingsAsync(PrintProfileItems, Model.SyncEngine, CancellationToken.None).Result;
            if (readResult.HasError || readResult.Result == null)
                return;
            // The settings object is replaced before any setter runs, because every setter writes
            // its code into Model.PrintProfileSettings and saves that object.
            Model.PrintProfileSettings = readResult.Result;
            // Each list below must already be assigned, even if empty, because Count is read
            // outside the try blocks. Each assignment goes through a setter and therefore also
            // triggers a save and a detail load.
            if (PrintProfileItems.Count > default(int))
            {
                try
                {
                    // Example with profile codes [0, 3, 7]: saved "7" selects 7, and saved "0"
                    // selects 3, the first non-zero entry. Saved "9" matches nothing, so null is
                    // assigned and the setter keeps the previous selection.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && Model.PrintProfileSettings.SalesPrintProfileCode == "0")
                    {
                        SelectedPrintProfile = PrintProfileItems?.FirstOrDefault(i => i.ProfileCode != 0);
                    }
                    else
                    {
                        SelectedPrintProfile = PrintProfileItems?.FirstOrDefault(i => i.ProfileCode == IntHelper.ConvertLong(Model.PrintProfileSettings.SalesPrintProfileCode));
                    }
                    // This repeats the non-zero fallback for every app type, so a stored "0" never
                    // stays selected while a non-zero invoice profile exists. The chosen code is
                    // then written back, replacing "0".
                    if(Model.PrintProfileSettings.SalesPrintProfileCode == "0")
                    {
                        SelectedPrintProfile = PrintProfileItems?.FirstOrDefault(i => i.ProfileCode != 0);
                    }
                }
                catch (Exception ex)
                {
                    // If the lookup throws, for example inside IntHelper.ConvertLong, the first
                    // list entry is selected, which may be the one with code 0.
                    InternalException internalException = ExceptionHandler.Exception(ex, ex.Message);
                    Log.Error(internalException, MethodBase.GetCurrentMethod());
                    SelectedPrintProfile = PrintProfileItems?.FirstOrDefault();
                }
            }
            // Sales orders use the same rule as invoices: match the stored code, and replace a
            // stored "0" with the first non-zero profile.
            if (SalesOrderPrintProfileItems.Count > default(int))
            {
                try
                {
                    SelectedSalesOrderPrintProfile = SalesOrderPrintProfileItems?.FirstOrDefault(i => i.ProfileCode == IntHelper.ConvertLong(Model.PrintProfileSettings.SalesOrderPrintProfileCode));
                    if (Model.PrintProfileSettings.SalesOrderPrintProfileCode == "0")
                    {
                        SelectedSalesOrderPrintProfile = SalesOrderPrintProfileItems?.FirstOrDefault(i => i.ProfileCode != 0);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, MethodBase.GetCurrentMethod());
                    SelectedSalesOrderPrintProfile = SalesOrderPrintProfileItems?.FirstOrDefault();
                }
            }
            // Job orders have no "0" special case. An unmatched code gives null, which the setter
            // ignores, leaving the earlier selection in place.
            if (JobOrderPrintProfileItems.Count > default(int))
            {
                try
                {
                    SelectedJobOrderPrintProfile = JobOrderPrintProfileItems?.FirstOrDefault(i => i.ProfileCode == IntHelper.ConvertLong(Model.PrintProfileSettings.JobOrderPrintProfileCode));
                }
                catch (Exception ex)
                {
                    Log.Error(ex, MethodBase.GetCurrentMethod());
                    SelectedJobOrderPrintProfile = JobOrderPrintProfileItems?.FirstOrDefault();
                }
            }
            // Sales returns follow the job-order rule: an exact match or nothing, with the first
            // entry used only when an exception occurs.
            if (SalesReturnPrintProfileItems.Count > default(int))
            {
                try
                {
                    SelectedSalesReturnPrintProfile = SalesReturnPrintProfileItems?.FirstOrDefault(i => i.ProfileCode == IntHelper.ConvertLong(Model.PrintProfileSettings.SalesReturnPrintProfileCode));
                }
                catch (Exception ex)
                {
                    Log.Error(ex, MethodBase.GetCurrentMethod());
                    SelectedSalesReturnPrintProfile = SalesReturnPrintProfileItems?.FirstOrDefault();
                }
            }
            // Receipts fall back in the other direction: when the stored code matches nothing, the
            // entry whose code is 0 is selected rather than the first non-zero one.
            if (ReceiptsPrintProfileItems.Count > 0)
            {
                try
                {
                    SelectedReceiptsPrintProfile = ReceiptsPrintProfileItems?.FirstOrDefault(i => i.ProfileCode == IntHelper.ConvertLong(Model.PrintProfileSettings.ReceiptsPrintProfileCode));
                    // The getter returns the field, which the setter did not change for null, so
                    // this check sees null only if no receipt profile had been selected before.
                    if (SelectedReceiptsPrintProfile == null)
                    {
                        SelectedReceiptsPrintProfile = ReceiptsPrintProfileItems?.FirstOrDefault(i => i.ProfileCode == 0);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, MethodBase.GetCurrentMethod());
                    SelectedReceiptsPrintProfile = ReceiptsPrintProfileItems?.FirstOrDefault();
                }
            }
            if (KitchenOrdersPrintProfileItems.Count > 0)
            {
                try
                {
                    // Kitchen codes are parsed with Int32.Parse instead of IntHelper. A
                    // non-numeric or null stored code throws, and the catch then selects the first
                    // entry; for example "abc" leads to a FormatException and then item one.
                    SelectedKitchenOrdersPrintProfile = KitchenOrdersPrintProfileItems?.FirstOrDefault(i => i.ProfileCode == Int32.Parse(Model.PrintProfileSettings.KitchenOrdersPrintProfileCode, System.Globalization.CultureInfo.InvariantCulture));
                    if (SelectedKitchenOrdersPrintProfile == null)
                    {
                        SelectedKitchenOrdersPrintProfile = KitchenOrdersPrintProfileItems?.FirstOrDefault(i => i.ProfileCode == 0);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, MethodBase.GetCurrentMethod());
                    SelectedKitchenOrdersPrintProfile = KitchenOrdersPrintProfileItems?.FirstOrDefault();
                }
            }
            if (CollectionEntryPrintProfileItems.Count > 0)
            {
                try
                {
                    // Collection entries combine both rules: a stored "0" moves to the first
                    // non-zero profile, and any other code that matches nothing falls back to the
                    // code-0 entry.
                    SelectedCollectionEntryPrintProfile = CollectionEntryPrintProfileItems?.FirstOrDefault(i => i.ProfileCode == IntHelper.ConvertLong(Model.PrintProfileSettings.CollectionEntryPrintProfileCode));
                    if (CollectionEntryPrintProfileItems.Count > 0 && Model.PrintProfileSettings.CollectionEntryPrintProfileCode == "0")
                    {
                        SelectedCollectionEntryPrintProfile = CollectionEntryPrintProfileItems?.FirstOrDefault(i => i.ProfileCode != 0);
                    }
                    else if (SelectedCollectionEntryPrintProfile == null)
                    {
                        SelectedCollectionEntryPrintProfile = CollectionEntryPrintProfileItems?.FirstOrDefault(i => i.ProfileCode == 0);
                    }
                }
                catch (Exception ex)
                {
                    Log.Error(ex, MethodBase.GetCurrentMethod());
                    SelectedCollectionEntryPrintProfile = CollectionEntryPrintProfileItems?.FirstOrDefault();
                }
            }
            if (DueInvoicePrintProfileItems.Count > 0)
            {
                try
                {
                    // Due invoices use the same three-way rule as collection entries: exact match,
                    // "0" replaced by the first non-zero profile, otherwise the code-0 entry.
                    SelectedDueInvoicePrintProfile = DueInvoicePrintProfileItems?.FirstOrDefault(i => i.ProfileCode == IntHelper.ConvertLong(Model.PrintProfileSettings.DueInvoicePrintProfileCode));
                    if (DueInvoicePrintProfileItems.Count > 0 && Model.PrintProfileSettings.DueInvoicePrintProfileCode == "0")
                    {
                        SelectedDueInvoicePrintProfile = DueInvoicePrintProfileItems?.FirstOrDefault(i => i.ProfileCode != 0);
                    }
                    else if (SelectedDueInvoicePrintProfile == null)
                    {
                        SelectedDueInvoicePrintProfile = DueInvoicePrintProfileItems?.FirstOrDefault(i => i.ProfileCode == 0);
                    }

                }
                catch (Exception ex)
                {
                    Log.Error(ex, MethodBase.GetCurrentMethod());
                    SelectedDueInvoicePrintProfile = DueInvoicePrintProfileItems?.FirstOrDefault();
                }
            }
        }
        /// <summary>
        /// Lets a caller pick a profile for one cart type in a modal dialog, starting from that
        /// type's list and current selection. The result is the chosen code as text, "0" when OK
        /// was pressed with nothing chosen, or an empty string when the dialog did not return OK.
        /// </summary>
        public OperationResult<string> PrintProfileSelectionTrigger(CartType cartType)
        {
            OperationResult<string> operationResult = new OperationResult<string>();
            List<PrintProfileDetail> printProfileItems = new List<PrintProfileDetail>();
            PrintProfileDetail printProfile = null;
            // A cart type without a case here keeps the empty list and a null starting profile, so
            // the dialog opens with nothing to choose.
            switch (cartType)
            {
                case CartType.Invoice:
                    printProfileItems = PrintProfileItems;
                    printProfile = SelectedPrintProfile;
                    break;
                case CartType.SalesReturn:
                    printProfileItems = SalesReturnPrintProfileItems;
                    printProfile = SelectedSalesReturnPrintProfile;
                    break;
                case CartType.SalesOrder:
                    printProfileItems = SalesOrderPrintProfileItems;
                    printProfile = SelectedSalesOrderPrintProfile;
                    break;
                case CartType.JobOrder:
                    printProfileItems = JobOrderPrintProfileItems;
                    printProfile = SelectedJobOrderPrintProfile;
                    break;
                case CartType.Receipt:
                    printProfileItems = ReceiptsPrintProfileItems;
                    printProfile = SelectedReceiptsPrintProfile;
                    break;
                case CartType.KitchenOrderTicket:
                    printProfileItems = KitchenOrdersPrintProfileItems;
                    printProfile = SelectedKitchenOrdersPrintProfile;
                    break;
                case CartType.CollectionEntry:
                    printProfileItems = CollectionEntryPrintProfileItems;
                    printProfile = SelectedCollectionEntryPrintProfile;
                    break;
            }
            // The dialog view model receives the list and the current selection; nothing here
            // writes the choice back into the stored settings.
            PrintSelectionViewModel printSelectionViewModel = new PrintSelectionViewModel(Model, printProfileItems, printProfile);
            PrintSelectionView printSelectionView = new PrintSelectionView(printSelectionViewModel);
            // The numeric arguments are passed straight to ShowWindowHelper as the dialog's layout
            // values.
            if (ShowWindowHelper.ShowDialog(Resources.Choose_Print_Profile, printSelectionView, 400, 350, 550, 490) == DialogResult.OK)
            {
                // An empty string marks a cancelled dialog, so callers can tell it apart from "0",
                // which means OK with no profile selected.
                operationResult.Result = printSelectionViewModel?.SelectedPrintProfile?.ProfileCode.ToString() ?? "0";
                return operationResult;
            }
            else
            {
                operationResult.Result = string.Empty;
                return operationResult;
            }
        }
        /// <summary>
        /// Declared async void, so setters start it and continue at once; several saves can be in
        /// flight together while AssignSelectedPrintProfile sets each kind in turn. A failed save
        /// or a false result is posted through the menus bridge instead of being thrown to the
        /// setter.
        /// </summary>
        private async void WritePrintProfileConfig()
        {
            var operationResult = await Model.SettingsProcessorAccess.WritePrintProfileSettingsAsync(Model.PrintProfileSettings, Model.SyncEngine, CancellationToken.None);
            if (operationResult.HasError || operationResult.Result == false)
            {
                Model.Model.MenusToClientBridge.PostClientException(operationResult.InternalException);
            }
        }
        /// <summary>
        /// Despite its name, it blocks until the repository call finishes and returns the Result
        /// without checking HasError; the isAccounts flag is passed through to the repository.
        /// </summary>
        private PrintProfileDetail GetPrintProfileDetailAsync(string profileCode, bool isAccounts = false)
        {
            OperationResult<PrintProfileDetail> operationResult = new ExportRepositryAccess().GetPrintProfileDetailAsync(profileCode, Model.SyncEngine, CancellationToken.None, isAccounts).Result;
            return operationResult.Result;
        }
        /// <summary>
        /// Loads the field layout for a profile code the same blocking way, with the same accounts
        /// flag passed through.
        /// </summary>
        private List<PrintFieldDetail> GetPrintFieldDetails(string profileCode, bool isAccounts = false)
        {

            OperationResult<List<PrintFieldDetail>> operationResult = new ExportRepositryAccess().GetPrintFieldDetailAsync(profileCode, Model.SyncEngine, CancellationToken.None, isAccounts).Result;
            return operationResult.Result;
        }
        /// <summary>
        /// Invoice preview: fetch the last sale, check that an invoice profile code is saved, build
        /// the flow documents for CartType.Invoice, then show them.
        /// </summary>
        private async void SalesPrintPreview()
        {
            try
            {
                // When no sale exists or the fetch reports an error, the user gets the no-reprint
                // alert instead of a preview.
                var salesResult = await new SaleRepositryAccess().GetLastSaleAsync(Model.SyncEngine, CancellationToken.None);
                if (!salesResult.HasError && salesResult.Result != null)
                {
                    var printProfile = Model.PrintProfileSettings.SalesPrintProfileCode;

                    // An empty or "0" code means no invoice profile is chosen, so a warning is
                    // shown and no document is built.
                    if (string.IsNullOrEmpty(printProfile) || printProfile == "0")
                    {
                        AlertHelper.PrintPreviewConfigEnableWarning(false, "Invoice");
                        return;
                    }
                    // Document errors are posted to the client and the preview is skipped; thrown
                    // exceptions go to the catch below, which wraps, logs and posts them.
                    OperationResult<List<FlowDocument>> result = await Model.Model.MenusToClientBridge.GetFlowDocument(salesResult.Result, CancellationToken.None, Evvevo.POS.Core.Properties.Resources.Print_Preview, CartType.Invoice);
                    if (result.HasError)
                    {
                        Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
                        return;
                    }
                    Model.Model.MenusToClientBridge.ShowPrintPreview(result.Result, "Invoice");

                }
                else
                {
                    AlertHelper.NoReprintItem();
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }
        /// <summary>
        /// Sales-order preview chooses its source by vertical: the non-common path runs
        /// GetSalesOrderFromServer through ExecuteAsync, and the common path calls
        /// SalesOrderCommonPrintPreview.
        /// </summary>
        private async void SalesOrderPrintPreview()
        {
            try
            {
                if (!AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess)
                {
                    // ExecuteAsync receives the fetch wrapped in Task.Run,
                    // ShowWindowHelper.ShowError, a callback into SalesOrderSuccess carrying the
                    // sales-order code read when the callback runs, and a status message.
                    ExecuteAsync(async token => await Task.Run(() => GetSalesOrderFromServer(token)), null, ShowWindowHelper.ShowError, null, result => SalesOrderSuccess(result, Model.PrintProfileSettings.SalesOrderPrintProfileCode, CartType.SalesOrder), true, true, "Getting salesorder Transaction...");
                }
                else
                {
                    SalesOrderCommonPrintPreview();
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }
        /// <summary>
        /// Job-order preview reuses the sales-order fetch and success callback, but passes the
        /// job-order profile code and CartType.JobOrder so the matching template is used.
        /// </summary>
        private async void JobOrderPrintPreview()
        {
            try
            {
                ExecuteAsync(async token => await Task.Run(() => GetSalesOrderFromServer(token)), null, ShowWindowHelper.ShowError, null, result => SalesOrderSuccess(result, Model.PrintProfileSettings.JobOrderPrintProfileCode, CartType.JobOrder), true, true, "Getting salesorder Transaction...");

            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                ShowWindowHelper.ShowError(ex);
            }
        }
        /// <summary>
        /// Sales-return preview shows a loading window around the server fetch, then follows the
        /// usual check, build and show steps for CartType.SalesReturn.
        /// </summary>
        private async void SalesReturnPrintPreview()
        {
            Window cancelWindow = null;
            try
            {
                // The window is assigned before the await, so the catch can close it when the
                // fetch itself throws.
                cancelWindow = ShowWindowHelper.ShowLoadingWindow(Resources.Fetching_Sales_Return);
                var saleReturnResult = await new SalesReturnAccess().GetSingleSalesReturnFromServer(CancellationToken.None);
                // Closing right after the fetch keeps the loading window from covering the
                // warning, alert or preview that follows.
                ShowWindowHelper.ShowLoadingClose(cancelWindow);
                if (!saleReturnResult.HasError && saleReturnResult.Result != null)
                {
                    string printProfile = Model.PrintProfileSettings.SalesReturnPrintProfileCode;

                    if (string.IsNullOrEmpty(printProfile) || printProfile == "0")
                    {
                        AlertHelper.PrintPreviewConfigEnableWarning(false, "");
                        return;
                    }
                    OperationResult<List<FlowDocument>> result = await Model.Model.MenusToClientBridge.GetFlowDocument(saleReturnResult.Result, CancellationToken.None, Evvevo.POS.Core.Properties.Resources.Print_Preview, CartType.SalesReturn);
                    if (result.HasError)
                    {
                        Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
                        return;
                    }
                    Model.Model.MenusToClientBridge.ShowPrintPreview(result.Result, "");
                }
                else
                {
                    AlertHelper.NoReprintItem();
                }
            }
            catch (Exception ex)
            {
                // cancelWindow stays null if ShowLoadingWindow itself threw, and the null check
                // avoids closing a window that never opened.
                if (cancelWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(cancelWindow);
                }
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }
        /// <summary>
        /// Receipt preview fetches one receipt from the server behind a loading window and renders
        /// it with CartType.Receipt after checking the receipt profile code.
        /// </summary>
        private async void ReceiptsPrintPreview()
        {
            Window cancelWindow = null;
            try
            {
                cancelWindow = ShowWindowHelper.ShowLoadingWindow(Resources.Fetching_Sales_Return);
                var saleReturnResult = await new ReceiptAccess().GetSingleReceiptsFromServer(CancellationToken.None);
                ShowWindowHelper.ShowLoadingClose(cancelWindow);
                if (!saleReturnResult.HasError && saleReturnResult.Result != null)
                {
                    string printProfile = Model.PrintProfileSettings.ReceiptsPrintProfileCode;

                    if (string.IsNullOrEmpty(printProfile) || printProfile == "0")
                    {
                        AlertHelper.PrintPreviewConfigEnableWarning(false, "");
                        return;
                    }
                    OperationResult<List<FlowDocument>> result = await Model.Model.MenusToClientBridge.GetFlowDocument(saleReturnResult.Result, CancellationToken.None, Evvevo.POS.Core.Properties.Resources.Print_Preview, CartType.Receipt);
                    if (result.HasError)
                    {
                        Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
                        return;
                    }
                    Model.Model.MenusToClientBridge.ShowPrintPreview(result.Result, "");
                }
                else
                {
                    AlertHelper.NoReprintItem();
                }
            }
            catch (Exception ex)
            {
                if (cancelWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(cancelWindow);
                }
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }
        /// <summary>
        /// Kitchen-order preview takes a single sales order from the common sales-order repository
        /// and renders it as CartType.KitchenOrderTicket.
        /// </summary>
        private async void KitchenOrdersPrintPreview()
        {
            Window cancelWindow = null;
            try
            {
                cancelWindow = ShowWindowHelper.ShowLoadingWindow(Resources.Transactions);
                var kitchenOrdersResult = await new SalesOrderCommonRepoAccess().GetSingleSalesOrderFromServer(Model.SyncEngine, CancellationToken.None);
                ShowWindowHelper.ShowLoadingClose(cancelWindow);
                if (!kitchenOrdersResult.HasError && kitchenOrdersResult.Result != null)
                {
                    string printProfile = Model.PrintProfileSettings.KitchenOrdersPrintProfileCode;

                    if (string.IsNullOrEmpty(printProfile) || printProfile == "0")
                    {
                        AlertHelper.PrintPreviewConfigEnableWarning(false, "");
                        return;
                    }
                    OperationResult<List<FlowDocument>> result = await Model.Model.MenusToClientBridge.GetFlowDocument(kitchenOrdersResult.Result, CancellationToken.None, Evvevo.POS.Core.Properties.Resources.Print_Preview, CartType.KitchenOrderTicket);
                    if (result.HasError)
                    {
                        Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
                        return;
                    }
                    Model.Model.MenusToClientBridge.ShowPrintPreview(result.Result, "");
                }
                else
                {
                    AlertHelper.NoReprintItem();
                }
            }
            catch (Exception ex)
            {
                if (cancelWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(cancelWindow);
                }
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }
        /// <summary>
        /// Due-invoice preview uses the last due-invoice sale and the due-invoice code, and renders
        /// as an invoice with the due-bill flag set.
        /// </summary>
        private async void DueInvoicePrintPreview()
        {
            try
            {
                var salesResult = await new SaleRepositryAccess().GetLastDueInvoiceSaleAsync(Model.SyncEngine, CancellationToken.None);
                if (!salesResult.HasError && salesResult.Result != null)
                {
                    var printProfile = Model.PrintProfileSettings.DueInvoicePrintProfileCode;

                    if (string.IsNullOrEmpty(printProfile) || printProfile == "0")
                    {
                        AlertHelper.PrintPreviewConfigEnableWarning(false, "Due Invoice");
                        return;
                    }
                    // isDueBill: true is the only difference from the regular invoice build; the
                    // cart type stays Invoice.
                    OperationResult<List<FlowDocument>> result = await Model.Model.MenusToClientBridge.GetFlowDocument(salesResult.Result, CancellationToken.None, Evvevo.POS.Core.Properties.Resources.Print_Preview, CartType.Invoice, isDueBill: true);
                    if (result.HasError)
                    {
                        Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
                        return;
                    }
                    Model.Model.MenusToClientBridge.ShowPrintPreview(result.Result, "Due Invoice");

                }
                else
                {
                    AlertHelper.NoReprintItem();
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }
        /// <summary>
        /// Common-process sales-order preview: one sales order from the common repository, checked
        /// against the sales-order code and rendered as CartType.SalesOrder with the "Order" label.
        /// </summary>
        private async void SalesOrderCommonPrintPreview()
        {
            Window cancelWindow = null;
            try
            {
                cancelWindow = ShowWindowHelper.ShowLoadingWindow(Resources.Transactions);
                var salesOrderResult = await new SalesOrderCommonRepoAccess().GetSingleSalesOrderFromServer(Model.SyncEngine, CancellationToken.None);
                ShowWindowHelper.ShowLoadingClose(cancelWindow);
                if (!salesOrderResult.HasError && salesOrderResult.Result != null)
                {
                    var printProfile = Model.PrintProfileSettings.SalesOrderPrintProfileCode;
                    if (string.IsNullOrEmpty(printProfile) || printProfile == "0")
                    {
                        AlertHelper.PrintPreviewConfigEnableWarning(false, "Order");
                        return;
                    }
                    OperationResult<List<FlowDocument>> result = await Model.Model.MenusToClientBridge.GetFlowDocument(salesOrderResult.Result, CancellationToken.None, Evvevo.POS.Core.Properties.Resources.Print_Preview, CartType.SalesOrder);
                    if (result.HasError)
                    {
                        Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
                        return;
                    }
                    Model.Model.MenusToClientBridge.ShowPrintPreview(result.Result, "Order");

                }
                else
                {
                    AlertHelper.NoReprintItem();
                }
            }
            catch (Exception ex)
            {
                if (cancelWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(cancelWindow);
                }
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }
        /// <summary>
        /// Collection-entry preview builds from the last due-invoice sale, like the due-invoice
        /// preview, but checks the collection-entry code and renders as CartType.CollectionEntry.
        /// </summary>
        private async void CollectionEntryPrintPreview()
        {
            Window cancelWindow = null;
            try
            {
                var salesResult = await new SaleRepositryAccess().GetLastDueInvoiceSaleAsync(Model.SyncEngine, CancellationToken.None);
                if (!salesResult.HasError && salesResult.Result != null)
                {
                    var printProfile = Model.PrintProfileSettings.CollectionEntryPrintProfileCode;

                    if (string.IsNullOrEmpty(printProfile) || printProfile == "0")
                    {
                        AlertHelper.PrintPreviewConfigEnableWarning(false, "Collection Entry");
                        return;
                    }
                    // isCollectionPreview: true asks the bridge for the collection-entry layout of
                    // that sale instead of the invoice layout.
                    OperationResult<List<FlowDocument>> result = await Model.Model.MenusToClientBridge.GetFlowDocument(salesResult.Result, CancellationToken.None, Evvevo.POS.Core.Properties.Resources.Print_Preview, CartType.CollectionEntry, isCollectionPreview: true);
                    if (result.HasError)
                    {
                        Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
                        return;
                    }
                    Model.Model.MenusToClientBridge.ShowPrintPreview(result.Result, "Collection Entry");

                }
                else
                {
                    AlertHelper.NoReprintItem();
                }
            }
            catch (Exception ex)
            {
                if (cancelWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(cancelWindow);
                }
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                Model.Model.MenusToClientBridge.PostClientException(internalException);
            }
        }
        /// <summary>
        /// Callback for the ExecuteAsync fetch in the sales-order and job-order previews; cartType
        /// and printProfile tell it which template and saved code apply.
        /// </summary>
        private async void SalesOrderSuccess(OperationResult<SalesOrder> operationResult, string printProfile, CartType cartType)
        {
            if (!operationResult.HasError && operationResult.Result != null)
            {
                // A missing or "0" code shows the export configuration warning here, unlike the
                // other previews, which use PrintPreviewConfigEnableWarning.
                if (String.IsNullOrEmpty(printProfile) || printProfile == "0")
                {
                    AlertHelper.ExportConfigEnableWarning(false);
                    return;
                }
                OperationResult<List<FlowDocument>> result = await Model.Model.MenusToClientBridge.GetFlowDocument(operationResult.Result, CancellationToken.None, Evvevo.POS.Core.Properties.Resources.Print_Preview, cartType);
                if (result.HasError)
                {
                    Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
                    return;
                }
                Model.Model.MenusToClientBridge.ShowPrintPreview(result.Result, "");
            }
            else
            {
                AlertHelper.NoReprintItem();
            }
        }
        /// <summary>
        /// Fetches the last sales order and, when it names a customer, attaches that customer and
        /// the lens prescription details. The result object is returned in every path that does not
        /// throw, so the success callback sees the original error or null.
        /// </summary>
        private async Task<OperationResult<SalesOrder>> GetSalesOrderFromServer(CancellationToken token)
        {
            var salesOrderResult = await new SalesOrderProcessorAccess().GetLastSalesOrder(token);
            if(!salesOrderResult.HasError && salesOrderResult.Result != null)
            {
                // A CustCode of 0 or less skips customer lookup, and the order is returned without
                // customer or lens data.
                if(salesOrderResult.Result.CustCode > 0)
                {
                    var customerResult = await new CustomerRepositry().GetCustomerIdORMobileBySearchAsync(salesOrderResult.Result.CustCode,string.Empty, Model.SyncEngine, token, false);
                    if (customerResult != null && !customerResult.HasError)
                    {
                        // Prescriptions are looked up by the customer's Id as text, and this call
                        // uses CancellationToken.None rather than the token passed in.
                        var prescriptionDtlResult = await new PrescriptionProcessorAccess().GetPrescriptionListAsync(customerResult?.Result?.Id.ToString(), CancellationToken.None);
                        // Lens data is filled only when prescriptions came back and the order has
                        // at least one prescription master; only the first master is updated.
                        if (prescriptionDtlResult.Result != null && !prescriptionDtlResult.HasError && salesOrderResult.Result?.PrescriptionMasters?.Any() == true)
                        {
                            salesOrderResult.Result.PrescriptionMasters.FirstOrDefault().LeftLens = BuildLensDetails(prescriptionDtlResult.Result.FirstOrDefault(i => i.Lenses.Equals("LE", StringComparison.OrdinalIgnoreCase)));
                            salesOrderResult.Result.PrescriptionMasters.FirstOrDefault().RightLens = BuildLensDetails(prescriptionDtlResult.Result.FirstOrDefault(i => i.Lenses.Equals("RE", StringComparison.OrdinalIgnoreCase)));
                        }
                        // The customer is attached even when no prescription data was found.
                        salesOrderResult.Result.Customers = customerResult.Result.ToSalesOrderCustomer();
                    }
                    else
                    {
                        // A failed customer lookup is raised as the inner exception of the
                        // reported error, which ExecuteAsync receives as a failure of the fetch.
                        throw customerResult?.InternalException?.InnerException;
                    }
                }
            }
            else
            {
                // When no sales order is found, the alert is raised here and the unchanged result
                // is still returned to the caller.
                AlertHelper.NoReprintItem();
            }
            return salesOrderResult;
        }
        /// <summary>
        /// Turns one prescription row into JSON for the LeftLens or RightLens field; a missing row,
        /// such as no "LE" entry, becomes an empty string.
        /// </summary>
        private string BuildLensDetails (OptPrescriptionDtl prescriptionDtl)
        {
            if(prescriptionDtl != null)
            {
                return JsonConvert.SerializeObject(prescriptionDtl);
            }
            return string.Empty;
        }
    }
}
