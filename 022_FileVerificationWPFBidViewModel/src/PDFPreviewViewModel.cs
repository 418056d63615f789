/*
 * Drives a PDF preview window. A caller passes either one file path or a list of template entries
 * to one of the two SetPdfPath overloads. Each overload sets the title, toolbar height,
 * file-column width and bookmark visibility, then picks the document to show. PdfPath is the value
 * the view loads from, and it changes only when the chosen file exists on disk. With a list, the
 * first entry is selected and FileSelectedItemChanged copies its DocumentUrl into PdfPath. SavePdf
 * copies whatever PdfPath currently names to a place picked in a save dialog.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.IO;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class PDFPreviewViewModel : BaseViewModel
    {
        public PDFPreviewViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            // The list is created here so that both SetPdfPath overloads can call ResetList
            // without a null check.
            FileList = new ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            // The toolbar is shown at 40 until a SetPdfPath call passes isShowButton as false.
            ToolsRowHeight = 40;
        }

        private ThreadSafeObservableCollection<WordTemplateConfigInfo> _FileList;

        public ThreadSafeObservableCollection<WordTemplateConfigInfo> FileList
        {
            get { return _FileList; }
            set
            {
                if (Object.Equals(_FileList, value))
                    return;
                _FileList = value;
                OnPropertyChanged(() => FileList);
            }
        }

        /// <summary>
        /// Single-file mode: the file list is emptied and the file column collapses to width 0. If
        /// pdfFilePath does not exist, PdfPath keeps its previous value, so the earlier document
        /// can stay on screen.
        /// </summary>
        public void SetPdfPath(string title, string pdfFilePath, bool isShowButton = false,bool isHideBookMark = false)
        {
            Title = title;
            ToolsRowHeight = isShowButton ? 40 : 0;
            FileColWidth = 0;
            IsHideBookMark = isHideBookMark;
            // Emptying the list keeps entries from an earlier multi-file call from showing next to
            // this single file.
            FileList.ResetList(new List<WordTemplateConfigInfo>());
            if (System.IO.File.Exists(pdfFilePath))
            {
                PdfPath = pdfFilePath;
            }
        }

        /// <summary>
        /// Multi-file mode. With 3 entries, bookmarks are hidden whatever isHideBookMark says, the
        /// first entry is selected and loaded, and the file column is 200 wide. With 1 entry,
        /// bookmarks follow the argument and the column is 0. FileList[0] is read directly, so
        /// fileList needs at least one entry.
        /// </summary>
        public void SetPdfPath(string title, List<WordTemplateConfigInfo> fileList, bool isShowButton, bool isHideBookMark = false)
        {
            Title = title;
            ToolsRowHeight = isShowButton ? 40 : 0;
            IsHideBookMark = isHideBookMark;
            if (fileList.Count > 1)
            {
                IsHideBookMark = true;
            }
            
            FileList.ResetList(fileList);
            // Setting FileSelectedItem does not load a file by itself, so the next line calls
            // FileSelectedItemChanged explicitly.
            FileSelectedItem = FileList[0];
            FileSelectedItemChanged(FileSelectedItem);
            FileColWidth = fileList.Count == 1 ? 0 : 200;
        }

        private WordTemplateConfigInfo _FileSelectedItem;

        public WordTemplateConfigInfo FileSelectedItem
        {
            get { return _FileSelectedItem; }
            set
            {
                if (Equals(_FileSelectedItem, value))
                    return;
                _FileSelectedItem = value;
                OnPropertyChanged(() => FileSelectedItem);
            }
        }

        /// <summary>
        /// A null selection or a DocumentUrl that does not exist leaves PdfPath unchanged, so the
        /// previously shown document remains.
        /// </summary>
        public void FileSelectedItemChanged(WordTemplateConfigInfo selectedItem)
        {
            if (selectedItem != null && System.IO.File.Exists(selectedItem.DocumentUrl))
            {
                PdfPath = selectedItem.DocumentUrl;
            }
        }
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                if (String.Equals(_Title, value, StringComparison.Ordinal))
                    return;
                _Title = value;
                OnPropertyChanged(() => Title);
            }
        }
        private string _PdfPath;

        public string PdfPath
        {
            get { return _PdfPath; }
            set
            {
                if (String.Equals(_PdfPath, value, StringComparison.Ordinal))
                    return;
                _PdfPath = value;
                OnPropertyChanged(() => PdfPath);
            }
        }

        /// <summary>
        /// Starts at 40, the same value the constructor sets, so the toolbar is visible by default.
        /// </summary>
        private int _ToolsRowHeight = 40;

        /// <summary>
        /// 工具栏高度，当为0时不显示
        /// </summary>
        public int ToolsRowHeight
        {
            get { return _ToolsRowHeight; }
            set
            {
                if (_ToolsRowHeight == value)
                    return;
                _ToolsRowHeight = value;
                OnPropertyChanged(() => ToolsRowHeight);
            }
        }

        private int _FileColWidth = 0;

        public int FileColWidth
        {
            get { return _FileColWidth; }
            set
            {
                if (_FileColWidth == value)
                    return;
                _FileColWidth = value;
                OnPropertyChanged(() => FileColWidth);
            }
        }


        private bool _IsHideBookMark;

        public bool IsHideBookMark
        {
            get { return _IsHideBookMark; }
            set
            {
                if (_IsHideBookMark == value)
                    return;
                _IsHideBookMark = value;
                OnPropertyChanged(() => IsHideBookMark);
            }
        }

        /// <summary>
        /// The extension comes from PdfPath and falls back to ".pdf" when there is none. For
        /// "C:\x\a.docx" the filter becomes 文件(*.docx)|*.docx. The default name is Title, then the
        /// selected item's Name, then an empty string.
        /// </summary>
        public void SavePdf()
        {
            var extension = Path.GetExtension(PdfPath);
            if (string.IsNullOrEmpty(extension))
            {
                extension = ".pdf";
            }
            var filter = String.Format("文件(*{0})|*{0}", extension);
            var defaultName = !string.IsNullOrEmpty(Title) ? Title : this.FileSelectedItem != null ? this.FileSelectedItem.Name : "";
            string saveFilePath = defaultName;
            // The default name and filter go in as one joined string. The path the dialog writes
            // back through ref is used as the copy target.
            var result = MessageBoxService.ShowSaveFileDialog(defaultName + filter, ref saveFilePath, "");
            if (result)
            {
                // This copies the file already on disk, overwriting any file at the target, rather
                // than producing a new document.
                File.Copy(PdfPath, saveFilePath, true);
                if (MessageBoxService.YesNo("是否打开文件夹?"))
                {
                    // This opens the folder that holds the saved copy, not the copy itself.
                    System.Diagnostics.Process.Start(Path.GetDirectoryName(saveFilePath));
                }
            }
        }
    }
}
