/*
 * View models for one area: one appends child rows under an evaluation tree entry, the other keeps
 * the project's attachment list and the files behind it. Uploads start in ExecuteOpenFileDialog.
 * It sends bill data rows to ImportBillDataFile and other types to FileImportHandle. Both copy the
 * chosen file under CurrentProjectInfo.AttachmentDir, fill in the row's path, format and name, and
 * rebuild the attachment table in WordEditViewModel. Deleting a row removes its file and renumbers
 * Idx, and AddRow depends on that numbering for the next index. The add, upload and delete paths
 * flag the project as changed and set IsCanGenrateFile to false on GenerateTenderFileViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using FileVerification.EnvironmentUtil;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common.Tree;


namespace FileVerification.WPF.ViewModel.Areas.Jalnolix
{
    /// <summary>
    /// Tree-table view model for this area that adds child rows under an existing
    /// PrimaryEvaluateInfo entry.
    /// </summary>
    public class PrimaryEvaluateTableViewModel_Jalnolix : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_Jalnolix(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        { 
        }
       
        /// <summary>
        /// Appends one child row to info. Its index comes from the highest existing child, or is
        /// "&lt;Idx&gt;-1" when info has no children yet.
        /// </summary>
        private void AddRow(PrimaryEvaluateInfo info)
        {
            string showIdx = "";
            string parentIdx = "";
            if(info.Children!=null&&info.Children.Count>0)
            {
                // The highest child is picked by Idx with dashes removed and parsed as an int. For
                // children "3-2" and "3-10" this compares 32 with 310, so "3-10" wins. An Idx that
                // is not numeric once its dashes are gone makes int.Parse throw.
                PrimaryEvaluateInfo maxInfo = info.Children.OrderByDescending(o => int.Parse(o.Idx.Replace("-", ""))).First();
                // ShowIdx is split on '.' or '-', and part [1] must parse as an int, so a
                // ShowIdx with neither separator or a non-numeric part throws here. For ShowIdx "3.4" the new
                // index is "3-5".
                showIdx = maxInfo.ShowIdx.Split('.', '-')[0] + "-" + (int.Parse(maxInfo.ShowIdx.Split('.', '-')[1]) + 1).ToString();
                parentIdx = showIdx;
            }
            else
            {
                // A parent without children gets a new collection and is flagged as an expandable,
                // expanded branch, so the added child is shown at once.
                info.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                info.IsHasChild = true;
                info.IsExpand = true;
                // For a parent with Idx "3" the first child becomes "3-1".
                showIdx = info.Idx + "-"+1.ToString();
                parentIdx = showIdx;
            }
            // The child sits one Level below its parent and links to it through ParentIdx. It
            // starts with no children, collapsed and enabled.
            info.Children.Add(new PrimaryEvaluateInfo() { Idx = showIdx, ShowIdx = parentIdx
                , IsHasChild = false, ParentIdx = info.Idx, Level = info.Level + 1, IsExpand = false,IsEnabled=true});

        }
         

    }

    //附件上传
    public class AttachmentFileUploadViewModel_Jalnolix : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Fixed name for every imported bill data file, so a later import overwrites the copy from
        /// an earlier one.
        /// </summary>
        private string FileNewName = "投标文件格式模板(新).xml";
        public AttachmentFileUploadViewModel_Jalnolix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
           
        }
        /// <summary>
        /// Binds the list to the project's attachments and loads the edit info that OnDeleteRow
        /// later saves. It also picks which attachment types the user may choose.
        /// </summary>
        public override void Init()
        {
            this.FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;
            // Uses ProjectInfoViewModel's edit info when it has one, otherwise builds it from the
            // current project.
            this.ProjectEditInfo = this.GetVM<ProjectInfoViewModel>(false).ProjectEditInfo??this.CurrentProjectInfo.GetEditInfo(true);
            // When SortIdxCompare returns true for the config version against "16.0", the
            // 主要组织机构诚信承诺函 type is left out of the choices.
            if(FormatHelper.SortIdxCompare(this.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "16.0",true))
            {
            this.FileTypeList = new List<string>() { AttachmentType.投标文件模板.ToString(),AttachmentType.清单数据文件.ToString(),AttachmentType.其他附件.ToString() };

            }
            else
            {
                this.FileTypeList = new List<string>() { AttachmentType.投标文件模板.ToString(), AttachmentType.清单数据文件.ToString(),AttachmentType.主要组织机构诚信承诺函.ToString(), AttachmentType.其他附件.ToString() };
            }
        }


        private ProjectEditInfo projectEditInfo;

        public ProjectEditInfo ProjectEditInfo
        {
            get { return projectEditInfo; }
            set
            {
                // Equal values return early, so no redundant change notification is raised.
                if (object.Equals(projectEditInfo, value))
                {
                    return;
                }
                projectEditInfo = value;
                OnPropertyChanged("ProjectEditInfo");
            }
        }
        /// <summary>
        /// Entry point for the upload icon on the row with this idx. An unknown idx does nothing.
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
            AttachmentFileInfo file = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (file == null) { return; }
            if (file.FileType == AttachmentType.清单数据文件)
            {
                // A bill data upload is refused while the list already holds more than one row of
                // that type.
                if (FileInfoList.Count(f=>f.FileType== AttachmentType.清单数据文件)>1)
                {
                    this.MessageBoxService.Warning("清单数据文件只能上传一份！");
                    return;
                }
                ImportBillDataFile(file);
            }
            else
            {
                // Every upload on this branch is refused while the list holds more than one
                // 主要组织机构诚信承诺函 row, whatever the type of the chosen row.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.主要组织机构诚信承诺函) > 1)
                {
                    this.MessageBoxService.Warning("主要组织机构诚信承诺函只能上传一份！");
                    return;
                }
                AttachmentFileInfo deleteFile = null;
                bool isDelete = true;

                string title = file.FileType.ToString() + "附件";
                string fileNames = this.MessageBoxService.ShowOpenFileDialog(title);

                // An empty selection means the dialog was cancelled, so nothing is imported and no
                // flags change.
                if (fileNames.Length == 0)
                {
                    return;
                }
                FileImportHandle(FileInfoList, file, deleteFile, idx, fileNames, isDelete);

                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }
            CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }

        /// <summary>
        /// Copies the file at fileNames into a type-specific folder under AttachmentDir and updates
        /// fileInfo to describe it. When isDelete stays true, it then offers to delete deleteFile.
        /// </summary>
        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList, AttachmentFileInfo fileInfo,
            AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            // With no deleteFile given, a bill data row looks up another bill data row with a
            // different Idx as the one to remove after a successful import.
            if (deleteFile == null && fileInfo.FileType == AttachmentType.清单数据文件)
            {
                deleteFile = FileInfoList.Where(f => f.Idx != idx && f.FileType == AttachmentType.清单数据文件).FirstOrDefault();
            }
            var path = fileNames;
            if (path.Length > 0)
            {
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.其他附件 ? "\\投投资/" : "\\招招标/";
                if (fileInfo.FileType == AttachmentType.主要组织机构诚信承诺函)
                {
                    fileInfo.FilePath = "\\专专/";
                }


                var curDir = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + "/";
                if (!System.IO.Directory.Exists(curDir))
                {
                    System.IO.Directory.CreateDirectory(curDir);
                }
                int i = 1;
                // Names are compared without extension, so uploading "a.docx" is refused when
                // "a.pdf" is already listed.
                if (FileInfoList.Any(f => f.FileName == System.IO.Path.GetFileNameWithoutExtension(path)))
                {
                    this.MessageBoxService.Warning("有相同名称的文件无法上传！");
                    isDelete = false;
                    return;
                }
                // The extension check ignores case. A .pdf that FileHelper.IsPdfFile rejects is
                // refused before anything on disk is touched.
                if (System.IO.Path.GetExtension(path).ToLower() == ".pdf")
                {
                    if (!FileHelper.IsPdfFile(path))
                    {
                        this.MessageBoxService.Warning("选中的pdf文件已加密，请选择未加密可复制的文件进行上传！");
                        isDelete = false;
                        return;

                    }
                }
                // The row's previous file is deleted only after all checks pass, so a rejected
                // upload leaves the old attachment in place.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))//删除默认附件
                {
                    string _delPath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (System.IO.File.Exists(_delPath))
                    {
                        System.IO.File.Delete(_delPath);
                    }
                }
                FileHelper.FileCopy(path,curDir + System.IO.Path.GetFileName(path));
                fileInfo.IsValueChange = true;
                // For "report.docx" the row gets FileFormat "DOCX" and FileName "report".
                fileInfo.FileFormat = System.IO.Path.GetExtension(path).Trim('.').ToUpper();
                fileInfo.FileName = System.IO.Path.GetFileNameWithoutExtension(path);
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                // An uploaded 其他附件 file marks the project as a supplement tender. OnDeleteRow
                // clears this flag again.
                if (fileInfo.FileType == AttachmentType.其他附件)
                {
                    CurrentProjectInfo.IsSupplementTender = true; ;
                }
                // Rebuilds the attachment table from CurrentProjectInfo and pushes it into the
                // Word editor, then marks the attachments as needing a save.
                var wordEditVM = this.GetVM<WordEditViewModel>(false);
                List<WordDataTable> tableList = new List<WordDataTable>();
                tableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                wordEditVM.WordEditView.UpdateTable(tableList);
                wordEditVM.IsAttachMentFileNeedSave = true;
                i++;
            }
            else
            {
                isDelete = false;
            }
            // This runs only when a file was imported. Deletion goes through OnDeleteRow, which
            // asks for confirmation again.
            if (isDelete)
            {
                if (deleteFile != null)
                {
                    this.OnDeleteRow(deleteFile.Idx);
                }
            }
        }
        /// <summary>
        /// After a confirmed delete, removes the row's file from disk, drops the row and renumbers
        /// the rest. It then refreshes either the evaluation or the attachment table.
        /// </summary>
        public override void OnDeleteRow(string id)
        {
            if (this.MessageBoxService.YesNo("确定删除附件?"))
            {
                AttachmentFileInfo file = this.FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (file != null)
                {
                    string filePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (System.IO.File.Exists(filePath)) { System.IO.File.Delete(filePath); }
                    FileInfoList.Remove(file);
                    int i = 1;
                    // Renumbering keeps Idx at 1..n, which AddRow's Count+1 relies on. Deleting
                    // row 2 of 1,2,3 leaves 1,2, and the next added row gets 3.
                    foreach (var item in FileInfoList) { item.Idx = i.ToString(); i++; }
                    if (file.FileType == AttachmentType.清单数据文件)
                    {
                        // Removing the bill data file shows a sub form. Its callback saves the
                        // project tables from ProjectEditInfo and regenerates all Word content.
                        this.ShowSubBaseForm(() => { this.CurrentProjectInfo.SaveEditProjectTable(this.ProjectEditInfo.AllProjectTableList); this.GetVM<WordEditViewModel>(false).UpdateAllWord(true); }, "清单数据文件已删除，请重新评估!");
                    }
                    else
                    {
                        if (file.FileType == AttachmentType.其他附件 && !FileInfoList.Any(f => f.FileType == AttachmentType.其他附件 && !string.IsNullOrWhiteSpace(f.FileName)))
                        {
                            // Clears the supplement flag when the last uploaded "other" attachment
                            // is removed.
                            CurrentProjectInfo.IsSupplementTender = false; ;
                        }
                        var wordEditVM = this.GetVM<WordEditViewModel>(false);
                        List<WordDataTable> tableList=new List<WordDataTable>();
                        tableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                        wordEditVM.WordEditView.UpdateTable(tableList);
                    }
                    this.CurrentProjectInfo.IsChangeed = true;

                    this.GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }

        }
        /// <summary>
        /// Opens PDFs in a PDF preview dialog and bill data files in their own preview. Other
        /// existing files get no preview and no warning.
        /// </summary>
        public override void Preview(AttachmentFileInfo file)
        {
            string relativeName = this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && System.IO.File.Exists(relativeName))
            {
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var pdfVM = GetNewVM<PDFPreviewViewModel>(false);
                    pdfVM.SetPdfPath("附件预览", relativeName, true, false);
                    this.WindowManager.ShowDialog(pdfVM);
                }
                else if (file.FileType == AttachmentType.清单数据文件)
                {
                    var vm  = this.GetVM<BillDataFilePreviewViewModel>(false);
                    vm.Init(relativeName);
                    this.WindowManager.ShowDialog(vm);
                }
            }
            else
            {
                this.MessageBoxService.Warning(ConstString.NoFile);
            }
        }

        /// <summary>
        /// Appends an empty row with the next Idx, type 投标文件模板 and a prompt to upload. It marks the
        /// project as needing a Word update of the basic project info.
        /// </summary>
        public override void AddRow()
        {
            AttachmentFileInfo file = new AttachmentFileInfo();
            file.Idx = (this.FileInfoList.Count() + 1).ToString();
            file.CanChangeFileType = true;
            file.IsValueChange = true;
            file.Operate = "请点击右边图标上传对应的附件";
            this.GetVM<GenerateTenderFileViewModel>(false);
            file.FileType = AttachmentType.投标文件模板;
            file.CanChangeFileTypeNew = true;

            this.FileInfoList.Add(file);
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.项目基本信息;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            this.GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }
       
        /// <summary>
        /// Checks the chosen file against the BillDataModel.xsd schema in the application folder,
        /// and refuses it on any validation error. A valid file is copied under FileNewName and the
        /// attachment table is refreshed.
        /// </summary>
        private void ImportBillDataFile(AttachmentFileInfo file)
        {
            string title = AttachmentType.清单数据文件.ToString() + "附件";
            string fileName = this.MessageBoxService.ShowOpenFileDialog(title);
            if (!string.IsNullOrEmpty(fileName))
            {
                var TemplatePath = AppDomain.CurrentDomain.BaseDirectory + "Templete/BillDataModel.xsd";
                var errors = XsdValidate.Validate(fileName, TemplatePath);
                if (errors.Count > 0)
                {
                    this.MessageBoxService.Warning("该清单数据文件模板格式不符合要求，具体内容请参考清数模板文件！");
                    return;
                }
                //N1生成默认名称
                var curDir = CurrentProjectInfo.AttachmentDir + "\\投标文件资料/"; 
                // The source file's own name is dropped. The row's FileName becomes FileNewName
                // without its .xml extension.
                string savePath = curDir + FileNewName;
                if (!System.IO.Directory.Exists(curDir))
                {
                    System.IO.Directory.CreateDirectory(curDir);
                }
                FileHelper.FileCopy(fileName, savePath);
                file.IsValueChange = true;
                // FilePath names the same folder as curDir, the folder the file was
                // copied to.
                file.FilePath = "\\投标文件资料/";
                file.FileFormat = System.IO.Path.GetExtension(savePath).Trim('.').ToUpper();
                file.FileName = System.IO.Path.GetFileNameWithoutExtension(savePath);
                file.CanChangeFileType = false;
                var wordEditVM = this.GetVM<WordEditViewModel>(false);
                List<WordDataTable> tableList = new List<WordDataTable>();
                tableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                wordEditVM.WordEditView.UpdateTable(tableList);
                wordEditVM.IsAttachMentFileNeedSave = true;
            }
        }
    }

}
