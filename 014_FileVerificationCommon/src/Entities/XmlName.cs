namespace FileVerification.Common.Entities
{
  /// <summary>
  /// Fixed XML element names. Renaming one breaks files that were saved with the old name.
  /// </summary>
  public class XmlConstants
  {
    /// <summary>
    /// 招标文件根
    /// </summary>
    public const string TENDERFILE_ROOT = "招标文件信息";
  }

  /// <summary>
  /// 动态调用方法名
  /// </summary>
  public class DynamicMethodNames
  {
    /// <summary>
    /// 指标显示到引用窗体
    /// </summary>
    public const string ProjectInfoFieldSelect = "ProjectInfoFieldSelect";

    /// <summary>
    /// 指标从引用窗体取消显示
    /// </summary>
    public const string ProjectInfoFieldUnSelect = "ProjectInfoFieldUnSelect";

    /// <summary>
    /// 下拉框关联值显示到文本
    /// </summary>
    public const string SetComboxLinkValue = "SetComboxLinkValue";

    /// <summary>
    /// 关联字段显示到文本
    /// </summary>
    public const string SetLinkFieldValue = "SetLinkFieldValue";
  }
}
