namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by QuavoVel/CheckAndVerifyFileService_QuavoVel.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name, except the
    /// failure text, which is the one the QuavoVel check Buss (011 and 022) stop on.
    /// </summary>
    public static class SysConstant
    {
        public const string WRONG = "不通过";
        public const string StartTime = "StartTime";
        public const string EndTime = "EndTime";
        public const string OptionalTrue = "OptionalTrue";
        public const string RIHGT = "RIHGT";
        public const string USER_EXAM = "USER_EXAM";
        public const string NO_RESULT = "NO_RESULT";
        public const string MachineCode = "MachineCode";
        public const string RepeatCheckWord = "RepeatCheckWord";
    }
}
