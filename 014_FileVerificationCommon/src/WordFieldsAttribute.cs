using System;

namespace FileVerification.Common
{
    /// <summary>
    /// Applies to any target and is inherited, so base-class members marked here also take effect
    /// on derived types.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All, Inherited = true)]
    public class WordFieldsAttribute : System.Attribute
    {
        /// <summary>
        /// 枚举显示文本
        /// </summary>
        public string EnumDisplayText { get; set; }
        /// <summary>
        /// 布尔类型值False时显示文本
        /// </summary>
        public string BoolFalseDisplayText { get; set; }
        /// <summary>
        /// 布尔类型值True时显示文本
        /// </summary>
        public string BoolTrueDisplayText { get; set; }
        /// <summary>
        /// 是否使用两个字段 最多五个 第一个显示值 第二个显示是否值
        /// </summary>
        public bool IsUseTwoFields { get; set; }
    }
}
