using System.Windows.Controls;

namespace Evvevo.POS.Platform.Sales.View.SalesCart
{ 
    public partial class RestaurantStandardView : UserControl
    {
        /// <summary>
        /// The view has no code-behind beyond loading its XAML.
        /// </summary>
        public RestaurantStandardView()
        {
            InitializeComponent();
        }
    }
}
