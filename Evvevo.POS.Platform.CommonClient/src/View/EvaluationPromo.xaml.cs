/*
 * Evaluation promo view. The model is assigned after InitializeComponent, so XAML bindings resolve
 * once DataContext is set rather than while loading.
 */
using System.Windows.Controls;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for EvaluationPromo.xaml
    /// </summary>
    public partial class EvaluationPromo : UserControl
    {
        public EvaluationPromo(EvaluationPromoViewModel model)
        {
            InitializeComponent();
            DataContext = model;
        }
    }
}
