namespace FileVerification.Model
{
    /// <summary>
    /// 验签结果
    /// </summary>
    public class SignInfo
    {
        /// <summary>
        /// 验签结果
        /// </summary>
        public string SignResult { get; set; }

        /// <summary>
        /// 证书序列号
        /// </summary>
        public string CertNo { get; set; }

        /// <summary>
        /// 证书内容
        /// </summary>
        public string CertContent { get; set; }
    }
}
