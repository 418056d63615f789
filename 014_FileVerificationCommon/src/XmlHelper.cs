/*
 * Builds, reads and updates XML through both the XmlDocument and the XElement APIs, and converts
 * between XML text, XElement trees and objects. MakeXPath finds or creates each segment of a slash
 * path. WriteNode relies on it, then attaches a newly built root to an empty document before
 * setting text. The other helpers stand alone: the attribute and child-value getters return an
 * empty string or null when the element, node or name is missing, XmlSerializer round-trips whole
 * objects, and XElementConvert fills properties by reflection from attributes or child elements.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Net;
using System.Text.RegularExpressions;

namespace FileVerification.Common
{
    /// <summary>
    /// XML类，用于处理XML
    /// </summary>
    public static class XmlHelper
    {

        /// <summary>
        /// 检查是否存在指定的节点，若不存在，则创建
        /// </summary>
        /// <param name="doc">XML文档</param>
        /// <param name="parent">父节点，可设为NULL</param>
        /// <param name="xpath">节点的Xpath地址</param>
        /// <returns>指定的节点</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode MakeXPath(XmlDocument doc, XmlNode parent, string xpath)
        {
            // Null, empty or blank paths end the recursion; the last segment's recursive call
            // arrives here with an empty path and returns the node it created or found.
            if (string.IsNullOrWhiteSpace(xpath))
            {
                return parent;
            }
            string[] paths = xpath.Trim('/').Split('/');
            string name = paths.First();
            // A path made only of slashes, such as "/", trims to a single empty segment, and the
            // given parent is returned unchanged.
            if (string.IsNullOrEmpty(name))
            {
                return parent;
            }
            XmlNode cxml;
            if (parent == null)
            {
                // With no parent, the first segment is evaluated as an XPath from the document
                // node, so it can only match the document element by name.
                cxml = doc.SelectSingleNode(name);
                if (cxml != null)
                {
                    parent = cxml;
                }
                else
                {
                    // The new element is created by the document but inserted nowhere; WriteNode
                    // is what later attaches such an element as the document root.
                    cxml = parent = doc.CreateElement(name);
                }
                if (paths.Length == 1)
                {
                    return parent;
                }
            }
            else
            {
                // Each segment is a relative XPath, so only the first matching child is reused;
                // when several siblings share the name, later ones are never reached.
                cxml = parent.SelectSingleNode(name);
                if (cxml == null)
                {
                    // AppendChild returns the appended node, so cxml is the new child and the next
                    // segment is created beneath it.
                    cxml = parent.AppendChild(doc.CreateElement(name));
                }
            }
            // For a root-level call this recurses with the found or created root element, so the
            // remaining segments are created beneath it; "a/b/c" under a parent likewise creates
            // any missing a, b and c in turn.
            string xp = string.Join("/", paths.Skip(1).ToArray());
            return MakeXPath(doc, cxml, xp);
        }

        /// <summary>
        /// 写入节点属性内容
        /// </summary>
        /// <param name="xml">XML文档</param>
        /// <param name="content">值</param>
        /// <param name="xmlNode">节点对象</param>
        /// <param name="attrName">属性名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteAttribute(XmlDocument xml, string content, XmlNode xmlNode, string attrName)
        {
            // Attributes are looked up by qualified name; a missing one is created and appended,
            // an existing one is overwritten, so repeated calls never add a second copy.
            XmlAttribute attr = xmlNode.Attributes[attrName];
            if (attr == null)
            {
                attr = xml.CreateAttribute(attrName);
                attr.Value = content;
                xmlNode.Attributes.Append(attr);
            }
            else
            {
                attr.Value = content;
            }
        }

        /// <summary>
        /// 写入XML节点内容
        /// </summary>
        /// <param name="xml">XML文档</param>
        /// <param name="content">值</param>
        /// <param name="nodeName">节点名(X Path)</param>
        /// <param name="parentNode">父节点，是否创建新节点</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteNode(XmlDocument xml, string content, XmlNode parentNode, string nodeName)
        {
            // Example: on a document with no root, WriteNode(doc, "5", null, "cfg/count") has
            // MakeXPath build cfg with a count child and return count, both still detached.
            XmlNode xmlNode = MakeXPath(xml, parentNode, nodeName);
            // Only while the document is still empty is the detached chain attached: the loop
            // climbs from the returned node to its topmost ancestor, cfg in the example, and makes
            // that the document element.
            if (parentNode == null && xmlNode != null && xml.DocumentElement == null)
            {
                XmlNode root = xmlNode;
                while (root.ParentNode != null)
                    root = root.ParentNode;
                xml.AppendChild(root);
            }

            if (xmlNode != null)
            {
                // A null or empty value turns the element into a self-closing tag, which also
                // removes its existing children; otherwise InnerText replaces all children with a
                // single text node.
                if (string.IsNullOrEmpty(content))
                    ((XmlElement)xmlNode).IsEmpty = true;
                else
                    xmlNode.InnerText = content;
            }
        }

        /// <summary>
        /// 获取指定节点内容
        /// </summary>
        /// <param name="node">父节点对象</param>
        /// <param name="childNodeName">子节点的名称</param>
        /// <returns>子节点值</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNodeValue(XmlNode node, string childNodeName)
        {
            // childNodeName is an XPath relative to node, so paths like "a/b" work; InnerText
            // joins the text of all descendants, and a missing node yields an empty string, the
            // same as an empty one.
            XmlNode result = node.SelectSingleNode(childNodeName);
            if (result != null)
            {
                return result.InnerText;
            }

            return "";
        }

        /// <summary>
        /// 节点赋值
        /// </summary>
        /// <param name="node">节点对象</param>
        /// <param name="value">值</param>
        /// <returns>空字符串</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string WriteNodeValue(this XmlNode node, string value)
        {
            // Same empty-versus-text rule as WriteNode, applied to a node already located; a null
            // node is ignored, and the return value is always an empty string.
            if (node != null)
            {
                if (string.IsNullOrEmpty(value))
                    ((XmlElement)node).IsEmpty = true;
                else
                    node.InnerText = value;
            }

            return "";
        }

        /// <summary>
        /// 序列化Xml
        /// </summary>
        /// <typeparam name="T">对象实际的类型</typeparam>
        /// <param name="obj">序列化对象</param>
        /// <returns>序列化后的字符串</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Serialize<T>(T obj)
        {
            // Writing to a StringWriter makes the XML declaration report utf-16, because that is
            // the writer's encoding.
            using (StringWriter writer = new StringWriter())
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, obj);
                return writer.ToString();
            }
        }

        /// <summary>
        /// 反序列化Xml
        /// </summary>
        /// <typeparam name="T">对象实际的类型</typeparam>
        /// <param name="obj">序列化的字符串对象</param>
        /// <returns>反序列化后的对象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Deserialize<T>(string obj)
        {
            using (StringReader reader = new StringReader(obj))
            {
                // The serializer is built from T on each call; the string must hold XML whose root
                // matches what T maps to, or Deserialize throws InvalidOperationException.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                return (T)xmlSerializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// 检查字符串是否包含xml特殊字母并替换
        /// </summary>
        /// <param name="str">需要检测的字符</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FormartXmlSpecString(this string str)
        {
            // Markup characters such as <, > and & are first escaped as entities, then control
            // characters not allowed in XML 1.0 are deleted while tab, line feed and carriage
            // return are kept; for example "a<b" followed by U+0001 becomes "a&lt;b".
            return Regex.Replace(WebUtility.HtmlEncode(str), @"[\x00-\x08\x0B\x0C\x0E-\x1F]", "");
        }

        /// <summary>
        /// 按名称查询xml节点属性值
        /// </summary>
        /// <param name="ele">XML元素对象</param>
        /// <param name="attributeName">属性名称</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetXmlAttributeValue(this XElement ele, string attributeName)
        {
            // The name is taken as an XName with no namespace and matched case-sensitively; a null
            // element, one with no attributes or one lacking the name all give an empty string.
            if (ele == null || !ele.HasAttributes)
                return "";
            XAttribute attribute = ele.Attribute(attributeName);
            if (attribute == null)
                return "";
            return attribute.Value;
        }

        /// <summary>
        /// 按名称(忽略大小写)查询xml节点属性值
        /// </summary>
        /// <param name="ele">XML元素对象</param>
        /// <param name="attributeName">属性名称</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XAttribute GetXmlAttributeIgnoreCase(this XElement ele, string attributeName)
        {
            if (ele == null || !ele.HasAttributes)
                return null;
            var elementsAttributes = ele.Attributes();
            foreach (var elementsAttribute in elementsAttributes)
            {
                // Name.ToString() includes the namespace in braces when there is one, so a
                // namespaced attribute matches only a name written that way; both sides are
                // lower-cased, so "ID" matches "id", and the first match in document order wins.
                if (elementsAttribute.Name.ToString().ToLower() == attributeName.ToLower())
                {
                    return elementsAttribute;
                }
            }
            return null;
        }

        /// <summary>
        /// 按名称查询xml子节点值
        /// </summary>
        /// <param name="ele">XML元素对象</param>
        /// <param name="eleName">子节点名称</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetElementValue(this XElement ele, string eleName)
        {
            // Only the first direct child with that unqualified name is read, and its Value
            // concatenates all of its descendant text.
            if (ele == null || !ele.HasElements)
                return "";
            XElement element = ele.Element(eleName);
            if (element == null)
                return "";
            return element.Value;
        }

        /// <summary>
        /// 按名称查询xml节点属性值
        /// </summary>
        /// <param name="node">XML元素对象</param>
        /// <param name="attributeName">属性名称</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetXmlAttributeValue(this XmlNode node, string attributeName)
        {
            // A node with no attributes, or without the named one, yields an empty string, the
            // same result as an attribute that is present with an empty value.
            if (node == null || node.Attributes.Count == 0)
                return "";
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute == null)
                return "";
            return attribute.Value;
        }

        /// <summary>
        /// 按名称更新xml节点属性值
        /// </summary>
        /// <param name="node">XML元素对象</param>
        /// <param name="attributeName">属性名称</param>
        /// <param name="value">属性值</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAttributeValue(this XmlNode node, string attributeName, string value)
        {
            // Only an attribute that already exists is changed; when it is missing, or the node
            // has none, the call does nothing, whereas WriteAttribute and CreateAttribute add it.
            if (node == null || node.Attributes.Count == 0)
                return;
            XmlAttribute attribute = node.Attributes[attributeName];
            if (attribute == null)
                return;
            attribute.Value = value;
        }

        /// <summary>
        /// xElement赋值实体类
        /// </summary>
        /// <typeparam name="T">对象实际的类型</typeparam>
        /// <param name="t">要赋值的对象</param>
        /// <param name="xElement">XML元素对象</param>
        /// <returns>赋值后的对象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T XElementConvert<T>(T t, XElement xElement)
        {
            // A null object is returned as is; otherwise every writable public property not marked
            // XmlIgnore is filled from xElement, and the same instance is returned.
            if (t != null)
            {
                var properties = t.GetType().GetProperties();
                if (properties != null && properties.Length > 0)
                {
                    foreach (var propertyInfo in properties.Where(x => x.CanWrite).ToList())
                    {
                        if (propertyInfo.CustomAttributes.Any(x => x.AttributeType == typeof(XmlIgnoreAttribute)))
                            continue;
                        // A property with ValidateXmlAttribute reads the attribute named by its
                        // Name; if xElement lacks that attribute, the property falls back to a
                        // child element named after the property itself.
                        var validateXmlAttribute = Attribute.GetCustomAttribute(propertyInfo, typeof(ValidateXmlAttribute)) as ValidateXmlAttribute;
                        if (validateXmlAttribute != null && xElement.Attribute(validateXmlAttribute.Name) != null)
                        {
                            //bool
                            if (propertyInfo.PropertyType == typeof(bool))
                            {
                                // Recognised value types are converted before assignment;
                                // Convert.ToInt32 and Convert.ToDecimal use the current culture
                                // and throw on empty or non-numeric text, so "12" sets 12 while ""
                                // ends the whole conversion with an exception.
                                propertyInfo.SetValue(t, Helper.ToBool(xElement.Attribute(validateXmlAttribute.Name).Value));
                                continue;
                            }
                            if (propertyInfo.PropertyType == typeof(int))
                            {
                                propertyInfo.SetValue(t, Convert.ToInt32(xElement.Attribute(validateXmlAttribute.Name).Value));
                                continue;
                            }
                            if (propertyInfo.PropertyType == typeof(decimal))
                            {
                                propertyInfo.SetValue(t, Convert.ToDecimal(xElement.Attribute(validateXmlAttribute.Name).Value));
                                continue;
                            }
                            if (propertyInfo.PropertyType == typeof(decimal?))
                            {
                                // For decimal? an empty attribute leaves the property untouched;
                                // the else below pairs only with this check, so every other
                                // property type, string included, is handed the raw attribute
                                // string.
                                if (xElement.Attribute(validateXmlAttribute.Name).Value.Length > 0)
                                {
                                    propertyInfo.SetValue(t, Convert.ToDecimal(xElement.Attribute(validateXmlAttribute.Name).Value));
                                    continue;
                                }
                            }
                            else
                            {
                                propertyInfo.SetValue(t, xElement.Attribute(validateXmlAttribute.Name).Value);
                            }
                        }
                        else if (xElement.Element(propertyInfo.Name) != null)
                        {
                            //bool
                            if (propertyInfo.PropertyType == typeof(bool))
                            {
                                // This child-element branch handles only bool, int, decimal,
                                // decimal? and string; properties of any other type are left
                                // unchanged, as is a decimal? whose element text is empty.
                                propertyInfo.SetValue(t, Helper.ToBool(GetElementValue(xElement, propertyInfo.Name)));
                                continue;
                            }
                            if (propertyInfo.PropertyType == typeof(int))
                            {
                                propertyInfo.SetValue(t, Convert.ToInt32(GetElementValue(xElement, propertyInfo.Name)));
                                continue;
                            }
                            if (propertyInfo.PropertyType == typeof(decimal))
                            {
                                propertyInfo.SetValue(t, Convert.ToDecimal(GetElementValue(xElement, propertyInfo.Name)));
                                continue;
                            }
                            if (propertyInfo.PropertyType == typeof(decimal?))
                            {
                                if (GetElementValue(xElement, propertyInfo.Name)?.Length > 0)
                                {
                                    propertyInfo.SetValue(t, Convert.ToDecimal(GetElementValue(xElement, propertyInfo.Name)));
                                    continue;
                                }
                            }
                            if (propertyInfo.PropertyType == typeof(string))
                            {
                                propertyInfo.SetValue(t, GetElementValue(xElement, propertyInfo.Name));
                                continue;
                            }
                        }
                    }
                }
            }
            return t;
        }

        /// <summary>
        /// 添加或替换XML节点属性
        /// </summary>
        /// <param name="node">节点对象</param>
        /// <param name="attributeName">属性名称</param>
        /// <param name="value">属性值</param>
        /// <returns>添加的属性</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlAttribute CreateAttribute(this XmlNode node, string attributeName, string value)
        {
            // The attribute is created by the node's own document, and SetNamedItem replaces any
            // attribute with the same name, so the returned attribute is the one now on the node.
            XmlDocument doc = node.OwnerDocument;
            XmlAttribute attr = doc.CreateAttribute(attributeName);
            attr.Value = value;

            node.Attributes.SetNamedItem(attr);
            return attr;
        }

        /// <summary>
        /// XElement TO XmlNode
        /// </summary>
        /// <param name="element">XElement</param>
        /// <returns>XmlNode</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlNode GetXmlNode(this XElement element)
        {
            // The reader streams the element into a new XmlDocument, so the result is that
            // document node holding a copy; edits to it do not change the XElement.
            using (XmlReader xmlReader = element.CreateReader())
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(xmlReader);
                return xmlDocument;
            }

        }

        /// <summary>
        /// 验证XML文档
        /// </summary>
        /// <param name="filePath">XML文档路径</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsXmlFile(string filePath)
        {
            try
            {
                // A true result only means the file could be opened and parsed as well-formed XML;
                // any exception, including a missing file or an access error, gives false.
                var doc = XDocument.Load(filePath);//转换XDocument文档类型
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 配置文件中评标信息节点名
        /// </summary>
        public const string XmlCfg_TEvaluateInfo = "TEvaluateInfo";

        /// <summary>
        /// 配置文件中的节点/属性名
        /// </summary>
        public static class XmlNodeName
        {
            public const string compCode = "compCode";
        }

        /// <summary>
        /// 节点特性值与对象的 Code 是否相同（区域版本按 fj_code 等特性找项目字段）
        /// </summary>
        public static bool CompareByAttrib(XmlAttribute attrib, object item)
        {
            if (attrib == null || item == null)
            {
                return false;
            }
            // The object's public Code property is read by reflection; if it does not exist or is
            // not a string, code is null and no attribute value matches. Matching is ordinal and
            // case-sensitive, so "A01" does not equal "a01".
            var code = item.GetType().GetProperty("Code")?.GetValue(item, null) as string;
            return string.Equals(attrib.Value, code, StringComparison.Ordinal);
        }
    }
}
