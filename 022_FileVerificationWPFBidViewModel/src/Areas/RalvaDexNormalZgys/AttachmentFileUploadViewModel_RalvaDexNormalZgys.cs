/*
 * Maintains the project's list of attachment entries. Init binds the list to the project's
 * attachment entries and limits the type choice to 其他附件. AddRow appends an empty entry.
 * ExecuteOpenFileDialog fills an entry by copying a chosen file into the project's attachment
 * folder. OnDeleteRow removes an entry and its file, and Preview opens a PDF entry in a dialog.
 * Every change marks the project as changed and clears IsCanGenrateFile on
 * GenerateBidderFileViewModel, and uploads and deletes also rebuild the attachment table in
 * WordEditViewModel. Init must run before adding, uploading or deleting, since those read
 * FileInfoList.
 */
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormalZgys
{
    public class AttachmentFileUploadViewModel_RalvaDexNormalZgys : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_RalvaDexNormalZgys(IWindowManager windowManager,FileVerification.Business.Interface.IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        public void Init()
        {
            //读取上传文件基础信息实体
            this.FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;

            //定义文件类型列表
            this.FileTypeList = new List<string>() { AttachmentType.其他附件.ToString() };
        }


        public override void ExecuteOpenFileDialog(string idx)
        {
            // Entries are found by Idx, which OnDeleteRow renumbers to stay 1-based and
            // consecutive.
            AttachmentFileInfo bidInfoItem = this.FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (bidInfoItem == null)
            {
                return;
            }
            // An empty path means nothing was chosen, so the copy is skipped, but the project is
            // still marked changed further down.
            string filePath = MessageBoxService.ShowOpenFileDialog(bidInfoItem.FileType + "文件上传");
            if (!string.IsNullOrEmpty(filePath))
            {
                string absoluteFolderPath = CurrentProjectInfo.AttachmentDir;
                // The trailing backslash lets the plain file name from Path.GetFileName be
                // appended directly when copying.
                absoluteFolderPath += @"\";
                if (!Directory.Exists(absoluteFolderPath))
                {
                    Directory.CreateDirectory(absoluteFolderPath);
                }

                // Names are compared without extension, so "a.pdf" clashes with an existing
                // "a.docx". The entry being replaced also counts, so re-uploading a same-named
                // file to the same row is refused.
                if (this.FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                {
                    MessageBoxService.Warning("同名文件已经存在，请重新选择！");
                    return;
                }
                var candidateFile = new FileInfo(filePath);
                // Zero-byte files are rejected before anything on disk changes.
                if (candidateFile.Length <= 0)
                {
                    MessageBoxService.Warning($"上传的文件大小为0kb 请重新选择文件！");
                    return;
                }
                // The extension test ignores case, and the content is then checked by
                // FileHelper.IsPdfFile, so a renamed non-PDF is refused.
                if (Path.GetExtension(filePath).ToLower() == ".pdf")
                {
                    if (FileHelper.IsPdfFile(filePath) == false)
                    {
                        MessageBoxService.Warning($"PDF文件格式非法,不是一个有效的PDF文件,请转换为有效的PDF文件再上传");
                        return;
                    }
                };

                //如果文件名不为空 说明之前已经上传过相关文件了-》随后的操作就是删除这个文件
                if (!string.IsNullOrWhiteSpace(bidInfoItem.FileName))
                {
                    // The previous file is removed only after every check has passed, so a
                    // rejected choice leaves the old upload in place.
                    var absoluteFilePath = CurrentProjectInfo.AttachmentDir + bidInfoItem.RelativePath;
                    if (File.Exists(absoluteFilePath))
                    {
                        FileHelper.DeleteFile(absoluteFilePath);
                    }
                }
                //将文件拷贝到保存的文件夹中，并修改情况
                FileHelper.FileCopy(filePath, absoluteFolderPath + Path.GetFileName(filePath));
                bidInfoItem.IsValueChange = true;
                bidInfoItem.FilePath = "";
                // For example, "report.pdf" gives "PDF", the value Preview requires.
                bidInfoItem.FileFormat = Path.GetExtension(filePath).Trim('.').ToUpper();
                bidInfoItem.FileName = Path.GetFileNameWithoutExtension(filePath);

                // Once a file is attached, the entry's type can no longer be changed.
                bidInfoItem.CanChangeFileType = false;

                var vm = GetVM<WordEditViewModel>(false);
                List<WordDataTable> wordDataTableList = new List<WordDataTable>();
                // The table is rebuilt from CurrentProjectInfo, so the Word view shows the updated
                // attachment list.
                wordDataTableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));

                vm.WordEditView.UpdateTable(wordDataTableList);
            }
            // This is reached both after a copy and after a cancelled dialog, but not after a
            // rejected file, which returns early.
            CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }

        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo("您确定需要删除吗？"))
            {
                var bidInfoItem = this.FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (bidInfoItem != null)
                {

                    var absoluteFilePath = CurrentProjectInfo.AttachmentDir + bidInfoItem.RelativePath;
                    if (File.Exists(absoluteFilePath))
                    {
                        FileHelper.DeleteFile(absoluteFilePath);
                    }
                    // Removing from the list happens after the file is deleted, so the entry's
                    // RelativePath is still available.
                    this.FileInfoList.Remove(bidInfoItem);
                    //重新序号
                    int shunxu = 1;
                    // Renumbering keeps Idx equal to the position: rows 1, 2, 3 with 2 deleted
                    // become 1, 2. This lets AddRow's Count + 1 produce an unused Idx.
                    foreach (AttachmentFileInfo item in this.FileInfoList)
                    {
                        item.Idx = shunxu.ToString();
                        shunxu++;
                    }

                    var vm = GetVM<WordEditViewModel>(false);
                    List<WordDataTable> wordDataTableList = new List<WordDataTable>();
                    wordDataTableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));

                    vm.WordEditView.UpdateTable(wordDataTableList);
                    CurrentProjectInfo.IsChangeed = true;
                    this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // Only entries that have a file name and a PDF format can be previewed. Anything else,
            // including a null entry, gets the invalid-file warning.
            if (file != null&&file.FileName!=null && file.FileFormat.ToUpper() == "PDF")
            {
                var absPath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(absPath))
                {
                    var vm = GetNewVM<PDFPreviewViewModel>(false);
                    vm.SetPdfPath("查看文件", absPath, true, false);
                    this.WindowManager.ShowDialog(vm);
                }
                else
                {
                    this.MessageBoxService.Warning("未找到文件，请找到对应的文件，重新上传");
                }
            }
            else
            {
                this.MessageBoxService.Warning("无效的文件");
            }
        }

        public override void AddRow()
        {
            AttachmentFileInfo attachmentFileInfo = new AttachmentFileInfo();
            // The new Idx is one past the count. With three rows, it becomes "4".
            attachmentFileInfo.Idx = (this.FileInfoList.Count() + 1).ToString();
            // New rows start with an editable type and no file, and stay that way until an upload
            // fills them.
            attachmentFileInfo.CanChangeFileType = true;
            attachmentFileInfo.IsValueChange = true;
            attachmentFileInfo.Operate = "自行设置";
            attachmentFileInfo.FileType = AttachmentType.其他附件;
            this.FileInfoList.Add(attachmentFileInfo);

            CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }
}
