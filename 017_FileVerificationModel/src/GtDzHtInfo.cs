namespace FileVerification.Model
{
    using ProtoBuf;
    /// <summary>
    /// 用于保存对象到Redis缓存的类
    /// </summary>
    [ProtoContract]
    public class GtDzHtInfo
    {
        /// <summary>
        /// 补正编号
        /// </summary>
        [ProtoMember(1)]
        public string Bjbh { get; set; }
        /// <summary>
        /// 不动产单元号
        /// </summary>
        [ProtoMember(2)]
        public string Bdh { get; set; }
        /// <summary>
        /// 源PDF
        /// </summary>
        [ProtoMember(3)]
        public string SourcePdf { get; set; }
        /// <summary>
        /// 展宗信息
        /// </summary>
        [ProtoMember(4)]
        public string zbxx { get; set; }
    }
}
