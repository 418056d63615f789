/*
 * Holds table codes, bookmark names and mark ids for one area's verification rules, and builds a
 * qualification summary string from project tables. GetZzContent finds the tables that match a
 * code and walks each row's field entries, collecting their values in order. It formats each row
 * with a resource template, chosen by the qualification kind and by the first value. It joins rows
 * and tables with separators and wraps the result. For company qualifications it also looks up a
 * level id in the bidder file's select lists, and when that check fails it adds extra text to the
 * row. GetLocationFieldCode resolves a rule code through a static map and falls back to an empty
 * string.
 */
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Sj
{
    /// <summary>
    /// All the logic is in static members; the instance and static constructors are empty.
    /// </summary>
    public class Env_Sj : BaseEnv
    {
        public Env_Sj() { }

        static Env_Sj()
        { }

        #region 自定应用规则的Cs映射关系字符串

        #region 三级
        /// <summary>
        /// 企业资质在[]字段表中的表代码
        /// </summary>
        public const string QyzzTableCode = "BZ01020071";

        /// <summary>
        /// 企业资质在[]字段表中所属明细的表代码
        /// </summary>
        public const string QyzzmsCode = "BZ01020022";

        /// <summary>
        /// 项目负责人资质在[]字段表中的表代码
        /// </summary>
        public const string XmfzrzzTableCode = "BZ01020072";

        /// <summary>
        /// 项目负责人资质在[]字段表中所属明细的表代码
        /// </summary>
        public const string XmfzrzzmsCode = "BZ01020023";
        #endregion

        #region 投标人信息

        /// <summary>
        /// 招标文件中对标签名称
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";

        /// <summary>
        /// 投标单位基本信息 源表的TableCode
        /// </summary>
        public const string BidderTableCode = "BT01060001";

        /// <summary>
        /// 项目负责人简历、业绩及奖惩情况 源表的TableCode
        /// </summary>
        public const string XmfzrjlbTableCode = "BT01060006";

        /// <summary>
        /// 投标单位信息 标签markId
        /// </summary>
        public const string BidProjectInfoMarkId = "201908204401";

        /// <summary>
        /// 投标人资质信息清单 源表的TableCode
        /// </summary>
        public const string BidderZzInfoTableCode = "BT01060002";

        /// <summary>
        /// 投标人资质信息清单 源表的TableCode
        /// </summary>
        public const string BidderZyjxhryTableCode = "BT01060003";

        /// <summary>
        /// 投标人近年代表项目情况信息 源表的TableCode
        /// </summary>
        public const string BidderXmyjTableCode = "BT01060004";
        #endregion
        #endregion


        #region 自定义规则的模块化方法


        /// <summary>
        /// 获取三级、二级资质Str
        /// </summary>
        /// <param name="tableCode">表信息Code</param>
        /// <param name="isQyzz">是否为企业资质类型</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // Rows are joined by one resource separator and tables by another; the trailing
            // separator of each kind is trimmed later.
            string ret = "";

            // Several tables may share the code, and each one contributes its own group of rows.
            var prjZzTables = prjTables.Where(t => t.Code == tableCode);

            // prjZzTables is a deferred query, so Count() and the loop below each enumerate
            // prjTables.
            if (prjZzTables != null && prjZzTables.Count() > 0)
            {
                foreach (var item in prjZzTables)
                {
                    var tabRows = item.TabRows;

                    // A table with no rows adds nothing, not even a table separator.
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var tab in tabRows)
                        {
                            // Rows whose field dictionary is null or empty are skipped.
                            if (tab.TabRows != null && tab.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();

                                // Values are collected in the dictionary's enumeration order, so
                                // the positions used below depend on that order. Entries whose
                                // Name equals one resource name are dropped, which shifts the
                                // later positions down by one.
                                foreach (KeyValuePair<string, ProjectSpecializedInfo> ms in tab.TabRows)
                                {
                                    var ProjectSpecializedInfo = ms.Value;

                                    if (ProjectSpecializedInfo.Name != FileVerification.Common.FileVerificationResource._pjHnezhXEpDxcMARU)
                                    {
                                        valueList.Add(ProjectSpecializedInfo.Value);
                                    }
                                }

                                // Rows with too few values for the positions read below are
                                // skipped entirely and add no separator.
                                if (valueList.Count >= 3 && (isQyzz ? valueList.Count >= 7 : (valueList.Count >= 4 || valueList[0] != FileVerification.Common.FileVerificationResource._pjjsdw)))
                                {
                                    var valueStr = "";

                                    // Company rows reach here only with at least seven values, so
                                    // indices 0 to 6 exist; index 7 exists only when the count
                                    // exceeds seven.
                                    if (isQyzz)
                                    {
                                        // The level id comes from the first non-empty value among
                                        // positions 2, 3, 4, 5 and 1, checked in that order. Each
                                        // branch picks a select list by a resource name or id,
                                        // finds the option whose Value matches, and takes the
                                        // first non-empty LevelId. If no branch applies, the id
                                        // stays empty.
                                        var djLevelId = "";

                                        if (!string.IsNullOrEmpty(valueList[2]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Name == FileVerification.Common.FileVerificationResource._pjRqhzejxJSqbywkOCk).Select(x => x.OptionList.Where(y => y.Value == valueList[2]).Select(z => z.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[3]) && valueList.Count > 7)
                                        {
                                            // In this branch the select list is named by
                                            // valueList[7] itself, so the branch needs more than
                                            // seven values.
                                            djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[7]).Select(x => x.OptionList.Where(y => y.Value == valueList[3]).Select(z => z.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[4]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Id == FileVerification.Common.FileVerificationResource._pjGHScQG).Select(x => x.OptionList.Where(y => y.Value == valueList[4]).Select(z => z.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[5]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Id == FileVerification.Common.FileVerificationResource._pjWvCYefMQctpyXundfp).Select(x => x.OptionList.Where(y => y.Value == valueList[5]).Select(z => z.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[1]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Id == FileVerification.Common.FileVerificationResource._pjGQFnaxWSjfuJAFbb).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        }

                                        // A row counts as checked only when a level id was found
                                        // and a select list with that id has a first option whose
                                        // Value equals valueList[6]. An empty level id
                                        // short-circuits the lookup to false.
                                        var dqTypeIsChecked = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[6]);

                                        // Template slots 0 to 8 receive values 0, 1, 2, then 7 or
                                        // empty, then 3, 4, 5, 6, and finally a resource text that
                                        // is empty when the row checked.
                                        valueStr = string.Format(FileVerification.Common.FileVerificationResource._pjAEWoxQ, valueList[0], valueList[1], valueList[2], valueList.Count > 7 ? valueList[7] : "", valueList[3], valueList[4], valueList[5], valueList[6], dqTypeIsChecked ? "" : FileVerification.Common.FileVerificationResource._pjtx);
                                    }
                                    else
                                    {
                                        // Rows starting with this resource value pass the filter
                                        // only with at least four values, so index 3 exists here.
                                        // Other rows use only positions 1 and 2.
                                        if (valueList[0] == FileVerification.Common.FileVerificationResource._pjjsdw)
                                        {
                                            // When value 3 is empty, the second value loses its
                                            // first occurrence of a resource text and the third
                                            // slot is empty. Otherwise value 3 has every
                                            // occurrence of one resource text replaced by another,
                                            // and the second value is kept as is.
                                            if (string.IsNullOrEmpty(valueList[3]))
                                            {
                                                valueStr = string.Format(FileVerification.Common.FileVerificationResource._pjPrllkq, valueList[0], valueList[1].ReplaceFirst(FileVerification.Common.FileVerificationResource._pjBYYFfIMvZHa, ""), string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(FileVerification.Common.FileVerificationResource._pjOZh, FileVerification.Common.FileVerificationResource._pjcT));
                                            }
                                            else
                                            {
                                                valueStr = string.Format(FileVerification.Common.FileVerificationResource._pjXDYWKy, valueList[0], valueList[1], string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(FileVerification.Common.FileVerificationResource._pjOZh, FileVerification.Common.FileVerificationResource._pjcT));
                                            }

                                        }
                                        else
                                        {
                                            valueStr = string.Format(FileVerification.Common.FileVerificationResource._pjbavrgTPoPtED, valueList[1], valueList[2]);
                                        }
                                    }

                                    // Each formatted row is followed by the row separator, even
                                    // when it is the last row.
                                    ret = ret + valueStr + FileVerification.Common.FileVerificationResource._pjNXx;
                                }
                            }
                        }

                        // Drops the row separator after this table's last row before the table
                        // separator is added. A table whose rows were all skipped still adds a
                        // table separator.
                        ret = ret.TrimEnd(FileVerification.Common.FileVerificationResource._pjNXx);

                        ret += FileVerification.Common.FileVerificationResource._pjUpw;
                    }
                }
            }

            // Removes the table separator left after the last table.
            ret = ret.TrimEnd(FileVerification.Common.FileVerificationResource._pjUpw);

            // Only a non-empty result is wrapped: company qualifications get a resource prefix and
            // suffix, and other qualifications get only a prefix. With no usable rows the method
            // returns an empty string.
            if (!string.IsNullOrEmpty(ret))
            {
                if (isQyzz)
                {
                    ret = FileVerification.Common.FileVerificationResource._pjDXpUfm + ret + FileVerification.Common.FileVerificationResource._pjVMFTTxIdmlo;
                }
                else
                {
                    ret = FileVerification.Common.FileVerificationResource._pjyfGQ + ret;
                }
            }

            return ret;
        }
        #endregion


        #region ==============定位规则的映射关系字符串===============

        /// <summary>
        /// 自定义规则Cs映射关系字符串
        /// </summary>
        static Dictionary<string, string> LocationFieldCodeMap = new Dictionary<string, string>
        {
           {"","" }
        };

        /// <summary>
        ///自定义规则方法  
        /// </summary>
        /// <param name="code">规则编码</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public static string GetLocationFieldCode(string code)
        {
            // Codes not in the map return string.Empty. A null code makes ContainsKey throw
            // ArgumentNullException.
            if (LocationFieldCodeMap.ContainsKey(code))
            {
                return LocationFieldCodeMap[code];
            }
            return string.Empty;
        }
        #endregion
    }
}
