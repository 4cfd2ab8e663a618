/*
 * Turns a stored vertical id into the IVerticalSpecfications implementation that drives
 * vertical-specific sale behaviour, returning it inside an OperationResult. The id is compared
 * against VerticalType values cast to int; several distribution ids share DistributionVertical,
 * and any id without a case, including unknown ones, gets RetailVertical. The Restaurant case also
 * reads AppSettings.WebReporter.CurrentBaseProduct, so the result for that id depends on the base
 * product configured when this is called.
 */
namespace Evvevo.POS.DataAccess.BusinessAccess
{
    using System;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using Evvevo.POS.Core.Common;
    using Evvevo.POS.Core.Domain.Interfaces;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.Settings;

    /// <summary>
    /// Company type object creator.
    /// </summary>
    public class VerticalCreator
    {
        /// <summary>
        /// Create vertical object.
        /// </summary>
        /// <param name="verticalId">Vertical Id.</param>
        /// <param name="token">To get cancelled.</param>
        /// <returns>Vertical specific object.</returns>
        public virtual async Task<OperationResult<IVerticalSpecfications>> CreateVerticalObject(int verticalId, CancellationToken token)
        {
            // Comes back with either Result set or InternalException filled, never both from this
            // method.
            var operationResult = new OperationResult<IVerticalSpecfications>();
            try
            {
                // The cast-to-int case labels let a raw id be matched directly, e.g. an id equal
                // to (int)VerticalType.Optical yields OpticalVertical.
                switch (verticalId)
                {
                    case (int)VerticalType.Retail:
                        {
                            operationResult.Result = new RetailVertical();
                            break;
                        }

                    case (int)VerticalType.Pharamacy:
                        {
                            operationResult.Result = new PharmaVertical();
                            break;
                        }

                    // LubricantsDistribution shares DistributionVertical with the grouped
                    // distribution ids further down.
                    case (int)VerticalType.LubricantsDistribution:
                        {
                            operationResult.Result = new DistributionVertical();
                            break;
                        }

                    case (int)VerticalType.PharmacyHonestDistribution:
                        {
                            operationResult.Result = new PharmaDistributionVertical();
                            break;
                        }

                    case (int)VerticalType.Optical:
                        {
                            operationResult.Result = new OpticalVertical();
                            break;
                        }

                    // Default maps to DefaultDistributionVertical, not to RetailVertical, which
                    // the default branch uses for unmatched ids.
                    case (int)VerticalType.Default:
                        {
                            operationResult.Result = new DefaultDistributionVertical();
                            break;
                        }

                    case (int)VerticalType.Restaurant:
                        {
                            // The null check comes first so a missing base product falls back to
                            // retail instead of throwing; a base product with
                            // IsRestaurantVerticalAvailable false also gets RetailVertical.
                            if (AppSettings.WebReporter.CurrentBaseProduct != null && AppSettings.WebReporter.CurrentBaseProduct.IsRestaurantVerticalAvailable)
                            {
                                operationResult.Result = new RestaurantVertical();
                            }
                            else
                            {
                                operationResult.Result = new RetailVertical();
                            }

                            break;
                        }

                    // These stacked labels all fall into one block, so each of these ids receives
                    // a DistributionVertical.
                    case (int)VerticalType.AhmdnDistribution:
                    case (int)VerticalType.BookAndStationery:
                    case (int)VerticalType.EyeClinic:
                    case (int)VerticalType.GarmentDistribution:
                    case (int)VerticalType.GunDistribution:
                    case (int)VerticalType.KmpDistribution:
                    case (int)VerticalType.LensDistribution:
                    case (int)VerticalType.MeenchilDistribution:
                    case (int)VerticalType.MysoreDistribution:
                        {
                            operationResult.Result = new DistributionVertical();
                            break;
                        }

                    // Unknown ids are not rejected; they get RetailVertical.
                    default:
                        {
                            operationResult.Result = new RetailVertical();
                            break;
                        }
                }

                return operationResult;
            }
            catch (Exception exception)
            {
                // Reached if a constructor or settings access throws; the failure is logged with
                // the VerticalImplementationInitializeFailed code and returned with Result unset.
                InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.Common, ErrorCode.VerticalImplementationInitializeFailed, ExceptionType.ERROR,  true);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
                return operationResult;
            }
        }
    }
}
