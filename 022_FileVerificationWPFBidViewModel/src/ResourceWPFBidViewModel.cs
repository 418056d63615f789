namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Texts of the bid-side view models (the resource table ExportPDFViewModel reads); each is
    /// passed through LanguageHelper.TranslateWPF before it is shown.
    /// </summary>
    public static class ResourceWPFBidViewModel
    {
        public static string msq_PreparingToExportPDF => "正在准备导出PDF，请稍候...";
        public static string msq_ExportingPDF => "正在导出PDF，请稍候...";
        public static string msq_ExportPDFSuccessful => "导出PDF成功";
        /// <summary>{0}: the size limit in MB.</summary>
        public static string ExportPDFViewModel_tip_file_size_than_0_mb_ask_to_compress => "文件大小超过{0}MB，是否压缩？";
        public static string LaguageBidViewModelHelper_select_path_to_save => "请选择保存路径";
        public static string msg_SaveSuccessfulOpenFolder => "保存成功，是否打开所在文件夹？";
    }
}
