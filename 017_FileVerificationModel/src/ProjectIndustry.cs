/*
 * Builds the module tree from an XML file: GetProjectConfigFormFile walks the top-level
 * ProjectIndustry elements and turns each into a ProjectIndustry that holds either its
 * ProjectConfig modules directly or a list of child industries that hold them. The constructor
 * creates both lists, so the loader can add to them without null checks. Attribute text passes
 * through XmlHelper and the ToInt, ToBool and ToDecimal conversions before it lands on the models.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileVerification.Common;
using System.Xml.Linq;

namespace FileVerification.Model
{
    /// <summary>
    /// 配置文件配置的一套行业包和模块对象
    /// </summary>
    public class ProjectIndustry
    {
        /// <summary>
        /// 行业包/模块Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 行业包/模块名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 行业包/模块显示名称
        /// </summary>
        public string ShowName { get; set; }

        /// <summary>
        /// 行业包/模块界面子项显示的大小
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 当前行业包的子项行业包
        /// </summary>
        public List<ProjectIndustry> Childs { get; set; }


        /// <summary>
        /// 是否为定制模板
        /// </summary>
        public bool IsCustomTemplate { get; set; }

        /// <summary>
        /// 当前行业包配置的模块
        /// </summary>
        public List<ProjectConfig> ProjectConfigs { get; set; }

        /// <summary>
        /// 从配置文件读取当前行业模块配置
        /// </summary>
        /// <returns></returns>
        public static List<ProjectIndustry> GetProjectConfigFormFile(string path)
        {
            // A missing file yields this empty list rather than an exception, so callers cannot
            // tell a missing file from a file with no industries.
            var result = new List<ProjectIndustry>();

            if (File.Exists(path))
            {
                // XElement.Load parses the whole file and does not catch a malformed-XML exception
                // here. Only direct children of the root named ProjectIndustry are read, and the
                // root's own name is not checked.
                var xmlDoc = XElement.Load(path);
                var projIndustrys = xmlDoc.Elements("ProjectIndustry");

                foreach (var iProjectIndustry in projIndustrys)
                {
                    var industryModel = new ProjectIndustry();
                    industryModel.Id = XmlHelper.GetXmlAttributeValue(iProjectIndustry, "Id");
                    industryModel.Name = XmlHelper.GetXmlAttributeValue(iProjectIndustry, "Name");
                    industryModel.ShowName = XmlHelper.GetXmlAttributeValue(iProjectIndustry, "ShowName");
                    industryModel.Height = XmlHelper.GetXmlAttributeValue(iProjectIndustry, "Height").ToInt(20);
                    industryModel.IsCustomTemplate = XmlHelper.GetXmlAttributeValue(iProjectIndustry, "IsCustomTemplate").ToBool();

                    // ToList materializes the nested industries so that the count can pick the
                    // branch and the same list can be walked again below.
                    var childIndustrys = iProjectIndustry.Elements("ProjectIndustry").ToList();
                    // Either/or: an industry with even one nested ProjectIndustry takes the else
                    // branch, and any ProjectConfig elements placed beside those children are not
                    // read.
                    if (childIndustrys.Count == 0)
                    {
                        foreach (var iProjConfig in iProjectIndustry.Elements("ProjectConfig"))
                        {
                            // Each assignment below raises PropertyChanged, but nothing has
                            // subscribed to this new object yet.
                            var configModel = new ProjectConfig();
                            configModel.Id = XmlHelper.GetXmlAttributeValue(iProjConfig, "Id");
                            configModel.Name = XmlHelper.GetXmlAttributeValue(iProjConfig, "Name");
                            configModel.ConfigPath = XmlHelper.GetXmlAttributeValue(iProjConfig, "ConfigPath");
                            configModel.TemplateFileName = XmlHelper.GetXmlAttributeValue(iProjConfig, "TemplateFileName");
                            configModel.ConfigTypeName = XmlHelper.GetXmlAttributeValue(iProjConfig, "ConfigTypeName");
                            configModel.ShowName = XmlHelper.GetXmlAttributeValue(iProjConfig, "ShowName");
                            configModel.Height = XmlHelper.GetXmlAttributeValue(iProjConfig, "Height").ToInt(20);
                            configModel.ModuleIntroduction = XmlHelper.GetXmlAttributeValue(iProjConfig, "ModuleIntroduction");
                            //新增工具版本号辨别1.3
                            configModel.ToolVersion = XmlHelper.GetXmlAttributeValue(iProjConfig, "ToolVersion").ToDecimal();
                            //新增系统环境1.3
                            configModel.IndustryName = XmlHelper.GetXmlAttributeValue(iProjConfig, "IndustryName");
                            // IsSelected and IsCusTemplate are not read from the file, so every
                            // loaded module starts with both at false.
                            configModel.IsCustEditTemplate = XmlHelper.GetXmlAttributeValue(iProjConfig, "IsCustEditTemplate").ToBool();

                            // ProjectConfigs was created by the constructor, so Add needs no null
                            // check.
                            industryModel.ProjectConfigs.Add(configModel);
                        }
                    }
                    else
                    {
                        // Only one nesting level is read: ProjectIndustry elements inside a child
                        // are ignored, so deeper trees in the file are dropped without notice.
                        foreach (var iChilds in childIndustrys)
                        {
                            var childModel = new ProjectIndustry();
                            childModel.Id = XmlHelper.GetXmlAttributeValue(iChilds, "Id");
                            childModel.Name = XmlHelper.GetXmlAttributeValue(iChilds, "Name");
                            childModel.ShowName = XmlHelper.GetXmlAttributeValue(iChilds, "ShowName");
                            childModel.Height = XmlHelper.GetXmlAttributeValue(iChilds, "Height").ToInt(20);
                            childModel.IsCustomTemplate = XmlHelper.GetXmlAttributeValue(iChilds, "IsCustomTemplate").ToBool();

                            // The child is attached before its modules are filled, and both
                            // children and modules keep document order.
                            industryModel.Childs.Add(childModel);

                            // This block reads the same attributes as the direct-module branch
                            // above, so a new module attribute must be added in both places, or
                            // modules under child industries will miss it.
                            foreach (var iconfig in iChilds.Elements("ProjectConfig"))
                            {
                                var configModel = new ProjectConfig();
                                configModel.Id = XmlHelper.GetXmlAttributeValue(iconfig, "Id");
                                configModel.Name = XmlHelper.GetXmlAttributeValue(iconfig, "Name");
                                configModel.ConfigPath = XmlHelper.GetXmlAttributeValue(iconfig, "ConfigPath");
                                configModel.TemplateFileName = XmlHelper.GetXmlAttributeValue(iconfig, "TemplateFileName");
                                configModel.ConfigTypeName = XmlHelper.GetXmlAttributeValue(iconfig, "ConfigTypeName");
                                configModel.ShowName = XmlHelper.GetXmlAttributeValue(iconfig, "ShowName");
                                configModel.Height = XmlHelper.GetXmlAttributeValue(iconfig, "Height").ToInt(20);
                                configModel.ModuleIntroduction = XmlHelper.GetXmlAttributeValue(iconfig, "ModuleIntroduction");
                                //新增工具版本号辨别1.3
                                configModel.ToolVersion = XmlHelper.GetXmlAttributeValue(iconfig, "ToolVersion").ToDecimal();
                                //新增系统环境1.3
                                configModel.IndustryName = XmlHelper.GetXmlAttributeValue(iconfig, "IndustryName");
                                configModel.IsCustEditTemplate = XmlHelper.GetXmlAttributeValue(iconfig, "IsCustEditTemplate").ToBool();
                                childModel.ProjectConfigs.Add(configModel);
                            }
                        }
                    }

                    // The industry is added even when it has no modules or children, so empty
                    // industries still appear in the result.
                    result.Add(industryModel);
                }
            }

            return result;
        }

        /// <summary>
        /// Creating both lists here is what lets the loader call Add directly; a caller that later
        /// assigns null to either property would break that.
        /// </summary>
        public ProjectIndustry()
        {
            this.Childs = new List<ProjectIndustry>();
            this.ProjectConfigs = new List<ProjectConfig>();
        }
    }
}
