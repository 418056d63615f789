/*
 * Manages the attachment rows of the current project: adding rows, choosing a file for a row,
 * deleting rows and previewing PDFs. Init points FileInfoList at
 * CurrentProjectInfo.AttachmentFileInfoList, so Init must run before any other method. Choosing a
 * file or deleting a row rebuilds the attachment table in the Word editor view. After adding,
 * deleting or choosing, the project is marked changed and bidder-file generation in
 * GenerateBidderFileViewModel is switched off.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.JaltaLin
{
    public class AttachmentFileUploadViewModel_JaltaLin : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_JaltaLin(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Rows are read from the project's attachment list, and only one attachment type is
        /// offered for new rows.
        /// </summary>
        public void Init()
        {
            FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;
            FileTypeList = new List<string>() { AttachmentType.资质证书.ToString()};
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are looked up by their Idx string. An unknown idx returns at once, before the
            // project is marked changed.
            var info = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (info == null)
            {
                return;
            }
            var filePath = this.MessageBoxService.ShowOpenFileDialog(info.FileType.ToString() + "文件(*.doc;*.docx;*.pdf)|*.doc;*.docx;*.pdf");//设置打开文件的过滤器
            if (!string.IsNullOrEmpty(filePath))
            {
                // The chosen file is copied into a ZipFolder subfolder under the project's
                // attachment directory, which is created on first use.
                string fileDir = this.CurrentProjectInfo.AttachmentDir;
                fileDir += "\\ZipFolder\\";
                if (!Directory.Exists(fileDir))
                {
                    Directory.CreateDirectory(fileDir);//创建文件夹
                }
                // Duplicates are matched by name without extension across all rows, including the
                // row being replaced. With a row holding Cert.pdf, choosing Cert.docx is rejected.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                {
                    this.MessageBoxService.Warning("不能上传相同的文件");
                    return;
                }
                FileInfo fileInfo = new FileInfo(filePath);
                // A zero-length file is rejected before the row's old file is touched.
                if (fileInfo.Length <= 0)
                {
                    this.MessageBoxService.Warning("打开的文件为空文件，请重新打开！");
                    return;
                }
                // Only a ".pdf" selection goes through the PDF content check; ".doc" and ".docx"
                // skip it. The old file is deleted only after this point, so a rejection here
                // keeps the row's file.
                if (System.IO.Path.GetExtension(filePath).ToLower() == ".pdf")
                {
                    if (!FileHelper.IsPdfFile(filePath))
                    {
                        this.MessageBoxService.Warning("请选择Pdf类型文件对应doc.docx的文件");
                        return;
                    }
                }

                // If the row already has a file, that copy is deleted before the new one is
                // copied. Its path is AttachmentDir plus the row's RelativePath.
                if (!string.IsNullOrWhiteSpace(info.FileName))
                {
                    var filePath1 = CurrentProjectInfo.AttachmentDir + info.RelativePath;
                    if (File.Exists(filePath1))
                    {
                        FileHelper.DeleteFile(filePath1);
                    }
                }
                FileHelper.FileCopy(filePath, fileDir + System.IO.Path.GetFileName(filePath));
                // For example, choosing C:\x\Cert.pdf sets FileFormat to "PDF" and FileName to
                // "Cert". The row's type is locked once it has a file.
                info.IsValueChange = true;
                info.FilePath = "无";
                info.FileFormat = System.IO.Path.GetExtension(filePath).Trim('.').ToUpper();
                info.FileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
                info.CanChangeFileType = false;

                // Rebuilds the attachment table in the Word editor from the updated project data,
                // so the document matches the rows.
                WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                List<WordDataTable> tableList1 = new List<WordDataTable>();
                tableList1.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                wordEditViewModel.WordEditView.UpdateTable(tableList1);
            }
            // This is also reached when the dialog is cancelled, so the project is marked changed
            // and generation is disabled in that case too.
            this.CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }



        public override void OnDeleteRow(string id)
        {
            // Nothing is removed unless the user confirms.
            if (this.MessageBoxService.YesNo("确定删除改行，并删除该行的文件"))
            {
                var file = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (file != null)
                {
                    var filePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(filePath))
                    {
                        FileHelper.DeleteFile(filePath);
                    }
                    FileInfoList.Remove(file);
                    // Renumbers the remaining rows from 1 so Idx values stay contiguous. Removing
                    // "2" from "1","2","3" leaves "1","2", which keeps AddRow's Count+1 numbering
                    // free of clashes.
                    var idx1 = 1;
                    foreach (var f in FileInfoList)
                    {
                        f.Idx = idx1.ToString();
                        idx1++;
                    }

                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                    List<WordDataTable> tableList1 = new List<WordDataTable>();
                    tableList1.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                    wordEditViewModel.WordEditView.UpdateTable(tableList1);

                    this.CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }



        public override void Preview(AttachmentFileInfo file)
        {
            // Only rows with a name and a PDF format, in any letter case, can be previewed. The
            // path is built the same way as in OnDeleteRow.
            if (file != null && file.FileName != null && (file.FileFormat.ToUpper() == "PDF"))
            {
                string filePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(filePath))
                {
                    // A new preview view model is shown as a modal dialog on each call.
                    PDFPreviewViewModel viewModel = this.GetNewVM<PDFPreviewViewModel>();
                    viewModel.SetPdfPath("预览文件", filePath, true);
                    this.WindowManager.ShowDialog(viewModel);
                }
                else
                {
                    this.MessageBoxService.Warning("文件不存或已失效，请重新上传!");
                }
            }
            else
            {
                this.MessageBoxService.Warning("只能预览pdf类型的文件!");
            }
        }


        public override void AddRow()
        {
            AttachmentFileInfo info = new AttachmentFileInfo();
            // The new row gets Idx Count+1, following the numbering that OnDeleteRow keeps. It
            // starts without a file, with a type that can still be changed, set to the single
            // listed type.
            info.Idx = (FileInfoList.Count() + 1).ToString();
            info.CanChangeFileType = true;
            info.IsValueChange = true;
            info.Operate = "选择";
            info.FileType = AttachmentType.资质证书;
            this.FileInfoList.Add(info);
            this.CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }
    }
}
