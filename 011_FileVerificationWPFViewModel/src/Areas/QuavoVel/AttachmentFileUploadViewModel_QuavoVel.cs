/*
 * Manages the attachment list of a project for one business line. It copies chosen files into the
 * project's attachment folders and keeps the list rows, the edit-table data and the generated Word
 * documents in step. Init fills the shared FileInfoList and ProjectEditInfo, which every later
 * handler uses. Choosing a file for a row goes through ExecuteOpenFileDialog, which sends
 * bill-detail Excel files to ImportBillInfo and all other types to FileImportHandle. OnDeleteRow
 * and AddRow edit the list. Each change marks the project as changed and turns off tender
 * generation until the project is saved.
 */
using System;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Common;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ciac.EbidFile;
using FileVerification.Business;
using FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel
{
    /// <summary>
    /// Variant of the attachment upload view model that replaces initialisation, file import,
    /// deletion, preview and row adding, and adds a bill-detail import path.
    /// </summary>
    public class AttachmentFileUploadViewModel_QuavoVel : AttachmentFileUploadViewModel
    {
    

        /// <summary>
        /// 临时文件名
        /// </summary>
        string zbqdFileName = "zbqdTemp.xlsx";
        /// <summary>
        /// 该业务线的ProjectEditInfo，在该命名空间下只有一个逻辑代码(项目分类代码)的项目编辑对象
        /// </summary>
        ProjectEditInfo projectEditInfo;


        /// <summary>
        /// All dependencies are forwarded to the base view model; this class keeps no extra setup.
        /// </summary>
        public AttachmentFileUploadViewModel_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }
        public ProjectEditInfo ProjectEditInfo
        {
            get { return projectEditInfo; }
            set
            {
                // Assigning an equal object returns early, so no PropertyChanged is raised and
                // bound views are not refreshed needlessly.
                if (Equals(projectEditInfo, value)) return;
                projectEditInfo = value;
                OnPropertyChanged(() => ProjectEditInfo);
            }
        }

        public override void Init()
        {
            // FileInfoList refers to the project's own attachment collection, so rows added or
            // removed here change the project directly.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo(true);
            // When FormatHelper.SortIdxCompare returns true for the config version against "2201",
            // the Zbqd type is left out of the selectable file types; otherwise it sits between
            // BillZgjc and System.
            if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "2201", true))
            {
                FileTypeList = new List<string> { AttachmentType.自定义.ToString(), AttachmentType.BillZgjc.ToString(), AttachmentType.System.ToString() };
            }
            else
            {
                FileTypeList = new List<string> { AttachmentType.自定义.ToString(), AttachmentType.BillZgjc.ToString(), AttachmentType.Zbqd.ToString(), AttachmentType.System.ToString() };
            }
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // An unknown idx does nothing; no dialog opens.
            var fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null) return;
            if (fileInfo.FileType == AttachmentType.BillZgjc)
            {
                // The current row is already in the list, so a count above one means another
                // BillZgjc row exists.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.BillZgjc) > 1)
                {
                    MessageBoxService.Warning("工程量明细信息附件已经增加，只能增加一个");
                    return;
                }
                //只能上传Excel文件                
                ImportBillInfo(fileInfo);
            }
            else
            {
                //只能上传Excel文件
                if (FileInfoList.Count(f => f.FileType == AttachmentType.Zbqd) > 1)
                {
                    MessageBoxService.Warning("专用清单导入信息附件已经增加，只能增加一个");
                    return;
                }
                AttachmentFileInfo deleteFile = null;
                bool isDelete = true;
                // The text after "|" is used as the dialog's Excel file filter, and the attachment
                // type name is prefixed to the caption.
                var title = fileInfo.FileType.ToString() + "导入_请选择Excel文件(*.xls;*.xlsx)|*.xls;*.xlsx";
                var fileNames = MessageBoxService.ShowOpenFileDialog(title);
                // A zero-length result is treated as a cancelled dialog, and the project is left
                // unmarked.
                if (fileNames.Length == 0)
                {
                    return;
                }
                // deleteFile is null and isDelete is true here, so FileImportHandle looks up a
                // second BillZgjc row to remove only when this row itself is BillZgjc.
                FileImportHandle(FileInfoList, fileInfo, deleteFile, idx, fileNames, isDelete);
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;

            }
            // Reached after both branches, including when the bill import is cancelled or fails
            // inside its background handler.
            CurrentProjectInfo.IsChangeed = true;
            //生成标书文件设置为false，需先保存文件再生成标书
            GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }
        /// <summary>
        /// 工作量明细信息处理
        /// </summary>
        private void ImportBillInfo(AttachmentFileInfo a)
        {
            // The attachment row is captured by the local FileHandle below, so the row passed in
            // is the one that gets updated after a successful import.
            var fileType = a.FileType;
            string title = fileType.ToString() + "导入_请选择Excel文件(*.xls;*.xlsx)|*.xls;*.xlsx";
            var fileNames = MessageBoxService.ShowOpenFileDialog(title);
            if (string.IsNullOrEmpty(fileNames)) { return; }
            // FileHandle runs only through ShowSubBaseForm, which shows the "processing" form
            // while it works.
            ShowSubBaseForm(FileHandle, "正在处理...");
            //用本地方法，通过形参传递参数
            void FileHandle()
            {
                // A nullable result is needed because the check dialog can return null; only an
                // explicit true continues to the copy and update steps.
                bool? isCheckPass = false;
                //整理导入的文件
                List<CheckBillFileDataInfo> tableList = BillFileOperator_QuavoVel.PrepareCheckBillFileDataList(CurrentProjectInfo);
                //从导入文件中返回正确的文件数据
                BillFileZbqdDetailInfo detailInfo;
                // tableList is built from the project first and then filled from the chosen file
                // through ref, while detailInfo receives the parsed bill data used later.
                if (!BillFileOperator_QuavoVel.GetTenderBillDataFromBillZbqd(fileNames, ref tableList, out detailInfo))
                {
                    MessageBoxService.Error("清单Excel导入失败！");
                    return;
                }
                if (tableList != null && tableList.Count > 0)
                {
                    // Rows carry IsMatch as the string "false", not a bool, so any row with that
                    // text sends the list to the manual check dialog.
                    var firstError = tableList.Where(t => t.IsMatch == "false").FirstOrDefault();
                    if (firstError == null)
                    {
                        isCheckPass = true;//直接形成文件
                    }
                    else
                    {
                        //如果有错误，弹出错误检查窗口，进行修改
                        var billFileCheckInfoDialog = GetVM<BillFileCheckInfoViewModel>(false);
                        billFileCheckInfoDialog.BillFileCheckinfoList.ResetList(tableList);
                        // Whatever the user does in the check dialog decides the import; closing
                        // it without true stops at this point.
                        isCheckPass = ShowDialog(billFileCheckInfoDialog);
                    }
                }
                else
                {
                    isCheckPass = true;//直接形成文件
                }
                if (isCheckPass == true)
                {
                    //编辑回复文件到工程目录，复制选取的文件到工程目录下    
                    var fileRelativePath = Path.DirectorySeparatorChar + "便利贴";
                    string fileDirectoryPath = CurrentProjectInfo.AttachmentDir + fileRelativePath;
                    // The copy always gets the fixed name zbqdTemp.xlsx, so the row shows FileName
                    // "zbqdTemp" and format "XLSX" whatever name the user chose.
                    string fileName = fileDirectoryPath + Path.DirectorySeparatorChar + zbqdFileName;
                    if (!Directory.Exists(fileDirectoryPath))
                    {
                        Directory.CreateDirectory(fileDirectoryPath);
                    }
                    FileHelper.FileCopy(fileNames, fileName);

                    //更新界面显示的附件信息
                    a.IsValueChange = true;
                    a.FilePath = "便利贴";
                    a.FileFormat = Path.GetExtension(fileName).Trim('.').ToUpper();
                    a.FileName = Path.GetFileNameWithoutExtension(fileName);
                    //已添加的附件文件不可以变换文件类型
                    a.CanChangeFileType = false;
                    //更新编辑对象，清单将里面的数据取出。ZbqdViewModel会监视ProjectEditInfo.Main.ProjectTable变化而对应更新
                    BillFileOperator_QuavoVel.UpdateDataFromZbqd(ProjectEditInfo, detailInfo);
                    // Saving the tables right after UpdateDataFromZbqd writes the imported bill
                    // values into the project before the Word documents are rebuilt.
                    CurrentProjectInfo.SaveEditProjectTable(ProjectEditInfo.AllProjectTableList);
                    //更新所有的标书文件
                    var wordEditViewModel = GetVM<WordEditViewModel>(false);
                    // The edit info is reloaded before UpdateAllWord so the documents are
                    // regenerated from the freshly saved tables.
                    wordEditViewModel.WordEditView.ReloadEditInfo(false);
                    wordEditViewModel.UpdateAllWord(true, null, null);

                    wordEditViewModel.IsAttachMentFileNeedSave = true;
                }
            }
        }

        #region 树的增加、删除、刷新操作     

        /// <summary>
        /// 文件导入处理
        /// </summary>
        /// <param name="FileInfoList">附件列表对象</param>
        /// <param name="fileInfo">文件信息对象</param>
        /// <param name="deleteFile">待删除的文件信息对象</param>
        /// <param name="idx">导入文件编号，为要导入文档对应的Idx</param>
        /// <param name="fileNames">导入文件名</param>
        /// <param name="isDelete">true删除文件信息；false不删除文件信息</param>
        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList, AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {


            //修改上传文件对应的文件名
            if (deleteFile == null && fileInfo.FileType == AttachmentType.BillZgjc)
            {
                //其它附件，防止重复的情况
                deleteFile = FileInfoList.Where(f => f.Idx != idx && f.FileType == AttachmentType.BillZgjc).FirstOrDefault();
            }
            // fileNames is a single path string; an empty one skips the copy and, through
            // isDelete, the removal of any other BillZgjc row.
            string path = fileNames;
            if (path.Length > 0)
            {
                // The target subfolder depends on type: System goes to "便利贴", Zbqd to "系统文件" and
                // every other type to "回复文件".
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.System ? "便利贴" : "回复文件";
                if (fileInfo.FileType == AttachmentType.Zbqd)
                {
                    fileInfo.FilePath = "系统文件";
                }
                //编辑回复文件到工程目录，复制选取的文件到工程目录下    
                var fileRelativePath = fileInfo.FilePath;
                // For example, a 自定义 row importing report.pdf is copied to AttachmentDir + "回复文件"
                // + separator + "report.pdf", and the row gets FileFormat "PDF" and FileName
                // "report".
                string fileDirectoryPath = CurrentProjectInfo.AttachmentDir + fileRelativePath + Path.DirectorySeparatorChar;
                if (!Directory.Exists(fileDirectoryPath))
                {
                    Directory.CreateDirectory(fileDirectoryPath);
                }
                // Names are compared without extension across all rows, so a.pdf is rejected when
                // a row named "a" already exists, even with another format.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path)))
                {
                    MessageBoxService.Warning("导入文件名称重复，请重新命名文件后重新点击导入");
                    return;

                }
                // A file with a .pdf extension is rejected when FileHelper.IsPdfFile returns
                // false, and nothing has been copied or deleted by this point.
                if (Path.GetExtension(path).ToLower() == ".pdf" && !FileHelper.IsPdfFile(path))
                {
                    MessageBoxService.Warning("导入附件错误,PDF保存的类型不是图片类型，请重新选择");
                    return;
                }
                //先删除原有的标书附件
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    // The row's previously stored file is removed from disk before the new copy,
                    // so a row points at one file at a time.
                    string path2 = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(path2))
                    {
                        FileHelper.DeleteFile(path2);
                    }
                }
                FileHelper.FileCopy(path, fileDirectoryPath + Path.GetFileName(path));

                fileInfo.IsValueChange = true;
                fileInfo.FileFormat = Path.GetExtension(path).Trim('.').ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                // Importing a System attachment marks the project as a supplementary tender;
                // OnDeleteRow clears this again when the last named System row is removed.
                if (fileInfo.FileType == AttachmentType.System)
                {
                    CurrentProjectInfo.IsSupplementTender = true;
                }
                var wordEditViewModel = GetVM<WordEditViewModel>(false);
                //同时在Word中增加附录的列表
                List<WordDataTable> tables = new List<WordDataTable>();
                // Only the attachment list table in Word is rebuilt here, not the whole document
                // set as in the bill import.
                tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                wordEditViewModel.WordEditView.UpdateTable(tables);
                wordEditViewModel.IsAttachMentFileNeedSave = true;
            }
            else
            {
                isDelete = false;
            }
            // The other BillZgjc row goes through OnDeleteRow, so the user is asked to confirm
            // before it is removed.
            if (isDelete && deleteFile != null)
            {
                OnDeleteRow(deleteFile.Idx);
            }
        }

        public override void OnDeleteRow(string id)
        {
            // Nothing is deleted or marked changed unless the user answers yes.
            if (MessageBoxService.YesNo("是否要删除该附件？"))
            {
                var deleteFile = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (deleteFile != null)
                {
                    string filePath = CurrentProjectInfo.AttachmentDir + deleteFile.RelativePath;
                    if (File.Exists(filePath))
                    {
                        FileHelper.DeleteFile(filePath);
                    }
                    FileInfoList.Remove(deleteFile);
                    // Idx values are renumbered from 1 so AddRow's count-plus-one stays unique;
                    // for example, deleting "2" from rows "1","2","3" leaves "1","2", and the next
                    // added row gets "3".
                    int index = 1;
                    foreach (var item in FileInfoList)
                    {
                        item.Idx = index.ToString();
                        index++;
                    }

                    // A bill-detail attachment feeds the project tables, so removing it rebuilds
                    // all Word documents instead of only the attachment table.
                    if (deleteFile.FileType == AttachmentType.BillZgjc)
                    {
                        ShowSubBaseForm(FileHandle, "正在处理...");
                        void FileHandle()
                        {
                            //如果是清单内容附件，则需要对清单中的申报员手工填写、估算员手工填写、结果和备注填写的内容清除掉
                            BillFileOperator_QuavoVel.UpdateDataFromZbqd(ProjectEditInfo, new BillFileZbqdDetailInfo());
                            // An empty detail object passed to UpdateDataFromZbqd clears the
                            // imported values, and the tables are saved before Word is regenerated
                            // from them.
                            CurrentProjectInfo.SaveEditProjectTable(ProjectEditInfo.AllProjectTableList);

                            #region 更新word
                            var wordEditVideModel = GetVM<WordEditViewModel>(false);
                            wordEditVideModel.UpdateAllWord(true, null, null);
                            #endregion  
                        }
                    }
                    else
                    {
                        #region 同时在Word中增加附录的列表
                        // Removing the last uploaded System attachment undoes the
                        // supplementary-tender flag set during import.
                        if (deleteFile.FileType == AttachmentType.System && !FileInfoList.Any(f => f.FileType == AttachmentType.System && !string.IsNullOrWhiteSpace(f.FileName)))
                        {
                            // Only rows with a non-blank FileName count as uploaded System
                            // attachments, so empty System rows do not keep the flag set.
                            CurrentProjectInfo.IsSupplementTender = false;

                        }
                        var wordEditViewModel = GetVM<WordEditViewModel>(false);
                        List<WordDataTable> tables = new List<WordDataTable>();
                        tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                        wordEditViewModel.WordEditView.UpdateTable(tables);
                        #endregion
                    }

                    CurrentProjectInfo.IsChangeed = true;
                    //生成标书文件设置为false，需先保存文件再生成标书
                    GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }
        #endregion       

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="file"></param>
        public override void Preview(AttachmentFileInfo file)
        {
            // path stays null for a null file, and the condition below then shows the missing-file
            // warning.
            string path = file == null ? null : CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(path))
            {
                // PDFs open in the PDF preview dialog whatever their attachment type; a non-PDF
                // file is shown in the grid preview only when it is BillZgjc, and other formats
                // open nothing.
                if (file.FileFormat.ToUpper() == "PDF")//如果是PDF格式文件，则直接打开PDF文件
                {
                    PDFPreviewViewModel pdfWindow = GetNewVM<PDFPreviewViewModel>(false);
                    pdfWindow.SetPdfPath("查看文件", path, true, false);
                    WindowManager.ShowDialog(pdfWindow);

                }
                else if (file.FileType == AttachmentType.BillZgjc)//否则查看EXCEL文件，以显示在窗体的datagrid中
                {
                    BillDataFilePreviewViewModel m = GetVM<BillDataFilePreviewViewModel>(false);
                    m.Init(path);
                    WindowManager.ShowDialog(m);
                }
            }
            else
            {
                MessageBoxService.Warning("文件不存在！");

            }
        }

        /// <summary>
        /// 添加行
        /// </summary>
        public override void AddRow()
        {
            //index为在已有数量上加一 
            var Idx = (FileInfoList.Count() + 1).ToString();
            // The new row has no file yet; it gets FileName, FilePath and FileFormat only when a
            // file is imported through ExecuteOpenFileDialog.
            AttachmentFileInfo file = new AttachmentFileInfo();
            file.Idx = Idx;
            //文件类型可下拉选择
            file.CanChangeFileType = true;
            file.IsValueChange = true;
            file.Operate = "删除向导文件";
            var generate = GetVM<GenerateTenderFileViewModel>(false);
            file.FileType = AttachmentType.自定义;            
            file.CanChangeFileTypeNew = true;
            //增加一行，即增加一个附件文件
            FileInfoList.Add(file);
            // Both flags are combined so the next Word update refreshes the bill base information
            // as well as the attachment section.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.BillBaseInfo | BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            //如果增加附件需要更新word，则是添加工程量信息，这个具体是word中的工程量信息，而不是附件列表有变化。
            CurrentProjectInfo.IsNeedUpdateWord = true;
            //生成标书文件设置为false，需先保存文件再生成标书
            GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }
}
