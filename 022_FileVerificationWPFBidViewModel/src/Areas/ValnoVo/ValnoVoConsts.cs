using System.ComponentModel;
using System.Configuration;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo
{
    /// <summary>Column headers of the ValnoVo bidder tables (read through GetDescription).</summary>
    public enum ValnoVoColWordMark
    {
        [Description("序号")] 序号,
        [Description("投标申请人名称")] 投标申请人名称,
        [Description("短信息服务号码")] 短信息服务号码,
        [Description("备注")] 备注,
        [Description("变更说明")] 变更说明,
        [Description("资格审查投标申请人的名称")] 资格审查投标申请人的名称,
        [Description("统一社会信用代码")] 统一社会信用代码,
        [Description("资格审查法定代表人姓名")] 资格审查法定代表人姓名,
        [Description("资格审查投标申请人技术负责人姓名")] 资格审查投标申请人技术负责人姓名,
        [Description("人员")] 人员,
        [Description("高级职称")] 高级职称,
        [Description("中级职称")] 中级职称,
        [Description("初级职称")] 初级职称,
        [Description("技术工人")] 技术工人,
        [Description("关键设备")] 关键设备,
    }

    /// <summary>Yes value of a table's IsUpdateTableTitle.</summary>
    public enum ValnoVoWordMark
    {
        [Description("是")] 是,
    }

    /// <summary>No value of a column's IsShowInWordTable.</summary>
    public enum ValnoVoTableValMark
    {
        [Description("否")] 否,
    }

    /// <summary>Names of the ValnoVo qualification tables (read through GetDescription).</summary>
    public enum ProjectTableDesc
    {
        [Description("资格审查表")] 资格审查表,
        [Description("实施阶段填报的表")] 实施阶段填报的表,
    }

    /// <summary>Code of the ValnoVo second-format table.</summary>
    public static class ProjectTableStaticObject
    {
        public const string 第二格式 = "第二格式";
    }

    /// <summary>Bookmarks of the ValnoVo tables the edit screens open.</summary>
    public static class TableBookMarkName
    {
        public const string 项目经理简历表 = "项目经理简历表";
        public const string 评估包编制要求 = "评估包编制要求";
        public const string 清单袋装订 = "清单袋装订";
        public const string 评标信息关键指标 = "评标信息关键指标";
        public const string 评分分项表 = "评分分项表";
        public const string 评标资料汇总表 = "评标资料汇总表";
        public const string 附件 = "附件";
        public const string 杂项费用报价表 = "杂项费用报价表";
    }

    /// <summary>Cell kinds (TypeInword / Type, lower-cased) of the ValnoVo tables.</summary>
    public enum WdCellType
    {
        [Description("按钮")] Button,
        [Description("date")] Date,
        [Description("datetime")] DateTime,
        [Description("time")] Time,
    }

    /// <summary>Value kinds (compared by name) of the ValnoVo table columns.</summary>
    public enum DataValueType
    {
        YesOrNo,
        DateTime2,
        DateTime3,
        DateTime4,
    }

    /// <summary>Separators in the ValnoVo contract bookmarks; the part before one is the table bookmark.</summary>
    public static class BookMarkConstants
    {
        public const string Contract_Label = "_Contract";
        public const string Contract_SignDoc_Label = "_SignDoc";
    }

    /// <summary>Config attribute naming the loaded template chapter.</summary>
    public static class XmlLyNameConstManage
    {
        public const string TEN_LOAD = "TEN_LOAD";
    }

    /// <summary>Keys of the program's appSettings the ValnoVo tables read.</summary>
    public static class AppConfigKey
    {
        /// <summary>Setting naming the column key whose text identifies a row across the bidder tables.</summary>
        public const string ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY = "ALL_COLUMNS_FOR_TEXT_UNIQUE_KEY";
    }

    /// <summary>Reads the program's appSettings.</summary>
    public static class AppSettings
    {
        public static string Get(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }

    /// <summary>
    /// Names of the five ValnoVo bidder tables, in the order the table builder reads them; no
    /// file in the tree names them, so they stand here by their position.
    /// </summary>
    public static class DefaultConfigHelper
    {
        public static string[] GetBidderSqrTableList()
        {
            return new[] { "BidderSqrTable1", "BidderSqrTable2", "BidderSqrTable3", "BidderSqrTable4", "BidderSqrTable5" };
        }
    }
}

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    using System.Collections.Generic;
    using FileVerification.Model;
    using FileVerification.WPF.Bid.ViewModel.Common;

    public partial class WordEditVmBuss_ValnoVo
    {
        /// <summary>Word table of the C5 deduction table (see SituationTable.Build).</summary>
        public WordDataTable GetBidderDed(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateList)
        {
            return SituationTable.Build(tb, tableValidate, validateList);
        }
    }
}
