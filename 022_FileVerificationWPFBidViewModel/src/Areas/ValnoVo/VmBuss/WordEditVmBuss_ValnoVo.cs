/*
 * Fills the shared static caches used to populate Word template fields. WordTextFieldValueCache
 * maps field keys to text. WordCheckBoxValueCache marks checked options.
 * WordTextFieldEmptyValueCache holds fallback text for fields that end up empty.
 * PrepareWordFieldText first walks the chosen project info entries, pairs each with its validation
 * entry, and derives a field key, formatted text and checkbox marks. It then reads bidder and
 * consortium member rows from the 第二格式 project table and writes fixed-name fields with
 * underscore-padded placeholders. Each call clears the two value caches but not the empty-value
 * cache, so fallback text from earlier calls can persist.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo.VmBuss
{
    public partial class WordEditVmBuss_ValnoVo : WordeEditVmBussBase
    {
        public WordEditVmBuss_ValnoVo(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// Builds the cache contents for prjFileInfo. When ids is given, only project info entries
        /// whose Id is in it are processed. The second-format block afterwards runs regardless of
        /// ids and overwrites its fixed keys.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {

            // Only these two caches start fresh. WordTextFieldEmptyValueCache keeps entries from
            // earlier calls, and its AddOrUpdate calls below mostly keep the existing value.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> prjs;
            if (ids == null)
            {
                prjs = prjFileInfo.ProjectInfoList;
            }
            else
            {
                // An empty ids list selects nothing, so no validation-derived fields are cached.
                // The fixed second-format fields are still written.
                prjs = prjFileInfo.ProjectInfoList.Where(item => ids.Contains(item.Id)).ToList();
            }
            foreach (var info in prjs)
            {
                // The text cache is keyed by WordFieldName, or by Code (which equals info.Name)
                // when WordFieldName is empty. This check therefore skips a repeated name only
                // when an earlier entry stored its value under that same key.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // An entry with no validation whose Code matches its Name contributes nothing
                    // to any cache.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Code == info.Name);
                    if (validateInfo != null)
                    {
                        if (!String.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // The update lambda returns the existing value, so the first fallback
                            // text written for a field name wins.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "如果" + validateInfo.Name + "为空则删除", (k, v) =>
                            {
                                return v;
                            });
                        }
                        if (validateInfo.IsCheckBox == "是" && !String.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // The key joins field name and value. For example, field "F" with
                            // value "A" is stored as "F_A" -> "A", which marks that specific
                            // option as checked.
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "_" + info.Value, info.Value);
                        }
                        if (validateInfo.Type == "复选框" && !String.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            var sl = prjFileInfo.SelectList.Where(s => s.Name == validateInfo.CheckBoxType).FirstOrDefault();
                            // With no select list matching CheckBoxType, no option is cached.
                            if (sl != null)
                            foreach (var item in sl.OptionList)
                            {
                                string key = validateInfo.WordFieldName + "_" + item.Value;
                                if (!String.IsNullOrEmpty(info.Value))
                                {
                                    // info.Value is a comma-separated selection. It is compared
                                    // with each option's Value or its Idx as text, depending on
                                    // CheckBoxValueMember. For example, with Idx matching and
                                    // value "1,3", only options with Idx 1 and 3 are cached, each
                                    // under WordFieldName_optionValue with the option's Value.
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? item.Value : item.Idx + ""))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, item.Value);
                                    }
                                }
                            }
                        }
                        // Starts from the raw value; only the three date-like types reformat it,
                        // and any other type keeps it unchanged.
                        var typeText = info.Value;
                        if (validateInfo.Type.ToLower() == "datetime" && !String.IsNullOrEmpty(info.Value))
                        {
                            DateTime dt;
                            // A value that does not parse keeps its raw text rather than being
                            // dropped.
                            if (DateTime.TryParse(info.Value, out dt))
                            {
                                // Year, month and day are written with 年/月/日 and no zero padding.
                                typeText = dt.ToString("yyyy年M月d日");
                            }
                        }
                        else if (validateInfo.Type.ToLower() == "date" && !String.IsNullOrEmpty(info.Value))
                        {
                            DateTime dt;
                            if (DateTime.TryParse(info.Value, out dt))
                            {
                                typeText = dt.ToString("yyyy年M月");
                            }
                        }
                        else if (validateInfo.Type.ToLower() == "time" && !String.IsNullOrEmpty(info.Value))
                        {
                            DateTime dt;
                            if (DateTime.TryParse(info.Value, out dt))
                            {
                                typeText = dt.ToString("M月d日");
                            }
                        }
                        // TryAdd never overwrites, so if two entries map to the same key, the
                        // first processed value stays.
                        if (String.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, typeText);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, typeText);
                        }
                        // Replaces whatever the entry produced with DefaultValue, under the same
                        // key chosen just above.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (k, v) =>
                            {
                                return validateInfo.DefaultValue;
                            });
                        }
                    }

                }
            }
            // When the project has no table with this code, the entire second part is skipped and
            // only the validation-derived values remain.
            var firstProject = prjFileInfo.ProjectTableList.FirstOrDefault(p => p.Code == ProjectTableStaticObject.第二格式);
            if (firstProject != null)
            {
                var itemRowRepeat = (ProjectSpecializedRowInfo)null;

                if (firstProject.TabRows != null && firstProject.TabRows.Count > 0)
                {
                    // Prefers the row coded 标段重复项 and falls back to the first row, so any
                    // non-empty table yields a bidder row.
                    itemRowRepeat = firstProject.TabRows.FirstOrDefault(rows => rows.Code == StaticObj.标段重复项);
                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = firstProject.TabRows[0];
                    }
                }
                // Columns are read by key from the row's TabRows. With no bidder row, all five
                // fields become empty strings.
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["bidderName"].Value;
                // Unlike the loop above, these writes overwrite, so the bidder row beats any
                // validation value stored under the same name.
                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标人名称", bidderName, (k, v) =>
                {
                    return bidderName;
                });
                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["xyCode"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("信用代码（长）", xyCode, (k, v) =>
                {
                    return xyCode;
                });
                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["frdbName"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("法定代表人姓名", frdbName, (k, v) =>
                {
                    return frdbName;
                });
                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["frdbsfz"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("法定代表人身份证号码", frdbsfz, (k, v) =>
                {
                    return frdbsfz;
                });
                var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["fdzs"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("法定住所", fdzs, (k, v) =>
                {
                    return fdzs;
                });
                // PadRight counts characters. "投标人名称:" is 6 characters, so 34 underscores follow
                // to make 40. The existing value is kept if one is already present.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("投标人名称", "投标人名称:".PadRight(40, '_'), (k, v) =>
                {
                    return v;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("信用代码（长）", "信用代码（长）:".PadRight(40, '_'), (k, v) =>
                {
                    return v;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("法定代表人姓名", "法定代表人姓名:".PadRight(40, '_'), (k, v) =>
                {
                    return v;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("法定代表人身份证号码", "法定代表人身份证号码:".PadRight(40, '_'), (k, v) =>
                {
                    return v;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("法定住所", "法定住所:".PadRight(40, '_'), (k, v) =>
                {
                    return v;
                });
                if (itemRowRepeat != null)
                {
                    // Looks up two specific project info Ids. The supplier aliases are only
                    // written when both are present.
                    var prj1 = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "263f2b11-d000-49a9-be3d-bf7ab0201f54");
                    var prj2 = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == "0f0fde1e-0ab1-40da-b80c-8cd6fbcbaa61");
                    if (prj1 != null && prj2 != null)
                    {
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("供应商名称", bidderName, (k, v) =>
                        {
                            return bidderName;
                        });
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("供应商法定代表人", frdbName, (k, v) =>
                        {
                            return frdbName;
                        });
                    }
                    var lsvalue = new List<string>();
                    var lsvalue2 = new List<string>();
                    var lsvalue3 = new List<string>();
                    // The bidder row is the consortium leader and is listed first, so the joined
                    // name list starts with it.
                    var lsvalue4 = new List<string> { itemRowRepeat.TabRows["bidderName"].Value };
                    // Numbering starts at 2 because the leader counts as the first member. Each
                    // member row matching the member-detail code is numbered in table order.
                    var i = 2;
                    foreach (var p in firstProject.TabRows.Where(p => p.Code == StaticObj.牵头人代理协议_联合协议_成员及分工详细情况))
                    {
                        var x1 = Helper.ToChinese(i);
                        // The ID-number placeholder is filled from the frdbsfz column.
                        var v1 = String.Format("第{0}成员：{1}{2}法定代表：{3}{2}身份证号码：{4}", x1, p.TabRows["bidderName"].Value, Environment.NewLine, p.TabRows["frdbName"].Value, p.TabRows["frdbsfz"].Value);
                        lsvalue.Add(v1);
                        var v2 = String.Format("第{0}成员：{1}{2}法定代表：{3}", x1, p.TabRows["bidderName"].Value, Environment.NewLine, p.TabRows["frdbName"].Value);
                        lsvalue2.Add(v2);
                        // Both lists receive the same text and are later joined the same way, so
                        // their two keys end up with identical values.
                        lsvalue3.Add(v2);
                        lsvalue4.Add(p.TabRows["bidderName"].Value);
                        i++;
                    }
                    // Consortium fields are filled only when the file accepts consortia and some
                    // project info carries the 联合体协议书 code. Otherwise every consortium key is set
                    // to an empty string.
                    bool isConsortium = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(k => k.Code == StaticObj.联合体协议书);
                    var lhtqtrxm = isConsortium ? bidderName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体牵头人姓名", lhtqtrxm, (k, v) =>
                    {
                        return lhtqtrxm;
                    });
                    var lhtqtrfrdbName = isConsortium ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体牵头人法定代表人姓名", lhtqtrfrdbName, (k, v) =>
                    {
                        return lhtqtrfrdbName;
                    });
                    var lhtfdzs = isConsortium ? fdzs : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("牵头人法定住所", lhtfdzs, (k, v) =>
                    {
                        return lhtfdzs;
                    });
                    var lhtcyxx = isConsortium ? String.Join(Environment.NewLine, lsvalue) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员信息", lhtcyxx, (k, v) =>
                    {
                        return lhtcyxx;
                    });
                    var lhtcyjyxx = isConsortium ? String.Join(Environment.NewLine, lsvalue2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员简要信息", lhtcyjyxx, (k, v) =>
                    {
                        return lhtcyjyxx;
                    });
                    var lhtcyjyxx2 = isConsortium ? String.Join(Environment.NewLine, lsvalue3) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员简要信息（顿号）", lhtcyjyxx2, (k, v) =>
                    {
                        return lhtcyjyxx2;
                    });
                    // Names are joined with "、". For example, a leader A with members B and C
                    // gives "A、B、C".
                    var lhtcymcxx = isConsortium ? String.Join("、", lsvalue4) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员名称信息", lhtcymcxx, (k, v) =>
                    {
                        return lhtcymcxx;
                    });
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体牵头人姓名", "联合体牵头人姓名:".PadRight(40, '_'), (k, v) =>
                {
                    return v;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体牵头人法定代表人姓名", "联合体牵头人法定代表人姓名:".PadRight(40, '_'), (k, v) =>
                {
                    return v;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("牵头人法定住所", "牵头人法定住所:".PadRight(40, '_'), (k, v) =>
                {
                    return v;
                });
                // The member number is left blank, so the placeholder reads "第成员：" followed by
                // underscore-padded labels.
                var i1 = "";
                var emptyTemp = String.Format("第{0}成员：{1}{2}法定代表：{3}{2}身份证号码：{4}", i1, "投标人名称:".PadRight(40, '_'), Environment.NewLine, "法定代表人:".PadRight(40, '_'), "身份证号码：".PadRight(40, '_'));
                // The key exists whenever a bidder row was found, even with an empty value. The
                // placeholder therefore becomes the field's value only when no bidder row exists.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("联合体成员信息"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("联合体成员信息", emptyTemp);
                }
                // Unlike the earlier placeholders, this lambda replaces any existing fallback, so
                // this placeholder is always the stored fallback for the key.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员信息", emptyTemp, (k, v) =>
                {
                    return emptyTemp;
                });
                // Reuses emptyTemp for the brief template, without the ID-number line. It serves
                // both brief-info keys below.
                emptyTemp = String.Format("第{0}成员：{1}{2}法定代表：{3}", i1, "投标人名称:".PadRight(40, '_'), Environment.NewLine, "法定代表人:".PadRight(40, '_'));
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("联合体成员简要信息"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("联合体成员简要信息", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员简要信息", emptyTemp, (k, v) =>
                {
                    return emptyTemp;
                });
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("联合体成员简要信息（顿号）"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("联合体成员简要信息（顿号）", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员简要信息（顿号）", emptyTemp, (k, v) =>
                {
                    return emptyTemp;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员名称信息", "第{0}成员".PadRight(40, '_'), (k, v) =>
                {
                    return v;
                });
            }
        }
    }
}
