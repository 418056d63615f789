// Stand-in for the Caliburn.Micro WPF platform part: Action.Invoke calls a named method of a target (a
// view model) with the given arguments, converted to the method's parameter types.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Caliburn.Micro
{
    public static class Action
    {
        /// <summary>Calls target.methodName(parameters...), unless a bool property Can{methodName} is false.</summary>
        public static void Invoke(object target, string methodName, DependencyObject view = null, FrameworkElement source = null, object eventArgs = null, params object[] parameters)
        {
            if (target == null)
            {
                return;
            }
            parameters = parameters ?? new object[0];
            var method = FindMethod(target.GetType(), methodName, parameters.Length);
            if (method == null)
            {
                throw new MissingMethodException(target.GetType().FullName, methodName);
            }
            var guard = target.GetType().GetProperty("Can" + methodName, BindingFlags.Public | BindingFlags.Instance);
            if (guard != null && guard.PropertyType == typeof(bool) && !(bool)guard.GetValue(target))
            {
                return;
            }
            var types = method.GetParameters();
            var args = new object[types.Length];
            for (var i = 0; i < types.Length; i++)
            {
                args[i] = Coerce(i < parameters.Length ? parameters[i] : null, types[i].ParameterType);
            }
            method.Invoke(target, args);
        }

        /// <summary>The public instance method of that name whose parameter count is nearest the given one.</summary>
        internal static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == methodName)
                .OrderBy(m => Math.Abs(m.GetParameters().Length - parameterCount))
                .FirstOrDefault();
        }

        internal static object Coerce(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}
