namespace Evvevo.POS.Platform.SalesCustomization.View
{
    #region NameSpaces

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Evvevo.POS.Platform.SalesCustomization.ViewModel;

    #endregion NameSpaces

    /// <summary>
    /// Interaction logic for ManualBillNumber.xaml
    /// </summary>
    public partial class ManualBillNumber : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualBillNumber"/> class.
        /// </summary>
        /// <param name="manualBillViewModel">For Intialize ManualBillViewModel</param>
        public ManualBillNumber(ManualBillViewModel manualBillViewModel)
        {
            // The view model is set before InitializeComponent so the XAML bindings resolve on
            // first load.
            this.DataContext = manualBillViewModel;
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Event Handling

        /// <summary>
        /// Focus to the user control initially
        /// </summary>
        /// <param name="sender">represents soruce of value</param>
        /// <param name="e">represents routed event args</param>
        private void ManualBillNumber_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);

            // The control takes keyboard focus first, then the bill number box, so entry starts
            // there.
            this.ManualBillNumberTextBox.Focus();
        }

        #endregion Event Handling
    }
}
