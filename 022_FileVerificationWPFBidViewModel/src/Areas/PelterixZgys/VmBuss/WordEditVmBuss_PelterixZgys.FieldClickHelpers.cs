/*
 * Handles clicks on Word text fields by finding the matching project info entry, optionally
 * running commands on the project-info view model, working out the text to show, and writing it to
 * the document through IWordEditViewModelService. Each handler looks the entry up in
 * prjInfoTextVm.CurrentProjectInfo.ProjectInfoList, usually by validate.Id; ProjectFieldClick uses
 * validate.LinkID, and the time and checkbox handlers fall back to a code match. The text is then
 * either a formatted date, the raw value, a per-field placeholder from
 * WordTextFieldEmptyValueCache, a "请选择" prompt, or check/uncheck marks for option ranges named
 * "<field>-<option>". Most written values are also stored in the shared StaticObj caches, keyed by
 * field range text. Commands run only when CommandName is set and DocumentType is 5, and every
 * handler ends by invoking afterFieldClick when one is given.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Microsoft.JScript;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using ValidateInfo = FileVerification.Model.ValidateInfo;
using Action = System.Action;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys.VmBuss
{
    public partial class WordEditVmBuss_PelterixZgys : WordeEditVmBussBase
    {

        #region 编辑word文件的文本域内容【时间】
        public void TimeFieldClick_PelterixZgys(BidderFileInfo prjFileInfo,
                                  List<string> currentWordFieldList,
                                  string fieldRangeText,                          //文本域的内容
                                  IWordEditViewModelService wordEditView, Action afterFieldClick,
                                  List<string> allFieldRangeText,
                                  ValidateInfo validate,
                                  ProjectInfoTextViewModel prjInfoTextVm
            )
        {
            // Looks the entry up by Id first. If nothing matches, it retries with validate.Code
            // after removing "js", matching either WordFieldName or Code. For example, "jsBidDate"
            // becomes "BidDate". Replace removes every "js" in the code, not only a leading one.
            var info = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(v => v.Id == validate.Id).FirstOrDefault();
            if (info == null)
            {
                var code = validate.Code.Replace("js", "");
                info = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(v => v.WordFieldName == code || v.Code == code).FirstOrDefault();
            }
            ///打开word编辑状态
            if ((!string.IsNullOrEmpty(validate.CommandName)) && prjFileInfo.DocumentType == 5)
            {
                // CommandName can hold several command names separated by '|'. Each one runs in
                // order through prjInfoTextVm.Execute with the argument "1".
                var commands = validate.CommandName.Split('|');
                foreach (var command in commands)
                {
                    prjInfoTextVm.Execute(command, "1");
                }

            }
            // Only entries of type "Time" change the field. For any other type the method goes
            // straight to afterFieldClick without writing text.
            if (info.Type == "Time")
            {
                if (!string.IsNullOrEmpty(info.Value))
                {
                    string value;
                    // A validate.Type of "yyyy1" selects the zero-padded date plus 24-hour time.
                    // Any other type gives the zero-padded date only.
                    if (validate.Type == "yyyy1")
                        value = Helper.ToDateTime(info.Value).ToString("yyyy年MM月dd日 HH:mm:ss");
                    else
                        value = Helper.ToDateTime(info.Value).ToString("yyyy年MM月dd日");
                    // The update lambda replaces an existing entry, so the cache always holds the
                    // latest formatted text for this field range.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, value, (x, y) => y = value);

                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, value);
                }
                else
                {
                    // With no value, the field shows "请选择" followed by validate.Name. This goes
                    // through the dictionary overload of UpdateWordFieldText, and the value cache
                    // is left as it was.
                    var un = new Dictionary<string, string>();
                    un.AddOrUpdate(fieldRangeText, $"请选择{validate.Name}");
                    wordEditView.UpdateWordFieldText(prjFileInfo, un);
                }
            }
            afterFieldClick?.Invoke();
        }
        #endregion
        #region 编辑word文件的文本域内容【复选框】
        public void CheckBoxFieldClick_PelterixZgys(BidderFileInfo prjFileInfo,
                                       List<string> currentWordFieldList,
                                       string fieldRangeText,                          //文本域的内容
                                       IWordEditViewModelService wordEditView, Action afterFieldClick,
                                       List<string> allFieldRangeText,
                                       ValidateInfo validate,
                                       ProjectInfoTextViewModel prjInfoTextVm)
        {
            var info = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(v => v.Id == validate.Id).FirstOrDefault();
            if (info == null)
            {
                var code = validate.Code.Replace("js", "");
                info = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(v => v.WordFieldName == code || v.Code == code).FirstOrDefault();
            }

            if (!string.IsNullOrEmpty(validate.CommandName) && prjFileInfo.DocumentType == 5)
            {
                var commands = validate.CommandName.Split('|');
                foreach (var command in commands)
                {
                    // Caliburn.Micro's Action.Invoke calls the named method on prjInfoTextVm with
                    // the entry's Id and true as parameters.
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                }
            }
            var t = new Dictionary<string, string>();
            // wordValue keeps the raw value, which may be empty, for LinkValueChanged. wordValue1
            // swaps an empty value for the field's placeholder so the document has something to
            // show.
            var wordValue = info.Value;
            var wordValue1 = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            t.AddOrUpdate(fieldRangeText, wordValue1);
            // Option ranges are named "<WordFieldName>-<option>". StartsWith also matches longer
            // field names that share the prefix.
            foreach (var kj in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(info.WordFieldName)))
            {
                string checkboxValue = string.Empty;
                // Only the part between the first and second '-' is compared. For example, with
                // ranges "Pay-1" and "Pay-2" and a value of "2", "Pay-2" gets WORD_CHECK and
                // "Pay-1" gets WORD_UNCHECK.
                if (kj.Split('-')[1] == info.Value)
                {
                    checkboxValue = Constants.WORD_CHECK;
                }
                else
                {
                    checkboxValue = Constants.WORD_UNCHECK;
                }
                t.AddOrUpdate(kj, checkboxValue);
                // The cache takes the check or uncheck mark, whether or not the key is new.
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(kj, checkboxValue, (x, y) => y = checkboxValue);
            }
            // LinkValueChanged gets the raw value and the same dictionary t before t is sent to
            // the view, so anything it puts in t goes out in this single update.
            LinkValueChanged(prjFileInfo, info.WordFieldName, wordValue, t);
            wordEditView.UpdateWordFieldText(prjFileInfo, t);
            // The text cache is updated after the view, with the placeholder-substituted value
            // rather than the raw one.
            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue1, (x, y) => y = wordValue1);
            afterFieldClick?.Invoke();
        }
        #endregion
       
        #region 编辑word文件的文本域内容【项目】
        public void ProjectFieldClick_PelterixZgys(BidderFileInfo prjFileInfo,
                                     List<string> currentWordFieldList,
                                     string fieldRangeText,                          //文本域的内容
                                     IWordEditViewModelService wordEditView, Action afterFieldClick,
                                     List<ProjectNumberInfo> allFieldRangeText,
                                        ValidateInfo validate,
                                     ProjectInfoTextViewModel prjInfoTextVm,
                                     Func<PageEditorArgs, string> pageEditorFunc,
                                     string fromControl


          )
        {
            // Unlike the time and checkbox handlers, this one has no code fallback. When no Id
            // matches, it skips commands and field updates and still calls afterFieldClick.
            var info = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(v => v.Id == validate.Id).FirstOrDefault();
            if (info != null && !string.IsNullOrEmpty(validate.CommandName) && prjFileInfo.DocumentType == 5)
            {
                // Here each command gets info.Value and true as parameters, where the other
                // handlers pass info.Id.
                var commands = validate.CommandName.Split('|');
                foreach (var command in commands)
                {
                    //打开word编辑状态
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Value, true });
                }
            }
            if (info != null)
            {
                // An empty value is replaced by the placeholder stored for the entry's
                // WordFieldName in WordTextFieldEmptyValueCache. The view and the text cache then
                // both get that same string.
                var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
            }
            afterFieldClick?.Invoke();
        }
        #endregion
        #region 编辑word文件的文本域内容【满足Link】
        public void ProjectFieldClick(BidderFileInfo prjFileInfo,
                                    List<string> currentWordFieldList,
                                    string fieldRangeText,                          //文本域的内容
                                    IWordEditViewModelService wordEditView, Action afterFieldClick,
                                    List<ProjectNumberInfo> allFieldRangeText,
                                       ValidateInfo validate,
                                    ProjectInfoTextViewModel prjInfoTextVm,
                                    Func<PageEditorArgs, string> pageEditorFunc,
                                    string fromControl
                                                 )
        {
            // The entry comes from validate.LinkID, not validate.Id. The linked entry's value is
            // what fills the clicked field.
            var info = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(p => p.Id == validate.LinkID).FirstOrDefault();
            if (info != null && !string.IsNullOrEmpty(validate.LinkID))
            {
                var t = new Dictionary<string, string>();
                if (info != null && !string.IsNullOrEmpty(validate.CommandName) && prjFileInfo.DocumentType == 5)
                {
                    var commands = validate.CommandName.Split('|');
                    foreach (var command in commands)
                    {
                        //打开word编辑状态
                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                    }
                    // CommandInfoChanged runs only when the commands ran. It gets
                    // validate.WordFieldName and the dictionary t, which then receives the field
                    // values below.
                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, t);
                }
                // IsNullOrWhiteSpace is used here, so a value made only of spaces also falls back
                // to the placeholder. The other handlers use IsNullOrEmpty.
                var wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                // The second entry matches either validate.Id or validate.TypeLinkId, and the
                // first one in list order wins.
                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == validate.Id || x.Id == validate.TypeLinkId);
                if (exInfo != null)
                {
                    // The clicked field and the second entry's own field, keyed by its
                    // WordFieldName, go into one UpdateWordFieldText call. Both are also cached.
                    t.AddOrUpdate(fieldRangeText, wordValue);
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                    t.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                    wordEditView.UpdateWordFieldText(prjFileInfo, t);
                }
                else
                {
                    // Without a second entry, only the clicked field is written and cached.
                    t.AddOrUpdate(fieldRangeText, wordValue);
                    wordEditView.UpdateWordFieldText(prjFileInfo, t);
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                }
            }
            afterFieldClick?.Invoke();
        }
        public void ProjectFieldClick_NoneLink(BidderFileInfo prjFileInfo,
                                   List<string> currentWordFieldList,
                                   string fieldRangeText,                          //文本域的内容
                                   IWordEditViewModelService wordEditView, Action afterFieldClick,
                                   List<ProjectNumberInfo> allFieldRangeText,
                                      ValidateInfo validate,
                                   ProjectInfoTextViewModel prjInfoTextVm,
                                   Func<PageEditorArgs, string> pageEditorFunc,
                                   string fromControl
                                                )
        {
            // This handler runs no commands. It only formats the entry's value as a date.
            var info = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(v => v.Id == validate.Id).FirstOrDefault();
            if (info != null)
            {
                var t = new Dictionary<string, string>();
                if (info != null)
                {
                    string content = "";
                    if (!string.IsNullOrEmpty(info.Value))
                    {
                        // "yyyy年M月d日" gives the date without leading zeros. Any other type adds
                        // the time as HH:mm:ss. TimeFieldClick_PelterixZgys, by contrast, uses
                        // zero-padded MM and dd.
                        if (validate.Type == "yyyy年M月d日")
                        {
                            content = Helper.ToDateTime(info.Value).ToString("yyyy年M月d日");
                        }
                        else
                        {
                            content = Helper.ToDateTime(info.Value).ToString("yyyy年M月d日 HH:mm:ss");
                        }
                        // The formatted text is cached before the view is updated, the same order
                        // TimeFieldClick_PelterixZgys uses.
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                        wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, content);
                    }
                    else
                    {
                        // As in the time handler, an empty value shows the "请选择" prompt and leaves
                        // the text cache untouched.
                        t.AddOrUpdate(fieldRangeText, $"请选择{validate.Name}");
                        wordEditView.UpdateWordFieldText(prjFileInfo, t);
                    }
                }
            }
            afterFieldClick?.Invoke();
        }
        #endregion
        #region 编辑word文件的文本域内容【满足Checkbox】
        public void ProjectFieldClick_Checkbox(BidderFileInfo prjFileInfo,
                                List<string> currentWordFieldList,
                                string fieldRangeText,                          //文本域的内容
                                IWordEditViewModelService wordEditView, Action afterFieldClick,
                                List<ProjectNumberInfo> allFieldRangeText,
                                   ValidateInfo validate,
                                ProjectInfoTextViewModel prjInfoTextVm,
                                Func<PageEditorArgs, string> pageEditorFunc,
                                string fromControl, List<SelectInfo> SelectInfoList
                                             )
        {
            // The entry is found by Id only. A missing entry leaves the document unchanged, but
            // afterFieldClick still runs.
            var info = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.Where(v => v.Id == validate.Id).FirstOrDefault();

            if (info != null)
            {

                if (info != null && !string.IsNullOrEmpty(validate.CommandName) && prjFileInfo.DocumentType == 5)
                {
                    var commands = validate.CommandName.Split('|');
                    foreach (var command in commands)
                    {
                        //打开word编辑状态
                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, command, null, null, null, new object[] { info.Id, true });
                    }
                }

                var t = new Dictionary<string, string>();
                if (info != null)
                {
                    // wordValue is taken before the BOOL_YES substitution below, so the text field
                    // shows the value as it was when clicked.
                    var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                    t.AddOrUpdate(fieldRangeText, wordValue);
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                    // Matches on validate.WordFieldName rather than info.WordFieldName as in
                    // CheckBoxFieldClick_PelterixZgys.
                    var allCheckRanges = allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(validate.WordFieldName));
                    // A value equal to BOOL_YES is overwritten in the shared project info entry
                    // with the Name of the first SelectInfo whose Type equals validate.Type. Later
                    // lookups of this entry then see that name instead of BOOL_YES.
                    if (info.Value == Constants.BOOL_YES)
                        info.Value = SelectInfoList.FirstOrDefault(x => x.Type == validate.Type).Name;
                    foreach (var kj in allCheckRanges)
                    {
                        // The option after the first '-' is compared with the value, which may
                        // have just been replaced. For example, a range "Item-A" is checked only
                        // when the value is "A".
                        var kjValue = kj.Split('-')[1];
                        var name = SelectInfoList.FirstOrDefault(x => x.Type == validate.Type)?.Name;
                        var checkboxValue = string.Empty;
                        if (kjValue == info.Value)
                        {
                            checkboxValue = Constants.WORD_CHECK;
                        }
                        else
                        {
                            checkboxValue = Constants.WORD_UNCHECK;
                        }
                        t.AddOrUpdate(kj, checkboxValue);
                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(kj, info.Value, (x, y) => y = checkboxValue);
                    }
                    // All checkbox marks and the text field go to the view in one dictionary
                    // update.
                    wordEditView.UpdateWordFieldText(prjFileInfo, t);
                    // The text cache gets the same wordValue a second time, after the view update.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                }
            }
            // afterFieldClick runs whether or not an entry was found.
            afterFieldClick?.Invoke();
        }
        #endregion

    }
}
