namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Sl/DataGenerateService_Sl.2.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class ConstField
    {
        public const string Guid = "Guid";
        public const string ConstDateTimeFormatStr = "ConstDateTimeFormatStr";
        public const string One = "One";
        public const string Two = "Two";
        public const string ConstDateN90TimeFormatStr = "ConstDateN90TimeFormatStr";
        public const string ConstZyCatalogeNodePath = "ConstZyCatalogeNodePath";
        public const string ConstZyCatalogAttrbuteName = "ConstZyCatalogAttrbuteName";
        public const string ConstZY_ZGB = "ConstZY_ZGB";
        public const string ConstZY_Catalog_Value = "ConstZY_Catalog_Value";
        public const string ConstZzNodePath = "ConstZzNodePath";
        public const string ConstZyOverviewOfSubNodePath = "ConstZyOverviewOfSubNodePath";
        public const string ConstEnZzNodePath = "ConstEnZzNodePath";
        public const string ConstEnZyOverviewOfSubNodePath = "ConstEnZyOverviewOfSubNodePath";
        public const string ConstZyFormNodePath = "ConstZyFormNodePath";
        public const string ConstZY_Key_Bool_Is = "ConstZY_Key_Bool_Is";
        public const string ConstZyLogoNodePath = "ConstZyLogoNodePath";
    }
}
