/*
 * Builds text summaries for a bid document from parsed project tables, and reports which table
 * codes hold range-described content. Both static builders take every table whose Code matches,
 * walk each row's child cells, drop the cell named "序号", and join the values into a "、"-separated
 * string. GetZzContent also checks the bidder's select lists and wraps its result in fixed
 * phrases. The only shared state is two static lookups that the shown methods only read: the code
 * array behind IsTableCanClearData and the map behind GetLocationFieldCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Welvovio
{
    /// <summary>
    /// Derives from BaseEnv and overrides IsTableCanClearData; every other member is static and
    /// needs no instance.
    /// </summary>
    public class Env_Welvovio : BaseEnv
    {
        /// <summary>
        /// None of these code constants is read inside this class; they are public so other code
        /// can match table and bookmark codes.
        /// </summary>
        public const string Welvovio_BF = "RZ01020083";

        public const string Welvovio_ZBFS = "RZ01000003";

        /// <summary>
        /// 企业资质表
        /// </summary>
        public const string QyzzTableCode = "RZ01010090";

        /// <summary>
        /// 企业资质表_描述
        /// </summary>
        public const string QyzzmsCode = "RZ01010027";


        /// <summary>
        /// 投标单位信息
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";


        /// <summary>
        /// 投标单位表
        /// </summary>
        public const string BidderTableCode = "RT01080027";

        /// <summary>
        /// 投标项目基本信息
        /// </summary>
        public const string BidProjectInfoMarkId = "201908204401";

        public const string BidderZyzjxmqkTableCode = "RT05020022";

        public const string BidderZyjxhryTableCode = "RT01060021";

        public const string BidderXmyjTableCode = "RT01080021";

 
        /// <summary>
        /// 导出时不导出此隐藏文件 列表
        /// </summary>
        public static string[] HideNotOutputCodes = new[] { "" };
  
        /// <summary>
        /// 存在位置范围的表格
        /// </summary>
        private static string[] IsTable = new[] {
             "RZ01050028",
              "RZ01060027",
              "RZ01060028",
              "RT02090022"
        };


        /// <summary>
        /// Maps a table code to the field code that GetLocationFieldCode returns for it.
        /// </summary>
        private static Dictionary<string, string> tableToFieldCode = new Dictionary<string, string>()
        {
            {"",""}
        };
        /// <summary>
        /// 获取指定代码表格下 资质内容
        /// </summary>
        /// <returns></returns>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {

            // Rows are joined by "、" and whole tables by "；"; the fixed prefix and suffix are
            // added only at the end.
            var retVal = "";
            var bidderInfoTables = prjTables.Where(t => t.Code == tableCode);//单位资质 表格 
            if (bidderInfoTables != null && bidderInfoTables.Count() > 0)
            {
                foreach (var bt in bidderInfoTables)
                {
                    if (bt.TabRows != null && bt.TabRows.Count > 0)
                    {
                        foreach (var btr in bt.TabRows)
                        {
                            if (btr.TabRows != null && btr.TabRows.Count > 0)
                            {

                                // Holds one row's cell values in cell order, without the
                                // serial-number cell, so indexes 0 to 2 are the first three
                                // remaining cells.
                                var valueList = new List<string>();
                                foreach (var otr in btr.TabRows)
                                {
                                    var info = otr.Value;
                                    if (info.Name != "序号")
                                    {
                                        valueList.Add(info.Value);
                                    }
                                }

                                // A row with fewer than three remaining values is skipped silently
                                // and adds nothing.
                                if (valueList.Count >= 3)
                                {

                                    var row = "";
                                    if (isQyzz)
                                    {
                                        // Finds select lists named like the first value, takes the
                                        // LevelId of the option whose Value equals the second
                                        // value, and keeps the first non-empty one; the result is
                                        // null when nothing matches.
                                        var djLevelId = prjFile.SelectList.Where(x => x.Name == valueList[0])
                                            .Select(x =>
                                                x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId)
                                                    .FirstOrDefault()).FirstOrDefault(z => !string.IsNullOrEmpty(z));
                                        // True only when that LevelId is the Id of a select list
                                        // whose first option equals the third value; when false,
                                        // the general branch appends "专业承包".
                                        var isCheck = !string.IsNullOrEmpty(djLevelId) &&
                                                      prjFile.SelectList.Any(x => x.Id == djLevelId
                                                                                  && x.OptionList[0].Value ==
                                                                                  valueList[2]);


                                        //资质为水利工程施工总承包 和市政公用工程施工总承包 资质中间需要加 总
                                        if (valueList[2] == "水利工程施工总承包" || valueList[2] == "市政公用工程施工总承包")
                                        {
                                            // Example: the values "X", "Y", "水利工程施工总承包" give
                                            // "（X）Y总水利工程施工总承包"; isCheck is ignored on this branch.
                                            row = $"（{valueList[0]}）{valueList[1]}总{valueList[2]}";
                                        }
                                        else
                                        {
                                            row = $"（{valueList[0]}）{valueList[1]}{valueList[2]}{(isCheck ? "" : "专业承包")}";
                                        }
                                    }
                                    else
                                    {
                                        // For non-qualification tables, every "/" in the second
                                        // value becomes "级", so "X", "A/", "Z" give "（X）A级Z".
                                        row = $"（{valueList[0]}）{valueList[1].Replace("/", "级")}{valueList[2]}";
                                    }

                                    retVal += row + "、";
                                }
                            }
                        }
                        // Runs once per table that has rows, so that table's last "、" is removed
                        // before the "；" that closes it. A table whose rows all had fewer than
                        // three values still adds a "；".
                        retVal = Helper.TrimEnd(retVal, "、");
                        retVal += "；";
                    }
                }
            }

            // Strips the trailing table separator. An empty result gets no prefix or suffix, so
            // callers receive "" when no row qualified.
            retVal = Helper.TrimEnd(retVal, "；");
            if (!string.IsNullOrEmpty(retVal))
            {
                if (isQyzz)
                {
                    // Example: a single row "（X）YZ" becomes "依法设立（X）YZ证书".
                    retVal = "依法设立" + retVal + "证书";
                }
                else
                {
                    retVal = "依法设立的合法的招投标代理机构" + retVal;
                }
            }
            return retVal;
        }



        /// <summary>
        /// 人员内容
        /// </summary>
        /// <returns></returns>
        public static string GetContent(IList<ProjectTable> prjTables, string tableCode)
        {
            var retVal = "";
            var bidderInfoTables = prjTables.Where(t => t.Code == tableCode);//人员 表格 
            if (bidderInfoTables != null && bidderInfoTables.Count() > 0)
            {
                foreach (var bt in bidderInfoTables)
                {
                    if (bt.TabRows != null && bt.TabRows.Count > 0)
                    {
                        foreach (var btr in bt.TabRows)
                        {
                            if (btr.TabRows != null && btr.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var otr in btr.TabRows)
                                {
                                    var info = otr.Value;
                                    if (info.Name != "序号")
                                    {
                                        valueList.Add(info.Value);
                                    }
                                }
                                // Takes the second remaining value of each row as the entry; rows
                                // whose child list is null or empty were already skipped above.
                                var row = valueList[1];
                                retVal += row + "、";
                            }
                        }
                    }
                }
            }
            // The trailing "、" is trimmed once after all tables, so names from several tables keep
            // their separators.
            retVal = Helper.TrimEnd(retVal, "、");
            return retVal;
        }

        /// <summary>
        /// 判断是否是 有范围的 表格 (文字描述 范围的)
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public override bool IsTableCanClearData(string code)
        {
            // True only for the four codes listed in IsTable; the match is exact, ordinal and
            // case-sensitive.
            return IsTable.Contains(code);
        }

        /// <summary>
        /// 获取查看位置所需字段
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetLocationFieldCode(string code)
        {

            // A code missing from the map falls back to string.Empty instead of throwing.
            if (tableToFieldCode.ContainsKey(code))
            {
                return tableToFieldCode[code];
            }

            return string.Empty;//默认

        }
    }

}
