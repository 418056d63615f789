/*
 * Holds one area's settings for bid-file verification: fixed table and pattern codes, plus a
 * routine that turns qualification tables into a finding sentence. GetZzContent scans every
 * ProjectTable whose Code matches. From each row it keeps the cell values other than the one named
 * "得分" (score), and formats rows with at least three kept values into "；"-joined text. It then
 * wraps that text in an enterprise or project-leader sentence, depending on isQyzz. The
 * two-argument overload fixes it to the enterprise qualification table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Glyh
{
   public class Env_Glyh:BaseEnv
    {
        /// <summary>
        /// 企业资质资料表格CODE
        /// </summary>
        public const string QyzzTableCode = "CZ02010025";

        /// <summary>
        /// 企业资质资料模式CODE
        /// </summary>
        public const string QyzzmsCode = "CZ02010024";

        /// <summary>
        /// 项目负责人资质资料表格CODE
        /// </summary>
        public const string XmfzrzzTableCode = "CZ02010027";
        /// <summary>
        /// 项目负责人资质资料模式CODE
        /// </summary>
        public const string XmfzrzzmsCode = "CZ02010026";


        /// <summary>
        /// 普标废标标准模式CODE
        /// </summary>
        public const string PB_BF_Normal = "CZ01020141";

        /// <summary>
        /// 设置投标单位信息书签标识
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";

        /// <summary>
        /// 投标单位表格CODE
        /// </summary>
        public const string BidderTableCode = "CT02020012";

        /// <summary>
        /// 投标单位意见 
        /// </summary>
        public const string BidderXmyjTableCode = "CT02020013";

        /// <summary>
        /// 项目负责人资质资料
        /// </summary>
        public const string XmfzrzlTableCode = "CT02020014";

        /// <summary>
        /// 项目负责人意见
        /// </summary>
        public const string XmfzryjTableCode = "CT02020015";

        /// <summary>
        /// "评标总予评定意见表"表格Code
        /// </summary>
        public const string BidTotalCode = "CT02040011";


        /// <summary>
        /// Builds the finding text; returns an empty string when no matching table yields a row
        /// with three or more kept values, so callers can test emptiness. A null prjTables throws
        /// from Where.
        /// </summary>
        public static string GetZzContent( BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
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

                                    // Skipping the score cell means indexes 0 to 2 below refer to
                                    // the remaining cells, in the row's enumeration order.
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
                                        // Looks in prjFile.SelectList for an entry named like the
                                        // first value, takes the LevelId of its option whose Value
                                        // equals the second value, and keeps the first non-empty
                                        // one.
                                        var first = prjFile.SelectList.Where(x => x.Name == valueList[0]).Select((x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault())).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        // True only when the SelectList entry with that Id has a
                                        // first option whose Value equals the third value; a null
                                        // or empty first skips this lookup.
                                        var existsLevel = !string.IsNullOrEmpty(first) && prjFile.SelectList.Any(x => x.Id == first && x.OptionList[0].Value == valueList[2]);
                                        if (valueList[2] == "专业一级" || valueList[2] == "专业二级")
                                        {
                                            // The format has only two placeholders, so for
                                            // ["A","B","专业一级"] the text is "A：B" and the grade is
                                            // left out.
                                            content = string.Format("{0}：{1}", valueList[0], valueList[1], valueList[2]);
                                        }
                                        else
                                        {
                                            // With existsLevel true, ["A","B","C"] gives "A：B，C";
                                            // when false, a "；" is added after the grade.
                                            content = string.Format("{0}：{1}，{2}{3}", valueList[0], valueList[1], valueList[2], existsLevel ? "" : "；");
                                        }
                                    }
                                    else
                                    {
                                        // Curly opening quotes in the certificate number become
                                        // straight quotes.
                                        content = string.Format("{0}（证书编号：{1}），单位名称：{2}", valueList[0], valueList[1].Replace("“", "\""), valueList[2]);
                                    }
                                  
                                    result += content + "；";
                                }
                            }
                        }
                        // After each table, trailing separators are trimmed and exactly one "；" is
                        // appended, which separates one table's entries from the next.
                        result = result.TrimEnd("；");
                        result += "；";
                    }
                }

            }

            // The final trim leaves no trailing separator before the text is wrapped.
            result = result.TrimEnd("；");
            if (!string.IsNullOrEmpty(result))
            {
                if (!isQyzz)
                {
                    result = "次项目已选择的项目负责人（或下属类似名称）在投标文件中" + result + "等资质资料的证书编号与行业主管部门核验情况不符，或未跟踪项目负责人在其他项目的在建情况，建议提交有关不良行为行政处理办法的专家讨论，提出处理意见。";
                }
                else
                {
                    result = "该企业的“" + result + "”";
                }

            }

            return result;
        }

        /// <summary>
        /// Only the bidder table's data may be cleared; any other code returns false.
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
        /// 企业资质内容（企业资质表）
        /// </summary>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables)
        {
            return GetZzContent(prjFile, prjTables, QyzzTableCode, true);
        }

        /// <summary>
        /// Returns an empty string for unknown codes instead of throwing.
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
