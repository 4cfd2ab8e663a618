/*
 * Rounds an amount to a configured step and reports both the rounded amount and the adjustment.
 * CalculateAsync picks a path from the ExecuteJSTaxFormula setting. When the setting is on, the
 * "roundOff" business formula runs in a Jurassic ScriptEngine and each property it returns is
 * copied into the result. When it is off, CalculateRoundOff rounds in C#, choosing
 * GetLowerRoundOff or GetUpperRoundOff by the LOWER, UPPER or NEAR type. The step is given in
 * hundredths of the amount's unit, so a roundOffValue of 5 means steps of 0.05.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Settings;
using Jurassic;
using Jurassic.Library;
using Newtonsoft.Json;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using System.Reflection;
using System.Linq;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class RoundOffCalculator
    {
        /// <summary>
        /// Formula-fetch failures are passed through unchanged. Any other exception, including
        /// script errors, is logged and returned in InternalException.
        /// </summary>
        public virtual async Task<OperationResult<Dictionary<string, string>>>
            CalculateAsync(double amount, string roundOffType, int roundOffValue, SyncEngine syncEngine, CancellationToken token)
        {
            Log.Info(" Inside CalculateAsync - Round Off Starts ", MethodBase.GetCurrentMethod());
            OperationResult<Dictionary<string, string>> returnResult = new OperationResult<Dictionary<string, string>>();
            try

            {
                Dictionary<string, string> calResults = new Dictionary<string, string>();
                if (AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula)
                {
                    var engine = new ScriptEngine();
                    // The amount goes to the script in the form produced by
                    // DoubleHelper.RoundedString rather than as the raw double, while
                    // roundOffValue stays an integer.
                    var amountKey = DoubleHelper.RoundedString(amount);
                    var map = new Dictionary<string, object>();
                    map.Add("amount", amountKey);
                    map.Add("roundOffType", roundOffType);
                    map.Add("roundOffValue", roundOffValue);
                    var businessFormulaRepositry = new BusinessFormulaRepositry();
                    var operationResult = await businessFormulaRepositry.GetBusinessFormulaAsync(syncEngine, "roundOff", token);
                    if (operationResult.HasError)
                    {
                        returnResult.InternalException = operationResult.InternalException;
                        return returnResult;
                    }

                    var formula = operationResult.Result;
                    engine.Evaluate(formula);
                    var jsonString = JsonConvert.SerializeObject(map);
                    var roundOffMap = JSONObject.Parse(engine, jsonString);
                    // Evaluating the formula first defines roundOff in the global scope. It is
                    // then called with the input map parsed into a script object.
                    var callObj = engine.CallGlobalFunction("roundOff", roundOffMap);

                    var result = callObj.ToDictionary();
                    var propertyNameAndValues = result["Properties"] as IEnumerable<PropertyNameAndValue>;
                    // Each property of the returned object is copied as a string. On this path the
                    // caller therefore gets whatever keys the script returns, not the fixed pair
                    // from the C# path.
                    foreach (var property in propertyNameAndValues)
                    {
                        calResults.Add(property.Key.ToString(), property.Value.ToString());
                    }
                    returnResult.Result = calResults;
                }
                else
                {
                    // The C# path always yields exactly two entries, roundedAmount and
                    // roundOffAmount, formatted by the current culture's double ToString.
                    RoundOffFormulaInput roundOffFormulaInput = new RoundOffFormulaInput()
                    {
                        Amount = amount,
                        RoundOffType = roundOffType,
                        RoundOffValue = roundOffValue
                    };
                    RoundedResult roundedResult = await CalculateRoundOff(roundOffFormulaInput);
                    calResults.Add("roundedAmount", roundedResult.RoundedAmount.ToString());
                    calResults.Add("roundOffAmount", roundedResult.RoundedOffAmount.ToString());
                    returnResult.Result = calResults;
                }
                Log.Info(" Inside CalculateAsync - Round Off Ends ", MethodBase.GetCurrentMethod());
                return returnResult;
            }
            catch (Exception exception)
            {
                var internalException = ExceptionHandler.Exception(exception);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                returnResult.InternalException = internalException;
                return returnResult;
            }
        }

        /// <summary>
        /// Returns the amount unchanged with a zero adjustment in several cases: the amount or step
        /// is NaN, the step is 0, the type is empty or unrecognised, or the amount is already a
        /// multiple of the step. The type is matched case-insensitively.
        /// </summary>
        public async Task<RoundedResult> CalculateRoundOff(RoundOffFormulaInput input)
        {
            double amount = input.Amount;
            double roundOffValue = DoubleHelper.DoubleDivision(input.RoundOffValue, 100);
            var roundOffType = input.RoundOffType;

            if (!double.IsNaN(amount) && !double.IsNaN(roundOffValue)
                && roundOffValue != 0 && !string.IsNullOrEmpty(roundOffType))
            {
                // The remainder is taken in decimal on the amount scaled to hundredths, so an
                // amount that is already a multiple of the step leaves a remainder of exactly 0.
                double modValue = (double)((decimal)amount * 100 % input.RoundOffValue / 100);

                // For amount 12.37 and RoundOffValue 5, the step is 0.05 and the remainder is 1237
                // % 5 / 100 = 0.02. LOWER then gives 12.35 with an adjustment of -0.02, and UPPER
                // adds 0.03 to give 12.40.
                if (modValue != 0)
                {
                    switch (roundOffType.ToUpperInvariant())
                    {
                        case "LOWER":
                            return GetLowerRoundOff(amount, modValue);
                        case "UPPER":
                            return GetUpperRoundOff(amount, modValue, roundOffValue);
                        case "NEAR":
                            // NEAR rounds up when the remainder is at least half a step. With step
                            // 0.05 the threshold is 0.025, so 0.02 rounds down, 0.03 rounds up and
                            // an exact half rounds up.
                            double calc = DoubleHelper.DoubleDivision(roundOffValue, 2);
                            if (modValue >= calc)
                            {
                                return GetUpperRoundOff(amount, modValue, roundOffValue);
                            }
                            else
                            {
                                return GetLowerRoundOff(amount, modValue);
                            }
                    }
                }
            }
            return new RoundedResult { RoundedAmount = amount, RoundedOffAmount = 0 };
        }

        /// <summary>
        /// Drops the remainder, so the adjustment is the negative of modValue.
        /// </summary>
        public RoundedResult GetLowerRoundOff(double amount, double modValue)
        {
            return new RoundedResult
            {
                RoundedAmount = amount - modValue,
                RoundedOffAmount = -1 * modValue
            };
        }

        /// <summary>
        /// Adds what is missing to reach the next step, and reports that positive difference as the
        /// adjustment.
        /// </summary>
        public RoundedResult GetUpperRoundOff(double amount, double modValue, double roundOffValue)
        {
            var diff = (roundOffValue - modValue);
            return new RoundedResult
            {
                RoundedAmount = amount + diff,
                RoundedOffAmount = diff
            };
        }
    }
}
