/*
 * Template and configuration maintenance contract, built mostly as get and save pairs. Some
 * getters take no arguments and the rest read from an XElement. The savers matching the XElement
 * getters also take a configuration path; the template, base-select, title-style and header-footer
 * savers take only the list. The field, select and table savers accept an isAddOrUpdate flag that
 * defaults to false.
 */
using FileVerification.Model;
using System.Collections.Generic;
using System.Xml.Linq;

namespace FileVerification.IDataService
{
    public interface ITemplateService
    {
        /// <summary>
        /// 获取模版数据集
        /// </summary>
        List<TemplateInfo> GetTemplates();

        /// <summary>
        /// Single-item operations on one TemplateInfo, beside SaveTemplateInfoList, which takes the
        /// whole list.
        /// </summary>
        void AddOrUpdateTemplateInfo(TemplateInfo templateInfo);

        void DeleteTemplateInfo(TemplateInfo templateInfo);

        void SaveTemplateInfoList(IList<TemplateInfo> templateInfos);

        /// <summary>
        /// 格式基础数据
        /// </summary>
        List<SelectInfo> GetBaseSelectInfos();

        void SaveBaseSelectInfos(List<SelectInfo> selectInfos);

        /// <summary>
        /// 获取专业章节
        /// </summary>
        IList<WordTemplateConfigInfo> GetChapters(XElement xmlElement);

        /// <summary>
        /// 更新保存章节
        /// </summary>
        /// <param name="templateConfigPath">模版专业文档地址</param>
        void SaveChapter(string templateConfigPath, IList<WordTemplateConfigInfo> chapters);

        /// <summary>
        /// 获取段落字段
        /// </summary>
        IList<ValidateInfo> GetFields(XElement xmlElement);

        void SaveField(string templateConfigPath, IList<ValidateInfo> fields, bool isAddOrUpdate = false);

        /// <summary>
        /// 获取下拉框
        /// </summary>
        IList<SelectInfo> GetSelectInfos(XElement xmlElement);

        void SaveSelectInfo(string templateConfigPath, IList<SelectInfo> selects, bool isAddOrUpdate = false);
         
        /// <summary>
        /// 获取表格
        /// </summary>
        IList<ProjectTable> GetTables(XElement xmlElement);

        /// <summary>
        /// Names its path configPath, where the chapter, field and select savers call the same kind
        /// of argument templateConfigPath.
        /// </summary>
        void SaveTable(string configPath, IList<ProjectTable> tables, bool isAddOrUpdate = false);

        /// <summary>
        /// 获取附件配置
        /// </summary>
        IList<AttachmentFileInfo> GetAttachFileType(XElement xmlElement);

        List<TitleStyleInfo> GetTitleStyleList();

        void SaveAttachFileType(string configPath, IList<AttachmentFileInfo> attachmentFileTypes);

        void SaveTitleStyle(IList<TitleStyleInfo> list);

        List<HeaderFooterInfo> GetHeaderFooterList();

        void SaveHeaderFooter(IList<HeaderFooterInfo> list);
    }
}
