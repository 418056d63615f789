using Common;
using System.Collections.Generic;
using System.Linq;

namespace RENLAVIK.ModelsDto
{
    /// <summary>
    /// 检查项检查结果
    /// </summary>
    public class ResponseInfoDto
    {
        public string ID { get; set; } = string.Empty;

        public string CheckItemName { get; set; } = string.Empty;

        /// <summary>
        /// A new result reads as passed, with IsSuccess true and Status Success. Nothing keeps
        /// these two in step.
        /// </summary>
        public bool IsSuccess { get; set; } = true;

        public CheckStatus Status { get; set; } = CheckStatus.Success;

        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// 依据
        /// </summary>
        public string Accordance { get; set; } = string.Empty;

        public string BidContent { get; set; } = string.Empty;

        public string TenderContent { get; set; } = string.Empty;

        /// <summary>
        /// 检查结果附带的数据（json）
        /// </summary>
        public string Data { get; set; } = string.Empty;

        public List<CheckDetailDto> CheckDetails { get; set; } = new List<CheckDetailDto>();

        public List<UrlCallBackInfoDto> UrlCallBackInfos { get; set; } = new List<UrlCallBackInfoDto>();

        public ResponseInfoDto Clone()
        {
            // MemberwiseClone shares the list references with the original. Both lists are
            // replaced below so that edits to the clone's lists stay local.
            var clone = (ResponseInfoDto)MemberwiseClone();
            // A null list on the source becomes an empty list on the clone.
            clone.CheckDetails = CheckDetails?.Select(c => c.Clone()).ToList() ?? new List<CheckDetailDto>();
            clone.UrlCallBackInfos = UrlCallBackInfos?.Select(c => c.Clone()).ToList() ?? new List<UrlCallBackInfoDto>();
            return clone;
        }
    }

    /// <summary>
    /// 检查结果在PDF中的位置
    /// </summary>
    public class CheckDetailDto
    {
        public int Page { get; set; }

        public string Text { get; set; } = string.Empty;

        public string Message { get; set; } = string.Empty;

        public bool IsSuccess { get; set; } = true;

        /// <summary>
        /// 页面中的区域
        /// </summary>
        public System.Drawing.Rectangle Rectangle { get; set; }

        public CheckDetailDto Clone()
        {
            // A shallow copy is a full copy here: the strings are immutable and Rectangle is a
            // struct, so it is copied by value.
            return (CheckDetailDto)MemberwiseClone();
        }
    }

    /// <summary>
    /// 外部接口回调的检查结果，一个单位一条
    /// </summary>
    public class UrlCallBackInfoDto
    {
        public string Message { get; set; } = string.Empty;

        public bool IsSuccess { get; set; }

        public List<UrlCallBackDetailDto> UrlCallBackDetails { get; set; } = new List<UrlCallBackDetailDto>();

        public UrlCallBackInfoDto Clone()
        {
            var clone = (UrlCallBackInfoDto)MemberwiseClone();
            // Each detail is cloned, so the clone shares no detail objects with the original.
            clone.UrlCallBackDetails = UrlCallBackDetails?.Select(c => (UrlCallBackDetailDto)c.Clone()).ToList() ?? new List<UrlCallBackDetailDto>();
            return clone;
        }
    }

    public class UrlCallBackDetailDto
    {
        public string Message { get; set; } = string.Empty;

        public string PagePicPath { get; set; } = string.Empty;

        public string PageUrl { get; set; } = string.Empty;

        public UrlCallBackDetailDto Clone()
        {
            // Every member is a string, so the shallow copy is independent of the original.
            return (UrlCallBackDetailDto)MemberwiseClone();
        }
    }

    /// <summary>
    /// 外部检查任务
    /// </summary>
    public class TaskInfoDto
    {
        public string taskId { get; set; } = string.Empty;
    }

    /// <summary>
    /// 企业业绩
    /// </summary>
    public class EnterprisePerformance
    {
        public string projectName { get; set; } = string.Empty;

        public string employer { get; set; } = string.Empty;

        public string contractAmount { get; set; } = string.Empty;

        public string contractDate { get; set; } = string.Empty;
    }

    /// <summary>
    /// 商务标符合性检查（CalcLowTotal）对一个投标单位一类检查的结果
    /// </summary>
    public class CheckResultInfoDto
    {
        public string BidName { get; set; } = string.Empty;

        /// <summary>
        /// 1 最高限价，3 暂列金额，34 暂估价材料，4 增值税
        /// </summary>
        public int CheckType { get; set; }

        public int CheckCount { get; set; }

        public string CheckMemo { get; set; } = string.Empty;

        public CheckHighTotalCheckInfoDto CheckHighTotalCheckInfo { get; set; } = new CheckHighTotalCheckInfoDto();
    }

    public class CheckHighTotalCheckInfoDto
    {
        public decimal HighTotal { get; set; }

        public decimal Total { get; set; }
    }
}

namespace RENLAVIK.ModelsDto
{
    /// <summary>
    /// 企业资质比对接口的参数
    /// </summary>
    public class ZzbdParams
    {
    }
}
