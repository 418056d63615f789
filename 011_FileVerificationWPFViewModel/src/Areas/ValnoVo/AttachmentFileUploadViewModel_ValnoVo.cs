/*
 * Manages the project's attachment list for this area. It adds rows, attaches one chosen file per
 * row, deletes rows and previews PDFs. AddRow creates an empty numbered row, and
 * ExecuteOpenFileDialog finds that row by Idx and hands the picked path to FileImportHandle.
 * FileImportHandle checks the file and copies it into a type-specific folder under
 * CurrentProjectInfo.AttachmentDir. After an import or a delete, the attachment table in
 * WordEditViewModel is rebuilt from CurrentProjectInfo, and the project's change flags are set so
 * other views notice.
 */
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.ValnoVo
{
    public class AttachmentFileUploadViewModel_ValnoVo : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_ValnoVo(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService) 
            : base(windowManager, messageBoxService)
        {
            
        }

        public override void Init()
        {
            // The rows shown and edited here are taken from the project's attachment list.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            // Only these two attachment types are offered for a row in this area.
            FileTypeList = new List<string>() { AttachmentType.非公开申请其他审查文件_其他.ToString(), AttachmentType.补遗文件_其他.ToString() };
        }

        /// <summary>
        /// 附件文件打开文件窗口
        /// </summary>
        /// <param name="idx"></param>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are keyed by their Idx string, and an unknown idx does nothing.
            var fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            AttachmentFileInfo deleteFile = null;
            bool isDelete = true;
            if (fileInfo != null)
            {
                // The filter has the form "description|patterns", where the patterns are separated
                // by semicolons, so only these seven extensions can be picked.
                string fileFilter = fileInfo.FileType.ToString() + "文件(.doc,.docx,.xls,.xlsx,.pdf,.rar,.zip)|*.doc;*.docx;*.xls;*.xlsx;*.pdf;*.rar;*.zip";

                string fileName = MessageBoxService.ShowOpenFileDialog(fileFilter);
                // An empty path means the dialog was cancelled, so nothing is imported and no
                // project flags are set.
                if (fileName.Length == 0)
                {
                    return;
                }

                FileImportHandle(fileInfo, deleteFile, idx, fileName, isDelete);
                
                this.CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }
        }

        /// <summary>
        /// 附件文件导入重构
        /// </summary>
        /// <param name="fileInfo">当前附件实体</param>
        /// <param name="deleteFile">已删除的附件</param>
        /// <param name="idx">序号</param>
        /// <param name="fileName">选择的附件完整路径</param>
        /// <param name="isDelete">是否删除附件</param>
        public void FileImportHandle(AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileName, bool isDelete)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                // Attachments of type 补遗文件_其他 go under the SectionStage folder and every other
                // type goes under Material; the chosen folder name is also stored as the row's
                // FilePath.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.补遗文件_其他 ? AttachmentDirType.SectionStage.GetDescription() : AttachmentDirType.Material.GetDescription();
                // The path is built by plain string concatenation and given a trailing backslash,
                // so the file name can be appended when copying.
                string dir = this.CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + @"\";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // Names are compared without extension, case-sensitively, against every row,
                // including this one: with a row named "spec", both "spec.pdf" and "spec.docx" are
                // rejected, but "Spec.pdf" is accepted.
                if (this.FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(fileName)))
                {
                    MessageBoxService.Warning("已存在相同文件名的附件，请修改名称后上传！");
                    isDelete = false;
                    return;
                }
                // Only the .pdf extension gets a content check, and because the extension is
                // lower-cased, "X.PDF" is checked as well.
                if (Path.GetExtension(fileName).ToLower() == ".pdf" && !FileHelper.IsPdfFile(fileName))
                {
                    MessageBoxService.Warning("文件后缀与格式不同，请检查后重新导入！");
                    isDelete = false;
                    return;
                }

                // When the row already holds a file, that old copy is deleted first, so replacing
                // a file leaves one copy on disk.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    var path = this.CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(path))
                    {
                        FileHelper.DeleteFile(path);
                    }
                }

                // The copy keeps the source file's name and extension inside the type folder.
                FileVerification.Common.FileHelper.FileCopy(fileName, dir + Path.GetFileName(fileName));
                fileInfo.IsValueChange = true;
                // For example, "report.docx" gives the FileFormat "DOCX" and the FileName
                // "report".
                fileInfo.FileFormat = Path.GetExtension(fileName).Trim('.').ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(fileName);
                // The type is locked once a file is attached, so the folder chosen above stays
                // consistent with the row.
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                // OnDeleteRow clears this flag again when a row of this type is removed.
                if (fileInfo.FileType == AttachmentType.补遗文件_其他)
                {
                    CurrentProjectInfo.IsSupplementTender = true;
                }
                WordEditViewModel wordEditVm = this.GetVM<WordEditViewModel>(false);
                var tables = new List<WordDataTable>();
                tables.Add(WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo, ""));
                wordEditVm.WordEditView.UpdateTable(tables);
                wordEditVm.IsAttachMentFileNeedSave = true;
            }
            else
            {
                isDelete = false;
            }
        }

        /// <summary>
        /// 删除当前行文件上传附件
        /// </summary>
        /// <param name="id"></param>
        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo("是否删除当前附件？"))
            {
                var fileinfo = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (fileinfo != null)
                {
                    var path = this.CurrentProjectInfo.AttachmentDir + fileinfo.RelativePath;
                    if (File.Exists(path))
                    {
                        FileHelper.DeleteFile(path);
                    }
                    FileInfoList.Remove(fileinfo);
                    // Idx values are renumbered 1..n, which keeps AddRow's Count+1 unique:
                    // deleting row 2 of rows 1, 2, 3 leaves 1, 2, and the next AddRow gets 3.
                    var seq = 1;
                    foreach (var item in FileInfoList)
                    {
                        item.Idx = seq.ToString();
                        seq++;
                    }
                    // The flag is cleared whenever a row of this type is deleted, without looking
                    // at the remaining rows.
                    if (fileinfo.FileType == AttachmentType.补遗文件_其他)
                    {
                        CurrentProjectInfo.IsSupplementTender = false;
                    }
                    WordEditViewModel wordEditVm = this.GetVM<WordEditViewModel>(false);
                    var tables = new List<WordDataTable>();
                    tables.Add(WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo, ""));
                    wordEditVm.WordEditView.UpdateTable(tables);
                    CurrentProjectInfo.IsChangeed = true;
                    // Tender file generation is switched off after the list changes.
                    this.GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }

        /// <summary>
        /// 预览文件
        /// </summary>
        /// <param name="file"></param>
        public override void Preview(AttachmentFileInfo file)
        {
            // Rows with no file yet, or with any non-PDF format, get the unsupported-format
            // warning.
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF")
            {
                string filePath = this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(filePath))
                {
                    var pdfVm = this.GetNewVM<PDFPreviewViewModel>(false);
                    // The dialog opens on the project copy under AttachmentDir, not on the
                    // original source path.
                    pdfVm.SetPdfPath("附件预览", filePath, true, false);
                    WindowManager.ShowDialog(pdfVm);
                }
                else
                {
                    MessageBoxService.Warning("未找到预览文件！");
                }
            }
            else
            {
                MessageBoxService.Warning("仅支持预览PDF格式文件！");
            }
        }

        /// <summary>
        /// 新增文件上传附件
        /// </summary>
        public override void AddRow()
        {
            var row = new AttachmentFileInfo();
            // The next number follows from the renumbering done in OnDeleteRow.
            row.Idx = (FileInfoList.Count() + 1).ToString();
            row.CanChangeFileType = true;
            row.IsValueChange = true;
            row.Operate = "操作";
            var gVm = this.GetVM<GenerateTenderFileViewModel>(false);
            // New rows start with this type and stay switchable until a file is attached.
            row.FileType = AttachmentType.非公开申请其他审查文件_其他;
            row.CanChangeFileTypeNew = true;
            FileInfoList.Add(row);
            // The flags tell the rest of the project that the attachment part of the Word document
            // needs updating.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }
}
