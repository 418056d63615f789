namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by PelterixZgys/DataGenerateService_PelterixZgys.CreateEnvelopeNode.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class SegmentConstants
    {
        public const string EnvelopeTag = "EnvelopeTag";
        public const string JGCode = "JGCode";
        public const string RecordTag = "RecordTag";
        public const string RecordKey = "RecordKey";
        public const string RecordType = "RecordType";
    }
}
