namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Pelterix/DataGenerateService_Pelterix.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class FileContentConst
    {
        public const string 标书封套CN_CX = "标书封套CN_CX";
        public const string 标书封套CN_LHT = "标书封套CN_LHT";
        public const string 标书封套加章CN = "标书封套加章CN";
        public const string 授权批复CN = "授权批复CN";
        public const string 标书封套COLUMN_CX = "标书封套COLUMN_CX";
        public const string 标书封套COLUMN_DOCUMENT = "标书封套COLUMN_DOCUMENT";
        public const string 标书封套COLUMN_FZLIST = "标书封套COLUMN_FZLIST";
    }
}
