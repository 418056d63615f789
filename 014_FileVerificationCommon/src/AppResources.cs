namespace FileVerification.Common
{
    /// <summary>
    /// Message texts that Helper's image methods report.
    /// </summary>
    internal static class AppResources
    {
        internal const string Tips = "提示";
        internal const string ImageEncoderParaException = "找不到与图片格式对应的编码器";
        internal const string SaveImageFailTips = "保存图片失败：";
    }
}
