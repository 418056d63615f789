/*
 * Static helpers for bill data. CheckFileType sorts an attachment into a type code by its file
 * extension, GetXsltStream opens an XML resource embedded in this assembly under the
 * SplitMerge.Xml namespace path, and hasParentNode tests whether an XML node lies under an
 * ancestor with a given name. The three methods are independent and share no state.
 */
using FileVerification.Model;
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using FileVerification.Common;

namespace FileVerification.Business.BillData
{
    public class CommonHelper
    {
        /// <summary>
        /// 检查附件类型
        /// </summary>
        /// <param name="suffix"></param>
        /// <returns>错误返回0    word:1   excel:2   pdf:3 img: 4</returns>
        public static int CheckFileType(string suffix)
        {
            // Matching is exact and case-sensitive and expects the suffix without its dot, so
            // "PDF" and ".pdf" both return 0; a null suffix also reaches the default case.
            switch (suffix)
            {
                case "doc":
                case "docx":
                case "rtf":
                    return 1;
                case "xls":
                case "xlsx":
                    return 2;
                case "pdf":
                    return 3;
                case "jpg":
                case "bmp":
                case "png":
                // Only the listed spellings are matched, so "gif" falls through to 0.
                case "jpeg":
                case "dds":
                    return 4;
                default:
                    return 0;

            }
        }

        /// <summary>
        /// 获取合并拆分的xml资源
        /// </summary>
        /// <param name="sourceName"></param>
        /// <returns></returns>
        public static Stream GetXsltStream(string sourceName)
        {
            // sourceName is appended to the fixed resource prefix, e.g. "a.xslt" gives
            // "FileVerification.Business.BillData.SplitMerge.Xml.a.xslt"; when no embedded
            // resource has that name, GetManifestResourceStream returns null, and the caller is
            // responsible for disposing the returned stream.
            return Assembly.GetAssembly(typeof(CommonHelper)).GetManifestResourceStream($"FileVerification.Business.BillData.SplitMerge.Xml.{sourceName}");
        }

        /// <summary>
        /// Walks up the ancestor chain one level per recursive call, comparing each ancestor's
        /// Name, prefix included, with parentNodeName; the starting node itself is never compared,
        /// and reaching a node with no parent gives false.
        /// </summary>
        public static Boolean hasParentNode(XmlNode node, string parentNodeName)
        {
            if (node.ParentNode != null)
            {
                if (node.ParentNode.Name == parentNodeName)
                {
                    return true;
                }
                else
                {
                    return hasParentNode(node.ParentNode, parentNodeName);
                }
            }
            else
            {
                return false;
            }
        }
    }
}
