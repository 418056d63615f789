/*
 * Fills the shared StaticObj caches with text values, checkbox states and placeholder text for
 * unfilled fields, all keyed by Word field name, for a Word document built from a bidder file.
 * PrepareWordFieldText first clears the text and checkbox caches. It then walks the file's project
 * entries, matches each one to its validation rule by code, and writes a formatted value under the
 * rule's Word field name or code. Next it reads the table with id tableZgys_frdbTable_1, picks a
 * lead row, and writes that row's company details and a summary of the other consortium members
 * under fixed keys. Placeholder entries go to a separate empty-value cache that this method never
 * clears, so its contents carry over between calls.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    public partial class WordEditVmBuss_PelterixZgys : WordeEditVmBussBase
    {
        /// <summary>
        /// Passes the window manager and message box service to the base class and adds no state of
        /// its own.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public WordEditVmBuss_PelterixZgys(Caliburn.Micro.IWindowManager windowManager, FileVerification.Business.Interface.IMessageBoxService messageBoxService) :
            base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Rebuilds the caches from prjFileInfo. When ids is given, only project entries whose ID
        /// is in it are processed, but the table section below still reads the whole file. An entry
        /// with no matching validation rule adds nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // The text and checkbox caches start empty on each call, but
            // WordTextFieldEmptyValueCache keeps its entries. That matters for the AddOrUpdate
            // calls below whose update value differs from their add value.
            StaticObj.WordTextFieldValueCache.Clear();
			StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> prjNos;
            if (ids == null)
            {
                prjNos = prjFileInfo.ProjectInfoList;
            }
            else
            {
                // An empty ids list filters out every entry, unlike null, which keeps them all.
                prjNos = prjFileInfo.ProjectInfoList.Where(c => ids.Contains(c.ID)).ToList();
            }
            foreach (var info in prjNos)
            {
                // This check uses info.Name, while the value may be stored under the rule's
                // WordFieldName. Since TryAdd never overwrites, the first entry written under a
                // key keeps it unless the default-value step below replaces it.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // Only the first rule whose Code equals the entry's Name is used.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(c => c.Code == info.Name);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // Each named Word field gets a placeholder made from the rule's Name
                            // between triple underscores, for example ___X___ for a rule named X.
                            // A later entry for the same field replaces it.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"___{validateInfo.Name}___", (key, oldValue) => $"___{validateInfo.Name}___");
                        }
                        if (validateInfo.IsCheckBox == "1")
                        {
                            if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            {
                                // For a single checkbox rule the key joins the field name and the
                                // entered value, so field f with value 1 gives key f_1 holding 1.
                                StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "_" + info.Value, info.Value);
                            }
                        }
                        // A checkbox group rule takes its options from the select list whose
                        // ValidateType equals CheckBoxType.
                        if (validateInfo.Type == "checkbox")
                        {
                            if (!string.IsNullOrEmpty(validateInfo.CheckBoxType))
                            {
                                // With no select list matching CheckBoxType, no option is cached.
                                var dataSource = prjFileInfo.SelectList.Where(c => c.ValidateType == validateInfo.CheckBoxType).FirstOrDefault();
                                if (dataSource != null)
                                foreach (var val in dataSource.OptionList)
                                {
                                    var checkedKey = validateInfo.WordFieldName + "_" + val.Value;
                                    if (!string.IsNullOrEmpty(info.Value))
                                    {
                                        // info.Value is a comma-separated list. It is matched
                                        // against option text when CheckBoxValueMember is text,
                                        // otherwise against the option's Idx. For value 1,3
                                        // matched by Idx, the options with Idx 1 and 3 are cached
                                        // under f_ plus the option value, holding that value;
                                        // unchecked options are not cached at all.
                                        if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "text" ? val.Value : val.Idx.ToString()))
                                        {
                                            StaticObj.WordCheckBoxValueCache.TryAdd(checkedKey, val.Value);
                                        }
                                    }
                                }
                            }
                        }
                        // Non-date values pass through unchanged, and so does a date value that
                        // DateTime.TryParse rejects.
                        string value = info.Value;
                        DateTime pubDate;
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out pubDate))
                        {
                            // Month and day are written without leading zeros; the datemonth and
                            // dateyear branches below keep only year and month, or the year alone.
                            value = pubDate.ToString("yyyy年M月d日");
                        }
                        else if (validateInfo.Type.ToLower() == "datemonth" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out pubDate))
                        {
                            value = pubDate.ToString("yyyy年M月");
                        }
                        else if (validateInfo.Type.ToLower() == "dateyear" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out pubDate))
                        {
                            value = pubDate.ToString("yyyy年");
                        }
                        // Without a Word field name the value is keyed by the rule Code, falling
                        // back to the entry Name when Code is null.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                        }
                        // This runs after the TryAdd, so the default value replaces whatever was
                        // entered. Its key is the one the value was stored under.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (key, oldValue) => validateInfo.DefaultValue);
                        }
                    }
                }
            }
            //联合体表格行数据赋值
            var zgysTable = prjFileInfo.ProjectTableList.FirstOrDefault(c => c.Id == "tableZgys_frdbTable_1");
            // When the file has no such table, none of the fixed keys below are written at all, in
            // either cache.
            if (zgysTable != null)
            {
                ProjectSpecializedRowInfo itemRowRepeat = null;
                if (zgysTable.TabRows != null && zgysTable.TabRows.Count > 0)
                {
                    // The lead row is the first row whose combinationAgent cell is 1; failing
                    // that, the first row is taken. With no rows, itemRowRepeat stays null.
                    itemRowRepeat = zgysTable.TabRows.FirstOrDefault(c => c.TabRows["combinationAgent"].Value == "1");
                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = zgysTable.TabRows[0];
                    }
                }
                // With no lead row, each of these fields is set to an empty string rather than
                // left absent.
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["companyName"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("ybrmc", bidderName, (key, oldValue) => bidderName);
                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["creditCode"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("ybrmc_zzjgdm", xyCode, (key, oldValue) => xyCode);
                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["frdb"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("ybrmc_fddbr", frdbName, (key, oldValue) => frdbName);
                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["sfz"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("ybrmc_fddbr_sfzhm", frdbsfz, (key, oldValue) => frdbsfz);
                var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["invest_rate"].Value;
                // The invest_rate value is written under both ybrmc_gjqk and ybr_gjqk.
                StaticObj.WordTextFieldValueCache.AddOrUpdate("ybrmc_gjqk", fdzs, (key, oldValue) => fdzs);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("ybr_gjqk", fdzs, (key, oldValue) => fdzs);
                #region 未填写空值缓存
                // Each of these stores its placeholder only when the key is absent from the
                // empty-value cache. If the key is already there, for example from an earlier
                // call, the entry becomes an empty string instead.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ybrmc", "___联合体牵头人名称___", (key, oldValue) => "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ybrmc_zzjgdm", "___联合体牵头人组织机构代码___", (key, oldValue) => "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ybrmc_fddbr", "___联合体牵头人法定代表人名称___", (key, oldValue) => "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ybrmc_fddbr_sfzhm", "___联合体牵头人法定代表人身份证号码___", (key, oldValue) => "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ybrmc_gjqk", "___联合体牵头人股权构成___", (key, oldValue) => "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ybr_gjqk", "___联合体成员个数___", (key, oldValue) => "");
                #endregion
                if (itemRowRepeat != null)
                {
                    var qtrxm = "";
                    var qtrfrdb = "";
                    var lhtfdzs = "";
                    var lhtcyxx = "";
                    var lhtcyjyxx = "";
                    var lhtcyjyxx2 = "";
                    var lhtcymcxx = "";
                    var lhtcyxxList = new List<string>();
                    var lhtcyjyxxList = new List<string>();
                    var lhtcyjyxx2List = new List<string>();
                    var lhtcymcxxList = new List<string>();
                    // The lead company is placed first in the name list, so the joined names start
                    // with it.
                    lhtcymcxxList.Add(itemRowRepeat.TabRows["companyName"].Value);
                    // Other members are numbered from 2 because the lead counts as the first. With
                    // three rows, the two others get the labels Helper.ToChinese returns for 2 and
                    // 3, in table order.
                    var index = 2;
                    // Rows are compared by reference, so only the lead row object itself is
                    // skipped.
                    foreach (var row in zgysTable.TabRows.Where(c => c != itemRowRepeat))
                    {
                        var groupName = Helper.ToChinese(index);
                        var content = $@"{groupName}、供应商名称：{row.TabRows["companyName"].Value}{System.Environment.NewLine}法定代表人：{row.TabRows["frdb"].Value}{System.Environment.NewLine}股权比例：{row.TabRows["invest_rate"].Value}";
                        lhtcyxxList.Add(content);
                        // The two shorter lists get the same text as above, without the share
                        // ratio line.
                        content = $@"{groupName}、供应商名称：{row.TabRows["companyName"].Value}{System.Environment.NewLine}法定代表人：{row.TabRows["frdb"].Value}";
                        lhtcyjyxxList.Add(content);
                        lhtcyjyxx2List.Add(content);
                        lhtcymcxxList.Add(row.TabRows["companyName"].Value);
                        index++;
                    }
                    // The consortium fields below are filled only when the file accepts consortia
                    // and some project entry has Code FDBRSQSMQBGZGJ. Otherwise every ltr_ key is
                    // still written, as an empty string.
                    var isRebuildFileContainsGroup = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(c => c.Code == "FDBRSQSMQBGZGJ");
                    qtrxm = isRebuildFileContainsGroup? itemRowRepeat.TabRows["companyName"].Value:"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("ltr_qtrxm", qtrxm, (key, oldValue) => qtrxm);
                    qtrfrdb = isRebuildFileContainsGroup ? itemRowRepeat.TabRows["frdb"].Value:"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("ltr_qtrfrdb", qtrfrdb, (key, oldValue) => qtrfrdb);
                    lhtfdzs = isRebuildFileContainsGroup ? itemRowRepeat.TabRows["invest_rate"].Value:"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("ltr_gyslhtfdzs", lhtfdzs, (key, oldValue) => lhtfdzs);
                    lhtcyxx = isRebuildFileContainsGroup ? string.Join(System.Environment.NewLine, lhtcyxxList):"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("ltr_lhtcyxx", lhtcyxx, (key, oldValue) => lhtcyxx);
                    lhtcyjyxx = isRebuildFileContainsGroup ? string.Join(System.Environment.NewLine, lhtcyjyxxList):"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("ltr_lhtcyjyxx", lhtcyjyxx, (key, oldValue) => lhtcyjyxx);
                    lhtcyjyxx2 = isRebuildFileContainsGroup ? string.Join(System.Environment.NewLine, lhtcyjyxx2List):"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("ltr_lhtcyjyxx2", lhtcyjyxx2, (key, oldValue) => lhtcyjyxx2);
                    // Names are joined with 、, so a lead A with members B and C gives A、B、C.
                    lhtcymcxx = isRebuildFileContainsGroup ? string.Join("、", lhtcymcxxList):"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("ltr_lhtcymcxx", lhtcymcxx, (key, oldValue) => lhtcymcxx);
                }
                #region 未填写空值缓存
                // These follow the same rule as the placeholders above: placeholder text on first
                // add, an empty string when the key already exists.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ltr_qtrxm", "___联合体牵头人名称___", (key, oldValue) => "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ltr_qtrfrdb", "___联合体牵头人名称___法定代表人___", (key, oldValue) => "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ltr_gyslhtfdzs", "___供应商联合体牵头人分立股权的出资比例___", (key, oldValue) => "");
                #endregion
                var emptyGroupName = "";
                var emptyValue = "________";
                // emptyGroupName is empty, so this template begins with 、 and has blank
                // underscores for name, representative and ratio.
                var emptyTemp = $@"{emptyGroupName}、供应商名称：{emptyValue}{System.Environment.NewLine}法定代表人：{emptyValue}{System.Environment.NewLine}股权比例：{emptyValue}";
                // When a lead row exists, the branch above has already written this key. The
                // template is therefore used as the value only when the table has no rows, unless
                // the field loop stored the same key.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("ltr_lhtcyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("ltr_lhtcyxx", emptyTemp);
                }
                // Unlike the other placeholders, this template replaces any existing empty-value
                // entry rather than blanking it.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ltr_lhtcyxx", emptyTemp, (key, oldValue) => emptyTemp);

                // The shorter template, without the ratio line, serves both ltr_lhtcyjyxx and
                // ltr_lhtcyjyxx2.
                emptyTemp = $@"{emptyGroupName}、供应商名称：{emptyValue}{System.Environment.NewLine}法定代表人：{emptyValue}";
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("ltr_lhtcyjyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("ltr_lhtcyjyxx", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ltr_lhtcyjyxx", emptyTemp, (key, oldValue) => emptyTemp);
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("ltr_lhtcyjyxx2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("ltr_lhtcyjyxx2", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ltr_lhtcyjyxx2", emptyTemp, (key, oldValue) => emptyTemp);

                //联合体成员名称信息
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ltr_lhtcymcxx", "__________________、__________________、__________________", (key, oldValue) => "");
            }
        }
    }
}
