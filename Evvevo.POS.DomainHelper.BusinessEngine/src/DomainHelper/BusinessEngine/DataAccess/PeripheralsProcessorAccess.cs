/*
 * Overrides the peripherals configuration read, the configuration write and the serial port
 * listing. Each takes a host and port pair, awaits the matching base PeripheralsProcessor method
 * and returns its result unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.BusinessAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.DomainHelper.BusinessEngine.DataAccess
{
    public class PeripheralsProcessorAccess: Evvevo.POS.DataAccess.BusinessAccess.PeripheralsProcessor
    {
        public override async Task<OperationResult<PeripheralsConfiguration>> GetConfigurations(string host, string port, CancellationToken cancellationToken)
        {
            return await base.GetConfigurations(host, port, cancellationToken);
        }
        /// <summary>
        /// The configuration object reaches the base as given, alongside host and port. The outcome
        /// comes back as a bool result.
        /// </summary>
        public override async Task<OperationResult<bool>> PostConfigurations(string host, string port, PeripheralsConfiguration peripheralsConfiguration, CancellationToken cancellationToken)
        {
            return await base.PostConfigurations(host, port, peripheralsConfiguration, cancellationToken);
        }
        public override async Task<OperationResult<SerialPortDetails>> GetSerialPorts(string host, string port, CancellationToken cancellationToken)
        {
            return await base.GetSerialPorts(host, port, cancellationToken);
        }
    }
}
