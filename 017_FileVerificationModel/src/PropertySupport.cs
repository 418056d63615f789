using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace FileVerification.Model
{
    /// <summary>
    /// Takes the property name out of a property expression such as () => this.RowId, as the
    /// change-notice arguments its callers raise.
    /// </summary>
    public static class PropertySupport
    {
        public static PropertyChangedEventArgs ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            return new PropertyChangedEventArgs(ExtractPropertyName(propertyExpression.Body));
        }

        internal static string ExtractPropertyName(Expression body)
        {
            // A value-type property read as object comes wrapped in a conversion.
            if (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
            {
                body = unary.Operand;
            }
            if (!(body is MemberExpression member))
            {
                throw new ArgumentException("The expression is not a member access expression.");
            }
            return member.Member.Name;
        }
    }
}
