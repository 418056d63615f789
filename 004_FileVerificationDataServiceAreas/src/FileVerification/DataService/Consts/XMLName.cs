namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by FileVerification/DataService/EvaluateDataService.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class XMLName
    {
        public const string Name = "Name";
        public const string Id = "Id";
        public const string MarkId = "MarkId";
        public const string ToLinkValue = "ToLinkValue";
        public const string Idx = "Idx";
        public const string ParentIdx = "ParentIdx";
        public const string EvaluationMethodOfItem = "EvaluationMethodOfItem";
        public const string EvaluateMethodInfo = "EvaluateMethodInfo";
        public const string Level = "Level";
        public const string Content = "Content";
        public const string PSYS = "PSYS";
        public const string PSBZ = "PSBZ";
        public const string TitleNum = "TitleNum";
        public const string PsDataSource = "PsDataSource";
        public const string FileNodeNew = "FileNodeNew";
        public const string PSFF = "PSFF";
        public const string IsEnabled = "IsEnabled";
        public const string FieldCode = "FieldCode";
        public const string ToLink = "ToLink";
        public const string Value = "Value";
    }
}
