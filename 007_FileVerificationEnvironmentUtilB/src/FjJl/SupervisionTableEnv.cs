/*
 * Env_FjJl is an area environment built on BaseEnv that mostly holds constant table codes, table
 * IDs and bookmark names, plus a few helpers that read project tables. GetZzContent and GetContent
 * both pick the tables whose Code matches, drop the serial-number cell from each row, and join
 * selected cells into one display string. GetZzContent can also check a qualification against the
 * bidder file's select lists. IsTableCanClearData and GetLocationFieldCode answer lookups from two
 * private static collections declared at the end of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.Common;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.FjJl
{
    /// <summary>
    /// Static members are used through the class name, while IsTableCanClearData is the one
    /// instance override of BaseEnv shown here.
    /// </summary>
    public class Env_FjJl : BaseEnv
    {
        /// <summary>
        /// XmxxMarkTabId
        /// </summary>
        public const string XmxxMarkTabId = "20160818094401";
      
        #region 基本情况
        /// <summary>
        /// 企业资质等级
        /// </summary>
        public const string QyzzTableCode = "FZ01020074";
        /// <summary>
        /// 企业资质名称Code
        /// </summary>
        public const string QyzzmsCode = "FZ01020077";

        /// <summary>
        /// 专家类型Code
        /// </summary>
        public const string ZjlgcszzTableCode = "FZ01020075";
        /// <summary>
        /// 专家证书名称Code
        /// </summary>
        public const string ZjlgcszzmsCode = "FZ01020078";
        #endregion

        #region 主体对照
        /// <summary>
        /// 关键人对照Code
        /// </summary>       
        public const string KbdzCode = "FZ01020060Ex2";
        #endregion

        #region 投标文件账

        /// <summary>
        /// 投标单位信息书签
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";
        /// <summary>
        /// 投标单位信息表格Code
        /// </summary>
        public const string BidderTableCode = "FT01030014";
       

        /// <summary>
        /// 拟担任总监理工程师代表个人情况表
        /// </summary>
        public const string BidZjlgcsdbTable = "拟担任总监理工程师代表个人情况表";
        /// <summary>
        /// 拟担任总监理工程师代表个人情况表
        /// </summary>
        public const string BidZjlgcsdbTableCode = "FT01050024";
        /// <summary>
        ///项目基本信息
        /// </summary>
        public const string XmjbInfoId = "项目基本信息";
        /// <summary>
        /// 拟担任总监理工程师代表个人情况表ID
        /// </summary>
        public const string BidZjlgcsdbTableId = "201710191450";
        /// <summary>
        /// 监理投标报价明细表
        /// </summary>
        public const string BidJltbbjmxTable = "监理投标报价明细表";
        /// <summary>
        /// 监理投标报价明细表ID
        /// </summary>
        public const string BidJltbbjmxTableId = "201609081500";
        /// <summary>
        /// 拟担任总监理工程师专业
        /// </summary>
        public const string ZjlgcszczyId = "20160908140127";
        /// <summary>
        /// 拟担任总监理工程师专业类别
        /// </summary>
        public const string ZjlgcszclbId = "20160908140125";
        /// <summary>
        /// 专业类别ID
        /// </summary>
        public const string TableZclbId = "20171019135708";

        /// <summary>
        /// 拟担任总监理工程师个人情况表
        /// </summary>
        public const string BidZjlgcsTable = "拟担任总监理工程师个人情况表";
        /// <summary>
        /// 拟担任总监理工程师个人情况表Code
        /// </summary>
        public const string BidZjlgcsgrqkTableId = "201609142000";

        /// <summary>
        /// 企业总监教师证书Code
        /// </summary>
        public const string JlfbjCode = "FT01020009";
        /// <summary>
        /// 企业总监教师证书所属单售档号匹配Code
        /// </summary>
        public const string JlfbjDxCode = "FT01020010";
        /// <summary>
        /// 投标人基本信息
        /// </summary>
        public const string Tbrjbxx = "投标人基本信息";
        /// <summary>
        /// 投标人基本信息ID
        /// </summary>
        public const string TbrjbxxId = "201609081599";


        /// <summary>
        ///企业总监教师证书id
        /// </summary>
        public const string JlfbjId = "20160908140111";

        /// <summary>
        ///企业总监教师证书所属单售档号匹配id
        /// </summary>
        public const string JlfbjIdDxId = "20160908140112";
        /// <summary>
        /// 拟派总监理工程师证书Code账
        /// </summary>
        public const string ZzsjeCode = "FT01020031";

        /// <summary>
        ///拟派总监理工程师证书账id
        /// </summary>
        public const string ZzsjeId = "201712171043";
        /// <summary>
        /// 拟担任总监理工程师专业code
        /// </summary>
        public const string ZjlgcszczyCode = "FT0103001810";
        #endregion

        #region 投标文件
        /// <summary>
        ///拟担任总监理工程师个人情况表Id
        /// </summary>
        public const string BidZjlgcsTableId = "20171019144991";
        /// <summary>
        ///拟担任总监理工程师个人情况表-证件号码Id
        /// </summary>
        public const string BidZjlgcsTableZjhmId = "20171019135706";

        /// <summary>
        /// 拟担任总监理工程师荣誉情况表
        /// </summary>
        public const string BidZjlgcshjqkTableCode = "FT01050025";

        /// <summary>
        ///拟担任总监理工程师荣誉情况表-证件号码Id
        /// </summary>
        public const string BidZjlgcshjqkTableZjhmId = "20171019144905";
        /// <summary>
        /// 拟担任总监理工程师历史业绩表
        /// </summary>
        public const string BidZjlgcslsyjTableCode = "FT01050026";
        /// <summary>
        ///拟担任总监理工程师历史业绩表-证件号码Id
        /// </summary>
        public const string BidZjlgcslsyjTableZjhmId = "20171019145008";
        /// <summary>
        /// 拟担任总监理工程师不良行为记录表
        /// </summary>
        public const string BidZjlgcsblxwjlTableCode = "FT01050027";
        /// <summary>
        ///拟担任总监理工程师不良行为记录表-证件号码Id
        /// </summary>
        public const string BidZjlgcsblxwjlTableZjhmId = "20171019145105";
        /// <summary>
        ///投标人基本情况表
        /// </summary>
        public const string BidderZzInfoTableCode = "FT01030015";
        /// <summary>
        ///主要检查人员表
        /// </summary>
        public const string BidderZyjxhryTableCode = "FT01030016";
        /// <summary>
        ///执业经验统计表
        /// </summary>
        public const string BidderXmyjTableCode = "FT01030017";
        /// <summary>
        ///拟担任总监理工程师代表个人情况ID
        /// </summary>
        public const string BidderZjlgcsdbTableZczyId = "20171019135710";
        #endregion

        /// <summary>
        /// 获取资质相关内容
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="prjTables"></param>
        /// <param name="tableCode"></param>
        /// <param name="isQyzz"></param>
        /// <returns></returns>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // Each qualifying row becomes one line ending in a full-width semicolon. A prefix is
            // added only at the end, once the lines have been collected.
            var content = "";
            // Several tables may share the code, and their rows are concatenated in list order.
            var tables = prjTables.Where(t => t.Code == tableCode);
            if (tables != null && tables.Count() > 0)
            {
                foreach (var table in tables)
                {
                    // Each outer row holds its cells in row.TabRows as key/value entries, and each
                    // Value carries a column Name and a cell Value.
                    var tabRows = table.TabRows;
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var row in tabRows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var item in row.TabRows)
                                {
                                    var model = item.Value;
                                    // Skipping the serial-number column leaves valueList with only
                                    // the data cells, in column order.
                                    if (model.Name != ProjectTableArea.Xh)
                                    {
                                        valueList.Add(model.Value);
                                    }
                                }
                                // Rows with fewer than three data cells add nothing. Only the
                                // first three cells are used, even if the row has more.
                                if (valueList.Count >= 3)
                                {
                                    string result = "";
                                    if (isQyzz)
                                    {                                        
                                        // Looks for a select list whose Name equals the first
                                        // cell, and within it an option whose Value equals the
                                        // second cell. It takes that option's LevelId, keeping the
                                        // first non-empty one found.
                                        var djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[0]).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault()).Where(c => !string.IsNullOrEmpty(c)).FirstOrDefault();
                                        // True only when a LevelId was found and some select list
                                        // with that Id has a first option whose Value equals the
                                        // third cell.
                                        var has = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);
                                        // These two third-cell values are always printed plainly
                                        // and never get the net-asset note, whatever has is.
                                        if (valueList[2] == "市政公用工程监理甲级" || valueList[2] == "公路工程监理甲级")
                                        {                                            
                                            result = string.Format("{0}{1}{2}；", valueList[0], valueList[1], valueList[2]);
                                        }
                                        else
                                        {
                                            // The note is added when has is false. For example,
                                            // cells A, B, C with no matching LevelId give
                                            // "ABC（固定资产净值低于1500万元）；".
                                            result = string.Format("{0}{1}{2}{3}；", valueList[0], valueList[1], valueList[2], has ? "" : "（固定资产净值低于1500万元）");
                                        }
                                    }
                                    else
                                    {
                                        // For personal qualifications the select lists are never
                                        // consulted, and the three cells are joined directly.
                                        result = string.Format("{0}{1}{2}；", valueList[0], valueList[1], valueList[2]);
                                    }
                                    // The newline separates rows, and the trims below keep the
                                    // text from ending with one.
                                    content += result + "\n";
                                }
                            }
                        }
                        // This runs once per table that has rows. The table's text goes through
                        // Helper.TrimEnd against "\n" and then gets exactly one "\n", so each
                        // table's block ends in a line break.
                        content = Helper.TrimEnd(content, "\n");
                        content += "\n";
                    }
                }
            }
            // When no row qualified, content stays empty and no prefix is added, so callers get ""
            // rather than a bare label.
            content = Helper.TrimEnd(content, "\n");
            if (!string.IsNullOrEmpty(content))
            {
                // For company qualifications the text also gets a closing "。". Two rows give
                // "具备的工程监理企业资质类别及等级：ABC；\nDEF；。".
                if (isQyzz)
                {
                    content = "具备的工程监理企业资质类别及等级：" + content + "。";
                }
                else
                {
                    content = "注册执业资格或职业资格：" + content;
                }
            }
            return content;
        }

        /// <summary>
        /// 获取其他内容
        /// </summary>
        /// <param name="prjTables"></param>
        /// <param name="tableCode"></param>
        public static string GetContent(IList<ProjectTable> prjTables, string tableCode)
        {
            // Uses the same table matching and serial-number filtering as GetZzContent, but builds
            // a single line instead.
            var content = "";
            var tables = prjTables.Where(t => t.Code == tableCode);
            if (tables != null && tables.Count() > 0)
            {
                foreach (var table in tables)
                {
                    var tabRows = table.TabRows;
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var row in tabRows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var item in row.TabRows)
                                {
                                    var model = item.Value;
                                    // Because serial-number cells are removed first, index 1 below
                                    // refers to the second data column, not the second raw cell.
                                    if (model.Name != ProjectTableArea.Xh)
                                    {
                                        valueList.Add(model.Value);
                                    }
                                }
                                // Only the second data cell of each row is used. A row with fewer
                                // than two non-serial cells is skipped.
                                if (valueList.Count >= 2)
                                {
                                    var result = valueList[1];
                                    // Values are joined in row order. For example, rows with data
                                    // cells [x, a] and [y, b] give "a；b；" before the final trim.
                                    content += result + "；";
                                }
                            }
                        }
                    }
                }
            }
            // Trimmed once after all matching tables, so entries from several tables keep their
            // separators.
            content = Helper.TrimEnd(content, "；");
            return content;
        }

        #region 非工艺招标才有的规定

        /// <summary>
        /// 是否存在投标人名称答案可清空的表
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public override bool IsTableCanClearData(string code)
        {
            // This is a plain membership test on the two table codes in emptyList, so the order of
            // the entries does not matter.
            return emptyList.Contains(code);

        }

        #endregion

        #region 福建单售档号匹配定位难度大，通过加tmp实现定位

        /// <summary>
        /// 获取页面中需要根据传入Code获取证书编号对应TMP要素信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetLocationFieldCode(string code)
        {
            // An unmapped code returns string.Empty instead of throwing KeyNotFoundException. A
            // null code throws ArgumentNullException from ContainsKey.
            if (locationMap.ContainsKey(code))
                return locationMap[code];

            return string.Empty;
        }

        /// <summary>
        /// 组合key:Code， value：TMP要素Code
        /// </summary>
        private static Dictionary<string, string> locationMap = new Dictionary<string, string>()
        {
            { "", ""}
        };

        #endregion
        /// <summary>
        /// 存在投标人名称答案可清空的表
        /// </summary>
        private static string[] emptyList =
        {
           ProjectTableArea.Ycdwwftxm,
           ProjectTableArea.Ycjlgspdwftxm
        };
    }
}
