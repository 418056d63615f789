/*
 * Produces a pricing summary report for one bill-of-quantities file and shows it as a PDF. The
 * constructor maps template field codes to project totals. The Loaded handler copies a Word
 * template, fills its named fields from that map, builds WordDataTable objects from the file's
 * item lists and passes them to WordOperate.UpdateTable. The result is saved as a new PDF, which
 * the viewer panel displays, and as a Word file at tempPdfPath. Both save buttons reuse those
 * outputs, so they depend on Loaded having run. When isZb is true most money values are blanked
 * and the price analysis table gets no rows.
 */
using FileVerification.Common;
using FileVerification.Fenreno.Model;
using FileVerification.BillOfQuantities.Tools;
using FileVerification.Model;
using FileVerification.WPFBase.UserControls;
using FileVerification.WPFBase.Word;
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using System.Linq;
using TXTextControl;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// ReportWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ReportWindow
    {
        /// <summary>
        /// Source of every value in the report. The constructor reads ProjectQdInfo for the field
        /// map. ReportWindowLoaded reads BaseDir, QdList, QddjfxList, QddjfxrgList, QddjfxclList,
        /// OtherList and ZgjList to build the tables.
        /// </summary>
        private EQdFileInfo qdFileInfo;
        /// <summary>
        /// The initializer value is always replaced by the constructor argument. When true, price
        /// and total cells are written as empty strings and the unit price analysis rows are not
        /// built. Several table builders take a parameter with the same name that hides this field;
        /// ReportWindowLoaded passes this field's value into them.
        /// </summary>
        bool isZb = true;
        /// <summary>
        /// Filled only in the constructor and read-only afterwards. Keys must equal the code that
        /// FormatHelper.GetSourceFieldCode returns for a template field's second parameter, or that
        /// field keeps its template text. A value can be null rather than empty when the underlying
        /// total has no value, because of the ?.ToString() calls. GetTable also looks up footer
        /// totals here.
        /// </summary>
        Dictionary<string, string> dic = new Dictionary<string, string>();
        /// <summary>
        /// Column set for the seven summary tables built by GetTable. The header loop and the
        /// data-row loop both enumerate this same dictionary, so whatever order it yields is used
        /// for both and headers stay aligned with their values. Each value is assigned to
        /// Style.Width of the header cell only; data cells get no width.
        /// </summary>
        Dictionary<string, float> widthDic = new Dictionary<string, float>()
        {
            {"编码",10},
            {"名称",30},
            {"单位",10},
            {"工程量",15},
            {"综合单价",20},
            {"合价(元)",15},
        };
        /// <summary>
        /// Path of the working Word copy of the template. It stays empty until ReportWindowLoaded
        /// assigns it, and the filled document is written back to it at the end of that handler.
        /// saveWordBtnOnClick reopens this path, so opening it before Loaded has run would fail on
        /// an empty path.
        /// </summary>
        string tempPdfPath = "";

        /// <summary>
        /// Read again on every access rather than cached. The constructor's key style, the template
        /// chosen in ReportWindowLoaded and GetTable's footer key prefix all follow whatever value
        /// ConverterUtils.templateFileType holds at the moment each is evaluated.
        /// </summary>
        private bool IsV19 => ConverterUtils.templateFileType == TemplateFileType.Fenreno_V19;

        /// <summary>
        /// Stores the file info and bid flag, then fills dic with the project name and thirteen
        /// totals. Under isZb, eleven of the totals are stored as empty strings. The window's
        /// Loaded event does the rest of the work.
        /// </summary>
        public ReportWindow(EQdFileInfo qdFileInfo, bool isZb)
        {
            InitializeComponent();
            this.qdFileInfo = qdFileInfo;
            this.isZb = isZb;
            // Dictionary.Add throws on a duplicate key. Each branch below adds distinct keys, so
            // the whole constructor adds fourteen entries.
            dic.Add("工程名称", this.qdFileInfo.ProjectQdInfo.ProjectName);
            // Both branches add the same totals in the same order and differ only in the suffix
            // appended to each key. The template chosen in ReportWindowLoaded under the same IsV19
            // test has to use the matching style, or no field is matched.
            if (IsV19)
            {
                // The pattern used on most lines: in bid mode the value is an empty string;
                // otherwise it is the total's text, or null when the total has no value.
                dic.Add("工程造价-1-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.GeneralProvisionsTotal?.ToString());
                dic.Add("分部分项计价工程造价-2-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.RoadbedTotal?.ToString());
                dic.Add("技术措施项目计价费用（不含规费）-3-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.PavementTotal?.ToString());
                dic.Add("其它项目计价费用（不含规费）-4-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.BridgeAndCulvertTotal?.ToString());
                dic.Add("零星工作计价费用（不含规费）-5-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.TunnelTotal?.ToString());
                dic.Add("安全生产费、措施费（不含规费）-6-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.SafetyFacilitiesTotal?.ToString());
                dic.Add("劳务和建筑劳务作业计价费用（不含规费）-7-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.GreeningAndEnvironmentTotal?.ToString());
                dic.Add("清单计价费用（总费用不含规费）-8-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.QdTotal_All?.ToString());
                // Unlike its neighbours, this total is never blanked by isZb, so it appears in bid
                // mode too.
                dic.Add("政策性调差（含清单）-9-0-0-0", this.qdFileInfo.ProjectQdInfo.ZyzgjTotal_ContailQdAll?.ToString());
                dic.Add("政策性调差（缺失清单）-10-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.ZyzgjTotal_LostQdAll?.ToString());

                dic.Add("价入工-11-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.JrgTotal?.ToString());
                // Also not blanked by isZb, like the adjusted total above; these two are the only
                // totals that keep their values in bid mode.
                dic.Add("价格总计（缺失价入工/工程量清单）-12-0-0-0", this.qdFileInfo.ProjectQdInfo.ZlTotal_LostJrgTotal?.ToString());
                dic.Add("投标报价-13-0-0-0", isZb ? "" : this.qdFileInfo.ProjectQdInfo.TbbjTotal?.ToString());
            }
            else
            {
                // Same totals as the branch above, keyed with the '&' suffix style used by the
                // other template.
                dic.Add("工程造价&100", isZb ? "" : this.qdFileInfo.ProjectQdInfo.GeneralProvisionsTotal?.ToString());
                dic.Add("分部分项计价工程造价&200", isZb ? "" : this.qdFileInfo.ProjectQdInfo.RoadbedTotal?.ToString());
                dic.Add("技术措施项目计价费用（不含规费）&300", isZb ? "" : this.qdFileInfo.ProjectQdInfo.PavementTotal?.ToString());
                dic.Add("其它项目计价费用（不含规费）&400", isZb ? "" : this.qdFileInfo.ProjectQdInfo.BridgeAndCulvertTotal?.ToString());
                dic.Add("零星工作计价费用（不含规费）&500", isZb ? "" : this.qdFileInfo.ProjectQdInfo.TunnelTotal?.ToString());
                dic.Add("安全生产费、措施费（不含规费）&600", isZb ? "" : this.qdFileInfo.ProjectQdInfo.SafetyFacilitiesTotal?.ToString());
                dic.Add("劳务和建筑劳务作业计价费用（不含规费）&700", isZb ? "" : this.qdFileInfo.ProjectQdInfo.GreeningAndEnvironmentTotal?.ToString());
                dic.Add("清单计价费用（总费用不含规费）&800", isZb ? "" : this.qdFileInfo.ProjectQdInfo.QdTotal_All?.ToString());
                dic.Add("政策性调差（含清单）&900", this.qdFileInfo.ProjectQdInfo.ZyzgjTotal_ContailQdAll?.ToString());
                dic.Add("政策性调差（缺失清单）&1k", isZb ? "" : this.qdFileInfo.ProjectQdInfo.ZyzgjTotal_LostQdAll?.ToString());

                dic.Add("价入工&1.1k", isZb ? "" : this.qdFileInfo.ProjectQdInfo.JrgTotal?.ToString());
                dic.Add("价格总计（缺失价入工/工程量清单）&1.2k", this.qdFileInfo.ProjectQdInfo.ZlTotal_LostJrgTotal?.ToString());
                dic.Add("投标报价&1.3k", isZb ? "" : this.qdFileInfo.ProjectQdInfo.TbbjTotal?.ToString());
            }
        }

        /// <summary>
        /// Builds and displays the report. Steps: pick the template, copy it to the working path,
        /// load it into a ServerTextControl, fill named fields, build tables in a fixed order,
        /// apply them with WordOperate.UpdateTable, then save a PDF for display and the filled Word
        /// document back to tempPdfPath. Any I/O failure here propagates out of the event handler.
        /// </summary>
        private void ReportWindowLoaded(object o, RoutedEventArgs e)
        {
            string templateFilePath;
            if (IsV19)
            {
                // Template and working-copy names both follow IsV19, so the v19 and v18 runs never
                // overwrite each other's working copy.
                templateFilePath = AppDomain.CurrentDomain.BaseDirectory + @"ExcelTemplate/工程计价摘要表_v19.doc";
                // File.Copy does not create directories, so the temp folder under BaseDir must
                // already exist.
                tempPdfPath = qdFileInfo.BaseDir + "/temp/工程计价摘要表_v19_temp.doc";
            }
            else
            {
                templateFilePath = AppDomain.CurrentDomain.BaseDirectory + @"ExcelTemplate/工程计价摘要表_v18.doc";
                tempPdfPath = qdFileInfo.BaseDir + "/temp/工程计价摘要表_v18_temp.doc";
            }

            // When the template is absent nothing is copied. The open below then uses whatever
            // file already sits at tempPdfPath, and FileMode.Open throws FileNotFoundException if
            // there is none.
            if (File.Exists(templateFilePath))
            {
                // Overwrite is true, so every load starts from a fresh template copy and discards
                // the document filled on an earlier load.
                File.Copy(templateFilePath, tempPdfPath, true);
            }

            // A new GUID name gives every load its own PDF, so the viewer never holds a lock on
            // the file about to be written. The temp folder under the application base directory
            // must exist for the save below.
            var docPath = AppDomain.CurrentDomain.BaseDirectory + @"temp/" + Guid.NewGuid().ToString() + @".pdf";
            using (var textControl = new ServerTextControl())
            {
                textControl.Create();
                // FileMode.Open requires the working copy to exist; it is normally created by the
                // copy above.
                using (FileStream fs = new FileStream(tempPdfPath, FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(fs, StreamType.MSWord);
                    // The content is already held by the control after Load, so the stream can
                    // close before any editing starts.
                    fs.Close();
                }

                // Keeps only named fields with at least two parameters, which makes Parameters[1]
                // safe to read below. The query is materialized so the loop walks a fixed list
                // while field text is being set.
                var list = textControl.ApplicationFields.Cast<ApplicationField>().Where(x => !string.IsNullOrEmpty(x.Name) && x.Parameters.Length > 1).ToList();
                foreach (var item in list)
                {
                    // The field's second parameter carries the code used to look up its value; an
                    // empty code skips the field.
                    var conNames = item.Parameters[1];
                    if (!string.IsNullOrEmpty(conNames))
                    {
                        conNames = FormatHelper.GetSourceFieldCode(conNames);
                        // Fields whose normalized code has no entry in dic are left exactly as
                        // they are in the template.
                        if (dic.ContainsKey(conNames))
                        {
                            WordOperate.SetFieldText(textControl, item, dic[conNames], true);
                        }
                    }
                }

                // Tables are collected in this order and handed to WordOperate.UpdateTable
                // together; each carries its own MarkName.
                List<WordDataTable> ls = new List<WordDataTable>();
                // Each of the seven summary tables receives only the non-top items of its own file
                // type, in QdList order. GetTable appends "-0-0-0" to the mark name and prints the
                // second argument in the title row.
                ls.Add(GetTable(isZb, "工程量清单表_001", "单位工程费汇总表",
                    qdFileInfo.QdList.Where(x =>
                        x.EqdFileType == GlyhqdFileType.工程量清单表_001 && !x.IsTopNode).ToList()));
                ls.Add(GetTable(isZb, "工程量清单表_002", "分部分项工程和单价措施项目清单与计价表",
                    qdFileInfo.QdList.Where(x =>
                        x.EqdFileType == GlyhqdFileType.工程量清单表_002 && !x.IsTopNode).ToList()));
                ls.Add(GetTable(isZb, "工程量清单表_003", "总价措施项目清单与计价表",
                    qdFileInfo.QdList.Where(x =>
                        x.EqdFileType == GlyhqdFileType.工程量清单表_003 && !x.IsTopNode).ToList()));
                ls.Add(GetTable(isZb, "工程量清单表_004", "其他项目清单与计价汇总表",
                    qdFileInfo.QdList.Where(x =>
                        x.EqdFileType == GlyhqdFileType.工程量清单表_004 && !x.IsTopNode).ToList()));
                ls.Add(GetTable(isZb, "工程量清单表_005", "费用汇总表",
                    qdFileInfo.QdList.Where(x =>
                        x.EqdFileType == GlyhqdFileType.工程量清单表_005 && !x.IsTopNode).ToList()));
                ls.Add(GetTable(isZb, "工程量清单表_006", "劳务和建筑劳务人工费计价",
                    qdFileInfo.QdList.Where(x =>
                        x.EqdFileType == GlyhqdFileType.工程量清单表_006 && !x.IsTopNode).ToList()));
                ls.Add(GetTable(isZb, "工程量清单表_007", "临时工程费计价",
                    qdFileInfo.QdList.Where(x =>
                        x.EqdFileType == GlyhqdFileType.工程量清单表_007 && !x.IsTopNode).ToList()));

                // Flat list for the unit price analysis table. Each summary row is followed
                // directly by its labour rows and then its material rows; Get工程量清单单价分析表 numbers
                // rows by relying on that order. Stays empty in bid mode.
                List<GlyhqdProjectTable> clsRe = new List<GlyhqdProjectTable>();
                if (!isZb)
                {
                    // Ids that some item names as its parent. An item whose Id is not in this list
                    // has no children.
                    var qdPids = qdFileInfo.QdList.Select(x => x.Pid).ToList();
                    // Selects non-top items with no children. Example: items A (Id 1), B (Id 2,
                    // Pid 1) and C (Id 3, Pid 1) give qdPids [_, 1, 1]; B and C qualify, while A
                    // is excluded because it is a parent.
                    foreach (var item in qdFileInfo.QdList.Where(x => !x.IsTopNode && !qdPids.Contains(x.Id)).ToList())
                    {
                        GlyhqdProjectTable parentNode = new GlyhqdProjectTable();
                        parentNode.EqdFileType = GlyhqdFileType.工程量清单单价分析表;
                        parentNode.CodeIdx = item.CodeIdx;
                        parentNode.SubId = item.SubId;
                        parentNode.SubName = item.SubName;
                        // Analysis rows belonging to this item, matched by Qdid; an item with none
                        // still produces a summary row with every total left null.
                        var sonsList = qdFileInfo.QddjfxList.Where(x => x.Qdid == item.Id).ToList();
                        // Each total is summed only when at least one row has a value, so a column
                        // that is null on every row stays null and prints blank instead of 0.
                        // Example: RgfTotal values 12.5, null, 7.5 give 20.0, while null, null
                        // give null. Sum over zero rows is never reached.
                        if (sonsList.Any(x => x.RgfTotal.HasValue))
                        {
                            parentNode.RgfTotal = sonsList.Sum(x => x.RgfTotal.GetValueOrDefault());
                        }

                        if (sonsList.Any(x => x.ClfTotal.HasValue))
                        {
                            parentNode.ClfTotal = sonsList.Sum(x => x.ClfTotal.GetValueOrDefault());
                        }

                        if (sonsList.Any(x => x.JxsyfCost.HasValue))
                        {
                            parentNode.JxsyfCost = sonsList.Sum(x => x.JxsyfCost.GetValueOrDefault());
                        }

                        if (sonsList.Any(x => x.OtherCost.HasValue))
                        {
                            parentNode.OtherCost = sonsList.Sum(x => x.OtherCost.GetValueOrDefault());
                        }

                        if (sonsList.Any(x => x.ManageCost.HasValue))
                        {
                            parentNode.ManageCost = sonsList.Sum(x => x.ManageCost.GetValueOrDefault());
                        }

                        if (sonsList.Any(x => x.RateCost.HasValue))
                        {
                            parentNode.RateCost = sonsList.Sum(x => x.RateCost.GetValueOrDefault());
                        }

                        if (sonsList.Any(x => x.Profit.HasValue))
                        {
                            parentNode.Profit = sonsList.Sum(x => x.Profit.GetValueOrDefault());
                        }

                        if (sonsList.Any(x => x.Price.HasValue))
                        {
                            parentNode.Price = sonsList.Sum(x => x.Price.GetValueOrDefault());
                        }

                        // The summary row goes in before its detail rows; the numbering below
                        // depends on this order.
                        clsRe.Add(parentNode);
                        // Labour detail rows for this item, copied field by field, in QddjfxrgList
                        // order.
                        foreach (var son in qdFileInfo.QddjfxrgList.Where(x => x.Qdid == item.Id).ToList())
                        {
                            GlyhqdProjectTable parentNode2 = new GlyhqdProjectTable();
                            parentNode2.EqdFileType = GlyhqdFileType.工程量清单单价分析表_人工费明细;
                            parentNode2.SubId = son.SubId;
                            parentNode2.MaterialName = son.MaterialName;
                            parentNode2.WorkDay = son.WorkDay;
                            parentNode2.Price = son.Price;
                            parentNode2.Total = son.Total;
                            parentNode2.Money = son.Money;
                            clsRe.Add(parentNode2);
                        }

                        // Material detail rows for this item follow the labour rows, in
                        // QddjfxclList order.
                        foreach (var son in qdFileInfo.QddjfxclList.Where(x => x.Qdid == item.Id).ToList())
                        {
                            GlyhqdProjectTable parentNode2 = new GlyhqdProjectTable();
                            parentNode2.EqdFileType = GlyhqdFileType.工程量清单单价分析表_材料_主材费明细;
                            parentNode2.SubId = son.SubId;
                            parentNode2.MaterialName = son.MaterialName;
                            parentNode2.MaterialNumber = son.MaterialNumber;
                            parentNode2.Unit = son.Unit;
                            parentNode2.Price = son.Price;
                            parentNode2.MaterialCost = son.MaterialCost;
                            parentNode2.FcfCost = son.FcfCost;
                            parentNode2.Total = son.Total;
                            parentNode2.Money = son.Money;
                            clsRe.Add(parentNode2);
                        }
                    }
                }

                // Always added. In bid mode clsRe is empty, so this table contains only its three
                // header rows.
                ls.Add(Get工程量清单单价分析表(clsRe));
                // Only the first matching top node is used. Its rows are its direct children only
                // (Pid equals its Id), unlike the three daily-work tables below, which collect all
                // descendants.
                var jrgNode = this.qdFileInfo.OtherList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.计日工汇总表 && x.IsTopNode);
                if (jrgNode != null)
                {
                    ls.Add(Get计日工表汇总(isZb, jrgNode.Total, this.qdFileInfo.OtherList.Where(x => x.Pid == jrgNode.Id).ToList()));
                }
                else
                {
                    // Without a summary node the table still gets one empty body row and a footer
                    // with no total.
                    ls.Add(Get计日工表汇总(isZb, null, new List<GlyhqdProjectTable>()));
                }

                // Filled by RecursiveProcess with every descendant of the labour top node in
                // depth-first order; it stays empty when there is no such node.
                List<GlyhqdProjectTable> cRecords = new List<GlyhqdProjectTable>();
                var jrgLwNode = this.qdFileInfo.OtherList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.计日工表_劳务 && x.IsTopNode);
                if (jrgLwNode != null)
                {
                    // Collects descendants before the table is built; the node itself is not
                    // added, and only its Total goes to the footer.
                    RecursiveProcess(cRecords, this.qdFileInfo.OtherList, jrgLwNode);
                    ls.Add(Get计日工表劳务(isZb, jrgLwNode.Total, cRecords));
                }
                else
                {
                    ls.Add(Get计日工表劳务(isZb, null, cRecords));
                }

                List<GlyhqdProjectTable> cRecords2 = new List<GlyhqdProjectTable>();
                var jrgClNode = this.qdFileInfo.OtherList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.计日工表_材料 && x.IsTopNode);
                if (jrgClNode != null)
                {
                    RecursiveProcess(cRecords2, this.qdFileInfo.OtherList, jrgClNode);
                    ls.Add(Get计日工表材料(isZb, jrgClNode.Total, cRecords2));
                }
                else
                {
                    ls.Add(Get计日工表材料(isZb, null, cRecords2));
                }

                List<GlyhqdProjectTable> cRecords3 = new List<GlyhqdProjectTable>();
                var jrgJxNode = this.qdFileInfo.OtherList.FirstOrDefault(x => x.EqdFileType == GlyhqdFileType.计日工表_施工机械 && x.IsTopNode);
                if (jrgJxNode != null)
                {
                    RecursiveProcess(cRecords3, this.qdFileInfo.OtherList, jrgJxNode);
                    ls.Add(Get计日工表施工机械(isZb, jrgJxNode.Total, cRecords3));
                }
                else
                {
                    ls.Add(Get计日工表施工机械(isZb, null, cRecords3));
                }

                // The footer total is the sum of Total over the rows, with null counted as 0.
                // Example: 100, null, 50 give 150, and an empty list gives 0, so the value passed
                // is never null.
                var zyclList = this.qdFileInfo.ZgjList.Where(x => x.EqdFileType == GlyhqdFileType.专业工程暂估价表 && !x.IsTopNode).ToList();
                ls.Add(Get暂估价(zyclList.Sum(x => x.Total.GetValueOrDefault()), zyclList));
                var cList = this.qdFileInfo.ZgjList.Where(x => x.EqdFileType == GlyhqdFileType.材料暂估价表 && !x.IsTopNode).ToList();
                // Material and equipment estimate tables share one builder; the string passed
                // becomes the MarkName used to place the table.
                ls.Add(GetCZSheBei("材料暂估价表", cList));
                var sheBeiList = this.qdFileInfo.ZgjList.Where(x => x.EqdFileType == GlyhqdFileType.工程设备暂估价表 && !x.IsTopNode).ToList();
                ls.Add(GetCZSheBei("工程设备暂估价表", sheBeiList));
                // All tables are applied to the loaded document here, before either save, so both
                // outputs include them.
                WordOperate.UpdateTable(textControl, ls);

                // The PDF for display and for saveAsPdfBtnOnClick.
                textControl.Save(docPath, StreamType.AdobePDF);

                // Writes the filled document back over the working copy; saveWordBtnOnClick
                // reloads it from here to export .docx.
                textControl.Save(tempPdfPath, StreamType.MSWord);
                textControl.Dispose();
                // The viewer shows the new PDF; saveAsPdfBtnOnClick copies the file named here.
                moonPdfPanel.FileName = docPath;
            }
        }

        /// <summary>
        /// Appends every descendant of o found in allNodes to tmList in depth-first pre-order,
        /// excluding o itself. Example: o has children A and B, and A has child A1; the result is
        /// A, A1, B. Pid links must form a tree; a node that is its own ancestor would recurse
        /// without end.
        /// </summary>
        void RecursiveProcess(List<GlyhqdProjectTable> tmList, List<GlyhqdProjectTable> allNodes, GlyhqdProjectTable o)
        {
            // Scans the whole list for direct children on every call and keeps them in list order.
            var nodes = allNodes.Where(x => x.Pid == o.Id).ToList();
            if (nodes.Count > 0)
            {
                foreach (var node in nodes)
                {
                    tmList.Add(node);
                    // Recursing right after adding a node places each subtree directly beneath its
                    // parent row.
                    RecursiveProcess(tmList, allNodes, node);
                }
            }
        }

        /// <summary>
        /// Builds one six-column summary table: a title row, a header row from widthDic, one row
        /// per item, an empty spacer row and a footer row. Row numbers run consecutively. Example:
        /// three items give title 1, header 2, data 3 to 5, spacer 6, footer 7; no items give
        /// spacer 3 and footer 4.
        /// </summary>
        WordDataTable GetTable(bool isZb, string markName, string tableName, List<GlyhqdProjectTable> data)
        {
            WordDataTable wordDataTable = new WordDataTable();
            // The mark name gets the same "-0-0-0" suffix on every table built here.
            wordDataTable.MarkName = $"{markName}-0-0-0";
            wordDataTable.CellCount = 6;

            Row row = new Row();
            Cell cell = new Cell();

            // The title cell spans five columns starting at column 1.
            cell.RowIndex = 1;
            cell.ColIndex = 1;
            cell.ColSpan = 5;

            // The title text combines the mark name and the table name, followed by a line break.
            cell.OriginalValue =
                $"工程完整-{markName}汇总表头-{tableName}" + Environment.NewLine;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            row.Cells.Add(cell);
            wordDataTable.Rows.Add(row);

            // Row counter; the header row takes 2 and data rows continue from 3.
            var no = 2;
            row = new Row();
            row.RowIndex = no++;
            int colIndex = 1;
            // One header cell per widthDic entry, in enumeration order, with the entry's width
            // applied.
            foreach (var item in widthDic)
            {
                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex++;
                cell.OriginalValue = item.Key;
                cell.Style.Width = item.Value;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                row.Cells.Add(cell);
            }

            wordDataTable.Rows.Add(row);
            // One row per item; an empty list adds no data rows, and the spacer and footer still
            // follow.
            foreach (var item in data)
            {
                row = new Row();
                row.RowIndex = no++;
                colIndex = 1;
                foreach (var k in widthDic)
                {
                    cell = new Cell();
                    cell.RowIndex = row.RowIndex;
                    cell.ColIndex = colIndex++;
                    // The switch on the header text picks the item property for each column, so a
                    // widthDic key without a case here would leave its column empty.
                    switch (k.Key)
                    {
                        case "编码":
                            cell.OriginalValue = item.SubId;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            break;
                        case "名称":
                            cell.OriginalValue = item.SubName;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            break;
                        case "单位":
                            cell.OriginalValue = item.Unit;
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            break;
                        case "工程量":
                            // A null quantity yields a null cell value rather than text.
                            cell.OriginalValue = item.Number?.ToString();
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;
                        case "综合单价":
                            // Price and total are blanked in bid mode; code, name, unit and
                            // quantity are always shown.
                            cell.OriginalValue = !isZb ? item.Price?.ToString() : "";
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;
                        case "合价(元)":
                            cell.OriginalValue = !isZb ? item.Total?.ToString() : "";
                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;
                        default:
                            break;
                    }

                    row.Cells.Add(cell);
                }

                wordDataTable.Rows.Add(row);
            }

            // Spacer row with no cells between the data and the footer.
            row = new Row();
            row.RowIndex = no++;
            wordDataTable.Rows.Add(row);

            row = new Row();
            row.RowIndex = no++;
            cell = new Cell();
            cell.RowIndex = row.RowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 5;
            // The footer text is the mark name with a tail marker, plus a total from dic when not
            // in bid mode. The key is the prefix for the current style followed by the first
            // character of markName. Example: under V19, "工程量清单表_001" gives the key "合计-工". When
            // no such key exists, the text ends at the marker.
            cell.OriginalValue =
                $"工程完整-{markName}汇总表尾-" +
                (isZb ? "" : dic.TryGetValue(
                    $"{(IsV19 ? "合计-" : "合计&")}{markName.First().ToString()}", out var footerTotal) ? footerTotal : "");
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            wordDataTable.Rows.Add(row);
            return wordDataTable;
        }

        /// <summary>
        /// Builds the landscape, eighteen-column unit price analysis table from the flat list
        /// assembled in ReportWindowLoaded. Three header rows are followed by one row per entry.
        /// Summary rows are numbered 1, 2, ..., and their detail rows are numbered n-1, n-2, ... in
        /// list order.
        /// </summary>
        WordDataTable Get工程量清单单价分析表(List<GlyhqdProjectTable> tmList)
        {
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.MarkName = "工程量清单单价分析表";
            // Landscape layout with eighteen cells per row; colIdxList below also has eighteen
            // entries, one per data cell.
            wordDataTable.IsLandscape = true;
            wordDataTable.CellCount = 18;
            int colIndex = 1;

            // First header row. Several cells span two rows so the labels below line up with the
            // second and third header rows.
            var row = new Row();
            wordDataTable.Rows.Add(row);

            var cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex;
            cell.RowSpan = 2;
            cell.OriginalValue = "序号";
            cell.Style.Width = 80;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            // Each first-row cell advances the column counter by its ColSpan plus one to get the
            // next starting column.
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.RowSpan = 2;
            cell.OriginalValue = "编码";
            cell.Style.Width = 90;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.RowSpan = 2;
            cell.OriginalValue = "名称";
            cell.Style.Width = 200;
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.ColSpan = 2;
            cell.OriginalValue = "工程量清单综合单价组成明细";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.ColSpan = 5;
            cell.OriginalValue = "综合单价组成明细";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.RowSpan = 2;
            cell.OriginalValue = "合计 费用";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.RowSpan = 2;
            cell.OriginalValue = "费率(%)";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.RowSpan = 2;
            cell.OriginalValue = "利润";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.RowSpan = 2;
            cell.OriginalValue = "合同单价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.RowSpan = 2;
            cell.OriginalValue = "实际单价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex = colIndex + cell.ColSpan + 1;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.RowSpan = 2;
            cell.OriginalValue = "增减幅度(%)";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            // The second and third header rows use fixed column numbers instead of the running
            // counter.
            row = new Row();
            wordDataTable.Rows.Add(row);
            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 4;
            cell.RowSpan = 1;
            cell.OriginalValue = "数量";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 5;
            cell.RowSpan = 1;
            cell.OriginalValue = "单位";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 6;
            cell.RowSpan = 1;
            cell.OriginalValue = "单价（元）";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 7;
            cell.ColSpan = 3;
            cell.OriginalValue = "其中";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 11;
            cell.RowSpan = 1;
            cell.OriginalValue = "人工费";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 2;
            cell.ColIndex = 12;
            cell.RowSpan = 1;
            cell.OriginalValue = "单价（元）";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            // The third header row puts four cost labels at columns 7 to 10.
            row = new Row();
            wordDataTable.Rows.Add(row);
            cell = new Cell();
            cell.RowIndex = 3;
            cell.ColIndex = 7;
            cell.OriginalValue = "人工费";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 3;
            cell.ColIndex = 8;
            cell.OriginalValue = "材料费";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 3;
            cell.ColIndex = 9;
            cell.OriginalValue = "机械费";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            cell = new Cell();
            cell.RowIndex = 3;
            cell.ColIndex = 10;
            cell.OriginalValue = "管理费和利润";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            // Data rows start at 4, after the three header rows.
            var rowIndex = 4;
            // codeIdx counts summary rows; caoNo counts detail rows since the last summary row.
            var codeIdx = 0;
            var caoNo = 1;
            // Keys for the per-row switch, one per cell in column order. They only choose the case
            // below and are not the printed header text; an entry with no matching case leaves its
            // cell empty.
            List<string> colIdxList = new List<string>() { "序号", "编码", "名称", "工日", "数量", "单位", "单价", "费用", "人工费", "材料费", "机械费", "管理费", "费率(%)", "费用(元)", "利润",
                "合同单价", "实际单价", "增减幅度(%)"
            };
            foreach (var m in tmList)
            {
                // A summary row bumps codeIdx and resets caoNo to 0; a detail row bumps caoNo.
                // Example: summary, labour, labour, material, summary gives 1, 1-1, 1-2, 1-3, 2.
                // If a detail row came before any summary row it would read "0-2", because caoNo
                // starts at 1.
                if (m.EqdFileType == GlyhqdFileType.工程量清单单价分析表)
                {
                    codeIdx++;
                    caoNo = 0;
                }
                else
                {
                    caoNo++;
                }

                row = new Row();
                row.RowIndex = rowIndex++;
                colIndex = 1;
                foreach (var colIdx in colIdxList)
                {
                    cell = new Cell();
                    cell.RowIndex = row.RowIndex;
                    cell.ColIndex = colIndex++;
                    // Each case chooses a value by row type. Summary rows carry the summed cost
                    // fields, labour rows WorkDay, Price and Money, and material rows
                    // MaterialNumber, Unit, Price and MaterialCost. Any other row type leaves the
                    // cell empty.
                    switch (colIdx)
                    {
                        // Summary rows show the plain number; labour and material rows show the
                        // number joined to the detail counter.
                        case "序号":
                            if (m.EqdFileType == GlyhqdFileType.工程量清单单价分析表)
                            {
                                cell.OriginalValue = codeIdx.ToString();
                            }
                            else if (m.EqdFileType == GlyhqdFileType.工程量清单单价分析表_人工费明细 ||
                                     m.EqdFileType == GlyhqdFileType.工程量清单单价分析表_材料_主材费明细)
                            {
                                cell.OriginalValue = codeIdx + "-" + caoNo;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            break;

                        case "编码":
                            if (m.EqdFileType == GlyhqdFileType.工程量清单单价分析表)
                            {
                                cell.OriginalValue = m.SubId;
                            }
                            else if (m.EqdFileType == GlyhqdFileType.工程量清单单价分析表_人工费明细 || m.EqdFileType ==
                                     GlyhqdFileType.工程量清单单价分析表_材料_主材费明细)
                            {
                                cell.OriginalValue = m.SubId;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            break;

                        case "名称":
                            if (m.EqdFileType == GlyhqdFileType.工程量清单单价分析表)
                            {
                                cell.OriginalValue = m.SubName;
                            }
                            else if (m.EqdFileType == GlyhqdFileType.工程量清单单价分析表_人工费明细 || m.EqdFileType ==
                                     GlyhqdFileType.工程量清单单价分析表_材料_主材费明细)
                            {
                                cell.OriginalValue = m.MaterialName;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            break;

                        // Only labour detail rows fill this column, with WorkDay.
                        case "工日":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = m.WorkDay?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Labour rows show their Price here; the other row types stay blank.
                        case "数量":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = m.Price?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Summary rows show RgfTotal here; labour rows show Money.
                        case "单位":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = m.RgfTotal?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = m.Money?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only material rows fill this column, with MaterialNumber.
                        case "单价":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = m.MaterialNumber?.ToString();
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only material rows fill this column, with their Unit text.
                        case "费用":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = m.Unit;
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only material rows fill this column, with Price.
                        case "人工费":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = m.Price?.ToString();
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only material rows fill this column, with MaterialCost.
                        case "材料费":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = m.MaterialCost?.ToString();
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only summary rows fill this column, with FcfCost.
                        case "机械费":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = m.FcfCost?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Summary rows show ClfTotal here; material rows show MaterialCost.
                        case "管理费":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = m.ClfTotal?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = m.MaterialCost?.ToString();
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only summary rows fill this column, with JxsyfCost.
                        case "费率(%)":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = m.JxsyfCost?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only summary rows fill this column, with OtherCost.
                        case "费用(元)":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = m.OtherCost?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only summary rows fill this column, with ManageCost.
                        case "利润":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = m.ManageCost?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only summary rows fill this column, with RateCost.
                        case "合同单价":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = m.RateCost?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Only summary rows fill this column, with Profit.
                        case "实际单价":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    cell.OriginalValue = m.Profit?.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "增减幅度(%)":
                            switch (m.EqdFileType)
                            {
                                case GlyhqdFileType.工程量清单单价分析表:
                                    // Nullable ToString returns an empty string when Price has no
                                    // value, so this cell gets "" where the other columns get
                                    // null.
                                    cell.OriginalValue = m.Price.ToString();
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_人工费明细:
                                    cell.OriginalValue = "";
                                    break;
                                case GlyhqdFileType.工程量清单单价分析表_材料_主材费明细:
                                    cell.OriginalValue = "";
                                    break;
                            }

                            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        default:
                            break;
                    }

                    row.Cells.Add(cell);
                }

                wordDataTable.Rows.Add(row);
            }

            return wordDataTable;
        }

        /// <summary>
        /// Builds the three-column daily-work summary table with name, amount and remark per row.
        /// An empty list still gets one blank body row, and a footer spanning two columns carries
        /// the total.
        /// </summary>
        WordDataTable Get计日工表汇总(bool isZb, decimal? jrgTotal, List<GlyhqdProjectTable> tmList)
        {
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.MarkName = "计日工表汇总";
            wordDataTable.CellCount = 3;
            int colIndex = 1;

            var row = new Row();
            wordDataTable.Rows.Add(row);

            var cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex;
            cell.Style.Width = 300;
            cell.OriginalValue = "名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "单价（元）";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.Style.Width = 300;
            cell.OriginalValue = "备注";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            // Body rows are numbered from 2, below the header row.
            var hj = 2;
            colIndex = 1;
            foreach (var d in tmList)
            {
                row = new Row();
                colIndex = 1;
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.SubName;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                // Amounts are blanked in bid mode; names and remarks are always shown.
                cell.OriginalValue = isZb ? "" : d.Money?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Remark;
                row.Cells.Add(cell);
            }

            // An empty list gets a single blank row so the table still has a body between header
            // and footer.
            if (tmList.Count == 0)
            {
                row = new Row();
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
            }

            row = new Row();
            row.RowIndex = hj++;
            wordDataTable.Rows.Add(row);
            cell = new Cell();
            cell.RowIndex = row.RowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 2;
            // Each footer line is right-padded with non-breaking spaces: the first to 15
            // characters, the second to 14. PadRight never shortens text. Example: the prefix is
            // 14 characters, so with no total it gets one padding character; with total "1234.50"
            // it is 21 characters and gets none. The second line is 9 characters and gets 5.
            cell.OriginalValue = ("计日工表汇总-汇总尾-合计-" +
                (isZb ? "" : jrgTotal?.ToString())).PadRight(15, '\xa0') +
                              Environment.NewLine + "工程和施工机械费-".PadRight(14, '\xa0');
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            row.Cells.Add(cell);
            return wordDataTable;
        }

        /// <summary>
        /// Builds the six-column labour daily-work table from the depth-first descendant list:
        /// code, name, unit, quantity, price and total per row. An empty list gets a blank row, and
        /// a five-column footer carries the top node's total.
        /// </summary>
        WordDataTable Get计日工表劳务(bool isZb, decimal? jrgTotal, List<GlyhqdProjectTable> tmList)
        {
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.MarkName = "计日工表劳务";
            wordDataTable.CellCount = 6;
            int colIndex = 1;

            var row = new Row();
            wordDataTable.Rows.Add(row);

            var cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "序号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.Style.Width = 300;
            cell.OriginalValue = "名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "单位";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "数量";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "单价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "合价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            var hj = 2;
            colIndex = 1;
            foreach (var d in tmList)
            {
                row = new Row();
                colIndex = 1;
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                // Code is printed through ToString, and quantity comes from ShortNum rather than
                // Number.
                cell.OriginalValue = d.Code.ToString();
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.SubName;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Unit;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.ShortNum?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                // Price and total are blanked in bid mode.
                cell.OriginalValue = isZb ? "" : d.Price?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = isZb ? "" : d.Total?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
            }

            if (tmList.Count == 0)
            {
                row = new Row();
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
            }

            row = new Row();
            row.RowIndex = hj++;
            wordDataTable.Rows.Add(row);
            cell = new Cell();
            cell.RowIndex = row.RowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 5;
            // The prefix is 14 characters, as in the summary table, so padding to 15 adds one
            // non-breaking space when the total is blank.
            cell.OriginalValue = ("计日工表劳务-汇总尾-合计-" +
                (isZb ? "" : jrgTotal?.ToString())).PadRight(15, '\xa0') +
                              Environment.NewLine + "工程和施工机械费-".PadRight(14, '\xa0');
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            row.Cells.Add(cell);
            return wordDataTable;
        }

        /// <summary>
        /// Same layout and rules as the labour table, applied to the material descendants.
        /// </summary>
        WordDataTable Get计日工表材料(bool isZb, decimal? jrgTotal, List<GlyhqdProjectTable> tmList)
        {
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.MarkName = "计日工表材料";
            wordDataTable.CellCount = 6;
            int colIndex = 1;

            var row = new Row();
            wordDataTable.Rows.Add(row);

            var cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "序号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.Style.Width = 300;
            cell.OriginalValue = "名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "单位";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "数量";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "单价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "合价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            var hj = 2;
            colIndex = 1;
            foreach (var d in tmList)
            {
                row = new Row();
                colIndex = 1;
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Code.ToString();
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.SubName;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Unit;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.ShortNum?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = isZb ? "" : d.Price?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = isZb ? "" : d.Total?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
            }

            if (tmList.Count == 0)
            {
                row = new Row();
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
            }

            row = new Row();
            row.RowIndex = hj++;
            wordDataTable.Rows.Add(row);
            cell = new Cell();
            cell.RowIndex = row.RowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 5;
            // This prefix is already 19 characters, so PadRight(15) adds nothing whatever the
            // total is.
            cell.OriginalValue = ("计日工表材料-21-0-0-0-合计-" +
                (isZb ? "" : jrgTotal?.ToString())).PadRight(15, '\xa0') +
                              Environment.NewLine + "工程和施工机械费-".PadRight(14, '\xa0');
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            row.Cells.Add(cell);
            return wordDataTable;
        }

        /// <summary>
        /// Same layout and rules as the labour table, applied to the machinery descendants.
        /// </summary>
        WordDataTable Get计日工表施工机械(bool isZb, decimal? jrgTotal, List<GlyhqdProjectTable> tmList)
        {
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.MarkName = "计日工表施工机械";
            wordDataTable.CellCount = 6;
            int colIndex = 1;

            var row = new Row();
            wordDataTable.Rows.Add(row);

            var cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "序号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.Style.Width = 300;
            cell.OriginalValue = "名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "单位";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "数量";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "单价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "合价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            var hj = 2;
            colIndex = 1;
            foreach (var d in tmList)
            {
                row = new Row();
                colIndex = 1;
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Code.ToString();
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.SubName;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Unit;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.ShortNum?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = isZb ? "" : d.Price?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = isZb ? "" : d.Total?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
            }

            if (tmList.Count == 0)
            {
                row = new Row();
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
            }

            row = new Row();
            row.RowIndex = hj++;
            wordDataTable.Rows.Add(row);
            cell = new Cell();
            cell.RowIndex = row.RowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 5;
            // This prefix is 21 characters, so PadRight(15) adds nothing here either.
            cell.OriginalValue = ("计日工表施工机械-21-0-0-0-合计-" +
                (isZb ? "" : jrgTotal?.ToString())).PadRight(15, '\xa0') +
                              Environment.NewLine + "工程和施工机械费-".PadRight(14, '\xa0');
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            row.Cells.Add(cell);
            return wordDataTable;
        }

        /// <summary>
        /// Builds a seven-column estimate table for materials or equipment with number, name, unit,
        /// quantity, price, total and remark. It has no bid-mode blanking, no empty placeholder row
        /// and no footer, so an empty list yields only the header row.
        /// </summary>
        WordDataTable GetCZSheBei(string markName, List<GlyhqdProjectTable> tmList)
        {
            WordDataTable wordDataTable = new WordDataTable();

            wordDataTable.MarkName = markName;

            wordDataTable.CellCount = 7;
            int colIndex = 1;

            var row = new Row();
            wordDataTable.Rows.Add(row);

            var cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "序号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.Style.Width = 300;
            cell.OriginalValue = "名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "单位";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "数量";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "单价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "合价";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "备注";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            var hj = 2;
            colIndex = 1;
            foreach (var d in tmList)
            {
                row = new Row();
                colIndex = 1;
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                // The sequence number comes from CodeIdx and the name from ColumnName, unlike the
                // daily-work tables.
                cell.OriginalValue = d.CodeIdx.ToString();
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.ColumnName;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Unit;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Number?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                // Prices and totals are shown in bid mode too, since this builder takes no isZb
                // flag.
                cell.OriginalValue = d.Price?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Total?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.Remark;
                row.Cells.Add(cell);
            }

            return wordDataTable;
        }

        /// <summary>
        /// Builds the four-column specialist work estimate table with number, name, content and
        /// amount. An empty list gets a blank row, and a footer spanning three columns carries the
        /// summed total.
        /// </summary>
        WordDataTable Get暂估价(decimal? total, List<GlyhqdProjectTable> tmList)
        {
            WordDataTable wordDataTable = new WordDataTable();
            wordDataTable.MarkName = "专业工程暂估价表";
            wordDataTable.CellCount = 4;
            int colIndex = 1;

            var row = new Row();
            wordDataTable.Rows.Add(row);

            var cell = new Cell();
            cell.RowIndex = 1;
            cell.ColIndex = colIndex;
            cell.OriginalValue = "序号";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.Style.Width = 200;
            cell.OriginalValue = "名称";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.Style.Width = 400;
            cell.OriginalValue = "工程内容";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            colIndex++;

            cell = new Cell();
            cell.ColIndex = colIndex;
            cell.OriginalValue = "金额(元)";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);

            var hj = 2;
            colIndex = 1;
            foreach (var d in tmList)
            {
                row = new Row();
                colIndex = 1;
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.CodeIdx.ToString();
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.ColumnName;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                cell.OriginalValue = d.PrjContent;
                row.Cells.Add(cell);
                colIndex++;

                cell = new Cell();
                cell.RowIndex = row.RowIndex;
                cell.ColIndex = colIndex;
                // Row amounts come from Money, while the footer total passed in was summed from
                // Total.
                cell.OriginalValue = d.Money?.ToString();
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row.Cells.Add(cell);
            }

            if (tmList.Count == 0)
            {
                row = new Row();
                row.RowIndex = hj++;
                wordDataTable.Rows.Add(row);
            }

            row = new Row();
            row.RowIndex = hj++;
            wordDataTable.Rows.Add(row);
            cell = new Cell();
            cell.RowIndex = row.RowIndex;
            cell.ColIndex = 1;
            cell.ColSpan = 3;
            // The total is appended through interpolation; a null would add nothing. Example: 150
            // gives text ending "-150". Nothing is blanked in bid mode.
            cell.OriginalValue = $"其他项目计价汇总表-2-1-0-0-{total}";
            cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row.Cells.Add(cell);
            return wordDataTable;
        }

        /// <summary>
        /// Exports the filled document as .docx. It reloads the Word file written to tempPdfPath at
        /// the end of ReportWindowLoaded and saves it as WordprocessingML to the chosen path.
        /// Cancelling the dialog does nothing.
        /// </summary>
        void saveWordBtnOnClick(object o, RoutedEventArgs p)
        {
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.Filter = IsV19 ? "World文件(*.docx)|*.docx" : "World文件(*.docx)|*.docx";
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (var textControl = new ServerTextControl())
                {
                    textControl.Create();
                    // Opens the working copy; this fails if ReportWindowLoaded has not yet set and
                    // written tempPdfPath.
                    using (FileStream fs = new FileStream(tempPdfPath, FileMode.Open, FileAccess.ReadWrite))
                    {
                        textControl.Load(fs, StreamType.MSWord);
                        fs.Close();
                        // Saving happens after the stream is closed; the content is already in the
                        // control.
                        textControl.Save(saveDialog.FileName, StreamType.WordprocessingML);
                        MessageBoxX.Info("保存成功！！");
                    }
                }
            }
        }

        /// <summary>
        /// Saves the displayed PDF by copying the viewer's file to the chosen path, overwriting any
        /// existing file. Cancelling does nothing.
        /// </summary>
        void saveAsPdfBtnOnClick(object o, RoutedEventArgs p)
        {
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.Filter = IsV19 ? "World文件(*.pdf)|*.pdf" : "World文件(*.pdf)|*.pdf";
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The copy reuses the PDF generated on load, so the export matches what the viewer
                // shows without rendering again.
                System.IO.File.Copy(moonPdfPanel.FileName, saveDialog.FileName, true);
                MessageBoxX.Info("保存成功！！");
            }
        }
    }
}
