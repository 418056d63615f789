using System.Windows.Controls;

namespace FileVerification.WPFBase.UserControls;

/// <summary>
///     CusTextControl.xaml 的交互逻辑
/// </summary>
public partial class CusTextControl : UserControl
{
}

/// <summary>
///     文档书签范围数据
/// </summary>
public class BookmarkRange
{
    /// <summary>
    ///     开始
    /// </summary>
    public int Start { get; set; }

    /// <summary>
    ///     结束
    /// </summary>
    public int End { get; set; }
}
