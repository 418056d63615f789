namespace FileVerification.Common
{
    /// <summary>
    /// 编辑界面用到的链接标识（区域版本生成报文时按它找联合体表格的字段）
    /// </summary>
    public static class EditHelper
    {
        /// <summary>
        /// 第 index 个联合体成员表格的 LinkID（0 为牵头人/单位本身）
        /// </summary>
        public static string GetConsortiumTableLinkID(int index)
        {
            return "ConsortiumTable" + index;
        }
    }
}
