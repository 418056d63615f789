/*
 * Manages the deposit-document attachment rows for the current project. Rows are added with a
 * fixed type, filled by picking a file from disk, previewed if they are PDFs, or deleted. A picked
 * file must pass a duplicate-name check, a zero-length check and, for PDFs, a validity check
 * before it is copied into the project's attachment directory. Any change marks the project as
 * changed and disables bidder file generation. Uploads and deletes also rebuild the attachment
 * table in the word editor.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileVerification.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa
{
    public class AttachmentFileUploadViewModel_IxreRa : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// 初始化子集附件
        /// </summary>
        public void Init()
        {
            this.FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;
            // Only one type is offered, the same type that AddRow gives every new row.
            this.FileTypeList = new List<string>()
                                {
                                    AttachmentType.押金文件.ToString()
                                };
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="idx"></param>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are matched by their Idx string, which stays a 1-based position because of how
            // rows are added and deleted. An unknown index does nothing.
            var file = this.FileInfoList.FirstOrDefault(f => f.Idx == idx);

            if (file == null)
            {
                return;
            }

            // The filter admits JPEG, PNG, GIF, BMP and PDF files. An empty path means the dialog
            // was cancelled.
            string filePath = this.MessageBoxService.ShowOpenFileDialog(file.FileType + "文件(*.jpg)|*.jpg;*.JPEG;*.JPG;*.PNG;*.GIF;*.BMP;*.PDF");
            if (!string.IsNullOrEmpty(filePath))
            {
                //判断是否已经存在该文件
                string saveDir = this.CurrentProjectInfo.AttachmentDir;
                // The trailing backslash lets the copy target below be built by appending the bare
                // file name.
                saveDir += "\\";

                if (!Directory.Exists(saveDir))
                {
                    Directory.CreateDirectory(saveDir);
                }

                // Duplicates are judged by name without extension across all rows. For example,
                // picking report.jpg when report.pdf is already attached is rejected. The current
                // row's own name counts too, so re-picking the same name is refused.
                if (this.FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                {
                    MessageBoxService.Warning("已经存在相同的文件");
                    return;
                }

                FileInfo fileinfo = new FileInfo(filePath);
                // Zero-byte files are refused before any old file is removed.
                if (fileinfo.Length <= 0)
                {
                    MessageBoxService.Warning("不能上传0k的文件!");
                    return;
                }

                // Only files with a .pdf extension get the content check. Image files are copied
                // without one.
                if (Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath)) //是pdf文件,需要检查文件是否为有效的PDF
                {
                    MessageBoxService.Warning("该文件已被损坏,请重新选择");
                    return;
                }

                //如果是重新上传文件,则需要先清理旧文件
                if (!string.IsNullOrWhiteSpace(file.FileName))
                {
                    // On re-upload the previous copy is deleted after the PDF check, so a
                    // rejected corrupt PDF keeps the row's old file.
                    var oldFile = this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(oldFile))
                    {
                        FileHelper.DeleteFile(oldFile);
                    }
                }

                // The copy keeps the picked file's name and extension. For example,
                // C:\scan\deposit.PDF is copied to the attachment directory as deposit.PDF, and
                // the row stores FileFormat PDF and FileName deposit.
                FileHelper.FileCopy(filePath, saveDir + Path.GetFileName(filePath));
                file.IsValueChange = true;
                file.FilePath = "..\\Files\\";
                file.FileFormat = Path.GetExtension(filePath).Trim('.').ToUpper();
                file.FileName = Path.GetFileNameWithoutExtension(filePath);
                //上传文件后，就不可以更改文件类型
                file.CanChangeFileType = false;

                // The word editor's attachment table is rebuilt from the whole project, so it
                // includes the row just filled.
                var wordEditViewModel = this.GetVM<WordEditViewModel>();
                var tabs = new List<WordDataTable>();
                tabs.Add(FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo, ""));
                wordEditViewModel.WordEditView.UpdateTable(tabs);
            }

            // These steps also run when the dialog was cancelled. Cancelling still marks the
            // project as changed and blocks file generation.
            this.CurrentProjectInfo.IsChangeed = true;
            //刷新生成文件界面
            GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }

        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override void OnDeleteRow(string id)

        {
            // Nothing is removed unless the user confirms.
            if (this.MessageBoxService.YesNo("确认要删除该文件么?"))
            {
                var file = this.FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (file != null)
                {
                    //删除文件
                    var srcFile = this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(srcFile))
                    {
                        FileHelper.DeleteFile(srcFile);
                    }

                    //删除集合中的项,并修正项的ID
                    this.FileInfoList.Remove(file);
                    // The remaining rows are renumbered 1..n in list order. For example, deleting
                    // row 2 of 3 turns the old row 3 into row 2, so AddRow's count-plus-one index
                    // never collides.
                    var Idx = 1;
                    foreach (var item in this.FileInfoList)
                    {
                        item.Idx = Idx.ToString();
                        Idx++;
                    }

                    var wordEditViewModel = this.GetVM<WordEditViewModel>();
                    var tabs = new List<WordDataTable>();
                    tabs.Add(FileVerification.WPF.ViewModelBase.Buss.WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo, ""));
                    wordEditViewModel.WordEditView.UpdateTable(tabs);

                    this.CurrentProjectInfo.IsChangeed = true;

                    //刷新生成文件界面
                    GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public override void Preview(AttachmentFileInfo file)
        {
            // Only rows whose format is PDF can be previewed. Other rows get the not-PDF warning.
            if (file != null
                && file.FileName != null
                && file.FileFormat.ToUpper() == "PDF")
            {
                var filePath = this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(filePath))
                {
                    PDFPreviewViewModel model = this.GetNewVM<PDFPreviewViewModel>();
                    model.SetPdfPath("文件预览信息", filePath, true, false);
                    this.WindowManager.ShowDialog(model);
                }
                else
                {
                    this.MessageBoxService.Warning("文件路径不存在");
                }
            }
            else
            {
                this.MessageBoxService.Warning("选中的文件不是PDF格式。");
            }
        }

        /// <summary>
        /// 新增行
        /// </summary>
        public override void AddRow()
        {
            var model = new AttachmentFileInfo();
            // This index stays unique only because deletion renumbers the remaining rows.
            model.Idx = (this.FileInfoList.Count() + 1).ToString();
            model.CanChangeFileType = true;
            model.IsValueChange = true;
            // A new row has no file name, so its first upload skips the old-file cleanup. Its file
            // type stays changeable until a file is uploaded.
            model.Operate = "打开文件";
            model.FileType = AttachmentType.押金文件;
            this.FileInfoList.Add(model);

            this.CurrentProjectInfo.IsChangeed = true;
            //刷新生成文件界面
            GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }
    }
}
