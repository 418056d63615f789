/*
 * Manages the current project's attachment list for the Normal area: users add empty rows, pick a
 * file for a row, preview PDFs, and delete rows. Each row is an AttachmentFileInfo in
 * FileInfoList, and uploaded files are stored under CurrentProjectInfo.AttachmentDir. Init must
 * run after CurrentProjectInfo is available, because it binds FileInfoList and builds the
 * allowed-type list that the file dialog filter later reads. Adding, choosing a file and deleting
 * all set CurrentProjectInfo.IsChangeed and turn off IsCanGenrateFile on
 * GenerateBidderFileViewModel. Choosing a file and deleting also rebuild the attachment table in
 * the Word editor from CurrentProjectInfo.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Normal
{
    public class AttachmentFileUploadViewModel_Normal : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Allowed attachment types paired with their accepted format; each FileTypeStr here
        /// becomes a FileTypeList choice and supplies the format text of the open-file filter.
        /// </summary>
        private ThreadSafeObservableCollection<AttachmentFileInfo> attachmentTypeDataList;

        public AttachmentFileUploadViewModel_Normal(IWindowManager windowManager, IMessageBoxService messageBoxService) :
            base(windowManager, messageBoxService)
        {
            // The default list holds a single type, AttachmentType.技术标, limited to PDF; it stays
            // in use when the project defines no attachment types.
            attachmentTypeDataList = new ThreadSafeObservableCollection<AttachmentFileInfo>()
            {
                new AttachmentFileInfo()
                {
                    FileTypeStr = AttachmentType.技术标.ToString(),
                    FileFormat = "PDF"
                }
            };
        }

        /// <summary>
        /// If the project lists any attachment types, ResetList is called with them; otherwise the
        /// default entry stays. FileTypeList is then projected from whichever list results.
        /// </summary>
        public void Init()
        {
            this.FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            if (CurrentProjectInfo.AttachmentTypes.Count > 0)
            {
                attachmentTypeDataList.ResetList(CurrentProjectInfo.AttachmentTypes);
            }
            FileTypeList = attachmentTypeDataList.Select(x => x.FileTypeStr).ToList();
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // An unknown idx returns before the changed flags are set, unlike a cancelled dialog
            // below.
            var fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null) return;

            if (string.IsNullOrEmpty(fileInfo.FileTypeStr))
            {

                MessageBoxService.Warning("请先选择附件类型！");

                return;
            }
            // If no configured type matches, FirstOrDefault yields null and the filter is only the
            // type name plus the prefix text.
            string filter = fileInfo.FileTypeStr + "（支持" + attachmentTypeDataList.Where(x => x.FileTypeStr == fileInfo.FileTypeStr).Select(x => x.FileFormat).FirstOrDefault();

            string filePath = MessageBoxService.ShowOpenFileDialog(filter);

            if (!string.IsNullOrEmpty(filePath))
            {
                string attachmentDir = CurrentProjectInfo.AttachmentDir;
                attachmentDir += @"/";
                if (!Directory.Exists(attachmentDir))
                {
                    Directory.CreateDirectory(attachmentDir);
                }

                // Rows are compared by name without extension, and the current row is included. So
                // picking "a.pdf" for a row that already holds "a" is refused, and so is "a.docx"
                // while another row holds "a.pdf".
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                {
                    MessageBoxService.Warning("当前附件清单中已存在请重新选择文件！");
                    return;
                }

                FileInfo src = new FileInfo(filePath);
                if (src.Length <= 0)
                {
                    MessageBoxService.Warning("所打开的文件不存在或为空！"); return;
                }

                // Only files with a .pdf extension, in any letter case, get the content check;
                // other extensions skip it.
                if (Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))
                {
                    MessageBoxService.Warning("上传文件格式有问题，请重新播放并选择！");
                    return;
                }

                //修改
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    // When the row already holds a file, that file is removed after the format
                    // check, so a failed check keeps the row's file on disk.
                    string disFile = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(disFile))
                    {
                        FileHelper.DeleteFile(disFile);
                    }
                }

                // The copy keeps the source file name, which is why the name-based duplicate check
                // above matters. It lies in the attachment folder's root, so the recorded folder
                // (relative to AttachmentDir) is empty.
                FileHelper.FileCopy(filePath, attachmentDir + Path.GetFileName(filePath));

                fileInfo.IsValueChange = true;
                fileInfo.FilePath = "";
                // For "C:\in\Plan.pdf" this stores FileFormat "PDF" and FileName "Plan".
                fileInfo.FileFormat = Path.GetExtension(filePath).Trim('.').ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
                // Once a file is attached, the row's type is locked.
                fileInfo.CanChangeFileType = false;

                WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>();
                List<WordDataTable> list = new List<WordDataTable>();
                list.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                wordEditViewModel.WordEditView.UpdateTable(list);
            }

            // This also runs when the dialog was cancelled, so a cancel still marks the project
            // changed and blocks generation.
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }

        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo("确定删除选中的文件记录吗？"))
            {
                var delfile = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (delfile != null)
                {
                    string path = CurrentProjectInfo.AttachmentDir + delfile.RelativePath;
                    if (File.Exists(path))
                    {
                        FileHelper.DeleteFile(path);
                    }

                    FileInfoList.Remove(delfile);

                    // Renumbering keeps Idx values as 1..n with no gaps, so the Count+1 rule in
                    // AddRow cannot repeat an existing Idx. For example, deleting row 2 of 1,2,3
                    // leaves 1,2, and the next added row gets 3.
                    var idx = 1;
                    foreach (var file in FileInfoList)
                    {
                        file.Idx = idx.ToString();
                        idx++;
                    }

                    WordEditViewModel wordEditViewModel = GetVM<WordEditViewModel>();
                    List<WordDataTable> list = new List<WordDataTable>();
                    list.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    wordEditViewModel.WordEditView.UpdateTable(list);

                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // Preview needs a file name and a FileFormat equal to "PDF" in any case; everything
            // else gets the cannot-preview warning.
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF")
            {
                string path = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(path))
                {
                    // A fresh preview view model is created for each call and shown modally.
                    PDFPreviewViewModel pdfPreviewViewModel = GetNewVM<PDFPreviewViewModel>();
                    pdfPreviewViewModel.SetPdfPath("预览", path, true, false);
                    WindowManager.ShowDialog(pdfPreviewViewModel, null, null);
                }
                else
                {
                    MessageBoxService.Warning("文件不存在！请重新上传后预览。");
                }
            }
            else
            {
                MessageBoxService.Warning("无法预览当前文件格式文件，请打开文件！");
            }
        }

        public override void AddRow()
        {
            AttachmentFileInfo info = new AttachmentFileInfo();
            // The new row's Idx is one past the current count and has no file yet; its type stays
            // selectable until a file is attached.
            info.Idx = (FileInfoList.Count() + 1).ToString();
            info.CanChangeFileType = true;
            info.IsValueChange = true;
            info.Operate = "请上传文件";

            FileInfoList.Add(info);

            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }
    }
}
