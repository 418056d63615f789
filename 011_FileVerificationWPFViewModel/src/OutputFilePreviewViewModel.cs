/*
 * Opens preview attachments chosen by index and picks a viewer from the file extension. Init
 * records the bidder file path and passes it to the base class, which supplies AttachList.
 * ShowPreview looks an entry up there and sends PDFs to a PDFPreviewViewModel dialog, XML and
 * Excel files to a BillDataFilePreviewViewModel dialog, and Word files to the operating system.
 * The constructor also sets the notice button caption from a version flag.
 */
using Caliburn.Micro;
using FileVerification.Business.TorreTec;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 预览模式
    /// </summary>
    public class OutputFilePreviewViewModel : OutputFilePreviewBaseViewModel
    {
        private string _btnZbtzsText;

        public string BtnZbtzsText
        {
            get
            {
                return _btnZbtzsText;
            }
            set
            {
                if (string.Equals(_btnZbtzsText, value))
                {
                    return;
                }
                _btnZbtzsText = value;
                OnPropertyChanged(nameof(BtnZbtzsText));
            }
        }

        public OutputFilePreviewViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            _btnZbtzsText = "查看招标通知书";
            // The button caption depends on the TorreTecManager post version flag; the value set on
            // the line above is replaced here straight away.
            BtnZbtzsText = TorreTecManager.IsNewPostVersion ? "查看招标通知书" : "查看企业报名确认书";
        }
        /// <summary>
        /// Kept from Init; ShowPreview works from AttachList instead.
        /// </summary>
        private string _bidderFilePath;

        /// <summary>
        /// Stores the bidder file path, then lets the base class run its own setup with it.
        /// </summary>
        public override void Init(string bidderFilePath)
        {
            _bidderFilePath = bidderFilePath;
            base.Init(bidderFilePath);
            var extension = Path.GetExtension(bidderFilePath).ToUpper();
        }

        public override void ShowPreview(string idx)
        {
            // The first attachment with a matching Idx is used, so later duplicates are never
            // shown; no match falls through to the warning at the end.
            var att = base.AttachList.FirstOrDefault(x => x.Idx == idx);
            if (att != null)
            {
                var FilePath = att.FullFilePath;
                if (FilePath != null && File.Exists(FilePath))
                {
                    // Extensions are matched on the upper-cased name, so "Report.Pdf" counts as
                    // .PDF. Each handled branch returns, and any other extension ends at the same
                    // "文件不存在" warning as a missing file.
                    if (att.FileName.ToUpper().EndsWith(".PDF"))
                    {
                        var view = GetVM<PDFPreviewViewModel>(false);
                        // An empty title and false for isShowButton open the preview without its
                        // tool row.
                        view.SetPdfPath("", FilePath, false);
                        WindowManager.ShowDialog(view);
                        return;
                    }
                    else if (att.FileName.ToUpper().EndsWith(".XML") || att.FileName.ToUpper().EndsWith(".XLSX") || att.FileName.ToUpper().EndsWith(".XLS"))
                    {
                        var view = GetVM<BillDataFilePreviewViewModel>(false);
                        view.Init(FilePath);
                        WindowManager.ShowDialog(view);
                        return;
                    }
                    else if (att.FileName.ToUpper().EndsWith(".DOC") || att.FileName.ToUpper().EndsWith(".DOCX"))
                    {
                        // Word files are handed to the operating system by path; a start failure
                        // is shown as an error instead of propagating.
                        var startInfo = new ProcessStartInfo();
                        startInfo.FileName = FilePath;
                        try
                        {
                            Process.Start(startInfo);
                        }
                        catch (Exception ex)
                        {
                            base.MessageBoxService.Error("打开编辑器出错。" + ex.Message);
                        }
                        return;
                    }
                }
            }
            base.MessageBoxService.Warning("文件不存在，请重试。");
        }


    }

}
