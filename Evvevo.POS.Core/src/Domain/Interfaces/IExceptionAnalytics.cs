using Evvevo.POS.Core.Exceptions;

namespace Evvevo.POS.Core.Domain.Interfaces
{
    /// <summary>
    /// Implemented by the ExceptionAnalytics model; callers use it to pass the model without naming
    /// the model type.
    /// </summary>
    public interface IExceptionAnalytics
    {
        string Message { get; set; }
        string Description { get; set; }
        ErrorCode ExceptionErrorCode { get; set; }
        ExceptionType ExceptionType { get; set; }
        string StackTrace { get; set; }
        bool IsSyncComplted { get; set; }
    }
}
