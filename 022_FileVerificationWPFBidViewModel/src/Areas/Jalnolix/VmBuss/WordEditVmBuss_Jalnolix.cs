/*
 * Builds the values that fill a Word bid document, and handles user clicks on that document's
 * fields and tables. PrepareWordFieldText and PrepareWordTable rebuild shared static caches in
 * StaticObj from a BidderFileInfo: text values, checkbox marks, empty-value placeholder texts and
 * WordDataTable grids. The editor view service then writes these caches into the document.
 * FieldClick and TableClick find the validation rule behind a clicked field or bookmark and open a
 * dialog or an inline editor. After a confirmed edit they write the new text into the document and
 * into the same caches, so a later full refresh shows the same content. IsFieldCanEdit gates
 * editing on linked values, and the table builders lay out cells by explicit row and column
 * indexes; because the Prepare methods clear caches first, the CheckBox case re-runs
 * PrepareWordFieldText before refreshing the whole document.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;


namespace FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix.VmBuss
{
    /// <summary>
    /// Area-specific version of the word-edit business logic. It declares no fields of its own, so
    /// all state it produces lives in the StaticObj caches and in the BidderFileInfo objects passed
    /// to it.
    /// </summary>
    public class WordEditVmBuss_Jalnolix : WordeEditVmBussBase
    {
        /// <summary>
        /// Only forwards both services to the base; the modal dialogs and warnings below are shown
        /// through the WindowManager and MessageBoxService members the class uses.
        /// </summary>
        public WordEditVmBuss_Jalnolix(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// 描述:生成Word文档可替换文本域 <br />
        /// 时间:2016/4/19 16:53:15 <br />
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Both value caches are emptied at the start of every call, so entries from an earlier
            // file or from earlier clicks do not survive a rebuild. WordTextFieldEmptyValueCache
            // is not cleared here; it only gains entries or has them overwritten.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> projectInfo = null;
            // A non-null ids list restricts the pass to project info entries whose Id is in it,
            // while null processes the whole ProjectInfoList. An empty list processes no entries,
            // but the basic-information table section further down still runs and still sets its
            // fields.
            if (ids != null)
            {
                projectInfo = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }
            else
            {
                projectInfo = prjFileInfo.ProjectInfoList;
            }
            // Each project info entry is paired with its validation rule and turned into a cache
            // value. The value is keyed by the rule's WordFieldName, by its Code, or by the entry
            // Name, in that order of preference.
            foreach (var info in projectInfo)
            {
                // The guard tests info.Name, while the writes below may use WordFieldName or Code
                // as the key. So an entry is skipped only when some earlier write used exactly
                // this Name string.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // The rule is matched by Id. An entry with no rule contributes no value, no
                    // checkbox mark and no placeholder.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // Sets the text shown for this field when it has no value. It is built
                            // as "未填" + rule Name + "项目编号", so a rule named X yields 未填X项目编号, and
                            // AddOrUpdate lets the newest rule with the same WordFieldName win.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "未填" + validateInfo.Name + "项目编号", (x, y) => y = "未填" + validateInfo.Name + "项目编号");
                        }
                        // For rules flagged as single checkboxes, the key is WordFieldName, a dash
                        // and the current value. For example, field F with value 1 stores key F-1
                        // mapped to 1, and TryAdd keeps the first value if the key already exists.
                        if (validateInfo.IsCheckBox == ((int)IsCheckBox.Yes).ToString() && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                        }

                        // Multi-option checkbox fields take their options from the SelectList
                        // entry whose Type equals the rule's CheckBoxType. One key of the form
                        // WordFieldName-optionValue is added for each selected option.
                        if (validateInfo.Type == DataType.CheckBox.ToString() && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // Several select lists may share a Type; only the first one found is
                            // used.
                            var sInfo = prjFileInfo.SelectList.Where(x => x.Type == validateInfo.CheckBoxType).FirstOrDefault();
                            // With no matching select list the loop is skipped, so no option keys
                            // are produced for this field.
                            if (sInfo != null)
                            foreach (var item in sInfo.OptionList)
                            {
                                string key = validateInfo.WordFieldName + "-" + item.Value;
                                // An empty value selects nothing, so no option key is added for
                                // it.
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // info.Value holds the selection comma-separated and is
                                    // compared with either the option's Value or its Idx,
                                    // depending on CheckBoxValueMember. Example: value "2,5" with
                                    // Idx matching marks the options whose Idx is 2 or 5, and each
                                    // is stored under F-<that option's Value>.
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? item.Value : item.Idx.ToString()))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, item.Value);
                                    }
                                }
                            }
                        }

                        // Date, time and datetime values are reformatted only when they parse;
                        // otherwise the raw string is kept. The patterns are yyyy年MM月dd日, HH:mm:ss
                        // and yyyy年MM月dd日 HH:mm, and the type name is compared case-insensitively.
                        var val = info.Value;
                        DateTime date;
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            val = date.ToString("yyyy年MM月dd日");
                        }
                        else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            val = date.ToString("HH:mm:ss");
                        }
                        else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            val = date.ToString("yyyy年MM月dd日 HH:mm");
                        }
                        // Without a WordFieldName the value is keyed by Code, or by the entry Name
                        // when Code is null. TryAdd means the first entry written for a key keeps
                        // its value.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, val);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, val);
                        }
                        // When the rule asks for its default as the initial value, DefaultValue
                        // overwrites the value stored just above, under the same key choice.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                        }
                    }
                }
            }
            //项目基本信息表
            var prjTable = prjFileInfo.ProjectTableList.Where(p => p.Code == "#SpecializedTable#").FirstOrDefault();

            // The basic-information table is found by Code "#SpecializedTable#". Without it, none
            // of the bidder or consortium fields below are set and none of their placeholders are
            // registered.
            if (prjTable != null)
            {
                ProjectSpecializedRowInfo itemRowRepeat = null;
                // The lead row is the first row whose Repeat cell equals the Yes value, or the
                // first row if none does. With no rows it stays null, and every bidder value below
                // becomes an empty string.
                if (prjTable.TabRows != null && prjTable.TabRows.Count > 0)
                {
                    itemRowRepeat = prjTable.TabRows.Where(x => x.TabRows["Repeat"].Value == ((int)IsCheckBox.Yes).ToString()).FirstOrDefault();
                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = prjTable.TabRows[0];
                    }
                }

                #region 投标人信息

                // Each bidder value is read from the lead row by column name and stored with
                // AddOrUpdate. It overwrites any value the rule loop above stored under the same
                // key.
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[TableColumn.C_investor_name.ToString()].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.investorName.ToString(), bidderName, (x, y) => y = bidderName);

                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[TableColumn.C_correspondence_address.ToString()].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.credit_code.ToString(), xyCode, (x, y) => y = xyCode);

                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[TableColumn.C_legalPerson_name.ToString()].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.legalPerson_name.ToString(), frdbName, (x, y) => y = frdbName);

                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[TableColumn.C_legalPerson_idcard.ToString()].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.legalPerson_idcard_number.ToString(), frdbsfz, (x, y) => y = frdbsfz);

                var fdrxb = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[TableColumn.C_main_person_sex.ToString()].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.main_person_sex.ToString(), fdrxb, (x, y) => y = fdrxb);

                var fdrnl = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[TableColumn.C_main_person_age.ToString()].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.main_person_age.ToString(), fdrnl, (x, y) => y = fdrnl);

                var fdrzw = itemRowRepeat == null ? "" : itemRowRepeat.TabRows[TableColumn.C_main_person_position.ToString()].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.main_person_position.ToString(), fdrzw, (x, y) => y = fdrzw);
                // Placeholder texts for the seven bidder fields. AddOrUpdate replaces any earlier
                // text under these keys, including texts registered by rules in the loop above.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.investorName.ToString(), "未填报投标人单位名称", (x, y) => y = "未填报投标人单位名称");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.credit_code.ToString(), "未填报统一社会信用代码", (x, y) => y = "未填报统一社会信用代码");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.legalPerson_name.ToString(), "未填报负责人/法定代表人姓名", (x, y) => y = "未填报负责人/法定代表人姓名");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.legalPerson_idcard_number.ToString(), "未填负责人/法定代表人证件号码", (x, y) => y = "未填负责人/法定代表人证件号码");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.main_person_sex.ToString(), "未填报负责人/法定代表人性别", (x, y) => y = "未填报负责人/法定代表人性别");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.main_person_age.ToString(), "未填报负责人/法定代表人年龄", (x, y) => y = "未填报负责人/法定代表人年龄");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.main_person_position.ToString(), "未填报负责人/法定代表人职务", (x, y) => y = "未填报负责人/法定代表人职务");

                #endregion 投标人信息

                #region 投标人联合体信息

                // Consortium texts need a lead row; the other rows of the same table are treated
                // as members.
                if (itemRowRepeat != null)
                {
                    // qtrxms and lhtcyxxs collect the same member text, a numbered name followed
                    // by an indented legal-person line. lhtcyxxs2 collects a variant that refers
                    // the reader elsewhere for the person details.
                    List<string> qtrxms = new List<string>();
                    List<string> lhtcyxxs = new List<string>();
                    List<string> lhtcyxxs2 = new List<string>();
                    // The name list starts with the lead bidder, so the joined text always begins
                    // with it.
                    List<string> names = new List<string>() { itemRowRepeat.TabRows["C_investor_name"].Value };
                    // Member numbering starts at 2 because the lead bidder counts as the first
                    // party.
                    int i = 2;

                    // Rows are compared by reference, so only the chosen lead row is excluded,
                    // even if another row has identical content.
                    foreach (var row in prjTable.TabRows.Where(x => x != itemRowRepeat))
                    {
                        // The number is produced by Helper.ToChinese. With a lead row and two
                        // others, the members get ToChinese(2) and ToChinese(3) as prefixes, in
                        // table order.
                        var sn = Helper.ToChinese(i);
                        var memberInfo = string.Format("{0}.{1}{2}    负责人/法定代表人：{3}", sn, row.TabRows["C_investor_name"].Value, System.Environment.NewLine, row.TabRows["C_legalPerson_name"].Value);
                        qtrxms.Add(memberInfo);
                        memberInfo = string.Format("{0}.{1}{2}    负责人/法定代表人：{3}", sn, row.TabRows["C_investor_name"].Value, System.Environment.NewLine, row.TabRows["C_legalPerson_name"].Value);
                        lhtcyxxs.Add(memberInfo);
                        // This template has no {3} placeholder, so the legal person's name passed
                        // as the last argument does not appear. Only the number and the member
                        // name (used twice) end up in the text.
                        memberInfo = string.Format("{0}.{1}{2}    负责人信息请详见轻房信用管理平台申报系统-\"{1}\"，其他信息同上", sn, row.TabRows["C_investor_name"].Value, System.Environment.NewLine, row.TabRows["C_legalPerson_name"].Value);
                        lhtcyxxs2.Add(memberInfo);
                        // Member names are appended in the same order as the numbered texts, so
                        // both outputs list members identically.
                        names.Add(row.TabRows["C_investor_name"].Value);
                        i++;
                    }
                    // ownStart holds only when the file accepts consortiums and an entry with
                    // WordFieldName INVES_ZRGJG has value "1". FieldClick applies the same test.
                    // When it is false, every consortium field below is stored as an empty string.
                    var ownStart = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "INVES_ZRGJG" && x.Value == "1");
                    var qtrxm = ownStart ? bidderName : "";
                    // The project-manager field receives the lead bidder's name, or an empty
                    // string when ownStart is false.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.xmglrxm.ToString(), qtrxm, (x, y) => y = qtrxm);
                    var qtrfrdbName = ownStart ? frdbName : "";
                    // This overwrites the legalPerson_name value taken from the lead row above.
                    // When ownStart is false, that field ends up empty even if the table holds a
                    // name.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.legalPerson_name.ToString(), qtrfrdbName, (x, y) => y = qtrfrdbName);
                    // Member blocks are joined with line breaks, so each member's two-line text
                    // starts on its own line.
                    var lhtcyxx = ownStart ? string.Join(System.Environment.NewLine, qtrxms) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.Jalnolix_lhtcyxx.ToString(), lhtcyxx, (x, y) => y = lhtcyxx);
                    var lhtcyjyxx = ownStart ? string.Join(System.Environment.NewLine, lhtcyxxs) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.Jalnolix_lhtcyjyxx.ToString(), lhtcyjyxx, (x, y) => y = lhtcyjyxx);
                    var lhtcyjyxx2 = ownStart ? string.Join(System.Environment.NewLine, lhtcyxxs2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.Jalnolix_lhtcyjyxx2.ToString(), lhtcyjyxx2, (x, y) => y = lhtcyjyxx2);
                    // Names are joined with 、; a lead bidder A with members B and C gives A、B、C.
                    var lhtcymcxx = ownStart ? string.Join("、", names) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(ProjectInfoKey.Jalnolix_lhtcymcxx.ToString(), lhtcymcxx, (x, y) => y = lhtcymcxx);
                }
                // These consortium placeholders are registered whenever the table exists, even
                // with no lead row. The legalPerson_name entry replaces the placeholder set a few
                // lines above.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.xmglrxm.ToString(), "未填报【项目管理人姓名】信息", (x, y) => y = "未填报【项目管理人姓名】信息");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.legalPerson_name.ToString(), "未填报【法定代表人】姓名", (x, y) => y = "未填报【法定代表人】姓名");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("", "", (x, y) => y = "");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.Jalnolix_lhtcyxx.ToString(), "未填报【联合体成员信息】", (x, y) => y = "未填报【联合体成员信息】");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.Jalnolix_lhtcyjyxx.ToString(), "未填报【联合体成员负责人/法定代表人信息】", (x, y) => y = "未填报【联合体成员负责人/法定代表人信息】");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.Jalnolix_lhtcyjyxx2.ToString(), "未填报【联合体成员负责人/法定代表人信息】", (x, y) => y = "未填报【联合体成员负责人/法定代表人信息】");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(ProjectInfoKey.Jalnolix_lhtcymcxx.ToString(), "未填报【联合体成员名称信息】", (x, y) => y = "未填报【联合体成员名称信息】");

                #endregion 投标人联合体信息
            }
        }

        /// <summary>
        /// 描述:生成Word文档可替换表格区域 <br />
        /// 时间:2016/4/19 16:53:51 <br />
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The table cache is cleared before the null check, so a null file leaves the cache
            // empty rather than stale.
            StaticObj.WordTableCache.Clear();
            // The field-text pass has no such guard, so only table preparation tolerates a null
            // file.
            if (prjFileInfo == null)
            {
                return;
            }
            // Holds the tables that are not rendered one by one but merged later into the
            // per-bidder situation tables by GetBidderSqrSituation.
            var srqinTableInfos = new List<ProjectTable>();

            // A null tableIds means a full rebuild: every table that has a validation entry, plus
            // the attachment table. A given list rebuilds only the tables it names and does not
            // rebuild the attachment table.
            if (tableIds == null)
            {
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    // A table without a TableValidate entry of the same Id is skipped, since its
                    // WordMark decides how it is rendered.
                    var m = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);
                    if (m != null)
                    {
                        // f_srqin tables are only queued here. Their document output comes from
                        // GetBidderSqrSituation after the loop.
                        if (m.WordMark == "f_srqin")
                        {
                            srqinTableInfos.Add(tb);
                        }
                        else if (m.WordMark == "fg-投标人及其他方面人员的简历")
                        {
                            // The resume table is both queued for the situation tables and
                            // rendered separately through GetSqrJlJcdwTable, so it contributes to
                            // two cached tables.
                            srqinTableInfos.Add(tb);
                            var jljcdwTable = GetSqrJlJcdwTable(tb, m, prjFileInfo.ValidateList);
                            if (jljcdwTable != null)
                            {
                                StaticObj.WordTableCache.Add(jljcdwTable);
                            }
                        }
                        else
                        {
                            // Any other WordMark goes through GetNormalTable; a null result adds
                            // nothing to the cache.
                            var dataTable = GetNormalTable(tb, prjFileInfo);
                            if (dataTable != null)
                            {
                                StaticObj.WordTableCache.Add(dataTable);
                            }

                        }
                    }
                }
                // GetBidderSqrSituation uses only a queued table whose Name is exactly "f_srqin".
                // A queue holding only the resume table therefore adds no situation tables.
                if (srqinTableInfos.Count > 0)
                {
                    var wordDataTables = GetBidderSqrSituation(prjFileInfo, srqinTableInfos, prjFileInfo.ProjectInfoList, "f_srqin");
                    StaticObj.WordTableCache.AddRange(wordDataTables);
                }

                // The attachment table is requested with an empty second argument and is cached
                // only when non-null.
                var xycntTable = GetAttachFileTable(prjFileInfo, "");
                if (xycntTable != null)
                {
                    StaticObj.WordTableCache.Add(xycntTable);
                }
            }
            else
            {
                // These five framework-diagram tables are refreshed as one group.
                var bidderTableIds = new List<string>()
                {
                ProjectTable.构建安全生产保证体系框图Id,
                ProjectTable.项目安全生产保证体系框图Id,
                ProjectTable.项目质量保证体系框图Id,
                ProjectTable.构建质量保证体系框图Id,
                ProjectTable.构建商务报价文件保证体系框图Id
                };
                // If any requested id is one of the five, all five are added. For example, a
                // request for table A and 项目质量保证体系框图Id becomes A plus all five diagram ids; Union
                // already removes duplicates before Distinct.
                if (tableIds.Any(x => bidderTableIds.Contains(x)))
                {
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }
                // Only ids that match a table in ProjectTableList are processed. Unknown ids are
                // ignored, and the branch otherwise mirrors the full rebuild above.
                foreach (var tb in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    var m = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);
                    if (m != null)
                    {
                        if (m.WordMark == "f_srqin")
                        {
                            srqinTableInfos.Add(tb);
                        }
                        else if (m.WordMark == "fg-投标人及其他方面人员的简历")
                        {
                            srqinTableInfos.Add(tb);
                            var jljcdwTable = GetSqrJlJcdwTable(tb, m, prjFileInfo.ValidateList);
                            if (jljcdwTable != null)
                            {
                                StaticObj.WordTableCache.Add(jljcdwTable);
                            }
                        }
                        else
                        {
                            var dataTable = GetNormalTable(tb, prjFileInfo);
                            if (dataTable != null)
                            {
                                StaticObj.WordTableCache.Add(dataTable);
                            }

                        }
                    }
                }
                // Same merge step as in the full rebuild. It runs only when a requested table was
                // queued.
                if (srqinTableInfos.Count > 0)
                {
                    var wordDataTables = GetBidderSqrSituation(prjFileInfo, srqinTableInfos, prjFileInfo.ProjectInfoList, "f_srqin");
                    StaticObj.WordTableCache.AddRange(wordDataTables);
                }
            }
        }

        /// <summary>
        /// 描述:域点击事件 <br />
        /// 时间:2016/4/19 16:54:08 <br />
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode">域编码，用来判断唯一性</param>
        /// <param name="currentDocUrl">当前操作文档名称</param>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, FileVerification.WPF.ViewModelBase.Interface.IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The generic view model is cast with as, giving null for any other type. The editor
            // callbacks below pass it to Action.Invoke and read its CurrentProjectInfo. The method
            // returns true only for the bidder-table dialog and for a direct checkbox-option
            // toggle; every other path returns false, including those that open an inline editor.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            // A click outside any field carries no code and is not handled.
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            // Bidder-info fields, and consortium fields when the INVES_ZRGJG test from
            // PrepareWordFieldText holds, are not edited in place. They open the whole f_srqin
            // table editor instead.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode)
            || (prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "INVES_ZRGJG" && x.Value == "1")))
            {
                // A fresh table view model is created on each click, so no state carries over
                // between dialogs.
                var view4 = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var editInfo = prjFileInfo.GetEditInfo();
                view4.Init(editInfo, "f_srqin", "", "", 1);
                WindowManager.ShowDialog(view4, null, null);
                return true;
            }
            // The clicked code is normalized by FormatHelper.GetSourceFieldCode and matched
            // against either a rule's WordFieldName or its Code. With no match, the method falls
            // through to return false.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);

            if (validate != null)
            {
                // The entry may be null when the rule has no data entry. Several branches below
                // tolerate that, but the CheckBox and direct-toggle paths read the entry directly.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                // A rule with IsEnabled "0" blocks clicks on its field.
                if (validate.IsEnabled == "0")
                {
                    return false;
                }
                // Hidden entries are only editable when their link condition holds.
                if (info != null && info.IsHide)
                {
                    // With a LinkID, the linked entry's current value is checked against the
                    // rule's LinkValue before any editor opens.
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var pInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        // A warning is shown only when the linked value is non-empty and matches
                        // LinkValue neither directly nor as a member of either side's ',' or '|'
                        // separated list. Example: LinkValue "1|2" with linked value "2" passes;
                        // linked value "3" shows the warning naming the linked entry and returns
                        // false.
                        if (pInfo != null && !string.IsNullOrEmpty(pInfo.Value) && pInfo.Value != validate.LinkValue && !pInfo.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(pInfo.Value))
                        {
                            MessageBoxService.Warning("请在“" + pInfo.Name + "”中设置相应内容");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        // A hidden entry without LinkID but with an XmlNodePath is never editable
                        // from the document.
                        return false;
                    }
                }
                //是否可编辑
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                {
                    return false;
                }
                // The rule's Type selects the editor. The inline editors call back with the rule v
                // and the edited entry i. Each callback writes into the document through
                // wordEditView, mirrors the text into the cache under fieldRangeText, then runs
                // afterFieldClick.
                switch (validate.Type)
                {
                    case "text":
                        {
                            // Text editing needs a data entry to edit; without one the click is
                            // ignored.
                            if (info == null) return false;
                            var view1 = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                            view1.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            // The text dialog is modal; the document and cache change only on a
                            // true result. info.Value is read afterwards as the edited text.
                            var result = WindowManager.ShowDialog(view1, null, null);
                            if (result.HasValue && result.Value == true)
                            {
                                // An empty value is shown as the placeholder registered for the
                                // entry's WordFieldName, so the document shows, for example, the
                                // 未填…项目编号 text rather than nothing.
                                var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                // The cache key is fieldRangeText, the text of the clicked field,
                                // not the rule's WordFieldName.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                afterFieldClick();
                            }
                            break;
                        }

                    // Color and file fields share the color editor element.
                    case "vacolor":
                    case "file":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.Color, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                // d collects every field text to send to the document in one
                                // update.
                                var d = new Dictionary<string, string>();
                                // When CommandName is set, each '|'-separated command is invoked
                                // on the text view model with the entry Id. CommandInfoChanged
                                // then receives the same d that is written to the document below.
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var c in v.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, c, null, null, null, info.Id, true);
                                    }
                                    CommandInfoChanged(prjFileInfo, v.WordFieldName, d);
                                }

                                // Whitespace-only values also fall back to the placeholder here,
                                // unlike the text case, which only checks for empty.
                                var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                // A companion entry whose WordFieldName is fieldRangeText +
                                // "-item" is refreshed together with the main field. For example,
                                // clicking field P also rewrites P-item with that entry's current
                                // value, in the same document update.
                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "-item");
                                if (exInfo != null)
                                {
                                    d.AddOrUpdate(fieldRangeText, (wordValue));
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                    d.AddOrUpdate(exInfo.WordFieldName, (exInfo.Value));
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                }
                                else
                                {
                                    // Without a companion entry, only the clicked field is
                                    // written, and the document is updated before the cache.
                                    d.AddOrUpdate(fieldRangeText, (wordValue));
                                    wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                }
                                afterFieldClick();
                            }));
                            break;
                        }

                    // The combo editor writes the chosen value as is, with no placeholder fallback
                    // for an empty choice.
                    case "select":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                // Document and cache are updated from i.Value, the value confirmed
                                // in the combo editor.
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);
                                afterFieldClick();
                            }));
                            break;
                        }

                    // Date and time fields share the date-time picker.
                    case "date":
                    case "time":
                        {
                            wordEditView.ShowEditElement(FieldEditElementType.DateTime, new WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                // d is used only in the empty case, where the placeholder is sent
                                // through the dictionary overload.
                                Dictionary<string, string> d = new Dictionary<string, string>();
                                string val = "";
                                // The emptiness test reads info, captured when the click happened,
                                // while formatting reads i, the entry handed to the callback.
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // Time values render as HH:mm:ss; every other type here
                                    // renders as yyyy年MM月dd日. Parsing goes through
                                    // Helper.ToDateTime.
                                    if (v.Type == "time")
                                    {
                                        val = Helper.ToDateTime(i.Value).ToString("HH:mm:ss");
                                    }
                                    else
                                    {
                                        val = Helper.ToDateTime(i.Value).ToString("yyyy年MM月dd日");
                                    }
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, val, (x, y) => y = val);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, val);
                                }
                                else
                                {
                                    // An empty date writes "未填" + rule Name + "项目编号" into the
                                    // document only; the text cache keeps its previous value for
                                    // this field.
                                    d.AddOrUpdate(fieldRangeText, "未填" + validate.Name + "项目编号");
                                    wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                }
                                afterFieldClick();
                            }));
                            break;
                        }

                    // CheckBox-type rules edit the entry that has the same WordFieldName, shown
                    // alone in a modal list dialog.
                    case "CheckBox":
                        {
                            // The entry found here is used without a null check, so a rule of this
                            // type needs an entry with its WordFieldName.
                            var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                            var linkInfos = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            linkInfos.Add(linkInfo);
                            var view2 = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            view2.Init(linkInfo.Name, linkInfos);
                            // A false or null dialog result leaves both the document and the
                            // caches untouched.
                            var result = WindowManager.ShowDialog(view2, null, null);
                            if (result.HasValue && result.Value == true)
                            {
                                // After confirmation, every field value is rebuilt from scratch
                                // for all entries. A single change to this field can alter option
                                // marks and linked texts that a targeted update would miss.
                                PrepareWordFieldText(prjFileInfo, null);
                                // The full refresh runs only when the current document path under
                                // BaseDir is a Word file. It passes all StaticObj caches plus the
                                // disabled and sync-editable field sets.
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                            }
                            break;
                        }

                    default:
                        #region 复选框更新

                        // Rules flagged IsCheckBox behave differently depending on the clicked
                        // code. A plain code opens a checkbox editor, while a code of the form
                        // Field-option toggles that option directly with no editor.
                        if (validate.IsCheckBox == ((int)IsCheckBox.Yes).ToString())
                        {
                            // A plain code has no dash, so it names the whole field rather than
                            // one option mark.
                            if (!fieldCode.Contains("-"))
                            {
                                // Options come from the first SelectList entry whose Type equals
                                // the rule's Type.
                                SelectInfo selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                                {
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        foreach (var c in v.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, c, null, null, null, i.Id, true);
                                        }
                                    }
                                    Dictionary<string, string> d = new Dictionary<string, string>();
                                    var val = i.Value;
                                    // The field text itself shows the raw value, or the registered
                                    // placeholder when it is empty.
                                    var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                    d.AddOrUpdate(fieldRangeText, wordValue);
                                    // Every document field that contains a dash and starts with
                                    // the entry's WordFieldName is treated as one of its option
                                    // marks.
                                    foreach (var checkboxField in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                    {
                                        string checkboxValue;
                                        // An option mark is checked when its part after the dash
                                        // equals info.Value. With value 2 and marks F-1 and F-2,
                                        // F-1 becomes unchecked and F-2 checked. Each mark is
                                        // written to d and to the checkbox cache.
                                        if (checkboxField.Split('-')[1] == info.Value)
                                        {
                                            checkboxValue = Constants.WORD_CHECK;
                                        }
                                        else
                                        {
                                            checkboxValue = Constants.WORD_UNCHECK;
                                        }
                                        d.AddOrUpdate(checkboxField, checkboxValue);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(checkboxField, checkboxValue, (x, y) => y = checkboxValue);
                                    }
                                    // Linked fields are given the new value and the shared d
                                    // before the single document update, so their changes land in
                                    // the same write.
                                    LinkValueChanged(prjFileInfo, i.WordFieldName, val, d);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    afterFieldClick();
                                }));
                                // The editor completes asynchronously, so the click itself reports
                                // false.
                                return false;
                            }
                            else
                            {
                                // Direct toggle of one option mark. values[0] is the field name
                                // and values[1] the clicked option.
                                string content = string.Empty;
                                var values = fieldCode.Split('-');
                                bool isEffect = false;
                                Dictionary<string, string> d = new Dictionary<string, string>();

                                // For a yes/no pair, clicking the "1" mark flips info.Value
                                // between "1" and "0". The mark is checked when the result is "1".
                                // Example: value "0", click F-1, value becomes "1" and F-1 is
                                // checked.
                                if (values[0] == validate.WordFieldName)
                                {
                                    if (values.Length == 1 || values[1] == "1")
                                    {
                                        info.Value = info.Value == "1" ? "0" : "1";
                                        d.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "1" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK));
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "1" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK), (x, y) => y = (info.Value == "1" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK));
                                        isEffect = true;
                                    }
                                }
                                // The "0" mark mirrors this: it flips the value and is checked
                                // when the result is "0". isEffect records that one of these two
                                // paths changed the value.
                                if (values[0] == validate.WordFieldName)
                                {
                                    if (values.Length == 1 || values[1] == "0")
                                    {
                                        info.Value = info.Value == "0" ? "1" : "0";
                                        d.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "0" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK));
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), (info.Value == "0" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK), (x, y) => y = (info.Value == "0" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK));
                                        isEffect = true;
                                    }
                                }
                                // For any other option the value switches to the clicked option.
                                // Clicking the option that is already selected clears it: with
                                // value "2", clicking F-3 gives "3", and clicking F-3 again gives
                                // "".
                                if (values.Length > 1)
                                {
                                    // isEffect stays false when the click hit neither a "1" nor a
                                    // "0" mark of this field, so the generic option rule applies.
                                    if (!isEffect)
                                    {
                                        if (info.Value != values[1])
                                        {
                                            info.Value = values[1];
                                        }
                                        else
                                        {
                                            info.Value = "";
                                        }
                                    }
                                    // All other marks of the same field are then resynchronized.
                                    // After a yes/no flip, the clicked mark is skipped because it
                                    // was already set above.
                                    foreach (string fieldInfo in allFieldRangeText)
                                    {
                                        if (!isEffect || fieldInfo != fieldCode)
                                        {
                                            // The bare field, named exactly like values[0],
                                            // receives the raw value as text in both d and the
                                            // text cache.
                                            if (fieldInfo == fieldCode.Split('-')[0])
                                            {
                                                d.AddOrUpdate(fieldInfo, (info.Value));
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldInfo, info.Value, (x, y) => y = info.Value);
                                            }
                                            else if (fieldInfo.Split('-')[0] == values[0])
                                            {
                                                // Sibling marks are checked only when their option
                                                // equals the new value. After clicking F-1 with
                                                // result "1", F-0 becomes unchecked.
                                                if (fieldInfo.Split('-')[1] == info.Value)
                                                {
                                                    content = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = Constants.WORD_UNCHECK;
                                                }
                                                d.AddOrUpdate(fieldInfo, (content));
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldInfo, content, (x, y) => y = content);
                                            }
                                        }
                                    }
                                }
                                // Commands run after the value change, with the entry Id, in the
                                // order listed in CommandName.
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    foreach (var c in validate.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, c, null, null, null, info.Id, true);
                                    }
                                }
                                // LinkValueChanged receives the clicked option values[1], not the
                                // resulting info.Value. These differ when a toggle flipped or
                                // cleared the value.
                                LinkValueChanged(prjFileInfo, values[0], values[1], d);
                                wordEditView.UpdateWordFieldText(prjFileInfo, d);
                                // The toggle is complete at this point, so the click reports true.
                                return true;
                            }
                        }
                        else
                        {
                            // Rules of any other type, not flagged IsCheckBox, open the checkbox
                            // editor with the select list matching the rule's Type.
                            SelectInfo selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                            wordEditView.ShowEditElement(FieldEditElementType.CheckBox, new WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                            {
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var c in v.CommandName.Split('|'))
                                    {
                                        // In this branch the commands receive i.Value as their
                                        // argument, whereas the flagged checkbox paths pass the
                                        // entry Id.
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, c, null, null, null, i.Value, true);
                                    }
                                }
                                var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;

                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                afterFieldClick();
                            }));
                            // As with the other inline editors, the result arrives later through
                            // the callback, so the click reports false.
                            return false;
                        }

                        #endregion 复选框更新
                }
            }

            // Reached when no rule matches, or after a switch case ends with break.
            return false;
        }

        /// <summary>
        /// 描述:判断域/表格是否可编辑 <br />
        /// 时间:2016/4/19 16:54:25 <br />
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode"></param>
        /// <param name="validate"></param>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // A rule without LinkID is always editable.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // Linked rules are those whose Id equals LinkID or appears in LinkID split on '|',
                // so one rule can depend on several others.
                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList())
                {
                    var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                    // String Contains is a substring test, so a linked value of "2" satisfies
                    // LinkValue "1,2". A single matching linked entry with a non-empty value is
                    // enough.
                    if (info != null && !string.IsNullOrEmpty(info.Value) && validate.LinkValue.Contains(info.Value))
                    {
                        return true;
                    }
                }
                // If no linked entry carries a matching value, editing is refused; this includes
                // the case where the linked rules have no data entries.
                return false;
            }
            // Fields without link conditions are editable.
            return true;
        }

        /// <summary>
        /// 描述:表格点击事件 <br />
        /// 时间:2016/4/19 16:54:15 <br />
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="bookMarkName">书签</param>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, FileVerification.WPF.ViewModelBase.Interface.IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Bookmark names containing '_' are cut at the first ']'. For example, f_srqin]123
            // becomes f_srqin, which undoes the MarkName suffix added in GetBidderSqrSituation.
            if (bookMarkName.Contains("_"))
            {
                bookMarkName = bookMarkName.Split(new string[] { "]" }, StringSplitOptions.None)[0];
            }
            // Anything after "--" is dropped as well, leaving only the base bookmark name for the
            // lookups below.
            bookMarkName = bookMarkName.Contains("--") ? bookMarkName.Split(new string[] { "--" }, StringSplitOptions.None)[0] : bookMarkName;
            // The table rule is looked up by WordMark, then BookMark, then Name, stopping at the
            // first match.
            var tookMarkModel = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
            if (tookMarkModel == null)
            {
                tookMarkModel = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
            }
            if (tookMarkModel == null)
            {
                tookMarkModel = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
            }
            // The table editor and edit info are prepared before the switch; the attachment case
            // does not use them.
            var view4 = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
            var editInfo = prjFileInfo.GetEditInfo();
            bool? result1;
            // The switch uses the cleaned bookmark name itself, so the two named cases do not
            // depend on the lookup result.
            switch (bookMarkName)
            {
                case "f_gszzxy":
                    // The attachment upload dialog is created by a factory chosen by the file's
                    // TemplateFileType, and no table rule is required.
                    var view = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    result1 = WindowManager.ShowDialog(view, null, null);
                    break;

                case "fg-投标人及其他方面人员的简历":
                case "f_srqin":
                    // Both bidder tables need an enabled rule; a missing or disabled rule ends the
                    // click with false.
                    if (tookMarkModel == null || tookMarkModel.IsEnabled == "0")
                    {
                        return false;
                    }
                    // Both bookmarks open the shared f_srqin editor, scoped by the rule's PId, so
                    // the resume table is edited together with the bidder table.
                    view4.Init(editInfo, "f_srqin", tookMarkModel.PId, "", 1);
                    result1 = WindowManager.ShowDialog(view4, null, null);
                    break;

                default:
                    // Any other bookmark also needs an enabled rule.
                    if (tookMarkModel == null || tookMarkModel.IsEnabled == "0")
                    {
                        return false;
                    }
                    // Other tables open the same editor on their own rule Name, PId and Id.
                    view4.Init(editInfo, tookMarkModel.Name, tookMarkModel.PId, tookMarkModel.Id, 0);
                    result1 = WindowManager.ShowDialog(view4, null, null);
                    break;
            }

            // Only a confirmed dialog makes the view reload its edit info from the file.
            if (result1.HasValue && result1.Value == true)
            {
                wordEditView.ReloadEditInfo();
            }
            // A null dialog result counts as false.
            return result1 ?? false;
        }

        /// <summary>
        /// 描述:根据ProjectTable 获取word标准表格类 <br />
        /// 时间:2017/2/21 15:55:35 <br />
        /// </summary>
        /// <param name="prjTable">prjTable</param>
        /// <param name="pInfo">pInfo</param>
        /// <param name="validates">validates</param>
        /// <returns></returns>
        private WordDataTable GetSqrJlJcdwTable(ProjectTable prjTable, TableValidate pInfo, IList<ValidateInfo> validates)
        {
            // Renders the resume table as a five-column WordDataTable with a fixed header row and
            // one document row per source row.
            if (prjTable == null)
            {
                return null;
            }

            // MarkName starts as the table name and is replaced by the rule's WordMark when set.
            // PrepareWordTable calls this only for the resume WordMark, so that value ends up as
            // the MarkName there.
            WordDataTable wordTable = new WordDataTable();
            wordTable.MarkName = prjTable.Name;
            if (!string.IsNullOrEmpty(pInfo.WordMark))
            {
                wordTable.MarkName = pInfo.WordMark;
            }

            // Row numbering starts at 2 instead of 1 when IsUpdateTableTitle is Yes, shifting
            // every row of this table down by one.
            int rowIdex = 1;
            if (pInfo.IsUpdateTableTitle == ((int)IsCheckBox.Yes).ToString())
            {
                rowIdex = 2;
            }
            // TableName keeps the table name even when MarkName is taken from WordMark.
            wordTable.TableName = prjTable.Name;

            Row row = new Row();
            Cell cell;
            int cellIndex = 1;
            // headers serves twice: its keys become the header row, and its values decide which
            // source cells are kept. A data cell survives only if its rule's Name equals one of
            // these values.
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("姓名", "姓名");
            headers.Add(ProjectInfoKey.investorName.ToString(), ProjectInfoKey.investorName.ToString());
            headers.Add(ProjectInfoKey.credit_code.ToString(), ProjectInfoKey.credit_code.ToString());
            headers.Add(ProjectInfoKey.legalPerson_name.ToString(), ProjectInfoKey.legalPerson_name.ToString());
            headers.Add("职务", "职务");
            // Widths are consumed in the same order as the headers, one per header; there are five
            // of each.
            float[] widths = new float[] { 100f, 400f, 300f, 200f, 200f };
            int widthIndex = 0;

            #region 表头

            // Header cells are centred both ways and numbered from column 1.
            foreach (var header in headers)
            {
                cell = new Cell();
                cell.RowIndex = rowIdex;
                cell.ColIndex = cellIndex;
                cell.OriginalValue = header.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[widthIndex++];
                row.Cells.Add(cell);
                cellIndex++;
            }

            #endregion 表头
            // CellCount equals the number of headers, since cellIndex ends one past the last
            // header column.
            wordTable.CellCount = cellIndex - 1;
            wordTable.Rows.Add(row);
            rowIdex++;

            // Each source row becomes one document row. A table with no rows yields only the
            // header row.
            if (prjTable.TabRows != null && prjTable.TabRows.Count > 0)
            {
                foreach (var rowInfo in prjTable.TabRows)
                {
                    cellIndex = 1;
                    row = new Row();
                    // Cells follow the order of the source row's own collection, and ColIndex
                    // counts only the kept cells. A row with fewer matching cells therefore has
                    // fewer columns.
                    foreach (var pair in rowInfo.TabRows)
                    {
                        var cellInfo = pair.Value;
                        // Each cell's rule is found by the cell's Id. Cells without a rule, or
                        // whose rule Name is not a header value, are dropped.
                        var validate = validates.FirstOrDefault(v => v.Id == cellInfo.Id);
                        if (validate != null && headers.ContainsValue(validate.Name))
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIdex;
                            cell.ColIndex = cellIndex;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // An empty TypeInword renders the value as 是 or 否.
                            if (validate.TypeInword == "")
                            {
                                // 是 is written for the Yes value or "1"; anything else, including
                                // null, gives 否.
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == ((int)IsCheckBox.Yes).ToString() || cellInfo.Value == "1"))
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                DateTime date;
                                // Other values use the same date, time and datetime formats as the
                                // field texts. Unparsable values and other types keep the raw
                                // string.
                                if (validate.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                                {
                                    cell.OriginalValue = date.ToString("yyyy年MM月dd日");
                                }
                                else if (validate.Type.ToLower() == "time" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                                {
                                    cell.OriginalValue = date.ToString("HH:mm:ss");
                                }
                                else if (validate.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out date))
                                {
                                    cell.OriginalValue = date.ToString("yyyy年MM月dd日 HH:mm");
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }
                                // Rules whose Identity equals the Yes value are centred; all
                                // others are left-aligned.
                                if (validate.Identity == ((int)IsCheckBox.Yes).ToString())
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }
                            row.Cells.Add(cell);
                            cellIndex++;
                        }
                    }
                    wordTable.Rows.Add(row);
                    rowIdex++;
                }
            }
            // The table is returned even when no data row matched, so the caller caches at least
            // the header row.
            return wordTable;
        }

        /// <summary>
        /// 描述:获取所有投标人情况 <br />
        /// 时间:2017/2/21 15:58:28 <br />
        /// </summary>
        /// <param name="inputTableList">inputTableList</param>
        /// <param name="bidInfoList">bidInfoList</param>
        /// <returns></returns>
        public List<WordDataTable> GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            // Builds one fixed-layout situation table per bidder row from the f_srqin table. Each
            // table's MarkName carries the bidder's credit code when one is stored.
            var wordDataTableList = new List<WordDataTable>();
            // Only the first input table named exactly "f_srqin" is used; other tables in
            // inputTableList do not contribute.
            var zssphmBidTable = inputTableList.FirstOrDefault(t => t.Name == "f_srqin");
            var newBidItemList = new List<ProjectTable>();
            // Without that table the result is an empty list, which the caller adds to the cache
            // as nothing.
            if (zssphmBidTable == null)
            {
                return wordDataTableList;
            }

            // With no rows, one empty table named after markName is produced, so the layout can
            // still be built without values.
            if (zssphmBidTable.TabRows == null || zssphmBidTable.TabRows.Count == 0)
            {
                ProjectTable tempTable = new ProjectTable();
                tempTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                tempTable.Id = zssphmBidTable.Id;
                tempTable.Bookmark = markName;
                tempTable.Name = markName;
                tempTable.TabColumns = zssphmBidTable.TabColumns;
                newBidItemList.Add(tempTable);
            }
            else
            {
                // Each bidder row becomes its own single-row ProjectTable. Two bidder rows
                // therefore yield two separate Word tables.
                foreach (var item in zssphmBidTable.TabRows)
                {
                    ProjectTable tempTable = new ProjectTable();
                    tempTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    tempTable.Id = zssphmBidTable.Id;
                    tempTable.Bookmark = markName;
                    // The table name is the row's C_investor_name value, used in the title when
                    // there are several bidders. A row without that cell would fail here.
                    tempTable.Name = item.TabRows.FirstOrDefault(x => x.Value.Id == "C_investor_name").Value.Value;
                    tempTable.TabColumns = zssphmBidTable.TabColumns;
                    tempTable.TabRows.Add(item);
                    newBidItemList.Add(tempTable);
                }
            }

            // isMutilProject is true when more than one of the new tables has no Pid; only then
            // does the title name the bidder.
            bool isMutilProject = newBidItemList.Count(x => string.IsNullOrEmpty(x.Pid)) > 1;
            // Tables without column definitions are skipped, so they produce no Word table.
            foreach (var item in newBidItemList.Where(x => x.TabColumns != null && x.TabColumns.Count > 0))
            {
                // Cell rules are those whose WordTableName equals markName and are matched by
                // NameInWordTable.
                var validates = bidderFile.ValidateList.Where(v => v.WordTableName == markName);
                Dictionary<string, string> rowValues = new Dictionary<string, string>();
                // rowValues maps each column key to its value from the table's single row; for the
                // empty-row table it stays empty.
                if (item != null && item.TabRows != null && item.TabRows.Count > 0 && item.TabRows[0].TabRows != null)
                {
                    foreach (var r in item.TabRows[0].TabRows)
                    {
                        rowValues.Add(r.Key, r.Value.Value);
                    }
                }
                // The credit-code rule decides the MarkName suffix.
                var validateInfo = validates.FirstOrDefault(x => x.NameInWordTable == ProjectInfoKey.credit_code.ToString());
                WordDataTable wordDataTable = new WordDataTable();
                // The layout is seven columns wide; the rows below place their cells by explicit
                // RowIndex and ColIndex within that width.
                wordDataTable.CellCount = 7;

                wordDataTable.TableName = markName;

                // With a stored credit code the MarkName becomes markName + "]" + code, for
                // example f_srqin]<code>. This keeps each bidder's table distinct, and TableClick
                // strips the suffix again.
                if (validateInfo != null && rowValues.ContainsKey(validateInfo.Id))
                {
                    wordDataTable.MarkName = markName + "]" + rowValues[validateInfo.Id];
                }
                else
                {
                    wordDataTable.MarkName = markName;
                }
                wordDataTable.IsDynamicTable = true;
                wordDataTable.NotRelpaceWithExist = true;
                Row row = new Row();
                Cell cell = new Cell();
                int cellIndex = 1;
                int rowIndex = 1;

                // The layout is built only for tables without Pid. Others yield no output, since
                // the add to the result list is inside this block.
                if (string.IsNullOrEmpty(item.Pid))
                {
                    #region 行1

                    // Row 1 is the title: a borderless, bold, 12-point cell spanning six columns,
                    // followed by six more cells with fixed widths.
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 6;
                    cell.Style.Width = 180;
                    // The title text is set only when there are several bidders. It names the
                    // bidder as markName + " (投标人+“name”)".
                    if (isMutilProject)
                    {
                        cell.OriginalValue = markName + " (投标人+“" + item.Name + "”)   ";
                    }
                    cell.Style.IsBlod = true;
                    cell.Style.FontSize = 12;
                    cell.IsDynamicContent = true;
                    cell.Style.HasBorder = false;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    // Each filler cell advances cellIndex by one, so the title row carries seven
                    // cells numbered 1 to 7.
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 100;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 100;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 100;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 130;
                    row.Cells.Add(cell);

                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 80;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 140;
                    row.Cells.Add(cell);

                    #endregion 行1
                    // Each finished row is appended, and rowIndex moves to the next document row.
                    wordDataTable.Rows.Add(row);
                    rowIndex++;

                    // Every region below starts a new Row and resets the column counter to 1.
                    row = new Row();
                    cellIndex = 1;
                    #region 行2

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    // Row 2 holds the 名 称 label in column 1 and the bidder name cell spanning five
                    // columns from column 2.
                    cell.OriginalValue = "名 称";
                    cell.Style.Width = 180;
                    row.Cells.Add(cell);
                    cellIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 5;
                    cell.Style.Width = 100;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // The name value comes from the rule whose NameInWordTable is investorName.
                    // The rule must exist, because its Id is read without a null check. The cell
                    // is marked dynamic only when a value is present.
                    validateInfo = validates.FirstOrDefault(x => x.NameInWordTable == ProjectInfoKey.investorName.ToString());
                    if (rowValues.ContainsKey(validateInfo.Id))
                    {
                        cell.OriginalValue = rowValues[validateInfo.Id];
                        cell.IsDynamicContent = true;
                    }
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 100;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 100;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 100;
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 100;
                    row.Cells.Add(cell);

                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 130;
                    row.Cells.Add(cell);

                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 80;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 140;
                    row.Cells.Add(cell);
                    #endregion 行2
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行3

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "证件信息";
                    cell.Style.Width = 180;
                    row.Cells.Add(cell);
                    cellIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 5;
                    cell.Style.Width = 100;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // Row 3 shows the 证件信息 value from its rule, again requiring the rule to exist.
                    validateInfo = validates.FirstOrDefault(x => x.NameInWordTable == "证件信息");
                    if (rowValues.ContainsKey(validateInfo.Id))
                    {
                        // The stored value is reduced to "1" when it equals "1", and "0" for
                        // anything else.
                        if (rowValues[validateInfo.Id] == "1")
                        {
                            cell.OriginalValue = "1";
                        }
                        else
                        {
                            cell.OriginalValue = "0";
                        }
                        cell.IsDynamicContent = true;
                    }
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 100;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 100;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 130;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 80;
                    row.Cells.Add(cell);
                    cellIndex += 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.Width = 140;
                    row.Cells.Add(cell);
                    #endregion 行3
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行4

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    // Row 4 pairs the 经营性质 label and value with an empty 企业类型 cell.
                    cell.OriginalValue = "经营性质";
                    row.Cells.Add(cell);
                    cellIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 2;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // The 经营性质 value cell spans two columns and is filled only when the row has a
                    // value for its rule.
                    validateInfo = validates.FirstOrDefault(x => x.NameInWordTable == "经营性质");
                    if (rowValues.ContainsKey(validateInfo.Id))
                    {
                        cell.OriginalValue = rowValues[validateInfo.Id];
                        cell.IsDynamicContent = true;
                    }
                    row.Cells.Add(cell);
                    // After a spanning value cell, cellIndex advances by ColSpan + 1 rather than
                    // by one.
                    cellIndex += cell.ColSpan + 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "企业类型";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行4
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行5

                    // Row 5 holds fixed labels (项目管理机构, 层级, 联系电话) with empty value cells to be
                    // filled in the document.
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.RowSpan = 1;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "项目管理机构";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "层级";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += cell.ColSpan + 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "联系电话";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    // The second half of this region takes the next RowIndex and starts at column
                    // 2 but is added to the same Row object. Every cell carries its own RowIndex
                    // and ColIndex.
                    rowIndex++;
                    cellIndex = 2;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "企业详细地址";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += cell.ColSpan + 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "境内/外";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行5
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行6

                    // Row 6 is the legal representative line: fixed labels and empty cells for
                    // 证件号码 and 联系电话.
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "企业法定代表人(或项目负责人)";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "姓名";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // Only the name cell is filled, from the rule named 企业法定代表人(或项目负责人); that rule
                    // must exist.
                    validateInfo = validates.FirstOrDefault(x => x.NameInWordTable == "企业法定代表人(或项目负责人)");
                    if (rowValues.ContainsKey(validateInfo.Id))
                    {
                        cell.OriginalValue = rowValues[validateInfo.Id];
                        cell.IsDynamicContent = true;
                    }
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "证件号码";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "联系电话";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行6
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行7

                    // Row 7 repeats the label layout for the project-department head, with all
                    // value cells left empty.
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "项目部负责人";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "姓名";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "证件号码";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "联系电话";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行7
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行8

                    // Row 8 holds the 业务属性 label, an empty value cell, and a fixed 一般机构 cell
                    // spanning three columns.
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "业务属性";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += cell.ColSpan + 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 3;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "一般机构";
                    row.Cells.Add(cell);
                    #endregion 行8
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行9

                    // Row 9 starts the personnel block with a 国安线 label and an empty value cell.
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "国安线";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += cell.ColSpan + 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    // The 具体人员信息 label spans four rows.
                    cell.RowSpan = 4;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "具体人员信息";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "证件类型";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行9
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行10

                    // Rows 10 to 12 each append their row to the table and then start a new Row
                    // holding one trailing value cell. The next region keeps adding its cells to
                    // that Row.
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "职责";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += cell.ColSpan + 1;
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "联系方式";
                    row.Cells.Add(cell);
                    wordDataTable.Rows.Add(row);
                    cellIndex += 1;

                    row = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    wordDataTable.Rows.Add(row);
                    #endregion 行10

                    rowIndex++;
                    cellIndex = 1;
                    #region 行11

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "类别";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += cell.ColSpan + 1;
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "业务类型";
                    row.Cells.Add(cell);
                    wordDataTable.Rows.Add(row);
                    cellIndex += 1;

                    row = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行11

                    rowIndex++;
                    cellIndex = 1;
                    #region 行12

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "业务范围";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += cell.ColSpan + 1;
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "资质/资格证书信息";
                    row.Cells.Add(cell);
                    wordDataTable.Rows.Add(row);
                    cellIndex += 1;

                    row = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行12

                    rowIndex++;
                    cellIndex = 1;
                    #region 行13

                    // Row 13 pairs 证书类型 and 有效期 labels with empty value cells.
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "证书类型";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    cellIndex += cell.ColSpan + 1;
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "有效期";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行13
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行14

                    // Row 14 is the 等级 label with one empty cell spanning five columns.
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "等级";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 5;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行14
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行15

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "发证机关";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 5;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // Row 15 pre-fills the wide cell with a fixed label followed by three line
                    // breaks.
                    cell.OriginalValue = "证书编号(统一社会信用代TZ)" + System.Environment.NewLine + "" + System.Environment.NewLine + "" + System.Environment.NewLine + "";
                    row.Cells.Add(cell);
                    #endregion 行15
                    wordDataTable.Rows.Add(row);

                    rowIndex++;
                    row = new Row();
                    cellIndex = 1;
                    #region 行16

                    // Row 16 is an empty label cell beside an empty five-column cell.
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "";
                    row.Cells.Add(cell);
                    cellIndex += 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = cellIndex;
                    cell.ColSpan = 5;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);
                    #endregion 行16
                    wordDataTable.Rows.Add(row);
                    // Each completed layout is added to the result, giving one table per bidder
                    // row without Pid.
                    wordDataTableList.Add(wordDataTable);
                }
            }

            // The caller adds all returned tables to WordTableCache in this order.
            return wordDataTableList;
        }
    }
}
