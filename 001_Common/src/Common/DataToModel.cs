/*
 * Copies values into objects by reflection. CopyModel builds a new T from an XML element's
 * attributes, and CopyProperties copies public properties with the same name from one object onto
 * another. CopyModel converts each attribute string through ConvertAttributeValue. CopyProperties
 * first filters each pair with IsTypeCompatible and then converts the value through ConvertValue.
 * Properties with no matching name or no setter are skipped, not reported.
 */
using System.ComponentModel;
using System.Reflection;
using System.Xml.Linq;

namespace Common
{
    public class DataToModel
    {
        /// <summary>
        /// 复制xml节点的属性为实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="xNode"></param>
        /// <returns></returns>
        public static T CopyModel<T>(XElement xNode) where T : class, new()
        {
            // A null element throws at once. An element with no attributes yields a T holding only
            // its constructor defaults.
            if (xNode == null)
            {
                throw new ArgumentNullException("xNode");
            }
            Type t = typeof(T);
            var model = new T();
            foreach (XAttribute data in xNode.Attributes()) //遍历出xml节点的全部属性
            {
                // The attribute's local name must match a property name exactly, including case,
                // because GetProperty is called without IgnoreCase; namespace prefixes play no
                // part. Example: attribute Age="5" sets an int or int? property named Age to 5.
                PropertyInfo _property = t.GetProperty(data.Name.LocalName);
                if (_property != null && _property.CanWrite)
                    _property.SetValue(model, ConvertAttributeValue(data.Value, _property.PropertyType));
            }
            return model;
        }

        private static object ConvertAttributeValue(string value, Type propertyType)
        {
            // Nullable targets are unwrapped first, so int? is converted as int. An empty
            // attribute value is not turned into null: ChangeType("", int) throws FormatException,
            // and that exception leaves CopyModel.
            var underlyingType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            // Enum.Parse accepts either a member name or a numeric string, so both a name and "1"
            // work for an enum property.
            if (underlyingType.IsEnum)
                return Enum.Parse(underlyingType, value);
            return Convert.ChangeType(value, underlyingType);
        }

        /// <summary>
        /// 复制相同的属性到另一个对象中
        /// </summary>
        /// <param name="source">源对象</param>
        /// <param name="target">目标对象</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static void CopyProperties(object source, object target)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (target == null) throw new ArgumentNullException(nameof(target));

            Type sourceType = source.GetType();
            Type targetType = target.GetType();

            // 获取源对象和目标对象的所有公共属性
            var sourceProperties = sourceType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // Only readable public instance properties of the source's runtime type are visited.
            // The target property is looked up by the same name with exact case.
            foreach (var sourceProp in sourceProperties)
            {
                if (sourceProp.CanRead)
                {
                    var targetProp = targetType.GetProperty(sourceProp.Name, BindingFlags.Public | BindingFlags.Instance);
                    // IsTypeCompatible gates the copy, so an incompatible pair is skipped before
                    // any value is read.
                    if (targetProp != null && targetProp.CanWrite && IsTypeCompatible(sourceProp.PropertyType, targetProp.PropertyType))
                    {
                        // 类型转换和赋值
                        try
                        {
                            // Only TargetException and ArgumentException are swallowed below,
                            // which covers a bad enum name. A FormatException,
                            // InvalidCastException or OverflowException from the conversion
                            // reaches the caller and stops the remaining properties.
                            var convertedValue = ConvertValue(sourceProp.GetValue(source), sourceProp.PropertyType, targetProp.PropertyType);
                            targetProp.SetValue(target, convertedValue);
                        }
                        catch (Exception ex) when (ex is TargetException || ex is ArgumentException)
                        {
                            // 类型不匹配或赋值失败时跳过该属性
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 类型兼容性验证
        /// </summary>
        /// <param name="sourceType">类型1</param>
        /// <param name="targetType">类型2</param>
        /// <returns></returns>
        private static bool IsTypeCompatible(Type sourceType, Type targetType)
        {
            // 如果目标类型是源类型的父类或接口
            if (targetType.IsAssignableFrom(sourceType))
                return true;

            // 处理可空类型（如 Nullable<int> 和 int）
            var targetUnderlyingType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            // Both sides are unwrapped, so int? and int count as the same type in either
            // direction. For example, int? to int fails IsAssignableFrom above but passes here.
            var sourceUnderlyingType = Nullable.GetUnderlyingType(sourceType) ?? sourceType;

            if (targetUnderlyingType == sourceUnderlyingType)
                return true;

            // 枚举兼容性处理：目标是枚举时，源类型可以是字符串或整数
            if (targetUnderlyingType.IsEnum)
            {
                // For an enum target, the source must be string, int, or exactly the enum's
                // underlying type. For example, a byte-backed enum accepts byte but not long.
                return sourceUnderlyingType == typeof(string) ||
                       sourceUnderlyingType == typeof(int) ||
                       sourceUnderlyingType == targetUnderlyingType.GetEnumUnderlyingType();
            }
            // This is the mirror rule for an enum source: it may go only to string, int, or its
            // own underlying type.
            if (sourceUnderlyingType.IsEnum)
            {
                return targetUnderlyingType == typeof(string) ||
                       targetUnderlyingType == typeof(int) ||
                       targetUnderlyingType == sourceUnderlyingType.GetEnumUnderlyingType();
            }

            // 使用 TypeConverter 检查是否可以从源类型转换为目标类型
            var targetConverter = TypeDescriptor.GetConverter(targetUnderlyingType);

            // Any other pair is allowed only if the target type's TypeConverter reports it can
            // read the source type. For example, Int32Converter accepts string, so a string
            // property can feed an int property.
            return targetConverter.CanConvertFrom(sourceUnderlyingType);
        }

        /// <summary>
        /// 类型转化方法
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="sourceType">源类型</param>
        /// <param name="targetType">目标类型</param>
        /// <returns></returns>
        private static object ConvertValue(object? value, Type sourceType, Type targetType)
        {
            // A null source value is passed on as null whatever the target type.
            if (value == null) return null;

            var targetUnderlyingType = Nullable.GetUnderlyingType(targetType) ?? targetType;
            var sourceUnderlyingType = Nullable.GetUnderlyingType(sourceType) ?? sourceType;

            //类型相同直接返回
            if (targetUnderlyingType == sourceUnderlyingType)
                return value;

            // 处理枚举类型
            if (targetUnderlyingType.IsEnum)
            {
                // Strings are parsed by name or number. Other sources are boxed into the enum with
                // Enum.ToObject, so an undefined number such as 99 still yields an enum value.
                if (sourceUnderlyingType == typeof(string))
                    return Enum.Parse(targetUnderlyingType, value.ToString());
                return Enum.ToObject(targetUnderlyingType, value);
            }

            // 通用类型转换
            var converter = TypeDescriptor.GetConverter(targetUnderlyingType);
            // Example: source "12" going to an int target takes the converter path and gives 12.
            // When no converter accepts the source type, Convert.ChangeType is the last attempt.
            if (converter.CanConvertFrom(sourceUnderlyingType))
                return converter.ConvertFrom(value);

            return System.Convert.ChangeType(value, targetUnderlyingType);
        }
    }
}
