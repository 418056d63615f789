/*
 * Handles field clicks in a Word edit view for the RalvaDexNormal area, filling a field by its
 * input kind: dropdown, date, checkbox or numeric date. Each method optionally runs the rule's
 * pipe-separated commands through Action.Invoke with the chosen item's Id. It then builds a
 * dictionary of Word field name to text and pushes it to wordEditView.UpdateWordFieldText. It
 * mirrors values into the shared StaticObj caches, keyed by FieldRangeText or by field name, and
 * finishes with AfterFieldClick.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    /// <summary>
    /// 附件疏通地类WordEdit点击事件业务类
    /// </summary>
    public partial class WordEditVmBuss_RalvaDexNormal : WordeEditVmBussBase
    {
        /// <summary>
        /// 标记下拉列表类型填值
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        protected override void DoMarkerValue(ValidateInfo validate, ProjectNumberInfo info)
        {
            // dic gathers field-name-to-text pairs. lco.CommandInfoChanged receives the same
            // dictionary, so any entries it adds are written to the view together with this
            // field's value.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                // CommandName can hold several commands separated by '|'. For "A|B", A runs and
                // then B, each with info.Id.
                string[] cmds = validate.CommandName.Split('|');
                foreach (string item in cmds)
                {
                    //执行动作，赋值用户选择的下拉列表Id
                    Action.Invoke(PrjInfoTextVm, item, null, null, null, info.Id, true);
                }
                // Runs only when commands exist, and only after all of them have been invoked.
                lco.CommandInfoChanged(PrjFileInfo, validate.WordFieldName, dic);
            }
            // A null, empty or whitespace value falls back to the placeholder text cached for the
            // field name. When the placeholder cache has no entry, the result is null.
            string wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            //获取directionSecVal字段
            var exInfo = PrjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Code == "G17" && x.WordFieldName == info.WordFieldName);
            // When a G17 entry shares this field name, its field and value are written and cached
            // along with the clicked range.
            if (exInfo != null)
            {
                Helper.AddOrUpdate(dic, FieldRangeText, wordValue);
                // The update lambda ignores the old value, so the cache holds wordValue whether or
                // not the key existed before.
                StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeText, wordValue, (x, y) => y = wordValue);
                //维护一级指标模型数据
                Helper.AddOrUpdate(dic, exInfo.WordFieldName, exInfo.Value);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                wordEditView.UpdateWordFieldText(PrjFileInfo, dic);
            }
            else
            {
                // Without a G17 match, only the clicked range is written to the view and the
                // cache.
                Helper.AddOrUpdate(dic, FieldRangeText, wordValue);
                wordEditView.UpdateWordFieldText(PrjFileInfo, dic);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeText, wordValue, (x, y) => y = wordValue);
            }
            // Runs on every path, after the view has been updated.
            AfterFieldClick();
        }

        /// <summary>
        /// 标记日期类型填值
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        protected override void DoSetDateValue(ValidateInfo validate, ProjectNumberInfo info)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                string[] cmds = validate.CommandName.Split('|');
                foreach (string item in cmds)
                {
                    //执行动作，赋值用户选择的下拉列表Id
                    Action.Invoke(PrjInfoTextVm, item, null, null, null, info.Id, true);
                }
                lco.CommandInfoChanged(PrjFileInfo, validate.WordFieldName, dic);
            }
            string content = "";
            // Only a non-empty value is formatted and cached. An empty value shows a prompt
            // instead.
            if (!string.IsNullOrEmpty(info.Value))
            {
                //赋值日期需完整年月日
                if (validate.Type == "dateUnFull")
                {
                    // With "dateUnFull", only year and month are shown, without padding: a value
                    // parsed as 2023-03-05 becomes "2023.3"; any other type gives "2023.3.5".
                    content = Helper.ToDateTime(info.Value).ToString("yyyy.M");
                }
                else
                {
                    content = Helper.ToDateTime(info.Value).ToString("yyyy.M.d");
                }
                StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeText, content, (x, y) => y = content);
                Helper.AddOrUpdate(dic, FieldRangeText, content);
                wordEditView.UpdateWordFieldText(PrjFileInfo, dic);
            }
            else
            {
                // The prompt wraps validate.Name in brackets and is not cached, so the text cache
                // keeps whatever value it held before.
                Helper.AddOrUpdate(dic, FieldRangeText, $"请选择【{validate.Name}】");
                wordEditView.UpdateWordFieldText(PrjFileInfo, dic);
            }
            AfterFieldClick();
        }

        /// <summary>
        /// 标记复选框类型填值
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        protected override void DoSetCheckBoxValue(ValidateInfo validate, ProjectNumberInfo info)
        {
            // Commands run here as in the other methods, but lco.CommandInfoChanged is not called
            // for checkboxes.
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                string[] cmds = validate.CommandName.Split('|');
                foreach (string item in cmds)
                {
                    //执行动作，赋值用户选择的下拉列表Id
                    Action.Invoke(PrjInfoTextVm, item, null, null, null, info.Id, true);
                }
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Keeps the raw value for lco.LinkValueChanged, even when wordValue is replaced by
            // placeholder text.
            var directionEditVal = info.Value;
            // Only null or empty triggers the placeholder here, so a whitespace-only value is
            // shown as it is.
            string wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            Helper.AddOrUpdate(dic, FieldRangeText, wordValue);
            //判断当前选中的值
            List<string> allFieldRangeTextLocal = allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(info.WordFieldName)).ToList();
            // Candidates are entries of the form "name-option" that begin with this field name.
            // The text after the first hyphen is compared with info.Value.
            foreach (var item in allFieldRangeTextLocal)
            {
                //book:SJ_JF_YXJL-方向意向|assess:RalvaDexNormal_DriectionAssEdit
                var directionVal = item.Split('-')[1];
                string checkboxValue;
                // For entries "SJ_JF_YXJL-A" and "SJ_JF_YXJL-B" with Value "A", only the first
                // gets WORD_CHECK and the other gets WORD_UNCHECK.
                if (directionVal == info.Value)
                {
                    checkboxValue = Constants.WORD_CHECK;
                }
                else
                {
                    checkboxValue = Constants.WORD_UNCHECK;
                }
                Helper.AddOrUpdate(dic, item, checkboxValue);
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, checkboxValue, (x, y) => y = checkboxValue);
            }
            // Called before the view update, so any entries it adds to dic are written in the same
            // update.
            lco.LinkValueChanged(PrjFileInfo, info.WordFieldName, directionEditVal, dic);
            wordEditView.UpdateWordFieldText(PrjFileInfo, dic);

            // The text cache is updated only after the view has been refreshed.
            StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeText, wordValue, (x, y) => y = wordValue);
            AfterFieldClick();
        }

        /// <summary>
        /// 标记数字日期类型填值
        /// </summary>
        /// <param name="validate"></param>
        /// <param name="info"></param>
        protected override void DoSetDateNumValue(ValidateInfo validate, ProjectNumberInfo info)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                string[] cmds = validate.CommandName.Split('|');
                foreach (string item in cmds)
                {
                    //执行动作，赋值用户选择的下拉列表Id
                    Action.Invoke(PrjInfoTextVm, item, null, null, null, info.Id, true);
                }
                lco.CommandInfoChanged(PrjFileInfo, validate.WordFieldName, dic);
            }
            string wordValue = string.IsNullOrWhiteSpace(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
            Helper.AddOrUpdate(dic, FieldRangeText, wordValue);
            //同时更改年、月
            var exInfo = PrjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Code == "G17" && (x.WordFieldName == "ysgydjD" || x.WordFieldName == "ysgydjM"));
            // FirstOrDefault takes the first G17 entry for either ysgydjD or ysgydjM, so at most
            // one of the two is written per click.
            if (exInfo != null)
            {
                //维护一级指标模型数据
                Helper.AddOrUpdate(dic, exInfo.WordFieldName, exInfo.Value);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
            }
            // When the clicked range differs from the rule's field name, both keys receive the
            // same wordValue. Only the range key is cached.
            if (FieldRangeText != validate.WordFieldName)
            {
                Helper.AddOrUpdate(dic, validate.WordFieldName, wordValue);
            }
            wordEditView.UpdateWordFieldText(PrjFileInfo, dic);
            StaticObj.WordTextFieldValueCache.AddOrUpdate(FieldRangeText, wordValue, (x, y) => y = wordValue);
            AfterFieldClick();
        }
    }
}
