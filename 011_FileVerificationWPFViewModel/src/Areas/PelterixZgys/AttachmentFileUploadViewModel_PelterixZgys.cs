/*
 * Keeps the current project's attachment rows: it adds rows, copies a chosen PDF or Excel file
 * under CurrentProjectInfo.AttachmentDir into a row, deletes rows with their files, and previews
 * PDFs. Init binds FileInfoList to CurrentProjectInfo.AttachmentFileInfoList, so every row change
 * here is a change to the project's own list. After an upload or a delete, the attachment table in
 * the Word edit view is rebuilt from CurrentProjectInfo, and the project's change flags are raised
 * so later steps know to refresh or save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.IO;
using Newtonsoft.Json;
using FileVerification.Business;
namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys
{
    public class AttachmentFileUploadViewModel_PelterixZgys : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_PelterixZgys(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
       
        public override void Init()
        {
            // Assigns the project's list itself rather than a copy, so adding and removing rows
            // edits CurrentProjectInfo directly.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            FileTypeList = new List<string>() { AttachmentType.文件修改说明.ToString(), AttachmentType.其他附件.ToString() };
        }
        /// <summary>
        /// 数据表格上传操作按钮回调
        /// </summary>
        /// <param name="idx"></param>
        public override void ExecuteOpenFileDialog(string idx)
        {
            var fileInfo = new AttachmentFileInfo();
            // Finds the row by its Idx; when no row matches, the dialog is never shown and nothing
            // changes.
            fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);

            AttachmentFileInfo deleteFile = null;
            bool isDelete = true;
            if (fileInfo != null)
            {
                string filter = fileInfo.FileType.ToString() + "PDF文件(pdf)|*.pdf|Excel文件(xlsx,xls)|*.xlsx;*.xls";
                string fileName = MessageBoxService.ShowOpenFileDialog(filter);
                // An empty name from the dialog means no file was chosen, so the method returns
                // before importing or setting any flags.
                if (fileName.Length == 0)
                {
                    return;
                }
                FileImportHandle(fileInfo, deleteFile, idx, fileName, isDelete);
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }
        }

        public void FileImportHandle(AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileName, bool isDelete)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                fileInfo.FilePath = fileInfo.FileType == FileVerification.Common.AttachmentType.其他附件 ? "\\附件\\合同附件" : "\\附件\\其他附件";
                // Builds the target folder by plain concatenation: AttachmentDir, then the row's
                // FilePath, then a trailing backslash, and creates the folder when it is absent.
                string uploadDir = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + "\\";
                if (!Directory.Exists(uploadDir))
                {
                    Directory.CreateDirectory(uploadDir);
                }
                int i = 1;
                // Compares the chosen name without its extension against the FileName of every
                // row, the current row included, so "a.pdf" is refused when any row already holds
                // "a.xlsx" or "a.pdf".
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(fileName)))
                {
                    MessageBoxService.Warning("相同文献名不允许重复导入");
                    isDelete = false;
                    return;
                }
                // Only files whose extension is ".pdf", in any letter case, go through
                // FileHelper.IsPdfFile; Excel files skip this check.
                if (Path.GetExtension(fileName).ToLower() == ".pdf" && !FileHelper.IsPdfFile(fileName))
                {
                    MessageBoxService.Warning("PDF文件必须是业务系统生成的PDF扫描件，请重新导入！");
                    isDelete = false;
                    return;
                }
                // When the row already holds a file, the old copy at AttachmentDir + RelativePath
                // is deleted first, so replacing a row's file does not leave the previous one on
                // disk.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    string netPath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(netPath))
                    {
                        FileHelper.DeleteFile(netPath);
                    }
                }

                // The copy keeps the full original file name, while the row stores the name and
                // format apart: "Report.pdf" gives FileName "Report" and FileFormat "PDF".
                FileHelper.FileCopy(fileName, uploadDir + Path.GetFileName(fileName));
                fileInfo.IsValueChange = true;
                fileInfo.FileFormat = Path.GetExtension(fileName).Trim('.').ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(fileName);
                // Clears both type-change flags, so the row's type can no longer be changed once
                // it holds a file.
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                if (fileInfo.FileType == AttachmentType.其他附件)
                {
                    CurrentProjectInfo.IsSupplementTender = true;
                }
                i++;
                // Regenerates the whole attachment table from CurrentProjectInfo and pushes it to
                // the Word edit view, not just the changed row.
                WordEditViewModel wordEditVm = GetVM<WordEditViewModel>();
                List<WordDataTable> wordTables = new List<WordDataTable>();
                wordTables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                wordEditVm.WordEditView.UpdateTable(wordTables);
            }
            else
            {
                isDelete = false;
            }
        }

        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo("是否确定删除?"))
            {
                // Runs only after the user confirms; when no row has this Idx, nothing is deleted.
                var file = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (file != null)
                {
                    string netPath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(netPath))
                    {
                        FileHelper.DeleteFile(netPath);
                    }
                    // Removes the file from disk before the row is dropped, while its RelativePath
                    // is still at hand.
                    FileInfoList.Remove(file);
                    int num = 1;
                    // Renumbers Idx from 1 with no gaps, so AddRow's Count + 1 stays unused; with
                    // rows 1, 2, 3, deleting row 2 leaves rows 1 and 2.
                    foreach (var item in FileInfoList)
                    {
                        item.Idx = num.ToString();
                        num++;
                    }
                    // Deleting a 其他附件 row clears IsSupplementTender only when no other uploaded
                    // row of that type remains.
                    if (file.FileType == AttachmentType.其他附件
                        && !FileInfoList.Any(f => f.FileType == AttachmentType.其他附件 && !string.IsNullOrWhiteSpace(f.FileName)))
                    {
                        CurrentProjectInfo.IsSupplementTender = false;
                    }
                    WordEditViewModel wordEditVm = GetVM<WordEditViewModel>();
                    List<WordDataTable> wordTables = new List<WordDataTable>();                 
                    wordTables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    wordEditVm.WordEditView.UpdateTable(wordTables);
                    // Marks the Word attachments as needing a save and turns off file generation.
                    wordEditVm.IsAttachMentFileNeedSave = true;
                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // Preview works only for rows whose format is PDF, compared in upper case; any other
            // row gets a warning.
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF")
            {
                string path = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(path))
                {
                    // Creates a new preview view model for each call and shows it as a modal
                    // dialog.
                    PDFPreviewViewModel pdfPreview = GetNewVM<PDFPreviewViewModel>();
                    pdfPreview.SetPdfPath("预览", path, true);
                    WindowManager.ShowDialog(pdfPreview);
                }
                else
                {
                    MessageBoxService.Warning("文件不存在或者已经被删除！");
                }
            }
            else
            {
                MessageBoxService.Warning("请导入PDF格式的文献后预览！");
            }
        }
        /// <summary>
        /// 添加文献通用方法
        /// </summary>
        public override void AddRow()
        {
            var file = new AttachmentFileInfo();
            // Gives the new row Idx Count + 1, so three rows give "4"; this depends on OnDeleteRow
            // keeping the numbers free of gaps.
            file.Idx = (FileInfoList.Count() + 1).ToString();
            file.CanChangeFileType = true;
            file.IsValueChange = true;
            file.Operate = "上传";
            GetVM<GenerateTenderFileViewModel>();
            // New rows start as 文件修改说明, and their type can be changed until a file is uploaded.
            file.FileType = AttachmentType.文件修改说明;
            file.CanChangeFileTypeNew = true;
            FileInfoList.Add(file);
            // Sets the Word update type to 附件, marks the project as changed and needing a Word
            // update, and turns off file generation.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }
    }
}
