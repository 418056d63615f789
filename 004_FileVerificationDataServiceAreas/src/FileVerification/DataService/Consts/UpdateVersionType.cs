namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Valnovo/DataGenerateService_Valnovo_Bid.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class UpdateVersionType
    {
        public const string SmartChongQing2021 = "SmartChongQing2021";
    }
}
