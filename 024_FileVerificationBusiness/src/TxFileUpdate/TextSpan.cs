namespace FileVerification.Business.TxFileUpdate
{
    /// <summary>
    /// A text range of a Tx document, from Start to End (TxFileUpdate_RalvaDex pairs page ranges
    /// with image positions).
    /// </summary>
    internal sealed class TextSpan<TStart, TEnd>
    {
        public TextSpan(TStart start, TEnd end)
        {
            Start = start;
            End = end;
        }

        public TStart Start { get; }

        public TEnd End { get; }

        public int Width => System.Convert.ToInt32(End) - System.Convert.ToInt32(Start);
    }
}
