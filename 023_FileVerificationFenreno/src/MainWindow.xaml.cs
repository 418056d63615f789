/*
 * Runs a spreadsheet entry window and exports the workbook to XML. The spreadsheet event handlers
 * protect the header row, fill a result column from two input columns, and show error messages for
 * the selected cell. Selection changes set isDocumentDirty, which the row-change and key handlers
 * then read. Submitting builds a root element with machine and time attributes, resets errorInfos,
 * and passes the Info element through a fixed sequence of sheet writers. The XML is saved only
 * when SelectSheetWithErrors returns false. WriteXml reads the "说明" sheet as label/value rows and
 * stops after six blank rows in a row.
 */
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Spreadsheet;
using FileVerification.Common;
using FileVerification.WPFBase;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using FileVerification.Fenreno.Galverio;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// MainWindow_Galverio.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow_Galverio : WindowBase
    {
        /// <summary>
        /// 行删除和插入触发，第一行不能删除和插入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpreadsheetControl_QueryWorksheetCellInsCha(object sender, DevExpress.XtraSpreadsheet.SpreadsheetCellCancelEventArgs e)
        {
            // Row 0 holds the headers, so cancelling here stops any insertion or deletion that
            // targets that row, whatever the column.
            if (e.RowIndex == 0)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 编辑触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpreadsheetControl_CellValueChanged(object sender, DevExpress.XtraSpreadsheet.SpreadsheetCellEventArgs e)
        {
            // Recalculation happens only when canEdit is set and a sheet name is held.
            if (!canEdit || string.IsNullOrEmpty(activeSheetName)) 
                return;
            // Lookup is by the remembered sheet name, not by whichever sheet the control currently
            // shows.
            DevExpress.Spreadsheet.Worksheet sheet = spreadsheetControl1.Document.Worksheets[activeSheetName];
            SheetInfo sheetInfo = (from g in sheetInfos where g.name == activeSheetName select g).FirstOrDefault();
            // A -1 in any of the three column indexes stops the handler, so sheets that lack one
            // of these columns are never recomputed.
            if (sheet == null || sheetInfo == null || sheetInfo.countIndex == -1 || sheetInfo.djIndex == -1 || sheetInfo.hjIndex == -1) return;
            // Only edits in the countIndex or djIndex column start a recalculation; a value typed
            // directly into the hjIndex cell is kept as typed.
            if (e.ColumnIndex == sheetInfo.countIndex || e.ColumnIndex == sheetInfo.djIndex)
            {
                // If either input is empty or only whitespace, the result cell is cleared rather
                // than keeping the product of the old values.
                if (sheet.Rows[e.RowIndex][sheetInfo.countIndex].Value.IsEmpty ||
                sheet.Rows[e.RowIndex][sheetInfo.djIndex].Value.IsEmpty ||
                string.IsNullOrWhiteSpace(sheet.Rows[e.RowIndex][sheetInfo.countIndex].Value.ToString()) ||
                string.IsNullOrWhiteSpace(sheet.Rows[e.RowIndex][sheetInfo.djIndex].Value.ToString()))
                {
                    sheet.Rows[e.RowIndex][sheetInfo.hjIndex].Value = "";
                }
                else
                {
                    // The product of the two numeric values is rounded to two decimals, for
                    // example 3 and 1.2345 give 3.7035, which is stored as 3.7; Math.Round with no
                    // mode argument rounds exact midpoints to even.
                    sheet.Rows[e.RowIndex][sheetInfo.hjIndex].Value = Math.Round((sheet.Rows[e.RowIndex][sheetInfo.countIndex].Value.NumericValue * sheet.Rows[e.RowIndex][sheetInfo.djIndex].Value.NumericValue), 2);

                }
            }
        }

        /// <summary>
        /// 选择单元格触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpreadsheetControl_QuerySelectionChanged(object sender, EventArgs e)
        {
            // No remembered sheet name means there is nothing to check, and the flag and label
            // both keep their old state.
            if (string.IsNullOrEmpty(activeSheetName)) 
                return;
            DevExpress.Spreadsheet.Worksheet sheet = spreadsheetControl1.Document.Worksheets[activeSheetName];
            // isDocumentDirty is false whenever the selection starts on the header row. RowsChanging
            // and PreviewKeyDown use it to block row changes there.
            if (sheet.SelectedCell.TopRowIndex == 0)
            {
                isDocumentDirty = false;
            }
            else
            {
                isDocumentDirty = true;
            }
            //只有选中一个单元格才进行显示错误信息
            if (sheet.SelectedCell.Count() == 1)
            {
                // The label changes only when error data exists for this sheet and exactly one
                // cell is selected; otherwise the previous message stays visible.
                if (errorInfos != null && errorInfos.Count > 0)
                {
                    // Error entries are matched to sheets by name, and the first entry with this
                    // name is used.
                    ErrorInfo errorInfo = (from g in errorInfos where g.name == activeSheetName select g).FirstOrDefault();
                    if (errorInfo != null && errorInfo.errorLists.Count > 0)
                    {
                        // If several errors name the cell, the first one listed supplies the
                        // message.
                        ErrorList errorList = (from g in errorInfo.errorLists where g.row == sheet.SelectedCell.TopRowIndex && g.col == sheet.SelectedCell.LeftColumnIndex select g).FirstOrDefault();
                        if (errorList != null)
                        {
                            label1.Text = errorList.msg;
                        }
                        else
                        {
                            // A single selected cell with no recorded error clears any message
                            // left over from an earlier cell.
                            label1.Text = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 插入行触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Worksheet_RowsChanging(object sender, RowsChangingEventArgs e)
        {
            // The flag reflects the selection at the last selection-change event, not where the
            // row change is actually aimed.
            if (!isDocumentDirty)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// 删除行触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SpreadsheetControl1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!isDocumentDirty)
            {
                // Marking the event handled swallows every key press, not just deletion keys,
                // while the selection starts on row 0.
                e.Handled = true;
            }
        }

        //保存
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            // Each button handler calls FocusHost first, before it touches the document.
            FocusHost();
            spreadsheetControl1.SaveDocument();
        }

        //另存
        private void BtnSaveAs_Click(object sender, RoutedEventArgs e)
        {
            FocusHost();
            // Save As writes the workbook itself to a chosen file, which is separate from the XML
            // that BtnSubmit_Click produces.
            spreadsheetControl1.SaveDocumentAs();
        }

        /// <summary>
        /// 提交数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            FocusHost();
            try
            {
                // Any cell message from the previous selection is cleared before the export
                // begins.
                label1.Text = "";
                saveFileDialog.Filter = "xml文件|*.xml"; //过滤文件扩展名
                // The previous file name is offered when defaultFileName holds one; otherwise the name
                // starts empty.
                if (string.IsNullOrEmpty(defaultFileName))
                {
                    saveFileDialog.FileName = "";
                }
                else
                {
                    saveFileDialog.FileName = defaultFileName;
                }
                // The dialog result is a WinForms DialogResult; cancelling ends the handler with
                // nothing written and errorInfos left unchanged.
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // The chosen path is stored before any sheet is read, so savePath holds it
                    // even if the export later throws.
                    savePath = saveFileDialog.FileName;
                    XmlDocument doc = new XmlDocument();
                    XmlDeclaration xmldada = doc.CreateXmlDeclaration("1.0", "utf-8", null);
                    doc.AppendChild(xmldada);
                    XmlElement xmlRoot = doc.CreateElement("root");
                    doc.AppendChild(xmlRoot);
                    XmlAttribute codeAttribute = doc.CreateAttribute("Attribute1");
                    codeAttribute.Value = "Value1";
                    xmlRoot.Attributes.Append(codeAttribute);
                    codeAttribute = doc.CreateAttribute("Attribute2");
                    codeAttribute.Value = "Value2";
                    xmlRoot.Attributes.Append(codeAttribute);
                    codeAttribute = doc.CreateAttribute("CPUSerialNumber");
                    // The hardware strings go through XmlHelper.FormartXmlSpecString before they
                    // become attribute values.
                    codeAttribute.Value = XmlHelper.FormartXmlSpecString(Common.HardwareHelper.GetCpu());
                    xmlRoot.Attributes.Append(codeAttribute);
                    codeAttribute = doc.CreateAttribute("MACAddress");
                    codeAttribute.Value = XmlHelper.FormartXmlSpecString(Common.HardwareHelper.GetNetworkCard());
                    xmlRoot.Attributes.Append(codeAttribute);
                    codeAttribute = doc.CreateAttribute("DiskSerialNumber");
                    codeAttribute.Value = XmlHelper.FormartXmlSpecString(Common.HardwareHelper.GetDisk());
                    xmlRoot.Attributes.Append(codeAttribute);
                    codeAttribute = doc.CreateAttribute("SaveDateTime");
                    // Local time in 24-hour form, with zero-padded fields and seconds precision.
                    codeAttribute.Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    xmlRoot.Attributes.Append(codeAttribute);
                    codeAttribute = doc.CreateAttribute("jmjType");
                    // Only ReportMode 2 gives "2"; every other mode, including 0, writes "1".
                    if (ReportMode == 2)
                    {
                        codeAttribute.Value = "2";
                    }
                    else
                    {
                        codeAttribute.Value = "1";
                    }
                    xmlRoot.Attributes.Append(codeAttribute);
                    XmlElement xmlInfo = doc.CreateElement("Info");
                    xmlRoot.AppendChild(xmlInfo);
                    // A new list is created on each submit, so errors from an earlier attempt are
                    // dropped before the writers run again.
                    errorInfos = new List<ErrorInfo>();
                    // This call must run first among the writers: it validates the "说明" sheet
                    // header and adds that sheet's ErrorInfo.
                    WriteXml(xmlInfo, doc, "说明");

                    // Each writer gets the document, the Info element, and two names; an exception
                    // from any one ends the whole submit in the catch below, before the save.
                    ExportWorksheet(doc, xmlInfo, "产品编号", "企业基本情况表");
                    ExportVerifiedValues(doc, xmlInfo, "实测值核实", "关联方关系及其交易情况表");
                    ExportSheetRows(doc, xmlInfo, "实际说明", "对外重要投资情况表");
                    ExportNamedSheet(doc, xmlInfo, "尺寸数据判定", "企业资产负债表");

                    AppendFullSheet(doc, xmlInfo, "规范是否齐全", "企业利润表");
                    AppendSummarySheet(doc, xmlInfo, "样品编号说明", "职工情况表");
                    WriteStandardSheet2(doc, xmlInfo, "采集信息", "资产负债维表_FENRENO");

                    WriteExtendedSheet(doc, xmlInfo, "精确间隙检查", "利润表维表_FENRENO");
                    WriteStandardSheet(doc, xmlInfo, "检查结论", "02-附追加表");
                    WriteExtendedSheet2(doc, xmlInfo, "检查依据说明", "02-附现金流量表");

                    ExportSheetXml(doc, xmlInfo, "使用方检查", "现金流量表维表20210308_FENRENO");
                    WriteSummarySheetRows(doc, xmlInfo, "确认结论", "职工情况表_FENRENO");

                    // Mode 2 reads three extra sheets; other modes call AddXmlEntry with the same
                    // text passed as both names.
                    if (ReportMode == 2)
                    {
                        WriteSheetXml(doc, xmlInfo, "变形尺寸链", "借书系统_FENRENO");
                        WriteReportSheetRows(doc, xmlInfo, "变形数据判定", "被投资单位情况表(表05)_FENRENO");
                        WriteExtendedSheetRows(doc, xmlInfo, "变形判定", "融资租赁情况表_FENRENO");
                    }
                    else
                    {
                        AddXmlEntry(doc, xmlInfo, "变形尺寸链", "变形尺寸链");
                        AddXmlEntry(doc, xmlInfo, "变形数据判定", "变形数据判定");
                        AddXmlEntry(doc, xmlInfo, "变形判定", "变形判定");
                    }

                    // The check runs only after every writer has finished; a true result returns
                    // before doc.Save, so no file is written.
                    if (SelectSheetWithErrors())
                    {
                        FileVerification.WPFBase.UserControls.MessageBoxX.Error("单元格填写不正确！");
                        return;
                    }
                    // XmlDocument.Save replaces any existing file at savePath.
                    doc.Save(savePath);
                    FileVerification.WPFBase.UserControls.MessageBoxX.Info("提交成功. ");
                    // After a successful save, closeAfterSave decides whether the window closes.
                    if (closeAfterSave)
                    {
                        this.Close();
                    }
                }
            }
            catch (Exception er)
            {
                // Exceptions from the writers, such as a missing sheet or a wrong header, appear
                // here as their message text.
                FileVerification.WPFBase.UserControls.MessageBoxX.Error(er.Message);
            }
        }

        /// <summary>
        /// 数据验证单元数
        /// </summary>
        /// <param name="xmlRoot"></param>
        /// <param name="doc"></param>
        /// <param name="name"></param>
        private void WriteXml(XmlElement xmlRoot, XmlDocument doc, string name)
        {
            // The sheet is looked up by its exact name; a null result is turned into an exception
            // naming the sheet.
            Worksheet sheet = spreadsheetControl1.Document.Worksheets[name];
            if (sheet == null)
            {
                throw new Exception("不存在表" + name + "，请联系管理员！");
            }
            // Makes the sheet being read the active one in the control.
            spreadsheetControl1.Document.Worksheets.ActiveWorksheet = sheet;
            // The first three header cells must read 判定项, 结论 and 验证说明; asterisks are removed
            // before comparing, so "*结论" also passes.
            int firstRow = 0;
            //表头
            if (sheet.Rows[firstRow][0].Value.ToString().Replace("*", "") != "判定项" ||
                sheet.Rows[firstRow][1].Value.ToString().Replace("*", "") != "结论" ||
                sheet.Rows[firstRow][2].Value.ToString().Replace("*", "") != "验证说明")
            {
                throw new Exception("表头不正确，请检查表" + name + "，请联系管理员！");
            }
            // The ErrorInfo for this sheet starts with no entries.
            errorInfos.Add(new ErrorInfo { name = name });

            //数据
            blankRowCount = 0;
            // Starts at 0 but is incremented before each read, so scanning begins at row 1, just
            // below the header.
            int rowIndex = 0;
            string product_TL = "";
            string product_ZZ = "";
            string product_MD = "";
            string product_MJ = "";
            string product_Explain = "";
            string product_ZL = "";
            string product_S = "";
            string FDD_1 = "";
            string FDD_2 = "";
            string FDD_3 = "";
            string FDD_4 = "";
            string FDD_5 = "";
            string FDD_6 = "";
            string FDD_7 = "";
            // Matched by sheet name; its totalcol sets how many columns IsRowBlank checks.
            var sheetInf = (from g in this.sheetInfos where g.name == name select g).FirstOrDefault();
            // The loop ends after six consecutive blank rows: with data in rows 1 to 4 and blanks
            // from row 5, it stops after row 10. Any non-blank row resets the count to 0.
            while (blankRowCount <= 5)
            {
                rowIndex = rowIndex + 1;

                // Every scanned row, including the trailing blank ones, gets a white fill, which
                // overwrites any earlier fill colour.
                sheet.Rows[rowIndex].FillColor = Color.White;
                // Needs an entry in sheetInfos for this sheet name; without one this throws, and
                // the submit handler shows the exception text.
                if (IsRowBlank(sheetInf.totalcol, sheet, rowIndex))
                {
                    blankRowCount++;
                }
                else
                {
                    blankRowCount = 0;
                    // Column 1 must match a label exactly, and column 2 supplies the value. If a
                    // label appears on several rows, the last one wins; unknown labels are
                    // ignored.
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "产品") product_TL = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "产品名称") product_ZZ = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "零件图号") product_MD = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "设备") product_MJ = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "设备名称") product_Explain = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "客户") product_ZL = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "规格") product_S = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "组立件料") FDD_1 = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "组立件料名称") FDD_2 = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "组料厚度、密度") FDD_3 = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "组立料号") FDD_4 = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "供应源") FDD_5 = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "数量") FDD_6 = sheet.Rows[rowIndex][2].Value.ToString();
                    if (sheet.Rows[rowIndex][1].Value.ToString() == "客户名称") FDD_7 = sheet.Rows[rowIndex][2].Value.ToString();
                }
            }
            // Values are written in a fixed order, each with a one-letter code; any label that was
            // not found is written with an empty string.
            AppendValueElement(doc, xmlRoot, "T", "产品", product_TL);
            AppendValueElement(doc, xmlRoot, "Z", "产品名称", product_ZZ);
            AppendValueElement(doc, xmlRoot, "Z", "零件图号", product_MD);
            AppendValueElement(doc, xmlRoot, "T", "设备", product_MJ);
            AppendValueElement(doc, xmlRoot, "M", "设备名称", product_Explain);
            AppendValueElement(doc, xmlRoot, "T", "客户", product_ZL);
            AppendValueElement(doc, xmlRoot, "M", "规格", product_S);
            AppendValueElement(doc, xmlRoot, "M", "组立件料", FDD_1);
            AppendValueElement(doc, xmlRoot, "M", "组立件料名称", FDD_2);
            AppendValueElement(doc, xmlRoot, "T", "组料厚度、密度", FDD_3);
            AppendValueElement(doc, xmlRoot, "T", "组立料号", FDD_4);
            AppendValueElement(doc, xmlRoot, "T", "供应源", FDD_5);
            AppendValueElement(doc, xmlRoot, "T", "数量", FDD_6);
            AppendValueElement(doc, xmlRoot, "M", "客户名称", FDD_7);
        }
    }
}
