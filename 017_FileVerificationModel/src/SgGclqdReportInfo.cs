using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Caliburn.Micro;

using FileVerification.Common;

using System.Windows.Controls.Primitives;

namespace FileVerification.Model
{
    /// <summary>
    /// One row of a priced report. Every amount is kept as a string, so blanks and text pass
    /// through unchanged and callers must parse before doing arithmetic. Price1 to Price13 follow
    /// the column order given in their comments.
    /// </summary>
    public class SgGclqdReportInfo
    {
        /// <summary>
        /// 工程名称
        /// </summary>
        public string ProjectName { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        public string Bdh { get; set; }

        /// <summary>
        /// 合计序号
        /// </summary>
        public string SumIdx { get; set; }

        /// <summary>
        /// 暂估列表序号
        /// </summary>
        public string NmgIdx { get; set; }

        /// <summary>
        /// 暂估列表子集合序号
        /// </summary>
        public string NmgChildIdx { get; set; }

        /// <summary>
        /// 合计金额
        /// </summary>
        public string SumPrice { get; set; }

        /// <summary>
        /// 暂估价列表金额
        /// </summary>
        public string ZgjSumPrice { get; set; }

        /// <summary>
        /// 列表
        /// </summary>
        public List<SgPriceInfo> PriceList { get; set; }

        /// <summary>
        /// 序号1
        /// </summary>
        public string Price1 { get; set; }

        /// <summary>
        /// 名称2
        /// </summary>
        public string Price2 { get; set; }

        /// <summary>
        /// 单位3
        /// </summary>
        public string Price3 { get; set; }

        /// <summary>
        /// 数量4
        /// </summary>
        public string Price4 { get; set; }

        /// <summary>
        /// 单价5
        /// </summary>
        public string Price5 { get; set; }

        /// <summary>
        /// 合价6
        /// </summary>
        public string Price6 { get; set; }

        /// <summary>
        /// 最高限价7
        /// </summary>
        public string Price7 { get; set; }

        /// <summary>
        /// 最高限价上涨8
        /// </summary>
        public string Price8 { get; set; }

        /// <summary>
        /// 最高限价下降9
        /// </summary>
        public string Price9 { get; set; }

        /// <summary>
        /// 施工合同规定价格10
        /// </summary>
        public string Price10 { get; set; }

        /// <summary>
        /// 施工合同规定价格上涨11
        /// </summary>
        public string Price11 { get; set; }

        /// <summary>
        /// 施工合同规定价格下降12
        /// </summary>
        public string Price12 { get; set; }

        /// <summary>
        /// 计算公式13
        /// </summary>
        public string Price13 { get; set; }
    }

    /// <summary>
    /// An entry in PriceList. It has separate amount fields for the estimate list and the
    /// estimated-price list, matching the split between SumPrice and ZgjSumPrice on the parent row.
    /// No property is initialised, so PriceList and the values inside it may be null until a caller
    /// fills them.
    /// </summary>
    public class SgPriceInfo
    {
        /// <summary>
        /// 序号
        /// </summary>
        public string Idx { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 金额（暂估列表）
        /// </summary>
        public string Price { get; set; }

        /// <summary>
        /// 金额（暂估价列表）
        /// </summary>
        public string ZgjPrice { get; set; }
    }
}
