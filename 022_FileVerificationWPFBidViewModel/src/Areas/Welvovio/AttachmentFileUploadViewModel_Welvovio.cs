/*
 * Manages the attachment rows of the current project. A file is picked through a dialog, checked,
 * and copied into the project's AttachmentDir, and the row's name, format and path fields are then
 * filled in. After each upload, delete or add, the attachment table in the Word editor is rebuilt,
 * CurrentProjectInfo is marked as changed, and file generation in GenerateBidderFileViewModel is
 * switched off until it is enabled again. Rows of type 电子招标文件 take a separate upload path that
 * writes to a fixed file name. Init must run first so that FileInfoList is filled from the
 * project.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio
{
    /// <summary>
    ///     附件上传窗口
    /// </summary>
    public class AttachmentFileUploadViewModel_Welvovio : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Every 电子招标文件 upload is copied to this one name inside AttachmentDir, whatever the chosen
        /// file was called.
        /// </summary>
        private string bidFileName;
        public AttachmentFileUploadViewModel_Welvovio(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            bidFileName = "法人授权书.pdf";

        }

        /// <summary>
        /// Fills FileInfoList from the project's attachment list and offers only one selectable
        /// attachment type; FileInfoList is read by all the handlers below.
        /// </summary>
        public void Init()
        {
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            FileTypeList = new List<string> { AttachmentType.监管部门审批文件.ToString() };
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // An unknown idx returns before any change flag is set.
            AttachmentFileInfo attachmentFileInfo = FileInfoList.FirstOrDefault((AttachmentFileInfo f) => f.Idx == idx);
            if (attachmentFileInfo == null)
            {
                return;
            }
            if (attachmentFileInfo.FileType == AttachmentType.电子招标文件)
            {
                // The count includes the row being uploaded. With one such row, 1 > 1 is false and
                // the upload goes on; with two rows, 2 > 1 blocks it.
                if (FileInfoList.Count((AttachmentFileInfo f) => f.FileType == AttachmentType.电子招标文件) > 1)
                {
                    base.MessageBoxService.Warning("电子招标文件的数量不能超过１个");
                    return;
                }
                // Whatever UploadBidFile does, including a cancelled dialog or an empty file,
                // control falls through and the change flags at the end are still set.
                UploadBidFile(attachmentFileInfo);
            }
            else
            {
                // A null or empty result means the dialog was cancelled; the method then skips the
                // copy but still sets the change flags below.
                string text = base.MessageBoxService.ShowOpenFileDialog(attachmentFileInfo.FileType.ToString() + "上传");
                if (!string.IsNullOrEmpty(text))
                {
                    string text2 = base.CurrentProjectInfo.AttachmentDir;
                    text2 += "";
                    if (!Directory.Exists(text2))
                    {
                        Directory.CreateDirectory(text2);
                    }
                    // Names are compared without their extension, so "a.pdf" and "a.docx" count as
                    // the same. The current row's own name also matches, so picking a file with
                    // the same base name for the same row is rejected.
                    if (FileInfoList.Any((AttachmentFileInfo f) => f.FileName == Path.GetFileNameWithoutExtension(text)))
                    {
                        base.MessageBoxService.Warning("已存在同名文件");
                        return;
                    }
                    FileInfo fileInfo = new FileInfo(text);
                    if (fileInfo.Length <= 0)
                    {
                        base.MessageBoxService.Warning(Constant.文件为空提示语);
                        return;
                    }
                    string extension = Path.GetExtension(text);
                    // Only files ending in ".pdf", in any letter case, have their content checked;
                    // every other extension passes this step.
                    if (extension != null && extension.ToLower() == ".pdf" && !FileHelper.IsPdfFile(text))
                    {
                        base.MessageBoxService.Warning("请上传PDF格式文件");
                        return;
                    }
                    // A row that already has a file has its old copy removed before the new one is
                    // copied in. This runs after the PDF check, so a failed check keeps the old file.
                    if (!string.IsNullOrWhiteSpace(attachmentFileInfo.FileName))
                    {
                        var filePath = CurrentProjectInfo.AttachmentDir + attachmentFileInfo.RelativePath;
                        if (System.IO.File.Exists(filePath))
                        {
                            System.IO.File.Delete(filePath);
                        }
                    }
                    // The file keeps its original name in AttachmentDir. For example,
                    // "C:\x\Report.pdf" gives FileName "Report" and FileFormat "PDF".
                    FileHelper.FileCopy(text, text2 + Path.GetFileName(text));
                    attachmentFileInfo.IsValueChange = true;
                    attachmentFileInfo.FilePath = "/";
                    attachmentFileInfo.FileFormat = Path.GetExtension(text).Trim(new char[]
                    {
                        '.'
                    }).ToUpper();
                    attachmentFileInfo.FileName = Path.GetFileNameWithoutExtension(text);
                    // Once a file is uploaded, the row's type is locked; AddRow leaves it
                    // changeable until then.
                    attachmentFileInfo.CanChangeFileType = false;

                    // The table is rebuilt from CurrentProjectInfo, so it reflects the row fields
                    // set just above.
                    WordEditViewModel vm = GetVM<WordEditViewModel>();
                    vm.WordEditView.UpdateTable(new List<WordDataTable>()
                    {
                        WordeEditVmBussBase.GetAttachFileTable(base.CurrentProjectInfo, "")
                    });
                }
            }
            // These flags are reached only when a row was found and no validation step returned
            // early.
            base.CurrentProjectInfo.IsChangeed = true;
            base.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }

        /// <summary>
        /// Asks for confirmation, deletes the row's file from disk, and removes the row. Idx is
        /// then renumbered from 1, so AddRow's Count + 1 stays unique. For example, deleting row 2
        /// of 1, 2, 3 leaves rows 1 and 2.
        /// </summary>
        public override void OnDeleteRow(string id)
        {
            if (!base.MessageBoxService.YesNo("删除后将无法恢复，确认进行删除操作？"))
            {
                return;
            }
            AttachmentFileInfo attachmentFileInfo = FileInfoList.FirstOrDefault((AttachmentFileInfo x) => x.Idx == id);
            if (attachmentFileInfo == null)
            {
                return;
            }
            string text = base.CurrentProjectInfo.AttachmentDir + attachmentFileInfo.RelativePath;
            if (File.Exists(text))
            {
                File.Delete(text);
            }
            FileInfoList.Remove(attachmentFileInfo);
            int num = 1;
            foreach (AttachmentFileInfo attachmentFileInfo2 in FileInfoList)
            {
                attachmentFileInfo2.Idx = num.ToString();
                num++;
            }
            WordEditViewModel vm = GetVM<WordEditViewModel>();
            vm.WordEditView.UpdateTable(new List<WordDataTable>()
            {
                WordeEditVmBussBase.GetAttachFileTable(base.CurrentProjectInfo, "")
            });
            base.CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }

        /// <summary>
        /// The file path is AttachmentDir plus RelativePath. A null row, a row with no name, or a
        /// missing file gives a warning. PDFs open in a preview dialog. A non-PDF 电子招标文件 file needs
        /// CheckPermission to pass and opens in a 1200×700 dialog. Any other non-PDF file does
        /// nothing.
        /// </summary>
        public override void Preview(AttachmentFileInfo file)
        {
            string text = file != null ? base.CurrentProjectInfo.AttachmentDir + file.RelativePath : null;
            if (file != null && file.FileName != null && File.Exists(text))
            {
                // The upload code stores the format without a dot, so any dot is trimmed before
                // comparing.
                if (file.FileFormat.Trim('.').ToUpper() == "PDF")
                {
                    var pdfVm = base.GetNewVM<PDFPreviewViewModel>();
                    pdfVm.SetPdfPath("", text, true, false);
                    base.WindowManager.ShowDialog(pdfVm, null, null);
                }
                else if (file.FileType == AttachmentType.电子招标文件)
                {
                    if (!base.GetVM<MainViewModel>().CheckPermission())
                    {
                        return;
                    }
                    var vm = GetVM<BillDataFilePreviewViewModel>();
                    vm.Init(text);
                    base.WindowManager.ShowDialog(vm, null, 
                        new System.Collections.Generic.Dictionary<string, object> { { "Height", 700 }, { "Width", 1200 } });
                }
            }
            else
            {
                base.MessageBoxService.Warning("文件不存在");
            }
        }
        /// <summary>
        /// The new row is numbered Count + 1, defaults to 监管部门审批文件, and keeps its type editable
        /// until a file is uploaded.
        /// </summary>
        public override void AddRow()
        {
            AttachmentFileInfo attachmentFileInfo = new AttachmentFileInfo();
            attachmentFileInfo.Idx = (FileInfoList.Count() + 1).ToString();
            attachmentFileInfo.CanChangeFileType = true;
            attachmentFileInfo.IsValueChange = true;
            attachmentFileInfo.Operate = "预览 | 上传 | 删除";
            attachmentFileInfo.FileType = AttachmentType.监管部门审批文件;
            FileInfoList.Add(attachmentFileInfo);
            base.CurrentProjectInfo.IsChangeed = true;
            base.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }

        /// <summary>
        /// Copies the chosen file to AttachmentDir plus bidFileName. FileFormat and FileName come
        /// from that fixed target name, not from the chosen file. There is no duplicate or
        /// PDF-content check on this path. Afterwards the attachment table and the Word text fields
        /// are refreshed, the fields from StaticObj.WordTextFieldValueCache.
        /// </summary>
        private void UploadBidFile(AttachmentFileInfo fileInfoItem)
        {
            WordEditViewModel vm = GetVM<WordEditViewModel>();
            string initialDirectory = "电子招标";
            string text = base.MessageBoxService.ShowOpenFileDialog(initialDirectory);
            if (!string.IsNullOrEmpty(text))
            {
                FileInfo fileInfo = new FileInfo(text);
                if (fileInfo.Length <= 0)
                {
                    base.MessageBoxService.Warning(Constant.文件为空提示语);
                    return;
                }
                string text2 = base.CurrentProjectInfo.AttachmentDir + "";
                string text3 = text2 + bidFileName;
                if (!Directory.Exists(text2))
                {
                    Directory.CreateDirectory(text2);
                }
                FileHelper.FileCopy(text, text3);
                fileInfoItem.IsValueChange = true;
                fileInfoItem.FilePath = "电子招标文件/";
                fileInfoItem.FileFormat = Path.GetExtension(text3).Trim(new char[]
                {
                    '.'
                }).ToUpper();
                fileInfoItem.FileName = Path.GetFileNameWithoutExtension(text3);
                fileInfoItem.CanChangeFileType = true;
                vm.WordEditView.UpdateTable(new List<WordDataTable>
                {
                    WordeEditVmBussBase.GetAttachFileTable(base.CurrentProjectInfo, "")
                });
                vm.WordEditView.UpdateWordFieldText(base.CurrentProjectInfo, StaticObj.WordTextFieldValueCache);
            }
        }
    }
}
