/*
 * Turns rows of qualification-requirement tables in a bid file into readable requirement text, one
 * line per row. GetZzContent sends the call to one of two formatters, which share one pipeline:
 * take every table whose Code equals tableCode, collect each row's cell values in order while
 * skipping the "序号" column, and format each row that yields at least three values. For enterprise
 * qualifications (isQyzz) a row's level is looked up in prjFile.SelectList, and the line gets a
 * download-and-compare prompt when the grade cannot be confirmed. The joined lines then get a
 * header chosen by isQyzz and tableCode.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.KcSj
{
    public class Env_KcSj : BaseEnv
    {
        public const string SurveyQualificationDescCode = "UZ01010025";
        /// <summary>
        /// 勘察企业资质
        /// </summary>
        public const string KcQyzzTableCoe = "UZ01010026";
        public const string DesignQualificationDescCode = "UZ01010027";
        /// <summary>
        /// 设计企业资质
        /// </summary>
        public const string SjQyzzTableCoe = "UZ01010028";
        /// <summary>
        /// 施工企业资质
        /// </summary>
        public const string SgZzTableCoe = "UZ01010035";
        public const string ProjectLeadDescCode = "UZ01010029";
        /// <summary>
        /// 项目总负责人资质
        /// </summary>
        public const string ProjectLeadTableCode = "UZ01010030";
        public const string ProjectSurveyLeadDescCode = "UZ01010031";
        /// <summary>
        /// 项目勘察负责人资质
        /// </summary>
        public const string ProjectSurveyLeadTableCode = "UZ01010032";
        public const string ProjectDesignLeadDescCode = "UZ01010033";
        /// <summary>
        /// 项目设计负责人资质
        /// </summary>
        public const string XmSjfzrzzTableCode = "UZ01010034";
        public const string BidderInfoBookmark = "投标单位信息";
        /// <summary>
        /// 投标单位信息
        /// </summary>
        public const string BidderTableCode = "UT01060019";
        /// <summary>
        ///项目负责人及联系方式 
        /// </summary>
        public const string XmfzrjlbTableCode = "UT01060024";
        /// <summary>
        /// 项目信息
        /// </summary>
        public const string BidProjectInfoMarkId = "201908204401";
        /// <summary>
        /// 投标人资质信息
        /// </summary>
        public const string BidderZzInfoTableCode = "UT01060020";
        /// <summary>
        /// 主要技术和管理人员
        /// </summary>
        public const string BidderZyjxhryTableCode = "UT01060021";
        /// <summary>
        /// 项目业绩
        /// </summary>
        public const string BidderXmyjTableCode = "UT01060022";
        /// <summary>
        /// 获取资质
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="prjTables"></param>
        /// <param name="tableCode"></param>
        /// <param name="isQyzz"></param>
        /// <returns></returns>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz, bool isKc = false)
        {
            var labelValues = "";
            if (isKc)
            {
                labelValues = KcSjZz(prjFile, prjTables, tableCode, isQyzz);
            }
            else
            {
                labelValues = ZbSjZz(prjFile, prjTables, tableCode, isQyzz);
            }

            return labelValues;
        }
        /// <summary>
        /// 勘察设计资质
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="prjTables"></param>
        /// <param name="tableCode"></param>
        /// <param name="isQyzz"></param>
        /// <returns></returns>
        private static string KcSjZz(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            var labelValues = "";

            // Several tables may share the same code; their rows are all read, one table after
            // another.
            var projectTabs = prjTables.Where(t => t.Code == tableCode);

            if (projectTabs != null && projectTabs.Count() > 0)
            {
                foreach (var projectTab in projectTabs)
                {
                    var rows = projectTab.TabRows;
                    if (rows != null && rows.Count > 0)
                    {
                        foreach (var row in rows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                // A fresh list per row; its positions are the row's non-"序号" cells
                                // in the order row.TabRows enumerates them, and every index used
                                // below refers to that order.
                                var value = new { valueList = new List<string>() };
                                foreach (var pair in row.TabRows)
                                {
                                    var item = pair.Value;
                                    if (item.Name != "序号")
                                    {
                                        value.valueList.Add(item.Value);

                                    }
                                }

                                // Rows with fewer than three values are skipped and produce no
                                // line.
                                if (value.valueList.Count >= 3)
                                {
                                    var valuetips = "";

                                    if (isQyzz)
                                    {
                                        // Finds the level id for the row: among SelectList entries
                                        // whose Name equals the first value (the qualification
                                        // name), it takes the LevelId of the option whose Value
                                        // equals the second value. The first non-empty id wins,
                                        // and the result is null when none matches.
                                        var djLevelId = prjFile.SelectList.Where(x => x.Name == value.valueList[0]).Select(x => x.OptionList.Where(y => y.Value == value.valueList[1]).Select(y => y.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        // The grade counts as confirmed only when a level id was
                                        // found and a SelectList entry with that Id has a first
                                        // option whose Value equals the row's third value.
                                        // Otherwise the line below gets the 【请下载线下文件，作具体比对】
                                        // suffix.
                                        var compare = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == value.valueList[2]);
                                        // For these two grade values the line becomes a sentence
                                        // naming the certificate number and grade, and the
                                        // comparison result is not used.
                                        if (value.valueList[2] == "丙级" || value.valueList[2] == "LEVEL_PLACEHOLDER")
                                        {
                                            valuetips = $"《{value.valueList[0]}》资质许可证书编号为{value.valueList[1]}的{value.valueList[2]}。";
                                        }
                                        else
                                        {
                                            // Example: values ["工程勘察", "综合类", "甲级"] with no
                                            // confirmed level give "《工程勘察》综合类甲级【请下载线下文件，作具体比对】".
                                            valuetips = $"《{value.valueList[0]}》{value.valueList[1]}{value.valueList[2]}{(compare ? "" : "【请下载线下文件，作具体比对】")}";
                                        }
                                        labelValues = labelValues + valuetips + "\r\n";
                                    }
                                    else
                                    {
                                        // Makes index 3 safe to read when the row has exactly
                                        // three values; in that case it is treated as empty.
                                        if (value.valueList.Count == 3) value.valueList.Add("");
                                        // Both branches build the same text; the fourth value,
                                        // when present, is appended with "资信等级" replaced by
                                        // "专业类别".
                                        if (string.IsNullOrEmpty(value.valueList[3]))
                                        {
                                            // When the first value already begins with "——", the
                                            // line is the first value, then "——", then the second
                                            // value with its first "——" removed. Otherwise the two
                                            // values are joined with a single "—". Example:
                                            // ["工程勘察", "岩土工程", "甲级"] gives "工程勘察—岩土工程".
                                            if (value.valueList[0].StartsWith("——"))
                                            {
                                                valuetips = $"{value.valueList[0]}——{value.valueList[1].ReplaceFirst("——", "")}{(string.IsNullOrEmpty(value.valueList[3]) ? "" : value.valueList[3].Replace("资信等级","专业类别"))}";
                                            }
                                            else
                                            {
                                                valuetips = $"{value.valueList[0]}—{value.valueList[1]}{(string.IsNullOrEmpty(value.valueList[3]) ? "" : value.valueList[3].Replace("资信等级", "专业类别"))}";
                                            }
                                        }
                                        else
                                        {
                                            if (value.valueList[0].StartsWith("——"))
                                            {
                                                valuetips = $"{value.valueList[0]}——{value.valueList[1].ReplaceFirst("——", "")}{(string.IsNullOrEmpty(value.valueList[3]) ? "" : value.valueList[3].Replace("资信等级", "专业类别"))}";
                                            }
                                            else
                                            {
                                                valuetips = $"{value.valueList[0]}—{value.valueList[1]}{(string.IsNullOrEmpty(value.valueList[3]) ? "" : value.valueList[3].Replace("资信等级", "专业类别"))}";
                                            }
                                        }
                                        labelValues = labelValues + valuetips + "\r\n";
                                    }
                                }
                            }
                        }

                        // The table's lines are trimmed and closed with one "\r\n", so each
                        // table's block ends with a single line break before the next table's
                        // lines.
                        labelValues = labelValues.TrimEnd("\r\n");
                        labelValues += "\r\n";
                    }
                }
            }
            // Trims the trailing break, so an input with no formatted rows leaves an empty string
            // and gets no header below.
            labelValues = labelValues.TrimEnd("\r\n");
            if (!string.IsNullOrEmpty(labelValues))
            {
                if (isQyzz)
                {
                    // Enterprise text starts with a fixed requirement sentence on its own line and
                    // ends with "\r\n".
                    labelValues = $"根据招标文件要求，投标人应具有以下资质，投标人的资质等级及人员情况：\r\n{labelValues}\r\n";
                }
                else
                {
                    var errorTips = "";
                    // Personnel text gets a prefix only for the three enterprise-qualification
                    // table codes. Any other tableCode, such as the project-lead codes, leaves
                    // errorTips empty and returns the lines unchanged.
                    switch (tableCode)
                    {
                        case Env_KcSj.SgZzTableCoe:
                            errorTips = "应具备如下施工企业资质";
                            break;
                        case Env_KcSj.KcQyzzTableCoe:
                            errorTips = "应具备如下勘察资质";
                            break;
                        case Env_KcSj.SjQyzzTableCoe:
                            errorTips = "应具备如下设计资质";
                            break;
                    }
                    labelValues = errorTips + labelValues;
                }
            }
            return labelValues;
        }

        private static string ZbSjZz(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            var labelValues = "";

            // Same pipeline as KcSjZz. Only the per-row formatting below differs.
            var projectTabs = prjTables.Where(t => t.Code == tableCode);

            if (projectTabs != null && projectTabs.Count() > 0)
            {
                foreach (var projectTab in projectTabs)
                {
                    var rows = projectTab.TabRows;
                    if (rows != null && rows.Count > 0)
                    {
                        foreach (var row in rows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                var value = new { valueList = new List<string>() };
                                foreach (var pair in row.TabRows)
                                {
                                    var item = pair.Value;
                                    if (item.Name != "序号")
                                    {
                                        value.valueList.Add(item.Value);

                                    }
                                }

                                if (value.valueList.Count >= 3)
                                {
                                    var valuetips = "";

                                    if (isQyzz)
                                    {
                                        // djLevelId stays empty when no lookup below runs, so the
                                        // comparison fails and the prompt suffix is added. The
                                        // next line pads the list to eight values so indexes 0
                                        // through 7 can always be read.
                                        var djLevelId = "";
                                        while (value.valueList.Count < 8) value.valueList.Add("");

                                        // Only the first non-empty column, checked in the order 2,
                                        // 3, 4, 5, 1, drives the lookup; later columns are then
                                        // ignored. Column 2 is matched against options of the
                                        // entry named "施工总承包".
                                        if (!string.IsNullOrEmpty(value.valueList[2]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Name == "施工总承包").Select(x => x.OptionList.Where(y => y.Value == value.valueList[2]).Select(y => y.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(value.valueList[3]))
                                        {
                                            // Column 3 is looked up under the SelectList entry
                                            // whose Name equals column 7, so column 7 names the
                                            // category for this column.
                                            djLevelId = prjFile.SelectList.Where(x => x.Name == value.valueList[7]).Select(x => x.OptionList.Where(y => y.Value == value.valueList[3]).Select(y => y.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(value.valueList[4]))
                                        {
                                            // This branch and the next two select the SelectList
                                            // entry by Id rather than by Name.
                                            djLevelId = prjFile.SelectList.Where(x => x.Id == "市政公用工程施工总承包").Select(x => x.OptionList.Where(y => y.Value == value.valueList[4]).Select(y => y.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(value.valueList[5]))
                                        {

                                            djLevelId = prjFile.SelectList.Where(x => x.Id == "专业承包和施工劳务企业（一）").Select(x => x.OptionList.Where(y => y.Value == value.valueList[5]).Select(y => y.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(value.valueList[1]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Id == "施工专业承包特级及一级").Select(x => x.OptionList.Where(y => y.Value == value.valueList[1]).Select(y => y.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }
                                        // The grade check always uses column 6, whichever column
                                        // supplied the level id.
                                        var compare = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == value.valueList[6]);
                                        // All eight columns go into a fixed template, including
                                        // empty ones, so a row with blank columns still keeps the
                                        // template's connecting words such as "、" and "等级的".
                                        valuetips = $"{value.valueList[0]}施工企业资质：{value.valueList[1]}一级的{value.valueList[2]}、{value.valueList[7]}、{value.valueList[3]}等级的{value.valueList[4]}等级的{value.valueList[5]}等级的{value.valueList[6]}{(compare ? "" : "【请下载线下文件，作具体比对】")}";
                                        labelValues = labelValues + valuetips + "\r\n";
                                    }
                                    else
                                    {
                                        // Registered-constructor rows are joined with "——", and
                                        // the first "——" in the second value is removed when there
                                        // is no fourth value. Every other row keeps only columns 1
                                        // and 2 joined by "—", so column 0 is dropped. Example:
                                        // [x, "建筑工程", "一级"] gives "建筑工程—一级".
                                        if (value.valueList[0] == "注册建造师")
                                        {
                                            if (value.valueList.Count == 3) value.valueList.Add("");
                                            if (string.IsNullOrEmpty(value.valueList[3]))
                                            {
                                                valuetips = $"{value.valueList[0]}——{value.valueList[1].ReplaceFirst("——", "")}{(string.IsNullOrEmpty(value.valueList[3]) ? "" : value.valueList[3].Replace("资信等级", "专业类别"))}";
                                            }
                                            else
                                            {
                                                valuetips = $"{value.valueList[0]}——{value.valueList[1]}{(string.IsNullOrEmpty(value.valueList[3]) ? "" : value.valueList[3].Replace("资信等级", "专业类别"))}";
                                            }
                                        }
                                        else
                                        {
                                            valuetips = $"{value.valueList[1]}—{value.valueList[2]}";
                                        }
                                        labelValues = labelValues + valuetips + "\r\n";
                                    }
                                }
                            }
                        }

                        labelValues = labelValues.TrimEnd("\r\n");
                        labelValues += "\r\n";
                    }
                }
            }
            // The final trim and header rules match KcSjZz's, including an empty result when no
            // row qualifies.
            labelValues = labelValues.TrimEnd("\r\n");
            if (!string.IsNullOrEmpty(labelValues))
            {
                if (isQyzz)
                {
                    labelValues = $"根据招标文件要求，投标人应具有以下资质，投标人的资质等级及人员情况：\r\n{labelValues}\r\n";
                }
                else
                {
                    var errorTips = "";
                    // This is the same code-to-prefix mapping as in KcSjZz; a tableCode outside
                    // the three cases gets no prefix.
                    switch (tableCode)
                    {
                        case Env_KcSj.SgZzTableCoe:
                            errorTips = "应具备如下施工企业资质";
                            break;
                        case Env_KcSj.KcQyzzTableCoe:
                            errorTips = "应具备如下勘察资质";
                            break;
                        case Env_KcSj.SjQyzzTableCoe:
                            errorTips = "应具备如下设计资质";
                            break;
                    }
                    labelValues = errorTips + labelValues;
                }
            }
            return labelValues;
        }

        /// <summary>
        /// 获取文件地址字段
        /// 如果没有添加标准文件则返回为空
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetLocationFieldCode(string code)
        {
            // Lookup table from code to location field code; any code without an entry returns
            // String.Empty.
            Dictionary<string, string> locDic = new Dictionary<string, string> {
                { "",""},
            };

            // ContainsKey throws ArgumentNullException when code is null, so callers must pass a
            // non-null code.
            if (locDic.ContainsKey(code))
            {
                return locDic[code];
            }
            return String.Empty;
        }

    }
}
