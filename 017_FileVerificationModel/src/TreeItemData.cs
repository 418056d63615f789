namespace FileVerification.Model
{
    using Common;
    /// <summary>
    /// 标准证书树的节点数据
    /// </summary>
    public class TreeItemData
    {
        /// <summary>
        /// 节点的唯一ID。
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// 节点显示的名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 父节点的ID
        /// </summary>
        public string TtemParentId { get; set; }

        /// <summary>
        /// 子节点的集合
        /// </summary>
        public ThreadSafeObservableCollection<TreeItemData> Children { get; set; }
    }
}
