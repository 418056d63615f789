/*
 * Fills the shared static caches that Word output is built from. PrepareWordFieldText clears the
 * text-field and checkbox caches, then refills them from project info entries matched to
 * validation entries. It also adds computed qualification, deviation and checkbox-flag values.
 * PrepareWordTable clears the table cache and builds either every table or only the tables whose
 * ids are passed. Because each method clears its cache first, a call replaces the previous results
 * and does not merge with them.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormal;
using FileVerification.EnvironmentUtil.BaseEnv.DeclareDic;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    public partial class WordEditVmBuss_RalvaDexNormal : WordeEditVmBussBase
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WordEditVmBuss_RalvaDexNormal(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// Builds Word text-field and checkbox values for the bidder file. Loop entries are stored
        /// with TryAdd, so the first value for a key is kept. The computed sections after the loop
        /// use AddOrUpdate, so they replace any value the loop stored under the same key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            string isHasProject = "0";
            if (prjFileInfo.ProjectInfoList.Any(x => x.Name == "SFWG" && (x.Value == "1" || x.Value.ToUpper() == "YES" || x.Value == "是")))
            {
                isHasProject = "1";
            }
            StaticObj.WordTextFieldValueCache.TryAdd("ISHASPROJECT", isHasProject);
            IList<ProjectNumberInfo> infos;
            // A null ids list processes every project entry. A non-null list keeps only entries
            // whose Id is listed, so an empty list processes none of them.
            if (ids == null)
            {
                infos = prjFileInfo.ProjectInfoList;
            }
            else
            {
                infos = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();
            }
            foreach (var info in infos)
            {
                // This check tests info.Name, while the key written below may be WordFieldName. It
                // only blocks duplicates when both keys are the same, for example when there is no
                // field name and Code equals Name.
                if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    continue;
                }
                // Project entries are linked to validation rules by Code matching Name. An entry
                // with no rule adds no text field and no checkbox.
                var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(x => x.Code == info.Name);
                if (validateInfo == null)
                {
                    continue;
                }
                if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    // On the first add the placeholder is the rule name followed by a full-width
                    // colon. If the key already exists, the value becomes that prefix plus the
                    // name and an error notice.
                    StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"{validateInfo.Name}：", (k, v) => $"{validateInfo.Name}：" + validateInfo.Name + "填写错误，请检查");
                }
                if (validateInfo.IsCheckBox == "1")
                {
                    //部分复选框在根据复选框项，可能不能得到对应的数据，则可直接添加一个word复选框=value
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // The checkbox key joins the field name and the raw value with "=". For
                        // example, field F1 and value A give key "F1=A" with value A.
                        StaticObj.WordCheckBoxValueCache.TryAdd(((validateInfo.WordFieldName) + "=" + info.Value), info.Value);
                    }
                }
                // For type "2" rules, the option list comes from the select list whose Code equals
                // CheckBoxType. The stored value is split on commas, and each option is compared
                // by Value or by Idx, depending on CheckBoxValueMember. For example, value "1,3"
                // compared by Idx against options 1/A, 2/B, 3/C adds F=A and F=C.
                if (validateInfo.Type == "2" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                {
                    var cb = prjFileInfo.SelectList.Where(x => x.Code == validateInfo.CheckBoxType).FirstOrDefault();
                    // This if has no braces and guards the whole foreach, so a missing select list
                    // adds no options.
                    if (cb != null)
                    foreach (var opt in cb.OptionList)
                    {
                        string cbKey = (validateInfo.WordFieldName) + "=" + opt.Value;
                        if (!string.IsNullOrEmpty(info.Value) && info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? opt.Value : opt.Idx.ToString()))
                        {
                            StaticObj.WordCheckBoxValueCache.TryAdd(cbKey, opt.Value);
                        }
                    }
                }
                // Values that are empty or fail DateTime.TryParse are kept unchanged. Parsed
                // values are reformatted according to the rule type: date only, date with time, or
                // date with time using Chinese unit characters.
                var value = info.Value;
                if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime date))
                {
                    value = date.ToString("yyyy-MM-dd");
                }
                else if (validateInfo.Type.ToLower() == "time" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime date2))
                {
                    value = date2.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime date3))
                {
                    value = date3.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                }
                // The text key is WordFieldName when it is set, otherwise the rule Code, otherwise
                // the entry Name.
                if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, value);
                }
                else
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, value);
                }
                // When the validation entry asks for its default value, it overwrites whatever
                // value was stored under its cache key earlier in this loop. This differs
                // from the TryAdd calls, which keep the first value written.
                if (validateInfo.IsInitValueByDefaultValue)
                {
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue,
                               (oldKey, oldValue) => validateInfo.DefaultValue);
                }
            }
            #region 资质文件
            //正本
            var content = Env_RalvaDexNormal.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "E48A632BF2BC4E6F9AFB775703BF791E",true);
            // When GetZzContent returns nothing for the original copy, a fixed Chinese notice
            // listing three failure items is used instead.
            if (string.IsNullOrEmpty(content))
            {
                content = "①首次响应文件中“商务与技术文件”未完成签字、盖章✖︎②二次响应文件文件内容不符合招标文件要求✖︎③二次响应文件文件内容不完整✖";
            }
            // AddOrUpdate makes this computed text replace anything the loop stored under the same
            // key.
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ZIZHIZHENGGAOZHIBHG", content,
                             (oldKey, oldValue) => content);
            //副本、电子版
            content = Env_RalvaDexNormal.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "B3B64B7913994FD0B83A33510DD39D8B", false);
            if (string.IsNullOrEmpty(content))
            {
                content = "副本不存在不符合要求的内容";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ZIZHIZHENGGAOZHIBHG2", content,
                             (oldKey, oldValue) => content);
            #endregion

            #region 偏差表
            // The deviation text is built from the PCBHGXX table. The match below uses Code, while
            // the loop above matched entries by Name.
            var content_pjbhg= Env_RalvaDexNormal.GetContent(prjFileInfo.ProjectTableList, "PCBHGXX");
            // The computed deviation text is written back into the project data, when the item
            // exists, as well as into the Word field cache, so both hold the same string.
            var pcbhgxxInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Code == "PCBHGXX");
            if (pcbhgxxInfo != null) pcbhgxxInfo.Value = content_pjbhg;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("PCBHGXX", content_pjbhg,
                           (oldKey, oldValue) => content_pjbhg);
            // Only the first PJYQ value is read. Each flag is checked when that value contains the
            // code as a substring. For example, "10002,20001" checks ISHASPCBHG and ISMJBHGP and
            // leaves ISNOPCBHG and ISMJBHGG unchecked.
            var pjyq = prjFileInfo.ProjectInfoList.Where(x => x.Code == "PJYQ").Select(x => x.Value).FirstOrDefault();
            content = (!string.IsNullOrEmpty(pjyq) && pjyq.Contains("10002")) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ISHASPCBHG", content,
                             (oldKey, oldValue) => content);
            content = (!string.IsNullOrEmpty(pjyq) && pjyq.Contains("10001")) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ISNOPCBHG", content,
                             (oldKey, oldValue) => content);
            content = (!string.IsNullOrEmpty(pjyq) && pjyq.Contains("20001")) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ISMJBHGP", content,
                             (oldKey, oldValue) => content);
            content = (!string.IsNullOrEmpty(pjyq) && pjyq.Contains("20002")) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
            StaticObj.WordTextFieldValueCache.AddOrUpdate("ISMJBHGG", content,
                             (oldKey, oldValue) => content);
            #endregion
        }

        /// <summary>
        /// Rebuilds the Word table cache. The cache is cleared before the id check, so a call with
        /// tableIds leaves only the requested tables in the cache. A null bidder file leaves the
        /// cache empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }
            //是否二次响应
            bool isSecondOffer = FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion,
                                                                Env_DeclareDic.BIDVERSION_sec);
            // A null or empty id list means a full rebuild, in which every table is built and then
            // post-processed.
            if (tableIds == null || tableIds.Count == 0)
            {
                foreach (ProjectTable table in prjFileInfo.ProjectTableList)
                {
                    // These two bookmarks are skipped when normal tables are built.
                    if (table.Bookmark == "资质与报价偏差表"
                       || table.Bookmark == "主要人员配落实承诺书")
                    {
                        continue;
                    }
                    // PSCX tables come from a dedicated builder and get no IsHideTable setting.
                    // Every other table gets its hide flag from the project info list.
                    if (table.Bookmark == "PSCX")
                    {
                        WordDataTable pscxTable = GetPscxTable(prjFileInfo, table, prjFileInfo.ValidateList.ToList());
                        if (pscxTable != null)
                        {
                            StaticObj.WordTableCache.Add(pscxTable);
                        }
                    }
                    else
                    {
                        WordDataTable wordDataTable = GetNormalTable(table, prjFileInfo);
                        if (wordDataTable != null)
                        {
                            wordDataTable.IsHideTable = IsTableHide(table, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordDataTable);
                        }
                    }

                }
                //获取附件表
                WordDataTable wrodDataTable1 = GetAttachFileTable(prjFileInfo);
                StaticObj.WordTableCache.Add(wrodDataTable1);
                //初始化带★无偏差表
                WordDataTable wordDataTable2 = GetZzContentTable(prjFileInfo);
                if (wordDataTable2 != null)
                {
                    WordDataTable existTable = StaticObj.WordTableCache.FirstOrDefault(x => x.Name == "带★指标和应答文件无偏差表");
                    if (existTable != null)
                    {
                        StaticObj.WordTableCache.Remove(existTable);
                    }
                    StaticObj.WordTableCache.Add(wordDataTable2);
                }
                //初始化一级★指标
                WordDataTable primaryTable;
                // The primary table is built after the normal tables, and any cached table with
                // the same Name is removed first. This makes the built version win over a normal
                // table with that Name.
                if (isSecondOffer)
                {
                    primaryTable = GetRalvaDexNormalPrimaryTable_New(prjFileInfo, false);
                }
                else
                {
                    primaryTable = GetRalvaDexNormalPrimaryTable(prjFileInfo, false);
                }
                if (primaryTable != null)
                {
                    WordDataTable existTable = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == primaryTable.Name);
                    if (existTable != null)
                    {
                        StaticObj.WordTableCache.Remove(existTable);
                    }

                    StaticObj.WordTableCache.Add(primaryTable);
                }

                //初始化法定代表人表
                if (isSecondOffer)
                {
                    primaryTable = GetRalvaDexNormalPrimaryTable_New(prjFileInfo, true);
                } else
                {
                    primaryTable = GetRalvaDexNormalPrimaryTable(prjFileInfo, true);
                }
                
                if (primaryTable != null)
                {
                    WordDataTable existTable = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == primaryTable.Name);
                    if (existTable != null)
                    {
                        StaticObj.WordTableCache.Remove(existTable);
                    }

                    StaticObj.WordTableCache.Add(primaryTable);
                }


                //初始化二级★
                var detailTable = GetRalvaDexNormalDetailTable(prjFileInfo);
                if (detailTable != null)
                {
                    WordDataTable existTable = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == detailTable.Name);
                    if (existTable != null)
                    {
                        StaticObj.WordTableCache.Remove(existTable);
                    }
                    StaticObj.WordTableCache.Add(detailTable);
                }
                //是否无偏差
                if (prjFileInfo.ProjectInfoList.Any(p => p.Name == "PBTABLE"))
                {
                    WordDataTable wordDataTable = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == "资质与报价偏差表");
                    if (wordDataTable != null && wordDataTable.Rows.Count > 1)
                    {
                        wordDataTable.Rows = new List<Row>() { wordDataTable.Rows[0] };
                    }
                }
            }
            else
            {
                // Only tables whose Id is listed are built. They are dispatched by Name, except
                // PSCX, which is chosen by Bookmark. The cache was cleared at the start, so each
                // replace-by-name lookup only finds tables added earlier in this loop. This branch
                // skips the bookmark exclusions, the attachment table and the PBTABLE trimming.
                foreach (var item in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    if (item.Name == "一级★指标偏差表")
                    {
                        WordDataTable primaryTable;
                        if (isSecondOffer)
                        {
                            primaryTable = GetRalvaDexNormalPrimaryTable_New(prjFileInfo, false);
                        }
                        else
                        {
                            primaryTable = GetRalvaDexNormalPrimaryTable(prjFileInfo, false);
                        }
                        if (primaryTable != null)
                        {
                            WordDataTable existTable = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == primaryTable.Name);
                            if (existTable != null)
                            {
                                StaticObj.WordTableCache.Remove(existTable);
                            }

                            StaticObj.WordTableCache.Add(primaryTable);
                        }
                    }
                    else if (item.Name == "二级★指标偏差表" || item.Name == "二级指标偏差表")
                    {
                        var detailTable = GetRalvaDexNormalDetailTable(prjFileInfo);
                        if (detailTable != null)
                        {
                            var existTable = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == detailTable.Name);
                            if (existTable != null)
                            {
                                StaticObj.WordTableCache.Remove(existTable);
                            }
                            StaticObj.WordTableCache.Add(detailTable);
                        }

                    }
                    else if (item.Name == "法定代表人或其授权代表人以外的任何其他人的签字授权证明")
                    {
                        WordDataTable primaryTable;
                        if (isSecondOffer)
                        {
                            primaryTable = GetRalvaDexNormalPrimaryTable_New(prjFileInfo, true);
                        }
                        else
                        {
                            primaryTable = GetRalvaDexNormalPrimaryTable(prjFileInfo, true);
                        }
                        if (primaryTable != null)
                        {
                            WordDataTable existTable = StaticObj.WordTableCache.FirstOrDefault(p => p.Name == primaryTable.Name);
                            if (existTable != null)
                            {
                                StaticObj.WordTableCache.Remove(existTable);
                            }

                            StaticObj.WordTableCache.Add(primaryTable);
                        }
                    }
                    else if (item.Name == "资料缺漏表")
                    {
                        //初始化带★无偏差表
                        WordDataTable wordDataTable2 = GetZzContentTable(prjFileInfo);
                        if (wordDataTable2 != null)
                        {
                            WordDataTable existTable = StaticObj.WordTableCache.FirstOrDefault(x => x.Name == "带★指标和应答文件无偏差表");
                            if (existTable != null)
                            {
                                StaticObj.WordTableCache.Remove(existTable);
                            }
                            StaticObj.WordTableCache.Add(wordDataTable2);
                        }
                    }
                    else if (item.Bookmark == "PSCX")
                    {
                        WordDataTable wordDataTable3 = GetPscxTable(prjFileInfo, item, prjFileInfo.ValidateList.ToList());
                        if (wordDataTable3 != null)
                        {
                            StaticObj.WordTableCache.Add(wordDataTable3);
                        }
                    }
                    else
                    {
                        // This is the same base builder as in the full rebuild, named explicitly,
                        // and it is followed by the same hide-flag rule.
                        WordDataTable wordDataTable3 = WordeEditVmBussBase.GetNormalTable(item, prjFileInfo);
                        if (wordDataTable3 != null)
                        {
                            wordDataTable3.IsHideTable = IsTableHide(item, prjFileInfo.ProjectInfoList);
                            StaticObj.WordTableCache.Add(wordDataTable3);
                        }
                    }
                }
            }
        }

    }
}
