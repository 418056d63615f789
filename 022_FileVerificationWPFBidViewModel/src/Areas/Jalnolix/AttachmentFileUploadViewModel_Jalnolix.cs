/*
 * Manages the attachment rows of a bid project, each tagged as either a bid quotation document or
 * a bill of quantities. Rows are added, given a file, previewed, deleted or checked, and each
 * chosen file is copied into the 附件 folder under the project's AttachmentDir. After a change, the
 * attachment table in the Word editor is rebuilt, the project is flagged as changed, and bid-file
 * generation is switched off until it is run again. Importing a bill also reads its quoted price
 * and writes that value into the BidderTenderQuotation field of the tender letter.
 */
using Ciac.EbidFile;
using Ciac.EbidFile.Config;
using Ciac.EbidFile.EnumClass;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix.VmBuss;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System;
using Caliburn.Micro;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Jalnolix
{
    /// <summary>
    /// Attachment list view model whose rows offer only the two types set in Init.
    /// </summary>
    public class AttachmentFileUploadViewModel_Jalnolix : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Every imported bill is stored under this fixed name, whatever its source name. The row
        /// therefore ends up with FileName 工程量清单 and FileFormat XLS, taken from this name and not
        /// from the source .xml.
        /// </summary>
        private readonly string gclqdCopyName = "工程量清单.xls";


        public AttachmentFileUploadViewModel_Jalnolix(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // The other methods here read FileInfoList, which this fills from the current project,
            // so it must run before rows are shown or edited.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            FileTypeList =
                new List<string>() { AttachmentType.投标报价.ToString(), AttachmentType.工程量清单.ToString() };
        }

        /// <summary>
        /// 弹出文件打开框事件
        /// </summary>
        /// <param name="idx"></param>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are matched by their Idx string. Unknown ids are ignored.
            var file = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (file == null) return;
            if (file.FileType == AttachmentType.工程量清单)
            {
                // The row being filled is itself a bill row, so the count goes above one only when
                // another bill row exists.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.工程量清单) > 1
                )
                {
                    MessageBoxService.Warning("已存在工程量清单文件，不支持添加");
                    return;
                }
                Handle_Gclqdxml(file);
            }
            else
            {
                // For a quotation row this builds the filter "投标报价文件(*.doc;*.pdf)|*.doc;*.pdf".
                string filter = file.FileType.ToString() + "文件(*.doc;*.pdf)|*.doc;*.pdf";

                var filePath = MessageBoxService.ShowOpenFileDialog(filter);
                if (!string.IsNullOrEmpty(filePath))
                {
                    // The target folder is built by plain concatenation, so AttachmentDir has to
                    // end in a path separator.
                    string destDir = CurrentProjectInfo.AttachmentDir;
                    destDir += "附件\\";
                    if (!Directory.Exists(destDir))
                    {
                        Directory.CreateDirectory(destDir);
                    }

                    //是否文件已经存在
                    if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                    {
                        MessageBoxService.Warning("当前选择的文件名，已经存在");
                        return;
                    }

                    //如果选择的文件大小为零
                    FileInfo fInfo = new FileInfo(filePath);
                    if (fInfo.Length <= 0)
                    {
                        MessageBoxService.Warning("当前选择的文件大小为零");
                        return;
                    }

                    // This check runs before the old copy is deleted, so a rejected PDF keeps the
                    // existing attachment.
                    if (Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))
                    {
                        MessageBoxService.Warning("选择的PDF 文件格式可能存在问题，请检查");
                        return;
                    }

                    //如果已经存在
                    if (!string.IsNullOrWhiteSpace(file.FileName))
                    {
                        // When a file is replaced, the earlier copy is removed first, so the 附件
                        // folder keeps only one file per row.
                        var destFilePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                        if (File.Exists(destFilePath))
                        {
                            File.Delete(destFilePath);
                        }
                    }

                    FileHelper.FileCopy(filePath, destDir + Path.GetFileName(filePath));
                    file.IsValueChange = true;
                    // FilePath names the same 附件 folder the file was just copied into.
                    file.FilePath = @"附件";
                    file.FileFormat = Path.GetExtension(filePath).Trim(new char[] { '.' }).ToUpper();
                    file.FileName = Path.GetFileNameWithoutExtension(filePath);
                    // Once a file is attached, its type can no longer be switched. AddRow allows
                    // switching only while the row is empty.
                    file.CanChangeFileType = false;

                    //刷新投标文件编辑
                    var editVm = GetVM<WordEditViewModel>(false);
                    //更新附件列表表格数据
                    var tbs = new List<WordDataTable>();
                    tbs.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    editVm.WordEditView.UpdateTable(tbs);
                }
            }
            // This is reached after a cancelled dialog and after the bill branch as well. Only the
            // early returns above skip the change flag.
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }


        /// <summary>
        /// 删除行
        /// </summary>
        /// <param name="id"></param>
        public override void OnDeleteRow(string id)
        {
            //删除XML  修改投标函中 字段内容
            if (MessageBoxService.YesNo("是否删除当前行"))
            {
                // A missing id closes the dialog and leaves everything unchanged.
                var file = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (file != null)
                {
                    var destFilePath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(destFilePath))
                    {
                        File.Delete(destFilePath);
                    }


                    FileInfoList.Remove(file);

                    // Rows are renumbered from 1 so that AddRow's Count+1 gives a fresh Idx. For
                    // example, deleting row "2" of three leaves rows "1" and "2".
                    int idx = 1;
                    foreach (var f in FileInfoList)
                    {
                        f.Idx = idx.ToString();
                        idx++;
                    }

                    //刷新投标文件编辑
                    var editVm = GetVM<WordEditViewModel>(false);
                    //更新附件列表表格数据
                    var tbs = new List<WordDataTable>();
                    tbs.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    editVm.WordEditView.UpdateTable(tbs);

                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;

                }
            }
        }

        /// <summary>
        /// 预览文件
        /// </summary>
        /// <param name="file"></param>
        public override void Preview(AttachmentFileInfo file)
        {
            // With a null file this gives AttachmentDir alone. The check below then shows the
            // warning.
            var filePath = CurrentProjectInfo.AttachmentDir + file?.RelativePath;
            if (file != null && file.FileName != null && File.Exists(filePath))
            {
                // Only PDFs and bill rows have a viewer here. A DOC quotation matches neither
                // branch, so nothing opens and no warning is shown.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var pdfViewModel = GetNewVM<PDFPreviewViewModel>();
                    pdfViewModel.SetPdfPath("预览", filePath);
                    WindowManager.ShowDialog(pdfViewModel);
                }
                else if (file.FileType == AttachmentType.工程量清单)
                {
                    if (!GetVM<MainViewModel>().CheckPermission()) return;

                    var xmlFileVm = GetVM<BillDataFilePreviewViewModel>();
                    xmlFileVm.Init(filePath);
                    // The bill preview opens as a dialog with a fixed size of 1200 by 700.
                    WindowManager.ShowDialog(xmlFileVm, null, new Dictionary<string, object>() { { "Height", 700 }, { "Width", 1200 } });
                }
            }
            else
            {
                MessageBoxService.Warning("当前选择的文件名不存在");
            }
        }

        /// <summary>
        /// 添加行
        /// </summary>
        public override void AddRow()
        {
            // With two existing rows, the new row gets Idx "3". It starts as a quotation row with
            // no file.
            var fileinfoTmp = new AttachmentFileInfo
            {
                Idx = (FileInfoList.Count() + 1).ToString(),
                CanChangeFileType = true,
                IsValueChange = true,
                Operate = "选择文件",
                FileType = AttachmentType.投标报价
            };
            FileInfoList.Add(fileinfoTmp);

            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }

        /// <summary>
        /// 校验工程量清单
        /// </summary>
        public void CheckGclqd(AttachmentFileInfo item)
        {
            // As with the bill preview, a failed permission check returns without any message from
            // this method.
            if (!GetVM<MainViewModel>().CheckPermission())
                return;

            if (item == null || item.FileType != AttachmentType.工程量清单)
            {
                MessageBoxService.Warning("当前请指定要校验的工程量清单行");
                return;
            }
            // The bill must already have been imported through Handle_Gclqdxml, which places it at
            // this relative path.
            string tbGclqdFile = this.CurrentProjectInfo.AttachmentDir + item.RelativePath;
            if (!File.Exists(tbGclqdFile))
            {
                MessageBoxService.Warning("工程量清单文件不存在，请先指定工程量清单文件");
                return;
            }

            // The whole check is passed as a delegate together with the title 校验工程量清单.
            this.ShowSubBaseForm(() =>
            {
                #region 校验
                FileInfo fileInfo = new FileInfo(tbGclqdFile);
                // info.xml in the project base folder supplies the version attributes used below.
                XElement xElement = XElement.Load(Path.Combine(this.CurrentProjectInfo.BaseDir, "info.xml"));

                PackageInfo packageInfo = new PackageInfo()
                {
                    PackageType = WjType.投标文件,
                    zyType = ZyType.水电,
                    Xmlb = XmType.工程量清单
                };

                packageInfo.verInfo = new VerInfo();
                packageInfo.verInfo.xsdVersion = XmlHelper.GetXmlAttributeValue(xElement, "ZBFXSVersion");
                packageInfo.verInfo.qdVersion = XmlHelper.GetXmlAttributeValue(xElement, "QDVersion");
                packageInfo.verInfo.fileVersion = XmlHelper.GetXmlAttributeValue(xElement, "FileVersion");
                // Known label text is removed from DataVersion, so only the version part of that
                // attribute is kept.
                packageInfo.verInfo.dataVersion = XmlHelper.GetXmlAttributeValue(xElement, "DataVersion").Replace("招投标函部分修订版本", "").Replace("投标分项报价表修订版本", "");
                // The raw QDVersion is swapped for its mapped XSD version. A value missing from
                // the dictionary throws KeyNotFoundException.
                packageInfo.verInfo.qdVersion = new VerConfigSg().GetAllQdXSDVersion()[packageInfo.verInfo.qdVersion];

                bool docheckValid = false;
                string qdCheckErrStr;
                using (FileStream stream = fileInfo.Open(FileMode.Open))
                {
                    QDCheckForGLYH qdCheckSGD = new QDCheckForGLYH();
                    stream.Seek(0L, SeekOrigin.Begin);
                    stream.Position = 0L;
                    qdCheckErrStr = "";
                    // Value validation runs first. Business validation is reached only if it
                    // passes, and both use the same open stream.
                    if (!qdCheckSGD.ECSValueValidation(stream, packageInfo, true, ref qdCheckErrStr))
                    {
                        MessageBoxService.Error("工程量清单文件校验失败\r\n失败原因\r\n" + qdCheckErrStr);
                        stream.Close();
                        return;
                    }

                    //业务校验
                    string zbFileName = Directory.GetFiles(Path.Combine(this.CurrentProjectInfo.BaseDir, "招标文件"), "招标文本格式.xls").FirstOrDefault();

                    string tempPath = Path.GetTempPath();
                    // The business check reports its outcome through docheckValid and adds any
                    // failure text to qdCheckErrStr.
                    XmlValidtion.BussinessValidationForGclqd(stream, packageInfo, zbFileName, tempPath, ref docheckValid, ref qdCheckErrStr);
                    if (!docheckValid)
                    {
                        MessageBoxService.Error("工程量清单文件校验失败\r\n失败原因\r\n" + qdCheckErrStr);
                        stream.Close();
                        return;
                    }

                    stream.Close();
                }

                MessageBoxService.Info("工程量清单文件校验成功");
                #endregion
            }, "校验工程量清单");


        }

        /// <summary>
        /// 处理工程量清单
        /// </summary>
        void Handle_Gclqdxml(AttachmentFileInfo file)
        {
            string filter = "工程量清单(*.xml)|*.xml";
            var filePath = MessageBoxService.ShowOpenFileDialog(filter);
            string tipInfo = "选择的工程量清单文件";
            if (!string.IsNullOrEmpty(filePath))
            {
                // Before anything is copied, the chosen XML is checked against the wldzbData.xsd
                // schema under the application folder.
                string schemaPath = AppDomain.CurrentDomain.BaseDirectory + "\\PublicXsd\\Templete\\ExcelFiles\\wldzbData.xsd";
                var dicError = XsdValidate.Validate(filePath, schemaPath);
                if (dicError.Count > 0)
                {
                    // Every message from every entry of the error dictionary goes on its own line
                    // of one warning.
                    MessageBoxService.Warning(tipInfo + "不符合工程量清单数据文件规范文件(xsd)\r\n" + string.Join("\r\n", dicError.SelectMany(y => y.Value)));
                    return;
                }


                #region 根据工程量清单，读取投标报价
                decimal quotedPrice;
                // The price has to be read before the copy. If it fails, the row and the tender
                // letter stay as they were.
                if (!BillFileOperator_Jalnolix.GetBidderBillDataFromBillTbqd(filePath, out quotedPrice))
                {
                    MessageBoxService.Error("读取工程量清单报价失败，请检查工程量清单文件");
                    return;
                }
                #endregion

                var destDir = this.CurrentProjectInfo.AttachmentDir + @"附件\";
                var destFilePath = destDir + gclqdCopyName;
                if (!Directory.Exists(destDir))
                {
                    Directory.CreateDirectory(destDir);
                }

                // The copy always goes to the same target name, so a new import replaces the
                // earlier bill on disk.
                FileHelper.FileCopy(filePath, destFilePath);
                file.IsValueChange = true;
                file.FilePath = @"附件";
                file.FileFormat = Path.GetExtension(destFilePath).Trim(new char[] { '.' }).ToUpper();
                file.FileName = Path.GetFileNameWithoutExtension(destFilePath);
                file.CanChangeFileType = false;


                //同步修改 投标函中工程量清单报价 项
                var editVm = GetVM<WordEditViewModel>(false);

                // Without this field in the project info, the attachment table is still refreshed
                // but no price is written.
                var bidderQuotation = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "BidderTenderQuotation");
                if (bidderQuotation != null)
                {
                    bidderQuotation.Value = quotedPrice.ToString();
                    // Runs the conversion for the field whose value was just set, with that
                    // field's Id.
                    editVm.PrjInfoTextVm.JlCostQuotedPriceConvert(bidderQuotation.Id);

                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    // A one-entry dictionary pushes only the quoted price into the Word text
                    // fields.
                    Helper.AddOrUpdate(dict, bidderQuotation.WordFieldName, bidderQuotation.Value);
                    editVm.WordEditView.UpdateWordFieldText(CurrentProjectInfo, dict);

                    editVm.WordEditView.ReloadEditInfo();
                }
                //刷新投标文件编辑
                //更新附件列表表格数据
                var tbs = new List<WordDataTable>();
                tbs.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                editVm.WordEditView.UpdateTable(tbs);
                // After the table refresh, the cached field values are pushed to the Word fields
                // again.
                editVm.WordEditView.UpdateWordFieldText(CurrentProjectInfo, FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache);
            }
        }
    }
}
