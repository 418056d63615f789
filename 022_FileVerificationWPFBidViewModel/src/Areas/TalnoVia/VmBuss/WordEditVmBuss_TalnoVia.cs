/*
 * Fills the shared static caches on StaticObj with the values a Word document's fields should
 * show, taken from a bidder file. The single override first clears the text and checkbox caches,
 * then walks the project entries and, through each entry's matching validation rule, formats and
 * stores its text, its checkbox selections and a bracketed placeholder for empty fields. It then
 * reads the consortium table, if present, and writes fixed bidder and consortium fields with
 * AddOrUpdate, so these replace anything the general loop stored under the same keys. The
 * empty-value cache is never cleared here, so its entries carry over between calls.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia.VmBuss
{
    /// <summary>
    /// 医疗机构联合体找供应商
    /// </summary>
    public partial class WordEditVmBuss_TalnoVia : WordeEditVmBussBase
    {
        /// <summary>
        /// Passes the window manager and message box service straight to the base class; no state
        /// of its own is set up.
        /// </summary>
        public WordEditVmBuss_TalnoVia(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// 填充Word文档界面需要的数据
        /// </summary>
        /// <param name="prjFileInfo"></param>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only the text and checkbox caches are reset; the empty-value cache keeps entries
            // from earlier calls and is just added to or overwritten below.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> prjInfo = null;
            // When ids is given, each project code is compared after dropping its last six
            // characters, so a 10-character code is matched on its first 4; a non-null code
            // shorter than six characters makes Substring throw.
            if (ids != null)
            {
                prjInfo = prjFileInfo.ProjectInfoList.Where(x => x.Code != null && ids.Contains(x.Code.Substring(0, x.Code.Length - 6))).ToList();
            }
            else
            {
                prjInfo = prjFileInfo.ProjectInfoList;
            }
            foreach (var info in prjInfo)
            {
                // Entries whose Name is already a key in the text cache are skipped, so for
                // duplicate names only the first entry's rule is processed.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    #region
                    //通用
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(x => x.Id.ToString() == info.Code);
                    // Project entries with no validation rule whose Id text equals the entry's
                    // Code add nothing to any cache.
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // The placeholder for an empty field is the rule's Name wrapped in 【】,
                            // and a later rule with the same WordFieldName replaces it.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, "【" + validateInfo.Name + "】", 
                                (x, y) =>
                                {
                                    return "【" + validateInfo.Name + "】";
                                });
                        }

                        if (validateInfo.IsCheckBox == "true" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // A single-checkbox rule caches the entry's value under
                            // "WordFieldName|value"; TryAdd keeps the first value if that key
                            // already exists.
                            StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "|" + info.Value, info.Value);
                        }
                        if (validateInfo.Type == "check" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            // With no select list matching CheckBoxType, no option is cached.
                            var selectInfo = prjFileInfo.SelectList.Where(x => x.Code == validateInfo.CheckBoxType).FirstOrDefault();
                            //处理多选框的值的情况
                            if (selectInfo != null)
                            foreach (var item in selectInfo.OptionList)
                            {
                                var key = validateInfo.WordFieldName + "|" + item.Value;
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // The stored value is a comma-separated list, matched either
                                    // against option values or option indexes depending on
                                    // CheckBoxValueMember; for example "1,3" in index mode caches
                                    // the options whose Idx is 1 and 3, each under
                                    // "WordFieldName|option value".
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "ValueMember" ? item.Value : item.Idx.ToString()))
                                    {

                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, item.Value);
                                    }
                                }
                            }
                        }
                        // The raw value is shown unless the rule type is a date kind and the value
                        // parses, in which case it is reformatted to year-month-day, year-month or
                        // year only in Chinese notation; unparseable values pass through
                        // unchanged.
                        var show = info.Value;
                        DateTime date;
                        if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            show = date.ToString("yyyy年MM月dd日");
                        }
                        else if (validateInfo.Type.ToLower() == "datemonth" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            show = date.ToString("yyyy年MM月");
                        }
                        else if (validateInfo.Type.ToLower() == "dateyear" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out date))
                        {
                            show = date.ToString("yyyy年");
                        }
                        // The text cache key is the WordFieldName, or when that is empty the rule
                        // Code, or the entry Name if Code is null.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // TryAdd means the first entry that reaches a key wins; later entries
                            // mapping to the same key are ignored.
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, show);
                        }
                        else
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, show);
                        }
                        // A rule flagged to initialise from its default replaces whatever value
                        // was just stored, even a non-empty user value, with DefaultValue.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (x, y) =>
                            {
                                return validateInfo.DefaultValue;
                            });
                        }
                    }
                    #endregion
                }
            }

            #region 特些的字段的处理逻辑

            // Everything below runs only if the bidder file contains the consortium table
            // identified by this code.
            var proTable = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.TableCode == OpetionThreeMode1.YlLhtgcdjrw.CodesJuan18.title);
            if (proTable != null)
            {
                ProjectSpecializedRowInfo itemRowRepeat = null;
                if (proTable.TabRows != null && proTable.TabRows.Count > 0)
                {
                    // The lead bidder is the row with RowIndex 4, or else the first row; rows with RowIndex
                    // above 4 are treated as the other consortium members.
                    itemRowRepeat = proTable.TabRows.FirstOrDefault(x => x.RowIndex == 4);
                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = proTable.TabRows[0];
                    }
                }

                // Each row holds its cells in TabRows keyed by column name; with no lead row all
                // five bidder fields become empty strings.
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FieldAValue"].Value;
                // AddOrUpdate lets these fixed keys overwrite any value the general loop placed
                // under the same name.
                StaticObj.WordTextFieldValueCache.AddOrUpdate("【投标人名称】", bidderName, (x, y) =>
                {
                    return bidderName;
                });

                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FieldCValue"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("【信用代码】", xyCode, (x, y) =>
                {
                    return xyCode;
                });

                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FieldEValue"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("【法定代表人】", frdbName, (x, y) =>
                {
                    return frdbName;
                });


                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FieldGValue"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("【法定代表人身份证号码】", frdbsfz, (x, y) =>
                {
                    return frdbsfz;
                });

                var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FieldHValue"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("【法定代表帐户名称】", fdzs, (x, y) =>
                {
                    return fdzs;
                });

                // Empty versions of the five bidder fields all use the 【/】 placeholder.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("【投标人名称】", "【/】", (x, y) =>
                {
                    return "【/】";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("【信用代码】", "【/】", (x, y) =>
                {
                    return "【/】";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("【法定代表人】", "【/】", (x, y) =>
                {
                    return "【/】";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("【法定代表人身份证号码】", "【/】", (x, y) =>
                {
                    return "【/】";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("【法定代表帐户名称】", "【/】", (x, y) =>
                {
                    return "【/】";
                });

                if (itemRowRepeat != null)
                {
                    // Rows with RowIndex above 4 are the other members, taken in the table's own
                    // order.
                    var itemRowsRepeatGroupN = proTable.TabRows.Where(x => x.RowIndex > 4);
                    List<string> listQtr = new List<string>();
                    List<string> listCy = new List<string>();
                    List<string> listCy1 = new List<string>();
                    List<string> listCymc = new List<string>();
                    // The member name list starts with the lead bidder, so it always has at least
                    // one name.
                    listCymc.Add(itemRowRepeat.TabRows["FieldAValue"].Value);
                    // Numbering starts at 2 because the lead counts as first; with two extra rows,
                    // Helper.ToChinese receives 2 and then 3.
                    int i = 2;
                    foreach (var itemRowRepeatN in itemRowsRepeatGroupN)
                    {

                        string rn = Helper.ToChinese(i);
                        // The leader line adds the FieldHValue cell in brackets, while the
                        // participant line has only name and legal representative; listCy and
                        // listCy1 receive the same text.
                        var temp = string.Format("（第{0}名牵头人）{1}：{2}法定代表人：{3}（{4}）", rn, itemRowRepeatN.TabRows["FieldAValue"].Value, Environment.NewLine, itemRowRepeatN.TabRows["FieldEValue"].Value, itemRowRepeatN.TabRows["FieldHValue"].Value);
                        listQtr.Add(temp);
                        temp = string.Format("（第{0}名参与人）{1}：{2}法定代表人：{3}", rn, itemRowRepeatN.TabRows["FieldAValue"].Value, Environment.NewLine, itemRowRepeatN.TabRows["FieldEValue"].Value);
                        listCy.Add(temp);
                        listCy1.Add(temp);
                        listCymc.Add(itemRowRepeatN.TabRows["FieldAValue"].Value);

                        i++;
                    }
                    // Consortium text is only filled when the file accepts consortia and some
                    // project entry's code, with its last six characters removed, equals the table
                    // code.
                    var isShow = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.Code != null && x.Code.Substring(0, x.Code.Length - 6) == OpetionThreeMode1.YlLhtgcdjrw.CodesJuan18.title);

                    // When isShow is false every consortium field is still written, as an empty
                    // string, which also stops the placeholder fallback below from applying.
                    var lhtqtrxm = isShow ? bidderName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他牵头人姓名", lhtqtrxm, (x, y) =>
                    {
                        return lhtqtrxm;
                    });

                    var lhtqtrfrdbName = isShow ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他牵头人法定代表人", lhtqtrfrdbName, (x, y) =>
                    {
                        return lhtqtrfrdbName;
                    });

                    var lhtfdzs = isShow ? fdzs : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体资金账户开户行全称", lhtfdzs, (x, y) =>
                    {
                        return lhtfdzs;
                    });

                    var lhtcyxx = isShow ? string.Join(Environment.NewLine, listQtr) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他牵头人信息", lhtcyxx, (x, y) =>
                    {
                        return lhtcyxx;
                    });

                    var lhtcyjyxx = isShow ? string.Join(Environment.NewLine, listCy) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他参与人信息", lhtcyjyxx, (x, y) =>
                    {
                        return lhtcyjyxx;
                    });

                    var lhtcyjyxx2 = isShow ? string.Join(Environment.NewLine, listCy1) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他参与人信息2", lhtcyjyxx2, (x, y) =>
                    {
                        return lhtcyjyxx2;
                    });

                    // Members are joined with 、; for a lead and two more rows this gives three
                    // names in table order.
                    var lhtcymcxx = isShow ? string.Join("、", listCymc) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体（XXX、XXX（第一名牵头人）、XXX等，以下简称联合体）成员名称信息", lhtcymcxx, (x, y) =>
                    {
                        return lhtcymcxx;
                    });
                }

                // These empty placeholders are set whether or not a lead row was found.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他牵头人姓名", "【/】", (x, y) =>
                {
                    return "【/】";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他牵头人法定代表人", "【/】", (x, y) =>
                {
                    return "【/】";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体资金账户开户行全称", "【/】", (x, y) =>
                {
                    return "【/】";
                });

                var emptyRank = "X";
                // This fallback line uses X for the rank and XXX for every name, in the same
                // layout as a real leader line.
                var emptyTemp = string.Format("（第{0}名牵头人）{1}：{2}法定代表人：{3}（{4}）", emptyRank, "XXX", Environment.NewLine, "XXX", "XXX");
                // Reaches the text cache only when no lead row existed, since otherwise the key
                // was already written above.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("《✦✦✦✦✦✦✦项目名称》联合体其他牵头人信息"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("《✦✦✦✦✦✦✦项目名称》联合体其他牵头人信息", emptyTemp);
                }
                // The empty-value cache always gets the XXX template for this field, replacing any
                // earlier placeholder.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他牵头人信息", emptyTemp, (x, y) =>
                {
                    return emptyTemp;
                });

                // The participant template is built once and reused for both participant fields.
                emptyTemp = string.Format("（第{0}名参与人）{1}：{2}法定代表人：{3}", emptyRank, "XXX", Environment.NewLine, "XXX");
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("《✦✦✦✦✦✦✦项目名称》联合体其他参与人信息"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("《✦✦✦✦✦✦✦项目名称》联合体其他参与人信息", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他参与人信息", emptyTemp, (x, y) =>
                {
                    return emptyTemp;
                });

                // Same rule as the first participant field: the template is used only if no value
                // was stored for this key.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("《✦✦✦✦✦✦✦项目名称》联合体其他参与人信息2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("《✦✦✦✦✦✦✦项目名称》联合体其他参与人信息2", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体其他参与人信息2", emptyTemp, (x, y) =>
                {
                    return emptyTemp;
                });

                // The member name field falls back to 【/】 when empty, not to an XXX template.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("《✦✦✦✦✦✦✦项目名称》联合体（XXX、XXX（第一名牵头人）、XXX等，以下简称联合体）成员名称信息", "【/】", (x, y) =>
                {
                    return "【/】";
                });
            }
            #endregion
        }
    }
}
