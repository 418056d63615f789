/*
 * Manages the attachment table of the current project. Init binds the rows to the project's
 * attachment list and limits the type choice to two entries. ExecuteOpenFileDialog asks for a file
 * for one row and hands it to FileImportHandle, which checks the file, copies it into a
 * type-specific subfolder of the project's AttachmentDir and rebuilds the attachment table in the
 * WordEditViewModel's document. OnDeleteRow reverses this and renumbers the rows, Preview opens
 * stored PDFs, and AddRow appends an empty row. All paths share CurrentProjectInfo's change flags,
 * and the GenerateTenderFileViewModel's IsCanGenrateFile is turned off after adds and deletes.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys
{
    public class AttachmentFileUploadViewModel_RalvaDexNormalZgys : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_RalvaDexNormalZgys(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }
        /// <summary>
        /// Offers only 其他附件 and 中标通知书 as row types.
        /// </summary>
        public override void Init()
        {
            //只有应答文件应有此节点
            FileInfoList = base.CurrentProjectInfo.AttachmentFileInfoList;
            FileTypeList = new List<string>()
            {
                AttachmentType.其他附件.ToString(),
                AttachmentType.中标通知书.ToString(),
            };


        }

        /// <summary>
        /// idx selects the row by its Idx. If no row matches, or the dialog returns an empty name
        /// (cancel), nothing is changed.
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
            var fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            AttachmentFileInfo deleteFile = null;
            bool isDelete = true;
            if (fileInfo != null)
            {
                var title = fileInfo.FileType + "文件";
                string fileName = base.MessageBoxService.ShowOpenFileDialog(title);
                if (fileName.Length == 0)
                {
                    return;
                }
                this.FileImportHandle(fileInfo, deleteFile, idx, fileName, isDelete);
                // 需要更新到word文件里
                base.CurrentProjectInfo.IsNeedUpdateWord = true;
                base.CurrentProjectInfo.IsChangeed = true; //更新的话 并不需要封包
            }


        }
        public void FileImportHandle(AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileName, bool isDelete)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                // A 中标通知书 row is stored in its own folder, and every other type, including 其他附件,
                // goes to the 投标担保书 folder.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.中标通知书 ? FileSaveFoldName.中标通知书 : FileSaveFoldName.投标担保书;
                string fileDir = base.CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + @"\";
                if (!Directory.Exists(fileDir))
                    Directory.CreateDirectory(fileDir);

                // Names are compared without extension across all rows, this one included. "a.pdf"
                // is refused if any row already holds "a.docx", and re-importing the same name
                // into the same row is refused too.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(fileName)))
                {
                    base.MessageBoxService.Warning("文件名称重复请更换后再添加");
                    isDelete = false;
                    return;
                }
                // file copy 
                if (Path.GetExtension(fileName).ToLower() == @".pdf")
                {
                    if (!FileHelper.IsPdfFile(fileName))
                    {
                        base.MessageBoxService.Warning("上传的文件格式与后缀格式不同，属于异常文件不允许录入!");
                        isDelete = false;
                        return;
                    }
                }


                // A row that already holds a file has its old copy deleted first, so a replaced
                // file leaves nothing behind.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    var path = base.CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(path))
                        FileHelper.DeleteFile(path);
                }
                // 复制文件到相应的目录
                FileHelper.FileCopy(fileName, fileDir + Path.GetFileName(fileName));
                #region 编写完成  测试正常
                fileInfo.IsValueChange = true;
                // For "C:\x\Report.pdf" this gives FileFormat "PDF" and FileName "Report", which
                // are the values the duplicate check and Preview read.
                fileInfo.FileFormat = Path.GetExtension(fileName).Trim('.').ToUpper(); //后缀名
                fileInfo.FileName = Path.GetFileNameWithoutExtension(fileName);//文件名
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                // A winning-notice upload marks the project as a supplementary tender. OnDeleteRow
                // clears the mark when that row is removed.
                if (fileInfo.FileType == AttachmentType.中标通知书)
                {
                    base.CurrentProjectInfo.IsSupplementTender = true;
                }

                // The attachment table is rebuilt from the whole project, not just this row, so
                // the Word document matches FileInfoList.
                var vm = base.GetVM<WordEditViewModel>(false);
                var dataList = new List<WordDataTable>();
                dataList.Add(WordeEditVmBussBase.GetAttachFileTable(base.CurrentProjectInfo, string.Empty));

                vm.WordEditView.UpdateTable(dataList);
                #endregion
                vm.IsAttachMentFileNeedSave = true;
            }
            else
            {
                // An empty name leaves the row and its stored file untouched.
                isDelete = false;
            }
        }

        /// <summary>
        /// 删除行
        /// </summary>
        public override void OnDeleteRow(string id)
        {

            // Nothing is deleted unless the user confirms.
            if (base.MessageBoxService.YesNo("您确定要删除该文件吗?"))
            {
                var deleteFile = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (deleteFile != null)
                {
                    var fileFullName = base.CurrentProjectInfo.AttachmentDir + deleteFile.RelativePath;
                    if (File.Exists(fileFullName))
                        FileHelper.DeleteFile(fileFullName);

                    FileInfoList.Remove(deleteFile);
                    // Rows are renumbered from 1 so Idx stays consecutive. Deleting row 2 of 1,2,3
                    // leaves 1,2, and AddRow's Count+1 then yields 3 again without a clash.
                    var a = 1;
                    foreach (var item in FileInfoList)
                    {
                        item.Idx = a.ToString();
                        a++;
                    }
                    if (deleteFile.FileType == AttachmentType.中标通知书)
                    {
                        base.CurrentProjectInfo.IsSupplementTender = false;
                    }
                    // 同时更新到  最终word里面打印idx  序号
                    var vm = base.GetVM<WordEditViewModel>(false);
                    var dataList = new List<WordDataTable>();
                    dataList.Add(WordeEditVmBussBase.GetAttachFileTable(base.CurrentProjectInfo, string.Empty));
                    vm.WordEditView.UpdateTable(dataList);
                    // Deleting marks the project changed and blocks file generation until it is
                    // enabled again.
                    base.CurrentProjectInfo.IsChangeed = true; //删除文件后 需要进行发布签名

                    base.GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // Rows without a file or with a non-PDF format both get the same warning.
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF"
                )
            {
                var filePath = base.CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(filePath))
                {
                    // A new preview view model is created for each call and shown modally.
                    var pdfPreview = base.GetNewVM<PDFPreviewViewModel>(false);
                    pdfPreview.SetPdfPath("文件预览", filePath, true, false);
                    base.WindowManager.ShowDialog(pdfPreview, null, null);
                }
                else
                {
                    base.MessageBoxService.Warning("本地附件文件不存在");
                }

            }
            else
            {
                base.MessageBoxService.Warning("该文件格式不是PDF,不能预览");
            }
        }

        public override void AddRow()
        {

            AttachmentFileInfo fileInfo = new AttachmentFileInfo();
            // Relies on the consecutive numbering kept by OnDeleteRow, so the new Idx is one past
            // the last row.
            fileInfo.Idx = (FileInfoList.Count() + 1).ToString();
            fileInfo.CanChangeFileType = true;
            fileInfo.IsValueChange = true;
            fileInfo.Operate = "删除";
            base.GetVM<GenerateTenderFileViewModel>(false);
            fileInfo.FileType = AttachmentType.其他附件;
            fileInfo.CanChangeFileTypeNew = true;
            FileInfoList.Add(fileInfo);
            // Marks attachments as the Word content to update, and disables generation as a delete
            // does.
            base.CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            base.CurrentProjectInfo.IsChangeed = true;
            base.CurrentProjectInfo.IsNeedUpdateWord = true;
            base.GetVM<GenerateTenderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }
}
