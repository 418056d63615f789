namespace FileVerification.DataService
{
    /// <summary>
    /// XML node, attribute and text names read by Jaltalin/DataGenerateService_Jaltalin.GenerateFile.cs.
    /// No writer elsewhere fixes these values, so each value is the member's own name.
    /// </summary>
    public static class KvDefine
    {
        public const string CompanyName = "CompanyName";
        public const string XianXingGongCheng = "XianXingGongCheng";
        public const string CheckBoxY = "CheckBoxY";
        public const string CheckBoxN = "CheckBoxN";
        public const string Has = "Has";
        public const string No = "No";
        public const string TiaoJianZaiSha = "TiaoJianZaiSha";
        public const string KaiJianCheXiao = "KaiJianCheXiao";
        public const string QianGeQingKuang = "QianGeQingKuang";
        public const string Num1 = "Num1";
        public const string Part2 = "Part2";
        public const string Text = "Text";
        public const string Num5 = "Num5";
        public const string Num6 = "Num6";
        public const string Num7 = "Num7";
        public const string Num8 = "Num8";
        public const string Num9 = "Num9";
        public const string A = "A";
        public const string B = "B";
        public const string D = "D";
        public const string QZhiSM = "QZhiSM";
    }
}
