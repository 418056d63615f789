/*
 * Reflection and conversion helpers, mostly extension methods. Enum values are turned into the
 * text of their DescriptionAttribute and cached per value in descriptionCache. Flag combinations
 * with no single matching field fall back to GetDescriptions, which reads one attribute per
 * comma-separated name. The property, field and method accessors look up members by name among
 * public and non-public instance members, and all of them serialize on one shared lock. CallMethod
 * trims, pads or converts its arguments to fit the method it picks, using ChangeType for the
 * conversions.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
namespace FileVerification.Common
{
    public static class TypeExtension
    {
        /// <summary>
        /// Keyed by the enum value itself, so each distinct value, including each flag combination,
        /// is resolved by reflection once and then served from the cache for the life of the
        /// process.
        /// </summary>
        private static readonly ConcurrentDictionary<Enum, string> descriptionCache = new ConcurrentDictionary<Enum, string>();
        /// <summary>
        /// Shared by the property, field and method accessors, so only one of those reflective
        /// calls runs at a time across all threads; GetDescription does not take it.
        /// </summary>
        private static readonly object taskLock = new object();
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDescription(this Enum @this)
        {
            // If two threads ask for a new value at once, the factory may run twice, but only one
            // result is kept and both compute the same text.
            return descriptionCache.GetOrAdd(@this, key =>
            {
                Type enumType = key.GetType();
                // A combined flags value such as A | B formats as "A, B", so GetField finds no
                // field of that name and the value is passed to GetDescriptions instead.
                FieldInfo field = enumType.GetField(key.ToString());
                return field == null ? key.GetDescriptions() : field.GetCache();
            });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDescriptions(this Enum @this, string separator = ",")
        {
            // Enum.ToString joins flag names with ", ", so splitting on ',' leaves leading spaces
            // that the Trim below removes; separator only affects how the results are joined.
            string[] colls = @this.ToString().Split(',');
            string[] strs = new string[colls.Length];
            Type enumType = @this.GetType();
            for (int i = 0; i < colls.Length; i++)
            {
                FieldInfo field = enumType.GetField(colls[i].Trim());
                // A name with no matching field, such as the plain number an undefined value
                // formats to, leaves its slot null, and string.Join writes that as an empty piece.
                if (field != null)
                {
                    strs[i] = field.GetCache();
                }
            }
            return string.Join(separator, strs);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetCache(this FieldInfo field)
        {
            Attribute attr = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute), false);
            // A field without a DescriptionAttribute gives an empty string rather than its name,
            // so for A | B where only A has the description "DescA", the default separator yields
            // "DescA,".
            return attr == null ? string.Empty : ((DescriptionAttribute)attr).Description;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToSafeString(this object obj)
        {
            return obj == null ? string.Empty : obj.ToString();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetPropertyIncludePrivate<T>(this object instance, string fieldname)
        {
            lock (taskLock)
            {
                const BindingFlags bindfalgs = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                // A null instance throws here, before any lookup.
                Type type = instance.GetType();
                PropertyInfo propertyInfo = type.GetProperty(fieldname, bindfalgs);
                // If the runtime type has no match, only its direct base type is tried next, so a
                // private property declared higher up is not found and default(T) comes back.
                if (propertyInfo == null) propertyInfo = type.BaseType.GetProperty(fieldname, bindfalgs);
                T result = default(T);
                // A failure to read the value or to cast it to T, for example asking for int from
                // a string property, is swallowed and default(T) is returned, so callers cannot
                // tell a failure from a real default value.
                try
                {
                    if (propertyInfo != null) result = (T)propertyInfo.GetValue(instance, null);
                }
                catch (Exception)
                {
                }
                return result;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetFieldIncludePrivate<T>(this object instance, string fieldname)
        {
            lock (taskLock)
            {
                const BindingFlags bindfalgs = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                Type type = instance.GetType();
                FieldInfo fieldInfo = type.GetField(fieldname, bindfalgs);
                // Same one-level base lookup as for properties: private fields two or more levels
                // up are not found.
                if (fieldInfo == null) fieldInfo = type.BaseType.GetField(fieldname, bindfalgs);
                T result = default(T);
                try
                {
                    // A cast failure here is swallowed as well and leaves default(T).
                    if (fieldInfo != null) result = (T)fieldInfo.GetValue(instance);
                }
                catch (Exception)
                {
                }
                return result;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CallMethod(this object instance, string methodName, params object[] parameter)
        {
            lock (taskLock)
            {
                const BindingFlags bindfalgs = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                Type type = instance.GetType();
                // Starts with the overload whose parameter count is closest to the argument count,
                // then walks up the base chain until some type declares a method of that name.
                var method = FindMethod(type, methodName, bindfalgs, parameter?.Length ?? 0);
                while (method == null && type.BaseType != null)
                {
                    type = type.BaseType;
                    method = FindMethod(type, methodName, bindfalgs, parameter?.Length ?? 0);
                }
                if (method != null)
                {
                    var methodParamLen = method.GetParameters()?.Length;
                    // Too many arguments: the extras are dropped and the call restarts with the
                    // shorter array, re-entering the same lock, which a C# lock allows on the same
                    // thread. For example, three arguments to a two-parameter method become the
                    // first two.
                    if (methodParamLen != null && parameter != null && (int)methodParamLen < parameter.Length)
                        instance.CallMethod(methodName, parameter.Take((int)methodParamLen).ToArray());
                    else if (methodParamLen != null && parameter != null &&
                             parameter.Length < (int)methodParamLen)
                    {
                        // Too few arguments: each missing trailing argument is filled with the
                        // parameter's default value or null, and the supplied ones are passed as
                        // given, without the conversion done when counts match.
                        var parameter2 = parameter.ToList();
                        for (var i = parameter.Length;
                            i < (int)methodParamLen;
                            i++)
                        {
                            parameter2.Add(method.GetParameters()[i].HasDefaultValue
                                ? method.GetParameters()[i].DefaultValue
                                : null);
                        }
                        method.Invoke(instance, parameter2.ToArray());
                    }
                    else if (parameter != null)
                    {
                        // Equal counts: an argument not already of the parameter type is converted
                        // with ChangeType, so the string "5" for an int parameter becomes 5. A
                        // failed conversion or a null argument falls back to the parameter's
                        // default value or null, and the results are written back into the
                        // caller's params array.
                        for (var i = 0; i < parameter.Length; i++)
                        {
                            object value;
                            try
                            {
                                // A parameter typed object takes the argument unchanged.
                                value = method.GetParameters()[i].ParameterType.Name.ToLower() == "object" ||
                                        method.GetParameters()[i].ParameterType.IsInstanceOfType(parameter[i])
                                    ? parameter[i]
                                    : ChangeType(parameter[i], method.GetParameters()[i].ParameterType);
                            }
                            catch (Exception)
                            {
                                value = null;
                            }
                            if (value != null)
                            {
                                parameter[i] = value;
                            }
                            else
                            {
                                if (method.GetParameters()[i].HasDefaultValue)
                                    parameter[i] = method.GetParameters()[i].DefaultValue;
                                else
                                    parameter[i] = null;
                            }
                        }
                        method.Invoke(instance, parameter);
                    }
                    else
                    {
                        // Reached when the caller passed a null array, which Invoke receives as
                        // is.
                        method.Invoke(instance, parameter);
                    }
                }
                else
                {
                    // When no type in the chain has the method, debug builds show an assertion
                    // whose message says the reflectively called method does not exist; otherwise
                    // nothing happens.
                    Debug.Assert(false, "反射调用" + methodName + "方法不存在");
                }
            }
        }
        private static MethodInfo FindMethod(Type type, string methodName, BindingFlags flags, int argCount)
        {
            // Ties in parameter-count distance keep the order GetMethods returns, so this code
            // does not decide which of two equally close overloads wins.
            return type.GetMethods(flags)
                .Where(m => m.Name == methodName)
                .OrderBy(m => Math.Abs(m.GetParameters().Length - argCount))
                .FirstOrDefault();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ChangeType(object obj, Type conversionType)
        {
            // Uses the current thread's culture, so a string like "1,5" converts to a double
            // differently under cultures that use a comma as decimal separator.
            return ChangeType(obj, conversionType, Thread.CurrentThread.CurrentCulture);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ChangeType(object obj, Type conversionType, IFormatProvider provider)
        {
            Type nullableType = Nullable.GetUnderlyingType(conversionType);
            // For a Nullable<T> target, a null input stays null and anything else is converted to
            // T, so "7" to int? gives 7.
            if (nullableType != null)
            {
                if (obj == null)
                {
                    return null;
                }
                else
                    return Convert.ChangeType(obj, nullableType, provider);
            }
            if (typeof(Enum).IsAssignableFrom(conversionType))
            {
                // Enums are parsed from the input's text, so both a member name and a numeric
                // string work; the name match is case-sensitive.
                return Enum.Parse(conversionType, obj.ToString());
            }
            return Convert.ChangeType(obj, conversionType, provider);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEqual(this object obj1, object obj2)
        {
            if (obj1 == null && obj2 == null) return true;
            else if (obj1 == null || obj2 == null) return false;
            // Equality is by serialized content: both objects are serialized with JsonHelper and
            // hashed with FileEncryptTool.MD5Encrypt, so different instances, even of different
            // types, are equal when their JSON matches.
            var json1 = FileEncryptTool.MD5Encrypt(JsonHelper.Serialize(obj1));
            var json2 = FileEncryptTool.MD5Encrypt(JsonHelper.Serialize(obj2));
            return json1 == json2;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsMainAssemblyDebugBuild()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            // The entry assembly's DebuggableAttribute has JIT tracking on in debug builds and off
            // in optimized ones, which is what decides the result.
            bool isdebug =
                entryAssembly.GetCustomAttributes(false)
                    .Any(x => x is DebuggableAttribute && (x as DebuggableAttribute).IsJITTrackingEnabled);
            return isdebug;
        }
    }
}
