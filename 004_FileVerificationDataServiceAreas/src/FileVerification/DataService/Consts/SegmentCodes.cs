namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by PelterixZgys/DataGenerateService_PelterixZgys.CreateEnvelopeNode.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class SegmentCodes
    {
        public const string RecordEnvelopeCode = "RecordEnvelopeCode";
        public const string RecordCode = "RecordCode";
        public const string PersonalNameMetaCode = "PersonalNameMetaCode";
        public const string PersonalNameCode = "PersonalNameCode";
        public const string EntRegNameMetaCode = "EntRegNameMetaCode";
        public const string EntCNNameCode = "EntCNNameCode";
        public const string CredCodeMetaCode = "CredCodeMetaCode";
        public const string RegCodeCode = "RegCodeCode";
        public const string FrNameMetaCode = "FrNameMetaCode";
        public const string FrNameCode = "FrNameCode";
        public const string PrjNameMetaCode = "PrjNameMetaCode";
        public const string PrjNameCode = "PrjNameCode";
    }
}
