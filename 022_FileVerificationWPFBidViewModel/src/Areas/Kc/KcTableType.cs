namespace FileVerification.WPF.Bid.ViewModel.Areas.Kc
{
    /// <summary>
    /// Word tables of the Kc bid file, looked up by their description (the member name, which
    /// GetDescription gives).
    /// </summary>
    public enum TableType
    {
        CONTENT,
        BID_SQR_BASE_INFO,
        BID_SQR_BASE_INFO2,
        BID_MANPOWER_EQUIP_SITUATION,
        BID_AV_MANPOWER_EQUIP_SITUAION,
        BIDDERSUM_RYHZTABLE,
        BID_BIDDING_ATT_UPLOAD,
        BID_CONSORTIUM_COUNTERPART_INFO,
        BID_PROJECT_MANAGER_PERSONAL_INFO,
        BID_PROJECT_MANAGER_INFO,
        BID_ORGANIZATIONCODE_INFO
    }
}
