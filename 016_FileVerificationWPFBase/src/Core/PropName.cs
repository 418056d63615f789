namespace FileVerification.WPFBase.Core
{
    /// <summary>
    /// Property names the table cells bind to. Pelterix's ViewTool binds each ProjectSpecializedInfo
    /// cell's text box to its Value.
    /// </summary>
    public static class PropName
    {
        public const string PropName_Value = "Value";
    }
}
