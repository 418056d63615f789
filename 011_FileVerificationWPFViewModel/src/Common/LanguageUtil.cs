using System.Collections.Generic;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Message table keyed by hashed text ids. Its entries are not in the sources, so it is empty:
    /// callers fall back to the key itself (AttachmentFileUploadViewModel).
    /// </summary>
    public static class LanguageUtil
    {
        public static readonly Dictionary<string, string> LanguageStringLib = new Dictionary<string, string>();
    }
}
