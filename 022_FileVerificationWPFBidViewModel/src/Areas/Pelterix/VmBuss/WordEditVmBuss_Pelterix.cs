/*
 * Fills the shared static caches in StaticObj that map Word field names to fill-in text, checkbox
 * states and the placeholder text used for empty fields. The data comes from a bidder file's
 * project entries, validation rules, option lists and the "ProjectSpecifiedExtra" table.
 * PrepareWordFieldText clears the text and checkbox caches, then matches each selected project
 * entry to its validation rule, formats date values and records checkbox options. It then writes
 * bidder, legal representative and consortium fields from the selected table row, and their
 * placeholders. WordTextFieldEmptyValueCache is never cleared here, so its entries persist between
 * calls and are overwritten key by key.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    /// <summary>
    /// 工程造价成果文件
    /// </summary>
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// 工程造价成果文件
        /// </summary>
        /// <param name="windowManager"></param>
        public WordEditVmBuss_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 准备参数
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="ids">单位工程ID，为null表示预览全部单位工程</param>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only these two caches are reset; the placeholder cache keeps entries from earlier
            // calls.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            IList<ProjectNumberInfo> projectInfoList;

            // A null list means every entry is used; an empty list selects no entries, so only the
            // table section further down writes anything.
            if (ids == null)
            {
                projectInfoList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                projectInfoList = prjFileInfo.ProjectInfoList.Where(item => ids.Contains(item.Id))
                    .ToList();//筛选出来的新集合
            }

            // The ContainsKey check skips an entry whose name is already a key, for example a
            // repeated name or an earlier entry stored under its own name.
            foreach (var info in projectInfoList)
            {
                // 如果缓存有直接跳过
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // Only the rule name has full-width parentheses turned into ASCII ones; both
                    // sides are upper-cased. A rule "面积（m2）" becomes "面积(M2)" and matches an entry
                    // named "面积(m2)", but an entry name that itself contains full-width
                    // parentheses never matches. The first matching rule wins, and entries without
                    // a rule are skipped.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(item => item.ProjNumberInfo_Name.ToUpper().Replace("（", "(").Replace("）", ")") == info.Name.ToUpper());
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"（{validateInfo.Name}）请勿删除此段字符", (a, b) => $"（{validateInfo.Name}）请勿删除此段字符");
                        }
                        // The raw value is stored unless a date rule below reformats it.
                        string value = info.Value;

                        // For a single-choice checkbox, the chosen option's key maps to its value
                        // and every other option of the entry gets WORD_UNCHECK. Keys are field
                        // name + OPTION_SEPERATOR + option value. TryAdd keeps the first value
                        // written for a key.
                        if (validateInfo.IsCheckBox == Constants.WORD_ISCHECKBOX_YES)
                        {
                            string key = validateInfo.WordFieldName + Constants.OPTION_SEPERATOR + info.Value;
                            if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            {
                                StaticObj.WordCheckBoxValueCache.TryAdd(key, info.Value);
                            }
                            // Options are found by the entry's ID; if no option list matches, only
                            // the chosen key is recorded.
                            var selectInfo = prjFileInfo.SelectList.Where(item => item.ProjNumberInfo_ID == info.ID).FirstOrDefault();
                            if (selectInfo != null)
                            {
                                foreach (OptionInfo option in selectInfo.OptionList)
                                {
                                    var keyTem = validateInfo.WordFieldName + Constants.OPTION_SEPERATOR + option.Value;
                                    // The chosen option is skipped so it keeps its checked value
                                    // instead of WORD_UNCHECK.
                                    if (keyTem != key)
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(keyTem, Constants.WORD_UNCHECK);
                                    }

                                }
                            }
                        }

                        //多选
                        if (validateInfo.Type == "MultiRichText" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // For multi-select rich text, info.Value is a comma-separated list.
                            // Only selected options get a cache entry; unselected ones are left
                            // out, unlike the single-choice case.
                            var selectInfo = prjFileInfo.SelectList.Where(item => item.ProjNumberInfo_ID == info.ID).FirstOrDefault();
                            if (selectInfo != null)
                            {
                                foreach (OptionInfo option in selectInfo.OptionList)
                                {
                                    var key = validateInfo.WordFieldName + Constants.OPTION_SEPERATOR + option.Value;
                                    if (!string.IsNullOrEmpty(info.Value))
                                    {
                                        // CheckBoxValueMember selects what the list holds: option
                                        // values when it is "Value", otherwise option indexes.
                                        // With "1,3" and index matching, options with Idx 1 and 3
                                        // are stored with their Value. Split does not trim, so "1,
                                        // 3" does not match index 3.
                                        if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? option.Value : option.Idx.ToString()))
                                        {
                                            StaticObj.WordCheckBoxValueCache.TryAdd(key, option.Value);
                                        }
                                    }
                                }
                            }

                        }


                        // Type is compared case-insensitively. Formatting only happens when
                        // DateTime.TryParse succeeds, otherwise the raw text stays. This branch
                        // writes year, month, day, hour and minute in Chinese units without
                        // leading zeros.
                        if (validateInfo.Type.ToLower() == "datetoendtime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime dte))
                        {
                            value = dte.ToString("yyyy年M月d日H点m分");
                        }
                        else if (validateInfo.Type.ToLower() == "datetoend" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime dte1))
                        {
                            // Date only, same format rules.
                            value = dte1.ToString("yyyy年M月d日");
                        }
                        else if (validateInfo.Type.ToLower() == "timetoend" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime dte2))
                        {
                            // Time only, hour and minute.
                            value = dte2.ToString("H点m分");
                        }

                        // The key is WordFieldName, else Code, else the entry name. TryAdd means
                        // the first entry to reach a shared key keeps it.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                        }

                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            // A default-value rule replaces whatever value is already stored under
                            // the same key.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (a, b) => validateInfo.DefaultValue);
                        }

                    }
                }
            }

            //开始标书相关信息特殊处理

            var specializedInfo = prjFileInfo.ProjectTableList.FirstOrDefault(item => item.ID == "ProjectSpecifiedExtra");
            // Without the "ProjectSpecifiedExtra" table, none of the bidder or consortium fields
            // are written.
            if (specializedInfo != null)
            {
                ProjectSpecializedRowInfo itemRowRepeat = null;

                // The row whose IS_YG equals SPECIALIZED_SELF is used, otherwise the first row.
                // With no rows, itemRowRepeat stays null and every bidder field below is an empty
                // string.
                if (specializedInfo.TabRows != null && specializedInfo.TabRows.Count > 0)
                {
                    //获取本身单位的那行
                    itemRowRepeat = specializedInfo.TabRows.FirstOrDefault(rowItem => rowItem.TabRows["IS_YG"].Value == Constants.SPECIALIZED_SELF);

                    //如果上面的没找到，直接拿第一条
                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = specializedInfo.TabRows[0];
                    }
                }


                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["BIDDER_NAME"].Value;
                // AddOrUpdate overwrites any value the entry loop stored under the same key.
                StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.Bidder, bidderName, (a, b) => bidderName);

                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["UNI_SCID"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.XyCode, xyCode, (a, b) => xyCode);

                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["LEGAL_REPRESENTATIVE_NAME"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.FrdbName, frdbName, (a, b) => frdbName);

                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["LEGAL_REPRESENTATIVE_ID"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.FrdbSfz, frdbsfz, (a, b) => frdbsfz);

                var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["HTFDWTR"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.Fdzs, fdzs, (a, b) => fdzs);

                // This reads the same HTFDWTR column as fdzs.
                var bgdz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["HTFDWTR"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.lht_bgdz, bgdz, (a, b) => bgdz);


                //一些必填项

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.Bidder, "（投标人企业公章）请勿删除此段字符", (a, b) => "（投标人企业公章）请勿删除此段字符");
                // These placeholders are written even when no row was found.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.XyCode, "（联合体协议代码）请勿删除此段字符", (a, b) => "（联合体协议代码）请勿删除此段字符");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.FrdbName, "（法定代表人姓名）请勿删除此段字符", (a, b) => "（法定代表人姓名）请勿删除此段字符");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.FrdbSfz, "（法定代表人身份证号码）请勿删除此段字符", (a, b) => "（法定代表人身份证号码）请勿删除此段字符");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.Fdzs, "（法定代表人职务）请勿删除此段字符", (a, b) => "（法定代表人职务）请勿删除此段字符");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.lht_bgdz, "（办公地址）请勿删除此段字符", (a, b) => "（办公地址）请勿删除此段字符");

                //联合体信息特殊操作
                if (itemRowRepeat != null)
                {
                    // This takes every row except the selected one, by reference. Numbering starts
                    // at 2 because the selected row counts as member one, so the first other row
                    // is labelled with Helper.ToChinese(2).
                    var data = specializedInfo.TabRows.Where(rowItem => rowItem != itemRowRepeat);

                    List<string> cyxx = new List<string>();
                    List<string> cyjyxx = new List<string>();
                    List<string> cyjyxx2 = new List<string>();
                    // The names list starts with the selected row's bidder, so the joined text
                    // lists it first, followed by the other members separated by "、".
                    List<string> cymcxx = new List<string>() { itemRowRepeat.TabRows["BIDDER_NAME"].Value };
                    int chinaNum = 2;
                    foreach (var row in data)
                    {
                        var chi = Helper.ToChinese(chinaNum);
                        var tmpValue = $"协议成员（{chi}）名称：{row.TabRows["BIDDER_NAME"].Value}{Environment.NewLine}法定代表人姓名：{row.TabRows["LEGAL_REPRESENTATIVE_NAME"].Value}{Environment.NewLine}办公地址：{row.TabRows["HTFDWTR"].Value}";
                        cyxx.Add(tmpValue);
                        tmpValue = $"（{chi}）名称：{row.TabRows["BIDDER_NAME"].Value}{Environment.NewLine}法定代表人姓名：{row.TabRows["LEGAL_REPRESENTATIVE_NAME"].Value}";
                        cyjyxx.Add(tmpValue);
                        // cyjyxx2 receives exactly the same text as cyjyxx.
                        cyjyxx2.Add(tmpValue);
                        cymcxx.Add(row.TabRows["BIDDER_NAME"].Value);

                        chinaNum++;
                    }

                    // Both the file-level flag and an entry "是否联合体投标" = "是" are required. The
                    // search covers the full ProjectInfoList, not the filtered list. When this is
                    // false, every field below is set to an empty string.
                    var isAcceptConsortium = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(item => item.Name == "是否联合体投标" && item.Value == "是");

                    // The lead fields reuse the selected row's bidder name, legal representative
                    // and HTFDWTR value.
                    var qtrxm = isAcceptConsortium ? bidderName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.qt_rxm, qtrxm, (a, b) => qtrxm);
                    var qtrfrdbName = isAcceptConsortium ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.qt_rfrdbName, qtrfrdbName, (a, b) => qtrfrdbName);

                    var lhtfdzs = isAcceptConsortium ? fdzs : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.lht_fdzs, lhtfdzs, (a, b) => lhtfdzs);

                    var lhtcyxx = isAcceptConsortium ? string.Join(Environment.NewLine, cyxx) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.lht_cyxx, lhtcyxx, (a, b) => lhtcyxx);
                    var lhtcyjyxx = isAcceptConsortium ? string.Join(Environment.NewLine, cyjyxx) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.lht_cyjyxx, lhtcyjyxx, (a, b) => lhtcyjyxx);
                    var lhtcyjyxx2 = isAcceptConsortium ? string.Join(Environment.NewLine, cyjyxx2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.lht_cyjyxx2, lhtcyjyxx2, (a, b) => lhtcyjyxx2);
                    var lhtcymcxx = isAcceptConsortium ? string.Join("、", cymcxx) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(HelperWord.lht_cymcxx, lhtcymcxx, (a, b) => lhtcymcxx);
                }

                // These placeholders are set whether or not the consortium block ran.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.qt_rxm, "（若该建设项目除建筑工程施工外，还包含（或可能包含）其他专业工程，投标人项目经理资格如下：其他专业项目经理姓名）请勿删除此段字符", (a, b) => "（若该建设项目除建筑工程施工外，还包含（或可能包含）其他专业工程，投标人项目经理资格如下：其他专业项目经理姓名）请勿删除此段字符");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.qt_rfrdbName, "（若该建设项目除建筑工程施工外，还包含（或可能包含）其他专业工程，投标人项目经理资格如下：其他专业项目经理法定代表人）请勿删除此段字符", (a, b) => "（若该建设项目除建筑工程施工外，还包含（或可能包含）其他专业工程，投标人项目经理资格如下：其他专业项目经理法定代表人）请勿删除此段字符");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.lht_fdzs, "（若该建设项目除建筑工程施工外，还包含（或可能包含）其他专业工程，投标人项目经理资格如下：其他专业项目经理法定代表人）请勿删除此段字符", (a, b) => "（若该建设项目除建筑工程施工外，还包含（或可能包含）其他专业工程，投标人项目经理资格如下：其他专业项目经理法定代表人）请勿删除此段字符");

                // Three spaces stand in for the member number in the blank templates.
                string fg = "   ";
                string emptyTemp = $"协议成员（{fg}）名称：   {Environment.NewLine}法定代表人姓名：   {Environment.NewLine}办公地址：   ";
                // The blank template becomes the value only when the consortium block did not run
                // because there were no rows. When consortium bidding is off, the key already
                // holds "" and keeps it.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(HelperWord.lht_cyxx))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(HelperWord.lht_cyxx, emptyTemp);
                }

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.lht_cyxx, emptyTemp, (a, b) => emptyTemp);

                // The shorter template is shared by lht_cyjyxx and lht_cyjyxx2.
                emptyTemp = $"（{fg}）名称：   {Environment.NewLine}法定代表人姓名：   ";
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(HelperWord.lht_cyjyxx))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(HelperWord.lht_cyjyxx, emptyTemp);
                }

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.lht_cyjyxx, emptyTemp, (a, b) => emptyTemp);

                if (!StaticObj.WordTextFieldValueCache.ContainsKey(HelperWord.lht_cyjyxx2))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(HelperWord.lht_cyjyxx2, emptyTemp);
                }

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.lht_cyjyxx2, emptyTemp, (a, b) => emptyTemp);

                // The member-name field gets a fixed placeholder rather than a blank template.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(HelperWord.lht_cymcxx, "（联合体成员名称）请勿删除此段字符", (a, b) => "（联合体成员名称）请勿删除此段字符");
            }
        }


    }
}
