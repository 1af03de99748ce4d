// Part of the DevExpress stand-in (DevExpress.Xpf.Mvvm.Native, which AppSettingsViewModel imports):
// reads the property name out of a () => Property expression for ViewModelBase.
using System;
using System.Linq.Expressions;

namespace DevExpress.Xpf.Mvvm.Native
{
    /// <summary>
    /// Helpers over expression trees.
    /// </summary>
    public static class ExpressionHelper
    {
        /// <summary>
        /// The name of the property or field the expression reads: "Name" for () => this.Name.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            Expression body = expression.Body;
            // A value-type property read as object arrives wrapped in a conversion.
            var unary = body as UnaryExpression;
            if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;

            var member = body as MemberExpression;
            if (member == null)
                throw new ArgumentException("The expression must read a property, e.g. () => Name.", "expression");
            return member.Member.Name;
        }
    }
}
