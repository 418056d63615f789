/*
 * Manages the attachment rows of the current project for this area: a row is added blank, filled
 * by picking a PDF that is copied into a type-specific folder under the project's attachment
 * directory, previewed, or deleted along with its copied file. Init binds FileInfoList to the
 * project's AttachmentFileInfoList, and adding, removing and renumbering all act on that list.
 * After an import or delete, the attachment table shown in the Word editor view model is rebuilt
 * from CurrentProjectInfo and the project is flagged as changed. Adding or deleting a row also
 * turns off tender file generation in GenerateTenderFileViewModel.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.FjJl
{
    public class AttachmentFileUploadViewModel_FjJl : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_FjJl(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        public override void Init()
        {
            this.FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            // Only these two attachment types are offered for selection in this area.
            this.FileTypeList = new List<string>()
            {
                AttachmentType.投标文件其他.ToString(),
                AttachmentType.单位授权书.ToString(),
            };
        }

        /// <summary>
        /// idx is the row's display index, and if no row has it nothing happens; the dialog filter
        /// names the row's type and lists only *.pdf files.
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
            AttachmentFileInfo fileInfo = new AttachmentFileInfo();
            AttachmentFileInfo deleteFile = null;
            bool isDelete = true;
            fileInfo = FileInfoList.Where(f => f.Idx == idx).FirstOrDefault();
            if (fileInfo != null)
            {
                var filter = fileInfo.FileType.ToString() + @"文件|*.pdf";
                var fileName = MessageBoxService.ShowOpenFileDialog(filter);
                if (fileName.Length == 0)
                {
                    return;  //点取消后要退出
                }
                FileImportHandle(fileInfo, deleteFile, idx, fileName, isDelete);
                // These flags are set after any non-cancelled pick, even when FileImportHandle
                // then refuses the file with a warning.
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }
        }

        /// <summary>
        /// Imports fileName into the given row in order: validate, delete the row's previous file,
        /// copy the new one, update the row's metadata, then refresh the Word attachment table; an
        /// empty fileName does nothing.
        /// </summary>
        public void FileImportHandle(AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileName, bool isDelete)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                // FileType picks the folder: authorization letters go to 授权书文件 and every other
                // type goes to 其他文件, and the chosen folder is created when it is missing.
                fileInfo.FilePath = (fileInfo.FileType == AttachmentType.单位授权书 ? @"\授权书文件\" : @"\其他文件\");
                var directoryPath = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + @"\";
                if (!System.IO.Directory.Exists(directoryPath))
                {
                    System.IO.Directory.CreateDirectory(directoryPath);
                }
                // The name without extension is compared against every row, including the one
                // being replaced, so a file named like the row's current file is refused too.
                var file = FileInfoList.Any(f => f.FileName == System.IO.Path.GetFileNameWithoutExtension(fileName));
                if (file)
                {
                    MessageBoxService.Warning("文件名不能重复！");
                    isDelete = false;
                    return;
                }
                // Only names ending in .pdf (in any case) go through FileHelper.IsPdfFile; a false
                // result stops the import before anything is deleted or copied.
                if (System.IO.Path.GetExtension(fileName).ToLower() == ".pdf")
                {
                    if (!FileHelper.IsPdfFile(fileName))
                    {
                        MessageBoxService.Warning("选择文件错误！");
                        isDelete = false;
                        return;
                    }
                }

                #region 覆盖文件和Excel表格记录清理
                // A non-blank FileName means the row already holds a file, and its copy at
                // AttachmentDir plus RelativePath is removed before the new copy is made.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    var overDirPath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (System.IO.File.Exists(overDirPath))
                        FileHelper.DeleteFile(overDirPath);
                }
                #endregion

                // The copy keeps the full original name with its extension, while FileName below
                // stores the name without it, which is the form the duplicate check compares.
                FileHelper.FileCopy(fileName, directoryPath + System.IO.Path.GetFileName(fileName));
                fileInfo.IsValueChange = true;
                fileInfo.FileFormat = System.IO.Path.GetExtension(fileName).Trim('.').ToUpper();
                fileInfo.FileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                // Importing an authorization letter marks the tender as supplemented; OnDeleteRow
                // clears the flag again.
                if (fileInfo.FileType == AttachmentType.单位授权书)
                {
                    CurrentProjectInfo.IsSupplementTender = true;
                }

                // The table is rebuilt from the whole project state, not just this row, and handed
                // to the Word editor view.
                var WordVm = GetVM<WordEditViewModel>(false);
                var tablelist = new List<WordDataTable>();
                tablelist.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                WordVm.WordEditView.UpdateTable(tablelist);

            }
            else
            {
                isDelete = false;
            }
        }

        /// <summary>
        /// After the user confirms, the row with this id and its copied file are removed. The
        /// remaining rows are then renumbered from 1 so that Idx stays contiguous; for example,
        /// deleting row 2 of rows 1, 2 and 3 leaves rows 1 and 2.
        /// </summary>
        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo("是否要删除选中的数据？"))
            {
                var fileInfo = this.FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (fileInfo != null)
                {
                    //删除文件
                    var overDirPath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (System.IO.File.Exists(overDirPath))
                        FileHelper.DeleteFile(overDirPath);

                    this.FileInfoList.Remove(fileInfo);
                    int tmpIdx = 1;
                    foreach (var item in this.FileInfoList)
                    {
                        item.Idx = tmpIdx.ToString();
                        tmpIdx++;
                    }
                    // Deleting the last uploaded authorization letter clears the supplement flag
                    // that importing one set.
                    if (fileInfo.FileType == AttachmentType.单位授权书 && !this.FileInfoList.Any(f => f.FileType == AttachmentType.单位授权书 && !string.IsNullOrWhiteSpace(f.FileName)))
                    {
                        CurrentProjectInfo.IsSupplementTender = false;
                    }
                    var vm = GetVM<WordEditViewModel>(false);
                    var tablelist = new List<WordDataTable>();
                    tablelist.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    vm.WordEditView.UpdateTable(tablelist);
                    vm.IsAttachMentFileNeedSave = true;
                    CurrentProjectInfo.IsChangeed = true;

                    // Any change to the attachments turns off tender file generation.
                    var modal1 = GetVM<GenerateTenderFileViewModel>(false);
                    modal1.IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // Only rows that have a file name and a PDF format can be previewed; ToUpper accepts
            // the format in any casing.
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF")
            {
                var overDirPath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (System.IO.File.Exists(overDirPath))
                {
                    var pdfPreviewVm = GetNewVM<PDFPreviewViewModel>(false);
                    pdfPreviewVm.SetPdfPath("PDF浏览器", overDirPath, true, false);
                    WindowManager.ShowDialog(pdfPreviewVm);
                }
                else
                    MessageBoxService.Warning("预览文件不存在！");
            }
            else
            {
                MessageBoxService.Warning("请选择要预览的文件！");
            }
        }

        public override void AddRow()
        {
            AttachmentFileInfo fileInfo = new AttachmentFileInfo();
            // The new index is the row count plus 1, continuing the 1-based numbering kept by
            // OnDeleteRow; for example, three rows give the new row Idx "4".
            fileInfo.Idx = (FileInfoList.Count() + 1).ToString();
            fileInfo.CanChangeFileType = true;
            fileInfo.IsValueChange = true;
            fileInfo.Operate = "增加";
            var modal = GetVM<GenerateTenderFileViewModel>(false);
            fileInfo.FileType = AttachmentType.投标文件其他;
            fileInfo.CanChangeFileTypeNew = true;
            FileInfoList.Add(fileInfo);
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            var modal1 = GetVM<GenerateTenderFileViewModel>(false);
            modal1.IsCanGenrateFile = false;
        }


    }
}
