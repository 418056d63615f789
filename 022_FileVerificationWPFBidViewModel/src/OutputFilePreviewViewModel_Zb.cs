/*
 * Produces the bid result output for the current project and lets the user preview its attachments
 * or save a copy of the main notice file. Init must run first: it picks a template-specific Handle
 * method from the project's template type, records the generated PDF as MainPdfPath, and stores
 * the notice file path that SaveZbFile later copies. ShowPreview works on AttachList, which this
 * class clears in Init and otherwise reads only by Idx. It opens a viewer for the attachment based
 * on its file extension. Errors and choices go through the inherited MessageBoxService, and
 * dialogs through the WindowManager.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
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
    public class OutputFilePreviewViewModel_Zb : OutputFilePreviewBaseViewModel
    {
        private Visibility _saveZbFileVisible;

        /// <summary>
        /// Bound visibility of the save action; the setter returns early on an unchanged value, so
        /// bindings are notified only on a real change.
        /// </summary>
        public Visibility SaveZbFileVisible
        {
            get { return _saveZbFileVisible; }
            set
            {
                if (_saveZbFileVisible == value) return;
                _saveZbFileVisible = value;
                OnPropertyChanged("SaveZbFileVisible");
            }
        }
        public OutputFilePreviewViewModel_Zb(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { }



        /// <summary>
        /// Set by Init to the first file in the project's 投标文件 folder whose name contains 中标通知书, or
        /// null when none matches; SaveZbFile reads it, so Init has to run before it.
        /// </summary>
        private string _mainFilePath;
        public void SaveZbFile()
        {
            var exportfilepath = "";
            // This also covers the null left when Init found no match, because File.Exists returns
            // false for null, so the user is asked to generate the file first.
            if (!File.Exists(_mainFilePath))
            {
                this.MessageBoxService.Error("原文件不存在，请先生成文件");
                return;
            }
            var extension = Path.GetExtension(_mainFilePath);
            // The filter offers only the source file's own extension, e.g. a source named a.pdf
            // gives the filter string "a(*.pdf)|*.pdf".
            var r = this.MessageBoxService.ShowSaveFileDialog(Path.GetFileNameWithoutExtension(_mainFilePath) + "(*" + extension + ")|*" + extension, ref exportfilepath, "");
            // The dialog returns false when the user cancels, and nothing is copied then.
            if (r)
            {
                FileHelper.FileCopy(_mainFilePath, exportfilepath);
                var open = MessageBoxService.YesNo("是否打开文件目录？");
                if (open)
                {
                    // Opens the folder that holds the copy, not the copied file itself.
                    Process.Start(Path.GetDirectoryName(exportfilepath));
                }
            }
        }       

        
        public override void Init(string bidderFilePath)
        {
            // Clears the earlier result first, so when no output file appears MainPdfPath stays
            // empty instead of pointing at a previous project's PDF.
            MainPdfPath = "";
            AttachList.Clear();
            //获取输出文件存储路径
            string resultPdfFile = String.Empty;
            string resultPdfBasePath = CurrentProjectInfo.BaseDir + "\\投标文件\\";
            // Created up front so the Handle methods have a target folder and the GetFiles lookups
            // below do not throw on a missing directory.
            Directory.CreateDirectory(resultPdfBasePath);
            // Each template type selects one Handle method, which gets the output folder and
            // returns the expected PDF path; 中联 and 熊猫华通 share HandleBZB, and any type not listed
            // falls to HandleYCZB. Every branch then finds the main file the same way.
            switch (CurrentProjectInfo.TemplateFileType)
            {
                case TemplateFileType.因特固碧服务类中标通知书:
                case TemplateFileType.因特固碧货物类中标通知书:
                case TemplateFileType.固碧工程类中标通知书18:
                case TemplateFileType.因特固碧工程类中标通知书:
                case TemplateFileType.固碧技术服务类中标通知书:
                case TemplateFileType.因特固碧工程类中标通知书21:
                    resultPdfFile = HandleCZB(resultPdfBasePath);
                    // With several matching files, FirstOrDefault takes whichever GetFiles lists
                    // first, and that order is not guaranteed.
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                case TemplateFileType.中标通知书要价:
                case TemplateFileType.中标通知书二维码:
                case TemplateFileType.中标通知书泰和:
                case TemplateFileType.中标通知书泰和1:
                    resultPdfFile = HandleCZY(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                case TemplateFileType.sylevan中标通知书:
                    resultPdfFile = HandleFZB(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                case TemplateFileType.安徽文香中标通知书:
                    resultPdfFile = HandleAZB(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                case TemplateFileType.瀚泰中标通知书:
                    resultPdfFile = HandleUZB(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                case TemplateFileType.中联中标通知书:
                    resultPdfFile = HandleBZB(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                case TemplateFileType.熊猫华通中标通知书:
                    resultPdfFile = HandleBZB(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                case TemplateFileType.长沙市公共资源交易中心中标通知书:
                    resultPdfFile = HandleRZB(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                case TemplateFileType.齐鲁中标通知书一级:
                    resultPdfFile = HandleQZB(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                case TemplateFileType.齐鲁中标二级:
                    resultPdfFile = HandleQZY(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
                default:
                    resultPdfFile = HandleYCZB(resultPdfBasePath);
                    _mainFilePath = Directory.GetFiles(CurrentProjectInfo.BaseDir + "\\投标文件\\", "*中标通知书*").FirstOrDefault();
                    break;
            }
            // Only an existing file becomes the main preview; otherwise MainPdfPath keeps the
            // empty value set above.
            if (File.Exists(resultPdfFile))
            {
                //主要文件
                MainPdfPath = resultPdfFile;
            }
        }

        /// <summary>
        /// Finds the attachment whose Idx equals idx and opens a viewer chosen by its extension,
        /// compared in upper case so .pdf and .PDF match alike. A missing entry, a missing file or
        /// an unhandled extension does not return early, so each of these ends in the same warning
        /// at the bottom.
        /// </summary>
        public override void ShowPreview(string idx)
        {
            //找到对应附件
            var currentFile = AttachList.FirstOrDefault(x => x.Idx == idx);

            string tempPdfPath = "";
            if (currentFile != null)
            {
                tempPdfPath = currentFile.FullFilePath;
                //需要确认文件存在
                if (File.Exists(tempPdfPath))
                {
                    //确定是PDF文件
                    if (currentFile.FileName.ToUpper().EndsWith(".PDF"))
                    {
                        //显示PDF文件
                        var pdfView = this.GetVM<PDFPreviewViewModel>(false);
                        pdfView.SetPdfPath("", tempPdfPath, false, false);
                        this.WindowManager.ShowDialog(pdfView);
                        return;
                    }
                    else if (currentFile.FileName.ToUpper().EndsWith(".BJDTB") || currentFile.FileName.ToUpper().EndsWith(".GBDTB") || currentFile.FileName.ToUpper().EndsWith(".HBDTB"))
                    {
                        //清单数据文件
                        var tzView = this.GetVM<BillDataFilePreviewViewModel>(false);
                        tzView.Init(tempPdfPath);
                        // The bill data grid opens at a fixed 1200 by 700 size, passed through the
                        // Caliburn.Micro settings dictionary.
                        this.WindowManager.ShowDialog(tzView, settings: new Dictionary<string, object>() { { "Height", 700 }, { "Width", 1200 } });
                        return;
                    }
                    else if (currentFile.FileName.ToUpper().EndsWith(".RAR") || currentFile.FileName.ToUpper().EndsWith(".ZBF"))
                    {
                        //ZBF文件
                        ProcessStartInfo zbfStart = new ProcessStartInfo();
                        zbfStart.FileName = tempPdfPath;
                        try
                        {
                            Process.Start(zbfStart);
                        }
                        catch (Exception e)
                        {
                            this.MessageBoxService.Error("打开ZBF文件出现异常" + e.Message);
                        }
                        return;
                    }
                }
            }
            this.MessageBoxService.Warning("警告：目录中的相应文件不存在，请查看投标文件目录下是否存在相关文件！");
        }
    }
}
