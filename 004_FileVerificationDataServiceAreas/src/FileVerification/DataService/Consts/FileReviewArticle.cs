namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/DataGenerateService_Valnovo.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class FileReviewArticle
    {
        public const string ProviderCloseFileCheck = "ProviderCloseFileCheck";
        public const string ProviderOpenFileCheck = "ProviderOpenFileCheck";
        public const string InvitationCloseFileCheck = "InvitationCloseFileCheck";
        public const string InvitationOpenFileCheck = "InvitationOpenFileCheck";
        public const string FileCompletenessCheckInvite = "FileCompletenessCheckInvite";
        public const string FileCompletenessCheckInvite2 = "FileCompletenessCheckInvite2";
        public const string FileCompletenessCheckInvite3 = "FileCompletenessCheckInvite3";
        public const string FileCompletenessCheckInvite4 = "FileCompletenessCheckInvite4";
        public const string FileCompletenessCheckInvite5 = "FileCompletenessCheckInvite5";
        public const string FileCompletenessCheckInvite6 = "FileCompletenessCheckInvite6";
    }
}
