namespace FileVerification.Common.Entities
{
    /// <summary>
    /// Message keys compare as plain strings, and CreateDetailTable here holds the same text as the
    /// key in MessengerString, so a message sent with either constant matches the other.
    /// </summary>
    public class MessengerCode
    {
        //声明是否已经绑定事件的变量
        public static bool IsSendMessenging;
        /// <summary>
        /// 设置招标单位代码以便对招标单位信息进行发布更新
        /// </summary>
        public const string SetBidOrganizationCode = "SetBidOrganizationCode";
        /// <summary>
        /// 获取信息编辑滚动条偏移位置
        /// </summary>
        public const string GetInfoEditScollerOffset = "GetInfoEditScollerOffset";
        /// <summary>
        /// Paired with GetInfoEditScollerOffset; the misspelled "Scoller" is part of the key text,
        /// so both ends must use it unchanged.
        /// </summary>
        public const string SetInfoEditScollerOffset = "SetInfoEditScollerOffset";
        /// <summary>
        /// 登记系统加载时的引用项目信息
        /// </summary>
        public const string RefreshMemberData = "RefreshMemberData";
        /// <summary>
        /// 登记供应商基本信息的单位统一社会代码以供其它窗体引用最新资料
        /// </summary>
        public const string UpdateBiddersInfoOrganizationCode = "UpdateBiddersInfoOrganizationCode";
        /// <summary>
        /// 用于跨窗体传递设置年度的事件
        /// </summary>
        public const string LsyjYearRequire = "LsyjYearRequire";
        /// <summary>
        /// 用于跨窗体传递设置年度的事件
        /// </summary>
        public const string CwzkYearRequire = "CwzkYearRequire";

        /// <summary>
        /// 登记一个详细评审表表格对象缓存在父窗口中
        /// </summary>
        public const string CreateDetailTable = "CreateDetailTable";

        /// <summary>
        /// 用于初步评估界面生成打印表格后传递数据给评估统计界面以显示打印预览
        /// </summary>
        public const string CreatePrimaryEvaluateTable = "CreatePrimaryEvaluateTable";
        /// <summary>
        /// 启用错误消息框
        /// </summary>
        public const string ShowErrorMessageBox = "ShowErrorMessageBox";
        /// <summary>
        /// 启用消息框
        /// </summary>
        public const string ShowMessageBox = "ShowMessageBox";

        /// <summary>
        /// 通知需要更新WORD表格,主要用于供应商填写数据报表
        /// </summary>
        public const string SetIsNeedUpdateWord = "SetIsNeedUpdateWord";

        /// <summary>
        /// 设置焦点
        /// </summary>
        public const string SetFocus = "SetFocus";

        /// <summary>
        /// 退出企业管理系统(项目管理)
        /// </summary>
        public const string ExitSystem = "ExitSystem";


        /// <summary>
        /// 用于商务部分初步评估界面生成打印表格后传递数据给评估统计界面以显示打印预览
        /// </summary>
        public const string CreatePrimaryEvaluateSwbTable = "CreatePrimaryEvaluateSwbTable";

        /// <summary>
        /// 用于显示项目信息提醒及相关项目界面。
        /// </summary>
        public const string ShowProjectReuseInfo = "ShowProjectReuseInfo";
        /// <summary>
        /// 用于刷新项目信息提醒及相关项目信息
        /// </summary>
        public const string RefreshProjectReuseInfo = "RefreshProjectReuseInfo";
        /// <summary>
        /// 用于关闭项目信息提醒及相关项目信息界面
        /// </summary>
        public const string CloseProjectReuseInfo = "CloseProjectReuseInfo";

    }
}
