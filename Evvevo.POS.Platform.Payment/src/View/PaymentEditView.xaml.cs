using System.Windows.Controls;

namespace Evvevo.POS.Platform.Payment.View
{
    /// <summary>
    /// Interaction logic for PaymentEditView.xaml: the tender plug-in's content of a
    /// PaymentEditViewModel (its DataContext), with OK and Cancel when it is shown as a popup.
    /// </summary>
    public partial class PaymentEditView : UserControl
    {
        public PaymentEditView()
        {
            InitializeComponent();
        }
    }
}
