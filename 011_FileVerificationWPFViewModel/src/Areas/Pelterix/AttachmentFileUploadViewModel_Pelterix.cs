/*
 * Manages the current project's attachment table. Rows can be added, filled from a file dialog,
 * previewed and deleted. Each change marks the project as changed and turns off tender-file
 * generation on GenerateTenderFileViewModel. Init must run first, because it fills FileInfoList
 * from the project's attachment list and loads ProjectEditInfo. Rows of type 投标函附录 go through
 * AddOrModifyFileType1, which parses the chosen file and writes its data into ProjectEditInfo.
 * Other types go through FileImportHandle, which copies the file into a folder chosen by type, and
 * both paths refresh the attachment table in WordEditViewModel's view.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss;
using FileVerification.WPF.ViewModelBase.Buss;
using AttachmentType = FileVerification.Common.AttachmentType;

#endregion

namespace FileVerification.WPF.ViewModel.Areas.Pelterix
{
    public class AttachmentFileUploadViewModel_Pelterix : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Target file name for every 投标函附录 copy this instance makes. It is set once in the
        /// constructor, so repeated uploads are all copied to the same name under informationinput.
        /// </summary>
        private string fileName;
        private ProjectEditInfo projectEditInfo;

        public AttachmentFileUploadViewModel_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            fileName = StaticData.DateTimeStamp(0);
        }

        public ProjectEditInfo ProjectEditInfo
        {
            get => projectEditInfo;
            set
            {
                // Skipping equal values avoids raising a change notification when nothing changed.
                if (Equals(projectEditInfo, value)) return;
                projectEditInfo = value;
                OnPropertyChanged(nameof(ProjectEditInfo));
            }
        }

        public override void Init()
        {
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo(true);
            // When SortIdxCompare returns true for the project's config update version against
            // "V2022.01.19", the selectable types leave out 工程保险费. Otherwise all four types are
            // offered.
            if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "V2022.01.19", true))
            {
                FileTypeList = new List<string>
                {
                    AttachmentType.其他附件.ToString(),
                    AttachmentType.投标函附录.ToString(),
                    AttachmentType.工程量清单计算.ToString()
                };
                return;
            }

            FileTypeList = new List<string>
            {
                AttachmentType.其他附件.ToString(),
                AttachmentType.投标函附录.ToString(),
                AttachmentType.工程保险费.ToString(),
                AttachmentType.工程量清单计算.ToString()
            };
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // An index with no matching row ends the call with no change.
            var fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null)
            {
                return;
            }

            if (fileInfo.FileType == AttachmentType.投标函附录)
            {
                // The row being edited is counted too, so a count above one means another row
                // already holds this type.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.投标函附录) > 1)
                {
                    MessageBoxService.Warning("投标函附录有且仅有一个，不可重复上传");
                    return;
                }

                AddOrModifyFileType1(fileInfo);
            }
            else
            {
                // This limit on 工程保险费 rows is checked for every non-投标函附录 row, whatever that row's
                // own type is.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.工程保险费) > 1)
                {
                    MessageBoxService.Warning("工程保险费有且仅有一个，不可重复上传");
                    return;
                }

                AttachmentFileInfo deleteFile = null;
                var isDelete = true;
                var filetipe = fileInfo.FileType + "只能上传一个文件";
                var fileNames = MessageBoxService.ShowOpenFileDialog(filetipe);
                // An empty path from the dialog returns before any copy is made or project flag is
                // set.
                if (fileNames.Length == 0)
                {
                    return;
                }

                FileImportHandle(FileInfoList, fileInfo, deleteFile, idx, fileNames, isDelete);
                CurrentProjectInfo.IsNeedUpdateWord = true;
                CurrentProjectInfo.IsChangeed = true;
            }


            
            // Both branches reach this point unless they returned early on a warning or a
            // cancelled dialog.
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }

        public void FileImportHandle(ThreadSafeObservableCollection<AttachmentFileInfo> FileInfoList, AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileNames, bool isDelete)
        {
            // Only a 投标函附录 row looks up another row of the same type. That row is deleted at the
            // end once the import succeeds.
            if (deleteFile == null && fileInfo.FileType == AttachmentType.投标函附录)
            {
                deleteFile = FileInfoList.Where(f => f.Idx != idx && f.FileType == AttachmentType.投标函附录)
                    .FirstOrDefault();
            }

            var path = fileNames;
            if (path.Length > 0)
            {
                // The subfolder depends on the type. 工程量清单计算 uses bidnote, 工程保险费 uses gcbxf, and
                // all other types use supplement. The file then lands in AttachmentDir + FilePath
                // + "\" + the original file name.
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.工程量清单计算
                    ? @"\attachmentfile\bidnote"
                    : @"\attachmentfile\supplement";
                if (fileInfo.FileType == AttachmentType.工程保险费)
                {
                    fileInfo.FilePath = @"\attachmentfile\gcbxf";
                }

                var dir = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + @"\";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                var index = 1;
                // File names are compared without their extension across all rows, including this
                // one. A file named Report.docx is therefore refused if any row already has
                // FileName "Report", even the row being replaced.
                var any = FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(path));
                if (any)
                {
                    MessageBoxService.Warning("上传文件名重复！请重新选择文件上传。");
                    isDelete = false;
                    return;
                }

                // Only files with a .pdf extension get the content check. Other extensions are
                // copied as they are.
                if (Path.GetExtension(path).ToLower() == ".pdf" && !FileHelper.IsPdfFile(path))
                {
                    MessageBoxService.Warning("上传的投标函附录不是真实的pdf文件格式！请重新选择。");
                    isDelete = false;
                    return;
                }

                // A row that already holds a file has its old copy removed before the new one is
                // copied in.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                {
                    var fi = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(fi))
                    {
                        FileHelper.DeleteFile(fi);
                    }
                }

                // The copy keeps the source name. For a source Report.pdf, FileFormat becomes
                // "PDF" and FileName becomes "Report".
                FileHelper.FileCopy(path, dir + Path.GetFileName(path));
                fileInfo.IsValueChange = true;
                fileInfo.FileFormat = Path.GetExtension(path).Trim('.').ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(path);
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                // The flag is cleared again when OnDeleteRow removes a 工程量清单计算 row.
                if (fileInfo.FileType == AttachmentType.工程量清单计算)
                {
                    CurrentProjectInfo.IsSupplementTender = true;
                }

                // Only the attachment table is rebuilt from CurrentProjectInfo and pushed to the
                // Word view, not the whole document.
                var wordEditViewModel = GetVM<WordEditViewModel>();
                var wordDataTableList = new List<WordDataTable>
                {
                    WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo)
                };
                wordEditViewModel.WordEditView.UpdateTable(wordDataTableList);
                wordEditViewModel.IsAttachMentFileNeedSave = true;
                index++;
            }
            else
            {
                isDelete = false;
            }

            // Removal goes through OnDeleteRow, so the user is asked to confirm, and the remaining
            // rows are renumbered.
            if (isDelete && deleteFile != null)
            {
                OnDeleteRow(deleteFile.Idx);
            }
        }

        public override void OnDeleteRow(string id)
        {
            // Nothing is removed unless the user answers yes.
            if (MessageBoxService.YesNo("确认要删除？"))
            {
                var fileInfo =
                    FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (fileInfo != null)
                {
                    var path = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(path))
                    {
                        FileHelper.DeleteFile(path);
                    }

                    FileInfoList.Remove(fileInfo);
                    // Rows are renumbered from 1 so that Idx stays dense. Removing row "2" from
                    // rows 1 to 4 leaves 1, 2, 3, which keeps AddRow's Count + 1 index unique.
                    var idx = 1;
                    foreach (var fileMod in FileInfoList)
                    {
                        fileMod.Idx = idx.ToString();
                        idx++;
                    }

                    // Removing the 投标函附录 row resets the project edit data from an empty
                    // BillFileZbqdDetailInfo, saves the tables and regenerates the whole Word
                    // document. Other types only refresh the attachment table.
                    if (fileInfo.FileType == AttachmentType.投标函附录)
                    {
                        ShowSubBaseForm(() =>
                        {
                            BillFileOperator_Pelterix.UpdateDataFromZbqd(ProjectEditInfo, new BillFileZbqdDetailInfo());
                            CurrentProjectInfo.SaveEditProjectTable(ProjectEditInfo.AllProjectTableList);
                            GetVM<WordEditViewModel>().UpdateAllWord();
                        }, "删除附件并更新数据");
                    }
                    else
                    {
                        if (fileInfo.FileType == AttachmentType.工程量清单计算)
                        {
                            CurrentProjectInfo.IsSupplementTender = false;
                        }

                        var wordEditViewModel = GetVM<WordEditViewModel>();
                        var wordDataTableList = new List<WordDataTable>
                        {
                            WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo)
                        };
                        wordEditViewModel.WordEditView.UpdateTable(wordDataTableList);
                    }

                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // The path is built from file.RelativePath before the null and existence checks that
            // follow.
            var path = CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(path))
            {
                // PDFs open in a PDF preview window. A non-PDF 投标函附录 opens in
                // BillDataFilePreviewViewModel, and any other non-PDF file shows nothing.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var pdfPreview = GetNewVM<PDFPreviewViewModel>();
                    pdfPreview.SetPdfPath("文件预览", path);
                    WindowManager.ShowDialog(pdfPreview);
                }
                else if (file.FileType == AttachmentType.投标函附录)
                {
                    var filePreview = GetVM<BillDataFilePreviewViewModel>();
                    filePreview.Init(path);
                    WindowManager.ShowDialog(filePreview);
                }
            }
            else
            {
                MessageBoxService.Warning("预览文件名称为空或者文件路径不存在!");
            }
        }

        public override void AddRow()
        {
            var fileInfo = new AttachmentFileInfo();
            // The new row's index is one past the current count. With three rows it gets "4",
            // which matches the numbering kept by OnDeleteRow.
            fileInfo.Idx = (FileInfoList.Count() + 1).ToString();
            fileInfo.CanChangeFileType = true;
            fileInfo.IsValueChange = true;
            fileInfo.Operate = "删除";
            var generateTenderFileViewModel = GetVM<GenerateTenderFileViewModel>();
            // New rows start as 其他附件 with both type-change flags set. FileImportHandle clears
            // those flags after a successful upload.
            fileInfo.FileType = AttachmentType.其他附件;
            fileInfo.CanChangeFileTypeNew = true;
            FileInfoList.Add(fileInfo);
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
        }

        private void AddOrModifyFileType1(AttachmentFileInfo fileInfo)
        {
            // This local fileName is the chosen source path. It hides the field, which is reached
            // as this.fileName further down.
            var fileName = MessageBoxService.ShowOpenFileDialog("投标函附录");
            if (!string.IsNullOrEmpty(fileName))
            {
                ShowSubBaseForm(() =>
                {
                    // The check list is built from the project and then filled by reference while
                    // the chosen file is parsed. A parse failure shows an error and stops without
                    // copying anything.
                    var checkBillList = BillFileOperator_Pelterix.PrepareCheckBillFileDataList(CurrentProjectInfo);
                    if (!BillFileOperator_Pelterix.GetTenderBillDataFromBillZbqd(fileName, 
                        ref checkBillList, out var billFileDetailInfo))
                    {
                        MessageBoxService.Error("此次操作失败，请确认选择的文件是否已按照文件模板格式填写数据！");
                        return;
                    }

                    bool? result = null;
                    // Import goes ahead without asking when the list is null, empty, or has no row
                    // marked "不匹配". Otherwise the mismatches are shown in
                    // BillFileCheckInfoViewModel, and only a true dialog result continues.
                    if (checkBillList != null && checkBillList.Count > 0)
                    {
                        if (checkBillList.Where(t => t.IsMatch == "不匹配").FirstOrDefault() == null)
                        {
                            result = true;
                        }
                        else
                        {
                            var vm1 = GetVM<BillFileCheckInfoViewModel>();
                            vm1.BillFileCheckinfoList.ResetList(checkBillList);
                            result = ShowDialog(vm1);
                        }
                    }
                    else
                    {
                        result = true;
                    }

                    if (result == true)
                    {
                        var dir = CurrentProjectInfo.AttachmentDir + @"\attachmentfile\informationinput\";
                        // The source is copied to the constructor-time name, so FileFormat and
                        // FileName below are derived from that name rather than from the source
                        // file.
                        var temp = dir + this.fileName;
                        if (!Directory.Exists(dir))
                        {
                            Directory.CreateDirectory(dir);
                        }

                        FileHelper.FileCopy(fileName, temp);
                        fileInfo.IsValueChange = true;
                        fileInfo.FilePath = @"\attachmentfile\informationinput";
                        fileInfo.FileFormat = Path.GetExtension(temp).Trim('.').ToUpper();
                        fileInfo.FileName = Path.GetFileNameWithoutExtension(temp);
                        fileInfo.CanChangeFileType = false;
                        
                        // The parsed detail info updates ProjectEditInfo, and its tables are saved
                        // to the project. The Word view then reloads its edit info before every
                        // Word section is regenerated.
                        BillFileOperator_Pelterix.UpdateDataFromZbqd(ProjectEditInfo, billFileDetailInfo);
                        CurrentProjectInfo.SaveEditProjectTable(ProjectEditInfo.AllProjectTableList);
                        var wordvm = GetVM<WordEditViewModel>();
                        wordvm.WordEditView.ReloadEditInfo();
                        wordvm.UpdateAllWord();
                        wordvm.IsAttachMentFileNeedSave = true;
                    }
                }, "更新数据并关闭");
            }
        }
    }
}
