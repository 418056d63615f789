using System.Windows.Controls;

namespace FileVerification.WPFBase.UserControls;

/// <summary>
///     CusTextControl.xaml 的交互逻辑
/// </summary>
public partial class CusTextControl : UserControl
{
    // Fields the other parts use under these names and the main file does not declare.
    private bool OshFmCciIm; // the caret stands in a marked table bookmark
    private bool qU7axEjcxn; // KeyDown let the key through; KeyPress drops the character otherwise
    private bool M8NaweW6LM; // IsCanDeleleteField
    private bool jmxFKMw25c; // InitializeComponent has run
    private bool hRoaW2kGUq; // IsDocumentLoaded
    private int HOEFtET0jU; // LogCurrentPosition nesting count
    private int GSkFdFe5Y5; // logged scroll location, x
    private int M01F054sEj; // logged scroll location, y
    private int xNdFJk5Vr3; // logged caret text position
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
