/*
 * Manages one area's attachment rows for the current project. Rows are added with a fixed
 * attachment type, then filled by picking a local file that is copied into the project's
 * attachment directory. PDF rows can be previewed, and deleting a row also deletes its stored
 * file. Uploads and deletions rebuild the attachment table in the Word editing view from
 * CurrentProjectInfo. Every path that completes marks the project as changed and disables
 * bidder-file generation.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.PelterixZgys
{
    public class AttachmentFileUploadViewModel_PelterixZgys : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_PelterixZgys(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        public void Init()
        {
            // Assigns the project's own list object, so rows added or removed here change
            // CurrentProjectInfo.AttachmentFileInfoList directly.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            // The type choice list holds a single entry, so every row in this area can only carry
            // this one attachment type.
            FileTypeList = new List<string> { AttachmentType.供应商书面澄清函.ToString() };
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // An unknown idx returns at once, skipping the change flags at the end of the method.
            var model = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (model == null) return;
            // The filter label is the row's file type name, followed by the accepted extensions.
            var filePath = MessageBoxService.ShowOpenFileDialog(model.FileType.ToString() + "|*.pdf;*.docx;*.doc;*.xlsx;*.xls");
            if (!string.IsNullOrEmpty(filePath))
            {
                //创建文件上传目录
                var attDir = CurrentProjectInfo.AttachmentDir;
                // The trailing separator lets the copy target be built by plain concatenation with
                // the file name.
                attDir = attDir + @"\";
                if (!Directory.Exists(attDir)) Directory.CreateDirectory(attDir);

                // The check compares names without extension across all rows, including the row
                // being filled. So a.pdf and a.docx collide, and re-picking the same file for the
                // same row is also rejected.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath))) {
                    MessageBoxService.Warning("附件列表中已经存在该文件，一个项目中不允许上传相同名称的文件，请重命名文件然后再上传");
                    return;
                }

                var fInfo = new FileInfo(filePath);
                // Zero-length files are rejected before anything on disk is touched.
                if (fInfo.Length <= 0)
                {
                    MessageBoxService.Warning("选择的文件内容为空");
                    return;
                }

                if (Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))
                {
                    MessageBoxService.Warning("不支持受保护的PDF文件");
                    return;
                }
                if (!string.IsNullOrWhiteSpace(model.FileName))
                {
                    // The row's previous file is deleted after the PDF check, so a rejected
                    // protected PDF keeps the row's earlier file on disk.
                    var delPath = CurrentProjectInfo.AttachmentDir + model.RelativePath;
                    if (System.IO.File.Exists(delPath))
                    {
                        FileHelper.DeleteFile(delPath);
                    }
                }
                // The copy keeps the picked file's name and extension inside the attachment
                // directory.
                FileHelper.FileCopy(filePath, attDir + Path.GetFileName(filePath));

                model.IsValueChange = true;
                model.FilePath = @".\";
                model.FileFormat = Path.GetExtension(filePath).Trim('.').ToUpper();
                model.FileName = Path.GetFileNameWithoutExtension(filePath);
                // Once a file is attached, the row's type is locked; AddRow starts rows unlocked.
                model.CanChangeFileType = false;

                //标书编辑页面选中响应对比项目的文件类型
                WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                var wordDataTablesList = new List<WordDataTable>();
                // The table is rebuilt from the whole project rather than patched for the one row.
                wordDataTablesList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                wordEditViewModel.WordEditView.UpdateTable(wordDataTablesList);
            }

            // This also runs when the dialog is cancelled and filePath is empty, so cancelling
            // still marks the project changed.
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }


        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo(StringLib.删除操作))
            {
                var file = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (file != null)
                {
                    var delPath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (System.IO.File.Exists(delPath))
                    {
                        FileHelper.DeleteFile(delPath);
                    }


                    // The row leaves the list only after its file is deleted, while its
                    // RelativePath is still readable.
                    FileInfoList.Remove(file);

                    // Renumbering to 1..n keeps AddRow's Count+1 numbering free of clashes. For
                    // example, deleting row 2 of 3 leaves rows 1 and 2, and the next added row
                    // gets 3.
                    int i = 1;
                    foreach (var f in FileInfoList)
                    {
                        f.Idx = i.ToString();
                        ++i;
                    }


                    //标书编辑页面选中响应对比项目的文件类型
                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                    var wordDataTablesList = new List<WordDataTable>();
                    wordDataTablesList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                    wordEditViewModel.WordEditView.UpdateTable(wordDataTablesList);


                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file) {
            // Only rows with a file name and a PDF format, in any letter case, can be previewed;
            // any other row gets the unsupported-type warning.
            if(file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF") {
                var filePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if(File.Exists(filePath)) {
                    var previewModel = GetNewVM<PDFPreviewViewModel>(false);
                    previewModel.SetPdfPath("文件预览", filePath, true, false);
                    WindowManager.ShowDialog(previewModel);
                }
                else
                {
                    // The row records a file, but nothing exists at its path in the attachment
                    // directory.
                    MessageBoxService.Warning("请重新上传该文件。"); ;
                }
            }
            else {
                MessageBoxService.Warning("不支持该文件类型的预览。");
            }
        }

        public override void AddRow()
        {
            var file = new AttachmentFileInfo();
            // Idx is one past the current count; this relies on OnDeleteRow keeping indexes
            // contiguous.
            file.Idx = (FileInfoList.Count() + 1).ToString();
            file.CanChangeFileType = true;

            file.IsValueChange = true;
            file.Operate = StringLib.上传附件操作;
            file.FileType = AttachmentType.供应商书面澄清函;
            FileInfoList.Add(file);

            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }
}
