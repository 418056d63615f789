/*
 * Fills the shared static caches that Word printing reads (field text, checkbox states and "please
 * fill in" placeholders) from a bidder file's project items, validation rules, select lists and
 * the bidder table. PrepareWordFieldText first clears the text and checkbox caches, then turns
 * each project item into formatted text and checkbox entries using the matching validation rule.
 * It then copies bidder details from table TabT_3_2_1_1 into fixed keys. When that table has a
 * row, it also builds consortium member text, which is filled only when consortiums are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Common;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    /// <summary>
    /// 勘察设计业务类
    /// </summary>
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        /// <summary>
        /// 勘察设计业务类
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        public WordEditVmBuss_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 准备word打印字段内容
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="ids">项目编号列表</param>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only these two caches are reset here; the placeholder cache is only written through
            // AddOrUpdate, so a key written again gets the latest text.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            // A null ids means every project item is used; otherwise only items whose Code is in
            // ids are kept.
            IList<ProjectNumberInfo> list;
            if (ids == null)
                list = prjFileInfo.ProjectInfoList;
            else
                list = prjFileInfo.ProjectInfoList.Where(r => ids.Contains(r.Code)).ToList();

            if (list != null)
            {
                // Duplicate keys resolve by first write, because the text and checkbox caches are
                // filled with TryAdd; only the default-value override below replaces an entry.
                foreach (var info in list)
                {
                    //生成键值(替换键)
                    if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                        continue;
                    // Items without a validation rule with the same Code add nothing to any cache.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(u => u.Code == info.Code);
                    if (validateInfo != null)
                    {
                        // The placeholder is the rule's Name in brackets with "请填写" appended,
                        // shown when the field has no value.
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "[" + validateInfo.Name + "请填写]", (u1, u2) => u2);
                        if (validateInfo.IsCheckBox == "是" &&
                            !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // The key is the field name, ".checkbox." and the raw value; for
                            // example field "f" with value "A" stores key "f.checkbox.A" mapped to
                            // "A".
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + ".checkbox." + info.Value, info.Value);
                        }
                        if (validateInfo.Type == "标准下拉字段" &&
                          !string.IsNullOrEmpty(validateInfo.CheckBoxType) )
                        {
                            // The options come from the first select list whose Type equals the
                            // rule's CheckBoxType; if none matches, no option checkboxes are
                            // added.
                            var infoSelect = prjFileInfo.SelectList.Where(u => u.Type == validateInfo.CheckBoxType).FirstOrDefault();
                            if (infoSelect != null)
                            foreach (var option in infoSelect.OptionList)
                            {
                                string key = validateInfo.WordFieldName + ".checkbox." + option.Value;
                                // The stored value is a comma-separated selection, matched against
                                // each option's Value or, unless CheckBoxValueMember is "Value",
                                // its Idx; with value "1,3" and Idx matching, the options with Idx
                                // 1 and 3 are marked, stored under keys built from their Value.
                                if (!string.IsNullOrEmpty(info.Value) && info.Value.Split(',').Contains(
                                validateInfo.CheckBoxValueMember == "Value" ? option.Value : option.Idx.ToString()))
                                {

                                    StaticObj.WordCheckBoxValueCache.TryAdd(key, option.Value);
                                }

                            }

                        }


                        string value = info.Value;
                        DateTime tempValue;
                        // Type is compared case-insensitively; values that are empty or do not
                        // parse as dates keep their raw text, and other types are never
                        // reformatted.
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out tempValue))//日期
                            value = tempValue.ToString("yyyy-MM-dd");
                        else if (validateInfo.Type.ToLower() == "year" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out tempValue))//年
                            value = tempValue.ToString("yyyy年");
                        else if (validateInfo.Type.ToLower() == "month" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out tempValue))//月
                            value = tempValue.ToString("yyyy-MM月");
                        // The text key is the Word field name when set, else the rule's Code,
                        // falling back to the item's Name when Code is null.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                        else
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                        //如果指定默认值则使用用户指定的默认值替换
                        if (validateInfo.IsInitValueByDefaultValue)
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (u1, u2) => validateInfo.DefaultValue);
                    }
                }
            }


            //=>3.2.1 投标人情况
            var tabInfo = prjFileInfo.ProjectTableList.FirstOrDefault(u => u.ClassName.Contains("TabT_3_2_1_1"));
            // The source row is the first row named "rowRepeat", or the table's first row when
            // none has that name; with no table or no rows it stays null.
            ProjectSpecializedRowInfo itemRowRepeat = null;
            if (tabInfo != null && tabInfo.TabRows != null && tabInfo.TabRows.Count > 0)
            {
                itemRowRepeat = tabInfo.TabRows.FirstOrDefault(u => u.RowName == "rowRepeat");
                if (itemRowRepeat == null)
                {
                    itemRowRepeat = tabInfo.TabRows[0];
                }
            }

            //如果设置了表某一行为源,则从表格中获取相应值
            var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["cell_bidderName"].Value;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1_bidderName", bidderName, (u1, u2) => u2);
            var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["cell_xyCode"].Value;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1_xyCode", xyCode, (u1, u2) => u2);
            var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["cell_frdb"].Value;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1_frdbName", frdbName, (u1, u2) => u2);
            var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["cell_frdbZjhm"].Value;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1_frdbsfz", frdbsfz, (u1, u2) => u2);
            var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["cell_lxdz"].Value;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("fdzs", fdzs, (u1, u2) => u2);
            // These placeholders are set whether or not a source row was found.
            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1_bidderName", "[投标人名称请填写]", (u1, u2) => u2);
            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1_xyCode", "[统一社会信用代码请填写]", (u1, u2) => u2);
            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1_frdbName", "[法定代表人请填写]", (u1, u2) => u2);
            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1_frdbsfz", "[法定代表人身份证请填写]", (u1, u2) => u2);
            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("fdzs", "[法定代表人请填写]", (u1, u2) => u2);

            #region 组成体相关
            // The consortium keys are written only when a source row exists; otherwise they are
            // absent after the clear above.
            if (itemRowRepeat != null)
            {

                #region 组成体相关
                // listZcg holds full member entries with address, listZcg1 and listZcg2 hold the
                // shorter member entries, and listZcg3 holds names only.
                List<string> listZcg = new List<string>();
                List<string> listZcg1 = new List<string>();
                List<string> listZcg2 = new List<string>();
                List<string> listZcg3 = new List<string>();
                // The name list starts with the source row's bidder name, then the loop appends
                // the name of every "rowRepeat" row.
                listZcg3.Add(itemRowRepeat.TabRows["cell_bidderName"].Value);
                // Member numbering starts at 2 and goes up by one per "rowRepeat" row, converted
                // with ToChinese.
                int zcgIndex = 2;
                foreach (var item in tabInfo.TabRows.Where(u => u.RowName == "rowRepeat"))
                {
                    var zcgChar = zcgIndex.ToChinese();
                    // Within each entry, {2} puts the name, legal representative and address on
                    // separate lines.
                    string zcg = string.Format(@"{0}、{1}{2}法定代表人（负责人）：{3}{2}住所地：{4}"
                        , zcgChar, item.TabRows["cell_bidderName"].Value, Environment.NewLine, item.TabRows["cell_frdb"].Value, item.TabRows["cell_lxdz"].Value);
                    listZcg.Add(zcg);

                    // The same shorter text is added to both listZcg1 and listZcg2, so their
                    // joined values are identical.
                    zcg = string.Format(@"第{0}成员的信息：{1}{2}法定代表人（负责人）：{3}{2}"
                        , zcgChar, item.TabRows["cell_bidderName"].Value, Environment.NewLine, item.TabRows["cell_frdb"].Value);
                    listZcg1.Add(zcg);
                    listZcg2.Add(zcg);

                    listZcg3.Add(item.TabRows["cell_bidderName"].Value);
                    zcgIndex++;
                }

                //组成体相关
                var isAcceptConsortiumZcg = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(u => u.Code == "T_3.2.1.1.5");
                StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1.qtrxm", isAcceptConsortiumZcg ? bidderName : "", (u1, u2) => u2);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1.qtrfrdbName", isAcceptConsortiumZcg ? frdbName : "", (u1, u2) => u2);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtfdzs", isAcceptConsortiumZcg ? fdzs : "", (u1, u2) => u2);
                // Member entries are joined with line breaks; the name list below is joined with
                // "、".
                StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1.lhtcyxx", isAcceptConsortiumZcg ? String.Join(Environment.NewLine, listZcg) : "", (u1, u2) => u2);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1.lhtcyjyxx", isAcceptConsortiumZcg ? String.Join(Environment.NewLine, listZcg1) : "", (u1, u2) => u2);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1.lhtcyjyxx2", isAcceptConsortiumZcg ? String.Join(Environment.NewLine, listZcg2) : "", (u1, u2) => u2);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("t.3.2.1.1.lhtcymcxx", isAcceptConsortiumZcg ? String.Join("、", listZcg3) : "", (u1, u2) => u2);
                // Placeholder texts for the consortium fields are written even when those fields
                // were set to empty strings.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1.qtrxm", "[投标联合体由多方承担的，各共同投标人名称请填写]", (u1, u2) => u2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1.qtrfrdbName", "[法定代表人请填写]", (u1, u2) => u2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtfdzs", "[法定代表人请填写]", (u1, u2) => u2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1.lhtcyxx", "[投标人信息请填写]", (u1, u2) => u2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1.lhtcyjyxx", "[投标人简介请填写]", (u1, u2) => u2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1.lhtcyjyxx2", "[投标人简介请填写]", (u1, u2) => u2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("t.3.2.1.1.lhtcymcxx", "[投标人简称请填写]", (u1, u2) => u2);

                #endregion

            }

                #endregion
        }
       
    }

        
    
}
