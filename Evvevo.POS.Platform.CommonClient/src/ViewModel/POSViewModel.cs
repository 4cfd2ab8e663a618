/*
 * Wraps a POSContainer as a view model and publishes the most recently constructed instance
 * through the static Current property, for code holding no reference.
 */
namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    using System.Diagnostics.CodeAnalysis;

    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.WPF.Shared.ViewModel;

    public sealed class POSViewModel : ViewModelBase<POSContainer>
    {
        public POSViewModel(POSContainer model)
            : base(model)
        {
            POSViewModel.Current = this;
        }

        public static POSViewModel Current { get; private set; }
    }
}
