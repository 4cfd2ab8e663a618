using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public partial class SalesCustomizationViewModel : ViewModelBase
    {
    }
}
