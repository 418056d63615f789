namespace Zenrefen.BaseInfoCheck
{
    /// <summary>
    /// 批量操作返回结果
    /// </summary>
    public class JsonResult
    {
        /// <summary>
        /// Success defaults to true so a reply without that field is treated as success.
        /// </summary>
        public JsonResult()
        {
            Success = true;
        }

        /// <summary>
        /// 批量处理是否成功
        /// </summary>
        public bool Success { get; set; }

        public int ErrorCode { get; set; }

        /// <summary>
        /// 失败的内容
        /// </summary>
        public string Msg { get; set; }
    }
}
