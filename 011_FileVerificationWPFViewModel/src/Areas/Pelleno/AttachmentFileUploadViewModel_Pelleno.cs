/*
 * Keeps the project's attachment rows for one area: a row gets a file from a dialog, which is
 * copied under CurrentProjectInfo.AttachmentDir into a subfolder picked by its attachment type,
 * and the row's name, format and flags are filled in. Rows of type 作业人员报名表 take only an XML file
 * that must pass an XSD check and is stored under the fixed name in XmlPath. Every import, delete
 * or add rebuilds the attachment table in the shared WordEditViewModel or marks the Word content
 * for update, flags the project as changed, and clears IsCanGenrateFile on
 * GenerateTenderFileViewModel. Init must run first, because the other members read the
 * FileInfoList and ProjectEditInfo it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.WPF.ViewModelBase;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System.IO;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.Pelleno
{
    public class AttachmentFileUploadViewModel_Pelleno : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Fixed file name for an imported 作业人员报名表, used as the copy target and passed to
        /// ShowSubBaseForm when that row is deleted.
        /// </summary>
        private string XmlPath;
        #region aaa 构造函数 aaa
        public AttachmentFileUploadViewModel_Pelleno(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            XmlPath = "投标文件.xml";
        }
        #endregion
        #region aaa ProjectEditInfo aaa
        private ProjectEditInfo _ProjectEditInfo;
        public ProjectEditInfo ProjectEditInfo
        {
            get { return _ProjectEditInfo; }
            set
            {
                // Assigning the same value again raises no change notification.
                if (object.Equals(_ProjectEditInfo, value))
                    return;
                _ProjectEditInfo = value;
                NotifyOfPropertyChange(() => ProjectEditInfo);
            }
        }
        #endregion
        #region aaa初始化 aaa
        public override void Init()
        {
            // Later adds, removes and renumbering act on the list this property returned for the
            // current project.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo();
            // Only these four attachment types are offered for a row.
            FileTypeList = new List<string>() { AttachmentType.投标授权委托书.ToString(), AttachmentType.作业人员报名表.ToString(), AttachmentType.资格审查附件资料.ToString(), AttachmentType.施工信用评级报告.ToString() };
        }
        #endregion
        #region aaa选择文件aaa
        /// <summary>
        /// 选择文件
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // An unknown idx does nothing.
            AttachmentFileInfo fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null)
                return;
            if (fileInfo.FileType == AttachmentType.作业人员报名表)
            {
                // The count includes the current row itself, so the warning appears only when
                // another 作业人员报名表 row already exists.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.作业人员报名表) > 1)
                {
                    MessageBoxService.Warning("已存在作业人员报名表");
                    return;
                }
                ExportBatchPersonInfo(fileInfo);
            }
            else
            {
                // This counts 资格审查附件资料 rows for every other row type, so two such rows block a
                // file import for a 投标授权委托书 row as well.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.资格审查附件资料) > 1)
                {
                    MessageBoxService.Warning("已存在资格审查附件资料");
                    return;
                }
                // With a null deleteFileInfo, FileImportHandle searches for a row to remove only
                // for the 作业人员报名表 type, so no other row is removed for the types handled here.
                AttachmentFileInfo deleteFileInfo = null;
                bool isDelete = true;
                string Filter = fileInfo.FileType.ToString() + "文件(*.*)|*.*";//过滤文件格式
                string fileNames = MessageBoxService.ShowOpenFileDialog(Filter);
                // An empty path means nothing was chosen, and no state changes.
                if (fileNames.Length == 0)
                {
                    return;
                }
                FileImportHandle(FileInfoList, fileInfo, deleteFileInfo, idx, fileNames, isDelete);
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }
            //更改判定状态
            CurrentProjectInfo.IsChangeed = true;
            // Any change made here requires the tender file to be generated again.
            GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }

        /// <summary>
        /// 附件导入处理
        /// </summary>
        /// <param name="FileInfoList"></param>
        /// <param name="fileInfo"></param>
        /// <param name="deleteFile"></param>
        /// <param name="idx"></param>
        /// <param name="fileNames"></param>
        /// <param name="isDelete"></param>
        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList, AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            // When no row is given for removal, the first other 作业人员报名表 row is chosen. It is
            // removed through OnDeleteRow only after the import succeeds.
            if (deleteFile == null && fileInfo.FileType == AttachmentType.作业人员报名表)
            {
                deleteFile = FileInfoList.Where(f => f.Idx != idx && f.FileType == AttachmentType.作业人员报名表).FirstOrDefault();
            }
            int i = 1;
            //先检测全部附件是否可以拷贝,没有问题再进行操作
            string path = fileNames;
            if (path.Length > 0)
            {
                // The folder is XYPD for 施工信用评级报告, ZGSCZL for 资格审查附件资料 (set just below), and BASE
                // for the rest. FilePath ends with a backslash, and savePath appends another.
                fileInfo.FilePath = (
                fileInfo.FileType == AttachmentType.施工信用评级报告 ?
                Const.AttachmentSourceType_XYPD.DName + "\\" :
                Const.AttachmentSourceType_BASE.DName + "\\");
                //评判本次保存目录是否存在，不存在则创建
                if (fileInfo.FileType == AttachmentType.资格审查附件资料)
                {
                    fileInfo.FilePath = Const.AttachmentSourceType_ZGSCZL.DName + "\\";
                }
                string savePath = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + "\\";
                if (!Directory.Exists(savePath))
                    Directory.CreateDirectory(savePath);

                //i 序号在接受时用于比较文件重复
                    if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path)))
                    {
                        MessageBoxService.Warning("所导入文件与已经导入文件重复");
                        isDelete = false;
                        return;
                    }
                // Only files with a .pdf extension get a content check. Files with other
                // extensions are copied unchecked.
                if (Path.GetExtension(path).ToLower().Equals(".pdf") && !FileVerification.Common.FileHelper.IsPdfFile(path))
                {
                    MessageBoxService.Warning("您选择的文件内容非PDF/A格式（资料附件暂无格式检查）");
                    isDelete = false;
                    return;
                } 

                    //移除之前文档
                    if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                    {
                        // Uses the row's previous RelativePath, so the old file is removed before
                        // the new copy takes its place.
                        string removeAttachFilePath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                        if (System.IO.File.Exists(removeAttachFilePath))
                        {
                            FileVerification.Common.FileHelper.DeleteFile(removeAttachFilePath);
                        }
                    }
                    //替换为本次文档
                    FileVerification.Common.FileHelper.FileCopy(path, savePath + System.IO.Path.GetFileName(path));//复制文件
                    fileInfo.IsValueChange = true;
                    fileInfo.FileFormat = System.IO.Path.GetExtension(path).Trim(new char[] { '.' }).ToUpper();//文件类型
                    fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                    fileInfo.CanChangeFileType = false;
                    fileInfo.CanChangeFileTypeNew = false;
                    //保存
                    if (fileInfo.FileType == AttachmentType.施工信用评级报告)
                    {
                        // A credit report marks the tender as supplementary. OnDeleteRow clears
                        // this flag when such a row is removed.
                        CurrentProjectInfo.IsSupplementTender = true;
                    }
                    var vm = GetVM<WordEditViewModel>();
                    List<WordDataTable> tableList = new List<WordDataTable>();
                    // The whole attachment table is rebuilt from CurrentProjectInfo and pushed
                    // into the Word view, so the new row shows up there.
                    tableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    vm.WordEditView.UpdateTable(tableList);

                    vm.IsAttachMentFileNeedSave = true;
                    i += 1;
            }
            else
            {
                isDelete = false;
            }
            // Removal goes through OnDeleteRow, which asks for confirmation, deletes the file and
            // renumbers Idx.
            if (isDelete == true)
            {
                if (deleteFile != null)
                {
                    OnDeleteRow(deleteFile.Idx);
                }
            }
        }
        #endregion
        #region aaa删除aaa
        /// <summary>
        /// 删除
        /// </summary>
        public override void OnDeleteRow(string id)
        {
            // If the user declines, nothing changes.
            if (MessageBoxService.YesNo("确定要删除嘛"))
            {
                var file = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (file != null)
                {
                    //删除对应文件
                        string path = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                        if (System.IO.File.Exists(path))
                        {
                            FileVerification.Common.FileHelper.DeleteFile(path);
                        }
                    FileInfoList.Remove(file);
                    // Idx is renumbered 1..n in list order. After "2" is removed from three rows,
                    // the former "3" becomes "2", which keeps AddRow's Count+1 unique.
                    int n = 1;
                    foreach (var item in FileInfoList)
                    {
                        item.Idx = n.ToString();
                        n += 1;
                    }
                    if (file.FileType == AttachmentType.作业人员报名表)
                    {
                        // Removing a 作业人员报名表 row saves the edit tables and refreshes the whole
                        // Word document through ShowSubBaseForm. The other types only rebuild the
                        // attachment table.
                        ShowSubBaseForm(() =>
                        {
                            CurrentProjectInfo.SaveEditProjectTable(ProjectEditInfo.AllProjectTableList);
                            GetVM<WordEditViewModel>().UpdateAllWord();
                        }, XmlPath);
                    }
                    else
                    {
                        if (file.FileType == AttachmentType.施工信用评级报告)
                        {
                            CurrentProjectInfo.IsSupplementTender = false;
                        }

                        var vm = GetVM<WordEditViewModel>();
                        List<WordDataTable> tableList = new List<WordDataTable>();
                        tableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                        vm.WordEditView.UpdateTable(tableList);
                    }
                    //更改判定状态
                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        } 
        #endregion
        public override void Preview(AttachmentFileInfo file)
        {
            // A preview needs a row, a FileName and an existing file on disk. Otherwise the
            // warning below appears.
            string previewPath = file == null ? null : CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && System.IO.File.Exists(previewPath))
            {
                //预览作业票格式
                if (file.FileFormat.ToUpper().Equals("PDF"))
                {
                    // PDF rows open the PDF preview dialog.
                    var vm = GetNewVM<PDFPreviewViewModel>();
                    vm.SetPdfPath("预览", previewPath);
                    WindowManager.ShowDialog(vm);
                }
                else if (file.FileType == AttachmentType.作业人员报名表)
                {
                    // XML rows of type 作业人员报名表 open the bill preview instead. Any other format
                    // does nothing.
                    var vm = GetVM<BillDataFilePreviewViewModel>();
                    vm.Init(previewPath);
                    WindowManager.ShowDialog(vm);
                }
            }
            else
            {
                MessageBoxService.Warning("尚未导入要预览的项目");
            }
        }
        /// <summary>
        /// 增加
        /// </summary>
        public override void AddRow()
        {

            //增加附件行
            AttachmentFileInfo file = new AttachmentFileInfo();

            // The new Idx is Count+1, which matches the 1..n numbering kept by OnDeleteRow.
            file.Idx = (FileInfoList.Count() + 1).ToString();
            file.CanChangeFileType = true;
            file.IsValueChange = true;
            file.Operate = "";
            var vm = GetVM<GenerateTenderFileViewModel>();
            // New rows default to 投标授权委托书, and the type can be changed until a file is imported.
            file.FileType = AttachmentType.投标授权委托书;
            file.CanChangeFileTypeNew = true;
            FileInfoList.Add(file);
            // The Word content is marked for an attachment update instead of rebuilding the table
            // at once.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            //更改判定状态
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            //更改判定状态
            GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }
        /// <summary>
        /// 导入作业人员报名表
        /// </summary>
        private void ExportBatchPersonInfo(AttachmentFileInfo fileInfo)
        {
            string filter = "作业人员报名表文件(*.xml)|*.xml";
            string fileName = MessageBoxService.ShowOpenFileDialog(filter);
            if (!string.IsNullOrEmpty(fileName))
            {
                //校验文件格式
                string xsdPath = AppDomain.CurrentDomain.BaseDirectory + "Xsd\\作业人员报名表.xsd";
                // Any XSD validation error rejects the file before anything is copied.
                if (XsdValidate.Validate(fileName, xsdPath).Count > 0)
                {
                    MessageBoxService.Warning("作业人员报名表格式不正确");
                    return;
                }
                string saveDir = CurrentProjectInfo.AttachmentDir + "作业人员报名表\\";
                // Each import goes to the same path and overwrites the previous one. FileName
                // becomes XmlPath without its extension, and FileFormat becomes XML.
                string savePath = saveDir + XmlPath;
                if (!Directory.Exists(saveDir))
                    Directory.CreateDirectory(saveDir);
                FileVerification.Common.FileHelper.FileCopy(fileName, savePath);//复制文件
                fileInfo.IsValueChange = true;
                // Unlike the other types, this FilePath has no trailing backslash.
                fileInfo.FilePath = "作业人员报名表";
                fileInfo.FileFormat = Path.GetExtension(savePath).Trim(new char[] { '.' }).ToUpper();//文件类型
                fileInfo.FileName = Path.GetFileNameWithoutExtension(savePath);
                fileInfo.CanChangeFileType = false;
                var vm = GetVM<WordEditViewModel>();
                List<WordDataTable> tableList = new List<WordDataTable>();
                tableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                vm.WordEditView.UpdateTable(tableList);
                vm.IsAttachMentFileNeedSave = true;
            }
        }
    }
}
