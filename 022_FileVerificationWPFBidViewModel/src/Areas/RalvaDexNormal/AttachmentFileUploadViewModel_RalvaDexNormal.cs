/*
 * Manages the project's attachment rows for a bid file. It adds rows, fills a row by copying a
 * chosen file into the attachment directory's src folder, previews files, deletes rows and checks
 * the bill data file. Init must run first because it sets FileInfoList from the project's
 * AttachmentFileInfoList. The other members then read and change that list. Uploads and deletions
 * rebuild the attachment table in the Word editor view model. Uploads, deletions and added rows
 * also mark the project changed and turn off generation in GenerateBidderFileViewModel. Bill data
 * files go through uploadGclqd and can then be checked by CheckGclqd.
 */
using Ciac.EbidFile;
using EnumClass = Ciac.EbidFile.EnumClass;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.RalvaDexNormal
{
    public class AttachmentFileUploadViewModel_RalvaDexNormal : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// Holds the stored name of the last uploaded bill file. uploadGclqd sets it to "data.xml"
        /// for an XML upload and back to "gclqd.gtf" for every other extension.
        /// </summary>
        string fileName = "gclqd.gtf";

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AttachmentFileUploadViewModel_RalvaDexNormal(Caliburn.Micro.IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]


        public void Init()
        {
            // The type picker offers only these two attachment types, so rows added here are
            // either other attachments or the single bill data file.
            this.FileInfoList = this.CurrentProjectInfo.AttachmentFileInfoList;
            this.FileTypeList = new List<string>()
            {
                AttachmentType.其他附件.ToString(),
                AttachmentType.BillDataFile.ToString(),
            };
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ExecuteOpenFileDialog(string idx)
        {
            // An idx that matches no row returns before the project is flagged as changed.
            var item = this.FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (item == null)
            {
                return;
            }
            if (item.FileType == AttachmentType.BillDataFile)
            {
                // The count includes this row itself, so a result above one means another row
                // already holds the bill data type. For example, if rows 1 and 3 are both
                // BillDataFile, uploading to either one warns and stops.
                if (FileInfoList.Count(f => f.FileType == AttachmentType.BillDataFile) > 1)
                {
                    this.MessageBoxService.Warning("\"工程量清单\"文件上传只能一份");
                    return;
                }
                this.uploadGclqd(item);
            }
            else
            {
                // The filter label comes from the type name, but the pattern accepts any
                // extension.
                string filePath = this.MessageBoxService.ShowOpenFileDialog(item.FileType.ToString() + "文件|*.*");
                if (!string.IsNullOrEmpty(filePath))
                {
                    //原始目录
                    string targetPath = this.CurrentProjectInfo.AttachmentDir;
                    // AttachmentDir is joined without a separator, so it must already end with a
                    // backslash for the copy to land in its src folder.
                    targetPath = targetPath + @"src\";//原始目录(标书,招标等文件)
                    if (!Directory.Exists(targetPath))
                    {
                        Directory.CreateDirectory(targetPath);
                    }
                    // The duplicate test compares names without extensions, so "a.pdf" and
                    // "a.docx" count as the same file. The upload is refused before anything is
                    // copied or deleted.
                    if (this.FileInfoList.Any(f => f.FileName == System.IO.Path.GetFileNameWithoutExtension(filePath)))
                    {
                        this.MessageBoxService.Warning("该文件已存在，请重新选择文件");
                        return;
                    }
                    var noFileInfo = new FileInfo(filePath);
                    // A zero-length file is rejected before any copy.
                    if (noFileInfo.Length <= 0)
                    {
                        this.MessageBoxService.Warning("该文件为空，不允许上传");
                        return;
                    }
                    // Only the extension decides whether the PDF check runs, compared in lower
                    // case, so ".PDF" is checked too.
                    if (System.IO.Path.GetExtension(filePath).ToLower() == ".pdf" && !FileHelper.IsPdfFile(filePath))//判断是否是正常的pdf文件
                    {
                        this.MessageBoxService.Warning("选择文件为加密\\损坏的PDF文件，请重新选择！");
                        return;
                    }
                    // When the row already holds a file, the old copy is deleted first, so
                    // replacing a file does not leave it behind in the attachment directory.
                    if (!String.IsNullOrWhiteSpace(item.FileName))
                    {
                        string ms_fileName = this.CurrentProjectInfo.AttachmentDir + item.RelativePath;
                        if (File.Exists(ms_fileName))
                        {
                            FileHelper.DeleteFile(ms_fileName);
                        }
                    }
                    // The copy keeps the source file's own name and extension inside src.
                    FileHelper.FileCopy(filePath, targetPath + System.IO.Path.GetFileName(filePath));
                    item.IsValueChange = true;
                    item.FilePath = @"转换目录\";
                    // For "report.pdf" this gives FileFormat "PDF" and FileName "report". Preview
                    // later uses FileFormat to decide how to show the file.
                    item.FileFormat = System.IO.Path.GetExtension(filePath).Trim(new char[] { '.' }).ToUpper();
                    item.FileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
                    item.CanChangeFileType = false;
                    // The attachment table is rebuilt from the whole project and pushed to the
                    // Word view, so the document matches the list after this upload.
                    var wordEditVm = this.GetVM<WordEditViewModel>();
                    List<WordDataTable> tables = new List<WordDataTable>();
                    tables.Add(WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo));
                    wordEditVm.WordEditView.UpdateTable(tables);//同步数据到word文档中
                }
            }
            // This runs even when the file dialog was cancelled or a check above did not return
            // early, so opening the dialog alone marks the project changed and blocks generation.
            this.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void OnDeleteRow(string id)
        {
            if (this.MessageBoxService.YesNo("确认删除该条附件信息？"))
            {
                // Nothing happens unless the user confirms and the id matches a row.
                var item = this.FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (item != null)
                {
                    // The stored file is deleted before the row is removed.
                    string ms_fileName = this.CurrentProjectInfo.AttachmentDir + item.RelativePath;
                    if (File.Exists(ms_fileName))
                    {
                        FileHelper.DeleteFile(ms_fileName);
                    }
                    this.FileInfoList.Remove(item);
                    // The remaining rows are renumbered from 1. For example, deleting row 2 of
                    // three leaves rows 1 and 2, which keeps AddRow's Count+1 numbering free of
                    // clashes.
                    int Idx = 1;
                    foreach (var modInfo in this.FileInfoList)
                    {
                        modInfo.Idx = Idx.ToString();
                        Idx++;
                    }
                    var wordEditVm = this.GetVM<WordEditViewModel>();
                    List<WordDataTable> tables = new List<WordDataTable>();
                    tables.Add(WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo));
                    wordEditVm.WordEditView.UpdateTable(tables);
                    this.CurrentProjectInfo.IsChangeed = true;
                    this.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Preview(AttachmentFileInfo file)
        {
            // The path is null when there is no file. The check below tests file first, so
            // File.Exists is never reached with a null row.
            string fullPath = file == null ? null : this.CurrentProjectInfo.AttachmentDir + file.RelativePath;
            if (file != null && file.FileName != null && File.Exists(fullPath))
            {
                // A PDF opens in the PDF preview whatever its type. Other formats open only when
                // the row is the bill data file, and any other case does nothing.
                if (file.FileFormat.ToUpper() == "PDF")
                {
                    var vm = base.GetNewVM<PDFPreviewViewModel>();
                    vm.SetPdfPath("预览文件", fullPath, true);
                    this.WindowManager.ShowDialog(vm);
                }
                else if (file.FileType == AttachmentType.BillDataFile)//清单文件
                {
                    // Previewing the bill data file requires the permission check on the main view
                    // model. A failed check ends silently here, and CheckPermission may report the
                    // failure itself.
                    if (!this.GetVM<MainViewModel>().CheckPermission())
                    {
                        return;
                    }

                    this.GetVM<BillDataFilePreviewViewModel>().Init(fullPath);
                    // The bill preview opens as a 1200 by 700 dialog.
                    this.WindowManager.ShowDialog(this.GetVM<BillDataFilePreviewViewModel>(), null, new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "Height", 700},
                        { "Width", 1200},
                    });
                }
            }
            else
            {
                // This warning covers a null row, a row with no file name, and a file missing on
                // disk.
                this.MessageBoxService.Warning("附件不存在，如果存在，请刷新一下【生成标书压缩包】界面,重新加载下");
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void AddRow()
        {
            var item = new AttachmentFileInfo();
            // The new index is the current row count plus one. This relies on OnDeleteRow keeping
            // indices contiguous.
            item.Idx = (this.FileInfoList.Count() + 1).ToString();
            item.CanChangeFileType = true;
            item.IsValueChange = true;
            item.Operate = "删除";
            item.FileType = AttachmentType.其他附件;
            this.FileInfoList.Add(item);
            this.CurrentProjectInfo.IsChangeed = true;
            this.GetVM<GenerateBidderFileViewModel>().IsCanGenrateFile = false;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CheckGclqd(AttachmentFileInfo item)
        {
            // The permission check comes before any other check, so a user without permission gets
            // no type or file warnings.
            var mainVm = base.GetVM<MainViewModel>();
            if (!mainVm.CheckPermission())
            {
                return;
            }
            if (item == null || item.FileType != AttachmentType.BillDataFile)
            {
                this.MessageBoxService.Warning("无法校验非rar、zip、wjf压缩包");
                return;
            }
            // The bill file is located the same way Preview finds it, from AttachmentDir plus the
            // row's RelativePath.
            var gclqd = this.CurrentProjectInfo.AttachmentDir + item.RelativePath;
            if (!File.Exists(gclqd))
            {
                this.MessageBoxService.Warning("附件清单不存在，请先导入清单文件！");
                return;
            }
            base.ShowSubBaseForm(delegate ()
            {
                FileInfo fileInfo = new FileInfo(gclqd);
                // The version values are read from data.xml in the project's bid\src folder, not
                // from the uploaded bill file.
                var doc = System.Xml.Linq.XElement.Load(Path.Combine(base.CurrentProjectInfo.BaseDir, @"bid\src\data.xml"));
                PackageInfo aPackage = new PackageInfo
                {
                    PackageType = WjType.gclqd,
                    zyType = EnumClass.ZyType.TradeCenter,
                    Xmlb = EnumClass.XmType.ShiZheng,
                    verInfo = new Ciac.EbidFile.Config.VerInfo()
                };
                aPackage.verInfo.xsdVersion = XmlHelper.GetXmlAttributeValue(doc, "xsdVersion");
                aPackage.verInfo.qdVersion = XmlHelper.GetXmlAttributeValue(doc, "qdVersion");
                aPackage.verInfo.fileVersion = XmlHelper.GetXmlAttributeValue(doc, "fileVersion");
                // Dashes and colons are removed from versionDate, leaving only its remaining
                // characters.
                aPackage.verInfo.dataVersion = XmlHelper.GetXmlAttributeValue(doc, "versionDate").Replace("-", "").Replace(":", "");

                // The qdVersion read from data.xml is used as a key, and the lookup result
                // replaces it.
                aPackage.verInfo.qdVersion = new Ciac.EbidFile.Config.VerConfigSg().GetAllQdXSDVersion()[aPackage.verInfo.qdVersion];
                using (FileStream qinDan = fileInfo.Open(FileMode.Open))
                {
                    // 第二步操作：合规性校验
                    QDCheckForGLYH hgxCheck = new QDCheckForGLYH();
                    // The stream is rewound before the compliance check so it reads from the first
                    // byte.
                    qinDan.Seek(0, SeekOrigin.Begin);
                    qinDan.Position = 0;
                    string hgxMsg = "";
                    // On failure the check returns false and puts its details in hgxMsg, which
                    // becomes part of the error shown.
                    var result = hgxCheck.ECSValueValidation(qinDan, aPackage, true, ref hgxMsg);
                    if (!result)
                    {
                        MessageBoxService.Error("工程量清单合规性校验失败！" + Environment.NewLine + "错误信息如下：" + hgxMsg
                            + "请联系xx科技,电话：xx");
                        return;
                    }
                    // 第三步操作：业务校验
                    string bidFile = Directory.GetFiles(Path.Combine(base.CurrentProjectInfo.BaseDir, "bid"), "*.gtf").FirstOrDefault();
                    string tempDir = Path.GetTempPath();
                    bool isSuccess = false;
                    // The business check reads the same stream as the compliance check, and its
                    // messages go into the same hgxMsg.
                    XmlValidtion.BussinessValidationForGclqd(qinDan, aPackage, bidFile, tempDir, ref isSuccess, ref hgxMsg);
                    if (!isSuccess)
                    {
                        MessageBoxService.Error("工程量清单合规性校验失败！" + Environment.NewLine + "错误信息如下：" + hgxMsg
                            + "请联系xx科技,电话：xx");
                        return;
                    }
                    qinDan.Close();
                }
                // This message is reached only when both checks pass. Either failure returns from
                // the delegate before it.
                MessageBoxService.Info("工程量清单校验失败经校验通过，可点击\"生成标书\"");
            }, "工程量清单校验");
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void uploadGclqd(AttachmentFileInfo item)
        {
            var wordEditVm = this.GetVM<WordEditViewModel>();
            // XML is added to the allowed extensions only when SortIdxCompare on the current
            // update version with "5_12" returns true.
            string filter = this.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion.SortIdxCompare("5_12", false) == true ? "清单文件|*.gtf;*.zip;*.rar;*.wjf;*.xml" : "清单文件|*.gtf;*.zip;*.rar;*.wjf";
            var filePath = this.MessageBoxService.ShowOpenFileDialog(filter);
            if (!string.IsNullOrEmpty(filePath))
            {
                var fileInfo = new FileInfo(filePath);
                if (fileInfo.Length <= 0)
                {
                    this.MessageBoxService.Warning("该文件为空，不允许上传");
                    return;
                }

                // An XML bill file must pass the XSD shipped under the application's tools folder.
                // Any validation message stops the upload.
                if (filePath.ToLower().EndsWith(".xml"))
                {
                    var xsdPath = AppDomain.CurrentDomain.BaseDirectory + "tools\\XSD标准文件\\清单文件\\现行全国统一市政公路工程施工量清单格式.xsd";
                    //1.xsd校验通过:获取工程量清单
                    var msgList = XsdValidate.Validate(filePath, xsdPath);
                    if (msgList.Count > 0)
                    {
                        this.MessageBoxService.Warning("工程量清单校验失败");
                        return;
                    }
                }

                //原始目录
                string targetPath = this.CurrentProjectInfo.AttachmentDir;
                targetPath = targetPath + @"src\";//原始目录(标书,招标等文件)
                // The bill file is stored under a fixed name. For example, uploading "bill.zip"
                // stores src\gclqd.gtf, so the row shows FileName "gclqd" and FileFormat "GTF".
                if (filePath.ToLower().EndsWith(".xml"))
                {
                    fileName = "data.xml";
                }
                else
                {
                    fileName = "gclqd.gtf";
                }
                var downLoadFilePath = targetPath + fileName;
                if (!Directory.Exists(targetPath))
                {
                    Directory.CreateDirectory(targetPath);
                }
                // Because the name is fixed, each new upload of the same type overwrites the
                // previous bill copy.
                FileHelper.FileCopy(filePath, downLoadFilePath);
                item.IsValueChange = true;
                item.FilePath = @"转换目录\";
                item.FileFormat = System.IO.Path.GetExtension(downLoadFilePath).Trim(new char[] { '.' }).ToUpper();
                item.FileName = System.IO.Path.GetFileNameWithoutExtension(downLoadFilePath);
                item.CanChangeFileType = false;
                List<WordDataTable> tables = new List<WordDataTable>();
                tables.Add(WordeEditVmBussBase.GetAttachFileTable(this.CurrentProjectInfo));
                wordEditVm.WordEditView.UpdateTable(tables);
                // Besides the attachment table, the Word text fields are refreshed from the
                // project and the shared field-value cache.
                wordEditVm.WordEditView.UpdateWordFieldText(this.CurrentProjectInfo, FileVerification.WPF.ViewModelBase.Common.StaticObj.WordTextFieldValueCache);
            }
        }
    }
}
