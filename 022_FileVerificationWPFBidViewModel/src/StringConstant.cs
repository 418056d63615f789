namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Dialog filter of the bid data file (CreateFileViewModel); {0} is the file extension.
    /// </summary>
    public static class StringConstant
    {
        public const string FileDialogFilter = "投标数据文件(*{0})|*{0}";
    }

    /// <summary>
    /// Warnings of the new-file dialog (CreateFileViewModel).
    /// </summary>
    public static class MessageConstant
    {
        public const string SaveFileExtError = "保存的文件扩展名不正确！";
        public const string PathNotExist = "请选择文件保存路径！";
    }
}
