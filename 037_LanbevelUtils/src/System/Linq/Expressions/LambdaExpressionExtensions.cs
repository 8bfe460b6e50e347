/*
 * Reads the member named by a single-step lambda such as x => x.Name, and rejects any other body
 * shape with NotSupportedException.
 */
using System;
using System.Linq.Expressions;

namespace System.Linq.Expressions
{
    /// <summary>
    /// General help methods for LambdaExpression
    /// </summary>
    public static class LambdaExpressionExtensions
    {
        /// <summary>
        /// Expression&lt;TEntity, TResult&gt;
        /// </summary>
        public static String GetPropertyName<TEntity, TResult>(this Expression<Func<TEntity, TResult>> exp)
        {
            // Only the outermost member counts: x => x.Address.City yields City, while x =>
            // (object)x.Id has a Convert body and throws.
            if (exp.Body.NodeType != System.Linq.Expressions.ExpressionType.MemberAccess)
                throw new NotSupportedException("the expression of " + exp.Body.NodeType + " is not supported");
            MemberExpression bodyExp = (MemberExpression)exp.Body;
            return bodyExp.Member.Name;
        }
        /// <summary>
        /// Expression&lt;TEntity, TResult&gt;
        /// </summary>
        public static System.Reflection.PropertyInfo GetPropertyInfo<TEntity, TResult>(this Expression<Func<TEntity, TResult>> exp)
        {
            if (exp.Body.NodeType != System.Linq.Expressions.ExpressionType.MemberAccess)
                throw new NotSupportedException("the expression of " + exp.Body.NodeType + " is not supported");
            MemberExpression bodyExp = (MemberExpression)exp.Body;
            // The cast assumes a property; a lambda naming a field passes the check above but
            // makes this cast throw InvalidCastException.
            return (System.Reflection.PropertyInfo)(bodyExp.Member);
        }
    }
}
