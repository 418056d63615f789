/*
 * Manages the attachment rows of the current project: the user picks a local file for a row, the
 * file is copied into the project's attachment directory, and the row records its name and format.
 * Init takes FileInfoList from the project's attachment list, so the other methods need it to have
 * run first. After every add, fill or delete, the project is flagged as changed and bidder-file
 * generation is switched off. After a fill or delete, the attachment table in the Word editor is
 * also rebuilt. Rows are found by Idx, a 1-based position string.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj
{
    public class AttachmentFileUploadViewModel_Sj : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        public void Init()
        {
            this.FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;
            // Only one attachment type is offered, the same 修改记录 type that AddRow gives new rows.
            FileTypeList = new List<string> { FileVerification.Common.AttachmentType.修改记录.ToString() };
        }

        public override void ExecuteOpenFileDialog(string idx)
        {

            // An unknown Idx returns before anything is flagged as changed.
            var file = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (file == null)
            {
                return;
            }
            // An empty path means the dialog was cancelled: the copy is skipped, but the project
            // is still flagged as changed and generation is still disabled below.
            string filePath = MessageBoxService.ShowOpenFileDialog(file.FileType.ToString() + "文件|*.jpg;*.jpeg;*.bmp;*.rtf;*.png;*.pdf;*.mp4");
            if (!string.IsNullOrEmpty(filePath))
            {
                string attachmentDir = CurrentProjectInfo.AttachmentDir;
                // The trailing backslash lets the copy target be built by simple concatenation
                // with the file name.
                attachmentDir += "\\";

                if (!System.IO.Directory.Exists(attachmentDir))
                {
                    System.IO.Directory.CreateDirectory(attachmentDir);
                }

                // Names are compared without their extension, so Scan.pdf is refused when a row
                // already holds Scan.png. Picking the same name again for the same row is refused
                // as well.
                if (FileInfoList.Any(f => f.FileName == System.IO.Path.GetFileNameWithoutExtension(filePath)))
                {
                    MessageBoxService.Warning("同名文件已存在");
                    return;
                }
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                // Empty files are rejected before anything on disk is touched.
                if (fileInfo.Length <= 0)
                {
                    MessageBoxService.Warning("文件有错误");
                    return;
                }
                if (System.IO.Path.GetExtension(filePath).ToLower() == ".pdf" && !FileVerification.Common.FileHelper.IsPdfFile(filePath))
                {
                    MessageBoxService.Warning("PDF文件已加密不支持此操作，请检查文件是否正确");
                    return;
                }

                // An already-filled row is being replaced, so its old file is deleted first; this
                // happens after the PDF check, so a rejected PDF keeps the row's old file on disk.
                if (!string.IsNullOrWhiteSpace(file.FileName))
                {
                    var src = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (System.IO.File.Exists(src))
                    {
                        FileVerification.Common.FileHelper.DeleteFile(src);
                    }
                }

                // The copy keeps the source file name, extension included, in the attachment
                // directory.
                FileVerification.Common.FileHelper.FileCopy(filePath, attachmentDir + System.IO.Path.GetFileName(filePath));
                file.IsValueChange = true;
                // The row stores a fixed relative folder, the bare name and the extension in upper
                // case without its dot. For example, C:\a\Scan.pdf gives FileName Scan and
                // FileFormat PDF.
                file.FilePath = "..\\0_附件\\";
                file.FileFormat = System.IO.Path.GetExtension(filePath).Trim('.').ToUpper();
                file.FileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
                file.CanChangeFileType = false;
                WordEditViewModel wordvm = this.GetVM<WordEditViewModel>();

                List<WordDataTable> tbList = new List<WordDataTable>();
                // Only the attachment table is handed to the editor, which rebuilds it from the
                // project's current list.
                tbList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                wordvm.WordEditView.UpdateTable(tbList);
            }
            this.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }

        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo("确定删除该附件？"))
            {
                var file = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (file != null)
                {
                    var fileObj = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (System.IO.File.Exists(fileObj))
                    {
                        FileVerification.Common.FileHelper.DeleteFile(fileObj);
                    }
                    FileInfoList.Remove(file);
                    // Renumbering keeps Idx equal to each row's position. Deleting row 2 of 3
                    // turns the old row 3 into row 2, so AddRow's Count + 1 stays unused.
                    int idx = 1;

                    foreach (var item in FileInfoList)
                    {
                        item.Idx = idx.ToString();
                        idx++;
                    }
                    WordEditViewModel wordvm = this.GetVM<WordEditViewModel>();

                    List<WordDataTable> tbList = new List<WordDataTable>();
                    tbList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    wordvm.WordEditView.UpdateTable(tbList);
                    this.CurrentProjectInfo.IsChangeed = true;
                    this.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {

            // Only PDF rows with a name can be previewed; every other row gets the
            // unsupported-format warning.
            if (file != null && file.FileName != null && (file.FileFormat.ToUpper() == ("PDF")))
            {

                string filePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;

                // A row whose file is missing on disk is reported as an empty attachment.
                if (System.IO.File.Exists(filePath))
                {
                    // A fresh preview view model is created for each preview and shown as a modal
                    // dialog.
                    PDFPreviewViewModel pdfPreviwVm = this.GetNewVM<PDFPreviewViewModel>(false);
                    pdfPreviwVm.SetPdfPath("附件预览", filePath, true, false);
                    this.WindowManager.ShowDialog(pdfPreviwVm);
                }
                else
                {
                    MessageBoxService.Warning("这是一个空的附件！");
                }
            }
            else
            {
                MessageBoxService.Warning("不支持的预览格式！");

            }
        }

        public override void AddRow()
        {
            AttachmentFileInfo sc = new AttachmentFileInfo();
            // The new Idx relies on the numbering being contiguous, which OnDeleteRow keeps. The
            // row starts without a file, and its type can still be changed.
            sc.Idx = (FileInfoList.Count() + 1).ToString();
            sc.CanChangeFileType = true;
            sc.IsValueChange = true;
            sc.Operate = "删除";
            sc.FileType = AttachmentType.修改记录;
            FileInfoList.Add(sc);
            this.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }
    }
}
