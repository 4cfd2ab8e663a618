/*
 * Lets the user pick one prescription from the list passed in and, on OK, passes it to the owning
 * SalesCustomizationViewModel's PrescriptionLoad before closing the window through the inherited
 * Validate. Cancel closes the window through the inherited Cancel without loading anything. The
 * list and the current selection are bindable properties that raise change notification when set,
 * and both commands are created on first read and then reused.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    /// <summary>
    /// Dialog for choosing one of several saved prescriptions to load into the sale.
    /// </summary>
    public class PrescriptionSelectionViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        #region Private Datamembers
        private IEnumerable<Prescription> prescription;

        private ICommand okCommand;

        private ICommand cancelButtonCommand;

        private Prescription selectedPrescription;

        #endregion Private Datamembers
        #region Constructor
        public PrescriptionSelectionViewModel(SalesCustomizationViewModel model, IEnumerable<Prescription> prescriptions)
            : base(model)
        {
            // Kept so the private Prescription method can call PrescriptionLoad on the same model
            // that opened the dialog.
            BaseModel = model;
            Prescriptions = prescriptions;
        }
        #endregion Constructor
        #region Properties
        private SalesCustomizationViewModel BaseModel { get; set; }
        /// <summary>
        /// Built lazily and cached, so every read returns the same command instance; the bound
        /// command parameter supplies the Window to close.
        /// </summary>
        public ICommand OkCommand { get => okCommand ?? (okCommand = new RelayCommand<Window>(this.CanValidate)); }
        public ICommand CancelButtonCommand => cancelButtonCommand ?? (cancelButtonCommand = new RelayCommand<Window>(this.CancelValidate));

        public IEnumerable<Prescription> Prescriptions
        {
            get
            {
                return this.prescription;
            }

            set
            {
                // The sequence is stored as given, with no copy, so a null list is accepted and
                // simply shows nothing.
                prescription = value;
                OnPropertyChanged(() => this.Prescriptions);
            }
        }

        public Prescription SelectedPrescription
        {
            get
            {
                return this.selectedPrescription;
            }

            set
            {
                selectedPrescription = value;
                OnPropertyChanged(() => this.SelectedPrescription);
            }
        }

        #endregion Properties
        #region Private Functions

        /// <summary>
        /// Loads the chosen prescription before the dialog closes. With nothing selected, no load
        /// happens but the dialog still closes through Validate.
        /// </summary>
        protected async void CanValidate(Window window)
        {
            this.Prescription(SelectedPrescription);
            // Reset before Validate and Cancel, which are inherited and take the window.
            dialogResultSet = false;
            this.Validate(window);
        }
        private async void CancelValidate(Window window)
        {
            dialogResultSet = false;
            this.Cancel(window);
        }
        /// <summary>
        /// Shares its name with the Prescription type but is a method; a null argument returns
        /// without calling PrescriptionLoad.
        /// </summary>
        private async void Prescription(Prescription prescription)
        {
            if (prescription != null)
            {
                BaseModel.PrescriptionLoad(prescription);
            }
        }
        #endregion Private Functions
    }
}
