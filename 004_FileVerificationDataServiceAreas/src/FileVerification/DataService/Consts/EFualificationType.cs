namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Sl/DataGenerateService_Pelleno.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class EFualificationType
    {
        public const string None = "None";
    }
}
