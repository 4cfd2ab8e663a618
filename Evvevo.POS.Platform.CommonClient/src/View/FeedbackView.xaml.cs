/*
 * Feedback view control whose DataContext is the FeedBackViewModel passed in, assigned after its
 * XAML components are created.
 */
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for FeedbackView.xaml
    /// </summary>
    public partial class FeedBackView : UserControl
    {
        public FeedBackView(FeedBackViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }
    }
}
