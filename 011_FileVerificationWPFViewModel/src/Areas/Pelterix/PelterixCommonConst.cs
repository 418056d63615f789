namespace FileVerification.WPF.ViewModel.Areas.Pelterix
{
    /// <summary>
    /// Select-list ids QualificationsEngineersViewModel_Pelterix offers its choices from (each holds its
    /// own name), and the text shown in a speciality that does not apply.
    /// </summary>
    public static class CommonConst
    {
        /// <summary>
        /// Shown as-is in place of a speciality value that does not apply.
        /// </summary>
        public const string NA_STR = "N/A";
        /// <summary>
        /// Each id repeats its constant's name. Lists are looked up by the string, so renaming a
        /// constant keeps the id, while editing a value points at a different list.
        /// </summary>
        public const string QY_QUALIFICATIONS_ENGINEERS_ALLOPTIONINFOENUM = "QY_QUALIFICATIONS_ENGINEERS_ALLOPTIONINFOENUM";
        public const string A_QUALIFICATIONS = "A_QUALIFICATIONS";
        public const string BA_QUALIFICATIONS = "BA_QUALIFICATIONS";
        public const string D_QUALIFICATIONS = "D_QUALIFICATIONS";
        public const string Y_QUALIFICATIONS = "Y_QUALIFICATIONS";
        public const string JS_UNIT_TYPE_ALLOPTIONINFOENUM = "JS_UNIT_TYPE_ALLOPTIONINFOENUM";
        public const string JL_UNIT_TYPE_ALLOPTIONINFOENUM = "JL_UNIT_TYPE_ALLOPTIONINFOENUM";
        public const string SG_UNIT_TYPE_ALLOPTIONINFOENUM = "SG_UNIT_TYPE_ALLOPTIONINFOENUM";
        public const string LW_QY_TYPE = "LW_QY_TYPE";
        public const string GCZLKZZL_SGQYZZ_QYLX = "GCZLKZZL_SGQYZZ_QYLX";
        public const string GCZLKZZL_QYZZZS_LW_QYLX = "GCZLKZZL_QYZZZS_LW_QYLX";
        public const string GCZLKZZL_SGXKZ_ZT = "GCZLKZZL_SGXKZ_ZT";
        public const string GCZLKZZL_JSGCGHXKZ_ZT = "GCZLKZZL_JSGCGHXKZ_ZT";
        public const string JLDW_JB = "JLDW_JB";
        public const string JLDW_ZY = "JLDW_ZY";
        public const string JLDW_YSPDJG = "JLDW_YSPDJG";
        public const string JLDW_YSPDJG_ZY = "JLDW_YSPDJG_ZY";
        public const string JSDW_YSPDJG = "JSDW_YSPDJG";
    }
}
