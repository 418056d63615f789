/*
 * Manages a project's list of attachments in a bid-file editor: it adds rows, attaches files to
 * them, deletes and previews them, and checks an uploaded bill-of-quantities file. Excel rows hold
 * the bill. The chosen file is checked against an XSD and read for its total price, then copied
 * under one fixed name into the bill folder, and the total goes into the BID_QUOTE project field
 * and the Word view. Other rows copy the chosen file into the upload folder. After edits, the
 * attachment table in the Word view is rebuilt, and the project is marked changed with file
 * generation turned off until the file is regenerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Business;
using FileVerification.Business.Interface;
using Caliburn.Micro;
using FileVerification.Model;
using FileVerification.Common;
using System.IO;
using FileVerification.WPF.Bid.ViewModel.Areas.Pelleno.VmBuss;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using Ciac.EbidFile;
using Ciac.EbidFile.Config;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Pelleno
{
    public class AttachmentFileUploadViewModel_Glyh : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Fixed file name for the copied bill, so each bill upload overwrites the same file in the
        /// bill folder instead of adding another.
        /// </summary>
        private readonly string billDataFileName = StaticObj.BILL_DATA_QD_FILE_NAME;//"billdata.xml";
        public AttachmentFileUploadViewModel_Glyh(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
        public void Init()
        {
            // Init binds the list to the project's attachments and offers only the Image and Excel
            // types, matching the two branches of ExecuteOpenFileDialog.
            FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;
            FileTypeList = new List<string>() { AttachmentType.Image.ToString(), AttachmentType.Excel.ToString() };
        }
        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are found by their Idx string. An unknown index returns at once, without
            // marking the project changed.
            var item = this.FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (item == null)
            {
                return;
            }
            if (item.FileType == AttachmentType.Excel)
            {
                // The count includes this row, so a count above one means another bill row already
                // exists, and this upload is refused with a warning.
                if (this.FileInfoList.Count(f => f.FileType == AttachmentType.Excel) > 1)
                {
                    this.MessageBoxService.Warning("已上传过工程量清单！");
                    return;
                }
                // Bill rows take their own path for checking and copying. Afterwards control falls
                // through to mark the project changed, even when that path stopped early or the
                // dialog was cancelled.
                ChooseBillDataXlsFile(item);
            }
            else
            {
                // The filter accepts any extension; only its label names the row's type.
                string filePath = this.MessageBoxService.ShowOpenFileDialog(@item.FileType.ToString() + "文件|*.*");
                if (!string.IsNullOrEmpty(filePath))
                {
                    var dir = this.CurrentProjectInfo.AttachmentDir;
                    // All non-bill attachments go into one upload subfolder under the attachment
                    // directory, which is created on first use.
                    dir += @FileFolderManager.PdfUploadFolderName + "\\";
                    if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }
                    // Names are compared without their extension, so "a.pdf" and "a.jpg" count as
                    // the same name. The check runs over every row, including the one being
                    // filled.
                    if (this.FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                    {
                        this.MessageBoxService.Warning("附件文件名重复，请修改后重新上传！");
                        return;
                    }
                    FileInfo fi = new FileInfo(filePath);
                    // A zero-length file is rejected before anything is deleted or copied.
                    if (fi.Length <= 0)
                    {
                        this.MessageBoxService.Warning("文件已损坏,请修复后重新上传！");
                        return;
                    }
                    // Only files ending in .pdf (in any case) get the content check. Other
                    // extensions pass on size alone.
                    if (Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))
                    {
                        this.MessageBoxService.Warning("无效的pdf文件！");
                        return;
                    }
                    // A row that already held a file has its old copy removed first, so a replaced
                    // attachment does not stay on disk.
                    if (!string.IsNullOrWhiteSpace(item.FileName))
                    {
                        var oldFile = this.CurrentProjectInfo.AttachmentDir + item.RelativePath;
                        if (File.Exists(oldFile)) { FileHelper.DeleteFile(oldFile); }
                    }
                    // The copy keeps the source file's name, so the FileName and FileFormat set
                    // below describe the copied file.
                    FileHelper.FileCopy(filePath, dir + Path.GetFileName(filePath));
                    item.IsValueChange = true;
                    // FilePath holds only the folder relative to AttachmentDir, not a full path.
                    item.FilePath = @FileFolderManager.PdfUploadFolderName + "\\";
                    // The format is stored upper case without its dot. For example, "plan.pdf"
                    // gives "PDF", the value Preview compares against.
                    item.FileFormat = Path.GetExtension(filePath).Trim('.').ToUpper();
                    item.FileName = Path.GetFileNameWithoutExtension(filePath);
                    // Once a file is attached, the row's type is locked, so it cannot switch
                    // between the image and bill branches.
                    item.CanChangeFileType = false;
                    var wordEditTabVm = GetVM<WordEditViewModel>(false);
                    var wordDataTableList = new List<WordDataTable>();
                    // Only the attachment table is rebuilt from the project and pushed to the Word
                    // view.
                    wordDataTableList.Add(WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo));
                    wordEditTabVm.WordEditView.UpdateTable(wordDataTableList);
                }
            }
            this.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;//有人工更改文件了，就需要再次生成文件
        }
        public override void OnDeleteRow(string id)
        {
            if (this.MessageBoxService.YesNo("确定要删除所选行吗？"))
            {
                var file = this.FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (file != null)
                {
                    // The file on disk is removed before its row, using the row's relative path
                    // under AttachmentDir.
                    var oldFile = this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(oldFile))
                    {
                        FileHelper.DeleteFile(oldFile);
                    }
                    this.FileInfoList.Remove(file);
                    // The remaining rows are renumbered from 1 so Idx stays a gapless sequence.
                    // For example, deleting row "2" of three turns row "3" into "2", which keeps
                    // AddRow's count-plus-one numbering free of duplicates.
                    var idx = 1;
                    foreach (var item in this.FileInfoList)
                    {
                        item.Idx = idx.ToString();
                        idx++;
                    }
                    var wordEditTabVm = GetVM<WordEditViewModel>(false);
                    var wordDataTableList = new List<WordDataTable>();
                    wordDataTableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    wordEditTabVm.WordEditView.UpdateTable(wordDataTableList);
                    this.CurrentProjectInfo.IsChangeed = true;
                    this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            // A null file yields a null path, so it reaches the "not found" warning.
            var filePath = file == null ? null : this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if ((file != null) && (file.FileName != null) && File.Exists(filePath))
            {
                // FileFormat is stored without its dot (for example "PDF"), so any dot is trimmed
                // before comparing. Files of other types show a preview only
                // when they are Excel bills.
                if (file.FileFormat.Trim('.').ToUpper() == "PDF")
                {
                    var vm = this.GetNewVM<PDFPreviewViewModel>(false);
                    vm.SetPdfPath("附件文件", filePath);
                    WindowManager.ShowDialog(vm);
                }
                else
                {
                    if (file.FileType == AttachmentType.Excel)
                    {
                        // Previewing a bill needs the main view model's permission check. If it
                        // fails, nothing is shown and no warning comes from here.
                        var mainVm = this.GetVM<MainViewModel>(false);
                        if (!mainVm.CheckPermission())
                        {
                            return;
                        }
                        var vm = this.GetVM<BillDataFilePreviewViewModel>(false);
                        // The bill preview view model is fetched, pointed at the file, and shown
                        // as a 1200 by 700 dialog.
                        vm.Init(filePath);
                        WindowManager.ShowDialog(vm, null, new Dictionary<string, object>
                        {
                            { "Height",  700}, { "Width", 1200}
                        });
                    }
                }
            }
            else { this.MessageBoxService.Warning("找不到文件"); }
        }
        public override void AddRow()
        {
            AttachmentFileInfo infoModel = new AttachmentFileInfo();
            // The new row is numbered one past the current count. For example, three rows give
            // "4".
            infoModel.Idx = (FileInfoList.Count() + 1).ToString();
            infoModel.CanChangeFileType = true;
            infoModel.IsValueChange = true;
            infoModel.Operate = Localization.Resources.Resource.Upload;
            // New rows default to Image with a changeable type until a file is chosen for them.
            infoModel.FileType = AttachmentType.Image;
            this.FileInfoList.Add(infoModel);
            this.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }
        /// <summary>
        /// 检查清单文件的可执行性
        /// </summary>
        /// <param name="item"></param>
        public void CheckGclqd(AttachmentFileInfo item)
        {
            // The permission check comes first, then the row must be an Excel row whose file
            // exists under AttachmentDir.
            var mainVm = this.GetVM<MainViewModel>(false);
            if (!mainVm.CheckPermission())
            {
                return;
            }
            if (item == null || item.FileType != AttachmentType.Excel)
            {
                this.MessageBoxService.Warning("请先上传工程量清单文件！");
                return;
            }
            var tbGclqdFile = this.CurrentProjectInfo.AttachmentDir + item.RelativePath;
            if (!File.Exists(tbGclqdFile))
            {
                this.MessageBoxService.Warning("找不到清单文件,请重新上传");
                return;
            }
            // The check runs as a callback passed to ShowSubBaseForm. A return inside it ends only
            // the callback.
            ShowSubBaseForm(() =>
            {
                FileInfo gclqdFileInfo = new FileInfo(tbGclqdFile);
                // ProjectConfig.xml in the project's base directory supplies the version
                // attributes both checkers receive.
                XElement configElement = XElement.Load(Path.Combine(this.CurrentProjectInfo.BaseDir, "ProjectConfig.xml"));
                PackageInfo packageInfo = new PackageInfo()
                {
                    PackageType = WjType.Gclqd,
                    zyType = Ciac.EbidFile.EnumClass.ZyType.Gl,
                    Xmlb = Ciac.EbidFile.EnumClass.XmType.Glyh
                };
                packageInfo.verInfo = new VerInfo();
                packageInfo.verInfo.xsdVersion = XmlHelper.GetXmlAttributeValue(configElement, "XsdVersion");
                packageInfo.verInfo.qdVersion = XmlHelper.GetXmlAttributeValue(configElement, "QdVersion");
                packageInfo.verInfo.fileVersion = XmlHelper.GetXmlAttributeValue(configElement, "FileVersion");
                // Dots and dashes are stripped from DataVersion. For example, "1.0-2" becomes
                // "102".
                packageInfo.verInfo.dataVersion = XmlHelper.GetXmlAttributeValue(configElement, "DataVersion").Replace(".", "").Replace("-", "");
                // The raw QdVersion from the config is used as a key into VerConfigSg's version
                // table, and the matching entry replaces it.
                packageInfo.verInfo.qdVersion = new VerConfigSg().GetAllQdXSDVersion()[packageInfo.verInfo.qdVersion];
                string errMsg;
                string tenderFile;
                bool isValid = false;
                using (FileStream stream = gclqdFileInfo.Open(FileMode.Open))
                {
                    var qdCheck = new QDCheckForGLYH();
                    // The stream is rewound before the first check reads it.
                    stream.Seek(0, SeekOrigin.Begin);
                    stream.Position = 0;
                    errMsg = "";
                    // Checking has two stages: value checks first, then business checks against
                    // the first XML file found in the TenderFile folder. Either failure shows its
                    // reason and stops. The same stream goes to the second stage with no further
                    // rewind here.
                    if (!qdCheck.ECSValueValidation(stream, packageInfo, true, ref errMsg))
                    {
                        this.MessageBoxService.Error("工程量清单检查未通过" + Environment.NewLine + "原因：" + errMsg + "。");
                        return;
                    }
                    tenderFile = Directory.GetFiles(Path.Combine(this.CurrentProjectInfo.BaseDir, "TenderFile"), "*.xml").FirstOrDefault();
                    // The system temp folder is handed to the business check as its working
                    // directory.
                    string tempDir = Path.GetTempPath();
                    XmlValidtion.BussinessValidationForGclqd(stream, packageInfo, tenderFile, tempDir, ref isValid, ref errMsg);
                    if (!isValid)
                    {
                        this.MessageBoxService.Error("工程量清单检查未通过" + Environment.NewLine + "原因：" + errMsg + "。");
                        return;
                    }
                    stream.Close();
                }
                // Reached only when both stages pass.
                this.MessageBoxService.Info("清单文件检查通过！");
            });
        }
        /// <summary>
        /// 选择工程量清单文件
        /// </summary>
        /// <param name="item"></param>
        private void ChooseBillDataXlsFile(AttachmentFileInfo item)
        {
            string suffixStr = "工程量清单文件|*.xml;*.xlsx;*.xls";
            string filePath = this.MessageBoxService.ShowOpenFileDialog(suffixStr);
            if (!string.IsNullOrEmpty(filePath))
            {
                var curPath = AppDomain.CurrentDomain.BaseDirectory;
                var xsdpath = curPath + "Xsd\\billdata.xsd";
                // The chosen file is checked against billdata.xsd in the Xsd folder beside the
                // application. Any entry in the returned dictionary means failure, and all its
                // messages are joined line by line into the warning.
                Dictionary<int, string[]> rtnDict = XsdValidate.Validate(filePath, xsdpath);
                if (rtnDict.Count > 0)
                {
                    MessageBoxService.Warning("工程量清单验证部通过，原因：" + string.Join(Environment.NewLine, rtnDict.Values.SelectMany(v => v)));
                    return;
                }
                decimal total;
                // The bid total is read from the file. If that fails, nothing is copied and the
                // row is left unchanged.
                if (!(BillFileOperator_Glyh.GetBidderBillDataFromBillTbqd(filePath, out total)))
                {
                    this.MessageBoxService.Error("未能正确读取投标人清单总价");
                    return;
                }
                var dir = this.CurrentProjectInfo.AttachmentDir + @FileFolderManager.AttachmentBillFolderName;
                // Whatever the source name or extension, the copy takes billDataFileName, so
                // FileName and FileFormat below come from that fixed name, not from the chosen
                // file.
                var newFilePath = dir + billDataFileName;
                if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }
                FileHelper.FileCopy(filePath, newFilePath);
                item.IsValueChange = true;
                item.FilePath = @FileFolderManager.AttachmentBillFolderName;
                item.FileFormat = Path.GetExtension(newFilePath).Trim('.').ToUpper();
                item.FileName = Path.GetFileNameWithoutExtension(newFilePath);
                item.CanChangeFileType = false;
                var projectFieldInfo = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == StaticObj.BID_QUOTE);
                if (projectFieldInfo != null)
                {
                    // The total is stored as its decimal string. For example, 1234.50m becomes
                    // "1234.50".
                    projectFieldInfo.Value = total.ToString();
                }
                var wordEditTabVm = GetVM<WordEditViewModel>(false);
                // The dictionary carries only the quote field, so the first Word update touches
                // nothing else.
                var dict = new Dictionary<string, string>();
                // The field is added only when the project has a BID_QUOTE field.
                if (projectFieldInfo != null)
                {
                    Helper.AddOrUpdate(dict, projectFieldInfo.WordFieldName, projectFieldInfo.Value);
                }
                // The Word view first gets the quote field and reloads its edit info. Then the
                // attachment table is rebuilt, and last the cached field values in
                // StaticObj.WordTextFieldValueCache are applied again.
                wordEditTabVm.WordEditView.UpdateWordFieldText(this.CurrentProjectInfo, dict);
                wordEditTabVm.WordEditView.ReloadEditInfo();
                var wordDataTableList = new List<WordDataTable>();
                wordDataTableList.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                wordEditTabVm.WordEditView.UpdateTable(wordDataTableList);
                wordEditTabVm.WordEditView.UpdateWordFieldText(this.CurrentProjectInfo, StaticObj.WordTextFieldValueCache);
            }
        }
    }
}
