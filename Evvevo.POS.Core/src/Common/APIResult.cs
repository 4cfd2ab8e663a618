using Evvevo.POS.Core.Exceptions;

namespace Evvevo.POS.Core.Common
{
    /// <summary>
    /// API Result
    /// </summary>
    public class APIResult
    {
        /// <summary>
        /// Gets or sets the value for API status code.
        /// </summary>
        public string StatusCode { get; set; }

        /// <summary>
        /// Gets or sets the value for API error code.
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the value for API success status.
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Gets or sets the value for API error response.
        /// </summary>
        public string JSONString { get; set; }

        /// <summary>
        /// Gets or sets the value for API error response.
        /// </summary>
        public string ErrorResponseString { get; set; }

        /// <summary>
        /// Gets or sets the value for API error.
        /// </summary>
        public InternalException InternalException { get; set; }

        /// <summary>
        /// Gets the value for whether there is an error or not.
        /// </summary>
        public bool HasError => InternalException != null;

        /// <summary>
        /// Gets or sets the value for check current request is cancelled or not.
        /// </summary>
        public bool WasCancelled { get; set; }

        /// <summary>
        /// Gets or sets the value for API description.
        /// </summary>
        public string Description { get; set; }
    }
}
