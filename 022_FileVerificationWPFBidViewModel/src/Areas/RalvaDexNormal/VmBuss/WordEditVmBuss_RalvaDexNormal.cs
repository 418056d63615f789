/*
 * Turns a bidder file's project data into the values, placeholders, checkbox states and tables
 * that a Word document editor fills in, and handles clicks on fields and table bookmarks in that
 * document. PrepareWordFieldText rebuilds the shared StaticObj caches of text-field values and
 * checkbox states and updates the placeholder cache; PrepareWordTable rebuilds
 * StaticObj.WordTableCache from the private table builders. FieldClick opens a dialog or an inline
 * editor for the clicked field, then writes the new value both to the document and to the same
 * caches. After some dialogs it calls PrepareWordFieldText again, so it must come before
 * UpdateAllWord reads the caches. Tables are built as rows of cells with 1-based row and column
 * indices and column spans.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    using Caliburn.Micro;
    using Common;
    using FileVerification.Common;
    using EnvironmentUtil.BaseEnv;
    using FileVerification.Business.Interface;
    using Model;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using ViewModelBase;
    using ViewModelBase.Buss;
    using ViewModelBase.Common;
    using ViewModelBase.Interface;

    /// <summary>
    /// Specialises the base word-edit logic for this area; the constructor passes the window
    /// manager and message box service to the base, which exposes them here as WindowManager and
    /// MessageBoxService for the dialogs and warnings.
    /// </summary>
    public class WordEditVmBuss_RalvaDexNormal : WordeEditVmBussBase
    {
        public WordEditVmBuss_RalvaDexNormal(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Rebuilds StaticObj.WordTextFieldValueCache and StaticObj.WordCheckBoxValueCache from the
        /// project info list, then adds the bidder and consortium fields from the table coded
        /// "bidder". When ids is given, only infos with those Ids are processed, but the bidder
        /// block still runs. WordTextFieldEmptyValueCache is not cleared, only updated, so
        /// placeholders from earlier calls stay.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Clearing first means that a value not added again in this pass disappears from both
            // caches. FieldClick depends on this: after a dialog changes values it calls this
            // method and then pushes the whole caches to the document.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            // With ids null the whole list is used through a cast; otherwise the list is filtered
            // by Id membership. An empty ids list selects nothing, so only the bidder block at the
            // end writes values.
            var infoList = ids == null ? (IList<ProjectNumberInfo>)prjFileInfo.ProjectInfoList :
                    prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();

            foreach (var info in infoList)
            {
                // An info is processed only while its Name is not yet a key in the text cache; the
                // key actually written below may be WordFieldName or Code instead.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // Validation metadata is matched by Id. An info with no matching entry adds
                    // nothing at all, neither value, placeholder nor checkbox state.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // The placeholder is the validation Name followed by the suffix 录入.
                            // FieldClick shows it when a field's value is empty. AddOrUpdate lets
                            // the last info with this WordFieldName win.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"{validateInfo.Name}录入", (x, y) => y = $"{validateInfo.Name}录入");
                        }
                        // IsCheckBox must equal Boolean.TrueString exactly ("True"). The key joins
                        // WordFieldName, the table-cell header flag and the value, so each
                        // distinct value gets its own checkbox entry, storing the value itself;
                        // TryAdd keeps the first entry for a key.
                        if (validateInfo.IsCheckBox == Boolean.TrueString && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + Constants.FIELD_TABLECELL_HEADERFLAG + info.Value, info.Value);
                        }
                        // Select fields mark options chosen in a comma-separated value. The option
                        // list is the first SelectList entry whose Type equals CheckBoxType; with
                        // none found, nothing is added because the foreach is the body of the if.
                        if (validateInfo.Type == "select" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            var selectInfo = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType).FirstOrDefault();
                            if (selectInfo != null)
                            foreach (var o in selectInfo.OptionList)
                            {
                                // The key has the same shape as the single-checkbox key above, so
                                // the document's checkbox ranges are named field, header flag,
                                // option value.
                                var wordFieldName = validateInfo.WordFieldName + Constants.FIELD_TABLECELL_HEADERFLAG + o.Value;
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // CheckBoxValueMember "Name" compares option Values; anything
                                    // else compares option Idx as text. Example: value "2,5",
                                    // member not "Name", options with Idx 2 and 3: only the option
                                    // with Idx 2 is added.
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Name" ? o.Value : o.Idx.ToString()))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(wordFieldName, o.Value);
                                    }
                                }
                            }
                        }
                        // The raw value is used unless the type is year, yearmonth or date and the
                        // value parses with DateTime.TryParse. A parsed value is rewritten with
                        // Chinese unit characters, e.g. yearmonth keeps four year digits, 年, two
                        // month digits, 月. An empty or unparsable value is kept as it is.
                        var formatText = info.Value;
                        DateTime dateTemp;
                        // Type is lower-cased here, so these three checks ignore case, unlike the
                        // exact "select" check above. Type must not be null for ToLower.
                        if (validateInfo.Type.ToLower() == "year" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dateTemp))
                            formatText = dateTemp.ToString("yyyy年");
                        else if (validateInfo.Type.ToLower() == "yearmonth" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dateTemp))
                            formatText = dateTemp.ToString("yyyy年MM月");
                        else if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dateTemp))
                            formatText = dateTemp.ToString("yyyy年MM月dd日");
                        // The cache key is WordFieldName when set, otherwise Code, otherwise the
                        // info's Name. The default-value override below uses the same key.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code == null ? info.Name : validateInfo.Code, formatText);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, formatText);
                        }
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            // The default value replaces whatever was formatted above, because it
                            // uses AddOrUpdate rather than TryAdd. The key is the one the value above
                            // was stored under.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) => y = validateInfo.DefaultValue);
                        }

                    }
                }
            }

            // Bidder fields come from the first project table whose Code is "bidder". If there is
            // none, no bidder or consortium keys or placeholders are set.
            var bidderTable = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Code == "bidder");
            if (bidderTable != null)
            {
                ProjectSpecializedRowInfo itemRowRepeat = null;
                if (bidderTable.TabRows != null && bidderTable.TabRows.Count > 0)
                {
                    // The row whose "checkbox" cell equals "True" is the selected bidder; if no
                    // row is marked, the first row is used. With no rows, itemRowRepeat stays
                    // null.
                    itemRowRepeat = bidderTable.TabRows.FirstOrDefault(x => x.TabRows["checkbox"].Value == Boolean.TrueString);
                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = bidderTable.TabRows[0];
                    }
                }
                // Each of the five bidder fields gets the selected row's cell, or an empty string
                // when there is no row. AddOrUpdate overwrites any value the info loop above
                // stored under the same key.
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["name"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrxm", bidderName, (x, y) => y = bidderName);
                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["xy_code"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("qtryhzh", xyCode, (x, y) => y = xyCode);
                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["leader_name"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrfrdbName", frdbName, (x, y) => y = frdbName);
                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["leader_id"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrfrdbsfz", frdbsfz, (x, y) => y = frdbsfz);
                var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["share"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrfdzs", fdzs, (x, y) => y = fdzs);

                // All five bidder fields share one placeholder here. The placeholders for qtrxm
                // and qtrfrdbName are replaced further down by consortium-specific ones.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrxm", "请选择响应人信息", (x, y) => y = "请选择响应人信息");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtryhzh", "请选择响应人信息", (x, y) => y = "请选择响应人信息");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfrdbName", "请选择响应人信息", (x, y) => y = "请选择响应人信息");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfrdbsfz", "请选择响应人信息", (x, y) => y = "请选择响应人信息");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfdzs", "请选择响应人信息", (x, y) => y = "请选择响应人信息");
                // Consortium member texts are built from every row other than the selected one;
                // the selected row is treated as member one.
                if (itemRowRepeat != null)
                {
                    List<string> qtcyxxlist = new List<string>();
                    List<string> qtcyjyxx = new List<string>();
                    List<string> qtcyjyxx2 = new List<string>();
                    // This list starts with the selected row's name so that the joined text lists
                    // it first, followed by the other rows in table order.
                    List<string> qtcymcHaveEmni = new List<string>();
                    qtcymcHaveEmni.Add(itemRowRepeat.TabRows["name"].Value);
                    // Numbering starts at 2 because the selected row is number 1. Example: rows A,
                    // B, C with B selected give A the Chinese numeral for 2 and C the numeral for
                    // 3, and the name list B、A、C.
                    int idx = 2;
                    foreach (var item in bidderTable.TabRows.Where(x => x != itemRowRepeat))
                    {
                        var temp = FileVerification.Common.Helper.ToChinese(idx);
                        // The long form holds number, name, a line break, leader name and share.
                        // The short form drops the share and goes into both qtcyjyxx and
                        // qtcyjyxx2, so those two fields end up with the same text.
                        var chengyuanxx = string.Format("{0}、{1}（组成人员）{2}，{3}，{4}", temp, item.TabRows["name"].Value, Environment.NewLine, item.TabRows["leader_name"].Value, item.TabRows["share"].Value);
                        qtcyxxlist.Add(chengyuanxx);
                        chengyuanxx = string.Format("{0}、{1}（组成人员）{2}，{3}", temp, item.TabRows["name"].Value, Environment.NewLine, item.TabRows["leader_name"].Value);
                        qtcyjyxx.Add(chengyuanxx);
                        qtcyjyxx2.Add(chengyuanxx);
                        qtcymcHaveEmni.Add(item.TabRows["name"].Value);
                        idx++;
                    }
                    // This bidder counts as consortium leader only when the file accepts a
                    // consortium and an info with WordFieldName BIDDER_IS_LEADER has the value 是.
                    // FieldClick uses the same test to open the bidder table dialog.
                    var imLeader = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == Constants.BIDDER_IS_LEADER && x.Value == YesOrNo.是.ToString());
                    // When not leader, qtrxm and qtrfrdbName set above are blanked and every lht
                    // field becomes an empty string. Because an empty string is still a key, the
                    // ContainsKey checks below then leave those fields empty instead of using the
                    // blank layout.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrxm", imLeader ? bidderName : "", (x, y) => y = imLeader ? bidderName : "");
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrfrdbName", imLeader ? frdbName : "", (x, y) => y = imLeader ? frdbName : "");
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtfdzs", imLeader ? fdzs : "", (x, y) => y = imLeader ? fdzs : "");
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyxx", imLeader ? String.Join(Environment.NewLine, qtcyxxlist) : "", (x, y) => y = imLeader ? String.Join(Environment.NewLine, qtcyxxlist) : "");
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyjyxx", imLeader ? String.Join(Environment.NewLine, qtcyjyxx) : "", (x, y) => y = imLeader ? String.Join(Environment.NewLine, qtcyjyxx) : "");
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyjyxx2", imLeader ? String.Join(Environment.NewLine, qtcyjyxx2) : "", (x, y) => y = imLeader ? String.Join(Environment.NewLine, qtcyjyxx2) : "");
                    // Member names are joined with 、, so the field holds a single line.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcymcxx", imLeader ? String.Join("、", qtcymcHaveEmni) : "", (x, y) => y = imLeader ? String.Join("、", qtcymcHaveEmni) : "");
                }
                // These replace the placeholders set above for qtrxm and qtrfrdbName and add one
                // for lhtfdzs. The update lambdas return the new text directly.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrxm", "牵头人（联合体响应）", (x, y) => "牵头人（联合体响应）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfrdbName", "负责人（联合体响应）", (x, y) => "负责人（联合体响应）");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtfdzs", "负责分得股份比例（联合体响应）", (x, y) => "负责分得股份比例（联合体响应）");

                // Four line breaks stand in for each missing part, so the blank layout keeps space
                // where number, name, leader and share would go.
                var textTemp = $"{Environment.NewLine}{Environment.NewLine}{Environment.NewLine}{Environment.NewLine}";
                var emptyTemp = string.Format("{0}、{1}（组成人员）{2}，{3}，{4}", textTemp, textTemp, Environment.NewLine, textTemp, textTemp);
                // The blank layout is used as the value only when no row was selected, since
                // otherwise the leader block above has already set the key. It is always stored as
                // the placeholder.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyxx", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyxx", emptyTemp, (x, y) => y = emptyTemp);

                // The shorter layout without the share part matches the short member text used for
                // lhtcyjyxx and lhtcyjyxx2.
                emptyTemp = string.Format("{0}、{1}（组成人员）{2}，{3}", textTemp, textTemp, Environment.NewLine, textTemp);
                //lhtcyjyxx
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx", emptyTemp, (x, y) => y = emptyTemp);
                //lhtcyjyxx2
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx2", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx2", emptyTemp, (x, y) => y = emptyTemp);

                // lhtcymcxx gets only a placeholder here; its value is set only when a row was
                // selected.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcymcxx", "请选择成员名称（联合体响应）", (x, y) => y = "请选择成员名称（联合体响应）");
            }


        }

        /// <summary>
        /// Rebuilds StaticObj.WordTableCache. With tableIds null every project table is dispatched
        /// by its table metadata and the attachment table is added; otherwise only the requested
        /// tables are rebuilt and the price table is rebuilt at the end.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The cache is cleared before the null check, so a null file leaves it empty.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null) return;
            var sqrSituationList = new List<ProjectTable>();
            var cymdsqrList = new List<ProjectTable>();

            // Tables without a TableValidateList entry are skipped. WordMark is checked before
            // BookMark, so a table with WordMark "fdsqr" or "tzcy" never reaches the bookmark
            // branches.
            if (tableIds == null)
            {
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    var validateInfo = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);
                    if (validateInfo != null)
                    {
                        // Tables marked fdsqr are only collected here; they are laid out together
                        // after the loop.
                        if (validateInfo.WordMark == "fdsqr")
                            sqrSituationList.Add(tb);
                        else if (validateInfo.WordMark == "tzcy")
                        {
                            // A tzcy table is collected for the combined table and also gets its
                            // own table from Add_tzcy.
                            sqrSituationList.Add(tb);
                            var tzcyTable = Add_tzcy(tb, validateInfo, prjFileInfo.ValidateList);
                            if (tzcyTable != null) StaticObj.WordTableCache.Add(tzcyTable);
                        }
                        else if (validateInfo.BookMark == "liaisonList")
                        {
                            cymdsqrList.Add(tb);
                        }
                        else if (validateInfo.BookMark == Constants.BOOKMARK_BIDDERTABLE_PRICE)
                        {
                            // The price table is built from the whole file rather than from tb,
                            // through GetBidPriceTable.
                            var sbjjTable = GetBidPriceTable(prjFileInfo);
                            StaticObj.WordTableCache.Add(sbjjTable);
                        }
                        else
                        {
                            var wordTable = GetNormalTable(tb, prjFileInfo);
                            if (wordTable != null) StaticObj.WordTableCache.Add(wordTable);
                        }
                    }
                }
                // The combined table is built once after the loop from all collected tables and is
                // always named "fdsqr".
                if (sqrSituationList.Count > 0)
                {
                    var table = GetBidderSqrSituation(prjFileInfo, sqrSituationList, prjFileInfo.ProjectInfoList, "fdsqr");
                    StaticObj.WordTableCache.Add(table);
                }
                if (cymdsqrList.Count > 0)
                {
                    // Tables with BookMark "liaisonList" are laid out together by
                    // GetBidderCymdSituation under that mark name.
                    var table = GetBidderCymdSituation(prjFileInfo, cymdsqrList, "liaisonList");
                    StaticObj.WordTableCache.Add(table);
                }
                // The attachment table is added after all others, and only when GetAttachFileTable
                // returns a table.
                var attachFileTable = GetAttachFileTable(prjFileInfo, "");
                if (attachFileTable != null) StaticObj.WordTableCache.Add(attachFileTable);
            }
            else
            {
                // Asking for any one of these bidder tables rebuilds all five. Example: tableIds
                // holding only BOOKMARK_BIDDERTABLE_BASEINFO becomes that id plus the other four.
                // The check compares table Ids with these bookmark constants.
                List<string> bidderTableIds = new List<string>()
                {
                    Constants.BOOKMARK_BIDDERTABLE_BASEINFO,
                    Constants.BOOKMARK_BIDDERTABLE_LEADER,
                    Constants.BOOKMARK_BIDDERTABLE_ITEMDIRECTOR,
                    Constants.BOOKMARK_BIDDERTABLE_CONTROLLER,
                    Constants.BOOKMARK_BIDDERTABLE_PRICE,
                };
                if (tableIds.Any(x => bidderTableIds.Contains(x)))
                {
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }
                // This loop has no price-table branch; a requested price table falls to
                // GetNormalTable and is then replaced by the rebuild below. The attachment table
                // is not rebuilt in this mode.
                foreach (var tb in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    var validateInfo = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);
                    if (validateInfo != null)
                    {
                        if (validateInfo.WordMark == "fdsqr")
                            sqrSituationList.Add(tb);
                        else if (validateInfo.WordMark == "tzcy")
                        {
                            sqrSituationList.Add(tb);
                            var tzcyTable = Add_tzcy(tb, validateInfo, prjFileInfo.ValidateList);
                            if (tzcyTable != null) StaticObj.WordTableCache.Add(tzcyTable);
                        }
                        else if (validateInfo.BookMark == "liaisonList")
                        {
                            cymdsqrList.Add(tb);
                        }
                        else
                        {
                            var wordTable = GetNormalTable(tb, prjFileInfo);
                            if (wordTable != null) StaticObj.WordTableCache.Add(wordTable);
                        }
                    }
                }
                if (sqrSituationList.Count > 0)
                {
                    var table = GetBidderSqrSituation(prjFileInfo, sqrSituationList, prjFileInfo.ProjectInfoList, "fdsqr");
                    StaticObj.WordTableCache.Add(table);
                }

                if (cymdsqrList.Count > 0)
                {
                    var table = GetBidderCymdSituation(prjFileInfo, cymdsqrList, "liaisonList");
                    StaticObj.WordTableCache.Add(table);
                }

                // The price table is rebuilt on every partial rebuild. The first cached table with
                // the same MarkName is removed before adding, so the cache ends with a single
                // price table.
                WordDataTable bidPriceTable = GetBidPriceTable(prjFileInfo);
                if (StaticObj.WordTableCache.Exists(x => x.MarkName == bidPriceTable.MarkName))
                {
                    var wordTableObj = StaticObj.WordTableCache.FirstOrDefault(x => x.MarkName == bidPriceTable.MarkName);
                    StaticObj.WordTableCache.Remove(wordTableObj);
                }
                StaticObj.WordTableCache.Add(bidPriceTable);
            }

        }

        /// <summary>
        /// Handles a click on a document field and returns true when the edit was done through a
        /// dialog or a checkbox toggle. Inline editors return false straight away and do their work
        /// later in callbacks that update the document and caches and then call afterFieldClick.
        /// Accepted "select" and "text" dialogs also return false.
        /// </summary>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText, List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT,
            IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The cast gives null when T is not ProjectInfoTextViewModel. The callbacks use the
            // view model to run named commands and, in the ununiform case, to read
            // CurrentProjectInfo.
            var prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;

            if (string.IsNullOrEmpty(fieldCode)) return false;

            // Bidder fields always open the bidder tables dialog. Consortium fields open it only
            // when the file accepts a consortium and this bidder is the leader, the same test
            // PrepareWordFieldText uses.
            if (BaseEnv.BidderInfoFields.Contains(fieldCode) || (prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode)
                && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == Constants.BIDDER_IS_LEADER && x.Value == YesOrNo.是.ToString())))
            {
                // The dialog result is not checked; the method returns true once it closes.
                var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
                var projNameEdit = prjFileInfo.GetEditInfo();
                vm.Init(projNameEdit, "fdsqr", "bidders", "", 0);
                WindowManager.ShowDialog(vm);

                return true;
            }

            // The clicked code is reduced by FormatHelper.GetSourceFieldCode, and the result
            // matches metadata by either WordFieldName or Code. Fields with no metadata fall
            // through to return false.
            string code = FormatHelper.GetSourceFieldCode(fieldCode);

            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);
            if (validate != null)
            {
                // info may be null here; the text case checks it, while other branches pass it on
                // or read it as they are.
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                // IsEnabled must equal Boolean.FalseString exactly ("False") to block the edit.
                if(validate.IsEnabled == Boolean.FalseString)
                {
                    return false;
                }
                // Hidden infos linked to another info may be edited only when the linked value
                // matches LinkValue, either exactly or as one of its ',' or '|' separated parts,
                // in either direction. An empty linked value does not block.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var infoLink = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        if (infoLink != null && !string.IsNullOrEmpty(infoLink.Value) && infoLink.Value != validate.LinkValue && !infoLink.Value.Split(',', '|').Contains(validate.LinkValue) && !validate.LinkValue.Split(',', '|').Contains(infoLink.Value))
                        {
                            // Example: LinkValue "A|B" and linked value "C" match in no direction,
                            // so the warning shows "A,B" and the edit is refused; a linked value
                            // of "A" lets the edit go on.
                            var linkValue = string.Join(",", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                            MessageBoxService.Warning($"此文档已在项目{infoLink.Name}中已关联了“{linkValue}”，您无法再修改此值");
                            return false;
                        }
                    }
                    else
                    {
                        // A hidden info with no link but with an XmlNodePath cannot be edited.
                        if (!string.IsNullOrEmpty(validate.XmlNodePath))
                        {
                            return false;
                        }
                    }
                }
                // The LinkID rule in IsFieldCanEdit applies to every field that passes the
                // hidden-field checks.
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                {
                    return false;
                }

                // Fields with TypeLinkId are edited in a dialog that shows this info together with
                // the info whose Id is TypeLinkId.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    var vmInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(x => x.Id == validate.Id || x.Id == validate.TypeLinkId).ToList());
                    var projInfoVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                    projInfoVm.Init(validate.Name, vmInfoList);
                    bool? dialogResult = WindowManager.ShowDialog(projInfoVm);

                    if (dialogResult == true)
                    {
                        // After an accepted dialog every cached value is rebuilt, because the
                        // linked info may change other fields, and the whole document is updated
                        // when the current file is a Word file.
                        this.PrepareWordFieldText(prjFileInfo);
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {

                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                        return true;
                    }
                    //取消操作
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    switch (validate.Type)
                    {
                        // Plain text needs an existing info. The value is read from info.Value
                        // after the dialog closes; an empty value is shown as the placeholder
                        // looked up by the info's WordFieldName. The cache key is the clicked
                        // range text.
                        case "text":
                            if (info == null) return false;
                            // GetVM is used here, unlike the GetNewVM calls elsewhere; Init is
                            // called before every showing.
                            var vm = ViewModelExtensions.GetVM<WordTextEditViewModel>();
                            vm.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            var dr = WindowManager.ShowDialog(vm);
                            if (dr == true)
                            {
                                var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;

                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                afterFieldClick();
                            }
                            return false;
                        // Radio-style editor. The callback first runs each '|' separated command
                        // on the text view model with the info Id, then calls CommandInfoChanged
                        // with dicValue before adding the field's own value, so any entries that
                        // call puts into dicValue are written to the document together with it.
                        case "ununiform":
                            wordEditView.ShowEditElement(FieldEditElementType.RadioButton, new Word.WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                Dictionary<string, string> dicValue = new Dictionary<string, string>();
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var o in v.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, o, null, null, null, new object[] { info.Id, true });
                                    }
                                    this.CommandInfoChanged(prjFileInfo, v.WordFieldName, dicValue);
                                }
                                // IsNullOrWhiteSpace is used here, so a value of only spaces also
                                // shows the placeholder.
                                var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                // A companion info named after the range text plus "_ex" is
                                // written to the document and cache in the same update as the
                                // clicked field.
                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == fieldRangeText + "_ex");
                                if (exInfo != null)
                                {
                                    dicValue.AddOrUpdate(fieldRangeText, wordValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    dicValue.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
                                }
                                else
                                {
                                    dicValue.AddOrUpdate(fieldRangeText, wordValue);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                }

                                afterFieldClick();
                            }));
                            return false;
                        // Unordered lists write the raw value with no placeholder, so an empty
                        // value leaves the field empty.
                        case "unorderedlist":
                            wordEditView.ShowEditElement(FieldEditElementType.TextBoxEx, new Word.WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);


                                afterFieldClick();
                            }));
                            return false;
                        // Date editor for year and yearmonth. When info.Value is not empty,
                        // i.Value is converted with Helper.ToDateTime and formatted as year or
                        // year plus month; otherwise the name-plus-录入 placeholder is written to
                        // the document but not to the value cache.
                        case "year":
                        case "yearmonth":
                            wordEditView.ShowEditElement(FieldEditElementType.DateEditor, new Word.WordEditorViewModel(validate, info, null, (v, i) =>
                            {
                                Dictionary<string, string> dicValue = new Dictionary<string, string>();
                                var content = "";
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    if (v.Type == "yearmonth")
                                        content = FileVerification.Common.Helper.ToDateTime(i.Value).ToString("yyyy年MM月");
                                    else
                                        content = FileVerification.Common.Helper.ToDateTime(i.Value).ToString("yyyy年");
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, content);
                                }
                                else
                                {
                                    dicValue.AddOrUpdate(fieldRangeText, $"{validate.Name}录入");
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
                                }

                                afterFieldClick();
                            }));
                            return false;
                        case "select":
                            // The info is found by WordFieldName and shown alone in the project
                            // info dialog.
                            var fieldInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                            var fieldInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            fieldInfoList.Add(fieldInfo);
                            var projInfoVm1 = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>();
                            projInfoVm1.Init(fieldInfo.Name, fieldInfoList);
                            var selectDialogResult = WindowManager.ShowDialog(projInfoVm1);

                            // On OK the caches are rebuilt and the document refreshed as in the
                            // TypeLinkId branch; the case then breaks and the method returns
                            // false.
                            if (selectDialogResult == true)
                            {
                                this.PrepareWordFieldText(prjFileInfo);
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                            }
                            break;
                        // Other types depend on IsCheckBox. Checkbox fields clicked by their plain
                        // code open a combo editor; codes containing '-' name one box of a group
                        // and are toggled directly here.
                        default:
                            if (validate.IsCheckBox == Boolean.TrueString)
                            {
                                if (!fieldCode.Contains("-"))
                                {
                                    var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                    wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new Word.WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                                    {
                                        if (!string.IsNullOrEmpty(v.CommandName))
                                        {
                                            foreach (var o in v.CommandName.Split('|'))
                                            {
                                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, o, null, null, null, new object[] { i.Id, true });
                                            }
                                        }
                                        Dictionary<string, string> dicValue = new Dictionary<string, string>();
                                        var value = i.Value;
                                        var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                        dicValue.AddOrUpdate(fieldRangeText, wordValue);
                                        // Every range named like the field with a '-' suffix is
                                        // checked when its suffix equals info.Value. Example:
                                        // field f, value 是: "f-是" is checked and "f-否" unchecked.
                                        foreach (var k in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                        {
                                            var checkboxValue = k.Split('-')[1] == info.Value ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                                            dicValue.AddOrUpdate(k, checkboxValue);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(k, checkboxValue, (x, y) => y = checkboxValue);
                                        }
                                        // LinkValueChanged gets the raw value, not the
                                        // placeholder, and may add entries to dicValue before it
                                        // is written.
                                        this.LinkValueChanged(prjFileInfo, i.WordFieldName, value, dicValue);
                                        wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
                                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                                        afterFieldClick();
                                    }));
                                    return false;
                                }
                                else
                                {
                                    //多选按钮
                                    string content = string.Empty;
                                    // This branch is reached only when fieldCode contains '-', so
                                    // values has at least two parts and values[1] below exists.
                                    string[] values = fieldCode.Split('-');
                                    bool isExecute = false;
                                    Dictionary<string, string> dicCheckboxValue = new Dictionary<string, string>();
                                    //如果点击的是第一个多选框
                                    if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == YesOrNo.是.ToString()))
                                    {
                                        info.Value = info.Value == YesOrNo.是.ToString() ? YesOrNo.否.ToString() : YesOrNo.是.ToString();
                                        dicCheckboxValue.AddOrUpdate(fieldRangeText.Trim(), info.Value == YesOrNo.是.ToString() ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == YesOrNo.是.ToString() ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == YesOrNo.是.ToString() ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        isExecute = true;
                                    }
                                    //如果点击的是第二个多选框
                                    else if (values[0] == validate.WordFieldName && (values.Length == 1 || values[1] == YesOrNo.否.ToString()))
                                    {
                                        info.Value = info.Value == YesOrNo.否.ToString() ? YesOrNo.是.ToString() : YesOrNo.否.ToString();
                                        dicCheckboxValue.AddOrUpdate(fieldRangeText.Trim(), info.Value == YesOrNo.否.ToString() ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == YesOrNo.否.ToString() ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == YesOrNo.否.ToString() ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                        isExecute = true;
                                    }

                                    // Any other suffix works like a radio button that can be
                                    // cleared. Example: value "A" and click "f-B" sets "B";
                                    // clicking "f-B" again sets "".
                                    if (values.Length > 1)
                                    {
                                        if (!isExecute)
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
                                        // The plain field range gets the new value as text, and
                                        // each suffixed range of the same field gets a check or
                                        // uncheck mark. After a 是/否 toggle the clicked box is
                                        // skipped because it was already set above.
                                        foreach (var k in allFieldRangeText)
                                        {
                                            if (isExecute && k == fieldCode) continue;
                                            if (k == fieldCode.Split('-')[0])
                                            {
                                                dicCheckboxValue.AddOrUpdate(k, info.Value);
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate(k, info.Value, (x, y) => y = info.Value);
                                            }
                                            else if (k.Split('-')[0] == values[0])
                                            {
                                                if (k.Split('-')[1] == info.Value)
                                                {
                                                    content = Constants.WORD_CHECK;
                                                }
                                                else
                                                {
                                                    content = Constants.WORD_UNCHECK;
                                                }
                                                dicCheckboxValue.AddOrUpdate(k, content);
                                                StaticObj.WordCheckBoxValueCache.AddOrUpdate(k, content, (x, y) => y = content);
                                            }
                                        }
                                    }

                                    // Commands run with the info Id, and CommandInfoChanged may
                                    // add further ranges to the same update.
                                    if (!string.IsNullOrEmpty(validate.CommandName))
                                    {
                                        foreach (var o in validate.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, o, null, null, null, new object[] { info.Id, true });
                                        }
                                        this.CommandInfoChanged(prjFileInfo, validate.WordFieldName, dicCheckboxValue);
                                    }

                                    this.LinkValueChanged(prjFileInfo, values[0], values[1], dicCheckboxValue);

                                    wordEditView.UpdateWordFieldText(prjFileInfo, dicCheckboxValue);
                                    // Unlike the inline editors, the toggle is finished here, so
                                    // true is returned and afterFieldClick is not called.
                                    return true;
                                }
                            }
                            else
                            {
                                // Non-checkbox select types use the combo editor too, but here the
                                // commands get the selected value rather than the info Id as their
                                // first argument.
                                var selectInfo = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new Word.WordEditorViewModel(validate, info, selectInfo, (v, i) =>
                                {
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        foreach (var o in v.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, o, null, null, null, new object[] { i.Value, true });
                                        }
                                    }
                                    var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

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
        /// A field with a LinkID is editable only when some linked info has a non-empty value that
        /// LinkValue contains as a substring. LinkID may hold one Id or several separated by '|'.
        /// Example: LinkValue "A|B" and linked value "B" gives true. Without LinkID the field is
        /// editable.
        /// </summary>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(v => v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList())
                {
                    var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                    if (linkInfo != null && !string.IsNullOrEmpty(linkInfo.Value) && validate.LinkValue.Contains(linkInfo.Value))
                        return true;
                }
                // No matching linked value, or no linked metadata at all, blocks the edit.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles a click on a table bookmark and returns true when the opened dialog was
        /// accepted, after the editor has reloaded.
        /// </summary>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {

            if (bookMarkName.Contains("__r__"))
            {
                // Row and table suffixes are cut off. Example: "fdsqr_Table_2__r__1" becomes
                // "fdsqr_Table_2" and then "fdsqr".
                bookMarkName = bookMarkName.Split(new[] { "__r__" }, StringSplitOptions.None)[0];
            }

            bookMarkName = bookMarkName.Contains("_Table_") ? bookMarkName.Split(new string[] { "_Table_" }, StringSplitOptions.None)[0] : bookMarkName;

            // Table metadata is looked up by WordMark, then BookMark, then Name, taking the first
            // match.
            var tableEditInfo = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
            if (tableEditInfo == null)
            {
                tableEditInfo = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
            }
            if (tableEditInfo == null)
            {
                tableEditInfo = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
            }

            //单独处理
            var vm = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
            var projNameEdit = prjFileInfo.GetEditInfo();
            bool? dr2;
            switch (bookMarkName)
            {
                case "bidderList":
                    {
                        // The bidder list opens the attachment upload dialog for the template type
                        // and does not need table metadata.
                        AttachmentFileUploadViewModel attachmentFileUploadVM = Buss.VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                        dr2 = WindowManager.ShowDialog(attachmentFileUploadVM);
                        break;
                    }
                // Both marks open the same tables dialog under "fdsqr" with the metadata's PId;
                // missing or disabled metadata returns false.
                case "fdsqr":
                case "tzcy":
                    {
                        if (tableEditInfo == null || tableEditInfo.IsEnabled == Boolean.FalseString)
                        {
                            return false;
                        }
                        vm.Init(projNameEdit, "fdsqr", tableEditInfo.PId, "", 0);
                        dr2 = WindowManager.ShowDialog(vm);
                        break;
                    }
                default:
                    {
                        // Other tables open the tables dialog for their own name, PId and Id,
                        // unless metadata is missing or IsEnabled is "False".
                        if (tableEditInfo == null || tableEditInfo.IsEnabled == Boolean.FalseString)
                        {
                            return false;
                        }
                        vm.Init(projNameEdit, tableEditInfo.Name, tableEditInfo.PId, tableEditInfo.Id, 0);
                        dr2 = WindowManager.ShowDialog(vm);
                        break;
                    }
            }

            // Only an accepted dialog reloads the edit info.
            if (dr2 == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return dr2 == true;
        }

        #region 私有方法

        /// <summary>
        /// Builds a table with a fixed five-column header and one body row per table row. Body
        /// cells are kept only when their validation Name equals one of the header values, and they
        /// appear in the row's own key order, not in header order.
        /// </summary>
        private WordDataTable Add_tzcy(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateInfoList)
        {
            if (tb == null)
            {
                return null;
            }
            WordDataTable wordTable = new WordDataTable();
            wordTable.MarkName = tb.Name;
            // WordMark, when set, replaces the table name as the bookmark name.
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                wordTable.MarkName = tableValidate.WordMark;
            }
            // IsUpdateTableTitle "True" starts the header at row 2, leaving row 1 to the
            // document's own title.
            int startRow = 1;
            if (tableValidate.IsUpdateTableTitle == Boolean.TrueString)
            {
                startRow = 2;
            }

            wordTable.TableName = tb.Name;
            Row row = new Row();

            Cell cell = new Cell();
            int startCol = 1;
            var dicTableTitle = new Dictionary<string, string>
            {
                { "名称", "名称" },
                { "qtrxm", "qtrxm" },
                { "qtryhzh", "qtryhzh" },
                { "qtrfrdbName", "qtrfrdbName" },
                { "描述", "描述" }
            };
            // One width per header title, taken in order through cIndex, so adding a title needs a
            // matching width.
            float[] columnWiths = { 100f, 400f, 300f, 200f, 200f };
            int cIndex = 0;
            foreach (var title in dicTableTitle)
            {
                cell = new Cell();
                cell.RowIndex = startRow;
                cell.ColIndex = startCol;
                cell.OriginalValue = title.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = columnWiths[cIndex++];
                row.Cells.Add(cell);
                startCol++;
            }
            // startCol ends one past the last header column, so CellCount is 5.
            wordTable.CellCount = startCol - 1;
            wordTable.Rows.Add(row);
            startRow++;
            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var item in tb.TabRows)
                {
                    startCol = 1;
                    row = new Row();
                    foreach (KeyValuePair<string, ProjectSpecializedInfo> kv in item.TabRows)
                    {
                        var cellInfo = kv.Value;
                        ValidateInfo validateInfo = validateInfoList.FirstOrDefault(v => v.Id == cellInfo.Id);
                        if (validateInfo != null && dicTableTitle.ContainsValue(validateInfo.Name))
                        {
                            cell = new Cell();
                            cell.RowIndex = startRow;
                            cell.ColIndex = startCol;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // Select cells become 是 when the value is "true" in any case or 是;
                            // null and every other value become 否.
                            if (validateInfo.TypeInword == "select")
                            {
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == YesOrNo.是.ToString()))
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;

                            }
                            else
                            {
                                DateTime dateTemp;
                                if (validateInfo.Type.ToLower() == "year" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateTemp))
                                    cell.OriginalValue = dateTemp.ToString("yyyy年");
                                else if (validateInfo.Type.ToLower() == "yearmonth" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateTemp))
                                    cell.OriginalValue = dateTemp.ToString("yyyy年MM月");
                                else if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateTemp))
                                    cell.OriginalValue = dateTemp.ToString("yyyy年MM月dd日");
                                else
                                    cell.OriginalValue = cellInfo.Value;
                                // Identity "True" aligns the cell left, otherwise it is centred.
                                if (validateInfo.Identity == Boolean.TrueString)
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }
                            row.Cells.Add(cell);
                            startCol++;
                        }
                    }

                    wordTable.Rows.Add(row);
                    startRow++;
                }
            }

            return wordTable;
        }

        /// <summary>
        /// Builds the combined table on a 24-column grid. Each row of the table named "fdsqr"
        /// becomes a group of five tables: the bidder itself plus four child tables whose rows
        /// share its organization code. Groups are then laid out as an info block and child
        /// sections.
        /// </summary>
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            WordDataTable bidderDataTable = new WordDataTable();

            bidderDataTable.CellCount = 24;
            bidderDataTable.MarkName = markName;
            bidderDataTable.TableName = markName;
            Row row = new Row();
            Cell cell = new Cell();
            int startCol = 1;
            int startRow = 1;
            //投标人上表部分
            ProjectTable projTable = inputTableList.FirstOrDefault(x => x.Name == "fdsqr");
            List<ProjectTable> tableList = new List<ProjectTable>();
            // The four child tables are found by Bookmark "fdsqr" and fixed names. A missing one
            // gets no columns and is skipped during layout.
            ProjectTable item1 = inputTableList.FirstOrDefault(x => x.Bookmark == "fdsqr" && x.Name == "法定授权人");
            ProjectTable item2 = inputTableList.FirstOrDefault(x => x.Bookmark == "fdsqr" && x.Name == "项目负责人");
            ProjectTable item3 = inputTableList.FirstOrDefault(x => x.Bookmark == "fdsqr" && x.Name == "项目控制经理");
            ProjectTable item4 = inputTableList.FirstOrDefault(x => x.Bookmark == "fdsqr" && x.Name == "组成人员");
            if (projTable == null)
            {
                return bidderDataTable;
            }
            // With no bidder rows, one empty group is built so that headers and blank rows still
            // appear.
            if (projTable.TabRows == null || projTable.TabRows.Count == 0)
            {
                ProjectTable projEmptyTable = new ProjectTable();
                projEmptyTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                projEmptyTable.Id = projTable.Id;
                projEmptyTable.Bookmark = markName;
                projEmptyTable.Name = markName;
                projEmptyTable.TabColumns = projTable.TabColumns;
                ProjectTable projLaw = new ProjectTable();
                projLaw.Pid = projTable.Id;
                if (item1 != null)
                {
                    projLaw.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    projLaw.TabColumns = item1.TabColumns;
                    projLaw.Name = item1.Name;
                }
                ProjectTable projLeader = new ProjectTable();
                projLeader.Pid = projTable.Id;
                if (item2 != null)
                {
                    projLeader.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    projLeader.TabColumns = item2.TabColumns;
                    projLeader.Name = item2.Name;
                }
                ProjectTable projPm = new ProjectTable();
                projPm.Pid = projTable.Id;
                if (item3 != null)
                {
                    projPm.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    projPm.TabColumns = item3.TabColumns;
                    projPm.Name = item3.Name;
                }
                ProjectTable projMember = new ProjectTable();
                projMember.Pid = projTable.Id;
                if (item4 != null)
                {
                    projMember.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    projMember.TabColumns = item4.TabColumns;
                    projMember.Name = item4.Name;
                }

                tableList.Add(projEmptyTable);
                tableList.Add(projLaw);
                tableList.Add(projLeader);
                tableList.Add(projPm);
                tableList.Add(projMember);
            }
            else
            {
                // One group per bidder row; the group's name is the value of the cell whose Id is
                // "name".
                foreach (var row1 in projTable.TabRows)//循环X行
                {
                    ProjectTable projEmptyTable = new ProjectTable();
                    projEmptyTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    projEmptyTable.Id = projTable.Id;
                    projEmptyTable.Bookmark = markName;
                    projEmptyTable.Name = row1.TabRows.FirstOrDefault(x => x.Value.Id == "name").Value.Value;
                    projEmptyTable.TabColumns = projTable.TabColumns;
                    projEmptyTable.TabRows.Add(row1);
                    ProjectTable projLaw = new ProjectTable();
                    projLaw.Pid = projTable.Id;
                    if (item1 != null)
                    {
                        projLaw.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        projLaw.TabColumns = item1.TabColumns;
                        projLaw.Name = item1.Name;
                    }
                    ProjectTable projLeader = new ProjectTable();
                    projLeader.Pid = projTable.Id;
                    if (item2 != null)
                    {
                        projLeader.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        projLeader.TabColumns = item2.TabColumns;
                        projLeader.Name = item2.Name;
                    }
                    ProjectTable projPm = new ProjectTable();
                    projPm.Pid = projTable.Id;
                    if (item3 != null)
                    {
                        projPm.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        projPm.TabColumns = item3.TabColumns;
                        projPm.Name = item3.Name;
                    }
                    ProjectTable projMember = new ProjectTable();
                    projMember.Pid = projTable.Id;
                    if (item4 != null)
                    {
                        projMember.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        projMember.TabColumns = item4.TabColumns;
                        projMember.Name = item4.Name;
                    }
                    // A child row belongs to this bidder when its organization code cell, the
                    // first cell whose Name is in BaseEnv.ORGANIZATIONCODENAMES, has the same
                    // value as the bidder row's.
                    if (item1 != null && item1.TabRows != null && item1.TabRows.Count > 0)
                    {
                        foreach (var row2 in item1.TabRows)//循环法定代表人及授权代表人Y行
                        {
                            var row2TabRowsValue = row2.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            var row1TabRowsValue = row1.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            if (row2TabRowsValue == row1TabRowsValue)
                                projLaw.TabRows.Add(row2);
                        }
                    }
                    if (item2 != null && item2.TabRows != null && item2.TabRows.Count > 0)
                    {
                        foreach (var row2 in item2.TabRows)//循环项目负责人Y行
                        {
                            var row2TabRowsValue = row2.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            var row1TabRowsValue = row1.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            if (row2TabRowsValue == row1TabRowsValue)
                                projLeader.TabRows.Add(row2);
                        }
                    }
                    if (item3 != null && item3.TabRows != null && item3.TabRows.Count > 0)
                    {
                        foreach (var row2 in item3.TabRows)//循环项目控制经理Y行
                        {
                            var row2TabRowsValue = row2.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            var row1TabRowsValue = row1.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            if (row2TabRowsValue == row1TabRowsValue)
                                projPm.TabRows.Add(row2);
                        }
                    }
                    if (item4 != null && item4.TabRows != null && item4.TabRows.Count > 0)
                    {
                        foreach (var row2 in item4.TabRows)//循环组成人员Y行
                        {
                            var row2TabRowsValue = row2.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            var row1TabRowsValue = row1.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            if (row2TabRowsValue == row1TabRowsValue)
                                projMember.TabRows.Add(row2);
                        }
                    }
                    tableList.Add(projEmptyTable);
                    tableList.Add(projLaw);
                    tableList.Add(projLeader);
                    tableList.Add(projPm);
                    tableList.Add(projMember);
                }
            }
            // The info block layout: row 1 has qtrxm and qtrfrdbName, row 2 qtrfdzs and qtrsfz,
            // row 3 qtryhzh, fzckhhmc and fzckhhzh. Row 4 holds qtrgs only when the qcmc attribute
            // passes SortIdxCompare with "3".
            Dictionary<int, List<string>> dicOrder = new Dictionary<int, List<string>>();
            List<string> list = new List<string>() { "qtrxm", "qtrfrdbName" };
            dicOrder.Add(1, list);

            list = new List<string>() { "qtrfdzs", "qtrsfz" };
            dicOrder.Add(2, list);
            list = new List<string>() { "qtryhzh", "fzckhhmc", "fzckhhzh" };
            dicOrder.Add(3, list);

            var qcmc = bidderFile.XElementConfig.GetXmlAttributeValue("qcmc");
            if (FormatHelper.SortIdxCompare(qcmc, "3", true))
            {
                list = new List<string>() { "qtrgs" };
                dicOrder.Add(4, list);
            }
            // Group tables have no Pid while child tables have one, so more than one group means
            // several bidders. Each group then gets a bold title row spanning 23 columns, markName
            // followed by the group name in full-width brackets.
            var isLongNameTable = tableList.Count(x => string.IsNullOrEmpty(x.Pid)) > 1;
            // Tables without columns are skipped, which drops child tables whose source table was
            // missing.
            foreach (var item in tableList.Where(x => x.TabColumns != null && x.TabColumns.Count > 0))
            {
                startCol = 1;
                row = new Row();
                cell = new Cell();
                if (string.IsNullOrEmpty(item.Pid))
                {
                    if (isLongNameTable)
                    {
                        cell.RowIndex = startRow;
                        cell.ColIndex = startCol;
                        cell.ColSpan = 23;
                        cell.OriginalValue = markName + "（" + item.Name + "）";
                        cell.Style.IsBlod = true;
                        cell.Style.FontSize = 12;
                        cell.Style.HasBorder = false;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                        bidderDataTable.Rows.Add(row);
                        startRow++;
                    }
                    var tableValidateList = bidderFile.ValidateList.Where(v => v.WordTableName == markName);
                    foreach (var order in dicOrder)
                    {
                        row = new Row();
                        startCol = 1;
                        foreach (var name in order.Value)
                        {
                            var validateInfo = tableValidateList.FirstOrDefault(v => v.NameInWordTable == name);
                            // Each field takes two cells, a label (k 0) and a value (k 1).
                            // Example: label at column 1 with span 3 moves startCol to 4 and then
                            // to 5; the value cell sits at column 5.
                            for (int k = 0; k <= 1; k++)
                            {
                                cell = new Cell();
                                cell.RowIndex = startRow;
                                cell.ColIndex = startCol;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (k == 0)
                                {
                                    // The qtrgs label spans 11 columns; other labels span 3.
                                    if (name == "qtrgs")
                                    {
                                        cell.ColSpan = 11;
                                    }
                                    else
                                    {
                                        cell.ColSpan = 3;
                                    }
                                    startCol += cell.ColSpan;
                                    cell.OriginalValue = name;
                                }
                                else
                                {
                                    // The value span comes from the metadata whose NameInWordTable
                                    // is the field name, and the value from the group's first row
                                    // cell keyed by that metadata Id.
                                    cell.ColSpan = FileVerification.Common.Helper.ToInt(validateInfo.ColSpan);
                                    startCol += cell.ColSpan;
                                    if (item.TabRows != null && item.TabRows.Count > 0 && item.TabRows[0].TabRows != null)
                                    {
                                        foreach (var cellInfo in item.TabRows[0].TabRows)
                                        {
                                            if (cellInfo.Key == validateInfo.Id)
                                            {
                                                if (name == "qtrgs")
                                                {
                                                    // qtrgs shows two boxes, 是 and 否, checking whichever
                                                    // equals the value; with no rows both are unchecked.
                                                    cell.OriginalValue = string.Format("{0}是  {1}否",
                                                        cellInfo.Value.Value == YesOrNo.是.ToString() ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                                        cellInfo.Value.Value == YesOrNo.否.ToString() ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                                }
                                                else
                                                {
                                                    cell.OriginalValue = cellInfo.Value.Value;
                                                }
                                                break;
                                            }
                                        }
                                    }
                                    else if (name == "qtrgs")
                                    {
                                        cell.OriginalValue = string.Format("{0}是  {1}否", Constants.WORD_UNCHECK, Constants.WORD_UNCHECK);
                                    }
                                }
                                row.Cells.Add(cell);
                                startCol++;
                            }
                        }
                        bidderDataTable.Rows.Add(row);
                        startRow++;
                    }
                }
                else
                {
                    // Child sections start with a bold 23-column title row holding the child table
                    // name.
                    cell.ColIndex = startCol;
                    cell.ColSpan = 23;
                    cell.RowIndex = startRow;
                    cell.OriginalValue = item.Name;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    cell.Style.FontSize = 12f;
                    cell.Style.IsBlod = true;
                    row.Cells.Add(cell);
                    bidderDataTable.Rows.Add(row);
                    startRow++;

                    row = new Row();

                    List<Cell> colCellList = new List<Cell>();
                    // Header cells follow TabColumns sorted by Idx parsed as an integer, skipping
                    // columns whose metadata is missing or marked IsShowInWordTable "False".
                    List<ProjectSpecializedInfo> tabCols = item.TabColumns.OrderBy(x => FileVerification.Common.Helper.ToInt(x.Idx)).ToList();
                    foreach (var column in tabCols)
                    {
                        var validateInfo = bidderFile.ValidateList.FirstOrDefault(v => v.Id == column.Id);
                        if (validateInfo != null && validateInfo.IsShowInWordTable != Boolean.FalseString)
                        {
                            cell = new Cell();
                            cell.RowIndex = startRow;
                            cell.ColIndex = startCol;
                            cell.OriginalValue = column.Name;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            // A column span moves startCol past the spanned columns before the
                            // usual increment.
                            if (!string.IsNullOrEmpty(validateInfo.ColSpan))
                            {
                                cell.ColSpan = FileVerification.Common.Helper.ToInt(validateInfo.ColSpan);
                                startCol = startCol + cell.ColSpan;
                            }
                            row.Cells.Add(cell);
                            startCol++;
                            colCellList.Add(cell);
                        }
                    }
                    bidderDataTable.Rows.Add(row);
                    startRow++;

                    if (item.TabRows != null && item.TabRows.Count > 0)
                    {
                        foreach (var tabRow in item.TabRows)
                        {
                            startCol = 1;
                            row = new Row();
                            // Data cells are sorted by their column's position in the header list;
                            // cells whose key is not a header column are dropped, and the same
                            // visibility rule keeps them in line with the headers.
                            foreach (var column in tabRow.TabRows.OrderBy(x => tabCols.FindIndex(y => y.Id == x.Key)))
                            {
                                if (tabCols.Any(x => x.Id == column.Key))
                                {
                                    var cellInfo = column.Value;
                                    var validateInfo = bidderFile.ValidateList.FirstOrDefault(v => v.Id == column.Key);
                                    if (validateInfo != null && validateInfo.IsShowInWordTable != Boolean.FalseString)
                                    {
                                        cell = new Cell();
                                        cell.RowIndex = startRow;
                                        cell.ColIndex = startCol;
                                        cell.OriginalValue = cellInfo.Value;
                                        DateTime dateTemp;
                                        if (validateInfo.Type.ToLower() == "year" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateTemp))
                                            cell.OriginalValue = dateTemp.ToString("yyyy年");
                                        else if (validateInfo.Type.ToLower() == "yearmonth" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateTemp))
                                            cell.OriginalValue = dateTemp.ToString("yyyy年MM月");
                                        else if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out dateTemp))
                                            cell.OriginalValue = dateTemp.ToString("yyyy年MM月dd日");
                                        if (!string.IsNullOrEmpty(validateInfo.ColSpan))
                                        {
                                            cell.ColSpan = FileVerification.Common.Helper.ToInt(validateInfo.ColSpan);
                                            startCol = startCol + cell.ColSpan;
                                        }
                                        if (validateInfo.Identity == Boolean.TrueString)
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }
                                        else
                                        {
                                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                        row.Cells.Add(cell);
                                        startCol++;
                                    }
                                }
                            }
                            bidderDataTable.Rows.Add(row);
                            startRow++;
                        }
                    }
                    else
                    {
                        // A child table without rows gets three blank rows that copy the header
                        // cells' column index and span.
                        for (int i = 0; i < 3; i++)
                        {
                            row = new Row();
                            foreach (var cellInfo in colCellList)
                            {
                                cell = new Cell();
                                cell.RowIndex = startRow;
                                cell.ColIndex = cellInfo.ColIndex;
                                cell.ColSpan = cellInfo.ColSpan;
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                            }
                            bidderDataTable.Rows.Add(row);
                            startRow++;
                        }
                    }
                }
            }

            return bidderDataTable;
        }

        /// <summary>
        /// Builds a 10-column contact table with two header rows followed by one row per data row.
        /// tabCols collects the leaf header cells so that blank rows can copy their positions.
        /// </summary>
        public WordDataTable GetBidderCymdSituation(BidderFileInfo prjFile, List<ProjectTable> inputTableList, string markName)
        {
            string tableName = markName;
            string bookMark = markName;
            var bidderDataTable = new WordDataTable();

            bidderDataTable.TableName = tableName;
            bidderDataTable.MarkName = tableName;
            bidderDataTable.CellCount = 10;
            Row rowHead1 = new Row();
            bidderDataTable.Rows.Add(rowHead1);
            Row rowHead2 = new Row();
            bidderDataTable.Rows.Add(rowHead2);
            Cell cell = new Cell();
            List<Cell> tabCols = new List<Cell>();
            int startCol = 1;

            // Header columns 1 to 5 sit in row 1.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "联系人";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200f;
            rowHead1.Cells.Add(cell);
            tabCols.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "职务";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150f;
            rowHead1.Cells.Add(cell);
            tabCols.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "电话";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150f;
            rowHead1.Cells.Add(cell);
            tabCols.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "邮箱";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 200f;
            rowHead1.Cells.Add(cell);
            tabCols.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "公司地址";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140f;
            rowHead1.Cells.Add(cell);
            tabCols.Add(cell);

            // The group header at column 6 spans 3 and does not advance startCol, so the
            // sub-headers in row 2 start at column 6 and take columns 6 to 9; the last header in
            // row 1 takes column 10.
            cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = startCol;
            cell.ColSpan = 3;
            cell.OriginalValue = "国际电话通讯号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 140f;
            rowHead1.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "国家代码";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100f;
            rowHead2.Cells.Add(cell);
            tabCols.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "地区代码";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100f;
            rowHead2.Cells.Add(cell);
            tabCols.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "传真号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 150f;
            rowHead2.Cells.Add(cell);
            tabCols.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "分机号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 100f;
            rowHead2.Cells.Add(cell);
            tabCols.Add(cell);

            cell = new Cell();
            cell.RowIndex = 1;
            cell.RowSpan = 1;
            cell.ColIndex = startCol++;
            cell.OriginalValue = "手机号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            cell.Style.Width = 120f;
            rowHead1.Cells.Add(cell);
            tabCols.Add(cell);

            // The data table is the one whose Bookmark equals markName. If it or its rows are
            // missing, only the two header rows are returned.
            ProjectTable projTable = inputTableList.FirstOrDefault(x => x.Bookmark == bookMark);
            if (projTable == null || projTable.TabRows == null)
            {
                return bidderDataTable;
            }
            // Data rows start at row 3, below the two header rows.
            int startIdx = 3;
            if (projTable.TabRows != null && projTable.TabRows.Count > 0)
            {
                foreach (var item in projTable.TabRows)
                {
                    startCol = 1;
                    var row = new Row();

                    // Cells follow the data row's own key order and skip missing or hidden
                    // metadata, so the data is not reordered to match the headers.
                    foreach (var cellInfo in item.TabRows)
                    {
                        var validateInfo = prjFile.ValidateList.FirstOrDefault(t => t.Id == cellInfo.Value.Id);
                        if (validateInfo != null && validateInfo.IsShowInWordTable != Boolean.FalseString)
                        {
                            cell = new Cell();
                            cell.RowIndex = startIdx;
                            cell.ColIndex = startCol;
                            if (validateInfo.TypeInword == "select")
                            {
                                // Select cells become 是 when the value matches the checks against
                                // Boolean.TrueString or 是, and 否 otherwise, including null.
                                if (cellInfo.Value.Value != null && (cellInfo.Value.Value.ToLower() == Boolean.TrueString || cellInfo.Value.Value == YesOrNo.是.ToString()))
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else
                            {
                                DateTime dateTemp;
                                if (validateInfo.Type.ToLower() == "year" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out dateTemp))
                                    cell.OriginalValue = dateTemp.ToString("yyyy年");
                                else if (validateInfo.Type.ToLower() == "yearmonth" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out dateTemp))
                                    cell.OriginalValue = dateTemp.ToString("yyyy年MM月");
                                else if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out dateTemp))
                                    cell.OriginalValue = dateTemp.ToString("yyyy年MM月dd日");
                                else
                                    cell.OriginalValue = cellInfo.Value.Value;
                            }
                            if (validateInfo.Identity == Boolean.TrueString)
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }

                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            row.Cells.Add(cell);
                            startCol++;
                        }


                    }
                    bidderDataTable.Rows.Add(row);
                    startIdx++;
                }
            }
            else
            {
                // An empty data table gets three blank rows that copy the leaf headers' column
                // positions.
                for (int r = 0; r < 3; r++)
                {
                    var row = new Row();
                    foreach (var cellInfo in tabCols)
                    {
                        cell = new Cell();
                        cell.RowIndex = startIdx;
                        cell.ColIndex = cellInfo.ColIndex;
                        cell.ColSpan = cellInfo.ColSpan;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    bidderDataTable.Rows.Add(row);
                    startIdx++;
                }
            }

            return bidderDataTable;

        }

        /// <summary>
        /// Builds the three-column price table: a title row with the bidder's name and code, then
        /// one row per price row not marked for change.
        /// </summary>
        public static WordDataTable GetBidPriceTable(BidderFileInfo CurrentProjectInfo)
        {
            var bidderDataTable = new WordDataTable();
            bidderDataTable.CellCount = 3;
            bidderDataTable.MarkName = Constants.BOOKMARK_BIDDERTABLE_PRICE;
            bidderDataTable.TableName = Constants.BOOKMARK_BIDDERTABLE_PRICE;

            Row row = new Row();
            Cell cell = new Cell();
            cell.ColSpan = 1;
            cell.OriginalValue = "投标基本信息";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell);

            cell = new Cell();
            cell.ColIndex = 3;
            // Bidder name and code are the first infos with WordFieldName BIDDER_NAME and
            // BIDDER_CODE; if none exists the text contains nothing in that place.
            var bdname = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constants.BIDDER_NAME).Select(x => x.Value).FirstOrDefault();
            var xybm = CurrentProjectInfo.ProjectInfoList.Where(x => x.WordFieldName == Constants.BIDDER_CODE).Select(x => x.Value).FirstOrDefault();
            cell.OriginalValue = "投标人：" + bdname + "（盖单位电子章）" + Environment.NewLine + "响应编码：" + xybm + "（盖单位电子章）";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            row.Cells.Add(cell);

            bidderDataTable.Rows.Add(row);

            int startRow = 2;
            var specializedTable = CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == Constants.BOOKMARK_BIDDERTABLE_PRICE);
            if (specializedTable != null && specializedTable.TabRows != null && specializedTable.TabRows.Count > 0)
            {
                // Rows whose "row_change" cell equals 是 are left out; rows with null TabRows are
                // kept.
                var tabRow1 = specializedTable.TabRows.Where(x => x.TabRows == null || x.TabRows["row_change"].Value != YesOrNo.是.ToString()).ToList();
                foreach (var item in tabRow1)
                {
                    row = new Row();
                    row.RowIndex = startRow;
                    // Only the first data row gets the check-mark cell, with RowSpan one less than
                    // the row count. Example: four rows give RowSpan 3, and the other rows get an
                    // empty first cell.
                    if (startRow == 2)
                    {
                        cell = new Cell();
                        cell.RowIndex = startRow;
                        cell.RowSpan = tabRow1.Count - 1;
                        cell.OriginalValue = Constants.WORD_CHECK;
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }
                    else
                    {
                        cell = new Cell();
                        cell.RowIndex = startRow;
                        cell.OriginalValue = "";
                        cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(cell);
                    }

                    cell = new Cell();
                    cell.ColIndex = 2;
                    cell.RowIndex = startRow;
                    // Column 2 holds the amount in words and column 3 the numeric amount followed
                    // by the electronic seal note.
                    cell.OriginalValue = item.TabRows["amount_liter"].Value;
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    cell = new Cell();
                    cell.ColIndex = 3;
                    cell.RowIndex = startRow;
                    cell.OriginalValue = item.TabRows["amount_num"].Value + "（盖单位电子章）";
                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    row.Cells.Add(cell);

                    startRow++;
                    bidderDataTable.Rows.Add(row);
                }
            }

            return bidderDataTable;
        }


        #endregion
    }
}
