namespace FileVerification.Common
{
    /// <summary>
    /// Technical review items of the survey pre-qualification report that the work-type switch adds or
    /// renames (011 DetailEvaluateViewModel_PelterixZgys): the item names and the document of the added
    /// item; each holds its own name.
    /// </summary>
    public static class DocReportConstant
    {
        public const string zgysSetJsnlName = "zgysSetJsnlName";
        public const string zgysKyzcName = "zgysKyzcName";
        public const string zgysKyzcNew = "zgysKyzcNew";
    }
}
