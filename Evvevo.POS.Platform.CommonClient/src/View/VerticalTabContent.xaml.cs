using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class VerticalTabContent : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VerticalTabContent"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        public VerticalTabContent(VerticalTabContentViewModel model)
        {
            // The DataContext is set before InitializeComponent, so bindings in the markup resolve
            // against the given model from the moment they are created.
            this.DataContext = model;
            InitializeComponent();
        }
    }
}
