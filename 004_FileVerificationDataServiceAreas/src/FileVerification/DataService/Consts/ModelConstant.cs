namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Welvovio/DataGenerateService_Welvovio.GenerateFileBid.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ModelConstant
    {
        public const string PJT_04_XXX_00001 = "PJT_04_XXX_00001";
    }
}
