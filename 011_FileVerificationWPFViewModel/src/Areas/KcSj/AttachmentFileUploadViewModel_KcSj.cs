/*
 * Manages a project's attachment rows. Init takes the rows from
 * CurrentProjectInfo.AttachmentFileInfoList and sets the two type choices. ExecuteOpenFileDialog
 * asks for a file and passes it to FileImportHandle, which checks it, copies it into a folder
 * under CurrentProjectInfo.AttachmentDir chosen by the row's type, and updates the row.
 * OnDeleteRow removes a row and its file, then renumbers the rows. Adding, importing and deleting
 * each set IsChangeed, refresh the attachment table in the Word editor, and turn off
 * IsCanGenrateFile on the generation view model, so the file has to be generated again.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.KcSj
{
    public class AttachmentFileUploadViewModel_KcSj : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_KcSj(
            IWindowManager windowManager,
             IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        public override void Init()
        {
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            // These are the only type choices offered here: 其他附件 and KCZMSJ.
            FileTypeList = new List<string>()
            {
                AttachmentType.其他附件.ToString(),
                AttachmentType.KCZMSJ.ToString()
            };

        }
        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are matched by Idx, and an unknown idx returns without any change.
            var curFile = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (curFile == null)
            {
                return;
            }

            // A KDQD row skips the import but still falls through to mark the project changed and
            // disable generation.
            if (curFile.FileType != AttachmentType.KDQD)
            {
                // If more than one row has type company, the import is blocked with a warning.
                var count = FileInfoList.Count(f => f.FileType == AttachmentType.company);
                if (count > 1)
                {
                    MessageBoxService.Warning("文件类型为“其它类型附件”的数据只能添加其它类型附件文件");
                    return;
                }
                AttachmentFileInfo deleteFile = null;

                bool isDelete = true;
                var title2 = curFile.FileType + "文件列表";
                // The dialog returns a single path, and an empty string means it was cancelled.
                var fileNames = MessageBoxService.ShowOpenFileDialog(title2);
                if (fileNames.Length == 0) { return; }

                // deleteFile is null and the row is not KDQD here, so FileImportHandle never
                // removes another row from this call.
                FileImportHandle(FileInfoList, curFile, deleteFile, idx, fileNames, isDelete);

                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }
            //生成文件取消验证
            CurrentProjectInfo.IsChangeed = true;
            var gviewModel = GetVM<GenerateTenderFileViewModel>(false);
            gviewModel.IsCanGenrateFile = false;
        }

        /// <summary>
        /// Imports one file into fileInfo's row. For a KDQD row with no deleteFile given, it looks
        /// up another KDQD row and removes it through OnDeleteRow after a successful copy. That
        /// method asks the user first.
        /// </summary>
        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList,
            AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            if (deleteFile == null && fileInfo.FileType == AttachmentType.KDQD)
            {
                deleteFile = FileInfoList.Where(f => f.Idx != idx && f.FileType == AttachmentType.KDQD)
                .FirstOrDefault();
            }
            String path = fileNames;
            if (path.Length > 0)
            {
                // The folder depends on the type: KCZMSJ uses the licence-scan folder, company
                // uses Attachment, and every other type, 其他附件 included, goes under KDQD.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.KCZMSJ
                                               ? @"电子备案保存目录\Ebs\资格条件性评审\营业执照扫描件\"
                                               : @"电子备案保存目录\Ebs\KDQD\";
                if (fileInfo.FileType == AttachmentType.company)
                {
                    fileInfo.FilePath = @"电子备案保存目录\Ebs\Attachment\";
                }

                var dirPath = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + @"电子备案保存目录\";
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                // The check compares names without extension against every row, this one included.
                // Re-importing "a.docx" into a row already named "a" is rejected.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path)))
                {
                    MessageBoxService.Warning("已存在该文件;请修改文件名;");
                    isDelete = false;
                    return;
                }

                // Only ".pdf" files go through FileHelper.IsPdfFile. Per the warning text,
                // encrypted or image-format PDFs are refused.
                if (Path.GetExtension(path).ToLower() == ".pdf")
                {
                    if (!FileHelper.IsPdfFile(path))
                    {
                        MessageBoxService.Warning("PDF加密或图片格式文件无法导入！");
                        isDelete = false;
                        return;
                    }
                }
                //先删除。
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    var fileAbsPath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;

                    if (File.Exists(fileAbsPath))
                    {
                        FileHelper.DeleteFile(fileAbsPath);
                    }
                }

                // The copy keeps the source file name and extension inside dirPath.
                FileHelper.FileCopy(path, dirPath + Path.GetFileName(path));
                fileInfo.IsValueChange = true;
                // For example, ".pdf" becomes "PDF", which is the value Preview compares against.
                fileInfo.FileFormat = Path.GetExtension(path).Trim(new char[] { '.' }).ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                // Once a file is attached, the row's type can no longer be changed.
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                // OnDeleteRow clears this flag again when no uploaded KCZMSJ row remains.
                if (fileInfo.FileType == AttachmentType.KCZMSJ)
                {
                    CurrentProjectInfo.IsSupplementTender = true;
                }
                // The attachment table is rebuilt from CurrentProjectInfo so the Word view lists
                // the new file, and the editor is flagged to save.
                var wordEditVM = GetVM<WordEditViewModel>(false);
                var aa = new List<WordDataTable>();
                aa.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                wordEditVM.WordEditView.UpdateTable(aa);
                wordEditVM.IsAttachMentFileNeedSave = true;
            }
            else
            {
                isDelete = false;

            }
            // isDelete stays true only on the successful-copy path, so the other KDQD row is
            // removed only after a real import.
            if (isDelete && deleteFile != null)
            {
                OnDeleteRow(deleteFile.Idx);
            }
        }

        public override void OnDeleteRow(string id)
        {
            // If the user declines, nothing is removed or flagged.
            var ret = MessageBoxService.YesNo("确认删除此行？");
            if (ret)
            {
                var file = FileInfoList.Where(x => x.Idx == id)
                                         .FirstOrDefault();
                if (file != null)
                {
                    var fileAbsPath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(fileAbsPath))
                    {
                        FileHelper.DeleteFile(fileAbsPath);
                    }

                    FileInfoList.Remove(file);
                    // Rows are renumbered 1..n in list order, so removing "2" from 1,2,3 leaves
                    // 1,2. This keeps AddRow's Count+1 unique.
                    var j = 1;
                    foreach (var file1 in FileInfoList)
                    {
                        file1.Idx = j.ToString();
                        j++;
                    }

                    // The flag is cleared only when no other uploaded KCZMSJ row remains.
                    if (file.FileType == AttachmentType.KCZMSJ && !FileInfoList.Any(f => f.FileType == AttachmentType.KCZMSJ && !string.IsNullOrWhiteSpace(f.FileName)))
                    {
                        CurrentProjectInfo.IsSupplementTender = false;
                    }
                    var wordEditVM = GetVM<WordEditViewModel>(false);
                    var aa = new List<WordDataTable>();
                    aa.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    wordEditVM.WordEditView.UpdateTable(aa);
                    CurrentProjectInfo.IsChangeed = true;
                    var gviewModel = GetVM<GenerateTenderFileViewModel>(false);
                    gviewModel.IsCanGenrateFile = false;
                }

            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // fullPath is null when file is null. The condition checks file first, so no path is
            // built for a missing row.
            var fullPath = file == null ? null : CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(fullPath))
            {
                // PDFs open in the PDF viewer and KDQD rows open in the bill viewer. Any other
                // format does nothing and shows no message.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var pDFPreviewViewModel = GetNewVM<PDFPreviewViewModel>(false);
                    pDFPreviewViewModel.SetPdfPath("附件预览", fullPath, true, false);
                    WindowManager.ShowDialog(pDFPreviewViewModel);
                }
                else if (file.FileType == AttachmentType.KDQD)
                {
                    var vm = GetVM<BillDataFilePreviewViewModel>(false);
                    vm.Init(fullPath);
                    WindowManager.ShowDialog(vm);
                }
            }
            else
                MessageBoxService.Warning("文件不存在！");
        }

        public override void AddRow()
        {
            var model = new AttachmentFileInfo();
            // For example, with three rows the new row gets Idx "4". This relies on OnDeleteRow
            // keeping numbering contiguous.
            model.Idx = (FileInfoList.Count() + 1).ToString();
            model.CanChangeFileType = true;
            model.IsValueChange = true;
            model.Operate = "ADD";
            var gviewModel = GetVM<GenerateTenderFileViewModel>(false);
            model.FileType = AttachmentType.其他附件;
            model.CanChangeFileTypeNew = true;
            FileInfoList.Add(model);
            // The Word update is marked as an attachment change, and generation is disabled until
            // the file is regenerated.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            gviewModel.IsCanGenrateFile = false;
        }
    }
}
