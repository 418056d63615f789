namespace FileVerification.Model
{
    using ProtoBuf;

    /// <summary>
    /// Redis发布的消息中的数据项
    /// </summary>
    [ProtoContract]
    public class GtPostData
    {
        /// <summary>
        /// ZbPostInfo地址信息
        /// </summary>
        [ProtoMember(1)]
        public string ZbPostInfo { get; set; }
        /// <summary>
        /// ZbInfo地址信息
        /// </summary>
        [ProtoMember(2)]
        public string ZbInfo { get; set; }
        /// <summary>
        /// HtPostInfo地址信息
        /// </summary>
        [ProtoMember(3)]
        public string HtPostInfo { get; set; }
    }
}
