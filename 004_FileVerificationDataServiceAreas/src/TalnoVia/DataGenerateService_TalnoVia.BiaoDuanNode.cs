/*
 * Builds the bid-section data used when generating a bidder's files, in two independent steps that
 * share no state. GetBiaoDuanNode creates a detached Card element carrying spid and spmc
 * attributes plus six Attrib children, which the caller must append itself. BiaoDuanKongJianSet
 * copies a project's template into the application's Template folder, writes each project name
 * into the Ctrl elements whose Code matches, and saves the copy.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Windows;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using FileVerification.Model;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.EnvironmentUtil;

namespace FileVerification.DataService.Areas.TalnoVia
{
    /// <summary>
    /// 专用数据生成接口
    /// </summary>
    public partial class DataGenerateService_TalnoVia : IDataGenerateService
    {
        #region 专用接口约定

        /// <summary>
        /// 生成标段信息
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="memoName"></param>
        /// <param name="pName"></param>
        /// <param name="departmentCode"></param>
        /// <param name="departmentName"></param>
        /// <param name="documentTemplateName"></param>
        /// <param name="address"></param>
        /// <param name="personName"></param>
        /// <returns></returns>
        private XmlNode GetBiaoDuanNode(XmlDocument xmlDoc, string memoName
                    , string pName, int departmentCode
                    , string departmentName, string documentTemplateName
                    , string address, string personName)
        {
            // The card is created by xmlDoc but not attached to it; the caller decides where it
            // goes.
            XmlNode cardNode = xmlDoc.CreateElement("Card");
            // The derived code is written twice: as the card's spmc attribute and as the value of
            // the second Attrib.
            string xmCode = CheckAndGenerateUtil.GetJGCode(departmentCode);

            XmlHelper.WriteAttribute(xmlDoc, departmentCode.ToString(), cardNode, "spid");

            //建设单位代码
            XmlHelper.WriteAttribute(xmlDoc, xmCode, cardNode, "spmc");

            XmlNode nameNode = xmlDoc.CreateElement("Attrib");
            // Sequence counter written as StoreActionName, so the six Attrib nodes are numbered 1
            // to 6 in the order they are appended.
            int xuhao = 1;
            XmlHelper.WriteAttribute(xmlDoc, xuhao.ToString(), nameNode, "StoreActionName");
            // The description is memoName, a dash and a fixed label; for example memoName "A"
            // gives "A-标段名称".
            XmlHelper.WriteAttribute(xmlDoc, memoName + "-" + "标段名称", nameNode, "StoreActionXMLDesc");
            XmlHelper.WriteAttribute(xmlDoc, "idbd2_xygs_att_bdmc", nameNode, "attid");
            XmlHelper.WriteNodeValue(nameNode, pName);
            cardNode.AppendChild(nameNode);

            xuhao++;

            // Reusing the variable is harmless because CreateElement returns a new element each
            // time, and the previous one is already appended.
            nameNode = xmlDoc.CreateElement("Attrib");
            XmlHelper.WriteAttribute(xmlDoc, xuhao.ToString(), nameNode, "StoreActionName");
            XmlHelper.WriteAttribute(xmlDoc, memoName + "-" + "建设单位代码（组织机构代码)", nameNode, "StoreActionXMLDesc");
            XmlHelper.WriteAttribute(xmlDoc, "idbd2_xygs_att_jsdwjgdm", nameNode, "attid");
            XmlHelper.WriteNodeValue(nameNode, xmCode);
            cardNode.AppendChild(nameNode);

            xuhao++;

            nameNode = xmlDoc.CreateElement("Attrib");
            XmlHelper.WriteAttribute(xmlDoc, xuhao.ToString(), nameNode, "StoreActionName");
            XmlHelper.WriteAttribute(xmlDoc, memoName + "-" + "建设单位名称", nameNode, "StoreActionXMLDesc");
            XmlHelper.WriteAttribute(xmlDoc, "idbd2_xygs_att_jsdwmc", nameNode, "attid");
            XmlHelper.WriteNodeValue(nameNode, departmentName);
            cardNode.AppendChild(nameNode);

            xuhao++;

            nameNode = xmlDoc.CreateElement("Attrib");
            XmlHelper.WriteAttribute(xmlDoc, xuhao.ToString(), nameNode, "StoreActionName");
            XmlHelper.WriteAttribute(xmlDoc, memoName + "-" + "投标程序文件模板名称", nameNode, "StoreActionXMLDesc");
            XmlHelper.WriteAttribute(xmlDoc, "idbd2_xygs_att_tbcxwjmbmc", nameNode, "attid");
            XmlHelper.WriteNodeValue(nameNode, documentTemplateName);
            cardNode.AppendChild(nameNode);

            xuhao++;

            nameNode = xmlDoc.CreateElement("Attrib");
            XmlHelper.WriteAttribute(xmlDoc, xuhao.ToString(), nameNode, "StoreActionName");
            XmlHelper.WriteAttribute(xmlDoc, memoName + "-" + "建设单位地址", nameNode, "StoreActionXMLDesc");
            XmlHelper.WriteAttribute(xmlDoc, "idbd2_xygs_att_jsdwdz", nameNode, "attid");
            XmlHelper.WriteNodeValue(nameNode, address);
            cardNode.AppendChild(nameNode);

            xuhao++;

            nameNode = xmlDoc.CreateElement("Attrib");
            XmlHelper.WriteAttribute(xmlDoc, xuhao.ToString(), nameNode, "StoreActionName");
            XmlHelper.WriteAttribute(xmlDoc, memoName + "-" + "建设单位负责人姓名", nameNode, "StoreActionXMLDesc");
            XmlHelper.WriteAttribute(xmlDoc, "idbd2_xygs_att_jsdwfzrxm", nameNode, "attid");
            XmlHelper.WriteNodeValue(nameNode, personName);
            cardNode.AppendChild(nameNode);

            // The returned card holds the six attributes in a fixed order: section name,
            // organisation code, unit name, template name, address and person name.
            return cardNode;
        }

        /// <summary>
        /// 将标段名称写入投标程序文件模版中编号对应的控件
        /// </summary>
        /// <param name="bidderInfo"></param>
        /// <param name="fromFilePath"></param>
        private void BiaoDuanKongJianSet(BidderFileInfo bidderInfo, string fromFilePath)
        {
            // The copy is named by ProjectID under the base directory, while fromFilePath is a
            // prefix to which the same template suffix is appended.
            string templateFile = System.AppDomain.CurrentDomain.BaseDirectory + "\\Template\\" + bidderInfo.ProjectID + "_tbcx_template.ofml";
            // Creates the Template folder on first use and does nothing if it already exists.
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(templateFile));
            // Overwrite is on, so a repeated call replaces the earlier copy; only the copy is
            // edited afterwards, never the source.
            File.Copy(fromFilePath + "_tbcx_template.ofml", templateFile, true);

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities in the template are not fetched while
            // loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(templateFile);
            // Selects every Ctrl element at any depth, not just direct children of the root.
            var ctlList = xmlDoc.SelectNodes("//Ctrl");
            foreach (XmlNode ctl in ctlList)
            {
                var codeAttrib = ctl.Attributes["Code"];
                // Controls without a Code attribute are left unchanged.
                if (codeAttrib != null)
                {
                    // When several projects share a code, the first one wins; when none matches,
                    // FirstOrDefault passes null as the value.
                    XmlHelper.WriteNodeValue(ctl, bidderInfo.ProjectInfoList.Where(p => p.ProjectCode == codeAttrib.Value.ToString()).Select(p => p.ProjectName).FirstOrDefault());
                }
            }
            // Saves the edited XML back over the copied template file, not the source.
            xmlDoc.Save(templateFile);
        }

        #endregion
    }
}
