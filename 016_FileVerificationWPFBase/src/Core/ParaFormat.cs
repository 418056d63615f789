/*
 * Holds paragraph layout settings as plain settable properties with no logic, using enum, array
 * and color types from TXTextControl and System.Drawing; nothing here checks that related values
 * agree.
 */
using TXTextControl;


namespace FileVerification.WPFBase.Core
{
public class ParaFormat
  {
    public int AbsoluteLineSpacing { get; set; }

    public int Alignment { get; set; }

    public int BottomDistance { get; set; }

    public bool KeepLinesTogether { get; set; }

    public bool KeepWithNext { get; set; }

    public int LeftIndent { get; set; }

    public int LineSpacing { get; set; }

    public bool PageBreakBefore { get; set; }

    public int RightIndent { get; set; }

    public int FrameDistance { get; set; }

    public int HangingIndent { get; set; }

    public TXTextControl.Justification Justification { get; set; }

    /// <summary>
    /// TabPositions and TabTypes are separate arrays that start as null, and nothing here keeps
    /// their lengths matched, so code pairing them by index must check both.
    /// </summary>
    public int[] TabPositions { get; set; }

    public TXTextControl.TabType[] TabTypes { get; set; }

    public int TopDistance { get; set; }

    public int FrameLineWidth { get; set; }

    public System.Drawing.Color FrameLineColor { get; set; }

    public TXTextControl.Frame Frame { get; set; }

    public int WidowOrphanLines { get; set; }

    public TXTextControl.Direction Direction { get; set; }

    public System.Drawing.Color BackColor { get; set; }

    public int FrameStyle { get; set; }

    public string FormattingStyle { get; set; }
  }
}
