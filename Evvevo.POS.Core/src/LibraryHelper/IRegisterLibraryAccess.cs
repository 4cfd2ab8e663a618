/*
 * Register lifecycle contract holding login and product details, a settable register
 * configuration, and mostly asynchronous calls for registration, logout, register and location
 * retrieval, and sync. Calls taking a CancellationToken mostly return OperationResult wrappers,
 * around a location, location details, a configuration list or the logout outcome. Other calls
 * return a plain bool, an object or nothing.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Core.LibraryHelper
{
    public interface IRegisterLibraryAccess
    {
        IBaseProductDetails BaseProductDetails { get; }
        ILoginDetails LoginDetails { get; }
        Domain.Interfaces.IRegisterConfiguration RegisterConfiguration { get; set; }
        Task<bool> LogoutWithoutReset();
        Task LogoutConfirmation();
        /// <summary>
        /// The two flags default differently: saveLocationDetailsData is false and
        /// considerforFullsync is true, matching the considerforFullsync default of
        /// PerformPutRegisterSyncProcess.
        /// </summary>
        Task<bool> GetRegisterDetailsLiveAsync(bool  saveLocationDetailsData = false, bool considerforFullsync = true);
        Task<object> GetRegisterDetailsAsync();
        Task<bool> UpdateRegisterConfigurationData(string sessionStatus);
        Task<bool> GetRegisterConfigurationData();
        void AssignRegisterElements();
        void AssignNewRegisterObjects();
        Task<OperationResult<ILocation>> GetLocationAsync(CancellationToken token);
        Task RegistrationProcess();
        Task<OperationResult<bool>> LogoutTrigger(CancellationToken token);
        Task<bool> PerformPutRegisterSyncProcess(CancellationToken token,bool considerforFullsync = true);
        Task<OperationResult<List<IRegisterConfiguration>>> GetRegisterConfigurations(CancellationToken token);
        Task<OperationResult<IOutletLocationDetails>> GetLocationDetailsAsync(CancellationToken token);
        Task PerformLocationDetailsAsync(string locationId);
    }
}
