namespace FileVerification.EnvironmentUtil.BaseEnv.Common
{
    /// <summary>
    /// Column names of the technical-proposal form rows (the same columns the other regions name
    /// 行号, 描述内容 and 评标原文) and the project ids that hold table images.
    /// </summary>
    public static class SysConst
    {
        public static class FormConfigItem
        {
            /// <summary>
            /// 删除行标记列
            /// </summary>
            public const string DeleteRowFlagControlName = "删除标记";

            /// <summary>
            /// 文字内容列
            /// </summary>
            public const string LableControlName = "描述内容";

            /// <summary>
            /// 附件（图片）列，文件名以 | 分隔
            /// </summary>
            public const string DataControlName = "评标原文";
        }

        public static class DbFiledConfig
        {
            /// <summary>
            /// 行号列
            /// </summary>
            public const string ProjectIDControlName = "行号";
        }

        /// <summary>
        /// 技术标模板中的章节名称
        /// </summary>
        public static class Prj_Jsb_TplConf
        {
            public const string PrjManageName = "项目管理机构";
            public const string Prj_SgXdName = "施工进度计划";
            public const string PrjDjName = "施工组织设计";
            public const string Prj_DqName = "主要人员";
        }
    }
}
