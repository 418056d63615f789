/*
 * A view model for a bid project's attachment list. It adds rows, attaches files to them, deletes
 * and previews them, and imports a priced bill PDF for 开标一览表 rows. Init points FileInfoList at
 * CurrentProjectInfo.AttachmentFileInfoList, and every other member reads that list and
 * CurrentProjectInfo, so Init is expected to run first. Plain attachments are copied into the 澄清记录
 * folder. Bill imports are checked, copied into the 开标一览表 folder and written back into the
 * project. Each change refreshes the affected tables in WordEditViewModel, marks the project as
 * changed and turns off IsCanGenrateFile on GenerateBidderFileViewModel.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Kc
{
    public class AttachmentFileUploadViewModel_Kc : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Fixed path, relative to the 开标一览表 folder, that every imported bill PDF is copied to, so
        /// a later import targets the same file and the row's FileName is always "0".
        /// </summary>
        private string kcRelatFilePath;

        public AttachmentFileUploadViewModel_Kc(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            kcRelatFilePath = @"招标文件澄清或修改记录\0.pdf";
        }

        /// <summary>
        /// Only 投标回执单 is offered as a selectable type, which matches the default type AddRow gives
        /// new rows.
        /// </summary>
        public void Init()
        {
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            FileTypeList = new List<string> { AttachmentType.投标回执单.ToString() };
        }

        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are found by their Idx string, which OnDeleteRow renumbers, so the id passed in
            // must reflect the current numbering.
            var fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null)
            {
                return;
            }
            // 开标一览表 rows take the bill import path instead of a plain copy, and the import is
            // refused when the list holds more than one 开标一览表 row.
            if (fileInfo.FileType == AttachmentType.开标一览表)
            {
                //开标一览表不能替换
                if (FileInfoList.Count(f => f.FileType == AttachmentType.开标一览表) > 1)
                {
                    MessageBoxService.Warning("报价已导入，不允许操作");
                    return;
                }
                this.ImportBidCompanyBidBook(fileInfo);
            }
            else
            {
                // The filter allows .pdf and .ebid files, and an empty result means the dialog was
                // cancelled.
                var fileName = MessageBoxService.ShowOpenFileDialog(fileInfo.FileType.ToString() + @"文件(*.pdf,*.ebid)|*.pdf;*.ebid");
                if (!string.IsNullOrEmpty(fileName))
                {
                    // AttachmentDir is joined by plain concatenation, so it has to end in a
                    // separator; files of any selectable type go to the 澄清记录 subfolder.
                    var dir = CurrentProjectInfo.AttachmentDir;

                    dir += @"澄清记录\";
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    //与文件列表中重复
                    if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(fileName)))
                    {
                        // Names are compared without extension, so a.pdf and a.ebid collide, and
                        // choosing the file the row already holds also stops here.
                        MessageBoxService.Warning("文件已存在,操作终止");
                        return;
                    }

                    var fileRecordInfo = new FileInfo(fileName);
                    if (fileRecordInfo.Length <= 0)
                    {
                        MessageBoxService.Warning("文件无内容,操作终止");
                        return;
                    }

                    // A .pdf file is accepted only when its content is a PDF. .ebid files are not
                    // checked here.
                    if (Path.GetExtension(fileName).ToLower() == ".pdf" && !FileHelper.IsPdfFile(fileName))
                    {
                        MessageBoxService.Warning("上传文件与选择类型不一致，请重新操作");
                        return;
                    }

                    //替换已有文件
                    if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                    {
                        // The old file is located through the row's current RelativePath and
                        // removed before the new copy, so a row never points at two files.
                        var delFilePath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                        if (System.IO.File.Exists(delFilePath))
                        {
                            FileHelper.DeleteFile(delFilePath);
                        }
                    }

                    FileHelper.FileCopy(fileName, dir + Path.GetFileName(fileName));

                    // Example: choosing C:\docs\Report.pdf sets FilePath "澄清记录", FileFormat "PDF"
                    // and FileName "Report", and locks the row's type.
                    fileInfo.IsValueChange = true;
                    fileInfo.FilePath = @"澄清记录";
                    fileInfo.FileFormat = Path.GetExtension(fileName).Trim('.').ToUpper();
                    fileInfo.FileName = Path.GetFileNameWithoutExtension(fileName);
                    fileInfo.CanChangeFileType = false;

                    //附件名称变化，导致表格变化
                    var editVM = GetVM<WordEditViewModel>();
                    // The attachment table is rebuilt from the whole project and pushed to the
                    // editor, because the shown table lists attachment names.
                    List<WordDataTable> list = new List<WordDataTable>();
                    list.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                    editVM.WordEditView.UpdateTable(list);
                }
            }

            // Reached whenever a row was found and no early return ran, including after a
            // cancelled dialog or an import that ImportBidCompanyBidBook stopped with a message.
            CurrentProjectInfo.IsChangeed = true;

            GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }

        public override void OnDeleteRow(string id)
        {
            // Nothing is removed unless the user confirms.
            if (MessageBoxService.YesNo(StaticObj.TipRemoveRowInfo))
            {
                var fileInfo = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (fileInfo != null)
                {
                    // The file on disk is deleted before the row leaves the list, while its
                    // RelativePath is still available.
                    var delFilePath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(delFilePath))
                    {
                        FileHelper.DeleteFile(delFilePath);
                    }

                    FileInfoList.Remove(fileInfo);

                    // Rows are renumbered 1..n so that AddRow's Count+1 stays unique; removing row
                    // "2" from "1","2","3" leaves "1","2".
                    int index = 1;
                    foreach (var f in FileInfoList)
                    {
                        f.Idx = index.ToString();
                        index++;
                    }

                    //开标一览表单独处理
                    if (fileInfo.FileType == AttachmentType.开标一览表)
                    {
                        // Removing the bill row clears the imported bill data by passing an empty
                        // BillFileTbqdDetailInfo and a null mismatch list, then refreshes the
                        // price table instead of the attachment table.
                        ShowSubBaseForm(() =>
                        {
                            BillFileOperator_RalvaDex.UpdateDataFromTbqd(CurrentProjectInfo, new BillFileTbqdDetailInfo(), null);
                            var editVM = GetVM<WordEditViewModel>();
                            List<WordDataTable> list = new List<WordDataTable>();
                            list.Add(WordEditVmBuss_RalvaDex.GetBidPriceTable(CurrentProjectInfo) as WordDataTable);
                            editVM.WordEditView.UpdateTable(list);
                        }, @"报价清单数据清除中");
                    }
                    else
                    {
                        var editVM = GetVM<WordEditViewModel>();
                        List<WordDataTable> list = new List<WordDataTable>();
                        list.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));

                        editVM.WordEditView.UpdateTable(list);
                    }

                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // The disk path combines the project's attachment folder with the row's RelativePath.
            var filePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(filePath))
            {
                //pdf文件直接打开
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    // PDF files open in a PDF preview dialog titled 预览文档.
                    PDFPreviewViewModel pdfPreviewViewModel = GetNewVM<PDFPreviewViewModel>();
                    pdfPreviewViewModel.SetPdfPath("预览文档", filePath, true, false);

                    WindowManager.ShowDialog(pdfPreviewViewModel);
                }
                else
                {
                    //ebid文件使用程序内置的ebid文件预览方式。
                    if (file.FileType == AttachmentType.开标一览表)
                    {
                        // A non-PDF file is previewed only when it is a 开标一览表 row and
                        // CheckPermission passes; other non-PDF rows return without any message.
                        if (GetVM<MainViewModel>().CheckPermission() == false)
                        {
                            return;
                        }

                        // The bill preview opens with a window width of 700 and a height of 1200,
                        // passed through the window settings dictionary.
                        var vm = GetVM<BillDataFilePreviewViewModel>();
                        vm.Init(filePath);
                        WindowManager.ShowDialog(vm, null,
                            new Dictionary<string, object>() { { StaticObj.WindowsPropWidth, 700 }, { StaticObj.WindowsPropHeight, 1200 } });
                    }
                }
            }
            else
            {
                // Shown when the row has no FileName or its file is missing on disk.
                MessageBoxService.Warning("无法预览,文件不存在");
            }
        }

        public override void AddRow()
        {
            // Example: with three rows the new row gets Idx "4"; its FileName stays empty, so the
            // first upload deletes nothing.
            AttachmentFileInfo file = new AttachmentFileInfo();
            file.Idx = (FileInfoList.Count() + 1).ToString();
            file.CanChangeFileType = true;
            file.IsValueChange = true;
            file.Operate = "操作";
            file.FileType = AttachmentType.投标回执单;
            FileInfoList.Add(file);
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }

        #region

        /// <summary>
        /// 导入报价
        /// </summary>
        private void ImportBidCompanyBidBook(AttachmentFileInfo fileInfo)
        {

            // The bidder name comes from the cached Word field "bid_NAME", and the bill checks
            // need it, so a missing or empty value blocks the import.
            var bidCompanyName = StaticObj.WordTextFieldValueCache["bid_NAME"] != null ? StaticObj.WordTextFieldValueCache["bid_NAME"].ToString() : string.Empty;
            if (string.IsNullOrEmpty(bidCompanyName))
            {
                MessageBoxService.Warning("投标人名称为空不能导入，建议编辑第3页公示内容");
                return;
            }

            // Only PDF bill files are accepted for import.
            string filter = @"报价文件(*.pdf)|*.pdf";
            var fileName = MessageBoxService.ShowOpenFileDialog(filter);
            if (!string.IsNullOrEmpty(fileName))
            {
                var fileRecordInfo = new FileInfo(fileName);
                if (fileRecordInfo.Length <= 0)
                {
                    MessageBoxService.Warning("文件无内容,操作终止");
                    return;
                }

                // The checks and the import run inside ShowSubBaseForm with a progress caption, so
                // each return inside the lambda ends only the lambda.
                ShowSubBaseForm(() =>
                {
                    // The check items are built from the project and the bidder name; the reader
                    // then fills them by ref and returns the bill details, or false when the PDF
                    // is not a readable bill.
                    var dataSrc = BillFileOperator_RalvaDex.PrepareCheckBillFileDataList(CurrentProjectInfo, bidCompanyName);
                    BillFileTbqdDetailInfo detailInfo;

                    var isSuccess =
                        BillFileOperator_RalvaDex.GetBidderBillDataFromBillTbqd(fileName,
                            ref dataSrc, out detailInfo);
                    if (!isSuccess)
                    {
                        MessageBoxService.Error("pdf文件内容不符合规范，仅支持验证系统投标文件制作工具v7.0及以上版本下载时生成的报价文件（Pdf格式）的导入。");
                        return;
                    }

                    // ShowDialog returns bool?, and only true goes on, so a cancelled or closed
                    // check dialog changes nothing.
                    bool? result = false;
                    if (dataSrc != null && dataSrc.Count > 0)
                    {
                        // The bill reader marks each item 一致 or 不一致 (SpecialChar). A pre-import
                        // check item (IsCheckBillOfBeforeImporting) that does not match aborts the
                        // import and names that item.
                        var firstChapterItemModel = dataSrc.Where(t => t.IsCheckBillOfBeforeImporting && t.IsMatch == SpecialChar.SpecialCharX).FirstOrDefault();
                        if (firstChapterItemModel != null)
                        {
                            MessageBoxService.Error(firstChapterItemModel.Name + "不符合规范。请检查后重新进行报价清单导入。");
                            return;
                        }
                        // If no item mismatches, the import is accepted without asking.
                        if (dataSrc.Any(t => t.IsMatch == SpecialChar.SpecialCharX) == false)
                        {
                            result = true;
                        }
                        else
                        {
                            // The check dialog lists only the items that are not pre-import
                            // checks, and the user decides whether their differences are accepted.
                            var vm = GetVM<BillFileCheckInfoViewModel>();
                            vm.BillFileCheckinfoList.ResetList(dataSrc.Where(t => !t.IsCheckBillOfBeforeImporting));
                            result = ShowDialog(vm);
                        }
                    }
                    else
                    {
                        // An empty or null check list is accepted with no dialog.
                        result = true;
                    }

                    if (result == true)
                    {
                        // The copy lands at AttachmentDir + 开标一览表\ + kcRelatFilePath, and the
                        // 开标一览表 folder is created first if it is missing.
                        var dirPath = CurrentProjectInfo.AttachmentDir + @"开标一览表\";
                        //导入的文件拷贝到工程目录
                        var csvFilePath = dirPath + this.kcRelatFilePath;
                        if (!Directory.Exists(dirPath))
                        {
                            Directory.CreateDirectory(dirPath);
                        }
                        FileHelper.FileCopy(fileName, csvFilePath);

                        fileInfo.IsValueChange = true;
                        // FilePath is the folder part of the relative target, 开标一览表\招标文件澄清或修改记录,
                        // so RelativePath resolves to the copied 0.pdf.
                        fileInfo.FilePath = Path.GetDirectoryName(@"开标一览表\" + this.kcRelatFilePath);
                        fileInfo.FileFormat = Path.GetExtension(csvFilePath).Trim('.').ToUpper();
                        fileInfo.FileName = Path.GetFileNameWithoutExtension(csvFilePath);
                        fileInfo.CanChangeFileType = false;
                        // The differing items (the same mark as the checks above) are handed on
                        // as UpdateDataFromTbqd's notMathchInfos, whose bill values are taken.
                        var billData = dataSrc.Where(t => t.IsMatch == SpecialChar.SpecialCharX).ToList();
                        //更新word/开标一览表中相关数据
                        BillFileOperator_RalvaDex.UpdateDataFromTbqd(CurrentProjectInfo, detailInfo, billData);

                        var editVM = GetVM<WordEditViewModel>();
                        List<WordDataTable> list = new List<WordDataTable>();
                        // Both the price table and the attachment table change on import, so both
                        // are rebuilt.
                        list.Add(WordEditVmBuss_RalvaDex.GetBidPriceTable(CurrentProjectInfo));
                        list.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));

                        // Field text is prepared only when differing items were written. This
                        // happens before the tables are pushed.
                        if (billData.Count > 0)
                        {
                            editVM.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
                        }

                        editVM.WordEditView.UpdateTable(list);

                        //重新计算word域
                        editVM.WordEditView.ReloadEditInfo();
                        // The editor is reloaded first, and then its field text is refilled from
                        // WordTextFieldValueCache, so the recalculated fields show current values.
                        editVM.WordEditView.UpdateWordFieldText(CurrentProjectInfo, StaticObj.WordTextFieldValueCache);
                    }
                }, "报价清单导入与检查中");
            }
        }
        #endregion
    }
}
