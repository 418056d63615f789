/*
 * Turns the rows of bidder qualification tables into Chinese narrative text for a bidder file, and
 * answers two table-level lookups for the editing environment. GetZzContent uses its flags to pick
 * one of three row formatters. Each formatter keeps the tables whose Code equals the requested
 * code and flattens each row's cells, skipping cells named "项", into a list of values by position.
 * It then picks a sentence template from isQyzz and the first value, and joins the sentences with
 * separator strings. Templates, separators and some select-list ids come from
 * StringResources.Lookup.TolDGIPoP by number. The formatters read only constants and their
 * arguments, so they can be called in any order.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil.EnvUtil;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.PelterixZgys
{
    /// <summary>
    /// 施工招标投标类项目编辑器的二级环境
    /// </summary>
    public class Env_PelterixZgys : BaseEnv
    {
        /// <summary>
        /// In each formatter's closing switch, TbrKczzTableCode, TbrSjzzTableCode and
        /// TbrSgzzTableCode are matched against tableCode to choose the "勘察", "设计" or "施工" prefix.
        /// Each table code is declared next to a description code of the same discipline.
        /// </summary>
        public const string TbrKczzTableCode = "QY01010030";
        public const string TbrKczzmsCode = "QY01010026";
        public const string TbrSjzzTableCode = "QY01010031";
        public const string TbrSjzzmsCode = "QY01010027";
        public const string TbrSgzzTableCode = "QY01010032";
        public const string TbrSgzzmsCode = "QY01010028";
        /// <summary>
        /// These person-level table codes are paired with description codes in the same way. None
        /// of them appears in the formatters' prefix switch, so passing one as tableCode with
        /// isQyzz false gives text with no prefix.
        /// </summary>
        public const string XmjlzzTableCode = "QY01010038";
        public const string ProjectManagerQualDescCode = "QY01010034";
        public const string KcfzrzzTableCode = "QY01010039";
        public const string SurveyLeaderQualDescCode = "QY01010035";
        public const string SjfzrzzTableCode = "QY01010040";
        public const string DesignLeaderQualDescCode = "QY01010036";
        public const string SgfzrzzTableCode = "QY01010041";
        public const string ConstructionLeaderQualDescCode = "QY01010037";
        /// <summary>
        /// 控标单组组件编码
        /// </summary>
        public const string KbdzCode = "CY03010051Ex2";
        /// <summary>
        /// 投标单位信息的书签名称
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";
        /// <summary>
        /// 主要申请人情况表格ID
        /// </summary>
        public const string SqrqkTableId = "201609081599";
        /// <summary>
        /// 项目简称信息ID
        /// </summary>
        public const string XmjcInfoId = "201908204401";
        /// <summary>
        /// 总监理工程师工程质量终身责任承诺书表格ID
        /// </summary>
        public const string ChiefEngineerConstructionStatusTableId = "201609142000";
        /// <summary>
        /// 总监理工程师代表工程质量终身责任承诺书表格ID
        /// </summary>
        public const string ChiefEngineerChangeStatusTableId = "201710191450";

        /// <summary>
        /// 能标准化投标报价明细表格ID
        /// </summary>
        public const string JltbbjmxTableId = "201609081500";

        /// <summary>
        /// 投标单位的资质信息表格ID
        /// </summary>
        public const string BidderTableCode = "QS01040017";
        /// <summary>
        /// 投标单位的资质信息表格ID(企业投标单位主要人员情况品质——框架协议单位[QS01040018])
        /// </summary>
        public const string BidderZzInfoTableCode = "QS01040018";
        /// <summary>
        /// 投标单位的资质信息表格ID(企业投标单位主要人员情况品质——其中：中小企业劳务人员[QS01040019])
        /// </summary>
        public const string BidderZyjxhryTableCode = "QS01040019";
        /// <summary>
        /// 投标单位的资质信息表格ID(投标单位及人员良好行为情况[QS01040020])
        /// </summary>
        public const string BidderXmyjTableCode = "QS01040020";

        /// <summary>
        /// 投标单位的资质信息表格ID(资质收费——投标单位资质情况及资质核验结论[QS01040021])
        /// </summary>
        public const string BidderZyzjxmqkTableCode = "QS01040021";


        /// <summary>
        /// 可编辑的业务表格编码数组
        /// </summary>

        static string[] EditableTableCodes = new string[]
            {
                TbpConstant.BiaoGeCode.QY01010022
            };
        /// <summary>
        /// 表格编码对应的区位码
        /// </summary>

        private static Dictionary<string, string> TableLocationCodes =
            new Dictionary<string, string>
            {
                {string.Empty,string.Empty},
            };

        /// <summary>
        /// 获得资质收费以人员为主体的内容
        /// </summary>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz, bool isKc = false, bool isSj = false, bool isSg = false)
        {
            //资质信息
            string zzContent = "";
            // The flags are tested in the order isKc, isSj, isSg, so the first true one wins. For
            // example, isKc=true together with isSg=true still runs GetInfoByRy. With all three
            // false no formatter runs and the empty string is returned. isQyzz is passed through
            // unchanged and chooses the template family inside the chosen formatter.
            if (isKc)
            {
                // GetInfoByRy pads each row to four positional values and has separate branches
                // for "具有" and "持有" in the first value.
                zzContent = GetInfoByRy(prjFile, prjTables, tableCode, isQyzz);
            }
            else if (isSj)
            {
                // GetInfoByRy2 pads each row to seven values. It resolves the level id from
                // whichever of several values is filled first, and it has a single template for
                // isQyzz rows.
                zzContent = GetInfoByRy2(prjFile, prjTables, tableCode, isQyzz);
            }
            else if (isSg)
            {
                // GetInfoByRy3 shares GetInfoByRy's isQyzz handling but has its own "具有" template
                // and no separate "持有" branch.
                zzContent = GetInfoByRy3(prjFile, prjTables, tableCode, isQyzz);
            }
            return zzContent;
        }

        /// <summary>
        /// 获得以人员为主体的资质信息
        /// </summary>
        private static string GetInfoByRy(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // info collects the output. Each qualifying row adds its sentence followed by the
            // string from resource 1260, and each table with rows then adds the string from
            // resource 1268. Example: one table with two qualifying rows builds s1 + sep1260 + s2
            // + sep1260 before the table-end trim and append.
            string info = "";
            //资质信息
            var prjZzTable = prjTables.Where(t => t.Code == tableCode);

            // Enumerable.Where never returns null, so the real guard is the Count() check. If no
            // table matches, the loop is skipped and the method goes straight to the final trim
            // with an empty string, returning "".
            if (prjZzTable != null && prjZzTable.Count() > 0)
            {
                foreach (var t in prjZzTable)
                {
                    var tabRows = t.TabRows;
                    // A table whose TabRows is null or empty adds nothing, not even the table
                    // separator appended below.
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var row in tabRows)
                        {
                            // row.TabRows is a keyed collection of cells, and its values are read
                            // in enumeration order. That order alone decides which cell becomes
                            // valueList[0], [1] and so on. Rows with no cells are skipped.
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var keyTab in row.TabRows)
                                {
                                    var tab = keyTab.Value;
                                    // Cells named "项" are left out so that index 0 is the first
                                    // data cell. Example: cells 项, 具有, 一级, 12345, 建筑 give [具有, 一级,
                                    // 12345, 建筑].
                                    if (tab.Name != "项")
                                    {
                                        valueList.Add(tab.Value);
                                    }
                                }

                                // A row with fewer than three values produces no sentence and no
                                // separator. Padding to four lets valueList[3] be read without
                                // range checks, so a row with exactly three values gets an empty
                                // fourth value.
                                if (valueList.Count >= 3)
                                {
                                    var info2 = "";
                                    while (valueList.Count < 4) valueList.Add("");
                                    if (isQyzz)
                                    {
                                        // In the isQyzz case, value 0 names select lists in
                                        // prjFile.SelectList and value 1 names an option in them.
                                        // The first non-empty LevelId among matching options
                                        // across same-named lists is taken, and it is null when
                                        // nothing matches.
                                        var djLevelId = prjFile.SelectList.Where(s => s.Name == valueList[0]).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault()).FirstOrDefault(s => !string.IsNullOrEmpty(s));
                                        // isExist is true only when djLevelId is non-empty and
                                        // some select list has that Id with a first option whose
                                        // Value equals value 2. It is computed for every isQyzz
                                        // row but used only by the template branch below.
                                        bool isExist = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);
                                        // A value 2 of "专职" or "兼职" uses the fixed sentence and
                                        // ignores isExist. Any other value uses template 1150,
                                        // whose fourth argument is "" when isExist is true and
                                        // "施工" otherwise.
                                        if (valueList[2] == "专职" || valueList[2] == "兼职")
                                        {
                                            info2 = string.Format("{0}拟派{1}担任本项目{2}人员。", valueList[0], valueList[1], valueList[2]);
                                        }
                                        else
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(1150), valueList[0], valueList[1], valueList[2], isExist ? "" : "施工");
                                        }
                                    }
                                    else if (valueList[0] == "具有")
                                    {
                                        // Rows without isQyzz are split on value 0: "具有", then
                                        // "持有", then any other non-empty value, then empty. Inside
                                        // each branch, a level of "一级" or "二级" in value 1 selects
                                        // template 7960, and other levels select a template
                                        // specific to that branch.
                                        if (valueList[1] == "一级" || valueList[1] == "二级")
                                        {
                                            // The third template argument is value 3 with every
                                            // occurrence of the resource 1238 string replaced by
                                            // resource 1246. It is empty when value 3 is null or
                                            // empty, so Replace is never called on a missing
                                            // value.
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(7960),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                            // The certificate number in value 2 is appended after
                                            // the sentence only when it is non-empty, so an empty
                                            // value 2 adds nothing.
                                            if (!string.IsNullOrEmpty(valueList[2]))
                                            {
                                                info2 += string.Format("证书编号：{0}；", valueList[2]);
                                            }
                                        }
                                        else
                                        {
                                            // "具有" rows with a level other than first or second
                                            // use template 5438, while the "持有" and general
                                            // branches use 8088 in the same case.
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(5438),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                            if (!string.IsNullOrEmpty(valueList[2]))
                                            {
                                                info2 += string.Format("证书编号：{0}；", valueList[2]);
                                            }
                                        }
                                    }
                                    else if (valueList[0] == "持有" || valueList[0] == "持有")
                                    {
                                        // The "持有" branch gives the same output as the general
                                        // non-empty branch below: 7960 for first or second level
                                        // and 8088 otherwise, each followed by the certificate
                                        // number if present.
                                        if (valueList[1] == "一级" || valueList[1] == "二级")
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(7960),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                            if (!string.IsNullOrEmpty(valueList[2]))
                                            {
                                                info2 += string.Format("证书编号：{0}；", valueList[2]);
                                            }
                                        }
                                        else
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(8088),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                            if (!string.IsNullOrEmpty(valueList[2]))
                                            {
                                                info2 += string.Format("证书编号：{0}；", valueList[2]);
                                            }
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(valueList[0]))
                                    {
                                        // Any other non-empty value 0 takes the same template
                                        // choice and certificate handling as "持有".
                                        if (valueList[1] == "一级" || valueList[1] == "二级")
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(7960),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                            if (!string.IsNullOrEmpty(valueList[2]))
                                            {
                                                info2 += string.Format("证书编号：{0}；", valueList[2]);
                                            }
                                        }
                                        else
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(8088),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                            if (!string.IsNullOrEmpty(valueList[2]))
                                            {
                                                info2 += string.Format("证书编号：{0}；", valueList[2]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With an empty value 0, first and second levels use the
                                        // inline pattern, which places only value 1 and the
                                        // rewritten value 3. Other levels use template 8136.
                                        if (valueList[1] == "一级" || valueList[1] == "二级")
                                        {
                                            info2 = string.Format("注册{1}建造师（{2}专业），",
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                        }
                                        else
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(8136),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                        }
                                        // In this branch the certificate number is appended once
                                        // after either template, instead of inside each level
                                        // branch.
                                        if (!string.IsNullOrEmpty(valueList[2]))
                                        {
                                            info2 += string.Format("证书编号：{0}；", valueList[2]);
                                        }
                                    }
                                    // Every row that reached this point adds its sentence and the
                                    // row separator from resource 1260, so rows in the same table
                                    // are joined in their enumeration order.
                                    info += info2 + StringResources.Lookup.TolDGIPoP(1260);
                                }

                            }
                        }
                        // At the end of each table, Helper.TrimEnd is called with the row
                        // separator and then the table separator from resource 1268 is appended.
                        // This runs even when none of the table's rows had three values, so such a
                        // table still adds a 1268 separator.
                        info = Helper.TrimEnd(info, StringResources.Lookup.TolDGIPoP(1260));
                        info = info + StringResources.Lookup.TolDGIPoP(1268);
                    }
                }
            }
            // Helper.TrimEnd is applied once more with the table separator before the wrapping
            // step. The wrapping runs only when the resulting text is non-empty, so callers
            // receive "" when nothing qualified.
            info = Helper.TrimEnd(info, StringResources.Lookup.TolDGIPoP(1268));
            //是否添加内容
            if (!string.IsNullOrEmpty(info))
            {
                // With isQyzz, the text gets "其中：" in front and the resource 1304 string after it.
                // Otherwise a discipline prefix chosen by tableCode goes in front.
                if (isQyzz)
                {
                    info = "其中：" + info + StringResources.Lookup.TolDGIPoP(1304);
                }
                else
                {
                    var pre = "";
                    // Only the four listed codes give a prefix. For example, tableCode equal to
                    // TbrSjzzTableCode turns "X" into "设计X", while any unlisted code leaves "X" as
                    // it is.
                    switch (tableCode)
                    {
                        case TbrKczzTableCode:
                            pre = "勘察";
                            break;
                        case TbrSjzzTableCode:
                            pre = "设计";
                            break;
                        case TbrSgzzTableCode:
                            pre = "施工";
                            break;
                        // JltbbjmxTableId is also accepted here and gives the "监理" prefix.
                        case JltbbjmxTableId:
                            pre = "监理";
                            break;
                    }
                    info = pre + info;
                }
            }

            return info;
        }

        /// <summary>
        /// 获得以人员为主体的资质信息
        /// </summary>
        private static string GetInfoByRy2(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // This method follows the same steps as GetInfoByRy: table filtering, cell flattening
            // that skips "项", the 1260 and 1268 separators, and the final wrapping. The difference
            // is the number of positional values and the templates.
            string info = "";
            //资质信息
            var prjZzTable = prjTables.Where(t => t.Code == tableCode);

            if (prjZzTable != null && prjZzTable.Count() > 0)
            {
                foreach (var t in prjZzTable)
                {
                    var tabRows = t.TabRows;
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var row in tabRows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var keyTab in row.TabRows)
                                {
                                    var tab = keyTab.Value;
                                    if (tab.Name != "项")
                                    {
                                        valueList.Add(tab.Value);
                                    }
                                }

                                // At least three values are still required, but padding to seven
                                // makes indices 0 through 6 readable. Index 7 exists only when the
                                // row had eight or more cells not named "项", which the list-name
                                // lookup below checks before reading it.
                                if (valueList.Count >= 3)
                                {
                                    var info2 = "";
                                    while (valueList.Count < 7) valueList.Add("");
                                    if (isQyzz)
                                    {
                                        // djLevelId stays "" when values 2, 3, 4, 5 and 1 are all
                                        // empty, and isExist is then false.
                                        var djLevelId = "";
                                        // The level id comes from the first non-empty of values 2,
                                        // 3, 4, 5 and 1, in that order, each looked up in a
                                        // different select list. Example: with values 2 and 3
                                        // empty and value 4 filled, only the list whose Id equals
                                        // resource 10072 is searched for an option with Value
                                        // equal to value 4.
                                        if (!string.IsNullOrEmpty(valueList[2]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(s => s.Name == "职务").Select(x => x.OptionList.Where(y => y.Value == valueList[2]).Select(z => z.LevelId).FirstOrDefault()).FirstOrDefault(s => !string.IsNullOrEmpty(s));
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[3]))
                                        {
                                            // Value 3 is looked up in the select list whose Name
                                            // equals value 7. When the row has no eighth value,
                                            // the guard filters out every list and the level id
                                            // becomes null.
                                            djLevelId = prjFile.SelectList.Where(s => valueList.Count > 7 && s.Name == valueList[7]).Select(x => x.OptionList.Where(y => y.Value == valueList[3]).Select(z => z.LevelId).FirstOrDefault()).FirstOrDefault(s => !string.IsNullOrEmpty(s));
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[4]))
                                        {
                                            // Values 4, 5 and 1 are looked up in the select lists
                                            // whose Id equals resource 10072, 10100 and 10128
                                            // respectively.
                                            djLevelId = prjFile.SelectList.Where(s => s.Id == StringResources.Lookup.TolDGIPoP(10072)).Select(x => x.OptionList.Where(y => y.Value == valueList[4]).Select(z => z.LevelId).FirstOrDefault()).FirstOrDefault(s => !string.IsNullOrEmpty(s));
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[5]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(s => s.Id == StringResources.Lookup.TolDGIPoP(10100)).Select(x => x.OptionList.Where(y => y.Value == valueList[5]).Select(z => z.LevelId).FirstOrDefault()).FirstOrDefault(s => !string.IsNullOrEmpty(s));
                                        }
                                        else if (!string.IsNullOrEmpty(valueList[1]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(s => s.Id == StringResources.Lookup.TolDGIPoP(10128)).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault()).FirstOrDefault(s => !string.IsNullOrEmpty(s));
                                        }
                                        // Here isExist compares the first option of the level-id
                                        // list with value 6, not value 2 as in GetInfoByRy. Its
                                        // result chooses "" or "施工" as the eighth argument of
                                        // template 8272, which receives all seven values.
                                        bool isExist = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[6]);
                                        info2 = string.Format(StringResources.Lookup.TolDGIPoP(8272), valueList[0], valueList[1], valueList[2], valueList[3], valueList[4], valueList[5], valueList[6], isExist ? "" : "施工");
                                    }
                                    else if (valueList[0] == "具有")
                                    {
                                        // For "具有" with an empty value 3, template 5366 is used,
                                        // and Helper.ReplaceFirst is called on value 1 with "专业"
                                        // and "". The third argument is always empty on this path.
                                        // When value 3 is present, template 5438 gets value 1
                                        // unchanged and value 3 with 1238 replaced by 1246.
                                        if (string.IsNullOrEmpty(valueList[3]))
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(5366), valueList[0], Helper.ReplaceFirst(valueList[1], "专业", ""), string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                        }
                                        else
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(5438), valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                        }
                                    }
                                    else
                                    {
                                        // Every other value 0, including an empty one, gives the
                                        // "拟任" sentence built from values 1 and 2 only. This
                                        // formatter never appends a certificate number.
                                        info2 = string.Format("拟任{0}项目的{1}，具有", valueList[1], valueList[2]);
                                    }

                                    // The row separator and table-level trimming that follow work
                                    // exactly as in GetInfoByRy.
                                    info += info2 + StringResources.Lookup.TolDGIPoP(1260);
                                }
                            }
                        }
                        info = Helper.TrimEnd(info, StringResources.Lookup.TolDGIPoP(1260));
                        info = info + StringResources.Lookup.TolDGIPoP(1268);
                    }
                }
            }
            info = Helper.TrimEnd(info, StringResources.Lookup.TolDGIPoP(1268));
            //是否添加内容
            if (!string.IsNullOrEmpty(info))
            {
                if (isQyzz)
                {
                    // The isQyzz wrapping and the prefix switch are the same as in GetInfoByRy, so
                    // the same codes get the same prefixes.
                    info = "其中：" + info + StringResources.Lookup.TolDGIPoP(1304);
                }
                else
                {
                    var pre = "";
                    switch (tableCode)
                    {
                        case TbrKczzTableCode:
                            pre = "勘察";
                            break;
                        case TbrSjzzTableCode:
                            pre = "设计";
                            break;
                        case TbrSgzzTableCode:
                            pre = "施工";
                            break;
                        case JltbbjmxTableId:
                            pre = "监理";
                            break;
                    }
                    info = pre + info;
                }
            }

            return info;
        }

        /// <summary>
        /// 获得以人员为主体的资质信息
        /// </summary>
        private static string GetInfoByRy3(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // This method follows GetInfoByRy step for step, including padding to four values and
            // the isQyzz branch. Only the templates for rows without isQyzz differ.
            string info = "";
            //资质信息
            var prjZzTable = prjTables.Where(t => t.Code == tableCode);

            if (prjZzTable != null && prjZzTable.Count() > 0)
            {
                foreach (var t in prjZzTable)
                {
                    var tabRows = t.TabRows;
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var row in tabRows)
                        {
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();
                                foreach (var keyTab in row.TabRows)
                                {
                                    var tab = keyTab.Value;
                                    if (tab.Name != "项")
                                    {
                                        valueList.Add(tab.Value);
                                    }
                                }

                                if (valueList.Count >= 3)
                                {
                                    var info2 = "";
                                    while (valueList.Count < 4) valueList.Add("");
                                    if (isQyzz)
                                    {
                                        // The level id comes from the list named by value 0 and
                                        // the option named by value 1, and isExist is checked
                                        // against value 2, as in GetInfoByRy.
                                        var djLevelId = prjFile.SelectList.Where(s => s.Name == valueList[0]).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault()).FirstOrDefault(s => !string.IsNullOrEmpty(s));
                                        bool isExist = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);
                                        if (valueList[2] == "专职" || valueList[2] == "兼职")
                                        {
                                            info2 = string.Format("{0}拟派{1}担任本项目{2}人员。", valueList[0], valueList[1], valueList[2]);
                                        }
                                        else
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(1150), valueList[0], valueList[1], valueList[2], isExist ? "" : "施工");
                                        }
                                    }
                                    else if (valueList[0] == "具有")
                                    {
                                        // For "具有", template 8324 gets value 0 and value 1 with
                                        // 1238 replaced by 1246. The level branch and value 3 are
                                        // not used here. The certificate number follows if value 2
                                        // is present.
                                        info2 = string.Format(StringResources.Lookup.TolDGIPoP(8324), valueList[0], valueList[1].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                        if (!string.IsNullOrEmpty(valueList[2]))
                                        {
                                            info2 += string.Format("证书编号：{0}；", valueList[2]);
                                        }
                                    }
                                    else if (!string.IsNullOrEmpty(valueList[0]))
                                    {
                                        // There is no separate "持有" branch, so "持有" and any other
                                        // non-empty value 0 use 7960 for first or second level and
                                        // 8088 otherwise.
                                        if (valueList[1] == "一级" || valueList[1] == "二级")
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(7960),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                            if (!string.IsNullOrEmpty(valueList[2]))
                                            {
                                                info2 += string.Format("证书编号：{0}；", valueList[2]);
                                            }
                                        }
                                        else
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(8088),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                            if (!string.IsNullOrEmpty(valueList[2]))
                                            {
                                                info2 += string.Format("证书编号：{0}；", valueList[2]);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An empty value 0 is handled as in GetInfoByRy: the
                                        // inline pattern for first or second level and 8136
                                        // otherwise, with the certificate number appended in both
                                        // cases.
                                        if (valueList[1] == "一级" || valueList[1] == "二级")
                                        {
                                            info2 = string.Format("注册{1}建造师（{2}专业），",
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                        }
                                        else
                                        {
                                            info2 = string.Format(StringResources.Lookup.TolDGIPoP(8136),
                                                                                        valueList[0], valueList[1],
                                                                                        string.IsNullOrEmpty(valueList[3]) ? "" : valueList[3].Replace(StringResources.Lookup.TolDGIPoP(1238), StringResources.Lookup.TolDGIPoP(1246)));
                                        }
                                        if (!string.IsNullOrEmpty(valueList[2]))
                                        {
                                            info2 += string.Format("证书编号：{0}；", valueList[2]);
                                        }
                                    }
                                    // Rows are joined with the 1260 separator, and tables with the
                                    // 1268 separator, before the same final trim and wrap.
                                    info += info2 + StringResources.Lookup.TolDGIPoP(1260);
                                }

                            }
                        }
                        info = Helper.TrimEnd(info, StringResources.Lookup.TolDGIPoP(1260));
                        info = info + StringResources.Lookup.TolDGIPoP(1268);
                    }
                }
            }
            info = Helper.TrimEnd(info, StringResources.Lookup.TolDGIPoP(1268));
            //是否添加内容
            if (!string.IsNullOrEmpty(info))
            {
                if (isQyzz)
                {
                    info = "其中：" + info + StringResources.Lookup.TolDGIPoP(1304);
                }
                else
                {
                    var pre = "";
                    switch (tableCode)
                    {
                        case TbrKczzTableCode:
                            pre = "勘察";
                            break;
                        case TbrSjzzTableCode:
                            pre = "设计";
                            break;
                        case TbrSgzzTableCode:
                            pre = "施工";
                            break;
                        case JltbbjmxTableId:
                            pre = "监理";
                            break;
                    }
                    info = pre + info;
                }
            }

            return info;
        }

        /// <summary>
        /// 是否清除表格内对象的数据
        /// </summary>
        public override bool IsTableCanClearData(string code)
        {
            // Returns true only for codes in EditableTableCodes, which holds the single code
            // TbpConstant.BiaoGeCode.QY01010022. Any other code, including null, gives false.
            return EditableTableCodes.Contains(code);
        }

        /// <summary>
        /// 业务表格对应区位码的获取
        /// </summary>

        public static string GetLocationFieldCode(string code)
        {
            // TableLocationCodes holds only the empty-string key, mapped to an empty string. So
            // any non-null code gets an empty string, either from the map or from the fallback
            // below. Entries added to the dictionary are returned as stored, and codes without an
            // entry fall back to empty.
            if (TableLocationCodes.ContainsKey(code))
            {
                return TableLocationCodes[code];
            }

            return string.Empty;
        }
    }
}
