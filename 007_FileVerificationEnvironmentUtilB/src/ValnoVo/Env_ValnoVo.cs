/*
 * Defines the table, select and bookmark codes for this area's environment and builds
 * qualification description text from project tables. GetZzContent selects every table with the
 * requested code, takes each row's non-year cell values and formats rows with at least three of
 * them. It then chains rows with 、 and tables with ，, and adds the enterprise or project-leader
 * wrapping. The override of IsTableCanClearData allows clearing only the project-leader
 * qualification table. GetLocationFieldCode looks a code up in a one-entry static dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.ValnoVo
{
    public class Env_ValnoVo: BaseEnv
    {
        /// <summary>
        /// 企业资质说明表格编码
        /// </summary>
        public const string QyzzTableCode = "CY04010024";

        /// <summary>
        /// 企业资质说明native编码
        /// </summary>
        public const string QyzzmsCode = "CY04010023";

        /// <summary>
        /// 项目负责人资质表格编码
        /// </summary>
        public const string XmfzrzzTableCode = "CY04010026";

        /// <summary>
        /// 项目负责人资质native编码
        /// </summary>
        public const string ProjectLeaderDescCode = "CY04010025";

        /// <summary>
        /// 单位授权委托专人授权文件单select编码
        /// </summary>
        public const string QualificationLetterCode = "CY04010041Ex2";

        /// <summary>
        /// 开标地址单select名
        /// </summary>
        public const string KbdzCode = "CY04010049Ex2";

        /// <summary>
        /// 投标单位信息书签名
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";

        /// <summary>
        /// 社会责任情况表格编码
        /// </summary>
        public const string SqrqkTableId = "201609081599";

        /// <summary>
        /// 项目简称信息表格编码
        /// </summary>
        public const string XmjcInfoId = "201908204401";

        /// <summary>
        /// 重点建设项目施工任务情况
        /// </summary>
        public const string ChiefEngineerWorkTableId = "201609142000";

        /// <summary>
        /// 重大建设项目施工任务情况
        /// </summary>
        public const string ChiefEngineerReplacementTableId = "201710191450";

        /// <summary>
        /// 信用信息
        /// </summary>
        public const string JltbbjmxTableId = "201609081500";

        #region 1.32版本新增三级资格预审投标单位信息标签

        public const string BidderTableCode = "CS04040013";

        public const string BidderZzInfoTableCode = "CS04040014";

        public const string BidderZyjxhryTableCode = "CS04040015";

        public const string BidderXmyjTableCode = "CS04040016";

        public const string BidderZyzjxmqkTableCode = "CS04040017";

        #endregion

        /// <summary>
        /// One static map shared across instances. It is never written after initialisation, so
        /// lookups of any other code return string.Empty.
        /// </summary>
        private static Dictionary<string, string> dicLocationField = new Dictionary<string, string> { { "", "" } };

        /// <summary>
        /// 获取资质说明内容
        /// </summary>
        /// <param name="prjFile">投标文件</param>
        /// <param name="prjTables">工程信息</param>
        /// <param name="tableCode">表单编码</param>
        /// <param name="isQyzz">是否是企业资质</param>
        /// <returns>拼接结果</returns>
        public static string GetZzContent(BidderFileInfo prjFile,
            IList<ProjectTable> prjTables,string tableCode, bool isQyzz)
        {

            // Local separators: 、 between rows of a table, ， after each table and around the
            // project-leader middle value, and ； and 现有 around the enterprise sentence.
            var SplitSpecializedString = "、";
            var SplitSpecializedRowString = "，";
            var SplitSpecializedTableString = "；";
            var SplitPunctuationString = "，";
            var SplitDeterminedNowadays = "现有";
            var SplitDeterminedQualifications = "";
            var SplitUncertainQualifications = "";

            var content = "";

            // Text from all tables sharing the code is appended in list order. A null prjTables
            // throws inside Where.
            var tablesByCode = prjTables.Where(t => t.Code == tableCode);

            if (tablesByCode != null && tablesByCode.Count() > 0)
            {
                foreach (var table in tablesByCode)
                {
                    var rows = table.TabRows;
                    if (rows != null && rows.Count > 0)
                    {
                        foreach (var row in rows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                #region 一行资质数据

                                // Only the cell whose name equals BidderTableCode_Env.Year is
                                // skipped, so positions 0 to 2 refer to the first three remaining
                                // cells in their order.
                                var valueList = new List<string>();
                                foreach (var cell in row.TabRows)
                                {
                                    var rowValue = cell.Value;
                                    if (rowValue.Name != BidderTableCode_Env.Year)
                                    {
                                        valueList.Add(rowValue.Value);
                                    }
                                }

                                #endregion

                                #region 拼接

                                // Rows with fewer than three values contribute nothing, though the
                                // table still receives its trailing ，.
                                if (valueList.Count >= 3)
                                {
                                    var rowContent = "";
                                    if (isQyzz)
                                    {
                                        // Finds a level id by matching the first value to a select
                                        // entry's Name and the second to one of its options'
                                        // Value. It keeps the first non-empty LevelId, or null.
                                        // prjFile is dereferenced only in this branch.
                                        var djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[0])
                                            .Select(x => x.OptionList.Where(y => y.Value == valueList[1])
                                                .Select(z => z.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x))
                                            .FirstOrDefault();

                                        // Set only when some select entry has that id and its
                                        // first option's value equals the third value. In that
                                        // case the 资质 suffix is left off.
                                        var isZyzy = !string.IsNullOrEmpty(djLevelId) &&
                                                     prjFile.SelectList.Any(
                                                         x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);

                                        // These two values always format as the bare
                                        // concatenation. Example: A, B and C without a level match
                                        // give ABC资质.
                                        if (valueList[2] == "交通工程承包" || valueList[2] == "机电承包")
                                        {
                                            rowContent = $"{valueList[0]}{valueList[1]}{valueList[2]}";
                                        }
                                        else
                                        {
                                            rowContent = $"{valueList[0]}{valueList[1]}{valueList[2]}{(isZyzy ? "" : "资质")}";
                                        }
                                    }
                                    else
                                    {
                                        // Produces first value, ，, second value after the
                                        // replacement, third value and ，.
                                        rowContent = $"{valueList[0]}{SplitPunctuationString}{valueList[1].Replace(BidderTableCode_Env.SplitDeterminedQualifications, SplitUncertainQualifications)}{valueList[2]}{SplitPunctuationString}";
                                    }
                                    
                                    // Each row ends with 、, which is trimmed once the table's rows
                                    // are done.
                                    content += rowContent + SplitSpecializedString;
                                }

                                #endregion
                            }


                        }

                        // Trims the whole accumulated string, then appends ， to close this table.
                        content = content.TrimEnd(SplitSpecializedString);
                        content = content + SplitSpecializedRowString;
                    }
                }
            }

            // Example, project-leader form with one row X, Y, Z: row text X，YZ， gives X，YZ，、 in
            // the loop, and the trims and ， appends leave X，YZ.
            content = content.TrimEnd(SplitSpecializedRowString);
            // An empty result gets no wrapping, so callers receive an empty string when nothing
            // qualified.
            if (!string.IsNullOrEmpty(content))
            {
                if (isQyzz)
                {
                    content = SplitSpecializedTableString + content + SplitDeterminedNowadays;
                }
                else
                {
                    content = SplitDeterminedQualifications + content;
                }

            }

            return content;
        }

        /// <summary>
        /// 判断表格是否可清除数据。
        /// </summary>
        /// <param name="code">表格编码</param>
        /// <returns>是否能清除数据</returns>
        public override bool IsTableCanClearData(string code)
        {
            // Only the project-leader qualification code can be cleared. The enterprise table and
            // all other codes return false.
            var arr = new[] { Env_ValnoVo.XmfzrzzTableCode };
            return arr.Contains(code);
        }


        public static string GetLocationFieldCode(string code)
        {

            // Missing codes return string.Empty, while a null code throws from ContainsKey.
            if (dicLocationField.ContainsKey(code))
            {
                return dicLocationField[code];
            }
            else
            {
                return string.Empty;
            }
        }
    }


    
}
