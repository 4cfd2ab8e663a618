/*
 * Top-level registration control with a public parameterless constructor, so markup can create it.
 * It always binds to the shared MainRegisterLibViewModel.Instance rather than taking a view model.
 */
using Evvevo.POS.Platform.Registration.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Registration.View
{
    /// <summary>
    /// Interaction logic for MainRegisterLibView.xaml
    /// </summary>
    public partial class MainRegisterLibView : UserControl
    {
        public MainRegisterLibView()
        {
            this.DataContext = MainRegisterLibViewModel.Instance;
            this.InitializeComponent();
        }
    }
}
