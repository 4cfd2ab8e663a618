namespace Evvevo.POS.Platform.SalesCustomization.View
{
    #region NameSpaces

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Evvevo.POS.Platform.SalesCustomization.ViewModel;

    #endregion NameSpaces

    /// <summary>
    /// Interaction logic for DONumber.xaml
    /// </summary>
    public partial class DONumber : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DONumber"/> class.
        /// </summary>
        /// <param name="dONumberViewModel">For Intialize DoNumberViewModel</param>
        public DONumber(DONumberViewModel dONumberViewModel)
        {
            this.DataContext = dONumberViewModel;
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Event Handling

        /// <summary>
        /// Focus to the user control initially
        /// </summary>
        /// <param name="sender">represents soruce of value</param>
        /// <param name="e">represents routed event args</param>
        private void DoNumber_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);

            // After the control takes keyboard focus, the DO number box receives it so staff can
            // type or scan at once.
            this.DONumbers.Focus();
        }

        #endregion Event Handling
    }
}
