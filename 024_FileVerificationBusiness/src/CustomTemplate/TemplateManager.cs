/*
 * A static facade over the template data service, plus the file-level work of opening and
 * packaging bill templates. Most members pass straight through to one ITemplateService, which is
 * resolved once when the class is first used. OpenTemplateFileInfo extracts a template's .bill
 * archive from the Template folder under the application base directory into the info object's
 * BaseDir. It then loads bill_config.xml from there and refills the chapter, field, select, table
 * and attachment-type lists through the Get* wrappers. SaveProjectConfig reads the chapter tree
 * from the same bill_config.xml and writes a project config file beside it, renaming chapter
 * attributes through DocAttributeNames.
 */
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;

namespace FileVerification.Business.CustomTemplate
{
    public class TemplateManager
    {
        /// <summary>
        /// The folder that holds this assembly's file, which need not be the AppDomain base
        /// directory used by CustTemplateBaseDir.
        /// </summary>
        public static string BasePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// AppDomain.BaseDirectory normally ends with a separator, so this yields e.g.
        /// "C:\app\Template/"; .bill archives are looked up here by template name.
        /// </summary>
        public static string CustTemplateBaseDir = AppDomain.CurrentDomain.BaseDirectory + "Template/";

        /// <summary>
        /// Resolved once in the static initializer and shared by every wrapper below; if resolution
        /// throws, the type initializer fails and no member of this class can be used afterwards.
        /// </summary>
        private static IDataService.ITemplateService templateService = DataServiceIoc.GetDataService<IDataService.ITemplateService>();
        public static List<TemplateInfo> GetTemplateList()
        {
            return templateService.GetTemplates();
        }

        public static void AddOrUpdateTemplateInfo(TemplateInfo templateInfo)
        {
            templateService.AddOrUpdateTemplateInfo(templateInfo);
        }

        public static void DeleteTemplateInfo(TemplateInfo templateInfo)
        {
            templateService.DeleteTemplateInfo(templateInfo);
        }

        public static void SaveTemplateInfoList(IList<TemplateInfo> templateInfos)
        {
            templateService.SaveTemplateInfoList(templateInfos);
        }

        public static List<SelectInfo> GetBaseSelectInfos()
        {
            return templateService.GetBaseSelectInfos();
        }

        public static void SaveBaseSelectInfos(List<SelectInfo> selectInfos)
        {
            templateService.SaveBaseSelectInfos(selectInfos);
        }

        /// <summary>
        /// 获取章节信息
        /// </summary>
        /// <param name="xmlElement"></param>
        /// <returns></returns>
        public static IList<WordTemplateConfigInfo> GetChapters(XElement xmlElement)
        {
            return templateService.GetChapters(xmlElement);
        }

        /// <summary>
        /// 保存章节信息
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="chapters"></param>
        public static void SaveChapter(string configPath, IList<WordTemplateConfigInfo> chapters)
        {
            templateService.SaveChapter(configPath, chapters);
        }

        /// <summary>
        /// The Get* wrappers read from an already loaded config root element, while the matching
        /// Save* wrappers take a config file path, so callers load once and save by path.
        /// </summary>
        public static IList<ValidateInfo> GetFields(XElement xmlElement)
        {
            return templateService.GetFields(xmlElement);
        }

        public static void SaveField(string configPath, IList<ValidateInfo> fields, bool isAddOrUpdate = false)
        {
            templateService.SaveField(configPath, fields, isAddOrUpdate);
        }

        public static IList<SelectInfo> GetTemplateFileSelects(XElement xmlElement)
        {
            return templateService.GetSelectInfos(xmlElement);
        }

        public static void SaveSelectInfo(string configPath, IList<SelectInfo> selects, bool isAddOrUpdate = false)
        {
            templateService.SaveSelectInfo(configPath, selects, isAddOrUpdate);
        }


        public static IList<ProjectTable> GetTables(XElement xmlElement)
        {
            return templateService.GetTables(xmlElement);
        }


        public static void SaveTable(string configPath, IList<ProjectTable> selects, bool isAddOrUpdate = false)
        {
            templateService.SaveTable(configPath, selects, isAddOrUpdate);
        }
        //AttachFileType

        public static IList<AttachmentFileInfo> GetAttachFileType(XElement xmlElement)
        {
            return templateService.GetAttachFileType(xmlElement);
        }

        public static void SaveAttachFileType(string configPath, IList<AttachmentFileInfo> attachmentFileTypes)
        {
            templateService.SaveAttachFileType(configPath, attachmentFileTypes);

        }
        /// <summary>
        /// Builds a new TemplateFileInfo (constructed with true) and fills it; unlike the overload
        /// below, it also sets TemplateShowName and WaterMark from the root's attributes.
        /// </summary>
        public static TemplateFileInfo OpenTemplateFileInfo(string templateName)
        {
            var ret = new TemplateFileInfo(true);
            ret.TemplateName = templateName;
            // For templateName "std", this is CustTemplateBaseDir + "std.bill".
            var fileName = CustTemplateBaseDir + templateName + ".bill";
            if (!File.Exists(fileName))
            {
                // A missing archive stops here with CustomError, before anything is extracted.
                throw new CustomError("模板文件不存在");
            }
            // The archive must be extracted into BaseDir before the next line, because
            // bill_config.xml is read from the extracted files, not from the archive.
            FileVerification.Common.ZipHelper.UnZipFiles(fileName, ret.BaseDir, false, "");
            // XElement.Load throws if the archive held no bill_config.xml at its root.
            var xmlElement = XElement.Load(ret.BaseDir + @"\bill_config.xml");
            ret.TemplateShowName = XmlHelper.GetXmlAttributeValue(xmlElement, "ShowName");
            // Every list is refilled from the same root element through the wrappers above, so all
            // of them reflect one read of the config.
            ret.ChapterList.ResetList(GetChapters(xmlElement));
            ret.FieldList.ResetList(GetFields(xmlElement));
            ret.SelectInfos.ResetList(GetTemplateFileSelects(xmlElement));
            ret.TableList.ResetList(GetTables(xmlElement));
            // Like the overload below, this overload also fills AttachFileTypeList.
            ret.AttachFileTypeList.ResetList(GetAttachFileType(xmlElement));
            ret.WaterMark = XmlHelper.GetXmlAttributeValue(xmlElement, "WaterMark");
            return ret;
        }

        /// <summary>
        /// Reopens into an existing TemplateFileInfo using its TemplateName and BaseDir;
        /// TemplateShowName and WaterMark are left untouched, and the same instance is returned.
        /// </summary>
        public static TemplateFileInfo OpenTemplateFileInfo(TemplateFileInfo templateFileInfo)
        {
            var fileName = CustTemplateBaseDir + templateFileInfo.TemplateName + ".bill";
            if (!File.Exists(fileName))
            {
                throw new CustomError("模板文件不存在");
            }
            // Extracts over the existing BaseDir so that the config read next comes from the
            // archive's current contents.
            FileVerification.Common.ZipHelper.UnZipFiles(fileName, templateFileInfo.BaseDir, false, "");
            var xmlElement = XElement.Load(templateFileInfo.BaseDir + @"\bill_config.xml");
            templateFileInfo.ChapterList.ResetList(GetChapters(xmlElement));
            templateFileInfo.FieldList.ResetList(GetFields(xmlElement));
            templateFileInfo.SelectInfos.ResetList(GetTemplateFileSelects(xmlElement));
            templateFileInfo.TableList.ResetList(GetTables(xmlElement));
            // Both overloads load attachment file types.
            templateFileInfo.AttachFileTypeList.ResetList(GetAttachFileType(xmlElement));
            return templateFileInfo;
        }

        /// <summary>
        /// Writes config.xml beside the template's bill_config.xml, in the form a project created from the package
        /// reads (ConfigInfoManager.GetConfigXml): the template's name and version as root attributes, and its
        /// chapters, nested as they are, as the project's documents (TemplateInfo/Templates/doc).
        /// </summary>
        public static void SaveProjectConfig(string templateDir, string templateName, string version)
        {
            // "//WordInfo/Chapters" matches at any depth, and XPathSelectElement returns the first
            // match or null; on null, ProjectDocs yields an empty Templates element, because null
            // content is ignored by XElement.
            var chapters = XElement.Load(templateDir + @"\bill_config.xml").XPathSelectElement("//WordInfo/Chapters");
            // A null version is written as an empty string, and Save creates or overwrites
            // Consts.FILE_SRC_XML inside templateDir.
            new XElement("FileVerificationConfig",
                new XAttribute(Consts.XML_ATRRIBUTE_CONFIGNAME, templateName),
                new XAttribute(Consts.XML_ATRRIBUTE_VERSION, version ?? ""),
                new XElement("TemplateInfo", new XAttribute("name", templateName), ProjectDocs(chapters)))
                .Save(templateDir + @"\" + Consts.FILE_SRC_XML);
        }

        /// <summary>Chapter attributes that a project's document (WordTemplateConfigInfo.FormXElment) reads under another name.</summary>
        private static readonly Dictionary<string, string> DocAttributeNames = new Dictionary<string, string>
        {
            { "Idx", "idx" }, { "ParentIdx", "parentIdx" }, { "Name", "name" }, { "BookMark", "bookmark" },
            { "DocumentUrl", "documenturl" }, { "IsWordCanEdit", "isWordCanEdit" }, { "ContainwordFieldName", "containwordfieldName" },
        };

        /// <summary>Each Chapter under chapters as a doc (marked by its bookmark), its Chapters as the doc's Templates.</summary>
        private static XElement ProjectDocs(XElement chapters) => new XElement("Templates",
            chapters?.Elements("Chapter").Select(c => new XElement("doc",
                new XAttribute("markName", (string)c.Attribute("BookMark") ?? ""),
                c.Attributes().Select(a => new XAttribute(DocAttributeNames.TryGetValue(a.Name.LocalName, out var name) ? name : a.Name.LocalName, a.Value)),
                ProjectDocs(c.Element("Chapters")))));

        /// <summary>
        /// Title styles and header/footer settings are read and saved through the same shared
        /// service instance.
        /// </summary>
        public static List<TitleStyleInfo> GetTitleStyleList()
        {
            return templateService.GetTitleStyleList();
        }
        public static List<HeaderFooterInfo> GetHeaderFooterList()
        {
            return templateService.GetHeaderFooterList();
        }

        public static void SaveTitleStyle(IList<TitleStyleInfo> list)
        {
            templateService.SaveTitleStyle(list);
        }
        public static void SaveHeaderFooter(IList<HeaderFooterInfo> list)
        {
            templateService.SaveHeaderFooter(list);
        }
    }
}
