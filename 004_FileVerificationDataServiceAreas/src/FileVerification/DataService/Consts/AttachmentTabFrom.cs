namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Sl/DataGenerateService_Glyh.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class AttachmentTabFrom
    {
        public static class TabType
        {
            public const string 扩展证明 = "扩展证明";
        }
    }
}
