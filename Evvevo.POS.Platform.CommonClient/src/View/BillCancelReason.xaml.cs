/*
 * Shows a bill-cancel reason form bound to the given view model and puts keyboard focus in its
 * ReasonText box as soon as the control loads.
 */
#region

using System.Windows;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using Evvevo.POS.Platform.Menus;
using Evvevo.POS.WPF.Shared.Controls;

#endregion

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for BillCancelReason.xaml
    /// </summary>
    public partial class BillCancelReason
    {
        #region Constructor

        public BillCancelReason(BillCancelReasonViewModel model)
        {
            // DataContext is set before InitializeComponent, so bindings resolve against the model
            // as the XAML is built.
            DataContext = model;
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Public so callers can move focus back to the reason box after the form is shown.
        /// </summary>
        public void ReasonTextFocus()
        {
            ReasonText.Focus();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ReasonTextFocus();

        }

        #endregion
    }
}
