/*
 * Resolves a clicked Word bookmark to a table definition in the bidder file info. It then opens
 * the matching edit dialog: attachment upload, the dynamic price table, a dedicated content editor
 * or the generic table editor. When that dialog returns true, it asks the word edit view to
 * reload. GetDataTable turns a project table into a WordDataTable with a fixed five-column header
 * row, then one row per data row that keeps only cells whose definition name matches a header.
 */
using FileVerification.Business;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sl.VmBuss
{
    public partial class WordEditVmBuss_Sl : WordeEditVmBussBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // The name is cut at the first underscore and then at the first hyphen, so "A-B_1"
            // becomes "A-B" and then "A".
            if (bookMarkName.Contains("_"))
            {
                bookMarkName = bookMarkName.Split(new string[] { "_" }, StringSplitOptions.None)[0];
            }
            //表格名称（该变量优先选择动态报价表的名字）

            bookMarkName = bookMarkName.Contains("-") ? bookMarkName.Split(new string[] { "-" }, StringSplitOptions.None)[0] : bookMarkName;
            // Lookup order is exact Name first, then WordMark with IsUpdateTableTitle "1", then
            // WordMark with "2". The result may stay null, which only the price-table and default
            // branches check.
            var table = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
            if (table == null)
            {
                table = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName && t.IsUpdateTableTitle == "1");
            }
            if (table == null)
            {
                table = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName && t.IsUpdateTableTitle == "2");
            }
            var tableVm = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            var editInfo = prjFileInfo.GetEditInfo(true);
            // Stays null unless a dialog runs. A null or false dialog result makes the method
            // return false.
            bool? isOk = null;
            switch (bookMarkName)
            {

                // The attachment-name bookmark opens the upload dialog for the template file type
                // and ignores any resolved table.
                case "附件名称":
                    var vm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    isOk = base.WindowManager.ShowDialog(vm);
                    break;
                case "项目基本信息扩展":
                    // Continues only when the project info entry with ID "合并定标公告段" has the value
                    // "是". A missing entry yields null and returns false.
                    string districtname = prjFileInfo.ProjectInfoList.Where(m => m.ID == "合并定标公告段").Select(m => m.Value).FirstOrDefault();
                    if (districtname != "是")
                    {
                        return false;
                    }
                    // Takes the first entry whose value is not the empty string. An entry with a
                    // null Value passes both this predicate and the check below.
                    var xiangmujibenExt = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.Value != "");
                    if (xiangmujibenExt != null && xiangmujibenExt.Value != "")
                    {
                        vm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                        isOk = base.WindowManager.ShowDialog(vm);
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case "多标段项目基本信息扩展":
                    string dbdistrictname = prjFileInfo.ProjectInfoList.Where(m => m.ID == "合并定标公告段").Select(m => m.Value).FirstOrDefault();
                    if (dbdistrictname != "是")
                    {
                        return false;
                    }
                    // Mirrors the previous branch but needs some entry whose value is exactly
                    // empty. That is the only difference between the two.
                    var duoxiangmujibenExt = prjFileInfo.ProjectInfoList.FirstOrDefault(m => m.Value == "");
                    if (duoxiangmujibenExt != null && duoxiangmujibenExt.Value == "")
                    {
                        vm = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);

                        isOk = base.WindowManager.ShowDialog(vm);

                    }
                    else
                    {
                        return false;

                    }
                    break;
                // Both price-table names open the editor under the PriceTable name with mode 1,
                // the table's PId and an empty table id.
                case WordTemplateValidateConstant.PriceTable:
                case WordTemplateValidateConstant.PriceTablePJ:
                    //动态商务表格（会定为其它单独的表格的地方）
                    if (table == null )
                    {
                        return false;
                    }
                    // The comparison is case-sensitive, so only the exact string "false" disables
                    // the table.
                    if (table.IsEnabled == "false")
                    {
                        return false;
                    }
                    tableVm.Init(editInfo, WordTemplateValidateConstant.PriceTable, table.PId, "", 1);
                    isOk = base.WindowManager.ShowDialog(tableVm);
                    break;
                default:
                    if (table == null)
                    {
                        return false;
                    }
                    if (table.IsEnabled == "false")
                    {
                        return false;
                    }
                    // Tables whose PId equals StuffExclusivelyInSL get the content editor in a
                    // 1500 by 1000 empty window. All others use the generic table editor with mode
                    // 0 and the table's own name, PId and Id.
                    if (table.PId == WordTemplateValidateConstant.StuffExclusivelyInSL)
                    {
                        var jsbContentEditVm = ViewModelExtensions.GetVM<JsbContentEditViewModel>(false);
                        jsbContentEditVm.Init(editInfo, table.Id, table.Name);
                        isOk = EmptyWindowViewModel.ShowDialog(jsbContentEditVm, 1500, 1000);
                    }
                    else
                    {
                        tableVm.Init(editInfo, table.Name, table.PId, table.Id, 0);
                        isOk = base.WindowManager.ShowDialog(tableVm);
                    }
                    break;
            }
            // The view reloads only on an explicit true result.
            if (isOk == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return isOk.GetValueOrDefault();

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private WordDataTable GetDataTable(FileVerification.Model.ProjectTable pTable, TableValidate tableDefinition, IList<FileVerification.Model.ValidateInfo> tableDataDefinitionList)
        {
            // A null project table yields null. tableDefinition is used without a null check.
            if (pTable == null)
            {
                return null;
            }
            //用于标题没有标识Name但是需要定义一个的标识
            WordDataTable dataTable = new WordDataTable();
            dataTable.MarkName = pTable.Name;
            // A non-empty WordMark overrides the table name as the mark name.
            if (!string.IsNullOrEmpty(tableDefinition.WordMark)) { dataTable.MarkName = tableDefinition.WordMark; }
            int rowCount = 1;
            // The header row index is 1, or 2 when IsUpdateTableTitle is "1". Data rows follow it,
            // so with "1" the first data row is 3.
            if (tableDefinition.IsUpdateTableTitle == "1") { rowCount = 2; }
            dataTable.TableName = pTable.Name;
            Row row = new Row();
            Cell cell = new Cell();
            int count = 1;
            // Keys equal values. Enumerating the dictionary emits the header columns, and
            // ContainsValue later filters data cells by definition name.
            Dictionary<string, string> hTableTitles = new Dictionary<string, string>();//需要输出的列定义存在此集合
            hTableTitles.Add("工程施工类型", "工程施工类型");
            hTableTitles.Add("序号", "序号");
            hTableTitles.Add("材料名称", "材料名称");
            hTableTitles.Add("建议设备生产厂家（双品牌设备的需施工单位注明中标后选择的品牌）", "建议设备生产厂家（双品牌设备的需施工单位注明中标后选择的品牌）");
            hTableTitles.Add("备注", "备注");
            // There is one width per header title. Adding a title without a width here would index
            // past the array.
            float[] hTableColumnWidth = { 100f, 400f, 300f, 200f, 200f };//各列宽度

            int indexForWidth = 0;
            foreach (KeyValuePair<string, string> item in hTableTitles)
            {
                cell = new Cell();
                cell.RowIndex = rowCount;
                cell.ColIndex = count;
                cell.OriginalValue = item.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = hTableColumnWidth[indexForWidth++];
                row.Cells.Add(cell);
                count++;
            }
            // count ends one past the last column, so CellCount is 5.
            dataTable.CellCount = count - 1;
            dataTable.Rows.Add(row);
            rowCount++;//第一行完成后行数+1
            // A null or empty TabRows gives a table with only the header row.
            if (pTable.TabRows != null && pTable.TabRows.Count > 0)
            {
                foreach (FileVerification.Model.ProjectSpecializedRowInfo row1 in pTable.TabRows)
                {
                    // The column counter restarts for each data row. Columns follow the order of
                    // matched cells in the source row rather than header order, and skipped cells
                    // take no column.
                    count = 1;
                    row = new Row();
                    foreach (var cellInfo in row1.TabRows)
                    {
                        // Finds the field definition by the cell's SpecializedInfoID. Cells with
                        // no definition, or whose name is not a header, are dropped.
                        var cellDefine = tableDataDefinitionList.FirstOrDefault(c => c.Id == cellInfo.Value.SpecializedInfoID);
                        if (cellDefine == null || !hTableTitles.ContainsValue(cellDefine.Name))
                        { continue; }
                        cell = new Cell();
                        cell.RowIndex = rowCount;
                        cell.ColIndex = count;
                        cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        // Boolean fields render "是" when the value is "1" or "是". A null or any
                        // other value renders "否", and the cell is centred.
                        if (cellDefine.TypeInword == WordTemplateValidateConstant.BooleanControl)
                        {
                            if (cellInfo.Value.Value != null)
                            {
                                if (cellInfo.Value.Value.ToLower() == "1" || cellInfo.Value.Value == "是")
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }
                            }
                            else
                            {
                                cell.OriginalValue = YesOrNo.否.ToString();
                            }
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        }
                        else
                        {
                            DateTime dt;
                            // The three date types use different display formats. A value that is
                            // empty or does not parse falls through to the raw string. Type must
                            // be non-null, since ToLower is called on it.
                            if (cellDefine.Type.ToLower() == "datetimelocal" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out dt))
                            {
                                cell.OriginalValue = dt.ToString("yyyy年MM月dd日");//设置时间格式
                            }
                            else if (cellDefine.Type.ToLower() == "datetimelocal1" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out dt))
                            {
                                cell.OriginalValue = dt.ToString("yyyy-MM-dd HH:mm");//设置时间格式
                            }
                            else if (cellDefine.Type.ToLower() == "datetimelocal2" && !string.IsNullOrEmpty(cellInfo.Value.Value) && DateTime.TryParse(cellInfo.Value.Value, out dt))
                            {
                                cell.OriginalValue = dt.ToString("yyyy年MM月dd日HH时mm分");//设置时间格式
                            }
                            else
                            {
                                cell.OriginalValue = cellInfo.Value.Value;
                            }

                            // Identity "1" centres the cell. Anything else left-aligns it.
                            if (cellDefine.Identity == "1")
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            }
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                        }
                        row.Cells.Add(cell);
                        count++;
                    }
                    // A row is added even when none of its cells matched a header.
                    dataTable.Rows.Add(row);
                    rowCount++;
                }
            }


            return dataTable;
        }
    }
}
