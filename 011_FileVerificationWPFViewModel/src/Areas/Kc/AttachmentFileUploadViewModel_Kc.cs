/*
 * Keeps a project's attachment list. Init binds the list and the type choices, and AddRow appends
 * an empty row. ExecuteOpenFileDialog picks a file for a row and passes it to FileImportHandle,
 * which copies the file into the project attachment directory and refreshes the attachment table
 * in the Word editor. OnDeleteRow removes a row together with its copied file. All of them work on
 * the base class's FileInfoList and CurrentProjectInfo, and each edit marks the project changed
 * and sets IsCanGenrateFile to false on the generate view model. Rows are found by their one-based
 * string Idx, which OnDeleteRow renumbers after every removal.
 */
using System.Collections.Generic;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using System.IO;
using System.Linq;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.Kc
{
    public class AttachmentFileUploadViewModel_Kc : AttachmentFileUploadViewModel
    {
        #region 键

            private readonly string _key;
            #endregion


        #region 构造函数

        public AttachmentFileUploadViewModel_Kc(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            _key = "";
        }
        #endregion

        #region 方法

        /// <summary>
        /// 加载数据
        /// </summary>
        public override void Init()
        {
            //绑定列表数据
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            //绑定下拉框数据
            FileTypeList = new List<string>()
            {
                AttachmentType.workdataFile.ToString(),
                AttachmentType.附件.ToString()
            };
        }

        /// <summary>
        /// 执行打开文件对话框
        /// </summary>
        /// <param name="idx"></param>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // Finds the row by its Idx; if none matches, the method returns without changing
            // anything.
            var file = FileInfoList.FirstOrDefault(f =>
            {
                return f.Idx == idx;
            });
            if (file == null)
            {
                return;
            }

            //清单最多导入一次
            //附件允许多次导入
            if (file.FileType != AttachmentType.BillDataFile)
            {
                // Counts CurrecyPriceInfo rows across the whole list and blocks only at two or
                // more, so a list with one such row still passes.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.CurrecyPriceInfo) > 1)
                {
                    MessageBoxService.Warning("币种信息表最多只能存在一行！");
                    return;
                }
                AttachmentFileInfo deleteFile = null;
                bool isDelete = true;
                // The row's type name becomes the dialog filter; an empty result means nothing was
                // chosen and the method returns.
                string filter = file.FileType + "";
                string fileNames = MessageBoxService.ShowOpenFileDialog(filter);
                if (fileNames.Length == 0)
                {
                    return;
                }

                // Passes a null deleteFile and isDelete as true. Because this branch excludes
                // BillDataFile rows, the search for another bill row inside FileImportHandle never
                // runs from here.
                FileImportHandle(FileInfoList, file, deleteFile, idx, fileNames, isDelete);
                
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }
            // Also reached for BillDataFile rows, which skip the dialog but still mark the project
            // changed and disable generation.
            CurrentProjectInfo.IsChangeed = true;
            var genfileVm = GetVM<GenerateTenderFileViewModel>();
            genfileVm.IsCanGenrateFile = false;
        }


        /// <summary>
        /// 执行文件导入处理数据
        /// </summary>
        /// <param name="FileInfoList"></param>
        /// <param name="fileInfo"></param>
        /// <param name="idx"></param>
        /// <param name="fileNames"></param>
        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList,AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            

            // For a bill data row with no deleteFile given, picks the first other BillDataFile
            // row. After a successful import that row is passed to OnDeleteRow, so only one bill
            // data file is kept.
            if (deleteFile == null && fileInfo.FileType == AttachmentType.BillDataFile)
            {
                deleteFile = FileInfoList.Where(f => f.Idx != idx && f.FileType == AttachmentType.BillDataFile).FirstOrDefault();
            }
            var path = fileNames;
            // An empty path skips the import and clears isDelete, so no row is removed.
            if (path.Length > 0)
            {
                // Picks the subfolder: 附件 rows go to "Attachment", and every other type,
                // CurrecyPriceInfo included, goes to "WorkdataFile".
                fileInfo.FilePath =fileInfo.FileType == AttachmentType.附件?"Attachment": "WorkdataFile";

                if (fileInfo.FileType == AttachmentType.CurrecyPriceInfo)
                {
                    fileInfo.FilePath = "WorkdataFile"; 
                }

                // AttachmentDir is joined by plain concatenation, so it must end with a separator.
                // For example, "X\\" gives "X\\Attachment\\". The folder is created if it is
                // missing.
                string localpath = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + "\\";
                if (!Directory.Exists(localpath))
                {
                    Directory.CreateDirectory(localpath);
                }
                int noteStep = 1;

                // Compares the name without its extension against every row, the row being
                // replaced included, so importing a file with the same name again is refused too.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path)))
                {
                    MessageBoxService.Warning("附件名称不可以重复！");
                    isDelete = false;
                    return;
                }

                //附件（允许Word格式）/ 清单数据文件（不允许Word格式 ) / 币种表
                if (Path.GetExtension(path).ToLower() == ".pdf" && !FileHelper.IsPdfFile(path))
                {
                    // Only a file with a ".pdf" extension, in any letter case, gets this content
                    // check; other extensions are copied without one.
                    MessageBoxService.Warning("错误的Pdf文件格式，无法识别，请检查文件！");
                    isDelete = false;
                    return;
                }

                // A row that already holds a file has its old copy removed from disk before the
                // new one is copied in.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    string deleteFilePath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(deleteFilePath))
                    {
                        FileHelper.DeleteFile(deleteFilePath);
                    }
                }
                // The copy keeps its extension, while FileName stores the name without it and
                // FileFormat stores the extension separately.
                FileHelper.FileCopy(path, localpath + Path.GetFileName(path));

                fileInfo.IsValueChange = true;
                // For example, ".pdf" becomes "PDF", the value Preview compares against.
                fileInfo.FileFormat = Path.GetExtension(path).Trim(new char[] { '.' }).ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                // Locks the row's type once a file is imported; AddRow sets both flags to true.
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;

                if (fileInfo.FileType == AttachmentType.附件)
                {
                    // OnDeleteRow recomputes this flag when a 附件 row is removed.
                    CurrentProjectInfo.IsSupplementTender = true;
                }

                // Rebuilds only the attachment table of the Word editor and flags its attachment
                // content for saving.
                var vm = GetVM<WordEditViewModel>();
                var wordTables = new List<WordDataTable>();
                wordTables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                vm.WordEditView.UpdateTable(wordTables);
                vm.IsAttachMentFileNeedSave = true;
                noteStep++;

            }
            else
            {
                isDelete = false;
            }

            // The older bill row is removed only after a successful import, and OnDeleteRow still
            // asks the user to confirm.
            if (isDelete && deleteFile != null)
            {

                OnDeleteRow(deleteFile.Idx);
            }


        }

        /// <summary>
        /// 删除Row
        /// </summary>
        /// <param name="id"></param>
        public override void OnDeleteRow(string id)
        {
            // If the user answers no, the list, the files on disk and the project flags all stay
            // unchanged.
            if (MessageBoxService.YesNo("确定删除所选行吗？"))
            {
                var removeFile = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();

                if (removeFile != null)
                {
                    string deleteFilePath = CurrentProjectInfo.AttachmentDir + removeFile.RelativePath;
                    if (File.Exists(deleteFilePath))
                    {

                        FileHelper.DeleteFile(deleteFilePath);
                    }

                    FileInfoList.Remove(removeFile);
                    // Renumbers from 1 in list order. For example, removing "2" from "1","2","3"
                    // turns "3" into "2", so AddRow's Count+1 stays the next free Idx.
                    int n = 1;
                    foreach (var item in FileInfoList)
                    {
                        item.Idx = n.ToString();
                        n++;
                    }

                    // Removing a bill data file regenerates the whole Word content and warns that
                    // the bill data has to be entered again. Other types only refresh the
                    // attachment table.
                    if (removeFile.FileType == AttachmentType.BillDataFile)
                    {
                        ShowSubBaseForm(() =>
                        {
                            GetVM<WordEditViewModel>().UpdateAllWord();
                        }, "数据文件删除成功，但是清单需要重新录入，否则导出标书会提示错误！");


                    }
                    else
                    {
                        if (removeFile.FileType == AttachmentType.附件)
                        {
                            // Cleared only when no attachment row with an imported file remains.
                            CurrentProjectInfo.IsSupplementTender = FileInfoList.Any(f => f.FileType == AttachmentType.附件 && !string.IsNullOrWhiteSpace(f.FileName));
                        }
                        var vm = GetVM<WordEditViewModel>();
                        var wordTables = new List<WordDataTable>();
                        wordTables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                        vm.WordEditView.UpdateTable(wordTables);
                    }
                    CurrentProjectInfo.IsChangeed = true;

                    var genfileVm = GetVM<GenerateTenderFileViewModel>();
                    genfileVm.IsCanGenrateFile = false;
                }



            }
        }
        #endregion

        #region 覆写方法

        /// <summary>
        /// 预览打开文档
        /// </summary>
        /// <param name="file"></param>
        public override void Preview(AttachmentFileInfo file)
        {
            // A null row gives a null path and falls through to the warning below.
            string filePath = file == null ? null : CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(filePath))
            {

                // PDFs open in the PDF previewer. Among other formats, only BillDataFile rows have
                // a preview; anything else does nothing.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var view = GetNewVM<PDFPreviewViewModel>();
                    view.SetPdfPath("附件内容:", filePath, true);
                    WindowManager.ShowDialog(view);
                }
                else
                {
                    if (file.FileType == AttachmentType.BillDataFile)
                    {
                        var view = GetVM<BillDataFilePreviewViewModel>();
                        view.Init(filePath);
                        WindowManager.ShowDialog(view);
                    }
                }

            }
            else
            {
                MessageBoxService.Warning("文件路径不正确或该文件不存在！");
            }
        }
        /// <summary>
        /// 添加
        /// </summary>
        public override void AddRow()
        {
            var info = new AttachmentFileInfo();
            // Count+1 matches the one-based numbering that OnDeleteRow keeps.
            info.Idx = (FileInfoList.Count()+1).ToString();
         
            info.CanChangeFileType = true;
            info.IsValueChange = true;
            info.Operate = "操作";
            GetVM<GenerateTenderFileViewModel>();
            // New rows start as workdataFile. Because CanChangeFileType is true, the user can
            // change the type until a file is imported.
            info.FileType = AttachmentType.workdataFile;

            info.CanChangeFileTypeNew = true;
            FileInfoList.Add(info);
            // Marks the attachment content of the Word file for update and disables generation
            // until the project is regenerated.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;

        }

        #endregion

    }
}
