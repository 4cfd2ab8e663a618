namespace Evvevo.POS.Platform.SalesCustomization.View
{
    #region NameSpaces

    using System.Windows;
    using Evvevo.POS.Platform.CommonClient.ViewModel;
    using System.Windows.Controls;
    using System.Windows.Input;

    #endregion NameSpaces

    /// <summary>
    /// Interaction logic for ConfirmDO.xaml
    /// </summary>
    public partial class ConfirmDO : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmDO"/> class.
        /// </summary>
        /// <param name="confirmDOViewModel">For Intialize ConfirmDOViewModel</param>
        public ConfirmDO(ConfirmDOViewModel confirmDOViewModel)
        {
            // The view model is set before InitializeComponent so the grid's bindings resolve on
            // first load.
            this.DataContext = confirmDOViewModel;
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
            // Only the control itself takes focus here; no child field is chosen, so the grid is
            // reached by keyboard navigation.
            this.Focusable = true;
            Keyboard.Focus(this);
        }

        #endregion Event Handling
    }
}
