/*
 * Builds the shared static caches that a Word document editor uses to fill bookmarked fields: text
 * values, checkbox marks, "please fill in" placeholders and generated tables. It also handles
 * clicks on those fields and tables. PrepareWordFieldText and PrepareWordTable clear and refill
 * the StaticObj caches from a BidderFileInfo. FieldClick and TableClick open dialogs or inline
 * editors. They write edited values into the document through IWordEditViewModelService and update
 * the same caches. After a dialog edit that can change many fields, they call PrepareWordFieldText
 * again and refresh the whole document. GetBidderSqrSituation and GetJudgeTable lay out
 * fixed-shape WordDataTable objects cell by cell for PrepareWordTable.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelleno.VmBuss
{
    /// <summary>
    /// Overrides the base Word-edit hooks for one template family. All state it reads and writes
    /// lives in the StaticObj caches and in the BidderFileInfo passed to each call. WindowManager
    /// and MessageBoxService come from the constructor arguments handed to the base class.
    /// </summary>
    public class WordEditVmBuss_Pelleno : WordeEditVmBussBase
    {
        public WordEditVmBuss_Pelleno( IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
        /// <summary>
        /// Rebuilds the field-text and checkbox caches from ProjectInfoList. Each entry is joined
        /// to its ValidateInfo by Id. The value is formatted by type and stored under its Word
        /// field name, or under Code when there is no field name. A fixed set of bidder and
        /// consortium keys is then derived from the "project_name_table" table. Pass ids to refresh
        /// only the listed project entries.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only the value and checkbox caches are cleared here. WordTextFieldEmptyValueCache
            // keeps its entries across calls. Its placeholders are overwritten by key below rather
            // than removed.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            // The caches were cleared above. After a call with ids they therefore hold only the
            // listed entries, plus the fixed bidder keys written after the loop.
            IList<ProjectNumberInfo> prjNumberList;
            if (ids == null)
            {
                prjNumberList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                prjNumberList =prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }
            foreach (var info in prjNumberList)
            {
                // Skips an entry whose Name is already a key in the text cache during this call.
                // Entries are stored under WordFieldName or Code, so a skip happens only when one
                // of those earlier keys equals this Name.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // A project entry with no ValidateInfo of the same Id adds nothing to any
                    // cache.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            var emptyValue = string.Empty;
                            emptyValue = "（请填写" + validateInfo.Name + "）";
                            // Stores the placeholder shown when the field is empty, built from the
                            // validate Name. In each AddOrUpdate in this file, the update lambda
                            // assigns and returns the new value, so an existing entry is replaced
                            // by it.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, emptyValue, (x, y) => y = emptyValue);
                        }

                        if (validateInfo.IsCheckBox == "true" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // A plain checkbox field is cached under "fieldName-value". For
                            // example, field "is_lht" holding "是" gives key "is_lht-是" with value
                            // "是". Here TryAdd keeps the first entry for a duplicate key.
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                        }
                        if (validateInfo.Type == "select" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // The option list is the SelectList entry whose Type equals the
                            // field's CheckBoxType; only the first match is used.
                            var selectInfo = prjFileInfo.SelectList.Where(s => s.Type == validateInfo.CheckBoxType).FirstOrDefault();
                            // With no select list matching CheckBoxType, no option is cached.
                            if (selectInfo != null)
                            foreach (var o in selectInfo.OptionList)
                            {
                                // Each option gets a key "fieldName-optionValue". Only options
                                // selected in info.Value are cached.
                                var fieldN = validateInfo.WordFieldName + "-" + o.Value;
                                //prepare suoxian checkbox
                                if (!string.IsNullOrEmpty(info.Value) && info.Value.Split(',').Contains(( validateInfo.CheckBoxValueMember == "Value") ? o.Value : o.Idx + ""))//value multi
                                {
                                    StaticObj.WordCheckBoxValueCache.TryAdd(fieldN, o.Value);
                                }
                            }
                        }
                        // The raw value is the default. Date, datetime and time types are
                        // re-rendered in the Chinese year/month/day and hour/minute/second formats
                        // only when the text parses as a DateTime; empty or unparseable values
                        // pass through unchanged.
                        var wValue = info.Value;
                        DateTime dt;
                        // The type test lowercases Type, so "Date" and "DATE" behave like "date";
                        // Type must not be null here.
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dt))
                        {
                            wValue = dt.ToString("yyyy年MM月dd日");
                        }
                        else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dt))
                        {
                            wValue = dt.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                        }
                        else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dt))
                        {
                            wValue = dt.ToString("HH时mm分ss秒");
                        }
                        // Fields without a Word bookmark name are stored by Code, falling back to
                        // the project entry Name when Code is null. TryAdd means the first entry
                        // for a key wins within one call.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, wValue); //by code to fetch value
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, wValue);//by bookmark
                        }
                        // A default value wins over the entered value because AddOrUpdate replaces
                        // the entry added just above, under the same key.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            // The key expression here must match the one chosen for TryAdd above,
                            // or the default value would land under a different key.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                        }
                    }
                }
            }
            #region  居然渣html的标准挨个写
            //特殊填充表格的内容区域
            //投标人名称
            var xetong = prjFileInfo.ProjectTableList.FirstOrDefault(p=>p.Code== "project_name_table");
            if (xetong != null)
            {
                ProjectSpecializedRowInfo itemRowRepeat = null;
                if (xetong.TabRows != null && xetong.TabRows.Count > 0)
                {
                    // The main row is the first row whose "is_main" cell holds "true". If none
                    // does, the first row is used. With no rows, itemRowRepeat stays null and
                    // every bidder key below is set to an empty string.
                    itemRowRepeat = xetong.TabRows.FirstOrDefault(x => x.TabRows["is_main"].Value == "true");
                    if (itemRowRepeat == null)
                        itemRowRepeat = xetong.TabRows[0];
                }
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["project_name_text"].Value;
                // These writes run after the loop. They therefore replace any value the loop
                // stored under the same key, such as a field named "bidder_name".
                StaticObj.WordTextFieldValueCache.AddOrUpdate("bidder_name", bidderName, (x, y) => y = bidderName);
                //统一信用代码
                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["project_name_code"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("khh", xyCode, (x, y) => y = xyCode);
                //法定代表人
                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["project_name_charge"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("project_name_charge_name", frdbName, (x, y) => y = frdbName);
                //法定代表人身份证
                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["project_name_charge_code"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("project_name_charge_code", frdbsfz, (x, y) => y = frdbsfz);
                //法定代表人地址
                var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["project_name_addr"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("project_name_addr_name", fdzs, (x, y) => y = fdzs);
                //法定代表人性别
                var fdrxb = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["project_name_charge_sex"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("project_name_charge_sex", fdrxb, (x, y) => y = fdrxb);
                //法定代表人年龄
                var fdrnl = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["project_name_charge_age"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("project_name_charge_age", fdrnl, (x, y) => y = fdrnl);
                //法定代表人职位
                var fdrzw = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["project_name_charge_position"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("project_name_charge_position", fdrzw, (x, y) => y = fdrzw);
                #region 空字段
                // Placeholders for the bidder keys are refreshed on every call whenever the table
                // exists, even when values were found.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("bidder_name", "（请填写投标单位名称）", (x, y) => y = "（请填写投标单位名称）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("khh", "（请填写统一信用代码）", (x, y) => y = "（请填写统一信用代码）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("project_name_charge_name", "（请填写投标单位负责人姓名）", (x, y) => y = "（请填写投标单位负责人姓名）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("project_name_charge_code", "（请填写投标单位负责人身份证件号）", (x, y) => y = "（请填写投标单位负责人身份证件号）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("project_name_addr_name", "（请填写投标单位负责人地址）", (x, y) => y = "（请填写投标单位负责人地址）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("project_name_charge_sex", "（请填写投标单位负责人性别）", (x, y) => y = "（请填写投标单位负责人性别）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("project_name_charge_age", "（请填写投标单位负责人年龄）", (x, y) => y = "（请填写投标单位负责人年龄）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("project_name_charge_position", "（请填写投标人负责人职位）", (x, y) => y = "（请填写投标人负责人职位）");
                #endregion
                if (itemRowRepeat != null)
                {

                    // Four parallel lists hold text for every non-main row. They are full entries
                    // with legal representative and address, shorter entries with representative
                    // only, a variant with member labels, and plain member names with the main
                    // row's name first.
                    var lhtcyxxList = new List<string>();
                    var lhtcyjyxxList = new List<string>();
                    var lhtcyjyxxList2 = new List<string>();
                    var lhtcymcxxxList = new List<string>();
                    lhtcymcxxxList.Add(itemRowRepeat.TabRows["project_name_text"].Value);
                    // Numbering starts at 2 because the main row counts as the first member. The
                    // number is converted by Helper.ToChinese before being placed in front of the
                    // "、" separator.
                    int k = 2;
                    foreach (var xetongchengyuan in xetong.TabRows.Where(x => x != itemRowRepeat))
                    {
                        var num = FileVerification.Common.Helper.ToChinese(k);
                        // For the second row, the entry reads as the number, the member name, a
                        // newline, the representative label and name, then a newline and the
                        // address label and address.
                        string lhtcyxxStr = string.Format("{0}、{1}{2}法定代表人：{3}{2}法定代表人/授权代表地址：{4}", num, xetongchengyuan.TabRows["project_name_text"].Value, Environment.NewLine, xetongchengyuan.TabRows["project_name_charge"].Value, xetongchengyuan.TabRows["project_name_addr"].Value);
                        lhtcyxxList.Add(lhtcyxxStr);
                        var lhtcyjyxxStr = string.Format("{0}、{1}{2}法定代表人：{3}", num, xetongchengyuan.TabRows["project_name_text"].Value, Environment.NewLine, xetongchengyuan.TabRows["project_name_charge"].Value);
                        lhtcyjyxxList.Add(lhtcyjyxxStr);
                        lhtcyjyxxStr = string.Format("{0}、成员名称：{1}{2}成员单位法定代表人：{3}", num, xetongchengyuan.TabRows["project_name_text"].Value, Environment.NewLine, xetongchengyuan.TabRows["project_name_charge"].Value);
                        lhtcyjyxxList2.Add(lhtcyjyxxStr);
                        lhtcymcxxxList.Add(xetongchengyuan.TabRows["project_name_text"].Value);
                        k = k + 1;

                    }
                    // Consortium text is emitted only when the project accepts consortia and some
                    // project entry with WordFieldName "is_lht" has the value "是". Otherwise every
                    // consortium key below is set to an empty string.
                    var isLhtTp = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x=>x.WordFieldName== "is_lht"&&x.Value =="是");
                    var qtrxm = isLhtTp ? itemRowRepeat.TabRows["project_name_text"].Value : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrxm", qtrxm, (x, y) => y = qtrxm);
                    var qtrfrdbName = isLhtTp ? itemRowRepeat.TabRows["project_name_charge"].Value : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrfrdbName", qtrfrdbName, (x, y) => y = qtrfrdbName);
                    var lhtfdzs = isLhtTp ? itemRowRepeat.TabRows["project_name_addr"].Value : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtfdzs", lhtfdzs, (x, y) => y = lhtfdzs);

                    var lhtcyxx = isLhtTp ? string.Join(Environment.NewLine, lhtcyxxList) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyxx", lhtcyxx, (x, y) => y = lhtcyxx);
                    var lhtcyjyxx = isLhtTp ? string.Join(Environment.NewLine, lhtcyjyxxList): "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyjyxx", lhtcyjyxx, (x, y) => y = lhtcyjyxx);
                    var lhtcyjyxx2 = isLhtTp ? string.Join(Environment.NewLine, lhtcyjyxxList2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyjyxx2", lhtcyjyxx2, (x, y) => y = lhtcyjyxx2);
                    // The member-name list uses "、" as separator instead of newlines, so the main
                    // member and the others appear on one line.
                    var lhtcymcxx = isLhtTp ? string.Join("、", lhtcymcxxxList) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcymcxx", lhtcymcxx, (x, y) => y = lhtcymcxx);
                }
                //联合体及主体空字段
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrxm", "（请填写牵头人名称）", (x, y) => y = "（请填写牵头人名称）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfrdbName", "（请填写牵头人负责人姓名）", (x, y) => y = "（请填写牵头人负责人姓名）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtfdzs", "（请填写牵头人地址）", (x, y) => y = "（请填写牵头人地址）");

                var tbrLabel = "投标人";
                // The same format strings as the member entries are used, with "投标人" in place of
                // the number and underscore blanks for each value.
                var emptyTemp = string.Format("{0}、{1}{2}法定代表人：{3}{2}法定代表人/授权代表地址：{4}", tbrLabel, "________", Environment.NewLine, "________", "________");
                // The blank template becomes the actual value only when the key is missing, which
                // happens when no main row exists. When consortium output is off, the key already
                // holds an empty string and keeps it. In both cases the template is stored as the
                // placeholder.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyxx", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyxx", emptyTemp, (x, y) => y = emptyTemp);
                emptyTemp = string.Format("{0}、{1}{2}法定代表人：{3}", tbrLabel, "________", Environment.NewLine, "________");
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx", emptyTemp, (x, y) => y = emptyTemp);
                emptyTemp = string.Format("{0}、成员名称：{1}{2}成员单位法定代表人：{3}", tbrLabel, "________", Environment.NewLine, "________");
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx2", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx2", emptyTemp, (x, y) => y = emptyTemp);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcymcxx", "（请填写联合体成员名称）", (x, y) => y = "（请填写联合体成员名称）");
            }
            #endregion
        }

        /// <summary>
        /// Rebuilds WordTableCache. Tables marked "tbr" or "select_judge_list" are collected for
        /// the bidder-situation layout; the judge list also gets its own table. Every other
        /// validated table is built by GetNormalTable. A null tableIds means a full initial build;
        /// otherwise only the listed tables are rebuilt.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null project leaves an empty table
            // cache.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }
            List<ProjectTable> sqrTables = new List<ProjectTable>();
            if (tableIds == null)//初始化
            {
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    // A project table without a TableValidate of the same Id produces no Word
                    // table at all.
                    var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);
                    if (tableValidate != null)
                    {
                        #region 评委会的设置
                        // Bidder tables are not rendered here; they are collected and rendered
                        // together after the loop.
                        if (tableValidate.WordMark == "tbr")
                        {
                            sqrTables.Add(tb);
                            continue;
                        }
                        else if (tableValidate.WordMark == "select_judge_list")
                        {
                            sqrTables.Add(tb);
                            // The judge list is both collected for the bidder layout and rendered
                            // as its own table, unless GetJudgeTable returns null.
                            var judgeTable = GetJudgeTable(tb, tableValidate, prjFileInfo.ValidateList);
                            if (judgeTable != null)
                            {
                                StaticObj.WordTableCache.Add(judgeTable);
                            }
                            continue;
                        }
                        #endregion
                        var wordTable = GetNormalTable(tb, prjFileInfo);
                        if (wordTable != null)
                        {
                            StaticObj.WordTableCache.Add(wordTable);
                        }
                    }
                }
                if (sqrTables.Count > 0)
                {
                    // Only the collected table whose Name is "tbr" is used by
                    // GetBidderSqrSituation. The mark name "tbr" becomes the bookmark prefix of
                    // each generated table.
                    var result = GetBidderSqrSituation(prjFileInfo, sqrTables, prjFileInfo.ProjectInfoList,"tbr");
                    StaticObj.WordTableCache.AddRange(result);
                }
                // The attachment table is added only in the full build. A partial rebuild leaves
                // it out of the freshly cleared cache.
                var attachTable = GetAttachFileTable(prjFileInfo, "");
                if (attachTable != null)
                {
                    StaticObj.WordTableCache.Add(attachTable);
                }
            }
            else
            {
                // If any one of these five table Ids is requested, all five are rebuilt together.
                // The Union already removes duplicates before Distinct runs.
                var bidderTableIds = new List<string>() { "68fda1e957714b03a83d5f0eda89cbbd", "49fcf17b6a5147cc97137beaf15f266d", "72ec64be91524709b7c40efac47b8b5b", "f03c7b09fec04d8bacb8a46ac0a7b9ff", "a8d198f5382a40df97bacf1ae9c5ecaa" };
                if (tableIds.Any(tableId => bidderTableIds.Contains(tableId)))
                {
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }
                foreach (var tb in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);
                    if (tableValidate != null)
                    {
                        if (tableValidate.WordMark == "tbr")
                        {
                            sqrTables.Add(tb);
                            continue;
                        }
                        else if (tableValidate.WordMark == "select_judge_list")
                        {
                            sqrTables.Add(tb);
                            var judgeTable = GetJudgeTable(tb, tableValidate, prjFileInfo.ValidateList);
                            if (judgeTable != null)
                            {
                                StaticObj.WordTableCache.Add(judgeTable);
                            }
                            continue;
                        }
                        var wordTable = GetNormalTable(tb, prjFileInfo);
                        if (wordTable != null)
                        {
                            StaticObj.WordTableCache.Add(wordTable);
                        }
                    }
                }
                if (sqrTables.Count > 0)
                {
                    var result = GetBidderSqrSituation(prjFileInfo, sqrTables, prjFileInfo.ProjectInfoList, "tbr");
                    StaticObj.WordTableCache.AddRange(result);
                }
            }
        }
        /// <summary>
        /// Handles a click on a Word field. Bidder and consortium fields open the tables dialog.
        /// Other fields are resolved to their ValidateInfo, checked for visibility, links and
        /// editability, then edited in a dialog or an inline editor chosen by validate.Type. The
        /// result is true only for the bidder dialog, a confirmed type-link dialog and the direct
        /// checkbox toggle. Inline editors return false at once and apply changes later in their
        /// callbacks.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText,
          List<string> allFieldRangeText, string currentDocUrl,
          T prjInfoTextVmT,  IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The generic argument is cast to ProjectInfoTextViewModel. The command invocations
            // and the "_ex" lookup below use this cast result.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;
            if (string.IsNullOrEmpty(fieldCode))
            {
                return false;
            }
            // Consortium fields count only when consortia are accepted and the "is_lht" entry is
            // "是". Either kind opens the "tbr" tables dialog on the "project_name_table_widget"
            // widget, with an edit copy from GetEditInfo.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode)
                || (prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(x=>x.WordFieldName== "is_lht"&&x.Value =="是")))
            {
                var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var pInfo = prjFileInfo.GetEditInfo(true);
                vm.Init(pInfo, "tbr", "project_name_table_widget", "", 1);
                WindowManager.ShowDialog(vm);
                return true;
            }
            // The clicked code is converted by FormatHelper.GetSourceFieldCode. The result is
            // matched against both WordFieldName and Code, and the first ValidateInfo that matches
            // either is used.
            var code = FormatHelper.GetSourceFieldCode(fieldCode);
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)//编辑的对象不为空
            {
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                // A field whose IsEnabled is the string "false" cannot be edited from the
                // document.
                if (validate.IsEnabled == "false")//是否启用 false在页面中drag内容隐藏
                {
                    return false;
                }
                // Hidden entries are editable only through a link parent. A hidden entry without
                // LinkID but with an XmlNodePath is refused. A hidden entry with neither passes on
                // to the checks below.
                if ( info != null && info.IsHide)//是否隐藏不可编辑
                {
                    if (!string.IsNullOrEmpty(info.LinkID))//联动需要联动的父类
                    {
                        var infoLink = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        // Warns only when the parent has a value that differs from LinkValue and
                        // neither side contains the other as a ',' or '|' separated part. For
                        // example, parent "A" with LinkValue "B|C" warns, listing "B、C". Parent
                        // "B" with LinkValue "B|C" passes.
                        if (infoLink != null && !string.IsNullOrEmpty(infoLink.Value) && infoLink.Value != validate.LinkValue && !infoLink.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(infoLink.Value))
                        {
                            var linkName = string.Join("、", validate.LinkValue.Split(',', '|').Where(x=>!string.IsNullOrEmpty(x)));
                            MessageBoxService.Warning("请先选择"+infoLink.Name+"为"+ linkName+"后，然后重新修改");
                            return false;
                        }
                    }
                    else if (!string.IsNullOrEmpty(validate.XmlNodePath))
                    {
                        return false;//隐藏属性
                    }

                }

                // Link-based editability is checked for every field that reaches this point,
                // including fields that are not hidden.
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                {
                    return false;
                }
                // A field with TypeLinkId is edited together with its linked entry in one dialog
                // that lists both project entries.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))//同类联动
                {
                    var infoTypeLink = prjFileInfo.ProjectInfoList.Where(x => x.Id == validate.Id || x.Id == validate.TypeLinkId).ToList();
                    var vmp = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                    vmp.Init(validate.Name, new ThreadSafeObservableCollection<ProjectNumberInfo>(infoTypeLink));
                    var rr = WindowManager.ShowDialog(vmp);
                    if (rr == true)
                    {
                        // A confirmed dialog can change several values, so all caches are rebuilt.
                        // The whole document is refreshed only when the current document path
                        // points to a Word file.
                        PrepareWordFieldText(prjFileInfo);
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                StaticObj.WordCheckBoxValueCache,StaticObj.WordTextFieldEmptyValueCache,
                                null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }

                        return true;
                    }
                    return false;
                }
                switch (validate.Type)
                {
                    // A missing project entry ends the click. The dialog edits info.Value
                    // directly, and the document is updated only when the dialog returns true.
                    case "text_dialog":
                    {
                        if (info == null) return false;
                        var textVm = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                        textVm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                        var textRes = WindowManager.ShowDialog(textVm);
                        if (textRes == true)
                        {
                            // An empty value is replaced by the stored placeholder for the field's
                            // WordFieldName. The value is written to the clicked range and cached
                            // under the range name, not under the field name.
                            var wordValue = string.IsNullOrEmpty(info.Value)
                                ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName)
                                : info.Value;
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue,
                                (x, y) => y = wordValue);
                            afterFieldClick();
                        }
                        return false;
                    }
                    case "text":
                    case "text_input":
                    {
                        // The editor callback receives the ValidateInfo and the edited project
                        // entry. Commands run first so that derived values are current before the
                        // document is written.
                        wordEditView.ShowEditElement(FieldEditElementType.TextBox, new Word.WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            var dic = new Dictionary<string, string>();
                            if (!string.IsNullOrEmpty(v.CommandName))
                            {
                                // CommandName may list several methods separated by '|'. Each one
                                // is invoked by name on the text view model with the entry Id and
                                // true, and CommandInfoChanged then adds its affected fields to
                                // dic.
                                foreach (var command in v.CommandName.Split('|'))
                                {
                                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[]
                                    {
                                        info.Id, true
                                    });
                                }
                                CommandInfoChanged(prjFileInfo, v.WordFieldName, dic);
                            }
                            // Whitespace-only input also counts as empty here, unlike the other
                            // editors, which test only for null or empty.
                            var wordValue = string.IsNullOrWhiteSpace(i.Value)
                                ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName)
                                : i.Value;
                            // If the current project has an entry named "<range>_ex", its value is
                            // sent in the same document update as the edited field. Both are
                            // cached.
                            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "_ex");
                            if (exInfo != null)
                            {
                                Helper.AddOrUpdate(dic, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue,
                                    (x, y) => y = wordValue);
                                Helper.AddOrUpdate(dic, exInfo.WordFieldName, exInfo.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value,
                                    (x, y) => y = exInfo.Value);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                            }
                            else
                            {
                                Helper.AddOrUpdate(dic, fieldRangeText, wordValue);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue,
                                    (x, y) => y = wordValue);
                            }
                            afterFieldClick();
                        }));
                        return false;
                    }
                    // The text area writes the value as entered; an empty value is not replaced by
                    // a placeholder.
                    case "textarea":
                    {
                        wordEditView.ShowEditElement(FieldEditElementType.TextArea, new Word.WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value,
                                (x, y) => y = i.Value);
                            afterFieldClick();
                        }));
                        return false;
                    }
                    case "date":
                    case "datetime":
                    {
                        wordEditView.ShowEditElement(FieldEditElementType.DateTime, new Word.WordEditorViewModel(validate, info, null, (v, i) =>
                        {
                            var dicContet = new Dictionary<string, string>();
                            var content = "";
                            // The branch is chosen by info.Value, while the text is formatted from
                            // i.Value through Helper.ToDateTime. Datetime fields keep hours,
                            // minutes and seconds; date fields keep only the day.
                            if (!string.IsNullOrEmpty(info.Value) )
                            {
                                if (v.Type == "datetime")
                                {
                                    content = Helper.ToDateTime(i.Value).ToString("yyyy年MM月dd日 HH时mm分ss秒");
                                }
                                else
                                {
                                    content = Helper.ToDateTime(i.Value).ToString("yyyy年MM月dd日");
                                }
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content,
                                    (x, y) => y = content);
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, content);
                            }
                            else
                            {
                                // An emptied date shows the "please fill in" prompt built from the
                                // field Name. The text cache keeps its previous value for the
                                // range.
                                Helper.AddOrUpdate(dicContet, fieldRangeText, "（请填写" + validate.Name + "）");
                                wordEditView.UpdateWordFieldText(prjFileInfo, dicContet);
                            }
                            afterFieldClick();
                        }));
                        return false;
                    }
                    case "select":
                    {
                        // Selects are edited in the project-info dialog with a single entry, found
                        // by the field's WordFieldName. A confirmed dialog rebuilds all caches and
                        // refreshes the whole document, as in the type-link case.
                        var selInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                        var infoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                        infoList.Add(selInfo);
                        var selVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                        selVm.Init(selInfo.Name, infoList);
                        var selRes = WindowManager.ShowDialog(selVm);
                        if (selRes == true)
                        {
                            PrepareWordFieldText(prjFileInfo);
                            if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                            {
                                wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache,
                                    null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                            }
                        }
                        return false;
                    }
                    default:
                    {
                        if (validate.IsCheckBox == "true")
                        {
                            // A click on the bare field name opens a combo editor. A click on a
                            // "field-option" range toggles marks directly in the branch below.
                            if (!fieldCode.Contains("-"))
                            {
                                var sInfo = prjFileInfo.SelectList.FirstOrDefault(s => s.Type == validate.Type);
                                wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new Word.WordEditorViewModel(validate, info, sInfo, (v, i) =>
                                {
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        foreach (var command in v.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[]
                                            {
                                                i.Id, true
                                            });
                                        }
                                    }

                                    var dic = new Dictionary<string, string>();
                                    var value = i.Value;
                                    var wordValue = string.IsNullOrEmpty(i.Value)//这里的value 指的是word的填充值 勾选的
                                        ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName)
                                        : i.Value;
                                    Helper.AddOrUpdate(dic, fieldRangeText, wordValue);
                                    // Every range that starts with the field name and contains '-'
                                    // gets a check or uncheck mark, depending on whether its
                                    // option suffix equals info.Value. For example, with "pay-A"
                                    // and "pay-B" and value "B", only "pay-B" is checked.
                                    foreach (var o in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                    {
                                        string checkboxValue;
                                        if (o.Split('-')[1] == info.Value)
                                        {
                                            checkboxValue = Constants.WORD_CHECK;
                                        }
                                        else
                                        {
                                            checkboxValue = Constants.WORD_UNCHECK;
                                        }
                                        Helper.AddOrUpdate(dic, o, checkboxValue);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(o, value,
                                                (x, y) => y = checkboxValue);
                                    }
                                    // LinkValueChanged may add linked fields to dic, so it runs
                                    // before the single document update.
                                    LinkValueChanged(prjFileInfo, i.WordFieldName, value, dic);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                                    //更新单行的值
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue,
                                            (x, y) => y = wordValue);
                                    afterFieldClick();
                                }));
                                return false;
                            }
                            else //名称填充
                            {
                                // The clicked code is split on '-' into the field name and the
                                // option suffix. The marks written here go to both the document
                                // and the checkbox cache.
                                var content = string.Empty;
                                var values = fieldCode.Split('-');
                                var toggled = false;
                                var fieldDic = new Dictionary<string, string>();
                                // The "是"/"否" pair behaves as a toggle. Clicking "x-是" while the
                                // value is "否" sets "是" and checks that range. Clicking it again
                                // sets "否" and unchecks it.
                                if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == "是"))
                                {
                                    info.Value = info.Value == "是" ? "否" : "是";
                                    Helper.AddOrUpdate(fieldDic, fieldRangeText.Trim(), info.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        (x, y) => y = info.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    toggled = true;
                                }
                                else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == "否"))
                                {
                                    info.Value = info.Value == "否" ? "是" : "否";
                                    Helper.AddOrUpdate(fieldDic, fieldRangeText.Trim(), info.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        (x, y) => y = info.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    toggled = true;
                                }
                                // For other options the click acts like a radio button that can be
                                // cleared. With value "A", clicking "x-B" sets "B", and clicking
                                // "x-A" clears the value to an empty string.
                                if (values.Length > 1)
                                {
                                    if (!toggled)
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
                                    // The bare range equal to the field name receives the value
                                    // text. Each sibling "field-option" range is checked only when
                                    // its suffix equals the new value. After a toggle, the clicked
                                    // range keeps the mark set above and is not rewritten.
                                    foreach (var o in allFieldRangeText)
                                    {
                                        if (!toggled || o != fieldCode)
                                        {
                                            if (o == fieldCode.Split('-')[0])
                                            {
                                                Helper.AddOrUpdate(fieldDic, o, info.Value);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(o, info.Value, (x, y) => y = info.Value);
                                            }
                                            else if (o.Split('-')[0] == values[0])
                                            {
                                                if (o.Split('-')[1] == info.Value)
                                                {
                                                    content = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = Constants.WORD_UNCHECK;
                                                }
                                                Helper.AddOrUpdate(fieldDic, o, content);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(o, content, (x, y) => y = content);
                                            }
                                        }
                                    }
                                }
                                // Commands run after the value has changed, so they see the new
                                // selection. CommandInfoChanged adds the fields they affect to the
                                // same update.
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    foreach (var command in validate.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[]
                                        {
                                            info.Id, true
                                        });
                                    }
                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, fieldDic);
                                }
                                // The option suffix is passed as the new link value, and the
                                // document receives all collected marks and texts in one update.
                                LinkValueChanged(prjFileInfo, values[0], values[1], fieldDic);
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldDic);
                                return true;
                            }
                        }
                        else
                        {
                            // Non-checkbox fields use a combo editor filled from the SelectList
                            // entry whose Type equals the field Type.
                            var sInfo = prjFileInfo.SelectList.FirstOrDefault(s => s.Type == validate.Type);
                            wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new Word.WordEditorViewModel(validate, info, sInfo, (v, i) =>
                            {
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var command in v.CommandName.Split('|'))
                                    {
                                        // This branch passes the selected value to each command,
                                        // while the other editors pass the entry Id.
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[]
                                        {
                                            i.Value, true
                                        });
                                    }
                                }
                                var wordValue = string.IsNullOrEmpty(i.Value)
                                    ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName)
                                    : i.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue,
                                    (x, y) => y = wordValue);
                                afterFieldClick();
                            }));
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A field with LinkID is editable only when at least one linked entry has a non-empty
        /// value contained in LinkValue. Fields without LinkID are always editable.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // LinkID may name one Id or several separated by '|'. The first condition also
                // matches the whole string.
                var infos = prjFileInfo.ValidateList.Where(v =>  v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList();
                foreach (var validateInfoLink in infos)
                {
                    var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                    // The test is a substring match on the LinkValue text. For example, LinkValue
                    // "A|B" accepts value "B", and also any value that is part of that text, such
                    // as "|".
                    if (info != null && !string.IsNullOrEmpty(info.Value) && validate.LinkValue.Contains(info.Value))
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles a click on a table bookmark. It strips suffixes from the bookmark name, finds
        /// the matching TableValidate and opens the attachment dialog or the tables dialog. After a
        /// confirmed dialog it reloads the edit info. Returns the dialog result, with null treated
        /// as false.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // Names with '#' are cut at the first "__"; names with "___" are cut at the first
            // "___". For example, "tbr__X#1" and "tbr___tail" both become "tbr". These suffixes
            // match generated mark names such as markName__code.
            if (bookMarkName.Contains("#"))
            {
                bookMarkName = bookMarkName.Split(new[] { "__" }, StringSplitOptions.None)[0];
            }
            bookMarkName = bookMarkName.Contains("___") ? bookMarkName.Split(new[] { "___" }, StringSplitOptions.None)[0]//尾巴
               : bookMarkName;
            // The lookup tries WordMark, then BookMark, then Name, and the first match in that
            // order wins.
            var tb = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
            if (tb == null)
            {
                tb = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
            }
            if (tb == null)
            {
                tb = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
            }
            var vmp = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            var pInfo = prjFileInfo.GetEditInfo(true);
            bool? res;
            // The attachment dialog comes from the factory for the project's TemplateFileType and
            // opens even when no TableValidate matched.
            if (bookMarkName == "attach_file_table")//附件上传
            {
                var wfileUpload = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                res = WindowManager.ShowDialog(wfileUpload);
            }
            else if (bookMarkName == "select_judge_list" || bookMarkName == "tbr")
            {
                if (tb == null || tb.IsEnabled == "false")
                {
                    return false;
                }
                // Bidder and judge tables open the tables dialog on the "tbr" group with the
                // table's PId. The trailing 1 and 0 arguments are passed to Init as given.
                vmp.Init(pInfo, "tbr", tb.PId, "", 1);
                res = WindowManager.ShowDialog(vmp);
            }
            else
            {
                if (tb == null || tb.IsEnabled == "false")
                {
                    return false;
                }
                vmp.Init(pInfo, tb.Name, tb.PId, tb.Id, 0);
                res = WindowManager.ShowDialog(vmp);
            }
            if (res == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return res.GetValueOrDefault();
        }

        #region private method

        /// <summary>
        /// Produces one seven-column WordDataTable per bidder row of the input table named "tbr".
        /// If that table has no rows, it produces a single table with empty value cells. Labels are
        /// fixed; value cells are filled from the row by matching ValidateInfo entries whose
        /// WordTableName equals markName. Returns an empty list when no input table is named "tbr".
        /// </summary>
        public List<WordDataTable> GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList,string markName)
        {
            List<WordDataTable> result = new List<WordDataTable>();
            // The table is found by its Name, not by its WordMark.
            var bidderTable = inputTableList.FirstOrDefault(t => t.Name == "tbr");
            if (bidderTable == null)
            {
                return result;
            }
            List<ProjectTable> bidTableList = new List<ProjectTable>();
            // With no rows, a single empty table named after markName keeps the bookmark filled
            // with the blank layout.
            if (bidderTable.TabRows == null || bidderTable.TabRows.Count == 0)
            {
                var bt = new ProjectTable();
                bt.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                bt.Id = bidderTable.Id;
                bt.Bookmark = markName;
                bt.Name = markName;
                bt.TabColumns = bidderTable.TabColumns;
                bidTableList.Add(bt); //add null for default value
            }
            else
            {
                foreach (var bd in bidderTable.TabRows)
                {
                    var bidderInfo = new ProjectTable();
                    bidderInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    bidderInfo.Id = bidderTable.Id;
                    bidderInfo.Bookmark = markName;
                    // Each generated table is named after its "project_name_text" cell value. That
                    // name is later shown in the header caption.
                    bidderInfo.Name = bd.TabRows.FirstOrDefault(t => t.Value.Id == "project_name_text").Value.Value;
                    bidderInfo.TabColumns = bidderTable.TabColumns;
                    bidderInfo.TabRows.Add(bd);
                    bidTableList.Add(bidderInfo);
                }
            }
            // The caption is written only when more than one generated table has an empty Pid.
            var isSingleTable = bidTableList.Count(x => string.IsNullOrEmpty(x.Pid)) > 1;
            foreach (var tablexx in bidTableList.Where(x => x.TabColumns != null && x.TabColumns.Count > 0))
            {
                // Value cells look up fields by NameInWordTable and read dic by the ValidateInfo
                // Id. A cell is filled only when the row has a key equal to that Id.
                var dicFiledList= bidderFile.ValidateList.Where(x => x.WordTableName == markName).ToList();
                Dictionary<string, string> dic = new Dictionary<string, string>();
                if (tablexx != null && tablexx.TabRows != null && tablexx.TabRows.Count > 0 )
                {
                    if (tablexx.TabRows[0].TabRows != null)
                    {
                        foreach (var d in tablexx.TabRows[0].TabRows)
                        {
                            // Only the first row of each generated table is read; each generated
                            // table holds exactly one bidder row.
                            dic.Add(d.Key, d.Value.Value);
                        }
                    }
                }
                // When the row has a "khh" value, the mark name becomes "tbr__<value>". This keeps
                // one bookmark per bidder and matches the "__" suffix that TableClick strips.
                var theme = dicFiledList.FirstOrDefault(v=>v.NameInWordTable== "khh");
                var dataTable = new WordDataTable()
                {
                    CellCount = 7,
                    TableName = markName,
                    MarkName =theme!=null && dic.ContainsKey(theme.Id)? markName +"__"+ dic[theme.Id]: markName,
                    IsDynamicTable = true,
                    NotRelpaceWithExist = true
                };
                //Row 1
                var rowInfo = new Row();
                Cell cell = new Cell();
                var colIndex = 1;
                var rowIndex = 1;
                // Layout and the result entry are produced only for tables with an empty Pid; the
                // others add nothing to the result.
                if (string.IsNullOrEmpty(tablexx.Pid))
                {
                    // The header row has seven cells with widths 180, 100, 100, 100, 130, 80 and
                    // 140, 830 in total. The first cell carries the bold, borderless, centred
                    // caption with a column span of 6.
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 6;
                    cell.Style.Width = 180;
                    if (isSingleTable)
                    {
                        cell.OriginalValue = markName + "（" + tablexx.Name + "）";
                    }
                    cell.Style.IsBlod = true;
                    cell.Style.FontSize = 12;
                    cell.IsDynamicContent = true;
                    cell.Style.HasBorder = false;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex++;
                    //row1第1个单元
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 100; //row1第2个单元
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 100;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 100;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 130;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 80;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 140;
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 2
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "致";
                    cell.Style.Width = 180;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 5;
                    cell.Style.Width = 100;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // The addressee cell spans five columns and takes the row's "bidder_name"
                    // field value when present.
                    var agent_get_consignee = dicFiledList.FirstOrDefault(v => v.NameInWordTable == "bidder_name");
                    if (agent_get_consignee != null && dic.ContainsKey(agent_get_consignee.Id))
                    {
                        cell.OriginalValue = dic[agent_get_consignee.Id];
                        cell.IsDynamicContent = true;
                    }

                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 100;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 100;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 130;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 80;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.Width = 140;
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 3
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "投标人";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 2;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    var agent_get_invest_name = dicFiledList.FirstOrDefault(v => v.NameInWordTable == "投标人");
                    if (agent_get_invest_name != null && dic.ContainsKey(agent_get_invest_name.Id))
                    {
                        cell.OriginalValue = dic[agent_get_invest_name.Id];
                        cell.IsDynamicContent = true;
                    }

                    rowInfo.Cells.Add(cell);
                    // Column numbers skip the span of the previous cell. Here colIndex is 2, the
                    // cell spans 2, and the next label lands at 2 + 2 + 1 = 5, leaving column 6
                    // for the value.
                    colIndex = colIndex + cell.ColSpan + 1;
                    //row3 第2个单元格

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "法定代表人";
                    rowInfo.Cells.Add(cell);
                    colIndex++;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);//row3第3单元格

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 4
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.RowSpan = 1;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "地址";
                    rowInfo.Cells.Add(cell);
                    colIndex++;//row4 第1个单元

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "邮政编码";
                    rowInfo.Cells.Add(cell);
                    colIndex++;//row4 第2个单元


                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex = colIndex + cell.ColSpan + 1;//row4 第3个单元

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "职务";
                    rowInfo.Cells.Add(cell);
                    colIndex++;//第4个单元格
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);//第5个单元格

                    // The second line of this block goes into the same Row object with the next
                    // row index. Its labels land at columns 2 and 5, and its values at 3 and 6.
                    rowIndex++;
                    colIndex = 2;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "网址";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex = colIndex + cell.ColSpan + 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "电话";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 5
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目A";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目B";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    var contactValidate = dicFiledList.FirstOrDefault(v => v.NameInWordTable == "栏目A");
                    if (contactValidate != null && dic.ContainsKey(contactValidate.Id))
                    {
                        cell.OriginalValue = dic[contactValidate.Id];
                        cell.IsDynamicContent = true;
                    }
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目C";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "职务";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 6
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目D";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目B";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目C";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "职务";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 7
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目E";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    // The value at column 2 is followed by a label at 2 + 1 + 1 = 4 that spans
                    // three columns, filling the rest of the row.
                    colIndex = colIndex + cell.ColSpan + 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 3;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目F";
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 8
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "khh";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 5;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    var creditCodeValidate = dicFiledList.FirstOrDefault(v => v.NameInWordTable == "khh");
                    if (creditCodeValidate != null && dic.ContainsKey(creditCodeValidate.Id))
                    {
                        cell.OriginalValue = dic[creditCodeValidate.Id];
                        cell.IsDynamicContent = true;
                    }
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 9
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目G";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex = colIndex + cell.ColSpan + 1;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    // This label spans four rows from this row index. That is why the following
                    // rows jump from column 2 to column 5 and leave column 4 uncovered.
                    cell.RowSpan = 4;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目H";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目I";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 10
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "住所";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex = colIndex + cell.ColSpan + 1;

                    // After the value at column 2, colIndex becomes 4 and then 5, so the next
                    // label sits at column 5 beside the four-row cell.
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目J";
                    rowInfo.Cells.Add(cell);
                    dataTable.Rows.Add(rowInfo);
                    colIndex++;

                    // The trailing value cell at column 6 goes into a fresh Row object. The next
                    // row's label and value cells are then appended to that same Row before it is
                    // added to the table.
                    rowInfo = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    rowIndex++;
                    //Row 11
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目K";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex = colIndex + cell.ColSpan + 1;

                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目L";
                    rowInfo.Cells.Add(cell);
                    dataTable.Rows.Add(rowInfo);
                    colIndex++;

                    rowInfo = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    rowIndex++;
                    //Row 12
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目M";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex = colIndex + cell.ColSpan + 1;

                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目N";
                    rowInfo.Cells.Add(cell);
                    dataTable.Rows.Add(rowInfo);
                    colIndex++;

                    rowInfo = new Row();
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    rowIndex++;
                    //Row 13
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目O";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);
                    colIndex = colIndex + cell.ColSpan + 1;

                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目P";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 1;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 14
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目Q";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 5;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 15
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目R";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 5;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    // The note cell has fixed text of four lines separated by Environment.NewLine
                    // and spans the remaining five columns.
                    cell.OriginalValue = "说明一" + Environment.NewLine + "说明二" + Environment.NewLine + "说明三" + Environment.NewLine + "说明四";
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    //Row 16
                    rowInfo = new Row();
                    colIndex = 1;
                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.OriginalValue = "栏目S";
                    rowInfo.Cells.Add(cell);
                    colIndex++;

                    cell = new Cell();
                    cell.RowIndex = rowIndex;
                    cell.ColIndex = colIndex;
                    cell.ColSpan = 5;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    rowInfo.Cells.Add(cell);

                    dataTable.Rows.Add(rowInfo);
                    rowIndex++;
                    // The finished table is added only within the empty-Pid branch, once per
                    // generated bidder table.
                    result.Add(dataTable);
                }
            }
            return result;
        }
        /// <summary>
        /// Builds the judge-list table. A header row shows five fixed keys as text. Then comes one
        /// row per table row, with the cells whose ValidateInfo Name is one of those keys. The mark
        /// name is the WordMark when set, otherwise the table Name. Returns null only for a null
        /// table.
        /// </summary>
        private WordDataTable GetJudgeTable(ProjectTable t, TableValidate table, IList<ValidateInfo> vdList)
        {
            if (t == null)
            {
                return null;
            }
            WordDataTable wordTable = new WordDataTable();
            wordTable.MarkName = t.Name;
            if (!string.IsNullOrEmpty(table.WordMark))
            {
                wordTable.MarkName = table.WordMark;
            }
            var rowIndex = 1;
            // When the title is to be updated, numbering starts at 2 and row index 1 is left to
            // the existing title row.
            if (table.IsUpdateTableTitle == "true")
            {
                rowIndex = 2;
            }
            wordTable.TableName = t.Name;
            Row rowInfo = new Row();
            Cell cell = new Cell();
            var colIndex = 1;
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // The keys double as header text and as the set of validate Names that become data
            // cells. Keys and values are equal, so the value check below is the same as a key
            // check.
            dic.Add("name_text", "name_text");
            dic.Add("bidder_name", "bidder_name");
            dic.Add("khh", "khh");
            dic.Add("project_name_charge_name", "project_name_charge_name");
            dic.Add("sfrdk_bool", "sfrdk_bool");
            // There is one width per header cell, in key order. This array must grow with dic,
            // because k indexes it once per key.
            float[] validateWidth = { 100, 400, 300, 200, 200 };
            int k = 0;
            foreach (var v in dic)
            {
                cell = new Cell();
                cell.RowIndex = rowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = v.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = validateWidth[k++];
                rowInfo.Cells.Add(cell);
                colIndex++;
            }
            // After five header cells colIndex is 6, so CellCount is 5.
            wordTable.CellCount = colIndex - 1;
            wordTable.Rows.Add(rowInfo);
            rowIndex++;

            if (t.TabRows != null && t.TabRows.Count > 0)
            {
                foreach (var item in t.TabRows)
                {
                    colIndex = 1;
                    rowInfo = new Row();
                    // Cells follow the row's own key order, not the header order. Values without a
                    // matching validate are skipped without leaving a gap, so a row with fewer
                    // matches has fewer cells.
                    foreach (var row in item.TabRows.Values)
                    {
                        var validate = vdList.FirstOrDefault(v => v.Id == row.Id);
                        if (validate != null && dic.ContainsValue(validate.Name))//名称相同
                        {
                            cell = new Cell();
                            cell.RowIndex = rowIndex;
                            cell.ColIndex = colIndex;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            if (validate.TypeInword == "checkbox") //表格里面设置checkbox样式
                            {
                                // Checkbox-typed values become the name of a YesOrNo member.
                                // "true" in any case, or "是", gives 是; anything else, including
                                // null, gives 否.
                                if (row.Value!=null&&(row.Value.ToLower() == "true" || row.Value == "是"))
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
                                DateTime dt;
                                // Dates are rendered as in PrepareWordFieldText. Unparseable or
                                // other values are copied as they are.
                                if (validate.Type.ToLower() == "date" && !string.IsNullOrEmpty(row.Value) && DateTime.TryParse(row.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString("yyyy年MM月dd日");
                                }
                                else if (validate.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(row.Value) && DateTime.TryParse(row.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                                }
                                else if (validate.Type.ToLower() == "time" && !string.IsNullOrEmpty(row.Value) && DateTime.TryParse(row.Value, out dt))
                                {
                                    cell.OriginalValue = dt.ToString("HH时mm分ss秒");
                                }
                                else
                                {
                                    cell.OriginalValue = row.Value;
                                }
                                // Identity fields are centred and all other text is left-aligned.
                                if (validate.Identity == "true") //标识符
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }
                            rowInfo.Cells.Add(cell);
                            colIndex++;
                        }
                    }
                    wordTable.Rows.Add(rowInfo);
                    rowIndex++;
                }
            }
            return wordTable;
        }

        #endregion

    }
}
