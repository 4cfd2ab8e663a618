/*
 * Restores a saved sales order into the point-of-sale cart and the screens around it.
 * ToAssignCartValues copies the order's price level, remarks, delivery details, DO number, bill
 * discount, offer totals and charges onto the given CartSegment and into the shared Model view
 * models. It then awaits BuildCustomer and BuildSalesMan, which look up the order's customer and
 * salesman and bind them to the cart. BuildCustomer depends on GetCustomer, which tries a local
 * lookup, then a live one, and may swap in the customer details stored with the order. Every step
 * is awaited in turn, so later steps see the Model state left by earlier ones.
 */
using Evvevo.POS.BusinessEngine.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesOrderCommonLoadViewModel : OkCancelViewModel<SalesViewModel>
    {
        /// <summary>
        /// Mutates and returns the same cartSegment it receives. Some delivery values are written
        /// to Model.CartSegment instead of this parameter.
        /// </summary>
        private async Task<CartSegment> ToAssignCartValues(CartSegment cartSegment, Evvevo.POS.CoreHelper.DataBase.Models.SalesOrderCommon sale)
        {
            // Called before any delivery field below is assigned.
            Model.SalesCustmizationViewModel.ClearDeliveryBill();
            cartSegment.CartType = CartType.PENDING_ORDER;
           // When item-wise price list discount is off and the order's own level is 0, the first
           // product with a non-zero level decides. For example, products with levels 0, 3 and 5
           // give 3. When the flag is on, the order's value is used even if it is 0.
           cartSegment.PriceLevelId= AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable ? sale.PriceLevelId : (sale.PriceLevelId == 0 && sale.Products.Any(i => i.PriceLevelId != 0) ? sale.Products.FirstOrDefault(i => i.PriceLevelId != 0).PriceLevelId : sale.PriceLevelId);
            // A level of 0 or less skips the lookup, and PriceLevelName keeps whatever it held.
            if (cartSegment.PriceLevelId > 0)
            {
                PriceLevelAccess priceLevelRepositry = new PriceLevelAccess();
                var priceResult = await priceLevelRepositry.GetPriceLevelByIdAsync(cartSegment.PriceLevelId, Model?.Model?.SyncHelper?.SyncEngine, System.Threading.CancellationToken.None);
                // On a failed or empty lookup, neither the cart nor Model gets a name.
                if (priceResult != null && !priceResult.HasError && priceResult.Result != null)
                {
                    cartSegment.PriceLevelName = priceResult.Result.Name;
                    Model.PriceLevelName = cartSegment.PriceLevelName;
                }
            }

            // A single space counts as no remarks. Longer runs of spaces still pass.
            if (!string.IsNullOrEmpty(sale.Remarks) && sale.Remarks != " ")
            {
                cartSegment.BillRemarks = sale.Remarks;
                Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryInstance.SalesCustomizationToClientBridge.BillRemarks = sale.Remarks;
                Model.SalesCustomizationClientViewModel.SalesCustomizationViewModel.ShowRemarks = System.Windows.Visibility.Visible;
            }
            // Delivery details are restored only when third-party login access is enabled.
            if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
            {
                // Becomes null when no delivery type has the order's id.
                Model.SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryType = Model.SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryTypes.FirstOrDefault(i => i.Id == sale.DeliveryType);
                // Home delivery (type 1) with a saved shipping id and name restores an address.
                // An empty customer list skips this branch.
                if (sale.DeliveryType == 1 && sale.Customers.FirstOrDefault() != null && sale.Customers.FirstOrDefault().ShippingId != 0 && !string.IsNullOrEmpty(sale.Customers.FirstOrDefault().ShippingName))
                {
                    Model.SalesCustmizationViewModel.DeliveryTypeName = Model.SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryTypes.FirstOrDefault(i => i.Id == 1).DeliveryType;
                    // The repository receives a delegate, so the sync engine is read when the
                    // repository needs it rather than now.
                    DeliveryAddressRepositoryAccess deliveryAddressRepository = new DeliveryAddressRepositoryAccess(() => Model.Model.SyncHelper.SyncEngine);
                    var addressResult = await deliveryAddressRepository.GetDeliveryAddressesById(Convert.ToInt64(sale.Customers.FirstOrDefault().ShippingId), System.Threading.CancellationToken.None);
                    // When no stored address is found, the address is rebuilt from the shipping
                    // fields saved on the order's first customer.
                    if (addressResult != null && addressResult.Result != null)
                    {
                        Model.DeliveryViewModel.DeliveryAddress = addressResult.Result;
                    }
                    else
                    {
                        Model.DeliveryViewModel.DeliveryAddress = new CoreHelper.DataBase.Models.DeliveryAddress();
                        Model.DeliveryViewModel.DeliveryAddress.ShippingName = sale.Customers.FirstOrDefault().ShippingName;
                        Model.DeliveryViewModel.DeliveryAddress.Mobile = sale.Customers.FirstOrDefault().ShippingMobile;
                        Model.DeliveryViewModel.DeliveryAddress.Address = sale.Customers.FirstOrDefault().ShippingAddress;
                        Model.DeliveryViewModel.DeliveryAddress.Street = sale.Customers.FirstOrDefault().ShippingStreet;
                        // The numeric state code is stored as text on the address.
                        Model.DeliveryViewModel.DeliveryAddress.State = sale.Customers.FirstOrDefault().ShippingStateCode.ToString();
                        Model.DeliveryViewModel.DeliveryAddress.Country = sale.Customers.FirstOrDefault().ShippingCountryCode;
                        Model.DeliveryViewModel.DeliveryAddress.PinCode = sale.Customers.FirstOrDefault().ShippingPinCode;
                        Model.DeliveryViewModel.DeliveryAddress.Place = sale.Customers.FirstOrDefault().ShippingPlace;
                    }
                    // Runs after DeliveryAddress is set, and the same address object is then
                    // shared by the delivery type view model and Model.CartSegment.
                    Model.SetHomeDeliveryAttribute();
                    Model.DeliveryTypeName = Model.SalesCustmizationViewModel.DeliveryTypeName;
                    Model.SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryAddress = Model.DeliveryViewModel.DeliveryAddress;
                    Model.CartSegment.DeliveryAddress = Model.SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryAddress;

                }
                else if (sale.DeliveryType >=0)
                {
                    // Reads the GB_DLVTIME setting as a whole number of hours, with 0 as the
                    // fallback.
                    var hours = AppSettings.WebReporter.GetConfigIntValues(0, "GB_DLVTIME");
                    // The 20 minutes are added to the moment itself, so a time past midnight
                    // (23:50 gives 0 : 10) also moves DeliveryDate to the next day.
                    DateTime selectedDate = DateTime.Now.AddHours(hours).AddMinutes(20);
                    var selectedTime = selectedDate.TimeOfDay;
                    // At 14:05 with 2 hours configured, the moment is 16:25, giving DeliveryTime
                    // "16 : 25" and DeliveryDate "<that day> 00:00:00". Minutes are not
                    // zero-padded, so 16:05 gives "16 : 5".
                    HomeDeliveryAttribute homeDeliveryAttribute = new HomeDeliveryAttribute
                    {
                        Id = Model.CartSegment.CartId.ToString(),
                        DeliveryDate = selectedDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + " 00:00:00",
                        DeliveryTime = selectedTime.Hours + " : " + selectedTime.Minutes,
                        DeliveryType = Model.SalesCustmizationViewModel.DeliveryTypeViewModel.SelectedDeliveryType?.DeliveryType,
                        DeliveryId = Convert.ToInt32(sale.DeliveryType)
                    };
                    Model.CartSegment.HomeDeliveryAttribute = homeDeliveryAttribute;
                    Model.SalesCustmizationViewModel.IsDeliveryBillVisibility = System.Windows.Visibility.Visible;
                    // Null when no delivery type matches the order's id.
                    Model.DeliveryTypeName = Model.SalesCustmizationViewModel.DeliveryTypeViewModel.DeliveryTypes.FirstOrDefault(i => i.Id == sale.DeliveryType)?.DeliveryType;
                    Model.SalesCustmizationViewModel.DeliveryTypeName = Model.DeliveryTypeName;
                }
            }

            // As with remarks, a lone space is treated as empty.
            if (!string.IsNullOrEmpty(sale.DoNumber) && sale.DoNumber != " ")
            {
                // The cart keeps the trimmed number while the bridge receives it untrimmed. The DO
                // is marked validated without a further check here.
                cartSegment.DONumber = sale.DoNumber.Trim();
                Model.SalesCustomizationClientViewModel.SalesCustomizationViewModel.IsDOValidated = true;
                Model.SalesCustomizationClientViewModel.SalesCustomizationLibraryInstance.SalesCustomizationToClientBridge.DONumber = sale.DoNumber;
                Model.SalesCustomizationClientViewModel.SalesCustomizationViewModel.ShowDoNoTag = System.Windows.Visibility.Visible;
            }
            cartSegment.SalesOrderDetail = sale;
            // Reset first so that a value left from an earlier cart never survives. Exactly one of
            // the two branches below then sets it.
            Model.BillDiscount = 0;
            // Amount mode requires both third-party login access and a mode text equal to "amount"
            // in any letter case. Every other case, including a null mode, falls back to
            // percentage.
            DiscountMode discountMode = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? string.Equals(sale.BillDiscountMode, "amount", System.StringComparison.OrdinalIgnoreCase) ? DiscountMode.Amount : DiscountMode.Percentage : DiscountMode.Percentage;
            if (discountMode == DiscountMode.Amount)
            {
                cartSegment.BillDiscountAmount = sale.TotalBillDiscountAmount;
                cartSegment.BillDiscountMode = DiscountMode.Amount;
                Model.BillDiscount = cartSegment.BillDiscountAmount;
                Model.TotalViewModel.BillDiscountAmount = sale.TotalBillDiscountAmount;
            }
            else if (discountMode == DiscountMode.Percentage)
            {
                cartSegment.BillDiscountPercentage = sale.TotalBillDiscountPercentage;
                cartSegment.BillDiscountMode = DiscountMode.Percentage;
                Model.BillDiscount = cartSegment.BillDiscountPercentage;
                Model.TotalViewModel.BillDiscountPercentage = sale.TotalBillDiscountPercentage;
            }
            // The advance section is shown only for a positive advance. Zero or negative hides it.
            Model.TotalViewModel.ShowAdvanceCharges = sale.AdvanceAmount > 0;
            Model.TotalViewModel.IsAdvanceVisibility = sale.AdvanceAmount > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // Offer and scheme totals are the sums of the per-product amounts. A null product list
            // gives 0.
            Model.TotalViewModel.SpecialOfferResult = sale.Products?.Sum(i => i.OfferBillDiscountAmount) ?? 0;
            Model.TotalViewModel.SpecialBillDiscountPercent = sale.BillOfferPercentage;
            Model.TotalViewModel.SchemeOfferResult = sale.Products?.Sum(i => i.BillSchemeOfferAmount) ?? 0;
            // Scheme and special bill discounts are always restored in amount mode, whatever mode
            // they were saved with.
            cartSegment.SchemeBillDiscountMode = DiscountMode.Amount;
            cartSegment.SpecialBillDiscountMode = DiscountMode.Amount;
            Model.TotalViewModel.SchemeBillDiscountPercent = sale.SchemeBillDiscountAmount;
            // Stores the order's key and number on the cart so it stays linked to the pending
            // order.
            cartSegment.SalesOrderCommonPk = (int)sale.Id;
            cartSegment.SalesOrderNumber = sale.OrderNo;
            Model.BillDiscountMode = cartSegment.BillDiscountMode;
            // The customer is bound before the salesman.
            var customerResult = await BuildCustomer(sale.Customers);
           
            await BuildSalesMan(sale.SalesmanId);
             // Charges are copied from the order, while freight always starts at zero.
             cartSegment.DeliveryCharge = sale.ShippingCharge;
             cartSegment.PackingCharge = sale.PackingCharge;
             cartSegment.MiscCharges = sale.MiscellaneousCharges;
             cartSegment.FreightCharges = 0;
            
           
         
            return cartSegment;
        }
        /// <summary>
        /// Only the first customer of the list is used. A null or empty list binds nothing. Result
        /// is always true, and a lookup failure is reported only through InternalException.
        /// </summary>
        private async Task<OperationResult<bool>> BuildCustomer(IList<SalesOrderCommonCustomer> saleCustomers)
        {
            OperationResult<bool> result = new OperationResult<bool>();
            if (saleCustomers != null && saleCustomers.Any())
            {
                var saleReturnCustomer = saleCustomers.FirstOrDefault();
                var customer = await GetCustomer(saleReturnCustomer);
                if (customer != null)
                {
                    // Refreshes the found customer with live information. The order's GST
                    // exemption flag then overrides the refreshed value.
                    var customerResult = await Model.CustomerViewViewModel.GetCustomerLiveInfoAsync(customer, System.Threading.CancellationToken.None);
                    if (customerResult != null && customerResult.Result != null)
                    {
                        customer = customerResult.Result;
                        customer.IsGstExempted = saleCustomers.FirstOrDefault().IsGstExempted;
                    }
                    // Binding happens even when the live refresh fails, using the customer from
                    // GetCustomer.
                    await Model.CustomerViewViewModel.BindViewCart(customer, true, false, true, false, true, true, false);
                }
                else
                {
                    // When no customer can be resolved, an error built from the resource message
                    // is attached and nothing is bound.
                    var customException = ExceptionHelper.CustomException(Evvevo.POS.Core.Properties.Resources.Customer_fetching_Error);
                    InternalException internalException = ExceptionHandler.Exception(customException, customException.Message, String.Empty, String.Empty, String.Empty, InternalExceptionType.BusinessLogic, ErrorCode.BO_ENG_ERROR, ExceptionType.ERROR);
                    result.InternalException = internalException;
                }
            }
            result.Result = true;
            return result;
        }

        /// <summary>
        /// Searches locally by customer id with an empty mobile. A live lookup is tried only when
        /// the local result is null. A non-null local result that carries an error returns null
        /// without the live lookup.
        /// </summary>
        private async Task<Customer> GetCustomer(SalesOrderCommonCustomer customerorderdtl)
        {
            Customer customer = null;
            var customerResult = await new CustomerRepositryAccess().GetAllCustomerIdORMobileBySearchAsync(customerorderdtl.CustomerId, String.Empty, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
            if (customerResult.Result != null && !customerResult.HasError)
            {
                customer = customerResult.Result;
            }
            else if (customerResult.Result == null)
            {
                var operationResult = await new CustomerBuildHelperAccess().GetLiveCustomerByIdAsync(customerorderdtl.CustomerId, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
                if (operationResult.Result != null && !operationResult.HasError)
                {
                    customer = operationResult.Result;
                }
            }
            // When invoicing to the order's customer is configured and the found customer's status
            // is not "I", the found record serves only as an existence check. The details stored
            // with the order replace it.
            if (AppSettings.WebReporter.ConfigurationFactory.CustomerInvoiceToOrder && customer != null && customer.Status.Equals("I") == false)
            {
                // Only the listed fields are copied from the order. Every other Customer property
                // keeps its default, and Id is the order's customer id.
                Customer orderCustomer = new Customer()
                {
                    Address1 = customerorderdtl.Address1,
                    Address2 = customerorderdtl.Address2,
                    AadharNumber = customerorderdtl.AadharNumber,
                    BillingId = customerorderdtl.BillingId,
                    CID = customerorderdtl.CID,
                    City = customerorderdtl.City,
                    AreaCode=customerorderdtl.AreaCode,
                    CreditDays = customerorderdtl.CreditDays,
                    CreditLimit = customerorderdtl.CreditLimit,
                    CustomerCode = customerorderdtl.CustomerCode,
                    Email = customerorderdtl.Email,
                    GstNumber = customerorderdtl.GstNumber,
                    Id = customerorderdtl.CustomerId,
                    IsCreditAllowed = customerorderdtl.IsCreditAllowed,
                    Mobile1 = customerorderdtl.Mobile1,
                    Mobile = customerorderdtl.Mobile,
                    Name = customerorderdtl.Name,
                    Outstanding = customerorderdtl.Outstanding,
                    PanNumber = customerorderdtl.PanNumber,
                    Pincode = customerorderdtl.Pincode,
                    StateCode = customerorderdtl.StateCode,
                };
                customer = orderCustomer;
            }
            return customer;
        }
        /// <summary>
        /// Loads the salesman by id. A failed or empty lookup leaves the salesman binding
        /// untouched, without reporting an error.
        /// </summary>
        private async Task BuildSalesMan(long salesManCode)
        {
            var result = await new SalesManRepositryAccess().GetSalesManByIdAsync(salesManCode, Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);
            if (result != null && !result.HasError && result.Result != null)
            {
                var SalesManModel = result.Result;
                // The commission value is kept only when the commission type is exactly "None"
                // (case-sensitive). Every other type sets it to 0 before binding.
                SalesManModel.RepCommision = "None".Equals(SalesManModel.CommissionType, StringComparison.Ordinal) ? SalesManModel.RepCommision : 0;
                await Model.SalesManViewModel.BindViewCart(SalesManModel);
            }
        }
    }
}
