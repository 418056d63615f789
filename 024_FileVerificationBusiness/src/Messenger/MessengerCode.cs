namespace FileVerification.Business.Messenger
{
    /// <summary>
    /// Each string constant has the same text as its own name, so a code sent as a string compares
    /// equal to the matching constant.
    /// </summary>
    public class MessengerCode
    {
        /// <summary>
        /// 项目投标文件编辑量价表预算编辑器页面之间通信
        /// </summary>
        public const string CreateDetailTable = "CreateDetailTable";
        /// <summary>
        /// These three codes share the editor-page communication described above, for the other
        /// detail and primary tables.
        /// </summary>
        public const string CreateSwbDetailTable = "CreateSwbDetailTable";
        public const string CreatePrimaryTable = "CreatePrimaryTable";
        public const string CreateSwbPrimaryTable = "CreateSwbPrimaryTable";
        /// <summary>
        /// 投标人组织机构代码 筛选项目资格审查表、投标人近三年财务专项情况表
        /// </summary>
        public const string SetBidOrganizationCode = "SetBidOrganizationCode";
        /// <summary>
        /// 项目投标文件编辑 获取编辑器卷轴位置
        /// </summary>
        public const string GetInfoEditScollerOffset = "GetInfoEditScollerOffset";
        /// <summary>
        /// 项目投标文件编辑 设置编辑器卷轴位置
        /// </summary>
        public const string SetInfoEditScollerOffset = "SetInfoEditScollerOffset";
        /// <summary>
        /// 刷新项目拟派入人员
        /// </summary>
        public const string RefreshMemberData = "RefreshMemberData";
        /// <summary>
        /// 更新投标人信息的值为投标人的组织机构代码
        /// </summary>
        public const string UpdateBiddersInfoOrganizationCode = "UpdateBiddersInfoOrganizationCode";
        /// <summary>
        /// 反馈近三年业绩要求（用于限制拟派驻人员和项目经理的业绩时间段）
        /// </summary>
        public const string LsyjYearRequire = "LsyjYearRequire";
        /// <summary>
        /// 反馈近三年财务专项情况要求（用于限制拟派驻人员和项目经理的业绩时间段）
        /// </summary>
        public const string CwzkYearRequire = "CwzkYearRequire";
        /// <summary>
        /// 消息已经在发送中
        /// </summary>
        public static bool IsSendMessenging = false;
        /// <summary>
        /// 创建主要材料价格确认文件word
        /// </summary>
        public const string CreatePrimaryEvaluateTable = "CreatePrimaryEvaluateTable";
        /// <summary>
        /// 弹出错误消息框
        /// </summary>
        public const string ShowErrorMessageBox = "ShowErrorMessageBox";
        /// <summary>
        /// 弹出消息框
        /// </summary>
        public const string ShowMessageBox = "ShowMessageBox";
        /// <summary>
        /// 设置是否需要更新word
        /// </summary>
        public const string SetIsNeedUpdateWord = "SetIsNeedUpdateWord";
        /// <summary>
        /// 设置窗体焦点
        /// </summary>
        public const string SetFocus = "SetFocus";
        /// <summary>
        /// 退出系统
        /// </summary>
        public const string ExitSystem = "ExitSystem";
        /// <summary>
        /// 创建主要材料价格确认文件word
        /// </summary>
        public const string CreatePrimaryEvaluateSwbTable = "CreatePrimaryEvaluateSwbTable";
        /// <summary>
        /// 显示项目复用服务页面
        /// </summary>
        public const string ShowProjectReuseInfo = "ShowProjectReuseInfo";
        /// <summary>
        /// 刷新项目复用服务页面
        /// </summary>
        public const string RefreshProjectReuseInfo = "RefreshProjectReuseInfo";
        /// <summary>
        /// 关闭项目复用服务页面
        /// </summary>
        public const string CloseProjectReuseInfo = "CloseProjectReuseInfo";
        /// <summary>
        /// 技术标编辑页面 定位章节
        /// </summary>
        public const string JsbContentEditSetSelectChapter = "JsbContentEditSetSelectChapter";
    }
    /// <summary>
    /// This pairs a message code from MessengerCode with its payload. Value is an untyped object,
    /// so receivers must cast it to whatever type the sender used for that code.
    /// </summary>
    public class MessengerObj
    {
        /// <summary>
        /// Name is compared against the MessengerCode constants.
        /// </summary>
        public string Name { get; set; }
        public object Value { get; set; }
    }
}
