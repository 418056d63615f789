/*
 * Manages the attachment rows of a tender project: each row is an AttachmentFileInfo in
 * CurrentProjectInfo.AttachmentFileInfoList, and picking a file copies it into a type-specific
 * folder under the project's AttachmentDir. Init must run first, because it binds FileInfoList to
 * the project's list, so every row edit here also edits the project. Importing, deleting and
 * adding rows each rebuild the attachment table in the WordEditViewModel editor or mark the
 * project for a Word update, set IsChangeed, and clear IsCanGenrateFile on
 * GenerateTenderFileViewModel, so the tender file has to be generated again afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.Sj
{
    /// <summary>
    /// 上传附件视图数据
    /// </summary>
    public class AttachmentFileUploadViewModel_Sj : AttachmentFileUploadViewModel
    {
        private string fileUploadType;

        private ProjectEditInfo r_ProjectEditInfo;

        public ProjectEditInfo ProjectEditInfo
        {
            get { return r_ProjectEditInfo; }
            set
            {
                // Setting the same instance again returns early, so the view gets no change
                // notification for it.
                if (Equals(r_ProjectEditInfo, value))
                    return;
           
                r_ProjectEditInfo = value;
                OnPropertyChanged("ProjectEditInfo");
            }
        }

        
        public AttachmentFileUploadViewModel_Sj(IWindowManager windowManager, FileVerification.Business.Interface.IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            fileUploadType = "8";
        }

        public override void Init()
        {
            // The list is shared with the project, not copied, so rows added or removed later here
            // appear in CurrentProjectInfo.AttachmentFileInfoList too.
            this.FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            this.FileTypeList = new List<string>()
            {
                AttachmentType.通用文件.ToString(),
                AttachmentType.投标书.ToString()
            };
            // Loads the project's edit data through the setter, so the view is notified.
            this.ProjectEditInfo = CurrentProjectInfo.GetEditInfo(true);
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are found by their Idx string, which OnDeleteRow keeps numbered 1..n.
            var fileInfo = this.FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null)
                return;
            // Rows of type 工程量清单 open no dialog here, but still reach the change flags at the end
            // of the method.
            if (fileInfo.FileType != AttachmentType.工程量清单)
            {
                if (this.FileInfoList.Count(f => f.FileType == AttachmentType.标书文件) > 1)
                {
                    MessageBoxService.Warning(@"通用文件已经添加了一个附件！");
                    return;
                }
                AttachmentFileInfo fileInfo1 = null;
               
                bool isDelete = true;
             
                // The filter allows only archives; for a 通用文件 row its label reads "通用文件文件".
                string filter = fileInfo.FileType.ToString() + "文件|*.zip;*.rar";
               
                    string str= this.MessageBoxService.ShowOpenFileDialog(filter);

                    // An empty path means the dialog was cancelled; returning here leaves the
                    // project flags untouched.
                    if (str.Length == 0)
                    {
                        return;
                    }

                    // Passing null as the row to delete lets FileImportHandle pick one only for
                    // 工程量清单 rows, so a cancelled or rejected import of other types removes
                    // nothing.
                    this.FileImportHandle(this.FileInfoList, fileInfo, fileInfo1, idx, str, isDelete);
                    CurrentProjectInfo.IsNeedUpdateWord = true;
                    CurrentProjectInfo.IsChangeed = true;
                
              
             
            }
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }
        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList, AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            // For a 工程量清单 import with no row given, the first other row of that type is chosen and
            // removed after a successful import, keeping one bill row.
            if (deleteFile == null && fileInfo.FileType == AttachmentType.工程量清单)
            {
                deleteFile = FileInfoList.Where(f => f.Idx != idx && f.FileType == AttachmentType.工程量清单).FirstOrDefault();
            }

            var path = fileNames;

            // An empty path clears isDelete, so no other row is removed.
            if(path.Length>0)
            {
                // Picks the subfolder by type: 投标书 goes to 投标文件, 标书文件 to 标书文件, and every other
                // type to 通用文件.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.投标书 ? "\\投标文件\\" : "\\通用文件\\";
                if(fileInfo.FileType==AttachmentType.标书文件)
                {
                    fileInfo.FilePath = "\\标书文件\\";
                }

                var dir = this.CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + "\\";
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                int index = 1;

                // The name without extension is compared against every row, including the target
                // row, so importing "a.zip" is refused while any row already holds a file named
                // "a"; the early return also skips the row deletion below.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path)))
                {
                    MessageBoxService.Warning("上传的附件文件名与模板²附件的名字重复，请重新命名！");
                    isDelete = false;
                    return;
                }

                // The extension check ignores case, so "X.PDF" is also tested with
                // FileHelper.IsPdfFile.
                if (Path.GetExtension(path).ToLower() == ".pdf" && !FileHelper.IsPdfFile(path))
                {
                    MessageBoxService.Warning("附件不能上传图片型PDF，请先使用OCR工具处理后再上传！");
                    isDelete = false;
                    return;
                }
                else
                {

                    var models=new List<WordDataTable>();
                    // A row that already holds a file has its old copy deleted before the new one
                    // is copied, so replacing a file leaves no stray file on disk.
                    if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                    {
                        var oldPath = this.CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;

                        if (File.Exists(oldPath))
                        {
                            FileHelper.DeleteFile(oldPath);
                        }
                    }

                    FileHelper.FileCopy(path, dir + Path.GetFileName(path));
                    fileInfo.IsValueChange = true;
                    // For "bid.zip" this stores format "ZIP" and name "bid".
                    fileInfo.FileFormat = Path.GetExtension(path).Trim('.').ToUpper();
                    fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                    // Once a file is imported the row's type is locked, because the folder chosen
                    // above depends on it.
                    fileInfo.CanChangeFileType = false;
                    fileInfo.CanChangeFileTypeNew = false;

                    if (fileInfo.FileType == AttachmentType.投标书)
                    {
                        // Marks that a bid document has been added; OnDeleteRow clears it when the
                        // last 投标书 row holding a file is removed.
                        CurrentProjectInfo.IsSupplementTender = true;
                    }                                            

                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>();

                    models = new List<WordDataTable>();
                   
                    // The attachment table is rebuilt from the whole project, not only this row,
                    // and pushed into the open Word view.
                    models.Add(ViewModelBase.Buss.WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo));
                    wordEditViewModel.WordEditView.UpdateTable(models);
                    wordEditViewModel.IsAttachMentFileNeedSave = true;
                 
                    index++;
                }
            }
            else
            {
                isDelete = false;
            }

            // Deletion goes through OnDeleteRow, so the user is still asked to confirm removing
            // the other row.
            if (isDelete && deleteFile != null)
            {
                OnDeleteRow(deleteFile.Idx);
            }
        }

        /// <summary>
        /// 表格-删除行
        /// </summary>
        /// <param name="id"></param>
        public override void OnDeleteRow(string id)
        {
            // Declining the prompt, or an id with no matching row, leaves the files, the rows and
            // the flags unchanged.
            if (MessageBoxService.YesNo("确定要删除左侧文件夹和右侧表格及模板文件？"))
            {
                var file = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();

                if (file != null)
                {
                    var path = this.CurrentProjectInfo.AttachmentDir + file.RelativePath;

                    if (File.Exists(path))
                    {
                        FileHelper.DeleteFile(path);
                    }
                  
                    this.FileInfoList.Remove(file);

                    // Renumbers the remaining rows from 1 so that AddRow's Count+1 scheme gives no
                    // duplicate Idx; rows 1, 2, 3 with 2 removed become 1, 2.
                    int index = 1;
                    foreach (var l in FileInfoList)
                    {
                        l.Idx = index.ToString();
                        index++;
                    }

                    // The flag is cleared only when no remaining 投标书 row still has a file name.
                    if (file.FileType == AttachmentType.投标书 && !this.FileInfoList.Any(f => f.FileType == AttachmentType.投标书 && !string.IsNullOrWhiteSpace(f.FileName)))
                    {
                        CurrentProjectInfo.IsSupplementTender = false;
                    }                  
                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>();
                    var models = new List<WordDataTable>();
                    models.Add(ViewModelBase.Buss.WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo));
                    wordEditViewModel.WordEditView.UpdateTable(models);

                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="file"></param>
        public override void Preview(AttachmentFileInfo file)
        {
            // The path is built before the null check; a null file yields a null path and
            // reaches the warning branch.
            string path = file == null ? null : this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
            // The file must be on disk, not only named on the row, before a preview opens.
            if (file != null&&file.FileName != null&&File.Exists(path))
            {
                if (file.FileFormat.ToUpper() == "PDF")
                {

                    PDFPreviewViewModel pdfPreview = GetNewVM<PDFPreviewViewModel>();
                    pdfPreview.SetPdfPath("附件预览", path);

                    WindowManager.ShowDialog(pdfPreview);
                }
                else if(file.FileType==AttachmentType.工程量清单)
                {
                    BillDataFilePreviewViewModel billDataFilePreviewViewModel = GetVM<BillDataFilePreviewViewModel>();
                    billDataFilePreviewViewModel.Init(path);
                    WindowManager.ShowDialog(billDataFilePreviewViewModel);
                }
            }
            else
            {
                MessageBoxService.Warning("请先导入附件！");
            }
        }

        /// <summary>
        /// 表格-增加行
        /// </summary>
        public override void AddRow()
        {
            var fileModel = new AttachmentFileInfo();
            // With 3 rows the new row gets Idx "4"; this stays unique only because deletions
            // renumber the rows.
            fileModel.Idx = (this.FileInfoList.Count()+1).ToString();
            // The type stays editable until a file is imported, when FileImportHandle locks it.
            fileModel.CanChangeFileType = true;
            fileModel.IsValueChange = true;
            fileModel.Operate = "删除";

            var vm = GetVM<GenerateTenderFileViewModel>();
            fileModel.FileType = AttachmentType.通用文件;

            fileModel.CanChangeFileTypeNew = true;

            this.FileInfoList.Add(fileModel);
           
            // Records that the attachments are what changed, alongside IsNeedUpdateWord, for the
            // later Word update.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
      
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;          
            GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }      
    }
}
