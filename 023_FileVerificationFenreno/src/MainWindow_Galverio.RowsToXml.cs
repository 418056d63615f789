/*
 * Checks one spreadsheet row at a time against a SheetInfo's rules. Each failing cell is painted
 * red and gets an ErrorList entry in the errorInfos record whose name matches the worksheet. The
 * class also supplies helpers that turn row fields into INFO and TXNRNR XML elements. ValidateRow
 * covers required columns, all-or-none column groups, decimal places, quantity-times-price totals
 * and dictionary lookups, while ValidateUniqueKey and AssignChildCode carry state across rows
 * through the xmhs and fjsParents lists the caller passes in. The rest of the partial class builds
 * the menu, focus holder and spreadsheet control in code, and handles report, exit and closing
 * events, saving the current project before a report opens or on request when closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml;
using DevExpress.Spreadsheet;
using FileVerification.Common;
using FileVerification.Fenreno.Model;
using FileVerification.Fenreno.Galverio;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using System.Windows;
using System.Windows.Controls;

namespace FileVerification.Fenreno
{
    public partial class MainWindow_Galverio : WindowBase
    {
        /// <summary>
        /// Runs independent checks on row rowindex, and each one only records errors, so one row
        /// can collect several entries and nothing is returned. When errorInfos has no entry named
        /// after the sheet, the red fill is still applied but the message is dropped.
        /// </summary>
        private void ValidateRow(SheetInfo sheetInfo, DevExpress.Spreadsheet.Worksheet workSheet, int rowindex)
        {
            #region 表是否所有的列都必须选择

            if (sheetInfo.zb_required != null)
            {
                for (int j = 0; j < sheetInfo.zb_required.Length; j++)
                {
                    // A cell counts as empty only if its value is empty or its text is empty;
                    // whitespace-only text passes here, unlike the zb_required2 check below, which
                    // trims and uses IsNullOrWhiteSpace.
                    if (workSheet.Rows[rowindex][sheetInfo.zb_required[j]].Value.IsEmpty || string.IsNullOrEmpty(workSheet.Rows[rowindex][sheetInfo.zb_required[j]].Value.ToString()))
                    {
                        workSheet.Rows[rowindex][sheetInfo.zb_required[j]].FillColor = Color.Red;

                        // The error record is looked up by worksheet name each time an error is
                        // found, and every check below repeats this lookup.
                        var erroinfo = errorInfos.Where(p => p.name == workSheet.Name).FirstOrDefault();
                        if (erroinfo != null)
                        {
                            erroinfo.errorLists.Add(new ErrorList(rowindex, sheetInfo.zb_required[j], "项目为空"));
                        }
                    }
                }
            }
            #endregion

            #region 多列须同时填写或同时为空

            if (sheetInfo.zb_required2 != null)
            {
                // Only a mix is flagged: with three columns listed, 0 or 3 empty cells pass while
                // 1 or 2 fail.
                int emptyCount = 0;
                for (int j = 0; j < sheetInfo.zb_required2.Length; j++)
                {
                    if (workSheet.Rows[rowindex][sheetInfo.zb_required2[j]].Value.IsEmpty || string.IsNullOrWhiteSpace(workSheet.Rows[rowindex][sheetInfo.zb_required2[j]].Value.ToString().Trim()))
                    {
                        emptyCount++;
                    }
                }

                if (emptyCount != 0 && emptyCount != sheetInfo.zb_required2.Length)  //部分列为空
                {
                    // The red fill and the error go to the first listed column only, whichever
                    // cell was actually empty, and the message joins all listed column indexes.
                    workSheet.Rows[rowindex][sheetInfo.zb_required2[0]].FillColor = Color.Red;

                    var erroinfo = errorInfos.Where(p => p.name == workSheet.Name).FirstOrDefault();
                    if (erroinfo != null)
                    {
                        erroinfo.errorLists.Add(new ErrorList(rowindex, sheetInfo.zb_required2[0], "第" + string.Join(",", sheetInfo.zb_required2) + "列须同时填写"));
                    }
                }
            }
            #endregion

            #region 数量单价与合计
            // f1, f2 and f3 stay 0 when a cell is empty, blank or unparseable, since TryParse
            // writes 0 on failure; issethyValueError is set by any decimal-places failure and then
            // skips the total check below.
            decimal f1 = 0, f2 = 0, f3 = 0;
            bool issethyValueError = false;

            // A countIndex below 0 switches the quantity check off; djIndex and hjIndex follow the
            // same convention below.
            if (sheetInfo.countIndex >= 0 && !workSheet.Rows[rowindex][sheetInfo.countIndex].Value.IsEmpty)  //数量索引>=0, 数量索引行不为空
            {
                string countValue = workSheet.Rows[rowindex][sheetInfo.countIndex].Value.ToString().Trim();  //数量值

                if (!string.IsNullOrEmpty(countValue))  //数量值不为空
                {
                    // The check looks at everything after the first dot, so "12.3456" has length 7
                    // and the dot at 4, giving 7 - 4 = 3 digits after the dot... plus the dot
                    // itself, a difference of 5 or more means four or more decimals. A leading dot
                    // (index 0) is not checked, and this works on the text form of the cell, not
                    // on its numeric value.
                    if (countValue.IndexOf('.') > 0 && (countValue.Length - countValue.IndexOf('.')) >= 5)  //数量值中,"."的位置>0, 且距第一个"."的位置>=5
                    {
                        workSheet.Rows[rowindex][sheetInfo.countIndex].FillColor = Color.Red;  //数量索引行背景颜色为红色

                        var erroinfo = errorInfos.Where(p => p.name == workSheet.Name).FirstOrDefault();
                        if (erroinfo != null)
                        {
                            erroinfo.errorLists.Add(new ErrorList(rowindex, sheetInfo.countIndex, "小数点最多三位"));
                        }
                        issethyValueError = true;
                    }

                    // Parsing still runs after a decimal-places error, and text such as "abc"
                    // leaves f1 at 0.
                    decimal.TryParse(countValue, out f1);  //正确转换数量值为decimal类型
                }
            }

            if (sheetInfo.djIndex >= 0 && !workSheet.Rows[rowindex][sheetInfo.djIndex].Value.IsEmpty)  //单价索引>=0, 单价索引行不为空
            {
                string djValue = workSheet.Rows[rowindex][sheetInfo.djIndex].Value.ToString().Trim();  //单价值

                if (!string.IsNullOrEmpty(djValue))  //单价值不为空
                {
                    // For "2.5000" the dot is at index 1 and the length is 6, so 6 - 1 = 5 and the
                    // cell is flagged; "2.500" gives 4 and passes.
                    if (djValue.IndexOf('.') > 0 && (djValue.Length - djValue.IndexOf('.')) >= 5)  //单价值中,"."的位置>0, 且距第一个"."的位置>=5
                    {
                        workSheet.Rows[rowindex][sheetInfo.djIndex].FillColor = Color.Red;  //单价索引行背景颜色为红色

                        var erroinfo = errorInfos.Where(p => p.name == workSheet.Name).FirstOrDefault();
                        if (erroinfo != null)
                        {
                            erroinfo.errorLists.Add(new ErrorList(rowindex, sheetInfo.djIndex, "小数点最多三位"));
                        }
                        issethyValueError = true;
                    }

                    decimal.TryParse(djValue, out f2);  //正确转换单价值为decimal类型
                }
            }

            if (sheetInfo.hjIndex >= 0 && !workSheet.Rows[rowindex][sheetInfo.hjIndex].Value.IsEmpty)  //合计索引行>=0, 合计索引行不为空
            {
                string totalValue = workSheet.Rows[rowindex][sheetInfo.hjIndex].Value.ToString().Trim();  //合计值

                if (!string.IsNullOrEmpty(totalValue))  //合计值不为空
                {
                    if (totalValue.IndexOf('.') > 0 && (totalValue.Length - totalValue.IndexOf('.')) >= 5)  //合计值中,"."的位置>0, 且距第一个"."的位置>=5
                    {
                        workSheet.Rows[rowindex][sheetInfo.hjIndex].FillColor = Color.Red;  //合计索引行背景颜色为红色

                        var erroinfo = errorInfos.Where(p => p.name == workSheet.Name).FirstOrDefault();
                        if (erroinfo != null)
                        {
                            erroinfo.errorLists.Add(new ErrorList(rowindex, sheetInfo.hjIndex, "小数点最多三位"));
                        }
                        issethyValueError = true;
                    }

                    decimal.TryParse(totalValue, out f3);  //正确转换合计值为decimal类型
                }
            }

            // Runs only when all three column indexes are configured; because an empty quantity or
            // price counts as 0, a row whose total is 0 passes and one with a nonzero total is
            // flagged.
            if (sheetInfo.countIndex >= 0 && sheetInfo.djIndex >= 0 && sheetInfo.hjIndex >= 0 && !issethyValueError)  //数量索引>=0, 单价索引>=0, 合计索引>=0
            {
                // Example: 3 × 1.005 = 3.015 rounds away from zero to 3.02, so the total cell must
                // hold exactly 3.02; a total of 3.01 or 3.015 is flagged and the message shows
                // 3.02.
                decimal total = Math.Round(f1 * f2, 2, MidpointRounding.AwayFromZero);  //计算总价，结果为四舍五入，保留2位小数位
                if (total != f3)  //不等于合计值,则表示错误
                {
                    workSheet.Rows[rowindex][sheetInfo.hjIndex].FillColor = Color.Red;  //合计索引行背景红色

                    var erroinfo = errorInfos.Where(p => p.name == workSheet.Name).FirstOrDefault();
                    if (erroinfo != null)
                    {
                        erroinfo.errorLists.Add(new ErrorList(rowindex, sheetInfo.hjIndex, string.Format("【合计】应为：{0}", total)));
                    }
                }
            }
            #endregion

            #region 本列为字典值
            if (!string.IsNullOrWhiteSpace(sheetInfo.DicName))  //"DicName"值不为空白字符
            {
                // Each '|'-separated entry is a column index, a comma and a dictionary code;
                // "5,abc" checks column 5 against the CodeDictionary whose code is "abc". An entry
                // without a comma makes coldic[1] throw, an unknown code is skipped, and a
                // non-numeric index makes int.Parse throw.
                string[] sdics = sheetInfo.DicName.Split('|');  //分割"DicName"值为字符串数组
                for (int i = 0; i < sdics.Length; i++)
                {
                    string sdic = sdics[i];

                    string[] coldic = sdic.Split(',');  //分割字符串为字符串数组

                    CodeDictionary dicinfo = DictionaryRules.Where(p => p.code == coldic[1]).FirstOrDefault();  //取出字典集合中"code"属性与"coldic"数组的第2位值相等的第一个

                    if (dicinfo != null)  //"dicinfo"值不为空
                    {
                        int wz = int.Parse(coldic[0]);  //"coldic"数组的第1位值转换为int型

                        if (!workSheet.Rows[rowindex][wz].Value.IsEmpty)  //工作表的行中，第wz列的值不为空
                        {
                            string qdValue = workSheet.Rows[rowindex][wz].Value.ToString().Trim();  //取工作表当前行中第wz列的值
                            // Blank cells are not checked, and the trimmed text is looked up as it
                            // stands in dicinfo.values; the message lists every allowed value.
                            if ((!string.IsNullOrWhiteSpace(qdValue)) && (!dicinfo.values.Contains(qdValue)))  //清单值不为空白字符, 且清单属性"values"中不包含该"qdValue"值
                            {
                                workSheet.Rows[rowindex][wz].FillColor = Color.Red;  //当前行中对应列背景红色

                                var erroinfo = errorInfos.Where(p => p.name == workSheet.Name).FirstOrDefault();  //取出错误集合中"name"值与工作表名相同的第一个值
                                if (erroinfo != null)
                                {
                                    erroinfo.errorLists.Add(new ErrorList(rowindex, wz, string.Format("不属于下列类型：{0}", string.Join(",", dicinfo.values))));  //添加当前表当前行的错误提示
                                }
                            }
                        }
                    }
                }
            }
            #endregion 
        }

        /// <summary>
        /// Uses column 0 as the key and xmhs as the keys already seen, so the caller must pass the
        /// same list for every row of a sheet, in row order. The first occurrence is kept and each
        /// later one is flagged. Runs only when LastIndex is 0 or more, and blank keys are
        /// collected like any other, so two blank first cells also count as duplicates.
        /// </summary>
        private void ValidateUniqueKey(DevExpress.Spreadsheet.Worksheet workSheet, int rowindex, List<string> xmhs, SheetInfo sheetInfo)
        {
            //序号必须唯一
            if (sheetInfo.LastIndex >= 0)
            {
                //检测序号是否未重复出现
                if (!xmhs.Contains(workSheet.Rows[rowindex][0].Value.ToString().Trim()))
                {
                    xmhs.Add(workSheet.Rows[rowindex][0].Value.ToString().Trim());
                }
                else
                {
                    workSheet.Rows[rowindex][0].FillColor = Color.Red;
                    var erroinfo = errorInfos.Where(p => p.name == workSheet.Name).FirstOrDefault();
                    if (erroinfo != null)
                    {
                        erroinfo.errorLists.Add(new ErrorList(rowindex, 0, "序号发生重复"));
                    }
                }
            }
        }

        /// <summary>
        /// Builds the code zpx for a row. If the totalcol cell matches a parent's ExtraKey, that
        /// parent's child counter is bumped and appended to its SourceKey padded to three digits:
        /// SourceKey "002" with child going from 4 to 5 gives "002005". Otherwise zpx is the next
        /// three-character code, so with two parents whose SourceKey has three characters it is
        /// "003". The matched parent is returned, or null; calling this twice for one row bumps the
        /// counter twice, and fjsParents itself is not extended here.
        /// </summary>
        private ParentInfo AssignChildCode(DevExpress.Spreadsheet.Worksheet workSheet, int rowindex, SheetInfo sheetInfo,
            List<ParentInfo> fjsParents, out string zpx)
        {
            ParentInfo tmpParent = null;
            if (!workSheet.Rows[rowindex][sheetInfo.totalcol].Value.IsEmpty && !string.IsNullOrWhiteSpace(workSheet.Rows[rowindex][sheetInfo.totalcol].Value.ToString()))
            {
                tmpParent = fjsParents.Where(p => p.ExtraKey == workSheet.Rows[rowindex][sheetInfo.totalcol].Value.ToString()).FirstOrDefault();
                if (tmpParent != null)
                {
                    tmpParent.child++;
                    zpx = tmpParent.SourceKey + tmpParent.child.ToString().PadLeft(3, '0');
                }
                else
                {
                    //找到3位字符串的数量
                    zpx = (fjsParents.Where(p => p.SourceKey.Length == 3).Count() + 1).ToString().PadLeft(3, '0');
                }
            }
            else
            {
                //找到3位字符串的数量
                zpx = (fjsParents.Where(p => p.SourceKey.Length == 3).Count() + 1).ToString().PadLeft(3, '0');
            }
            return tmpParent;
        }

        private void RowToElementInfoDefult(System.Xml.XmlDocument xmldoc, System.Xml.XmlElement xmlElement, string col, string name, string v, SheetInfo sheetInfo)
        {
            // The column number is read from the ninth character of col onward, so col must be
            // longer than eight characters with only digits after them, or Substring or int.Parse
            // throws.
            int iCol = int.Parse(col.Substring(8));
            System.Xml.XmlElement xmlnodea = xmldoc.CreateElement("INFO");
            System.Xml.XmlAttribute attrlx1 = xmldoc.CreateAttribute("col");
            attrlx1.Value = iCol.ToString();
            xmlnodea.Attributes.Append(attrlx1);
            attrlx1 = xmldoc.CreateAttribute("name");
            attrlx1.Value = col;
            xmlnodea.Attributes.Append(attrlx1);

            attrlx1 = xmldoc.CreateAttribute("nameChinese");
            attrlx1.Value = name;
            // The value is written unless ReportCategory is "0" and this column is listed in
            // zb_not_get; in that case the INFO element keeps its attributes but gets no text.
            if (ReportCategory != "0" || sheetInfo.zb_not_get == null || sheetInfo.zb_not_get.Length == 0 || !sheetInfo.zb_not_get.Contains(iCol))
            {
                if (!string.IsNullOrWhiteSpace(v))
                {
                    v = v.Trim();
                }

                XmlHelper.WriteNodeValue(xmlnodea, v);
            }

            // nameChinese is appended after the optional value is written, so the attributes come
            // out as col, name, nameChinese.
            xmlnodea.Attributes.Append(attrlx1);
            xmlElement.AppendChild(xmlnodea);
        }

        /// <summary>
        /// Writes one field of an exported row as an INFO element, like RowToElementInfoDefult but
        /// for fields named by key rather than by column number: name is the key the sheet writer
        /// builds, nameChinese its caption, and the text the cell value, trimmed when not blank.
        /// </summary>
        private void AppendCellElement(XmlDocument xmldoc, XmlElement xmlElement, string name, string nameChinese, string v, SheetInfo sheetInfo)
        {
            // Unlike RowToElementInfoDefult, no col attribute is written and zb_not_get is not
            // consulted, so every value is written.
            XmlElement xmlnodea = xmldoc.CreateElement("INFO");
            xmlnodea.SetAttribute("name", name);
            xmlnodea.SetAttribute("nameChinese", nameChinese);
            if (!string.IsNullOrWhiteSpace(v))
            {
                v = v.Trim();
            }
            XmlHelper.WriteNodeValue(xmlnodea, v);
            xmlElement.AppendChild(xmlnodea);
        }

        // The sheet writers call the same field writer under these names.
        private void addLeafnode(XmlDocument xmldoc, XmlElement xmlElement, string name, string nameChinese, string v, SheetInfo sheetInfo) => AppendCellElement(xmldoc, xmlElement, name, nameChinese, v, sheetInfo);
        private void AddFieldElement(XmlDocument xmldoc, XmlElement xmlElement, string name, string nameChinese, string v, SheetInfo sheetInfo) => AppendCellElement(xmldoc, xmlElement, name, nameChinese, v, sheetInfo);
        private void Column(XmlDocument xmldoc, XmlElement xmlElement, string name, string nameChinese, string v, SheetInfo sheetInfo) => AppendCellElement(xmldoc, xmlElement, name, nameChinese, v, sheetInfo);
        private void AppendToXml(XmlDocument xmldoc, XmlElement xmlElement, string name, string nameChinese, string v, SheetInfo sheetInfo) => AppendCellElement(xmldoc, xmlElement, name, nameChinese, v, sheetInfo);
        private void AddData(XmlDocument xmldoc, XmlElement xmlElement, string name, string nameChinese, string v, SheetInfo sheetInfo) => AppendCellElement(xmldoc, xmlElement, name, nameChinese, v, sheetInfo);
        private void AppendFieldNode(XmlDocument xmldoc, XmlElement xmlElement, string name, string nameChinese, string v, SheetInfo sheetInfo) => AppendCellElement(xmldoc, xmlElement, name, nameChinese, v, sheetInfo);
        private void WriteIntoXMl(XmlDocument xmldoc, XmlElement xmlElement, string name, string nameChinese, string v, SheetInfo sheetInfo) => AppendCellElement(xmldoc, xmlElement, name, nameChinese, v, sheetInfo);

        /// <summary>
        /// Saves the project with an empty path and false before opening ReportWindow modally. This
        /// handler passes true as the second argument only when ReportMode is 1, while
        /// OnOpenReportClick always passes false.
        /// </summary>
        private void OnShowReportClick(object sender, RoutedEventArgs e)
        {
            // Moves keyboard focus to lblFocus before the save.
            FocusHost();

            if (CurrentProject == null)
            {
                MessageBoxX.Warning("没有数据！");
                return;
            }
            // The report window is built only after this save returns.
            CurrentProject.SaveProjectInfo("", false);
            ReportWindow reportUI = new ReportWindow(CurrentProject, ReportMode == 1);
            reportUI.ShowDialog();
        }

        private void OnOpenReportClick(object sender, RoutedEventArgs e)
        {
            FocusHost();

            if (CurrentProject == null)
            {
                MessageBoxX.Warning("没有数据！");
                return;
            }
            CurrentProject.SaveProjectInfo("", false);
            ReportWindow reportUI = new ReportWindow(CurrentProject, false);
            reportUI.ShowDialog();
        }

        private void OnExitClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Prompts only when a project is loaded and IsNeedSave is set. Cancel sets e.Cancel and
        /// keeps the window open, Yes saves with true and shows a confirmation before closing goes
        /// on, and No closes without saving.
        /// </summary>
        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            if (CurrentProject != null && CurrentProject.IsNeedSave)
            {
                MsgBoxResult rel = MessageBoxX.YesNoCancel("是否保存本次修改？");
                if (rel == MsgBoxResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                else if (rel == MsgBoxResult.Yes)
                {
                    FocusHost();
                    CurrentProject.SaveProjectInfo("", true);
                    MessageBoxX.Info("保存成功");
                }
            }
        }

        private void FocusHost()
        {
            // Focus takes effect only because InitializeComponent sets Focusable on lblFocus, a
            // StackPanel, which is not focusable by default.
            this.lblFocus.Focus();
        }


        /// <summary>
        /// Adds a TXNRNR element with no content under root_node, carrying the pair as the name and
        /// v attributes. It is appended before its attributes are set, which does not change the
        /// output.
        /// </summary>
        private void AddXmlEntry(XmlDocument xmldoc, XmlElement root_node, string key, string v)
        {
            System.Xml.XmlElement xmlnodea = xmldoc.CreateElement("TXNRNR");
            root_node.AppendChild(xmlnodea);

            System.Xml.XmlAttribute attrlx1 = xmldoc.CreateAttribute("name");
            attrlx1.Value = key;
            xmlnodea.Attributes.Append(attrlx1);
            attrlx1 = xmldoc.CreateAttribute("v");
            attrlx1.Value = v;
            xmlnodea.Attributes.Append(attrlx1);
        }

        // The window has no XAML: InitializeComponent below builds these.
        private bool IsComponentLoaded;
        private DevExpress.Xpf.Spreadsheet.SpreadsheetControl spreadsheetControl1;
        private MenuItem miReportZgxj;
        private TextBlock label1;
        private StackPanel lblFocus;

        /// <summary>
        /// IsComponentLoaded turns repeated calls into no-ops, so Closing is subscribed and the
        /// content built once. A DockPanel gives its remaining space to the last child added, so
        /// the spreadsheet control must be added after the docked menu and lblFocus to fill the
        /// window.
        /// </summary>
        public void InitializeComponent()
        {
            if (IsComponentLoaded)
            {
                return;
            }
            IsComponentLoaded = true;

            this.Closing += OnWindowClosing;

            Menu menu = new Menu();
            menu.Items.Add(CreateMenuItem("下载编制表", SaveTemplate));
            menu.Items.Add(CreateMenuItem("打开编制表", BrowseAndLoadFile));
            menu.Items.Add(CreateMenuItem("保存", BtnSave_Click));
            menu.Items.Add(CreateMenuItem("另存为", BtnSaveAs_Click));
            menu.Items.Add(CreateMenuItem("提交数据", BtnSubmit_Click));
            menu.Items.Add(CreateMenuItem("报表", OnShowReportClick));
            miReportZgxj = CreateMenuItem("暂估价报表", OnOpenReportClick);
            menu.Items.Add(miReportZgxj);
            menu.Items.Add(CreateMenuItem("退出", OnExitClick));

            label1 = new TextBlock();
            lblFocus = new StackPanel();
            lblFocus.Focusable = true;
            lblFocus.Children.Add(label1);

            spreadsheetControl1 = new DevExpress.Xpf.Spreadsheet.SpreadsheetControl();

            DockPanel root = new DockPanel();
            DockPanel.SetDock(menu, Dock.Top);
            root.Children.Add(menu);
            DockPanel.SetDock(lblFocus, Dock.Bottom);
            root.Children.Add(lblFocus);
            root.Children.Add(spreadsheetControl1);

            this.Content = root;
        }

        /// <summary>
        /// Subscribes the handler to Click and sets nothing else on the item.
        /// </summary>
        private static MenuItem CreateMenuItem(string header, RoutedEventHandler handler)
        {
            MenuItem item = new MenuItem { Header = header };
            item.Click += handler;
            return item;
        }
    }
}
