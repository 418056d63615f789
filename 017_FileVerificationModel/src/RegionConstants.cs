// Constant classes that region files name and nothing else defines. No writer elsewhere fixes
// their values, so each value is the member's own name.

namespace FileVerification.Model.TableGenerator
{
    /// <summary>
    /// Names read by Areas/KcSj/VmBuss/WordEditVmBuss_KcSj.DocumentFields.cs.
    /// </summary>
    public static class TableGeneratorConstants
    {
        /// <summary>
        /// Each value is the member's own name. The region file matches on the string, so a renamed
        /// member should carry its value with it.
        /// </summary>
        public const string COL_ITEM_BUDGET = "COL_ITEM_BUDGET";
        public const string COL_INFRASTRUCTURE_BUDGET = "COL_INFRASTRUCTURE_BUDGET";
        public const string COL_INSTALLATION_BUDGET = "COL_INSTALLATION_BUDGET";
        public const string COL_MUNICIPAL_BUDGET = "COL_MUNICIPAL_BUDGET";
        public const string COL_LANDSCAPE_BUDGET = "COL_LANDSCAPE_BUDGET";
        public const string COL_OTHER_BUDGET = "COL_OTHER_BUDGET";
        public const string COL_NAME = "COL_NAME";
        public const string COL_UNIT = "COL_UNIT";
        public const string COL_AMOUNT = "COL_AMOUNT";
        public const string COL_INFRASTRUCTUREPRICE = "COL_INFRASTRUCTUREPRICE";
        public const string COL_INSTALLATIONPRICE = "COL_INSTALLATIONPRICE";
        public const string COL_MUNICIPALPRICE = "COL_MUNICIPALPRICE";
        /// <summary>
        /// COL_LANDSCAPECOST ends in COST where its neighbours end in PRICE. The value follows the
        /// member name as written.
        /// </summary>
        public const string COL_LANDSCAPECOST = "COL_LANDSCAPECOST";
        public const string COL_OTHERPRICE = "COL_OTHERPRICE";
        public const string COL_PAYROLLPRICE = "COL_PAYROLLPRICE";
        public const string COL_PAYROLL = "COL_PAYROLL";
    }

    /// <summary>
    /// Names read by Areas/KcSj/VmBuss/WordEditVmBuss_KcSj.DocumentFields.cs.
    /// </summary>
    public static class CellNamePrefix
    {
        /// <summary>
        /// Values equal the member names exactly, case included. Keep them identical when adding a
        /// prefix.
        /// </summary>
        public const string ItemNo = "ItemNo";
        public const string ConstructionCost = "ConstructionCost";
        public const string InstallCost = "InstallCost";
        public const string CityWorkCost = "CityWorkCost";
        public const string LandScapeCost = "LandScapeCost";
        public const string OtherCost = "OtherCost";
        public const string ItemName = "ItemName";
        /// <summary>
        /// This one starts lower case, unlike its neighbours. The string is kept as written.
        /// </summary>
        public const string itemValueUnit = "itemValueUnit";
        public const string WorkNumber = "WorkNumber";
        public const string BuildUnitPrice = "BuildUnitPrice";
        public const string InstallUnitPrice = "InstallUnitPrice";
        public const string CityWorkUnitPrice = "CityWorkUnitPrice";
        public const string LandScapeUnitPrice = "LandScapeUnitPrice";
        public const string OtherUnitPrice = "OtherUnitPrice";
        public const string PayUnitPrice = "PayUnitPrice";
        public const string LabourCost = "LabourCost";
    }
}

namespace FileVerification.Model.MetaData
{
    /// <summary>
    /// Names read by Areas/QuavoVel/VmBuss/WordEditVmBuss_QuavoVel.TableClick.cs.
    /// </summary>
    public static class QuavoVelConstants
    {
        /// <summary>
        /// As above, each value repeats its member name, so the reading file and this class must
        /// change together.
        /// </summary>
        public const string BookMarkName_AllCountTable = "BookMarkName_AllCountTable";
        public const string CheckAllCore = "CheckAllCore";
        public const string BookMarkName_EssentialTable = "BookMarkName_EssentialTable";
        public const string EssentialTableName = "EssentialTableName";
        public const string EssentialTableId = "EssentialTableId";
        public const string BookMarkName_ClassDescTable = "BookMarkName_ClassDescTable";
        public const string BookMarkName_ClassMangTable = "BookMarkName_ClassMangTable";
        public const string StandardClass_Table = "StandardClass_Table";
        public const string CorpusTable_AggregateRockAttr = "CorpusTable_AggregateRockAttr";
        public const string XMLX = "XMLX";
        public const string CorpusTable_TunStoneAttr = "CorpusTable_TunStoneAttr";
        public const string CorpusTable_TunFaceAttr = "CorpusTable_TunFaceAttr";
    }
}
