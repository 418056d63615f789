/*
 * Holds the lookup codes and bookmark name for this bidding area, plus document node paths and
 * technical-feature field names. GetZzContent turns qualification table rows into one sentence. It
 * filters the project tables by code and drops the year cell from each row. It formats rows with
 * at least three values, joining them with 、 inside a table and ， between tables. The result is
 * then wrapped for either the enterprise form or the project-leader form. IsTableCanClearData
 * limits clearing to the project-leader qualification table, and GetLocationFieldCode reads a
 * static map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormalZgys
{
    public class Env_RalvaDexNormalZgys : BaseEnv
    {
        /// <summary>
        /// 企业资质说明表格编码
        /// </summary>
        public const string QyzzTableCode = "CY05010025";

        /// <summary>
        /// 企业资质说明native编码
        /// </summary>
        public const string QyzzmsCode = "CY05010024";

        /// <summary>
        /// 项目负责人资质表格编码
        /// </summary>
        public const string XmfzrzzTableCode = "CY05010027";

        /// <summary>
        /// 项目负责人资质native编码
        /// </summary>
        public const string ProjectLeaderDescCode = "CY05010026";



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

        public const string BidderTableCode = "CS05040013";

        public const string BidderZzInfoTableCode = "CS05040014";

        public const string BidderZyjxhryTableCode = "CS05040015";

        public const string BidderXmyjTableCode = "CS05040016";

        public const string BidderZyzjxmqkTableCode = "CS05040017";

        /// <summary>
        /// 资格审查文件中的节点：项目信息、电子签名、资格审查总则（旧版、新版）、技术特征
        /// </summary>
        public const string ProjectInfoNode = "//项目信息";
        public const string DzqmNode = "电子签名";
        public const string ZgysNode = "//资格审查总则";
        public const string ZgysNodeNew = "//资格审查总则新版";
        public const string TechArticleNode = "技术特征";

        /// <summary>
        /// 总则文本所读的表：旧版为企业资质表，新版为项目负责人资质表
        /// </summary>
        public const string TableCode_ZgysOld = QyzzTableCode;
        public const string TableCode_ZgysNew = XmfzrzzTableCode;

        /// <summary>
        /// 技术特征中需要填入项目字段的条目
        /// </summary>
        public const string Tech_Article_GL_Field = "GL";
        public const string Tech_Article_QZ_Field = "QZ";
        public const string Tech_Article_GLAB_Field = "GLAB";

        #endregion

        /// <summary>
        /// Static and shared by every instance. Only GetLocationFieldCode reads it, and with a
        /// single entry every other code falls through to string.Empty.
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
            IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {

            // Separators used below: 、 chains rows inside one table, ， closes each table's group
            // and brackets the project-leader middle value, and ； opens the enterprise sentence
            // while 现有 ends it.
            var SplitSpecializedString = "、";
            var SplitSpecializedRowString = "，";
            var SplitSpecializedTableString = "；";
            var SplitPunctuationString = "，";
            var SplitDeterminedNowadays = "现有";
            var SplitDeterminedQualifications = "";
            var SplitUncertainQualifications = "";

            var content = "";

            // Several tables may carry the same code, and their text is concatenated in list
            // order. A null prjTables throws from Where.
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

                                // Cells keep their order except the one named
                                // BidderTableCode_Env.Year, so indexes 0, 1 and 2 are the first
                                // three non-year cells.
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

                                // A row with fewer than three non-year values adds no text, but
                                // its table still gets a closing ， after the loop.
                                if (valueList.Count >= 3)
                                {
                                    var rowContent = "";
                                    if (isQyzz)
                                    {
                                        // Among select entries named like the first value, takes
                                        // the LevelId of the first option whose value equals the
                                        // second value, then the first non-empty result. It is
                                        // null when nothing matches. prjFile is read only on this
                                        // enterprise path.
                                        var djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[0])
                                            .Select(x => x.OptionList.Where(y => y.Value == valueList[1])
                                                .Select(z => z.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x))
                                            .FirstOrDefault();

                                        // True only when a select entry with that id has the third
                                        // value as its first option's value.
                                        var isZyzy = !string.IsNullOrEmpty(djLevelId) &&
                                                     prjFile.SelectList.Any(
                                                         x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);

                                        // These two categories never get the 资质 suffix. Example:
                                        // values A, B, C with no matching level give ABC资质, while
                                        // a match gives ABC.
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
                                        // Project-leader form: first value, then ，, then the
                                        // second value with
                                        // BidderTableCode_Env.SplitDeterminedQualifications
                                        // replaced, then the third value and a closing ，.
                                        rowContent = $"{valueList[0]}{SplitPunctuationString}{valueList[1].Replace(BidderTableCode_Env.SplitDeterminedQualifications, SplitUncertainQualifications)}{valueList[2]}{SplitPunctuationString}";
                                    }

                                    content += rowContent + SplitSpecializedString;
                                }

                                #endregion
                            }



                        }

                        // Works on the whole accumulated string, not only this table's rows, and
                        // then closes the table with ，.
                        content = content.TrimEnd(SplitSpecializedString);
                        content = content + SplitSpecializedRowString;
                    }
                }
            }

            // Example for the enterprise form: one table yielding ABC资质 and DEF builds ABC资质、DEF、,
            // then ABC资质、DEF，, and ends as ；ABC资质、DEF现有.
            content = content.TrimEnd(SplitSpecializedRowString);
            // With no matching table or no qualifying row, the method returns an empty string with
            // no prefix or suffix.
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
            // True only for the project-leader qualification table code. Every other code,
            // QyzzTableCode included, returns false.
            var arr = new[] { Env_RalvaDexNormalZgys.XmfzrzzTableCode };
            return arr.Contains(code);
        }

        public static string GetLocationFieldCode(string code)
        {

            // A null code throws from ContainsKey; an absent code yields string.Empty.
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
