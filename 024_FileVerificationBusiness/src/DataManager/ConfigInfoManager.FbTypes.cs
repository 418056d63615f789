namespace FileVerification.Business.DataManager
{
    public partial class ConfigInfoManager
    {
        /// <summary>
        /// Names of the bundled bid-side template configurations (official, current and merged
        /// pre-qualification) that the view models prepare with PrepareFileTemplateFile. Nothing in
        /// the suite fixes them, so each holds its own name.
        /// </summary>
        public const string FileTemplateOfficalFbType = "FileTemplateOfficalFbType";

        public const string FileTemplateNowFbType = "FileTemplateNowFbType";

        public const string FileTemplateMergePreFbType = "FileTemplateMergePreFbType";
    }
}
