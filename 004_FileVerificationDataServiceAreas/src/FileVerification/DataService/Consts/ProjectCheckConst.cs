namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/CheckAndVerifyFileService_Valnovo.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ProjectCheckConst
    {
        public static class Instance
        {
            public const string CompanyPropertyList = "CompanyPropertyList";
        }
    }
}
