/*
 * View model for a preview window that shows one PDF file and lets the user save a copy of it.
 * SetPdfPath sets the title, toolbar height, bookmark visibility and save format, and SavePdf
 * later reads these to build the save dialog and pick the source file. Each property raises a
 * change notification only when its value actually changes.
 */
using System;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;
using System.Windows;

namespace FileVerification.WPF.ViewModel
{
    public class ZbtzsPreviewViewModel : BaseViewModel
    {
        private bool _isSaveAsExcel = false;
        private bool _isHideBookMark = true;
        private string _title;

        private string _pdfPath;

        private int _toolsRowHeight;

        public ZbtzsPreviewViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // The field already starts true, so this assignment raises no notification.
            IsHideBookMark = true;
        }

        public void SetPdfPath(string title, string pdfFilePath, bool isShowButton, bool isHideBookMark = false, bool isSaveAsExcel = false)
        {
            this.Title = title;
            // A height of 40 shows the toolbar row holding the save button, and 0 collapses it.
            this.ToolsRowHeight = isShowButton ? 40 : 0;
            this.IsHideBookMark = isHideBookMark;
            this._isSaveAsExcel = isSaveAsExcel;

            // If the file does not exist, PdfPath keeps whatever value it had before.
            if (System.IO.File.Exists(pdfFilePath))
            {
                this.PdfPath = pdfFilePath;
            }
        }

        public string Title
        {
            get { return _title; }
            set
            {
                // Ordinal comparison means that setting the same text again raises no
                // notification.
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        public string PdfPath
        {
            get { return _pdfPath; }
            set
            {
                if (string.Equals(_pdfPath, value, StringComparison.Ordinal))
                {
                    return;
                }
                _pdfPath = value;
                OnPropertyChanged("PdfPath");
            }
        }

        public int ToolsRowHeight
        {
            get { return _toolsRowHeight; }
            set
            {
                if (_toolsRowHeight == value)
                {
                    return;
                }

                _toolsRowHeight = value;
                OnPropertyChanged("ToolsRowHeight");
            }
        }

        public bool IsHideBookMark
        {
            get { return _isHideBookMark; }
            set
            {
                if (_isHideBookMark == value)
                {
                    return;
                }

                _isHideBookMark = value;
                OnPropertyChanged("IsHideBookMark");
            }
        }

        public void SavePdf()
        {
            // The dialog filter takes the form "description|pattern", with the title used as the
            // description.
            string strFileExtension = this.Title + "文件(*.pdf)|*.pdf";

            if (this._isSaveAsExcel)
            {
                strFileExtension = this.Title + "文件(*.xls)|*.xls";
            }

            // The name starts as the title, and passing it by ref lets the dialog return the
            // chosen path.
            string strName = Title;
            if (base.MessageBoxService.ShowSaveFileDialog(strFileExtension, ref strName, ""))
            {
                // The chosen extension (case-insensitive) selects a sibling of PdfPath to copy.
                // For example, with PdfPath "C:\a\r.pdf", a target "out.xls" copies "C:\a\r.xls".
                if (strName.ToLower().EndsWith(".doc"))
                {
                    Common.FileHelper.FileCopy(System.IO.Path.ChangeExtension(this.PdfPath, ".doc"), strName);
                }
                else if (strName.ToLower().EndsWith(".xls"))
                {
                    Common.FileHelper.FileCopy(System.IO.Path.ChangeExtension(this.PdfPath, ".xls"), strName);
                }
                else
                {
                    Common.FileHelper.FileCopy(this.PdfPath, strName);
                }

                if (base.MessageBoxService.YesNo(Resources.SystemTips.MessageOpenFolder))
                {
                    // Starting a process on a directory path opens that folder in the shell.
                    System.Diagnostics.Process.Start(System.IO.Path.GetDirectoryName(strName));
                }
            }
        }
    }
}
