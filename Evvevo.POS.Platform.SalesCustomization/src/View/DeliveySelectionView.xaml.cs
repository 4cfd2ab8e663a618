namespace Evvevo.POS.Platform.SalesCustomization.View
{
    #region NameSpaces

    using System.Windows;
    using System.Windows.Controls;
    using Evvevo.POS.Platform.SalesCustomization.ViewModel;

    #endregion NameSpaces

    /// <summary>
    /// Interaction logic for DeliveySelectionView.xaml
    /// </summary>
    public partial class DeliveySelectionView : UserControl
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeliveySelectionView"/> class.
        /// </summary>
        /// <param name="model">For intialization of DeliveySelectionViewModel</param>
        public DeliveySelectionView(DeliveySelectionViewModel model)
        {
            // The view model is set before InitializeComponent so XAML bindings find it on first
            // load.
            this.DataContext = model;
            this.InitializeComponent();
        }

        #endregion Constructor
    }
}
