/*
 * Adds bill-level actions to the sales screen view model: parking the cart as a held bill, adding
 * bill remarks, fetching a DO number's items and customer from the web reporter API into the cart,
 * and entering manual bill reference details. Most actions check a visibility flag and the cart
 * state first, then open a modal dialog backed by its own view model, and on OK copy the dialog's
 * values into CartSegment and the bound properties. The DO flow runs LoadDoNo, then ValidateDO,
 * then GetDoDetails over HTTP, then ValidatedDO, which calls GetProducts and GetCustomer before a
 * confirmation dialog. CartSegment.DONumber and TotalNetLoanAmount are state shared across that
 * flow, and its failure paths reset them to empty and zero.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.SalesCustomization.BusinessAccess;
using Evvevo.POS.Platform.SalesCustomization.Helpers;
using Evvevo.POS.Platform.SalesCustomization.View;
using Evvevo.POS.Platform.SalesCustomization.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Globalization;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Newtonsoft.Json;
using Evvevo.POS.Platform.SyncEngine.Client;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Net.Http;
using Evvevo.POS.Core.Helpers;
using System.Diagnostics;
using Newtonsoft.Json.Linq;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : POS.WPF.Shared.ViewModel.ViewModelBase
    {

        #region Hold Bill

        /// <summary>
        /// Parks the current cart as a hold record. When crashHold is true it is passed on to
        /// HoldBuilder, and after a successful save the new sale screen is not opened, so the
        /// caller keeps control of the screen.
        /// </summary>
        public async Task PerformHoldBill(bool crashHold = false)
        {
            try
            {
                // Holding runs only when the cart has products and is a sale (Invoice) or a
                // delivery bill, the carts whose details HoldBuilder and the recall carry. For any
                // other cart type the call does nothing and shows no message.
                if (SalesCustomizationToClientBridge.IsProductAvailable && (CartSegment.CartType == Core.Domain.Models.CartType.Invoice ||
                    CartSegment.CartType == Core.Domain.Models.CartType.DeliveryBill))
                {
                    // Asks for the password configured for the "HOLDBILL" action before anything
                    // is saved.
                    OperationResult<Core.Domain.Models.PasswordAuthenticationResult> result =
                    await SalesCustomizationToClientBridge.PerformPasswordAuthentication("HOLDBILL", CancellationToken.None);

                    // An authentication error that carries an exception is posted to the client
                    // and ends the hold with the cart untouched.
                    if (result.HasError && result.InternalException != null)
                    {
                        SalesCustomizationToClientBridge.PostClientException(result.InternalException, Resources.Clear_Cart);
                        return;
                    }
                    // Only a successful check or a disabled password setting lets the hold go on;
                    // any other result returns without a message.
                    if (result.Result == PasswordAuthenticationResult.AuthenticationSuccess ||
                        result.Result == PasswordAuthenticationResult.ConfigurationDisabled)
                    {
                        // The customer is saved before the hold when it has not yet been saved for
                        // a hold or has been edited. The flag is set first so the saved record
                        // already carries it.
                        if (CartSegment.Customer is Customer customer && (customer.IsSavedInHold == false || customer.IsCustomerEdit == true))
                        {
                            customer.IsSavedInHold = true;
                            await SaveCustomer();
                        }
                        // The home delivery attribute is dropped from the cart when no delivery
                        // type is named or its DeliveryId is 2, so the hold is built without it.
                        if (DeliveryTypeName == null || CartSegment.HomeDeliveryAttribute is HomeDeliveryAttribute homeDeliveryAttribute && homeDeliveryAttribute.DeliveryId == 2)
                        {
                            CartSegment.HomeDeliveryAttribute = null;
                        }
                        // Builds the hold from the cart, the current vertical, the bill grid items
                        // and the applied multiple-offer list.
                        OperationResult<Hold> holdResult = await new HoldBuilder()
                             .GetHoldBuilderAsync(CartSegment, AppSettings.WebReporter.CurrentVertical,
                                 BillGridModelItems.ModelBillItem, BillGridModelItems.MultipleOfferList, crashHold, CancellationToken.None);

                        if (holdResult != null && holdResult.HasError)
                        {
                            ClientException(holdResult.InternalException, string.Empty);
                            return;
                        }

                        // Stores the built hold through the repository together with the sync
                        // engine.
                        OperationResult<bool> addHoldResult = await HoldRepositryAccess.AddHoldAsync(holdResult.Result, SyncEngine);

                        if (addHoldResult != null && addHoldResult.HasError)
                        {
                            ClientException(addHoldResult.InternalException, string.Empty);
                            return;
                        }
                        // The cart id is deleted only when the store reports true; a false result
                        // leaves the cart and screen as they were.
                        if (addHoldResult.Result)
                        {
                            await SalesCustomizationToClientBridge.DeleteCartId(CancellationToken.None);
                            if (!crashHold)
                            {
                                await SalesCustomizationToClientBridge.AssignNewSaleScreen(false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the hold is converted, logged with this method and shown to
                // the user.
                InternalException internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException(internalException, string.Empty);
            }
        }
        #endregion Hold Bill

        #region BillRemarks

        /// <summary>
        /// Opens the remarks dialog. It does nothing when the option is hidden, and warns with a
        /// toast when the cart is empty.
        /// </summary>
        public async void BillRemarks()
        {
            if (IsAvailableBillRemarkOption == Visibility.Collapsed)
                return;

            if (!IsProductAvailable)
            {
                ToastAlertMessage = Resources.AddItemsWarningMsg;
                SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(ToastAlertMessage);
                return;
            }
            // A fresh dialog view model is made on each call, and after the dialog closes the
            // remarks are read back from it.
            BillRemarksViewModel = new BillRemarksViewModel(this);
            BillRemarksViewModel.OkCaption = Resources.Done;
            BillRemarksView billRemarksView = new BillRemarksView(BillRemarksViewModel);
            SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
            if (POS.WPF.Shared.Helpers.ShowWindowHelper.ShowDialog(Resources.Bill_Remarks, billRemarksView) == POS.WPF.Shared.Helpers.DialogResult.OK)
            {
                // The remarks are stored both on the client bridge and on the bound property. The
                // remarks banner is visible only for non-empty text. Cancelling keeps the earlier
                // remarks.
                SalesCustomizationToClientBridge.BillRemarks = BillRemarksViewModel.BillRemarks;
                BillRemark = BillRemarksViewModel.BillRemarks;
                ShowRemarks = !string.IsNullOrEmpty(BillRemarksViewModel.BillRemarks) ? Visibility.Visible : Visibility.Collapsed;
            }
            // Focus goes back to the sales view only when the flyout is set to close after an
            // action.
            if (FlyoutSettingClose)
            {
                SalesViewFocus(false);
            }
        }

        #endregion BillRemarks

        #region DO Number 

        /// <summary>
        /// Starts DO entry. The checks run in order: DO shown and enabled, empty cart, DO licence
        /// not expired, no customer attached, because the DO brings its own items and customer into
        /// the cart.
        /// </summary>
        private async void LoadDoNo()
        {
            if (ShowDoNumberInSalesCustomization == Visibility.Collapsed || !IsDOEnable)
                return;

            if (IsProductAvailable)
            {
                ToastAlertMessage = Resources.InfoMessageToClearCartAndProceed;
                SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(ToastAlertMessage);
                return;
            }
            // On an expired licence an alert is shown and focus is restored before returning.
            if (AppSettings.WebReporter.IsDOLicenseExpired)
            {
                AlertHelper.BFLDOLicenseExpired();
                if (FlyoutSettingClose)
                {
                    SalesViewFocus(false);
                }
                return;
            }
            if (CartSegment.Customer != null)
            {
                ToastAlertMessage = Resources.RemoveCustomerMessage;
                SalesCustomizationLibraryInstance.CommonClientBridge.ShowAlertToast(ToastAlertMessage);
                return;
            }
            DONumberViewModel = new DONumberViewModel(this);
            // When the new view model already holds a DO number and the last validation succeeded,
            // the button offers to validate again. Otherwise the field is cleared and the button
            // offers a fresh fetch.
            if (!string.IsNullOrEmpty(DONumberViewModel.DONumber) && IsDOValidated)
            {
                DONumberViewModel.OkCaption = Resources.ValidateAgain;
            }
            else
            {
                DONumberViewModel.OkCaption = Resources.FetchDO;
                DONumberViewModel.DONumber = string.Empty;
            }
            DONumber doNumberView = new DONumber(DONumberViewModel);
            SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
            // On OK the earlier validation message is hidden, the entered number goes to both the
            // cart and the bound property, and validation starts.
            if (POS.WPF.Shared.Helpers.ShowWindowHelper.ShowDialog(Resources.DoValidation, doNumberView) == POS.WPF.Shared.Helpers.DialogResult.OK)
            {
                ShowDoValidationMsg = Visibility.Collapsed;
                CartSegment.DONumber = DONumberViewModel.DONumber;
                DONumber = DONumberViewModel.DONumber;
                ValidateDO();
            }
            if (FlyoutSettingClose)
            {
                SalesViewFocus(false);
            }
        }
        /// <summary>
        /// Shows the cart's DO details in a web page, either through a smart report token or by
        /// opening a direct URL.
        /// </summary>
        public void ViewDoDetailsInWebPage()
        {
         
            IsBusy = false;
            if (AppSettings.WebReporter.CurrentBaseProduct.IsAuthTokenGenerateForDONumber)
            {
                // The parent screen's busy flag is cleared and that model is passed to
                // ExecuteAsync; the fetched token is handed to InvokeSmartReport.
                var routeModel = SalesCustomizationToClientBridge.GetParentModel() as POS.WPF.Shared.ViewModel.ViewModelBase;
                routeModel.IsBusy = false;
                ExecuteAsync(async token => await Task.Run(() => new SmartReportAccess().GetSmartReportToken(token)), null,
                POS.WPF.Shared.Helpers.ShowWindowHelper.ShowError, null, (result) => InvokeSmartReport(result),
                true, true, Resources.WPF_Shared_Task_InProgress, false, routeModel);
            }
            else
            {
                // The URL is the web reporter link, then a fixed DO details route, then the DO
                // number. With link L and number D1 it becomes L +
                // "/obritia_do_client/index.html#/doDetails?DoNumber=D1".
                var url = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", AppSettings.WebReporter.WebReporterLink,
                  "/obritia_do_client/index.html#/doDetails?DoNumber=", CartSegment.DONumber);
                if (url != null)
                {
                    Process.Start(url);
                }
            }
                        
        }

        /// <summary>
        /// Hides both toast messages, then fetches the cart's DO number, trimmed so " D1 " is sent
        /// as "D1". ExecuteAsync shows the in-progress text, routes errors to ShowError and hands
        /// the result to ValidatedDO.
        /// </summary>
        public async void ValidateDO()
        {
            SalesCustomizationToClientBridge.ShowAlertToastMsg = Visibility.Collapsed;
            SalesCustomizationToClientBridge.ShowToastMsg = Visibility.Collapsed;
            ExecuteAsync(async token => await GetDoDetails(CartSegment.DONumber.Trim(), CartSegment, SyncEngine, CancellationToken.None),
               null, POS.WPF.Shared.Helpers.ShowWindowHelper.ShowError, null, (result) => ValidatedDO(result),
               true, true, Resources.WPF_Shared_Task_InProgress, false);
        }

        /// <summary>
        /// Turns each dealer detail into a catalogue product looked up by ItemCode. The dealer's
        /// invoice amount replaces the price and is marked as an applied price edit, and the DO's
        /// down payment, loan amount and DO number are copied onto the product.
        /// </summary>
        private async Task<Core.Common.OperationResult<List<Product>>> GetProducts(List<DelearDetails> delearDetails)
        {
            OperationResult<List<Product>> productList = new OperationResult<List<Product>>();

            try
            {
                List<Product> products = new List<Product>();
                foreach (DelearDetails delearDetailsWrapper in delearDetails)
                {
                    // Null entries in the dealer list are skipped.
                    if (delearDetailsWrapper != null)
                    {
                        OperationResult<Product> result = new ProductRepositry().GetProuctByIdAsync(
                           delearDetailsWrapper.ItemCode, SyncEngine, CancellationToken.None).Result;

                        if (result != null && !result.HasError)
                        {
                            Product product = result.Result;
                            product.DownPayment = delearDetailsWrapper.CustomerDownPayment;
                            product.NetLoanAmount = delearDetailsWrapper.NetLoanAmount;
                            product.DoNumber = delearDetailsWrapper.DONumber;
                            product.Price = delearDetailsWrapper.InvoiceAmount;
                            product.EditedPrice = delearDetailsWrapper.InvoiceAmount;
                            product.IsPriceEditApplied = true;
                            // Each found product adds its loan amount to the cart total; two items
                            // with loans 10000 and 5000 raise it by 15000.
                            CartSegment.TotalNetLoanAmount += product.NetLoanAmount;
                            products.Add(product);
                        }
                        else
                        {
                            // An item missing from the catalogue clears the DO number, zeroes the
                            // loan total and alerts with the item code and DO number. The loop
                            // still goes on to the remaining entries.
                            CartSegment.DONumber = string.Empty;
                            CartSegment.TotalNetLoanAmount = 0;
                            AlertHelper.DONumberItemNotFound(delearDetailsWrapper.ItemCode, delearDetailsWrapper.DONumber);
                        }
                    }
                    productList.Result = products;
                }
                return productList;
            }
            catch (Exception ex)
            {
                // An exception is returned inside the result with its exception set rather than
                // thrown, after being logged.
                InternalException internalException = ExceptionHandler.Exception(ex);
                productList.InternalException = internalException;
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                return productList;
            }
        }

        /// <summary>
        /// Finds the DO customer by mobile number, searching with id 0. When the search fails or
        /// finds nothing, a customer with Id -1 is built from the dealer's name, mobile and address
        /// lines and passed to GetLiveCustomerAsync. The returned customer may be null.
        /// </summary>
        private async Task<Customer> GetCustomer(DelearDetails delearDetails)
        {
            Customer customer = new Customer();
            OperationResult<Customer> customerOperationResult = new OperationResult<Customer>();
            CustomerRepositry customerRepositry = new CustomerRepositry();
            customerOperationResult = await customerRepositry.GetAllCustomerIdORMobileBySearchAsync(0, delearDetails.CustomerMobileNumber, SyncEngine, CancellationToken.None);
            if (customerOperationResult.HasError || customerOperationResult.Result == null)
            {
                CustomerBuildHelper customerBuildHelper = new CustomerBuildHelper();
                Customer newCustomer = new Customer
                {
                    Id = -1,
                    Name = delearDetails.CustomerName,
                    Mobile = delearDetails.CustomerMobileNumber,
                    Address1 = delearDetails.Address1,
                    Address2 = delearDetails.Address2,
                    Address3 = delearDetails.Address3,
                };
                customerOperationResult = await customerBuildHelper.GetLiveCustomerAsync(newCustomer, SyncEngine, CancellationToken.None);
            }
            customer = customerOperationResult.Result;
            return customer;
        }
        /// <summary>
        /// Handles the GetDoDetails result: it builds products and a customer, lets the user
        /// confirm them, and then loads the chosen items and customer into the sale.
        /// </summary>
        public async void ValidatedDO(OperationResult<List<DelearDetails>> result)
        {
            try
            {
                if (result.Result != null && !result.HasError)
                {
                    ConfirmDOViewModel confirmDOViewModel = new ConfirmDOViewModel(this);
                    OperationResult<List<Product>> products = await GetProducts(result.Result);
                    List<Product> productList = products.Result;
                    // The customer comes from the first dealer entry only, even when the DO lists
                    // several items.
                    Customer customer = await GetCustomer(result.Result.FirstOrDefault());
                    // The confirmation dialog opens only when at least one product was found and a
                    // customer was resolved; otherwise nothing is added, but the flyout still
                    // closes.
                    if (productList.Count > 0 && customer != null)
                    {
                        confirmDOViewModel.SetProducts(productList);
                        confirmDOViewModel.SelectedCustomer = customer;
                        confirmDOViewModel.OkCaption = Resources.Add_To_Cart;
                        View.ConfirmDO customerUpsaleView = new View.ConfirmDO(confirmDOViewModel);
                        if (POS.WPF.Shared.Helpers.ShowWindowHelper.ShowDialog(Resources.ConfirmDO, customerUpsaleView, 900, 400, 850, 400, hasVirtualKeypad: false) == POS.WPF.Shared.Helpers.DialogResult.OK)
                        {
                            List<Product> productsList = new List<Product>();
                            // Only products the user left checked in the dialog are taken.
                            productsList = confirmDOViewModel.DOProducts.Where(i => i.ProductProperty.IsChecked).ToList();
                            if (!ListHelper.IsNullOrEmpty(productList))
                            {
                                // The cart's DO number is overwritten from the product only when
                                // exactly one product is checked.
                                if (productsList.Count == 1)
                                {
                                    CartSegment.DONumber = productsList.FirstOrDefault().DoNumber;
                                }
                                // The loan total is rebuilt from the checked products alone. With
                                // loans 100, 200 and 300 and the first two checked, it becomes
                                // 300.
                                CartSegment.TotalNetLoanAmount = 0;
                                foreach (Product product in productsList)
                                {
                                    CartSegment.TotalNetLoanAmount += product.NetLoanAmount;
                                }
                            }
                            // The checked products go to the client's auto-product flow and the
                            // customer is bound to the sale; IsDOValidated then lets LoadDoNo
                            // offer validation again.
                            SalesCustomizationToClientBridge?.SetAndTriggerAutoProductFlow(productsList);
                            SalesCustomizationToClientBridge?.BindCustomerFromPrescription(customer);
                            IsDOValidated = true;
                        }
                        else
                        {
                            // Cancelling the confirmation clears the DO number and loan total and
                            // marks the DO as not validated.
                            CartSegment.DONumber = string.Empty;
                            CartSegment.TotalNetLoanAmount = 0;
                            IsDOValidated = false;
                        }
                    }
                    FlyoutSettingOpen = false;
                }
                else
                {
                    if (result.InternalException != null)
                    {
                        // A failed fetch shows the inner exception, then clears the DO fields. A
                        // result with neither data nor exception clears them silently.
                        POS.WPF.Shared.Helpers.ShowWindowHelper.ShowError(result.InternalException.InnerException);
                        CartSegment.DONumber = string.Empty;
                        CartSegment.TotalNetLoanAmount = 0;
                    }
                    else
                    {
                        CartSegment.DONumber = string.Empty;
                        CartSegment.TotalNetLoanAmount = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception clears the DO fields, closes the flyout, and is logged and shown.
                InternalException internalException = ExceptionHandler.Exception(ex);
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                CartSegment.DONumber = string.Empty;
                CartSegment.TotalNetLoanAmount = 0;
                FlyoutSettingOpen = false;
                ClientException(internalException, string.Empty);
            }
        }
        /// <summary>
        /// Calls the web reporter API for one DO number and returns its dealer detail list, or an
        /// exception describing the failure. With API link A and number D1 the request is A +
        /// "getDoDetails?doNumbers=D1&amp;validateTransaction=true".
        /// </summary>
        private async Task<Core.Common.OperationResult<List<DelearDetails>>> GetDoDetails(String num, Core.Domain.Models.CartSegment cartSegment, SyncEngine.Helpers.SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<List<DelearDetails>> operationResult = new OperationResult<List<DelearDetails>>();
            try
            {
                String host = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}{3}",
                    AppSettings.WebReporter.WebReporterAPILink, "getDoDetails?doNumbers=", num,
                    "&validateTransaction=true");

                // Auth headers are fetched first. A failure is logged and the request is still
                // built with whatever headers came back.
                OperationResult<Dictionary<string, string>> authTokenResult = await AuthHeaders.GetAuthHeaders(false, "", "", "");

                if (authTokenResult.HasError || authTokenResult.Result == null)
                {
                    Core.Exceptions.Log.Error(authTokenResult.InternalException, MethodBase.GetCurrentMethod());
                }
                Dictionary<string, string> headers = authTokenResult.Result;

                APIClient client = new APIClient(host, AuthenticationType.POSToken,
                    HttpMethod.Get, headers, null);
                APIResult result = await client.GetAPIResultAsync(token, 2.00, false, false, true);
                // A failed call with a description becomes an exception. Its message starts with
                // the resource failure text, and each DoFailure that has an error adds a new line
                // such as "Invalid number [D1].".
                if (result.HasError && result.IsSuccess == false && !String.IsNullOrEmpty(result.Description))
                {
                    String description = Resources.Do_Failure_Message;
                    if (IsValidJson(result.Description))
                    {
                        var doFailures = JsonConvert.DeserializeObject<List<DoFailure>>(result.Description).Where(i => i.Error != null).ToList();
                        foreach (var doFailure in doFailures)
                        {
                            description += (description.Length > 0 ? Environment.NewLine : "") +
                            doFailure.Error.Message + " [" + doFailure.DoNumber + "].";
                        }
                    }
                    else
                    {
                        // A non-JSON description is used as the message in place of the resource
                        // text.
                        description = result.Description;
                    }
                    InternalException internalException = ExceptionHandler.Exception(Core.Helpers.ExceptionHelper.CustomException(description), result.Description);
                    operationResult.InternalException = internalException;
                    // On failure the cart's DO number is cleared here, before ValidatedDO runs.
                    CartSegment.DONumber = string.Empty;
                }
                else if (result.IsSuccess)
                {
                    // A successful response is deserialized into ResultType, whose
                    // DelearDetailsWrapper list becomes the result. When the call neither succeeds
                    // nor carries a description, both result and exception stay unset.
                    ResultType resultType = JsonConvert.DeserializeObject<ResultType>(result.JSONString);
                    operationResult.Result = resultType.DelearDetailsWrapper;
                }
                return operationResult;
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex);
                operationResult.InternalException = internalException;
                Core.Exceptions.Log.Error(internalException, MethodBase.GetCurrentMethod());
                return operationResult;
            }
        }

        /// <summary>
        /// Treats text as JSON when JToken.Parse accepts it, so an object, an array or a bare value
        /// all count. Only JsonReaderException is caught; a parse failure returns false.
        /// </summary>
        public static bool IsValidJson(string jsonString)
        {
            try
            {
                JToken.Parse(jsonString);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }
        #endregion DO Number

        #region Manual Bill
        /// <summary>
        /// Opens the manual bill reference dialog. It needs products in the cart and the option to
        /// be shown.
        /// </summary>
        public async void ManualBill()
        {
            if (!IsProductAvailable || IsManualBillNumber == Visibility.Collapsed)
                return;

            ManualBillViewModel = new ManualBillViewModel(this);
            ManualBillNumber manualBillNumber = new ManualBillNumber(ManualBillViewModel);
            SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
            // The dialog's virtual keypad is shown only when the delivery bill keypad setting is
            // visible.
            if (POS.WPF.Shared.Helpers.ShowWindowHelper.ShowDialog(Resources.Sales_Bill_Reference, manualBillNumber, hasVirtualKeypad: ShowVirtualKeypadForDeliveryBillVisibility == Visibility.Visible ? true : false) == POS.WPF.Shared.Helpers.DialogResult.OK)
            {
                // Both dates are formatted as "dd/MM/yy" strings, so the time of day does not
                // count in the comparison below.
                CurrentDate = DateTime.Now.ToString("dd/MM/yy", CultureInfo.InvariantCulture);
                ManualBillDateCheck = ManualBillViewModel.SelectedManualBillDate.ToString("dd/MM/yy", CultureInfo.InvariantCulture);
                // Values are stored when a bill number or amount was entered, or when the chosen
                // date is not today. An empty number and amount with today's date stores nothing
                // and leaves the remove button as it was.
                if (!(string.IsNullOrEmpty(ManualBillViewModel.ManualBillAmountString) && string.IsNullOrEmpty(ManualBillViewModel.ManualBillNumberText))
                    || ManualBillDateCheck != CurrentDate)
                {
                    CartSegment.ManualBillNumber = ManualBillViewModel.ManualBillNumberText;
                    CartSegment.ManualBillDate = ManualBillViewModel.SelectedManualBillDate;
                    // The amount text is turned into a double by DoubleHelper before it is stored
                    // on the cart.
                    CartSegment.ManualBillAmount = Core.Helpers.DoubleHelper.ConvertDouble(ManualBillViewModel.ManualBillAmountString);
                    ManualBillRemoveButtonVisibility = Visibility.Visible;
                    // The UI properties copy the cart values so the screen shows what was stored,
                    // and SetManualBillVisibility then updates which parts are shown.
                    UIManualBillNumber = CartSegment.ManualBillNumber;
                    UIManualBillAmount = CartSegment.ManualBillAmount;
                    UIManualBillDate = CartSegment.ManualBillDate;
                    SetManualBillVisibility();

                }
            }
            // As in the other dialogs, focus returns to the sales view when the flyout closes
            // after an action.
            if (FlyoutSettingClose)
            {
                SalesViewFocus(false);
            }
        }

        #endregion Manual Bill

    }
}
