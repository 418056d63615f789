using System;

namespace FileVerification.Common
{
    /// <summary>
    /// 表格column与实体属性的映射关系，列映射实体属性
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Property,
Inherited = true)]
    public class ColumnMappingAttribute : System.Attribute
    {
        /// <summary>
        /// 表格XML列名
        /// </summary>
        public string XmlAttributeName { get; set; }
        /// <summary>
        /// 表格显示列名
        /// </summary>
        public string ColumnName { get; set; }
        /// <summary>
        /// 输入框最大输入长度
        /// </summary>
        public int TextMaxLength { get; set; }
        /// <summary>
        /// 输入框框大小
        /// </summary>
        public double ElementWidth { get; set; }
        /// <summary>
        /// xml路径
        /// </summary>
        public string XmlNodePath { get; set; }
        /// <summary>
        /// 是否隐藏显示
        /// </summary>
        public bool IsHide { get; set; }
        /// <summary>
        /// 是否为只读显示
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// 是否不保存的数据
        /// </summary>
        public bool IsNotInXml { get; set; }
        /// <summary>
        /// 值单位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 是否为日期时间
        /// </summary>
        public bool IsDateTime { get; set; }
        /// <summary>
        /// 是否为多行文本
        /// </summary>
        public bool IsMultiLine { get; set; }
        /// <summary>
        /// 是否使用属性描述做为源数据
        /// </summary>
        public bool IsUseEnumDesc { get; set; }
        /// <summary>
        /// 附加元素名称
        /// </summary>
        public string AddAdditionalElement { get; set; }
        /// <summary>
        /// 触发命令名称
        /// </summary>
        public string CommandName { get; set; }
        /// <summary>
        /// 是否为空
        /// </summary>
        public bool IsRequired { get; set; }
        /// <summary>
        /// 是否数字
        /// </summary>
        public bool IsDecimal { get; set; }
        /// <summary>
        /// 日期类型
        /// </summary>
        public int DateTimeType { get; set; }
        /// <summary>
        /// 输入验证方式
        /// </summary>
        public string InputValid { get; set; }
        /// <summary>
        /// 设置可用模式
        /// </summary>
        public string SetEnabled { get; set; }
        /// <summary>
        /// 是否为表格节点
        /// </summary>
        public bool IsNode { get; set; }
        /// <summary>
        /// 启用绑定数据
        /// </summary>
        public string EnableBindingName { get; set; }
        /// <summary>
        /// 布尔型值为真时对应的数据
        /// </summary>
        public string BooleanTrueDisplay { get; set; }
        /// <summary>
        /// 布尔型值为假时对应的数据
        /// </summary>
        public string BooleanFalseDisplay { get; set; }
        /// <summary>
        /// 在数据表格中换行显示元素
        /// </summary>
        public bool IsWarp { get; set; }
        /// <summary>
        /// 元素高度
        /// </summary>
        public double ElementHeight { get; set; }
        /// <summary>
        /// 显示的版本区间段
        ///例如：在版本4.1到5之间显示，格式为： “ >=4.1&lt; 5”
        /// </summary>
        public string VersionInterval { get; set; }
        /// <summary>
        /// 当版本为2时都不需创建的节点
        /// </summary>
        public bool IsNotCreateForVersionTwo { get; set; }
    }
}
