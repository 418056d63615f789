/*
 * Fills the shared Word-template caches for one bidder file before its document is edited. It
 * prepares three kinds of value: text-field values, check-box values, and the placeholder text
 * shown for empty fields. PrepareWordFieldText clears the text and check-box caches, then walks
 * the project entries, pairing each with its validation rule by Idx and Code. It writes formatted
 * values under the rule's Word field name, then overwrites a fixed set of computed fields and
 * passes the text cache to the base class's HgfzInit. The caches live on StaticObj, so later
 * readers see the values of the most recently prepared file.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Sl;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        /// <summary>
        /// Passes both services to the base class unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordEditVmBuss_Sl(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        #region 准备 WordText

        /// <summary>
        /// 准备待替换的Word文本域
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Clearing first matters because the loop below writes with TryAdd, which keeps an
            // existing value, so stale keys from an earlier file would otherwise win. The
            // empty-value cache is not cleared and is only overwritten key by key.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            // HBBGZT gets the change-case label text when a project entry with that exact Name
            // exists, otherwise an empty string.
            string varIsChangesStatus = "";

            if(prjFileInfo.ProjectInfoList.Any(o => o.Name == "是否属于变更情形"))
            {
                varIsChangesStatus = "是否属于变更情形";
            }

            StaticObj.WordTextFieldValueCache.TryAdd("HBBGZT", varIsChangesStatus); //变更标志;
            IList<ProjectNumberInfo> list;

            // With ids null every entry is used; otherwise only entries whose Code is in ids, so
            // an empty ids list writes no per-entry values while the fixed fields below are still
            // written.
            if (ids == null)
            {
                list = prjFileInfo.ProjectInfoList;
            }
            else
            {
                list = prjFileInfo.ProjectInfoList.Where(o => ids.Contains(o.Code)).ToList();
            }

            foreach (var info in list)
            {
                // An entry is skipped only when its Name is already a key; the keys written below
                // are the Word field name or Code, so this check stops duplicates only where those
                // equal the Name.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // An entry with no rule having the same Id as its Idx and the same Code
                    // contributes nothing.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(o => o.Id == info.Idx
                    && o.Code == info.Code);

                    if (validateInfo != null)
                    {
                        //如果存在模板字段映射，则进行赋值
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // Empty-field placeholder is the rule's Name in 【】 brackets; a later
                            // entry mapped to the same field replaces it.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"【{validateInfo.Name}】", (key, value) =>
                            {
                                return $"【{validateInfo.Name}】";
                            });
                        }

                        if (validateInfo.IsCheckBox == Constants.YES && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // One key per chosen value: field F with value Yes gives key "F-Yes"
                            // mapped to "Yes".
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" + info.Value, info.Value);
                        }

                        if (validateInfo.Type == "CheckBox" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // If no select list has the rule's CheckBoxType as Id, nothing is
                            // added for this rule.
                            var selectInfo = prjFileInfo.SelectList.Where(o => o.Id == validateInfo.CheckBoxType).FirstOrDefault();
                            if (selectInfo != null)
                            foreach (var opition in selectInfo.OptionList)
                            {
                                string key = validateInfo.WordFieldName + "-" + opition.Value;

                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // Example with field F, options A (Idx 1) and B (Idx 2):
                                    // member "Value" and value "A,B" add F-A→A and F-B→B; any
                                    // other member with value "2" adds only F-B→B, since the
                                    // comma-split parts are compared to the Idx text.
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? opition.Value : opition.Idx.ToString()))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, opition.Value);
                                    }
                                }
                            }
                        }

                        //日期域作处理
                        string s = info.Value;
                        DateTime dateValue;
                        // Date rules match their type name ignoring case; an empty or unparseable
                        // value keeps the text as entered.
                        if (validateInfo.Type.ToLower() == "datetype1" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dateValue))
                        {
                            s = dateValue.ToString("DATE_FORMAT_1");
                        }
                        else if (validateInfo.Type.ToLower() == "datetype2" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dateValue))
                        {
                            s = dateValue.ToString("DATE_FORMAT_2");
                        }
                        else if (validateInfo.Type.ToLower() == "datetype3" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dateValue))
                        {
                            s = dateValue.ToString("DATE_FORMAT_3");
                        }

                        // The key is the Word field name if set, else the rule Code, else the
                        // entry Name; TryAdd keeps the first value stored under that key.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, s);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, s);
                        }

                        //如果需要根据默认值初始化文本值
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            // A default-value rule overwrites whatever was just stored under the
                            // same key, so the entry's own value is dropped.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (key, value) =>
                            {
                                return validateInfo.DefaultValue;
                            });
                        }
                    }
                }
            }

            //将单个值分装到缓存中
            string content = EnvironmentUtil.BaseEnv.Areas.Sl.Env_Sl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "1", true);
            // Fallback when the first GetZzContent call returns null or empty.
            if (string.IsNullOrEmpty(content))
            {
                content = "（无）";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ZbfZz", content, (key, value) =>
            {
                return content;
            });

            // Second call uses "2" and false; its empty fallback is "；".
            content = EnvironmentUtil.BaseEnv.Areas.Sl.Env_Sl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "2", false);
            if (string.IsNullOrEmpty(content))
            {
                content = "；";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ZbrZz", content, (key, value) =>
            {
                return content;
            });


            //根据变更标志位赋值
            if (prjFileInfo.ProjectInfoList.Where(o => o.Code == "CODE_HTBZ1").Select(o => o.Value).FirstOrDefault() != null)
            {
                //获取商务合同价格-是否有修改
                string modifiedAmountPrice = prjFileInfo.ProjectInfoList.Where(o => o.Code == "XGHTJE").Select(o => o.Value).FirstOrDefault();
                // Both amounts may be null when their codes are absent, and that null is then
                // stored as the field value.
                string newAmountPrice = prjFileInfo.ProjectInfoList.Where(o => o.Code == "XZHTJE").Select(o => o.Value).FirstOrDefault();

                var tedBookInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(o => o.Code == "CODE_HTBZ1");
                if (tedBookInfo != null)
                {
                    // The flag EnumValue613 writes the modified amount; any other value writes the
                    // new amount.
                    string hlzdjContent = tedBookInfo.Value == "EnumValue613" ? modifiedAmountPrice : newAmountPrice;

                    StaticObj.WordTextFieldValueCache.AddOrUpdate("HLZDJgeZ", hlzdjContent, (key, value) =>
                    {
                        return hlzdjContent;
                    });
                }
            }

            // HgfzInit runs after the values above are in place, and the project-number and
            // contract-attribute fields below overwrite anything it sets under their keys.
            HgfzInit(StaticObj.WordTextFieldValueCache, prjFileInfo);

            //项目编号单独处理
            string content_pjbhg = EnvironmentUtil.BaseEnv.Areas.Sl.Env_Sl.GetContent(prjFileInfo.ProjectTableList, "99368-01-01");
            // Expects an entry with Code Code99368_01_01; without one FirstOrDefault returns null
            // and the assignment throws NullReferenceException. The computed text is also written
            // back into the project entry itself.
            prjFileInfo.ProjectInfoList.Where(o => o.Code == "Code99368_01_01").FirstOrDefault().Value = content_pjbhg;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("99368-01-01", content_pjbhg, (key, value) =>
            {
                return content_pjbhg;
            });



            // Only the first entry named with the contract-attribute label is read; a missing
            // entry leaves all four boxes unchecked.
            var contractAttributeValue = prjFileInfo.ProjectInfoList.Where(o => o.Name == "合同属性").Select(o => o.Value).FirstOrDefault();  //合同属性

            // Each box uses a substring test, so a value such as "EnumValue803,EnumValue806"
            // checks the first and third boxes and leaves the other two unchecked.
            if (!string.IsNullOrEmpty(contractAttributeValue) && contractAttributeValue.Contains("EnumValue803"))
            {
                content = Constants.WORD_CHECK;
            }
            else
            {
                content = Constants.WORD_UNCHECK;
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("HTSXaTu840aV", content, (key, value) =>
            {
                return content;
            });
            // Same substring test for EnumValue804, reusing content for the next field.
            if (!string.IsNullOrEmpty(contractAttributeValue) && contractAttributeValue.Contains("EnumValue804"))
            {
                content = Constants.WORD_CHECK;
            }
            else
            {
                content = Constants.WORD_UNCHECK;
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("HTSXbyl127ng", content, (key, value) =>
            {
                return content;
            });

            // Same substring test for EnumValue806.
            if (!string.IsNullOrEmpty(contractAttributeValue) && contractAttributeValue.Contains("EnumValue806"))
            {
                content = Constants.WORD_CHECK;
            }
            else
            {
                content = Constants.WORD_UNCHECK;
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("HTSXcbqt714wr", content, (key, value) =>
            {
                return content;
            });

            // Same substring test for EnumValue807, the last of the four contract-attribute boxes.
            if (!string.IsNullOrEmpty(contractAttributeValue) && contractAttributeValue.Contains("EnumValue807"))
            {
                content = Constants.WORD_CHECK;
            }
            else
            {
                content = Constants.WORD_UNCHECK;
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("HTSXdCTS0191", content, (key, value) =>
            {
                return content;
            });
        }

        #endregion
    }
}
