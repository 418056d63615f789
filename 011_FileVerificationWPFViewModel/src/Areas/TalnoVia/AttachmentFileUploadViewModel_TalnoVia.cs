/*
 * Manages the attachment rows of the current project: Init points FileInfoList at the project's
 * attachment list, and the other members read and change that list, so Init must run first.
 * Importing copies a chosen PDF into the project's attachment directory under a subfolder picked
 * by attachment type. Deleting removes the stored file and the row. Preview opens a stored PDF in
 * a dialog. After an import or delete, the attachment table is rebuilt from CurrentProjectInfo and
 * pushed to the Word edit view, and project flags such as IsChangeed are set so later steps know
 * the project changed.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using static FileVerification.Common.Entities.Constants;

namespace FileVerification.WPF.ViewModel.Areas.TalnoVia
{
    public class AttachmentFileUploadViewModel_TalnoVia : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_TalnoVia(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { }

        public override void Init()
        {
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            // 投标文件表格中的附件类型
            FileTypeList = new List<string>() { AttachmentType.资信暨业绩.ToString(), AttachmentType.投标文件.ToString() };
        }
        /// <summary>
        /// The row is found by its Idx string, and nothing happens if no row matches. A cancelled
        /// dialog gives an empty name and returns before import. The two project flags are set
        /// after FileImportHandle returns, whether it imported the file or stopped on a warning.
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
            var fileInfo = new AttachmentFileInfo();
            AttachmentFileInfo deleteFile = null;
            var isDelete = true;

            fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo != null)
            {
                // For a row of type 资信暨业绩 this gives the filter "资信暨业绩文件(*.pdf)|*.pdf".
                var filterTxt = fileInfo.FileType + "文件(*.pdf)|*.pdf";
                string fileName = MessageBoxService.ShowOpenFileDialog(filterTxt);
                if (fileName.Length == 0) return;
                FileImportHandle(fileInfo, deleteFile, idx, fileName, isDelete);
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }
        }

        public void FileImportHandle(AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileName, bool isDelete)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                // Tender-document rows are stored under TENDER_ATTACH_RELATIVEPATH and every other
                // type under ATTACH_RELATIVEPATH, so subPath is AttachmentDir plus that folder
                // plus a trailing backslash.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.投标文件 ? TENDER_ATTACH_RELATIVEPATH : ATTACH_RELATIVEPATH;
                var subPath = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + "\\";

                if (!Directory.Exists(subPath))
                {
                    Directory.CreateDirectory(subPath);
                }
                // The name without extension is checked against every row, including the row being
                // filled, so importing a file with the same name into the same row again is
                // refused.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(fileName)))
                {
                    MessageBoxService.Warning("已存在同名的文件，请修改文件后再导入！");
                    isDelete = false;
                    return;
                }

                // A file with a .pdf extension, in any letter case, must also pass
                // FileHelper.IsPdfFile, or the import stops before anything is deleted or copied.
                if (Path.GetExtension(fileName).ToLower()== ".pdf" && !FileHelper.IsPdfFile(fileName))
                {
                    this.MessageBoxService.Warning("请选择原版生成的PDF文件，不要经过第三方软件编辑后生成的文档");
                    isDelete = false;
                    return;
                }
                // A non-empty FileName means the row already holds a file, so the old copy is
                // deleted before the new one is copied in.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    //替换对应附件文件
                    var deletePath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (System.IO.File.Exists(deletePath))
                    {
                        FileHelper.DeleteFile(deletePath);
                    }
                }
                // The copy keeps the source name with its extension. For example,
                // "C:\a\Report.pdf" is stored as FileName "Report" with FileFormat "PDF".
                FileHelper.FileCopy(fileName, subPath + System.IO.Path.GetFileName(fileName));
                fileInfo.IsValueChange = true;
                fileInfo.FileFormat = Path.GetExtension(fileName).Trim(new char[] { '.' }).ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(fileName);
                // Once a file is imported, the row's type can no longer be changed, because the
                // type decides the subfolder the file sits in.
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                if (fileInfo.FileType == AttachmentType.投标文件)
                {
                    this.CurrentProjectInfo.IsSupplementTender = true;
                }
                // Only the attachment table is rebuilt from the project and sent to the Word edit
                // view, so the document shows the new file.
                var editVm = GetVM<WordEditViewModel>(false);
                var tableValidateList = new List<WordDataTable>();
                tableValidateList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                editVm.WordEditView.UpdateTable(tableValidateList);
            }
            else
            {
                isDelete = false;
            }
        }
        /// <summary>
        /// This runs only after the user confirms the yes/no prompt.
        /// </summary>
        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo("确定要删除吗？"))
            {
                var file = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (file != null)
                {
                    var path = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (System.IO.File.Exists(path))
                    {
                        FileHelper.DeleteFile(path);
                    }

                    FileInfoList.Remove(file);
                    // Rows are renumbered from 1 so Idx stays contiguous. For example, deleting
                    // row "2" of three leaves rows "1" and "2", and AddRow's count-plus-one
                    // numbering stays unique.
                    int i = 1;
                    foreach (var item in FileInfoList)
                    {
                        item.Idx = i.ToString();
                        i++;
                    }
                    // Deleting a tender-document row clears IsSupplementTender only when no other
                    // uploaded tender-document row is left.
                    if (file.FileType == AttachmentType.投标文件 && !this.FileInfoList.Any(f => f.FileType == AttachmentType.投标文件 && !string.IsNullOrWhiteSpace(f.FileName)))
                    {
                        this.CurrentProjectInfo.IsSupplementTender = false;
                    }
                    var editVm = GetVM<WordEditViewModel>(false);
                    var tableValidateList = new List<WordDataTable>();
                    tableValidateList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                    editVm.WordEditView.UpdateTable(tableValidateList);
                    editVm.IsAttachMentFileNeedSave = true;
                    CurrentProjectInfo.IsChangeed = true;
                    // Any deletion turns off file generation until the project is processed again.
                    GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // Only rows with a FileName and a FileFormat of PDF can be previewed. Every other row
            // gets the unsupported-type warning.
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF")
            {
                var exFile = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (System.IO.File.Exists(exFile))
                {
                    var vm = GetNewVM<PDFPreviewViewModel>(false);
                    vm.SetPdfPath("附件预览", exFile, true, false);

                    WindowManager.ShowDialog(vm);
                }
                else
                {
                    MessageBoxService.Warning("该文件不存在请查看附件是否完整");
                }
            }
            else
            {
                MessageBoxService.Warning("该类型不支持预览！");
            }
        }
        /// <summary>
        /// A new row gets Idx count plus one and the 资信暨业绩 type, which the user can change until a
        /// file is imported. The Word update type is set to 附件 and file generation is turned off.
        /// </summary>
        public override void AddRow()
        {
            var row = new AttachmentFileInfo();
            row.Idx = (FileInfoList.Count() + 1).ToString();
            row.CanChangeFileType = true;
            row.IsValueChange = true;
            row.Operate = "删除";
            var view = GetVM<GenerateTenderFileViewModel>(false);

            //行默认是资信业绩附件
            row.FileType = AttachmentType.资信暨业绩;
            row.CanChangeFileTypeNew = true;
            FileInfoList.Add(row);
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }
}
