/*
 * Manages a project's attachment grid: rows are added, given a file type, filled with a file
 * picked from disk, previewed as PDF, or deleted. Init binds FileInfoList to the project's
 * attachment list and builds the type choices from fileTypes, which pairs each type name with its
 * allowed format. Importing copies the chosen file into a per-type folder under
 * CurrentProjectInfo.AttachmentDir and records its name and format on the row, and deleting
 * removes that copy. After an import or a delete, the attachment table in the WordEditViewModel's
 * Word view is rebuilt and the project's change flags are set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.Common;
using FileVerification.Business.Interface;
using System.IO;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.Normal
{
    public class AttachmentFileUploadViewModel_Normal : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Type name and allowed format pairs, used both for the type dropdown and for the
        /// open-dialog filter of a row.
        /// </summary>
        private ThreadSafeObservableCollection<AttachmentFileInfo> fileTypes;
        public AttachmentFileUploadViewModel_Normal(IWindowManager windowManager , IMessageBoxService messageBoxService)
           : base(windowManager,messageBoxService)
        {
            // Defaults are two types, both limited to ExtensionPdf.
            fileTypes = new ThreadSafeObservableCollection<AttachmentFileInfo>
            {
                new AttachmentFileInfo
                {
                    FileTypeStr = AttachmentType.授权委托书.ToString(),
                    FileFormat = ExtensionPdf,
                },
                new AttachmentFileInfo
                {
                    FileTypeStr = AttachmentType.其他补疏资料.ToString(),
                    FileFormat = ExtensionPdf,
                }
            };
           
           
        }


        public override void Init()
        {
            // Rows are the project's own list, so edits here change CurrentProjectInfo directly.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            // When the project has no AttachmentTypes, the two constructor defaults stay in use.
            if (CurrentProjectInfo.AttachmentTypes.Count > 0)
            {
                fileTypes.ResetList(CurrentProjectInfo.AttachmentTypes);
            }
            // Built after the reset, so the offered names match the format lookup in
            // ExecuteOpenFileDialog.
            FileTypeList = fileTypes.Select(x => x.FileTypeStr).ToList();
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // 获取文件名
            AttachmentFileInfo fileInfo = new AttachmentFileInfo();
            AttachmentFileInfo deleteFile = null;
            fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            // An unknown idx does nothing; a row must have a type chosen before a file can be
            // picked.
            if(fileInfo!=null)
            {
                if (string.IsNullOrEmpty(fileInfo.FileTypeStr))
                {
                    MessageBoxService.Warning("请选择文件类型后，再进行文件导入！");
                    return;
                }
                // The filter is the type name, FileNameSplitSecond, then that type's format; if no
                // fileTypes entry matches, FirstOrDefault yields null and the concatenation adds
                // nothing.
                string filter = fileInfo.FileTypeStr + FileNameSplitSecond +
                  fileTypes.Where(x => x.FileTypeStr == fileInfo.FileTypeStr).Select(x => x.FileFormat).FirstOrDefault();

               string fileName =  MessageBoxService.ShowOpenFileDialog(filter);

                // A cancelled dialog returns here, before the project is flagged as changed.
                if (fileName.Length == 0)
                {
                    return; // User cancelled dialog
                }

                // 处理文件
                FileImportHandle(fileInfo, deleteFile, idx, fileName);
                // Marks the project for a Word refresh and as modified once the import has been
                // handled.
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }

        }

        /// <summary>
        ///  此过程用于处理选中的文件，只有符合要求的PDF 文件才能选中
        /// </summary>
        /// <param name="fileInfo">主要文件</param>
        /// <param name="deleteFile">如果主要文件已存在，就要先去掉原来文件</param>
        /// <param name="idx">文件序号</param>
        /// <param name="fileName">文件存放位置</param>
        public void FileImportHandle(AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileName)
        {

            if (!string.IsNullOrEmpty(fileName))
            {
                // 文件只保存到BidFile相关类型的文件夹
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.其他补疏资料 ? "其他补疏资料" : fileInfo.FileTypeStr;
                // Rows of type 其他补疏资料 go to a fixed folder of that name, others to a folder named
                // after FileTypeStr; the folder is created on first use.
                string storageDirectory = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + "\\";
                if (!Directory.Exists(storageDirectory))
                {
                    Directory.CreateDirectory(storageDirectory);
                }

                // Names are compared without extension across all rows, so "a.pdf" and "a.docx"
                // would collide.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(fileName)))
                {
                    MessageBoxService.Warning("文件名不能出现重复");
                    return;
                }

                // The content check applies only to a .pdf extension (any case); other extensions
                // skip it.
                if (System.IO.Path.GetExtension(fileName).ToLower() == ".pdf" && !FileHelper.IsPdfFile(fileName))
                {
                    MessageBoxService.Warning("请传入PDF格式的文件！");
                    return;
                }

                // 如果文件存在，删除

                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    // A row that already holds a file has the old copy removed, located from
                    // RelativePath before FileName and FileFormat are overwritten below.
                    string originFile = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(originFile))
                    {
                        FileHelper.DeleteFile(originFile);
                    }
                }
                // The copy keeps the source's file name, extension included.
                FileHelper.FileCopy(fileName, storageDirectory + Path.GetFileName(fileName));

                fileInfo.IsValueChange = true;
                // For "C:\x\report.pdf" this sets FileFormat to "PDF" and FileName to "report".
                fileInfo.FileFormat = Path.GetExtension(fileName).Trim('.').ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(fileName);

                // Once a file is attached, the row's type can no longer be changed.
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;

                // 如果是补充招标文件，修改
                if (fileInfo.FileType == AttachmentType.其他补疏资料)
                {
                    // Having any file of this type marks the project as a supplementary tender.
                    CurrentProjectInfo.IsSupplementTender = true;
                }

                // 导入一个文件后，带附件清单的投标文件要将里面的数据带进去
                var vm = GetVM<WordEditViewModel>();
                // Rebuilds the attachment table from the project and pushes it into the Word view,
                // then flags the attachment data for saving.
                var tables = new List<WordDataTable>();
                tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                vm.WordEditView.UpdateTable(tables);
                vm.IsAttachMentFileNeedSave = true;
            }
        }

        public override void OnDeleteRow(string id)
        {
            // Nothing happens unless the user confirms.
            if (MessageBoxService.YesNo("确定删除这个文件吗？"))
            {

                // 文件存在的话，删除
                AttachmentFileInfo row = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (row != null)
                {
                    // The stored copy is deleted before the row leaves the list.
                    string fileStr = CurrentProjectInfo.AttachmentDir + row.RelativePath;
                    if (File.Exists(fileStr))
                    {
                        FileHelper.DeleteFile(fileStr);
                    }

                    FileInfoList.Remove(row);

                    // 重新排序
                    int ind = 1;

                    // Renumbers from 1, so deleting row "2" of three leaves "1" and "2"; this
                    // keeps AddRow's Count+1 index unused.
                    foreach (AttachmentFileInfo row2 in FileInfoList)
                    {
                        row2.Idx = ind.ToString();
                        ind++;
                    }

                    // 如果是补充招标文件，要修改

                    if (row.FileType == AttachmentType.其他补疏资料)
                    {
                        // The supplement flag stays set only while another supplementary row
                        // still has a file attached.
                        CurrentProjectInfo.IsSupplementTender = FileInfoList.Any(x => x.FileType == AttachmentType.其他补疏资料 && !string.IsNullOrWhiteSpace(x.FileName));
                    }

                    // 删除完成后，刷新word  投标文件 word 缺失清单表格
                    var vm = GetVM<WordEditViewModel>();
                    var tables = new List<WordDataTable>();
                    tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                    // The Word attachment table is refreshed so it no longer lists the removed
                    // file.
                    vm.WordEditView.UpdateTable(tables);

                    CurrentProjectInfo.IsChangeed = true;
                    // Disables tender file generation after the list changes.
                    GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;

                }
            }

        }

        /// <summary>
        /// 预览pdf文件
        /// </summary>
        public override void Preview(AttachmentFileInfo file)
        {
            // Only rows with a file whose format equals ExtensionPdf can be previewed.
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == ExtensionPdf)
            {
                string previewFile = CurrentProjectInfo.AttachmentDir + file.RelativePath;

                if (File.Exists(previewFile))
                {
                    PDFPreviewViewModel vm = GetNewVM<PDFPreviewViewModel>();
                    vm.SetPdfPath("上传的附件", previewFile, true, false);
                    // Shows the PDF in a modal window opened through WindowManager.ShowDialog.
                    WindowManager.ShowDialog(vm);
                }
                else
                {
                    MessageBoxService.Warning("预览文件不存在！");
                }

            }
            else
            {
                MessageBoxService.Warning("上传的文件格式不正确，只能预览PDF文件！");
            }
        }

        public override void AddRow()
        {
            AttachmentFileInfo addRow = new AttachmentFileInfo();

            // With three rows the new one gets "4"; this depends on the renumbering done in
            // OnDeleteRow.
            addRow.Idx = (FileInfoList.Count() + 1).ToString();
            // A new row starts with its type editable, since ExecuteOpenFileDialog refuses rows
            // without a type.
            addRow.CanChangeFileType = true;
            addRow.IsValueChange = true;
            addRow.Operate = "Edit";
            addRow.CanChangeFileTypeNew = true;
            FileInfoList.Add(addRow);

            // Records which kind of Word content needs updating, and blocks file generation until
            // it is refreshed.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.更新导入的其它文件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }
    }
}
