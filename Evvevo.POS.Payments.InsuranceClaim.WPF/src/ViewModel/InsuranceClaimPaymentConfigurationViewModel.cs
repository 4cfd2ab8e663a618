/*
 * Builds the display state for the insurance claim payment screen entirely in its constructor,
 * reading the claim response, customer, doctor, prescription and products from the model's payment
 * wrapper. It also writes the amount to be paid back into the wrapper, so creating it changes the
 * payment model. Only RejectResponseVisibility and BalanceVerifier raise change notifications; the
 * other properties are set once for binding.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Payments.InsuranceClaim.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Payments.InsuranceClaim.WPF.ViewModel
{
    public class InsuranceClaimPaymentConfigurationViewModel : ViewModelBase<PaymentBase>
    {
        private bool isExpressTender, isPaymentPage;

        private ICommand denominationClickCommand;

        private double uiBalance;

        private Visibility rejectResponseVisibility = Visibility.Collapsed;

        private bool balanceVerifier = false;

        public InsuranceClaimPaymentConfigurationViewModel(InsuranceClaimPayment model = null) :
            base(model)
        {
            // The wrapper must carry an InsuranceClaimResponse; otherwise the cast yields null and
            // reading ResponseHeader on the next line throws.
            InsuranceResponse = (Model.PaymentWrapper.InsuranceResponse as InsuranceClaimResponse);
            TotalAmountClaimed = InsuranceResponse.ResponseHeader.TotalClaimedAmount;
            // True when nothing was claimed, for example "0" gives true and "125.50" gives false.
            BalanceVerifier = DoubleHelper.ConvertDouble(TotalAmountClaimed) > 0 ? false : true;
            LevyAmount = InsuranceResponse.ResponseHeader.TotalAmountToBePaid;
            UITotal = DoubleHelper.RoundedStringWithCurrency(Model.PaymentWrapper.Amount);
            // Exact string comparison: only a levy of exactly "0.0" falls back to the full rounded
            // total; any other text, such as "12.50", is used as the amount to pay.
            TotalAmountToBePaid = LevyAmount == "0.0" ? UITotal : LevyAmount;
            Customers = Model.PaymentWrapper.Customer as Customer;
            Product = Model.PaymentWrapper.Product as ObservableCollection<Product>;
            CustomerName = Customers.Name;
            // Shows the email alone, the mobile alone, "email | mobile" when both exist, or an
            // empty string when neither does.
            CustomerDetail1 = string.IsNullOrEmpty(Customers.Mobile) && !string.IsNullOrEmpty(Customers.Email) ? Customers.Email :
                             !string.IsNullOrEmpty(Customers.Mobile) && string.IsNullOrEmpty(Customers.Email) ? Customers.Mobile :
                             !string.IsNullOrEmpty(Customers.Mobile) && !string.IsNullOrEmpty(Customers.Email) ? string.Join(" | ", Customers.Email, Customers.Mobile) : string.Empty;
            CustomerDetail2 = Customers.Address1;
            Doctor = Model.PaymentWrapper.Doctor as Doctor;
            DoctorName = Doctor.Name;
            DoctorPracticeNumber = Doctor.PracticeNumber;
            PrescriptionNo = Model.PaymentWrapper.PrescriptionNumber;
            // Collects non-null disease ids, keeping one copy of each, so ids "A1", "A1", null and
            // "B2" become "A1,B2".
            var diseaseList = new System.Collections.Generic.List<string>();
            foreach (var item in Product)
            {
                if (item.DiseaseId != null)
                {
                    diseaseList.Add(item.DiseaseId);
                }
            }
            var diseaseIds = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(diseaseList));
            ICDCode = diseaseIds != null ? string.Join(",", diseaseIds) : "-";
            MediclaimId = Customers.MediClaimId;
            // For example, three products with quantities 1, 2 and 2 report 3 items and a total
            // quantity of 5.
            ItemCounts = Resources.Total_Items + " : " + Product.Count().ToString() + " | " + Resources.Total_Quantity + " : " + Product.Sum(i => i.Quantity).ToString();
            // A response with no paid items is treated as rejected. The message comes from the
            // first rejected item and is left blank after the colon if there is none.
            if (InsuranceResponse.ItemPaidResponse.Count() == 0)
            {
                RejectResponseVisibility = Visibility.Visible;
                RejectResponse = Resources.InsuranceClaimRejected + " : " + InsuranceResponse.ItemRejectedResponse.FirstOrDefault()?.SchemeRejectMessage;
            }
            else
            {
                RejectResponseVisibility = Visibility.Collapsed;
            }
            // Overwrites the wrapper amount with the payable figure, which may be the levy or the
            // currency-formatted total converted back to a number.
            Model.PaymentWrapper.Amount = DoubleHelper.ConvertDouble(TotalAmountToBePaid);
        }

        /// <summary>
        /// Auto-properties raise no change notification, so bound views only see the values
        /// assigned in the constructor.
        /// </summary>
        public InsuranceClaimResponse InsuranceResponse { get; set; }

        public string TotalAmountClaimed { get; set; }

        public string LevyAmount { get; set; }

        public string ClaimedAmount { get; set; }

        public string UITotal { get; set; }

        public string TotalAmountToBePaid { get; set; }

        public Customer Customers { get; set; }

        public Doctor Doctor { get; set; }

        public string DoctorName { get; set; }

        public string CustomerName { get; set; }

        public string CustomerDetail1 { get; set; }

        public string CustomerDetail2 { get; set; }

        public string DoctorPracticeNumber { get; set; }

        public string PrescriptionNo { get; set; }

        public ObservableCollection<Product> Product { get; set; }

        public string ICDCode { get; set; }

        public string MediclaimId { get; set; }

        public string RejectResponse { get; set; }

        public string ItemCounts { get; set; }

        public Visibility RejectResponseVisibility
        {
            get { return rejectResponseVisibility; }
            // Raising the notification lets the bound view show or hide the rejection message when
            // this value changes.
            set { rejectResponseVisibility = value; OnPropertyChanged("RejectResponseVisibility"); }
        }

        public bool BalanceVerifier
        {
            get { return balanceVerifier; }
            // Notifies bindings so the view can react when the balance check flag changes.
            set { balanceVerifier = value; OnPropertyChanged("BalanceVerifier"); }
        }
    }
}
