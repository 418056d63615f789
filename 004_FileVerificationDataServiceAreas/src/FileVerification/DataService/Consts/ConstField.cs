namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Sl/DataGenerateService_Sl.GenerateFile.cs.
    /// No writer elsewhere fixes these names, so each name is the member's own; date formats,
    /// flags and yes/no texts hold the values the callers format or compare with.
    /// </summary>
    public static class ConstField
    {
        public const string Guid = "Guid";
        public const string ConstDateTimeFormatStr = "yyyy-MM-dd HH:mm:ss";
        public const string One = "1";
        public const string Two = "2";
        public const string ConstDateN90TimeFormatStr = "yyyy-MM-dd";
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
