/*
 * Runs a spreadsheet window for a report workbook with fixed sheets and columns. The constructor
 * records the report mode and template version in fields and in ConverterUtils' static settings.
 * SaveTemplate copies a template to a path the user picks, and BrowseAndLoadFile opens an existing
 * workbook; both hand the path to LoadWorkbook. LoadWorkbook rebuilds the expected-sheet list with
 * InitializeSheetInfos, rejects workbooks missing any listed sheet, and only then attaches the
 * spreadsheet event handlers. Those handlers track the active sheet name and cancel sheet renames
 * and column inserts or deletes, so the names and column positions in sheetInfos keep matching the
 * document.
 */
using DevExpress.Spreadsheet;
using FileVerification.Common;
using FileVerification.Fenreno.Model;
using FileVerification.Fenreno.Galverio;
using FileVerification.BillOfQuantities.Tools;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using FileVerification.WPFBase.UserControls;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Windows.Controls;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.Fenreno
{
    public partial class MainWindow_Galverio : WindowBase
    {
        /// <summary>
        /// Set from the constructor's fileType. It stays 2 when the parameterless constructor is
        /// used, and that constructor also leaves ReportCategory, sortIndexValue and CurrentProject
        /// at their defaults.
        /// </summary>
        private int ReportMode = 2;
        private string sortIndexValue = "";
        private bool hasExtendedColumns = false;
        private TemplateFileType templateFileType;
        private EQdFileInfo CurrentProject;
        private System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
        /// <summary>
        /// Holds the name of the sheet the user is on. LoadWorkbook sets it to "说明",
        /// OnActiveSheetChanged keeps it current, and OnDocumentClosing empties it.
        /// </summary>
        private string activeSheetName = "";
        public string savePath = "";
        private bool isDocumentDirty;

        private bool canEdit = true;
        private int blankRowCount = 5;


        /// <summary>
        /// Rebuilt on every LoadWorkbook call, so each load starts with every isExist false.
        /// </summary>
        private List<SheetInfo> sheetInfos;
        private List<CodeDictionary> DictionaryRules;
        /// <summary>
        /// Holds per-sheet error results. SelectSheetWithErrors walks it in list order, so it must
        /// be set before that method is called.
        /// </summary>
        public List<ErrorInfo> errorInfos;

        private bool closeAfterSave = false;
        private string ReportCategory = "";
        string defaultFileName;
        private System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
        Dictionary<string, string> columnNameMap = new Dictionary<string, string>();
        Dictionary<string, string> codeGuids = new Dictionary<string, string>();
        Dictionary<string, string> guidByKey = new Dictionary<string, string>();

        /// <summary>
        /// The template version the constructor compares against to pick the extended part-list
        /// layout. Nothing in the files fixes its number, so it holds its own name, and
        /// SortIdxCompare, finding no number in it, leaves the standard layout.
        /// </summary>
        private static class Version
        {
            public const string wdkzb = "wdkzb";
        }

        public MainWindow_Galverio()
        {
            InitializeComponent();
        }

        public MainWindow_Galverio(int fileType, TemplateFileType templateFileType, string projectName, string templateVersion)
        {
            ReportMode = fileType;
            // Only mode 1 gives "sy"; every other mode, 2 included, gives "是".
            ReportCategory = ReportMode == 1 ? "sy" : "是";
            this.templateFileType = templateFileType;
            sortIndexValue = templateVersion;
            hasExtendedColumns = FormatHelper.SortIdxCompare(Version.wdkzb, sortIndexValue, false);
            // These are static, so they apply to everything that reads ConverterUtils, and the
            // window constructed last decides their values.
            ConverterUtils.FileType = fileType;
            ConverterUtils.templateFileType = templateFileType;
            this.defaultFileName = projectName;
            InitializeComponent();
            // The report items read the project as MainWindow's mQdFile is made, from what the
            // opener gives; no file name, so it is kept in its data folder and not zipped.
            CurrentProject = EQdFileInfo.CreateProject(fileType, projectName, "");
        }

        /// <summary>
        /// Copies a template workbook to a path the user picks and then opens the copy. If a
        /// project name was given, the suggested file name is that name plus ".xlsx". Cancelling
        /// the dialog returns before anything is copied or loaded.
        /// </summary>
        private void SaveTemplate(object sender, RoutedEventArgs e)
        {
            FocusHost();
            saveFileDialog.Filter = "Excel表|*.xlsx|所有文件|*.*";
            if (!string.IsNullOrEmpty(defaultFileName))
            {
                saveFileDialog.FileName = defaultFileName + ".xlsx";
            }
            if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // Looks up the template by version: for version "X" the path is the app folder's
            // Templates\X.xlsx. If no such file exists, FENRENO.xlsx from the same folder is
            // copied instead. Either copy overwrites a file already at the chosen path.
            string sourcePath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Templates\\" + sortIndexValue + ".xlsx");
            if (File.Exists(sourcePath))
            {
                File.Copy(sourcePath, saveFileDialog.FileName, true);
            }
            else
            {
                File.Copy(System.AppDomain.CurrentDomain.BaseDirectory + "Templates\\FENRENO.xlsx", saveFileDialog.FileName, true);
            }
            LoadWorkbook(saveFileDialog.FileName);
        }

        /// <summary>
        /// Opens an existing workbook the user picks. Cancelling returns without loading anything.
        /// </summary>
        private void BrowseAndLoadFile(object sender, RoutedEventArgs e)
        {
            openFileDialog.Filter = "Excel表|*.xlsx|所有文件|*.*";
            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            LoadWorkbook(openFileDialog.FileName);
        }
        /// <summary>
        /// Makes the first entry in errorInfos with a non-empty errorLists the active sheet and
        /// returns true. If no entry has errors, it returns false and leaves the active sheet
        /// unchanged. The sheet is found by the entry's name, so that name must match a worksheet
        /// in the loaded document.
        /// </summary>
        private bool SelectSheetWithErrors()
        {
            foreach (var item in errorInfos)
            {
                if (item.errorLists.Count() > 0)
                {
                    this.spreadsheetControl1.Document.Worksheets.ActiveWorksheet = this.spreadsheetControl1.Document.Worksheets[item.name];
                    return true;
                }
            }
            return false;
        }
        private void LoadWorkbook(string path)
        {
            spreadsheetControl1.LoadDocument(path);
            // Runs before the check below so the list is fresh and every isExist starts false for
            // this document.
            InitializeSheetInfos();

            // Marks each expected sheet that the workbook has under the exact same name. Workbook
            // sheets that are not in the list are ignored.
            foreach (var item in this.spreadsheetControl1.Document.Worksheets)
            {
                SheetInfo sheetInfo = this.sheetInfos.Where(ix => ix.name == item.Name).FirstOrDefault();
                if (sheetInfo != null)
                {
                    sheetInfo.isExist = true;
                }
            }
            // If any expected sheet is still unmarked, the load stops here. The document stays
            // open in the control, but none of the handlers below are attached, so renames and
            // column edits are not blocked for it.
            if (this.sheetInfos.Where(s => s.isExist == false).Count() > 0)
            {
                MessageBoxX.Error("文件内容缺失，请重新下载编制表", (Window)null);
                return;
            }
            activeSheetName = "说明";
            // Shows the worksheet at index 0, the first in the workbook's order.
            this.spreadsheetControl1.Document.Worksheets.ActiveWorksheet = this.spreadsheetControl1.Document.Worksheets[0];

            // From this point on, the handlers keep activeSheetName current and cancel sheet
            // renames and column inserts or removals.
            this.spreadsheetControl1.DocumentClosing += OnDocumentClosing;
            this.spreadsheetControl1.Document.ActiveSheetChanged += OnActiveSheetChanged;
            this.spreadsheetControl1.Document.ColumnsRemoving += OnColumnsRemoving;
            this.spreadsheetControl1.Document.ColumnsInserting += OnColumnsInserting;
            this.spreadsheetControl1.Document.SheetRenaming += OnSheetRenaming;
            this.spreadsheetControl1.CellBeginEdit += SpreadsheetControl_QueryWorksheetCellInsCha;
            this.spreadsheetControl1.CellValueChanged += SpreadsheetControl_CellValueChanged;
            this.spreadsheetControl1.Document.SelectionChanged += SpreadsheetControl_QuerySelectionChanged;
            this.spreadsheetControl1.RowsRemoving += Worksheet_RowsChanging;
            this.spreadsheetControl1.KeyDown += SpreadsheetControl1_PreviewKeyDown;
        }

        /// <summary>
        /// Builds the list of sheets a workbook must contain, each with its column count and the
        /// column positions the checks read, and then the dictionary rules. Every non-negative
        /// index in an entry is below its totalcol. For example, 企业基本情况表 has totalcol 12,
        /// countIndex 6, djIndex 7, hjIndex 8 and parent_cols 5 and 6.
        /// </summary>
        private void InitializeSheetInfos()
        {
            sheetInfos = new List<SheetInfo>();
            sheetInfos.Add(new SheetInfo()
            {
                name = "企业基本情况表",
                totalcol = 12,
                countIndex = 6,
                djIndex = 7,
                hjIndex = 8,
                isExist = false,
                zb_required = new int[] { 0, 1 },
                zb_required2 = new int[] { 5, 6 },
                LastIndex = 0,
                parent_cols = new int[] { 5, 6 }
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "关联方关系及其交易情况表",
                totalcol = 3,
                countIndex = -1,
                djIndex = -1,
                hjIndex = 2,
                isExist = false,
                zb_required = new int[] { 0, 1 },
                LastIndex = -1
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "对外重要投资情况表",
                totalcol = 7,
                countIndex = -1,
                djIndex = -1,
                hjIndex = 6,
                isExist = false,
                zb_required = new int[] { 0, 1, 2, 4, 5 },
                LastIndex = -1
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "企业资产负债表",
                totalcol = 5,
                countIndex = -1,
                djIndex = -1,
                hjIndex = 4,
                isExist = false,
                zb_required = new int[] { 0, 1, 2, 3 },
                LastIndex = -1
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "企业利润表",
                totalcol = 10,
                countIndex = 6,
                djIndex = 7,
                hjIndex = 8,
                isExist = false,
                zb_required = new int[] { 0, 1, 2, 3, 4 },
                zb_required2 = new int[] { 5, 6 },
                LastIndex = 0,
                parent_cols = new int[] { 5, 6 }
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "职工情况表",
                totalcol = 4,
                countIndex = -1,
                djIndex = -1,
                hjIndex = 2,
                isExist = false,
                zb_required = new int[] { 0, 1 },
                LastIndex = -1
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "资产负债维表_FENRENO",
                totalcol = 5,
                countIndex = -1,
                djIndex = -1,
                hjIndex = 3,
                isExist = false,
                zb_required = new int[] { 0, 1 },
                LastIndex = -1
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "利润表维表_FENRENO",
                totalcol = 10,
                countIndex = 5,
                djIndex = 8,
                hjIndex = 9,
                isExist = false,
                zb_required = new int[] { 0, 1, 2, 3, 6, 7 },
                zb_required2 = new int[] { 4, 5 },
                LastIndex = 0,
                parent_cols = new int[] { 4, 5 }
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "02-附追加表",
                totalcol = 6,
                countIndex = -1,
                djIndex = -1,
                hjIndex = 5,
                isExist = false,
                zb_required = new int[] { 0, 1, 2, 3, 4 },
                LastIndex = -1,
                DicName = "编制表.xlsx_02-附追加表"
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "02-附现金流量表",
                totalcol = 6,
                countIndex = 3,
                djIndex = 4,
                hjIndex = 5,
                isExist = false,
                zb_required = new int[] { 0, 1, 2, 3 },
                LastIndex = -1
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "现金流量表维表20210308_FENRENO",
                totalcol = 6,
                countIndex = -1,
                djIndex = 4,
                hjIndex = 5,
                isExist = false,
                zb_required = new int[] { 0, 1, 2, 3 },
                zb_required2 = new int[] { 2, 3 },
                LastIndex = 0,
                parent_cols = new int[] { 2, 3 }
            });

            sheetInfos.Add(new SheetInfo()
            {
                name = "职工情况表_FENRENO",
                totalcol = 4,
                countIndex = -1,
                djIndex = 3,
                hjIndex = 2,
                isExist = false,
                zb_required = new int[] { 0, 1 },
                LastIndex = -1
            });
            // This entry describes its columns through cols rather than the index fields. It is
            // added to the list before its columns, which works because the list holds this same
            // object.
            var jsxx = new SheetInfo()
            {
                name = "借书系统_FENRENO",
                totalcol = 11,
                isExist = false,
                LastIndex = 0,
                parent_cols = new int[] { 5, 6 },
                cols = new List<QDCol>()
            };
            sheetInfos.Add(jsxx);

            // Every column here has col 0. GUID is the only "PK" column and the next two are "FK";
            // all the rest are "N" with the 文本 format.
            jsxx.cols.Add(new QDCol() { col = 0, colname = "GUID", collx = "PK", required = "是" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "MODIFY_TIME", collx = "FK", required = "是" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "MODIFY_USER", collx = "FK", required = "是" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "TABLE_NAME", collx = "N", required = "是", format = "文本" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "REPORT_UNIT_ATTR", collx = "N", required = "是", format = "文本" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "REPORT_UNIT_TYPE", collx = "N", required = "是", format = "文本" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "UNCONSOLIDATED", collx = "N", required = "是", format = "文本" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "ENTERPRISE_STATE", collx = "N", required = "是", format = "文本" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "ENTERPRISE_NO", collx = "N", required = "是", format = "文本" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "ENTERPRISE_NAME", collx = "N", required = "是", format = "文本" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "REPORT_PERIOD", collx = "N", required = "是", format = "文本" });
            jsxx.cols.Add(new QDCol() { col = 0, colname = "ZQ_ACTUAL_SHAREHOLD_RATIO", collx = "N", required = "是", format = "文本" });

            sheetInfos.Add(new SheetInfo()
            {
                name = "被投资单位情况表(表05)_FENRENO",
                totalcol = 6,
                countIndex = -1,
                djIndex = -1,
                hjIndex = -1,
                isExist = false
            });
            sheetInfos.Add(new SheetInfo()
            {
                name = "融资租赁情况表_FENRENO",
                totalcol = 8,
                countIndex = -1,
                djIndex = -1,
                hjIndex = -1,
                isExist = false
            });
            // Because 说明 is in the list, a workbook without it is rejected. It is also the name
            // LoadWorkbook gives activeSheetName after a load.
            sheetInfos.Add(new SheetInfo()
            {
                name = "说明",
                totalcol = 3,
                countIndex = -1,
                djIndex = -1,
                hjIndex = 2,
                isExist = false
            });


            // Each rule code joins "编制表.xlsx_" and a sheet name, the same form as the DicName
            // given to 02-附追加表.
            DictionaryRules = new List<CodeDictionary>();
            DictionaryRules.Add(new CodeDictionary()
            {
                code = "编制表.xlsx_利润表维表_FENRENO",
                values = new List<string>() { "SY_ZQLX_SH_ZJ_ZYSR", "GGHJY_ZJ_ZYSR", "CYYK_ZQ_ZYSR" }
            });
            DictionaryRules.Add(new CodeDictionary()
            {
                code = "编制表.xlsx_现金流量表维表_FENRENO",
                values = new List<string>() { "SHJY_XJ_HJ_9", "GD_HJ_9", "ENTERPRISE_STATE" }
            });
        }

        /// <summary>
        /// Empties the tracked sheet name when the document closes; the next successful load sets
        /// it again.
        /// </summary>
        private void OnDocumentClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            activeSheetName = "";
        }

        /// <summary>
        /// Follows every switch of sheet, whether made by the user or by code such as
        /// SelectSheetWithErrors.
        /// </summary>
        private void OnActiveSheetChanged(object sender, DevExpress.Spreadsheet.ActiveSheetChangedEventArgs e)
        {
            activeSheetName = e.NewActiveSheetName;
        }

        /// <summary>
        /// Cancels every rename, so sheet names stay equal to the names that sheetInfos and
        /// errorInfos use to find sheets.
        /// </summary>
        private void OnSheetRenaming(object sender, SheetRenamingEventArgs e)
        {
            e.Cancel = true;
        }

        /// <summary>
        /// Cancels every column insert, so the fixed column positions in sheetInfos keep pointing
        /// at the same data.
        /// </summary>
        private void OnColumnsInserting(object sender, ColumnsChangingEventArgs e)
        {
            e.Cancel = true;
        }
        /// <summary>
        /// Cancels every column removal for the same reason as inserts: any removal would shift the
        /// positions that sheetInfos records.
        /// </summary>
        private void OnColumnsRemoving(object sender, DevExpress.Spreadsheet.ColumnsChangingEventArgs e)
        {
            e.Cancel = true;
        }
    }
}
