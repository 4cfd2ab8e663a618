namespace Evvevo.POS.DataAccess.BusinessAccess
{
    /// <summary>
    /// To represent the ENUM value to check the Direct stock update availabe or not.
    /// </summary>
    public enum ValidationResult
    {
        /// <summary>
        /// To represent the direct stock update need to be check
        /// </summary>
        CHECK = 0,

        /// <summary>
        /// To represent no need to check the direct update
        /// </summary>
        NO = 1,

        /// <summary>
        /// To represent the stock update through webreporter.
        /// </summary>
        BLOCK = 2,

        /// <summary>
        /// To represent the stock update through Only intranet server.
        /// </summary>
        IntranetBLOCK = 3
    }
}
