/*
 * Manages a project's attachment rows for this area, copying files the user picks into
 * CurrentProjectInfo.AttachmentDir and recording their name, format and type on the matching
 * AttachmentFileInfo row. Init chooses the attachment types offered from two project fields.
 * ExecuteOpenFileDialog, OnDeleteRow and AddRow edit rows and then refresh tables on the shared
 * WordEditViewModel; 工程量清单 rows go through ImportGclqdFile, which reads bidder data from the
 * chosen workbook and may ask the user to accept differing rows before applying it. Preview and
 * CheckGclqd open or validate a stored file. Each editing path that completes sets
 * CurrentProjectInfo.IsChangeed and clears IsCanGenrateFile on GenerateBidderFileViewModel.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex.VmBuss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDex
{
    /// <summary>
    /// Attachment list view model that adds a "报表数据" type, a 工程量清单 import with bill comparison, and
    /// 工程量清单 validation on top of AttachmentFileUploadViewModel.
    /// </summary>
    public class AttachmentFileUploadViewModel_RalvaDex : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Fixed target name for every imported 工程量清单 workbook, so the row's FileFormat becomes XLS
        /// and its FileName "报表数据" even when the picked workbook is .xlsx or .xlsm.
        /// </summary>
        private string file_name;

        public AttachmentFileUploadViewModel_RalvaDex(
            IWindowManager windowManager,
            IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            file_name = "报表数据.xls";
        }

        /// <summary>
        /// Sets FileInfoList from the project and picks the type choices. With 项目性质 "4" and 工程项目
        /// "脱标项目" only 其他附件 is offered. With "4" and any other 工程项目, three entries are offered,
        /// including "报表数据". With "2", 其他附件 and 工程量清单 are offered whatever 工程项目 holds.
        /// </summary>
        public void Init()
        {
            FileInfoList = base.CurrentProjectInfo.AttachmentFileInfoList;

            bool 招标项目 = base.CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "项目性质" && (x.Value == "1" || x.Value == "4"));
            bool 脱标项目 = base.CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "工程项目" && x.Value == "脱标项目");
            if (招标项目)
            {
                FileTypeList = new List<string>() {
                    AttachmentType.其他附件.ToString(),
                    AttachmentType.工程量清单.ToString(),
                    "报表数据"
                };
                // The 脱标项目 flag is only consulted inside the 招标项目 branch and replaces the
                // three-entry list set just above.
                if (脱标项目)
                {
                    FileTypeList = new List<string>() {
                    AttachmentType.其他附件.ToString()
                };
                }
            }
            else
            {
                FileTypeList = new List<string>() {
                    AttachmentType.其他附件.ToString(),
                    AttachmentType.工程量清单.ToString()
                };
            }
        }

        /// <summary>
        /// Fills the row whose Idx equals idx. An unknown idx returns before the change flags are
        /// touched.
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
            AttachmentFileInfo fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null) return;
            // The "报表数据" choice is matched on the display string, since it has no AttachmentType
            // member. A successful pick then sets FileType to TBSJB.
            if (fileInfo.FileTypeStr == "报表数据")
            {
                string filePath = MessageBoxService.ShowOpenFileDialog($"{fileInfo.FileTypeStr}附件文件");
                if (!string.IsNullOrEmpty(filePath))
                {
                    string attachmentFolder = CurrentProjectInfo.AttachmentDir;
                    // The trailing separator is needed because copy targets are built by plain
                    // concatenation of folder and file name.
                    attachmentFolder += @"\";
                    if (!Directory.Exists(attachmentFolder))
                    {
                        Directory.CreateDirectory(attachmentFolder);
                    }
                    // Compares names without extension against every row, including the one being
                    // replaced, so "a.pdf" and "a.docx" count as the same attachment.
                    if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                    {
                        MessageBoxService.Warning("已存在相同名称的附件文件，不能重复添加！");
                        return;
                    }
                    FileInfo rFileInfo = new FileInfo(filePath);
                    // Checked before the old file is deleted, so a rejected pick leaves the row's
                    // previous attachment in place.
                    if (rFileInfo.Length <= 0)
                    {
                        MessageBoxService.Warning("所选文件是空文件，请重新选择");
                        return;
                    }
                    if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                    {
                        // RelativePath is appended to AttachmentDir as it stands, without the
                        // separator added to attachmentFolder.
                        string d = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                        if (System.IO.File.Exists(d))
                        {
                            FileHelper.DeleteFile(d);
                        }
                    }

                    string ext = Path.GetExtension(filePath);
                    FileHelper.FileCopy(filePath, attachmentFolder + Path.GetFileName(filePath));
                    fileInfo.IsValueChange = true;
                    fileInfo.FilePath = "附件";
                    // For "Report.v2.pdf", GetExtension gives ".pdf", Trim gives "pdf" and ToUpper
                    // gives "PDF", while FileName becomes "Report.v2".
                    fileInfo.FileFormat = Path.GetExtension(filePath).Trim(new[] { '.' }).ToUpper();
                    fileInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
                    fileInfo.CanChangeFileType = false;
                    fileInfo.FileType = AttachmentType.TBSJB;
                }
            }
            else if (fileInfo.FileType == AttachmentType.工程量清单)
            {
                // Counts every 工程量清单 row, this one included, and refuses the import when more than
                // one exists.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.工程量清单) > 1)
                {
                    MessageBoxService.Warning("工程量清单只能有一个，请删除后再试！");
                    return;
                }
                ImportGclqdFile(fileInfo);
            }
            else
            {
                string filePath = MessageBoxService.ShowOpenFileDialog($"{fileInfo.FileType}附件文件");
                if (!string.IsNullOrEmpty(filePath))
                {
                    string attachmentFolder = CurrentProjectInfo.AttachmentDir;
                    attachmentFolder += @"\";
                    if (!Directory.Exists(attachmentFolder))
                    {
                        Directory.CreateDirectory(attachmentFolder);
                    }
                    if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                    {
                        MessageBoxService.Warning("已存在相同名称的附件文件，不能重复添加！");
                        return;
                    }
                    FileInfo rFileInfo = new FileInfo(filePath);
                    if (rFileInfo.Length <= 0)
                    {
                        MessageBoxService.Warning("所选文件是空文件，请重新选择");
                        return;
                    }
                    string ext = Path.GetExtension(filePath);

                    // The extension comparison ignores case. Only .pdf files get a content check,
                    // so other types are accepted on their extension alone.
                    if (ext.ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))
                    {
                        MessageBoxService.Warning("扩展名与文件内容不匹配的非法pdf文件，请重新选择");
                        return;
                    }

                    if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                    {
                        string d = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                        if (System.IO.File.Exists(d))
                        {
                            FileHelper.DeleteFile(d);
                        }
                    }

                    FileHelper.FileCopy(filePath, attachmentFolder + Path.GetFileName(filePath));
                    fileInfo.IsValueChange = true;
                    fileInfo.FilePath = "附件";
                    fileInfo.FileFormat = Path.GetExtension(filePath).Trim(new[] { '.' }).ToUpper();
                    fileInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
                    fileInfo.CanChangeFileType = false;

                    // After the copy, the attachment tables in the word editor are rebuilt from
                    // the project so the new file appears there. The "报表数据" branch does not do
                    // this.
                    var wordEditVm = base.GetVM<WordEditViewModel>();
                    var tables = new List<WordDataTable>();
                    tables.AddRange(WordEditVmBuss_RalvaDex.GetAttachFileTable(CurrentProjectInfo));
                    wordEditVm.WordEditView.UpdateTable(tables);
                }
            }
            // Runs after any branch that did not return early, including a cancelled file dialog
            // and after ImportGclqdFile, whatever that method did.
            base.CurrentProjectInfo.IsChangeed = true;
            base.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }

        /// <summary>
        /// Removes the row's stored file and the row itself after a yes/no confirmation, then
        /// refreshes the word editor.
        /// </summary>
        public override void OnDeleteRow(string id)
        {
            if (base.MessageBoxService.YesNo("删除后无法恢复，确认删除吗？"))
            {
                AttachmentFileInfo fileInfo = base.FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (fileInfo != null)
                {
                    string d = base.CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(d))
                    {
                        FileHelper.DeleteFile(d);
                    }
                    base.FileInfoList.Remove(fileInfo);
                    // Renumbers Idx from "1" in list order, so the Count + 1 used by AddRow stays
                    // unique. For example, deleting row 2 of 1, 2, 3 leaves 1 and 2, and the next
                    // AddRow gets "3".
                    int key = 1;
                    foreach (AttachmentFileInfo item in base.FileInfoList)
                    {
                        item.Idx = key.ToString();
                        key++;
                    }

                    // Removing the 工程量清单 clears bid data by passing an empty
                    // BillFileTbqdDetailInfo and no rows, then rebuilds only the bid price table.
                    // This action is handed to ShowSubBaseForm together with a question text.
                    if (fileInfo.FileType == AttachmentType.工程量清单)
                    {
                        base.ShowSubBaseForm(() =>
                        {
                            BillFileOperator_RalvaDex.UpdateDataFromTbqd(CurrentProjectInfo, new BillFileTbqdDetailInfo(), null);
                            WordEditViewModel vm = base.GetVM<WordEditViewModel>();
                            var tables = new List<WordDataTable>();
                            tables.Add(WordEditVmBuss_RalvaDex.GetBidPriceTable(CurrentProjectInfo));
                            vm.WordEditView.UpdateTable(tables);

                        }, "工程量清单已删除，是否更新清单类文件？");
                    }
                    else
                    {
                        var wordEditVm = base.GetVM<WordEditViewModel>();
                        var tables = new List<WordDataTable>();
                        tables.AddRange(WordEditVmBuss_RalvaDex.GetAttachFileTable(CurrentProjectInfo));
                        wordEditVm.WordEditView.UpdateTable(tables);
                    }

                    // Reached only when the user confirmed and the row was found.
                    base.CurrentProjectInfo.IsChangeed = true;
                    base.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;

                }
            }
        }

        /// <summary>
        /// Opens a viewer for a stored attachment. Existing files whose format is not PDF and whose
        /// type is not 工程量清单 get no viewer and no message.
        /// </summary>
        public override void Preview(AttachmentFileInfo file)
        {
            // The null-conditional keeps a null file from throwing here. The path is then only
            // used after the null check on the next line.
            string memberFilePath = CurrentProjectInfo.AttachmentDir + file?.RelativePath;
            if (file != null && file.FileName != null && File.Exists(memberFilePath))
            {
                // The PDF test comes first, so a 工程量清单 stored as PDF opens in the PDF viewer
                // without the permission check.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    PDFPreviewViewModel pdfpreviewViewModel = base.GetNewVM<PDFPreviewViewModel>();
                    pdfpreviewViewModel.SetPdfPath("", memberFilePath, true, false);
                    base.WindowManager.ShowDialog(pdfpreviewViewModel);
                    return;
                }

                if (file.FileType == AttachmentType.工程量清单)
                {
                    // Permission is checked only for the 工程量清单 preview. A failed check returns
                    // silently here.
                    if (!base.GetVM<MainViewModel>().CheckPermission())
                    {
                        return;
                    }
                    BillDataFilePreviewViewModel vm = base.GetVM<BillDataFilePreviewViewModel>();
                    vm.Init(memberFilePath);
                    base.WindowManager.ShowDialog(vm, null, new Dictionary<string, object>{
                    {"Height",700},
                    {"Width",1200},
                });
                    return;
                }
            }
            else
            {
                base.MessageBoxService.Warning("该附件为空或路径不对！");
            }
        }

        /// <summary>
        /// Appends an empty 其他附件 row whose type can still be changed. Its Idx relies on the
        /// renumbering in OnDeleteRow to stay unique.
        /// </summary>
        public override void AddRow()
        {
            AttachmentFileInfo attachmentFileInfo = new AttachmentFileInfo();
            attachmentFileInfo.Idx = (FileInfoList.Count() + 1).ToString();
            attachmentFileInfo.CanChangeFileType = true;
            attachmentFileInfo.IsValueChange = true;
            attachmentFileInfo.Operate = "更换附件";
            attachmentFileInfo.FileType = AttachmentType.其他附件;
            base.FileInfoList.Add(attachmentFileInfo);
            //修改成功,设置是否保存标记
            base.CurrentProjectInfo.IsChangeed = true;
            base.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;

        }

        /// <summary>
        /// Validates the stored 工程量清单 in two stages, an ECS value check and then a business check.
        /// Each stage shows its error text and stops, and the success message appears only when
        /// both pass.
        /// </summary>
        public void CheckGclqd(AttachmentFileInfo item)
        {
            if (!base.GetVM<MainViewModel>().CheckPermission())
            {
                return;
            }
            if (item == null || item.FileType != AttachmentType.工程量清单)
            {
                base.MessageBoxService.Warning("当前所选附件不是工程量清单");
                return;
            }
            string tbGclqdFile = CurrentProjectInfo.AttachmentDir + item.RelativePath;
            if (!System.IO.File.Exists(tbGclqdFile))
            {
                base.MessageBoxService.Warning("当前的工程量清单不存在，请重新选择路径");
                return;
            }
            base.ShowSubBaseForm(() =>
            {
                FileInfo fi = new System.IO.FileInfo(tbGclqdFile);
                // Version attributes come from the EXTRA_FILE_NAME XML in BaseDir, and that file
                // must exist for Load to succeed.
                XElement remoteProjectXml = XElement.Load(System.IO.Path.Combine(CurrentProjectInfo.BaseDir, FileVerification.Common.Const.EXTRA_FILE_NAME));
                Ciac.EbidFile.PackageInfo info = new Ciac.EbidFile.PackageInfo
                {
                    PackageType = Ciac.EbidFile.WjType.SETClAddition,
                    zyType = Ciac.EbidFile.EnumClass.ZyType.TBR,
                    Xmlb = Ciac.EbidFile.EnumClass.XmType.GLGCSG
                };
                info.verInfo = new Ciac.EbidFile.Config.VerInfo
                {
                    xsdVersion = XmlHelper.GetXmlAttributeValue(remoteProjectXml, "XSDVersion"),
                    qdVersion = XmlHelper.GetXmlAttributeValue(remoteProjectXml, "QDVersion"),
                    fileVersion = XmlHelper.GetXmlAttributeValue(remoteProjectXml, "FileVersion"),
                    dataVersion = XmlHelper.GetXmlAttributeValue(remoteProjectXml, "DataVersion").Replace("SG", "GCLQD").Replace("GCLQD_", ""),
                };
                // The qdVersion attribute read above is used as a key into GetAllQdXSDVersion and
                // replaced by the value it maps to.
                info.verInfo.qdVersion = new Ciac.EbidFile.Config.VerConfigSg().GetAllQdXSDVersion()[info.verInfo.qdVersion];

                bool result = false;
                using (System.IO.FileStream stream = fi.Open(System.IO.FileMode.Open))
                {
                    Ciac.EbidFile.QdCheck.QDCheckBase ecsXmlValidtion = new Ciac.EbidFile.QdCheck.QDCheckBase();
                    // Rewinds to the start so the validator reads the whole file.
                    stream.Seek(0L, System.IO.SeekOrigin.Begin);
                    stream.Position = 0L;
                    string error = "";
                    if (!ecsXmlValidtion.ECSValueValidation(stream, info, true, ref error))
                    {
                        base.MessageBoxService.Error("工程量清单ECS校验不通过，校验结果：" + Environment.NewLine + error + "  请重新校验！");
                        return;
                    }
                    else
                    {
                        // Takes the first file in BaseDir\SG whose name matches the 配套表 pattern,
                        // or null when none matches. Directory.GetFiles throws if that folder does
                        // not exist.
                        string pzb = Directory.GetFiles(Path.Combine(CurrentProjectInfo.BaseDir, "SG"), "*配套表.xls*").FirstOrDefault();
                        string tempPath = Path.GetTempPath();
                        Ciac.EbidFile.XmlValidtion.BussinessValidationForGclqd(stream, info, pzb, tempPath, ref result, ref error);
                        if (!result)
                        {
                            base.MessageBoxService.Error("工程量清单业务校验不通过，校验结果：" + Environment.NewLine + error + "  请重新校验！");
                            return;
                        }
                        else
                        {
                            stream.Close();
                        }
                    }
                }

                // Reached only when both checks pass, because each failure returns from the lambda
                // first.
                base.MessageBoxService.Info("工程量清单校验通过！");
            },
            "请确认工程量清单是否正确！");
        }

        /// <summary>
        /// Imports a 工程量清单 workbook for the current bidder, compares its data with the project, and
        /// applies it when nothing differs or when the user accepts the differences.
        /// </summary>
        private void ImportGclqdFile(AttachmentFileInfo fileInfo)
        {
            WordEditViewModel wordEditVm = this.GetVM<WordEditViewModel>();
            // The 投标人 value is read from the shared field cache, which is filled first when the
            // key is missing. An empty name stops before any file dialog.
            if (!StaticObj.WordTextFieldValueCache.ContainsKey("投标人"))
            {
                wordEditVm.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
            }
            string bidCompanyName = StaticObj.WordTextFieldValueCache.ContainsKey("投标人") ? StaticObj.WordTextFieldValueCache["投标人"].ToString() : string.Empty;
            if (string.IsNullOrEmpty(bidCompanyName))
            {
                base.MessageBoxService.Warning("无法获取当前投标人单位无法获取当前投标人编号和当前投标人单位,请重新录入");
                return;
            }

            string filter = "Excel文件(*.xls, *xlsx, *xlsm)|*.xls;*xlsx;*xlsm" + "|所有文件|*.*";

            string fileName = base.MessageBoxService.ShowOpenFileDialog(filter);

            if (!string.IsNullOrEmpty(fileName))
            {
                FileInfo rFileInfo = new FileInfo(fileName);
                if (rFileInfo.Length <= 0)
                {
                    base.MessageBoxService.Warning("所选文件是空文件，请重新选择");
                    return;
                }
                base.ShowSubBaseForm(() =>
                {
                    bool updateBidPrice = false;
                    // Builds the rows to compare for this bidder. GetBidderBillDataFromBillTbqd
                    // then sets each row's IsMatch from the workbook and returns detailInfo, and a
                    // false result ends the import with nothing changed.
                    List<CheckBillFileDataInfo> tmpCheckBillFileDataInfoList = BillFileOperator_RalvaDex.PrepareCheckBillFileDataList(CurrentProjectInfo, bidCompanyName);

                    BillFileTbqdDetailInfo detailInfo;

                    if (!BillFileOperator_RalvaDex.GetBidderBillDataFromBillTbqd(fileName, ref tmpCheckBillFileDataInfoList, out detailInfo))
                    {
                        base.MessageBoxService.Error("从合并的工程量清单文件中获取投标人的数据文件失败，请检查合并的工程量清单文件！");
                        return;
                    }

                    // A null or empty comparison list is applied directly, without the dialog.
                    if (tmpCheckBillFileDataInfoList != null && tmpCheckBillFileDataInfoList.Count > 0)
                    {
                        // Rows with IsCheckBillOfBeforeImporting set that the bill reader marked as
                        // differing (SpecialChar) stop the import with an error naming that row,
                        // before any file is copied or data is changed.
                        var fail = tmpCheckBillFileDataInfoList.Where(t => t.IsCheckBillOfBeforeImporting && t.IsMatch == SpecialChar.SpecialCharX).FirstOrDefault();
                        if (fail != null)
                        {
                            base.MessageBoxService.Error($"{fail.Name}所属标段在引入的工程量清单中不存在，请检查引入的工程量清单文件！");
                            return;
                        }
                        // When no row differs the data is applied without showing the
                        // comparison dialog; otherwise the user must accept it, and anything but
                        // true from the dialog leaves the project untouched.
                        if (!tmpCheckBillFileDataInfoList.Any(t => t.IsMatch == SpecialChar.SpecialCharX))
                        {
                            updateBidPrice = true;
                        }
                        else
                        {
                            BillFileCheckInfoViewModel billCheckInfoVm = this.GetVM<BillFileCheckInfoViewModel>();
                            // The dialog lists only rows without IsCheckBillOfBeforeImporting,
                            // since differing rows with that flag already stopped the import
                            // above.
                            billCheckInfoVm.BillFileCheckinfoList.ResetList(tmpCheckBillFileDataInfoList.Where(t => !t.IsCheckBillOfBeforeImporting));
                            // ShowDialog returns a nullable bool, so both false and null leave
                            // updateBidPrice false and the project unchanged.
                            updateBidPrice = this.ShowDialog(billCheckInfoVm) == true;
                        }
                    }
                    else
                    {
                        updateBidPrice = true;
                    }


                    if (updateBidPrice == true)
                    {
                        // The copy goes to AttachmentDir plus a separator and file_name, not the
                        // source name.
                        var fileBackupPath = $@"{CurrentProjectInfo.AttachmentDir}\";
                        var bulkEnginFileFullPath = fileBackupPath + file_name;
                        if (!Directory.Exists(fileBackupPath))
                        {
                            Directory.CreateDirectory(fileBackupPath);
                        }
                        // Row metadata below is taken from the target path, so it reflects
                        // file_name rather than the picked workbook.
                        FileHelper.FileCopy(fileName, bulkEnginFileFullPath);

                        fileInfo.IsValueChange = true;
                        fileInfo.FilePath = "附件";
                        fileInfo.FileFormat = Path.GetExtension(bulkEnginFileFullPath).Trim(new[] { '.' }).ToUpper();
                        fileInfo.FileName = Path.GetFileNameWithoutExtension(bulkEnginFileFullPath);
                        fileInfo.CanChangeFileType = false;

                        // Only the differing rows are passed on (their bill values are taken), so
                        // an empty list still updates the bid from detailInfo but skips the extra
                        // table and field refresh below.
                        var checkedData = tmpCheckBillFileDataInfoList.Where(t => t.IsMatch == SpecialChar.SpecialCharX).ToList();
                        BillFileOperator_RalvaDex.UpdateDataFromTbqd(CurrentProjectInfo, detailInfo, checkedData);
                        var tables = new List<WordDataTable>();
                        tables.Add(WordEditVmBuss_RalvaDex.GetBidPriceTable(CurrentProjectInfo));
                        tables.AddRange(WordEditVmBuss_RalvaDex.GetAttachFileTable(CurrentProjectInfo));
                        if (checkedData.Count > 0)
                        {
                            tables.Add(WordeEditVmBussBase.GetNormalTable(CurrentProjectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "SEG2_TEMP_3"), CurrentProjectInfo));
                            // Field text is rebuilt only when rows were taken from the bill.
                            // Otherwise the cache is pushed below as it stands.
                            wordEditVm.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo);
                        }
                        wordEditVm.WordEditView.UpdateTable(tables);
                        // Reloads the editor before pushing the cached field values, so the text
                        // update applies to the reloaded content.
                        wordEditVm.WordEditView.ReloadEditInfo(false);

                        wordEditVm.WordEditView.UpdateWordFieldText(CurrentProjectInfo, StaticObj.WordTextFieldValueCache);
                    }
                }, "是否更新清单类文件？");
            }
        }
    }
}
