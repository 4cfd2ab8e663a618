/*
 * Defines a view model that adds no members and just passes a SessionViewModel to its base.
 */
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.Session.ViewModel
{
    public class InitialSessionViewModel : ViewModelBase<SessionViewModel>
    {
        public InitialSessionViewModel(SessionViewModel model) : base(model)
        {
        }
    }
}
