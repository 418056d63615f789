namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Sl/DataGenerateService_Glyh.cs.
    /// No writer elsewhere fixes these names, so each name is the member's own; date formats,
    /// flags and yes/no texts hold the values the callers format or compare with.
    /// </summary>
    public static class View
    {
        public static class Constants
        {
            public static class Glyh
            {
                public const string XmlNodeName = "XmlNodeName";
                public const string XmlNodeName2 = "XmlNodeName2";
                public const string XmlBidderCode = "XmlBidderCode";
                public const string XmlVersionNo = "XmlVersionNo";
                public const string XmlCPUId = "XmlCPUId";
                public const string XmlNetId = "XmlNetId";
                public const string XmlDiskId = "XmlDiskId";
                public const string XmlCreateTime = "XmlCreateTime";
                public const string XmlNodePath = "XmlNodePath";
            }
            /// <summary>
            /// Fourteen digits, no separators and a 24-hour clock, so formatted times of equal
            /// length sort as text in time order.
            /// </summary>
            public const string YYYYMMDDHHMMSS = "yyyyMMddHHmmss";
            /// <summary>
            /// Lower-case text, so a case-sensitive comparison with "True" would not match it.
            /// </summary>
            public const string TRUE = "true";
            public const string XIAOYANLIE = "XIAOYANLIE";
            public const string TABCOLSAVE = "TABCOLSAVE";
            public const string DATETIMEHOUR = "DATETIMEHOUR";
            /// <summary>
            /// HH is the 24-hour hour, so no AM/PM marker appears in the formatted time.
            /// </summary>
            public const string HHMMSS = "HH:mm:ss";
            public static class Sl
            {
                /// <summary>
                /// Lower-case, and XML names are case-sensitive, so a node named "Table" would not
                /// match.
                /// </summary>
                public const string table = "table";
                public const string row = "row";
            }
            public const string XMLNAME = "XMLNAME";
            public const string XMLID = "XMLID";
            public const string XMLCODE = "XMLCODE";
            public const string SUCCESS = "SUCCESS";
            public const string ERROR = "ERROR";
            public const string DATETIMEHOUR2 = "DATETIMEHOUR2";
            /// <summary>
            /// Hyphenated date of ten characters, unlike the unseparated pattern above.
            /// </summary>
            public const string YYYYMMDD2 = "yyyy-MM-dd";
            public const string DATETIME = "DATETIME";
            public const string XMLChildID = "XMLChildID";
            public const string XMLChildCode = "XMLChildCode";
            public const string XMLTabChildIdName = "XMLTabChildIdName";
            public const string XMLAttributeData = "XMLAttributeData";
            public const string XMLDataType = "XMLDataType";
        }
    }
}
