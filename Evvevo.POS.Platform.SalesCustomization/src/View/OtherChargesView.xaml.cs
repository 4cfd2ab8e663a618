namespace Evvevo.POS.Platform.SalesCustomization.View
{
    #region NameSpaces

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Evvevo.POS.Platform.SalesCustomization.ViewModel;

    #endregion NameSpaces

    /// <summary>
    /// Interaction logic for OtherChargesView.xaml
    /// </summary>
    public partial class OtherChargesView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OtherChargesView"/> class.
        /// </summary>
        /// <param name="otherChargesViewModel">For Intialize OtherChargesViewModel</param>
        public OtherChargesView(OtherChargesViewModel otherChargesViewModel)
        {
            this.DataContext = otherChargesViewModel;
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Event Handling

        /// <summary>
        /// Focus to the user control initially
        /// </summary>
        /// <param name="sender">represents soruce of value</param>
        /// <param name="e">represents routed event args</param>
        private void OtherCharges_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to the packing box first as the first charge field.
            Keyboard.Focus(this);
            this.PackingChargesTextBox.Focus();
            
            // The caret is moved to the end of each box so typing appends instead of replacing a
            // selected value. This runs only when the packing box already has text.
            if (!string.IsNullOrEmpty(PackingChargesTextBox.Text))
            {
                PackingChargesTextBox.CaretIndex = (PackingChargesTextBox.Text).Length;
                PackingChargesTextBox.Select(PackingChargesTextBox.Text.Length, 0);
                DeliveryChargesTextBox.Select(DeliveryChargesTextBox.Text.Length, 0);
                FreightChargesTextBox.Select(FreightChargesTextBox.Text.Length, 0);
                MiscChargesTextBox.Select(MiscChargesTextBox.Text.Length, 0);
            }
        }

        #endregion Event Handling
    }
}
