/*
 * Generates a project's PDF and drives the export tab around it. ExportPDF runs GeneratePdf inside
 * a loading form. GeneratePdf builds a per-project path, refreshes Word content when the project
 * is flagged, and calls GenerateProjectPdf. That method asks IPdfOperate for the file, enforces a
 * size cap with one optional forced retry, and on success records PdfPath, enables the next step
 * in GenerateTenderFileViewModel and sets _isPdfGenerated. OnExportCompleted then reads that flag
 * to swap the export button for the view and save buttons, while ViewPdf and SavePdf act on
 * PdfPath and Init restores the starting state.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 预览模式
    /// </summary>
    public class ExportPDFViewModel : BaseViewModel, ITabItem
    {
        #region Add Also
        /// <summary>
        /// PDF generation service; GenerateProjectPdf hands it the project, the Word templates and
        /// the output path.
        /// </summary>
        private readonly IPdfOperate _pdfOperate;

        /// <summary>
        /// Starts with the save and view buttons collapsed and the caption "预览" (preview);
        /// ExportPDFVisible is not set, so it keeps the enum default Visibility.Visible (value 0),
        /// which matches what Init sets.
        /// </summary>
        public ExportPDFViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService, IPdfOperate pdfOperate)
            : base(windowManager, messageBoxService)
        {
            _savePdfVisible = Visibility.Collapsed;
            _content = "预览";
            _viewPdfVisible = Visibility.Collapsed;
            _pdfOperate = pdfOperate;
        }

        private string _content;

        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                // Returning early on an equal value keeps the UI from receiving change
                // notifications for writes that alter nothing; the other properties here follow
                // the same pattern.
                if (string.Equals(_content, value))
                {
                    return;
                }
                _content = value;
                OnPropertyChanged(nameof(Content));
            }
        }

        private Visibility _viewPdfVisible;

        public Visibility ViewPDVisible
        {
            get
            {
                return _viewPdfVisible;
            }
            set
            {
                if (_viewPdfVisible == value)
                {
                    return;
                }
                _viewPdfVisible = value;
                OnPropertyChanged(nameof(ViewPDVisible));
            }
        }

        private Visibility _savePdfVisible;

        public Visibility SaveAsPDFVisible
        {
            get
            {
                return _savePdfVisible;
            }
            set
            {
                if (_savePdfVisible == value)
                {
                    return;
                }
                _savePdfVisible = value;
                OnPropertyChanged(nameof(SaveAsPDFVisible));
            }
        }

        private Visibility _ExportPDFVisible;

        public Visibility ExportPDFVisible
        {
            get
            {
                return _ExportPDFVisible;
            }
            set
            {
                if (_ExportPDFVisible == value)
                {
                    return;
                }
                _ExportPDFVisible = value;
                OnPropertyChanged(nameof(ExportPDFVisible));
            }
        }

        #endregion

        /// <summary>
        /// Becomes true only at the end of a successful GenerateProjectPdf; OnExportCompleted reads
        /// it, and GeneratePdf clears it first so that an earlier success does not carry over into
        /// a failed run.
        /// </summary>
        private bool _isPdfGenerated;

        /// <summary>
        /// Puts the tab back to its pre-export state: only the export button shown and the caption
        /// reset to "预览".
        /// </summary>
        public void Init()
        {
            ExportPDFVisible = Visibility.Visible;
            SaveAsPDFVisible = Visibility.Collapsed;
            ViewPDVisible = Visibility.Collapsed;
            Content = "预览";

        }

        /// <summary>
        /// Opens the generated file in a modal PDFPreviewViewModel with no title and its tool row
        /// shown, then clears _isPdfGenerated once the dialog returns.
        /// </summary>
        public void ViewPdf()
        {
            PDFPreviewViewModel pDFPreviewViewModel = GetNewVM<PDFPreviewViewModel>(true);
            pDFPreviewViewModel.SetPdfPath("", PdfPath, true);
            WindowManager.ShowDialog(pDFPreviewViewModel);
            _isPdfGenerated = false;
        }

        /// <summary>
        /// GeneratePdf is handed to the loading form as the work, and OnExportCompleted as the
        /// callback that receives its RunWorkerCompletedEventArgs.
        /// </summary>
        public void ExportPDF()
        {
            CustomDelegate.DelegateNonParmAndNonReturn doWork = new CustomDelegate.DelegateNonParmAndNonReturn(this.GeneratePdf);
            base.MessageBoxService.ShowLoadingForm(doWork, "正在生成PDF文件...", new CustomDelegate.DelegateNonParmAndNonReturnComplete(this.OnExportCompleted));
        }

        private void OnExportCompleted(object si, RunWorkerCompletedEventArgs rce)
        {
            // Leaves the buttons as they are when generation threw, produced no file, or stopped
            // at the size limit.
            if (!_isPdfGenerated)
            {
                return;
            }
            ExportPDFVisible = Visibility.Collapsed;
            SaveAsPDFVisible = Visibility.Visible;
            ViewPDVisible = Visibility.Visible;

            Content = "生成文件为：";

        }
        private void GeneratePdf()
        {
            try
            {
                _isPdfGenerated = false;
                // The path is fixed per project, e.g. ProjectID "P01" gives <app
                // base>\ScbTemp\P01.pdf, so repeated exports target the same file; CreateDirectory
                // does nothing if the folder already exists.
                string pdfFilePath = AppDomain.CurrentDomain.BaseDirectory + "ScbTemp\\" + CurrentProjectInfo.ProjectID + ".pdf";
                Directory.CreateDirectory(Path.GetDirectoryName(pdfFilePath));
                var view = GetVM<WordEditViewModel>(false);
                // When the project is flagged, Word content is updated before conversion so the
                // templates passed on come after that update.
                if (CurrentProjectInfo.IsNeedUpdateWord)
                {
                    GetVM<WordEditViewModel>(false).UpdateAllWord();
                }
                GenerateProjectPdf(view, pdfFilePath);
            }
            catch (Exception ex)
            {
                // The log gets the full exception text, while the user sees the inner exception's
                // message when there is one and the outer message otherwise.
                LogHelper.WriteLog("生成PDF文件错误：" + ex?.ToString());

                MessageBoxService.Error("生成PDF文件错误：" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message));
                _isPdfGenerated = false;

            }
        }

        private void GenerateProjectPdf(WordEditViewModel view, string pdfFilePath, bool forceConvert = false)
        {
            // forceConvert is passed through to the service too; it is true only on the second
            // pass, after the user chose to ignore the size limit.
            _pdfOperate.GenerateProjectToPdf(CurrentProjectInfo, view.WordTemplateList, pdfFilePath, forceConvert, BaseEnv.IsGenPDFFooter, BaseEnv.IsKeepFieldColor);

            if (File.Exists(pdfFilePath))
            {
                // 文件大小限制
                if (CurrentProjectInfo.TemplateFileType > 0)
                {
                    // Reached only for template types above 0. The listed types are capped at 50
                    // MB and all others at 195 MB, compared in bytes: 50 * 1024 * 1024 =
                    // 52,428,800 and 195 * 1024 * 1024 = 204,472,320. convertSize is long, so the
                    // product is computed in long.
                    var pdfInfo = new FileInfo(pdfFilePath);
                    long convertSize = ((CurrentProjectInfo.TemplateFileType == TemplateFileType.GPSBzZb)
                        || (CurrentProjectInfo.TemplateFileType == TemplateFileType.SBITB_Bd_Ss)
                        || (CurrentProjectInfo.TemplateFileType == TemplateFileType.ScbTest)
                        || (CurrentProjectInfo.TemplateFileType == TemplateFileType.ScbQjTest)
                        || (CurrentProjectInfo.TemplateFileType == TemplateFileType.ScbQjTestRebuild)
                        || (CurrentProjectInfo.TemplateFileType == TemplateFileType.GD_ProcureEquip)
                        || (CurrentProjectInfo.TemplateFileType == TemplateFileType.TestGD_ProcureEquip)
                        || (CurrentProjectInfo.TemplateFileType == TemplateFileType.GD_ProcureService)) ? 50 : 195;
                    if (pdfInfo.Length > convertSize * 1024 * 1024)
                    {
                        // First pass: accepting regenerates the PDF with forceConvert set and
                        // re-runs these checks, while declining resets the caption and disables
                        // the next step.
                        if (!forceConvert)
                        {
                            if (MessageBoxService.YesNoEx("生成的pdf文件大小超过" + convertSize + "M，是否忽略文件的检查空间，继续操作？") == MsgBoxResult.Yes)
                            {
                                GenerateProjectPdf(view, pdfFilePath, true);
                            }
                            else
                            {
                                Content = "预览";
                                GetVM<GenerateTenderFileViewModel>(false).NextButtonEnabled = false;
                                _isPdfGenerated = false;
                            }
                        }
                        else
                        {
                            // Still over the cap on the forced pass: the file is rejected without
                            // another prompt, so the recursion goes at most one level deep.
                            MessageBoxService.Warning("生成的pdf文件大小超过" + convertSize + "M，请精简Excel附件数据行数后重试！");
                            Content = "预览";
                            GetVM<GenerateTenderFileViewModel>(false).NextButtonEnabled = false;
                            _isPdfGenerated = false;
                        }
                        // Skips the success steps below; if the forced recursive call came in
                        // under the cap, it has already run them itself.
                        return;
                    }
                }
                // Success: unlocks the next step in GenerateTenderFileViewModel, records the path
                // with the tool row shown, and sets the flag that OnExportCompleted checks.
                GetVM<GenerateTenderFileViewModel>(false).NextButtonEnabled = true;
                SetPdfPath(pdfFilePath, true);
                _isPdfGenerated = true;

            }
            else
            {
                // No file was produced, so nothing is enabled and OnExportCompleted leaves the
                // buttons unchanged.
                _isPdfGenerated = false;
            }
        }

        /// <summary>
        /// PdfPath changes only when the file exists, so a missing path keeps the earlier value;
        /// the tool row is 40 high when buttons are shown and 0 otherwise.
        /// </summary>
        public void SetPdfPath(string pdfFilePath, bool isShowButton)
        {
            if (File.Exists(pdfFilePath))
            {
                PdfPath = pdfFilePath;
            }
            ToolsRowHeight = isShowButton ? 40 : 0;
        }

        private string _pdfPath;

        public string PdfPath
        {
            get
            {
                return _pdfPath;
            }
            set
            {
                if (string.Equals(_pdfPath, value))
                {
                    return;
                }
                _pdfPath = value;
                OnPropertyChanged(nameof(PdfPath));
            }
        }

        private int _toolsRowHeight;

        public int ToolsRowHeight
        {
            get
            {
                return _toolsRowHeight;
            }
            set
            {
                if (_toolsRowHeight == value)
                {
                    return;
                }
                _toolsRowHeight = value;
                OnPropertyChanged(nameof(ToolsRowHeight));
            }
        }

        private Visibility _tabHeaderVisibility;

        public Visibility TabHeaderVisibility
        {
            get
            {
                return _tabHeaderVisibility;
            }
            set
            {
                if (_tabHeaderVisibility == value)
                {
                    return;
                }
                _tabHeaderVisibility = value;
                OnPropertyChanged(nameof(TabHeaderVisibility));
            }
        }

        private string _tabId;

        public string TabId
        {
            get
            {
                return _tabId;
            }
            set
            {
                if (string.Equals(_tabId, value))
                {
                    return;
                }
                _tabId = value;
                OnPropertyChanged(nameof(TabId));
            }
        }

        #region 抄的旧代码

        /// <summary>
        /// Copies the generated PDF to the location picked in the save dialog, replacing any file
        /// already there, then offers to open its folder; nothing is copied if the dialog returns
        /// false.
        /// </summary>
        public void SavePdf()
        {
            string fileName = string.Empty;
            if (MessageBoxService.ShowSaveFileDialog("导出PDF", ref fileName))
            {
                File.Copy(PdfPath, fileName, true);

                if (MessageBoxService.YesNo("导出PDF成功。是否现在打开文件夹？"))
                {
                    // Starting the folder path hands it to the shell to open.
                    Process.Start(Path.GetDirectoryName(fileName));
                }
            }
        }

        #endregion
    }
}
