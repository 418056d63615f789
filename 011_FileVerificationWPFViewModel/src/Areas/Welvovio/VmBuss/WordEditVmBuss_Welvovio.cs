/*
 * Turns a bidder file's project entries into the text and check-box values used to fill Word
 * fields, and stores them in the shared static caches on StaticObj. The one override clears the
 * two value caches and records a fixed text field. It then matches each chosen project entry to
 * the validation rule whose Code equals the entry's Name, and caches its text, placeholder,
 * check-box and formatted date values. It ends with fixed rules for one numbering field and two
 * check boxes. Because the caches are static, each call replaces what an earlier call wrote there,
 * and other code reads the results from the caches afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Common.Entities;
using FileVerification.WPF.ViewModelBase;
using Newtonsoft.Json;
using System.Dynamic;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio.VmBuss
{
	public partial class WordEditVmBuss_Welvovio : FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase
    {
        public WordEditVmBuss_Welvovio(IWindowManager windowManager,IMessageBoxService messageBoxService) : base(windowManager,messageBoxService)
        {

        }

        /// <summary>
        /// A null ids uses every project entry; otherwise only entries whose Id is in ids are
        /// walked. The closing rules for FFB1 and the two check boxes still look at the whole list.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // The empty-value placeholder cache is not cleared here, so its entries from earlier
            // calls stay and are only overwritten per field.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            var textFieldYM = Constants.TICKLE_WORD_YM;
            // Only the presence of an entry with this name matters, not its value.
            if (prjFileInfo.ProjectInfoList.Any(c => c.Name == FileVerificationConstants.FIELD_EBID_FILE_SXWSTBSWH))
            {
                textFieldYM = Constants.TICKLE_WORD_WY;
            }

            // This key is written before the loop, so a project entry whose Name equals
            // WORD_FIELD_PEL2 is skipped by the ContainsKey check below.
            StaticObj.WordTextFieldValueCache.TryAdd(FileVerificationConstants.WORD_FIELD_PEL2, textFieldYM);

            IList<ProjectNumberInfo> infoList;
            if (ids == null)
            {
                infoList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                infoList = prjFileInfo.ProjectInfoList.Where(c => ids.Contains(c.Id)).ToList();
            }
            foreach (var info in infoList)
            {
                // The check is on the entry's Name, while values may be stored under a Word field
                // name. It therefore only skips entries whose Name is already a key, such as the
                // PEL2 field or a Name already cached by an earlier entry.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // Entries with no matching validation rule add nothing to any cache.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(c => c.Code == info.Name);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // The placeholder is the prefix, the rule's Name and the suffix; a
                            // later entry for the same field replaces it.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, Constants.PEZHH_EMPTY_PREFIX + validateInfo.Name + Constants.PEZHH_EMPTY_SUFFIX, (key, oldValue) =>
                            {
                                return Constants.PEZHH_EMPTY_PREFIX + validateInfo.Name + Constants.PEZHH_EMPTY_SUFFIX;
                            });
                        }

                        if (validateInfo.IsCheckBox == FileVerificationConstants.BOOLEAN_TRUE)
                        {
                            if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            {
                                // The key joins the field name and the entry's value with
                                // BAR_WITH_SPACE, so each distinct value gets its own key. TryAdd
                                // keeps the first one written.
                                StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + FileVerificationConstants.BAR_WITH_SPACE + info.Value, info.Value);
                            }

                        }
                        if (validateInfo.Type == FileVerificationConstants.UI_TYPE_CHECKBOX && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // With no select list for WordSelectInfoCode, no option is cached.
                            var defaultSelectedVal = prjFileInfo.SelectList.Where(c => c.Code == validateInfo.WordSelectInfoCode).FirstOrDefault();
                            var kvList = new Dictionary<string, string>();
                            if (defaultSelectedVal != null)
                            foreach (var item in defaultSelectedVal.OptionList)
                            {
                                // Every option gets a key, but only options picked in the entry's
                                // value are cached.
                                var key = validateInfo.WordFieldName + FileVerificationConstants.BAR_WITH_SPACE + item.Value;
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // For example, with info.Value "2,5" and Idx used as the
                                    // compared value, the options with Idx 2 and 5 are cached
                                    // under their option Value. Splitting is on bare commas with
                                    // no trimming, so "2, 5" would not match option 5.
                                    var val = validateInfo.CheckBoxValueMember == FileVerificationConstants.UI_VALUE_MEMBER_VALUE ? item.Value : item.Idx.ToString(); //如果 CheckBoxValueMember==File_XmglInfo.ui_value_member_value 取item.Value else item.Idx.ToString()
                                    if (info.Value.Split(new char[] { ',' }).Contains(val))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, item.Value);
                                    }
                                }
                            }
                        }

                        // A value that fails to parse as a date keeps its raw text; the type match
                        // ignores case.
                        var tmpValue = info.Value;
                        if (validateInfo.Type.ToLower() == Constants.UI_TYPE_DATE && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var dt_value))
                        {
                            tmpValue = dt_value.ToString(Constants.FMT_DATE);
                        } 
                        else if (validateInfo.Type.ToLower() == Constants.UI_TYPE_DATETIME && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var dt_value1))
                        {
                            tmpValue = dt_value1.ToString(Constants.FMT_DATETIME);
                        }   
                        else if (validateInfo.Type.ToLower() == Constants.UI_TYPE_MONTH && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var dt_value2))
                        {
                            tmpValue = dt_value2.ToString(Constants.FMT_MONTH);
                        }


                        // Without a Word field name, the rule's Code is the key, falling back to
                        // the entry's Name. Since the rule matched on Code == Name, both are
                        // normally the same.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, tmpValue);

                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, tmpValue);

                        }

                        //ValidateInfo数据库中的默认值优先级大于Validate.json中的默认值
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            // This replaces the value just added, even when DefaultValue is empty,
                            // and uses the same key choice as above.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (key, oldValue) =>
                            {
                                return validateInfo.DefaultValue;
                            });
                        }

                    }
                }
            }

            // Only the first entry with each name is read.
            var DbfsyOneNumber = prjFileInfo .ProjectInfoList.Where(c => c.Name == FileVerificationConstants.FIELD_EBID_FILE_DBFSYONENUMBER).Select(c => c.Value).FirstOrDefault();
            var DbfsyTwoNumber = prjFileInfo.ProjectInfoList.Where(c => c.Name == FileVerificationConstants.FIELD_EBID_FILE_DBFSYTWONUMBER).Select(c => c.Value).FirstOrDefault();
            // One wins over Two, and "1" is used when both are empty or missing. For example, One
            // "" and Two "3" give FFB1 = "3".
            if (!string.IsNullOrEmpty(DbfsyOneNumber))
            {
                StaticObj.WordTextFieldValueCache.AddOrUpdate(FileVerificationConstants.WORD_FIELD_FFB1, DbfsyOneNumber, (key, oldValue) =>
                {
                    return DbfsyOneNumber;
                });
            }
            else if (!string.IsNullOrEmpty(DbfsyTwoNumber))
            {
                StaticObj.WordTextFieldValueCache.AddOrUpdate(FileVerificationConstants.WORD_FIELD_FFB1, DbfsyTwoNumber, (key, oldValue) =>
                {
                    return DbfsyTwoNumber;
                });
            }
            else
            {
                StaticObj.WordTextFieldValueCache.AddOrUpdate(FileVerificationConstants.WORD_FIELD_FFB1, "1", (key, oldValue) =>
                {
                    return "1";
                });
            }


            // The bitwise | tests all three names and means "any of them". An entry with any of
            // these names, whatever its value, unchecks O; with none of them, O is checked.
            if (prjFileInfo.ProjectInfoList.Any(c => c.Name == FileVerificationConstants.FIELD_EBID_FILE_DBFS | c.Name == FileVerificationConstants.FIELD_EBID_FILE_DBFSYONENUMBER | c.Name == FileVerificationConstants.FIELD_EBID_FILE_DBFSYTWONUMBER))
            {
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(FileVerificationConstants.WORD_CHECK_O, Constants.WORD_UNCHECK, (key, oldValue) =>
                {
                    return Constants.WORD_UNCHECK;
                });
            }
            else
            {
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(FileVerificationConstants.WORD_CHECK_O, Constants.WORD_CHECK, (key, oldValue) =>
                {
                    return Constants.WORD_CHECK;
                });
            }

            //湖北省省内企业才能勾选省内企业，非省内企业不能勾选
            if (prjFileInfo.ProjectInfoList.Any(c => c.Name == FileVerificationConstants.FIELD_EBID_IS_HUBEI_PROVINCE & c.Value == FileVerificationConstants.WORD_TRUE))
            {
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(FileVerificationConstants.WORD_CHECK_N, Constants.WORD_CHECK, (key, oldValue) =>
                {
                    return Constants.WORD_CHECK;
                });
            }
            else
            {
                StaticObj.WordCheckBoxValueCache.AddOrUpdate(FileVerificationConstants.WORD_CHECK_N, Constants.WORD_UNCHECK, (key, oldValue) =>
                {
                    return Constants.WORD_UNCHECK;
                });
            }

        }
	}
}
