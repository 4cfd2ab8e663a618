using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Evvevo.POS.Core.Helpers
{
    public static class LinqQueryBuilder
    {
        /// <summary>
        /// Build Expression by given list
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="queryList">List contains property name comparator and compare by value</param>
        /// <param name="operationType"> query operater type. example: AND, OR</param>
        /// <returns>return the lambda expression </returns>
        public static OperationResult<Expression<Func<T, bool>>> BuildExpression<T>(List<string> queryList, string operationType)
        {
            OperationResult<Expression<Func<T, bool>>> operationResult = new();
            try
            {
                Expression<Func<T, bool>> expression = null;
                foreach (string query in queryList)
                {
                    // Each query has the form name!@#$operator!@#$value, for example
                    // "Price!@#$>=!@#$10". A value that itself contains "!@#$" gives more than
                    // three parts and is rejected.
                    var propertyValues = query.Split(new[] { "!@#$" }, StringSplitOptions.None);
                    if (propertyValues.Count() != 3)
                    {
                        throw new Exception("Incorrect query string passed");
                    }

                    // The first query becomes the seed. Each later query is joined to the running
                    // expression with operationType, so the new filter ends up as the left
                    // operand.
                    if (expression == null)
                    {
                        expression = StringToFunction<T>(propertyValues[0], propertyValues[1], propertyValues[2]);
                    }
                    else
                    {
                        expression = StringToFunction<T>(propertyValues[0], propertyValues[1], propertyValues[2], expression, operationType);
                    }
                }

                // An empty queryList leaves Result null and sets no exception, so callers must
                // check for a null expression.
                operationResult.Result = expression;
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.APP_ApplicationError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                operationResult.InternalException = internalException;
            }

            return operationResult;
        }

        /// <summary>
        /// Build Expression by given input
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName">property name to be filtered</param>
        /// <param name="operation">  operator type = | !</param>
        /// <param name="value"> value to be filtered</param>
        /// <param name="expression"> input expression</param>
        /// <param name="operationType">query operater type. example: AND, OR</param>
        /// <returns></returns>
        public static Expression<Func<T, bool>> StringToFunction<T>(string propertyName, string operation, string value, Expression<Func<T, bool>> expression = null, string operationType = null)
        {
            Expression<Func<T, bool>> result = null;
            try
            {
                Type typeQueryable = typeof(T);
                // GetProperty returns null for an unknown or differently cased name, and
                // Expression.Property then throws. That throw is caught, logged and rethrown
                // below.
                PropertyInfo propertyType = typeQueryable.GetProperty(propertyName);
                ParameterExpression argQueryable = Expression.Parameter(typeof(T));
                Expression valueQueryable = Expression.Property(argQueryable, propertyType);
                // The constant is converted to the exact property type, so comparisons against
                // nullable properties get matching operand types.
                Expression value11 = Expression.Convert(ToExprConstant(propertyType, value), propertyType.PropertyType);
                Expression<Func<T, bool>> filter = Expression.Lambda<Func<T, bool>>(ApplyFilter(operation, valueQueryable, value11), argQueryable);

                // Combining happens only when both a previous expression and an operation type are
                // given. Any type other than "AND" or "OR" keeps only the new filter.
                if (expression is not null && operationType != null)
                {
                    filter = ApplyOperation(filter, expression, operationType);
                }

                result = filter;
            }
            catch (Exception exp)
            {
                InternalException internalException = ExceptionHandler.Exception(exp, string.Empty, string.Empty, string.Empty, string.Empty, InternalExceptionType.BusinessLogic, ErrorCode.APP_ApplicationError, ExceptionType.ERROR, true, false, false, false, false);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                // Rethrowing with "throw exp" resets the stack trace to this method.
                throw exp;
            }

            return result;
        }

        /// <summary>
        /// Takes two expression tree and concatenates them using AND
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="expr1"></param>
        /// <param name="expr2"></param>
        /// <returns></returns>
        public static Expression<Func<T, TResult>> And<T, TResult>(this Expression<Func<T, TResult>> expr1, Expression<Func<T, TResult>> expr2)
        {
            // The second lambda is invoked with the first lambda's parameter rather than rebinding
            // its body. Some LINQ providers cannot translate InvocationExpression.
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, TResult>>(Expression.AndAlso(expr1.Body, invokedExpr), expr1.Parameters);
        }

        /// <summary>
        /// Takes two expression tree and concatenates them using OR
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="expr1"></param>
        /// <param name="expr2"></param>
        /// <returns></returns>
        public static Expression<Func<T, TResult>> Or<T, TResult>(this Expression<Func<T, TResult>> expr1, Expression<Func<T, TResult>> expr2)
        {
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, TResult>>(Expression.OrElse(expr1.Body, invokedExpr), expr1.Parameters);
        }

        public static Func<T, TResult> ExpressionToFunc<T, TResult>(this Expression<Func<T, TResult>> expr)
        {
            Func<T, TResult> func = expr.Compile();
            return func;
        }

        /// <summary>
        /// Applies the operation.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <param name="operationType">Type of the operation.</param>
        /// <returns></returns>
        private static Expression<Func<T, bool>> ApplyOperation<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right, string operationType)
        {
            Expression<Func<T, bool>> result = left;
            switch (operationType)
            {
                case "AND":
                    result = left.And(right);
                    break;
                case "OR":
                    result = left.Or(right);
                    break;
                default:
                    break;
            }

            return result;
        }

        #region Private Method

        /// <summary>
        /// Build a value with a typed constant expression of given value
        /// </summary>
        /// <param name="prop">property to be filtered</param>
        /// <param name="value">value to be filtered with.</param>
        /// <returns></returns>
        private static Expression ToExprConstant(PropertyInfo prop, string value)
        {
            object v = null;
            try
            {
                // The switch is on the property's type name. Guid properties get the parsed value.
                switch (prop.PropertyType.FullName)
                {
                    case "System.Guid":
                        v = Guid.Parse(value);
                        break;
                    default:
                        // DateTimeOffset values keep only the date part, built in local time, so
                        // "2020-05-01 14:30" compares as midnight of that day.
                        if (prop.PropertyType.FullName == "System.DateTimeOffset")
                        {
                            v = new DateTimeOffset(Convert.ToDateTime(value).Date);
                        }
                        else
                        {
                            // ChangeType uses the current culture for numbers and dates. Nullable
                            // types use their underlying type, and enums are parsed by name or value.
                            Type targetType = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                            v = targetType.IsEnum ? Enum.Parse(targetType, value) : Convert.ChangeType(value, targetType);
                        }

                        break;
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }

            return Expression.Constant(v);
        }

        /// <summary>
        /// Applies the filter.
        /// </summary>
        /// <param name="opr">The opr.</param>
        /// <param name="left">The left.</param>
        /// <param name="right">The right.</param>
        /// <returns></returns>
        private static BinaryExpression ApplyFilter(string opr, Expression left, Expression right)
        {
            BinaryExpression result = null;
            // An unknown operator returns null, and Expression.Lambda then throws on the null
            // body.
            switch (opr)
            {
                case "==":
                case "=":
                    result = Expression.Equal(left, right);
                    break;
                case "<":
                    result = Expression.LessThan(left, right);
                    break;
                case ">":
                    result = Expression.GreaterThan(left, right);
                    break;
                case ">=":
                    result = Expression.GreaterThanOrEqual(left, right);
                    break;
                case "<=":
                    result = Expression.LessThanOrEqual(left, right);
                    break;
                case "!=":
                    result = Expression.NotEqual(left, right);
                    break;
                case "&&":
                // Expression.And and Expression.Or are bitwise or non-short-circuit operators.
                // They are valid only for integer or bool operands.
                case "AND":
                    result = Expression.And(left, right);
                    break;
                case "||":
                case "OR":
                    result = Expression.Or(left, right);
                    break;
            }

            return result;
        }

        #endregion Private Method
    }
}
