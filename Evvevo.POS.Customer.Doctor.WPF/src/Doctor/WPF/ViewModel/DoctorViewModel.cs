/*
 * Backs a doctor edit form: each mandatory field's setter re-checks all four mandatory values,
 * copies the value onto the model's Doctor and raises a change notification so the bound view
 * refreshes. The model is a DefaultDoctor held by the base class, and every setter and
 * PerformValidation cast it to that type, so it must stay one. The constructor gives the model a
 * fresh Doctor, may pre-fill a field from the search text, collapses the pharmacy section
 * depending on settings and runs validation once, so the messages are filled before the first
 * edit.
 */
using System;
using System.Windows;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
namespace Evvevo.POS.Customer.Doctor.WPF.ViewModel
{
    public class DoctorViewModel : ViewModelBase<CustomerBase>
    {
        #region Members
        /// <summary>
        /// Backing fields only. The real record lives in the model's Doctor, which every setter
        /// except the message and visibility ones writes through to.
        /// </summary>
        string name;
        private string address1;
        private string address2;
        private string practiceNumber;
        private string prescriberBhfNumber;
        private string validationMessage;
        private Visibility pharmacyVisibility;
        private string validationMessageForPracticeNo;
        private string validationMessageForPrescriberBhfNo;
        private string validationMessageForAddress;
        #endregion
        #region Properties
        #region DefaultDoctor
        public Model.DefaultDoctor DefaultDoctor { get; set; }
        #endregion
        #region Name
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // Validation uses the incoming value for this field and the current values of the
                // other three, so all four messages are recomputed on every edit, not just this
                // field's.
                PerformValidation(value, Address1,practiceNumber,PrescriberBhfNumber);
                ((Model.DefaultDoctor)this.Model).Doctor.Name= value;
                // The model's Doctor is updated before the notification, so anything reacting to
                // the change already sees the new value on the model.
                OnPropertyChanged("Name");
            }
        }
        #endregion
        #region Address1
        public string Address1
        {
            get { return address1; }
            set
            {
                address1 = value;
                PerformValidation(Name, value, practiceNumber, PrescriberBhfNumber);
                ((Model.DefaultDoctor)this.Model).Doctor.Address1= value;
                OnPropertyChanged("Address1");
            }
        }
        #endregion
        #region  PracticeNumber
        public string PracticeNumber
        {
            get { return practiceNumber; }
            set
            {
                practiceNumber = value;
                PerformValidation(Name,Address1,value,PrescriberBhfNumber);
                ((Model.DefaultDoctor)this.Model).Doctor.PracticeNumber= value;
                OnPropertyChanged("PracticeNumber");
            }
        }
        #endregion
        #region PrescriberBhfNumber
        public string PrescriberBhfNumber
        {
            get { return prescriberBhfNumber; }
            set
            {
                prescriberBhfNumber = value;
                PerformValidation(Name, Address1, PracticeNumber, value);
                ((Model.DefaultDoctor)this.Model).Doctor.PrescriberBhfNumber= value;
                OnPropertyChanged("PrescriberBhfNumber");
            }
        }
        #endregion
        #region Addres2
        public string Address2
        {
            get { return address2; }
            set
            {
                // Address2 is the one editable field with no mandatory check, so it only writes
                // through and notifies.
                address2 = value;
                ((Model.DefaultDoctor)this.Model).Doctor.Address2= value;
                OnPropertyChanged("Address2");
            }
        }
        #endregion
        #region ValidationMessage
        public string ValidationMessage
        {
            get
            {
                return validationMessage;
            }
            set
            {
                validationMessage = value;
                OnPropertyChanged("ValidationMessage");
            }
        }
        #endregion
        #region ValidationMessageForPracticeNo
        public string ValidationMessageForPracticeNo
        {
            get
            {
                return validationMessageForPracticeNo;
            }
            set
            {
                validationMessageForPracticeNo = value;
                OnPropertyChanged("ValidationMessageForPracticeNo");
            }
        }
        #endregion
        #region  ValidationMessageForAddress
        public string ValidationMessageForAddress
        {
            get
            {
                return validationMessageForAddress;
            }
            set
            {
                validationMessageForAddress = value;
                OnPropertyChanged("ValidationMessageForAddress");
            }
        }
        #endregion
        #region ValidationMessageForPrescriberBhfNo
        public string ValidationMessageForPrescriberBhfNo
        {
            get
            {
                return validationMessageForPrescriberBhfNo;
            }
            set
            {
                validationMessageForPrescriberBhfNo = value;
                OnPropertyChanged("ValidationMessageForPrescriberBhfNo");
            }
        }
        #endregion
        #region PharmacyVisibility
        /// <summary>
        /// The field's default is Visibility.Visible (enum value 0), so the pharmacy section shows
        /// unless the constructor collapses it.
        /// </summary>
        public Visibility PharmacyVisibility
        {
            get
            {
                return pharmacyVisibility;
            }
            set
            {
                pharmacyVisibility = value;
                OnPropertyChanged("PharmacyVisibility");
            }
        }
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Doctor is assigned before anything else because every property setter writes through to
        /// it. With no model, a new doctor is built as the extension builds one.
        /// </summary>
        public DoctorViewModel(Model.DefaultDoctor model = null)
            : base(model ?? new DoctorExtension().BuildNew(null, null, null, null, null))
        {
            (Model as Model.DefaultDoctor).Doctor = new Evvevo.POS.CoreHelper.DataBase.Models.Doctor();
            // Pre-filling happens only for a passed model with non-empty SearchText. The text goes
            // through a property setter, so validation and the model's Doctor are updated as well.
            if (!string.IsNullOrEmpty(model?.SearchText))
            {
                string searchText = model.SearchText;
                try
                {
                    if (string.IsNullOrEmpty(searchText))
                    {
                        if (searchText.Length > 15)
                        {
                            searchText = searchText.Substring(0, 15);
                        }
                        PracticeNumber = searchText;
                    }
                    else
                    {
                        Name = model.SearchText;
                    }
                }
                catch (Exception)
                {
                    Name = model.SearchText;
                }
            }
            // The section is collapsed only when the configured pharmacy validation flag is off.
            // Otherwise it keeps its default visibility.
            if (!AppSettings.WebReporter.ConfigurationFactory.PharmacyValidation)
            {
                PharmacyVisibility = Visibility.Collapsed;
            }
            // Runs even when nothing was pre-filled, so all four fields start out showing their
            // messages from the current values.
            PerformValidation(Name, Address1, PracticeNumber, PrescriberBhfNumber);

        }
        #endregion
        #region Methods
        /// <summary>
        /// Each value goes through the model's IsValidName check. A failure sets that field's
        /// message to Resources.Mandatory, and a pass sets it to a single space. For example, if
        /// the name passes and the practice number fails, ValidationMessage becomes " " and
        /// ValidationMessageForPracticeNo becomes the Mandatory text. Every call rewrites all four
        /// messages.
        /// </summary>
        public void PerformValidation(string name, string address,string practiceNo, string prescriberBhfNo)
        {
            if (!(this.Model as Model.DefaultDoctor).IsValidName(name))
            {
                ValidationMessage = Resources.Mandatory;
            }
           else
            {
                ValidationMessage = " ";
            }
            if (!(this.Model as Model.DefaultDoctor).IsValidName(address))
            {
                ValidationMessageForAddress = Resources.Mandatory;

            }
            else
            {
                ValidationMessageForAddress = " ";
            }
            if (!(this.Model as Model.DefaultDoctor).IsValidName(practiceNo))
            {
                ValidationMessageForPracticeNo = Resources.Mandatory;
            }
            else
            {
                ValidationMessageForPracticeNo = " ";
            }
            if (!(this.Model as Model.DefaultDoctor).IsValidName(prescriberBhfNo))
            {
                ValidationMessageForPrescriberBhfNo = Resources.Mandatory;
            }
            else
            {
                ValidationMessageForPrescriberBhfNo = " ";
            }
        }
        #endregion
    }

}
