namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys
{
    /// <summary>Prompts and operation texts of the attachment list.</summary>
    public static class StringLib
    {
        public const string 删除操作 = "是否删除该附件？";
        public const string 上传附件操作 = "上传附件";
    }

    /// <summary>Id of the member (project work) table whose credit codes the other tables follow.</summary>
    public static class ProjectInfoTableIdConst
    {
        public const string RowProject = "RowProject";
    }

    /// <summary>Bookmark shared by the member tables.</summary>
    public static class ProjectInfoTableBookmarkConst
    {
        public const string RowProject = "RowProject";
    }

    /// <summary>Codes of the tables and of the credit-code column that ties their rows to a member.</summary>
    public static class ProjectInfoTableCodeConst
    {
        /// <summary>统一社会信用代码 column.</summary>
        public const string tyshxydm = "tyshxydm";
        /// <summary>营业执照信息表.</summary>
        public const string scsqygfqsj = "scsqygfqsj";
        /// <summary>安全生产许可信息表.</summary>
        public const string scsqajxkzb = "scsqajxkzb";
        /// <summary>信用信息登记表.</summary>
        public const string xyxxdjb = "xyxxdjb";
    }

    /// <summary>WordMark and BookMark values that sort the bid tables into their groups.</summary>
    public static class PelterixFieldNameRepository
    {
        public const string TblValidates = "投标函";
        public const string AppendTable = "投标函附表";
        public const string CyZmJqkBook = "产业地面积情况";
    }

    /// <summary>Name of the staff summary table.</summary>
    public static class CombineRepository
    {
        public const string RYHZ = "人员汇总";
    }

    /// <summary>ValidateInfo.IsShowInWordTable, stored as the numeric value in text form.</summary>
    public enum VisibleEnum
    {
        不显示 = 0,
        显示 = 1
    }

    /// <summary>ValidateInfo.Type of a table column, stored as the numeric value in text form.</summary>
    public enum TextType
    {
        Text = 0,
        Date = 1,
        DateTime = 2,
        YearMonth = 3
    }

    /// <summary>ValidateInfo.Identity of a table column, stored as the numeric value in text form.</summary>
    public enum IdentityType
    {
        None = 0,
        Index = 1
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys
{
    /// <summary>Folders, file names and the step attribute of the PelterixZgys bid file; each holds its own name.</summary>
    public static class Define
    {
        public const string PrjTempFileName = "PrjTempFileName";
        public const string UserTempDir = "UserTempDir\\";
        public const string PRJ_STEP = "PRJ_STEP";
        public const string PRJ_XML_SIGN2 = "prj_xml_sign2";
        public const string PRJ_DATA_FILENAME = "PRJ_DATA_FILENAME";
        public const string PrjBlueMapperFile = "PrjBlueMapperFile";
        public const string AttachmentTENPrefix = "AttachmentTENPrefix";
        public const string AttachmentBidr = "AttachmentBidr";
        public const string AttachmentBase_Prefix = "ATTACHMENTBASE_PREFIX";
    }
}
