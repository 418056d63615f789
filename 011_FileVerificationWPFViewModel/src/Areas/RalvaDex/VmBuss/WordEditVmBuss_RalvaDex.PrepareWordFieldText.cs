/*
 * Fills the shared static Word field caches from a bidder file, so document generation can later
 * read text values and checkbox markers by key. The method clears the text and checkbox caches and
 * seeds a few fixed keys. It then walks the project items and turns each one that has a matching
 * validation entry into a text value, checkbox keys, or both. After that loop, fixed sections add
 * or overwrite keys using project tables, XML templates under the config's NodeName element, and
 * values chosen by the TENDER_PJFS code. Later writes win over loop values under the same key.
 * Several template blocks run only when the loop already put their gating key in the cache, so the
 * order of the steps matters.
 */
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class WordEditVmBuss_RalvaDex : WordeEditVmBussBase
    {
        /// <summary>
        /// Results go into StaticObj caches rather than a return value, so callers read those
        /// caches after this returns. A second call discards the text and checkbox values of the
        /// first. When ids is given, the loop covers only project items whose Name is in ids, and
        /// an empty list covers none. The fixed sections after the loop run in every case.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {

            // Scratch variable reused by several sections below. Each section assigns it before
            // its own write.
            string content;
            // Only the text and checkbox caches are reset here. WordTextFieldEmptyValueCache is
            // not cleared, so its entries carry over from earlier calls.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            // Seeded as empty so both keys exist even when no 定标办法 case below fills them. Because
            // the loop skips any item whose Name is already a key, project items named like these
            // keys are never processed.
            StaticObj.WordTextFieldValueCache.TryAdd("投标地点", "");
            StaticObj.WordTextFieldValueCache.TryAdd("开标地点", "");

            // The result depends only on whether an item with that Name exists, not on its value.
            // If one exists the field gets 是; otherwise it keeps 未同步.
            string psfgw_sfsync= "未同步";
            if (prjFileInfo.ProjectInfoList.Any(p => p.Name == "评审结果是否已同步"))
            {
                psfgw_sfsync = "是";
            }
            StaticObj.WordTextFieldValueCache.TryAdd("评审结果提前公示是否已同步", psfgw_sfsync);


            IList<ProjectNumberInfo> targetPrjFileInfoList;
            // A null ids selects the whole list. Otherwise the list is filtered by Name, and
            // duplicates in ids have no effect.
            if (ids == null)
            {
                targetPrjFileInfoList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                targetPrjFileInfoList = prjFileInfo.ProjectInfoList.Where(p => ids.Contains(p.Name)).ToList();
            }
            foreach (var _info in targetPrjFileInfoList)
            {
                var info = _info;
                // Skips items whose Name is already a key. The check uses Name, but the write
                // below may use WordFieldName or Code instead, so it does not guard every later
                // write. For those writes, TryAdd keeps whichever value arrived first.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    {

                        // The validation entry is matched by Name and supplies the Word field
                        // name, the type and the checkbox settings. An item without such an entry
                        // writes nothing at all.
                        var info_validate = prjFileInfo.ValidateList.FirstOrDefault(p => p.Name == info.Name);
                        if (info_validate != null)
                        {

                            if (!String.IsNullOrEmpty(info_validate.WordFieldName))
                            {
                                // The update delegate returns the stored value, so this call only
                                // ever adds. A field keeps the first 未填写 message it got, even
                                // across calls, because this cache is not cleared.
                                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(info_validate.WordFieldName, "未填写" + info_validate.Name, (key, value2) =>
                                  {
                                      return value2;
                                  });
                            }
                            //前置判断
                            if (info_validate.IsCheckBox == "1" && !string.IsNullOrEmpty(info_validate.WordFieldName))
                            {
                                // Checkbox keys are the field name, an underscore and an option
                                // value. Field F with value 2 gives the key F_2, stored with the
                                // value itself as the marker for a ticked box.
                                string key11 = info_validate.WordFieldName + "_" + info.Value;
                                if (!string.IsNullOrEmpty(info_validate.WordFieldName))
                                {
                                    StaticObj.WordCheckBoxValueCache.TryAdd(key11, info.Value);
                                }
                                //将选项表中跟当前选择项同一组的其他选项赋值未选中状态
                                var cur_select = prjFileInfo.SelectList.Where(p => p.Memo == info.Memo).FirstOrDefault();          //查找对应选项表
                                // The option table is found by Memo, not by Code. With no match,
                                // only the chosen key is written. For options 1, 2 and 3 with 2
                                // chosen, F_1 and F_3 are added as WORD_UNCHECK. TryAdd never
                                // overwrites, so a key already present keeps its earlier marker.
                                if (cur_select != null)
                                {
                                    foreach (var info_select in cur_select.OptionList)
                                    {
                                        string key_word_map = info_validate.WordFieldName + "_" + info_select.Value;
                                        if (key_word_map != key11)
                                        {
                                            StaticObj.WordCheckBoxValueCache.TryAdd(key_word_map, FileVerification.Common.Entities.Constants.WORD_UNCHECK);
                                        }
                                    }
                                }
                            }
                            // Handles multi-select groups. This option table is found by Code
                            // equal to the item's Name, and the item Value is a comma list. Only
                            // options whose token appears get a key, marked with the option value.
                            // Unlisted options get no key in this branch, and an empty Value ticks
                            // none.
                            if (info_validate.Type == "checkboxgroup" && !String.IsNullOrEmpty(info_validate.CheckBoxType))
                            {
                                var cur_select = prjFileInfo.SelectList.Where(p => p.Code == info.Name).FirstOrDefault();       //查找对应选项表
                                if (cur_select != null)
                                {
                                    foreach (var info_select in cur_select.OptionList)
                                    {
                                        string key11 = info_validate.WordFieldName + "_" + info_select.Value;
                                        if (!String.IsNullOrEmpty(info.Value))
                                        {
                                            // Splitting on a comma does not trim the parts, so a
                                            // token keeps any spaces around it when it is
                                            // compared.
                                            var info_validateArrs = info.Value.Split(',');
                                            // When CheckBoxValueMember is text, tokens are
                                            // compared with the option text; otherwise they are
                                            // compared with the option Idx as a string. In index
                                            // mode, Value 0,2 ticks the options with Idx 0 and 2.
                                            if (info_validateArrs.Contains(info_validate.CheckBoxValueMember == "text" ? info_select.Value : (info_select.Idx.ToString())))
                                            {
                                                StaticObj.WordCheckBoxValueCache.TryAdd(key11, info_select.Value);
                                            }
                                        }
                                    }
                                }
                            }
                            // Starts as the raw value. Only the date-like types below reformat it,
                            // and only when the value parses.
                            string value = info.Value;

                            DateTime ttdt;
                            // Type is compared case-insensitively through ToLower. An empty value,
                            // or one DateTime.TryParse rejects, keeps its raw text. The datetime
                            // and date types both print year, 年, month, 月, day and 日 without
                            // leading zeros, so any time part is dropped.
                            if (info_validate.Type.ToLower() == "datetime" && !String.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out ttdt))
                            {
                                value = ttdt.ToString("yyyy年M月d日");
                            }
                            else if (info_validate.Type.ToLower() == "date" && !String.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out ttdt))
                            {
                                value = ttdt.ToString("yyyy年M月d日");
                            }
                            else if (info_validate.Type.ToLower() == "month" && !String.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out ttdt))
                            {
                                // The month type prints only year and month, and the parsed day is
                                // discarded.
                                value = ttdt.ToString("yyyy年M月");
                            }

                            // The key is WordFieldName when set, else Code, else the item Name. If
                            // two items map to the same key, TryAdd keeps the first item's value.
                            if (string.IsNullOrEmpty(info_validate.WordFieldName))
                            {
                                StaticObj.WordTextFieldValueCache.TryAdd(info_validate.Code ?? info.Name, value);
                            }
                            else
                            {
                                StaticObj.WordTextFieldValueCache.TryAdd(info_validate.WordFieldName, value);
                            }

                            //关联带出值
                            if (info_validate.IsInitValueByDefaultValue)
                            {
                                // When the flag is set, DefaultValue replaces what the step above
                                // stored under the same key. It also replaces a value an earlier
                                // item placed there, since AddOrUpdate overwrites.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(info_validate.WordFieldName) ? (info_validate.Code ?? info.Name) : info_validate.WordFieldName, info_validate.DefaultValue, (key, value2) =>
                                {
                                    return info_validate.DefaultValue;
                                });
                            }
                        }
                    }
                }
            }
            #region 制作内容特殊处理
            {
                // Runs after the loop, so it overwrites any loop value under 制作内容 and 制作规格. The
                // two lookups differ in code, Z001 versus Z002, and in the final flag passed to
                // GetZzContent. An empty result falls back to 未填写 for the first and / for the
                // second.
                content = Env_RalvaDex.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "Z001", true);     //制作内容
                if (string.IsNullOrEmpty(content))
                {
                    content = "未填写";
                }
                StaticObj.WordTextFieldValueCache.AddOrUpdate("制作内容", content, (key, value2) =>
                {
                    return content;
                });

                content = Env_RalvaDex.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "Z002", false);
                if (string.IsNullOrEmpty(content))
                {
                    content = "/";
                }
                StaticObj.WordTextFieldValueCache.AddOrUpdate("制作规格", content, (key, value2) =>
                {
                    return content;
                });
            }
            #endregion
            #region 设备开机维护特殊处理
            {
                // Values for S001 and S002 are stored under those same codes as keys. They fall
                // back to 无 when the lookup returns null or empty, and they overwrite any loop
                // value under those keys.
                content = Env_RalvaDex.GetFBTableRowValueInfo(prjFileInfo, prjFileInfo.ProjectTableList, "S001");
                if (string.IsNullOrEmpty(content))
                {
                    content = "无";
                }
                StaticObj.WordTextFieldValueCache.AddOrUpdate("S001", content, (key, value2) =>
                {
                    return content;
                });

                content = Env_RalvaDex.GetFBTableRowValueInfo(prjFileInfo, prjFileInfo.ProjectTableList, "S002");
                if (string.IsNullOrEmpty(content))
                {
                    content = "无";
                }
                StaticObj.WordTextFieldValueCache.AddOrUpdate("S002", content, (key, value2) =>
                {
                    return content;
                });
            }
            #endregion

            string zbhxr = "";
            // This is null when the config has no NodeName element. Each template block below
            // either checks for null or uses the null-conditional operator before reading
            // templates.
            var NodeName = prjFileInfo.XElementConfig.Element("NodeName");
            // pbfs is the value of the item whose Code is TENDER_PJFS. A null value, or one
            // matching no case, leaves dbfs and zbhxr as empty strings, and those are still
            // written after the switch.
            string pbfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "TENDER_PJFS").Select(p => p.Value).FirstOrDefault();
            string jsbPsfs = "";
            string swbPsfs = "";
            string dbfs = "";
            string content_pjbhg = "";
            // Most case groups read the JSB_PSFS and SWB_PSFS values, which pick InputInfo
            // templates by their 编码 attribute. They build text from EleBDCX children, then read
            // 定标办法 and 中标候选人 by Name. B and E build no template text, and G1 and G2 read only the
            // last two values.
            switch (pbfs)
            {
                case "A1":
                case "A2":
                case "A3":
                    {
                        jsbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "JSB_PSFS").Select(p => p.Value).FirstOrDefault();
                        swbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "SWB_PSFS").Select(p => p.Value).FirstOrDefault();
                        // Runs only if the loop already put this key in the cache. Without it, the
                        // summary key is not written. This block uses the template with the fixed
                        // code TENDERER.
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("投标方综合评价") && NodeName != null)
                        {
                            var Alls = NodeName.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == "TENDERER");
                            if (Alls != null)
                            {
                                var SNs = new List<string>();
                                // Each EleBDCX with a 款式 attribute yields one line, and others are
                                // skipped. The matching 值类型 fills placeholder {0} of the pattern
                                // with the value of the item named PD001, and other entries are
                                // copied verbatim. Lines are joined with Environment.NewLine, so
                                // two entries give two lines and none gives an empty string.
                                foreach (var item in Alls.Elements("EleBDCX"))
                                {
                                    if (item.Attribute("款式") != null)
                                    {
                                        if (item.Attribute("值类型") != null && item.Attribute("值类型").Value == "评标方可进入开标地点")
                                        {
                                            SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "PD001").Select(p => p.Value).FirstOrDefault()));
                                        }
                                        else
                                        {
                                            SNs.Add(item.Attribute("款式").Value);
                                        }
                                    }
                                }
                                string psfssStr = String.Join(Environment.NewLine, SNs);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标方综合评价汇总文本", psfssStr, (key, value2) =>
                                {
                                    return psfssStr;
                                });
                            }
                        }
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("投标方综合评价-进入开标地点") && NodeName != null)
                        {
                            // Here the template is picked by the JSB_PSFS value rather than a
                            // fixed code. A value matching no InputInfo writes nothing. The 待评标方编号
                            // entry fills {0} from item TICD002.
                            var Alls = NodeName.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == jsbPsfs);
                            if (Alls != null)
                            {
                                var SNs = new List<string>();
                                foreach (var item in Alls.Elements("EleBDCX"))
                                {
                                    if (item.Attribute("款式") != null)
                                    {
                                        if (item.Attribute("值类型") != null && item.Attribute("值类型").Value == "待评标方编号")
                                        {
                                            SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD002").Select(p => p.Value).FirstOrDefault()));
                                        }
                                        else
                                        {
                                            SNs.Add(item.Attribute("款式").Value);
                                        }
                                    }
                                }
                                string psfssStr = String.Join(Environment.NewLine, SNs);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标方综合评价-进入投标金额填报", psfssStr, (key, value2) =>
                                {
                                    return psfssStr;
                                });
                            }
                        }
                        // Gated on TechArticlesListSwb rather than NodeName. If NodeName is
                        // missing or no template matches SWB_PSFS, an empty string is still
                        // written, so the target key exists whenever the gate passes. The pattern
                        // is the template's own 款式 attribute, filled from TICD003.
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("工程特征评标内容") && prjFileInfo.TechArticlesListSwb != null)
                        {
                            string detailEva = "";
                            var Alls = NodeName?.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == swbPsfs);
                            if (Alls != null)
                            {
                                detailEva = String.Format(Alls.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD003").Select(p => p.Value).FirstOrDefault());
                            }
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("工程特征评分表评标内容", detailEva, (key, value2) =>
                            {
                                return detailEva;
                            });
                        }
                        // Both values are read by Name, and FirstOrDefault gives null when no item
                        // has that Name.
                        dbfs = prjFileInfo.ProjectInfoList.Where(p => p.Name == "定标办法").Select(p => p.Value).FirstOrDefault();
                        zbhxr = prjFileInfo.ProjectInfoList.Where(p => p.Name == "中标候选人").Select(p => p.Value).FirstOrDefault();
                    }
                    break;
                case "B":
                    {
                        // B reads the same four values but builds no template text, so only the
                        // 定标办法 and 中标候选人 writes after the switch result from it.
                        jsbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "JSB_PSFS").Select(p => p.Value).FirstOrDefault();
                        swbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "SWB_PSFS").Select(p => p.Value).FirstOrDefault();
                        dbfs = prjFileInfo.ProjectInfoList.Where(p => p.Name == "定标办法").Select(p => p.Value).FirstOrDefault();
                        zbhxr = prjFileInfo.ProjectInfoList.Where(p => p.Name == "中标候选人").Select(p => p.Value).FirstOrDefault();
                    }
                    break;
                case "C1":
                case "C2":
                case "C3":
                    {
                        jsbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "JSB_PSFS").Select(p => p.Value).FirstOrDefault();
                        swbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "SWB_PSFS").Select(p => p.Value).FirstOrDefault();
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("工程特征备注") && NodeName != null)
                        {
                            // Uses the template with the fixed code TENDERER_THREE. Two 值类型 values
                            // each fill {0}, one from TICD003 and one from PD001, and any other
                            // entry is copied as is.
                            var Alls = NodeName.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == "TENDERER_THREE");
                            if (Alls != null)
                            {
                                var SNs = new List<string>();
                                foreach (var item in Alls.Elements("EleBDCX"))
                                {
                                    if (item.Attribute("款式") != null)
                                    {
                                        if (item.Attribute("值类型") != null && item.Attribute("值类型").Value == "投标方法定代表人")
                                        {
                                            SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD003").Select(p => p.Value).FirstOrDefault()));
                                        }
                                        else if (item.Attribute("值类型") != null && item.Attribute("值类型").Value == "投标方久其登录名")
                                        {
                                            SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "PD001").Select(p => p.Value).FirstOrDefault()));
                                        }
                                        else
                                        {
                                            SNs.Add(item.Attribute("款式").Value);
                                        }
                                    }
                                }
                                string psfssStr = String.Join(Environment.NewLine, SNs);
                                // This joined text goes under 工程特征评分表总分. The next block writes
                                // that same key again when its score entries appear, and because
                                // it runs later, its value replaces this text.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("工程特征评分表总分", psfssStr, (key, value2) =>
                                {
                                    return psfssStr;
                                });
                            }
                        }
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("工程特性评分表摘要") && NodeName != null)
                        {
                            var Alls = NodeName.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == jsbPsfs);
                            if (Alls != null)
                            {
                                var SNs = new List<string>();
                                foreach (var item in Alls.Elements("EleBDCX"))
                                {
                                    if (item.Attribute("款式") != null)
                                    {
                                        if (item.Attribute("值类型") != null)
                                        {
                                            // These two entry kinds use six placeholders: {0} is
                                            // TICD001, {1} the PD011 count, {2} TICD002, {3} the
                                            // count minus 1, {4} TICD013 and {5} the count minus
                                            // 3. With PD011 equal to 10, the scores written are 9
                                            // and 7.
                                            if (item.Attribute("值类型").Value == "特征评分表修改备注完整" || item.Attribute("值类型").Value == "特征评分表修改备注不完整")
                                            {
                                                decimal BCCounts = prjFileInfo.ProjectInfoList.Where(h => h.Name == "PD011").Select(p => p.Value).FirstOrDefault().ToDecimal();
                                                SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD001").Select(p => p.Value).FirstOrDefault(), BCCounts, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD002").Select(p => p.Value).FirstOrDefault(), BCCounts - 1, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD013").Select(p => p.Value).FirstOrDefault(), BCCounts - 3));
                                                string score = (BCCounts - 1).ToString();
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate("工程特征评分表总分", score, (key, value2) =>
                                                {
                                                    return score;
                                                });
                                                score = (BCCounts - 3).ToString();
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate("工程特征评分表总分（加权）", score, (key, value2) =>
                                                {
                                                    return score;
                                                });
                                                // Skips the plain copy below, so the raw pattern is
                                                // not added as a second line for the same entry.
                                                continue;
                                            }
                                        }
                                        // Reached by entries with no 值类型 or with any other 值类型,
                                        // which are copied unchanged.
                                        SNs.Add(item.Attribute("款式").Value);
                                    }
                                }
                                string psfssStr = String.Join(Environment.NewLine, SNs);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("工程特征评分表备注", psfssStr, (key, value2) =>
                                {
                                    return psfssStr;
                                });
                            }
                        }
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("工程特征备注说明") && prjFileInfo.TechArticlesListSwb != null)
                        {
                            string detailEva = "";
                            var Alls = NodeName?.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == swbPsfs);
                            if (Alls != null)
                            {
                                // This template takes three placeholders, filled from TICD009,
                                // TICD010 and TICD013 in that order.
                                detailEva = String.Format(Alls.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD009").Select(p => p.Value).FirstOrDefault(), prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD010").Select(p => p.Value).FirstOrDefault(), prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD013").Select(p => p.Value).FirstOrDefault());
                                // For C2 and C3 only, text from the first marker onward is cut.
                                // Trailing characters of Environment.NewLine are then removed. A,
                                // newline, then B followed by the marker becomes A, newline, B.
                                // TrimEnd strips any run of those characters, not just one
                                // newline.
                                if (pbfs == "C2" || pbfs == "C3")
                                {
                                    if (detailEva.Contains("，详见标书比对结果"))
                                    {
                                        detailEva = detailEva.Substring(0, detailEva.IndexOf("，详见标书比对结果"));
                                        detailEva = detailEva.TrimEnd(Environment.NewLine.ToCharArray());
                                    }
                                }
                            }
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("工程特征评分表详细情况描述", detailEva, (key, value2) =>
                            {
                                return detailEva;
                            });
                        }
                        dbfs = prjFileInfo.ProjectInfoList.Where(p => p.Name == "定标办法").Select(p => p.Value).FirstOrDefault();
                        zbhxr = prjFileInfo.ProjectInfoList.Where(p => p.Name == "中标候选人").Select(p => p.Value).FirstOrDefault();
                    }
                    break;
                case "D1":
                case "D2":
                case "D3":
                    {
                        jsbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "JSB_PSFS").Select(p => p.Value).FirstOrDefault();
                        swbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "SWB_PSFS").Select(p => p.Value).FirstOrDefault();
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("工程特征评分表作废情形") && NodeName != null)
                        {
                            // Uses the template with the fixed code ARTICLES_PJNR, with the same
                            // substitutions as the first block of the C branch: TICD003 for one
                            // 值类型 and PD001 for the other.
                            var Alls = NodeName.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == "ARTICLES_PJNR");
                            if (Alls != null)
                            {
                                var SNs = new List<string>();
                                foreach (var item in Alls.Elements("EleBDCX"))
                                {
                                    if (item.Attribute("款式") != null)
                                    {
                                        if (item.Attribute("值类型") != null && item.Attribute("值类型").Value == "投标方法定代表人")
                                        {
                                            SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD003").Select(p => p.Value).FirstOrDefault()));
                                        }
                                        else if (item.Attribute("值类型") != null && item.Attribute("值类型").Value == "投标方久其登录名")
                                        {
                                            SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "PD001").Select(p => p.Value).FirstOrDefault()));
                                        }
                                        else
                                        {
                                            SNs.Add(item.Attribute("款式").Value);
                                        }
                                    }
                                }
                                string psfssStr = String.Join(Environment.NewLine, SNs);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("工程特征漏填", psfssStr, (key, value2) =>
                                {
                                    return psfssStr;
                                });
                            }
                        }
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("投标方工程特征评标-锁定工程特征分值") && NodeName != null)
                        {
                            var Alls = NodeName.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == jsbPsfs);
                            if (Alls != null)
                            {
                                var SNs = new List<string>();
                                foreach (var item in Alls.Elements("EleBDCX"))
                                {
                                    if (item.Attribute("款式") != null)
                                    {
                                        if (item.Attribute("值类型") != null)
                                        {
                                            // Uses the same six-placeholder scheme as the C
                                            // branch, but the scores go under 投标总分 and 投标总分加权.
                                            // With PD011 equal to 10, they are again 9 and 7.
                                            if (item.Attribute("值类型").Value == "特征评分表修改备注完整" || item.Attribute("值类型").Value == "特征评分表修改备注不完整")
                                            {
                                                decimal ttBCCounts = prjFileInfo.ProjectInfoList.Where(h => h.Name == "PD011").Select(p => p.Value).FirstOrDefault().ToDecimal();
                                                SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD001").Select(p => p.Value).FirstOrDefault(), ttBCCounts, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD002").Select(p => p.Value).FirstOrDefault(), ttBCCounts - 1, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD013").Select(p => p.Value).FirstOrDefault(), ttBCCounts - 3));
                                                string score = (ttBCCounts - 1).ToString();
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标总分", score, (key, value2) =>
                                                {
                                                    return score;
                                                });
                                                score = (ttBCCounts - 3).ToString();
                                                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标总分加权", score, (key, value2) =>
                                                {
                                                    return score;
                                                });
                                                // Keeps the raw pattern from being added again by
                                                // the plain copy below.
                                                continue;
                                            }
                                        }
                                        SNs.Add(item.Attribute("款式").Value);
                                    }
                                }
                                string psfssStr = String.Join(Environment.NewLine, SNs);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标方工程特征评标锁定备注", psfssStr, (key, value2) =>
                                {
                                    return psfssStr;
                                });
                            }
                        }
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("投标方工程特征评标-重新锁定滑动条") && prjFileInfo.TechArticlesListSwb != null)
                        {
                            string detailEva = "";
                            var Alls = NodeName?.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == swbPsfs);
                            if (Alls != null)
                            {
                                // This template takes four placeholders, filled from TICD001,
                                // TICD009, TICD010 and TICD013 in that order.
                                detailEva = String.Format(Alls.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD001").Select(p => p.Value).FirstOrDefault(), prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD009").Select(p => p.Value).FirstOrDefault(), prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD010").Select(p => p.Value).FirstOrDefault(), prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD013").Select(p => p.Value).FirstOrDefault());
                                // For D2 and D3 only, text from the first 暂无法正确提取 onward is cut,
                                // and trailing newline characters are then stripped, in the same
                                // way as the C branch.
                                if (pbfs == "D2" || pbfs == "D3")
                                {
                                    if (detailEva.Contains("暂无法正确提取"))
                                    {
                                        detailEva = detailEva.Substring(0, detailEva.IndexOf("暂无法正确提取"));
                                        detailEva = detailEva.TrimEnd(Environment.NewLine.ToCharArray());
                                    }
                                }
                            }
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("投标方工程特征评标-重新锁定取消", detailEva, (key, value2) =>
                            {
                                return detailEva;
                            });
                        }
                        dbfs = prjFileInfo.ProjectInfoList.Where(p => p.Name == "定标办法").Select(p => p.Value).FirstOrDefault();
                        zbhxr = prjFileInfo.ProjectInfoList.Where(p => p.Name == "中标候选人").Select(p => p.Value).FirstOrDefault();
                    }
                    break;
                case "E":
                    {
                        jsbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "JSB_PSFS").Select(p => p.Value).FirstOrDefault();
                        swbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "SWB_PSFS").Select(p => p.Value).FirstOrDefault();
                        dbfs = prjFileInfo.ProjectInfoList.Where(p => p.Name == "定标办法").Select(p => p.Value).FirstOrDefault();
                        zbhxr = prjFileInfo.ProjectInfoList.Where(p => p.Name == "中标候选人").Select(p => p.Value).FirstOrDefault();
                    }
                    break;
                case "F1":
                case "F2":
                case "F3":
                    {
                        jsbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "JSB_PSFS").Select(p => p.Value).FirstOrDefault();
                        swbPsfs = prjFileInfo.ProjectInfoList.Where(h => h.Code == "SWB_PSFS").Select(p => p.Value).FirstOrDefault();
                        // An empty SWB_PSFS falls back to F1, so the third block looks up the
                        // InputInfo coded F1 instead of matching nothing.
                        if (string.IsNullOrEmpty(swbPsfs))
                        {
                            swbPsfs = "F1";
                        }
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("评分报告-提供认为其他投标方不合格的依据") && NodeName != null)
                        {
                            // Uses the template with the fixed code ARTICLES_PBZL. Its one 值类型
                            // fills {0} from PD001, as in the A branch.
                            var Alls = NodeName.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == "ARTICLES_PBZL");
                            if (Alls != null)
                            {
                                var SNs = new List<string>();
                                foreach (var item in Alls.Elements("EleBDCX"))
                                {
                                    if (item.Attribute("款式") != null)
                                    {
                                        if (item.Attribute("值类型") != null && item.Attribute("值类型").Value == "评标方可进入开标地点")
                                        {
                                            SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "PD001").Select(p => p.Value).FirstOrDefault()));
                                        }
                                        else
                                        {
                                            SNs.Add(item.Attribute("款式").Value);
                                        }
                                    }
                                }
                                string psfssStr = String.Join(Environment.NewLine, SNs);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("评分报告-知晓内容", psfssStr, (key, value2) =>
                                {
                                    return psfssStr;
                                });
                            }
                        }
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("评分报告-评标表作废") && NodeName != null)
                        {
                            // Selected by the JSB_PSFS value. The 待评标方编号 entry fills {0} from
                            // TICD002, and other entries are copied.
                            var Alls = NodeName.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == jsbPsfs);
                            if (Alls != null)
                            {
                                var SNs = new List<string>();
                                foreach (var item in Alls.Elements("EleBDCX"))
                                {
                                    if (item.Attribute("款式") != null)
                                    {
                                        if (item.Attribute("值类型") != null && item.Attribute("值类型").Value == "待评标方编号")
                                        {
                                            SNs.Add(String.Format(item.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD002").Select(p => p.Value).FirstOrDefault()));
                                        }
                                        else
                                        {
                                            SNs.Add(item.Attribute("款式").Value);
                                        }
                                    }
                                }
                                string psfssStr = String.Join(Environment.NewLine, SNs);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标方工程特征评标-警告提示", psfssStr, (key, value2) =>
                                {
                                    return psfssStr;
                                });
                            }
                        }
                        if (StaticObj.WordTextFieldValueCache.ContainsKey("投标方金额填报-警告提示") && prjFileInfo.TechArticlesListSwb != null)
                        {
                            string detailEva = "";
                            var Alls = NodeName?.Elements("InputInfo").FirstOrDefault(p => p.Attribute("编码").Value == swbPsfs);
                            if (Alls != null)
                            {
                                // The pattern is the matched template's 款式 attribute, with {0}
                                // filled from TICD003.
                                detailEva = String.Format(Alls.Attribute("款式").Value, prjFileInfo.ProjectInfoList.Where(h => h.Name == "TICD003").Select(p => p.Value).FirstOrDefault());
                            }
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("评分报告-无标底", detailEva, (key, value2) =>
                            {
                                return detailEva;
                            });
                        }
                        dbfs = prjFileInfo.ProjectInfoList.Where(p => p.Name == "定标办法").Select(p => p.Value).FirstOrDefault();
                        zbhxr = prjFileInfo.ProjectInfoList.Where(p => p.Name == "中标候选人").Select(p => p.Value).FirstOrDefault();
                    }
                    break;
                case "G1":
                case "G2":
                    {
                        dbfs = prjFileInfo.ProjectInfoList.Where(p => p.Name == "定标办法").Select(p => p.Value).FirstOrDefault();
                        zbhxr = prjFileInfo.ProjectInfoList.Where(p => p.Name == "中标候选人").Select(p => p.Value).FirstOrDefault();
                    }
                    break;
            }

            // Written after every pbfs outcome, including the empty defaults. The checkbox key
            // joins 定标办法_ with the method value, so method M ticks 定标办法_M. A null or empty method
            // gives the key 定标办法_ alone.
            StaticObj.WordTextFieldValueCache.AddOrUpdate("投标人按照定标办法排名", dbfs, (key, value2) =>
            {
                return dbfs;
            });
            StaticObj.WordCheckBoxValueCache.AddOrUpdate("定标办法_" + dbfs, dbfs, (key, value2) =>
            {
                return dbfs;
            });
            StaticObj.WordTextFieldValueCache.AddOrUpdate("中标候选人", zbhxr, (key, value2) =>
            {
                return zbhxr;
            });

            #region 是否被告知评标文本
            {
                // Chooses the text by the 定标办法 value. Any other value, including empty, leaves
                // 是否被告知文本 unset and the two seeded location keys empty. A null zbhxr is
                // concatenated as empty text.
                switch (dbfs)
                {
                    case "1名第1(平均值)含并列第1":
                        {
                            string value1 = "您是被告知评标意见为出局的施工单位";
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("是否被告知文本", value1, (key, oldValue) =>
                            {
                                return value1;
                            });
                        }
                        break;

                    case "1名第1(平均值)含并列第2":
                        {
                            string value2 = "您是被告知评标意见为推荐中标候选人的施工单位，您推荐的中标候选人:" + zbhxr + "已中标，您将填与评标表及综合评价表对比差异记录单。" + Environment.NewLine + "（点投标单位/投标文件作废/是否被告知为中标或出局/学习“标书评标提醒”后如实填写是）";
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("是否被告知文本", value2, (key, oldValue) =>
                            {
                                return value2;
                            });
                            // Only this case copies the candidate into 投标地点, replacing the empty
                            // seed.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("投标地点", zbhxr, (key, oldValue) =>
                            {
                                return zbhxr;
                            });
                        }
                        break;

                    case "1名第1(平均值)含并列第3":
                        {
                            string value3 = "您是被告知评标意见为推荐中标候选人的施工单位，您推荐的中标候选人:" + zbhxr + "未被确定为中标候选人，您将填与评标表及综合评价表对比差异记录单。" + Environment.NewLine + "（点投标单位/投标文件作废/是否被告知为中标或出局/学习“标书评标提醒”后如实填写否）";
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("是否被告知文本", value3, (key, oldValue) =>
                            {
                                return value3;
                            });
                            // Only this case copies the candidate into 开标地点, replacing the empty
                            // seed.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate("开标地点", zbhxr, (key, oldValue) =>
                            {
                                return zbhxr;
                            });
                        }
                        break;

                    default:
                        break;
                }
            }
            #endregion

            #region 点标函-制作内容
            {
                content_pjbhg = Env_RalvaDex.GetContent(prjFileInfo.ProjectTableList, "Z007");
                // This writes back into the caller's project info, so the change outlives the
                // call. A project without a COM_ARTICLES item keeps the text in the cache only.
                var articlesInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Code == "COM_ARTICLES");
                if (articlesInfo != null)
                {
                    articlesInfo.Value = content_pjbhg;
                }
                // Unlike the 制作内容 section, there is no fallback text, so an empty or null lookup
                // result is stored as is.
                StaticObj.WordTextFieldValueCache.AddOrUpdate("Z007", content_pjbhg, (key, value2) =>
                {
                    return content_pjbhg;
                });
            }
            #endregion
            #region 点标函-SJBM系统记录评分表（得分）
            {
                // The four keys below share one rule. Any √ in the COM_PBBF value gives
                // WORD_CHECK, and a null, empty or √-free value gives WORD_UNCHECK, so all four
                // hold the same marker. The expression is re-evaluated before each write with the
                // same input.
                var SJBM = prjFileInfo.ProjectInfoList.Where(p => p.Code == "COM_PBBF").Select(p => p.Value).FirstOrDefault();
                content = (!string.IsNullOrEmpty(SJBM) && SJBM.Contains("√")) ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("评分报告", content, (key, value2) =>
                {
                    return content;
                });

                content = (!string.IsNullOrEmpty(SJBM) && SJBM.Contains("√")) ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("综合评标", content, (key, value2) =>
                {
                    return content;
                });

                content = (!string.IsNullOrEmpty(SJBM) && SJBM.Contains("√")) ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标金额", content, (key, value2) =>
                {
                    return content;
                });

                content = (!string.IsNullOrEmpty(SJBM) && SJBM.Contains("√")) ? FileVerification.Common.Entities.Constants.WORD_CHECK : FileVerification.Common.Entities.Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("评标对比异常", content, (key, value2) =>
                {
                    return content;
                });

                // Copies the COM_PBB_COMPLETE value under the key COM_PBBF_COMPLETE. The value is
                // null when no item has that code. The key is spelled differently from the code,
                // so a template must use the key form.
                content = prjFileInfo.ProjectInfoList.Where(p => p.Code == "COM_PBB_COMPLETE").Select(p => p.Value).FirstOrDefault();
                StaticObj.WordTextFieldValueCache.AddOrUpdate("COM_PBBF_COMPLETE", content, (key, value2) =>
                {
                    return content;
                });
            }
            #endregion
        }
    }
}
