namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/DataGenerateService_Valnovo.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ProjectTableCode
    {
        public const string TechReviewTable = "TechReviewTable";

        // Table codes the view models compare ProjectTable.Code with (011 MainVmBuss_RalvaDexNormalZgys,
        // 022 MainVmBuss_Pelterix); each holds its own name, as the other regions' table codes do.
        public const string 资质审查表 = "资质审查表";
        public const string 联合体项目 = "联合体项目";
        public const string Table07AAandB = "Table07AAandB";
    }
}
