/*
 * Propagates a changed linked value in the Word editor. Any commands named in the validation entry
 * run on the text view model, then the new text and the matching group checkbox marks go into one
 * dictionary. That dictionary is handed to mqm and to the view, and mirrored in the static caches.
 * GetContent picks the linked text for one value.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {

        #region 处理word两个字段之间的联动


        /// <summary>
        /// 初始化需要联动的两个文本值
        /// </summary>
        protected override void InitializeLinkValue<T>(ValidateInfo validate, ProjectNumberInfo info)
        {

            #region 触发所有关联方法

            // CommandName can hold several commands separated by '|'; each one is invoked on
            // prjInfoTextVm with the record Id and true, in the listed order.
            if (!string.IsNullOrEmpty(validate.CommandName))
            {
                var commands = validate.CommandName.Split('|');

                foreach (var item in commands)
                {
                    Caliburn.Micro.Action.Invoke(prjInfoTextVm, item, null, null, null, info.Id, true);
                }
            }

            #endregion


            var item_invalid_fields = new Dictionary<string, string>();
            var infoValue = info.Value;

            // When the value is empty, the cached empty-state text for this field is written
            // instead, so the field is not left blank.
            var wordValue = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;//防止复选框清空value
            item_invalid_fields.AddOrUpdate(fieldRangeText, wordValue);//写入字段，清空旧val。

            //清空所有其他选框的值
            var checkValueList = this.allFieldRangeText.Where(x=> {
                // Selects only group entries belonging to the current field, such as names
                // starting with the field name and containing UnvaliationGroup.
                return x.Contains("UnvaliationGroup") && x.StartsWith(info.WordFieldName);
            });
            foreach (var item in checkValueList)
            {
                // The segment after the first '-' is the option value that entry represents.
                var value = item.Split('-')[1];
                string checkboxValue;
                // Only entries whose option equals the new value are checked. For example, with
                // value "2", the entry whose segment is "2" is checked and every other one is
                // unchecked.
                if (value== info.Value)
                {
                    checkboxValue = Constants.WORD_CHECK;
                }
                else { 
                    checkboxValue = Constants.WORD_UNCHECK;
                }
                item_invalid_fields.AddOrUpdate(item, checkboxValue);
                // The cache takes the check or uncheck mark, whether or not the key is new.
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(item, checkboxValue, (x, y) => y = checkboxValue);
            }

            // Receives the raw value, which may be empty, while the dictionary carries the
            // substituted text.
            mqm.LinkValueChanged(prjFileInfo, info.WordFieldName, infoValue, item_invalid_fields);

            wordEditView.UpdateWordFieldText(prjFileInfo, item_invalid_fields);

            // Caches the written text, not the raw value, under fieldRangeText.
            StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
            afterFieldClick();
        }

        #endregion


        /// <summary>
        /// 获取两个文本域中需要联动的文本数据。
        /// （暗标：2个文本，相同业绩的url）
        /// </summary>
        private string GetContent(ValidateInfo validateInfoLink, ProjectNumberInfo exInfo)
        {
            string content;

            // For sgryzzsj with value "0", the text comes from the linked record instead; it falls
            // back to "" when no record matches its Id or its value is null.
            if (exInfo.WordFieldName == "sgryzzsj" && exInfo.Value == "0")
            {
                content = this.prjFileInfo.ProjectNumberInfo.FirstOrDefault(p => p.Id == validateInfoLink.Id)?.Value ?? "";
            }
            else
            {
                content = exInfo.Value;
            }

            return content;
        }
    }
}
