/*
 * Shows a reprint screen for one saved receipt and lets the user preview a copy of it. The
 * constructor stores the receipt on the parent model and builds export options over that model. It
 * then creates the view, makes it the parent's Content, and copies the first customer's details
 * and the adjusted total into bindable properties. PrintPreviewClick later reads the receipt from
 * the parent model rather than from this class, so it relies on AssignExportOptions having set it.
 * Preview needs either selection at every print or a configured receipt profile. Without either,
 * the user is warned and may be taken to the configuration settings.
 */
using Evvevo.POS.Core;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class ReprintReceiptViewModel : ViewModelBase<ReprintViewModel>
    {
        private Receipts receipts;
        private List<ReceiptAdjustmentBill> receiptAdjustmentBill;
        private string customerName;
        private string customerAddress;
        private string customerMobile;
        private long customerId;
        private Visibility showCustMobile;
        private Visibility showCustAddr;
        private ReceiptCustomers receiptCustomers;
        private double totalAmount;

        public ReprintReceiptViewModel(ReprintViewModel model, Receipts receipts) : base(model)
        {
            this.Receipts = receipts;
            // ExportOptionViewModel raises no change notification, so it has to be assigned before
            // the view below is built and binds to it.
            AssignExportOptions(Model.Model.CartSegment.CartType, receipts);
            var receiptView = new ReprintReceiptView(this);
            // Setting the parent's Content swaps the displayed screen for this reprint view.
            model.Content = receiptView;
            ReceiptAdjustmentBill = receipts.AdjustmentBills;
            // Only the first customer is shown; if the receipt has no customers this is null and
            // the customer fields stay empty.
            ReceiptCustomer = receipts.Customers.FirstOrDefault();
            CustomerName = ReceiptCustomer?.Name;
            CustomerMobile = ReceiptCustomer?.Mobile;
            CustomerAddress = ReceiptCustomer?.Address1;
            // A receipt with no customers leaves the name, mobile and address null and the id 0.
            CustomerId = ReceiptCustomer?.Id ?? 0;
            TotalAmount = receipts.TotalAdjustedAmount;
            // The flag on the parent's bill grid is cleared once the reprint data is in place.
            model.Model.BillGridViewModel.IsBindItemRunning = false;
            // A null or empty mobile hides its field. For example, a customer with only a name
            // shows neither mobile nor address.
            ShowCustMobile = string.IsNullOrEmpty(CustomerMobile) ? Visibility.Collapsed : Visibility.Visible;
            ShowCustAddr = string.IsNullOrEmpty(CustomerAddress) ? Visibility.Collapsed : Visibility.Visible;
        }

        private ICommand receiptPreviewClickCommand;
        private ICommand reprintClickCommand;
        /// <summary>
        /// The command is created on first read and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand ReceiptPreviewClickCommand => receiptPreviewClickCommand ?? (receiptPreviewClickCommand = new RelayCommand(PrintPreviewClick));

        public ExportOptionViewModel ExportOptionViewModel { get; set; }

        public Receipts Receipts
        {
            get { return receipts; }
            set { receipts = value; OnPropertyChanged(nameof(Receipts)); }
        }

        public Visibility ShowCustMobile
        {
            get { return showCustMobile; }
            set
            {
                showCustMobile = value;
                OnPropertyChanged(nameof(ShowCustMobile));
            }
        }

        public Visibility ShowCustAddr
        {
            get { return showCustAddr; }
            set
            {
                showCustAddr = value;
                OnPropertyChanged(nameof(ShowCustAddr));
            }
        }

        public List<ReceiptAdjustmentBill> ReceiptAdjustmentBill
        {
            get { return receiptAdjustmentBill; }
            set
            {
                receiptAdjustmentBill = value;
                OnPropertyChanged(nameof(ReceiptAdjustmentBill));
            }
        }

        public ReceiptCustomers ReceiptCustomer
        {
            get { return receiptCustomers; }
            set
            {
                receiptCustomers = value;
                OnPropertyChanged(nameof(ReceiptCustomer));
            }
        }

        public string CustomerName
        {
            get { return customerName; }
            set
            {
                customerName = value;
                OnPropertyChanged(nameof(CustomerName));
            }
        }

        public string CustomerAddress
        {
            get { return customerAddress; }
            set
            {
                customerAddress = value;
                OnPropertyChanged(nameof(CustomerAddress));
            }
        }

        public string CustomerMobile
        {
            get { return customerMobile; }
            set
            {
                customerMobile = value;
                OnPropertyChanged(nameof(CustomerMobile));
            }
        }

        public long CustomerId
        {
            get { return customerId; }
            set
            {
                customerId = value;
                OnPropertyChanged(nameof(CustomerId));
            }
        }

        public double TotalAmount
        {
            get { return this.totalAmount; }
            set { this.totalAmount = value; OnPropertyChanged(nameof(TotalAmount)); }
        }

        public async void PrintPreviewClick()
        {
            // When selection at every print is on, the profile lookup is skipped and profile stays
            // empty. The check below still passes because of the flag itself.
            var profile = ConfigurationFactory.PrintingSelectionAtEveryTime ? string.Empty : Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.GetProfileCode(Core.Domain.Models.CartType.Receipt);
            try
            {
                // A profile of "0" or an empty profile counts as not configured. For example, a
                // profile of "0" with the flag off goes to the warning branch.
                if (ConfigurationFactory.PrintingSelectionAtEveryTime || (!string.IsNullOrEmpty(profile) && profile != "0"))
                {
                    // The document is built from the receipt that AssignExportOptions put on the
                    // parent model. It is titled as a copy.
                    var result = await Model.Model.GetFlowDocument(Model.Model.Receipts, CancellationToken.None, "Receipts - Copy", Core.Domain.Models.CartType.Receipt);
                    // Failures from the document build come back in the result rather than as an
                    // exception, so they are shown here.
                    if (result.HasError)
                    {
                        ClientException.ShowError(result.InternalException);
                    }
                    else
                    {
                        this.Model.Model.ShowPrintPreview(result.Result);
                    }
                }
                else
                {
                    var isRestrictView = false;
                    // isRestrictView is always false here, so the warning is always offered and Yes
                    // always leads on to the settings.
                    var dialogResult = (AlertHelper.PrintPreviewConfigEnableWarning(!isRestrictView));
                    if (!isRestrictView && dialogResult == DialogResult.Yes)
                    {
                        // This opens the configuration view from whatever the parent currently
                        // shows, and then selects a category inside it.
                        Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewFromVariousView(Model.Model.Model.Content);
                        Model.Model.Model.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SetSelectedCategory(3);
                    }
                }
            }
            catch (Exception exception)
            {
                // Because the method is async void, any exception, including one from the awaited
                // build, must be handled here. Otherwise it would not reach the caller. It is
                // wrapped, logged against this method and shown to the user.
                var internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        public void AssignExportOptions(Core.Domain.Models.CartType cartType, Receipts receipts)
        {
            // The parent model keeps this receipt, and PrintPreviewClick reads it from there
            // later.
            Model.Model.Receipts = receipts;
            // Each call replaces the export options with a new instance built over the parent
            // model.
            this.ExportOptionViewModel = new ExportOptionViewModel(Model.Model);

        }
    }
}
