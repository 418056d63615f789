namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Jalnolix/DataGenerateService_Jalnolix.GenerateFile.cs.
    /// No writer elsewhere fixes these names, so each name is the member's own; date formats,
    /// flags and yes/no texts hold the values the callers format or compare with.
    /// </summary>
    public static class ConstVariateHelper
    {
        public const string GSEBuilder = "GSEBuilder";
        public const string DataVersion = "DataVersion";
        public const string FVersion = "FVersion";
        public const string CPU = "CPU";
        public const string NetworkCard = "NetworkCard";
        public const string Disk = "Disk";
        public const string GenTime = "GenTime";
        public const string ColumnTimeFormat = "yyyy-MM-dd HH:mm:ss";
        public const string EvaluateType = "EvaluateType";
        public const string TypeFill = "TypeFill";
        public const string TypeNoSave = "TypeNoSave";
        public const string TypeDate = "TypeDate";
        public const string BaseDateFormat = "yyyy-MM-dd";
        public const string XmlNodeRow = "XmlNodeRow";
        public const string XmlNodeRowCode = "XmlNodeRowCode";
        public const string TypeBool = "TypeBool";
        public const string BoolType = "true";
        public const string JGYes = "是";
        public const string JGNo = "否";
        public const string TypeYesValue = "TypeYesValue";
        public const string TypePackagedTime = "TypePackagedTime";
        public const string PacketTime = "yyyy-MM-dd HH:mm";
        public const string TypeColumnTime = "TypeColumnTime";
        public const string XmlNodeColum = "XmlNodeColum";
        public const string XmlNodeColumCode = "XmlNodeColumCode";
        public const string TypeSq = "TypeSq";
    }
}
