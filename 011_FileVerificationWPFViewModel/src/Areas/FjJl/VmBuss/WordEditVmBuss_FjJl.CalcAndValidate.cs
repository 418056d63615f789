/*
 * Refreshes an open Word document and the shared StaticObj caches after one project value changes.
 * CalcAndValidate picks a branch by the value's WordFieldName: date fields are reformatted, option
 * fields set their checkbox ranges, table fields may rebuild a detail table or rewrite the whole
 * file, and other fields are copied as text. Each branch first runs the validation entry's
 * '|'-separated command names against the project-info view model. It then gathers range-to-text
 * pairs in one dictionary and sends them through wordEditView.UpdateWordFieldText. Finally it
 * records the shown text in WordTextFieldValueCache and calls afterFieldClick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
          #region 子类重写
        
        /// <summary>
        /// Branches on info.WordFieldName, not validate.WordFieldName; the latter only picks the
        /// extra table work in the default branch and names a second range that gets the same text.
        /// afterFieldClick is called at the end of every branch, so it must not be null. info
        /// supplies the value and Id, validate supplies the format type, commands and display name,
        /// and fieldRangeText names the Word range to write.
        /// </summary>
        public override void CalcAndValidate(ProjectNumberInfo info, FileProjectInfo prjFileInfo, ValidateInfo validate, string fieldRangeText, EvaluationVMBase evaluationVm, TreeViewProjectInfoTextVM prjInfoTextVm, System.Action afterFieldClick)
        {
            // Used by both date branches; each resets it before formatting, and the cache update
            // lambdas capture it.
            var content = "";
            switch (info.WordFieldName)
            {

                // Date field whose value also yields a derived FINISH_TIME entry.
                case "WT015":
                    {
                     

                        var dict = new Dictionary<string, string>();
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            // Each name is invoked through Caliburn.Micro as a method on
                            // prjInfoTextVm with the arguments (info.Id, true). With CommandName
                            // "A|B", two calls run in that order, all before the value is read
                            // below.
                            var commands = validate.CommandName.Split('|');
                            foreach (var c in commands)
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, c, null, null, null, new object[] { info.Id, true });
                            }
                            // Receives the same dict that is later sent to UpdateWordFieldText, so
                            // anything placed in it here goes out in the same update as this
                            // field's date.
                            CommandInfoChanged(prjFileInfo, validate.WordFieldName, dict);
                        }

                        content = "";
                        // An empty value skips formatting and caching and instead writes a
                        // placeholder naming the field (validate.Name) into the range.
                        if (!string.IsNullOrEmpty(info.Value))
                        {
                            // Type "Y" selects the Chinese long form: a value of 2023-05-08
                            // becomes 2023年5月8日, otherwise 2023-5-8, with no zero padding in
                            // either case.
                            if (validate.Type == "Y")
                            {
                                content = FileVerification.Common.Helper.ToDateTime(info.Value).ToString("yyyy年M月d日");
                            }
                            else
                            {
                                content = FileVerification.Common.Helper.ToDateTime(info.Value).ToString("yyyy-M-d");
                            }
                            // The update lambda ignores the old entry, so the formatted text
                            // always replaces any cached value for this range.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x,y)=>content);
                            if (info.WordFieldName == "WT015")
                            {
                                // This case only runs for WT015, so this path is the one taken.
                                // FINISH_TIME becomes the date two years earlier, zero-padded
                                // (2023-05-08 gives 2021-05-08). DateTime.Parse uses the current
                                // culture and throws on text it cannot parse.
                                var before = System.DateTime.Parse(info.Value).AddYears(-2).ToString("yyyy-MM-dd");
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("FINISH_TIME", before,
                                    (x, y) => before);

                                FileVerification.Common.Helper.AddOrUpdate(dict, fieldRangeText, content);
                                FileVerification.Common.Helper.AddOrUpdate(dict, "FINISH_TIME", before);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                            }
                            else
                            {
                                FileVerification.Common.Helper.AddOrUpdate(dict, fieldRangeText, content);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                            }

                        }
                        else
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dict,fieldRangeText, $"[{validate.Name}] 字段无值");
                            wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                        }

                        afterFieldClick();
                    }
                    break;

                // Option fields: the value's text plus one checkbox range per option.
                case "WT020":
                case "WT023":
                    {
                        var dict = new Dictionary<string, string>();
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            // Same command dispatch as above, but no CommandInfoChanged call
                            // follows in this branch.
                            var commands = validate.CommandName.Split('|');
                            foreach (var c in commands)
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, c, null, null, null, new object[] { info.Id, true });
                            }
                        }

                        dict= new Dictionary<string, string>();
                        var value=info.Value;
                        // An empty value falls back to the text registered for this field in
                        // WordTextFieldEmptyValueCache.
                        var wordValue = string.IsNullOrEmpty(info.Value)
                            ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName)
                            : info.Value;
                        FileVerification.Common.Helper.AddOrUpdate(dict,fieldRangeText, wordValue);

                        // Checkbox ranges are named field-key, and each one matching this field is
                        // rewritten. With ranges WT020-1 and WT020-2 and value 2, WT020-2 gets
                        // WORD_CHECK and WT020-1 gets WORD_UNCHECK. An empty value unchecks them
                        // all, because the comparison uses info.Value, not the fallback text.
                        // Matching is by prefix, so any range name beginning with this field's
                        // name is included.
                        foreach (var allrangText in allFieldRangeText.Where(x=>x.Contains("-")&&x.StartsWith(info.WordFieldName)))
                        {
                            var checkboxValue = "";
                            // Only the second '-' segment is taken, so for A-B-C the key is B.
                            var pkey = allrangText.Split('-')[1];
                            if (pkey == info.Value)
                            {
                                checkboxValue = Constants.WORD_CHECK;
                            }
                            else
                                checkboxValue = Constants.WORD_UNCHECK;
                            FileVerification.Common.Helper.AddOrUpdate(dict, allrangText, checkboxValue);
                            // The checkbox state is also kept in WordCheckBoxValueCache, which the
                            // table branches pass to UpdateAllWord.
                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(allrangText, checkboxValue, (x, y) => checkboxValue);
                        }

                        // Gets the raw value (possibly empty), not the fallback text, plus the
                        // dict before it is sent.
                        LinkValueChanged(prjFileInfo, info.WordFieldName, value, dict);
                        wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => wordValue);
                        afterFieldClick();
                    }
                    break;

                case "WT044":
                case "WT053":
                    {
                        var dict = new Dictionary<string, string>();
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            var commands = validate.CommandName.Split('|');
                            foreach (var c in commands)
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, c, null, null, null, new object[] { info.Id, true });
                            }
                        }

                        // Formats and caches dates the same way as the WT015 branch, and writes
                        // the same placeholder when the value is empty.
                        content = "";
                        if (!string.IsNullOrEmpty(info.Value))
                        {
                            if (validate.Type == "Y")
                            {
                                content = FileVerification.Common.Helper.ToDateTime(info.Value).ToString("yyyy年M月d日");
                            }
                            else
                            {
                                content = FileVerification.Common.Helper.ToDateTime(info.Value).ToString("yyyy-M-d");
                            }
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => content);
                            if (info.WordFieldName == "Z014")
                            {
                                var before = System.DateTime.Parse(info.Value).AddYears(-2).ToString("yyyy-MM-dd");
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("B023", before,
                                    (x, y) => before);

                                FileVerification.Common.Helper.AddOrUpdate(dict, fieldRangeText, content);
                                FileVerification.Common.Helper.AddOrUpdate(dict,"B023", before);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                            }
                            else
                            {
                                FileVerification.Common.Helper.AddOrUpdate(dict, fieldRangeText, content);
                                wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                            }

                        }
                        else
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dict,fieldRangeText, $"[{validate.Name}] 字段无值");
                            wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                        }

                        afterFieldClick();
                    }
                    break;

                // Table fields: besides the text, the value may trigger a table rebuild or a
                // rewrite of the whole document.
                case "TABLE1":
                case "TABLE2":
                    {
                        var dict = new Dictionary<string, string>();
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            var commands = validate.CommandName.Split('|');
                            foreach (var c in commands)
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, c, null, null, null, new object[] { info.Id, true });
                            }
                        }

                        WordDataTable dt=null;
                        // Only the value B023 rebuilds the detail evaluation table; a null result
                        // from GetDetailEvaluateTable leaves the document's tables untouched.
                        if (info.Value == "B023")
                        {
                            dt = GetDetailEvaluateTable(prjFileInfo);

                            if (dt != null)
                            {
                                wordEditView.UpdateTable(new List<WordDataTable>()
                                {
                                    dt
                                });
                            }
                        }
                        var wordValue = info.Value;
                        wordValue = string.IsNullOrEmpty(info.Value)
                            ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName)
                            : info.Value;

                        // For the range -TABLE1, the text fields are prepared and the whole file
                        // is rewritten from the caches. The path is BaseDir and currentDocUrl
                        // joined with no separator added, and a path that is not a Word file is
                        // skipped.
                        if (fieldRangeText == "-TABLE1")
                        {
                            PrepareWordFieldText(prjFileInfo, null);
                            var lsFilePath = prjFileInfo.BaseDir + currentDocUrl;
                            if (FileHelper.IsWordFile(lsFilePath))
                            {
                                wordOperate.UpdateAllWord(lsFilePath, prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                    StaticObj.WordCheckBoxValueCache,
                                    StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields,
                                    StaticObj.SyncCanEditWordFieldDict);
                            }
                        }
                        
                        FileVerification.Common.Helper.AddOrUpdate(dict, fieldRangeText, wordValue);

                        ProjectNumberInfo exInfo = null;
                      // Looks for a project entry whose WordFieldName equals the range text; if
                      // one exists, its value is written to dict and cache under that name.
                      exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName ==fieldRangeText);
                        if (exInfo != null)
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dict, exInfo.WordFieldName, exInfo.Value);
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => exInfo.Value);
                        }
                      
                        // When the validation entry names a different range, that range receives
                        // the same text, so both places in the document show it.
                        if (fieldRangeText != validate.WordFieldName)
                        {
                            FileVerification.Common.Helper.AddOrUpdate(dict, validate.WordFieldName, wordValue);
                        }
                      
                        wordEditView.UpdateWordFieldText(prjFileInfo, dict);

                        StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => wordValue);

                        afterFieldClick();
                    }
                    break;

                // Any other field: its text is copied, and table work is chosen by the validation
                // entry's field name.
                default:
                    {
                        var dict = new Dictionary<string, string>();
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            var commands = validate.CommandName.Split('|');
                            foreach (var c in commands)
                            {
                                Caliburn.Micro.Action.Invoke(prjInfoTextVm, c, null, null, null, new object[] { info.Id, true });
                            }
                            // As in the WT015 branch, the shared dict is handed over before the
                            // single update below.
                            CommandInfoChanged(prjFileInfo, validate.WordFieldName, dict);
                        }
                        {
                            // Table work is keyed on validate.WordFieldName here, whereas the
                            // TABLE branch keys it on the value and the range text.
                            switch (validate.WordFieldName)
                            {
                                case "B023":
                                    {
                                        var dt = GetDetailEvaluateTable(prjFileInfo);
                                        if (dt != null)
                                        {
                                            wordEditView.UpdateTable(new List<WordDataTable>()
                                            {
                                                dt
                                            });
                                        }
                                    }
                                    break;

                                case "TABLE1":
                                case "TABLE2":
                                    {
                                        PrepareWordFieldText(prjFileInfo, null);
                                        var lsFilePath = prjFileInfo.BaseDir + currentDocUrl;
                                        if (FileHelper.IsWordFile(lsFilePath))
                                        {
                                            // Unlike the TABLE branch, this call passes a trailing
                                            // true to UpdateAllWord.
                                            wordOperate.UpdateAllWord(lsFilePath, prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache,
                                                StaticObj.WordCheckBoxValueCache,
                                                StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields,
                                                StaticObj.SyncCanEditWordFieldDict, true);
                                        }
                                    }
                                    break;
                            }

                            var wordValue = info.Value;
                            // Uses IsNullOrWhiteSpace, so a value of only spaces also falls back
                            // to the empty-value text; the other branches treat only null or "" as
                            // empty.
                            wordValue = string.IsNullOrWhiteSpace(info.Value) ? (StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName)) : info.Value;

                            FileVerification.Common.Helper.AddOrUpdate(dict, fieldRangeText, wordValue);



                            // The companion entry is found through validate.AssetInfoText1. If a
                            // project entry carries that field name, its current value is written
                            // and cached under that name alongside this field.
                            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName ==
                                                                                           validate.AssetInfoText1);
                            if (exInfo != null)
                            {
                                FileVerification.Common.Helper.AddOrUpdate(dict, exInfo.WordFieldName,exInfo.Value);

                                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => exInfo.Value);
                            }


                            // Copies the text into the validation entry's own range when
                            // fieldRangeText is a different range.
                            if (fieldRangeText != validate.WordFieldName)
                            {
                                FileVerification.Common.Helper.AddOrUpdate(dict, validate.WordFieldName,wordValue);
                            }

                         
                            wordEditView.UpdateWordFieldText(prjFileInfo, dict);
                            // The cache is updated after the Word update, and holds the fallback
                            // text when the value was empty.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => wordValue);


                        }

                        // Runs even when no command, table rebuild or file rewrite took place.
                        afterFieldClick();

                    }
                    break;
            }
        }

        #endregion
    }
}
