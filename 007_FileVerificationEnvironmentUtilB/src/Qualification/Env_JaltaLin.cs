/*
 * Holds the fixed template codes, table IDs and table codes for this environment, and builds, for
 * one bidder file, a Chinese sentence about enterprise or project-leader qualifications from the
 * matching project tables. It also answers two lookups: whether a table code is one whose data may
 * be cleared, and which location field belongs to a table code. GetZzContent reads only its
 * arguments. The two lookups only read static collections that are filled when the type is
 * initialized.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.JaltaLin
{
    public class Env_JaltaLin : BaseEnv
    {
        #region 固定模板字段
        /// <summary>
        /// 企业资质模板编码
        /// </summary>
        public const string QyzzTableCode = "CY01020082";

        /// <summary>
        /// 企业资质模板标识码
        /// </summary>
        public const string QyzzmsCode = "CY01020010";

        /// <summary>
        /// 项目负责人资质模板编码
        /// </summary>
        public const string XmfzrzzTableCode = "CY01020083";

        /// <summary>
        /// 项目负责人资质模板标识码
        /// </summary>
        public const string XmfzrzzmsCode = "CY01020021";

        /// <summary>
        /// 福建建设工程企业资质增项申请表编码
        /// </summary>
        public const string DjzgyssqwjdzCode = "CY01020060Ex2";

        /// <summary>
        /// 开标地址在文件中的标识码
        /// </summary>
        public const string KbdzCode = "CY01010046Ex2";

        /// <summary>
        /// 投标单位信息自定义区域名称
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";

        /// <summary>
        /// 施工人员信息固定表格ID
        /// </summary>
        public const string SqrqkTableId = "201609081599";

        /// <summary>
        /// 项目基础信息表格Id
        /// </summary>
        public const string XmjcInfoId = "201908204401";

        /// <summary>
        /// 主体结构施工人员情况固定表格ID
        /// </summary>
        public const string ZjlgcsgrqkTableId = "201609142000";

        /// <summary>
        /// 主体结构施工阶段拟投入本工程的人员变更情况固定表格ID
        /// </summary>
        public const string ZjlgcsdbgrqkTableId = "201710191450";

        /// <summary>
        /// 表就估价计算表ID
        /// </summary>
        public const string JltbbjmxTableId = "201609081500";

        /// <summary>
        /// 建筑业企业申报专家评审材料投标人主表
        /// </summary>
        public const string BidderTableCode = "CS01040021";

        /// <summary>
        /// 建筑业企业申报专家评审材料投标人-资质证书信息（近三年）
        /// </summary>
        public const string BidderZzInfoTableCode = "CS01040022";

        /// <summary>
        /// 建筑业企业申报专家评审材料投标人-投标人主要技术骨干人员简历
        /// </summary>
        public const string BidderZyjxhryTableCode = "CS01040023";

        /// <summary>
        /// 建筑业企业申报专家评审材料投标人-主要负责人近3年类似工程业绩（近三年）
        /// </summary>
        public const string BidderXmyjTableCode = "CS01040024";

        /// <summary>
        /// 建筑业企业申报专家评审材料-投标人主要自建、改建、扩建项目汇总表
        /// </summary>
        public const string BidderZyzjxmqkTableCode = "CS01040025";

        /// <summary>
        /// 需要特殊获取到位置的表和单群表的CODE
        /// </summary>
        private static string[] clearDataTableCodes = new string[]
        {
            StringResources.Lookup.TolDGIPoP(5782)
        };

        /// <summary>
        /// 指定表格类型的返回具体的位置信息
        /// </summary>
        private static Dictionary<string, string> locationFieldCodes = new Dictionary<string, string>
        {
            { "",""},
        };
        #endregion

        /// <summary>
        /// 获取资质内容
        /// </summary>
        /// <param name="prjTables"></param>
        /// <param name="tableCode"></param>
        /// <returns></returns>
        public static string GetZzContent(BidderFileInfo prjFile,IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            string content = "";
            // Every table whose Code matches is processed in turn, so several tables with the same
            // code add several blocks to the result.
            var table = prjTables.Where(t => t.Code == tableCode);
            if (table != null && table.Count() > 0)
            {
                foreach (var prjTable in table)
                {
                    var list = prjTable.TabRows;
                    if (list != null && list.Count > 0)
                    {
                        foreach (var item in list)
                        {
                            // Each top-level row is kept only if it has child rows; each child
                            // holds one named cell.
                            if (item.TabRows != null && item.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var row in item.TabRows)
                                {
                                    var info = row.Value;
                                    // Cells named "附件" are left out, so the first three remaining
                                    // values are read by position as category, specialty and
                                    // level.
                                    if (info.Name != "附件")
                                    {
                                        valueList.Add(info.Value);
                                    }
                                }
                                // Rows with fewer than three usable values add nothing to the
                                // text, and values after the third are ignored.
                                if (valueList.Count >= 3)
                                {
                                    var rowContent = "";
                                    if (isQyzz)
                                    {
                                        // Finds the option whose Value equals the second value
                                        // inside the select list named by the first value, and
                                        // takes its LevelId; the first non-empty LevelId across
                                        // matching lists wins.
                                        string djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[0]).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).
                                            Select(z => z.LevelId).FirstOrDefault()).Where(x => !string.IsNullOrEmpty(x)).FirstOrDefault();
                                        // isTwoBg is true when a select list with that Id has a
                                        // first option equal to this row's level; an empty
                                        // djLevelId skips the check and gives false.
                                        var isTwoBg = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);
                                        // Second-level values ("贰级" or its silver variant) get the
                                        // short sentence without a scope clause.
                                        if (valueList[2] == "贰级" || valueList[2] == "贰级(银质)")
                                        {                                           
                                            rowContent = string.Format("具有{0}{1}{2}资质", valueList[0], valueList[1], valueList[2]);
                                        }
                                        else
                                        {                                          
                                            // Example: values 施工总承包, 建筑工程, 壹级 with isTwoBg false
                                            // give "具有施工总承包建筑工程壹级资质(此资质可从事二级资质以下施工总承包建筑工程施工业务)";
                                            // with isTwoBg true the "二级资质以下" part is empty.
                                            rowContent = string.Format("具有{0}{1}{2}资质(此资质可从事{3}{0}{1}施工业务)", valueList[0], valueList[1], valueList[2], isTwoBg ? "" : "二级资质以下");
                                        }
                                    }
                                    else
                                    {
                                        // For project leaders, each "级" in the second value
                                        // becomes "等级", so "一级" reads "一等级".
                                        rowContent = string.Format("具有{0}{1}{2}建造师资格", valueList[0], valueList[1].Replace("级", "等级"), valueList[2]);
                                    }
                                    // Rows within one table are joined by XZChar, and tables are
                                    // joined by ChangChar.
                                    content += rowContent + Constant.XZChar;
                                }
                            }
                        }
                        // The last row leaves a trailing XZChar, so Helper.TrimEnd is called with
                        // it before the ChangChar is appended. This also runs when no row
                        // qualified, giving a lone ChangChar.
                        content= Helper.TrimEnd(content, Constant.XZChar);
                        content += Constant.ChangChar;
                    }
                }
            }
            // Helper.TrimEnd is called with ChangChar for the one left after the last table.
            content = Helper.TrimEnd(content, Constant.ChangChar);
            // With no matching tables or qualifying rows the method returns an empty string,
            // without the surrounding sentence.
            if(!string.IsNullOrEmpty(content))
            {
                if(isQyzz)
                {
                    content = "该投标人/投标联合体由" + content + "和具有工程设计综合乙级资质的设计企业组成，可承担本工程的施工和设计等工作";
                }
                else
                {
                    content = "该项目负责人由" + content + "担任";
                }
            }
            return content;
        }


        /// <summary>
        /// 检查是否是需要清除数据的表
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public override bool IsTableCanClearData(string code)
        {
            // Overrides BaseEnv. The match is an exact, case-sensitive lookup in a one-element
            // array.
            return clearDataTableCodes.Contains(code);
        }


        /// <summary>
        /// 指定表格类型的返回具体的位置信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetLocationFieldCode(string code)
        {
            // Codes not in the map yield string.Empty rather than null or an exception.
            if (locationFieldCodes.ContainsKey(code))
            {
                return locationFieldCodes[code];
            }
            return string.Empty;
        }
    }
}
