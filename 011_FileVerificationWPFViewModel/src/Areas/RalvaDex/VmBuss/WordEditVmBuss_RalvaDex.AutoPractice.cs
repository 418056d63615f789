/*
 * Handlers that react to an edited project field by writing its new value into the Word document
 * through wordEditView and recording it in the static StaticObj caches. Most follow one path. They
 * may first run each '|'-separated command name from the ValidateInfo against prjInfoTextVm
 * through Caliburn.Micro's Action.Invoke. They then resolve the display value, falling back to a
 * per-field empty placeholder when the input is blank, push one or more field texts to the
 * document, update WordTextFieldValueCache, and finish with afterFieldClick. They share the
 * instance state fieldRangeText, prjFileInfo, allFieldRangeText and prjInfoTextVm. The variants
 * cover dates, dropdowns, linked checkbox groups and dropdown content built from a DataTable.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Data;
using Constants = FileVerification.Common.Entities.Constants;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {

        #region 公共操作
        /// <summary>
        /// 投标人自动生成编号
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        private void AutoPractice(ValidateInfo validate, ProjectNumberInfo info)
        {
            // Only a default branch exists, so every validate.Code sets the field directly to
            // info.Value.
            switch (validate.Code)
            {
                default:
                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, info.Value);
                    // The update factory ignores the old value and returns info.Value, so adding
                    // and updating store the same text.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, info.Value, (x, y) => y = info.Value);
                    // afterFieldClick runs only after both the document and the cache hold the new
                    // value.
                    afterFieldClick();
                    break;
            }
        }
        /// <summary>
        /// 自动生成编号
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        private void AutoCreatePractice(ValidateInfo validate, ProjectNumberInfo info)
        {
            // dic first goes to CommandInfoChanged, then receives this field's entries, and is
            // sent to UpdateWordFieldText as one batch.
            var dic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                // Commands run in the order written, so "A|B" invokes A before B, each with the
                // arguments info.Id and true.
                foreach (var o in validate.CommandName.Split('|'))
                {
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, o, null, null, null, new object[] { info.Id, true }); //调用命令
                }
                CommandInfoChanged(prjFileInfo, validate.WordFieldName, dic);
            }

            // Null, empty or whitespace-only input is replaced by the field's placeholder from
            // WordTextFieldEmptyValueCache, and GetValueOrDefault yields null when none is
            // registered.
            var wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            //如果是建设项目编号，同时更新项目名称编号
            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == $"{fieldRangeText}项目名称");
            if (exInfo != null)
            {
                dic.AddOrUpdate(fieldRangeText, wordValue);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                // The companion field is written with its own current value from the project info
                // list, not with wordValue.
                dic.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);

                wordEditView.UpdateWordFieldText(prjFileInfo, dic);
            }
            else
            {
                dic.AddOrUpdate(fieldRangeText, wordValue);
                // When the clicked range and the validated field name differ, both receive the
                // same value so the two document fields match.
                if (fieldRangeText != validate.WordFieldName)
                {
                    dic.AddOrUpdate(validate.WordFieldName, wordValue);
                }
                wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                // In this branch only fieldRangeText is cached, not validate.WordFieldName.
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
            }
            afterFieldClick();
        }
        /// <summary>
        /// 时间
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        public void DateTimeNow(ValidateInfo validate, ProjectNumberInfo info)
        {
            var dic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                foreach (var o in validate.CommandName.Split('|'))
                {
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, o, null, null, null, new object[] { info.Id, true }); //调用命令
                }
                CommandInfoChanged(prjFileInfo, validate.WordFieldName, dic);
            }

            string content = "";
            // Empty input writes "无" followed by validate.Name instead of a date, and the cache is
            // left unchanged in that case.
            if (!string.IsNullOrEmpty(info.Value))
            {
                // Date-type fields use the year-month-day pattern; every other type drops the day
                // and shows year and month only.
                if (validate.Type == CtrForFeatures.Date)
                    content = info.Value.ToDateTime().ToString("yyyy年MM月dd日");
                else
                    content = info.Value.ToDateTime().ToString("yyyy年MM月");

                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                if (fieldRangeText == StringConstants.Key_KaiBiaoMiYao)
                {
                    // For the Key_KaiBiaoMiYao field, the Key_KaiBiaoMiYao_Sudi field gets the
                    // same date moved back two years, always in day format whatever validate.Type
                    // is.
                    var before = info.Value.ToDateTime().AddYears(-2).ToString("yyyy年MM月dd日");
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(StringConstants.Key_KaiBiaoMiYao_Sudi, before, (x, y) => y = before);
                    dic.AddOrUpdate(fieldRangeText, content);
                    dic.AddOrUpdate(StringConstants.Key_KaiBiaoMiYao_Sudi, before);
                    wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                }
                else
                {
                    dic.AddOrUpdate(fieldRangeText, content);
                    wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                }
            }
            else
            {
                dic.AddOrUpdate(fieldRangeText, $"无{validate.Name}");
                wordEditView.UpdateWordFieldText(prjFileInfo, dic);
            }
            afterFieldClick();

        }
        /// <summary>
        /// 下拉框的处理
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        public void DataDic(ValidateInfo validate, ProjectNumberInfo info)
        {
            // No commands run for dropdowns, and the resolved value goes only to fieldRangeText.
            var wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            ConcurrentDictionary<string, string> dicValue = new ConcurrentDictionary<string, string>();
            dicValue.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
            wordEditView.UpdateWordFieldText(prjFileInfo, dicValue);
            // Fields listed in Env_RalvaDex.TenderNeedReloadEditCodes also call
            // ReloadEditInfo(false) after the document write.
            if (Env_RalvaDex.TenderNeedReloadEditCodes.Contains(validate.WordFieldName))
            {
                wordEditView.ReloadEditInfo(false);
            }
            afterFieldClick();
        }
        /// <summary>
        /// 有多个commond命令的处理
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        public void LinkDic(ValidateInfo validate, ProjectNumberInfo info)
        {
            var dic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                foreach (var o in validate.CommandName.Split('|'))
                {
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, o, null, null, null, new object[] { info.Id, true }); //调用命令
                }
                CommandInfoChanged(prjFileInfo, validate.WordFieldName, dic);

            }

            // From here the logic matches AutoCreatePractice: a companion 项目名称 field is updated
            // alongside, otherwise both field names get wordValue.
            var wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            //如果是建设项目编号，同时更新项目名称编号
            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == $"{fieldRangeText}项目名称");
            if (exInfo != null)
            {
                dic.AddOrUpdate(fieldRangeText, wordValue);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);

                dic.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);

                wordEditView.UpdateWordFieldText(prjFileInfo, dic);
            }
            else
            {

                dic.AddOrUpdate(fieldRangeText, wordValue);
                if (fieldRangeText != validate.WordFieldName)
                {
                    dic.AddOrUpdate(validate.WordFieldName, wordValue);
                }
                wordEditView.UpdateWordFieldText(prjFileInfo, dic);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
            }

            afterFieldClick();

        }
        /// <summary>
        /// 复选框联动的处理
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        public void LinkCheckBox(ValidateInfo validate, ProjectNumberInfo info)
        {
            // Commands run here, but unlike the other handlers no CommandInfoChanged call follows
            // them.
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                foreach (var o in validate.CommandName.Split('|'))
                {
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, o, null, null, null, new object[] { info.Id, true }); //调用命令
                }
            }

            var dic = new Dictionary<string, string>();
            // linkValue keeps the raw input, even null or empty. wordValue falls back only on null
            // or empty, so whitespace is kept.
            var linkValue = info.Value;
            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            dic.AddOrUpdate(fieldRangeText, wordValue);
            // Checkbox fields are named "<field>-<option>". For field "F" with value "B", "F-B" is
            // checked and "F-A" is unchecked.
            foreach (var checkBoxText in allFieldRangeText.Where(x => x.StartsWith(info.WordFieldName + "-")))
            {
                string checkboxValue;
                // Only the text between the first and second hyphen is compared, so an option
                // written "a-b" compares as "a".
                if (checkBoxText.Split('-')[1] == info.Value)
                    checkboxValue = Constants.WORD_CHECK;
                else
                    checkboxValue = Constants.WORD_UNCHECK;
                dic.AddOrUpdate(checkBoxText, checkboxValue);
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(checkBoxText, checkboxValue, (x, y) => y = checkboxValue);
            }
            // LinkValueChanged receives dic before the document write, so any entries it adds are
            // written in the same batch.
            LinkValueChanged(prjFileInfo, info.WordFieldName, linkValue, dic);
            wordEditView.UpdateWordFieldText(prjFileInfo, dic);
            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
            afterFieldClick();
        }
        /// <summary>
        /// 根据改变的字段内容进行下拉框操作
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        public void DataDependOnEleValue(ValidateInfo validate, ProjectNumberInfo info)
        {

            // The field definition is needed later because its WordDefaultValue names the
            // DataTable column to read. If it is missing, a message is shown and afterFieldClick
            // is not called.
            var newInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
            if (newInfo == null)
            {
                MessageBoxHelper.Show("编辑框架构错误，对应字段获取为空。请联系管理员!", "提示", MessageBoxButton.OK, MessageBoxType.Info);
                return;
            }
            // Only null falls back to the placeholder here. An empty string is used as-is when
            // matching the option.
            var selectValue = info.Value ?? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName);
            var selectCtxType = info.CtxType;
            // The option is matched on both the field name and a Type equal to the selected value.
            var newSelect = prjInfoTextVm.CurrentProjectInfo.SelectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName && x.Type == selectValue);
            if (newSelect == null)
            {
                MessageBoxHelper.Show("编辑框架构错误，相关下拉框获取为空。请联系管理员!", "提示", MessageBoxButton.OK, MessageBoxType.Info);
                return;
            }
            if (string.IsNullOrEmpty(newSelect.LinkCommandName))
            {
                // Without a link command, the option's static Value is split on '|' and each part
                // becomes a CRLF-terminated line, so "A|B" gives "A\r\nB\r\n".
                var value = newSelect.Value.Split('|');
                var content = "";
                foreach (var o in value)
                {
                    content += o + "\r\n";
                }
                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, content);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
            }
            else
            {
                ConcurrentDictionary<string, string> dicValue = new ConcurrentDictionary<string, string>();
                DataTable dt = null;
                // Every command receives the same empty dicValue, and dt keeps only the table
                // returned by the last non-empty command name.
                foreach (var o in newSelect.LinkCommandName.Split('|'))
                {
                    if (o.IsNullOrEmpty())
                        continue;
                    dt = prjInfoTextVm.GetDataTable(o, dicValue); //调用命令
                }
                var content = "";
                if (dt != null)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        // Each row contributes the value of the column named by
                        // newInfo.WordDefaultValue as one line. If dt stays null, the field is set
                        // to an empty string.
                        content += row[newInfo.WordDefaultValue] + "\r\n";
                    }
                }
                // In this branch the cache is written before the document, the reverse of the
                // static branch above.
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, content);
            }

            afterFieldClick();
        }

        #endregion
    }
}
