/*
 * Maps a base product code to one IProductSpecifications profile and returns it inside an
 * OperationResult. The code is first normalised by removing spaces and upper-casing it, and then
 * it goes through a switch. Several codes can share one profile, and any unmatched code, including
 * null or empty, gets RetailEasySpecification. The method is virtual, so a subclass can replace
 * the mapping. Failures are reported through InternalException rather than thrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.DataAccess.BusinessAccess.ProductCustomization.RetailEasyCloud;

namespace Evvevo.POS.DataAccess.BusinessAccess
{
    public class ProductSpecificationCreator
    {
        public virtual async Task<OperationResult<IProductSpecifications>> CreateProductSpecification(string baseProductCode, CancellationToken cancellationToken)
        {
            OperationResult<IProductSpecifications> operationResult = new OperationResult<IProductSpecifications>();

            try
            {
                // A null code becomes empty, and only space characters are removed. So "de 6" and
                // "De6" both become DE6, while a code with a tab or hyphen falls to the default.
                string productname = baseProductCode?.Replace(" ", string.Empty) ?? string.Empty;
                string upperProductName = productname.ToUpper();
                switch (upperProductName)
                {
                    case "RPOS7": // Retaileasy OHQ
                        operationResult.Result = new RetailEasySpecification();
                        break;
                    case "DE6": // Manageeasy OHQ
                        operationResult.Result = new ManageEasySpecification();
                        break;
                    case "RPOS6": // Serveeasy OHQ
                    // Both codes share the Serveeasy profile.
                    case "RPOS6.5":
                        operationResult.Result = new ServeEasyCloudSpecification();
                        break;
                    case "TRUEPOSSAAS6": // Retaileasy cloud
                    case "TRUEPOS":
                    case "RETAILEASYONCLOUD":
                        operationResult.Result = new RetailEasyCloudSpecification();
                        break;
                    case "TRUEPOSSAAS7": // Manageeasy cloud
                    case "DMSONCLOUD":
                        operationResult.Result = new ManageEasyCloudSpecification();
                        break;
                    // Along with RPOS6 and RPOS6.5, this is the third code that yields
                    // ServeEasyCloudSpecification.
                    case "SERVQUICK":
                        operationResult.Result = new ServeEasyCloudSpecification();
                        break;
                    default: // By default create a retaileasy specification
                        operationResult.Result = new RetailEasySpecification();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and placed in InternalException, and Result is left
                // unset, so the caller has to check InternalException before using Result.
                InternalException internalException = ExceptionHandler.Exception(ex, "", "", "", "", InternalExceptionType.Server, ErrorCode.UndefinedReference, ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }

            return operationResult;
        }
    }
}
