/*
 * Fills the completion-status fields of a project's Word document from project data and keeps the
 * text and checkbox caches matched to what is written. The datagrid pass checks the
 * start-condition checkbox whose text equals the selected project's ReadyBegin value. It then
 * builds a completed-items summary from the numbered table groups and writes it to matching cells
 * or a fallback field. Each link-state handler runs the pipe-separated commands named on the
 * ValidateInfo, builds a field-to-text dictionary and pushes it to wordEditView. Each handler then
 * updates the caches and finishes with afterFieldClick. All of them read the shared fieldRangeText
 * and prjFileInfo and write the shared caches.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase.Common;
using static FileVerification.WPF.ViewModelBase.Common.StaticObj;
using Caliburn.Micro;
using System.Windows;
using static FileVerification.Common.Entities.Constants;
/// <summary>
/// 完成情况
/// </summary>

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        /// <summary>
        /// Overrides the base step with an empty body, so no column validation info is set up here.
        /// </summary>
        protected override void InitOrDGColumnValidateInfoXml()
        {
            
        }

        protected override void ValidateDatagridTableWordField()
        {
            var statusBarMsg = "";
            #region 开工
            // The selected project is resolved through the IoC container; its BussFile.ReadyBegin
            // value decides which start-condition checkbox is checked.
            var mainOrgManager = Caliburn.Micro.IoC.Get<ProjectManager_MainEditVm_Pelterix>().ProjectFiles_MainEditListVm_vm.SelectedVm;
            if (table.FillType == Table_Fill_Type_RowValue)
            {
                var cells = _allWordCell.Where(x => x.Key.Contains("开工条件完成情况-开工条件"));
                // Each pair is flipped so Key holds the cell's displayed text and Value holds the
                // cell's field key, which becomes the cache key below.
                var datas = cells.Select(x => new KeyValuePair<string, string>(x.Value.Value, x.Key));
                foreach (var item in datas)
                {
                    // Exact string equality, so only a cell whose text matches ReadyBegin
                    // character for character is checked; every other matching cell is unchecked.
                    if (item.Key == mainOrgManager.BussFile.ReadyBegin)
                    {
                        item.Key.WordReplaceKeyValueAppend(WORD_CHECK);
                        // When the field is already cached, the update delegate replaces its value
                        // with the check mark.
                        WordCheckBoxValueCache.AddOrUpdate(item.Value, item.Key, (x, y) => y = WORD_CHECK);
                    }
                    else
                    {
                        item.Key.WordReplaceKeyValueAppend(WORD_UNCHECK);
                        WordCheckBoxValueCache.AddOrUpdate(item.Value, item.Key, (x, y) => y = WORD_UNCHECK);
                    }
                    
                }
            }
            #endregion
            // Collects one summary line per table group found, in group order 1 to 4.
            List<string> tableIds = new List<string>();
            #region 1分部分项 2措施项 3其他项目 4主要参建单位
            // Each of the four loops looks for a table whose name begins with its digit (IndexOf
            // == 0) and breaks on the first hit, so a group adds at most one entry however many
            // tables it has. Example: tables named "1a", "1b" and "3c" give statusBarMsg
            // "1分部分项,3其他项," and two lines.
            foreach (var item in Caliburn.Micro.IoC.Get<ProjectManager_MainEditVm_Pelterix>()
                .ProjectFiles_MainEditListVm_vm.SelectedVm.BussFile.BuildingProjectInfo.ProjectTableList)
            {
                if(item.TableName.IndexOf("1") == 0)
                {
                    statusBarMsg += "1分部分项,";
                    tableIds.Add($"主要任务清单验证..");
                    break;
                }
            }
            foreach (var item in Caliburn.Micro.IoC.Get<ProjectManager_MainEditVm_Pelterix>()
                .ProjectFiles_MainEditListVm_vm.SelectedVm.BussFile.BuildingProjectInfo.ProjectTableList)
            {
                if (item.TableName.IndexOf("2") == 0)
                {
                    statusBarMsg += "2措施项,";
                    tableIds.Add($"施工质量和安全文明施工措施...");
                    break;
                }
            }
            foreach (var item in Caliburn.Micro.IoC.Get<ProjectManager_MainEditVm_Pelterix>()
                .ProjectFiles_MainEditListVm_vm.SelectedVm.BussFile.BuildingProjectInfo.ProjectTableList)
            {
                if (item.TableName.IndexOf("3") == 0)
                {
                    statusBarMsg += "3其他项,";
                    tableIds.Add($"其他项目资料验证..");
                    break;
                }
            }
            foreach (var item in Caliburn.Micro.IoC.Get<ProjectManager_MainEditVm_Pelterix>()
                .ProjectFiles_MainEditListVm_vm.SelectedVm.BussFile.BuildingProjectInfo.ProjectTableList)
            {
                if (item.TableName.IndexOf("4") == 0)
                {
                    statusBarMsg += "4主要参建单位";
                    tableIds.Add($"主要参建单位验证表...");
                    break;
                }
            }
            // Example: with groups 1 and 3 the summary is the group labels, then "已完成：", then the
            // two lines separated by <br/>. With no groups it is just "已完成：<br/>".
            var content = statusBarMsg + "已完成：<br/>" + string.Join("<br/>", tableIds);
            // The summary is cached under the prefixed table-name key whatever the fill type, so
            // it is available even when the row-value branch below is skipped.
            WordTextFieldValueCache.AddOrUpdate($"{Table_Manager_Work_Name_前缀}_3_4_2_Word表格_表格名称", content, (x, y) => y = content);
            #endregion
            if (table.FillType == Table_Fill_Type_RowValue)
            {
                var cells = _allWordCell.Where(x => x.Key.Contains("完成情况-验证完成项"));
                var datas = cells.Select(x => new KeyValuePair<string, string>(x.Value.Value, x.Key));
                foreach(var item in datas)
                {
                    // Every cell whose key contains "完成情况-验证完成项" receives the same summary text.
                    item.Key.WordReplaceKeyValueAppend(content);
                    WordTextFieldValueCache.AddOrUpdate(item.Value, item.Key, (x, y) => y = content);
                }
                // datas is a lazy query, so Count() runs the filter again. When no cell matched,
                // the summary is written through a fixed "（附表1）" entry under the prefixed
                // table-name key instead.
                if (datas.Count() == 0)
                {
                    var ex = new KeyValuePair<string, string>("（附表1）", $"{Table_Manager_Work_Name_前缀}_3_4_2_Word表格_表格名称");
                    ex.Key.WordReplaceKeyValueAppend(content);
                    WordTextFieldValueCache.AddOrUpdate(ex.Value, ex.Key, (x, y) => y = content);
                }
            }
        }

        /// <summary>
        /// Handles date fields. The named commands run first, then the value is formatted as a
        /// date, written to the current field, and for the start field also written to a derived
        /// second field.
        /// </summary>
        protected override void ValidateLinkStateCheckBoxFromProjectInfo(FileVerification.Model.ValidateInfo validate, FileVerification.Model.ProjectNumberInfo info)
        {
            Dictionary<string, string> wordValues = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                var names = validate.CommandName.Split(new char[] { '|' });
                foreach (var item in names)
                {
                    // Each command name is invoked on prjInfoTextVm with the info Id and true as
                    // arguments.
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                }
                // wordValues is still empty here; it is filled only by the date handling below.
                wordEditVm.CommandInfoChanged(prjFileInfo, validate.WordFieldName, wordValues);
            }
            #region 开工|竣工|历时
            
            string content = "";
            if (!string.IsNullOrEmpty(info.Value))
            {
                if (validate.Type == "json-readybegin")
                {
                    // Example: a value that ToDateTime reads as 5 March 2020 becomes 2020年3月5日 for
                    // json-readybegin and 2020/3/5 for any other type.
                    content = info.Value.ToDateTime().ToString("yyyy年M月d日");
                }
                else
                {
                    content = info.Value.ToDateTime().ToString("yyyy/M/d");
                }
                
                WordTextFieldValueCache.AddOrUpdate(
                    fieldRangeText,
                    content,
                    (x, y) => y = content
                    );
                if (fieldRangeText == "完成情况-开工")
                {
                    // The start date also fills "参建单位-营改增前" with the date two years earlier, e.g.
                    // 2020/3/5 gives 2018.3.5.
                    var before = info.Value.ToDateTime().AddYears(-2).ToString("yyyy.M.d");
                    WordTextFieldValueCache.AddOrUpdate(
                        "参建单位-营改增前",
                        before,
                        (x, y) => y = before
                        );
                    wordValues.AddOrUpdate(fieldRangeText, content);
                    wordValues.AddOrUpdate("参建单位-营改增前", before);
                    wordEditView.UpdateWordFieldText(prjFileInfo, wordValues);
                }
                else
                {
                    wordValues.AddOrUpdate(fieldRangeText, content);
                    wordEditView.UpdateWordFieldText(prjFileInfo, wordValues);
                }
            }
            else
            {
                // With no value the field shows a prompt naming validate.Name, and the text cache
                // is left untouched.
                wordValues.AddOrUpdate(fieldRangeText, $"请进入编辑模式选择“{validate.Name}”");
                wordEditView.UpdateWordFieldText(prjFileInfo, wordValues);
            }
            #endregion
            afterFieldClick();
        }


        /// <summary>
        /// Handles radio-linked fields. It writes the chosen value, or the empty-value text when
        /// blank, to the current field and to the validation's own field when the two differ.
        /// </summary>
        protected override void ValidateLinkStateRadioFromProjectInfo(FileVerification.Model.ValidateInfo validate, FileVerification.Model.ProjectNumberInfo info)
        {
            Dictionary<string, string> wordValues = new Dictionary<string, string>();
            #region 关联单位
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                var names = validate.CommandName.Split(new char[] { '|' });
                foreach (var item in names)
                {
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                }
                wordEditVm.CommandInfoChanged(prjFileInfo, validate.WordFieldName, wordValues);
            }
            // A null, empty or whitespace-only value is replaced by the cached empty-value text
            // for that field.
            var wordValue = string.IsNullOrWhiteSpace(info.Value) ?
                                     WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) :
                                     info.Value;
            wordValues.AddOrUpdate(fieldRangeText, wordValue);
            #region 有裙楼或球幕
            // The project info entry with this fixed Id is copied into both the pending values and
            // the text cache whenever it exists.
            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == "35071");
            if (null != exInfo)
            {
                wordValues.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
            }
            #endregion
            // The validation's own field gets the same text only when it is not the current field,
            // which the line above already set.
            if (fieldRangeText != validate.WordFieldName)
            {
                wordValues.AddOrUpdate(validate.WordFieldName, wordValue);
            }
            wordEditView.UpdateWordFieldText(prjFileInfo, wordValues);
            // The text cache is updated after the view, so it holds what was last pushed to the
            // document.
            WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
            afterFieldClick();
            #endregion
        }

        /// <summary>
        /// Handles option fields, where sibling fields named "&lt;field&gt;-&lt;option&gt;" act as
        /// checkboxes for a yes/no style choice.
        /// </summary>
        protected void ValidateLinkStateOptionFromProjectInfo(FileVerification.Model.ValidateInfo validate, FileVerification.Model.ProjectNumberInfo info)
        {
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                var names = validate.CommandName.Split(new char[] { '|' });
                foreach (var item in names)
                {
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                }
            }
            Dictionary<string, string> wordValues = new Dictionary<string, string>();
            var linkValue = info.Value;
            // Unlike the radio handler, this test is IsNullOrEmpty, so a whitespace-only value is
            // kept as the text.
            var wordValue = string.IsNullOrEmpty(info.Value) ?
                                     WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) :
                                     info.Value;
            wordValues.AddOrUpdate(fieldRangeText, wordValue);
            #region 是|否
            // Candidate fields contain a dash and start with the info's field name. The segment
            // after the first dash is compared with the value, e.g. fields "X-是" and "X-否" with
            // value "是" give checked and unchecked.
            foreach (var field in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(info.WordFieldName)))
            {
                string checkboxValue;
                if (field.Split(new char[] { '-' })[1] == info.Value)
                {
                    checkboxValue = WORD_CHECK;
                }
                else
                {
                    checkboxValue = WORD_UNCHECK;
                }
                wordValues.AddOrUpdate(field, checkboxValue);
                WordCheckBoxValueCache.AddOrUpdate(field, checkboxValue, (x, y) => y = checkboxValue);
            }
            #endregion
            // The raw value is passed as the link value, even when empty, rather than the fallback
            // text chosen above.
            wordEditVm.LinkValueChanged(prjFileInfo, info.WordFieldName, linkValue, wordValues);
            wordEditView.UpdateWordFieldText(prjFileInfo, wordValues);
            WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
            afterFieldClick();
        }
    }
}
