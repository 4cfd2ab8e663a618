/*
 * Chooses the total's font size when the control loads. A bound TotalLibViewModel whose
 * PaymentPageTotal flag is set gives 17 and has the flag cleared; any other TotalLibViewModel
 * gives 24, and any other DataContext leaves the size at its default of 0.
 */
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.Platform.Sales.ViewModel;

namespace Evvevo.POS.Platform.Sales.View
{ 
    public partial class CollectionEntryTotalView : UserControl
    {
        public static readonly DependencyProperty PaymentPageTotalFontsizeProperty =
          DependencyProperty.Register("PaymentPageTotalFontsize", typeof(double), typeof(CollectionEntryTotalView),
          new PropertyMetadata(default(double)));
        public double PaymentPageTotalFontsize
        {
            get { return (double)GetValue(PaymentPageTotalFontsizeProperty); }
            set { SetValue(PaymentPageTotalFontsizeProperty, value); }
        }
        public CollectionEntryTotalView()
        {
            InitializeComponent();
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {         
            if (this.DataContext is TotalLibViewModel totalLibViewModel)
            {
                if (totalLibViewModel.PaymentPageTotal)
                {
                    PaymentPageTotalFontsize = 17;
                    // Clearing the flag makes it apply to a single load, so a later load against
                    // the same model takes the 24 branch.
                    totalLibViewModel.PaymentPageTotal = false;
                }
                else
                {
                    PaymentPageTotalFontsize = 24;
                }
            }
        }
    }
}
