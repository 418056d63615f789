/*
 * Manages a project's attachment list for the RalvaDex area. Init binds the list to the current
 * project, loads the edit data and picks which file types a row may take. Choosing a file for a
 * row goes one of two ways: a 投标文件 row reads and checks data from the chosen file before copying
 * it, and any other row is copied into the project's attachment folder. Adding, importing and
 * deleting rows set CurrentProjectInfo.IsChangeed, turn off IsCanGenrateFile on
 * GenerateTenderFileViewModel and refresh Word content through WordEditViewModel. ProjectEditInfo
 * is only set in Init, and both the tender import and tender deletion use it.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex
{
    /// <summary>
    /// 资料文件添加类
    /// </summary>
    public class AttachmentFileUploadViewModel_RalvaDex : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_RalvaDex(IWindowManager windowManager, IMessageBoxService messageBoxService) :
            base(windowManager, messageBoxService)
        {
            // A fixed target name for imported tender files: the chosen file is copied under this
            // name, not its own, and the row's FileName and FileFormat come from it.
            _supplementEbidCode = "SUPPLEMENT_TENDER_FILE_NAME";
        }

        #region  _projectEditInfo
        //编辑数据
        private FileVerification.Model.ProjectEditInfo _projectEditInfo = null;
        /// <summary>
        /// 编辑数据
        /// </summary>
        public FileVerification.Model.ProjectEditInfo ProjectEditInfo
        {
            get { return _projectEditInfo; }
            set
            {
                // Skips the change notification when the same value is assigned again.
                if (Equals(_projectEditInfo, value))
                {
                    return;
                }
                _projectEditInfo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ProjectEditInfo"));
            }
        }

        #endregion

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            // Rows shown here come from the current project's attachment list, so later add,
            // delete and renumber steps act on that list.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            // Kept so the tender import and tender deletion can write table data back through
            // SaveEditProjectTable.
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo(true);

            //如果是标准合同范本（合同文本版词），则不需要组成合同
            if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion,
                FileVerificationConmon.StandardFileVersion, true))
            {
                FileTypeList = new List<string>
                {
                    AttachmentType.明细表.ToString(),
                    AttachmentType.投标文件.ToString(),
                    
                    AttachmentType.投标函附录.ToString()

                };
            }
            else
            {
                FileTypeList = new List<string>
                {
                     AttachmentType.明细表.ToString(),
                     AttachmentType.投标文件.ToString(),
                     AttachmentType.商务投标文件中的组成合同.ToString(),
                     AttachmentType.投标函附录.ToString(),
                     
                };
            }
        }

        /// <summary>
        /// 执行添加资料文件
        /// </summary>
        /// <param name="idx"></param>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // An unknown idx returns with no prompt and no change.
            AttachmentFileInfo attachFileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (attachFileInfo == null)
            {
                return;
            }
            //是投标文件添加时会触发解析
            if(attachFileInfo.FileType == AttachmentType.投标文件)
            {
                // The count includes this row, so the warning only appears when a second row also
                // has the tender type. For example, two such rows give a count of 2 and block the
                // import.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.投标文件) > 1)
                { //只允许有一个投标文件
                    MessageBoxService.Warning("投标文件只能有一份");
                    return;
                }
                this.SupplementToTenderHandle(attachFileInfo);
            }
            else
            {
                // This check runs for every non-tender row, so with two composition-contract rows
                // even a 明细表 row cannot take a file.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.商务投标文件中的组成合同) > 1)
                {
                    MessageBoxService.Warning("商务投标文件中的组成合同只能有一份");
                    return;
                }
                AttachmentFileInfo deleteFile = null;
                string fileText = attachFileInfo.FileType.ToString() + "文件(*.doc,*.docx,*.pdf)|*.doc;*.docx;*.pdf";
                string fileNames = MessageBoxService.ShowOpenFileDialog(fileText);
                // An empty result, as when the dialog is cancelled, leaves the row and the project
                // flags unchanged.
                if (fileNames.Length == 0)
                {
                    return;
                }
                bool isDelete = true;
                // deleteFile starts as null. Because this row is not the tender type,
                // FileImportHandle does not look one up, so no other row is removed here.
                this.FileImportHandle(FileInfoList, attachFileInfo, deleteFile, idx, fileNames, isDelete);
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }
            // Runs after either branch, including when the tender-file dialog returned nothing.
            // The project is marked changed and generation turned off in every case.
            CurrentProjectInfo.IsChangeed = true;
            var vm = GetVM<GenerateTenderFileViewModel>(false);
            vm.IsCanGenrateFile = false;
        }

        /// <summary>
        /// 导入文件
        /// </summary>
        /// <param name="FileInfoList">文件列表</param>
        /// <param name="fileInfo">要添加的文件信息</param>
        /// <param name="deleteFile">待删除的文件信息</param>
        /// <param name="idx">当前行索引</param>
        /// <param name="fileNames">文件路径</param>
        /// <param name="isDelete">是否删除</param>
        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList, AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            // Only tender-type rows look for another tender row to replace. That row is removed at
            // the end, after a successful copy.
            if (deleteFile == null && fileInfo.FileType == AttachmentType.投标文件)
            {
                deleteFile = FileInfoList.Where(f => f.Idx != idx && f.FileType == AttachmentType.投标文件).FirstOrDefault();
            }
            string path = fileNames;
            if (path.Length > 0)
            {
                // The supplement appendix goes under 投标文件 and every other type goes under 其他文件.
                // The folder is created on first use.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.投标函附录 ? @"\投标文件" : @"\其他文件";
                if (fileInfo.FileType == AttachmentType.商务投标文件中的组成合同)
                {
                    fileInfo.FilePath = @"\其他文件";   //组成合同的路径也要放在其他文件
                }
                // The target folder is AttachmentDir + FilePath + "\", so the copied file keeps
                // its own name and extension inside it.
                string copyToPath = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + @"\";
                if (!Directory.Exists(copyToPath))
                {
                    Directory.CreateDirectory(copyToPath);
                }
                int count = 1;
                // The name without its extension is compared against every row, this row included.
                // With "a.docx" already listed, choosing "a.pdf" is rejected, and so is choosing
                // "a.docx" again for the same row.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path)))
                {
                    MessageBoxService.Warning("已有相同名称的文件请重命名后添加");
                    isDelete = false;
                    return;
                }

                // A PDF that FileHelper.IsPdfFile rejects is not copied. The warning treats such a
                // file as image-only.
                if (System.IO.Path.GetExtension(path).ToLower() == ".pdf")
                {
                    if (!FileVerification.Common.FileHelper.IsPdfFile(path))
                    {
                        MessageBoxService.Warning("Pdf 文件是图片格式的Pdf，无法识别文字!");
                        isDelete = false;
                        return;
                    }
                }
             
                {
                    // When the row already holds a file, the old copy under AttachmentDir is
                    // deleted first. This runs before the new copy is made.
                    if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                    {
                        string deleteFilePath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                        if (File.Exists(deleteFilePath))
                        {
                            FileVerification.Common.FileHelper.DeleteFile(deleteFilePath);
                        }
                    }

                    //2017年12月11日 因偶尔从模板文件中导入出错，现在改从原始文件中导入

                    FileVerification.Common.FileHelper.FileCopy(path, copyToPath + Path.GetFileName(path));

                    // Once the copy is done, the row stores the name without its extension and the
                    // extension in upper case. For example, "C:\x\Plan.docx" gives FileName "Plan"
                    // and FileFormat "DOCX".
                    fileInfo.IsValueChange = true;
                    fileInfo.FileFormat = System.IO.Path.GetExtension(path).Trim(new char[] { '.' }).ToUpper();
                    fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                    // After a file is attached, the row's type can no longer be changed.
                    fileInfo.CanChangeFileType = false;
                    fileInfo.CanChangeFileTypeNew = false;
                    if (fileInfo.FileType == AttachmentType.投标函附录)
                    {
                        // This flag is cleared in OnDeleteRow once no 投标函附录 row with a file name
                        // remains.
                        CurrentProjectInfo.IsSupplementTender = true;
                    }
                    // Rebuilds the attachment table from the project and pushes it into the open
                    // Word view. IsAttachMentFileNeedSave is set so the change gets saved.
                    var wordEditVM = GetVM<WordEditViewModel>(false);
                    List<WordDataTable> tableValue = new List<WordDataTable>();
                    tableValue.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                    wordEditVM.WordEditView.UpdateTable(tableValue);
                    wordEditVM.IsAttachMentFileNeedSave = true;
                    count++;
                }
            }
            else
            {
                isDelete = false;
            }
            // Early returns never reach this line, so the other tender row is only removed after a
            // successful copy. OnDeleteRow still asks for confirmation, so the user can keep it.
            if (isDelete && deleteFile != null)
                this.OnDeleteRow(deleteFile.Idx);
        }

        /// <summary>
        /// 删除选择的文件
        /// </summary>
        /// <param name="id"></param>
        public override void OnDeleteRow(string id)
        {
            // If the user answers No, nothing is deleted and no flags change.
            if (MessageBoxService.YesNo("您确定要删除本文件吗？"))
            {
                AttachmentFileInfo attachFileInfo = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (attachFileInfo != null)
                {
                    string path = CurrentProjectInfo.AttachmentDir + attachFileInfo.RelativePath;
                    if (File.Exists(path))
                    {
                        FileVerification.Common.FileHelper.DeleteFile(path);
                    }
                    // After removal, Idx is renumbered 1..n in list order. For example, with rows
                    // 1, 2, 3, deleting 2 turns the old 3 into 2. This keeps AddRow's Count + 1
                    // from repeating an existing Idx.
                    FileInfoList.Remove(attachFileInfo);
                    int count = 1;
                    foreach (AttachmentFileInfo fileInfo in FileInfoList)
                    {
                        fileInfo.Idx = (count).ToString();
                        count++;
                    }
                    if (attachFileInfo.FileType == AttachmentType.投标文件)
                    {
                        // Removing the tender file resets the edit data by applying an empty
                        // BillFileZbqdDetailInfo. The tables are then saved and all Word content
                        // is regenerated while a progress form is shown.
                        ShowSubBaseForm(() =>
                        {
                            BillFileOperator_RalvaDex.UpdateDataFromZbqd(this.ProjectEditInfo, new BillFileZbqdDetailInfo());
                            this.CurrentProjectInfo.SaveEditProjectTable(this.ProjectEditInfo.AllProjectTableList);
                            this.GetVM<WordEditViewModel>(false).UpdateAllWord(true, null,null);
                        }, "正在更新Word文件!");
                    }
                    else
                    {
                        // IsSupplementTender is cleared only when no remaining 投标函附录 row has a
                        // file name. Otherwise only the attachment table is refreshed.
                        if (attachFileInfo.FileType == AttachmentType.投标函附录 && !FileInfoList.Any(f => f.FileType == AttachmentType.投标函附录 && !string.IsNullOrWhiteSpace(f.FileName)))
                        {
                            CurrentProjectInfo.IsSupplementTender = false;
                        }
                        var wordEditVM = GetVM<WordEditViewModel>(false);
                        List<WordDataTable> tableValue = new List<WordDataTable>();
                        tableValue.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                        wordEditVM.WordEditView.UpdateTable(tableValue);
                    }
                    CurrentProjectInfo.IsChangeed = true;
                    var vm = GetVM<GenerateTenderFileViewModel>(false);
                    vm.IsCanGenrateFile = false;
                }
            }
        }

        /// <summary>
        /// 预览投标文件
        /// </summary>
        /// <param name="file">文件对象</param>
        public override void Preview(AttachmentFileInfo file)
        {
            // The null-conditional keeps path building from throwing, and a null file falls
            // through to the warning.
            string path = CurrentProjectInfo.AttachmentDir + file?.RelativePath;
            if (file != null && file.FileName != null && File.Exists(path))
            {
                // PDFs open in a new PDF preview dialog, and a non-PDF tender file opens in the
                // bill data preview. Any other non-PDF file shows nothing and no warning.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var vm = GetNewVM<PDFPreviewViewModel>(false);
                    vm.SetPdfPath("预览", path, true);
                    WindowManager.ShowDialog(vm);
                }
                else if (file.FileType == AttachmentType.投标文件)
                {                   
                    var vm = GetVM<BillDataFilePreviewViewModel>(false);
                    vm.Init(path);
                    WindowManager.ShowDialog(vm);
                }
            }
            else
            {
                MessageBoxService.Warning("附件文件没有成功生成,请检查是否有此文件!");
            }
        }

        /// <summary>
        /// 添加新行
        /// </summary>
        public override void AddRow()
        {
            AttachmentFileInfo attachFileInfo = new AttachmentFileInfo();
            // The new Idx is Count + 1. It stays unique only because OnDeleteRow renumbers the
            // rows after each removal.
            attachFileInfo.Idx = (FileInfoList.Count() + 1).ToString();
            attachFileInfo.CanChangeFileType = true;   //新增的可修改文件类型选项
            attachFileInfo.IsValueChange = true;    //需保存数据
            attachFileInfo.Operate = "操作";

            GetVM<GenerateTenderFileViewModel>(false);
            {
                // New rows start as 明细表 and can still be given another type until a file is
                // attached.
                attachFileInfo.FileType = AttachmentType.明细表;
                attachFileInfo.CanChangeFileTypeNew = true;
            }

            FileInfoList.Add(attachFileInfo);
            // The Word update is limited to the attachment part, and the Word output is flagged
            // for rebuilding.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            var vm = GetVM<GenerateTenderFileViewModel>(false);
            vm.IsCanGenrateFile = false;
        }

        /// <summary>
        /// Set in the constructor. SupplementToTenderHandle uses it as the file name under the 投标文件
        /// folder.
        /// </summary>
        string _supplementEbidCode;

        /// <summary>
        /// 询标函转投标文件
        /// </summary>
        /// <param name="fileInfo"></param>
        private void SupplementToTenderHandle(AttachmentFileInfo fileInfo)
        {
            // Unlike other rows, the tender row also accepts .ebid files.
            string titleText = "投标文件(*.doc,*.docx,*.pdf,*.ebid)|*.doc;*.docx;*.pdf;*.ebid";           
            string fullFileName = MessageBoxService.ShowOpenFileDialog(titleText);
            if (!string.IsNullOrEmpty(fullFileName))
            {
                ShowSubBaseForm(() =>
                {
                    // Nullable because ShowDialog returns bool?. Only true goes on to the copy, so
                    // false or null leave the row unchanged.
                    bool? result = false;
                    //1.提取投标文件要检查的数据
                    List<CheckBillFileDataInfo> checkFileDataList = BillFileOperator_RalvaDex.PrepareCheckBillFileDataList(CurrentProjectInfo);
                    BillFileZbqdDetailInfo billFileDetailInfo = null;
                    //2.从投标文件里提取投标文件要检查的数据
                    if (!BillFileOperator_RalvaDex.GetTenderBillDataFromBillZbqd(fullFileName, ref checkFileDataList, out billFileDetailInfo))
                    {
                        // The return leaves the lambda, so a failed extraction copies nothing and
                        // leaves the row and edit data unchanged.
                        MessageBoxService.Error("提取投标文件里的数据失败,请检查此文件是否为投标人的投标文件,建议重新上传投标文件!");
                        return;
                    }
                    //3.对投标文件要检查的数据进行检查
                    if (checkFileDataList != null && checkFileDataList.Count > 0)
                    {
                        // If no entry has IsMatch "否", the file is accepted right away. Otherwise
                        // the check list is shown, and the user's dialog answer decides.
                        if (checkFileDataList.Where(ck=>ck.IsMatch == "否").FirstOrDefault() == null)
                        {
                            result = true;
                        }
                        else
                        {
                            var vm = GetVM<BillFileCheckInfoViewModel>(false);
                            vm.BillFileCheckinfoList.ResetList(checkFileDataList);
                            result = ShowDialog(vm);
                        }
                    }
                    else
                    {
                        //如果没有不一致的数据，则直接进行文件替换
                        result = true;
                    }
                    if (result == true)
                    {
                        //4.将投标文件复制到响应路径，同时将投标文件里序列化的数据写入表格

                        var ff = this.CurrentProjectInfo.AttachmentDir + @"\投标文件\";
                        // The destination is AttachmentDir\投标文件\ plus the fixed name, so every
                        // tender import lands at the same path.
                        var cppath = ff + _supplementEbidCode;
                        if (!Directory.Exists(ff))
                        {
                            Directory.CreateDirectory(ff);
                        }
                        FileVerification.Common.FileHelper.FileCopy(fullFileName, cppath);

                        fileInfo.IsValueChange = true;
                        fileInfo.FilePath = @"\投标文件";
                        // The fixed name has no extension, so FileFormat ends up empty and
                        // FileName equals _supplementEbidCode.
                        fileInfo.FileFormat = System.IO.Path.GetExtension(cppath).Trim(new char[] { '.' }).ToUpper();
                        fileInfo.FileName = Path.GetFileNameWithoutExtension(cppath);
                        fileInfo.CanChangeFileType = false;

                        // The extracted detail is written into the edit data and saved. The editor
                        // is then reloaded before all Word content is regenerated, so the Word
                        // output is built from the updated data.
                        BillFileOperator_RalvaDex.UpdateDataFromZbqd(this.ProjectEditInfo, billFileDetailInfo);
                        this.CurrentProjectInfo.SaveEditProjectTable(this.ProjectEditInfo.AllProjectTableList);
                        var wordEditVM = GetVM<WordEditViewModel>(false);
                        wordEditVM.WordEditView.ReloadEditInfo(false);
                        wordEditVM.UpdateAllWord(true, null, null);
                        wordEditVM.IsAttachMentFileNeedSave = true;
                    }
                }, "正在导入转换文件!");
            }
        }
    }
}
