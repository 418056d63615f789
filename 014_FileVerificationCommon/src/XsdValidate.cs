/*
 * Validates an XML file against an XSD file and returns the schema errors, keyed 1, 2, 3 in the
 * order they are reported. The XML is loaded with every element moved out of its namespace, so a
 * schema that declares unqualified elements can match it. If either file fails to load, the result
 * is a single entry at key 1 instead.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.IO;
using System.Runtime.CompilerServices;

namespace FileVerification.Common
{
    /// <summary>
    /// xml验证xsd
    /// </summary>
    public class XsdValidate
    {
        /// <summary>
        /// 使用xsd验证xml文件
        /// </summary>
        /// <param name="xmlPath">解析的xml</param>
        /// <param name="xsdPath">xsd文件</param>
        /// <returns>错误列表</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<int, string[]> Validate(string xmlPath, string xsdPath)
        {
            var errList = new Dictionary<int, string[]>();
            XDocument xmlDoc;
            try
            {
                xmlDoc = LoadAndClearNs(xmlPath);
            }
            catch
            {
                // Each message is split at commas into the array, so this fixed message becomes
                // two strings; validation messages are split the same way.
                errList.Add(1, "解析初始文件错误1,文件格式非法".Split(',')); return errList;

            }
            XmlSchemaSet schemas;
            try
            {
                schemas = new XmlSchemaSet();
                schemas.Add(null, xsdPath);
            }
            catch
            {
                errList.Add(1, "解析文件错误2,文件格式非法".Split(','));
                return errList;
            }
            StringBuilder strBld = new StringBuilder();
            int idx = 1;
            // The handler shares idx and errList with the method, so each schema error takes the
            // next key; warnings are dropped.
            ValidationEventHandler eventHandler = new ValidationEventHandler(
             (object sender, ValidationEventArgs e) =>
             {
                 switch (e.Severity)
                 {
                     case XmlSeverityType.Error: errList.Add(idx, ("解析xml错误:" + e.Message).Split(',')); idx++; break;
                     case XmlSeverityType.Warning: break;
                 }
             });


            // Because a handler is supplied, errors are reported through it rather than thrown,
            // and validation continues past the first one.
            xmlDoc.Validate(schemas, eventHandler);

            return errList;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XDocument LoadAndClearNs(string xmlPath)
        {
            // Only element names are rewritten to their local names; attributes keep their names
            // and namespaces.
            XDocument xml = XDocument.Load(xmlPath);
            foreach (var element in xml.Root.DescendantsAndSelf())
            {
                element.Name = element.Name.LocalName;
            }
            return xml;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XmlSchemaSet LoadXsd(string xsdfileName)
        {
            XmlReader reader = XmlReader.Create(xsdfileName);
            XmlSchemaSet schemas = new XmlSchemaSet();
            schemas.Add(null, reader);
            return schemas;
        }


    }
}
