/*
 * Builds a price summary report for one EZcbFileInfo. On load, a .docx template is copied beside
 * the project data and its application fields are filled from project totals. WordDataTable
 * objects for bill items, the fee breakdown, daywork and provisional sums are then written into it
 * through WordOperate.UpdateTable. The result is saved twice: as a temporary PDF shown in
 * moonPdfPanel, and in the control's internal format at the shared path field. Save as Word
 * reloads and converts that file, and Save as PDF copies the temporary PDF, so both need the load
 * step first. The isCreateZb flag, set once, blanks most amounts.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.Fenreno.Model;
using FileVerification.Fenreno.Model.ZcbGclqd;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using FileVerification.WPFBase.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace FileVerification.Fenreno.ZcbGclqd
{
    /// <summary>
    /// ReportWindow_Zcb.xaml 的交互逻辑
    /// </summary>
    public partial class ReportWindow_Zcb : WindowBase
    {
        /// <summary>
        /// Holds the data source for the whole report. Because this field is named File, the
        /// unqualified name File inside this class means the field, so the static file helpers have
        /// to be written out as System.IO.File.
        /// </summary>
        private EZcbFileInfo File;
        /// <summary>
        /// Copied from the constructor's isZb argument. When true, most money figures are written
        /// as empty strings: the project fields blanked in the constructor, unit price and amount
        /// in the bill table, the daywork totals and summary prices. The fee breakdown rows are
        /// then not built at all. No shown code writes it after construction.
        /// </summary>
        private bool isCreateZb = false;
        /// <summary>
        /// Maps template field codes to the text put into matching application fields. It is filled
        /// once in the constructor and read in the Loaded handler and in GetDanjiaFenxiTable, which
        /// indexes "QD_TOTAL_ALL" directly and so depends on that key having been added.
        /// </summary>
        private Dictionary<string, string> dicColumnProject = new Dictionary<string, string>();
        /// <summary>
        /// Location of the working document copy under File.BaseDir. It is assigned only in the
        /// Loaded handler and read again by btnSaveAsWord_Click, which therefore depends on the
        /// load having run first.
        /// </summary>
        private string path;
        /// <summary>
        /// Header labels and width values for the six columns of the bill-item table.
        /// GetDanjiaFenxiTable walks this dictionary once for the header row and once per item, so
        /// the columns come out in the order the dictionary enumerates. A label added here also
        /// needs a case in that method's switch, or its cells get no OriginalValue.
        /// </summary>
        private Dictionary<string, float> dicColumnQdDjfx = new Dictionary<string, float>
        {
            { "子目编号", 10f },
            { "名称", 30f },
            { "单位", 10f },
            { "工程量", 15f },
            { "单价", 20f },
            { "合价", 15f }
        };

        /// <summary>
        /// Stores the source data and the mode, then precomputes the project-level field texts.
        /// Dictionary.Add throws on a repeated key, so each key may appear only once in this list,
        /// and a fresh dictionary exists for each window instance.
        /// </summary>
        public ReportWindow_Zcb(EZcbFileInfo qdFileInfo, bool isZb)
        {
            // InitializeComponent runs first so the XAML-declared controls, including
            // moonPdfPanel, exist before the Loaded handler uses them.
            InitializeComponent();
            this.File = qdFileInfo;
            isCreateZb = isZb;

            // ProjectName is copied as is. File and File.ProjectQdInfo are dereferenced here, so
            // both must be set before the window is created.
            dicColumnProject.Add("PROJECT_NAME", File.ProjectQdInfo.ProjectName);
            // In ZB mode eight of the ten amount fields become empty strings. Only
            // ZYZGJ_TOTAL_CONTAIL_QD_ALL and ZLTOTAL_LOST_JRG_TOTAL keep their figures in both
            // modes.
            dicColumnProject.Add("QD_TOTAL_ALL", isCreateZb ? "" : File.ProjectQdInfo.QdTotal_All.ToString());
            dicColumnProject.Add("ZYZGJ_TOTAL_CONTAIL_QD_ALL", File.ProjectQdInfo.ZyzgjTotal_ContailQdAll.ToString());
            dicColumnProject.Add("ZYZGJ_TOTAL_LOST_QD_ALL", isCreateZb ? "" : File.ProjectQdInfo.ZyzgjTotal_LostQdAll.ToString());
            dicColumnProject.Add("JRG_TOTAL", isCreateZb ? "" : File.ProjectQdInfo.JrgTotal.ToString());
            dicColumnProject.Add("ZLTOTAL_LOST_JRG_TOTAL", File.ProjectQdInfo.ZlTotal_LostJrgTotal.ToString());
            dicColumnProject.Add("SGF_TOTAL", isCreateZb ? "" : File.ProjectQdInfo.SgfTotal.ToString());
            dicColumnProject.Add("KC_TOTAL", isCreateZb ? "" : File.ProjectQdInfo.KcTotal.ToString());
            dicColumnProject.Add("SJ_TOTAL", isCreateZb ? "" : File.ProjectQdInfo.SjTotal.ToString());
            dicColumnProject.Add("KCSJ_TOTAL", isCreateZb ? "" : File.ProjectQdInfo.KcSjTotal.ToString());
            dicColumnProject.Add("TBBJ_TOTAL", isCreateZb ? "" : File.ProjectQdInfo.TbbjTotal.ToString());
        }

        /// <summary>
        /// Does all document work in one pass: it prepares the working copy, fills the fields,
        /// builds the tables in a fixed order, then saves the PDF preview and the internal-format
        /// working file. Nothing is cached between runs. Each time the handler runs it repeats the
        /// whole pass and writes a new temporary PDF.
        /// </summary>
        private void ReportWindow_Zcb_Loaded(object sender, RoutedEventArgs e)
        {
            // The template ships in the UnitProjectFile folder under the application directory.
            // The working copy goes into the same subfolder of File.BaseDir, and because the path
            // is joined by plain concatenation, BaseDir has to end with a path separator.
            string filePath = AppDomain.CurrentDomain.BaseDirectory + @"UnitProjectFile\工程建设项目总价表.docx";
            path = File.BaseDir + @"UnitProjectFile\中标价_工程建设项目总价表.docx";
            // When the template is present it overwrites the working copy each time (the true
            // argument), so a document saved earlier at path is replaced. When it is absent, path
            // must already exist, because the FileStream below opens with FileMode.Open and throws
            // FileNotFoundException otherwise.
            if (System.IO.File.Exists(filePath))
            {
                System.IO.File.Copy(filePath, path, true);
            }

            //字段数据预填充
            string tmpPdfPath = AppDomain.CurrentDomain.BaseDirectory + @"cache\" + Guid.NewGuid().ToString() + ".pdf";
            // The temporary PDF name uses a new Guid, so each load writes a separate file in the
            // cache folder, and that folder has to exist for the PDF save at the end. The server
            // control is created before any Load, field access or table update on it.
            using (TXTextControl.ServerTextControl textControl = new TXTextControl.ServerTextControl())
            {
                textControl.Create();
                // The stream is opened read-write with FileMode.Open on the working copy. It is
                // closed inside this block, before the document is saved back to the same path at
                // the end of the method.
                using (System.IO.FileStream fs = new System.IO.FileStream(path,
                    System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    // The copied .docx is loaded as WordprocessingML (or, with no template, the
                    // earlier working copy in the control's internal format) and later saved back
                    // to the same path in the internal format. Only "Save as Word" converts it to
                    // WordprocessingML.
                    textControl.Load(fs, System.IO.File.Exists(filePath) ? TXTextControl.StreamType.WordprocessingML : TXTextControl.StreamType.InternalUnicodeFormat);
                    fs.Close();
                }

                //添加合同分项清单字段
                foreach (var item in textControl.ApplicationFields.Cast<TXTextControl.ApplicationField>().Where(f => !String.IsNullOrEmpty(f.Name) && f.Parameters.Length > 1).ToList())
                {
                    // Only fields with a non-empty Name and at least two parameters reach this
                    // loop, and the list is materialised with ToList before any field text
                    // changes. The second parameter holds the code. After
                    // FormatHelper.GetSourceFieldCode converts it, the code must match a
                    // dicColumnProject key exactly, or the field is left untouched. For example, a
                    // field whose converted code is "SGF_TOTAL" receives SgfTotal's text, or an
                    // empty string in ZB mode.
                    string text1 = item.Parameters[1];
                    if (!String.IsNullOrEmpty(text1))
                    {
                        text1 = FormatHelper.GetSourceFieldCode(text1);
                        if (dicColumnProject.ContainsKey(text1))
                        {
                            WordOperate.SetFieldText(textControl, item, dicColumnProject[text1], true, WordFieldBgColorType.Disabled);
                        }
                    }
                }
                //添加表格
                List<WordDataTable> dataTables = new List<WordDataTable>();
                // 工程量清单单价分析表
                dataTables.Add(GetDanjiaFenxiTable(isCreateZb, "", "", File.QdList.Where(x => x.EqdFileType == ZcbqdFileType.工程量清单 && !x.IsTopNode).ToList()));
                //相关取费汇总
                List<ZcbqdProjectTable> tables = new List<ZcbqdProjectTable>();
                // The bill-item table just added takes every non-top node of type 工程量清单 in QdList
                // order. The fee breakdown below is built only outside ZB mode. In ZB mode the
                // tables list stays empty, and GetQdzjbFenxiBiao1Table produces just its three
                // header rows.
                if (!isCreateZb)
                {
                    // Collects every Pid in QdList so the next filter keeps only leaf items:
                    // non-top nodes whose Id is nobody's Pid. Example: with A (top), B (parent A)
                    // and C (parent B), qdIds holds A and B, so only C gets a fee row. Unlike the
                    // bill table above, this filter does not look at EqdFileType.
                    List<string> qdIds = File.QdList.Select(x => x.Pid).ToList();
                    // Iterates a ToList snapshot of the leaves. The order of QdList decides the
                    // order of the groups in the breakdown table and therefore their numbers 1, 2,
                    // 3 and so on.
                    foreach (var item in File.QdList.Where(x => !x.IsTopNode && !qdIds.Contains(x.Id)).ToList())
                    {
                        // Creates one summary row per leaf, tagged 工程量清单单价分析表 so
                        // GetQdzjbFenxiBiao1Table starts a new numbered group with it and reads
                        // its cost fields. Its labour and material detail rows are appended right
                        // after it, and that method's numbering depends on this order.
                        ZcbqdProjectTable table = new ZcbqdProjectTable();
                        table.EqdFileType = ZcbqdFileType.工程量清单单价分析表;
                        table.CodeIdx = item.CodeIdx;
                        table.SubId = item.SubId;
                        table.SubName = item.SubName;
                        // All QddjfxList entries linked to this leaf by BillItemId are folded into
                        // the summary row. Each cost is summed only when at least one entry has a
                        // value, with missing values counted as zero. When no entry has a value,
                        // the property is left as it was instead of being set to zero. Example:
                        // RgfTotal values 12.5, null and 7.5 give 20, while three nulls leave
                        // RgfTotal unassigned.
                        var subTables = File.QddjfxList.Where(x => x.BillItemId == item.Id).ToList();
                        if (subTables.Any(x => x.RgfTotal.HasValue))
                        {
                            table.RgfTotal = subTables.Sum(x => x.RgfTotal.GetValueOrDefault());
                        }
                        if (subTables.Any(x => x.ClfTotal.HasValue))
                        {
                            table.ClfTotal = subTables.Sum(x => x.ClfTotal.GetValueOrDefault());
                        }
                        if (subTables.Any(x => x.JxsyfCost.HasValue))
                        {
                            table.JxsyfCost = subTables.Sum(x => x.JxsyfCost.GetValueOrDefault());
                        }
                        if (subTables.Any(x => x.OtherCost.HasValue))
                        {
                            table.OtherCost = subTables.Sum(x => x.OtherCost.GetValueOrDefault());
                        }
                        if (subTables.Any(x => x.ManageCost.HasValue))
                        {
                            table.ManageCost = subTables.Sum(x => x.ManageCost.GetValueOrDefault());
                        }
                        if (subTables.Any(x => x.RateCost.HasValue))
                        {
                            table.RateCost = subTables.Sum(x => x.RateCost.GetValueOrDefault());
                        }
                        if (subTables.Any(x => x.Profit.HasValue))
                        {
                            table.Profit = subTables.Sum(x => x.Profit.GetValueOrDefault());
                        }
                        if (subTables.Any(x => x.Price.HasValue))
                        {
                            table.Price = subTables.Sum(x => x.Price.GetValueOrDefault());
                        }
                        // The summary record is added before its details. Every row of this type
                        // is read by the breakdown builder as the start of a new group.
                        tables.Add(table);

                        // Labour detail rows come from QddjfxrgList for the same leaf and are
                        // copied field by field into new records tagged 工程量清单单价分析表_人工费. In the
                        // breakdown table they show WorkDay, Price and Money.
                        var rgfList = File.QddjfxrgList.Where(x => x.BillItemId == item.Id).ToList();
                        foreach (var rgfItem in rgfList)
                        {
                            ZcbqdProjectTable tableRgf = new ZcbqdProjectTable();
                            tableRgf.EqdFileType = ZcbqdFileType.工程量清单单价分析表_人工费;
                            tableRgf.SubId = rgfItem.SubId;
                            tableRgf.MaterialName = rgfItem.MaterialName;
                            tableRgf.WorkDay = rgfItem.WorkDay;
                            tableRgf.Price = rgfItem.Price;
                            tableRgf.Total = rgfItem.Total;
                            tableRgf.Money = rgfItem.Money;
                            tables.Add(tableRgf);
                        }

                        // Material detail rows from QddjfxclList follow the labour rows, tagged
                        // 工程量清单单价分析表_材料费_主材费, and carry quantity, unit, price, MaterialCost and
                        // FcfCost. Labour and material rows share one counter under their parent,
                        // so material numbering continues from the last labour row.
                        var clfList = File.QddjfxclList.Where(x => x.BillItemId == item.Id).ToList();
                        foreach (var clfItem in clfList)
                        {
                            ZcbqdProjectTable tableRgf = new ZcbqdProjectTable();
                            tableRgf.EqdFileType = ZcbqdFileType.工程量清单单价分析表_材料费_主材费;
                            tableRgf.SubId = clfItem.SubId;
                            tableRgf.MaterialName = clfItem.MaterialName;
                            tableRgf.MaterialNumber = clfItem.MaterialNumber;
                            tableRgf.Unit = clfItem.Unit;
                            tableRgf.Price = clfItem.Price;
                            tableRgf.MaterialCost = clfItem.MaterialCost;
                            tableRgf.FcfCost = clfItem.FcfCost;
                            tableRgf.Total = clfItem.Total;
                            tableRgf.Money = clfItem.Money;
                            tables.Add(tableRgf);
                        }
                    }
                }
                // Hands the flat list of summary and detail rows to the breakdown builder in
                // exactly the order they were appended above.
                dataTables.Add(GetQdzjbFenxiBiao1Table(tables));
                // 计日工劳务明细
                List<ZcbqdProjectTable> tables1_1 = new List<ZcbqdProjectTable>();
                // Each of the three daywork tables (labour, material, machinery) starts from the
                // first top-level node of its type in OtherList. When that node is found, its
                // whole subtree is flattened depth-first and its own Total becomes the table
                // total. When it is missing, the table is still added, with an empty list and a
                // null total, which prints as a placeholder row and a blank total. Either way the
                // table list keeps the same set of entries.
                var jrgHzNode = File.OtherList.FirstOrDefault(x => x.EqdFileType == ZcbqdFileType.计日工表_劳务 && x.IsTopNode);
                if (jrgHzNode != null)
                {
                    GetJrgList(tables1_1, File.OtherList, jrgHzNode);

                    dataTables.Add(GetJrgTable(isCreateZb, jrgHzNode.Total, tables1_1));
                }
                else
                {
                    dataTables.Add(GetJrgTable(isCreateZb, null, tables1_1));
                }

                // 计日工材料明细
                List<ZcbqdProjectTable> tables1_2 = new List<ZcbqdProjectTable>();
                // Material daywork uses the same lookup, flattening and null fallback as the
                // labour table.
                var jrgclHzNode = File.OtherList.FirstOrDefault(x => x.EqdFileType == ZcbqdFileType.计日工表_材料 && x.IsTopNode);
                if (jrgclHzNode != null)
                {
                    GetJrgList(tables1_2, File.OtherList, jrgclHzNode);

                    dataTables.Add(GetJrgclTable(isCreateZb, jrgclHzNode.Total, tables1_2));
                }
                else
                {
                    dataTables.Add(GetJrgclTable(isCreateZb, null, tables1_2));
                }

                // 计日工施工机械明细
                List<ZcbqdProjectTable> tables1_3 = new List<ZcbqdProjectTable>();
                // Machinery daywork follows the same pattern again, with its own node type and
                // builder.
                var jrgsgjxHzNode = File.OtherList.FirstOrDefault(x => x.EqdFileType == ZcbqdFileType.计日工表_施工机械 && x.IsTopNode);
                if (jrgsgjxHzNode != null)
                {
                    GetJrgList(tables1_3, File.OtherList, jrgsgjxHzNode);

                    dataTables.Add(GetJrgsgjxTable(isCreateZb, jrgsgjxHzNode.Total, tables1_3));
                }
                else
                {
                    dataTables.Add(GetJrgsgjxTable(isCreateZb, null, tables1_3));
                }

                //计日工汇总
                var jrgHzTable = File.OtherList.FirstOrDefault(x => x.EqdFileType == ZcbqdFileType.计日工汇总表 && x.IsTopNode);
                // The daywork summary takes only the direct children of its top node (those whose
                // Pid equals its Id), not the whole subtree that GetJrgList collects for the three
                // detail tables. A missing top node gives an empty list and a null total.
                if (jrgHzTable != null)
                {
                    dataTables.Add(GetJrgHzTable(isCreateZb, jrgHzTable.Total, File.OtherList.Where(x => x.Pid == jrgHzTable.Id).ToList()));
                }
                else
                {
                    dataTables.Add(GetJrgHzTable(isCreateZb, null, new List<ZcbqdProjectTable>()));
                }

                // The provisional-sum tables come from ZgjList, skip top nodes and apply no
                // ZB-mode blanking. For specialist works the total is computed here as the sum of
                // Total, with missing values counted as zero; for example 100, null and 50 give
                // 150. The rows of that table print each record's Money.
                List<ZcbqdProjectTable> tables1_4 = File.ZgjList.Where(x => x.EqdFileType == ZcbqdFileType.价格清单三专业工程暂估价表 && !x.IsTopNode).ToList();
                dataTables.Add(GetJrgSzgTable(tables1_4.Sum(x => x.Total.GetValueOrDefault()), tables1_4));
                List<ZcbqdProjectTable> tables1_5 = File.ZgjList.Where(x => x.EqdFileType == ZcbqdFileType.价格清单三材料暂估价表 && !x.IsTopNode).ToList();
                // The material and equipment provisional tables receive only their row lists and
                // have no total row.
                dataTables.Add(GetSzgTable(tables1_5));
                List<ZcbqdProjectTable> tables1_6 = File.ZgjList.Where(x => x.EqdFileType == ZcbqdFileType.价格清单三工程设备暂估价表 && !x.IsTopNode).ToList();
                dataTables.Add(GetDagcTable(tables1_6));

                // The tables go to WordOperate.UpdateTable in the order added: bill items, fee
                // breakdown, three daywork details, daywork summary, then the three
                // provisional-sum tables. Each table carries its own MarkName.
                WordOperate.UpdateTable(textControl, dataTables);
                // The PDF is saved before the internal-format copy, and both are saved from the
                // same filled document. The preview and Save as PDF use this temporary file, while
                // Save as Word reads the internal-format file at path.
                textControl.Save(tmpPdfPath, TXTextControl.StreamType.AdobePDF);
                textControl.Save(path, TXTextControl.StreamType.InternalUnicodeFormat);

                textControl.Dispose();
                // Points moonPdfPanel at the temporary PDF. btnSaveAsPDF_Click later copies
                // whatever file this property names.
                moonPdfPanel.FileName = tmpPdfPath;
            }
        }

        /// <summary>
        /// 加载下级表格
        /// </summary>
        /// <param name="result"></param>
        /// <param name="source"></param>
        /// <param name="parentNode"></param>
        private void GetJrgList(List<ZcbqdProjectTable> result,
            List<ZcbqdProjectTable> source,
            ZcbqdProjectTable parentNode)
        {
            // Appends every descendant of parentNode to result in depth-first pre-order, so each
            // child comes right before its own children. Example: children A and B of the root,
            // with A1 under A, give A, A1, B. Children keep their order in source. The Pid links
            // are expected to form a tree without cycles. The Count check only skips an empty
            // loop.
            var nodes = source.Where(x => x.Pid == parentNode.Id).ToList();
            if (nodes.Count > 0)
            {
                foreach (var item in nodes)
                {
                    result.Add(item);
                    GetJrgList(result, source, item);
                }
            }
        }

        /// <summary>
        /// 单价分析表
        /// </summary>
        /// <param name="isZb"></param>
        /// <param name="subId"></param>
        /// <param name="projectRemark"></param>
        /// <param name="tables"></param>
        /// <returns></returns>
        private WordDataTable GetDanjiaFenxiTable(bool isZb, string subId, string projectRemark, List<ZcbqdProjectTable> tables)
        {
            // Builds the bill-item table with six data columns taken from dicColumnQdDjfx. Row 1
            // is a title cell spanning five columns and row 2 is the header, followed by one row
            // per item, an empty row and a remark row. Example: three items fill rows 3 to 5, the
            // empty row is 6 and the remark row is 7. In ZB mode the unit price, the amount and
            // the remark figure are empty strings.
            WordDataTable dataTable1 = new WordDataTable();
            dataTable1.MarkName = "工程量清单单价分析表";
            dataTable1.CellCount = 6;
            Row row1 = new Row();
            Cell thisCell = new Cell();
            thisCell.RowIndex = 1;
            thisCell.ColIndex = 1;
            thisCell.ColSpan = 5;
            thisCell.OriginalValue = "工程量清单单价分析表" + Environment.NewLine;
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
            row1.Cells.Add(thisCell);
            dataTable1.Rows.Add(row1);

            // rIndex numbers the header and all later rows. The title row sets RowIndex 1 only on
            // its cell.
            int rIndex = 2;
            row1 = new Row();
            row1.RowIndex = rIndex++;
            int cIndex = 1;
            // The header row takes each label and its width value from dicColumnQdDjfx, left to
            // right, starting at column 1.
            foreach (var item in dicColumnQdDjfx)
            {
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex++;
                thisCell.OriginalValue = item.Key;
                // The six width values 10, 30, 10, 15, 20 and 15 add up to 100.
                thisCell.Style.Width = item.Value;
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                row1.Cells.Add(thisCell);
            }
            dataTable1.Rows.Add(row1);
            // For each item the same dictionary walk assigns column positions, and the switch on
            // the label picks the item property and alignment. Names are left-aligned, quantities
            // and money right-aligned, codes and units centred. Missing numbers give a null
            // OriginalValue through ?.ToString().
            foreach (var item in tables)
            {
                row1 = new Row();
                row1.RowIndex = rIndex++;
                cIndex = 1;
                foreach (var item1 in dicColumnQdDjfx)
                {
                    thisCell = new Cell();
                    thisCell.RowIndex = row1.RowIndex;
                    thisCell.ColIndex = cIndex++;
                    // A dictionary key with no matching case gets a cell with no OriginalValue and
                    // no alignment set.
                    switch (item1.Key)
                    {
                        case "子目编号":
                            thisCell.OriginalValue = item.SubId;
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            break;

                        case "名称":
                            thisCell.OriginalValue = item.SubName;
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            break;

                        case "单位":
                            thisCell.OriginalValue = item.Unit;
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            break;

                        case "工程量":
                            thisCell.OriginalValue = item.Number?.ToString();
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "单价":
                            // In ZB mode the price becomes an empty string, even when the item has
                            // a value. The amount column below follows the same rule.
                            thisCell.OriginalValue = isZb ? "" : item.Price?.ToString();
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "合价":
                            thisCell.OriginalValue = isZb ? "" : item.Total?.ToString();
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;
                    }
                    row1.Cells.Add(thisCell);
                }
                dataTable1.Rows.Add(row1);
            }

            // This row has no cells and separates the items from the remark row.
            row1 = new Row();
            row1.RowIndex = rIndex++;
            dataTable1.Rows.Add(row1);

            row1 = new Row();
            row1.RowIndex = rIndex++;
            thisCell = new Cell();
            thisCell.RowIndex = row1.RowIndex;
            thisCell.ColIndex = 1;
            thisCell.ColSpan = 5;
            // The remark reads dicColumnProject, so it shows the QD_TOTAL_ALL text formed in the
            // constructor. The key must exist or the indexer throws KeyNotFoundException.
            thisCell.OriginalValue = $"备注：{(isZb ? "" : dicColumnProject["QD_TOTAL_ALL"])}";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            dataTable1.Rows.Add(row1);

            return dataTable1;
        }

        /// <summary>
        /// 相关取费表
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private WordDataTable GetQdzjbFenxiBiao1Table(List<ZcbqdProjectTable> list)
        {
            // Lays out the landscape fee-breakdown table: 18 columns, three header rows with
            // spans, and one data row per record in list. Summary rows (工程量清单单价分析表) show the
            // summed cost fields, and labour and material detail rows show their own figures.
            // Cells that do not apply to a row type get empty strings.
            WordDataTable dataTable1 = new WordDataTable();
            dataTable1.MarkName = "相关取费检";
            // Only this table sets IsLandscape; at 18 columns it is the widest one here.
            dataTable1.IsLandscape = true;
            // CellCount 18 matches the length of tmpFields, because each data row produces one
            // cell per entry.
            dataTable1.CellCount = 18;
            int cIndex = 1;
            Row row1 = new Row();
            dataTable1.Rows.Add(row1);
            Cell thisCell = new Cell();
            thisCell.RowIndex = 1;
            thisCell.ColIndex = cIndex;
            thisCell.RowSpan = 2;
            thisCell.OriginalValue = "序号";
            thisCell.Style.Width = 80;
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            // Row 1 positions advance by the current cell's ColSpan plus one, so a spanning cell
            // pushes every following header cell further right. A cell at column c with ColSpan 2
            // puts the next cell at c + 3.
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.RowSpan = 2;
            thisCell.OriginalValue = "子目编号";
            thisCell.Style.Width = 90;
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.RowSpan = 2;
            thisCell.OriginalValue = "名称";
            thisCell.Style.Width = 200;
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            // 单位/百分比 spans two columns. Its sub-headers are placed explicitly in row 2 below.
            thisCell.ColSpan = 2;
            thisCell.OriginalValue = "单位/百分比";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            // 相关费用 spans five columns. With the two-column unit group, it is one of only two row 1
            // cells that set ColSpan.
            thisCell.ColSpan = 5;
            thisCell.OriginalValue = "相关费用";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.RowSpan = 2;
            thisCell.OriginalValue = "单价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.RowSpan = 2;
            thisCell.OriginalValue = "合价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.RowSpan = 2;
            thisCell.OriginalValue = "备注";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.RowSpan = 2;
            thisCell.OriginalValue = "Num9";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.RowSpan = 2;
            thisCell.OriginalValue = "Num10";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex = cIndex + thisCell.ColSpan + 1;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.RowSpan = 2;
            thisCell.OriginalValue = "Num11";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            // In the second header row the cells carry fixed ColIndex values rather than the
            // running counter, so they have to be kept in step with row 1 by hand when columns
            // change.
            row1 = new Row();
            dataTable1.Rows.Add(row1);
            thisCell = new Cell();
            thisCell.RowIndex = 2;
            thisCell.ColIndex = 4;
            thisCell.RowSpan = 1;
            thisCell.OriginalValue = "单位";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            thisCell = new Cell();
            thisCell.RowIndex = 2;
            thisCell.ColIndex = 5;
            thisCell.RowSpan = 1;
            thisCell.OriginalValue = "工程量";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            thisCell = new Cell();
            thisCell.RowIndex = 2;
            thisCell.ColIndex = 6;
            thisCell.RowSpan = 1;
            thisCell.OriginalValue = "百分比";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            thisCell = new Cell();
            thisCell.RowIndex = 2;
            thisCell.ColIndex = 7;
            // 人工单方 covers columns 7 to 9 of row 2. Row 3 then places its four sub-headers at
            // columns 7 to 10.
            thisCell.ColSpan = 3;
            thisCell.OriginalValue = "人工单方";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            thisCell = new Cell();
            thisCell.RowIndex = 2;
            thisCell.ColIndex = 11;
            thisCell.RowSpan = 1;
            thisCell.OriginalValue = "金额";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            thisCell = new Cell();
            thisCell.RowIndex = 2;
            thisCell.ColIndex = 12;
            thisCell.RowSpan = 1;
            thisCell.OriginalValue = "百分比";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            row1 = new Row();
            dataTable1.Rows.Add(row1);
            thisCell = new Cell();
            thisCell.RowIndex = 3;
            thisCell.ColIndex = 7;
            thisCell.OriginalValue = "消耗量";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            thisCell = new Cell();
            thisCell.RowIndex = 3;
            thisCell.ColIndex = 8;
            thisCell.OriginalValue = "单位";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            thisCell = new Cell();
            thisCell.RowIndex = 3;
            thisCell.ColIndex = 9;
            thisCell.OriginalValue = "工程量";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            thisCell = new Cell();
            thisCell.RowIndex = 3;
            thisCell.ColIndex = 10;
            thisCell.OriginalValue = "百分比";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);

            // Data rows start at row 4, after the three header rows. rContainsTotalCount counts
            // the summary rows seen so far, and subQdCount counts the detail rows since the last
            // summary row.
            int rIndex = 4;
            int rContainsTotalCount = 0;
            int subQdCount = 1;
            // Eighteen keys, one per column, matching CellCount. They only select a branch of the
            // switch below. The value placed in a column comes from that branch, not from the key
            // text; for example, the "单价" key gives a summary row its JxsyfCost.
            List<string> tmpFields = new List<string> { "序号", "子目编号", "名称", "Num2", "Num3", "Total", "消耗量", "Unit", "Price", "百分比", "金额", "Num5", "单价", "Num7", "备注", "Num9", "Num10", "Num11" };
            foreach (var item in list)
            {
                // Numbering example: a summary row, two labour rows and a material row print 1,
                // 1.1, 1.2 and 1.3, and the next summary row prints 2 and restarts the suffix.
                // subQdCount starts at 1, but the load handler always puts a summary row first,
                // which resets it to 0 before any detail row.
                if (item.EqdFileType == ZcbqdFileType.工程量清单单价分析表)
                {
                    rContainsTotalCount++;
                    subQdCount = 0;
                }
                else
                {
                    subQdCount++;
                }
                row1 = new Row();
                row1.RowIndex = rIndex++;
                cIndex = 1;
                foreach (var item1 in tmpFields)
                {
                    thisCell = new Cell();
                    thisCell.RowIndex = row1.RowIndex;
                    thisCell.ColIndex = cIndex++;
                    switch (item1)
                    {
                        case "序号":
                            // A row whose type matches none of the handled cases gets no
                            // OriginalValue in this column, only the alignment.
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = rContainsTotalCount.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    // Detail rows are numbered as group.position, so the third
                                    // detail row under the second summary row prints 2.3.
                                    thisCell.OriginalValue = $"{rContainsTotalCount}.{subQdCount}";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            break;

                        case "子目编号":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = item.SubId;
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            break;

                        case "名称":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = item.SubName;
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = item.MaterialName;
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                            break;

                        // Labour rows put WorkDay under Num2 and Price under Num3. Summary and
                        // material rows leave both empty.
                        case "Num2":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                    thisCell.OriginalValue = item.WorkDay?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "Num3":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                    thisCell.OriginalValue = item.Price?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Total shows RgfTotal for a summary row and Money for a labour row.
                        // Material rows leave it empty.
                        case "Total":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = item.RgfTotal?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                    thisCell.OriginalValue = item.Money?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "消耗量":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = item.MaterialNumber?.ToString();
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "Unit":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = item.Unit;
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // Material rows fill 消耗量, Unit, Price, 百分比 and Num5 from MaterialNumber,
                        // Unit, Price and MaterialCost, with MaterialCost appearing under both 百分比
                        // and Num5. FcfCost is read only for summary rows, under 金额.
                        case "Price":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = item.Price?.ToString();
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "百分比":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = item.MaterialCost?.ToString();
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "金额":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = item.FcfCost?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        // From Num5 onward, summary rows show ClfTotal, JxsyfCost, OtherCost,
                        // ManageCost, RateCost, Profit and Price under Num5, 单价, Num7, 备注, Num9,
                        // Num10 and Num11. Labour rows leave all of these empty.
                        case "Num5":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = item.ClfTotal?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                    thisCell.OriginalValue = "";
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = item.MaterialCost?.ToString();
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "单价":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = item.JxsyfCost?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "Num7":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = item.OtherCost?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "备注":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = item.ManageCost?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "Num9":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = item.RateCost?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "Num10":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    thisCell.OriginalValue = item.Profit?.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;

                        case "Num11":
                            switch (item.EqdFileType)
                            {
                                case ZcbqdFileType.工程量清单单价分析表:
                                    // Price is nullable here, and ToString on an empty Nullable
                                    // returns an empty string, so a summary row with no Price
                                    // shows a blank cell.
                                    thisCell.OriginalValue = item.Price.ToString();
                                    break;

                                case ZcbqdFileType.工程量清单单价分析表_人工费:
                                case ZcbqdFileType.工程量清单单价分析表_材料费_主材费:
                                    thisCell.OriginalValue = "";
                                    break;
                            }
                            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                            break;
                    }
                    row1.Cells.Add(thisCell);
                }
                dataTable1.Rows.Add(row1);
            }

            return dataTable1;
        }

        /// <summary>
        /// 计日工表 劳务
        /// </summary>
        /// <param name="isZb"></param>
        /// <param name="total"></param>
        /// <param name="qdList"></param>
        /// <returns></returns>
        private WordDataTable GetJrgTable(bool isZb, decimal? total, List<ZcbqdProjectTable> qdList)
        {
            // Builds the labour daywork table: a header of seven labels, one row per flattened
            // node, then a footer. Row cells show CodeIdx, ColumnName, Unit, Number, Price, Total
            // and Remark. isZb affects only the footer total here, not the row figures.
            WordDataTable dataTable1 = new WordDataTable();
            dataTable1.MarkName = "计日工表-劳务";
            dataTable1.CellCount = 6;
            int cIndex = 1;
            Row row1 = new Row();
            dataTable1.Rows.Add(row1);
            Cell thisCell = new Cell();
            thisCell.RowIndex = 1;
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "序号";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            // Only 名称 and 备注 get an explicit width, 300. The other header cells set none.
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "名称";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "单位";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "暂定数量";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "综合单价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "合价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "备注";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);

            // Data rows start at row 2. cIndex is reset at the start of each row, so every row
            // fills columns 1 to 7 in the same order as the header.
            int rIndex = 2;
            cIndex = 1;
            foreach (var item in qdList)
            {
                row1 = new Row();
                cIndex = 1;
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.CodeIdx.ToString();
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                // The name column comes from ColumnName, not SubName as in the bill table.
                thisCell.OriginalValue = item.ColumnName;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Unit;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Number?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Price?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Total?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Remark;
                row1.Cells.Add(thisCell);
            }
            // With no records a single empty row is added, so the table still has one body row
            // between header and footer. Example: an empty list gives header row 1, empty row 2
            // and footer row 3.
            if (qdList.Count == 0)
            {
                row1 = new Row();
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);
            }
            row1 = new Row();
            row1.RowIndex = rIndex++;
            dataTable1.Rows.Add(row1);

            thisCell = new Cell();
            thisCell.RowIndex = row1.RowIndex;
            thisCell.ColIndex = 1;
            // The footer cell spans two columns here, while the material and machinery footers
            // span five.
            thisCell.ColSpan = 2;
            // "合计：" is three characters, so PadRight(15) appends twelve non-breaking spaces before
            // the total. The total is empty in ZB mode or when no top node was found. The note on
            // the second line is longer than 14 characters, so its PadRight(14) leaves it
            // unchanged.
            thisCell.OriginalValue = $"{"合计：".PadRight(15, '\u00A0')}{(isZb ? "" : total?.ToString())}"
                + Environment.NewLine
                + $"本项合计等同于本表中“3.3其他项目”中“零星工作项目”金额。".PadRight(14, '\u00A0');
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            row1.Cells.Add(thisCell);

            return dataTable1;
        }

        /// <summary>
        /// 计日工表 材料
        /// </summary>
        /// <param name="isZb"></param>
        /// <param name="total"></param>
        /// <param name="qdList"></param>
        /// <returns></returns>
        private WordDataTable GetJrgclTable(bool isZb, decimal? total, List<ZcbqdProjectTable> qdList)
        {
            // Builds the material daywork table the same way as the labour table, except that the
            // unit column is centred and the footer spans five columns.
            WordDataTable dataTable1 = new WordDataTable();
            dataTable1.MarkName = "计日工表-材料";
            dataTable1.CellCount = 6;
            int cIndex = 1;
            Row row1 = new Row();
            dataTable1.Rows.Add(row1);
            Cell thisCell = new Cell();
            thisCell.RowIndex = 1;
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "序号";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "名称";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "单位";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "暂定数量";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "综合单价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "合价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "备注";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);

            int rIndex = 2;
            cIndex = 1;
            foreach (var item in qdList)
            {
                row1 = new Row();
                cIndex = 1;
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.CodeIdx.ToString();
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.ColumnName;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Unit;
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Number?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Price?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Total?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Remark;
                row1.Cells.Add(thisCell);
            }
            // Uses the same placeholder rule as the labour table: one empty body row when the list
            // is empty.
            if (qdList.Count == 0)
            {
                row1 = new Row();
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);
            }
            row1 = new Row();
            row1.RowIndex = rIndex++;
            dataTable1.Rows.Add(row1);

            thisCell = new Cell();
            thisCell.RowIndex = row1.RowIndex;
            thisCell.ColIndex = 1;
            thisCell.ColSpan = 5;
            // The footer has the same two-line form as the labour footer, with the total blanked
            // in ZB mode and the cell right-aligned.
            thisCell.OriginalValue = $"{"合计：".PadRight(15, '\u00A0')}{(isZb ? "" : total?.ToString())}" 
                + Environment.NewLine 
                + "本项合计等同于本表中“3.3其他项目”中“零星工作项目”金额。".PadRight(14, '\u00A0');
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            row1.Cells.Add(thisCell);

            return dataTable1;
        }

        /// <summary>
        /// 计日工表 施工机械
        /// </summary>
        /// <param name="isZb"></param>
        /// <param name="total"></param>
        /// <param name="qdList"></param>
        /// <returns></returns>
        private WordDataTable GetJrgsgjxTable(bool isZb, decimal? total, List<ZcbqdProjectTable> qdList)
        {
            // Builds the machinery daywork table with the same layout as the material table and
            // its own MarkName.
            WordDataTable dataTable1 = new WordDataTable();
            dataTable1.MarkName = "计日工表-施工机械";
            dataTable1.CellCount = 6;
            int cIndex = 1;
            Row row1 = new Row();
            dataTable1.Rows.Add(row1);
            Cell thisCell = new Cell();
            thisCell.RowIndex = 1;
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "序号";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "名称";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "单位";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "暂定数量";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "综合单价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "合价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "备注";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);

            int rIndex = 2;
            cIndex = 1;
            foreach (var item in qdList)
            {
                row1 = new Row();
                cIndex = 1;
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.CodeIdx.ToString();
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.ColumnName;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Unit;
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Number?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Price?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Total?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Remark;
                row1.Cells.Add(thisCell);
            }
            if (qdList.Count == 0)
            {
                row1 = new Row();
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);
            }
            row1 = new Row();
            row1.RowIndex = rIndex++;
            dataTable1.Rows.Add(row1);

            thisCell = new Cell();
            thisCell.RowIndex = row1.RowIndex;
            thisCell.ColIndex = 1;
            thisCell.ColSpan = 5;
            thisCell.OriginalValue = $"{"合计：".PadRight(15, '\u00A0')}{(isZb ? "" : total?.ToString())}" 
                + Environment.NewLine 
                + "本项合计等同于本表中“3.3其他项目”中“零星工作项目”金额。".PadRight(14, '\u00A0');
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            row1.Cells.Add(thisCell);

            return dataTable1;
        }

        /// <summary>
        /// 计日工汇总
        /// </summary>
        /// <param name="isZb"></param>
        /// <param name="total"></param>
        /// <param name="qdList"></param>
        /// <returns></returns>
        private WordDataTable GetJrgHzTable(bool isZb, decimal? total, List<ZcbqdProjectTable> qdList)
        {
            // Builds the daywork summary table with seven header labels and rows from the direct
            // children of the summary node. Unlike the detail tables, each row fills six cells,
            // from Code, SubName, Unit, ShortNum, Price and Total.
            WordDataTable dataTable1 = new WordDataTable();
            dataTable1.MarkName = "计日工汇总";
            // CellCount is 7 here, one more than the three daywork detail tables.
            dataTable1.CellCount = 7;
            int cIndex = 1;
            Row row1 = new Row();
            dataTable1.Rows.Add(row1);
            Cell thisCell = new Cell();
            thisCell.RowIndex = 1;
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "序号";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "名称";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "单位";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "暂定数量";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "综合单价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "合价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "备注";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);

            int rIndex = 2;
            cIndex = 1;
            // Rows keep the order of OtherList filtered by Pid in the load handler.
            foreach (var item in qdList)
            {
                row1 = new Row();
                cIndex = 1;
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Code.ToString();
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.SubName;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Unit;
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                // The quantity column reads ShortNum rather than Number, unlike the three detail
                // tables.
                thisCell.OriginalValue = item.ShortNum?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                // In ZB mode both price and total become empty strings, while ShortNum is still
                // shown.
                thisCell.OriginalValue = isZb ? "" : item.Price?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = isZb ? "": item.Total?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);
            }
            // An empty list gets one blank body row before the footer, as in the other daywork
            // tables.
            if (qdList.Count == 0)
            {
                row1 = new Row();
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);
            }
            row1 = new Row();
            row1.RowIndex = rIndex++;
            dataTable1.Rows.Add(row1);

            thisCell = new Cell();
            thisCell.RowIndex = row1.RowIndex;
            thisCell.ColIndex = 1;
            thisCell.ColSpan = 5;
            // The footer spans five columns and keeps the padded 合计 line, with the total blank in
            // ZB mode. Its note line differs in wording from the detail tables' note.
            thisCell.OriginalValue = $"{"合计：".PadRight(15, '\u00A0')}{(isZb ? "" : total?.ToString())}" + Environment.NewLine + "本项合计应等同于工程量清单中的“零星工作项目”金额。".PadRight(14, '\u00A0');
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
            row1.Cells.Add(thisCell);

            return dataTable1;
        }

        /// <summary>
        /// 价格清单三专业工程暂估价表
        /// </summary>
        /// <param name="total"></param>
        /// <param name="qdList"></param>
        /// <returns></returns>
        private WordDataTable GetJrgSzgTable(decimal? total,List<ZcbqdProjectTable> qdList)
        {
            // Builds the specialist-works provisional table: four columns, with widths 200 and 400
            // on the name and content columns. Rows show CodeIdx, ColumnName, PrjContent and
            // Money, and an empty list gets one blank row. The footer shows the total computed by
            // the caller and is not blanked in ZB mode.
            WordDataTable dataTable1 = new WordDataTable();
            dataTable1.MarkName = "价格清单三专业工程暂估价表";
            dataTable1.CellCount = 4;
            int cIndex = 1;
            Row row1 = new Row();
            dataTable1.Rows.Add(row1);
            Cell thisCell = new Cell();
            thisCell.RowIndex = 1;
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "序号";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 200;
            thisCell.OriginalValue = "工程名称";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 400;
            thisCell.OriginalValue = "工程内容";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "金额(元)";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);

            int rIndex = 2;
            cIndex = 1;
            foreach (var item in qdList)
            {
                row1 = new Row();
                cIndex = 1;
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.CodeIdx.ToString();
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.ColumnName;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.PrjContent;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                // The amount column prints Money, while the footer total comes from the caller's
                // sum of Total.
                thisCell.OriginalValue = item.Money?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);
            }
            if (qdList.Count == 0)
            {
                row1 = new Row();
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);
            }
            row1 = new Row();
            row1.RowIndex = rIndex++;
            dataTable1.Rows.Add(row1);

            thisCell = new Cell();
            thisCell.RowIndex = row1.RowIndex;
            thisCell.ColIndex = 1;
            // The footer spans three of the four columns and is centred, unlike the right-aligned
            // daywork footers.
            thisCell.ColSpan = 3;
            // Interpolating a decimal? writes its value, or nothing when it is null. The load
            // handler always passes a computed sum, so an empty list still shows 0.
            thisCell.OriginalValue = $"合计：{total}";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);

            return dataTable1;
        }

        /// <summary>
        /// 价格清单三材料暂估价表
        /// </summary>
        /// <param name="qdList"></param>
        /// <returns></returns>
        private WordDataTable GetSzgTable(List<ZcbqdProjectTable> qdList)
        {
            // Builds the material provisional table: seven columns and one row per record, with
            // CodeIdx, ColumnName, Unit, Number, Price, Total and Remark. It adds no placeholder
            // or footer row, so an empty list yields the header alone.
            WordDataTable dataTable1 = new WordDataTable();
            dataTable1.MarkName = "价格清单三材料暂估价表";
            dataTable1.CellCount = 7;
            int cIndex = 1;
            Row row1 = new Row();
            dataTable1.Rows.Add(row1);
            Cell thisCell = new Cell();
            thisCell.RowIndex = 1;
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "序号";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "名称";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "单位";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "数量";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "暂估单价(元)";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "暂估合价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "备注";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);

            int rIndex = 2;
            cIndex = 1;
            // Rows keep ZgjList order. Null Number, Price or Total values give a null
            // OriginalValue.
            foreach (var item in qdList)
            {
                row1 = new Row();
                cIndex = 1;
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.CodeIdx.ToString();
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.ColumnName;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Unit;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Number?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Price?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Total?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Remark;
                row1.Cells.Add(thisCell);
            }

            return dataTable1;
        }

        /// <summary>
        /// 工程设备暂估价表
        /// </summary>
        /// <param name="qdList"></param>
        /// <returns></returns>
        private WordDataTable GetDagcTable(List<ZcbqdProjectTable> qdList)
        {
            // Builds the equipment provisional table with the same row layout and the same lack of
            // a footer as the material one. Only the MarkName and two header labels differ.
            WordDataTable dataTable1 = new WordDataTable();
            dataTable1.MarkName = "价格清单三工程设备暂估价表";
            dataTable1.CellCount = 7;
            int cIndex = 1;
            Row row1 = new Row();
            dataTable1.Rows.Add(row1);
            Cell thisCell = new Cell();
            thisCell.RowIndex = 1;
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "序号";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.Style.Width = 300;
            thisCell.OriginalValue = "名称";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "单位";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "数量";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "单价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "折项合价";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);
            cIndex++;
            thisCell = new Cell();
            thisCell.ColIndex = cIndex;
            thisCell.OriginalValue = "备注";
            thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            row1.Cells.Add(thisCell);

            int rIndex = 2;
            cIndex = 1;
            foreach (var item in qdList)
            {
                row1 = new Row();
                cIndex = 1;
                row1.RowIndex = rIndex++;
                dataTable1.Rows.Add(row1);

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.CodeIdx.ToString();
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.ColumnName;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Unit;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Number?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);
                cIndex++;

                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Price?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Total?.ToString();
                thisCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                row1.Cells.Add(thisCell);

                cIndex++;
                thisCell = new Cell();
                thisCell.RowIndex = row1.RowIndex;
                thisCell.ColIndex = cIndex;
                thisCell.OriginalValue = item.Remark;
                row1.Cells.Add(thisCell);
            }

            return dataTable1;
        }

        /// <summary>
        /// Exports the working document as .docx by reloading the internal-format file that the
        /// load handler saved at path. It works only after that handler has run and saved.
        /// </summary>
        private void btnSaveAsWord_Click(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms SaveFileDialog from this WPF window. Only an OK result
            // continues; a cancelled dialog does nothing.
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "word文件|*.docx";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (TXTextControl.ServerTextControl textControl = new TXTextControl.ServerTextControl())
                {
                    textControl.Create();
                    // The file is opened with FileMode.Open, so it must still exist at path when
                    // the button is used.
                    using (System.IO.FileStream fs = new System.IO.FileStream(path,
                        System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                    {
                        textControl.Load(fs, TXTextControl.StreamType.InternalUnicodeFormat);
                        fs.Close();
                        // Converts the document to WordprocessingML at the chosen file name; the
                        // dialog filter offers only .docx. The message appears only after Save
                        // returns without throwing.
                        textControl.Save(dialog.FileName, TXTextControl.StreamType.WordprocessingML);
                        MessageBoxX.Info("Save success!");
                    }
                }
            }
        }

        /// <summary>
        /// Exports the preview by copying the temporary PDF that moonPdfPanel.FileName names,
        /// overwriting any file already at the chosen name. Nothing is rendered again, so the copy
        /// matches the preview.
        /// </summary>
        private void btnSaveAsPDF_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "pdf文件|*.pdf";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                System.IO.File.Copy(moonPdfPanel.FileName,dialog.FileName,true);
                MessageBoxX.Info("Save success!");
            }
        }
    }
}
