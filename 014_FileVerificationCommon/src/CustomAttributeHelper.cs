/*
 * Reads one attribute of type T from a property through reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FileVerification.Common
{
    public class CustomAttributeHelper
    {
        /// <summary>
        /// 获取实体对象中的某个属性特性
        /// </summary>
        /// <typeparam name="T">特性类型。</typeparam>
        /// <param name="propInfo">要反射的属性。</param>
        /// <returns>返回指定的特性，如果特性不存在，则返回 null。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetCustomAttribute<T>(PropertyInfo propInfo) where T : System.Attribute
        {
            // Inherited attributes are included. The first match is returned, or null when there
            // is none, and a null propInfo throws.
            return propInfo.GetCustomAttributes(typeof(T), true).Cast<T>().FirstOrDefault();
        }
    }
}
