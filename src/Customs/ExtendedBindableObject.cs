/*
 * Base for bindable types that raise PropertyChanged from a lambda such as () => Errors, taking
 * the property name from the expression at runtime.
 */
using System;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace ZalvoNia.Customs
{
    public abstract class ExtendedBindableObject : BindableObject
    {
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetName(property);
            OnPropertyChanged(name);
        }
        string GetName(Expression expression)
        {
            var lambdaExpression = (LambdaExpression)expression;

            MemberExpression memberExpression;
            // A UnaryExpression appears when the property is converted to T, such as a value-type
            // property read through Func<object>; the member is its Operand.
            if (lambdaExpression.Body is UnaryExpression)
            {
                var unaryExpression = (UnaryExpression)lambdaExpression.Body;
                memberExpression = (MemberExpression)unaryExpression.Operand;
            }
            else if (lambdaExpression.Body is ConstantExpression)
            {
                var constantExpression = (ConstantExpression)lambdaExpression.Body;
                return (constantExpression.Value as string);
            }
            else
                memberExpression = (MemberExpression)lambdaExpression.Body;

            return memberExpression.Member.Name;
        }
    }
}
