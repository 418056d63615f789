namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Pelterix/DataGenerateService_Pelterix.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ValidationMessage
    {
        public const string MESSAGE_4236 = "MESSAGE_4236";
        public const string MESSAGE_4235 = "MESSAGE_4235";
    }
}
