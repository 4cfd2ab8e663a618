/*
 * Produces a transaction prefix string by running a script-based business formula.
 * GenerateTransactionPreFix loads the prefix field definitions through TranPreFixRepository.
 * GetTransactionPreFix then fetches the "transactionPrefix" formula through
 * BusinessFormulaRepositry, evaluates it in a fresh Jurassic ScriptEngine and calls its global
 * TransactionPrefixFormula function. The function's argument comes from
 * ConstructMapForTranscationPreFix: field definitions, invoice number, bill prefix, sales-type
 * code, and organisation, location and register values from AppSettings.WebReporter. Repository
 * errors come back in InternalException, while errors from building the map or running the script
 * propagate as exceptions.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using System;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Common;
using Newtonsoft.Json;
using System.Reflection;
using Jurassic;
using Jurassic.Library;
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.BusinessAccess.DataAccess
{
    public class GenerateTranPrefix
    {

        public async Task<OperationResult<string>> GenerateTransactionPreFix(
        long invoiceNo, string billPreFix, string invoiceType, SyncEngine syncEngine, CancellationToken token)
        {
            OperationResult<string> operationResult = new OperationResult<string>();

            var tranPreFixRepository = new TranPreFixRepository();
            OperationResult<TransactionPrefixes> transactionPrefixesResult = await tranPreFixRepository.GetTranPreFix(
                syncEngine, token);

            // A failed prefix lookup stops here and passes its exception through, so no formula is
            // fetched.
            if (transactionPrefixesResult.HasError)
            {
                operationResult.InternalException = transactionPrefixesResult.InternalException;
                return operationResult;
            }

            // When the lookup succeeds but finds no prefixes, the result is returned empty, with
            // neither a prefix string nor an error.
            if (transactionPrefixesResult.Result != null)
            {
                TransactionPrefixes transactionPrefixes = transactionPrefixesResult.Result;

                operationResult = await GetTransactionPreFix(transactionPrefixes, invoiceNo, billPreFix, invoiceType, syncEngine, token);
            }

            return operationResult;
        }

        /// <summary>
        /// Maps the invoice type code to the code the formula receives as "Sales Type". Only "T"
        /// yields "TI"; "R", "E", null and any other value yield "RI".
        /// </summary>
        private string getInvoiceTypeShortName(string invoiceType)
        {
            switch (invoiceType)
            {
                case "R": return "RI";
                case "T": return "TI";
                case "E": return "RI";
                default: return "RI";
            }
        }

        private async Task<OperationResult<string>> GetTransactionPreFix(
            TransactionPrefixes transactionPrefixes, long invoiceNo,
            string billPreFix, string invoiceType, SyncEngine engine, CancellationToken token)
        {
            OperationResult<string> operationResult = new OperationResult<string>();
            string invoiceTypeShortName = getInvoiceTypeShortName(invoiceType);

            Dictionary<string, object> TranscationPrefixlMap = ConstructMapForTranscationPreFix(transactionPrefixes, invoiceNo, invoiceTypeShortName, billPreFix);

            var _businessFormulaRepositry = new BusinessFormulaRepositry();

            // The formula text is fetched by the key "transactionPrefix" on every call, and a
            // fetch error returns before any script runs.
            OperationResult<string> formula = await _businessFormulaRepositry.GetBusinessFormulaAsync(engine, "transactionPrefix", token);

            if (formula.HasError)
            {
                operationResult.InternalException = formula.InternalException;
                return operationResult;
            }
            // Evaluating the formula script defines its functions in this engine's global scope,
            // which lets CallGlobalFunction find TransactionPrefixFormula. A new engine per call
            // keeps one call's globals out of the next.
            ScriptEngine scriptEngine = new ScriptEngine();
            scriptEngine.Evaluate(formula.Result);

            // The map becomes a script object by way of JSON. Its two entries are already JSON
            // strings, so the script receives them as string properties and must parse them
            // itself.
            var jsonString = JsonConvert.SerializeObject(TranscationPrefixlMap);
            var transactionPrefixMap = JSONObject.Parse(scriptEngine, jsonString);

            var callObj = scriptEngine.CallGlobalFunction("TransactionPrefixFormula", transactionPrefixMap);

            // The returned script object becomes a dictionary whose "Properties" entry lists its
            // name/value pairs. The prefix is the value of the property named exactly
            // "transactionPrefix", matched ordinally and case-sensitively.
            var result = callObj.ToDictionary();
            var evaluatedOutput = result["Properties"] as IEnumerable<PropertyNameAndValue>;
            string transactionPrefix = evaluatedOutput.FirstOrDefault(i => i.Key.ToString().Equals("transactionPrefix", StringComparison.Ordinal)).Value?.ToString();

            operationResult.Result = transactionPrefix;
            return operationResult;
        }

        /// <summary>
        /// Builds a two-entry argument map. "transactionPrefixFields" holds the serialized field
        /// definitions, and "replacementVariables" holds a serialized object of named values keyed
        /// by labels such as "Till Code" and "Financial Period".
        /// </summary>
        private Dictionary<string, object> ConstructMapForTranscationPreFix(TransactionPrefixes transactionPrefixes, long invoiceNo, string invoiceTypeShortName, string billPreFix)
        {
            Log.Info(" Inside ConstructMapForTranscationPreFix ", MethodBase.GetCurrentMethod());

            Dictionary<string, object> transactionPrefixFieldsMap = new Dictionary<string, object>();
            Dictionary<string, object> otherMap = new Dictionary<string, object>();

            try
            {
                string shortYear = string.Empty;
                // Financial Period stays empty unless both financial-year bounds are set. When
                // they are, both are parsed with the current culture and reduced to two-digit
                // years joined by a hyphen, so years ending in 23 and 24 give "23-24".
                if (!string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Organization.FinancialYearStart)
                && !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory.Organization.FinancialYearEnd))
                {
                    DateTime strtDate = DateTime.Parse(AppSettings.WebReporter.ConfigurationFactory.Organization.FinancialYearStart);
                    DateTime endDate = DateTime.Parse(AppSettings.WebReporter.ConfigurationFactory.Organization.FinancialYearEnd);
                    shortYear = string.Format("{0:yy}-{1:yy}", strtDate, endDate);
                }


                var transactionPreFixFields = JsonConvert.SerializeObject(transactionPrefixes.ITransactionPrefixFields);
                // These keys become property names in the script's input, so renaming one changes
                // what the formula receives. Transaction Sequence Code and Serial No are always
                // sent empty, and transactionPrefix carries the caller's bill prefix.
                otherMap.Add("Transaction Running Number", invoiceNo);
                otherMap.Add("Transaction Sequence Code", string.Empty);
                otherMap.Add("transactionPrefix", billPreFix);
                otherMap.Add("Tax Type", AppSettings.WebReporter.ConfigurationFactory.TaxType);
                otherMap.Add("Till Code", AppSettings.WebReporter.RegisterName);
                otherMap.Add("Serial No", string.Empty);
                otherMap.Add("Sales Type", invoiceTypeShortName);
                // Company Prefix and Register/Location Prefix both take the location's BillPrefix,
                // or an empty string when the location or its prefix is missing.
                otherMap.Add("Company Prefix", !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.Location?.BillPrefix) ?
                    AppSettings.WebReporter.ConfigurationFactory?.Location?.BillPrefix : string.Empty);
                otherMap.Add("Division Code", AppSettings.WebReporter.DivisionId);
                // Outlet Code falls back to 0 when no location is configured.
                otherMap.Add("Outlet Code", AppSettings.WebReporter.ConfigurationFactory.Location?.OutletId ?? 0);
                otherMap.Add("Starting Financial Year", AppSettings.WebReporter.ConfigurationFactory.Organization.FinancialYearStart);
                otherMap.Add("Financial Period", shortYear);
                otherMap.Add("Register/Location Prefix", !string.IsNullOrEmpty(AppSettings.WebReporter.ConfigurationFactory?.Location?.BillPrefix) ?
                AppSettings.WebReporter.ConfigurationFactory?.Location?.BillPrefix : string.Empty);

                var replacementVariables = JsonConvert.SerializeObject(otherMap);

                transactionPrefixFieldsMap.Add("transactionPrefixFields", transactionPreFixFields);
                transactionPrefixFieldsMap.Add("replacementVariables", replacementVariables);

                return transactionPrefixFieldsMap;
            }
            catch (Exception ex)
            {
                // The error is logged and the wrapper's InnerException is rethrown, so the caller
                // sees an exception rather than an OperationResult error.
                InternalException exception = ExceptionHandler.Exception(ex);
                Log.Error(exception, MethodBase.GetCurrentMethod());
                throw exception.InnerException;
            }
        }
    }
}
