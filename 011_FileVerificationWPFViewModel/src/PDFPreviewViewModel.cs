/*
 * Backs a modal PDF viewer and its save action. A caller, such as the export tab or the attachment
 * preview, sets it up through SetPdfPath. That call fills the bound Title, PdfPath, ToolsRowHeight
 * and IsHideBookMark before the dialog is shown. SavePdf later copies whatever PdfPath holds to a
 * location the user picks.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Diagnostics;
using System.IO;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 预览模式
    /// </summary>
    public class PDFPreviewViewModel : BaseViewModel
    {
        #region Add Also

        /// <summary>
        /// Bookmarks start hidden. SetPdfPath sets IsHideBookMark from its own argument, which
        /// defaults to false, so any call that omits it shows them.
        /// </summary>
        public PDFPreviewViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            IsHideBookMark = true;
        }

        /// <summary>
        /// Title, tool row height (40 or 0) and bookmark state are always updated; PdfPath changes
        /// only when the file exists, so a missing file leaves the previous path in place.
        /// </summary>
        public void SetPdfPath(string title, string pdfFilePath, bool isShowButton = true, bool isHideBookMark = false)
        {
            Title = title;
            ToolsRowHeight = isShowButton ? 40 : 0;
            IsHideBookMark = isHideBookMark;
            if (File.Exists(pdfFilePath))
            {
                PdfPath = pdfFilePath;
            }
        }

        private string _title;

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (string.Equals(_title, value))
                {
                    return;
                }
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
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

        private bool _isHideBookMark;

        public bool IsHideBookMark
        {
            get
            {
                return _isHideBookMark;
            }
            set
            {
                if (_isHideBookMark == value)
                {
                    return;
                }
                _isHideBookMark = value;
                OnPropertyChanged(nameof(IsHideBookMark));
            }
        }

        #endregion

        #region 抄的旧代码

        public void SavePdf()
        {
            // The filter uses the current file's extension and falls back to .pdf when PdfPath has
            // none or is null; e.g. "a.pdf" yields "标书格式(*.pdf)|*.pdf".
            var ext = Path.GetExtension(PdfPath);
            if (string.IsNullOrEmpty(ext))
            {
                ext = ".pdf";
            }
            var fileTypes = string.Format("标书格式(*{0})|*{0}", ext);
            // The dialog proposes the title as the file name and is passed Title followed directly
            // by the filter string.
            string fileName = Title;
            if (MessageBoxService.ShowSaveFileDialog(Title +fileTypes, ref fileName))
            {
                FileHelper.FileCopy(PdfPath, fileName);

                // Offered only after the copy; starting the chosen file's folder path opens that
                // folder.
                if (MessageBoxService.YesNo("导出成功。是否现在打开文件夹？"))
                {
                    Process.Start(Path.GetDirectoryName(fileName));
                }
            }
        }

        #endregion
    }
}
