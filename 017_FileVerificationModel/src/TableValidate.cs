/*
 * Carries one table's validation rule as a set of text properties, each tagged with a
 * ValidateXmlAttribute that carries an XML name. Every one of them holds a string, including
 * on/off flags such as IsEnabled and IsOr. The members below them add two kinds of data. Some are
 * independent values such as ExcelSheetIndex, State and ProjectId. Others are aliases whose getter
 * and setter forward to an attributed property, so several names share one stored value. Three
 * ValidateInfo collections and a list of codes are created for each instance rather than shared.
 */
using FileVerification.Common;
using System;
using System.Collections.Generic;

namespace FileVerification.Model
{
    /// <summary>
    /// 表格校验规则
    /// </summary>
    public class TableValidate
    {
        /// <summary>
        /// 表格ID
        /// </summary>
        [ValidateXmlAttribute(Name = "id")]
        public string Id { get; set; }

        /// <summary>
        /// 表格名称
        /// </summary>
        [ValidateXmlAttribute(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// XML节点路径
        /// </summary>
        [ValidateXmlAttribute(Name = "xmlNodePath")]
        public string XmlNodePath { get; set; }

        /// <summary>
        /// XML父节点标记
        /// </summary>
        [ValidateXmlAttribute(Name = "pId")]
        public string PId { get; set; }

        /// <summary>
        /// 表格标签
        /// </summary>
        [ValidateXmlAttribute(Name = "bookMark")]
        public string BookMark { get; set; }

        /// <summary>
        /// 不同标题
        /// </summary>
        [ValidateXmlAttribute(Name = "isOr")]
        public string IsOr { get; set; }

        /// <summary>
        /// 是否需要验证标记
        /// </summary>
        [ValidateXmlAttribute(Name = "isNeedWordMark")]
        public string IsNeedWordMark { get; set; }

        /// <summary>
        /// 标记名称
        /// </summary>
        [ValidateXmlAttribute(Name = "wordMark")]
        public string WordMark { get; set; }

        /// <summary>
        /// 是否更新标题
        /// </summary>
        [ValidateXmlAttribute(Name = "isUpdateTableTitle")]
        public string IsUpdateTableTitle { get; set; }

        /// <summary>
        /// XML行名称
        /// </summary>
        [ValidateXmlAttribute(Name = "xmlRowName")]
        public string XmlRowName { get; set; }

        /// <summary>
        /// 是否加载XML属性信息
        /// </summary>
        [ValidateXmlAttribute(Name = "isAttributeInXml")]
        public string IsAttributeInXml { get; set; }

        /// <summary>
        /// XML属性名称
        /// </summary>
        [ValidateXmlAttribute(Name = "attributeNameInXml")]
        public string AttributeNameInXml { get; set; }

        /// <summary>
        /// 标签序号（根据序号获取该标记生成规则）
        /// </summary>
        [ValidateXmlAttribute(Name = "code")]
        public string Code { get; set; }
        /// <summary>
        /// 是否为有效状态
        /// </summary>
        [ValidateXmlAttribute(Name = "isEnabled")]
        public string IsEnabled { get; set; }

        // Members the region parts use that this class did not hold.
        public string TableId { get => Id; set => Id = value; }
        /// <summary>
        /// ExcelSheetIndex defaults to 0, and like every member from here on it has no XML
        /// attribute.
        /// </summary>
        public int ExcelSheetIndex { get; set; }
        /// <summary>
        /// TableIndentity and TableIdentity further down are two separate stored strings, so
        /// writing one leaves the other unchanged.
        /// </summary>
        public string TableIndentity { get; set; }
        /// <summary>
        /// TableName, CaptionName, Caption and Title all read and write Name, so setting any one of
        /// them changes the value seen through the others and through the XML-mapped name.
        /// </summary>
        public string TableName { get => Name; set => Name = value; }
        /// <summary>
        /// TableID, like TableId above, is another view of Id rather than a copy.
        /// </summary>
        public string TableID { get => Id; set => Id = value; }
        public string Area { get; set; }
        public string Bookmark { get => BookMark; set => BookMark = value; }
        public string CaptionName { get => Name; set => Name = value; }
        public string Caption { get => Name; set => Name = value; }
        /// <summary>
        /// TableCode and FieldCode both store into Code, so a table code and a field code cannot
        /// differ on one instance.
        /// </summary>
        public string TableCode { get => Code; set => Code = value; }
        public string FieldCode { get => Code; set => Code = value; }
        /// <summary>
        /// BookMarkName, Bookmark and BookmarkName all map to BookMark, while BookMarkNameBolt and
        /// BookMarkId keep their own values.
        /// </summary>
        public string BookMarkName { get => BookMark; set => BookMark = value; }
        public int State { get; set; }
        public string Title { get => Name; set => Name = value; }
        public string XmlGroup { get; set; }
        public DateTime GMT_CREATE { get; set; }
        public string ProjectId { get; set; }
        public int TableNumber { get; set; }
        public string COMPANY_CODE { get; set; }
        public string FILEREPLYNO { get; set; }
        public bool IsExtended { get; set; }
        public string DataConfigId { get; set; }
        /// <summary>
        /// Each instance creates its own empty collection, so callers can add items without a null
        /// check unless the property has been set to null.
        /// </summary>
        public ThreadSafeObservableCollection<ValidateInfo> ColumnValidateList { get; set; } = new ThreadSafeObservableCollection<ValidateInfo>();
        public string BookMarkId { get; set; }
        public string Description { get; set; }
        public string PName { get; set; }
        public string WordTypeId { get; set; }
        public string TemplateName { get; set; }
        public string IsEditAble { get; set; }
        public string SltUserRole { get; set; }
        public ThreadSafeObservableCollection<ValidateInfo> InputValidates { get; set; } = new ThreadSafeObservableCollection<ValidateInfo>();
        /// <summary>
        /// ValidateInfoCodes likewise starts as an empty list owned by this instance.
        /// </summary>
        public List<string> ValidateInfoCodes { get; set; } = new List<string>();
        public string TableIdentity { get; set; }
        public ThreadSafeObservableCollection<ValidateInfo> ValidateList { get; set; } = new ThreadSafeObservableCollection<ValidateInfo>();
        public string BookMarkNameBolt { get; set; }
        public string CompatibleId { get; set; }
        public string SubMarkName { get; set; }
        /// <summary>
        /// MarkName is an alias for WordMark, while SubMarkName is stored on its own.
        /// </summary>
        public string MarkName { get => WordMark; set => WordMark = value; }
        public string SelectorId { get; set; }
        public string BookmarkName { get => BookMark; set => BookMark = value; }
    }
}
