namespace FileVerification.DataService
{
    /// <summary>
    /// Flags that RalvaDexNormal/DataGenerateService_RalvaDexNormal.GenerateFile.cs writes as numbers into the
    /// InfoTag and QSVersion nodes.
    /// </summary>
    public static class IsPass
    {
        public enum Flag
        {
            ZhaoBiao
        }
    }
}
