/*
 * Turns the current project's Word templates into PDF and then lets the user preview the result,
 * save it, or view the JSB content. ExportPDF runs the export inside a loading form. It makes one
 * PDF through ExportPDFTask, or, when at least two templates are marked for split build, one PDF
 * per volume in a temporary folder. Each produced file is appended to PdfPaths, which ViewPdf and
 * SavePdf read afterwards. _PdfExportSuccess is set by the export work and read by the loading
 * form's completion callback, which swaps the buttons only on success. Init resets paths, flag and
 * button state between exports, because ExportPDF appends to PdfPaths without clearing it.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Also carries the tab header visibility, column width and id required by ITabItem.
    /// </summary>
    public class ExportPDFViewModel : BaseViewModel, ITabItem
    {
        /// <summary>
        /// Injected PDF generator; every export path calls GenerateProjectToPdf on it and then
        /// checks for the output file on disk rather than using a return value.
        /// </summary>
        private IPdfOperate _pdfOperate;

        /// <summary>
        /// Written inside the export delegate and read in the completion callback of
        /// ShowLoadingForm. It decides whether the post-export buttons appear.
        /// </summary>
        private bool _PdfExportSuccess;

        public ExportPDFViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService, IPdfOperate pdfOperate)
            : base(windowManager, messageBoxService)
        {
            // Start in the "preparing" state with the preview, save and JSB buttons hidden, so
            // only the export button is usable before anything has been generated.
            _Content = LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.msq_PreparingToExportPDF);
            ViewPDVisible = Visibility.Collapsed;
            SaveAsPDFVisible = Visibility.Collapsed;
            _PDFIsCompress = false;

            ViewPDVisible = Visibility.Collapsed;
            SaveAsPDFVisible = Visibility.Collapsed;
            JsbContentVisible = Visibility.Collapsed;

            PdfPaths = new List<string>();

            _pdfOperate = pdfOperate;
        }

        /// <summary>
        /// Status text. Failure paths reset it to the "preparing" message, and the completion
        /// callback sets the success message.
        /// </summary>
        private string _Content;
        /// <summary>
        /// 生成pdf所处的进度
        /// </summary>
        public string Content
        {
            get { return _Content; }
            set
            {
                if (string.Equals(_Content, value))
                    return;
                _Content = value;
                OnPropertyChanged(() => Content);
            }
        }

        private Visibility _ViewPDVisible;
        public Visibility ViewPDVisible
        {
            get { return _ViewPDVisible; }
            set
            {
                if (_ViewPDVisible == value)
                    return;
                _ViewPDVisible = value;
                OnPropertyChanged(() => ViewPDVisible);
            }
        }

        private Visibility _SaveAsPDFVisible;
        public Visibility SaveAsPDFVisible
        {
            get { return _SaveAsPDFVisible; }
            set
            {
                if (_SaveAsPDFVisible == value)
                    return;
                _SaveAsPDFVisible = value;
                OnPropertyChanged(() => SaveAsPDFVisible);
            }
        }

        /// <summary>
        /// Not assigned in the constructor, so it keeps the default Visibility value, Visible,
        /// until Init or a successful export changes it.
        /// </summary>
        private Visibility _ExportPDFVisible;

        /// <summary>
        /// 导出PDF按钮可见性
        /// </summary>
        public Visibility ExportPDFVisible
        {
            get { return _ExportPDFVisible; }
            set
            {
                if (_ExportPDFVisible == value)
                    return;
                _ExportPDFVisible = value;
                OnPropertyChanged(() => ExportPDFVisible);
            }
        }

        private Visibility _JsbContentVisible;

        /// <summary>
        /// JSB内容查看按钮显示与否
        /// </summary>
        public Visibility JsbContentVisible
        {
            get { return _JsbContentVisible; }
            set
            {
                if (_JsbContentVisible == value)
                    return;
                _JsbContentVisible = value;
                OnPropertyChanged(() => JsbContentVisible);
            }
        }



        private bool _PDFIsCompress;
        /// <summary>
        /// 是否压缩PDF
        /// </summary>
        public bool PDFIsCompress
        {
            get { return _PDFIsCompress; }
            set
            {
                if (_PDFIsCompress == value)
                    return;
                _PDFIsCompress = value;
                OnPropertyChanged(() => PDFIsCompress);
            }
        }

        /// <summary>
        /// Restores the pre-export state: export button shown, other buttons hidden, compression
        /// off, paths emptied and success flag cleared.
        /// </summary>
        public void Init()
        {
            ExportPDFVisible = Visibility.Visible;
            SaveAsPDFVisible = Visibility.Collapsed;
            JsbContentVisible = Visibility.Collapsed;

            ViewPDVisible = Visibility.Collapsed;

            PDFIsCompress = false;
            // Clearing mutates the existing list, so no PropertyChanged is raised for PdfPaths.
            PdfPaths.Clear();

            Content = LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.msq_PreparingToExportPDF);

            _PdfExportSuccess = false;
        }
        /// <summary>
        /// Opens a preview dialog for whatever ExportPDF produced.
        /// </summary>
        public void ViewPdf()
        {
            var vm = GetNewVM<PDFPreviewViewModel>(true);
            // A single PDF is passed directly; several volumes are wrapped as entries the preview
            // can list.
            if (PdfPaths.Count == 1)
                vm.SetPdfPath("", PdfPaths[0], true);
            else
            {
                // Entries get a 1-based Idx in PdfPaths order and use the file name without
                // extension as Name, e.g. ".../tmp/42/Part A.pdf" becomes Idx 1, Name "Part A".
                var paths = new List<WordTemplateConfigInfo>();
                int idx = 1;
                foreach (var path in PdfPaths)
                    paths.Add(new WordTemplateConfigInfo { Idx = idx++, Name = Path.GetFileNameWithoutExtension(path), DocumentUrl = path });
                vm.SetPdfPath("", paths, true);
            }
            base.WindowManager.ShowDialog(vm, null);
        }


        private List<string> _pdfPaths;
        /// <summary>
        /// 生成的pdfPath 此处用列表 是因为 分册后时 docx生成的PDF是多个
        /// </summary>
        public List<string> PdfPaths
        {
            get { return _pdfPaths; }
            set
            {
                // object.Equals on lists compares references, so only assigning a different list
                // raises the notification; Add and Clear on the current list do not.
                if (object.Equals(_pdfPaths, value))
                    return;
                _pdfPaths = value;
                OnPropertyChanged(() => PdfPaths);
            }
        }



        /// <summary>
        /// 导出PDF
        /// </summary>
        public void ExportPDF()
        {
            // The export work, handed to the loading form; the completion callback below acts on
            // the flag this sets.
            var del = new FileVerification.Common.Entities.CustomDelegate.DelegateNonParmAndNonReturn(() =>
                        {
                            try
                            {
                                _PdfExportSuccess = false;
                                var vmWordEdit = GetVM<WordEditViewModel>();
                                // Brings the Word documents up to date before they are converted
                                // when the project reports they need it.
                                if (CurrentProjectInfo.IsNeedUpdateWord)
                                {
                                    GetVM<WordEditViewModel>().UpdateAllWord(true);
                                }

                                // Templates marked IsSplitBuild are volume roots. With zero or one
                                // of them the whole template list goes into a single PDF.
                                var wordConfigs = vmWordEdit.WordTemplateList.Where(x => x.IsSplitBuild).ToList();
                                if (wordConfigs.Count < 2)//没有分册 
                                {
                                    ExportPDFTask(vmWordEdit, PDFIsCompress);
                                }
                                else
                                {
                                    // Per-project scratch folder under the application directory.
                                    // It is deleted with its contents and recreated, so PDFs from
                                    // an earlier split export are removed first.
                                    var tmpPath = AppDomain.CurrentDomain.BaseDirectory + "tmp/" + CurrentProjectInfo.ProjectID + "/";
                                    if (Directory.Exists(tmpPath))
                                    {
                                        Directory.Delete(tmpPath, true);
                                    }
                                    Directory.CreateDirectory(tmpPath);
                                    foreach (var wordInfo in wordConfigs)
                                    {
                                        // Each volume's list starts with the root template, and
                                        // FindChilds adds its descendants from the full template
                                        // list, so only that subtree goes into the volume's PDF.
                                        var word_childs = new List<WordTemplateConfigInfo> { wordInfo };
                                        wordInfo.FindChilds(vmWordEdit.WordTemplateList, ref word_childs);
                                        var filePath = tmpPath + wordInfo.Name + ".pdf";
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }

                                        // Volumes are generated one after another. A missing
                                        // output resets the success flag, and a later volume that
                                        // succeeds keeps it false, so the final flag is true only
                                        // when every volume was generated.
                                        _pdfOperate.GenerateProjectToPdf(CurrentProjectInfo, word_childs, filePath,
                                                                         PDFIsCompress, BaseEnv.IsGenPDFFooter, false);
                                        if (File.Exists(filePath))
                                        {
                                            // The "next" step is enabled as soon as any volume
                                            // file exists, even if a later volume then fails.
                                            GetVM<GenerateBidderFileViewModel>().NextButtonEnabled = true;
                                            PdfPaths.Add(filePath);
                                            _PdfExportSuccess = wordInfo == wordConfigs[0] || _PdfExportSuccess;
                                        }
                                        else
                                        {
                                            Content = LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.msq_PreparingToExportPDF);
                                            _PdfExportSuccess = false;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // The full exception goes to the log; the user sees the inner
                                // exception message when there is one, otherwise the exception's
                                // own message.
                                LogHelper.WriteLog("ExportPDFViewModel--ExportPDF|导出PDF出错|" + ex.ToString());
                                MessageBoxService.Error("ExportPDFViewModel--ExportPDF|导出PDF出错|" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message));
                                _PdfExportSuccess = false;
                            }
                        });

            // The callback runs after the delegate. It shows save and preview and hides export
            // only when _PdfExportSuccess is true. On failure the buttons stay as they were.
            MessageBoxService.ShowLoadingForm(del,
                LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.msq_ExportingPDF),
                (s, argus) =>
                {
                    if (_PdfExportSuccess)
                    {
                        ExportPDFVisible = Visibility.Collapsed;
                        SaveAsPDFVisible = Visibility.Visible;
                        ViewPDVisible = Visibility.Visible;
                        // The JSB content button is offered only for normal edit projects whose
                        // template type is Y1_Word, Y3_Word or Y4_Word.
                        if (CurrentProjectInfo.IsNormalEditType && (CurrentProjectInfo.TemplateFileType == TemplateFileType.Y1_Word ||
                            CurrentProjectInfo.TemplateFileType == TemplateFileType.Y3_Word
                            || CurrentProjectInfo.TemplateFileType == TemplateFileType.Y4_Word))
                            JsbContentVisible = Visibility.Visible;
                        Content = LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.msq_ExportPDFSuccessful);
                    }
                });
        }

        /// <summary>
        /// Single-file export to a fixed path under the project folder. It may ask to redo the
        /// export with compression when the result is too large.
        /// </summary>
        private void ExportPDFTask(WordEditViewModel vm, bool isCompress)
        {
            // CreateDirectory makes any missing folders and does nothing if they already exist;
            // the old PDF is deleted so the existence check afterwards reflects only this run.
            string file = AppDomain.CurrentDomain.BaseDirectory + @"project\" + CurrentProjectInfo.ProjectID + @"\ExportPdfClient\bidInvitationDocuments.pdf";
            Directory.CreateDirectory(Path.GetDirectoryName(file));

            if (File.Exists(file))
            {
                File.Delete(file);
            }

            _pdfOperate.GenerateProjectToPdf(CurrentProjectInfo, vm.WordTemplateList, file,
                                             isCompress, BaseEnv.IsGenPDFFooter, false);
            if (File.Exists(file))
            {
                // The size check, dialogs and state updates run through the application
                // dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The size limit applies only when TemplateFileType is greater than zero;
                    // otherwise the file is accepted at any size.
                    if (CurrentProjectInfo.TemplateFileType > 0)
                    {
                        FileInfo fi = new FileInfo(file);
                        var tfType = CurrentProjectInfo.TemplateFileType;
                        // Limit in megabytes: 50 for the listed template types, 195 for all
                        // others.
                        var maxSize = tfType == TemplateFileType.Y1_Word || tfType == TemplateFileType.Y2 || tfType == TemplateFileType.Y3_Word || tfType == TemplateFileType.Y4 || tfType == TemplateFileType.Y4_Word || tfType == TemplateFileType.YD_Word || tfType == TemplateFileType.Y3_1 || tfType == TemplateFileType.Y1JX_Word ? 50 : 195;
                        // Compared in bytes, e.g. 50 * 1024 * 1024 = 52,428,800. A 60 MB
                        // uncompressed file exceeds this and triggers the prompt. An already
                        // compressed file is accepted at any size.
                        if (fi.Length > maxSize * 1024 * 1024 && isCompress == false)
                        {
                            var tip = string.Format(LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.ExportPDFViewModel_tip_file_size_than_0_mb_ask_to_compress), maxSize);
                            if (MessageBoxService.YesNoEx(tip) == MsgBoxResult.Yes)
                            {
                                // Regenerates the same file with compression. That call adds the
                                // path and sets the flag on its own, and the return below stops
                                // this call from adding the path a second time.
                                ExportPDFTask(vm, true);
                            }
                            else
                            {
                                Content = LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.msq_PreparingToExportPDF);
                                _PdfExportSuccess = false;
                            }
                            return;
                        }
                    }

                    // Reached only when the file is within the limit, compressed, or the project
                    // type is not checked.
                    PdfPaths.Add(file);
                    _PdfExportSuccess = true;
                    GetVM<GenerateBidderFileViewModel>().NextButtonEnabled = true;
                });
            }
            else
            {
                Content = LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.msq_PreparingToExportPDF);
                _PdfExportSuccess = false;
            }
        }

        /// <summary>
        /// Copies only the first generated PDF to the chosen location, overwriting an existing file
        /// there, and can open the containing folder afterwards.
        /// </summary>
        public void SavePdf()
        {
            string path = string.Empty;
            if (MessageBoxService.ShowSaveFileDialog(LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.LaguageBidViewModelHelper_select_path_to_save), ref path, ""))
            {
                File.Copy(PdfPaths[0], path, true);
                if (MessageBoxService.YesNo(LanguageHelper.TranslateWPF(ResourceWPFBidViewModel.msg_SaveSuccessfulOpenFolder)))
                {
                    Process.Start(Path.GetDirectoryName(path));
                }
            }
        }

        /// <summary>
        /// 查看jsb文件内容
        /// </summary>
        public void ViewJsbContent()
        {
            // Init is called each time before the dialog is shown, at a fixed 1500 by 1000 size.
            var vm = GetVM<JsbContentPreviewViewModel>();
            vm.Init();
            EmptyWindowViewModel.ShowDialog(vm, 1500, 1000);
        }

        #region ITabItem--------------------------------


        /// <summary>
        /// Equality guards in these setters raise PropertyChanged only when a value actually
        /// changes.
        /// </summary>
        private Visibility _TabHeaderVisibility;
        public Visibility TabHeaderVisibility
        {
            get { return _TabHeaderVisibility; }
            set
            {
                if (value == _TabHeaderVisibility)
                    return;
                _TabHeaderVisibility = value;
                OnPropertyChanged(() => TabHeaderVisibility);
            }
        }
        private int _fileColWidth;
        public int FileColWidth
        {
            get { return _fileColWidth; }
            set
            {
                if (_fileColWidth == value)
                    return;
                _fileColWidth = value;
                OnPropertyChanged(() => FileColWidth);
            }
        }

        private string _TabId;
        public string TabId
        {
            get { return _TabId; }
            set
            {
                if (string.Equals(_TabId, value))
                    return;
                _TabId = value;
                OnPropertyChanged(() => TabId);
            }
        }
        #endregion
    }
}
