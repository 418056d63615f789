/*
 * Checks user-entered project fields and configured tables against ValidateInfo rules and writes
 * the same data into an XmlDocument. The two Check methods match each entry to its rule by Id,
 * apply required, fixed-length, maximum, date-year and ID-card checks, and append result entries
 * built mostly through GetErrorData to the caller's errList. The two Generate methods resolve
 * nodes from the rule or config paths and write values, formatting dates by rule type.
 * GenerateProjectTables also builds numbered row and column elements, with codes from GetJGCode
 * and GetColumnCode. All members are static; the only running counters are locals of a single
 * GenerateProjectTables call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using FileVerification.Common;
using FileVerification.Model;
using System.Xml.Linq;
using FileVerification.EnvironmentUtil;
using System.Runtime.CompilerServices;

namespace FileVerification.DataService
{
    /// <summary>
    /// Static helpers only; nothing is kept between calls, and every result goes into the caller's
    /// list or document.
    /// </summary>
    public class CheckAndGenerateUtil
    {
        /// <summary>
        /// Walks each project entry, finds its rule by Id and appends one entry to errList per
        /// failed check; entries without a rule are not checked at all. The required block runs
        /// only for required, non-hidden entries; the ID-card check further down runs whether or
        /// not the entry is required or hidden, except where a linked entry leaves the loop early.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckProjectInfoList(IList<ProjectNumberInfo> projectInfoList, IList<ValidateInfo> validInfoList, ref List<CheckAndVerifyFileInfo> errList)
        {
            // A null or empty entry list adds nothing and leaves errList unchanged.
            if (projectInfoList != null && projectInfoList.Count > 0)
            {
                #region 标签验证
                foreach (var editInfo in projectInfoList)
                {
                    // The first rule with a matching Id wins; later rules with the same Id are
                    // ignored.
                    var validInfo = validInfoList.FirstOrDefault(v => v.Id == editInfo.Id);
                    if (validInfo != null)
                    {
                        string isRequired = validInfo.IsRequired;
                        string fixLength = validInfo.FixLength;
                        var linkID = validInfo.LinkID;
                        var linkValue = validInfo.LinkValue;
                        decimal? maxValue = validInfo.MaxValue;
                        string fieldName = validInfo.WordFieldName;

                        // Trims the caller's object in place, so the trimmed text stays on the
                        // entry after this call, and every check below sees it; a value of only
                        // spaces becomes "" and counts as empty.
                        if (editInfo.Value != null && !string.IsNullOrEmpty(editInfo.Value))
                        {
                            editInfo.Value = editInfo.Value.Trim();
                        }

                        // Entries whose IsRequired is not the string looked up by key "1" skip
                        // straight to the ID-card check.
                        if (isRequired == Bin2018080613140601.OO955Q5E9GWPI870XI9T("1"))
                        {
                            if (editInfo.IsHide == false)//页面判断显示条件不成立隐藏了可以不用验证
                            {
                                // A rule with LinkID applies only when its parent rule exists, the
                                // parent entry is present with a non-empty value, and the values
                                // match as tested below; otherwise the whole entry is skipped with
                                // continue, including the ID-card check.
                                if (!string.IsNullOrEmpty(linkID))//当前验证是否是子类
                                {
                                    var linkModel = validInfoList.FirstOrDefault(v => v.Id == linkID);
                                    if (linkModel == null) continue;

                                    var linkEdit = projectInfoList.FirstOrDefault(p => p.Id == linkModel.Id);
                                    // Matches in either direction on ',' or '|' separators: parent
                                    // "A|B" with LinkValue "B" matches, parent "B" with LinkValue
                                    // "A,B" matches, and parent "A" with LinkValue "B" does not,
                                    // so the entry is skipped.
                                    if (linkEdit == null || string.IsNullOrEmpty(linkEdit.Value) || !(linkEdit.Value.Split(new char[] { ',', '|' }).Contains(linkValue) || linkValue.Split(new char[] { ',', '|' }).Contains(linkEdit.Value))) continue;

                                    // An empty value adds an error here but, unlike the unlinked
                                    // branch, the maximum and date checks below still run; they
                                    // each guard against empty text themselves.
                                    if (string.IsNullOrEmpty(editInfo.Value))
                                    {
                                        errList.Add(GetErrorData(editInfo.Name, fieldName, "", Bin2018080613140601.OO955Q5E9GWPI870XI9T("3"), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                                    }
                                    // MaxValue of null or zero or less disables the maximum check;
                                    // the linked branch has no fixed-length check.
                                    if (maxValue.HasValue && maxValue.Value > 0 && !string.IsNullOrEmpty(editInfo.Value))
                                    {
                                        if (Convert.ToDecimal(editInfo.Value) > maxValue)
                                        {
                                            errList.Add(GetErrorData(editInfo.Name, fieldName, "", Bin2018080613140601.OO955Q5E9GWPI870XI9T("7") + maxValue.ToString(), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                                        }
                                    }

                                    // The two date types are keyed by "9" and "B"; text that
                                    // parses to a year before 1900 fails, while text that does not
                                    // parse as a date passes silently. The error uses the entry's
                                    // own WordFieldName, not the rule's.
                                    if ((validInfo.Type == Bin2018080613140601.OO955Q5E9GWPI870XI9T("9") || validInfo.Type == Bin2018080613140601.OO955Q5E9GWPI870XI9T("B")) &&
                                        !string.IsNullOrEmpty(editInfo.Value) && DateTime.TryParse(editInfo.Value, out DateTime daTime) && daTime.Year < 1900)
                                    {
                                        errList.Add(GetErrorData(editInfo.Name, editInfo.WordFieldName, "", Bin2018080613140601.OO955Q5E9GWPI870XI9T("D"), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                                    }
                                    // Leaving here means a linked required entry never reaches the
                                    // ID-card check below.
                                    continue;
                                }
                                else
                                {
                                    // An empty unlinked value gets a single error and none of the
                                    // length, maximum or date checks.
                                    if (string.IsNullOrEmpty(editInfo.Value))
                                    {
                                        errList.Add(GetErrorData(editInfo.Name, fieldName, "", Bin2018080613140601.OO955Q5E9GWPI870XI9T("3"), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(fixLength))
                                        {
                                            // Compares the trimmed length in characters: FixLength
                                            // "18" with a 17-character value adds one error whose
                                            // text puts 18 between the strings for keys "F" and
                                            // "N".
                                            int length = Convert.ToInt32(fixLength);
                                            if (editInfo.Value.Length != length)
                                            {
                                                errList.Add(GetErrorData(editInfo.Name, fieldName, "", Bin2018080613140601.OO955Q5E9GWPI870XI9T("F") + length.ToString() + Bin2018080613140601.OO955Q5E9GWPI870XI9T("N"), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                                            }
                                        }
                                        // Same maximum rule as the linked branch: applied only
                                        // when MaxValue is above zero.
                                        if (maxValue.HasValue && maxValue.Value > 0)
                                        {
                                            if (Convert.ToDecimal(editInfo.Value) > maxValue)
                                            {
                                                errList.Add(GetErrorData(editInfo.Name, fieldName, "", Bin2018080613140601.OO955Q5E9GWPI870XI9T("7") + maxValue.ToString(), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                                            }
                                        }
                                        //日期格式验证 年份不能小于1900
                                        if (validInfo.Type == Bin2018080613140601.OO955Q5E9GWPI870XI9T("9") || validInfo.Type == Bin2018080613140601.OO955Q5E9GWPI870XI9T("B"))
                                        {
                                            if (!string.IsNullOrEmpty(editInfo.Value) && DateTime.TryParse(editInfo.Value, out DateTime daTime) && daTime.Year < 1900)
                                            {
                                                errList.Add(GetErrorData(editInfo.Name, editInfo.WordFieldName, "", Bin2018080613140601.OO955Q5E9GWPI870XI9T("D"), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //身份证号格式验证
                        if (!string.IsNullOrEmpty(validInfo.TypeLinkId) && !string.IsNullOrEmpty(editInfo.Value))
                        {
                            // TypeLinkId names another entry in the same list; the ID-card check
                            // applies only when that entry's value equals the string for key "10",
                            // and a missing linked entry disables the check.
                            var linkModel = projectInfoList.FirstOrDefault(x => x.Id == (validInfo.TypeLinkId));
                            if (linkModel != null && linkModel.Value == Bin2018080613140601.OO955Q5E9GWPI870XI9T("10"))
                            {
                                // On failure the message embeds the entry's value between the
                                // strings for keys "12" and "14".
                                if (!FormatHelper.IsIDCardNumber(editInfo.Value))
                                {
                                    errList.Add(GetErrorData(editInfo.Name, editInfo.WordFieldName, "", Bin2018080613140601.OO955Q5E9GWPI870XI9T("12") + editInfo.Value + Bin2018080613140601.OO955Q5E9GWPI870XI9T("14"), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                                }
                            }
                        }
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Checks each table in two passes: tables with no rows get a single entry, while tables
        /// with rows get one fixed-length error per failing cell plus at most one combined entry
        /// that gathers the required, date and ID-card problems of all rows.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckProjectTableList(BidderFileInfo prjFileInfo, IList<ProjectTable> projectTableList, IList<ValidateInfo> validInfoList, ref List<CheckAndVerifyFileInfo> errList)
        {
            #region 配置表验证
            if (projectTableList != null && projectTableList.Count > 0)
            {
                foreach (var tableInfo in projectTableList)
                {
                    #region 表格部分
                    // Null and empty row lists are treated alike.
                    if (tableInfo.TabRows == null || tableInfo.TabRows.Count == 0)
                    {
                        // TrimEnd removes every trailing '表' from the name before the suffix for
                        // key "16" is appended, e.g. "人员表" gives "人员".
                        if (tableInfo.IsRequired == Bin2018080613140601.OO955Q5E9GWPI870XI9T("1"))
                        {
                            errList.Add(GetErrorData(tableInfo.Name, "", "", tableInfo.Name.TrimEnd('表') + Bin2018080613140601.OO955Q5E9GWPI870XI9T("16"), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                        }
                        else
                        {
                            // An optional empty table listed in HideOrDiabledTableIds gets no
                            // entry; otherwise the entry is built directly rather than through
                            // GetErrorData, with CheckResult from key "18" and the table Code as
                            // WordFieldName.
                            if (!prjFileInfo.HideOrDiabledTableIds.Contains(tableInfo.Id))
                            {
                                errList.Add(new CheckAndVerifyFileInfo()
                                {
                                    CheckContent = tableInfo.Name,
                                    CheckResult = Bin2018080613140601.OO955Q5E9GWPI870XI9T("18"),
                                    ErrorInfo = tableInfo.Name.TrimEnd('表') + Bin2018080613140601.OO955Q5E9GWPI870XI9T("1A"),
                                    WordFieldName = tableInfo.Code
                                });
                            }
                        }
                    }
                    if (tableInfo.TabRows != null && tableInfo.TabRows.Count != 0)
                    {
                        #region 验证各个字段
                        foreach (var item in tableInfo.TabRows)
                        {
                            // Fixed lengths come from TabColumns and are checked for every row, so
                            // three rows failing the same column add three separate errors.
                            foreach (var ti in tableInfo.TabColumns)
                            {
                                ProjectSpecializedInfo colInfo = null;
                                if (item.TabRows.ContainsKey(ti.Id))
                                {
                                    colInfo = item.TabRows[ti.Id];
                                }

                                if (!string.IsNullOrEmpty(ti.FixLength))
                                {
                                    var length = Convert.ToInt32(ti.FixLength);
                                    // A cell missing from the row counts as "": FixLength "6" with
                                    // value "12345" fails because 6 differs from 5, and a missing
                                    // cell fails for any length above zero.
                                    if (length != (colInfo?.Value ?? "").Length)
                                    {
                                        // The content label joins the table and column names with
                                        // the string for key "1C"; the empty wordFieldName makes
                                        // GetErrorData hide the location.
                                        errList.Add(GetErrorData(tableInfo.Name + Bin2018080613140601.OO955Q5E9GWPI870XI9T("1C") + ti.Name, "", "", Bin2018080613140601.OO955Q5E9GWPI870XI9T("1E") + Convert.ToInt32(ti.FixLength).ToString() + Bin2018080613140601.OO955Q5E9GWPI870XI9T("N"), Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                                    }
                                }
                            }
                        }
                        #endregion
                        if (tableInfo.TabRows != null)
                        {
                            // Collects every remaining problem of this table, across all rows,
                            // into one string so that at most one entry per table is added below.
                            string validName = "";
                            foreach (var tabRow in tableInfo.TabRows)
                            {
                                if (tabRow.TabRows != null)
                                {
                                    foreach (var tabColumn in tabRow.TabRows)
                                    {
                                        // Rules are matched by the row's dictionary keys, not by
                                        // TabColumns, so cells without a rule are skipped.
                                        var validModel = validInfoList.FirstOrDefault(v => v.Id == tabColumn.Key);
                                        if (validModel != null)
                                        {
                                            if (validModel.IsRequired == Bin2018080613140601.OO955Q5E9GWPI870XI9T("1") && string.IsNullOrEmpty(tabColumn.Value.Value))
                                            {
                                                var errorMsg = tabColumn.Value.Name + Bin2018080613140601.OO955Q5E9GWPI870XI9T("22");
                                                // A required-empty message is added once per table
                                                // even if many rows share it, e.g. five rows with
                                                // the same empty column give one message; the date
                                                // and ID-card messages below are appended once per
                                                // failing row.
                                                if (!validName.Contains(errorMsg))
                                                {
                                                    validName += errorMsg;
                                                }
                                            }
                                            var validType = validModel.Type;
                                            if (validType == Bin2018080613140601.OO955Q5E9GWPI870XI9T("9") || validType == Bin2018080613140601.OO955Q5E9GWPI870XI9T("B"))
                                            {
                                                if (!string.IsNullOrEmpty(tabColumn.Value.Value) && DateTime.TryParse(tabColumn.Value.Value, out DateTime daTime) && daTime.Year < 1900)
                                                {
                                                    validName = validName + tabColumn.Value.Name + Bin2018080613140601.OO955Q5E9GWPI870XI9T("D");
                                                }
                                            }

                                            //身份证号格式验证
                                            var typeLinkId = validModel.TypeLinkId;
                                            if (!string.IsNullOrEmpty(typeLinkId) && !string.IsNullOrEmpty(tabColumn.Value.Value))
                                            {
                                                // The ID-card switch is looked up first among the
                                                // cells of the same row and, only if no cell has
                                                // that key, among the project-level entries.
                                                var linkColumn = tabRow.TabRows.Where(x => x.Key == (typeLinkId)).Select(x => x.Value).FirstOrDefault();
                                                bool isIdCard = false;
                                                if (linkColumn != null)
                                                {
                                                    isIdCard = linkColumn.Value == Bin2018080613140601.OO955Q5E9GWPI870XI9T("10");
                                                }
                                                else
                                                {
                                                    isIdCard = prjFileInfo.ProjectInfoList.Where(x => x.Id == (typeLinkId)).Select(x => x.Value).FirstOrDefault() == Bin2018080613140601.OO955Q5E9GWPI870XI9T("10");
                                                }
                                                // As in CheckProjectInfoList, the check applies only
                                                // when the switch value equals the string for key
                                                // "10".
                                                if (isIdCard)
                                                {
                                                    if (!FormatHelper.IsIDCardNumber(tabColumn.Value.Value))
                                                    {
                                                        validName = validName + tabColumn.Value.Name + Bin2018080613140601.OO955Q5E9GWPI870XI9T("12") + tabColumn.Value.Value + Bin2018080613140601.OO955Q5E9GWPI870XI9T("24");
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }
                            if (!string.IsNullOrEmpty(validName))
                            {
                                // TrimEnd(',') strips only trailing comma characters from the
                                // combined text, and the single entry carries the table Code so
                                // its location can be shown.
                                validName = validName.TrimEnd(',');
                                errList.Add(GetErrorData(tableInfo.Name, tableInfo.Code, "", validName, Bin2018080613140601.OO955Q5E9GWPI870XI9T("5")));
                            }
                        }
                    }
                    #endregion
                }
            }
            #endregion
        }

        /// <summary>
        /// 检查不通过的结果文字, GetErrorData 的默认结果
        /// </summary>
        public const string ERROR = "不通过";

        /// <summary>
        /// 配置根节点上的项目编号属性名
        /// </summary>
        public const string ProjectCode = "ProjectCode";

        /// <summary>
        /// Builds one result entry with the given texts; Idx defaults to "" and, when wordFieldName
        /// is null or empty, IsVisibilityLocation is set to Hidden, otherwise that property keeps
        /// whatever default CheckAndVerifyFileInfo gives it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CheckAndVerifyFileInfo GetErrorData(string checkContent, string wordFieldName, string idx = "", string errorInfo = "不能为空", string checkResult = "不通过")
        {
            var errData = new CheckAndVerifyFileInfo()
            {
                Idx = idx,
                CheckContent = checkContent,
                CheckResult = checkResult,
                ErrorInfo = errorInfo,
                WordFieldName = wordFieldName
            };
            if (string.IsNullOrEmpty(wordFieldName))
            {
                errData.IsVisibilityLocation = Visibility.Hidden;
            }
            return errData;
        }

        #region 解析
        /// <summary>
        /// Writes each project entry's value into doc at the XmlNodePath of its rule. Entries are
        /// skipped when they have no rule, when IsEvaluate is the string for key "1", when the path
        /// is empty, or when the path resolves to no node; hidden entries with a LinkID are never
        /// written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GenerateProjectInfoList(XmlDocument doc, IList<ProjectNumberInfo> projectInfos, IList<ValidateInfo> validInfoList)
        {
            // A null or empty entry list leaves doc unchanged.
            if (projectInfos == null || projectInfos.Count == 0) return;

            foreach (var baseInfo in projectInfos)
            {
                var info = validInfoList.FirstOrDefault(v => v.Id == baseInfo.Id);
                if (info != null)
                {
                    if (info.IsEvaluate == Bin2018080613140601.OO955Q5E9GWPI870XI9T("1"))
                    {
                        continue;
                    }
                    string savePath = info.XmlNodePath;
                    if (!string.IsNullOrEmpty(savePath))
                    {
                        // A hidden linked entry whose path is shared with another rule is skipped
                        // before the path is resolved, so that other rule's node is left to that
                        // other rule; a hidden linked entry with a path of its own still reaches
                        // the resolve step, but the condition further down blocks the write.
                        if (!string.IsNullOrEmpty(info.LinkID) && validInfoList.Any(x => x.XmlNodePath == savePath && x.Id != info.Id) && baseInfo.IsHide)
                        {
                            continue;
                        }

                        // The path is resolved from the document root through XmlHelper.MakeXPath;
                        // a null result skips the entry.
                        XmlNode node = XmlHelper.MakeXPath(doc, null, savePath);
                        if (node == null)
                        {
                            continue;
                        }

                        if (string.IsNullOrEmpty(info.LinkID) || (!baseInfo.IsHide))
                        {
                            // An empty value is written as is, so the date conversion below is
                            // only reached with non-empty text.
                            if (string.IsNullOrEmpty(baseInfo.Value))
                            {
                                XmlHelper.WriteNodeValue(node, baseInfo.Value);
                            }
                            else if (info.Type.Contains(Bin2018080613140601.OO955Q5E9GWPI870XI9T("9")))
                            {
                                // Any type containing the string for key "9" is treated as a date:
                                // an exact match uses the format for key "31" and every other such
                                // type uses key "33". The text must parse as a date here, since
                                // Convert.ToDateTime throws otherwise.
                                if (info.Type == Bin2018080613140601.OO955Q5E9GWPI870XI9T("9"))
                                {
                                    XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString(Bin2018080613140601.OO955Q5E9GWPI870XI9T("31")));
                                }
                                else
                                {
                                    XmlHelper.WriteNodeValue(node, Convert.ToDateTime(baseInfo.Value).ToString(Bin2018080613140601.OO955Q5E9GWPI870XI9T("33")));
                                }
                            }
                            else
                            {
                                XmlHelper.WriteNodeValue(node, baseInfo.Value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes every row of every configured table into doc. Each table's target node comes from
        /// the config element whose id attribute equals the table Id, and each row becomes an
        /// element numbered by a running counter, with one child per visible column. For "or"
        /// tables, an extra child carries a partner number shared by all rows of a table. Tables
        /// without a config element or path attribute are skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GenerateProjectTables(XmlDocument doc, System.Xml.Linq.XElement xElementConfig, IList<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList, BidderFileInfo currentProjectInfo)
        {
            var projTables = currentProjectInfo.ProjectTableList;
            if (projTables == null || projTables.Count == 0) return;
            // partnerIdx, oldId and oldpId carry the "or" partner numbering from one table to the
            // next within this call.
            int partnerIdx = 0;
            string oldId = "";
            string oldpId = "";
            // Holds the paths already cleared in this call, so several tables sharing one path
            // append to the same node instead of wiping each other's rows.
            List<string> existXpath = new List<string>(); //记录存在的 table count
            // The row counter runs on across consecutive "or" tables with the same Code and
            // otherwise restarts at 1.
            int idx = 1;//记录数量
            string tableOldCode = "";
            foreach (var tableInfo in projTables)
            {
                // The config element is searched among the children named by key "37" under the
                // children named by key "35"; its attribute named by key "39" must equal the table
                // Id, and its attribute named by key "3B" gives the XPath.
                var tableInfoValid = xElementConfig.Elements((Bin2018080613140601.OO955Q5E9GWPI870XI9T("35"))).Elements((Bin2018080613140601.OO955Q5E9GWPI870XI9T("37"))).FirstOrDefault(t => t.Attribute((Bin2018080613140601.OO955Q5E9GWPI870XI9T("39"))) != null && t.Attribute((Bin2018080613140601.OO955Q5E9GWPI870XI9T("39"))).Value == tableInfo.Id);
                if (tableInfoValid != null && tableInfoValid.Attribute((Bin2018080613140601.OO955Q5E9GWPI870XI9T("3B"))) != null && !string.IsNullOrEmpty(tableInfoValid.Attribute((Bin2018080613140601.OO955Q5E9GWPI870XI9T("3B"))).Value))
                {
                    var xmlPath = tableInfoValid.Attribute((Bin2018080613140601.OO955Q5E9GWPI870XI9T("3B"))).Value;
                    var node = doc.SelectSingleNode(xmlPath);
                    if (node == null)
                    {
                        //路径不存在
                        node = XmlHelper.MakeXPath(doc, null, xmlPath);
                    }

                    // Only the first table to use a path clears the node: with two tables on one
                    // path, the first clears it and appends its rows, and the second appends after
                    // them.
                    if (!existXpath.Contains(xmlPath))
                    {
                        node.InnerXml = "";
                        existXpath.Add(xmlPath);
                    }

                    // Example: "or" tables with Code X having 2 and 3 rows are numbered 1–2 and
                    // 3–5; a non-"or" table or a new Code restarts at 1. tableOldCode changes even
                    // for tables with no rows.
                    if (!tableInfo.IsOr || (tableOldCode != tableInfo.Code))
                    {
                        idx = 1;
                    }
                    tableOldCode = tableInfo.Code;

                    if (tableInfo.TabRows != null)
                    {
                        // Columns are ordered by GenerateIdx; OrderBy is stable, so equal keys
                        // keep their original order.
                        var sortCol = tableInfo.TabColumns.OrderBy(t => (t.GenerateIdx).ToInt()).ToArray();
                        foreach (var tabRow in tableInfo.TabRows)
                        {
                            // A TableValidate with this table's Id must exist, since its row name,
                            // code and attribute name are used below without a check.
                            var validTable = validTableList.FirstOrDefault(t => t.Id == tableInfo.Id);
                            var xmlTableRowNode = doc.CreateElement(validTable.XmlRowName);
                            // Each row element gets the row number under the attribute for key
                            // "41" and its GetJGCode form under the attribute for key "43".
                            XmlHelper.WriteAttribute(doc, idx.ToString(), xmlTableRowNode, Bin2018080613140601.OO955Q5E9GWPI870XI9T("41"));
                            var jgCodeIdx = GetJGCode(idx);
                            XmlHelper.WriteAttribute(doc, jgCodeIdx, xmlTableRowNode, Bin2018080613140601.OO955Q5E9GWPI870XI9T("43"));

                            #region 验证各个字段

                            // A row whose cell dictionary is null is still appended below as an
                            // empty element and still consumes a row number.
                            if (tabRow.TabRows != null)
                            {
                                // colIdx counts only the columns actually written, so column codes
                                // stay contiguous: with three columns and the second hidden, the
                                // written ones get 1 and 2.
                                int colIdx = 1;
                                for (int index = 0; index < sortCol.Length; index++)
                                {
                                    var columnInfo = sortCol[index];
                                    var columnValid = validInfoList.FirstOrDefault(v => v.Id == columnInfo.Id);
                                    // Hiding comes from the rule's IsHide, not from the cell;
                                    // columns with no rule or an empty path are left out as well.
                                    if (columnValid != null && !columnValid.IsHide)//页面隐藏 验证成立时隐藏
                                    {
                                        string xmlColNodePath = columnValid.XmlNodePath;
                                        if (!string.IsNullOrEmpty(xmlColNodePath))
                                        {
                                            var col = tabRow.TabRows.ContainsKey(columnInfo.Id) ? tabRow.TabRows[columnInfo.Id] : null;
                                            // The rule's XmlNodePath becomes the element name, so
                                            // it must be a valid XML name here rather than a path.
                                            var column_node = doc.CreateElement(xmlColNodePath);
                                            // For TypeInword key "45" the value is lower-cased and
                                            // compared with the string for key "1"; a match writes
                                            // key "47", and anything else, including a missing or
                                            // empty cell, writes key "49".
                                            if (columnValid.TypeInword == Bin2018080613140601.OO955Q5E9GWPI870XI9T("45"))
                                            {
                                                bool isChecked = col?.Value != null && !string.IsNullOrEmpty(col.Value) && col.Value.ToLower() == Bin2018080613140601.OO955Q5E9GWPI870XI9T("1");
                                                XmlHelper.WriteNodeValue(column_node, isChecked ? Bin2018080613140601.OO955Q5E9GWPI870XI9T("47") : Bin2018080613140601.OO955Q5E9GWPI870XI9T("49"));
                                            }
                                            else//如果是或 或里面子关联标签没显示 那么父标签标识和子标签的标识相同，会被不显示的标签覆盖
                                            {
                                                // In an "or" table the identity column receives the
                                                // row number itself, whatever the cell holds.
                                                if (tableInfo.IsOr && columnValid.Identity == Bin2018080613140601.OO955Q5E9GWPI870XI9T("1"))
                                                {
                                                    XmlHelper.WriteNodeValue(column_node, idx.ToString());
                                                }
                                                else if (col?.Value != null && !string.IsNullOrEmpty(col.Value))
                                                {
                                                    DateTime dt;
                                                    // Dates are formatted by type: key "9" uses format
                                                    // key "31", key "4B" uses OutputFormat or else key
                                                    // "4D", and key "B" uses key "33"; text that does
                                                    // not parse is written unchanged.
                                                    if (columnValid.Type == Bin2018080613140601.OO955Q5E9GWPI870XI9T("9") && DateTime.TryParse(col.Value, out dt))
                                                    {
                                                        XmlHelper.WriteNodeValue(column_node, dt.ToString(Bin2018080613140601.OO955Q5E9GWPI870XI9T("31")));
                                                    }
                                                    else if (columnValid.Type == Bin2018080613140601.OO955Q5E9GWPI870XI9T("4B") && DateTime.TryParse(col.Value, out dt))
                                                    {
                                                        if (!string.IsNullOrEmpty(columnValid.OutputFormat))
                                                            XmlHelper.WriteNodeValue(column_node, dt.ToString(columnValid.OutputFormat)); //输出格式 日期时间格式
                                                        else
                                                            XmlHelper.WriteNodeValue(column_node, dt.ToString(Bin2018080613140601.OO955Q5E9GWPI870XI9T("4D")));
                                                    }
                                                    else if (columnValid.Type == Bin2018080613140601.OO955Q5E9GWPI870XI9T("B") && DateTime.TryParse(col.Value, out dt))
                                                    {
                                                        XmlHelper.WriteNodeValue(column_node, dt.ToString(Bin2018080613140601.OO955Q5E9GWPI870XI9T("33")));
                                                    }
                                                    else
                                                    {
                                                        XmlHelper.WriteNodeValue(column_node, col.Value);
                                                    }
                                                }
                                                else
                                                {
                                                    // An empty cell stays without a value unless the
                                                    // type is key "4F" or InputValid contains key "51",
                                                    // and OutputFormat equals key "53", in which case
                                                    // the string for key "55" is written.
                                                    if (columnValid.Type == Bin2018080613140601.OO955Q5E9GWPI870XI9T("4F") ||
                                                        (columnValid.InputValid ?? "").Contains(Bin2018080613140601.OO955Q5E9GWPI870XI9T("51")))
                                                    {
                                                        if (columnValid.OutputFormat == Bin2018080613140601.OO955Q5E9GWPI870XI9T("53"))
                                                        {
                                                            XmlHelper.WriteNodeValue(column_node, Bin2018080613140601.OO955Q5E9GWPI870XI9T("55"));
                                                        }
                                                    }
                                                }
                                            }
                                            //属性
                                            XmlHelper.WriteAttribute(doc, colIdx.ToString(), column_node, Bin2018080613140601.OO955Q5E9GWPI870XI9T("57"));
                                            // The column code is the table's Code followed by the
                                            // padded colIdx from GetColumnCode, stored under the
                                            // attribute for key "59".
                                            var colCode = GetColumnCode(validTable.Code, colIdx);
                                            XmlHelper.WriteAttribute(doc, colCode, column_node, Bin2018080613140601.OO955Q5E9GWPI870XI9T("59"));
                                            //如果是名录表头部的信息已经生成在文件夹下了，那么在下面就不用生成，只需要生成一个属性
                                            if (!string.IsNullOrEmpty(columnInfo.LinkHeaderId))
                                            {
                                                // For columns tied to a header entry, the attribute
                                                // named by AttributeNameInXml takes that project
                                                // entry's value (null when no entry matches);
                                                // otherwise it takes the column name.
                                                var gecheng = currentProjectInfo.ProjectInfoList.Where(x => x.Id == (columnInfo.LinkHeaderId)).Select(x => x.Value).FirstOrDefault();
                                                XmlHelper.WriteAttribute(doc, gecheng, column_node, validTable.AttributeNameInXml);
                                            }
                                            else
                                            {
                                                XmlHelper.WriteAttribute(doc, columnInfo.Name, column_node, validTable.AttributeNameInXml);
                                            }
                                            xmlTableRowNode.AppendChild(column_node);
                                            // The counter advances only after a column is
                                            // appended, so the "or" element below takes the next
                                            // free index.
                                            colIdx++;
                                        }
                                    }
                                }
                                //如果"或"添加父元素id
                                if (validTable.IsOr == Bin2018080613140601.OO955Q5E9GWPI870XI9T("1"))
                                {
                                    // partnerIdx resets to 0 when the parent PId changes and
                                    // increments when the table Id changes, so all rows of one
                                    // table share a number: tables A and B under P, then C under
                                    // Q, give A=1, B=2, C=1.
                                    if (oldpId != validTable.PId) partnerIdx = 0;
                                    oldpId = validTable.PId;
                                    if (oldId != validTable.Id) partnerIdx++;
                                    oldId = validTable.Id;
                                    // The extra element, named by key "5B", holds partnerIdx and
                                    // uses the next colIdx for its index and code attributes, with
                                    // the attribute for AttributeNameInXml set to key "5D".
                                    var columnNode = doc.CreateElement(Bin2018080613140601.OO955Q5E9GWPI870XI9T("5B"));
                                    XmlHelper.WriteNodeValue(columnNode, partnerIdx.ToString());
                                    XmlHelper.WriteAttribute(doc, colIdx.ToString(), columnNode, Bin2018080613140601.OO955Q5E9GWPI870XI9T("57"));
                                    var colCode = GetColumnCode(validTable.Code, colIdx);
                                    XmlHelper.WriteAttribute(doc, colCode, columnNode, Bin2018080613140601.OO955Q5E9GWPI870XI9T("59"));
                                    XmlHelper.WriteAttribute(doc, Bin2018080613140601.OO955Q5E9GWPI870XI9T("5D"), columnNode, validTable.AttributeNameInXml);
                                    xmlTableRowNode.AppendChild(columnNode);
                                }
                            }
                            #endregion

                            // The counter increments once per row, so rows continue numbering
                            // across grouped "or" tables as set above.
                            node.AppendChild(xmlTableRowNode);
                            idx++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pads a row number with a prefix chosen by range: 1 to 9 (and zero or negative) get the
        /// string for key "5F", 10 to 98 get key "55", and 99 or more are returned bare, e.g. 120
        /// gives "120".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetJGCode(int idx)
        {
            string str = "";
            if (idx <= 9)
            {
                str += Bin2018080613140601.OO955Q5E9GWPI870XI9T("5F") + idx.ToString();
            }
            else if (idx > 9 && idx < 99)//99以上就要2位 
            {
                str += Bin2018080613140601.OO955Q5E9GWPI870XI9T("55") + idx.ToString();
            }
            else
            {
                str += idx.ToString();
            }
            return str;
        }

        /// <summary>
        /// Appends idx to parentId with a range-dependent prefix: up to 9 gets the string for key
        /// "55" before the digits, 10 to 98 are appended bare, and for 99 or more nothing is
        /// appended, so the result is parentId alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetColumnCode(string parentId, int idx)
        {
            string codeStr = "";
            if (idx <= 9)
            {
                codeStr += Bin2018080613140601.OO955Q5E9GWPI870XI9T("55") + idx.ToString();
            }
            else if (idx > 9 && idx < 99)//99以上就要2位 
            {
                codeStr += idx.ToString();
            }
            return parentId + codeStr;
        }

        /// <summary>
        /// Writes str into the first node the XPath selects; when nothing matches, doc is left
        /// unchanged and no node is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetXmlContent(XmlDocument doc, string xmlBasePath, string str)
        {
            XmlNode node = doc.SelectSingleNode(xmlBasePath);
            if (node == null) return;

            XmlHelper.WriteNodeValue(node, str);
        }
        #endregion
    }
}
