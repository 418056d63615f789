/*
 * Builds callbacks that write a project-number item's value into the Word document being edited.
 * Each factory captures the ProjectNumberInfo passed to it and returns a closure that takes the
 * field's ValidateInfo and the chosen ProjectNumberInfo. A closure first runs the '|'-separated
 * command names as methods on prjInfoTextVm. It then gathers field-to-text pairs in a local
 * dictionary, writes them to the shared StaticObj caches, sends them to wordEditView and ends with
 * afterFieldClick. The closures read class state such as fieldRangeText, validate, prjFileInfo and
 * wordPath, so that state must describe the current field before a closure runs.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using WB = FileVerification.Common.Entities.Constants;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
    {
        /// <summary>
        /// Text fields. A public-scope field resets its scale checkbox and re-renders the whole
        /// document. Any other field writes its text, plus a linked field when the parent/child map
        /// names one.
        /// </summary>
        Action<ValidateInfo, ProjectNumberInfo> UdpateTextProject(ProjectNumberInfo info)
        {
            Action<ValidateInfo, ProjectNumberInfo> Invoker_PrPText = (v, i) =>
            {
                Dictionary<string, string> dicandClayer = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(v.CommandName))
                {
                    // Each name is invoked through Caliburn.Micro as a method on prjInfoTextVm
                    // with the captured id and true, in order, so "A|B" runs A and then B.
                    var commands = v.CommandName.Split('|');
                    foreach (var item in commands)
                    {
                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                    }
                    // CommandInfoChanged runs only after all commands and adds its own entries to
                    // dicandClayer.
                    CommandInfoChanged(prjFileInfo, v.WordFieldName, dicandClayer);
                }

                #region 公开范围....项标修改时要同步修改公开范围的三个选项结论。
                if (v.WordFieldName == WB.ProjectNumber_PublicScope_WordFieldName || v.WordFieldName == WB.ProjectNumber_PKXMGK_PublicScope_WordFieldName)
                {
                    string prjScaleCode;
                    // The prefix test uses the class field validate, not v. Names that start with
                    // the PKXMGK prefix pick the scale-10 field, and all others pick scale-16.
                    if (validate.WordFieldName.StartsWith(WB.ProjectNumber_PKXMGK_WordFieldName))
                        prjScaleCode = WB.ProjectNumber_ProjectScale_10_WordFieldName;
                    else
                        prjScaleCode = WB.ProjectNumber_ProjectScale_16_WordFieldName;
                    // The scale field's entry is read from the main view model's project list.
                    // Without it, this branch changes nothing.
                    var exInfo = ViewModelExtensions.GetNewVM<MainViewModel>(true).CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjScaleCode);
                    if (exInfo != null)
                    {
                        //组织工程规模选择框文字
                        var prjScaleStr = string.Empty;
                        // The last cache key that contains the scale code wins. With no match,
                        // prjScaleStr stays empty and the removal below finds nothing.
                        foreach (var key in StaticObj.WordCheckBoxValueCache.Keys)
                        {
                            if (key.ToString().Contains(prjScaleCode))
                            {
                                prjScaleStr = key.ToString();
                            }
                        }
                        var value = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                        string val;
                        // A fixed checkbox key and the old scale key are dropped. A key made of
                        // the scale code, "-null" and the current value is then added, so a value
                        // "2" gives code + "-null2". TryAdd leaves an existing key untouched.
                        StaticObj.WordCheckBoxValueCache.TryRemove("37(iii)施工许可证已由建设单位领取", out val);
                        StaticObj.WordCheckBoxValueCache.TryRemove(prjScaleStr, out val);
                        StaticObj.WordCheckBoxValueCache.TryAdd(prjScaleCode + "-null" + exInfo.Value, exInfo.Value);

                        // The update lambda returns the new value, so an existing entry is
                        // overwritten. The whole document is then re-rendered from the caches
                        // instead of being patched field by field.
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, value, (x, y) => y = value);
                        wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                            StaticObj.WordCheckBoxValueCache,
                            StaticObj.WordTextFieldEmptyValueCache, null,
                            StaticObj.DiabledWordFields
                            , StaticObj.SyncCanEditWordFieldDict);
                    }
                }
                #endregion
                else
                {
                    // Blank or whitespace input falls back to the field's entry in the empty-value
                    // cache.
                    string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                    // The predicate looks up the edited field in the parent/child map and matches
                    // the linked field it names.
                    var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == i.WordFieldName.GetValueOrDefault(Env_QuavoVel.ProjectNumberParentAndChildFieldMaps));
                    if (exInfo != null)
                    {
                        // The edited range and its linked field both go into the patch and the
                        // text cache. The linked field keeps its own stored value.
                        Helper.AddOrUpdate(dicandClayer, fieldRangeText, wordValue);
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                        Helper.AddOrUpdate(dicandClayer, exInfo.WordFieldName, exInfo.Value);
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                        wordEditView.UpdateWordFieldText(prjFileInfo, dicandClayer);
                    }
                    else
                    {
                        Helper.AddOrUpdate(dicandClayer, fieldRangeText, wordValue);
                        // When the range being edited differs from the validated field's name,
                        // both receive the same text.
                        if (fieldRangeText != validate.WordFieldName)
                        {
                            Helper.AddOrUpdate(dicandClayer, validate.WordFieldName, wordValue);
                        }
                        wordEditView.UpdateWordFieldText(prjFileInfo, dicandClayer);
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                    }
                }
                //当项标结论发生改变后，如果需要重新加载左侧导航菜单可以执行这一语句。
                if (Env_QuavoVel.TenderNeedReloadEditCodes.Contains(v.WordFieldName))
                    wordEditView.ReloadEditInfo(false);
                // afterFieldClick runs last on every path, once the document has been updated.
                afterFieldClick();
            };
            return Invoker_PrPText;
        }
        /// <summary>
        /// Date fields. The chosen value is written as a year label when the field type is "31", or
        /// as a full year-month-day text otherwise.
        /// </summary>
        Action<ValidateInfo, ProjectNumberInfo> UpdateDateProject(ProjectNumberInfo info)
        {
            Action<ValidateInfo, ProjectNumberInfo> Invoker_PrPDate = (v, i) =>
            {
                Dictionary<string, string> dicandClayer = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(v.CommandName))
                {
                    var commands = v.CommandName.Split('|');
                    foreach (var item in commands)
                    {
                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                    }
                    CommandInfoChanged(prjFileInfo, v.WordFieldName, dicandClayer);
                }
                string content = "";
                // Whether a date is written depends on the captured info's Value, but the text
                // itself is parsed from i.Value by ToDateTime.
                if (!string.IsNullOrEmpty(info.Value))
                {
                    if (v.Type == "31")
                        content = i.Value.ToDateTime().ToString("yyyy年度");
                    else
                        content = i.Value.ToDateTime().ToString("yyyy年MM月dd日");
                    // The formatted text goes to the cache and to the document patch, so later
                    // full re-renders reproduce it.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                    Helper.AddOrUpdate(dicandClayer, fieldRangeText, content);
                    wordEditView.UpdateWordFieldText(prjFileInfo, dicandClayer);
                }
                else
                {
                    // With no value, only the document gets a placeholder built from
                    // validate.Name. The text cache keeps whatever it held before.
                    Helper.AddOrUpdate(dicandClayer, fieldRangeText, "暂无" + validate.Name + "信息");
                    wordEditView.UpdateWordFieldText(prjFileInfo, dicandClayer);
                }
                afterFieldClick();
            };
            return Invoker_PrPDate;
        }
        /// <summary>
        /// Link fields. Besides the text, each checkbox key that belongs to the field is set to
        /// checked or unchecked.
        /// </summary>
        Action<ValidateInfo, ProjectNumberInfo> UpdateLinkProject(ProjectNumberInfo info)
        {
            Action<ValidateInfo, ProjectNumberInfo> Invoker_PrPLink = (v, i) =>
            {
                if (!string.IsNullOrEmpty(v.CommandName))
                {
                    var commands = v.CommandName.Split('|');
                    foreach (var item in commands)
                    {
                        // Commands here receive the chosen item's id i.Id, not the captured one,
                        // and CommandInfoChanged is not called.
                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { i.Id, true });
                    }
                }
                Dictionary<string, string> dicandClayer = new Dictionary<string, string>();
                string linkValue = i.Value;
                // Only null or empty input falls back to the empty-value text here. Whitespace is
                // written as it is.
                string wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                Helper.AddOrUpdate(dicandClayer, fieldRangeText, wordValue);
                // A field's checkbox keys are the entries of allFieldRangeText that start with the
                // field name and contain "-null".
                foreach (var item in allFieldRangeText.Where(x => x.Contains("-null") && x.StartsWith(i.WordFieldName)))
                {
                    string checkboxValue;
                    // The segment after the first hyphen is compared with the captured info's
                    // Value. Only matching keys get the check mark, and all others are unchecked.
                    if (item.Split('-')[1] == info.Value)
                        checkboxValue = WB.WORD_CHECK;
                    else
                        checkboxValue = WB.WORD_UNCHECK;
                    Helper.AddOrUpdate(dicandClayer, item, checkboxValue);
                    // The cache takes the check or uncheck mark, whether or not the key is new.
                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, checkboxValue, (x, y) => y = checkboxValue);
                }
                // LinkValueChanged can add more entries before the patch is sent. The text cache
                // for the range is written after the document.
                LinkValueChanged(prjFileInfo, i.WordFieldName, linkValue, dicandClayer);
                wordEditView.UpdateWordFieldText(prjFileInfo, dicandClayer);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                afterFieldClick();
            };
            return Invoker_PrPLink;
        }
        /// <summary>
        /// General fields. The prepare-text and scale-update fields trigger extra regeneration, and
        /// every field then goes through the common write of its text and linked field.
        /// </summary>
        Action<ValidateInfo, ProjectNumberInfo> UpdateProject(ProjectNumberInfo info)
        {
            Action<ValidateInfo, ProjectNumberInfo> Invoker_PrPText = (v, i) =>
            {
                Dictionary<string, string> dicandClayer = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(v.CommandName))
                {
                    var commands = v.CommandName.Split('|');
                    foreach (var item in commands)
                    {
                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, new object[] { info.Id, true });
                    }
                    CommandInfoChanged(prjFileInfo, v.WordFieldName, dicandClayer);
                }
                if (v.WordFieldName == WB.ProjectNumber_PrepareText_A_WordFieldName
                    || v.WordFieldName == WB.ProjectNumber_PrepareText_B_WordFieldName
                    || v.WordFieldName == WB.ProjectNumber_PrepareText_C_WordFieldName)
                {
                    // PrepareWordFieldText runs first. The file at wordPath is updated only when
                    // it is a Word file, after the single field has been set in the view.
                    PrepareWordFieldText(prjFileInfo, null);
                    if (FileHelper.IsWordFile(wordPath))
                    {
                        string fieldValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                        wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, fieldValue);
                        //更新card上控件选中时对应右侧的文本框数据
                        wordOperate.UpdateAllWord(wordPath, prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                    }
                }
                else if (v.WordFieldName == WB.ProjectNumber_ScaleUpdate_WordFieldName)
                {
                    // The scale-update field re-renders the whole view from the caches. It still
                    // continues to the single-field write below.
                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                        StaticObj.WordCheckBoxValueCache,
                        StaticObj.WordTextFieldEmptyValueCache, null,
                        StaticObj.DiabledWordFields
                        , StaticObj.SyncCanEditWordFieldDict);
                }
                //i.Value是控件选中值，wordValue是控件填入值
                string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                Helper.AddOrUpdate(dicandClayer, fieldRangeText, wordValue);
                // The linked field from the parent/child map is added with its stored value. Here
                // this happens whichever branch ran above.
                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == i.WordFieldName.GetValueOrDefault(Env_QuavoVel.ProjectNumberParentAndChildFieldMaps));
                if (exInfo != null)
                {
                    Helper.AddOrUpdate(dicandClayer, exInfo.WordFieldName, exInfo.Value);
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                }
                // A validated field whose name differs from the edited range is given the same
                // text, as in the text callback.
                if (fieldRangeText != validate.WordFieldName)
                {
                    Helper.AddOrUpdate(dicandClayer, validate.WordFieldName, wordValue);
                }
                // One patch carries all collected entries. The range's cache entry is written
                // afterwards, followed by afterFieldClick.
                wordEditView.UpdateWordFieldText(prjFileInfo, dicandClayer);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                afterFieldClick();
            };
            return Invoker_PrPText;
        }
    }
}
