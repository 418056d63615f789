using System.Windows.Controls;

namespace FileVerification.WPFBase.UserControls;

/// <summary>
///     CusTextControl.xaml 的交互逻辑
/// </summary>
public partial class CusTextControl : UserControl
{
    // Fields the other parts use under these names and the main file does not declare.
    private bool isInTableBookmark; // the caret stands in a marked table bookmark
    private bool isKeyAccepted; // KeyDown let the key through; KeyPress drops the character otherwise
    private bool isCanDeleleteField; // backs IsCanDeleleteField
    private bool contentLoaded; // InitializeComponent has run
    private bool isDocumentLoaded; // backs IsDocumentLoaded
    private int recordCount; // LogCurrentPosition nesting count
    private int recordScrollX; // logged scroll location, x
    private int recordScrollY; // logged scroll location, y
    private int recordTextPosition; // logged caret text position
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
