namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Ralvadex/DataGenerateService_Ralvadex.5.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class SessionContext
    {
        public static class Current
        {
            public const string OrgCode = "OrgCode";
            public static class ProjectInfo
            {
                public const string FILEREPLYNO = "FILEREPLYNO";
            }
        }
    }
}
