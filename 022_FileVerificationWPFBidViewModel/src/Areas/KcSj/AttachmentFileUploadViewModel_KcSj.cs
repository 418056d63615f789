/*
 * Manages the current project's attachment rows for the 附件 attachment type: it adds blank rows,
 * uploads a PDF into a row, deletes a row together with its file, and previews a stored file. Init
 * points FileInfoList at the project's attachment list and limits the type choices, and the other
 * methods then work on that list. Uploads and deletions change files under the project's
 * attachment directory, then rebuild the attachment table in the Word editor view. Each change
 * marks the project as changed and clears IsCanGenrateFile on the generate view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using System.IO;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Model;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj
{
    public class AttachmentFileUploadViewModel_KcSj : AttachmentFileUploadViewModel
    {
        public AttachmentFileUploadViewModel_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Sets the row list and the type choices that the other methods read; the type list offers
        /// only the 附件 entry.
        /// </summary>
        public void Init()
        {
            this.FileInfoList = base.CurrentProjectInfo.AttachmentFileInfoList;//附件文件清单
            this.FileTypeList = new List<string>() { AttachmentType.附件.ToString() };//文件类型列表
        }




        /// <summary>
        /// 打开文件选择框
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
         
                // Rows are matched by Idx, the 1-based position string kept by AddRow and
                // OnDeleteRow. An unknown idx returns before the change flags at the end are set.
                var uploadFile = FileInfoList.FirstOrDefault(f => f.Idx == idx);
                if (uploadFile == null)
                    return;
            // The filter is the row's type name followed by |*.pdf, so the dialog lists only PDF
            // files.
            var filePath = MessageBoxService.ShowOpenFileDialog(uploadFile.FileType.ToString() + "|*.pdf");
            if (string.IsNullOrEmpty(filePath) == false)
            {
                var attachmentFileDir = base.CurrentProjectInfo.AttachmentDir;
                // New files go into AttachmentDir plus a 附件 subfolder and a slash, and the folder
                // is created on the first upload.
                attachmentFileDir += AttachmentType.附件.ToString() + "/";
                if (!Directory.Exists(attachmentFileDir))
                {
                    Directory.CreateDirectory(attachmentFileDir);
                }

                // The name check covers every row, including the one being replaced, and compares
                // base names. For example, picking report.pdf is refused if any row has the
                // FileName report, even if that row is this one.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                {
                    this.MessageBoxService.Warning("存在同名文件，请检查或者修改文件名称后再上传");
                    return;
                }

                var fileLenA = new System.IO.FileInfo(filePath);
                // An empty file is refused before any existing file is touched.
                if (fileLenA.Length <= 0)
                {
                    MessageBoxService.Warning("当前上传的文件大小为0KB。"); 
                    return;
                }




                //判断路径是否是pdf
                if (Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))
                {
                    MessageBoxService.Warning("系统当前支持Pdf格式文件上传");
                    return;
                }

                //先删除
                if (!string.IsNullOrWhiteSpace(uploadFile.FileName))
                {
                    // The old file is removed after the PDF content check, so a rejected upload
                    // keeps this row's previous file on disk.
                    string oldFilePath = base.CurrentProjectInfo.AttachmentDir + uploadFile.RelativePath;
                    if (File.Exists(oldFilePath))
                    {
                        File.Delete(oldFilePath);
                    }
                }


                // The copy keeps the full file name with its extension, while FileName stores the
                // name without it, which is the form the duplicate check compares.
                var fileName = Path.GetFileName(filePath);
                FileHelper.FileCopy(filePath, attachmentFileDir + fileName);
                uploadFile.IsValueChange = true;
                uploadFile.FilePath = "";
                // For example, plan.pdf gives FileFormat PDF and FileName plan. Preview tests this
                // PDF value to choose the PDF viewer.
                uploadFile.FileFormat = Path.GetExtension(filePath).Trim('.').ToUpper();
                uploadFile.FileName =Path.GetFileNameWithoutExtension(filePath);
                uploadFile.CanChangeFileType = false;
                WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                List<WordDataTable> wordDataTableList = new List<WordDataTable>();
                // The attachment table is rebuilt from the whole project rather than just this
                // row, and is then handed to the editor view.
                wordDataTableList.Add(WordeEditVmBussBase.GetAttachFileTable(base.CurrentProjectInfo, ""));
                wordEditViewModel.WordEditView.UpdateTable(wordDataTableList);
            }
            // These two lines sit outside the path check, so they also run when the dialog returns
            // an empty path. They do not run after a warning return.
            base.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }


        public override void OnDeleteRow(string id)
        {
            if (base.MessageBoxService.YesNo("确定删除吗？"))
            {
                AttachmentFileInfo item = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (item != null)
                {
                    string filePath = base.CurrentProjectInfo.AttachmentDir + item.RelativePath;
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    FileInfoList.Remove(item);//附件文件清单
                    // Removing a row leaves a gap, so Idx is rewritten as 1..n in list order.
                    // Deleting row 2 of 3 turns the old row 3 into row 2, which keeps AddRow's
                    // Count+1 numbering free of duplicates.
                    int i = 1;
                    foreach (AttachmentFileInfo fileInfo in FileInfoList)
                    {
                        fileInfo.Idx = i.ToString();
                        i++;
                    }
                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>(false);
                    List<WordDataTable> wordDataTableList = new List<WordDataTable>();
                    wordDataTableList.Add(WordeEditVmBussBase.GetAttachFileTable(base.CurrentProjectInfo, ""));
                    wordEditViewModel.WordEditView.UpdateTable(wordDataTableList);
                    base.CurrentProjectInfo.IsChangeed = true;
                    this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
                }                               
            }
        }


        public override void Preview(AttachmentFileInfo file)
        {
            string filePath = base.CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(filePath))
            {
                // The PDF test ignores case. A BillData row opens only when its format is not PDF,
                // and any other format does nothing and shows no warning.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var pdfPreviewViewModel = GetNewVM<PDFPreviewViewModel>(false);
                    pdfPreviewViewModel.SetPdfPath("附件文件查看", filePath, true, false);
                    this.WindowManager.ShowDialog(pdfPreviewViewModel);
                }
                else if (file.FileType == AttachmentType.BillData)
                {
                    // A BillData preview needs the main view model's permission check to pass, and
                    // it opens in a fixed 700 by 1200 window.
                    if (!this.GetVM<MainViewModel>(false).CheckPermission())
                        return;
                    var vm = GetVM<BillDataFilePreviewViewModel>(false);
                    vm.Init(filePath);
                    this.WindowManager.ShowDialog(vm, null, new Dictionary<string, object>() { { "Width", 700 }, { "Height", 1200 } });
                }
            }
            else
            {
                // Reached when the row has no FileName or its file is not on disk.
                MessageBoxService.Warning("获取附件文件失败 ");
            }
        }

        public override void AddRow()
        {
            var addFile = new AttachmentFileInfo();
            // Continues the 1..n Idx sequence. The new row starts with no file, an editable type,
            // the 附件 type and 删除 as its operation label.
            addFile.Idx = (FileInfoList.Count() + 1).ToString();
            addFile.CanChangeFileType = true;
            addFile.IsValueChange = true;
            addFile.Operate = "删除";
            addFile.FileType = AttachmentType.附件;
            base.FileInfoList.Add(addFile);
            base.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }
}
