/*
 * Builds the data behind a session report screen and its printed copy from one session record. The
 * constructor totals the session's payment rows by sale and return, scales them into chart values
 * and sets the visibility flags the view binds to. It then trims the denomination list, fills the
 * chart lists through GetPaymentSummary and BuildChartControlDetails, and sizes the page through
 * PrintPageHeight. The steps must run in that order, because each one reads values the one before
 * it wrote on the session. PrintCommand prints the same view model through a flow document, and
 * ViewDenominationProcess opens the counted denominations in a dialog.
 */
namespace Evvevo.POS.Platform.Session.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Input;
    using System.Globalization;

    using Evvevo.POS.Core.Domain.Models.ChartControlDetail;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Helpers;
    using Evvevo.POS.Core.Properties;
    using Evvevo.POS.Core.Settings;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.Platform.Session.View;
    using Evvevo.POS.WPF.Shared.Helpers;
    using Evvevo.POS.WPF.Shared.ViewModel;

    using Log = Evvevo.POS.Core.Exceptions.Log;

    public class SessionReportViewModel : ViewModelBase<SessionViewModel>
    {
        private Evvevo.POS.CoreHelper.DataBase.Models.Session session;

        private List<ChartControlDetails> paymentSummaryList;

        private List<ChartControlDetails> paymentSummaryReturnList;

        private List<PaymentSummary> paymentSummaryDetails;

        private double pageHeight;

        private double sessionReportPageHeight;

        private string paymentUITotal;

        private string excessShortageContent;

        private string excessShortageContentUI;

        private string refundUITotal;

        private string currentTime;

        private string sessionDuration;

        private ICommand printClickCommand;

        private ICommand viewDenominationCommand;

        private Visibility showPaymentSummary = Visibility.Collapsed;

        private Visibility noRefundSummary = Visibility.Collapsed;

        private Visibility noSalesSummary = Visibility.Collapsed;

        private Visibility showRefundSummary = Visibility.Collapsed;

        private Visibility showSessionDenomination = Visibility.Collapsed;
        private Visibility viewDenomButtonVisibility;
        private Visibility showCashInDetails;
        private Visibility showCashSaleReturn;

        public SessionReportViewModel(SessionViewModel model, Evvevo.POS.CoreHelper.DataBase.Models.Session session)
            : base(model)
        {
            this.Session = session;

            // The view-denomination button is shown only when configuration does not disable
            // denominations, the base product allows them, and at least one denomination has a
            // positive Count.
            ViewDenomButtonVisibility = (ConfigFileResolver.ConfigInfo.DisableSessionDenomination || !AppSettings.WebReporter.CurrentBaseProduct.ShowSessionDenomination || this.Session.SessionDenominations == null ||
                                    this.Session.SessionDenominations.Count <= 0 || !this.Session.SessionDenominations.Any(i => i.Count > 0)) ? Visibility.Collapsed : Visibility.Visible;
            this.ShowRefundSummaryDetails = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Collapsed : Visibility.Visible;
            if (this.Session != null && this.Session.PaymentSummaries?.Count > 0)
            {
                // Totals compare TransactionType case-insensitively, so "Sale" and "SALE" both
                // count. For example, rows of 60 and 40 sale plus 15 return give total 100 and
                // returnTotal 15.
                var total = this.Session.PaymentSummaries.Where(i => i.TransactionType.ToUpperInvariant() == "SALE").Sum(i => i.Amount);
                var returnTotal = this.Session.PaymentSummaries.Where(i => i.TransactionType.ToUpperInvariant() == "RETURN").Sum(i => i.Amount);
                this.RefundUITotal = returnTotal.RoundedStringWithCurrency();
                this.PaymentUITotal = total.RoundedStringWithCurrency();
                // Scales each amount against the sale total for the chart. For example, 25 out of
                // a sale total of 100 gives 25 * 100 / 100 * 4 = 100. Return rows are scaled
                // against the return total, and a zero total gives 0. This must run before
                // GetPaymentSummary, because the chart entries copy AmountForChart.
                this.Session.PaymentSummaries.ForEach(i => { var basis = i.TransactionType.ToUpperInvariant() == "RETURN" ? returnTotal : total; i.AmountForChart = basis != 0 ? (i.Amount * 100) / basis * 4 : 0; });
                // Each "no summary" message depends only on its own total, so a session with
                // returns but no sales still shows the empty-sales message.
                NoSalesSummary = total == 0 ? Visibility.Visible : Visibility.Collapsed;
                NoRefundSummary = returnTotal == 0 ? Visibility.Visible : Visibility.Collapsed;
                // The sorted copy is what GetPaymentSummary reads. It is only assigned here, so
                // with no payment rows the chart lists are never rebuilt.
                PaymentSummaryDetails = this.Session.PaymentSummaries.OrderByDescending(i => i.Amount).ToList();
                this.ShowPaymentSummary = Visibility.Visible;
            }
            else
            {
                double sum = 0;
                this.PaymentUITotal = sum.RoundedStringWithCurrency();
                this.RefundUITotal = sum.RoundedStringWithCurrency();
                NoRefundSummary = Visibility.Visible;
                NoSalesSummary = Visibility.Visible;
                this.ShowPaymentSummary = Visibility.Collapsed;
            }

            // Visibility is decided before the zero-count rows are dropped. The filtered list
            // replaces the session's own list, so PrintPageHeight and ViewDenominationProcess
            // later see only positive counts.
            if (this.Session != null && this.Session.SessionDenominations?.Count > 0)
            {
                ShowSessionDenomination = Visibility.Visible;
                this.Session.SessionDenominations = new List<SessionDenomination>(this.Session.SessionDenominations.Where(i => i.Count > 0));
            }
            else
            {
                ShowSessionDenomination = Visibility.Collapsed;
            }

            // Runs after PaymentSummaryDetails and AmountForChart are set, because the chart
            // entries are built from both.
            this.GetPaymentSummary();
            // A null payment list yields 0 through the null-conditional and ??. Only rows whose
            // Type is CASH and whose transaction is SALE are summed.
            this.CashSale = this.Session.PaymentSummaries?.Where(i => i.Type.ToUpper(CultureInfo.InvariantCulture) == "CASH" && i.TransactionType.ToUpper(CultureInfo.InvariantCulture) == "SALE").Sum(j => j.Amount) ?? 0;
            this.CashSaleWithCurrency = this.CashSale.RoundedStringWithCurrency();
            this.CashSaleReturn = this.Session.PaymentSummaries?.Where(i => i.Type.ToUpper(CultureInfo.InvariantCulture) == "CASH" && i.TransactionType.ToUpper(CultureInfo.InvariantCulture) == "RETURN").Sum(j => j.Amount) ?? 0;
            this.CashSaleReturnWithCurrency = this.CashSaleReturn.RoundedStringWithCurrency();
            // A negative Shortage picks the shortage text, a positive one the excess text, and
            // exactly 0.0 gives an empty string. Setting the property also fills
            // ExcessShortageContentUI.
            this.ExcessShortageContent = this.Session.Shortage != 0.0 ? 
                                            this.Session.Shortage < 0 ? Evvevo.POS.Core.Properties.Resources.Discrepancy_ShortageAmount : Evvevo.POS.Core.Properties.Resources.Discrepancy_ExcessAmount : string.Empty;
            this.ShowCashSaleReturn = AppSettings.WebReporter.AppType.ShowRefundsInSession ? Visibility.Visible : Visibility.Collapsed;
            this.ShowCashInDetails = model.ShowCashIn;
            this.OrgName = AppSettings.WebReporter.ConfigurationFactory?.Organization?.Name;
            // Runs last so the height counts the filtered denominations and the final payment
            // rows.
            this.PrintPageHeight();
        }

        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public ICommand PrintClickCommand => this.printClickCommand ?? (this.printClickCommand = new RelayCommand(this.PrintCommand));

        public ICommand ViewDenominationCommand => this.viewDenominationCommand ?? (this.viewDenominationCommand = new RelayCommand(this.ViewDenominationProcess));

        public Visibility ShowRefundSummaryDetails { get; set; }

        public Evvevo.POS.CoreHelper.DataBase.Models.Session Session
        {
            get
            {
                return this.session;
            }

            set
            {
                this.session = value;
                this.OnPropertyChanged("Session");
            }
        }

        public List<ChartControlDetails> PaymentSummaryList
        {
            get
            {
                return this.paymentSummaryList;
            }

            set
            {
                this.paymentSummaryList = value;
                this.OnPropertyChanged("PaymentSummaryList");
            }
        }

        public List<ChartControlDetails> PaymentSummaryReturnList
        {
            get
            {
                return this.paymentSummaryReturnList;
            }

            set
            {
                this.paymentSummaryReturnList = value;
                this.OnPropertyChanged("PaymentSummaryReturnList");
            }
        }

        public List<PaymentSummary> PaymentSummaryDetails
        {
            get
            {
                return this.paymentSummaryDetails;
            }

            set
            {
                this.paymentSummaryDetails = value;
                this.OnPropertyChanged("PaymentSummaryDetails");
            }
        }

        public double PageHeight
        {
            get
            {
                return this.pageHeight;
            }

            set
            {
                this.pageHeight = value;
                this.OnPropertyChanged("PageHeight");
            }
        }

        public double SessionReportPageHeight
        {
            get
            {
                return this.sessionReportPageHeight;
            }

            set
            {
                this.sessionReportPageHeight = value;
                this.OnPropertyChanged("SessionReportPageHeight");
            }
        }

        public double CashSale { get; set; }

        public string CashSaleWithCurrency { get; set; }

        public double CashSaleReturn { get; set; }

        public string CashSaleReturnWithCurrency { get; set; }

        public string OrgName { get; set; }

        public string ExcessShortageContent
        {
            get
            {
                return this.excessShortageContent;
            }

            set
            {
                this.excessShortageContent = value;
                // Maps the stored text to its on-screen version. For example, a Shortage of -5
                // stores Discrepancy_ShortageAmount, and this gives Discrepancy_ShortageAmountUI.
                // Any other value, including an empty string, maps to No_discrepancy.
                this.ExcessShortageContentUI = value == Evvevo.POS.Core.Properties.Resources.Discrepancy_ShortageAmount ? Evvevo.POS.Core.Properties.Resources.Discrepancy_ShortageAmountUI :
                                                value == Evvevo.POS.Core.Properties.Resources.Discrepancy_ExcessAmount ? Evvevo.POS.Core.Properties.Resources.Discrepancy_ExcessAmountUI : Evvevo.POS.Core.Properties.Resources.No_discrepancy;
                // The no-discrepancy text is turned into an empty string, so the screen shows
                // nothing instead of a message when Shortage is zero.
                this.ExcessShortageContentUI = this.ExcessShortageContentUI != Evvevo.POS.Core.Properties.Resources.No_discrepancy ? this.ExcessShortageContentUI : string.Empty;
                this.OnPropertyChanged("ExcessShortageContent");
            }
        }

        public string ExcessShortageContentUI
        {
            get
            {
                return this.excessShortageContentUI;
            }

            set
            {
                this.excessShortageContentUI = value;
                this.OnPropertyChanged("ExcessShortageContentUI");
            }
        }

        public string PaymentUITotal
        {
            get
            {
                return this.paymentUITotal;
            }

            set
            {
                this.paymentUITotal = value;
                this.OnPropertyChanged("PaymentUITotal");
            }
        }

        public string RefundUITotal
        {
            get
            {
                return this.refundUITotal;
            }

            set
            {
                this.refundUITotal = value;
                this.OnPropertyChanged("RefundUITotal");
            }
        }

        public string CurrentTime
        {
            get
            {
                return this.currentTime;
            }

            set
            {
                this.currentTime = value;
                this.OnPropertyChanged("CurrentTime");
            }
        }

        public Visibility ViewDenomButtonVisibility
        {
            get
            {
                return this.viewDenomButtonVisibility;
            }

            set
            {
                this.viewDenomButtonVisibility = value;
                this.OnPropertyChanged("ViewDenomButtonVisibility");
            }
        }

        public Visibility ShowCashInDetails
        {
            get
            {
                return this.showCashInDetails;
            }

            set
            {
                this.showCashInDetails = value;
                this.OnPropertyChanged("ShowCashInDetails");
            }
        }

        public Visibility ShowCashSaleReturn
        {
            get
            {
                return this.showCashSaleReturn;
            }

            set
            {
                this.showCashSaleReturn = value;
                this.OnPropertyChanged("ShowCashSaleReturn");
            }
        }

        public string SessionDuration
        {
            get
            {
                return this.sessionDuration;
            }

            // Raises no change notification. PrintCommand sets it before it builds the print view
            // that reads it.
            set
            {
                this.sessionDuration = value;
            }
        }

        public Visibility ShowPaymentSummary
        {
            get
            {
                return this.showPaymentSummary;
            }

            set
            {
                this.showPaymentSummary = value;
                this.OnPropertyChanged("ShowPaymentSummary");
            }
        }

        public Visibility NoRefundSummary
        {
            get
            {
                return this.noRefundSummary;
            }

            set
            {
                this.noRefundSummary = value;
                this.OnPropertyChanged("NoRefundSummary");
            }
        }

        public Visibility NoSalesSummary
        {
            get
            {
                return this.noSalesSummary;
            }

            set
            {
                this.noSalesSummary = value;
                this.OnPropertyChanged("NoSalesSummary");
            }
        }

        public Visibility ShowRefundSummary
        {
            get
            {
                return this.showRefundSummary;
            }

            set
            {
                this.showRefundSummary = value;
                this.OnPropertyChanged("ShowRefundSummary");
            }
        }

        public Visibility ShowSessionDenomination
        {
            get
            {
                return this.showSessionDenomination;
            }

            set
            {
                this.showSessionDenomination = value;
                this.OnPropertyChanged("ShowSessionDenomination");
            }
        }

        /// <summary>
        /// Splits the sorted payment rows into sale and return chart entries. Unlike the
        /// constructor totals, this match is case-sensitive on the lowercase values "sale" and
        /// "return", so rows spelled differently are totalled but not charted.
        /// </summary>
        public void GetPaymentSummary()
        {
            List<ChartControlDetails> saleList = new List<ChartControlDetails>();
            List<ChartControlDetails> returnList = new List<ChartControlDetails>();
            if (this.PaymentSummaryDetails != null)
            {
                // The lists start empty, so a session with no matching rows leaves each chart list
                // empty rather than null.
                if (this.PaymentSummaryDetails.Where(i => i.TransactionType == "sale")?.Count() > 0)
                {
                    saleList = this.BuildChartControlDetails(this.PaymentSummaryDetails.Where(i => i.TransactionType == "sale").ToList());
                }

                if (this.PaymentSummaryDetails.Where(i => i.TransactionType == "return")?.Count() > 0)
                {
                    returnList = this.BuildChartControlDetails(this.PaymentSummaryDetails.Where(i => i.TransactionType == "return").ToList());
                    // This only switches the refund summary on. With no return rows it keeps its
                    // initial Collapsed value.
                    this.ShowRefundSummary = Visibility.Visible;
                }

                this.PaymentSummaryList = saleList;
                // Sorts by chart Value, which is AmountForChart. Within one list every row shares
                // the same total, so with a positive total this matches the order by amount. Each
                // of the two assignments raises its own change notification.
                this.PaymentSummaryList = this.PaymentSummaryList.OrderByDescending(i => i.Value).ToList();
                this.PaymentSummaryReturnList = returnList;
                this.PaymentSummaryReturnList = this.PaymentSummaryReturnList.OrderByDescending(i => i.Value).ToList();
            }
        }

        /// <summary>
        /// Copies the name, scaled chart value and formatted amount of each summary into a chart
        /// entry, keeping the input order. An empty input gives an empty list.
        /// </summary>
        public List<ChartControlDetails> BuildChartControlDetails(List<PaymentSummary> paymentSummaries)
        {
            List<ChartControlDetails> paymentSummaryList = new List<ChartControlDetails>();
            foreach (var i in paymentSummaries)
            {
                paymentSummaryList.Add(new ChartControlDetails()
                {
                    Name = i.Name, Value = i.AmountForChart, AmountWithCurrency = i.AmountWithCurrency
                });
            }

            return paymentSummaryList;
        }

        public void PrintPageHeight()
        {
            // The base height is 431 plus 32 per fixed line: seven lines when the print time is
            // shown, giving 655, otherwise six, giving 623.
            double height = 431 + (32 * (this.Model.ShowSessionPrintTime == Visibility.Visible ? 7 : 6));
            if (this.Session != null)
            {
                if (this.Session.PaymentSummaries != null && this.Session.PaymentSummaries.Count > 0)
                {
                    // Each payment row adds 30 and the section header adds 40. For example, three
                    // rows add 130.
                    height += (this.Session.PaymentSummaries.Count * 30) + 40;
                }

                // Uses the denomination list after the constructor has filtered it, so zero-count
                // rows add no height. Two rows add 2 * 30 + 55 = 115, and with the examples above
                // the total is 655 + 130 + 115 = 900.
                if (!ConfigFileResolver.ConfigInfo.DisableSessionDenomination && this.Session.SessionDenominations != null && this.Session.SessionDenominations.Count > 0) 
                {
                    height += (this.Session.SessionDenominations.Count * 30) + 55;
                }
            }

            // The on-screen report height follows the main window. A window 768 high gives 458,
            // and one 1080 high gives 775.
            this.SessionReportPageHeight = Application.Current.MainWindow.ActualHeight < 800 ? Application.Current.MainWindow.ActualHeight - 310 : Application.Current.MainWindow.ActualHeight - 305;
            this.PageHeight = height;
        }

        /// <summary>
        /// Does nothing unless at least one denomination has a positive count. The check repeats
        /// the one behind ViewDenomButtonVisibility.
        /// </summary>
        public async void ViewDenominationProcess()
        {
            if (this.Session.SessionDenominations != null && this.Session.SessionDenominations.Count > 0 && this.Session.SessionDenominations.Any(i => i.Count > 0))
            {
                // The third argument, true, is passed to the dialog's view model. The floating
                // keyboard is offered only when that view model is not read-only.
                var denominationViewModel = new DenominationViewModel(this.Model, this.Session, true);
                denominationViewModel.OkCaption = Evvevo.POS.Core.Properties.Resources.Open_Session;
                bool showFloatingKeyBoard = !denominationViewModel.IsReadOnly;
                denominationViewModel.DenominationTableVisibility = Visibility.Visible;
                denominationViewModel.CashHandVisibility = Visibility.Collapsed;
                var denominationView = new DenominationView(denominationViewModel);
                // Opens the denomination table modally at 700 by 400 with resizing disabled, while
                // the cash-in-hand area stays collapsed.
                var result = ShowWindowHelper.ShowDialog(Evvevo.POS.Core.Properties.Resources.Counted_Closing_Cash, denominationView, 700, 400, 700, 400, System.Windows.SizeToContent.WidthAndHeight, System.Windows.ResizeMode.NoResize, true, true, false, true, false, false, false, showFloatingKeyBoard);
            }
        }

        /// <summary>
        /// Prints the report on the configured printer without asking the user to pick one. Any
        /// exception is logged and passed to the client bridge, not thrown to the caller.
        /// </summary>
        public async void PrintCommand()
        {
            try
            {
                string targetPrinter = ConfigFileResolver.ConfigInfo.Printer;
                // An empty printer name or "None", in any letter case, stops printing. If the user
                // answers Yes to the warning, the configuration screen opens, and it returns in
                // both cases.
                if (string.IsNullOrEmpty(targetPrinter) || targetPrinter.Equals("None", StringComparison.OrdinalIgnoreCase))
                {
                    var dialogResult = AlertHelper.ExportConfigEnableWarning(true);
                    if (dialogResult == DialogResult.Yes)
                    {
                        this.Model.Model.MenusToClientBridge.PrintConfigureRedirection();
                        this.Model.Model.ConfigurationLibrary.SetSelectedCategory(3);
                    }

                    return;
                }

                // TryParse failures are ignored and leave DateTime.MinValue. Two unparsable times
                // give a zero duration, and a start of 10:00 with an end of 12:30 gives
                // "02:30:00".
                DateTime.TryParse(this.Session.StartTime, out var starttime);
                DateTime.TryParse(this.Session.EndTime, out var endtime);
                var duration = endtime.Subtract(starttime);
                this.SessionDuration = duration.ToString();

                // The print view is built from this view model, so SessionDuration must already be
                // set. CurrentTime is set afterwards and reaches the view through its change
                // notification.
                SessionPrintView sessionPrintView = new SessionPrintView(this);
                var document = sessionPrintView.SessionFlowDoc;
                // Uses the configured date format followed by a 12-hour time, for example "…,
                // 03:45 PM". Without a configured format it uses a sortable 24-hour stamp.
                this.CurrentTime = !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.DateFormat) ? DateTime.Now.ToString(AppSettings.WebReporter.ConfigurationFactory.DateFormat, CultureInfo.InvariantCulture) + ", " + DateTime.Now.ToString("hh:mm tt", CultureInfo.InvariantCulture) : DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();
                // Opens the configured printer by name on the local print server. An unknown name
                // throws, and the catch below handles it.
                printDlg.PrintQueue = new System.Printing.PrintQueue(new System.Printing.PrintServer(), ConfigFileResolver.ConfigInfo.Printer);
                printDlg.PrintDocument(((System.Windows.Documents.IDocumentPaginatorSource)document).DocumentPaginator, "Session Printing.");
            }
            catch (Exception e)
            {
                var ex = ExceptionHandler.Exception(e, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.ClientLogic, ErrorCode.Unknown, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(ex, MethodBase.GetCurrentMethod());
                this.Model.Model.MenusToClientBridge.PostClientException(ex);
            }
        }
    }
}
