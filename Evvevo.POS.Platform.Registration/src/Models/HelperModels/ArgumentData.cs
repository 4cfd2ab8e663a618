/*
 * Plain holder for six string values, such as environment, customer id and mobile number, with no
 * logic or serialization attributes.
 */
using System;

namespace Evvevo.POS.Platform.Registration.Models.HelperModels
{
    public class ArgumentData
    {
        public string Environment { get; set; }
        public string Domain { get; set; }
        public string CustomerId { get; set; }
        public string ProductAliasCode { get; set; }
        public string MobileNumber { get; set; }
        public string UserName { get; set; }
    }
}
