using FileVerification.Common;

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
        

    }
}
