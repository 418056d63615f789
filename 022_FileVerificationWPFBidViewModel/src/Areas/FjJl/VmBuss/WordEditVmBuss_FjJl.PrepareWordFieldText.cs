/*
 * Fills the shared StaticObj caches that are used to fill Word template fields for one bidder
 * file: a text value cache, a checkbox cache keyed by field name plus an underscore and a value,
 * and a cache of bracketed placeholder text for empty fields. Each project info entry is matched
 * to its validation rule, formatted as a date where the rule's type asks for it, and stored under
 * the rule's Word field name, its code or the entry's own name. The default row of the
 * specified-parameters table, or its first row, then fills the model, quantity, manufacturer,
 * price and shipyard fields. The other rows are joined into contract texts, which get their
 * content only when the file accepts a consortium and carries a particular flag entry. The text
 * and checkbox value caches are cleared on each call, but the placeholder cache is not, so its
 * entries are replaced key by key.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using System.Runtime.CompilerServices;
using Caliburn.Micro;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
        /// <summary>
        /// With ids set, only entries whose WordFieldName is in ids are processed, but the
        /// consortium check further down still looks at the whole ProjectInfoList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only these two caches are reset. WordTextFieldEmptyValueCache keeps earlier keys,
            // and the AddOrUpdate calls below overwrite them.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            IList<ProjectNumberInfo> prjInfoList;
            if (ids == null)
            {
                prjInfoList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                // An empty ids list matches nothing, so no entries are processed and only the
                // table section below fills the caches.
                prjInfoList = prjFileInfo.ProjectInfoList.Where(p => ids.Contains(p.WordFieldName)).ToList();
            }

            foreach (ProjectNumberInfo info in prjInfoList)
            {
                #region  公共属性处理
                // The cache starts empty on each call, so an entry is skipped only when an earlier
                // entry in this loop already stored its value under this same name.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // The rule can match either by WordFieldName or by Code, and the first match
                    // in ValidateList wins. Entries with no matching rule add nothing to any
                    // cache.
                    ValidateInfo validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == info.Name || v.Code == info.Name);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // The placeholder is the rule's Name in 【】 brackets, stored under the
                            // Word field name, so a later rule with the same field name replaces
                            // it.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "【" + validateInfo.Name + "】", (key, oldValue) => { return "【" + validateInfo.Name + "】"; });

                        }
                        if (validateInfo.IsCheckBox == "1" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // A plain checkbox gets one key per entered value. For example, field
                            // F with value 1 becomes the key F_1 with the value 1.
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "_" + info.Value, info.Value);

                        }
                        // A multiple-choice field marks each option whose member appears in the
                        // comma-separated value. For example, with value "1,3" and
                        // CheckBoxValueMember other than "Value", the options with Idx 1 and 3 are
                        // cached under their field_Value keys. Each of those keys holds the whole
                        // string "1,3".
                        if (validateInfo.Type == "multiple" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // With no select list matching CheckBoxType, no option is cached.
                            SelectInfo seleteInfo = prjFileInfo.SelectList.Where(q => q.Type == validateInfo.CheckBoxType).FirstOrDefault();
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            if (seleteInfo != null)
                            foreach (OptionInfo option in seleteInfo.OptionList)
                            {
                                var key = validateInfo.WordFieldName + "_" + option.Value;
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // Split does not trim, so "1, 3" yields " 3" and the option
                                    // with Idx 3 is not matched.
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? option.Value : option.Idx.ToString()))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, info.Value);

                                    }

                                }


                            }
                        }
                        var value = info.Value;
                        DateTime outValue;

                        // The type check ignores case. The date type keeps only year and month,
                        // datetime adds the day, and time adds hour and minutes. When the value is
                        // empty or does not parse, the raw value is kept.
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out outValue))
                        {
                            value = outValue.ToString("yyyy年M月");
                        }
                        else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out outValue))
                        {
                            value = outValue.ToString("yyyy年M月d日");
                        }
                        else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out outValue))
                        {
                            value = outValue.ToString("yyyy年M月d日 H时mm分");
                        }

                        // The key is the field name when the rule has one. Otherwise it falls back
                        // to the rule's Code, and then to the entry name. TryAdd keeps the first
                        // value stored under a key.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                        }

                        // A default value replaces whatever was entered, under the same key as
                        // the value above.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (key, oldValue) => { return validateInfo.DefaultValue; });
                        }

                    }

                }

                #endregion <summary>
            }

            #region 第一个规格型号
            // Only the first table with the specified-parameters type is used. Without such a
            // table, none of the specification or contract fields are cached.
            ProjectTable prjTable = prjFileInfo.ProjectTableList.FirstOrDefault(pt => pt.TypeId == TableNameType.SpecifiedParameters.ToString());

            if (prjTable != null)
            {
                ProjectSpecializedRowInfo itemRowRepeat = null;
                if (prjTable.TabRows != null && prjTable.TabRows.Count > 0)
                {
                    // The row flagged IsDefault counts as "specification 1". When no row has the
                    // flag, the first row is used instead.
                    itemRowRepeat = prjTable.TabRows.FirstOrDefault(tr => tr.IsDefault);
                    if (itemRowRepeat == null)
                    {

                        itemRowRepeat = prjTable.TabRows[0];
                    }


                }


                // With no row, model, manufacturer and shipyard are cached as empty strings, while
                // quantity and price are not cached at all. TryAdd leaves any value already stored
                // under these keys by the loop above.
                var modelName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["pmodel"].Value;
                StaticObj.WordTextFieldValueCache.TryAdd(Constant.Word_Field_Name_Spec_型号, modelName);

                if (itemRowRepeat != null)
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(Constant.Word_Field_Name_Spec_数量, itemRowRepeat.TabRows["pamount"].Value);
                }

                var companyName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["pproduct"].Value;
                StaticObj.WordTextFieldValueCache.TryAdd(Constant.Word_Field_Name_Spec_生产厂家, companyName);

                if (itemRowRepeat != null)
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(Constant.Word_Field_Name_Spec_单价, itemRowRepeat.TabRows["pprice"].Value);
                }

                var produceManufactureName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["pshipyard"].Value;
                StaticObj.WordTextFieldValueCache.TryAdd(Constant.Word_Field_Name_Spec_船厂, produceManufactureName);

                // These placeholders are set whether or not a row exists.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Spec_型号, "【规格型号1-型号】", (key, oldValue) => { return "【规格型号1-型号】"; });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Spec_数量, "【规格型号1-数量】", (key, oldValue) => { return "【规格型号1-数量】"; });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Spec_生产厂家, "【规格型号1-生产厂家】", (key, oldValue) => { return "【规格型号1-生产厂家】"; });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Spec_单价, "【规格型号1-单价】", (key, oldValue) => { return "【规格型号1-单价】"; });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Spec_船厂, "【规格型号1-船厂】", (key, oldValue) => { return "【规格型号1-船厂】"; });

                string emptyTemp;
                if (itemRowRepeat != null)
                {
                    List<string> specName = new List<string>();
                    List<string> ReceiptName = new List<string>();
                    List<string> ReceiptName2 = new List<string>();
                    // This list starts with the first row's model. The other rows are then
                    // appended in table order, skipping the row chosen as specification 1.
                    List<string> specName2 = new List<string>() { itemRowRepeat.TabRows["pmodel"].Value };
                    int iTemCount = 2;
                    foreach (var tabRow in prjTable.TabRows.Where(t => t != itemRowRepeat))
                    {
                        // Numbering starts at 2 because specification 1 is the chosen row. The
                        // number is written through Helper.ToChinese and used in every text built
                        // for this row.
                        var chineseCount = Helper.ToChinese(iTemCount);
                        var format = string.Format("“规格型号{0}” 【{1}】{2}生产厂家 【{3}】 {4}", chineseCount, tabRow.TabRows["pmodel"].Value, Environment.NewLine, tabRow.TabRows["pproduct"].Value, tabRow.TabRows["pshipyard"].Value);
                        specName.Add(format);
                        format = string.Format("货物分项表中关于“规格型号{0}” 【{1}】{2}生产厂家 【{3}】", chineseCount, tabRow.TabRows["pmodel"].Value, Environment.NewLine, tabRow.TabRows["pproduct"].Value);
                        ReceiptName.Add(format);
                        // Both receipt lists receive the same texts, so the two contract fields
                        // built from them get identical content.
                        ReceiptName2.Add(format);
                        specName2.Add(tabRow.TabRows["pmodel"].Value);
                        iTemCount++;

                    }

                    // Both conditions are required: the file accepts a consortium, and some
                    // project entry has the Word field name Spec_是否进入附件5原材料.
                    var needConsortium = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(p => p.WordFieldName == Constant.Spec_是否进入附件5原材料);

                    #region 合同货物分叉表

                    // AddOrUpdate overwrites any earlier value for these contract keys. When the
                    // condition is false, each key is set to an empty string rather than being
                    // left unset.
                    var qtrxm = needConsortium ? modelName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_签投人1 , qtrxm, (key, oldValue) => { return qtrxm; });

                    var qtrfrdbName = needConsortium ? companyName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_签投法人1 , qtrfrdbName, (key, oldValue) => { return qtrfrdbName; });
                    var lhtfdzs = needConsortium ? produceManufactureName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_履行地址1 , lhtfdzs, (key, oldValue) => { return lhtfdzs; });
                    var lhtcyxx = needConsortium ? string.Join(Environment.NewLine, specName) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_联合体成员_1 , lhtcyxx, (key, oldValue) => { return lhtcyxx; });
                    var lhtcyjyxx = needConsortium ? string.Join(Environment.NewLine, ReceiptName) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_联合体成员简要_1 , lhtcyjyxx, (key, oldValue) => { return lhtcyjyxx; });
                    var lhtcyjyxx2 = needConsortium ? string.Join(Environment.NewLine, ReceiptName2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(Constant.Word_fIELD_nAME_cONTRACT_lHTCYJYXX_2 , lhtcyjyxx2, (key, oldValue) => { return lhtcyjyxx2; });
                    // The models are joined with "/". For example, a chosen row with model A and
                    // two other rows with models B and C give "A/B/C".
                    var lhtcymcxx = needConsortium ? string.Join("/", specName2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_联合体成员名称_ , lhtcymcxx, (key, oldValue) => { return lhtcymcxx; });

                    #endregion
                }

                #region 合同第一个备用组合体
                // The contract placeholders are registered even when the table has no rows.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_签投人1 , "【合同货物①——签字人姓名】", (key, oldValue) => { return "【合同货物①——签字人姓名】"; });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_签投法人1 , "【合同货物①——签投法人资料：所有单位法人代表姓名】", (key, oldValue) => { return "【合同货物①——签投法人资料：所有单位法人代表姓名】"; });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_履行地址1 , "【合同货物①——履行地址】", (key, oldValue) => { return "【合同货物①——履行地址】"; });

                var emptyCount = "N";
                // The template uses "N" and underscores in place of a number and real data. It
                // matches the layout of the per-row texts built above.
                emptyTemp = string.Format("“规格型号{0}” 【{1}】{2}生产厂家 【{3}】 {4}", emptyCount, "____", Environment.NewLine, "____", "____");
                // The key is only missing when there is no chosen row, because otherwise it was
                // set above, possibly to an empty string. So the template text becomes the value
                // only in that case.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(Constant.Word_Field_Name_Contract_联合体成员_1))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(Constant.Word_Field_Name_Contract_联合体成员_1, emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_联合体成员_1 , emptyTemp, (key, oldValue) => { return emptyTemp; });

                emptyTemp = string.Format("货物分项表中关于“规格型号{0}” 【{1}】{2}生产厂家 【{3}】", emptyCount, "____", Environment.NewLine, "____");
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(Constant.Word_Field_Name_Contract_联合体成员简要_1))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(Constant.Word_Field_Name_Contract_联合体成员简要_1, emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_联合体成员简要_1 , emptyTemp, (key, oldValue) => { return emptyTemp; });
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(Constant.Word_fIELD_nAME_cONTRACT_lHTCYJYXX_2))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(Constant.Word_fIELD_nAME_cONTRACT_lHTCYJYXX_2, emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_fIELD_nAME_cONTRACT_lHTCYJYXX_2 , emptyTemp, (key, oldValue) => { return emptyTemp; });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(Constant.Word_Field_Name_Contract_联合体成员名称_ , "【合同货物①——联合体成员名称】", (key, oldValue) => { return "【合同货物①——联合体成员名称】"; });
                #endregion
            }
            #endregion

        }
    }
}
