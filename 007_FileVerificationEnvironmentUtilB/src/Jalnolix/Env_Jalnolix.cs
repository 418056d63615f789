/*
 * Holds this area's settings for bid-file verification: fixed table, pattern and sheet codes, plus
 * text generation from qualification tables. GetZzContent reads every ProjectTable with the
 * requested code and drops each row's "得分" (score) cell. Rows with at least three remaining values
 * become entries joined by "；", and the result is wrapped as an enterprise or project-leader
 * finding. Unlike a version that checks levels against a bidder's select lists, it formats purely
 * from the table values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Jalnolix
{
   public class Env_Jalnolix:BaseEnv
    {
        /// <summary>
        /// 企业资质资料表格CODE
        /// </summary>
        public const string QyzzTableCode = "CZ07010025";

        /// <summary>
        /// 企业资质资料模式CODE
        /// </summary>
        public const string QyzzmsCode = "CZ07010024";

        /// <summary>
        /// 项目负责人资质资料表格CODE
        /// </summary>
        public const string XmfzrzzTableCode = "CZ07010027";
        /// <summary>
        /// 项目负责人资质资料模式CODE
        /// </summary>
        public const string XmfzrzzmsCode = "CZ07010026";


        /// <summary>
        /// 普标废标标准模式CODE
        /// </summary>
        public const string PB_BF_Normal = "CZ07030054";

        /// <summary>
        /// 设置投标单位信息书签标识
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";

        /// <summary>
        /// 投标单位表格CODE
        /// </summary>
        public const string BidderTableCode = "CT07020012";

        /// <summary>
        /// 投标单位意见 
        /// </summary>
        public const string BidderXmyjTableCode = "CT07020013";

        /// <summary>
        /// 工作表标识
        /// </summary>
        public const string BidProjectInfoMarkId = "20160818094401";

        /// <summary>
        /// 项目负责人资质资料
        /// </summary>
        public const string XmfzrzlTableCode = "CT07020014";

        /// <summary>
        /// 项目负责人意见
        /// </summary>
        public const string XmfzryjTableCode = "CT07020015";

        /// <summary>
        /// "评标总予评定意见表"表格Code
        /// </summary>
        public const string BidTotalCode = "CT07040022";


        /// <summary>
        /// Returns an empty string when no matching table yields a row with three or more non-score
        /// values; a null prjTables throws from Where.
        /// </summary>
        public static string GetZzContent(IList<ProjectTable> prjTables, string tableCode,bool isQyzz) 
        {
            var result = "";
            var tables = prjTables.Where(t => t.Code == tableCode);
            if (tables != null && tables.Count() > 0)
            {
                foreach (var t in tables)
                {
                    var rows = t.TabRows;
                    if (rows != null && rows.Count > 0)
                    {
                        foreach (var row in rows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var cell in row.TabRows)
                                {
                                    var speCell = cell.Value;

                                    // Positions 0 to 2 used below are counted after the score cell
                                    // is removed.
                                    if (speCell.Name != "得分")
                                    {
                                        valueList.Add(speCell.Value);
                                    }
                                }
                                if (valueList.Count >= 3)
                                {
                                    var content = "";
                                    if (isQyzz)
                                    {
                                        // Professional grade one or two omits the grade:
                                        // ["A","B","专业二级"] yields "A：B", while ["A","B","C"]
                                        // yields "A：B，C".
                                        if (valueList[2] == "专业一级"|| valueList[2] == "专业二级")
                                        {
                                            content = string.Format("{0}：{1}", valueList[0], valueList[1]);
                                        }
                                        else
                                        {
                                            content = string.Format("{0}：{1}，{2}", valueList[0], valueList[1], valueList[2]);
                                        }
                                    }
                                    else
                                    {
                                        // Formats a project-leader entry as name, certificate
                                        // number and unit name, turning curly opening quotes into
                                        // straight quotes.
                                        content = string.Format("{0}（证书编号：{1}），单位名称：{2}", valueList[0],  valueList[1].Replace("“","\""), valueList[2]);
                                    }
                                   

                                   
                                    result += content + "；";
                                }
                            }
                        }
                        // Each table's output ends with a single "；" so entries from consecutive
                        // tables stay separated.
                        result = result.TrimEnd("；");
                        result += "；";
                    }
                }

            }

            // Trailing separators are removed before the empty check, so only real content gets
            // wrapped.
            result = result.TrimEnd("；");
            if (!string.IsNullOrEmpty(result))
            {
                if (!isQyzz)
                {
                    // Non-enterprise content is embedded in a fixed sentence recommending expert
                    // discussion of the mismatch.
                    result = "次项目已选择的项目负责人（或下属类似名称）在投标文件中" + result + "等资质资料的证书编号与行业主管部门核验情况不符，或未跟踪项目负责人在其他项目的在建情况，建议提交有关不良行为行政处理办法的专家讨论，提出处理意见。";
                }
                else
                {
                    // Enterprise content is wrapped in Chinese quotation marks after "该企业的".
                    result = "该企业的“" + result + "”";
                }
            }

            return result;
        }

        /// <summary>
        /// Only the bidder table may be cleared; all other codes return false.
        /// </summary>
        public override bool IsTableCanClearData(string code)
        {
            var tableCodes = new string[]
            {
                BidderTableCode
            };

            return tableCodes.Contains(code);
        }

        /// <summary>
        /// 定位信息表格所在列
        /// </summary>
        private static Dictionary<string, string> tableOfFieldCode = new Dictionary<string, string>
        {           
            {"","" }
        };

        /// <summary>
        /// Returns an empty string for codes not in the map.
        /// </summary>
        public static string GetLocationFieldCode(string code)
        {
            if (tableOfFieldCode.ContainsKey(code))
            {
                return tableOfFieldCode[code];
            }
            return string.Empty;
        }
    }
}
