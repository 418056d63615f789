namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Jalnolix/DataGenerateService_Jalnolix.GenerateFileBid.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class XmlNodeHelper
    {
        public const string Price_Tag_Total = "Price_Tag_Total";
        public const string Price_Tag_Total_New = "Price_Tag_Total_New";
        public const string Price_Tag_Item = "Price_Tag_Item";
        public const string Price_Tag_Item_New = "Price_Tag_Item_New";
        public const string Price_Tag_Unit = "Price_Tag_Unit";
        public const string Price_Tag_Unit_New = "Price_Tag_Unit_New";
    }
}
