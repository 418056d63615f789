/*
 * Thin wrappers over Newtonsoft.Json that turn objects into JSON text or files and back, plus
 * JSON-to-XML conversion, top-level field lookup and HTML-tag stripping. Most wrappers build a
 * fresh settings object per call that ignores unknown members and reference loops.
 * SerializeKeepDecimalFormat instead plugs in DecimalJsonConverter, declared below, which emits
 * decimals as strings so their scale survives.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.Common
{
    public class JsonHelper
    {
        #region 序列化

        /// <summary>
        /// 序列化json
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Serialize(object obj)
        {
            // ReferenceLoopHandling.Ignore skips a property whose value points back to an object
            // already being written instead of throwing. MissingMemberHandling only affects
            // reading, so it has no effect here.
            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,   //忽略不存在的字段
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,   //忽略无法序列化的属性
            };
            return JsonConvert.SerializeObject(obj, settings);
        }


        /// <summary>
        /// 序列化json
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SerializeToFile(object obj,string fileName)
        {
            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,   //忽略不存在的字段
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,   //忽略无法序列化的属性
            };

            var str = JsonConvert.SerializeObject(obj, settings);
            // Overwrites any existing file and writes UTF-8 without a byte-order mark.
            File.WriteAllText(fileName, str);

        }
        #endregion

        #region 反序列化
        /// <summary>
        /// 反序列化 给定一个json反序列化一个对象。
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Deserialize<T>(string json)
        {
            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,      //忽略不存在的字段
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,      //忽略无法序列化的属性
            };
            // Unknown JSON properties are skipped rather than causing an error.
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        /// <summary>
        /// 反序列化json字符串
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> DeserializeList<T>(string json)
        {
            var settings = new JsonSerializerSettings
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,       //忽略不存在的字段
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,       //忽略无法序列化的属性
            };
            // Expects a JSON array at the root; an object at the root throws
            // JsonSerializationException.
            return JsonConvert.DeserializeObject<List<T>>(json, settings);
        }

        /// <summary>
        /// 文件中获取对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="filePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T ConvertToObjectFromFile<T>(string filePath) where T : class
        {
            // Uses Newtonsoft's default settings rather than the per-call settings above, and
            // decodes the file as UTF-8.
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(filePath, System.Text.Encoding.UTF8));
        }

        /// <summary>
        /// 给定一个 JSON 字符串，把它反序列化为一个 System.Xml.XmlDocument，实现 XmlNode 的某个子类
        /// </summary>
        /// <param name="value"></param>
        /// <param name="deserializeRootElementName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlDocument DeserializeXmlNode(string value, string deserializeRootElementName)
        {
            // The root element name wraps the converted nodes, which lets JSON with several
            // top-level properties become one XML document.
            return JsonConvert.DeserializeXmlNode(value, deserializeRootElementName);
        }

        /// <summary>
        /// 给定一个 JSON 字符串，把它反序列化为一个 XDocument 对象，实现 XNode 的某个子类。
        /// </summary>
        /// <param name="value"></param>
        /// <param name="deserializeRootElementName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XDocument DeserializeXNode(string value, string deserializeRootElementName)
        {
            // Same conversion as DeserializeXmlNode, but it produces a LINQ to XML XDocument.
            return JsonConvert.DeserializeXNode(value, deserializeRootElementName);
        }
        #endregion

        /// <summary>
        /// 替换字符串
        /// </summary>
        /// <param name="JsonString"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceString(string JsonString)
        {
            if (JsonString == null) return JsonString;
            // Only these exact self-closed spellings are stripped, so <br> or <br/> stays in the
            // text.
            if (JsonString.Contains("<br />")) JsonString = JsonString.Replace("<br />", "");
            if (JsonString.Contains("<hr />")) JsonString = JsonString.Replace("<hr />", "");
            if (JsonString.Contains("<strong />")) JsonString = JsonString.Replace("<strong />", "");
            // The pattern is greedy and does not cross line breaks, so it removes everything from
            // the first "<img " to the last "\">" on a line. For example, a<img src="x">b<img
            // src="y">c becomes ac, and the b between the tags is lost as well.
            JsonString = Regex.Replace(JsonString, "<img .*\">", "");
            JsonString = JsonString.Trim();
            return JsonString;
        }

        /// <summary>
        /// 序列化json,保持小数位数
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SerializeKeepDecimalFormat(object obj)
        {
            // Null properties are omitted and dates are written in ISO 8601. The converter changes
            // only how decimal and decimal? values are written.
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,   //忽略没有的字段
                MissingMemberHandling = MissingMemberHandling.Ignore,   //忽略不存在的字段
                Formatting = Newtonsoft.Json.Formatting.None,   //不缩进
                DateFormatHandling = DateFormatHandling.IsoDateFormat,    //时间类型返回格式
                Converters = new List<JsonConverter>() { new DecimalJsonConverter() },  //转换类型
            };
            return JsonConvert.SerializeObject(obj, settings);
        }

        /// <summary>
        /// 获取JSON对象指定字段的内容
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetJsonFieldValue(string jsonStr, string field)
        {
            // The lookup is top-level only and case-sensitive. A missing field returns null, while
            // malformed JSON returns an empty string, so callers can tell the two apart. A nested
            // object or array comes back as its JSON text.
            try
            {
                JObject jobj = JObject.Parse(jsonStr);
                object value = jobj[field];

                return value?.ToString();
            }
            catch
            {
                return string.Empty;
            }

        }

    }

    /// <summary>
    /// Serialization-only converter: ReadJson throws, so it belongs only in settings used for
    /// writing. A decimal is written as a JSON string of its ToString() text, so 1.50m becomes
    /// "1.50" rather than 1.5, and the text uses the current culture's decimal separator.
    /// </summary>
    class DecimalJsonConverter : JsonConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(decimal) || objectType == typeof(decimal?);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            //只有字符串才有保留小数的类型
            decimal? dvalue = null;
            if (value != null)
            {
                dvalue = (value as decimal?);
                if (dvalue.HasValue)
                {
                    JToken.FromObject(dvalue.ToString()).WriteTo(writer);
                }
            }
            else
                JToken.FromObject(dvalue).WriteTo(writer);
        }
    }
}
