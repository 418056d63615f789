using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace FileVerification.Model
{
    /// <summary>
    /// Makes change-notice arguments for a property of T from an expression such as p => p.Idx.
    /// </summary>
    public class EMethodBase<T>
    {
        public static readonly EMethodBase<T> Instance = new EMethodBase<T>();

        public PropertyChangedEventArgs PropertyChangedArgs(Expression<Func<T, object>> property)
        {
            return new PropertyChangedEventArgs(PropertySupport.ExtractPropertyName(property.Body));
        }
    }
}
