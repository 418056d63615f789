/*
 * Turns a BidderFileInfo into Word field values and builds a primary evaluation table for Word
 * output. PrepareWordFieldText first fills the static StaticObj caches from project entries, their
 * validation rules and select lists. It then overwrites a fixed set of keys with AddOrUpdate: the
 * evaluation content blocks, two award-method marks and an analysis number. Because of that order,
 * these later writes replace any value the loop left under the same key. GetKcZbPrimaryTable is
 * static, reads no cache, and builds a five-column WordDataTable with row spans.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        /// <summary>
        /// Fills the caches for the given file. When ids is null every project entry is processed;
        /// otherwise only entries whose Value appears in ids are. Within the loop TryAdd keeps the
        /// first value written for a key, while the blocks after the loop always overwrite.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Both caches are emptied so values from a previous file do not carry over.
            // WordTextFieldEmptyValueCache is not cleared here; this method only adds to it or
            // updates it.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            // The flag is stored as the text "true" as soon as any project entry has Idx "11", and
            // as "false" otherwise.
            string hyz = "false";
            if (prjFileInfo.ProjectInfoList.Any(x => x.Idx == "11"))
            {
                hyz = "true";
            }
            StaticObj.WordTextFieldValueCache.TryAdd("slsp.jiu.checkbox", hyz);
            IList<ProjectNumberInfo> bidders;
            if (ids == null)
            {
                bidders = prjFileInfo.ProjectInfoList;
            }
            else
            {
                // Keeps entries whose Value exactly equals one of the ids. An empty ids list
                // therefore selects nothing, unlike null, which selects everything.
                bidders = prjFileInfo.ProjectInfoList.Where(x => ids.Exists(y => y == x.Value)).ToList();
            }
            foreach (var info in bidders)
            {
                // Keys written below are WordFieldName, Code or Name. This check only matches when
                // one of them equals this entry's Name, for example a repeated Name whose rule has
                // neither WordFieldName nor Code.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // Only the first validation rule with the same Name is used, and entries
                    // without a rule write nothing.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(x => x.Name == info.Name);
                    if (validateInfo != null)
                    {
                        // Records a label-only text, the Name followed by a full-width colon, for
                        // the field and replaces any earlier one.
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"{validateInfo.Name}：", (x, y) => $"{validateInfo.Name}：");

                        // The checkbox key is "field|value", so each value of the same field gets
                        // its own entry.
                        if (validateInfo.IsCheckBox == "是" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                            StaticObj.WordCheckBoxValueCache.TryAdd($"{validateInfo.WordFieldName}|{info.Value}", info.Value);

                        // For radio fields, the options come from the select list whose Code
                        // equals CheckBoxType. If no such list exists, nothing is written.
                        if (validateInfo.Type == "单选框" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                        {
                            var selectinfo = prjFileInfo.SelectList.Where(x => x.Code == validateInfo.CheckBoxType).FirstOrDefault();
                            if (selectinfo != null)
                            foreach (var item in selectinfo.OptionList)
                            {
                                var key = $"{validateInfo.WordFieldName}|{item.Value}";
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    // info.Value is a comma-separated selection. It is matched
                                    // against option values or against option Idx numbers as text,
                                    // depending on CheckBoxValueMember. Example: Value "2,3" with
                                    // Idx matching and options Idx 1..3 valued A, B, C adds
                                    // "field|B"→B and "field|C"→C. Parts are not trimmed, so "2,
                                    // 3" matches only 2.
                                    if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? item.Value : item.Idx.ToString()))
                                    {
                                        StaticObj.WordCheckBoxValueCache.TryAdd(key, item.Value);
                                    }
                                }
                            }
                        }

                        // Type is compared case-insensitively, and a value that fails
                        // DateTime.TryParse keeps its raw text. "datetime" gives eight digits,
                        // yyyyMMdd; "date" gives the date plus hours and minutes; "longdate" gives
                        // the same with Chinese unit characters.
                        var writeValue = info.Value;
                        DateTime dateTime;
                        if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dateTime))
                        {
                            writeValue = dateTime.ToString("yyyyMMdd");
                        }
                        else if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dateTime))
                        {
                            writeValue = dateTime.ToString("yyyy-MM-dd HH:mm");
                        }
                        else if (validateInfo.Type.ToLower() == "longdate" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dateTime))
                        {
                            writeValue = dateTime.ToString("yyyy年MM月dd日 HH时mm分");
                        }

                        // The key is WordFieldName if set, then Code, then Name. TryAdd leaves any
                        // value already stored under that key in place.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, writeValue);
                        else
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, writeValue);

                        // The default value replaces whatever was just stored under the same key,
                        // even a non-empty entry value.
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            var defaultKey = string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName;
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(defaultKey, validateInfo.DefaultValue, (x, y) => validateInfo.DefaultValue);
                        }
                    }
                }
            }
            #region 招标  evaluate_content

            // Each evaluation content block comes from GetZzContent with its own key and a pair of
            // flags. An empty result becomes ADD_BLANK_ROW, and AddOrUpdate then overwrites
            // anything the loop stored under that key.
            var content = FileVerification.EnvironmentUtil.BaseEnv.Areas.KcSj.Env_KcSj.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Ebid.Common.Entities.ProjectConstants.RevokeWordZB1, true, true);
            if (string.IsNullOrEmpty(content))
            {
                content = Constants.ADD_BLANK_ROW;
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordZB1, content, (x, y) => content);

            content = EnvironmentUtil.BaseEnv.Areas.KcSj.Env_KcSj.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Ebid.Common.Entities.ProjectConstants.RevokeWordZB2, true, false);
            if (string.IsNullOrEmpty(content))
            {
                content = Constants.ADD_BLANK_ROW;
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordZB2, content, (x, y) => content);

            content = EnvironmentUtil.BaseEnv.Areas.KcSj.Env_KcSj.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Ebid.Common.Entities.ProjectConstants.RevokeWordZB3, false, true);
            if (string.IsNullOrEmpty(content))
            {
                content = Constants.ADD_BLANK_ROW;
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordZB3, content, (x, y) => content);

            content = EnvironmentUtil.BaseEnv.Areas.KcSj.Env_KcSj.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Ebid.Common.Entities.ProjectConstants.RevokeWordZB4, false, false);
            if (string.IsNullOrEmpty(content))
            {
                content = Constants.ADD_BLANK_ROW;
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordZB4, content, (x, y) => content);

            // ZB5 uses the same flag pair as ZB3, false and true, but is stored under its own key.
            content = EnvironmentUtil.BaseEnv.Areas.KcSj.Env_KcSj.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, Ebid.Common.Entities.ProjectConstants.RevokeWordZB5, false, true);
            if (string.IsNullOrEmpty(content))
            {
                content = Constants.ADD_BLANK_ROW;
            }

            StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordZB5, content, (x, y) => content);


            #endregion

            #region 定标方式
            // The first entry with the dispersion Idx decides both award-method marks.
            var dingInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Idx == Ebid.Common.Entities.ProjectConstants.ProjectInfoDispersionDing);
            if (dingInfo != null && !string.IsNullOrEmpty(dingInfo.Value))
            {
                // Contains is a substring test on the raw value, so both marks are checked when
                // the value holds both keys.
                var isCheck = dingInfo.Value.Contains(Ebid.Common.Entities.ProjectConstants.RevokeWordZBRadio1);
                content = isCheck ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordZBRadio1, content, (x, y) => content);

                isCheck = dingInfo.Value.Contains(Ebid.Common.Entities.ProjectConstants.RevokeWordZBRadio2);
                content = isCheck ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordZBRadio2, content, (x, y) => content);
            }
            else
            {
                // With no entry or an empty value, both marks are written as unchecked rather than
                // left absent.
                content = Constants.WORD_UNCHECK;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordZBRadio1, content, (x, y) => content);
                StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordZBRadio2, content, (x, y) => content);
            }

            #endregion

            // Each lookup takes the value of the first entry with that Idx, or null if there is
            // none.
            var DbfsyOne = prjFileInfo.ProjectInfoList.Where(x => x.Idx == Ebid.Common.Entities.ProjectConstants.ProjectInfoDbfsyOne).Select(x => x.Value).FirstOrDefault();
            var DbfsyTwo = prjFileInfo.ProjectInfoList.Where(x => x.Idx == Ebid.Common.Entities.ProjectConstants.ProjectInfoDbfsyTwo).Select(x => x.Value).FirstOrDefault();
            // DbfsyOne is used when non-empty, then DbfsyTwo; otherwise ADD_BLANK_CELL is written,
            // so the key is always set.
            if (!string.IsNullOrEmpty(DbfsyOne))
                StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordBidderAnalysisNumber, DbfsyOne, (x, y) => DbfsyOne);
            else if (!string.IsNullOrEmpty(DbfsyTwo))
                StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordBidderAnalysisNumber, DbfsyTwo, (x, y) => DbfsyTwo);
            else
                StaticObj.WordTextFieldValueCache.AddOrUpdate(Ebid.Common.Entities.ProjectConstants.RevokeWordBidderAnalysisNumber, Constants.ADD_BLANK_CELL, (x, y) => Constants.ADD_BLANK_CELL);
        }

        /// <summary>
        /// Builds one header row plus one row per evaluation item. isSwb selects both the source
        /// list and the mark and table name, "swbchupingtableps" or "chupingtableps". A null list
        /// gives a header-only table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetKcZbPrimaryTable(BidderFileInfo prjinfo, bool isSwb)
        {
            var PrimaryUI = isSwb ? prjinfo.SwbPrimaryEvaluateInfoList : prjinfo.PrimaryEvaluateInfoList;
            var markName = isSwb ? "swbchupingtableps" : "chupingtableps";
            var table = new WordDataTable();
            table.MarkName = markName;
            var rowIndex = 1;
            table.TableName = markName;
            // Widths are read by colIndex - 1, so adding a column to dic needs a width here as
            // well.
            var widths = new float[] { 80, 100, 100, 200, 150 };
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("TitleNum", "序号");
            dic.Add("Content", "审查内容");
            dic.Add("PSYS", "评审要素");
            dic.Add("PSBZ", "评审标准");
            dic.Add("FileNodeNew", "评审结果");
            #region 表头
            table.CellCount = 5;
            var row = new Row();
            var c = new Cell();
            var colIndex = 1;
            foreach (var title in dic)
            {
                // Header cells carry the dic keys such as "TitleNum", not the Chinese captions
                // held in the values.
                c = new Cell();
                c.RowIndex = rowIndex;
                c.ColIndex = colIndex;
                c.OriginalValue = title.Key; //透传
                c.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                c.Style.Width = widths[colIndex - 1];
                row.Cells.Add(c);
                colIndex += 1;
            }
            row.IsHeader = true;
            // This sets CellCount from the header loop; with five entries in dic it is 5, the same
            // as the value set above.
            table.CellCount = colIndex - 1;
            rowIndex += 1;
            table.Rows.Add(row);
            #endregion
            if (PrimaryUI != null)
            {
                int R1 = 1;
                foreach (var item in PrimaryUI)
                {
                    colIndex = 1;
                    row = new Row();
                    int p1 = 0;
                    int p2 = 0;
                    // R1 runs from 1 to Count, so this test holds for every item.
                    if (R1 <= PrimaryUI.Count)
                    {
                        // If any item has a null Content, p1 is -1 for every row. Otherwise p1 is
                        // one more than the number of items sharing this item's PSYS. Example:
                        // three items with PSYS "X" give p1 = 4.
                        if (PrimaryUI.Any(x => x.Content == null))
                        {
                            p1 = -1;
                        }
                        else
                        {
                            p1 = PrimaryUI.Where(x => x.PSYS == item.PSYS).Count() + 1;
                        }
                        // p2 works the same way, guarded by null PSBZ and counting items that
                        // share this item's PSBZ.
                        if (PrimaryUI.Any(x => x.PSBZ == null))
                        {
                            p2 = -1;
                        }
                        else
                        {
                            p2 = PrimaryUI.Where(x => x.PSBZ == item.PSBZ).Count() + 1;
                        }
                    }
                    var paradata = new Dictionary<string, string>();
                    paradata.Add("TitleNum", item.TitleNum);
                    paradata.Add("Content", item.Content);
                    paradata.Add("PSYS", item.PSYS);
                    paradata.Add("PSBZ", item.PSBZ);
                    paradata.Add("FileNodeNew", item.FileNodeNew);
                    foreach (var data in paradata)
                    {
                        c = new Cell();
                        c.RowIndex = rowIndex;
                        c.ColIndex = colIndex;
                        c.OriginalValue = data.Value;
                        c.Style.Width = widths[colIndex - 1];
                        // colIndex advances before a cell may be skipped, so the following cells
                        // keep their column positions.
                        colIndex += 1;
                        switch (data.Key)
                        {
                            case "Content":
                                // The Content span is p1 - 1, the size of the PSYS group: 3 in the
                                // example above. When p1 is -1 the span is -2 and continue leaves
                                // the cell out of the row, which then happens in every row.
                                c.RowSpan = p1 - 1;
                                if (c.RowSpan == -2) continue;
                                break;
                            case "PSYS":
                                // The PSYS cell's span is the size of the PSBZ group, and it is
                                // skipped by the same -2 rule.
                                c.RowSpan = p2 - 1;
                                if (c.RowSpan == -2) continue;
                                break;
                        }
                        // Criteria and element text are left-aligned; all other data cells are
                        // centred.
                        c.Style.HorizontalAlignment = data.Key == "PSBZ" || data.Key == "PSYS" ? WdHorizontalAlignment.wdAlignHorizontalLeft : WdHorizontalAlignment.wdAlignHorizontalCenter;
                        c.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        row.Cells.Add(c);
                    }
                    // The header is row 1, so data rows are numbered from 2.
                    rowIndex += 1;
                    R1 += 1;
                    table.Rows.Add(row);
                }
            }
            return table;
        }
    }
}
