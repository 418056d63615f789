/*
 * Wraps JavaScriptSerializer for dictionaries and arbitrary objects. The dictionary methods map an
 * empty dictionary to "" and an empty string back to an empty dictionary. They rethrow failures as
 * a plain Exception. The object methods never throw: they return default(T) or "" on bad input or
 * errors.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System;

namespace JsonHelpers
{
    /// <summary>
    /// Json序列化与反序列化类
    /// 包含通用相关方法集合
    /// </summary>
    internal static class JsonHelper
    {
        /// <summary>
        /// 序列化字典数据
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string SerializeDictionary<TKey, TValue>(Dictionary<TKey, TValue> value)
        {
            // An empty dictionary yields "" rather than "{}". DeserializeDictionary maps "" back
            // to an empty dictionary, so the round trip still holds.
            if (value.Count == 0) return "";
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                return serializer.Serialize(value);
            }
            catch (Exception ex)
            {
                // Only the message is carried over; the original exception type and stack trace
                // are not kept.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 反序列化字典数据
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="String"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TValue> DeserializeDictionary<TKey, TValue>(string String)
        {
            // Null or "" gives a new empty dictionary instead of calling the serializer.
            if (string.IsNullOrEmpty(String)) return new Dictionary<TKey, TValue>();
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                return serializer.Deserialize<Dictionary<TKey, TValue>>(String);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 反序列化实体
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="String"></param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string String)
        {
            // Returned for null or empty text or on any parse error. It is null for reference
            // types and the zero value for value types.
            T model = default(T);
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                if (!string.IsNullOrEmpty(String)) return serializer.Deserialize<T>(String);
            }
            catch
            {
            }
            return model;
        }

        /// <summary>
        /// 实体序列化
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string SerializeObject(object value)
        {
            try
            {
                JavaScriptSerializer ob = new JavaScriptSerializer();
                // A null value skips serialization and falls through to "", not the JSON text
                // "null".
                if (value != null) return ob.Serialize(value);
            }
            catch
            {

            }
            return "";
        }
    }
}
