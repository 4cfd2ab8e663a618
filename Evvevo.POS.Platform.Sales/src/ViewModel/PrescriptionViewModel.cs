/*
 * Backs an optical-sales dialog where the cashier enters a right-eye and left-eye prescription for
 * a product. From the prescription it loads matching lens products, then assigns a frame and
 * lenses to each eye or to both eyes together. The constructor seeds default prescription rows and
 * restores any optical detail already stored on the product. Load checks the prescription and runs
 * LoadProductCatCombination in the background, which calls GetLens once per eye. GetResult then
 * merges the rows into the cart segment's prescription list and either goes on to validation or
 * rebuilds the frame-and-lens rows. FrameAndLensDtls is regenerated whenever IsRightLensSelect is
 * set, and the hidden Original row's selected product carries over each time.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Platform.Sales.Helpers;
using SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Sales.ViewModel
{
    /// <summary>
    /// Dialog model whose Content is the owning sales model; it shares that model with each
    /// PrescriptionSearchViewModel it creates and reads the cart segment and sync engine through
    /// it.
    /// </summary>
    public class PrescriptionViewModel : OkCancelViewModel<SalesLibViewModel>
    {
        /// <summary>
        /// The order of assignments matters here. Content and CurrentProduct must be set before
        /// IsRightLensSelect, because its setter builds rows that take Content and read
        /// CurrentProduct.PreparationStatus.
        /// </summary>
        public PrescriptionViewModel(SalesLibViewModel model, Product item, List<Doctor> doctorsList, List<EyePower> eyePowersList)
            : base(model,null,null,true,null,false, true)
        {
            Content = model;
            CurrentProduct = item;
            ProductCaption = string.Format("Please fill the prescription for {0} ", CurrentProduct.Name);
            CustomerPrescriptionSearchViewModel = new CustomerPrescriptionSearchViewModel(model, this);
            EyePowers = eyePowersList.Select(i => i.Name).ToList();
            // Add choices are limited to eye powers whose Code lies between -1 and 8 inclusive,
            // while EyePowers keeps every name.
            var addList = eyePowersList.Where(i => i.Code <= 8 && i.Code >= -1).ToList();
            AddValue = addList.Select(i => i.Name).ToList();
            // These are copies of the constant lists, so changing them here leaves
            // OpticalConstants untouched.
            AxisValue = new List<string>(OpticalConstants.AxisValueList);
            // Starts with one blank RE row and one blank LE row and an empty name, which marks the
            // prescription as default.
            ToGenerateDefaltPrescriptionDtls();
            PrescriptionNotRequired = true;
            // Setting this even to false runs ToGenerteDefaultFrameAndLens. With no rows yet, that
            // either puts CurrentProduct on the hidden Original row (for "Sunglass RX" or
            // "Frames") or turns IsPrescriptionRequired on.
            IsRightLensSelect = false;
            LensScanEnabled = false;
            Doctors = doctorsList;
            DueDate = System.DateTime.Now;
            // TimeSpan.Add does not wrap at midnight, so a current time of 22:00 gives 1.02:00:00.
            // The value is replaced by the due time if a stored prescription is restored.
            SelectedTime = DueDate.TimeOfDay.Add(new TimeSpan(4, 0, 0));
            CurrentDate = System.DateTime.Now;
            PrescriptionDate = System.DateTime.Now;
            PdValue = new List<string>(OpticalConstants.PdValueList);
            PrismValue = new List<string>(OpticalConstants.PrismValueList);
            // Preselects the first doctor, and leaves the selection null when the list is null or
            // empty.
            if (Doctors != null && Doctors.Any())
            {
                SelectedDoctor = Doctors.FirstOrDefault();
            }
            // Contact lenses skip the lens-scan step. GetResult later reads LensScanNotRequired
            // and goes straight to validation.
            if (CurrentProduct.PreparationStatus == "Contact Lens")
            {
                LensScanNotRequired = true;
                LensScanNotRequiredVisibility = BoolHelper.ToInverseVisibility(LensScanNotRequired);
            }
            // Runs last, so that stored values overwrite the defaults set above.
            ToLoadSelectedDefaultValues(item);
        }

        #region Properties

        public string ProductCaption
        {
            get { return productCaption; }
            set { productCaption = value; OnPropertyChanged(nameof(ProductCaption)); }
        }

        /// <summary>
        /// Raises no change notification, unlike DueDate. A binding sees a new value only if it
        /// reads the property again.
        /// </summary>
        public DateTime PrescriptionDate
        {
            get { return prescriptionDate; }
            set { prescriptionDate = value; }
        }

        public DateTime DueDate
        {
            get { return dueDate; }
            set { dueDate = value; OnPropertyChanged(nameof(DueDate)); }
        }

        public TimeSpan SelectedTime
        {
            get { return selectedTime; }
            set { selectedTime = value; OnPropertyChanged(nameof(SelectedTime)); }
        }

        public DateTime CurrentDate
        {
            get { return currentDate; }
            set { currentDate = value; OnPropertyChanged(nameof(CurrentDate)); }
        }

        private IEnumerable<OptPrescriptionDtl> prescriptionDtls;
        private ObservableCollection<FrameAndLensDtl> frameAndLensDtl;
        private ICommand loadClickCommand;
        private ICommand clearClickCommand;
        private ICommand okCommand;
        private IEnumerable<Product> products;

        private string prescriptionName;

        private bool isPrescriptionRequired;
        private bool prescriptionNotRequired;
        private string findLensUXCaption;
        private bool lensScanNotRequired;
        /// <summary>
        /// Starts collapsed and is recalculated as the inverse of IsPrescriptionRequired wherever
        /// that flag is set.
        /// </summary>
        private Visibility isPrescriptionRequiredVisibility = Visibility.Collapsed;
        private Visibility lensScanNotRequiredVisibility = Visibility.Collapsed;
        private bool lensScanEnabled;
        private List<Doctor> doctors;
        private List<string> eyePowers;
        private Doctor selectedDoctor;
        private bool isRightLensSelect;
        private List<string> pdValue;
        private List<string> axisValue;
        private List<string> prismValue;
        private List<string> addValue;
        private DateTime dueDate;
        private DateTime currentDate;
        private string productCaption;
        /// <summary>
        /// Window received by Load and held until GetResult, which passes it to CanValidate when
        /// lens scanning is skipped and then clears it.
        /// </summary>
        private Window currentWindow;
        private DateTime prescriptionDate;
        private TimeSpan selectedTime;
        #endregion

        #region Commands

        public ICommand LoadClickCommand
        {
            // The command parameter, the dialog window, reaches Load.
            get { return loadClickCommand ?? (loadClickCommand = new RelayCommand<Window>(Load)); }
        }

        public ICommand ClearClickCommand
        {
            get { return clearClickCommand ?? (clearClickCommand = new RelayCommand(Clear)); }
        }

        public CustomerPrescriptionSearchViewModel CustomerPrescriptionSearchViewModel { get; set; }

        public ICommand OkCommand
        {
            // OK goes through CanValidate, which decides whether Validate runs.
            get { return okCommand ?? (okCommand = new RelayCommand<Window>(CanValidate)); }
        }

        public Product CurrentProduct { get; set; }

        public List<Doctor> Doctors
        {
            get { return doctors; }
            set { doctors = value; OnPropertyChanged(nameof(Doctors)); }
        }

        public List<string> EyePowers
        {
            get { return eyePowers; }
            set
            {
                eyePowers = value;
                OnPropertyChanged(nameof(EyePowers));
            }
        }

        public List<string> PdValue
        {
            get { return pdValue; }
            set { pdValue = value; }
        }

        public List<string> AxisValue
        {
            get { return axisValue; }
            set { axisValue = value; }
        }

        public List<string> PrismValue
        {
            get { return prismValue; }
            set { prismValue = value; }
        }

        public List<string> AddValue
        {
            get { return addValue; }
            set { addValue = value; }
        }

        public Doctor SelectedDoctor
        {
            get { return selectedDoctor; }
            set { selectedDoctor = value; OnPropertyChanged(nameof(SelectedDoctor)); }
        }

        public bool LensScanNotRequired
        {
            get { return lensScanNotRequired; }
            set
            {
                lensScanNotRequired = value;
                OnPropertyChanged(nameof(LensScanNotRequired));
            }
        }

        public Visibility LensScanNotRequiredVisibility
        {
            get { return lensScanNotRequiredVisibility; }
            set
            {
                lensScanNotRequiredVisibility = value;
                OnPropertyChanged(nameof(LensScanNotRequiredVisibility));
            }
        }

        /// <summary>
        /// Set by the frame-and-lens generators and by ToLoadSelectedDefaultValues. It raises no
        /// notification, so callers set IsPrescriptionRequiredVisibility alongside it.
        /// </summary>
        public bool IsPrescriptionRequired
        {
            get
            {
                return isPrescriptionRequired;
            }
            set
            { isPrescriptionRequired = value; }
        }

        public Visibility IsPrescriptionRequiredVisibility
        {
            get { return isPrescriptionRequiredVisibility; }
            set { isPrescriptionRequiredVisibility = value; }
        }

        public bool LensScanEnabled
        {
            get { return lensScanEnabled; }
            set
            {
                lensScanEnabled = value;
                OnPropertyChanged(nameof(LensScanEnabled));
            }
        }

        /// <summary>
        /// True shows separate left and right lens rows; false shows one combined RightLeft row.
        /// Every set rebuilds FrameAndLensDtls, even when the value does not change. Lens
        /// selections are discarded, and only the Original row's product is carried over.
        /// </summary>
        public bool IsRightLensSelect
        {
            get { return isRightLensSelect; }
            set
            {
                // The generators run before the new value is stored. They read the existing
                // FrameAndLensDtls to carry over the frame product.
                if (value)
                {
                    ToGenerteDefaultFrameAndLensPairs();
                }
                else
                {
                    ToGenerteDefaultFrameAndLens();
                }
                isRightLensSelect = value;
                OnPropertyChanged(nameof(IsRightLensSelect));
                // The rows were replaced through the property setter, which has already notified.
                // This raises the notification a second time.
                OnPropertyChanged(nameof(FrameAndLensDtls));
            }
        }

        public bool PrescriptionNotRequired
        {
            get
            {
                return prescriptionNotRequired;
            }
            set
            {
                prescriptionNotRequired = value;
                OnPropertyChanged(nameof(PrescriptionNotRequired));
            }
        }

        /// <summary>
        /// Set to true only by ToGenerateDefaltPrescriptionDtls. While it is true,
        /// ToCheckPrescriptionValidation requires a non-blank PrescriptionName.
        /// </summary>
        public bool IsDefaultPrescription { get; set; }

        public string PrescriptionName
        { get { return prescriptionName; } set { prescriptionName = value; OnPropertyChanged(nameof(PrescriptionName)); } }

        public string FindLensUXCaption
        {
            get
            {
                return findLensUXCaption;
            }
            set
            {
                findLensUXCaption = value;
                OnPropertyChanged(nameof(FindLensUXCaption));
            }
        }

        public IEnumerable<OptPrescriptionDtl> PrescriptionDtls
        {
            get
            {
                return prescriptionDtls;
            }

            set
            {
                prescriptionDtls = value;
                OnPropertyChanged(nameof(PrescriptionDtls));
            }
        }
        /// <summary>
        /// One row per lens slot plus a hidden Original row that holds the frame product.
        /// CanValidate requires every row, the hidden one included, to have a SelectedProduct.
        /// </summary>
        public ObservableCollection<FrameAndLensDtl> FrameAndLensDtls
        {
            get
            {

                return frameAndLensDtl;
            }
            set
            {
                frameAndLensDtl = value;
                OnPropertyChanged(nameof(FrameAndLensDtls));
            }
        }

        public IEnumerable<Product> Products
        {
            get
            {
                return products;
            }
            set
            {
                products = value;
                OnPropertyChanged(nameof(Products));
            }
        }

        /// <summary>
        /// Filled by LoadProductCatCombination and cleared at the start of each Load.
        /// </summary>
        public IEnumerable<Product> LeftLensProducts { get; set; }

        public IEnumerable<Product> RightLensProducts { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Notifies that the Frame And Lens Details changed
        /// </summary>
        public void Refresh()
        {
            // Used after the items of the current collection change in place rather than the
            // collection being replaced.
            OnPropertyChanged(nameof(FrameAndLensDtls));
        }

        /// <summary>
        /// Generates the Default Prescription Details for the Left and Right Lens
        /// </summary>
        public void ToGenerateDefaltPrescriptionDtls(string prescriptionName = "")
        {
            // The given name is written to both rows as ReferenceName. GetResult later groups the
            // cart's prescription rows by this name.
            List<OptPrescriptionDtl> prescriptionDtls = new List<OptPrescriptionDtl>();
            // Default prescription for the LEFT Lens
            OptPrescriptionDtl prescriptionDtlLEFT = new OptPrescriptionDtl()
            {
                Lenses = "LE",
                ReferenceName = prescriptionName
            };
            // Default prescription for the RIGHT Lens
            OptPrescriptionDtl prescriptionDtlRIGHT = new OptPrescriptionDtl()
            {
                Lenses = "RE",
                ReferenceName = prescriptionName
            };
            // RE is added before LE. Callers find the rows by their Lenses value, not by position.
            prescriptionDtls.Add(prescriptionDtlRIGHT);
            prescriptionDtls.Add(prescriptionDtlLEFT);
            // Marks the rows as freshly entered, so Load insists on a name before it fetches
            // lenses.
            IsDefaultPrescription = true;
            PrescriptionName = prescriptionName;
            PrescriptionDtls = prescriptionDtls;
        }

        /// <summary>
        /// For Basic Default Validation on Selected Products in AddTocart Window Before Proceed to Validate
        /// </summary>
        protected async void CanValidate(Window w)
        {
            try
            {
                // Validation proceeds if any of three things is true: every row has a product, the
                // prescription is marked required, or lens scanning is skipped. An empty row
                // collection also passes, because All returns true for no items. A null collection
                // fails unless one of the other two conditions holds.
                if ((FrameAndLensDtls != null && FrameAndLensDtls.All(i => i.SelectedProduct != null))
                    || !PrescriptionNotRequired || LensScanNotRequired)
                {
                    Validate(w);
                }
                else
                {
                    AlertHelper.InvalidFrmeAndLensCartDetails();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Validate are logged here and not rethrown, so the dialog stays
                // open.
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// To Load Existing Selected Product Details
        /// </summary>
        private void ToLoadSelectedDefaultValues(Product item)
        {
            // Restores state saved on the product from an earlier pass through this dialog. A
            // product with no OpticalDetail keeps the constructor defaults.
            if (item.OpticalDetail != null)
            {
                // This runs the setter, which regenerates the rows in the saved layout. A saved
                // frame-and-lens list further down may replace them.
                this.IsRightLensSelect = item.OpticalDetail.IsRightLensSelect;
                // Overwrites the IsPrescriptionRequired value that the row generator may just have
                // set.
                IsPrescriptionRequired = item.OpticalDetail.IsPrescriptionAvilable;
                IsPrescriptionRequiredVisibility = BoolHelper.ToInverseVisibility(IsPrescriptionRequired);
                if (item.OpticalDetail?.FrameLensProducts != null)
                {
                    if (item.OpticalDetail?.FrameLensProducts is IEnumerable<Product> lensList)
                    {
                        Products = lensList;
                    }
                }
                if (item.OpticalDetail?.Prescription != null)
                {

                    // Matches the saved doctor by Id. If no doctor matches, SelectedDoctor becomes
                    // null instead of keeping the first doctor.
                    SelectedDoctor = Doctors?.FirstOrDefault(i => i.Id == item.OpticalDetail.Prescription?.DoctorInfo?.Id);
                    PrescriptionDtls = item.OpticalDetail?.Prescription?.PrescriptionDtls;
                    PrescriptionName = item.OpticalDetail.Prescription.PrescriptionName;
                    // The stored date must match the pattern exactly, including a literal time of
                    // 00:00:00. Any other text makes ParseExact throw a FormatException, and
                    // nothing in this method catches it.
                    PrescriptionDate = item.OpticalDetail.Prescription.PrescriptionDate == null ? DateTime.Now : DateTime.ParseExact(item.OpticalDetail.Prescription.PrescriptionDate, "yyyy-MM-dd 00:00:00", System.Globalization.CultureInfo.InvariantCulture);
                    // Unlike the prescription date, the due date keeps its real time of day, in
                    // 24-hour format.
                    DueDate = item.OpticalDetail.Prescription.DueDate != null ? DateTime.ParseExact(item.OpticalDetail.Prescription.DueDate ?? DateTime.Now.ToString(), "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) : DateTime.Now;
                    // Replaces the four-hour default with the saved due time.
                    SelectedTime = DueDate.TimeOfDay;
                    // Saved rows are used only when the stored object is an ObservableCollection;
                    // any other collection type is ignored.
                    if (item.OpticalDetail?.FrameAndLensDetails != null && item.OpticalDetail?.FrameAndLensDetails is ObservableCollection<FrameAndLensDtl> frameAndLensList)
                    {
                        LensScanEnabled = true;
                        // Each restored row gets a new search view model for its own lens type,
                        // tagged with the name of the product it already holds.
                        frameAndLensList?.ToList().ForEach(i =>
                        {
                            PrescriptionSearchViewModel prescriptionSearchViewModel = new PrescriptionSearchViewModel(Content, this, i.Type);
                            prescriptionSearchViewModel.AddNewTagItem(i.SelectedProduct?.Name);
                            i.PrescriptionSearchViewModel = prescriptionSearchViewModel;
                        });
                        // Replaces the rows generated by the IsRightLensSelect setter, so the
                        // saved selections survive.
                        FrameAndLensDtls = frameAndLensList;
                    }
                }
            }

        }

        /// <summary>
        /// To Generate Pair of Left and Right Frame And Lens Dtls
        /// </summary>
        private void ToGenerteDefaultFrameAndLensPairs()
        {
            // Left row, right row, then the hidden Original row.
            ObservableCollection<FrameAndLensDtl> OLFrame = new ObservableCollection<FrameAndLensDtl>();
            FrameAndLensDtl original = new FrameAndLensDtl()
            {
                Type = FrameAndLensType.Original,
                PrescriptionSearchViewModel = new PrescriptionSearchViewModel(Content, this, FrameAndLensType.Original),
                IsVisible = false
            };
            FrameAndLensDtl left = new FrameAndLensDtl()
            {
                Type = FrameAndLensType.LeftLens,
                PrescriptionSearchViewModel = new PrescriptionSearchViewModel(Content, this, FrameAndLensType.LeftLens),
                IsVisible = true
            };
            FrameAndLensDtl right = new FrameAndLensDtl()
            {
                Type = FrameAndLensType.RightLens,
                PrescriptionSearchViewModel = new PrescriptionSearchViewModel(Content, this, FrameAndLensType.RightLens),
                IsVisible = true
            };
            OLFrame.Add(left);
            OLFrame.Add(right);
            OLFrame.Add(original);
            // Any earlier layout has at least two rows, so this branch runs on every switch after
            // the first build. It copies the frame product across. On the first build the
            // collection is null, and the else branch runs.
            if (FrameAndLensDtls != null && FrameAndLensDtls.Count > 1)
            {
                var orignalExistingProductDtl = FrameAndLensDtls.Where(i => i.Type == FrameAndLensType.Original).FirstOrDefault();
                var orignalNewFrameProductDtl = OLFrame.Where(i => i.Type == FrameAndLensType.Original).FirstOrDefault();
                orignalNewFrameProductDtl.SelectedProduct = orignalExistingProductDtl.SelectedProduct;
            }
            else
            {
                // Frame-type products are themselves the frame, so they fill the Original slot.
                // Any other product type marks the prescription as required.
                if (CurrentProduct.PreparationStatus == "Sunglass RX" || CurrentProduct.PreparationStatus == "Frames")
                {
                    var orignalNewFrameProductDtl = OLFrame.Where(i => i.Type == FrameAndLensType.Original).FirstOrDefault();
                    orignalNewFrameProductDtl.SelectedProduct = CurrentProduct;
                }
                else
                {
                    IsPrescriptionRequired = true;
                    IsPrescriptionRequiredVisibility = BoolHelper.ToInverseVisibility(IsPrescriptionRequired);
                }
            }
            // Assigning through the property raises the FrameAndLensDtls notification.
            FrameAndLensDtls = OLFrame;
        }

        /// <summary>
        /// To Generate a Single Combined Right and Left Lens Row
        /// </summary>
        private void ToGenerteDefaultFrameAndLens()
        {
            // Builds the combined layout: the hidden Original row followed by one RightLeft row
            // for both eyes.
            ObservableCollection<FrameAndLensDtl> OLFrame = new ObservableCollection<FrameAndLensDtl>();
            FrameAndLensDtl original = new FrameAndLensDtl()
            {
                Type = FrameAndLensType.Original,
                PrescriptionSearchViewModel = new PrescriptionSearchViewModel(Content, this, FrameAndLensType.Original),
                IsVisible = false
            };
            FrameAndLensDtl right = new FrameAndLensDtl()
            {
                Type = FrameAndLensType.RightLeft,
                PrescriptionSearchViewModel = new PrescriptionSearchViewModel(Content, this, FrameAndLensType.RightLeft),
                IsVisible = true
            };
            OLFrame.Add(original);
            OLFrame.Add(right);
            // Same carry-over rule as the pairs layout: once at least two rows exist, the Original
            // row's product moves into the new set.
            if (FrameAndLensDtls != null && FrameAndLensDtls.Count > 1)
            {
                var orignalExistingProductDtl = FrameAndLensDtls.Where(i => i.Type == FrameAndLensType.Original).FirstOrDefault();
                var orignalNewFrameProductDtl = OLFrame.Where(i => i.Type == FrameAndLensType.Original).FirstOrDefault();
                orignalNewFrameProductDtl.SelectedProduct = orignalExistingProductDtl.SelectedProduct;
            }
            else
            {
                if (CurrentProduct.PreparationStatus == "Sunglass RX" || CurrentProduct.PreparationStatus == "Frames")
                {
                    var orignalNewFrameProductDtl = OLFrame.Where(i => i.Type == FrameAndLensType.Original).FirstOrDefault();
                    orignalNewFrameProductDtl.SelectedProduct = CurrentProduct;
                }
                else
                {
                    IsPrescriptionRequired = true;
                    IsPrescriptionRequiredVisibility = BoolHelper.ToInverseVisibility(IsPrescriptionRequired);
                }
            }
            FrameAndLensDtls = OLFrame;
            // Puts keyboard focus on the first visible lens search box. In this layout that is the
            // RightLeft row.
            FrameAndLensDtls?.FirstOrDefault(i => i.Type == FrameAndLensType.RightLeft || i.Type == FrameAndLensType.LeftLens)?.PrescriptionSearchViewModel?.Focus();
        }

        /// <summary>
        /// To load command for LoadProductCategoryCombination
        /// </summary>
        private async void Load(Window w)
        {
            // Clears lens results from any earlier load before validation, so a rejected attempt
            // leaves no stale products.
            Products = null;
            LeftLensProducts = null;
            RightLensProducts = null;
            // Kept for GetResult, which runs later on completion of the background task.
            currentWindow = w;
            if (!ToCheckPrescriptionValidation())
                return;
            // Resets to the combined layout before fetching. This discards lens selections but
            // keeps the frame.
            IsRightLensSelect = false;
            // Both RE and LE rows are needed; fewer than two rows shows the no-prescription alert.
            if (PrescriptionDtls != null && PrescriptionDtls.Count() > 1)
            {
                // Cyl must be filled on both eyes before any search runs. Sph and Add are optional
                // and are passed on as null when empty.
                if (PrescriptionDtls.FirstOrDefault(i => i.Lenses == "LE").Cyl == null || PrescriptionDtls.FirstOrDefault(i => i.Lenses == "RE").Cyl == null)
                {
                    AlertHelper.PrescriptionMandatoryMessage();
                }
                else
                {
                    // LoadProductCatCombination runs under the "Data Fetching" caption, with
                    // ShowError as the error handler and GetResult as the completion handler.
                    ExecuteAsync((token) => this.LoadProductCatCombination(token), null, ShowWindowHelper.ShowError, null, GetResult, true, true,"Data Fetching");
                }
            }
            else
            {
                AlertHelper.NoPrescrption();
            }
        }

        /// <summary>
        /// To Check Before Load if the Prescription Name is provided
        /// </summary>
        private bool ToCheckPrescriptionValidation()
        {
            try
            {
                // Trim makes a name of only spaces count as missing. A non-default prescription,
                // one picked from the search, needs no name.
                if (this.IsDefaultPrescription && string.IsNullOrEmpty(PrescriptionName?.Trim()))
                {
                    AlertHelper.PrescriptionNameNotFound();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// To clear the Existing Prescription Details
        /// and Re -Generate Empty Dtls
        /// </summary>

        private async void Clear()
        {
            // Called without a name, so the new rows have an empty ReferenceName and
            // IsDefaultPrescription becomes true again.
            ToGenerateDefaltPrescriptionDtls();
            // Setting this rebuilds the combined layout; lens rows are emptied while the frame is
            // kept.
            IsRightLensSelect = false;
            LensScanEnabled = false;
            Refresh();
        }


        /// <summary>
        /// To Load combination of Product fitting for all selection category of lenses
        /// </summary>
        private async Task<Evvevo.POS.Core.Common.OperationResult<bool>> LoadProductCatCombination(CancellationToken token)
        {
            Evvevo.POS.Core.Common.OperationResult<bool> operationResult = new OperationResult<bool>();
            try
            {

                // The eyes are queried one after the other with the same token. Each call returns
                // its own product list.
                LeftLensProducts = await GetLens(PrescriptionDtls.FirstOrDefault(i => i.Lenses == "LE"), token);
                RightLensProducts = await GetLens(PrescriptionDtls.FirstOrDefault(i => i.Lenses == "RE"), token);
                // If no left-lens list came back, Products stays null even when right lenses were
                // found.
                Products = LeftLensProducts?.Concat(RightLensProducts);
                // Removes duplicates by Id and keeps the first occurrence, so the left-lens
                // instance wins. For example, left lenses {1, 2} and right lenses {2, 3} give {1,
                // 2, 3}, with product 2 taken from the left list.
                Products = Products?.GroupBy(x => x.Id).Select(g => g.FirstOrDefault()).ToList();
                operationResult.Result = true;
                return operationResult;

            }
            catch (Exception ex)
            {
                // The failure is wrapped as a DATAFETCH_FAILED error and returned with Result
                // false, so GetResult reports it instead of the exception escaping.
                InternalException exception = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Common, ErrorCode.DATAFETCH_FAILED, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                operationResult.InternalException = exception;
                operationResult.Result = false;
                return operationResult;
            }

        }

        private async Task<List<Product>> GetLens(OptPrescriptionDtl prescriptionDtl, CancellationToken token)
        {
           List<Product> result = new List<Product>();
            try
            {
                // Each value stays null when the field is empty, and the processor receives it as
                // null.
                string sph = prescriptionDtl.Sph?.ToString() ?? null;
                string cyl = prescriptionDtl.Cyl?.ToString() ?? null;
                string add = prescriptionDtl.Addi?.ToString() ?? null;
                ProductCategoryProcessor productCategoryProcessorACcess = new ProductCategoryProcessorAccess();
                // Returns the category combinations matching this eye's powers; each combination's
                // Id is a product Id.
                var ProductCatCombinations = await productCategoryProcessorACcess.GetProductCatCombination(sph, cyl, add, token);
                if (ProductCatCombinations != null && ProductCatCombinations.Result != null && ProductCatCombinations.Result.Count() > 0)
                {
                    // Several combinations can name the same product, so the Ids are de-duplicated
                    // before the product lookup.
                    var lstWithDuplicates = ProductCatCombinations.Result.Select(i => i.Id).Distinct().ToList();
                    if (lstWithDuplicates.Count() > 0)
                    {
                        var ProductsResult = await new ProductRepositryAccess().GetMatrixProductsAsync(lstWithDuplicates, Content.Model.SyncEngine, token);
                        var productList = ProductsResult?.Result.ToList();
                        // Each product is given the first combination whose Id equals its own, so
                        // later code knows which power range it matched.
                        productList?.ForEach(product =>
                        {
                            product.OpticalDetail.ProductCatCombination = ProductCatCombinations?.Result?.Where(i => i.Id == product.Id)?.FirstOrDefault();
                        });
                        // The vertical returns a task typed as object. Reading .Result blocks this
                        // thread until it finishes, and it yields at most one extra product, which
                        // is appended to the list.
                        var productResult = (Task<OperationResult<object>>)AppSettings.WebReporter.CurrentVertical.GetSpecificTypeProducts(Content.Model.SyncEngine, token);
                        var specifcProduct = (Product)productResult?.Result?.Result;
                        if (specifcProduct != null)
                        {
                            productList.Add(specifcProduct);
                        }
                        result = productList;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, MethodBase.GetCurrentMethod());
            }
            // An exception is logged and the method returns whatever result held at that point, an
            // empty list if it failed before the assignment. The load therefore still reports
            // success.
            return result;
        }

        private void GetResult(OperationResult<bool> operationResult)
        {
            // Branches on the background outcome: a result with an error goes to ClientException,
            // and a false result with no error shows the empty-list alert. The merge below runs in
            // every case.
            if (operationResult != null && operationResult.HasError)
            {
                Content.Model.ClientException(operationResult.InternalException);
            }
            else if (operationResult != null && !operationResult.Result)
            {
                AlertHelper.EmptyListRetrived();
            }
            // Merges this prescription into the cart segment's list so that it can be chosen again
            // in CustomerPrescriptionSearchViewModel.
            if (PrescriptionDtls != null && PrescriptionDtls.Any())
            {
                // If the cart holds no prescription list, or holds one that is not a List, a new
                // list is started and later written back.
                List<OptPrescriptionDtl> list = Content.CartSegment?.PrescriptionDetails as List<OptPrescriptionDtl> ?? new List<OptPrescriptionDtl>();
                // The first row's ReferenceNo stands for the whole prescription. Both RE and LE
                // rows always carry the same number, because they are set together below.
                if (list == null || list.Count == 0 || !list.Any(i=> i.ReferenceNo == PrescriptionDtls.FirstOrDefault().ReferenceNo))
                {
                    // New prescriptions get negative reference numbers counting down. An empty
                    // list gives -1; with existing numbers -1 and -2, the next is -3, assigned to
                    // both rows.
                    var ReferenceCode = list != null && list.Count() == 0 ? -1 : list.Min(i => i.ReferenceNo) - 1;
                    PrescriptionDtls.ToList().ForEach(i => i.ReferenceNo = ReferenceCode);
                    list.AddRange(PrescriptionDtls.ToList());
                }
                else if (list.Any(i=> i.ReferenceNo == PrescriptionDtls.FirstOrDefault().ReferenceNo))
                {
                    // Reloading a prescription that is already in the cart replaces its old rows
                    // instead of adding a second copy.
                    list.RemoveAll(i => i.ReferenceNo == PrescriptionDtls.FirstOrDefault().ReferenceNo);
                    list.AddRange(PrescriptionDtls.ToList());
                }
                Content.CartSegment.PrescriptionDetails = list;
                // Keeps one row per ReferenceName, so the search lists each named prescription
                // once.
                this.CustomerPrescriptionSearchViewModel.PrescriptionDtlGroups = list.GroupBy(i => i.ReferenceName).Select(g => g.First()).ToList();
            }
            // Lens scanning is enabled even when the fetch failed or returned nothing.
            LensScanEnabled = true;
            // Contact lenses go straight to validation with the window saved by Load. The window
            // reference is then dropped, so a later completion cannot use it.
            if (LensScanNotRequired)
            {
                CanValidate(currentWindow);
                currentWindow = null;
            }
            else
            {
                // Otherwise the rows are rebuilt in the combined layout so that the user can pick
                // from the lenses just loaded.
                ToGenerteDefaultFrameAndLens();
                Refresh();
            }
        }
        #endregion
    }
}
