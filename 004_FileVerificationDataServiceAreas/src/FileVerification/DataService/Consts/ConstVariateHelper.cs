namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Jalnolix/DataGenerateService_Jalnolix.2.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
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
        public const string ColumnTimeFormat = "ColumnTimeFormat";
        public const string EvaluateType = "EvaluateType";
        public const string TypeFill = "TypeFill";
        public const string TypeNoSave = "TypeNoSave";
        public const string TypeDate = "TypeDate";
        public const string BaseDateFormat = "BaseDateFormat";
        public const string XmlNodeRow = "XmlNodeRow";
        public const string XmlNodeRowCode = "XmlNodeRowCode";
        public const string TypeBool = "TypeBool";
        public const string BoolType = "BoolType";
        public const string JGYes = "JGYes";
        public const string JGNo = "JGNo";
        public const string TypeYesValue = "TypeYesValue";
        public const string TypePackagedTime = "TypePackagedTime";
        public const string PacketTime = "PacketTime";
        public const string TypeColumnTime = "TypeColumnTime";
        public const string XmlNodeColum = "XmlNodeColum";
        public const string XmlNodeColumCode = "XmlNodeColumCode";
        public const string TypeSq = "TypeSq";
    }
}
