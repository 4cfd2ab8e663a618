namespace Evvevo.POS.Platform.SalesCustomization.View
{
    #region NameSpaces

    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Evvevo.POS.Platform.SalesCustomization.Helpers;
    using Evvevo.POS.Platform.SalesCustomization.ViewModel;

    #endregion NameSpaces

    /// <summary>
    /// Interaction logic for BillDiscount.xaml
    /// </summary>
    public partial class BillDiscount : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BillDiscount"/> class
        /// </summary>
        /// <param name="model">initalization of BillDiscountViewModel</param>
        public BillDiscount(BillDiscountViewModel model)
        {
            this.DataContext = model;
            // Shortcut bindings are added before InitializeComponent; the two named keys pick the
            // percentage and cash discount actions. A null model passes a null content through to
            // the helper.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection(model?.Content, typeof(BillDiscount).ToString(), true, new List<string>() { "percentageDiscount", "cashDiscount" }));
            this.InitializeComponent();
        }

        #endregion Constructor

        #region Event Handling

        /// <summary>
        /// Focus to the user control initially
        /// </summary>
        /// <param name="sender">represents soruce of value</param>
        /// <param name="e">represents routed event args</param>
        private void BillDiscount_Loaded(object sender, RoutedEventArgs e)
        {
            this.Focusable = true;
            Keyboard.Focus(this);
            // The control takes keyboard focus first, then the discount box, so typing goes
            // straight into the amount.
            this.BillDiscountTextBox.Focus();
        }

        #endregion Event Handling
    }
}
