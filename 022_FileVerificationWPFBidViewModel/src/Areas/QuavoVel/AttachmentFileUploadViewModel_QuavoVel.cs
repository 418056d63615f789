/*
 * Manages the project's attachment list for the bid editor. It decides which attachment types can
 * be chosen, copies picked files into the project's attachment folder, deletes and previews them,
 * and checks or imports a bill-of-quantities file. Rows live in FileInfoList, which Init binds to
 * the project's own list, so Init must run before any other handler. Most completed changes set
 * CurrentProjectInfo.IsChangeed, clear IsCanGenrateFile on GenerateBidderFileViewModel, and
 * rebuild the affected tables in the shared WordEditViewModel so the document matches the list. A
 * bill upload is parsed and compared with project data, and the user may be asked to confirm
 * mismatches. The bill is then stored under one fixed relative path and its prices are pushed into
 * the project.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel.VmBuss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.QuavoVel
{
    /// <summary>
    /// Overrides the dialog, delete, preview and add-row handlers of AttachmentFileUploadViewModel,
    /// and adds Init and a bill check on top of the inherited list, services and view-model lookup.
    /// </summary>
    public class AttachmentFileUploadViewModel_QuavoVel : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Fixed location, relative to the attachment folder, of the imported bill: the bidder bill
        /// folder name, the platform separator, then the configured file name. Every bill import
        /// therefore overwrites the same file instead of keeping the picked file's name.
        /// </summary>
        private String fileNameRelativePath = Config.BidderBillDirName + (char)Path.DirectorySeparatorChar + Config.FileName_BidderBillFromBillTbqd;
        public AttachmentFileUploadViewModel_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// FileInfoList is assigned the project's list itself, so later edits change the project
        /// directly. The allowed types depend on two project fields. If the quote-mode field holds
        /// either listed value and the sub-volume field holds the "not simultaneous" value, only
        /// the first bid document type is offered. With the quote-mode match alone, the bill type
        /// and a plain text label are added. Otherwise two types are offered.
        /// </summary>
        public void Init()
        {
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "投标函中报价方式" && (x.Value == "经常性" || x.Value == "常年")))
            {
                if (CurrentProjectInfo.ProjectInfoList.Any(x => x.WordFieldName == "专业分册报价方式" && x.Value == "不同时"))
                {
                    FileTypeList = new List<string> { AttachmentType.BidDocFirst.ToString() };
                }
                else
                {
                    FileTypeList = new List<string> { AttachmentType.BidDocFirst.ToString(), AttachmentType.BiddingDataTbqd.ToString(), "工程量清单" };
                }
            }
            else
            {
                FileTypeList = new List<string> { AttachmentType.BidDocFirst.ToString(), AttachmentType.BiddingDataTbqd.ToString() };
            }
        }

        /// <summary>
        /// Looks up the row by Idx and does nothing for an unknown id. It then takes one of three
        /// paths: the text label row, the bill row, or any other row.
        /// </summary>
        public override void ExecuteOpenFileDialog(string idx)
        {
            var fileInfo = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (fileInfo == null)
                return;
            // The label added in Init is not an AttachmentType value, so it is matched on
            // FileTypeStr. Once its file is stored, the row's FileType becomes BiddingBillExcel.
            if (fileInfo.FileTypeStr == "工程量清单")
            {
                string filePath = MessageBoxService.ShowOpenFileDialog(fileInfo.FileTypeStr + "--请选择首页文件");
                if (!string.IsNullOrEmpty(filePath))
                {
                    string rootPath = CurrentProjectInfo.AttachmentDir;
                    // Paths below are built by string concatenation, so the separator is appended
                    // once here. For example, folder "att" becomes "att\" and the copy target
                    // becomes "att\a.xlsx".
                    rootPath += @"\";
                    if (!Directory.Exists(rootPath))
                    {
                        Directory.CreateDirectory(rootPath);
                    }
                    // Names are compared without extension, so "a.pdf" is refused when any row,
                    // including this one, already holds "a.xlsx". Re-picking the same file for a
                    // row is refused for the same reason.
                    if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                    {
                        MessageBoxService.Warning("不能存在相同的文件名");
                        return;
                    }
                    FileInfo info = new FileInfo(filePath);
                    // Empty files are refused before anything is deleted, so the row's previous
                    // file is kept.
                    if (info.Length <= 0)
                    {
                        MessageBoxService.Warning("文件大小不能为0K");
                        return;
                    }
                    // The previous file is removed only if the row already had a name. Its path is
                    // AttachmentDir plus RelativePath joined with no added separator.
                    if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                    {
                        string old = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                        if (File.Exists(old))
                        {
                            FileHelper.DeleteFile(old);
                        }
                    }
                    var ext = Path.GetExtension(filePath);

                    // The copy keeps the picked file name. FileFormat is the extension without the
                    // dot, upper-cased, so ".xlsx" becomes "XLSX".
                    FileHelper.FileCopy(filePath, rootPath + Path.GetFileName(filePath));
                    fileInfo.IsValueChange = true;
                    fileInfo.FilePath = "投标文件";
                    fileInfo.FileFormat = Path.GetExtension(filePath).Trim(new char[] { '.' }).ToUpper();
                    fileInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
                    // Once a file is attached, the row's type can no longer be changed.
                    fileInfo.CanChangeFileType = false;
                    fileInfo.FileType = AttachmentType.BiddingBillExcel;
                }
            }
            else if (fileInfo.FileType == AttachmentType.BiddingDataTbqd)
            {
                // Counts bill rows across the whole list, this one included. With two or more bill
                // rows the upload is refused, which keeps bill imports to a single row.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.BiddingDataTbqd) > 1)
                {
                    MessageBoxService.Warning("只能添加一个工程量清单");
                    return;
                }
                // Bill rows skip the generic copy and go through the import below, which validates
                // and applies the bill data.
                UploadTbqdFileToUpdateBill(fileInfo);
            }
            else
            {
                string filePath = MessageBoxService.ShowOpenFileDialog(fileInfo.FileType.ToString() + "选择文件");
                if (!string.IsNullOrEmpty(filePath))
                {
                    //根目录是绝对路径在附件文件夹内存储，相对路径存储在项目信息表格中
                    string rootPath = CurrentProjectInfo.AttachmentDir;
                    rootPath += @"\";
                    if (!Directory.Exists(rootPath))
                    {
                        Directory.CreateDirectory(rootPath);
                    }
                    if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                    {
                        MessageBoxService.Warning("不能存在相同的文件名");
                        return;
                    }
                    FileInfo info = new FileInfo(filePath);
                    if (info.Length <= 0)
                    {
                        MessageBoxService.Warning("文件大小不能为0K");
                        return;
                    }

                    // Only files with a .pdf extension, in any case, get the content check. Files
                    // with other extensions are copied without it.
                    if (Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))
                    {
                        MessageBoxService.Warning("请选择PDF格式文件!");
                        return;
                    }
                    if (!string.IsNullOrWhiteSpace(fileInfo.FileName))
                    {
                        string old = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                        if (File.Exists(old))
                        {
                            FileHelper.DeleteFile(old);
                        }
                    }
                    FileHelper.FileCopy(filePath, rootPath + Path.GetFileName(filePath));
                    fileInfo.IsValueChange = true;
                    fileInfo.FilePath = "投标文件";
                    fileInfo.FileFormat = Path.GetExtension(filePath).Trim(new char[] { '.' }).ToUpper();
                    fileInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
                    fileInfo.CanChangeFileType = false;
                    // Rebuilds the attachment table(s) in the Word editor from the project so the
                    // document lists the new file.
                    var wordEditVm = GetVM<WordEditViewModel>(false);
                    var wtList = new List<WordDataTable>();
                    wtList.AddRange(WordEditVmBuss_QuavoVel.GetAttachFileTable(CurrentProjectInfo, ""));
                    wordEditVm.WordEditView.UpdateTable(wtList);
                }
            }

            // Reached after a cancelled dialog and after the bill import returns, whatever that
            // import did, but not after the early returns above.
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }

        /// <summary>
        /// After the user confirms, deletes the row's file from disk, removes the row and renumbers
        /// every Idx from 1. Deleting "2" from rows 1, 2, 3 leaves rows 1 and 2. The matching Word
        /// tables are then refreshed.
        /// </summary>
        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo(Config.DeleteMessage))
            {
                var fileInfo = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (fileInfo == null)
                    return;
                //发包单位附件文件从项目文件夹中删除
                string filePath = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                if (File.Exists(filePath))
                {
                    FileHelper.DeleteFile(filePath);
                }
                FileInfoList.Remove(fileInfo);
                // Renumbering matters because AddRow builds the next Idx from the row count. Gaps
                // left by a delete could otherwise produce a duplicate Idx.
                var index = 1;
                foreach (var info in FileInfoList)
                {
                    info.Idx = index.ToString();
                    index++;
                }

                //重置预算价格
                if (fileInfo.FileType == AttachmentType.BiddingDataTbqd)
                {
                    // Removing the bill resets the bid prices by applying an empty detail object
                    // with no warnings, then rebuilds only the bid price table. This runs behind
                    // the wait form.
                    this.ShowSubBaseForm(() =>
                    {
                        BillFileOperator_QuavoVel.UpdateDataFromTbqd(this.CurrentProjectInfo, new BillFileTbqdDetailInfo(),null);
                        var wordEditVm = this.GetVM<WordEditViewModel>(false);
                        var wtList = new List<WordDataTable>();
                        wtList.Add(WordEditVmBuss_QuavoVel.GetBidPriceTable(this.CurrentProjectInfo));
                        wordEditVm.WordEditView.UpdateTable(wtList);
                    }, "重置预算价格中,请稍后...");
                }
                else
                {
                    var wordEditVm = GetVM<WordEditViewModel>(false);
                    var wtList = new List<WordDataTable>();
                    wtList.AddRange(WordEditVmBuss_QuavoVel.GetAttachFileTable(CurrentProjectInfo, ""));
                    wordEditVm.WordEditView.UpdateTable(wtList);
                }
                CurrentProjectInfo.IsChangeed = true;
                GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
            }
        }


        /// <summary>
        /// PDFs open in a modal PDF preview. Bill rows open in a 1200×700 data preview after a
        /// permission check. Other formats do nothing even when the file exists. A missing name or
        /// file shows the re-upload warning.
        /// </summary>
        public override void Preview(AttachmentFileInfo file)
        {
            //检查文件是否存在
            string filePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(filePath))
            {
                // The format test runs first, so any row stored as PDF opens in the PDF viewer
                // whatever its type.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var vm = GetNewVM<PDFPreviewViewModel>(false);
                    vm.SetPdfPath("", filePath, true, false);
                    WindowManager.ShowDialog(vm);
                    return;
                }
                else if (file.FileType == AttachmentType.BiddingDataTbqd)
                {
                    if (!GetVM<MainViewModel>(false).CheckPermission())
                    {
                        return;
                    }
                    var vm = GetVM<BillDataFilePreviewViewModel>(false);
                    vm.Init(filePath);
                    WindowManager.ShowDialog(vm, null, new Dictionary<string, object>() {
                    {"Height",700},{"Width",1200 }
                });
                    return;
                }
            }
            else
            {
                MessageBoxService.Warning("附件文件不存在了,请重新上传");
            }
        }

        /// <summary>
        /// A new row has no file yet. Its Idx is the count plus one, so three rows give "4". Its
        /// type defaults to the first bid document and can still be changed.
        /// </summary>
        public override void AddRow()
        {
            AttachmentFileInfo fileInfo = new AttachmentFileInfo();
            fileInfo.Idx = (FileInfoList.Count() + 1).ToString();
            fileInfo.CanChangeFileType = true;
            fileInfo.IsValueChange = true;
            fileInfo.Operate = "附件查看";
            fileInfo.FileType = AttachmentType.BidDocFirst;
            FileInfoList.Add(fileInfo);
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }


        /// <summary>
        /// Runs two validations in turn on the stored bill file: value validation, then business
        /// validation against the XSD. Either failure shows its error and stops, and only passing
        /// both shows the success message. It requires permission, a bill-type row and the file on
        /// disk.
        /// </summary>
        public void CheckGclqd(AttachmentFileInfo item)
        {
            if (!GetVM<MainViewModel>(false).CheckPermission())
            {
                return;
            }
            if (item == null || item.FileType != AttachmentType.BiddingDataTbqd)
            {
                MessageBoxService.Warning("请选择文件类型为“工程量清单检查”的行");
                return;
            }
            string tbGclqdFile = CurrentProjectInfo.AttachmentDir + item.RelativePath;
            if (!File.Exists(tbGclqdFile))
            {
                MessageBoxService.Warning("项目附件中投标清单文件不存在");
                return;
            }
            ShowSubBaseForm(() =>
            {
                FileInfo info = new FileInfo(tbGclqdFile);
                // Version data comes from attributes of the base info XML in BaseDir. In the data
                // version, spaces and full-width colons are replaced by "*". The bill version is
                // then looked up in the library's table of bill XSD versions.
                var configXml = System.Xml.Linq.XElement.Load(Path.Combine(CurrentProjectInfo.BaseDir, Config.XmlBaseInfoFileName));
                Ciac.EbidFile.PackageInfo package = new Ciac.EbidFile.PackageInfo
                {
                    PackageType = Ciac.EbidFile.WjType.清标端_投标工程量清单,
                    zyType = Ciac.EbidFile.EnumClass.ZyType.锑山高速闽粤大桥兴宁支线
                    ,
                    Xmlb = Ciac.EbidFile.EnumClass.XmType.房建市政
                };
                package.verInfo = new Ciac.EbidFile.Config.VerInfo();
                package.verInfo.xsdVersion = XmlHelper.GetXmlAttributeValue(configXml, "XsdVersion");
                package.verInfo.qdVersion = XmlHelper.GetXmlAttributeValue(configXml, "QdVersion");
                package.verInfo.fileVersion = XmlHelper.GetXmlAttributeValue(configXml, "FileVersion");
                package.verInfo.dataVersion = XmlHelper.GetXmlAttributeValue(configXml, "DataVersion").Replace(" ", "*").Replace("：", "*");
                package.verInfo.qdVersion = new Ciac.EbidFile.Config.VerConfigSg().GetAllQdXSDVersion()[package.verInfo.qdVersion];

                using (FileStream file = info.Open(FileMode.Open))
                {
                    Ciac.EbidFile.QdCheck.QDCheckBase qdHelper = new Ciac.EbidFile.QdCheck.QDCheckBase();
                    // The stream is rewound before the first validation reads it.
                    file.Seek(0, SeekOrigin.Begin);
                    file.Position = 0;
                    string errMessage = "";
                    if (!qdHelper.ECSValueValidation(file, package, true, ref errMessage))
                    {
                        MessageBoxService.Error("检查投标清单文件" + Environment.NewLine + "检查不通过，错误信息：" + errMessage + "，请修改后重试");
                        return;
                    }

                    // The XSD is found by its fixed name in the config XML folder under BaseDir,
                    // and is null when absent. The temp folder path is passed to the business
                    // validation.
                    string xSDFilePath = Directory.GetFiles(Path.Combine(CurrentProjectInfo.BaseDir, "配置XML"), "充值电子投标文件.XSD").FirstOrDefault();
                    string tempFileName = Path.GetTempPath();
                    bool check = false;
                    Ciac.EbidFile.XmlValidtion.BussinessValidationForGclqd(file, package, xSDFilePath, tempFileName, ref check, ref errMessage);
                    if (!check)
                    {
                        MessageBoxService.Error("检查投标清单文件" + Environment.NewLine + "检查不通过，错误信息：" + errMessage + "，请修改后重试");
                        return;
                    }
                    file.Close();
                }
                MessageBoxService.Info("检查通过！");
            }, "执行检查中,请稍后...");
        }

        #region 上传投标清单
        /// <summary>
        /// Needs the bidder company field. If the field cache lacks that key, the field text is
        /// prepared once before reading it. The user then picks an xlsx or xls file, and empty
        /// files are refused. Parsing, checks and import run behind the wait form, and a parse
        /// failure stops everything.
        /// </summary>
        private void UploadTbqdFileToUpdateBill(AttachmentFileInfo fileInfo)
        {
            var wordEditVm = GetVM<WordEditViewModel>(false);
            if (!StaticObj.WordTextFieldValueCache.ContainsKey("投标单位"))
            {
                wordEditVm.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, null);
            }
            string bidCompanyName = StaticObj.WordTextFieldValueCache.ContainsKey("投标单位") ? StaticObj.WordTextFieldValueCache["投标单位"].ToString() : string.Empty;

            //判断投标单位字段是否已填写
            if (string.IsNullOrEmpty(bidCompanyName))
            {
                MessageBoxService.Warning("请先填写投标文件中投标单位字段的值");
                return;
            }

            string filterString = AttachmentType.BiddingDataTbqd.ToString() + "文件(*.xlsx)|*.xlsx|EXCEL2003(*.xls)|*.xls";
            string fileName = MessageBoxService.ShowOpenFileDialog(filterString);
            if (!string.IsNullOrEmpty(fileName))
            {
                FileInfo info = new FileInfo(fileName);
                if (info.Length <= 0)
                {
                    MessageBoxService.Warning("文件大小不能为0K");
                    return;
                }
                ShowSubBaseForm(() =>
                {
                    bool? ifUpload = false;
                    //投标人清单数据核对
                    var checkDataList = BillFileOperator_QuavoVel.PrepareCheckBillFileDataList(CurrentProjectInfo, bidCompanyName);

                    if (!BillFileOperator_QuavoVel.GetBidderBillDataFromBillTbqd(fileName, ref checkDataList, out BillFileTbqdDetailInfo detailInfo))
                    {
                        MessageBoxService.Error("清单文件解析错误，请确认上传的清单文件格式是否正确");
                        return;
                    }

                    if (checkDataList != null && checkDataList.Count > 0)
                    {
                        //导入前整体合价金额与总价金额差值对比
                        var totalPrice = checkDataList.Where(t => t.IsCheckBillOfBeforeImporting && t.IsMatch == "×").FirstOrDefault();
                        if (totalPrice != null)
                        {
                            MessageBoxService.Error(totalPrice.Name + "不能为空！");
                            return;
                        }
                        // With no failures, the import goes ahead silently. Otherwise the failed
                        // and passed non-pre-import entries are shown in the check dialog, and the
                        // import continues only when it returns true; false or null cancels.
                        if (checkDataList.Any(t => t.IsMatch == "×") == false)
                        {
                            ifUpload = true;
                        }
                        else
                        {
                            var vm = GetVM<BillFileCheckInfoViewModel>(false);
                            vm.BillFileCheckinfoList.ResetList(checkDataList.Where(t => !t.IsCheckBillOfBeforeImporting));
                            ifUpload = ShowDialog(vm);
                        }
                    }
                    else
                    {
                        // An empty or null check list imports without any check.
                        ifUpload = true;
                    }

                    if (ifUpload == true)
                    {
                        //保存文件
                        string parthPath = CurrentProjectInfo.AttachmentDir + "\\";
                        // The bill is copied to the fixed path, replacing any earlier import. The
                        // row's FileName becomes the configured file name, not the picked one.
                        string filePath = parthPath + fileNameRelativePath;
                        if (!Directory.Exists(parthPath))
                        {
                            Directory.CreateDirectory(parthPath);
                        }
                        FileHelper.FileCopy(fileName, filePath);
                        fileInfo.IsValueChange = true;
                        fileInfo.FilePath = "投标文件";
                        fileInfo.FileFormat = Path.GetExtension(filePath).Trim(new char[] { '.' }).ToUpper();
                        fileInfo.FileName = Path.GetFileNameWithoutExtension(filePath);
                        fileInfo.CanChangeFileType = false;
                        // Failed entries are passed as warnings into the price update. When there
                        // are any, the bill note table is rebuilt too, and the field text cache is
                        // refreshed for the update at the end.
                        var warnDataInfoList = checkDataList.Where(t => t.IsMatch == "×").ToList();
                        BillFileOperator_QuavoVel.UpdateDataFromTbqd(this.CurrentProjectInfo, detailInfo, warnDataInfoList);
                        var wtList = new List<WordDataTable>();
                        wtList.Add(WordEditVmBuss_QuavoVel.GetBidPriceTable(this.CurrentProjectInfo));
                        wtList.AddRange(WordEditVmBuss_QuavoVel.GetAttachFileTable(this.CurrentProjectInfo, ""));

                        //上传清单后更新清单说明信息
                        if (warnDataInfoList.Count > 0)
                        {
                            WordDataTable tbqd = WordeEditVmBussBase.GetNormalTable(this.CurrentProjectInfo.ProjectTableList.FirstOrDefault(t => t.Code== WordEditVmBuss_QuavoVel.NotePageBoqCode), this.CurrentProjectInfo);
                            wtList.Add(tbqd);
                            wordEditVm.WordEditBuss.PrepareWordFieldText(this.CurrentProjectInfo, null);
                        }
                        // Refresh order: push the tables, reload edit info, then write field text
                        // from the cache.
                        wordEditVm.WordEditView.UpdateTable(wtList);
                        wordEditVm.WordEditView.ReloadEditInfo(false);
                        wordEditVm.WordEditView.UpdateWordFieldText(CurrentProjectInfo, StaticObj.WordTextFieldValueCache);
                    }
                }, "清单数据导入中,请稍后...");
            }
        }

        #endregion
    }
}
