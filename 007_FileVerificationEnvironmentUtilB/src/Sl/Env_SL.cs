/*
 * Builds display text and row data for one regional bid-file environment from project tables:
 * GetZzContent and GetContent scan every table matching a code, skip each row's delete-flag field
 * and format the remaining values into lines joined with "<br>". JsbContentSplit checks that the
 * image files named in each technical-plan row exist and splits rows whose label text is too long
 * into several new rows through SplitText. The static arrays and dictionary are lookup data for
 * IsTableCanClearData, GetLocationFieldCode and callers that pick output codes. All state is
 * static and read-only after type initialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Common;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl
{
    /// <summary>
    /// Regional subclass of BaseEnv; apart from the IsTableCanClearData override, its members are
    /// static and need no instance.
    /// </summary>
    public class Env_Sl : BaseEnv
    {
        public const string QyzzTableCode = "CZ04010027"; // 投标单位的企业资质
        public const string QyzzmsCode = "CZ04010026"; // 企业资质表的描述
        public const string XmfzrzzTableCode = "CZ04010029"; // 拥有主要管理人员主要为项目负责人的职称
        public const string XmfzrzzmsCode = "CZ04010028"; // 项目负责人职称的描述
        /// <summary>
        /// Table code with no description; not read by any method here.
        /// </summary>
        public const string ZygczgjTableCode = "CZ04020102";
        public const string BidderInfoBookmark = "投标单位信息"; // 投标单位信息
        public const string BidderTableCode = "CT04020018";  // 基本信息表的表字典编码
        public const string XmfzrjlbTableCode = "CT04020024"; // 拥有建造师注册证书的人的信息表的表字典编码

        public const string BidProjectInfoMarkId = "201908204401"; // 企业投标一览表中，项目经理的职称信息位置
        public const string BidXmzzgljgMarkId = "201909060002"; // 企业投标一览表中，项目负责人的项目证书及管建情况位置

        public const string BidderZzInfoTableCode = "CT04020019"; // 投标单位的企业资质表的表字典编码
        public const string BidderZyjxhryTableCode = "CT04020020";
        public const string BidderXmyjTableCode = "CT04020021"; // 投标单位的业绩工程量信息表的表字典编码

        public const string BidderQxzrqCode = "CT04010040";

        public const string BHG_MD = "CZ04010043";
        public const string HqzbEndTime = "CZ04010048";

        /// <summary>
        /// Directory name formed from a table code plus the suffix "Images"; not read by any method
        /// here.
        /// </summary>
        public const string JsbImageDirName = "CT04020052Images";
        /// <summary>
        /// 人员表（外委工人、建造师、人工费合同、安全生产管理人员）的编码与对应的定位字段
        /// </summary>
        public const string WawGgrTableCode = "CT04020025";
        /// <summary>
        /// Each table code below is paired with a field code made of the same code plus "Ex";
        /// locationFieldCodeDict holds the four pairs.
        /// </summary>
        public const string WawGgrTableField = "CT04020025Ex";
        public const string JzsGgrTableCode = "CT04020026";
        public const string JzsGgrTableField = "CT04020026Ex";
        public const string RgfhgsTableCode = "CT04020027";
        public const string RgfhgsTableField = "CT04020027Ex";
        public const string AqscgrsTableCode = "CT04020028";
        public const string AqscgrsTableField = "CT04020028Ex";

        /// <summary>
        /// 企业资质中不加“（财建〔2014〕959号）”的两个类别，与其他地区相同
        /// </summary>
        public const string QyzzDjDJ = "交通工程承包";
        public const string QyzzDjJS = "机电承包";
        /// <summary>
        /// Holds three of the four personnel table codes; RgfhgsTableCode is not in it.
        /// IsTableCanClearData tests membership in this array.
        /// </summary>
        static string[] dontClearTableCodes = new string[]
        {
            Env_Sl.WawGgrTableCode, Env_Sl.JzsGgrTableCode, Env_Sl.AqscgrsTableCode
        };

        /// <summary>
        /// Keyed by table code, so each of the four codes maps to exactly one field code, and
        /// GetLocationFieldCode reads it.
        /// </summary>
        static Dictionary<string, string> locationFieldCodeDict = new Dictionary<string, string>
        {
            {Env_Sl.WawGgrTableCode, Env_Sl.WawGgrTableField },
            {Env_Sl.JzsGgrTableCode, Env_Sl.JzsGgrTableField },
            {Env_Sl.RgfhgsTableCode, Env_Sl.RgfhgsTableField },
            {Env_Sl.AqscgrsTableCode, Env_Sl.AqscgrsTableField }
        };
        /// <summary>
        /// Mixes dictionary codes with bookmark and section names, including the BidderInfoBookmark
        /// text; order is kept as listed for whoever reads the array.
        /// </summary>
        public static string[] JsbOutputCodes = new string[]
        {
            "CT04010055",
            "CT04010000",
            "CT04010001",
            "CZ04010050",
            "CT04010007",
            "CZ04010047",
            "CZ04010026",
            "CZ04010027",
            "CT04020039",
            "CT04020040",
            "CT04020041",
            "CT04020042",
            "CZ04010051",
            "投标单位信息",
            "BidderInfo",
            "BidderLegalLetter",
            "BidderAuthorization",
            "CompanyEx",
            "CompanyAuthorization",
        };
        /// <summary>
        /// Shares its first five codes with JsbOutputCodes; the entries after that are specific to
        /// this list.
        /// </summary>
        public static string[] SwbOutputCodes = new string[]
        {
            "CT04010055",
            "CT04010000",
            "CT04010001",
            "CZ04010050",
            "CT04010007",
            "CZ04010052",
            "CZ04010053",
            "CZ04010054",
            "CZ04010055",
            "06拥有的施工抿곸еное情况sgjish",
            "08拥有的电力施工吉吧工程业绩情况",
            "09拥有的可再生能源装机容量情况",
        };

        /// <summary>
        /// 获取企业资质内容
        /// </summary>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // Lines from every matching table are appended here; it stays empty when no table or
            // row qualifies, and then no heading is added.
            string res = "";

            var tabs = prjTables.Where(t => t.Code == tableCode);
            if (tabs != null && tabs.Count() > 0)
            {
                foreach (ProjectTable tabItem in tabs)
                {
                    // 按照表格行
                    ThreadSafeObservableCollection<ProjectSpecializedRowInfo> tabRows = tabItem.TabRows;
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var tr in tabRows)
                        {
                            if (tr.TabRows != null && tr.TabRows.Count > 0)
                            {
                                List<string> valueList = new List<string>();
                                foreach (KeyValuePair<string, ProjectSpecializedInfo> data in tr.TabRows)
                                {
                                    ProjectSpecializedInfo itemData = data.Value;
                                    if (itemData.Name == Common.SysConst.FormConfigItem.DeleteRowFlagControlName)
                                    {
                                        continue;
                                    }
                                    valueList.Add(itemData.Value);
                                }
                                // Rows with fewer than three non-deleted values are skipped
                                // silently; only the first three values are used, so extra columns
                                // are ignored.
                                if (valueList.Count >= 3)
                                {
                                    string lineRes = "";
                                    if (isQyzz)
                                    {
                                        // Looks up the select list whose Name equals the first
                                        // value, then the option whose Value equals the second
                                        // value, and takes the first non-empty LevelId among the
                                        // matches.
                                        var djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[0])
                                                        .Select(y => y.OptionList.Where(x => x.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault())
                                                        .Where(x => !string.IsNullOrEmpty(x))
                                                        .FirstOrDefault();
                                        // Is true only when that LevelId names another select list
                                        // whose first option's Value equals the third value. In
                                        // that case the suffix is left off.
                                        bool is959 = !string.IsNullOrEmpty(djLevelId)
                                                     && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);
                                        // The two categories declared as QyzzDjDJ and QyzzDjJS
                                        // never get the suffix, whatever is959 is.
                                        if (valueList[2] == EnvironmentUtil.BaseEnv.Areas.Sl.Env_Sl.QyzzDjDJ
                                           || valueList[2] == EnvironmentUtil.BaseEnv.Areas.Sl.Env_Sl.QyzzDjJS)
                                        {
                                            lineRes = string.Format("{0}{1}{2}\n", valueList[0], valueList[1], valueList[2]);
                                        }
                                        else
                                        {
                                            lineRes = string.Format("{0}{1}{2}{3}\n", valueList[0], valueList[1], valueList[2],is959?"":"（财建〔2014〕959号）");
                                        }
                                    }
                                    else
                                    {
                                        // Only the opening full-width bracket is removed from the
                                        // second value. Example: values "A", "（B", "C" give
                                        // "A（B）：C\n".
                                        lineRes = string.Format("{0}（{1}）：{2}\n", valueList[0], valueList[1].Replace("（", ""), valueList[2]);
                                    }
                                    // Each line already ends with "\n", so a row contributes
                                    // "line\n<br>" before the table-level trim.
                                    res += lineRes + "<br>";
                                }

                            }
                        }
                        // Runs once per table after all its rows, and "\n" then separates this
                        // table's block from the next table's.
                        res = res.TrimEnd("<br>");
                        res += "\n";
                    }
                }
            }
            // Applies once after all tables, to the accumulated text.
            res = res.TrimEnd("\n");
            if (!string.IsNullOrEmpty(res))
            {
                if (isQyzz)
                {
                    // The qualification heading goes in front and a line break is appended, so the
                    // result ends with a newline only when the text is non-empty.
                    res = @"投标人的资质包括：" + res + @"
";
                }
                else
                {
                    // In the non-qualification branch the label is followed by a line break before
                    // the first row line.
                    res = @"XMFZR：
" + res;
                }
            }
            return res;
        }

        /// <summary>
        /// 获取企业资质内容
        /// </summary>
        public static string GetContent(IList<ProjectTable> prjTables, string tableCode)
        {
            // Stays empty when no table matches or no row has two values.
            string res = "";

            var tabs = prjTables.Where(t => t.Code == tableCode);
            if (tabs != null && tabs.Count() > 0)
            {
                foreach (ProjectTable tabItem in tabs)
                {
                    // 按照表格行
                    ThreadSafeObservableCollection<ProjectSpecializedRowInfo> tabRows = tabItem.TabRows;
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var tr in tabRows)
                        {
                            if (tr.TabRows != null && tr.TabRows.Count > 0)
                            {
                                List<string> valueList = new List<string>();
                                foreach (KeyValuePair<string, ProjectSpecializedInfo> data in tr.TabRows)
                                {
                                    ProjectSpecializedInfo itemData = data.Value;
                                    if (itemData.Name == Common.SysConst.FormConfigItem.DeleteRowFlagControlName)
                                    {
                                        continue;
                                    }
                                    valueList.Add(itemData.Value);
                                }
                                // This takes the second non-deleted value of each row. The rows
                                // are joined with "<br>" and the trailing one is trimmed after
                                // all tables.
                                if (valueList.Count < 2)
                                {
                                    continue;
                                }
                                // With a row whose non-deleted values are "X", "Y", "Z", only "Y"
                                // goes into the result.
                                string lineRes = valueList[1];

                                // Rows from all matching tables are appended to the same string,
                                // so table boundaries are not marked.
                                res += lineRes + "<br>";
                            }
                        }
                    }
                }
            }
            res = res.TrimEnd("<br>");
            return res;
        }

        /// <summary>
        /// 根据表字典编码判断是否可以清除表数据
        /// 用于做与模板相同调表格清除表格内容使用
        /// </summary>
        /// <param name="code">表字典编码</param>
        /// <returns>true可填表可清除 false不可填表不可定制除</returns>
        public override bool IsTableCanClearData(string code)
        {
            // Returns true only for the three codes in dontClearTableCodes and false for every
            // other code, including RgfhgsTableCode.
            return dontClearTableCodes.Contains(code);
        }

        /// <summary>
        /// 根据表格字典编码获取对应的定位字段
        /// </summary>
        public static string GetLocationFieldCode(string code)
        {
            // For example "CT04020025" gives "CT04020025Ex". Codes outside the four personnel
            // tables give string.Empty rather than null.
            if (locationFieldCodeDict.ContainsKey(code))
            {
                return locationFieldCodeDict[code];
            }
            return string.Empty;
        }


        /// <summary>
        /// 拆分技术方案内容
        /// </summary>
        public static IList<ProjectSpecializedRowInfo> JsbContentSplit(BidderFileInfo prjFileInfo, IList<ProjectSpecializedRowInfo> rowInfos)
        {
            // A null or empty input is returned unchanged, so callers may get null back.
            if (rowInfos == null || rowInfos.Count == 0)
            {
                return rowInfos;
            }
            List<ProjectSpecializedRowInfo> rows = new List<ProjectSpecializedRowInfo>();
            string ms_FileDir = Path.Combine(prjFileInfo.BaseDir, "FileRelationFolder");

            List<string> imgList = new List<string>();
            if (Directory.Exists(ms_FileDir))
            {
                // Collects every .bmp under the folder and its subfolders once, for all rows; the
                // list is later matched by full-path substring to size the table allowance.
                imgList.AddRange(Directory.EnumerateFiles(ms_FileDir, "*.bmp", SearchOption.AllDirectories).ToList());
            }
            foreach (var prjRowInfo in rowInfos)
            {
                // The project id may be null; it is then used only in the error text and skips the
                // keyValues lookup.
                var prjId = prjRowInfo.TabRows.FirstOrDefault(x => x.Value.Name == SysConst.DbFiledConfig.ProjectIDControlName).Value?.Value;
                var nameField = prjRowInfo.TabRows.FirstOrDefault(x => x.Value.Name == SysConst.FormConfigItem.LableControlName).Value;
                var contentField = prjRowInfo.TabRows.FirstOrDefault(x => x.Value.Name == SysConst.FormConfigItem.DataControlName).Value;
                // Rows lacking a label or data field are passed through untouched, keeping their
                // place in the output order.
                if (nameField == null || contentField == null)
                {
                    rows.Add(prjRowInfo);
                    continue;
                }
                List<string> valueList = new List<string>();
                if (!string.IsNullOrEmpty(contentField.Value))
                {
                    // The data field holds '|'-separated file names; blank entries are dropped,
                    // and the remaining list also goes to SplitText.
                    valueList.AddRange(contentField.Value.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToArray());
                }
                foreach (var img in valueList)
                {
                    string fileName = Path.Combine(prjFileInfo.BaseDir, "FileRelationFolder", img);
                    // A single missing file aborts the whole call with CustomError, and no partial
                    // list of rows is returned.
                    if (!File.Exists(fileName))
                    {
                        throw new CustomError(prjId + "中" + Path.GetFileName(fileName) + "文件不存在");
                    }
                }
                var prjValue = nameField.Value;
                // Line endings are normalized only for measuring length; the unnormalized prjValue
                // is what SplitText receives.
                var fixPrjValue = prjValue.Replace(Environment.NewLine, "\n").Replace("\r", "\n");
                // Length budget for the label text of one row, reduced below when the project id
                // has a table allowance.
                int baseLength = 20000;
                // Maps a project id to comma-separated name fragments that are searched for in the
                // collected image paths.
                Dictionary<string, string> keyValues = new Dictionary<string, string>
                {
                    {SysConst.FormConfigItem.LableControlName, Common.SysConst.Prj_Jsb_TplConf.PrjManageName },
                    {Common.SysConst.Prj_Jsb_TplConf.PrjManageName, Common.SysConst.Prj_Jsb_TplConf.PrjManageName },
                    {Common.SysConst.Prj_Jsb_TplConf.Prj_SgXdName, Common.SysConst.FormConfigItem.LableControlName },
                    {Common.SysConst.Prj_Jsb_TplConf.PrjDjName, Common.SysConst.FormConfigItem.LableControlName },
                    {Common.SysConst.Prj_Jsb_TplConf.Prj_DqName, Common.SysConst.Prj_Jsb_TplConf.PrjManageName },
                };
                if (prjId != null && keyValues.ContainsKey(prjId))
                {
                    string[] tableNames = keyValues[prjId].Split(',');
                    // For each matching image, the measured length of its file name plus a
                    // newline, plus 4, is added up.
                    int tableLength = imgList.Where(x => tableNames.Any(y => x.Contains(y)))
                                             .Select(x => Path.GetFileName(x))
                                             .ToList()
                                             .Sum(x => Helper.GetTextLength(x + "\n") + 4);
                    // The allowance is never below 200. Example: a sum of 150 is raised to 200,
                    // leaving a budget of 19800.
                    if (tableLength < 200)
                    {
                        tableLength = 200;
                    }
                    baseLength -= tableLength;
                }
                // Only text longer than the budget is split; shorter text keeps the original row.
                if (Helper.GetTextLength(fixPrjValue) > baseLength)
                {
                    List<KeyValueItem> results = new List<KeyValueItem>();
                    // SplitText fills results; each item's Key becomes a new label value and its
                    // Value the new data value.
                    SplitText(results, prjValue, valueList, baseLength);
                    foreach (var item in results)
                    {
                        ProjectSpecializedRowInfo tableRow = new ProjectSpecializedRowInfo();
                        // Each piece gets a fresh Guid RowId, so split rows never share the
                        // original row's id.
                        tableRow.RowId = Guid.NewGuid().ToString();
                        tableRow.TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                        // Every field of the source row is copied into a new
                        // ProjectSpecializedInfo; only the label and data values differ between
                        // pieces.
                        foreach (var field in prjRowInfo.TabRows.Values)
                        {
                            ProjectSpecializedInfo tds = new ProjectSpecializedInfo();
                            tds.Type = field.Type;
                            tds.Name = field.Name;
                            tds.Id = field.Id;
                            tds.WordShowIdx = field.WordShowIdx;
                            tds.IsDefaultDataDisabled = field.IsDefaultDataDisabled;
                            if (field.Name == SysConst.FormConfigItem.LableControlName)
                            {
                                tds.Value = item.Key;
                            }
                            else if (field.Name == SysConst.FormConfigItem.DataControlName)
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    tds.Value = item.Value;
                                }
                                else
                                {
                                    // A null or empty piece value is stored as an empty string,
                                    // never null.
                                    tds.Value = "";
                                }
                            }
                            else
                            {
                                tds.Value = field.Value;

                            }
                            // Fields are keyed by Id, so two source fields with the same Id would
                            // make Add throw.
                            tableRow.TabRows.Add(tds.Id, tds);
                        }
                        rows.Add(tableRow);
                    }
                    // When SplitText returns no pieces, control falls through and the original row
                    // is kept so no content is lost.
                    if (results.Count > 0)
                    {
                        continue;
                    }
                }
                rows.Add(prjRowInfo);
            }
            // The result is always a new list, even when no row was split.
            return rows;
        }


    }
}
