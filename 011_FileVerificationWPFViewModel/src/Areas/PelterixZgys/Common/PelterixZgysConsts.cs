namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys
{
    /// <summary>
    /// Bookmarks, table ids, titles and field names of the PelterixZgys documents (WordEditVmBuss_PelterixZgys,
    /// MainVmBuss_PelterixZgys); each holds its own name.
    /// </summary>
    public static class ProjectValidateConstants
    {
        /// <summary>
        /// Each value repeats its constant's name. Documents and tables are matched by the string,
        /// so editing a value changes what is found, while renaming the constant does not.
        /// </summary>
        public const string PELTERIX_AFTER_HANDLE = "PELTERIX_AFTER_HANDLE";
        /// <summary>
        /// Names are a section prefix plus a suffix. Sections such as bzjszjb and zgpl each have
        /// _bookmark, _content, _content_bookmark, _content_pid, _pid and _title entries. zgzz has
        /// no _bookmark of its own but adds a _content_kh set.
        /// </summary>
        public const string PELTERIX_ZGYS_jggk_gkjkb_bookmark = "PELTERIX_ZGYS_jggk_gkjkb_bookmark";
        public const string PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_bookmark = "PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_bookmark";
        public const string PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content = "PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content";
        public const string PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content_bookmark = "PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content_bookmark";
        public const string PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content_pid = "PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_content_pid";
        public const string PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_pid = "PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_pid";
        public const string PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_title = "PELTERIX_ZGYS_jggk_gkjkb_bzjszjb_title";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgpl_bookmark = "PELTERIX_ZGYS_jggk_gkjkb_zgpl_bookmark";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgpl_content = "PELTERIX_ZGYS_jggk_gkjkb_zgpl_content";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgpl_content_bookmark = "PELTERIX_ZGYS_jggk_gkjkb_zgpl_content_bookmark";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgpl_content_pid = "PELTERIX_ZGYS_jggk_gkjkb_zgpl_content_pid";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgpl_pid = "PELTERIX_ZGYS_jggk_gkjkb_zgpl_pid";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgpl_title = "PELTERIX_ZGYS_jggk_gkjkb_zgpl_title";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgzz_content = "PELTERIX_ZGYS_jggk_gkjkb_zgzz_content";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_bookmark = "PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_bookmark";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh = "PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh_bookmark = "PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh_bookmark";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh_pid = "PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_kh_pid";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_pid = "PELTERIX_ZGYS_jggk_gkjkb_zgzz_content_pid";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgzz_pid = "PELTERIX_ZGYS_jggk_gkjkb_zgzz_pid";
        public const string PELTERIX_ZGYS_jggk_gkjkb_zgzz_title = "PELTERIX_ZGYS_jggk_gkjkb_zgzz_title";
        public const string PELTERIX_ZGYS_jggk_xmnrqk_jsmz_bookmark = "PELTERIX_ZGYS_jggk_xmnrqk_jsmz_bookmark";
        public const string PELTERIX_ZGYS_jggk_xmnrqk_jsmz_fileNodeNew = "PELTERIX_ZGYS_jggk_xmnrqk_jsmz_fileNodeNew";
        public const string PELTERIX_ZGYS_jggk_xmnrqk_jsmz_title = "PELTERIX_ZGYS_jggk_xmnrqk_jsmz_title";
        public const string PELTERIX_ZGYS_pbzj_layout = "PELTERIX_ZGYS_pbzj_layout";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_ndzrqk_bookmark = "PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_ndzrqk_bookmark";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_ndzrqk_id = "PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_ndzrqk_id";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_ndzrqk_tableName = "PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_ndzrqk_tableName";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_sfndzrrq = "PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_sfndzrrq";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_sfndzrrq_id = "PELTERIX_ZGYS_pingfenbiaozhun_pdfy_ztzkdjspd_sfndzrrq_id";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdsm_bxsm_layout = "PELTERIX_ZGYS_pingfenbiaozhun_pdsm_bxsm_layout";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdsm_jggk_explanation = "PELTERIX_ZGYS_pingfenbiaozhun_pdsm_jggk_explanation";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdsm_jggk_layout = "PELTERIX_ZGYS_pingfenbiaozhun_pdsm_jggk_layout";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdsm_pdsm = "PELTERIX_ZGYS_pingfenbiaozhun_pdsm_pdsm";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdsm_pdsm_id = "PELTERIX_ZGYS_pingfenbiaozhun_pdsm_pdsm_id";
        public const string PELTERIX_ZGYS_pingfenbiaozhun_pdsm_xzyjl_id = "PELTERIX_ZGYS_pingfenbiaozhun_pdsm_xzyjl_id";
    }

    /// <summary>
    /// Edit modes of the GBGCZJB-NLXM7 cell, as the table cells' Type holds them (ProjectSpecializedViewModel_PelterixZgys).
    /// </summary>
    public static class EditInfoDataType
    {
        /// <summary>
        /// Unlike the constants above, these values differ from their names. A cell's Type holds
        /// the value, not the constant's name.
        /// </summary>
        public const string ShowEdit = "required";
        public const string ShowTxtEdit = "";
    }
}
