/*
 * Converts enum values to and from text by reflecting over the enum's public static fields.
 * GetEnumField finds the first field whose value equals the given one. The description, name and
 * display-text lookups build on it: they fall back to the field name when the attribute is absent,
 * and GetEnumDescription and GetEnumDisplayText return null when no field matches, for example
 * with an undeclared number. ParseEnum accepts a defined number, a member name or a Description
 * text. Also declares an attribute carrying a component display name.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FileVerification.Common
{
    /// <summary>
    /// All members are static and the class keeps no state.
    /// </summary>
    public class EnumHelper
    {
        /// <summary>
        /// 返回值的描述
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetEnumDescription(Enum value)
        {
            if (value == null)
                return null;
            Type enumType = value.GetType();
            FieldInfo fieldInfo = GetEnumField(value);
            // A value matching no field, such as an undeclared number or a combination of flags,
            // gives null.
            if (fieldInfo == null)
                return null;
            DescriptionAttribute desAttr = fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), true).Cast<DescriptionAttribute>().FirstOrDefault();

            // Without a Description attribute, the member name is returned.
            return desAttr == null ? fieldInfo.Name : desAttr.Description;
        }

        /// <summary>
        /// 值的成员名。一个值有几个名字时（后加的别名）取最先声明的那个：Enum.ToString 在几个名字之间取哪个不固定。
        /// </summary>
        public static string GetEnumName(Enum value)
        {
            if (value == null)
                return null;
            FieldInfo fieldInfo = GetEnumField(value);
            // An undeclared value falls back to ToString, which yields its number or flag names.
            return fieldInfo == null ? value.ToString() : fieldInfo.Name;
        }

        private static FieldInfo GetEnumField(Enum value)
        {
            // Object.Equals on the boxed values matches only the same enum type with the same
            // underlying value; the instance field value__ is excluded by the Static flag.
            return value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => Equals(f.GetValue(null), value));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ParseEnum<T>(string value)
        {
            Type enumType = typeof(T);

            // Null or blank input gives the first entry of GetValues, which is ordered by value
            // magnitude, not declaration order.
            if (string.IsNullOrWhiteSpace(value))
                return (T)Enum.GetValues(enumType).GetValue(0);

            int result;
            // Numeric text counts only if that number is declared; for example, "2" maps to the
            // member whose value is 2.
            if (int.TryParse(value, out result) && Enum.IsDefined(enumType, result))
            {
                return (T)Enum.ToObject(enumType, result);
            }

            FieldInfo[] fis = enumType.GetFields();
            foreach (var fi in fis)
            {
                // The name comparison is case-sensitive even though Enum.Parse is then called with
                // ignoreCase.
                if (fi.Name == value)
                    return (T)Enum.Parse(enumType, value, true);

                DescriptionAttribute desAttr = fi.GetCustomAttributes(typeof(DescriptionAttribute), true).Cast<DescriptionAttribute>().FirstOrDefault();
                if (desAttr != null)
                {
                    // A Description text match returns the member carrying that attribute.
                    if (desAttr.Description == value)
                    {
                        return (T)Enum.Parse(enumType, fi.Name, true);
                    }
                }
            }

            // With no match the result is default(T), the zero value, which may not be a declared
            // member.
            return default(T);
        }

        /// <summary>
        /// 获取值对应的WordFields
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetEnumDisplayText(Enum value)
        {
            // Same flow as GetEnumDescription, but reads WordFieldsAttribute.EnumDisplayText and
            // falls back to the field name.
            if (value == null)
                return null;
            Type enumType = value.GetType();
            FieldInfo fieldInfo = GetEnumField(value);
            if (fieldInfo == null)
                return null;
            WordFieldsAttribute desAttr = fieldInfo.GetCustomAttributes(typeof(WordFieldsAttribute), true).Cast<WordFieldsAttribute>().FirstOrDefault();

            return desAttr == null ? fieldInfo.Name : desAttr.EnumDisplayText;
        }
    }

    /// <summary>
    /// 鉴定引擎组件描述
    /// </summary>
    public class VerificationDescription : Attribute
    {
        /// <summary>
        /// 组件显示名称
        /// </summary>
        public string Name { get; set; }

    }
}
