/*
 * Manages the attachment rows of the current project. Init loads the rows and edit info, and picks
 * the selectable attachment types from the project's config version. Picking a file for a row
 * works in one of two ways. Most types copy the file under the project's attachment directory and
 * refresh the attachment table in the word editor. A 授权委托书 row is parsed instead, optionally
 * confirmed in a check dialog, and its data is written into the project edit tables. Deleting a
 * row removes its file and renumbers the remaining rows. Each change marks the project changed and
 * clears IsCanGenrateFile on GenerateTenderFileViewModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System.IO;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModel.Areas.Sl.VmBuss;
namespace FileVerification.WPF.ViewModel.Areas.Sl
{
    public class AttachmentFileUploadViewModel_Sl:AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_Sl(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { AttachmentFileTempName = @"\Resources"; }

        /// <summary>
        /// Suffix that OpenAttachmentFile appends to the Resources directory to form the copy
        /// target; the constructor sets it to @"\Resources".
        /// </summary>
        private string AttachmentFileTempName;
        
        private ProjectEditInfo projectEditInfo;

        /// <summary>
        /// Raises a change notification only when the new value differs by Equals, so assigning the
        /// same instance again stays silent.
        /// </summary>
        public ProjectEditInfo ProjectEditInfo
        {
            get { return projectEditInfo; }
            set
            {
                if (Equals(projectEditInfo, value))
                    return;
                projectEditInfo = value;
                this.OnPropertyChanged(_ => ProjectEditInfo);
            }
        }

        public override void Init()
        {
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo();

            // When SortIdxCompare returns true for the config version against BASE_SP_VERSION,
            // three types are offered; otherwise 招标文件_带错漏提示 is added, giving four.
            if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, UpdateVersionHelper.BASE_SP_VERSION))
            {
                FileTypeList = new List<string>() { AttachmentType.其他附件.ToString(), AttachmentType.授权委托书.ToString(), AttachmentType.招标文件.ToString() };
            }
            else
            {
                FileTypeList = new List<string>() { AttachmentType.其他附件.ToString(), AttachmentType.授权委托书.ToString(),AttachmentType.招标文件_带错漏提示.ToString(), AttachmentType.招标文件.ToString() };
            }
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // An idx with no matching row returns before any flag is touched.
            AttachmentFileInfo s = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (s == null) return;

            if (s.FileType == AttachmentType.授权委托书)
            {
                // The count includes the selected row itself, so a single 授权委托书 row passes and a
                // second one stops the import.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.授权委托书) > 1)
                {
                    MessageBoxService.Warning("授权委托书文件附件最多存在一个，请编辑已存在的授权委托书行，谢谢。");
                    return;
                }
                //单文件路径选择
                this.OpenAttachmentFile(s);

            }
            else
            {
                if (FileInfoList.Count(f => f.FileType == AttachmentType.招标文件_带错漏提示)>1)
                {
                    MessageBoxService.Warning("招标文件相关附件最多存在一个，请编辑已存在的招标文件行，谢谢。");
                    return;
                }
                AttachmentFileInfo deleteFile = null;
                bool isDelete = true;
                var str = s.FileType.ToString() + "导入：";
                string fileNames = MessageBoxService.ShowOpenFileDialog(str);
                // An empty string from the dialog is treated as cancel and returns without marking
                // the project changed.
                if (fileNames.Length == 0) return;
                // Starts with no row to delete and isDelete true; FileImportHandle may fill
                // deleteFile itself.
                FileImportHandle(FileInfoList, s, deleteFile, idx, fileNames, isDelete);
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }

          
                // Runs for both branches, including after OpenAttachmentFile even if its own
                // dialog was cancelled.
                CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }

        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList,AttachmentFileInfo fileInfo ,AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            // For a 授权委托书 row with no deleteFile given, another 授权委托书 row with a different Idx is
            // chosen for removal after a successful import.
            if (deleteFile == null && fileInfo.FileType == AttachmentType.授权委托书)
            {
                deleteFile = FileInfoList.Where(f =>f.Idx!= idx && f.FileType == AttachmentType.授权委托书).FirstOrDefault();
            }

            var path = fileNames;

            if (path.Length > 0)
            {

                    // The target folder depends on the type: 招标文件 goes to the attachment root,
                    // 招标文件_带错漏提示 to \Resources, and every other type to \附件附表\.
                    fileInfo.FilePath = fileInfo.FileType == AttachmentType.招标文件 ? "\\" : "\\附件附表\\";
                    if (fileInfo.FileType == AttachmentType.招标文件_带错漏提示)
                    {
                        fileInfo.FilePath = @"\Resources";
                    }

                    string destDir = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + "\\";
                    if (!Directory.Exists(destDir))
                    {
                        Directory.CreateDirectory(destDir);
                    }
                    int lastIdx = 1;
                    // Compares the picked file's name without extension against every row's
                    // FileName, the current row included. Re-picking the same file for the same
                    // row is therefore rejected here.
                    if (FileInfoList.Any(f=>f.FileName==Path.GetFileNameWithoutExtension(path)))
                    {
                        MessageBoxService.Warning("文件名已重复，请检查！last!=");
                        isDelete = false;
                        return;
                    }
                    // The extension is compared in lower case, so ".PDF" is also checked with
                    // IsPdfFile.
                    if(Path.GetExtension(path).ToLower()==".pdf" && !path.IsPdfFile())
                    {
                        MessageBoxService.Warning("非PDF格式文件或PDF文件已经受保护，请选择正确的PDF格式文件");
                        isDelete = false;
                        return;
                    }

                    List<WordDataTable> wordTabelList;
                    // A row that already has a file gets its current file deleted before the new
                    // copy. This keeps one file on disk per row.
                    if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                    {
                        string oldName = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                        if (File.Exists(oldName))
                        {
                            FileHelper.DeleteFile(oldName);
                        }
                    }
                    // The copy keeps the source file name inside destDir.
                    FileHelper.FileCopy(path, destDir + Path.GetFileName(path));


                    fileInfo.IsValueChange = true;
                    // Example: "D:\a\Plan.docx" gives FileFormat "DOCX" and FileName "Plan".
                    fileInfo.FileFormat = Path.GetExtension(path).Trim('.').ToUpper();//附件格式
                    fileInfo.FileName = Path.GetFileNameWithoutExtension(path);//附件编号

                    // 自动识别不能确定附件类型，不允许修改
                    fileInfo.CanChangeFileType = false;

                    fileInfo.CanChangeFileTypeNew = false;
                    // Only a 招标文件 import sets IsSupplementTender; OnDeleteRow resets it when such
                    // a row is removed.
                    if (fileInfo.FileType == AttachmentType.招标文件)
                    {
                        CurrentProjectInfo.IsSupplementTender = true;
                    }
                    // Rebuilds only the attachment table from the project and pushes it into the
                    // word edit view. It then flags the attachment for saving.
                    wordTabelList = new List<WordDataTable>();
                    wordTabelList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                    wordEditViewModel.WordEditView.UpdateTable(wordTabelList);
                    wordEditViewModel.IsAttachMentFileNeedSave = true;
                    lastIdx++;

            }
            else
            {
                isDelete = false;
            }

            // Removal goes through OnDeleteRow, so the user is still asked to confirm it.
            if (isDelete && deleteFile != null)
            {
                OnDeleteRow(deleteFile.Idx);
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">存储编号</param>
        public override void OnDeleteRow(string id)
        {
            // Nothing happens unless the user answers Yes.
            if (MessageBoxService.YesNo("确定要删除本行吗？"))
            {
                //添加删除附件集合
                AttachmentFileInfo _temp = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                // An id that matches no row leaves files and flags unchanged.
                if (_temp != null)
                {

                    //删除目录文件
                    string p = CurrentProjectInfo.AttachmentDir + _temp.RelativePath;
                    if (File.Exists(p))
                    {
                        FileHelper.DeleteFile(p);

                    }
                    this.FileInfoList.Remove(_temp);
                    // Renumbers the remaining rows to "1", "2", … in list order so that AddRow's
                    // Count+1 stays unique. Example: removing "2" from rows 1, 2, 3 turns "3" into
                    // "2".
                    int lastIdx = 1;
                    foreach (var item in FileInfoList)
                    {
                        item.Idx = (lastIdx).ToString();
                        lastIdx++;
                    }


                    // Removing a 授权委托书 row resets the project data from an empty
                    // BillFileZbqdDetailInfo, saves the tables and refreshes all word content
                    // under a progress form. Other types refresh only the attachment table.
                    if (_temp.FileType == AttachmentType.授权委托书)
                    {
                        ShowSubBaseForm(() =>
                        {
                            BillFileOperator_Sl.UpdateDataFromZbqd(ProjectEditInfo, new BillFileZbqdDetailInfo());
                            CurrentProjectInfo.SaveEditProjectTable(ProjectEditInfo.AllProjectTableList);
                            GetVM<WordEditViewModel>(false).UpdateAllWord();
                        }, "更新信息处理中");

                    }
                    else
                    {
                        if (_temp.FileType == AttachmentType.招标文件)
                        {
                            CurrentProjectInfo.IsSupplementTender = false;
                        }
                        WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                        List<WordDataTable> wordTabelList = new List<WordDataTable>();
                        wordTabelList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                        wordEditViewModel.WordEditView.UpdateTable(wordTabelList);
                    }
                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }


        public override void Preview(AttachmentFileInfo file)
        {
            // Builds the full path from the project's attachment directory and the row's
            // RelativePath.
            string fileName = CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(fileName))
            {
                // PDFs open in a new preview view model as a dialog. A non-PDF 授权委托书 opens in the
                // bill preview. Any other existing file opens nothing.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    PDFPreviewViewModel vmPdf = GetNewVM<PDFPreviewViewModel>(false);
                    vmPdf.SetPdfPath("文档预览", fileName, true);
                    WindowManager.ShowDialog(vmPdf);
                }
                else if (file.FileType == AttachmentType.授权委托书)
                {
                    BillDataFilePreviewViewModel vmui = GetVM<BillDataFilePreviewViewModel>(false);
                    vmui.Init(fileName);
                    WindowManager.ShowDialog(vmui);
                }

            }
            else
            {
                MessageBoxService.Warning("附件文档不存在！");
            }
        }

        /// <summary>
        /// 添加 即创建临时附件行
        /// </summary>
        public override void AddRow()
        {
            // The new row gets Idx Count+1, which matches the contiguous numbering kept by
            // OnDeleteRow.
            AttachmentFileInfo _temp = new AttachmentFileInfo();
            _temp.Idx = (FileInfoList.Count() + 1).ToString();
            _temp.CanChangeFileType = true;
            _temp.IsValueChange = true;
            _temp.Operate = "点击本行删除附件行";
            GenerateTenderFileViewModel tenderFileVm = GetVM<GenerateTenderFileViewModel>(false); ;
            // Defaults to 其他附件. The type stays editable until a file is imported, which turns
            // CanChangeFileType off.
            _temp.FileType = AttachmentType.其他附件;
            _temp.CanChangeFileTypeNew = true;

            //id递增
            this.FileInfoList.Add(_temp);
            // Marks the word content for partial chapter regeneration.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.重新修改部分章节;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            tenderFileVm.IsCanGenrateFile = false;
        }

     
        /// <summary>
        /// Lets the user pick a 授权委托书 file and parses it inside ShowSubBaseForm. On success it
        /// copies the file and writes the parsed data into the project edit tables.
        /// </summary>
        private void OpenAttachmentFile(AttachmentFileInfo fileInfo)
        {
            var str = "附件导入：";
            var fileName = MessageBoxService.ShowOpenFileDialog(str);
            if (!string.IsNullOrEmpty(fileName))
            {
                this.ShowSubBaseForm(() =>
                {
                    BillFileZbqdDetailInfo billFileDetailInfo = null;
                    bool? needImport = false;
                    var mathDataInfo= BillFileOperator_Sl.PrepareCheckBillFileDataList(CurrentProjectInfo);
                    // Fills mathDataInfo with match results and billFileDetailInfo with parsed
                    // data. A false result shows an error and ends the action without changing the
                    // row.
                    if(!BillFileOperator_Sl.GetTenderBillDataFromBillZbqd(fileName,ref mathDataInfo,out billFileDetailInfo))
                    {
                        MessageBoxService.Error("解析授权委托书出错");
                        return ;
                    }

                    // If any entry has IsMatch "yes", the user reviews the matches and the import
                    // proceeds only when the dialog returns true; otherwise it proceeds without
                    // asking.
                    if (mathDataInfo != null && mathDataInfo.Any(t => t.IsMatch == "yes"))
                    {
                        BillFileCheckInfoViewModel dg = GetVM<BillFileCheckInfoViewModel>(false);
                        dg.BillFileCheckinfoList.ResetList(mathDataInfo);
                        needImport = ShowDialog(dg);
                    }
                    else
                    {
                        needImport = true;
                    }

                    if (needImport == true)
                    {
                        var filePath = CurrentProjectInfo.AttachmentDir + @"\Resources";
                      
                        // The target becomes AttachmentDir + "\Resources" +
                        // AttachmentFileTempName, i.e. a path ending in \Resources\Resources.
                        var tarPath = filePath + AttachmentFileTempName;
                        // Only the Resources directory is created if it is missing, before the
                        // copy.
                        if (!Directory.Exists(filePath))
                        {
                            Directory.CreateDirectory(filePath);
                        }

                        FileHelper.FileCopy(fileName, tarPath);



                        fileInfo.IsValueChange = true;
                        fileInfo.FilePath = "\\资源文件\\";
                        fileInfo.FileFormat = Path.GetExtension(tarPath).Trim('.').ToUpper();//附件格式
                        fileInfo.FileName = Path.GetFileNameWithoutExtension(tarPath);//附件编号
                        fileInfo.CanChangeFileType = false;//附件类型


                        // Writes the parsed detail into ProjectEditInfo and saves every project
                        // table. It then reloads the editor and regenerates all word content.
                        BillFileOperator_Sl.UpdateDataFromZbqd(ProjectEditInfo, billFileDetailInfo);
                        CurrentProjectInfo.SaveEditProjectTable(ProjectEditInfo.AllProjectTableList);

                        WordEditViewModel vm = GetVM<WordEditViewModel>(false);
                        vm.WordEditView.ReloadEditInfo();
                        vm.UpdateAllWord();
                        vm.IsAttachMentFileNeedSave = true;

                    }
                }, "更新信息处理中");
            }
        }
    }
}
