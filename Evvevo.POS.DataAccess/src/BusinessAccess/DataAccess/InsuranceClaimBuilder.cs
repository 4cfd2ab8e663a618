/*
 * Builds an insurance claim request for a cart from its products, doctor, customer, insurance
 * record and invoice number. The entry method takes the prescription stored under the cart
 * segment's "Prescription" key and passes the same object to both helpers. One helper turns each
 * product into a claim line; the other builds a single header for the patient and provider.
 * Register, user and operator fields come from AppSettings.WebReporter. Failures while building
 * are logged and returned on the result rather than thrown.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using System.Globalization;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class InsuranceClaimBuilder
    {
        /// <summary>
        /// Returns a result whose Result holds the request on success; on failure Result stays
        /// unset and InternalException is filled, so callers must check InternalException.
        /// </summary>
        public virtual async Task<OperationResult<InsuranceClaimRequest>> GetInsuranceClaimBuilderAsync(IEnumerable<Product> products, Doctor doctor, CartSegment cartSegment, Customer customer, Insurance insurances, long invoiceNumber, CancellationToken token)
        {
            OperationResult<InsuranceClaimRequest> result = new OperationResult<InsuranceClaimRequest>();
            // Starts from an empty Prescription so the helpers get an object when the cart has no
            // "Prescription" entry; when the entry exists, the `as` cast yields null if the stored
            // object is another type.
            Prescription prescription = new Prescription();
            if (cartSegment.VerticalObjects.ContainsKey("Prescription"))
            {
                prescription = cartSegment.VerticalObjects["Prescription"] as Prescription;
            }
            try
            {
                // Null or empty insurance company ids become an empty string, so SkewCode is never
                // null.
                InsuranceClaimRequest receipts = new InsuranceClaimRequest
                {
                    OutletId = AppSettings.WebReporter.LocationId,
                    UserId = AppSettings.WebReporter.UserId.ToString(),
                    TillId = AppSettings.WebReporter.RegisterName,
                    SkewCode = string.IsNullOrEmpty(insurances?.InsCompanyMedicalId) ? string.Empty : insurances?.InsCompanyMedicalId,
                    OperatorName = AppSettings.WebReporter.UserName,
                    ItemDetail = BuildItem(products, doctor, prescription),
                    ClaimHeader = BuildClaimHeader(customer, products, insurances, prescription, invoiceNumber)
                };
                result.Result = receipts;
                return result;
            }
            catch (Exception ex)
            {
                // Every exception is wrapped as a BusinessLogic UnexpectedError with an empty
                // message before it is logged and attached.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "",
                         InternalExceptionType.BusinessLogic, ErrorCode.UnexpectedError, ExceptionType.ERROR, true);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                result.InternalException = internalException;
                return result;
            }
        }

        /// <summary>
        /// Date of service is the local current date in yyyy-MM-dd with invariant culture;
        /// ItemCount enumerates the products again, so three products give "3". Optional customer
        /// and insurance strings fall back to empty, while gender, names and PatientRefNumber are
        /// copied unchanged.
        /// </summary>
        private InsuranceClaimHeader BuildClaimHeader(Customer customer, IEnumerable<Product> product, Insurance operationResult, Prescription prescription, long invoiceNumber)
        {
            var ClaimHeader = new InsuranceClaimHeader
            {
                SequenceNumber = invoiceNumber.ToString(),
                DateOfService = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                DateOfBirth = DateHelper.ToDate(customer.BirthDate, "").ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                PatientGender = customer.Gender,
                PatientFirstName = customer.Name,
                ItemCount = product.Count().ToString(),
                MediscorPCNCode = string.IsNullOrEmpty(customer.MediscorPcnCode) ? string.Empty : customer.MediscorPcnCode,
                ProviderBHFNumber = string.IsNullOrEmpty(operationResult?.BhnNumber) ? string.Empty : operationResult?.BhnNumber,
                PatientRefNumber = prescription.UserPrescriptionid,
                MemberNumber = string.IsNullOrEmpty(customer.MediClaimId) ? string.Empty : customer.MediClaimId,
                DependantCode = string.IsNullOrEmpty(customer.DependentSlNo.ToString()) ? string.Empty : customer.DependentSlNo.ToString(),
                PatientSurname = customer.LastName,
                Origin = operationResult?.Origin == null ? string.Empty : operationResult?.Origin
            };
            return ClaimHeader;
        }

        /// <summary>
        /// Yields one claim line per product, in enumeration order; doctor is read for every
        /// product, so it must be non-null whenever products is not empty.
        /// </summary>
        private List<InsuranceClaimItemDetail> BuildItem(IEnumerable<Product> products, Doctor doctor, Prescription prescription)
        {
            List<InsuranceClaimItemDetail> PItemDetails = new List<InsuranceClaimItemDetail>();
            foreach (var product in products)
            {
                // RefillCode and NbrOfRefillsAuthed fall back to "0" only when prescription is
                // null. DaysSupply sums Dosage over PrescriptionDtl, or is "0" without details.
                // TotalVAT uses product.Tax only when TaxType is "VAT". GrossAmountDue adds the
                // converted Proffee to Price: price 100 and Proffee "15" give "115", although the
                // line's own Proffee is sent as "0". Numbers are formatted with the current
                // culture.
                var itemDetail = new InsuranceClaimItemDetail
                {
                    ItemNumber = product.Id.ToString(),
                    PrescriberBhfNumber = doctor.PrescriberBhfNumber,
                    RefillCode = prescription?.RefillNumber.ToString() ?? "0",
                    NbrOfRefillsAuthed = prescription?.RepeatNumber.ToString() ?? "0",
                    DaysSupply = prescription?.PrescriptionDtl!=null? prescription?.PrescriptionDtl.Sum(i => i.Dosage).ToString():"0",
                    QuantityDispensed = product.Quantity.ToString(),
                    CompoundCode = "1",
                    NDCCode = product.AliasName,
                    PrimaryICD10Code = product.DiseaseId,
                    SubmittedCost = product.Price.ToString(),
                    Proffee = "0",
                    TotalVAT = (AppSettings.WebReporter.ConfigurationFactory.TaxType == "VAT" ? product.Tax : 0).ToString(),
                    GrossAmountDue = (product.Price + DoubleHelper.ConvertDouble(product.Proffee)).ToString(),
                    BureauSwitchID = AppSettings.WebReporter.AppVersion
                };
                PItemDetails.Add(itemDetail);
            }
            return PItemDetails;
        }
    }
}
