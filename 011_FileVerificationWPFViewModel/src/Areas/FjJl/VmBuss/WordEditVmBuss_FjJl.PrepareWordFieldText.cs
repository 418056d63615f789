/*
 * Builds the values for a bidder's Word form and its detailed evaluation table.
 * PrepareWordFieldText resets the shared static caches in StaticObj, then walks the project info
 * items and matches each to its validation entry by Name. It stores text values, empty-field
 * placeholders and ticked checkbox options under Word field keys. After that loop it forces
 * several fixed keys to computed values, so those keys always end up with the values set last.
 * GetDetailEvaluateTable builds a six-column WordDataTable on its own, tracking the current row
 * number in a counter as it adds rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Runtime.InteropServices;
using System.Collections.Concurrent;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.EnvironmentUtil.BaseEnv.Common;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.FjJl;
using FileVerification.Business.DataManager;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl:WordeEditVmBussBase
    {
        /// <summary>
        /// Values in the item loop are added with TryAdd, so for any key the first item to reach it
        /// wins. The fixed keys written after the loop use AddOrUpdate or the indexer, so they
        /// replace anything the loop stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only the text and checkbox caches are reset here, while WordTextFieldEmptyValueCache
            // is written below without being cleared first.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();
            //是否暗标项目
            string hasDarkProject = "否";
            // This flag is written before the loop, so a project item whose Name equals "B_00001"
            // is skipped later by the ContainsKey check.
            if (prjFileInfo.ProjectInfoList.Any(x=>x.Number == "119310048"))
            {
                hasDarkProject = "是";
            }
            StaticObj.WordTextFieldValueCache.TryAdd("B_00001", hasDarkProject);
            //加载填充内容
            IList<ProjectNumberInfo> exportList;
            // A null ids exports every item, while a non-null list keeps only items whose Code is
            // in it, and an empty list exports nothing.
            if (ids == null)
            {
                exportList = prjFileInfo.ProjectInfoList;
            }
            else
            {
                exportList = prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Code)).ToList();
            }
            foreach (var info in exportList)
            {
                // The check uses the item's Name, so a second item with the same Name as an
                // earlier key is skipped.
                if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    continue;
                }
                // An item with no validation entry of the same Name adds nothing to any cache.
                var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(x => x.Name == info.Name);  
                if (validateInfo == null)
                {
                    continue;
                }
                //Word填写框
                if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    // The placeholder is overwritten on every match, so if several items share a
                    // WordFieldName, the last one's Name is kept.
                    StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName,
                        $"以{validateInfo.Name}为准", (key, existingVal) => { return $"以{validateInfo.Name}为准"; });
                }
                //复选框 单选
                if (validateInfo.IsCheckBox == "单选" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    // A single-choice value becomes its own key, built as WordFieldName + "_" +
                    // value. The presence of that key marks the option as chosen.
                    StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "_" + info.Value, info.Value);
                }
                // The option list comes from the first select entry whose Name contains
                // CheckBoxType.
                if (validateInfo.Type == "复选" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                {
                    //获取复选框的可选项
                    var selectInfo = prjFileInfo.SelectList.Where(x => x.Name.Contains(validateInfo.CheckBoxType)).FirstOrDefault();
                    Dictionary<string, string> checkBoxList = new Dictionary<string, string>();
                    // This if has no braces and guards only the foreach, so a missing select entry
                    // leaves the dictionary empty and ticks no boxes.
                    if (selectInfo != null)
                    foreach (var option in selectInfo.OptionList)
                    {
                        var wordValName_Option = validateInfo.WordFieldName + "_" + option.Value;
                        if (!string.IsNullOrEmpty(info.Value))
                        {
                            // The stored value is split on commas with no trimming, and each part
                            // is compared exactly with the option's real value or its Idx. For
                            // example, with CheckBoxValueMember other than "真实值" and a value of
                            // "1,3", the options with Idx 1 and 3 are added under
                            // WordFieldName_optionValue.
                            if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "真实值" ? option.Value : option.Idx.ToString()))
                            {
                                StaticObj.WordCheckBoxValueCache.TryAdd(wordValName_Option, option.Value);
                            }
                        }
                    }
                }
                // The raw value is kept when the type is not a date type, when the value is empty,
                // or when TryParse fails.
                string val = info.Value;
                DateTime dtVal = new DateTime();
                if (validateInfo.Type.ToLower() == "dateymd" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dtVal))
                {
                    val = dtVal.ToString("yyyy年MM月dd日");
                }
                else if (validateInfo.Type.ToLower() == "dateym" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dtVal))
                {
                    val = dtVal.ToString("yyyy年MM月");
                }
                else if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out dtVal))//时分
                {
                    val = dtVal.ToString("HH时mm分");
                }
                // The cache key is WordFieldName when one is set. Otherwise it is Code, and Name
                // is used only when Code is null.
                if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, val);
                }
                else
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, val);
                }
                // The default value replaces whatever this item or an earlier item stored under
                // the same key.
                if (validateInfo.IsInitValueByDefaultValue)
                {
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (key, existingVal) => { return validateInfo.DefaultValue; });
                }
            }



            //资质文件列表生成文本
            string content = Env_FjJl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "Bid_ZzTable", true);
            // The first call passes true and the second passes false to GetZzContent. Each empty
            // result falls back to a fixed sentence, and the result is forced into its key with
            // AddOrUpdate.
            if (string.IsNullOrEmpty(content))
            {
                content = "中标通知前，根据相关法律、法规要求，需要由投标人提交的有效资质文件（包括网上下载的相关文件）和安全生产许可证，详见资质文件清单（详见资质文件独立签章文件）";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("B_00007", content, (key, existingVal) => { return content; });

            // The same table is queried with the flag set to false, and that result fills a
            // separate key.
            content = Env_FjJl.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "Bid_ZzTable", false);
            if (string.IsNullOrEmpty(content))
            {
                content = "根据相关法律、法规要求需要由投标人提交的资质文件清单为：（如有）";
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("B_00008", content, (key, existingVal) => { return content; });

            #region 暗标
            // The value comes from the first item with Code "TSF5", and an empty or missing value
            // leaves "B_SOS78" untouched.
            var num = prjFileInfo.ProjectInfoList.Where(x => x.Code == "TSF5").Select(x => x.Value).FirstOrDefault();
            if (!string.IsNullOrEmpty(num))
            {
                // Both branches end with the key holding num, whether or not it existed before.
                if (StaticObj.WordTextFieldValueCache.ContainsKey("B_SOS78"))
                {
                    StaticObj.WordTextFieldValueCache["B_SOS78"] = num;
                }
                else
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("B_SOS78", num);
                }
            }

            // The two branches differ only in the key for the yes/no value and in the first line
            // of the explanation text. Both derive "是" or "否" from whether any item has Code
            // "TSF2". That check is separate from the Number check at the top of the method.
            if (FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "1.0.2.274", true))
            {
                var darkKey = "B_05299";
                var darkVal = prjFileInfo.ProjectInfoList.Any(x => x.Code == "TSF2") ? "是" : "否";
                if (StaticObj.WordTextFieldValueCache.ContainsKey(darkKey))
                {
                    StaticObj.WordTextFieldValueCache[darkKey] = darkVal;
                }
                else
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(darkKey, darkVal);
                }
                //暗标设置说明
                var darkSettingKey = "B_SOS80";
                // The explanation has three lines joined by Environment.NewLine, and only the
                // middle line's answer depends on darkVal.
                var darkSettingVal = darkVal == "是" ? "暗标" + Environment.NewLine + "本投标文件是否包含暗标部分：是" + Environment.NewLine + "若是，请说明暗标是否包含投标人身份、项目负责人姓名、生产经营业绩、工程奖项、专利、主导或参与编制的标准与规范类别等内容：否" : "暗标" + Environment.NewLine + "本投标文件是否包含暗标部分：否" + Environment.NewLine + "若是，请说明暗标是否包含投标人身份、项目负责人姓名、生产经营业绩、工程奖项、专利、主导或参与编制的标准与规范类别等内容：否";
                if (StaticObj.WordTextFieldValueCache.ContainsKey(darkSettingKey))
                {
                    StaticObj.WordTextFieldValueCache[darkSettingKey] = darkSettingVal;
                }
                else
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(darkSettingKey, darkSettingVal);
                }
            }
            else
            {
                // This branch stores the yes/no value under a radio key instead of "B_05299", and
                // it still writes "B_SOS80".
                var darkKey = "radio_ByOJtDJS";
                var darkVal = prjFileInfo.ProjectInfoList.Any(x => x.Code == "TSF2") ? "是" : "否";
                if (StaticObj.WordTextFieldValueCache.ContainsKey(darkKey))
                {
                    StaticObj.WordTextFieldValueCache[darkKey] = darkVal;
                }
                else
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(darkKey, darkVal);
                }
                //暗标设置说明
                var darkSettingKey = "B_SOS80";
                var darkSettingVal = darkVal == "是" ? "本投标文件包含暗标部分„" + Environment.NewLine + "本投标文件是否包含暗标部分：是" + Environment.NewLine + "若是，请说明暗标是否包含投标人身份、项目负责人姓名、生产经营业绩、工程奖项、专利、主导或参与编制的标准与规范类别等内容：否" : "本投标文件包含暗标部分„" + Environment.NewLine + "本投标文件是否包含暗标部分：否" + Environment.NewLine + "若是，请说明暗标是否包含投标人身份、项目负责人姓名、生产经营业绩、工程奖项、专利、主导或参与编制的标准与规范类别等内容：否";
                if (StaticObj.WordTextFieldValueCache.ContainsKey(darkSettingKey))
                {
                    StaticObj.WordTextFieldValueCache[darkSettingKey] = darkSettingVal;
                }
                else
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(darkSettingKey, darkSettingVal);
                }
            }
            #endregion

            //项目编号 
            var content_pjbhg = Env_FjJl.GetContent(prjFileInfo.ProjectTableList, "t_newBidNumG");
            // The matching project item's Value is replaced in place, so the caller's
            // ProjectInfoList also sees the generated content, not just the cache.
            var numG = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.Code == "t_newBidNumG");
            if (numG != null)
            {
                numG.Value = content_pjbhg;
            }
            StaticObj.WordTextFieldValueCache.AddOrUpdate("t_newBidNumG", content_pjbhg, (key, existingVal) => { return content_pjbhg; });
        }

        /// <summary>
        /// Builds the table in a fixed row order: an optional note row when any item has Code
        /// "TSF2", then a header row, then one row per visible child article, then a signature row.
        /// The row counter num gives each cell its RowIndex and is increased once per row added.
        /// The method throws when no review articles are configured.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WordDataTable GetDetailEvaluateTable(BidderFileInfo prjinfo)
        {
            ThreadSafeObservableCollection<TechReviewArticles> techReviewArticleses = prjinfo.TechArticlesList;
            // DetailEvaluateSpecial runs on the article list before the emptiness check below, so
            // it also runs when the method goes on to throw.
            EvaluateInfoManager.DetailEvaluateSpecial(prjinfo.ProjectInfoList, prjinfo.TechArticlesList);

            var hasMarkProject = prjinfo.ProjectInfoList.Any(x => x.Code == "TSF2");

            var markName = "_矢量表_03详细评审表";

            // A null or empty article list throws here, before any table is created.
            if (techReviewArticleses == null || techReviewArticleses.Count == 0)
            {
                throw new Exception("没有配置评审表！");
            }
            WordDataTable table = new WordDataTable();
            table.MarkName = markName;
            table.TableName = markName;
            int num = 1;
            if (hasMarkProject)
            {
                table.TableChildTitle = markName + "（非暗标部分）";
            }
            else
            {
                table.TableChildTitle = markName + "（项目打分表）";
            }

            // Each cell's width is read as widthes[col - 1], which matches the six columns set in
            // CellCount.
            float[] widthes = new float[] { 80, 90, 50, 270, 100, 110 };

            // The keys supply the header text for each column. E is the exception, since its
            // header shows the score range instead of its letter.
            Dictionary<string, string> list = new Dictionary<string, string>();


            list.Add("A", "");
            list.Add("B", "");
            list.Add("C", "");
            list.Add("D", "");
            list.Add("E", "");
            list.Add("F", "");

            table.CellCount = 6;
            Row row = new Row();
            Cell cell = new Cell();
            int col = 1;
            // The note row is a single cell spanning 5 columns with no border, and it pushes every
            // later row down by one.
            if (hasMarkProject)
            {
                cell.RowIndex = num;
                cell.ColIndex = col;
                cell.ColSpan = 5;
                cell.OriginalValue = "以下为暗标部分评审，由评标委员会按打印版打分，非暗标部分按照详细评审表打分。";
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.HasBorder = false;
                row.Cells.Add(cell);
                table.Rows.Add(row);
                row = new Row();
                num++;
            }
            foreach (var item in list)
            {
                cell = new Cell();
                cell.RowIndex = num;
                cell.ColIndex = col;
                if (item.Key == "E")
                {
                    // The range totals the top-level articles' scores. For example, top-level
                    // highs of 10 and 20 with lows of 0 and 5 produce a maximum of 30 and a
                    // minimum of 5.
                    cell.OriginalValue = string.Format("投标人最高得分：{0}，最低得分：{1}", techReviewArticleses.Sum(x => Helper.ToDecimal(x.ScoreHeight)), techReviewArticleses.Sum(x => Helper.ToDecimal(x.ScoreLow)));
                }
                else
                {
                    cell.OriginalValue = item.Key;
                }
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widthes[col - 1];
                row.Cells.Add(cell);
                col++;
            }
            row.IsHeader = true;
            num++;
            table.Rows.Add(row);

            #region 赋值单元格
            if (techReviewArticleses != null)
            {
                foreach (TechReviewArticles item in techReviewArticleses)
                {
                    // Only articles that have children produce body rows, and hidden children are
                    // skipped.
                    if (item.Children != null && item.Children.Count > 0)
                    {
                        int child_num = 0;
                        foreach (TechReviewArticles c_item in item.Children)
                        {
                            if (c_item.IsHide)
                            {
                                continue;
                            }
                            col = 1;
                            Dictionary<string, string> row_list = new Dictionary<string, string>();

                            row_list.Add("A", item.Idx);
                            row_list.Add("B", item.Name);
                            row_list.Add("C", c_item.Number);
                            row_list.Add("D", c_item.Name);
                            // The score column shows the child's limits as low_high, for example
                            // "0_5".
                            row_list.Add("E", c_item.ScoreLow + "_" + c_item.ScoreHeight);
                            row_list.Add("F", c_item.FileNodeNew);

                            row = new Row();
                            int marge_num = num;
                            foreach (KeyValuePair<string, string> col_item in row_list)
                            {
                                cell = new Cell();
                                cell.RowIndex = marge_num;
                                cell.ColIndex = col;
                                cell.OriginalValue = col_item.Value;
                                cell.Style.Width = widthes[col - 1];
                                col++;
                                // A and B are emitted only on a group's first visible child. The
                                // continue comes after col++, so the remaining cells keep their
                                // column indexes.
                                if (col_item.Key == "A" || col_item.Key == "B")
                                {
                                    if (child_num != 0)
                                    {
                                        continue;
                                    }
                                    // RowSpan is the visible child count minus one. For example,
                                    // three visible children give 2, and a single visible child
                                    // gives 0.
                                    cell.RowSpan = item.Children.Where(x => x.IsHide == false).Count() - 1;
                                }
                                if (col_item.Key == "D")
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                row.Cells.Add(cell);
                            }
                            num++;
                            child_num++;
                            table.Rows.Add(row);
                        }
                    }
                }
            }
            #endregion
            row = new Row();
            #region 专家签字
            Dictionary<string, int> list2 = new Dictionary<string, int>();
            // Each cell moves col forward by its ColSpan plus one. The first cell starts at column
            // 1 with span 3, so col becomes 5. The second has span 0 and moves col to 6, where the
            // empty third cell goes.
            list2.Add("第  页", 3);
            list2.Add("评审人：__________________", 0);
            list2.Add("", 0);
            col = 1;
            foreach (KeyValuePair<string, int> item in list2)
            {
                cell = new Cell();
                cell.RowIndex = num;
                cell.ColIndex = col;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.ColSpan = item.Value;
                col += cell.ColSpan + 1;
                row.Cells.Add(cell);
            }
            num++;
            table.Rows.Add(row);
            #endregion
            return table;
        }
    }
}
