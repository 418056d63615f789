/*
 * Manages the attachment table of a tender project: rows are added, filled from a file dialog,
 * replaced, previewed and deleted. Each selected file is copied into a per-type subfolder under
 * the project's AttachmentDir, and the row stores its name, format and relative location. After
 * every change the attachment table in the Word editor view model is rebuilt, the project is
 * flagged as changed, and tender file generation is disabled until regenerated. Init must run
 * first, since every other method works on the FileInfoList it assigns.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Welvovio
{

    public class AttachmentFileUploadViewModel_Welvovio : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_Welvovio(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        ProjectEditInfo _ProjectEditInfo;

        /// <summary>
        /// Raises a change notification only when the new value differs by Equals, so setting the
        /// same instance again is silent.
        /// </summary>
        public ProjectEditInfo ProjectEditInfo
        {
            get => _ProjectEditInfo; set
            {
                if (Equals(_ProjectEditInfo, value))
                {
                    return;
                }
                _ProjectEditInfo = value;
                OnPropertyChanged(nameof(ProjectEditInfo));
            }
        }

        public override void Init()
        {
            // Rows shown in the grid are the project's attachment list, and new rows from AddRow
            // are added to it.
            this.FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;
            this.ProjectEditInfo = this.CurrentProjectInfo.GetEditInfo(true);

            // Only these two attachment types are offered for selection in the type column.
            this.FileTypeList = new List<string>() { AttachmentType.资格预审文件.ToString(), AttachmentType.补遗文件.ToString() };
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // An Idx with no matching row ends the call without a message.
            var fileInfo = this.FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null)
            {
                return;
            }

            // The dialog is refused once more than one row of type 报名时间补充通知 exists.
            if (this.FileInfoList.Count(f => f.FileType == AttachmentType.报名时间补充通知) > 1)
            {
                this.MessageBoxService.Warning("已上传报名时间补充文件，无法添加新的文件");
                return;
            }

            AttachmentFileInfo deleteFile = null;
            var isDelete = true;

            // Dialog filter labelled with the row's type, accepting .pdf, .docx and .doc files.
            string filter = fileInfo.FileType + "(PDF;WORD文件|*.pdf;*.docx;*.doc)|*.pdf;*.docx;*.doc";
            string openFileName = MessageBoxService.ShowOpenFileDialog(filter);
            // An empty name is treated as no selection and nothing changes.
            if (openFileName.Length == 0)
            {
                return;
            }
            FileImportHandle(this.FileInfoList, fileInfo, deleteFile, idx, openFileName, isDelete);
            this.CurrentProjectInfo.IsNeedUpdateWord = true;
            this.CurrentProjectInfo.IsChangeed = true;

            this.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }

        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList, AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            var path = fileNames;
            if (path.Length > 0)
            {
                // The subfolder depends only on the type: 补遗文件 rows go to one folder, every other
                // type to the 资格预审文件 folder.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.补遗文件 ? @"补遗文件\" : @"资格预审文件\";
                var dir = this.CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + @"\";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                int i = 1;
                // Names are compared without extension against every row, including the one being
                // filled, so "a.pdf" is refused when any row already holds "a.docx".
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path)))
                {
                    this.MessageBoxService.Warning("附件列表中已存在相同名称的文件");

                    isDelete = false;
                    return;
                }

                // The extension test ignores case; a PDF that fails FileHelper.IsPdfFile is
                // rejected before any file is touched.
                if (Path.GetExtension(path).ToLower() == ".pdf" && !FileVerification.Common.FileHelper.IsPdfFile(path))
                {
                    this.MessageBoxService.Warning("请选择打印版的招标文件，该版招标文件未加密!");
                    isDelete = false;
                    return;
                }

                // Both checks run before this step, so a rejected file leaves the row's previous
                // copy in place; an accepted one deletes it before copying.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    var oldFilePath = this.CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(oldFilePath))
                    {
                        File.Delete(oldFilePath);
                    }
                }

                FileVerification.Common.FileHelper.FileCopy(path, dir + Path.GetFileName(path));

                fileInfo.IsValueChange = true;
                // For "Spec.Docx" this gives FileFormat "DOCX" and FileName "Spec"; Preview later
                // relies on FileFormat to pick the viewer.
                fileInfo.FileFormat = Path.GetExtension(path).Trim('.').ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;

                if (fileInfo.FileType == AttachmentType.补遗文件)
                {
                    // OnDeleteRow resets this flag once no filled 补遗文件 row remains.
                    this.CurrentProjectInfo.IsSupplementTender = true;
                }

                {
                    // Rebuilds the attachment table in the Word editor from the project and marks
                    // it for saving; OnDeleteRow repeats the same block.
                    var w = this.GetVM<WordEditViewModel>();
                    var tables = new List<WordDataTable>();
                    tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    w.WordEditView.UpdateTable(tables);
                    w.IsAttachMentFileNeedSave = true;
                }

                i++;

                return;
            }
            isDelete = false;
        }

        /// <summary>
        /// 删除一行
        /// </summary>
        public override void OnDeleteRow(string id)
        {
            if (this.MessageBoxService.YesNo("是否删除选中附件，删除不可撤回？(若需要修改则点击'更改'按钮)"))
            {
                var x = this.FileInfoList.Where(f => f.Idx == id).FirstOrDefault();
                if (x != null)
                {
                    // The copied file is removed from disk before its row leaves the list.
                    var path = this.CurrentProjectInfo.AttachmentDir + x.RelativePath;
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }

                    this.FileInfoList.Remove(x);

                    // Idx values are renumbered from 1 so they stay contiguous, e.g. deleting row
                    // 2 of 1,2,3 leaves 1,2; AddRow depends on this by using count + 1.
                    int i = 1;
                    foreach (var item in this.FileInfoList)
                    {
                        item.Idx = i.ToString();
                        i++;
                    }

                    // Deleting an addendum clears the supplement flag only when no other
                    // uploaded addendum rows remain.
                    if (x.FileType == AttachmentType.补遗文件 && !this.FileInfoList.Any(f => f.FileType == AttachmentType.补遗文件 && !string.IsNullOrWhiteSpace(f.FileName)))
                    {
                        this.CurrentProjectInfo.IsSupplementTender = false;
                    }
                    {
                        var w = this.GetVM<WordEditViewModel>();
                        var tables = new List<WordDataTable>();
                        tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                        w.WordEditView.UpdateTable(tables);
                        w.IsAttachMentFileNeedSave = true;
                    }

                    this.CurrentProjectInfo.IsChangeed = true;

                    this.CurrentProjectInfo.IsChangeed = true;
                    this.GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // Files are looked up under AttachmentDir by the row's RelativePath.
            var path = this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(path))
            {
                // PDFs open in a modal PDF viewer; rows of type 报价文件填报信息 open the bill preview;
                // other formats that exist open nothing.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var pdf = this.GetNewVM<PDFPreviewViewModel>();
                    pdf.SetPdfPath("文件查看", path);
                    this.WindowManager.ShowDialog(pdf);
                }
                else if (file.FileType == AttachmentType.报价文件填报信息)
                {
                    var billFile = this.GetVM<BillDataFilePreviewViewModel>();
                    billFile.Init(path);
                    this.WindowManager.ShowDialog(billFile);
                }

            }
            else
            {
                MessageBoxService.Warning("文件不存在！");
            }
        }

        public override void AddRow()
        {
            var newFile = new AttachmentFileInfo();
            // The new Idx is count + 1, which matches the numbering kept by OnDeleteRow.
            newFile.Idx = (this.FileInfoList.Count() + 1).ToString();
            newFile.CanChangeFileType = true;

            newFile.IsValueChange = true;

            newFile.Operate = "选择文件";
            var projectVM = this.GetVM<GenerateTenderFileViewModel>();

            // New rows default to 资格预审文件, and the type stays changeable until a file is imported.
            newFile.FileType = AttachmentType.资格预审文件;

            newFile.CanChangeFileTypeNew = true;
            this.FileInfoList.Add(newFile);
            // Marks the Word document for a table-add update and blocks generation until it is
            // rebuilt.
            this.CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.AddTable;
            this.CurrentProjectInfo.IsChangeed = true;

            this.CurrentProjectInfo.IsNeedUpdateWord = true;
            this.GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }
    }

}
