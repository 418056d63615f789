/*
 * Supplies settings and text helpers for one BaseEnv variant: static code tables plus routines
 * that turn project table rows into prose, split oversized letter-body rows, and clear chained
 * address fields. GetZzContent and GetContent read the rows of every ProjectTable whose Code
 * matches, skip cells named 分割线, and join the cell values into newline-separated text.
 * JsbContentSplit checks the images each row references under the BaseDir image folder, then
 * replaces any row whose body text measures over a per-row limit with copies built from
 * BaseEnv.SplitText. TridAddress walks the static parent-to-child map and empties each child field
 * it finds. The dictionaries and arrays are static, so every caller shares them.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel
{
    /// <summary>
    /// Apart from the IsTableCanClearData override, every member is static and can be used without
    /// an instance.
    /// </summary>
    public class Env_QuavoVel : BaseEnv
    {
        /// <summary>
        /// word数据和对应word字段关系
        /// </summary>
        public static Dictionary<string, List<string>> wordCodeRelationDic = new Dictionary<string, List<string>> { 
            { "CZ03010020", new List<string>{ "CZ03020048", "CZ03020049", "CZ03020058", "CZ03020059" } }                
        };
        // 资质表资质内容 CZ03010027
        public const string QyzzTableCode = "CZ03010027";
        // 资质表默认描述文字 CZ03010026
        public const string QyzzmsCode = "CZ03010026";
        //主要成员简历 CZ03010171
        public const string XmfzrzzTableCode = "CZ03010171";
        //主要成员简历默认描述文字 CZ03010170
        public const string XmfzrzzmsCode = "CZ03010170";
        // 主要工程概况 CZ03020088
        public const string ZygczgjTableCode = "CZ03020088";        
        // 不合格说明 cz03010043
        public const string BHG_MD = "CZ03010043";
        //获取招标文件时间
        public const string HqzbEndTime= "CZ03010048";

        /// <summary>
        /// 项目字段的父字段与子字段
        /// </summary>
        public static Dictionary<string, string> ProjectNumberParentAndChildFieldMaps = new Dictionary<string, string>();

        /// <summary>
        /// 复选框缓存中已有的值改为未选中
        /// </summary>
        public static string AddWordCheckBoxValue(string key, string oldValue)
        {
            // Both key and oldValue are ignored, so whatever was cached, the result is always the
            // unchecked marker constant.
            return FileVerification.Common.Entities.Constants.WORD_UNCHECK;
        }

        // 招标文件表里的这些编辑器中的数据内容需要重新加载
        public static string[] TenderNeedReloadEditCodes = new string[]{
                "CZ03010001",//招标公告
				"CZ03010002",//评标办法
				"CZ03010003",//投标须知
				"CZ03010005",//技术规格
				"CZ03010007",//专用合同条款拟定
				"CZ03010009",//评标办法、投标须知
				"CZ03010013",//评标澄清指令
				"CZ03010015",//投标澄清指令
				"CZ03010031",//招标控制价编制、投标报价编制
				"CZ03010033",//投标保证金要求
				"CZ03010035",//企业投标须知附录
				"CZ03010050",//评标办法正文
				"CZ03010052",//资信评审
				"CZ03010054",//取消投标资格规定
				"CZ03010056",//无效投标文件规定
				"CZ03010058",//废标规定
				"CZ03010060",//投标异常处理
				"CZ03010109",//通用合同条款拟定
				"CZ03010111",//专用合同条款拟定
				"CZ03010134"//商务条款编制方式
        };

        //投标、投标文件中的表
        // 投标单位信息
        public const string BidderInfoBookmark = "投标单位信息";
        // 投标单位信息
        public const string BidderTableCode= "CT03020018";
        // 项目经理专业或职称:投标单位信息
        public const string XmfzrjlbTableCode="CT03020024";
        // 投标项目信息栏书签id
        public const string BidProjectInfoMarkId="20160908140101";
        // 投资人资质信息表
        public const string BidderZzInfoTableCode = "CT03020019";
        // 主要人员汇总表-主要技术负责人、注册建造师或主要机械施工人员-执业或技术职称
        public const string BidderZyjxhryTableCode = "CT03020020";
        // 项目业绩
        public const string BidderXmyjTableCode = "CT03020021";
        // 最简系统中的区县政府符合性审查表
        public const string BidderQxzrqCode = "CT03010040";

        //表内图片文件统计文件夹名称
        public const string JsbImageDirName = "CT03020047Images";

        // 需要清空数据的表
        private static string[] ClearDataTableCodes = new string[]{
            "CZ03020080","CZ03020082","CZ03020084","CZ03020086"
        };

        // 内容分解的关系
        private static Dictionary<string, string> LocationFieldRelationDic = new Dictionary<string, string>{
            { "CZ03020047", "CZ03020056" },{ "CZ03020046", "CZ03020056" },{ "CZ03020048", "CZ03020056" },
            { "CZ03020049", "CZ03020056" }
        };

        /// <summary>
        /// Thirty-eight codes in a fixed order. Besides the OUTPUT_CODE entries it holds
        /// CZ03020046, CZ03020047 and CZ03020048, which LocationFieldRelationDic maps to
        /// CZ03020056, and CZ03020056 itself.
        /// </summary>
        public static string[] JsbOutputCodes = new string[]{
            "OUTPUT_CODE_01", "OUTPUT_CODE_02", "OUTPUT_CODE_03", "OUTPUT_CODE_04", "OUTPUT_CODE_05",
            "OUTPUT_CODE_06", "OUTPUT_CODE_07", "OUTPUT_CODE_08", "OUTPUT_CODE_09", "OUTPUT_CODE_10",
            "OUTPUT_CODE_11", "OUTPUT_CODE_12", "OUTPUT_CODE_13", "CZ03020047", "CZ03020046",
            "CZ03020048", "OUTPUT_CODE_14", "OUTPUT_CODE_15", "OUTPUT_CODE_16", "OUTPUT_CODE_17",
            "OUTPUT_CODE_18", "CZ03020056", "OUTPUT_CODE_19", "OUTPUT_CODE_20", "OUTPUT_CODE_21",
            "OUTPUT_CODE_22", "OUTPUT_CODE_23", "OUTPUT_CODE_24", "OUTPUT_CODE_25", "OUTPUT_CODE_26",
            "OUTPUT_CODE_27", "OUTPUT_CODE_28", "OUTPUT_CODE_29", "OUTPUT_CODE_30", "OUTPUT_CODE_31",
            "OUTPUT_CODE_32", "OUTPUT_CODE_33", "OUTPUT_CODE_34"
        };

        /// <summary>
        /// Twenty-one codes. OUTPUT_CODE_01 to 05, 14, 16 and 17 also appear in JsbOutputCodes, and
        /// the rest do not.
        /// </summary>
        public static string[] SwbOutputCodes = new string[]{
            "OUTPUT_CODE_01", "OUTPUT_CODE_02", "OUTPUT_CODE_03", "OUTPUT_CODE_04", "OUTPUT_CODE_05",
            "OUTPUT_CODE_35", "OUTPUT_CODE_36", "OUTPUT_CODE_37", "OUTPUT_CODE_38", "OUTPUT_CODE_39",
            "OUTPUT_CODE_40", "OUTPUT_CODE_14", "OUTPUT_CODE_16", "OUTPUT_CODE_17", "OUTPUT_CODE_41",
            "OUTPUT_CODE_42", "OUTPUT_CODE_43", "OUTPUT_CODE_44", "OUTPUT_CODE_45", "OUTPUT_CODE_46",
            "OUTPUT_CODE_47"
        };

        /// <summary>
        /// Reads the cells of each row in order. A row with at least three non-divider values
        /// yields one sentence of name, date and issuer; rows with fewer are skipped. With isQyzz
        /// set, the lines are wrapped in the 企业资质 heading and a closing statement. If no row
        /// qualifies, an empty string is returned and no heading is added.
        /// </summary>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            string content = "";
            var tables = prjTables.Where(t => t.Code == tableCode);
            if (tables != null && tables.Count() > 0)
            {
                foreach (var table in tables)
                {
                    var rowInfos = table.TabRows;
                    if (rowInfos != null && rowInfos.Count > 0)
                    {
                        foreach (var rowInfo in rowInfos)
                        {
                            if (rowInfo.TabRows != null && rowInfo.TabRows.Count > 0)
                            {
                                // Positions in valueList follow the order in which TabRows
                                // enumerates its cells, minus any divider cells.
                                List<string> valueList = new List<string>();
                                foreach (var item in rowInfo.TabRows)
                                {
                                    var tableInfo = item.Value;
                                    if (tableInfo.Name != "分割线")
                                    {
                                        valueList.Add(tableInfo.Value);
                                    }
                                }
                                if (valueList.Count >= 3)
                                {
                                    // 资质
                                    string str = "";
                                    if (isQyzz)
                                    {                                        
                                        // Among the SelectList entries named valueList[0], takes
                                        // the LevelId of the option whose Value equals
                                        // valueList[1]. The first non-empty LevelId found is kept.
                                        string djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[0]).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault()).Where(e=>!string.IsNullOrEmpty(e)).FirstOrDefault();
                                        // True only when a SelectList entry has that level id as
                                        // its Id and its first option's Value equals the issuer in
                                        // valueList[2]. Without a level id it is false and no
                                        // search is made.
                                        bool  isExistDjLeval = string.IsNullOrEmpty(djLevelId) ? false : prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);
                                        // Either ministry spelling gives a fixed wording, e.g.
                                        // 'A', '2019', '住房和城乡建设部' gives 'A于2019取得建设部资质，'.
                                        if (valueList[2]=="建设部" || valueList[2] == "住房和城乡建设部")
                                        {
                                            str = string.Format("{0}于{1}取得建设部资质，", valueList[0], valueList[1]);
                                        }
                                        else
                                        {
                                            // Other issuers are named as given. The fourth slot is
                                            // empty when isExistDjLeval holds, so 'A', '2019', 'X'
                                            // gives 'A于2019取得X资质，'; otherwise the text 建设部资质 is
                                            // inserted after X.
                                            str = string.Format("{0}于{1}取得{2}{3}资质，", valueList[0], valueList[1], valueList[2],isExistDjLeval?"":"建设部资质");
                                        }
                                        

                                    }
                                    else
                                    {
                                        // Slashes in the date become dots, e.g. '2019/05/01' is
                                        // written as '2019.05.01'.
                                        str = string.Format("{0}于{1}取得{2}资质，", valueList[0], valueList[1].Replace("/", "."), valueList[2]);
                                    }
                                    // Each sentence ends with its own line break, which the
                                    // TrimEnd after the table's last row takes back off before a
                                    // single break is appended for the table.
                                    content += str + Environment.NewLine;
                                }
                            }
                        }
                        // This runs only for tables that have rows, so a table with no rows adds
                        // nothing to content.
                        content = content.TrimEnd(Environment.NewLine);
                        content += Environment.NewLine;
                    }
                }
            }
            // Removes the break after the final table, so in the Qyzz case the closing statement
            // follows the last sentence on the same line.
            content = content.TrimEnd(Environment.NewLine);
            if (!string.IsNullOrEmpty(content))
            {
                // The heading sits on its own line. The closing sentence and two line breaks are
                // appended, leaving a blank line before whatever text follows.
                if (isQyzz)
                {
                    // 自动生成资质文字如下
                    content = "一、企业资质" + Environment.NewLine + content + "　　经与原件核实，以上信息准确无误，且专用章均为我公司在工商登记机关备案的印章。" + Environment.NewLine + Environment.NewLine;
                }
                else
                {
                    // Leaves content unchanged.
                    content = "" + content;
                }
            }
            return content;
        }

        /// <summary>
        /// Lists the second non-divider cell value of every row in the matching tables, one per
        /// line. Each row that has cells needs at least two non-divider values for that index.
        /// </summary>
        public static string GetContent(IList<ProjectTable> prjTables, string tableCode)
        {
            string content = "";
            var tables = prjTables.Where(t => t.Code == tableCode);
            if (tables != null && tables.Count() > 0)
            {
                foreach (var table in tables)
                {
                    var rowInfos = table.TabRows;
                    if (rowInfos != null && rowInfos.Count > 0)
                    {
                        foreach (var rowInfo in rowInfos)
                        {
                            if (rowInfo.TabRows != null && rowInfo.TabRows.Count > 0)
                            {
                                List<string> valueList = new List<string>();
                                foreach (var item in rowInfo.TabRows)
                                {
                                    var tableInfo = item.Value;
                                    if (tableInfo.Name != "分割线")
                                    {
                                        valueList.Add(tableInfo.Value);
                                    }
                                }
                                // 资质
                                string str = valueList[1];
                                content += str + Environment.NewLine;
                            }
                        }
                    }
                    // Unlike in GetZzContent, this trim and append run for every matching table,
                    // even one without rows.
                    content = content.TrimEnd(Environment.NewLine);
                    content += Environment.NewLine;
                }
            }
            content = content.TrimEnd(Environment.NewLine);
            return content;
        }

        public override bool IsTableCanClearData(string code)
        {
            // Exact, case-sensitive match against the four codes in ClearDataTableCodes. Any other
            // code, null included, gives false.
            return ClearDataTableCodes.Contains(code);
        }


        /// <summary>
        /// 获取表定位字段
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetLocationFieldCode(string code) {
            // An unmapped code gives string.Empty rather than throwing. Each of the four mapped
            // codes yields CZ03020056.
            return LocationFieldRelationDic.ContainsKey(code)? LocationFieldRelationDic[code]: string.Empty;
        }

        /// <summary>
        /// 投标函格式编辑器内容分页
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="rowInfos"></param>
        public static IList<ProjectSpecializedRowInfo> JsbContentSplit(BidderFileInfo prjFileInfo, IList<ProjectSpecializedRowInfo> rowInfos)
        {
            // A null or empty input is returned as it is. Otherwise a new list is built, so the
            // caller's list is left alone, though rows that are not split are added as the same
            // objects.
            if (rowInfos == null || rowInfos.Count == 0)
            {
                return rowInfos;
            }
            var list = new List<ProjectSpecializedRowInfo>();             
            string dirPath = Path.Combine(prjFileInfo.BaseDir, Env_QuavoVel.JsbImageDirName);
            List<string> filepaths = new List<string>();
            if (Directory.Exists(dirPath))
            {
                // Collects image files anywhere under BaseDir/CT03020047Images. Extensions are
                // lowercased before the test, so '.PNG' matches. This list feeds only the limit
                // reduction below, not the existence check.
                filepaths.AddRange(Directory.EnumerateFiles(dirPath, "*.*", SearchOption.AllDirectories).Where(x => new[] { ".jpg", ".png", ".bmp", ".jpeg", ".gif" }.Contains(Path.GetExtension(x).ToLowerInvariant())).ToList());
            }
            foreach (var rowInfo in rowInfos)
            {
                //查找表格id
                string rowIndex = rowInfo.TabRows.FirstOrDefault(x => x.Value.Name == "序列。此配置页面不用修改，清标中心程序接口使用").Value.Value;
                ProjectSpecializedInfo tableInfo = rowInfo.TabRows.FirstOrDefault(x => x.Value.Name == "投标函正文").Value;
                ProjectSpecializedInfo tablePagePicInfo = rowInfo.TabRows.FirstOrDefault(x => x.Value.Name == "表内图片文件存放相对主文件夹路径").Value;
                // A row that lacks either the body cell or the image-path cell skips all
                // processing and is added unchanged at the end.
                if (tableInfo != null && tablePagePicInfo != null)
                {
                    List<string> imgList = new List<string>();
                    if (!string.IsNullOrEmpty(tablePagePicInfo.Value))
                    {
                        // The image cell holds '|'-separated paths relative to the image folder.
                        // Blank segments are dropped, so 'a.png||b.png|' yields two entries.
                        imgList.AddRange(tablePagePicInfo.Value.Split('|').Where(x => !string.IsNullOrWhiteSpace(x)).ToArray());
                    }
                    foreach (var item in imgList)
                    {
                        string filePath = Path.Combine(prjFileInfo.BaseDir, Env_QuavoVel.JsbImageDirName, item);
                        // Any missing referenced image aborts the whole call with a CustomError
                        // naming the row number and file. This happens before the length test, so
                        // it applies even to rows that need no split.
                        if (!File.Exists(filePath))
                        { 
                            throw new CustomError( rowIndex+ "表格中的路径文件不存在。名称为：" +Path.GetFileName(filePath)+"，请将该附件取出。");
                        }
                    }
                    string content = tableInfo.Value;
                    // content2 is used only to measure length, with line breaks reduced to '\n'.
                    // The unmodified content is what gets split.
                    string content2 = content.Replace(Environment.NewLine, "\n").Replace("\r\n", "\n");
                    int _maxContextWordCount4Page = 20000;
                    // Rows 7, 50 and 51 lower the limit for image files whose paths contain 34, 35
                    // or 36. Rows 10 and 56 do the same for paths containing 37 to 40.
                    Dictionary<string, string> dic4RowIdx=new Dictionary<string, string>{
                        {"7", "34,35,36"},{"10", "37,38,39,40"},{"50", "34,35,36"},{"51", "34,35,36"},{"56", "37,38,39,40"}
                    };
                    if (dic4RowIdx.ContainsKey(rowIndex))
                    {
                        string[] tableNames = dic4RowIdx[rowIndex].Split(',');
                        // Each matching file costs the measured length of its name plus '\n', plus
                        // 4, and matching is a substring test on the full path. E.g. three files
                        // measuring 12 each cost 48, which the floor raises to 200, leaving a
                        // limit of 19800.
                        var dd = filepaths.Where(x => tableNames.Any(y => x.Contains(y))).Select(x => Path.GetFileName(x)).ToList().Sum(x => (Helper.GetTextLength(x + "\n") + 4));                        
                        if(dd<200)
                        {
                            dd = 200;
                        }
                        _maxContextWordCount4Page -= dd;
                    }
                    
                    if (Helper.GetTextLength(content2) > _maxContextWordCount4Page)
                    {
                        List<KeyValueItem> contentsviderItems = new List<KeyValueItem>(); 
                        // SplitText fills the list. Each item's Key becomes one piece's body text,
                        // and its Value becomes that piece's image-path value.
                        BaseEnv.SplitText(contentsviderItems, content, imgList, _maxContextWordCount4Page);
                        foreach (var splitItem in contentsviderItems)
                        {
                            ProjectSpecializedRowInfo rowInfoSplit = new ProjectSpecializedRowInfo();
                            // Each piece gets a fresh GUID RowId rather than the original row's
                            // id.
                            rowInfoSplit.RowId = Guid.NewGuid().ToString();
                            rowInfoSplit.TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                            // Copies each cell's type, name, id, display index and disabled flag.
                            // Only the body and image-path values are replaced.
                            foreach (var item in rowInfo.TabRows.Values)
                            {
                                ProjectSpecializedInfo itemInfo = new ProjectSpecializedInfo();
                                itemInfo.Type = item.Type;
                                itemInfo.Name = item.Name;
                                itemInfo.Id = item.Id;
                                itemInfo.WordShowIdx = item.WordShowIdx;
                                itemInfo.IsDefaultDataDisabled = item.IsDefaultDataDisabled;
                                if (item.Name == "投标函正文")
                                {
                                    itemInfo.Value = splitItem.Key;
                                }
                                else if (item.Name == "表内图片文件存放相对主文件夹路径")
                                {
                                    // A piece with no images gets an empty string rather than
                                    // null.
                                    if (!string.IsNullOrEmpty(splitItem.Value))
                                    {
                                        itemInfo.Value = splitItem.Value;
                                    }
                                    else
                                    {
                                        itemInfo.Value = "";
                                    }
                                }
                                else
                                {
                                    itemInfo.Value = item.Value;
                                }
                                rowInfoSplit.TabRows.Add(itemInfo.Id, itemInfo);
                            }
                            list.Add(rowInfoSplit);
                        }
                        // The pieces take the original row's place in the same position. An empty
                        // split falls through, so the original row is added instead.
                        if (contentsviderItems.Count > 0)
                        {
                            continue;
                        }
                    }

                }
                list.Add(rowInfo);
            }                      
            return list;
        }
    
        /// <summary>
        /// After a choice in a parent field of a linked address (province, city, county), empties the
        /// fields below it along ProjectNumberParentAndChildFieldMaps, so no child keeps a value of the
        /// former parent (011 WordEditVmBuss_QuavoVel).
        /// </summary>
        public static void TridAddress(ValidateInfo validate, BidderFileInfo prjFile)
        {
            var visited = new HashSet<string>();
            // A null validate gives a null field, so nothing is cleared.
            var field = validate?.WordFieldName;
            // The walk stops on an empty field, on a field already visited (so a cyclic map cannot
            // loop forever), or on a field with no child entry. E.g. with province mapped to city
            // and city to county, a change to province clears city and then county.
            while (!string.IsNullOrEmpty(field) && visited.Add(field) && ProjectNumberParentAndChildFieldMaps.TryGetValue(field, out var child))
            {
                // Only the first ProjectInfoList entry with the child's name is cleared. A child
                // missing from the list is skipped, but the walk still goes on to its own child.
                var childInfo = prjFile.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == child);
                if (childInfo != null)
                    childInfo.Value = "";
                field = child;
            }
        }
    }
}
