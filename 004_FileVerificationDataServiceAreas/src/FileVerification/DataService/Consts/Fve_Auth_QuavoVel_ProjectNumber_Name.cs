namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by QuavoVel/DataGenerateService_QuavoVel.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class Fve_Auth_QuavoVel_ProjectNumber_Name
    {
        public const string Ly = "Ly";
        public const string Zszbxx = "Zszbxx";
        public const string Gx = "Gx";
        public const string Tl = "Tl";
        public const string Qm = "Qm";
        public const string CompilerStamp = "CompilerStamp";
        public const string Ydys = "Ydys";
        public const string Page = "Page";
        public const string XuHao = "XuHao";
        public const string Qd = "Qd";
        public const string QdName = "QdName";
        public const string Agree = "Agree";
    }
}
