/*
 * Keeps the bid file's edit tables (projectEditInfo.AllProjectTableList) and its flat list of
 * marked values (projectEditInfo.AllProjectNumberList) in step when one section is saved, with
 * markId choosing the section. The "#noticeFang" branch copies values from the number list into
 * cells of the notice and update tables. The "#fieldDraftingInfo", "#NoticeReport" and
 * "#bidQuotationInfo" branches copy edited table cells back into number items, and some also push
 * the bidder or company name on into other tables. The two lists are shared by every branch and
 * changed in place, so a name saved by "#fieldDraftingInfo" is what a later "#noticeFang" save
 * reads back out. prjFileInfo is only read here, for old names and validation settings.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal.VmBuss
{
    /// <summary>
    /// 主视图业务类  附件载板
    /// </summary>
    public partial class MainVmBuss_RalvaDexNormal : MainVmBussBase
    {
        /// <summary>
        /// Override for this area that branches on markId. The checks form a single if/else-if
        /// chain with no final else, so an unrecognised markId changes nothing. Tables and number
        /// items are found by their Mark strings, usually with FirstOrDefault, so a missing mark
        /// quietly skips that step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SwitcherSave(BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, string markId)
        {
            // Direction here is number list to tables. The bidder name and representative name are
            // read once up front and reused for three tables.
            if (markId == "#noticeFang")
            {
                var currentProjectTableList = projectEditInfo.AllProjectTableList;
                var currentProjectNumberList = projectEditInfo.AllProjectNumberList;
                // Empty means "no name found". Later steps test IsNullOrEmpty and skip the name
                // writes in that case, so a missing or blank number item never blanks a table
                // cell.
                string currentSctName = "";

                string currentSctNumberName = "";

                //设置投标人名称信息
                var currentBidderInfo = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidderName");
                // If no item is marked "#CurrentBidderName", currentSctName stays empty and the
                // name cells below are left as they are.
                if (currentBidderInfo != null)
                {
                    currentSctName = currentBidderInfo.Value;
                }

                //设置投标人代表信息
                var currentBidderDaiBiaoInfo = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidderDaiBiaoName");
                if (currentBidderDaiBiaoInfo != null)
                {
                    currentSctNumberName = currentBidderDaiBiaoInfo.Value;
                }


                // With no table list, every table update in this branch is skipped, including the
                // per-row copy at the end.
                if (currentProjectTableList != null)
                {
                    //子表更新表
                    if (currentProjectTableList.Any(p => p.Mark == "#FileLetterZbUpdateSub"))
                    {
                        // First cannot throw here because the Any check just above found a table
                        // with this mark.
                        foreach (var currentRowInfo in currentProjectTableList.First(p => p.Mark == "#FileLetterZbUpdateSub").TabRows)
                        {
                            //对应模板中冒号
                            if (currentRowInfo.TabRows.Values.Any(p => p.Value.Contains("颗粒")))
                            {
                                // This FirstOrDefault returns the same first cell that the Any
                                // above matched.
                                var colItem = currentRowInfo.TabRows.Values.FirstOrDefault(p => p.Value.Contains("颗粒"));
                                if (colItem != null)
                                {
                                    // bidderItem holds the new value. oldGranuleName is the first
                                    // ProjectInfoList value whose Mark contains "#ColloidGranule",
                                    // and it is the text to be swapped out of the cell.
                                    var bidderItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidderColloidGranule");
                                    //设置被替换的颗粒序列名称
                                    string oldGranuleName = prjFileInfo.ProjectInfoList.Where(p => p.Mark.Contains("#ColloidGranule")).Select(p => p.Value).FirstOrDefault();
                                    //投标文件值变更
                                    if (bidderItem != null && bidderItem.Value != colItem.Value + "：")
                                    {
                                        // If the cell contains the old name, only that part is
                                        // replaced. For example, cell "A颗粒：" with old name "A" and
                                        // bidder value "B" becomes "B颗粒：". Otherwise the whole
                                        // cell is overwritten, as below.
                                        if (!string.IsNullOrEmpty(oldGranuleName) && !string.IsNullOrEmpty(colItem.Value) && colItem.Value.Contains(oldGranuleName))
                                        {
                                            colItem.Value = colItem.Value.Replace(oldGranuleName, bidderItem.Value);
                                        }
                                        else
                                        {
                                            // Fallback when the old name is empty or absent from
                                            // the cell: the cell becomes the bidder value plus a
                                            // full-width colon. For example, bidder value "B"
                                            // gives "B：".
                                            colItem.Value = bidderItem.Value + "：";
                                        }
                                    }
                                }
                            }

                            // Same replace-or-overwrite pattern for the cell containing "电压类型". It
                            // uses "#CurrentBidderVoltageType" and the first ProjectInfoList value
                            // whose Mark contains "#VoltageType". The skip test compares the cell
                            // with the bidder value directly, without adding the colon as the
                            // granule case does.
                            if (currentRowInfo.TabRows.Values.Any(p => p.Value.Contains("电压类型")))
                            {
                                var colItem = currentRowInfo.TabRows.Values.FirstOrDefault(p => p.Value.Contains("电压类型"));
                                if (colItem != null)
                                {
                                    var bidderItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidderVoltageType");
                                    //设置被替换的电压类型名称
                                    string oldGranuleName = prjFileInfo.ProjectInfoList.Where(p => p.Mark.Contains("#VoltageType")).Select(p => p.Value).FirstOrDefault();
                                    //投标文件值变更
                                    if (bidderItem != null && colItem.Value != bidderItem.Value)
                                    {
                                        // Replaces only the old voltage-type text inside the cell
                                        // when both strings are non-empty and the cell contains
                                        // it.
                                        if (!string.IsNullOrEmpty(oldGranuleName) && !string.IsNullOrEmpty(colItem.Value) && colItem.Value.Contains(oldGranuleName))
                                        {
                                            colItem.Value = colItem.Value.Replace(oldGranuleName, bidderItem.Value);
                                        }
                                        else
                                        {
                                            // Whole-cell overwrite, again with a full-width colon
                                            // appended.
                                            colItem.Value = bidderItem.Value + "：";
                                        }
                                    }
                                }
                            }

                            //设置投标人名称
                            if (!string.IsNullOrEmpty(currentSctName))
                            {
                                // A cell whose value equals Consts.NoticeZhangKuai is replaced by
                                // "（" followed by the bidder name. This runs only when a bidder
                                // name was found.
                                if (currentRowInfo.TabRows.Values.Any(p => p.Value == Consts.NoticeZhangKuai))
                                {
                                    var currentRowInfoItem = currentRowInfo.TabRows.Values.FirstOrDefault(p => p.Value == Consts.NoticeZhangKuai);
                                    if (currentRowInfoItem != null)
                                    {
                                        // Writes only when the value differs, so an unchanged cell
                                        // is not reassigned.
                                        if (currentRowInfoItem.Value != "（" + currentSctName)
                                        {
                                            currentRowInfoItem.Value = "（" + currentSctName;
                                        }
                                    }
                                }
                            }

                            // A cell equal to Consts.NoticeFengKuai takes the "#CurrentBidder008"
                            // value. Unlike the step above, this does not depend on the bidder
                            // name.
                            if (currentRowInfo.TabRows.Values.Any(p => p.Value == Consts.NoticeFengKuai))
                            {
                                var currentRowInfoItem = currentRowInfo.TabRows.Values.FirstOrDefault(p => p.Value == Consts.NoticeFengKuai);
                                if (currentRowInfoItem != null)
                                {
                                    // If there is no "#CurrentBidder008" item, the cell keeps its
                                    // value.
                                    var bidderItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidder008");
                                    if (bidderItem != null && currentRowInfoItem.Value != bidderItem.Value)
                                    {
                                        currentRowInfoItem.Value = bidderItem.Value;
                                    }
                                }
                            }
                        }
                    }

                    //主表设置投标人名称及代表名称
                    var noticeTable = currentProjectTableList.FirstOrDefault(p => p.Mark == "#NoticeFang");
                    // In the "#NoticeFang" table, only the first row that has a "#BidderName" cell
                    // is updated. Both the name and representative cells are looked up in that
                    // same row.
                    if (noticeTable != null)
                    {
                        var rowInfo = noticeTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(q => q.Mark == "#BidderName"));
                        if (rowInfo != null)
                        {
                            // An empty name leaves the cell as is. See the note on currentSctName
                            // above.
                            if (!string.IsNullOrEmpty(currentSctName))
                            {
                                var nameItem = rowInfo.TabRows.Values.FirstOrDefault(p => p.Mark == "#BidderName");
                                if (nameItem != null && nameItem.Value != currentSctName)
                                {
                                    nameItem.Value = currentSctName;
                                }
                            }

                            // The representative cell is handled on its own, so it can be set even
                            // when the name is empty, and the other way round.
                            if (!string.IsNullOrEmpty(currentSctNumberName))
                            {
                                var daiBiaoItem = rowInfo.TabRows.Values.FirstOrDefault(p => p.Mark == "#BidderDaiBiaoName");
                                if (daiBiaoItem != null && daiBiaoItem.Value != currentSctNumberName)
                                {
                                    daiBiaoItem.Value = currentSctNumberName;
                                }
                            }
                        }
                    }

                    //更新表设置投标人名称及代表名称
                    noticeTable = currentProjectTableList.FirstOrDefault(p => p.Mark == "#FileLetterZbUpdate");
                    // Same name and representative update as above, for the "#FileLetterZbUpdate"
                    // table. The noticeTable variable is reused for this lookup.
                    if (noticeTable != null)
                    {
                        var rowInfo = noticeTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(q => q.Mark == "#BidderName"));
                        if (rowInfo != null)
                        {
                            if (!string.IsNullOrEmpty(currentSctName))
                            {
                                var nameItem = rowInfo.TabRows.Values.FirstOrDefault(p => p.Mark == "#BidderName");
                                if (nameItem != null && nameItem.Value != currentSctName)
                                {
                                    nameItem.Value = currentSctName;
                                }
                            }

                            if (!string.IsNullOrEmpty(currentSctNumberName))
                            {
                                var daiBiaoItem = rowInfo.TabRows.Values.FirstOrDefault(p => p.Mark == "#BidderDaiBiaoName");
                                if (daiBiaoItem != null && daiBiaoItem.Value != currentSctNumberName)
                                {
                                    daiBiaoItem.Value = currentSctNumberName;
                                }
                            }
                        }
                    }

                    //根据主表行标识设置值
                    if (currentProjectTableList.FirstOrDefault(p => p.Mark == "#NoticeFang") != null)
                    {
                        // For each "#NoticeFang" row, the text in column Consts.Colu_2 picks which
                        // of four number items is written into column Consts.ColuValue.
                        // "#bidQuotationInfo" below uses the same mapping in the opposite
                        // direction.
                        foreach (var currentRowInfo in currentProjectTableList.First(p => p.Mark == "#NoticeFang").TabRows)
                        {
                            // For example, a row whose Colu_2 value equals Consts.NoticeTowStrs
                            // receives the "#CurrentBidderNoticeTwo" value.
                            var bakValue = currentRowInfo.TabRows[Consts.Colu_2].Value;
                            string numberMark;
                            if (bakValue == Consts.NoticeOneStrs)
                            {
                                numberMark = "#CurrentBidderNoticeOne";
                            }
                            else if (bakValue == Consts.NoticeTowStrs)
                            {
                                numberMark = "#CurrentBidderNoticeTwo";
                            }
                            else if (bakValue == Consts.NoticeThreeStrs)
                            {
                                numberMark = "#CurrentBidderNoticeThree";
                            }
                            else if (bakValue == Consts.NoticeFourStrs)
                            {
                                numberMark = "#CurrentBidderNoticeFour";
                            }
                            else
                            {
                                // Rows matching none of the four constants are left untouched.
                                continue;
                            }

                            var numberItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == numberMark);
                            if (numberItem == null)
                            {
                                // A row whose number item is missing keeps its current value.
                                continue;
                            }

                            var model = currentRowInfo.TabRows[Consts.ColuValue];
                            model.Value = numberItem.Value;
                            // IsValueChange is reset after the copy, so the cell is marked
                            // unchanged even though its Value was just replaced.
                            model.IsValueChange = false;
                        }
                    }
                }
            }
            else if (markId == "#fieldDraftingInfo")
            {
                // Direction here is table to number list, reading the "#FieldDrafting" table.
                var currentProjectTableList = projectEditInfo.AllProjectTableList;
                var currentProjectNumberList = projectEditInfo.AllProjectNumberList;

                if (currentProjectTableList != null)
                {
                    if (currentProjectTableList.Any(p => p.Mark == "#FieldDrafting"))
                    {
                        // Each row may hold any mix of the four marked cells below, and each one
                        // is checked on its own.
                        foreach (var currentRowInfo in currentProjectTableList.First(p => p.Mark == "#FieldDrafting").TabRows)
                        {
                            if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#Bidder050"))
                            {
                                // The first Any tests whether the cell exists. This one also needs
                                // a non-empty value, so a blank "#Bidder050" cell never clears the
                                // number item.
                                if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#Bidder050" && !string.IsNullOrEmpty(p.Value)))
                                {
                                    // The first "#Bidder050" value is passed through
                                    // Helper.ReplaceChinesesWithSpace and then trimmed. The result
                                    // is stored only if int.TryParse accepts it, for example "12"
                                    // but not "12.5". The parsed integer itself is discarded, and
                                    // the string is what gets saved.
                                    string cellValue = Helper.ReplaceChinesesWithSpace(currentRowInfo.TabRows.Values.Where(p => p.Mark == "#Bidder050").Select(p => p.Value).FirstOrDefault()).Trim();
                                    int number;
                                    if (int.TryParse(cellValue, out number))
                                    {
                                        var bidderItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidder050");
                                        if (bidderItem != null && bidderItem.Value != cellValue)
                                        {
                                            bidderItem.Value = cellValue;
                                        }
                                    }
                                }
                            }

                            // Same integer-only copy for "#Bidder007" into "#CurrentBidder007".
                            if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#Bidder007"))
                            {
                                if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#Bidder007" && !string.IsNullOrEmpty(p.Value)))
                                {
                                    string cellValue = Helper.ReplaceChinesesWithSpace(currentRowInfo.TabRows.Values.Where(p => p.Mark == "#Bidder007").Select(p => p.Value).FirstOrDefault()).Trim();
                                    int number;
                                    if (int.TryParse(cellValue, out number))
                                    {
                                        var bidderItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidder007");
                                        if (bidderItem != null && bidderItem.Value != cellValue)
                                        {
                                            // cellValue was already trimmed above, so this Trim
                                            // leaves it the same.
                                            bidderItem.Value = cellValue.Trim();
                                        }
                                    }
                                }
                            }

                            //投标人名称
                            if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#BidderName"))
                            {
                                // Here only null is rejected, not an empty string. Clearing the
                                // name cell therefore clears "#CurrentBidderName" and the name
                                // cells in the two tables below.
                                if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#BidderName" && p.Value != null))
                                {
                                    string cellValue = currentRowInfo.TabRows.Values.Where(p => p.Mark == "#BidderName").Select(p => p.Value).FirstOrDefault();
                                    var bidderItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidderName");
                                    if (bidderItem != null && bidderItem.Value != cellValue)
                                    {
                                        bidderItem.Value = cellValue;
                                    }

                                    // The new name is pushed straight into the first "#BidderName"
                                    // row of "#NoticeFang", and then of "#FileLetterZbUpdate", so
                                    // those tables match without waiting for a "#noticeFang" save.
                                    var noticeTable = currentProjectTableList.FirstOrDefault(p => p.Mark == "#NoticeFang");
                                    if (noticeTable != null)
                                    {
                                        var rowInfo = noticeTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(q => q.Mark == "#BidderName"));
                                        if (rowInfo != null)
                                        {
                                            var nameItem = rowInfo.TabRows.Values.FirstOrDefault(p => p.Mark == "#BidderName");
                                            if (nameItem != null && nameItem.Value != cellValue)
                                            {
                                                nameItem.Value = cellValue;
                                            }
                                        }
                                    }

                                    // noticeTable is reused for the second table. Its row is found
                                    // the same way, by the first row with a "#BidderName" cell.
                                    noticeTable = currentProjectTableList.FirstOrDefault(p => p.Mark == "#FileLetterZbUpdate");
                                    if (noticeTable != null)
                                    {
                                        var rowInfo = noticeTable.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(q => q.Mark == "#BidderName"));
                                        if (rowInfo != null)
                                        {
                                            var nameItem = rowInfo.TabRows.Values.FirstOrDefault(p => p.Mark == "#BidderName");
                                            if (nameItem != null && nameItem.Value != cellValue)
                                            {
                                                nameItem.Value = cellValue;
                                            }
                                        }
                                    }
                                }
                            }

                            //投标人代表名称
                            if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#BidderDaiBiaoName"))
                            {
                                // The representative name goes only into the number list. It
                                // reaches the notice and update tables when the "#noticeFang"
                                // branch later reads "#CurrentBidderDaiBiaoName".
                                if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#BidderDaiBiaoName" && p.Value != null))
                                {
                                    string cellValue = currentRowInfo.TabRows.Values.Where(p => p.Mark == "#BidderDaiBiaoName").Select(p => p.Value).FirstOrDefault();
                                    var bidderItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidderDaiBiaoName");
                                    if (bidderItem != null && bidderItem.Value != cellValue)
                                    {
                                        bidderItem.Value = cellValue;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (markId == "#NoticeReport")
            {
                // Direction here is table to number list, for the "#NoticeReport" table. A row is
                // used only if it has both a "#sctbCompanyName" cell and a
                // "#sctbCompanyDaiBiaoName" cell.
                var currentProjectTableList = projectEditInfo.AllProjectTableList;
                var currentProjectNumberList = projectEditInfo.AllProjectNumberList;

                if (currentProjectTableList != null)
                {
                    if (currentProjectTableList.Any(p => p.Mark == "#NoticeReport"))
                    {
                        foreach (var currentRowInfo in currentProjectTableList.First(p => p.Mark == "#NoticeReport").TabRows)
                        {
                            if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#sctbCompanyName"))
                            {
                                if (currentRowInfo.TabRows.Values.Any(p => p.Mark == "#sctbCompanyDaiBiaoName"))
                                {
                                    //投标人单位
                                    string cellValue = currentRowInfo.TabRows.Values.Where(p => p.Mark == "#sctbCompanyName").Select(p => p.Value).FirstOrDefault();
                                    var companyInfo = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#sctbCompanyName");
                                    if (companyInfo != null && companyInfo.Value != cellValue)
                                    {
                                        companyInfo.Value = cellValue;
                                    }

                                    //投标人代表单位
                                    cellValue = currentRowInfo.TabRows.Values.Where(p => p.Mark == "#sctbCompanyDaiBiaoName").Select(p => p.Value).FirstOrDefault();
                                    var companyDaiBiaoInfo = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#sctbCompanyDaiBiaoName");
                                    if (companyDaiBiaoInfo != null && companyDaiBiaoInfo.Value != cellValue)
                                    {
                                        companyDaiBiaoInfo.Value = cellValue;
                                    }

                                    //子表更新投标人单位
                                    var tableTableInfo = currentProjectTableList.FirstOrDefault(p => p.Mark == "#FileLetterZbUpdateSub");
                                    if (tableTableInfo != null)
                                    {
                                        var tableRowInfo = tableTableInfo.TabRows.FirstOrDefault(p => p.TabRows.Values.Any(q => q.Mark == "#sctbCompanyName"));
                                        if (tableRowInfo != null)
                                        {
                                            var tableItem = tableRowInfo.TabRows.Values.FirstOrDefault(p => p.Mark == "#sctbCompanyName");
                                            // This uses companyInfo.Value, which equals cellValue
                                            // after the copy above. If there is no
                                            // "#sctbCompanyName" number item, the sub-table is not
                                            // touched.
                                            if (tableItem != null && companyInfo != null && tableItem.Value != "（" + companyInfo.Value)
                                            {
                                                tableItem.Value = "（" + companyInfo.Value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (markId == "#bidQuotationInfo")
            {
                // Direction here is table to number list, for the "#BidQuotation" table. The
                // Colu_2 text maps to the same four "#CurrentBidderNotice..." marks that
                // "#noticeFang" uses.
                var currentProjectTableList = projectEditInfo.AllProjectTableList;
                var currentProjectNumberList = projectEditInfo.AllProjectNumberList;

                if (currentProjectTableList != null && currentProjectTableList.Any(p => p.Mark == "#BidQuotation"))
                {
                    // Rows with no cells are filtered out before Colu_2 and ColuValue are read by
                    // key.
                    foreach (var currentRowInfo in currentProjectTableList.First(p => p.Mark == "#BidQuotation").TabRows.Where(p => p.TabRows.Count > 0))
                    {
                        var bakValue = currentRowInfo.TabRows[Consts.Colu_2].Value;
                        // The row matching Consts.NoticeOneStrs also refreshes the price's
                        // upper-case companion item. The other three kinds of row only copy their
                        // value.
                        if (bakValue == Consts.NoticeOneStrs)
                        {
                            var numberItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == "#CurrentBidderNoticeOne");
                            if (numberItem == null)
                            {
                                continue;
                            }

                            var model = currentRowInfo.TabRows[Consts.ColuValue];
                            // The table cell's value overwrites the number item.
                            numberItem.Value = model.Value;

                            //报价金额转大写
                            var priceItem = currentProjectNumberList.Where(p => p.Mark == "#CurrentBidderPrice").FirstOrDefault();
                            if (priceItem != null)
                            {
                                string upperValue = string.Empty;
                                var validateInfo = prjFileInfo.ValidateList.Where(p => p.Mark == "#CurrentBidderPrice").FirstOrDefault();
                                // The companion item's mark is the validation entry's Mark plus
                                // "Upper", which gives "#CurrentBidderPriceUpper".
                                var upperItem = currentProjectNumberList.Where(p => p.Mark == validateInfo.Mark + "Upper").FirstOrDefault();
                                // A null price counts as blank. A blank price leaves upperValue
                                // empty, and the else branch writes that empty string into the
                                // companion item.
                                if ((priceItem.Value ?? "").Trim().Length > 0)
                                {
                                    // The scale is OutUnit when it is set, otherwise 1. For
                                    // example, price "12.5" with OutUnit 10000 gives 125000.0, and
                                    // its string form is what Helper.MoneyToChinese receives.
                                    decimal unit = validateInfo.OutUnit.HasValue ? Convert.ToDecimal(validateInfo.OutUnit.Value) : decimal.One;
                                    upperValue = Helper.MoneyToChinese(Convert.ToString(Convert.ToDecimal(priceItem.Value) * unit));
                                    if (upperItem != null)
                                    {
                                        upperItem.Value = upperValue;
                                        // The recomputed text is marked unchanged, the same as the
                                        // directly copied values.
                                        upperItem.IsValueChange = false;
                                    }
                                }
                                else if (upperItem != null)
                                {
                                    upperItem.Value = upperValue;
                                    // With a blank price, the companion item is cleared instead of
                                    // keeping the old text.
                                    upperItem.IsValueChange = false;
                                }
                            }

                            // The flag is reset only after the price work, so it applies to the
                            // copied value whether or not a price item exists.
                            numberItem.IsValueChange = false;
                        }
                        else
                        {
                            // The remaining three kinds of row are copied from ColuValue into
                            // their number items. Any other Colu_2 text skips the row.
                            string numberMark;
                            if (bakValue == Consts.NoticeTowStrs)
                            {
                                numberMark = "#CurrentBidderNoticeTwo";
                            }
                            else if (bakValue == Consts.NoticeThreeStrs)
                            {
                                numberMark = "#CurrentBidderNoticeThree";
                            }
                            else if (bakValue == Consts.NoticeFourStrs)
                            {
                                numberMark = "#CurrentBidderNoticeFour";
                            }
                            else
                            {
                                continue;
                            }

                            var numberItem = currentProjectNumberList.FirstOrDefault(p => p.Mark == numberMark);
                            if (numberItem == null)
                            {
                                // If the matching number item is missing, the row is skipped
                                // without an error.
                                continue;
                            }

                            var model = currentRowInfo.TabRows[Consts.ColuValue];
                            numberItem.Value = model.Value;
                            // As in the other copies, the updated number item is marked unchanged.
                            numberItem.IsValueChange = false;
                        }
                    }
                }
            }
        }
    }
}
