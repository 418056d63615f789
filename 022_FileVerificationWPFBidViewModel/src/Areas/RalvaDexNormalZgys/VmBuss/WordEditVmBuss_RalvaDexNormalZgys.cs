/*
 * Fills the shared static caches that Word templates draw field values from, for one bidder file
 * and optionally only the tabs listed in ids. First it maps each project info entry to a display
 * string through its matching validation entry. It also records checkbox selections and registers
 * fill-in prompts for empty fields. It then reads the "repeat1" table to fill the subject,
 * third-party and consortium fields. WordTextFieldValueCache and WordCheckBoxValueCache are
 * cleared on every call, but WordTextFieldEmptyValueCache is not, and its updates keep the old
 * value, so the first prompt stored for a key stays across calls.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormalZgys:WordeEditVmBussBase
    {
        #region Constructor
        public WordEditVmBuss_RalvaDexNormalZgys(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
     
        #endregion
        #region IWordEditVmBussDgys

        /// <summary>
        /// Later writes rely on ordering: TryAdd keeps the first value for a key, and AddOrUpdate
        /// with a new-value lambda overwrites. So the validation loop fills keys first, default
        /// values then replace them, and the table section finally overwrites the subject and
        /// consortium keys.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo
            , List<string> ids = null)
        {
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            // When ids is null, every project info entry is used. Otherwise only entries whose
            // TabId appears in ids are used; an empty list selects nothing, but the table section
            // still runs.
            IList<ProjectNumberInfo> prjArry;
            if (ids==null)
            {
                prjArry = prjFileInfo.ProjectInfoList;
            }
            else
            {
                prjArry = prjFileInfo.ProjectInfoList.Where(it => ids.Contains(it.TabId)).ToList();
            }

            foreach (var info in prjArry)
            {
                // The check looks up info.Name, while entries below are keyed by WordFieldName or
                // by Code ?? Name. It therefore skips an entry only when an earlier key equals
                // this Name. Entries with no validation entry of the same Code add nothing.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(it => it.Code == info.Code);
                    if (validateInfo != null)
                    {
                        // The empty-value prompt is built from the validation entry's Name.
                        // Because the update lambda returns oldValue, an existing prompt for the
                        // same WordFieldName is never replaced.
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName
                                , "此处填入" + validateInfo.Name + "的值", (key, oldValue) =>
                                {
                                    return oldValue;
                                });

                        // For IsCheckBox "1", the key is WordFieldName, "#", then the entry's own
                        // value. For a value "A", the key is WordFieldName#A and maps to "A".
                        if (validateInfo.IsCheckBox == "1" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "#" + info.Value, info.Value);
                        }
                        // This Type comparison is case-sensitive, unlike the lowercased date
                        // comparisons below.
                        if (validateInfo.Type == "checkbox"
                            && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // With no select list matching CheckBoxType, no option is cached.
                            var selInfo = prjFileInfo.SelectList.Where(it => it.SelectId == validateInfo.CheckBoxType).FirstOrDefault();
                            if (selInfo != null)
                            foreach (var item in selInfo.OptionList)
                            {
                                var key = validateInfo.WordFieldName + "#" + item.Value;
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // The stored value is split on commas and each part is
                                    // compared either with the option's Value (when
                                    // CheckBoxValueMember is "Value") or with its Idx as a string.
                                    // With a value of "1,3" and Idx matching, options with Idx 1
                                    // and 3 are cached under WordFieldName#optionValue, and option
                                    // 2 is not.
                                    if (info.Value.Split(new[] { ',' }).Contains(validateInfo.CheckBoxValueMember == "Value" ? item.Value : item.Idx.ToString()))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, item.Value);
                                    }
                                }
                            }
                        }
                        // A date, datetime or month value that DateTime.TryParse cannot read is
                        // passed through unchanged. Other types are never reformatted.
                        var valTemp = info.Value;
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value))
                        {
                            DateTime dt;
                            if (DateTime.TryParse(info.Value, out dt))
                            {
                                valTemp = dt.ToString("yyyy年MM月dd日");
                            }
                        }
                        else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value))
                        {
                            DateTime dt;
                            if (DateTime.TryParse(info.Value, out dt))
                            {
                                valTemp = dt.ToString("yyyy年MM月dd日 HH:mm");
                            }
                        }
                        else if (validateInfo.Type.ToLower() == "month" && !string.IsNullOrEmpty(info.Value))
                        {
                            DateTime dt;
                            if (DateTime.TryParse(info.Value, out dt))
                            {
                                valTemp = dt.ToString("yyyy年MM月");
                            }
                        }
                        // The text key is WordFieldName when one is set, otherwise Code, falling
                        // back to Name when Code is null. TryAdd means a second entry with the
                        // same key does not replace the first.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code
                                ?? info.Name, valTemp);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName
                                , valTemp);
                        }
                        //init value by setting value
                        if(validateInfo.IsInitValueByDefaultValue)
                        {
                            // The same key rule as above is repeated here so that DefaultValue
                            // overwrites whatever TryAdd just stored, even when the parsed project
                            // value is not empty.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(
                                string.IsNullOrEmpty(validateInfo.WordFieldName)
                                    ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName
                                , validateInfo.DefaultValue
                                , (oldKey,oldValue)=>
                                {
                                    return validateInfo.DefaultValue;
                                });


                        }

                    }
                }
            }
            // Everything from here on depends on the table with TabId "repeat1". Without it, none
            // of the subject, third-party or consortium keys or their prompts are written.
            var table = prjFileInfo.ProjectTableList.FirstOrDefault(it => it.TabId == @"repeat1");
            if (table != null)
            {
                // This stays null when TabRows is null or empty. Every field read from the row
                // then becomes an empty string.
                var itemRowRepeat = (ProjectSpecializedRowInfo)null;
                if (table.TabRows != null && table.TabRows.Count > 0)
                {

                    // The row whose qy_combox_xz value is "是" is taken as the lead row, and the
                    // first row is used when none matches. The indexer lookups assume every row
                    // carries these column keys.
                    itemRowRepeat = table.TabRows.FirstOrDefault(it => it.TabRows["qy_combox_xz"].Value == "是");
                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = table.TabRows[0];
                    }
                }

                string bidderName = itemRowRepeat == null
                             ? "" : itemRowRepeat.TabRows["qy_note_mc"].Value;
                // These five AddOrUpdate calls overwrite any value the validation loop put under
                // the same keys. Empty strings are written when there is no lead row.
                StaticObj.WordTextFieldValueCache.AddOrUpdate("主体名称", bidderName
                    , (key, oldVal) =>
                    {
                        return bidderName;
                    });

                string xyCode = itemRowRepeat == null
                             ? "" : itemRowRepeat.TabRows["qy_note_code"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("主体代码", xyCode, (key, oldVal) =>
                {
                    return xyCode;
                });

                string frdbName = itemRowRepeat == null
                               ? "" : itemRowRepeat.TabRows["qy_note_fzr"].Value;

                StaticObj.WordTextFieldValueCache.AddOrUpdate("主体法定代表人", frdbName, (key, oldVal) =>
                {
                    return frdbName;
                });
                string frdbsfz = itemRowRepeat == null
                              ? "" : itemRowRepeat.TabRows["qy_note_sfz"].Value;

                StaticObj.WordTextFieldValueCache.AddOrUpdate("主体法定代表人身份证", frdbsfz, (key, oldVal) =>
                {
                    return frdbsfz;
                });

                string fdzs = itemRowRepeat == null
                               ? "" : itemRowRepeat.TabRows["qy_note_dz"].Value;

                StaticObj.WordTextFieldValueCache.AddOrUpdate("主体地址", fdzs, (key, oldVal) =>
                {
                    return fdzs;
                });

                //emptyvalue
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("主体名称", "此处需手动填入主体名称", (key, oldValue) =>
                {
                    return oldValue;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("主体代码", "此处需手动填入主体代码", (key, oldValue) =>
                {
                    return oldValue;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("主体法定代表人", "此处需手动填入主体法定代表人", (key, oldValue) =>
                {
                    return oldValue;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("主体法定代表人身份证", "此处需手动填入主体法定代表人身份证", (key, oldValue) =>
                {
                    return oldValue;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("主体地址", "此处需手动填入主体地址", (key, oldValue) =>
                {
                    return oldValue;
                });
                var prjInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(i => i.Code == PrjFileInfoConst.Prj_Bidder_Ztmc);
                var pcode = prjFileInfo.ProjectInfoList.FirstOrDefault(i => i.Code == PrjFileInfoConst.Prj_Bidder_Confder);

                // The third-party fields reuse the lead row's name and legal representative. They
                // are written only when both the Prj_Bidder_Ztmc and Prj_Bidder_Confder codes
                // exist in the project info list.
                if (prjInfo != null && pcode != null)
                {
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("第三方名称", bidderName, (key, oldVal) =>
                    {
                        return bidderName;
                    });
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("第三方法定代表人", frdbName, (key, oldVal) =>
                    {
                        return frdbName;
                    });


                }


                //combine
                if (itemRowRepeat != null)
                {
                    // lhtcyxx and lhtcyxx2 always receive identical lines. lhtmcxx starts with the
                    // lead row's name, so the member names follow it in row order.
                    List<String> lhtxxArry = new List<string>();
                    List<string> lhtcyxx = new List<string>();
                    List<string> lhtcyxx2 = new List<string>();
                    List<string> lhtmcxx = new List<string>();//联合体成员名称信息

                    lhtmcxx.Add(itemRowRepeat.TabRows["qy_note_mc"].Value);
                    // Numbering starts at 2 because the lead counts as the first party. Each
                    // member row gets num passed through Helper.ToChinese as its label, then num
                    // is incremented.
                    int num = 2;
                    //联合体成员信息
                    foreach (var item in table.TabRows.Where(it => it.TabRows["qy_combox_xz"].Value == "否").ToList())
                    {
                        var lhtmczt = FileVerification.Common.Helper.ToChinese(num);
                        // After the newline, the legal representative and the address are
                        // concatenated with no separator between them.
                        string tempxx = string.Format(@"联合体成员名称（{0}）：{1}{2}{3}{4}"
                           , lhtmczt
                           , item.TabRows["qy_note_mc"].Value
                           , Environment.NewLine
                                   , item.TabRows["qy_note_fzr"].Value
                           , item.TabRows["qy_note_dz"].Value);

                        lhtxxArry.Add(tempxx);

                        tempxx = $@"联合体各方成员（{lhtmczt}）：{item.TabRows["qy_note_mc"].Value}{Environment.NewLine}法定代表人：{item.TabRows["qy_note_fzr"].Value}";
                        lhtcyxx.Add(tempxx);
                        lhtcyxx2.Add(tempxx);
                        lhtmcxx.Add(item.TabRows["qy_note_mc"].Value);
                        ++num;
                    }
                    //联合体信息
                    //判断是否接受联合体
                    var isConsortium = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(i => i.Code == PrjFileInfoConst.Prj_Bidder_ConsortiumList);

                    var pq_qtrxm = isConsortium ? bidderName:"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("其他人姓名", pq_qtrxm , (key, oldVal) =>
                    {
                        return pq_qtrxm;
                    });

                    var pq_qtrfrdbName = isConsortium ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("其他人法定代表人", pq_qtrfrdbName, (key, oldVal) =>
                     {
                         return pq_qtrfrdbName;
                     });

                    var pq_lhtfdzs = isConsortium ? fdzs : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体法定住所", pq_lhtfdzs, (key, oldVal) =>
                     {
                         return pq_lhtfdzs;
                     });

                    var pq_lhtcyxx = isConsortium ? string.Join(Environment.NewLine, lhtxxArry):"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员信息", pq_lhtcyxx, (key, oldVal) =>
                    {
                        return pq_lhtcyxx;
                    });

                    var pq_lhtcyjyxx = isConsortium ? string.Join(Environment.NewLine, lhtcyxx):"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员简要信息", pq_lhtcyjyxx, (key, oldVal) =>
                     {
                         return pq_lhtcyjyxx;
                     });

                    var pq_lhtcyjyxx2 = isConsortium ? string.Join(Environment.NewLine, lhtcyxx2) : ""; ;
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员简要信息2", pq_lhtcyjyxx2, (key, oldVal) =>
                     {
                         return pq_lhtcyjyxx2;
                     });

                    // Member names, lead first, are joined with PrjFileInfoConst.CaLen rather than
                    // with newlines.
                    var pq_lhtcymcxx = isConsortium ? string.Join(FileVerification.Model.PrjFileInfoConst.CaLen, lhtmcxx):"";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员名称信息", pq_lhtcymcxx, (key, oldVal) =>
                    {
                        return pq_lhtcymcxx;
                    });
                   
                }
                //emptyvalue
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("其他人姓名", "此处需手动输入投标人的名称", (key, oldValue) =>
                {
                    return oldValue;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("其他人法定代表人", "此处需手动输入投标人法定代表人姓名", (key, oldValue) =>
                {
                    return oldValue;
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体法定住所", "此处需手动输入住所", (key, oldValue) =>
                {
                    return oldValue;
                });
                var emptyFormat = @"联合体成员名称（{0}）：{1}{2}{3}{4}";
                var buss = "此处需手动";
                // The placeholder reuses the member-line format with the prompt text in place of
                // the numeral and empty name, representative and address.
                var emptyTemp = string.Format(emptyFormat, buss, "", Environment.NewLine, "", "");
                // This default is inserted only when no value exists yet, which happens mainly
                // when there was no lead row. Otherwise the consortium block above has already
                // written the key, possibly as an empty string, and that value is kept.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("联合体成员信息"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("联合体成员信息", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员信息", emptyTemp, (key, oldValue) =>
                {
                    return oldValue;
                });
                // The same brief placeholder is used as the default and the prompt for both
                // brief-information keys, matching the identical lists built in the loop.
                emptyTemp = string.Format(@"联合体各方成员（{0}）：{1}{2}法定代表人：{3}", buss, "", Environment.NewLine, "");
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("联合体成员简要信息"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("联合体成员简要信息", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员简要信息", emptyTemp, (key, oldValue) =>
                {
                    return oldValue;
                });
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("联合体成员简要信息2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("联合体成员简要信息2", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员简要信息2", emptyTemp, (key, oldValue) =>
                {
                    return oldValue;
                });
                // This prompt is registered unconditionally for the member-name key, with the
                // usual keep-first rule.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员名称信息", "此处需手动输入", (key, oldValue) =>
                {
                    return oldValue;
                });
            }
        }
        #endregion
    }
}
