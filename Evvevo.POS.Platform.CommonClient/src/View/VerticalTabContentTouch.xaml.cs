using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class VerticalTabContentTouch : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerticalTabContentTouch"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public VerticalTabContentTouch(VerticalTabContentViewModel model)
        {
            // Same order as the non-touch variant: the model becomes the DataContext before the
            // markup loads, so bindings see it at once.
            this.DataContext = model;
            InitializeComponent();
        }
    }
}
