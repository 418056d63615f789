/*
 * Carries, as plain strings only, a bid section's identifiers, the public keys of two parties, a
 * signature, time, version, encryption and hash values.
 */
namespace FileVerification.Model
{
    public class CAModel
    {
        public string 标段编号 { get; set; }
        public string 标段名称 { get; set; }
        public string 招标人签名公钥 { get; set; }
        public string 招标人加密公钥 { get; set; }
        public string 投标人签名公钥 { get; set; }
        public string 投标人加密公钥 { get; set; }
        public string 数字签名 { get; set; }
        public string 创建文件时间 { get; set; }
        public string 版本号 { get; set; }
        public string 文件版本 { get; set; }
        public string 加密信息 { get; set; }
        public string SignFileHash { get; set; }
        /// <summary>
        /// This flag is a string, not a bool, so which values count as done is not enforced here.
        /// </summary>
        public string 是否完成签章 { get; set; }
    }
}
