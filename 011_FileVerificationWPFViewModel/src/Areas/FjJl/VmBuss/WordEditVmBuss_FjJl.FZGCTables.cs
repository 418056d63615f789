/*
 * Builds single-cell Word tables that state corrections to the certificate project quantity table,
 * using the field-name/value pairs in a BidderFileInfo's ProjectInfoList. GetFZGCTable yields one
 * combined paragraph. GetFZGC_ZXYJTable and GetFZGC_JLDGTable each yield a one-line correction for
 * a single sign-off form, filled from JM17/JM18 and JM31/JM32 respectively. Each method returns
 * null instead of a table when any flag field in its list holds "True". The two per-form methods
 * also return null unless the version comparison against "5.8.52" returns true. Projects of the 数政
 * types get their wording without the isNullText note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Zenrefen.BaseInfoCheck;

namespace FileVerification.WPF.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : ViewModelBase.Buss.WordeEditVmBussBase
    {

        /// <summary>
        /// 封装发证工程数量表单
        /// </summary>
        /// <param name="prjInfo"></param>
        /// <returns></returns>
        /// <summary>
        /// Note added to the quantity-table wording for projects other than the 数政 types (GetFZGCTable).
        /// </summary>
        private const string isNullText = "（无更正的填写“无”）";

        /// <summary>
        /// Returns either null or a table with one borderless, bold, left-aligned cell at row 1,
        /// column 1, so callers must handle the null case.
        /// </summary>
        public static WordDataTable GetFZGCTable(BidderFileInfo prjInfo)
        {
            // True when any entry names one of the three 数政 project types, and such projects get
            // no isNullText note in the wording.
            var isSZGC = prjInfo.ProjectInfoList.Any(p => p.WordFieldName == "数政工程" || p.WordFieldName == "数政改建工程" || p.WordFieldName == "数政国防信息化工程");
            // The result of comparing CurrentUpdateVersion with "5.8.52" decides both which flags
            // are checked and whether a design-estimate line is written.
            var isNewVersion = FormatHelper.SortIdxCompare(prjInfo.UpdateVersionInfo.CurrentUpdateVersion, "5.8.52", true);

            // When the comparison returns true, the DXDLBSCTYW2/3 flags are not checked and no
            // design-estimate line is written.
            var jsMhList = isNewVersion
                ? new List<String>() { "DXYD2", "DXYD3", "DXDLBSCGY2", "DXDLBSCGY3" }
                : new List<String>() { "DXYD2", "DXYD3", "DXDLBSCGY2", "DXDLBSCGY3", "DXDLBSCTYW2", "DXDLBSCTYW3" };
            // The double negation means "if any listed field equals True, ignoring case, return
            // null". For example, DXYD3 = "true" suppresses the table, while values such as "1" or
            // "yes" do not count.
            if (!jsMhList.All(j => !prjInfo.ProjectInfoList.Any(p => p.WordFieldName == j && string.Equals(p.Value, bool.TrueString, StringComparison.OrdinalIgnoreCase))))
            {
                return null;
            }

            // Joins the two field values with a hyphen, so JM17 "2" and JM18 "4" give "2-4".
            // kcMjdw does the same with JM31 and JM32.
            var zbMjdw = prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM17").Value + "-"
                         + prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM18").Value;
            var kcMjdw = prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM31").Value + "-"
                         + prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM32").Value;
            // Left empty under the new version, where the wording below never uses it.
            var sjMjdw = isNewVersion ? "" : prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM37").Value + "-"
                                             + prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM38").Value;

            var table = new WordDataTable
            {
                MarkName = "发证社区宝文件制作工程表",
                TableName = "发证社区宝文件制作工程表",
                IsNotFillEmptyRows = true
            };
            var row = new Row();
            var cell = new Cell
            {
                Style =
                {
                    HasBorder = false,
                    IsBlod = true,
                    HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft
                }
            };
            if (isNewVersion)
            {
                // Lines after the first are separated by Environment.NewLine and indented by three
                // spaces, and this text ends after the survey-file line.
                cell.OriginalValue =
                    $@"本次升级不涉及发证信息的变化，如发证工程数量表更正列示如下，只需结合此次《需签字确认修改单》配套的工程数量表一起更改工程数量表{(isSZGC ? "" : isNullText)}：{Environment.NewLine}   招标文件中工程数量表更正为{zbMjdw}；{Environment.NewLine}   勘察文件中工程数量表更正为{kcMjdw}；";
            }
            else
            {
                // Same text with a third line added for the design total estimate, built from
                // sjMjdw.
                cell.OriginalValue =
                    $@"本次升级不涉及发证信息的变化，如发证工程数量表更正列示如下，只需结合此次《需签字确认修改单》配套的工程数量表一起更改工程数量表{(isSZGC ? "" : isNullText)}：{Environment.NewLine}   招标文件中工程数量表更正为{zbMjdw}；{Environment.NewLine}   勘察文件中工程数量表更正为{kcMjdw}；{Environment.NewLine}   设计总概算中工程数量表更正为{sjMjdw}；";
            }
            cell.ColIndex = 1;
            cell.RowIndex = 1;
            row.Cells.Add(cell);
            table.Rows.Add(row);

            return table;
        }

        /// <summary>
        /// 封装发证工程数量表单-重新修改row
        /// </summary>
        /// <param name="prjInfo"></param>
        /// <returns></returns>
        public static WordDataTable GetFZGC_ZXYJTable(BidderFileInfo prjInfo)
        {
            // This method has no wording for the other branch, so when the comparison returns
            // false, control goes straight to the final return null.
            if (FormatHelper.SortIdxCompare(prjInfo.UpdateVersionInfo.CurrentUpdateVersion, "5.8.52", true))
            {
                var isSZGC = prjInfo.ProjectInfoList.Any(p => p.WordFieldName == "数政工程" || p.WordFieldName == "数政改建工程" || p.WordFieldName == "数政国防信息化工程");
                // Only the DXYD flags are checked here, so a True DXDLBSCGY flag that suppresses
                // GetFZGCTable does not suppress this table.
                var jsMhList = new List<String>() { "DXYD2", "DXYD3" };
                if (!jsMhList.All(j => !prjInfo.ProjectInfoList.Any(p => p.WordFieldName == j && string.Equals(p.Value, bool.TrueString, StringComparison.OrdinalIgnoreCase))))
                {
                    return null;
                }
                var zbMjdw = prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM17").Value + "-"
                             + prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM18").Value;

                var table = new WordDataTable
                {
                    MarkName = "需签字确认修改表1工程数量",
                    TableName = "需签字确认修改表1工程数量",
                    IsNotFillEmptyRows = true
                };
                var row = new Row();
                // The cell text is the optional isNullText note followed by a correction indented
                // by three spaces, with no line break between them. The correction uses JM17-JM18,
                // the same value shown on the tender-file line of GetFZGCTable.
                var cell = new Cell
                {
                    Style =
                    {
                        HasBorder = false,
                        IsBlod = true,
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft
                    },
                    OriginalValue =
                        $@"{(isSZGC ? "" : isNullText)}   工程数量表更正为{zbMjdw}",
                    ColIndex = 1
                    , RowIndex = 1
                };
                row.Cells.Add(cell);
                table.Rows.Add(row);

                return table;
            }
            return null;
        }

        /// <summary>
        /// 封装发证工程数量表单-重新修改row
        /// </summary>
        /// <param name="prjInfo"></param>
        /// <returns></returns>
        public static WordDataTable GetFZGC_JLDGTable(BidderFileInfo prjInfo)
        {
            // Same version gate and structure as GetFZGC_ZXYJTable, but this one fills the second
            // sign-off form.
            if (FormatHelper.SortIdxCompare(prjInfo.UpdateVersionInfo.CurrentUpdateVersion, "5.8.52", true))
            {
                var isSZGC = prjInfo.ProjectInfoList.Any(p => p.WordFieldName == "数政工程" || p.WordFieldName == "数政改建工程" || p.WordFieldName == "数政国防信息化工程");
                // Only DXDLBSCGY2 and DXDLBSCGY3 are checked here, so a True DXYD flag does not
                // suppress this table.
                var jsMhList = new List<String>() { "DXDLBSCGY2", "DXDLBSCGY3" };

                if (!jsMhList.All(j => !prjInfo.ProjectInfoList.Any(p => p.WordFieldName == j && string.Equals(p.Value, bool.TrueString, StringComparison.OrdinalIgnoreCase))))
                {
                    return null;
                }

                // Uses JM31-JM32, the same value shown on the survey-file line of GetFZGCTable.
                var kcMjdw = prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM31").Value + "-"
                             + prjInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JM32").Value;

                var table = new WordDataTable
                {
                    MarkName = "需签字确认修改表2工程数量",
                    TableName = "需签字确认修改表2工程数量",
                    IsNotFillEmptyRows = true
                };
                var row = new Row();
                var cell = new Cell
                {
                    Style =
                    {
                        HasBorder = false,
                        IsBlod = true,
                        HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft
                    },
                    OriginalValue =
                        $@"{(isSZGC ? "" : isNullText)}   工程数量表更正为{kcMjdw}",
                    ColIndex = 1
                    , RowIndex = 1
                };
                row.Cells.Add(cell);
                table.Rows.Add(row);

                return table;
            }

            // Reached when the version comparison returns false.
            return null;
        }


    }
}
