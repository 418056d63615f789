/*
 * Builds the text telling a bidder which certificate copies to supply. It reads the rows of every
 * project table with a given code and turns each row's values into one sentence. The general
 * GetZzContent chooses the sentence template by its isQyzz flag. In qualification mode it also
 * resolves a level id through the bidder file's select lists, which decides whether a ranking
 * proof is demanded. The two-argument overload runs it for the enterprise qualification table, and
 * GetLocationFieldCode reads a static code map.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.IxreRa
{
    public class Env_IxreRa : BaseEnv
    {
        /// <summary>
        ///企业资质原件
        /// </summary>
        public const string QyzzTableCode = "BZ01020071";
        /// <summary>
        ///企业资质证明模式code
        /// </summary>
        public const string QyzzmsCode = "BZ01020022";
        /// <summary>
        ///项目负责人证书原件
        /// </summary>
        public const string XmfzrzzTableCode = "BZ01020072";
        /// <summary>
        ///项目负责人证书证明模式code
        /// </summary>
        public const string XmfzrzzmsCode = "BZ01020023";
        /// <summary>
        ///投标单位信息书签：01.投标人基本情况表
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";
        /// <summary>
        ///投标单位基本情况表Code
        /// </summary>
        public const string BidderTableCode = "BT02010005";
        /// <summary>
        ///投标项目信息书签Id:01.投标书
        /// </summary>
        public const string BidProjectInfoMarkId = "201908204401";
        /// <summary>
        /// 投标单位资质一览表Code
        /// </summary>
        public const string BidderZzInfoTableCode = "BT02010007";
        /// <summary>
        /// 投标拟派项目经理（技术负责人）人员表Code
        /// </summary>
        public const string BidderZyjxhryTableCode = "BT02010008";
        /// <summary>
        /// 投标单位近三年完成的同类工程情况表Code
        /// </summary>
        public const string BidderXmyjTableCode = "BT02010009";

        #region 内置规则
      

        /// <summary>
        /// 执行经济承包人相关信息字段
        /// </summary>
        public static string[] ZrjzsInfoFields = { "承包范围锁定码", "承包合同法律效力", "是匹配模式", "是否具备深化工程量清单复核能力", "有无不合理低价低标的经验", "是否严格按照工程给定的技术标准、要求进行施工", "是否拥有造价过程控制系统","见证单位综合评价","是否有严控工程质量、工期管理经验", "多雨季节控制和处理边坡的经验", "工业厂房、设备运营的技术经验", "施工中的内部协调管理能力" };
        #endregion

        #region 静态方法

        /// <param name="isQyzz">是否企业资质证明</param>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables,string tableCode, bool isQyzz)
        {
            // The result is built by string concatenation. When no table or row yields a sentence
            // it stays empty, and the method then returns an empty string with no header or
            // prefix.
            var sb = "";
         
            var sh = prjTables.Where(t => t.Code == tableCode);

            if (sh != null && sh.Count() > 0)
            {

                foreach (var table in sh)
                {
                    var rows = table.TabRows;
                    if (rows != null && rows.Count > 0) {
                        foreach (var row in rows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                // The indexes used below are positions among the cells left after
                                // dropping any cell named 操作. For example, cells A, 操作, B, C give
                                // the list [A, B, C].
                                var valueList = new List<string>();
                                foreach (var item in row.TabRows)
                                {
                                    var field = item.Value;
                                    if (field.Name != "操作")
                                    {
                                        valueList.Add(field.Value);
                                    }
                                }
                                // Rows with fewer than three values are skipped; the qualification
                                // branch indexes up to column 6, so its rows with fewer than
                                // seven values are skipped too.
                                if (valueList.Count >= (isQyzz ? 7 : 3))
                                {
                                    string content = "";
                                    if (isQyzz)
                                    {
                                        string djLevelId = "";
                                        // The first non-empty of columns 2, 3, 4, 5 and 1 chooses
                                        // the select list that supplies the level id. Column 3
                                        // counts only when an eighth value exists. djLevelId is
                                        // the first non-empty LevelId among options whose Value
                                        // equals that column; it stays null or empty when nothing
                                        // matches.
                                        if (!string.IsNullOrEmpty(valueList[2]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Name == "单位排名").Select(z => z.OptionList.FirstOrDefault(y => y.Value == valueList[2])?.LevelId).FirstOrDefault(m => !string.IsNullOrEmpty(m));
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[3]) && valueList.Count > 7)
                                        {
                                            // Column 7 names the select list in which column 3 is
                                            // looked up.
                                            djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[7]).Select(x => x.OptionList.FirstOrDefault(y => y.Value == valueList[3])?.LevelId).FirstOrDefault(m => !string.IsNullOrEmpty(m));
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[4]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Id == "100").Select(z => z.OptionList.FirstOrDefault(y => y.Value == valueList[4])?.LevelId).FirstOrDefault(m => !string.IsNullOrEmpty(m));
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[5]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Id == "101").Select(z => z.OptionList.FirstOrDefault(y => y.Value == valueList[5])?.LevelId).FirstOrDefault(m => !string.IsNullOrEmpty(m));
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[1]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(x => x.Id == "99").Select(z => z.OptionList.FirstOrDefault(y => y.Value == valueList[1])?.LevelId).FirstOrDefault(m => !string.IsNullOrEmpty(m));
                                        }
                                        // The ranking-proof clause is left out only when a select
                                        // list with the resolved id has a first option equal to
                                        // column 6.
                                        var isMsComplete = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[6]);

                                        // An eighth value, when present, is placed between columns
                                        // 2 and 3. With exactly seven values that slot is empty.
                                        content = string.Format("需提供{0}{1}{2}{3}{4}{5}{6}{7}资格证书复印件{8}。", valueList[0], valueList[1], valueList[2],valueList.Count > 7?  valueList[7]:"", valueList[3], valueList[4], valueList[5], valueList[6],isMsComplete?"":"及单位综合资质排名证明"); 
                                          
                                    }
                                    else
                                    {
                                        // Certificate rows whose first value is 项目负责人 mention a
                                        // practising certificate. If there is no fourth value,
                                        // 造价工程师 is removed once from column 1. Otherwise column 3
                                        // is appended with 临时执业证 stripped. Every other role uses
                                        // only columns 1 and 2.
                                        if (valueList[0] == "项目负责人")
                                        {
                                            if (valueList.Count <= 3 || string.IsNullOrEmpty(valueList[3]))
                                            {
                                                content = string.Format("需提供{0}{1}执业资格证书（注册造价工程师包含{2}）复印件。", valueList[0], Helper.ReplaceFirst(valueList[1], "造价工程师",""), valueList.Count <= 3 || string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace("临时执业证", ""));
                                            }
                                            else {
                                                content = string.Format("需提供{0}{1}执业资格证书{2}复印件。", valueList[0], valueList[1], string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace("临时执业证", ""));
                                            }                                                
                                        }
                                        else {
                                            content = string.Format("需提供{0}{1}岗位证书复印件。", valueList[1], valueList[2]);
                                        }
                                    }
                                    // Each sentence is followed by a CRLF, so every row lands on
                                    // its own line.
                                    sb += content + "\r\n";
                                }
                            }
                        }
                        // Trimming and then re-adding one CRLF leaves the text ending in exactly
                        // one line break after each table that has rows. This keeps the blocks of
                        // separate tables on separate lines.
                        sb = Helper.TrimEnd(sb, "\r\n");
                        sb += "\r\n";
                    }
                }
            }
            // Dropping the final break lets the header or prefix below be added only around
            // non-empty content.
            sb = Helper.TrimEnd(sb, "\r\n");
            if (!string.IsNullOrEmpty(sb))
            {
                if (isQyzz)
                {
                    // Qualification sentences get a fixed lead-in before them and a fixed closing
                    // paragraph after them.
                    sb = "投标人应具备下列资质条件，并提供单位综合资质排名复印件。本次工程建设适用专业及资质要求。\r\n" + sb + "资质复印件需加盖单位公章。地市级管辖项目，若需要做投标人参考基础资料，所有管辖内的政府及企业投资项目本次投标单位都可按照资质条件投标；若需做投标条件使用，只有当地市级人民政府直接发文下达的项目本次投标单位才可按照资质条件投标。";
                }
                else
                {
                    // Other certificate lists get a prefix from the string resource lookup instead
                    // of fixed text.
                    sb = StringResources.Lookup.TolDGIPoP(1384) + sb;
                }
            }
            return sb;
        }
        #endregion

        #region 获偿

        /// <summary>
        /// 企业资质内容（企业资质表）
        /// </summary>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables)
        {
            // Runs the general builder for the enterprise qualification table in qualification
            // mode.
            return GetZzContent(prjFile, prjTables, QyzzTableCode, true);
        }

        /// <summary>
        /// 企业经营级别代码 Old 全是空字符
        /// </summary>    
        public static string GetLocationFieldCode(string code)
        {
            // Codes missing from the map yield an empty string. With the map as shown, the single
            // key also maps to an empty string.
            return LocationFieldCodes.ContainsKey(code) ? LocationFieldCodes[code] : string.Empty;
        }
        private static Dictionary<string, string> LocationFieldCodes = new Dictionary<string, string>()
        {
            {"","" }
        };

        #endregion
    }
}
