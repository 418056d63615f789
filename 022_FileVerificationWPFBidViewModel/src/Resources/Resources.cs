namespace FileVerification.WPF.Bid.ViewModel.Resources
{
    /// <summary>
    /// Message texts of the bidder member screen (MembersBidViewModel), as its calls note them.
    /// </summary>
    public static class Resources
    {
        public const string Warning_CanNotGenerate = "暂无供应商信息，无法生成json数据！";
        public const string Info_ExportSuccess = "导出成功";
        public const string Warning_PleaseSelectItemToDel = "请选中要删除的行！";
        public const string Info_ConfirmTemplateDelete = "确定删除该行吗？";
        public const string Warning_SelectedBidders = "请先选择投标人信息！";
        public const string Warning_SelectedBiddersAnBidder = "请先选择信息展示公司和投标人信息！";
    }
}
