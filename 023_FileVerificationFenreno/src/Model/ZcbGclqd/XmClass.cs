namespace FileVerification.Fenreno.Model.ZcbGclqd
{
    /// <summary>
    /// Values of the Flag attribute of a bill package's Data.xml, which tell the project mode it was
    /// made in; "Flag-04" is written out where it is checked.
    /// </summary>
    public static class XmClass
    {
        public const string Flag_1 = "Flag-01";
        public const string Flag_2 = "Flag-02";
        public const string Flag_3 = "Flag-03";
    }
}
