/*
 * Holds table codes, bookmark ids and XML node paths for one bid-verification environment, and
 * turns rows of matching project tables into paragraph text. GetZzContent and GetContent both pick
 * every table whose code matches and collect each row's cell values, skipping the cell named 序号.
 * They join rows with the empty paragraph marker <w:p></w:p>, and GetZzContent also wraps the
 * result in a fixed lead-in sentence. Two static code lists answer IsTableCanClearData and
 * GetLocationFieldCode by plain lookup. The class declares no instance fields, and the override is
 * its only instance member.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormal
{
    /// <summary>
    /// Every member here except the IsTableCanClearData override is a constant or static helper, so
    /// it can be used without creating an instance.
    /// </summary>
    public class Env_RalvaDexNormal : BaseEnv
    {
        /// <summary>
        /// 投标单位承诺表
        /// </summary>
        public const string QyzzTableCode = "CZ05010027";

        /// <summary>
        /// 企业资质说明表
        /// </summary>
        public const string QyzzmsCode = "CZ05010026";

        /// <summary>
        /// 项目负责人资质表
        /// </summary>
        public const string XmfzrzzTableCode = "CZ05010029";

        /// <summary>
        /// 项目负责人资质说明表
        /// </summary>
        public const string XmfzrzzmsCode = "CZ05010028";

        /// <summary>
        /// 主要工程概况及主要特点表
        /// </summary>
        public const string ZygczgjTableCode = "CZ05020095";

        /// <summary>
        /// 被转化中标单位是否被废标验证
        /// </summary>
        public const string BHG_MD = "CZ05010042";


        /// <summary>
        /// 投标单位信息书签。
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";

        /// <summary>
        /// 投标单位基本情况一览表
        /// </summary>
        public const string BidderTableCode = "CT05020018";

        /// <summary>
        /// 项目负责人及主要技术第一次有用的Code
        /// </summary>
        public const string XmfzrjlbTableCode = "CT05020024";

        /// <summary>
        /// 填报书签
        /// </summary>
        public const string BidProjectInfoMarkId = "201908204401";

        /// <summary>
        /// 填报书签2
        /// </summary>
        public const string BidXmzzgljgMarkId = "201909060002";

        /// <summary>
        /// 投标单位近三年经营业绩
        /// </summary>
        public const string BidderZzInfoTableCode = "CT05020019";

        /// <summary>
        /// 投标单位承诺表——拟投入施工有关管理及其他辅助人员
        /// </summary>
        public const string BidderZyjxhryTableCode = "CT05020020";

        /// <summary>
        /// 投标单位承诺表—绩效考核指标
        /// </summary>
        public const string BidderXmyjTableCode = "CT05020021";

        /// <summary>
        /// 投标单位承诺表——质量、安全、工期目标承诺表
        /// </summary>
        public const string BidderZyzjxmqkTableCode = "CT05020022";

        public const string BidderQxzrqCode = "CT05010012";



        /// <summary>
        /// 投标报价说明表标记
        /// </summary>
        public const string BidTbbjbMarkId = "201909060006";

        /// <summary>
        /// 评标数据模板文件名及其中评标办法节点
        /// </summary>
        public const string XML_Name = "评标办法.xml";
        /// <summary>
        /// Paired with XML_Name: the file name picks the template, and this path, written in XPath
        /// form with a leading //, names the evaluation-method node inside it.
        /// </summary>
        public const string XmlName_Spec = "//评标办法";

        /// <summary>
        /// 主要评审因素、商务标主要评审因素节点
        /// </summary>
        public const string PrimaryEvaluate = "//主要评审因素";
        public const string SwbPrimaryEvaluate = "//商务标主要评审因素";

        /// <summary>
        /// 招标类型：节点、字段和表名
        /// </summary>
        public const string BiddingType_Intensive = "//集中招标评审方法";
        public const string BiddingType_IsMinpq = "evalIsMinpq";
        public const string BiddingType_Spare = "evalSpare";
        public const string BiddingType_TableName = "招标类型";
        public const string BiddingType_MainIs = "集中";

        /// <summary>
        /// 招标类型相关的三个评审表节点
        /// </summary>
        public const string B0099_SpecalTable = "//B0099_SpecalTable";
        public const string B0099_SpecalTable1 = "//B0099_SpecalTable1";
        public const string B0099_SpecalTable2 = "//B0099_SpecalTable2";

        /// <summary>
        /// Holds one code, resolved through StringResources.Lookup when the type is initialized; as
        /// a public static array it is shared by all callers.
        /// </summary>
        public static string[] HideNotOutputCodes = new string[]
        {
            StringResources.Lookup.TolDGIPoP(9528)
        };

        #region【初始化个性化替换表格】
        /// <summary>
        /// Codes whose table data may be cleared; IsTableCanClearData answers by exact membership
        /// in this array, so any code not listed is reported as not clearable.
        /// </summary>
        private static string[] ClearableTableCodes = new string[]
        {
            StringResources.Lookup.TolDGIPoP(9548),
            StringResources.Lookup.TolDGIPoP(9572),
            StringResources.Lookup.TolDGIPoP(9596),
            StringResources.Lookup.TolDGIPoP(9620),
            StringResources.Lookup.TolDGIPoP(9640)
        };

        /// <summary>
        /// Maps table codes to a field code for GetLocationFieldCode; all four keys resolve through
        /// the same lookup entry, so each listed table yields the same field code.
        /// </summary>
        static private Dictionary<string, string> LocationFieldCodes = new Dictionary<string, string>()
        {
            { StringResources.Lookup.TolDGIPoP(9660), StringResources.Lookup.TolDGIPoP(9684) },
            { StringResources.Lookup.TolDGIPoP(9708), StringResources.Lookup.TolDGIPoP(9684) },
            { StringResources.Lookup.TolDGIPoP(9732), StringResources.Lookup.TolDGIPoP(9684) },
            { StringResources.Lookup.TolDGIPoP(9756), StringResources.Lookup.TolDGIPoP(9684) }
        };
        #endregion

        /// <summary>
        /// 质量、安全、工期目标承诺表内容
        /// </summary>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            var content = "";
            // Every table with the given code is processed, not just the first; with no match the
            // method returns an empty string.
            var _prjTable = prjTables.Where(t => t.Code == tableCode);
            if (_prjTable != null && _prjTable.Count() > 0)
            {
                foreach (var prjTable in _prjTable)
                {
                    var rows = prjTable.TabRows;
                    if (rows != null && rows.Count > 0)
                    {
                        foreach (var row in rows)
                        {
                            // Rows with a null or empty cell list produce nothing.
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var cell in row.TabRows)
                                {
                                    var info = cell.Value;
                                    // Dropping the serial-number column leaves valueList with the
                                    // remaining cells in column order, e.g. cells 序号=1, A, B, C
                                    // give [A, B, C].
                                    if (info.Name != "序号")
                                    {
                                        valueList.Add(info.Value);
                                    }
                                }
                                // Rows with fewer than three remaining values produce no sentence,
                                // since both templates below read indexes 0 to 2.
                                if (valueList.Count >= 3)
                                {
                                    var cont = "";
                                    if (isQyzz)
                                    {
                                        // Finds select lists whose Name equals the first value and
                                        // takes the LevelId of their option whose Value equals the
                                        // second value. The first non-empty LevelId across the
                                        // matching lists is kept.
                                        var djLevel = prjFile.SelectList.Where(x => x.Name == valueList[0]).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault()).Where(p => !string.IsNullOrEmpty(p)).FirstOrDefault();
                                        // True only when the level is non-empty and a select list
                                        // with that level as its Id has a first option whose Value
                                        // equals the third value.
                                        var djBooLevel = !string.IsNullOrEmpty(djLevel) && prjFile.SelectList.Any(x => x.Id == djLevel && x.OptionList[0].Value == valueList[2]);
                                        // These two penalty labels use the short template, which
                                        // never carries the review note.
                                        if (valueList[2] == "整改期限" || valueList[2] == "扣分分值")
                                        {
                                            cont = string.Format("{0}的企业信用等级评定为“{1}”，对该头标单位给予“{2}”的处罚；", valueList[0], valueList[1], valueList[2]);
                                        }
                                        else
                                        {
                                            // When djBooLevel is false, a note asking the reader
                                            // to check the table and the penalty wording is
                                            // appended to the sentence.
                                            cont = string.Format("{0}的企业信用等级评定为“{1}”，对该头标单位给予处罚方式为{2}{3}；", valueList[0], valueList[1], valueList[2], djBooLevel ? "" : "（存在表变更情况，请审核表格及处罚方式。）");
                                        }
                                    }
                                    else
                                    {
                                        // Full-width commas in the second value become 、, so the
                                        // listed items read as an enumeration inside the
                                        // commitment sentence.
                                        cont = string.Format("在投标承诺中的质量、安全、工期目标承诺一项中写明：我公司若中标贵单位{0}工程项目，{1}。对于{2}（表内文字可能发生变更）和（或）以任何理由放弃投标或中标工程的施工，我公司所投入的投标保证金（人民币大写：贰拾万元）贵司有权不予退还，并视为我公司违法违规。", valueList[0], valueList[1].Replace("，", "、"), valueList[2]);
                                    }
                                    // The empty WordprocessingML paragraph after each sentence
                                    // puts every row's sentence in its own paragraph.
                                    content += cont + "<w:p></w:p>";
                                }
                            }
                        }

                        // After each table's rows, the trailing marker is trimmed and exactly one
                        // is re-added, so consecutive tables are separated by a single marker.
                        content = Helper.TrimEnd(content, "<w:p></w:p>");
                        content += "<w:p></w:p>";
                    }
                }
            }
            // The final marker is removed after all tables; if no row produced text, content stays
            // empty and neither wrapper below is added.
            content = Helper.TrimEnd(content, "<w:p></w:p>");
            if (!string.IsNullOrEmpty(content))
            {
                if (isQyzz)
                {
                    // The credit-penalty text is enclosed by an opening clause and a closing
                    // reference to the commitment letter.
                    content = "遵章守法承诺保证书在投标承诺中规定：" + content + "（遵章守法承诺保证书）；";
                }
                else
                {
                    // The commitment text gets a lead-in sentence followed by a paragraph break,
                    // so the rows start on a new paragraph.
                    content = "根据本工程《招标文件》工程建设其他管理规定（企业信用）等文件要求，我公司郑重作出如下承诺：<w:p></w:p>" + content;
                }
            }

            return content;
        }

        /// <summary>
        /// Produces one paragraph per row of every matching table, holding that row's second
        /// non-serial cell. Example: cells 序号=1, 名称=A, 说明=B give "B", and two such rows give
        /// "B&lt;w:p&gt;&lt;/w:p&gt;B2".
        /// </summary>
        public static string GetContent(IList<ProjectTable> prjTables, string tableCode)
        {
            var content = "";
            var _prjTable = prjTables.Where(t => t.Code == tableCode);
            if (_prjTable != null && _prjTable.Count() > 0)
            {
                foreach (var prjTable in _prjTable)
                {
                    var rows = prjTable.TabRows;
                    if (rows != null && rows.Count > 0)
                    {
                        foreach (var row in rows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var cell in row.TabRows)
                                {
                                    var info = cell.Value;
                                    if (info.Name != "序号")
                                    {
                                        valueList.Add(info.Value);
                                    }
                                }
                                // Index 1 is the second value once the serial column has been
                                // removed.
                                var cont = valueList[1];
                                content += cont + "<w:p></w:p>";
                            }
                        }
                    }
                }
            }
            // Trimmed once after all matching tables, so rows from several tables keep single
            // separators and nothing trails at the end.
            content = Helper.TrimEnd(content, "<w:p></w:p>");
            return content;
        }

        /// <summary>
        /// Exact string comparison against ClearableTableCodes through LINQ Contains.
        /// </summary>
        public override bool IsTableCanClearData(string code)
        {
            return ClearableTableCodes.Contains(code);
        }

        #region 获取初始化的数据

        /// <summary>
        /// Returns the mapped field code, or string.Empty for unlisted codes, so callers never
        /// receive null from here.
        /// </summary>
        public static string GetLocationFieldCode(string code)
        {
            if (LocationFieldCodes.ContainsKey(code))
            {
                return LocationFieldCodes[code];
            }
            return string.Empty;
        }
        #endregion
    }
}
