/*
 * Builds a grouping key selector from property names. The lambda reads each named property of T,
 * converts it to object and joins the values with commas through string.Concat, so fields A and B
 * give x => Concat(x.A, ",", x.B).
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Evvevo.POS.Core.Helpers
{
    public static class SelectorHelper
    {
        public static Expression<System.Func<T, string>> GetGroupBySelector<T>(this List<string> fields)
        {
            ParameterExpression parameterExpression = Expression.Parameter(typeof(T), "x");
            List<Expression> propertyExpressions = new List<Expression>();
            foreach (string field in fields)
            {
                Expression property = Expression.Convert(Expression.Property(parameterExpression, field), typeof(object));
                propertyExpressions.Add(property);
            }

            var concatMethod = typeof(string).GetMethod("Concat", new[] { typeof(object), typeof(object), typeof(object) });
            // Aggregate nests the calls left to right, so three fields give Concat(Concat(A, ",",
            // B), ",", C). An empty field list makes Aggregate throw InvalidOperationException,
            // and an unknown property name fails earlier, in Expression.Property.
            Expression exp = propertyExpressions.Aggregate(
                (x, y) => Expression.Call(concatMethod, x, Expression.Constant(","), y));
            // A single field is made text the same way.
            if (exp.Type != typeof(string))
            {
                exp = Expression.Call(typeof(string).GetMethod("Concat", new[] { typeof(object) }), exp);
            }

            var selector = Expression.Lambda<System.Func<T, string>>(exp, parameterExpression);

            return selector;
        }
    }
}
