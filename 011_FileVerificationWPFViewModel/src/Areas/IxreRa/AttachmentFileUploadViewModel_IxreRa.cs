/*
 * Manages the project's attachment list: rows can be added, filled from a file picked on disk,
 * previewed and deleted. Init takes the list from CurrentProjectInfo. ExecuteOpenFileDialog then
 * hands the chosen path to FileImportHandle, which copies the file into the project's attachment
 * folder, updates the row and rebuilds the Word attachment table. OnDeleteRow removes both the
 * file and the row and renumbers the Idx values that AddRow relies on. Edits set the project's
 * change flags and turn off IsCanGenrateFile on the GenerateTenderFileViewModel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.IxreRa
{
    /// <summary>
    /// 附件上传、基坑用途
    /// </summary>
    public class AttachmentFileUploadViewModel_IxreRa : AttachmentFileUploadViewModel
    {
        /* ------------------- 标段信息 ------------------- */
        string titlePre; // 标题前缀
        ProjectEditInfo projectEditInfo;

        public AttachmentFileUploadViewModel_IxreRa(IWindowManager windowManager, 
            IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            titlePre = StringDefine.GetString(27650);
        }

        /* ------------------- 标段参数 ------------------- */

        public ProjectEditInfo ProjectEditInfo
        {
            get { return projectEditInfo; }
            set
            {
                // Returning early on an equal value means assigning the same instance raises no
                // PropertyChanged notification.
                if (Equals(projectEditInfo, value))
                {
                    return;
                }

                projectEditInfo = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ProjectEditInfo)));
            }
        }

        public override void Init() 
        {
            // Rows are read from and written to this list, so every row operation below works on
            // the list taken from the current project.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            // Only these two attachment types are offered for selection.
            FileTypeList = new List<string>
            {
               AttachmentType.SpecialTaskFile.ToString(),
               AttachmentType.SupplementTenderFile.ToString()
            };

            ProjectEditInfo = CurrentProjectInfo.GetEditInfo(true);
        }

        /// <summary>
        /// 导入文件
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // An unknown idx ends the method without touching any flags.
            var curfile = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (curfile == null) { return; }

            // Rows of type XmxzFile skip the file dialog entirely and only get the change flags
            // and generation lock set below.
            if (curfile.FileType != AttachmentType.XmxzFile)
            {
                // Two or more QtwjFile rows block any import, whatever the type of the row being
                // edited.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.QtwjFile) > 1)
                {
                    MessageBoxService.Warning(StringDefine.GetString(27718));
                    return;
                }

                // Passing a null deleteFile lets FileImportHandle choose a row to remove itself
                // when the row is of type XmxzFile.
                AttachmentFileInfo deleteFile = null;
                bool isDelete = true;

                string filetype = curfile.FileType.ToString() + StringDefine.GetString(27752);
                var path = MessageBoxService.ShowOpenFileDialog(filetype);

                // An empty path ends the method early, so no change flags are set and generation
                // stays as it was.
                if (path.Length == 0)
                {
                    return;
                }

                FileImportHandle(FileInfoList, curfile, deleteFile, idx, path, isDelete);

                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }

            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }

        /// <summary>
        /// 文件导入处理方法
        /// </summary>
        /// <param name="FileInfoList">文件列表</param>
        /// <param name="fileInfo">当前编辑文件</param>
        /// <param name="deleteFile">待删除文件</param>
        /// <param name="idx">文件Idx</param>
        /// <param name="fileNames">文件路径</param>
        /// <param name="isDelete">是否删除</param>
        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList, AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            // When no row to remove is given for an XmxzFile row, the first other XmxzFile row is
            // chosen. It is removed at the end, and only if the import went through.
            if (deleteFile == null && fileInfo.FileType == AttachmentType.XmxzFile)
            {
                deleteFile = FileInfoList.Where(f => f.Idx != idx && f.FileType == AttachmentType.XmxzFile).FirstOrDefault();
            }

            string path = fileNames;
            if (path.Length > 0)
            {
                // The subfolder depends on the type: SupplementTenderFile gets one string,
                // QtwjFile is overridden just below, and every other type gets the default string.
                // The folder path is built from AttachmentDir plus this value.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.SupplementTenderFile ? StringDefine.GetString(27788) : StringDefine.GetString(27768);
                if (fileInfo.FileType == AttachmentType.QtwjFile)
                {
                    fileInfo.FilePath = StringDefine.GetString(27804);
                }

                var folder = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + StringDefine.GetString(3396);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                int j = 1;
                // Names are compared without extension across all rows, the edited row included.
                // So "Report.pdf" clashes with an existing "Report" row, and re-importing the same
                // file into its own row is rejected.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path)))
                {
                    MessageBoxService.Warning(StringDefine.GetString(27824));
                    isDelete = false;
                    return;
                }
                else if (Path.GetExtension(path).ToLower() == StringDefine.GetString(18146) && !FileHelper.IsPdfFile(path))
                {
                    MessageBoxService.Warning(StringDefine.GetString(27846));
                    isDelete = false;
                    return;
                }

                // The row's previous file is deleted through its old RelativePath before the new
                // copy is made.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    var filePath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(filePath))
                    {
                        FileHelper.DeleteFile(filePath);
                    }
                }

                // The file keeps its own name inside the folder. For example, "C:\in\Report.pdf"
                // gives FileFormat "PDF" (dot trimmed, upper-cased) and FileName "Report".
                FileHelper.FileCopy(path, folder + Path.GetFileName(path));
                fileInfo.IsValueChange = true;
                fileInfo.FileFormat = Path.GetExtension(path).Trim(new char[] { '.' }).ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;

                // This flag is set only here and cleared again in OnDeleteRow when a
                // SupplementTenderFile row is removed.
                if (fileInfo.FileType == AttachmentType.SupplementTenderFile)
                {
                    CurrentProjectInfo.IsSupplementTender = true;
                }

                // The attachment table in the Word view is rebuilt from CurrentProjectInfo and
                // marked as needing to be saved.
                var wordVm = GetVM<WordEditViewModel>(false);
                wordVm.WordEditView.UpdateTable(new List<WordDataTable> { WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, "") }); //更新附件表
                wordVm.IsAttachMentFileNeedSave = true;
                j++;
            }
            else
            {
                isDelete = false;
            }

            // OnDeleteRow asks for confirmation first, so the chosen row stays if the user answers
            // no.
            if (isDelete && deleteFile != null)
            {
                OnDeleteRow(deleteFile.Idx);
            }
        }

        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="id"></param>
        public override void OnDeleteRow(string id)
        {
            // Nothing changes unless the user confirms.
            if (MessageBoxService.YesNo(StringDefine.GetString(27882)))
            {
                var item = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (item != null)
                {
                    var path = CurrentProjectInfo.AttachmentDir + item.RelativePath;
                    if (File.Exists(path))
                    {
                        FileHelper.DeleteFile(path);
                    }

                    FileInfoList.Remove(item);
                    // Remaining rows are renumbered from 1 in list order. Deleting row "2" of
                    // three turns the old "3" into "2", which keeps AddRow's Count + 1 numbering
                    // free of duplicates.
                    int i2 = 1;
                    foreach (AttachmentFileInfo item2 in FileInfoList)
                    {
                        item2.Idx = i2.ToString();
                        i2++;
                    }

                    if (item.FileType == AttachmentType.SupplementTenderFile)
                    {
                        CurrentProjectInfo.IsSupplementTender = false;
                    }

                    // The Word attachment table is rebuilt so it no longer lists the removed row.
                    var wordVm = GetVM<WordEditViewModel>(false);
                    wordVm.WordEditView.UpdateTable(new List<WordDataTable> { WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, "") }); //更新附件表
                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }

        /// <summary>
        /// 预览
        /// </summary>
        public override void Preview(AttachmentFileInfo file)
        {
            // The path is built from the project's attachment folder and the row's RelativePath.
            string path = CurrentProjectInfo.AttachmentDir + file.RelativePath;

            // A row with no FileName, or whose file is missing on disk, gets a warning instead of
            // a preview.
            if (file != null && file.FileName != null && File.Exists(path))
            {
                // A format matching the configured string opens in a new PDF preview dialog.
                // Otherwise XmxzFile rows open in the bill data preview, and any other format does
                // nothing.
                if (file.FileFormat.ToUpper() == StringDefine.GetString(6554))
                {
                    var previewVM = GetNewVM<PDFPreviewViewModel>(false);
                    previewVM.SetPdfPath(StringDefine.GetString(27924), path, true, false);
                    WindowManager.ShowDialog(previewVM);
                }
                else if (file.FileType == AttachmentType.XmxzFile)
                {
                    var v = GetVM<BillDataFilePreviewViewModel>(false);
                    v.Init(path);
                    WindowManager.ShowDialog(v);
                }
            }
            else
            {
                MessageBoxService.Warning(StringDefine.GetString(22268));
            }
        }

        public override void AddRow()
        {
            var item = new AttachmentFileInfo();
            // Idx is the row count plus one, so with three rows the new row gets "4". This relies
            // on OnDeleteRow keeping the numbers contiguous.
            item.Idx = (FileInfoList.Count() + 1).ToString();
            item.CanChangeFileType = true;
            item.IsValueChange = true;
            item.Operate = StringDefine.GetString(27936);

            var vm = GetVM<GenerateTenderFileViewModel>(false);
            // New rows start as SpecialTaskFile with both type-change switches on;
            // FileImportHandle turns them off once a file is imported.
            item.FileType = AttachmentType.SpecialTaskFile;
            item.CanChangeFileTypeNew = true;
            FileInfoList.Add(item);
            // Adding a row marks the project's attachment section of the Word document as needing
            // an update.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;

            GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }
}
