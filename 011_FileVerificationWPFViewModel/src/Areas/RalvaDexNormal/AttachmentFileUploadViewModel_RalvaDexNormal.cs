/*
 * A view model for the attachment upload table of one project, where each row (AttachmentFileInfo)
 * records a file type, a folder relative to CurrentProjectInfo.AttachmentDir and a file name. Init
 * fills the row list and the allowed types. Picking a file for a row either copies a bill-data
 * file under a fixed name (ImportBilldataExcel) or copies any other file under its own name
 * (FileImportHandle). Adding, importing or deleting a row marks the project as changed, blocks
 * tender file generation until it is regenerated, and rebuilds the attachment table in the Word
 * editor view model so the document matches FileInfoList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal
{
    public class AttachmentFileUploadViewModel_RalvaDexNormal : AttachmentFileUploadViewModel
    {
        private ProjectEditInfo _projectEditInfo;
        /// <summary>
        /// Target name for the last bill-data import: set to the JSON name here and replaced with
        /// the .bd or JSON name on each import.
        /// </summary>
        private string FileTempName;

        public AttachmentFileUploadViewModel_RalvaDexNormal(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            FileTempName = "清标表单.json";
        }

        public ProjectEditInfo ProjectEditInfo
        {
            get { return _projectEditInfo; }
            set
            {
                if (Equals(_projectEditInfo, value))
                {
                    return;
                }
                // An equal value returns early, so no change notification is raised. A different
                // value raises a notification named BillDataXLS rather than ProjectEditInfo.
                _projectEditInfo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("BillDataXLS"));
            }
        }

        public override void Init()
        {
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo(true);
            // The project's configured update version is compared with V3.3.006 to pick one of two
            // type lists. The lists differ only in that the second adds QBSJBExcel.
            if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "V3.3.006", isEqualreturnTrue: true))
            {
                // V3.3.006修改前
                FileTypeList = new List<string>()
                {
                    AttachmentType.CQSJB.ToString(),
                    AttachmentType.QBSJB.ToString(),
                    AttachmentType.TZTSyCX.ToString()
                };
            }
            else
            {
                // V3.3.006修改后
                FileTypeList = new List<string>()
                {
                    AttachmentType.CQSJB.ToString(),
                    AttachmentType.QBSJB.ToString(),
                    AttachmentType.QBSJBExcel.ToString(),
                    AttachmentType.TZTSyCX.ToString()
                };
            }
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            AttachmentFileInfo fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null)
            {
                return;
            }

            // QBSJB rows take the dedicated bill-data import. Every other type goes through the
            // generic file copy below.
            if (fileInfo.FileType == AttachmentType.QBSJB)
            {
                ImportBilldataExcel(fileInfo);
            }
            else
            {
                // This count applies to every non-QBSJB row type. Once two or more QBSJBExcel rows
                // exist, no further file of any such type can be picked here.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.QBSJBExcel) > 1)
                {
                    MessageBoxService.Warning("已存在两份清标表Excel，请在附件下发文件清单中完成清标表Excel导入。");
                    return;
                }

                AttachmentFileInfo deleteFile = null;
                bool isDelete = true;
                // The dialog filter is built from the row's type name plus a fixed label.
                string fileType = fileInfo.FileType.ToString() + "|投标文件Excel";

                string fileNames = MessageBoxService.ShowOpenFileDialog(fileType);
                if (fileNames.Length == 0)
                {
                    return;
                }

                // deleteFile is passed as null. FileImportHandle looks up a replacement row only
                // for QBSJB, and this branch never handles QBSJB.
                FileImportHandle(FileInfoList, fileInfo, deleteFile, idx, fileNames, isDelete);
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }

            CurrentProjectInfo.IsChangeed = true;

            // Runs for both branches, so any pick, even a cancelled bill-data dialog, disables
            // tender file generation.
            GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }

        //清标表细节处理分离出来。

        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList, AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            // For a QBSJB row with no explicit row to replace, another QBSJB row is found so that
            // only one remains after a successful import.
            if (deleteFile == null && fileInfo.FileType == AttachmentType.QBSJB)
            {
                deleteFile = FileInfoList.Where(f => f.Idx != idx).FirstOrDefault(f => f.FileType == AttachmentType.QBSJB);
            }

            string path = fileNames;
            if (path.Length > 0)
            {
                // Folder choice: TZTSyCX goes to the bid-opening folder, QBSJBExcel to its own
                // folder, and every other type to the bid Excel folder.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.TZTSyCX ? @"~\开标附件\清标信息\" : @"~\投标附件\投标文件Excel\";
                if (fileInfo.FileType == AttachmentType.QBSJBExcel)
                {
                    fileInfo.FilePath = @"~\投标附件\清标表Excel\";
                }
                string fileTypeDir = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + @"\";
                if (!Directory.Exists(fileTypeDir))
                {
                    Directory.CreateDirectory(fileTypeDir);
                }
                int i = 1;
                // Names are compared without extension across all rows, including this one.
                // Re-importing the same name into the same row is therefore rejected.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path)))
                {
                    MessageBoxService.Warning("文件相同，请重新选择文件或者先将相同的文件删除");
                    isDelete = false;
                    return;
                }
                if (Path.GetExtension(path).ToLower() == ".pdf" && !FileHelper.IsPdfFile(path))
                {
                    MessageBoxService.Warning("所选PDF文件无效，请重新选择文件。");
                    isDelete = false;
                    return;
                }
                // A row that already has a file loses its old copy on disk first. RelativePath is
                // read before FileName is overwritten, so it still points at the old file.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    string oldFilePath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(oldFilePath))
                    {
                        FileHelper.DeleteFile(oldFilePath);
                    }
                }
                // Worked example: path D:\a\Bid.PDF is copied as fileTypeDir + Bid.PDF, giving
                // FileFormat PDF and FileName Bid.
                FileHelper.FileCopy(path, fileTypeDir + Path.GetFileName(path));
                fileInfo.IsValueChange = true;
                fileInfo.FileFormat = Path.GetExtension(path).Trim('.').ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                // A TZTSyCX attachment marks the project as a supplementary tender. OnDeleteRow
                // clears this flag again.
                if (fileInfo.FileType == AttachmentType.TZTSyCX)
                {
                    CurrentProjectInfo.IsSupplementTender = true;
                }
                WordEditViewModel wordEidtVM_ = GetVM<WordEditViewModel>(false);
                List<WordDataTable> tables = new List<WordDataTable>();
                // The attachment table is rebuilt from the whole project rather than patched, then
                // pushed to the Word view.
                tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                wordEidtVM_.WordEditView.UpdateTable(tables);
                wordEidtVM_.IsAttachMentFileNeedSave = true;

                i++;
            }
            else
            {
                isDelete = false;
            }
            // The other QBSJB row found above is removed only after a successful copy. OnDeleteRow
            // still asks the user to confirm.
            if (isDelete && deleteFile != null)
            {
                OnDeleteRow(deleteFile.Idx);
            }
        }

        public override void OnDeleteRow(string id)
        {
            // Nothing changes unless the user confirms.
            if (MessageBoxService.YesNo("确定要删除选定的文件类型吗？"))
            {
                AttachmentFileInfo file = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (file != null)
                {
                    string filepath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(filepath))
                    {
                        FileHelper.DeleteFile(filepath);
                    }
                    FileInfoList.Remove(file);
                    int i = 1;
                    //文件上载id序号
                    foreach (AttachmentFileInfo item in FileInfoList)
                    {
                        item.Idx = i.ToString();
                        i++;
                    }
                    if (file.FileType == AttachmentType.TZTSyCX)
                    {
                        CurrentProjectInfo.IsSupplementTender = false;
                    }
                    WordEditViewModel wordEidtVM_ = GetVM<WordEditViewModel>(false);
                    List<WordDataTable> tables = new List<WordDataTable>();
                    tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                    wordEidtVM_.WordEditView.UpdateTable(tables);
                    CurrentProjectInfo.IsChangeed = true;

                    GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // The path is built only for a non-null row. The existence check below covers a
            // missing row, a missing name and a missing file on disk.
            string filepath = file != null ? CurrentProjectInfo.AttachmentDir + file.RelativePath : null;
            if (file != null && file.FileName != null && File.Exists(filepath))
            {
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    PDFPreviewViewModel vm = GetNewVM<PDFPreviewViewModel>(false);
                    vm.SetPdfPath("开标", filepath, true, false);
                    WindowManager.ShowDialog(vm);
                }
                else
                {
                    // Non-PDF files get a preview only when the row is QBSJB. Other formats open
                    // nothing and show no warning.
                    if (file.FileType == AttachmentType.QBSJB)
                    {
                        BillDataFilePreviewViewModel billDataFilePreviewVM_ = GetVM<BillDataFilePreviewViewModel>(false);
                        billDataFilePreviewVM_.Init(filepath);
                        WindowManager.ShowDialog(billDataFilePreviewVM_);
                    }
                }
            }
            else
            {
                MessageBoxService.Warning("预览文件不存在。");
            }
        }

        public override void AddRow()
        {
            AttachmentFileInfo fileInfo = new AttachmentFileInfo();
            // Takes the next number after the current count, which matches the 1-based numbering
            // that OnDeleteRow maintains.
            fileInfo.Idx = (FileInfoList.Count() + 1).ToString();
            fileInfo.CanChangeFileType = true;
            fileInfo.IsValueChange = true;
            fileInfo.Operate = "删除";
            GetVM<GenerateTenderFileViewModel>(false);
            // New rows start as CQSJB and stay type-editable until a file is imported.
            fileInfo.FileType = AttachmentType.CQSJB;
            fileInfo.CanChangeFileTypeNew = true;
            FileInfoList.Add(fileInfo);

            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;

            GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }

        /// <summary>
        /// 导入与清标相关的文件资料只有导入清标表文件这一项。
        /// </summary>
        /// <param name="fileInfo"></param>
        private void ImportBilldataExcel(AttachmentFileInfo fileInfo)
        {
            string dialogTitle = "";
            // This check uses the current update version, not the configured version used in Init,
            // to choose between a JSON-only dialog filter and one that also accepts BillData.json.
            if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "V3.3.006", isEqualreturnTrue: false))
            {
                dialogTitle = "国企清标表格|清标表格.json";
            }
            else
            {

                dialogTitle = "国企清标表格|BillData.json|清标表格.json";

            }
            string filename = MessageBoxService.ShowOpenFileDialog(dialogTitle);
            if (!string.IsNullOrEmpty(filename))
            {
                System.IO.FileInfo fsf = new System.IO.FileInfo(filename);
                // Zero-byte files are rejected before any validation or copy.
                if (fsf.Length <= 0)
                {
                    MessageBoxService.Warning("导入文件中没有任何内容，请重新导入相应企标附件。");
                    return;
                }
                //V3.3.006修改前后兼容的内容
                if (filename.ToLower().EndsWith(".bd"))
                {
                    // .bd files must pass schema validation against Required\BillData.xsd under
                    // the application base directory. Any returned entry rejects the import.
                    string path = System.AppDomain.CurrentDomain.BaseDirectory + @"Required\BillData.xsd";
                    var fileList = XsdValidate.Validate(filename, path);
                    if (fileList.Count > 0)
                    {
                        MessageBoxService.Warning("请导入正确的清标表单文件");
                        return;
                    }
                }
                string attachmentDirName = CurrentProjectInfo.AttachmentDir + @"\~\开标附件\清标信息";

                //V3.3.006修改前后兼容的内容 
                if (filename.ToLower().EndsWith(".bd"))
                {
                    // The imported file is renamed to a fixed name whatever its original name, so
                    // every import lands on the same target path for its format. For example,
                    // picking x.bd yields FileFormat BD and FileName BillData.
                    FileTempName = "BillData.bd";
                }
                else
                {
                    FileTempName = "清标表单.json";
                }
                string targetFileName = Path.Combine(attachmentDirName, FileTempName);
                if (!Directory.Exists(attachmentDirName))
                {
                    Directory.CreateDirectory(attachmentDirName);
                }

                FileHelper.FileCopy(filename, targetFileName);
                fileInfo.IsValueChange = true;
                fileInfo.FilePath = @"~\开标附件\清标信息";
                fileInfo.FileFormat = Path.GetExtension(targetFileName).Trim('.').ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(targetFileName);
                fileInfo.CanChangeFileType = false;
                WordEditViewModel wordEidtVM_ = GetVM<WordEditViewModel>(false);
                List<WordDataTable> tables = new List<WordDataTable>();
                tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                wordEidtVM_.WordEditView.UpdateTable(tables);
                wordEidtVM_.IsAttachMentFileNeedSave = true;
            }
        }
    }
}
