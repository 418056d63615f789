/*
 * Writes a value chosen by the user into the Word document range named by fieldRangeText, for
 * three kinds of field: bid-letter text, file dates and single-choice radio groups. Each handler
 * may first run the pipe-separated commands in v.CommandName on prjInfoTextVm. It then builds a
 * map from range names to text and passes it to wordEditView.UpdateWordFieldText, and mirrors the
 * values into the shared StaticObj caches. Every handler ends with afterFieldClick.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelterix.VmBuss
{
    public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
    {
        #region 导向标、投标函、修改标
        /// <summary>
        /// 投标函--商价标
        /// </summary>
        /// <param name="info"></param>
        /// <param name="v"></param>
        /// <param name="i"></param>
        private void SaveOrUpdateDataTBH(ProjectNumberInfo info, ValidateInfo v, ProjectNumberInfo i)
        {
            // Collects every range-to-text pair so they reach the document in one batched write.
            var _updatedFieldValues = new Dictionary<string, string>();
            //被更改数据
            if (!string.IsNullOrEmpty(v.CommandName))
            {
                foreach (var gi in v.CommandName.Split('|'))
                {
                    // Each named command runs on prjInfoTextVm with info.Id, before any field text
                    // is computed.
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, gi, null, null, null, info.Id, true);//以备后面换取值
                }
                // The map is still empty here, so anything CommandInfoChanged adds is written in
                // the same update as this field's value below.
                CommandInfoChanged(prjFileInfo, v.WordFieldName, _updatedFieldValues);
            }
            // A blank value falls back to the cached placeholder text for this field name.
            string wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;

            // When a project entry with this exact name holds IdConst.YES, that entry's value is
            // written alongside the current field.
            var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "FBH-FB-68-12" && x.Value == IdConst.YES);
            if (exInfo != null)
            {
                _updatedFieldValues.AddOrUpdate(fieldRangeText, wordValue);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => wordValue);

                _updatedFieldValues.AddOrUpdate(exInfo.WordFieldName, exInfo.Value);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => exInfo.Value);

                // This branch updates the cache before the view and the else branch after it; both
                // leave the same state.
                wordEditView.UpdateWordFieldText(prjFileInfo, _updatedFieldValues);
            }
            else
            {
                _updatedFieldValues.AddOrUpdate(fieldRangeText, wordValue);
                wordEditView.UpdateWordFieldText(prjFileInfo, _updatedFieldValues);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => wordValue);
            }
            // A full reload of the edit info happens only for field names listed in
            // TenderNeedReloadEditCodes.
            if (Env_Pelterix.TenderNeedReloadEditCodes.Contains(v.WordFieldName))
                wordEditView.ReloadEditInfo(false);
            afterFieldClick();
        }

        private void SaveOrUpdateDataDownloadFile(ProjectNumberInfo info, ValidateInfo v, ProjectNumberInfo i)
        {
            Dictionary<string, string> _updatedFieldValues = new Dictionary<string, string>();
            string content = "";
            // A non-empty value is formatted as a date; otherwise the range gets a prompt naming
            // validate.Name.
            if (!string.IsNullOrEmpty(info.Value))
            {
                // Type "T" uses the year-month-day form with Chinese unit characters; any other
                // type uses yyyy-MM-dd.
                if (v.Type == "T")
                {
                    content = i.Value.ToDateTime().ToString("yyyy年MM月dd日");
                }
                else
                {
                    content = i.Value.ToDateTime().ToString("yyyy-MM-dd");
                }
                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => content);
                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, content);
            }
            else
            {
                // The prompt goes to the view only and is not stored in WordTextFieldValueCache.
                _updatedFieldValues.AddOrUpdate(fieldRangeText, "请点击“截图”来添加" + validate.Name + "的截图，或点击“本地文件”选择本地的附件进行导入");
                wordEditView.UpdateWordFieldText(prjFileInfo, _updatedFieldValues);
            }
            afterFieldClick();
        }

        /// <summary>
        /// B块、E块单选按钮
        /// </summary>
        /// <param name="info"></param>
        /// <param name="v"></param>
        /// <param name="i"></param>
        private void SaveOrUpdateDataRadioButton(ProjectNumberInfo info, ValidateInfo v, ProjectNumberInfo i)
        {
            //被更改数据
            if (!string.IsNullOrEmpty(v.CommandName))
            {
                foreach (var gi in v.CommandName.Split('|'))
                {
                    // Unlike the bid-letter handler, commands here receive i.Id.
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, gi, null, null, null, i.Id, true);//以备后面换取值
                }
            }

            Dictionary<string, string> checkboxFieldValues = new Dictionary<string, string>();

            string VALUE = i.Value;
            // VALUE keeps the raw value for LinkValueChanged, while wordValue may be the
            // placeholder.
            string wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;


            checkboxFieldValues.AddOrUpdate(fieldRangeText, wordValue);
            // Each range whose name starts with the field name and contains '-' is one option of
            // the group.
            foreach (var range in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(i.WordFieldName)))
            {
                // Example: for field B1 with ranges B1-1 and B1-2 and info.Value "2", B1-2 gets
                // WORD_CHECK and B1-1 gets WORD_UNCHECK.
                var checkboxValue = range.Split('-')[1] == info.Value ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                checkboxFieldValues.AddOrUpdate(range, checkboxValue);
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(range, checkboxValue, (x, y) => checkboxValue);
            }

            // Runs before the view update, so any entries it adds to checkboxFieldValues are
            // written in the same call.
            LinkValueChanged(prjFileInfo, i.WordFieldName, VALUE, checkboxFieldValues);//以备后面换取值           

            wordEditView.UpdateWordFieldText(prjFileInfo, checkboxFieldValues);
            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => wordValue);

            afterFieldClick();
        }
        #endregion
    }
}
