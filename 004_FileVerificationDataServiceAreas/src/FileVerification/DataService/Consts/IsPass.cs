namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by RalvaDexNormal/DataGenerateService_RalvaDexNormal.2.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class IsPass
    {
        public static class Flag
        {
            public const string ZhaoBiao = "ZhaoBiao";
        }
    }
}
