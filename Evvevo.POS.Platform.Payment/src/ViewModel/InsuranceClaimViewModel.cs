/*
 * Gathers the fields of an insurance claim summary for a customer, a doctor and the claimed
 * products, all inside the constructor. It formats the payment amount and picks contact details
 * from the customer's mobile and email. It reads the prescription number from the cart's vertical
 * objects, collects the products' distinct disease ids as ICD codes, and summarises item count and
 * total quantity. The properties are plain auto-properties, so assigning them after construction
 * raises no property change.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Product = Evvevo.POS.CoreHelper.DataBase.Models.Product;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public class InsuranceClaimViewModel : OkCancelViewModel<ViewModelBase>
    {
        public string TotalAmountClaimed { get; set; }
        public string LevyAmount { get; set; }
        public string ClaimedAmount { get; set; }
        public string UITotal { get; set; }
        public string TotalAmountToBePaid { get; set; }
        public string DoctorName { get; set; }
        public Customer Customer { get; set; }
        public IEnumerable<Product> Product { get; set; }
        public Doctor Doctor { get; set; }
        public string CustomerName { get; set; }
        public string CustomerDetail1 { get; set; }
        public string CustomerDetail2 { get; set; }
        public string DoctorPracticeNumber { get; set; }
        public string PrescriptionNo { get; set; }
        public string ICDCode { get; set; }
        public string MediclaimId { get; set; }
        public string RejectResponse { get; set; }
        public string ItemCounts { get; set; }

        public Visibility CustomerDetail1Visibility { get; set; }

        /// <summary>
        /// products, doctor, cartSegment, customer and wrapper are all dereferenced below and must
        /// not be null; products is enumerated several times.
        /// </summary>
        public InsuranceClaimViewModel(IEnumerable<Product> products, Doctor doctor, CartSegment cartSegment, Customer customer, PaymentWrapper wrapper)
            : base(null)
        {
            Doctor = doctor;
            Customer = customer;
            Product = products;
            UITotal = DoubleHelper.RoundedStringWithCurrency(wrapper.Amount);
            CustomerName = Customer.Name;
            // Email only gives the email, mobile only gives the mobile, both give "email |
            // mobile", and neither gives an empty string.
            CustomerDetail1 = string.IsNullOrEmpty(Customer.Mobile) && !string.IsNullOrEmpty(Customer.Email) ? Customer.Email :
                !string.IsNullOrEmpty(Customer.Mobile) && string.IsNullOrEmpty(Customer.Email) ? Customer.Mobile :
                !string.IsNullOrEmpty(Customer.Mobile) && !string.IsNullOrEmpty(Customer.Email) ? string.Join(" | ", Customer.Email, Customer.Mobile) : string.Empty;
            CustomerDetail2 = Customer.Address1;
            DoctorName = Doctor.Name;
            DoctorPracticeNumber = Doctor.PracticeNumber;
            // A missing key or an object of another type leaves prescription null, which is shown
            // as "-".
            var prescription = cartSegment.VerticalObjects.ContainsKey("Prescription") ? cartSegment.VerticalObjects["Prescription"] as Prescription : null;
            PrescriptionNo = prescription == null ? "-" : prescription.UserPrescriptionid;
            var diseaseIdList = new List<string>();
            foreach (var item in products)
            {
                if (item.DiseaseId != null) diseaseIdList.Add(item.DiseaseId);
            }
            // Example: disease ids "A", "B", "A" and one null give "A,B"; when no product has an
            // id the code is "-".
            diseaseIdList = diseaseIdList.Distinct().ToList();
            ICDCode = diseaseIdList.Count > 0 ? string.Join(",", diseaseIdList) : "-";
            MediclaimId = Customer.MediClaimId;
            // Counts products, not units: three products with quantities 2, 1 and 4 read as 3
            // items and quantity 7.
            ItemCounts = Resources.Total_Items + " : " + Product.Count() + " | " + Resources.Total_Quantity + " : " + Product.Sum(i => i.Quantity);
        }
    }
}
