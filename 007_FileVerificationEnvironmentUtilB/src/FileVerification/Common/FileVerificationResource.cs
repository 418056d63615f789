// Hidden-string stand-in: the obfuscated resource table that Env_Sj (the only caller, in this
// part) reads as FileVerification.Common.FileVerificationResource._pj...; the strings are not
// decoded and every member returns null. Env_Sj.GetZzContent cannot build its text without the
// real table.
namespace FileVerification.Common
{
    public static class FileVerificationResource
    {
        public static string _pjAEWoxQ => null;
        public static string _pjBYYFfIMvZHa => null;
        public static string _pjDXpUfm => null;
        public static string _pjGHScQG => null;
        public static string _pjGQFnaxWSjfuJAFbb => null;
        public static string _pjHnezhXEpDxcMARU => null;
        public static string _pjNXx => null;
        public static string _pjOZh => null;
        public static string _pjPrllkq => null;
        public static string _pjRqhzejxJSqbywkOCk => null;
        public static string _pjUpw => null;
        public static string _pjVMFTTxIdmlo => null;
        public static string _pjWvCYefMQctpyXundfp => null;
        public static string _pjXDYWKy => null;
        public static string _pjbavrgTPoPtED => null;
        public static string _pjcT => null;
        public static string _pjjsdw => null;
        public static string _pjtx => null;
        public static string _pjyfGQ => null;
    }
}
