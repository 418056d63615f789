/*
 * Fills the Word caches held on StaticObj from one bidder file's project entries, their validation
 * rules and a project-team table with a fixed Idx. PrepareWordFieldText first clears the
 * text-value and checkbox caches but not the empty-value cache, so empty-value entries from
 * earlier calls stay unless a key is written again. Each selected entry is matched by name to a
 * rule that sets its cache key, its checkbox or radio keys, its date formatting and any
 * default-value override. The team table then adds the lead bidder's details and, for a consortium
 * bid, member lists, with underscore templates as placeholders.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    /// <summary>
    /// Word编辑界面业务
    /// </summary>
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {



        /// <summary>
        /// Passes both services to the base class unchanged; this class adds no state of its own.
        /// </summary>
        public WordEditVmBuss_Sl(IWindowManager  windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// 准备Word替换值
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            ///文本域缓存
            StaticObj.WordTextFieldValueCache.Clear();
            ///复选框缓存
            StaticObj.WordCheckBoxValueCache.Clear();
            // A null ids takes every entry; a non-null list keeps only entries whose ValidIdx it
            // contains, so an empty list selects nothing.
            IList<ProjectNumberInfo> infos = new List<ProjectNumberInfo>();
            if (ids == null)
            {
                infos = prjFileInfo.ProjectInfoList;
            }
            else
            {
                infos = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.ValidIdx)).ToList();
            }
            foreach (ProjectNumberInfo info in infos)
            {
                // The guard tests the entry's Name against the cache, while the keys written below
                // are WordFieldName, Code or Name, so an entry is skipped only when its Name is
                // already a key.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // Only the first rule with a matching Name is used; an entry with no rule adds
                    // nothing to any cache.
                    ValidateInfo validateInfo = prjFileInfo.ValidateList.FirstOrDefault(x => x.Name == info.Name);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // The empty-value cache maps the field to a ${Name} marker, e.g. rule
                            // Name X gives ${X}; a later entry with the same field overwrites it.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "${" + validateInfo.Name + "}", (key, oldValue) => "${" + validateInfo.Name + "}");
                        }

                        ///复选框
                        if (validateInfo.IsCheckBox == WordBuilder.BLANK && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // Checkbox keys join the field and the value with an underscore, so
                            // field F with value A gives key F_A holding A; TryAdd keeps the first
                            // value for a repeated key.
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "_" + info.Value, info.Value);
                        }

                        if (validateInfo.Type == "RadioBox" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // With no select list matching CheckBoxType, no option is cached.
                            SelectInfo selectInfo = prjFileInfo.SelectList.Where(x => x.Idx == validateInfo.CheckBoxType).FirstOrDefault();
                            if (selectInfo != null)
                            foreach (OptionInfo opt in selectInfo.OptionList)
                            {
                                string _key = validateInfo.WordFieldName + "_" + opt.Value;
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // The comma list is matched against each option's Value when
                                    // CheckBoxValueMember is "Value", otherwise against its Idx as
                                    // text. With Value "1,3" and options Idx 1, 2, 3 valued A, B,
                                    // C, keys F_A and F_C are cached and F_B is not. Parts are not
                                    // trimmed, so "1, 3" would not match 3.
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? opt.Value : opt.Idx.ToString()))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(_key, opt.Value);
                                    }
                                }
                            }
                        }

                        // val stays the raw text unless the type, lowered with ToLower, is date,
                        // datetime or time and the text parses; text that fails to parse passes
                        // through unchanged.
                        string val = info.Value;
                        DateTime time;
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out time))
                        {
                            val = time.ToString("yyyy年MM月dd日");
                        }
                        else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out time))
                        {
                            val = time.ToString("yyyy年MM月dd日 HH:mm");
                        }
                        else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out time))
                        {
                            val = time.ToString("HH:mm");
                        }

                        // Without a WordFieldName the key is Code, or Name when Code is null;
                        // TryAdd leaves an existing key untouched, so the first entry mapping to a
                        // key wins.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, val);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, val);
                        }

                        // DefaultValue replaces whatever is cached under the key, including a
                        // value kept from an earlier entry, whatever this entry's own value is.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            // It uses the same key as the earlier branch, Code or Name when
                            // WordFieldName is empty.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (key, oldValue) => validateInfo.DefaultValue);
                        }
                    }
                }
            }

            //项目团队特殊处理
            ProjectTable projectTable = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Idx == "_PROJECT_TABLE_DRAF5E7C70_6399_4ADF_9CAA_1841AA72DFDD");


            // Everything below runs only when the file has this table; without it none of the team
            // keys exists in either cache.
            if (projectTable != null)
            {
                ProjectSpecializedRowInfo itemRowRepeat = null;
                if (projectTable.TabRows != null && projectTable.TabRows.Count > 0)
                {
                    // The chosen row is the first whose cells include one with Value "1"; if none
                    // has such a cell, the first row is taken. A null or empty row list leaves no
                    // row, so every value below becomes empty text.
                    itemRowRepeat = projectTable.TabRows.FirstOrDefault(x => x.TabRows.Values.FirstOrDefault(y => y.Value == "1") != null);
                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = projectTable.TabRows[0];
                    }
                }

                // The chosen row's five columns go to fixed cznx_tb keys with AddOrUpdate, so they
                // replace any value the entry loop put under the same keys.
                string bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["WITNESS_BIDDER_NAME"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("cznx_tb", bidderName, (key, oldValue) => bidderName); ;
                string xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["USER_NAME"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("cznx_tb_xybm", xyCode, (key, oldValue) => xyCode); ;
                string frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["ENT_ENT_FDDBR"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("cznx_tb_frdbxm", frdbName, (key, oldValue) => frdbName); ;
                string frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["ENT_ENT_FDDBE"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("cznx_tb_frdbsfz", frdbsfz, (key, oldValue) => frdbsfz); ;
                string fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["ENT_ENT_FDDBE_20"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("cznx_tb_fdzs", fdzs, (key, oldValue) => fdzs); ;

                // These empty-value entries are keyed by column name rather than by the cznx_tb
                // keys, each holding a label with an underscore blank.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("WITNESS_BIDDER_NAME", "投标人名称：__________", (key, oldValue) => "投标人名称：__________");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("USER_NAME", "编码：____________", (key, oldValue) => "编码：____________");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ENT_ENT_FDDBR", "姓名：__________", (key, oldValue) => "姓名：__________");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ENT_ENT_FDDBE", "身份证号码：__________________", (key, oldValue) => "身份证号码：__________________");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ENT_ENT_FDDBE_20", "__________省）__________市 __________县(区） __________", (key, oldValue) => "__________省）__________市 __________县(区） __________");

                if (itemRowRepeat != null)
                {
                    List<string> memberInfos = new List<string>();
                    List<string> memberAgreementInfos = new List<string>();
                    List<string> memberAgreementInfos2 = new List<string>();
                    // memberNames starts with the lead bidder, so the joined name list puts it
                    // first.
                    List<string> memberNames = new List<string>() { itemRowRepeat.TabRows["WITNESS_BIDDER_NAME"].Value };
                    // Numbering starts at 2 because the chosen row counts as the first member;
                    // each other row, in list order, takes the next number through
                    // Helper.ToChinese.
                    int memberIndex = 2;
                    foreach (ProjectSpecializedRowInfo row in projectTable.TabRows.Where(x => x != itemRowRepeat))
                    {
                        string order = Helper.ToChinese(memberIndex);
                        // The full text has three lines, for name, legal representative and
                        // registered address, joined with Environment.NewLine; the agreement text
                        // drops the address line, and both agreement lists get the same string.
                        string memberText = string.Format("联合体成员{0}名称：{1}{2}法定代表人姓名：{3}{2}注册地址：{4}", order, row.TabRows["WITNESS_BIDDER_NAME"].Value, Environment.NewLine, row.TabRows["ENT_ENT_FDDBR"].Value, row.TabRows["ENT_ENT_FDDBE_20"].Value);
                        memberInfos.Add(memberText);
                        memberText = string.Format("联合体成员{0}名称：{1}{2}法定代表人姓名：{3}", order, row.TabRows["WITNESS_BIDDER_NAME"].Value, Environment.NewLine, row.TabRows["ENT_ENT_FDDBR"].Value);
                        memberAgreementInfos.Add(memberText);
                        memberAgreementInfos2.Add(memberText);
                        memberNames.Add(row.TabRows["WITNESS_BIDDER_NAME"].Value);
                        memberIndex++;
                    }

                    // Consortium status needs both the file flag and an entry named 是否联合体投标 with
                    // value 是, searched over the whole ProjectInfoList rather than only the
                    // entries selected by ids.
                    bool isConsortium = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.Name == "是否联合体投标" && x.Value == "是");
                    // When the bid is not a consortium, each key is still written as empty text,
                    // so the ContainsKey fallbacks below never put templates under these keys.
                    string qtrxm = isConsortium ? bidderName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtr_xm", qtrxm, (key, oldValue) => qtrxm);
                    string qtrfrdbName = isConsortium ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtr_frdbxm", qtrfrdbName, (key, oldValue) => qtrfrdbName);
                    string lhtfdzs = isConsortium ? fdzs : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lht_cyjy_fdzs", lhtfdzs, (key, oldValue) => lhtfdzs);
                    string lhtcyxx = isConsortium ? string.Join(Environment.NewLine, memberInfos) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtr_xx", lhtcyxx, (key, oldValue) => lhtcyxx);
                    string lhtcyjyxx = isConsortium ? string.Join(Environment.NewLine, memberAgreementInfos) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lht_cyjy_xx", lhtcyjyxx, (key, oldValue) => lhtcyjyxx);
                    string lhtcyjyxx2 = isConsortium ? string.Join(Environment.NewLine, memberAgreementInfos2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lht_cyjy_xx2", lhtcyjyxx2, (key, oldValue) => lhtcyjyxx2);
                    // Names join with 、, so a lead A with members B and C gives A、B、C.
                    string lhtcymcxx = isConsortium ? string.Join("、", memberNames) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lht_cymc_xx", lhtcymcxx, (key, oldValue) => lhtcymcxx);
                }

                // These three keys get blank empty-value entries, unlike the column-name keys
                // above.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtr_xm", "", (key, oldValue) => "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtr_frdbxm", "", (key, oldValue) => "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lht_cyjy_fdzs", "", (key, oldValue) => "");

                string empty = "";
                // With an empty order number, the template reads as an unnumbered member with
                // underscore blanks on each of its three lines.
                string emptyTemp = string.Format("联合体成员{0}名称：{1}{2}法定代表人姓名：{3}{2}注册地址：{4}", empty, "__________", Environment.NewLine, "__________", "__________");
                // The template becomes the actual value only when nothing wrote the key earlier;
                // with a chosen row the block above always writes it, so this covers a table with
                // no rows.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("qtr_xx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("qtr_xx", emptyTemp);
                }

                // The template is also stored as the key's empty-value entry, whether or not it
                // was used above.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtr_xx", emptyTemp, (key, oldValue) => emptyTemp);

                // The two-line agreement template serves both lht_cyjy_xx and lht_cyjy_xx2 under
                // the same rules.
                emptyTemp = string.Format("联合体成员{0}名称：{1}{2}法定代表人姓名：{3}", empty, "__________", Environment.NewLine, "__________");
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lht_cyjy_xx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lht_cyjy_xx", emptyTemp);
                }

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lht_cyjy_xx", emptyTemp, (key, oldValue) => emptyTemp);
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lht_cyjy_xx2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lht_cyjy_xx2", emptyTemp);
                }

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lht_cyjy_xx2", emptyTemp, (key, oldValue) => emptyTemp);

                // The name list has no template; its empty-value entry is blank text.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lht_cymc_xx", "", (key, oldValue) => "");
            }
        }
    }
}
