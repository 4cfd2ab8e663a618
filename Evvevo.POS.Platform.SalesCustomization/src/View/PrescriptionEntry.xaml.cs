namespace Evvevo.POS.Platform.SalesCustomization.View
{
    #region NameSpaces

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Evvevo.POS.Platform.SalesCustomization.ViewModel;

    #endregion NameSpaces

    /// <summary>
    /// Interaction logic for PrescriptionEntry.xaml
    /// </summary>
    public partial class PrescriptionEntry : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PrescriptionEntry"/> class.
        /// </summary>
        /// <param name="prescriptionViewModel">For Intialize PrescriptionViewModel</param>
        public PrescriptionEntry(PrescriptionViewModel prescriptionViewModel)
        {
            // The view model is set before InitializeComponent so the XAML bindings resolve on
            // first load.
            this.DataContext = prescriptionViewModel;
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Event Handling

        /// <summary>
        /// Focus to the user control initially
        /// </summary>
        /// <param name="sender">represents soruce of value</param>
        /// <param name="e">represents routed event args</param>
        private void Prescription_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);

            // The control takes keyboard focus first, then the prescription text box, so typing
            // goes straight in.
            this.PrescriptionTextBox.Focus();
        }

        #endregion Event Handling
    }
}
