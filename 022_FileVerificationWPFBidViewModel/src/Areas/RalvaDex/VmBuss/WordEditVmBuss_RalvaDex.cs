/*
 * Builds the values used to fill a Word template's text fields and checkboxes from a bidder file,
 * writing them into shared caches on StaticObj. The first pass walks the selected project info
 * entries and matches each one to a validation rule. From that rule it derives checkbox keys,
 * date-formatted text and default values. The second pass reads the "投标人情况表" table and picks one
 * lead row. It writes fixed keys for bidder and legal-representative details and consortium member
 * text. It also writes an "empty" message or placeholder for each of those keys. The text and
 * checkbox caches are cleared at the start of every call, but WordTextFieldEmptyValueCache is not,
 * so its entries persist and are overwritten key by key.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// Adds nothing of its own; both services are passed straight to the base class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordEditVmBuss_RalvaDex(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Overrides the base preparation step; its results are observable only through the
        /// StaticObj caches it fills, since it returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only these two caches are reset; empty-value messages from earlier calls stay and
            // are replaced only where this call writes the same key.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            //单个-子项目
            IList<ProjectNumberInfo> projectInfoList;
            // A null ids means every project info entry is used; otherwise only entries whose NO
            // appears in ids are kept.
            if (ids == null)
            {
                projectInfoList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                projectInfoList = prjFileInfo.ProjectInfoList.Where(info => ids.Contains(info.NO)).ToList();
            }
            foreach (var info in projectInfoList)
            {
                // The guard compares info.Name against cache keys, but values are stored under
                // WordFieldName, Code or Name. A later entry is therefore skipped only when an
                // earlier one was stored under that exact name.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // An entry matches a rule whose FormName and Name are joined with "表:". For
                    // example, FormName "A" and Name "B" match an info.Name of "A表:B"; with no
                    // match the entry adds nothing.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(validateInfo2 => string.Format("{0}表:{1}", validateInfo2.FormName, validateInfo2.Name) == info.Name);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // The empty message is keyed by the Word field name and overwritten on
                            // each match, so the last matching rule's text is kept.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "表内 " + validateInfo.Name + " 无内容", (addKey, oldValue) =>
                            {
                                return "表内 " + validateInfo.Name + " 无内容";
                            });
                        }

                        // Single-choice handling: the chosen option's key, "WordFieldName--Value",
                        // gets the value itself, and every other option gets
                        // Constants.WORD_UNCHECK. For example, field "f" with value "A" and
                        // options A, B, C yields f--A=A, f--B and f--C unchecked.
                        if (validateInfo.IsCheckBox == "1")
                        {
                            string checkboxKey = validateInfo.WordFieldName + "--" + info.Value;
                            if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            {
                                // TryAdd keeps the first value written for a key, so a key set
                                // earlier in the loop is not replaced.
                                StaticObj.WordCheckBoxValueCache.TryAdd(checkboxKey, info.Value);
                            }
                            // The option list comes from the select list on the same form whose
                            // ListName equals the rule's SelectMember; if none is found, only the
                            // chosen key is written.
                            var selectInfo = prjFileInfo.SelectList.Where(select => select.FormName == validateInfo.FormName && select.ListName == validateInfo.SelectMember).FirstOrDefault();
                            if (selectInfo != null)
                            {
                                foreach (var option in selectInfo.OptionList)
                                {
                                    var key = validateInfo.WordFieldName + "--" + option.Value;
                                    // Skipping the chosen key keeps the later TryAdd from being
                                    // tried against the already checked option.
                                    if (key != checkboxKey)
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, Constants.WORD_UNCHECK);
                                    }
                                }
                            }
                        }
                        // Multi-choice handling: only options found in the comma-separated
                        // info.Value get a key; unselected options get no entry at all, unlike the
                        // single-choice branch.
                        if (validateInfo.Type == "复选框" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            var selectInfo = prjFileInfo.SelectList.Where(select => select.FormName == validateInfo.FormName && select.ListName == validateInfo.CheckBoxType).FirstOrDefault();
                            if (selectInfo != null)
                            {
                                foreach (var option in selectInfo.OptionList)
                                {
                                    var key = validateInfo.WordFieldName + "--" + option.Value;
                                    if (!string.IsNullOrEmpty(info.Value))
                                    {
                                        string[] arr = info.Value.Split(',');
                                        // CheckBoxValueMember decides whether stored tokens are
                                        // compared with option.Value or option.Idx. For example, a
                                        // value of "1,3" compared by Idx selects the options with
                                        // Idx 1 and 3. Split does not trim, so "1, 3" yields " 3",
                                        // which matches nothing.
                                        if (arr.Contains(validateInfo.CheckBoxValueMember == "Value" ? option.Value : option.Idx.ToString()))
                                        {
                                            StaticObj.WordCheckBoxValueCache.TryAdd(key, option.Value);
                                        }
                                    }
                                }
                            }
                        }
                        // The raw value is the fallback; each date branch replaces it only when
                        // parsing succeeds, so unparsable text passes through unchanged.
                        string wordFieldValue = info.Value;
                        // Only one of the three branches can apply, chosen by the rule's Type;
                        // parsing uses the current culture's date rules.
                        if (validateInfo.Type.ToLower() == "日期" && !string.IsNullOrEmpty(info.Value))
                        {
                            //针对word文件无法支持日期格式进行转换
                            if (DateTime.TryParse(info.Value, out DateTime dateTime))
                            {
                                wordFieldValue = dateTime.ToString("yyyy年MM月dd日");
                            }
                        }
                        else if (validateInfo.Type.ToLower() == "日期时间" && !string.IsNullOrEmpty(info.Value))
                        {
                            //针对word文件无法支持日期格式进行转换
                            if (DateTime.TryParse(info.Value, out DateTime dateTime))
                            {
                                wordFieldValue = dateTime.ToString("yyyy年MM月dd日 HH:mm:ss");
                            }
                        }
                        else if (validateInfo.Type.ToLower() == "时间" && !string.IsNullOrEmpty(info.Value))
                        {
                            //针对word文件无法支持日期格式进行转换
                            if (DateTime.TryParse(info.Value, out DateTime dateTime))
                            {
                                wordFieldValue = dateTime.ToString("HH:mm:ss");
                            }
                        }

                        // The key falls back from WordFieldName to Code to info.Name, in that
                        // order.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, wordFieldValue);
                        }
                        else
                        {
                            // TryAdd means a value already stored under this Word field name by an
                            // earlier entry is kept.
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, wordFieldValue);
                        }
                        //固定默认值
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            // The same key fallback is used here, and AddOrUpdate replaces
                            // whatever the entry's own value put there with DefaultValue.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (addKey, oldValue) =>
                            {
                                return validateInfo.DefaultValue;
                            });
                        }
                    }
                }
            }


            //各家共同拥有信息
            var projectTableInfo = prjFileInfo.ProjectTableList.FirstOrDefault(tab => tab.TableName.Equals("投标人情况表"));
            // Without this table none of the fixed bidder or consortium keys below are written,
            // neither values nor empty messages.
            if (projectTableInfo != null)
            {
                ProjectSpecializedRowInfo itemRowRepeat = null;
                if (projectTableInfo.TabRows != null && projectTableInfo.TabRows.Count > 0)
                {
                    // The lead row is the first whose bidderType is "1" or "8" or whose hdwtw is
                    // "1". When none qualifies, the first row is used; with no rows at all, the
                    // lead stays null.
                    itemRowRepeat = projectTableInfo.TabRows.FirstOrDefault(tab => (tab.TabRows["bidderType"].Value == "1" 
                    || tab.TabRows["hdwtw"].Value == "1"
                    || tab.TabRows["bidderType"].Value == "8"));
                    if (itemRowRepeat == null)
                        itemRowRepeat = projectTableInfo.TabRows[0];
                }
                // With no lead row, each fixed key gets an empty string rather than being left
                // out.
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["bidderName"].Value;
                // AddOrUpdate lets these fixed keys override any value the first pass stored under
                // the same names.
                StaticObj.WordTextFieldValueCache.AddOrUpdate("ztbrmc", bidderName, (addKey, oldValue) =>
                {
                    return bidderName;
                });
                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["bidderCode"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("ztbrtyshxym", xyCode, (addKey, oldValue) =>
                {
                    return xyCode;
                });
                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["frdbName"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("frdbName", frdbName, (addKey, oldValue) =>
                {
                    return frdbName;
                });

                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["frdbsfz"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("frdbsfz", frdbsfz, (addKey, oldValue) =>
                {
                    return frdbsfz;
                });
                var fddbrshzh = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["frdbshzh"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("fddbrshzh", fddbrshzh, (addKey, oldValue) =>
                {
                    return fddbrshzh;
                });
                // These messages are written whenever the table exists, even when it has no rows.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ztbrmc", "投标人情况表 投标人名称 无内容", (addKey, oldValue) =>
                {
                    return "投标人情况表 投标人名称 无内容";
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("ztbrtyshxym", "投标人情况表 统一社会信用代码 无内容", (addKey, oldValue) =>
                {
                    return "投标人情况表 统一社会信用代码 无内容";
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("frdbName", "投标人情况表 法人代表名称 无内容", (addKey, oldValue) =>
                {
                    return "投标人情况表 法人代表名称 无内容";
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("frdbsfz", "投标人情况表 法人代表身份证 无内容", (addKey, oldValue) =>
                {
                    return "投标人情况表 法人代表身份证 无内容";
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("fddbrshzh", "投标人情况表 法定代表人社会信用代码 无内容", (addKey, oldValue) =>
                {
                    return "投标人情况表 法定代表人社会信用代码 无内容";
                });

                //联合体主表
                if (itemRowRepeat != null)
                {
                    // cyxxList holds full member lines, while the two cyjyxx lists hold the same
                    // lines without the ID number. cymcList starts with the lead's name, so the
                    // lead is always first in the name list.
                    List<string> cyxxList = new List<string>();
                    List<string> cyjyxxList = new List<string>();
                    List<string> cyjyxxList2 = new List<string>();
                    List<string> cymcList = new List<string> { itemRowRepeat.TabRows["bidderName"].Value };

                    // Numbering starts at 2 because the lead counts as the first consortium party;
                    // the index goes through Helper.ToChinese before being put into the text.
                    int currentIndex = 2;
                    // Members are rows with bidderType "2" or "3" whose collapsed value is not
                    // "0", kept in table order.
                    var lhtMemberList = projectTableInfo.TabRows.Where(tabrows => (tabrows.TabRows["bidderType"].Value == "2" || tabrows.TabRows["bidderType"].Value == "3")
                    && tabrows.TabRows["collapsed"].Value != "0");
                    foreach (var item in lhtMemberList)
                    {
                        string cxxsd = FileVerification.Common.Helper.ToChinese(currentIndex);
                        //横座齐全-联合体成员信息
                        string cyxxString = string.Format("联合体{0}名称：{1}{2}联合体{0}法定代表人{3}，身份证号{4}", cxxsd, item.TabRows["bidderName"].Value, Environment.NewLine, item.TabRows["frdbName"].Value, item.TabRows["frdbsfz"].Value);
                        cyxxList.Add(cyxxString);

                        //横座齐全-联合体成员信息
                        cyxxString = string.Format("联合体{0}名称：{1}{2}联合体{0}法定代表人{3}", cxxsd, item.TabRows["bidderName"].Value, Environment.NewLine, item.TabRows["frdbName"].Value);
                        cyjyxxList.Add(cyxxString);
                        // Both lists receive identical strings, so lhtcyjyxx and lhtcyjyxx2 end up
                        // with the same content.
                        cyjyxxList2.Add(cyxxString);

                        cymcList.Add(item.TabRows["bidderName"].Value);
                        currentIndex++;
                    }

                    // Both the file flag and the mere presence of an entry with this name are
                    // needed; that entry's value is not read.
                    bool isAcceptConsortiums = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.Name == "投标文件承诺书:是否接受联合体投标");
                    // When the consortium flag is false, these keys are still written, but as
                    // empty strings. That also stops the placeholder checks further down from
                    // adding anything.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrxm", isAcceptConsortiums ? bidderName : "", (addKey, oldValue) =>
                    {
                        return isAcceptConsortiums ? bidderName : "";
                    });
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("qtrfrdbName", isAcceptConsortiums ? frdbName : "", (addKey, oldValue) =>
                    {
                        return isAcceptConsortiums ? frdbName : "";
                    });
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtfdzs", isAcceptConsortiums ? fddbrshzh : "", (addKey, oldValue) =>
                    {
                        return isAcceptConsortiums ? fddbrshzh : "";
                    });
                    // Joining an empty member list gives an empty string, so a lead with no
                    // members still produces an empty value here.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyxx", isAcceptConsortiums ? string.Join(Environment.NewLine, cyxxList) : "", (addKey, oldValue) =>
                    {
                        return isAcceptConsortiums ? string.Join(Environment.NewLine, cyxxList) : "";
                    });
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyjyxx", isAcceptConsortiums ? string.Join(Environment.NewLine, cyjyxxList) : "", (addKey, oldValue) =>
                    {
                        return isAcceptConsortiums ? string.Join(Environment.NewLine, cyjyxxList) : "";
                    });

                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcyjyxx2", isAcceptConsortiums ? string.Join(Environment.NewLine, cyjyxxList2) : "", (addKey, oldValue) =>
                    {
                        return isAcceptConsortiums ? string.Join(Environment.NewLine, cyjyxxList2) : "";
                    });
                    // Names are comma-joined with the lead first; for example, lead "A" with
                    // members "B" and "C" gives "A,B,C".
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("lhtcymcxx", isAcceptConsortiums ? string.Join(",", cymcList) : "", (addKey, oldValue) =>
                    {
                        return isAcceptConsortiums ? string.Join(",", cymcList) : "";
                    });
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrxm", "投标人情况表 尚未填写牵头人", (addKey, oldValue) =>
                {
                    return "投标人情况表 尚未填写牵头人";
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfrdbName", "投标人情况表 尚未填写牵头人", (addKey, oldValue) =>
                {
                    return "投标人情况表 尚未填写牵头人";
                });
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtfdzs", "联合体投标份额填写情况 尚未填写", (addKey, oldValue) =>
                {
                    return "联合体投标份额填写情况 尚未填写";
                });

                // The separator takes the place of the ordinal in the template, so the placeholder
                // shows a line break and "-" where the member number would be. The name and
                // representative slots are filled with "--".
                var fg = Environment.NewLine + "-";
                var emptyTemp = string.Format("联合体{0}名称：{1}{2}联合体{0}法定代表人{3}，身份证号{4}", fg, "--", Environment.NewLine, "--", "--");
                // This key is missing only when there was no lead row, so the placeholder becomes
                // the value only in that case.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyxx", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyxx", emptyTemp, (addKey, oldValue) =>
                {
                    return emptyTemp;
                });


                // emptyTemp is reused with the shorter template, and it serves as the placeholder
                // for both lhtcyjyxx and lhtcyjyxx2.
                emptyTemp = string.Format("联合体{0}名称：{1}{2}联合体{0}法定代表人{3}", fg, "--", Environment.NewLine, "--");
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx", emptyTemp, (addKey, oldValue) =>
                {
                    return emptyTemp;
                });

                // As above, this placeholder is added only when no lead row was found.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx2", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx2", emptyTemp, (addKey, oldValue) =>
                {
                    return emptyTemp;
                });

                // Unlike the other consortium keys, lhtcymcxx gets a text message but no
                // placeholder value when there is no lead row.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcymcxx", "联合体成员名称信息 尚未填写", (addKey, oldValue) =>
                {
                    return "联合体成员名称信息 尚未填写";
                });
            }
        }
    }
}
