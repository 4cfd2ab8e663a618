/*
 * Supplies the pharmacy behaviour behind IVerticalSpecfications: doctor and generic-name search
 * tags, doctor binding on the sale cart, prescription rules, batch expiry checks and a set of
 * feature flags. Searches read the SQLite tables reached through the SyncEngine passed in as an
 * object. A chosen doctor is kept in the cart segment's vertical dictionary under the key
 * "Doctor". A hold stores only the doctor's Id, and reopening the hold loads the doctor back from
 * the database. Scheduled or ScheduledH1 items need a customer and then a doctor before a sale is
 * pushed. Most methods catch their own exceptions, log them and return them in InternalException
 * rather than throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class PharmaVertical : IVerticalSpecfications
    {
        public string SetSalesCartContentView(bool isSalesPage = false)
        {
            // The views are returned as type-name strings, so each name must match the full name
            // of a view class. The touch view is chosen only when the configured view is Touch and
            // the caller is the sales page. For example, a Touch configuration with isSalesPage
            // false still gets the standard view.
            var cartView = "Evvevo.POS.Platform.Sales.View.PharmacyStandardView";
            if (ConfigFileResolver.ConfigInfo.View == View.Touch && isSalesPage)
            {
                cartView = "Evvevo.POS.Platform.Sales.View.PharmacyTouchView";
            }

            return cartView;
        }

        public async Task<OperationResult<List<SmartSearch>>> OnSearchTagValues(CancellationToken token)
        {
            var operationResult = new OperationResult<List<SmartSearch>>();
            // Two tags are offered. "Doctor" is shown as a tab with its own resources. "Generic"
            // is bound to the sale cart and marked IsSubCategory. Picking a generic name leads to
            // OnSubSmartSearch, which makes a further tag named after that generic.
            var smartSearches = new List<SmartSearch>
            {
                new SmartSearch
                {
                    Name = "Doctor",
                    BindView = BindView.Tab,
                    IsVerticalBase = true,
                    ResourceName = Resources.Data_Access_Doctor,
                    UIResourceName = Resources.DOCTOR_UI,
                    UITouchResourceName = Resources.DOCTOR_TOUCH_UI
                },
                new SmartSearch
                {
                    Name = "Generic",
                    BindView = BindView.SaleCart,
                    IsVerticalBase = true,
                    IsSubCategory = true
                }
            };

            operationResult.Result = smartSearches;
            return operationResult;
        }

        public async Task<OperationResult<IEnumerable>> OnSearchDatabaseCollection(string searchText, string tagName,
            object syncEngine, CancellationToken token)
        {
            var result = new OperationResult<IEnumerable>();
            try
            {
                // The SyncEngine arrives as an object and is cast with "as". Any other type gives
                // null, and the table access below then throws into the catch block.
                var engine = syncEngine as SyncEngine;

                // The tag is the smart search's name (SearchViewModel.VerticalSearch), as in
                // IsCreateVerticalItem.
                if (tagName == "Doctor")
                {
                    // A single space as searchText means browse, which returns the first 50 rows
                    // with no filter. Otherwise doctors match when the text appears anywhere in
                    // Name or Mobile, with case ignored through ToUpper. For example, "ra" matches
                    // a Name of "Rahul".
                    result.Result = searchText == " " ? engine.SQLiteConnection.Table<Doctor>().Take(50) : engine.SQLiteConnection.Table<Doctor>()?.Where(p => p.Name.ToUpper().Contains(searchText.ToUpper()) || p.Mobile.ToUpper().Contains(searchText.ToUpper())).Take(50);
                }
                else if (tagName == "Generic")
                {
                    // Generic names match only when the whole name equals the text, with case
                    // ignored. It is not a substring match like the doctor search.
                    result.Result = searchText == " " ? engine.SQLiteConnection.Table<GenericName>().Take(50) : engine.SQLiteConnection.Table<GenericName>()?.Where(p => p.Name.ToUpper() == searchText.ToUpper()).Take(50);
                }
                else
                {
                    // Any other tag is taken as a generic name made by OnSubSmartSearch, so
                    // products are filtered by DrugName equal to the tag. A search text of " "
                    // lists up to 50 such products. Any other text must also equal the product
                    // Name exactly, with case ignored.
                    result.Result = searchText == " " ? engine.SQLiteConnection.Table<Product>()?.Where(p => p.DrugName.ToUpper() == tagName.ToUpper()).Take(50) : engine.SQLiteConnection.Table<Product>()?.Where(p => p.DrugName.ToUpper() == tagName.ToUpper() && p.Name.ToUpper() == searchText.ToUpper()).Take(50);
                }

                return result;
            }
            catch (Exception ex)
            {
                // On any failure the result carries the logged exception and Result stays unset,
                // so callers must check InternalException before they use the rows.
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.UIException,
                    ErrorCode.DB_DoctorRepoError,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        public async Task<OperationResult<Dictionary<string, string>>> OnSearchValueCollection(
            SmartSearch currentsmartSearch, object item, object syncEngine, CancellationToken token)
        {
            var result = new OperationResult<Dictionary<string, string>>();
            try
            {
                var engine = syncEngine as SyncEngine;
                // Only a Doctor item produces values. For any other item Result stays null and no
                // error is set.
                if (item is Doctor doctor)
                {
                    // Empty or null fields become a single space, so every key is always present
                    // with a non-empty value. Address is filled from Address1 only.
                    var values = new Dictionary<string, string>
                    {
                        {"Name", string.IsNullOrEmpty(doctor.Name) ? " " : doctor.Name},
                        {"Mobile", string.IsNullOrEmpty(doctor.Mobile) ? " " : doctor.Mobile},
                        {"Gender", string.IsNullOrEmpty(doctor.Gender)? " " : doctor.Gender},
                        {"Address", string.IsNullOrEmpty(doctor.Address1)? " " : doctor.Address1}
                    };
                    result.Result = values;
                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.DataAccessProcess,
                    ErrorCode.DataAccess_Table_Access_Issue,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        public async Task<OperationResult<SmartSearch>> OnDefaultSmartSearch(object products, CartSegment cartSegment,
            List<SmartSearch> smartSearches, CancellationToken token)
        {
            var result = new OperationResult<SmartSearch>();
            try
            {
                // The customer and doctor rules apply only when the cart holds at least one
                // prescription item. A cart with none of these, or a value that is not a
                // List<Product>, needs neither.
                if (products is List<Product> checkProduct && checkProduct.Any(i => i.ItemType == (int)MedicalItemType.Scheduled || i.ItemType == (int)MedicalItemType.ScheduledH1))
                {
                    // The customer comes first. A doctor is asked for only once a customer is set,
                    // so the prompts step through Customer, then Doctor, then nothing.
                    if (cartSegment.Customer == null)
                    {
                        // First throws if the supplied smartSearches hold no "Customer" entry.
                        // That lands in the catch block and returns an InternalException instead
                        // of a tag.
                        result.Result = smartSearches.First(i => i.Name == "Customer");
                    }
                    else
                    {
                        // A "Doctor" key that holds null counts as no doctor, so the Doctor tag is
                        // offered again.
                        if (cartSegment.VerticalObjects != null && cartSegment.VerticalObjects.ContainsKey("Doctor") && cartSegment.VerticalObjects["Doctor"] != null)
                        {
                            result.Result = null;
                        }
                        else
                        {
                            result.Result = smartSearches.First(i => i.Name == "Doctor");
                        }
                    }
                }
                else
                {
                    result.Result = null;
                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.UIException,
                    ErrorCode.DB_DoctorRepoError,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        public async Task<OperationResult<bool>> OnPreSalesPushValidations(object products, CartSegment cartSegment,
            CancellationToken token)
        {
            var result = new OperationResult<bool>();
            try
            {
                // This mirrors OnDefaultSmartSearch, but a missing customer or doctor blocks the
                // push with an error, where that method only proposes a tag.
                if (products is List<Product> checkProduct && checkProduct.Any(i => i.ItemType == (int)MedicalItemType.Scheduled || i.ItemType == (int)MedicalItemType.ScheduledH1))
                {
                    if (cartSegment.Customer == null)
                    {
                        // When the push is blocked, Result stays at its default false and the
                        // resource message is carried in InternalException for the caller to show.
                        var ex = ExceptionHelper.CustomException(Resources.Data_Access_Customer_Mandatory_Message);
                        result.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                            InternalExceptionType.UIException, ErrorCode.DataAccess_Pharmacy_Vertical_Error,
                            ExceptionType.ERROR, false);
                    }
                    else
                    {
                        if (cartSegment.VerticalObjects != null && cartSegment.VerticalObjects.ContainsKey("Doctor") && cartSegment.VerticalObjects["Doctor"] != null)
                        {
                            result.Result = true;
                        }
                        else
                        {
                            var ex = ExceptionHelper.CustomException(Resources.Data_Access_Doctor_Mandatory_Message);
                            result.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                                InternalExceptionType.UIException, ErrorCode.DataAccess_Pharmacy_Vertical_Error,
                                ExceptionType.ERROR, false);
                        }
                    }
                }
                else
                {
                    // Carts with no scheduled items, or a products value that is not a
                    // List<Product>, pass without needing a customer or doctor.
                    result.Result = true;
                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.UIException,
                    ErrorCode.DataAccess_Pharmacy_Vertical_Error,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }



        public async Task<OperationResult<Dictionary<string, object>>> OnCartSegementCollection(
            Dictionary<string, object> groupItems, object item, CancellationToken token)
        {
            var result = new OperationResult<Dictionary<string, object>>();
            try
            {
                // A null groupItems is replaced by a new dictionary. Otherwise the caller's own
                // dictionary is changed in place and returned, so the caller sees the update
                // through its reference.
                if (groupItems == null)
                {
                    result.Result = new Dictionary<string, object>();
                }
                else
                {
                    result.Result = groupItems;
                }

                if (item is Doctor doctor)
                {
                    // An existing "Doctor" entry is removed before Add, because Add throws on a
                    // duplicate key. Selecting a second doctor therefore replaces the first, and
                    // the cart never holds more than one.
                    if (result.Result != null && result.Result.Keys.Contains("Doctor"))
                    {
                        result.Result.Remove("Doctor");
                    }

                    result.Result.Add("Doctor", doctor);
                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.UIException,
                    ErrorCode.DB_DoctorRepoError,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }


        public async Task<OperationResult<List<IVerticlHoldObjetcts>>> OnCreateVerticalHold(
            Dictionary<string, object> verticalItem, string holdId, CancellationToken token)
        {
            var result = new OperationResult<List<IVerticlHoldObjetcts>>();
            List<IVerticlHoldObjetcts> verticlHolds = new List<IVerticlHoldObjetcts>();
            try
            {
                // Each Doctor value becomes a hold row keyed "Doctor" that keeps only the doctor's
                // Id. Values of any other type are not stored with the hold.
                foreach (var item in verticalItem)
                {
                    if (item.Value is Doctor doctor)
                    {
                        var verticlObject = new VerticlHoldObjetcts
                        {
                            HoldId = holdId,
                            Key = "Doctor",
                            VerticalId = doctor.Id,
                        };
                        verticlHolds.Add(verticlObject);
                    }
                }

                result.Result = verticlHolds;
                return result;
            }
            catch (Exception ex)
            {
                // On failure the rows collected so far are still returned alongside the exception.
                // A partial list is possible if the loop stops midway.
                result.Result = verticlHolds;
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.DataAccessProcess,
                    ErrorCode.DataAccess_Document_Retail_Insert,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        public async Task<OperationResult<Dictionary<string, object>>> OnCreateVerticalObjects(
            IList<IVerticlHoldObjetcts> verticlHolds, object engine, CancellationToken token)
        {
            var result = new OperationResult<Dictionary<string, object>>();
            try
            {
                var syncEngine = engine as SyncEngine;
                // The foreach casts each element to VerticlHoldObjetcts. An element of another
                // IVerticlHoldObjetcts type throws there and goes to the catch block.
                foreach (VerticlHoldObjetcts item in verticlHolds)
                {
                    if (item.Key == "Doctor")
                    {
                        // The dictionary is created only when the first "Doctor" row appears. A
                        // list with no such rows leaves Result null rather than an empty
                        // dictionary.
                        if (result.Result != null && result.Result.Keys.Contains("Doctor"))
                        {
                            result.Result.Remove("Doctor");
                        }
                        else if (result.Result == null)
                        {
                            result.Result = new Dictionary<string, object>();
                        }

                        // The doctor is loaded fresh by VerticalId, so edits made to the doctor
                        // record since the hold are picked up. If the row no longer exists, the
                        // key is left out.
                        var doctor = syncEngine.SQLiteConnection.Table<Doctor>()?.FirstOrDefault(p => p.Id == item.VerticalId);
                        if (doctor != null)
                        {
                            result.Result.Add("Doctor", doctor);
                        }
                    }

                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.UIException,
                    ErrorCode.DB_DoctorRepoError,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }
        public async Task<OperationResult<Dictionary<SmartSearch, object>>> OnBindDefaultCartSegement(List<SmartSearch> smartSearches, object item,
          object syncEngine, CancellationToken token)
        {
            var result = new OperationResult<Dictionary<SmartSearch, object>>();
            try
            {
                // Only a Customer item binds anything. For any other item, or for null, Result
                // stays null.
                if (item != null && item is Customer customer)
                {
                    var engine = syncEngine as SyncEngine;
                    Doctor defaultDoctor = null;
                    // A DefaultDoctor of 0 means the customer has no default doctor. The Doctor
                    // tag is then paired with null, which clears any doctor on the cart.
                    if (customer.DefaultDoctor == 0)
                    {
                        defaultDoctor = null;
                    }
                    else
                    {
                        // First throws when no doctor has that Id. The catch block then returns
                        // the exception with no Result.
                        defaultDoctor = engine.SQLiteConnection.Table<Doctor>()?.First(p => p.Id == customer.DefaultDoctor);

                    }

                    // The pairing is made only when the caller's list has a "Doctor" tag.
                    // Otherwise Result stays null even when a default doctor was found.
                    if (smartSearches.Any(i => i.Name == "Doctor"))
                    {
                        result.Result = new Dictionary<SmartSearch, object> { { smartSearches.First(i => i.Name == "Doctor"), defaultDoctor } };
                    }

                    engine = null;
                    defaultDoctor = null;
                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.UIException,
                    ErrorCode.DB_DoctorRepoError,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        public async Task<OperationResult<SmartSearch>> OnSubSmartSearch(object item, CancellationToken token)
        {
            var result = new OperationResult<SmartSearch>();
            try
            {
                if (item is GenericName genericName)
                {
                    // The new tag's Name is the generic name itself. A later search with that tag
                    // therefore reaches the product branch of OnSearchDatabaseCollection and lists
                    // products whose DrugName equals it.
                    result.Result = new SmartSearch
                    {
                        Name = genericName.Name,
                        BindView = BindView.SaleCart,
                        IsVerticalBase = true
                    };
                }

                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.UIException,
                    ErrorCode.DB_DoctorRepoError,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        public async Task<OperationResult<string>> GetSaleCartName(CancellationToken token)
        {
            return new OperationResult<string>
            {
                Result = "Pharmacy"
            };
        }

        public async Task<OperationResult<bool>> OnProductCartBindValidations(
            object product, CartSegment cartSegment, CancellationToken token)
        {
            var result = new OperationResult<bool>();
            try
            {
                // The check runs only when the product has CheckExpiry set and its SKU has an
                // ExpiresAt value. Anything else, including an object that is not a Product, takes
                // the else branch and passes with true.
                if (product is Product checkProduct && checkProduct.CheckExpiry &&
                    checkProduct.SkuDetail?.ExpiresAt != null)
                {
                    var expireDate = checkProduct.SkuDetail.ExpiresAt.ToLocalTime();
                    // TimeSpan.Days counts whole days and drops the fraction, so a batch must have
                    // more than one full day left to pass. For example, an expiry 20 hours away
                    // gives Days 0 and is rejected with "0 days before".
                    var differentDays = (expireDate).Subtract(DateTimeOffset.Now);
                    if (checkProduct.CheckExpiry && !(differentDays.Days > 0))
                    {
                        // For a batch that expired 3.5 days ago, Days is -3, so Math.Abs gives 3
                        // for the message.
                        var noOfDays = Math.Abs(differentDays.Days);
                        var ex = ExceptionHelper.CustomException("Sorry! Selected batch was Expired " + noOfDays +
                                                                 " days before!.Please verify it.");
                        // The expiry rejection leaves Result at its default false and carries the
                        // message in InternalException.
                        result.InternalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                            InternalExceptionType.UIException, ErrorCode.DataAccess_Expirable_Batch,
                            ExceptionType.ERROR, false);
                    }
                }
                else
                {
                    result.Result = true;
                }
                return result;
            }
            catch (Exception ex)
            {
                var internalException = ExceptionHandler.Exception(ex,
                    string.Empty, "", "", "",
                    InternalExceptionType.UIException,
                    ErrorCode.DataAccess_Expirable_Batch,
                    ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        public async Task<OperationResult<bool>> IsCreateVerticalItem(string tagName, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>
            { Result = false };
            // Only the "Doctor" tag allows a new record to be created from the search. Generic
            // names and products cannot be added this way.
            if (tagName == "Doctor")
            {
                result.Result = true;
            }

            return result;
        }

        public async Task<OperationResult<string>> GetVerticalItemName(CancellationToken token)
        {
            OperationResult<string> result = new OperationResult<string>
            { Result = "Doctor" };
            return result;
        }

        public async Task<OperationResult<string>> GetNoRecordValue(string tagName, CancellationToken token)
        {
            var result = new OperationResult<string>();
            if (tagName == "Doctor")
            {
                // For the "Doctor" tag the message also invites the user to add one: "No Doctor
                // found. Add new Doctor!". Any other tag, such as "Generic", gets only "No Generic
                // found!".
                result.Result = "No " + tagName + " found. Add new " + tagName + "!";
            }
            else
            {
                result.Result = "No " + tagName + " found!";
            }

            return result;
        }

        public async Task<OperationResult<bool>> IsRemoveVerticalItem(CartSegment cartSegment, CancellationToken token)
        {
            OperationResult<bool> result = new OperationResult<bool>
            { Result = false };
            // Every part of the chain must be present before the ids are compared: a customer, a
            // vertical dictionary, a "Doctor" key and a non-null value.
            if (cartSegment.Customer != null && cartSegment.VerticalObjects != null && cartSegment.VerticalObjects.ContainsKey("Doctor") && cartSegment.VerticalObjects["Doctor"] != null)
            {
                // The result is true only when the cart's doctor is the customer's own default
                // doctor, compared by Id.
                if (cartSegment.Customer is Customer && (cartSegment.Customer as Customer).DefaultDoctor == (cartSegment.VerticalObjects["Doctor"] as Doctor).Id)
                {
                    result.Result = true;
                }

            }
            return result;
        }

        public OperationResult<Core.Domain.Models.CartType> GetCartType(CancellationToken token)
        {
            var result = new OperationResult<Core.Domain.Models.CartType>();
            result.Result = Core.Domain.Models.CartType.Invoice;
            return result;
        }

        public bool PreCustomerAddValidations(ICustomer customer, out string validationMessage)
        {
            // Customers pass with no extra pharmacy checks, and the message is always empty.
            validationMessage = string.Empty;
            return true;
        }

        public IEnumerable<View> GetViews()
        {
            return ViewSettings.Values;
        }

        public OperationResult<object> CreateVerticalProductRepository(CancellationToken token)
        {
            var result = new OperationResult<object>();
            result.Result = new ProductRepositry();
            return result;
        }

        /// <summary>
        /// Prescription mode is never opened for any product in this vertical.
        /// </summary>
        public async Task<OperationResult<bool>> ToOpenPrescriptionMode(object product, CancellationToken token)
        {
            var result = new OperationResult<bool>
            {
                Result = false
            };
            return result;
        }

        public async Task<OperationResult<object>> PerformVerticalSpecificBarcodeSearch(
            string searchKey, string searchTagName,
            object cartSegment, CancellationToken token)
        {
            var result = new OperationResult<object>();
            // This method never returns a Result. Each call returns an InternalException saying
            // the doctor was not found. The exception's own message has searchTagName appended,
            // while the message shown to the user does not.
            result.InternalException = ExceptionHandler.Exception(new Exception("The searched Doctor is not found. Please select from the lov or create new Doctor " + searchTagName), "The searched Doctor is not found. Please select from the lov or create new Doctor",
                        "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.Vertical_Exception, ExceptionType.ERROR, false);
            return result;
        }

        public async Task<OperationResult<SmartSearch>> GetDefalultTagValue(CancellationToken token)
        {
            // The async method returns a task whose result is null, not a null task. Awaiting it
            // gives null, so callers must handle a null OperationResult.
            return null;
        }

        public void SyncMetaCustomization(object syncMeta)
        {
        }

        /// <summary>
        /// These settable properties start with the pharmacy defaults shown here. Callers may
        /// change them at run time on this instance.
        /// </summary>
        public string AddCustomerExtensionName { get; set; } = "Pharmacy";
        public bool ShowExpiryInBatchLOV { get; set; } = true;
        public bool IsUniuePieseDiscountAmountOffer { get; set; } = true;
        public bool IsAvailableHoldBill { get; set; } = true;
        public bool IsApplicableTouchView { get; set; } = true;
        public bool IsDeliveryChargeOption { get; set; } = false;
        public bool IsAdvanceChargeOption { get; set; } = false;
        public bool HasSessionRequired { get; set; } = true;
        public bool IsCompanyDataContextRequired { get; set; } = false;
        public bool IsVolumetric { get; set; } = false;
        public bool ShowAliasInLOV { get; set; } = false;
        public bool IsAvailableJobOrderOption { get; set; } = false;
        public bool IsCommonSalesOrderProcess { get; set; } = true;
        public bool ReverseSchemeAndSpecialDiscountCalculation { get; set; } = true;
        public bool IsBulkOrderEnabled { get; set; } = false;

        public bool ShowCustomerFacingDisplay { get; set; } = true;
        public bool ConsiderBoxAsCarton { get; set; } = false;
        public bool DisplayCustomerRepAreaInLov { get; set; } = false;

        public bool DeliveryOptionSupport { get; set; } = true;

        public string GobillLogoPath { get; set; } = "/Images/RetailEasyGobillLogo.png";
        public bool IsReverseManageCartOrder { get; set; } = false;
        public bool IsShowUpsale { get; set; } = true;

        public bool IsItemFavouritesNeeded { get; set; } = true;

        public bool ShowOrderTypeInReprint { get; set; } = false;
        public bool IsCustomerCreditInfosNeeded { get; set; } = true;
        public bool IsAddSalesOrderOptionRequired { get; set; } = true;
        public bool ShowVariants { get; set; } = false;
        public bool IsRestaurantVertical { get; set; } = false;

        public OperationResult<object> CreateVerticalSaleRepository(CancellationToken token)
        {
            // Each call creates a new SaleRepositry instance, returned as an object.
            return new OperationResult<object> { Result = new SaleRepositry() };            
        }

        public async Task<OperationResult<object>> OnPerformSaleBuilderCustomization(CancellationToken token)
        {
            // As with GetDefalultTagValue, awaiting this gives a null OperationResult rather than
            // a result that holds null.
            return null;
        }

        public Task<OperationResult<object>> ProductCustomizationBasedOnSubProducts(object product, object syncEngine, CancellationToken token)
        {
            // The product is passed back unchanged, so pharmacy items get no sub-product
            // customization.
            return Task.FromResult(new OperationResult<object>
            {
                Result = product
            });
        }

        public Task<OperationResult<object>> GetSpecificTypeProducts(object syncEngine, CancellationToken token)
        {
            // This returns a completed task whose result is null, so callers that await it must
            // check for null before reading Result.
            return Task.FromResult<OperationResult<object>>(null);
        }
    }
}
