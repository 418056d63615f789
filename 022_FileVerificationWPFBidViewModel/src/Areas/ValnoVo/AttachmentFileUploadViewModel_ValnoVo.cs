/*
 * Manages this project view's attachment rows: uploading a checked file into a row, deleting and
 * renumbering rows, previewing PDFs and adding empty rows. Rows are found by their Idx string,
 * which add and delete keep equal to the row's 1-based position. After each change that goes
 * through, the project is marked as changed and IsCanGenrateFile is turned off on the generate
 * view model. Uploads and deletes also rebuild the attachment table in the Word editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Business.Interface;
using FileVerification.EnvironmentUtil;
using System.IO;

namespace FileVerification.WPF.Bid.ViewModel.Areas.ValnoVo
{
    public class AttachmentFileUploadViewModel_ValnoVo : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_ValnoVo(IWindowManager windowManager,IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 加载 zbwjlist
        /// </summary>
        public void Init()
        {
            // Rows come from the project's attachment list, and only the 中标价最终调整表 type is offered.
            FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;
            FileTypeList = new List<string>() { AttachmentType.中标价最终调整表.ToString() };
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="idx"></param>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // An Idx that matches no row does nothing, not even the change flags at the end.
            AttachmentFileInfo file = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (file == null)
                return;

            // The dialog filter offers PDF and Word files; an empty result means the user
            // cancelled.
            string filePath = this.MessageBoxService.ShowOpenFileDialog(file.FileType.ToString() + "文件" + "(*.pdf;*.doc;*.docx)|*.pdf;*.doc;*.docx");

            if (!string.IsNullOrEmpty(filePath))
            {
                // Files of each type are kept under AttachmentDir in a folder named after the
                // type.
                string fileSaveDir = this.CurrentProjectInfo.AttachmentDir;
                fileSaveDir += file.FileType + "\\";
                if (!Directory.Exists(fileSaveDir))
                {
                    Directory.CreateDirectory(fileSaveDir);
                }

                //判断是否重名
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                {
                    // Names are compared without extension against every row, this row included,
                    // so re-uploading a file with the same name into the same row is also refused.
                    this.MessageBoxService.Warning($"文件名已存在，请更改文件名后重新上传!");
                    return;
                }
                //判断是否空文件
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Length <= 0)
                {
                    this.MessageBoxService.Warning($"该压缩包是一个空文件，请勿上传空文件!");
                    return;
                }
                if (Path.GetExtension(filePath).ToLower() == ".pdf")
                {
                    
                    // Only files with a .pdf extension, in any letter case, get this content
                    // check.
                    if(!FileHelper.IsPdfFile(filePath))
                    {
                        this.MessageBoxService.Warning($"非法的转换文件！");
                        return;
                    }
                }

                // The previously uploaded file for this row is deleted after the new file is
                // validated, so a rejection keeps the row's file.
                if (!string.IsNullOrWhiteSpace(file.FileName))
                {
                    string old_attatch = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(old_attatch))
                        FileHelper.DeleteFile(old_attatch);
                }

                // The copy keeps the source file name. The row stores the name without extension
                // and the upper-case extension without its dot, e.g. a.pdf gives FileName a and
                // FileFormat PDF.
                FileHelper.FileCopy(filePath,
                   fileSaveDir + Path.GetFileName(filePath));
                //更新列表
                file.IsValueChange = true;
                file.FilePath = filePath;
                file.FileFormat = Path.GetExtension(filePath).Trim(new[] { '.' }).ToUpper();
                file.FileName = Path.GetFileNameWithoutExtension(filePath);
                // Once a file is in place, the row's type can no longer be changed.
                file.CanChangeFileType = false;

                // The attachment table in the Word editor is rebuilt from the project so that it
                // lists the new file.
                var vm = this.GetVM<WordEditViewModel>(false);
                var tables = new List<WordDataTable> { WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo) };
                vm.WordEditView.UpdateTable(tables);

            }
            // Reached after a successful upload and also after a cancelled dialog, but not after a
            // rejection.
            this.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }

        /// <summary>
        /// 删除一行数据
        /// </summary>
        /// <param name="id"></param>
        public override void OnDeleteRow(string id)
        {
            if (this.MessageBoxService.YesNo("确定需要删除该附件？"))
            {
                AttachmentFileInfo f = FileInfoList.FirstOrDefault(x => x.Idx == id);

                if (f != null)
                {
                    //删除文件
                    string fileSaveDir = this.CurrentProjectInfo.AttachmentDir + f.RelativePath;
                    if (File.Exists(fileSaveDir))
                    {
                        FileHelper.DeleteFile(fileSaveDir);
                    }

                    FileInfoList.Remove(f);

                    // Idx values are rewritten as 1..n to match positions again; e.g. deleting row
                    // 2 of 3 turns the old row 3 into row 2.
                    var i = 1;
                    foreach (var item in this.FileInfoList)
                    {
                        item.Idx = i.ToString();
                        i++;
                    }

                    var vm = this.GetVM<WordEditViewModel>(false);
                    var tables = new List<WordDataTable> { WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo) };
                    vm.WordEditView.UpdateTable(tables);

                    this.CurrentProjectInfo.IsChangeed = true;
                    this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }

        /// <summary>
        /// 预览文件
        /// </summary>
        /// <param name="file"></param>
        public override void Preview(AttachmentFileInfo file)
        {
            //pdf文件
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF")
            {
                // Only rows with a name and a PDF format, in any case, are previewed; the file is
                // found under AttachmentDir by its relative path.
                string filePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(filePath))
                {
                    var pdfVm = this.GetNewVM<PDFPreviewViewModel>(false);
                    pdfVm.SetPdfPath("预览", filePath);
                    this.WindowManager.ShowDialog(pdfVm);
                }
                else
                {
                    this.MessageBoxService.Warning("文件不存在，请重新上传PDF格式文件!");
                }
            }
            else
            {
                this.MessageBoxService.Warning("暂不支持其他文件格式预览!");
            }
            return;
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        public override void AddRow()
        {
            var f = new AttachmentFileInfo();
            // The new Idx is the next position, in line with the renumbering done on delete. The
            // row's type stays changeable until a file is uploaded.
            f.Idx = (FileInfoList.Count() + 1).ToString();
            f.CanChangeFileType = true;

            f.IsValueChange = true;
            f.Operate = "Delete";
            f.FileType = AttachmentType.中标价最终调整表;
            FileInfoList.Add(f);

            this.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }
}
