/*
 * Resolves the value printed for one configured print field from a PrintModel. GetPropValueFinder
 * picks a source by the field's flags: a fixed "0.00" for the return amount column, the shared
 * static PrintPageNumber for page-number fields, an arithmetic expression or a string join over
 * the field's PrintFunctionFields, or else a direct property lookup through ClassHelper. Both
 * function helpers walk the function fields in Id order. A numeric result can then be turned into
 * words.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.ExportRuntime.Helpers
{
    public static class PropValueFinder
    {
        /// <summary>
        /// Shared static state read for every page-number field; whatever value it holds at the
        /// time of the call is what prints.
        /// </summary>
        public static long PrintPageNumber { get; set; } = 0;

        public static object GetPropValueFinder(PrintFieldDetail profileDetail, PrintModel printModel, object endObj = null)
        {
            object value;
            // The ColName check comes before every flag, so this column prints "0.00" even when it
            // is also marked as a page number or function field.
            if (profileDetail.ColName == "PrintModel.ReturnAmount")
            {
                value = "0.00";
            }
            else
            {
                if (profileDetail.IsPageNo)
                {
                    value = PrintPageNumber;
                }
                else if (profileDetail.IsFunctionFieldArithmetic && profileDetail.PrintFunctionFields != null)
                {
                    value = GetFunctionField(profileDetail, printModel, endObj);
                }
                else if (profileDetail.IsFunctionFieldStringMerge && profileDetail.PrintFunctionFields != null)
                {
                    value = GetFunctionStringField(profileDetail, printModel, endObj);
                }
                else
                {
                    value = ClassHelper.GetPropValue(printModel, profileDetail.ColName, endObj);
                }
            }

            // Runs on whatever the branches produced; a null from a failed expression skips this
            // step, and a non-numeric string is returned unchanged.
            if (profileDetail.IsNumberToWord && value != null)
            {
                var strValue = value.ToString();
                if (strValue.IsNumeric())
                {
                    var dValue = Convert.ToDouble(strValue);
                    value = NumerToWordHelper.DecimalToWords(dValue, profileDetail.RupeesWord, profileDetail.PaisaWord,
                        profileDetail.IsIntlCurrencyFormat);
                }
            }

            return value;
        }

        private static object GetFunctionField(PrintFieldDetail profileDetail, PrintModel printModel, object endObj = null)
        {
            object propValue = 0;
            Log.Info("inside GetFunctionField");
            // Builds an infix string such as "(10+5)*2": parentheses are copied as they are, and
            // every other entry adds its ArithmeticSymbol and then its looked-up value, with a
            // symbol that lowers to "x" read as "*". The first entry's symbol therefore also lands
            // in front of its value.
            var printFunctionFields = profileDetail.PrintFunctionFields.OrderBy(i => i.Id).ToList();
            var expression = string.Empty;
            string symbol;
            foreach (var item in printFunctionFields)
            {
                if (item.FieldName != string.Empty)
                {
                    switch (item.FieldName)
                    {
                        case "(":
                        case ")":
                            expression += item.FieldName;
                            continue;
                        default:
                            symbol = item.ArithmeticSymbol.ConvertLower() == "x" ? "*" : item.ArithmeticSymbol;
                            break;
                    }

                    propValue = ClassHelper.GetPropValue(printModel, item.FieldName, endObj);
                    expression = expression + symbol + propValue;
                }
            }

            object total = null;
            try
            {
                // DataTable.Compute evaluates the text; for field A with an empty symbol and value
                // 10 and field B with symbol "x" and value 3, the text is "10*3" and the result is
                // 30. An expression that cannot be evaluated is logged, and null is returned.
                total = new DataTable().Compute(expression, null);
            }
            catch (Exception ex)
            {
                var exception = ExceptionHandler.Exception(ex, string.Empty, ErrorGuideText.None, ErrorGuideLink.None, ErrorMailToLink.None, InternalExceptionType.Data, ErrorCode.ExportObjToExcel, ExceptionType.ERROR, true);
                Log.Error(exception, MethodBase.GetCurrentMethod());
            }

            Log.Info("inside GetFunctionField end");

            return total;
        }

        private static object GetFunctionStringField(PrintFieldDetail profileDetail, PrintModel printModel,
            object endObj = null)
        {
            object propValue = 0;
            var printFunctionFields = profileDetail.PrintFunctionFields.OrderBy(i => i.Id).ToList();
            var joinedValue = string.Empty;
            foreach (var item in printFunctionFields)
            {
                if (item.FieldName != string.Empty)
                {
                    propValue = ClassHelper.GetPropValue(printModel, item.FieldName, endObj);
                    // ArithmeticSymbol acts as the separator placed before each value, so symbols
                    // "" and ", " over values "A" and "B" give "A, B". The result is a string, and
                    // it is empty when no entry has a non-empty FieldName.
                    joinedValue = joinedValue + item.ArithmeticSymbol + propValue;
                }
            }

            return joinedValue;
        }
    }
}
