/*
 * Drives the prescription dialog. It shows the cart's prescription number and load-existing flag,
 * restricts the number to digits, and the NewEntry and LoadExisting commands switch the new-entry
 * panel between visible and collapsed. OK and Cancel clear dialogResultSet and close through the
 * base Validate or Cancel. Neither writes the number, note or flags back to the cart, so callers
 * read them from this object.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.WPF.Shared.ViewModel;

using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{

    public class PrescriptionViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        #region Private Datamembers
        private string prescriptionNo;

        private ICommand okCommand;

        private ICommand cancelButtonCommand;

        private ICommand newEntryCommand;

        private ICommand loadExistingCommand;

        private string prescriptionNote;

        /// <summary>
        /// Starts true, while the constructor sets loadExistingChecked from the cart's
        /// LoadPrescription. The two flags are stored independently, and this class does not keep
        /// them exclusive.
        /// </summary>
        private bool newEntryChecked = true;

        private Visibility newEntryVisibility;

        private bool loadExistingChecked;

        private Visibility loadExistingVisibility;

        private OperationResult<Prescription> prescription;
        #endregion Private Datamembers

        #region Constructor
        public PrescriptionViewModel(SalesCustomizationViewModel model)
            : base(model)
        {
            this.NewEntryVisibility = Visibility.Visible;
            this.Model = model;
            this.PrescriptionNo = model.CartSegment?.PrescriptionNo;                        
            // Assigned to the field rather than the property, so no change notification is raised
            // during construction.
            loadExistingChecked = model.CartSegment.LoadPrescription;
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Commands are built on first access and cached for later bindings.
        /// </summary>
        public ICommand OkCommand { get => okCommand ?? (okCommand = new RelayCommand<Window>(this.CanValidate)); }
        public ICommand CancelButtonCommand { get => cancelButtonCommand ?? (cancelButtonCommand = new RelayCommand<Window>(this.CancelValidate)); }
        public ICommand NewEntryCommand { get => newEntryCommand ?? (newEntryCommand = new RelayCommand(this.NewEntry)); }
        public ICommand LoadExistingCommand { get => loadExistingCommand ?? (loadExistingCommand = new RelayCommand(this.LoadExisting)); }
        public string PrescriptionNo
        {
            get
            {
                return prescriptionNo;
            }

            set
            {
                // Accepts null, empty or digits only. For example, "0042" is stored, while "12A"
                // or "12-3" leaves the previous number in place. The notification fires either
                // way, so the bound box can show the stored value again.
                if (String.IsNullOrEmpty(value) || (!String.IsNullOrEmpty(value) && new Regex("^[0-9]*$", RegexOptions.IgnoreCase).IsMatch(value)))
                {
                    prescriptionNo = value;
                }
                OnPropertyChanged(() => this.PrescriptionNo);
            }
        }
        public OperationResult<Prescription> Prescription
        {
            get
            {
                return this.prescription;
            }

            set
            {
                prescription = value;
                OnPropertyChanged(() => this.Prescription);
            }
        }
        public string PrescriptionNote
        {
            get
            {
                return this.prescriptionNote;
            }

            set
            {
                prescriptionNote = value;
                OnPropertyChanged(() => this.PrescriptionNote);
            }
        }
       
        public bool NewEntryChecked
        {
            get
            {
                return this.newEntryChecked;
            }

            set
            {
                newEntryChecked = value;
                OnPropertyChanged(() => this.NewEntryChecked);
            }
        }

        public bool LoadExistingChecked
        {
            get
            {
                return this.loadExistingChecked;
            }

            set
            {
                loadExistingChecked = value;
                OnPropertyChanged(() => this.LoadExistingChecked);
            }
        }

        public Visibility NewEntryVisibility
        {
            get
            {
                return this.newEntryVisibility;
            }

            set
            {
                newEntryVisibility = value;
                OnPropertyChanged(() => this.NewEntryVisibility);
            }
        }

        /// <summary>
        /// The same model passed to the base constructor, kept here as a typed reference.
        /// </summary>
        public SalesCustomizationViewModel Model { get; set; }

        public PrescriptionAccess PrescriptionAccess { get; set; }
        #endregion Properties

        #region Private Functions

        /// <summary>
        /// Unlike the bill-remarks dialog, this OK path copies nothing to the cart before calling
        /// Validate.
        /// </summary>
        protected async void CanValidate(Window window)
        {
            dialogResultSet = false;            
            Validate(window);
        }
        private async void CancelValidate(Window window)
        {
            dialogResultSet = false;
            Cancel(window);
        }
        /// <summary>
        /// Changes only the panel visibility; NewEntryChecked and LoadExistingChecked are left to
        /// their own bindings.
        /// </summary>
        private async void NewEntry()
        {
            this.NewEntryVisibility = Visibility.Visible;
        }
        private async void LoadExisting()
        {
            this.NewEntryVisibility = Visibility.Collapsed;
        }
        #endregion Private Functions
    }
}
