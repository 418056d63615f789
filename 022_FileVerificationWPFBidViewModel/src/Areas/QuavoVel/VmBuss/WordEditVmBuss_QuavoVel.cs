/*
 * Builds the lookup tables a Word template is filled from, for one bidder file. Each project item
 * becomes a text value keyed by its template field name, checkbox keys are recorded in the form
 * field_value, and a "has no value" hint is stored per field. All results go into static caches on
 * StaticObj. PrepareWordFieldText clears the text and checkbox caches (not the hint cache) before
 * refilling them, so those two describe only the last call. Project items are handled first; the
 * consortium table comes afterwards and overwrites fixed keys for the lead member and the member
 * lists.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// Fills the Word template caches for the QuavoVel bid area: text field values, checked-box keys,
    /// and a "no value" hint per field.
    /// </summary>
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// Both services are passed to the base class unchanged.
        /// </summary>
        public WordEditVmBuss_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Fills the caches in two passes: first the project items (all of them, or only those
        /// whose ID is in ids), then the consortium table, which is read from the whole file
        /// regardless of ids. An empty ids list selects no items, but the consortium pass still
        /// runs.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            StaticObj.WordTextFieldValueCache.Clear();
            // The empty-value hint cache is not cleared here, so hints from earlier calls stay
            // until their key is written again.
            StaticObj.WordCheckBoxValueCache.Clear();

            IList<ProjectNumberInfo> items;
            if (ids == null)
            {
                items = prjFileInfo.ProjectInfoList;
            }
            else
            {
                items = prjFileInfo.ProjectInfoList.Where(w => ids.Contains(w.ID)).ToList();
            }


            //普通文本
            foreach (ProjectNumberInfo info in items)
            {
                // The guard checks info.Name, while values below are stored under WordFieldName or
                // Code when those are set. So it only skips a repeated item whose own name was
                // used as the key.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // Items are linked to their rule by a ValidateInfo.ID equal to the item's
                    // Name; an item without a matching rule adds nothing to any cache.
                    ValidateInfo validateInfo = prjFileInfo.ValidateList.FirstOrDefault(f => f.ID == info.Name);
                    if (validateInfo != null)
                    {
                        //设置word域空值时的值 
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // Unlike the consortium hints further down, this update replaces an
                            // existing hint, so the last rule sharing a field name decides the
                            // text.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "“" + validateInfo.Name + "”没有值", (key, value) => "“" + validateInfo.Name + "”没有值");
                        }

                        if (validateInfo.IsCheckBox == "是" && !string.IsNullOrEmpty(validateInfo.WordFieldName)) //此项用在 商务和信用类别 打印的复选框
                        {
                            // Flagged items get one key per value: field F with value 2 gives key
                            // F_2 holding 2. TryAdd keeps the first value if that key already
                            // exists.
                            StaticObj.WordCheckBoxValueCache.TryAdd($"{validateInfo.WordFieldName}_{info.Value}", info.Value);
                        }

                        if (validateInfo.Type == "复选框"
                            && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // The option list comes from the SelectInfo whose Code equals
                            // CheckBoxType; with no match, no option keys are written.
                            SelectInfo selectInfo = prjFileInfo.SelectList.Where(w => w.Code == validateInfo.CheckBoxType)?.FirstOrDefault();
                            if (selectInfo != null)
                            foreach (OptionInfo option in selectInfo.OptionList)
                            {
                                //打印扩展：
                                //扩展情况：只有在复选框时，域才会是： name_value，否则还是 name。
                                string modifiedName = $"{validateInfo.WordFieldName}_{option.Value}";
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // The stored value is split on commas and compared as-is:
                                    // against option.Value when CheckBoxValueMember is "Value",
                                    // otherwise against the option index. Example: value "1,3"
                                    // with options indexed 1..3 and values A, B, C adds F_A and
                                    // F_C. The value "1, 3" would match only index 1, because of
                                    // the space.
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? option.Value : option.Idx.ToString()))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(modifiedName, option.Value);
                                    }
                                }
                            }
                        }

                        string value = info.Value;
                        DateTime date;
                        // Date-typed values are reformatted only when DateTime.TryParse accepts
                        // them; empty or unparseable values are written unchanged.
                        if (validateInfo.Type.ToLower() == "日期时间" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            value = date.ToString("yyyy-MM-dd HH:mm:ss");//yyyy-MM-dd HH:mm:ss
                        }
                        else if (validateInfo.Type.ToLower() == "年月" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            value = date.ToString("yyyy年MM月");//yyyy年MM月
                        }
                        else if (validateInfo.Type.ToLower() == "日期" && !string.IsNullOrEmpty(info.Value) &&
                                 DateTime.TryParse(info.Value, out date))
                        {
                            value = date.ToString("yyyy-MM-dd");
                        }
                        // The key is WordFieldName when set, else Code, else the item name.
                        // Because of TryAdd, the first item mapped to a key keeps it.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                        }
                        else
                        {
                            //优先按 模版替换域 进行映射
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                        }
                        // The default value replaces any value set above, under the same key.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName,
                                validateInfo.DefaultValue, (key, oldValue) => validateInfo.DefaultValue);
                        }
                    }
                }
            }

            //联合体成员
            ProjectTable tbItem = prjFileInfo.ProjectTableList.FirstOrDefault(f => f.Code == "tbProjectConsortium");
            if (tbItem != null)
            {
                //牵头人****
                ProjectSpecializedRowInfo itemRowRepeat = null;
                if (tbItem.TabRows != null && tbItem.TabRows.Count > 0)
                {
                    // The lead member is the first row whose IsRepresentRepeat is "true"; if no
                    // row is marked, the first row is taken. With no rows the lead stays null and
                    // every lead value becomes an empty string.
                    itemRowRepeat = tbItem.TabRows.FirstOrDefault(f => f.TabRows["IsRepresentRepeat"].Value == "true");

                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = tbItem.TabRows[0];
                    }
                }

                var bidderName = itemRowRepeat == null
                    ? ""
                    : itemRowRepeat.TabRows["ConsortiumMemberName"].Value;
                // AddOrUpdate overwrites anything the item pass stored under these fixed keys.
                StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrxm", bidderName, (key, oldValue) => bidderName);
                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["ConsortiumMemberXYDM"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrshxydm", xyCode, (key, oldValue) => xyCode);
                var frdbName = itemRowRepeat == null
                    ? ""
                    : itemRowRepeat.TabRows["ConsortiumMemberlegalPerson"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrfrdbName", frdbName, (key, oldValue) => frdbName);
                var frdbsfz = itemRowRepeat == null
                    ? ""
                    : itemRowRepeat.TabRows["ConsortiumMemberIDCardNo"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrfrdbsfz", frdbsfz, (key, oldValue) => frdbsfz);
                var fdzs = itemRowRepeat == null
                    ? ""
                    : itemRowRepeat.TabRows["ConsortiumMemberCeiling"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtfdzs", fdzs, (key, oldValue) => fdzs);
                // For these hints the update function returns the existing value. A hint already
                // in the cache, for example from an earlier call, is kept, and the text here is
                // used only when the key is new.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrxm", "联合体牵头人的“投标人名称”没有值", (key, value) => value);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrshxydm", "联合体牵头人的“统一社会信用代码”没有值",
                    (key, value) => value);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfrdbName", "联合体牵头人的“法定代表人名称”没有值",
                    (key, value) => value);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfrdbsfz", "联合体牵头人的“法定代表人身份证号”没有值",
                    (key, value) => value);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtfdzs", "联合体的“最大联合体成员分得工程款占合同总价百分比”没有值",
                    (key, value) => value);

                //联合体成员**********************
                //联合体成员信息
                //联合体成员简要说明
                //联合体成员及具体分工简要说明
                //联合体成员及具体分工简要说明2
                //联合体成员名称信息
                if (itemRowRepeat != null)
                {
                    List<string> itemCy = new List<string>();
                    List<string> itemCyjg = new List<string>();
                    List<string> itemCyjg2 = new List<string>();
                    List<string> itemCymc = new List<string>();
                    // The name list starts with the lead, so lead A with members B and C gives
                    // "A、B、C" in lhtcymcxx.
                    itemCymc.Add(itemRowRepeat.TabRows["ConsortiumMemberName"].Value);
                    // Member entries are numbered from 2, leaving the first position to the lead,
                    // and each number is passed through Helper.ToChinese.
                    Int32 index = 2;

                    // Only rows marked exactly "false" count as members; rows with any other value
                    // are skipped. If the lead came from the first-row fallback and that row holds
                    // "false", it is listed here as well.
                    foreach (ProjectSpecializedRowInfo itemRow in tbItem.TabRows.Where(w =>
                        w.TabRows["IsRepresentRepeat"].Value == "false"))
                    {
                        string indexChienese = Helper.ToChinese(index);
                        // The full entry spans three lines joined by Environment.NewLine and
                        // indented with full-width spaces. Its qualification and division
                        // placeholders take the ConsortiumMemberlegalPerson and
                        // ConsortiumMemberCeiling columns.
                        string itemDesc = string.Format(
                            "（{0}）联合体成员名称：{1}{2}" +
                            "　　　　资质内容：{3}{2}" +
                            "　　　　分工内容：{4}",
                            indexChienese,
                            itemRow.TabRows["ConsortiumMemberName"].Value,
                            Environment.NewLine,
                            itemRow.TabRows["ConsortiumMemberlegalPerson"].Value,
                            itemRow.TabRows["ConsortiumMemberCeiling"]
                                .Value);
                        itemCy.Add(itemDesc);

                        itemDesc = string.Format(
                            "（{0}）联合体成员名称：{1}{2}" +
                            "　　　　分工内容：{3}",
                            indexChienese,
                            itemRow.TabRows["ConsortiumMemberName"].Value,
                            Environment.NewLine,
                            itemRow.TabRows["ConsortiumMemberCeiling"].Value);
                        // The short entry drops the qualification line and is stored in both short
                        // lists, so lhtcyjyxx and lhtcyjyxx2 end up identical.
                        itemCyjg.Add(itemDesc);
                        itemCyjg2.Add(itemDesc);

                        itemCymc.Add(itemRow.TabRows["ConsortiumMemberName"].Value);
                        index = index + 1;
                    }

                    //如果是联合体投标，并且设置了相应的联合体成员占比介入打印，需要进行设置
                    bool isConsortiumMemberProportion = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(a => a.Name == "IsConsortiumMemberProportion" && a.Value == "true");
                    //联合体成员信息
                    string qtrxm2 = isConsortiumMemberProportion ? bidderName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrxm2", qtrxm2, (key, oldValue) => qtrxm2);
                    string qtrfrdbName2 = isConsortiumMemberProportion ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrfrdbName2", qtrfrdbName2, (key, oldValue) => qtrfrdbName2);
                    string lhtfdzs2 = isConsortiumMemberProportion ? fdzs : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtfdzs2", lhtfdzs2, (key, oldValue) => lhtfdzs2);

                    string lhtcyxx = isConsortiumMemberProportion ? string.Join(Environment.NewLine, itemCy) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyxx", lhtcyxx, (key, oldValue) => lhtcyxx);
                    string lhtcyjyxx = isConsortiumMemberProportion ? string.Join(Environment.NewLine, itemCyjg) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyjyxx", lhtcyjyxx, (key, oldValue) => lhtcyjyxx);
                    string lhtcyjyxx2 = isConsortiumMemberProportion ? string.Join(Environment.NewLine, itemCyjg2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyjyxx2", lhtcyjyxx2, (key, oldValue) => lhtcyjyxx2);
                    string lhtcymcxx = isConsortiumMemberProportion ? string.Join("、", itemCymc) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcymcxx", lhtcymcxx, (key, oldValue) => lhtcymcxx);
                }


                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrxm2", "联合体牵头人或成员的名称没有值",
                    (key, value) => value);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfrdbName2", "联合体牵头人或成员的法定代表人名称没有值",
                    (key, value) => value);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtfdzs2", "最大联合体成员分得工程款占合同总价百分比的值没有值",
                    (key, value) => value);

                // This fixed label is used in place of Helper.ToChinese for the placeholder entry
                // written when there are no members.
                string emptyIndex = "二";
                var emptyTemp = string.Format(
                    "（{0}）联合体成员名称：{1}{2}" +
                    "　　　　资质内容：{3}{2}" +
                    "　　　　分工内容：{4}",
                    emptyIndex, "无", Environment.NewLine, "无", "无");
                // The placeholder is added only if the key is still absent, which happens when the
                // table has no rows and the item pass did not store this key.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyxx", emptyTemp);
                }

                // Here the update function returns the new text, so the placeholder always becomes
                // the hint for this key, replacing any earlier one.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyxx", emptyTemp, (key, value) => emptyTemp);

                emptyTemp = string.Format(
                    "（{0}）联合体成员名称：{1}{2}" +
                    "　　　　分工内容：{3}",
                    emptyIndex, "无", Environment.NewLine, "无");
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx", emptyTemp);
                }

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx", emptyTemp, (key, value) => emptyTemp);
                // lhtcyjyxx2 reuses the short placeholder built for lhtcyjyxx.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx2", emptyTemp);
                }

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx2", emptyTemp, (key, value) => emptyTemp);
                // The name list gets only a hint, kept if one already exists, and no placeholder
                // value.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcymcxx", "“联合体全体成员的名称列表”没有值.", (key, value) => value);
            }
        }
    }
}
