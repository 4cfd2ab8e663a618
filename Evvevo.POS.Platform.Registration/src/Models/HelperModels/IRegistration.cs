/*
 * Shapes the registration reply as settable properties, with the customer's products held as a
 * list of ProductList.
 */
using System.Collections.Generic;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
    /// <summary>
    /// Registration reply: the customer's products and contact details.
    /// </summary>
    public interface IRegistration
    {
        string CustomerId { get; set; }
        /// <summary>
        /// This is a string here, while IGenerateOtp holds ProductCode as a long.
        /// </summary>
        string ProductCode { get; set; }
        string MobileNumber { get; set; }
        string EmailId { get; set; }
        string OtpMedium { get; set; }
        string Message { get; set; }
        List<ProductList> ProductList { get; set; }
        string CustomerCareNo { get; set; }
        bool IsEvaluationUser { get; set; }
    }
}
