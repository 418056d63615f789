namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl
{
    /// <summary>
    /// Template versions and attachment kinds the Sl check of the bid file compares against.
    /// No other file fixes these values, so each is the member's own name.
    /// </summary>
    public static class Env
    {
        /// <summary>
        /// Base new template version: templates at or above it need .NET Framework 4.6.2.
        /// </summary>
        public const string BASE_NEW_TEMPLAE_VERSOIN = "BASE_NEW_TEMPLAE_VERSOIN";

        /// <summary>
        /// Above this template db version the check compares the track-record choice with the ticked rows.
        /// </summary>
        public const string NEW_WZSF_VERSION = "NEW_WZSF_VERSION";

        /// <summary>
        /// Attachment kinds: police certificate scan, business licence scan, construction business licence.
        /// </summary>
        public const string saomiaogongan = "saomiaogongan";
        public const string saomiaoyingye = "saomiaoyingye";
        public const string jianziyingye = "jianziyingye";
    }
}
