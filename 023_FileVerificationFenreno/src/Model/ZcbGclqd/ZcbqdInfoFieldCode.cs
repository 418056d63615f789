namespace FileVerification.Fenreno.Model.ZcbGclqd
{
    /// <summary>
    /// Field codes (as held in ZcbqdInfoAttribute.FieldCode) of the header fields a tender package
    /// (file type 1) writes with their values.
    /// </summary>
    public static class ZcbqdInfoFieldCode
    {
        public const string Cjfxtbyc = "Cjfxtbyc";
        public const string Cjfxbcr = "Cjfxbcr";
        public const string Cjfxksrq = "Cjfxksrq";
        public const string Cjfxjsrq = "Cjfxjsrq";
    }
}
