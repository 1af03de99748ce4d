using System;
using System.Linq;
using System.Linq.Expressions;

namespace GARVOLIX.Repository.Linq
{
    /// <summary>
    /// Queries over entity sets whose rows are identified by a Guid kept as text in a named column.
    /// </summary>
    public static class LinqHelper
    {
        /// <summary>
        /// Returns the selected value of the first row whose text column <paramref name="fieldName"/>
        /// holds <paramref name="guid"/>, or the default when no row does. The Guid is matched in its
        /// lower- and upper-case "D" forms, so rows written by either convention are found and the
        /// column's index can still be used.
        /// </summary>
        public static TResult FirstOrDefault<T, TResult>(this IQueryable<T> source, Expression<Func<T, TResult>> selector, Guid guid, string fieldName)
        {
            return source.Where(GuidEquals<T>(guid, fieldName)).Select(selector).FirstOrDefault();
        }

        /// <summary>
        /// Builds <c>x => x.FIELD == "guid" || x.FIELD == "GUID"</c> for the given column.
        /// </summary>
        public static Expression<Func<T, bool>> GuidEquals<T>(Guid guid, string fieldName)
        {
            var parameter = Expression.Parameter(typeof(T), "x");
            var field = Expression.PropertyOrField(parameter, fieldName);
            var lower = guid.ToString("D");
            var upper = lower.ToUpperInvariant();
            Expression body = Expression.Equal(field, Expression.Constant(lower, typeof(string)));
            body = Expression.OrElse(body, Expression.Equal(field, Expression.Constant(upper, typeof(string))));
            return Expression.Lambda<Func<T, bool>>(body, parameter);
        }

        /// <summary>
        /// Keeps the rows whose span [start, stop] overlaps [from, to] (ends included): the row
        /// starts no later than <paramref name="to"/> and stops no earlier than
        /// <paramref name="from"/>. A null stop compares as unknown in SQL, so open rows are left
        /// out unless the stop selector substitutes a value for them. The bounds are sent to the
        /// database as parameters.
        /// </summary>
        public static IQueryable<T> BelongsToTheInterval<T, TStart, TStop>(this IQueryable<T> source,
            Expression<Func<T, TStart>> startSelector, Expression<Func<T, TStop>> stopSelector, DateTime from, DateTime to)
        {
            var parameter = startSelector.Parameters[0];
            var start = startSelector.Body;
            var stop = new ParameterReplacer(stopSelector.Parameters[0], parameter).Visit(stopSelector.Body);

            var startsBeforeEnd = Expression.LessThanOrEqual(start, Bound(to, typeof(TStart)));
            var stopsAfterBegin = Expression.GreaterThanOrEqual(stop, Bound(from, typeof(TStop)));
            var predicate = Expression.Lambda<Func<T, bool>>(Expression.AndAlso(startsBeforeEnd, stopsAfterBegin), parameter);
            return source.Where(predicate);
        }

        /// <summary>
        /// A member of a captured object, which LINQ to Entities turns into a query parameter
        /// (a plain constant would be written into the SQL text).
        /// </summary>
        private static Expression Bound(DateTime value, Type type)
        {
            Expression bound = Expression.Property(Expression.Constant(new BoundHolder { Value = value }), nameof(BoundHolder.Value));
            return type == typeof(DateTime) ? bound : Expression.Convert(bound, type);
        }

        private class BoundHolder
        {
            public DateTime Value { get; set; }
        }

        private class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly ParameterExpression _to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                _from = from;
                _to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                return node == _from ? _to : base.VisitParameter(node);
            }
        }
    }
}
