/*
 * Two view models specialise the base attachment-upload and first-page project-info screens. In
 * the upload model, Init assigns the project's attachment list to FileInfoList and fixes the
 * offered attachment type. Selecting, deleting or adding a row changes that list and the
 * attachment directory. Each change sets CurrentProjectInfo.IsChangeed and turns off
 * IsCanGenrateFile on the bid-file generator, so the file must be generated again. The
 * project-info model loads its tab data and copies a category choice into the Type of a paired
 * field and its validation entry.
 */
using System.Linq;
using System.IO;
using System;
using FileVerification.Model;
using FileVerification.Common;
using System.Collections.Generic;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;

namespace FileVerification.WPF.Bid.ViewModel.Areas.TalnoVia
{
    /// <summary>
    /// 附件上传 ViewModel
    /// </summary>
    public class AttachmentFileUploadViewModel_TalnoVia : AttachmentFileUploadViewModel
    {
        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        public AttachmentFileUploadViewModel_TalnoVia(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
        #endregion


        public void Init()
        {
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            // This single type is also the FileType that AddRow gives every new row, so the type
            // column never offers another choice.
            FileTypeList = new List<string>() { AttachmentType.投标人名称.ToString() };//医疗耗材的给出的名单，只有投标人名称
        }

        /// <summary>
        ///  点击  .. 按钮的事件
        /// </summary>
        /// <param name="idx"></param>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are found by their string Idx; an unknown idx returns before the project is
            // marked as changed.
            var file = FileInfoList.FirstOrDefault(f => f.Idx == idx);
            if (file == null)
            {
                return;
            }
            // "*.doc*" matches both .doc and .docx. A cancelled dialog gives an empty path, which
            // skips the whole block but still reaches the change flags at the end.
            var filePath = MessageBoxService.ShowOpenFileDialog(file.FileType + "文件(PDF,word,txt)|*.pdf;*.doc*;*.txt");
            if (!string.IsNullOrEmpty(filePath))
            {
                var newDir = CurrentProjectInfo.AttachmentDir;

                // The trailing separator lets the copy target at the end be built by plain
                // concatenation with the file name.
                newDir += @"\";
                if (!Directory.Exists(newDir))
                {
                    Directory.CreateDirectory(newDir);
                }
                // Every row is checked, including the one being replaced, and extensions are
                // ignored. For example, picking "a.pdf" is refused while any row already holds
                // "a", even as "a.docx", or when the same file is chosen again for this row.
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(filePath)))
                {
                    MessageBoxService.Warning("选择的文件重名了");
                    return;
                }
                var fileInfo = new FileInfo(filePath);
                if (fileInfo.Length <= 0)
                {
                    MessageBoxService.Warning("文件大小为0");
                    return;
                }


                // Only files ending in .pdf, in any letter case, get the content check; Word and
                // text files are copied as they are.
                if (Path.GetExtension(filePath).ToLower() == ".pdf" && (!FileHelper.IsPdfFile(filePath)))
                {
                    MessageBoxService.Warning("Pdf格式无法打开,请确认pdf是否损坏");
                    return;
                }

                //如果文件名字不为空，说明是修改上传；先将原来的文件删除
                if (!string.IsNullOrWhiteSpace(file.FileName))
                {
                    var destFileName = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(destFileName) == true)
                    {
                        FileHelper.DeleteFile(destFileName);
                    }
                }
                // The file keeps its original name inside the attachment directory.
                FileHelper.FileCopy(filePath, newDir + Path.GetFileName(filePath));


                file.IsValueChange = true;
                file.FilePath = "";
                // For example, "C:\x\Plan.Docx" gives the format "DOCX" and the name "Plan".
                file.FileFormat = Path.GetExtension(filePath).Trim(new char[] { '.' }).ToUpper();
                file.FileName = Path.GetFileNameWithoutExtension(filePath);
                file.CanChangeFileType = false;
                // The attachment table is rebuilt from the whole CurrentProjectInfo and pushed to
                // the Word view, so the document reflects the new file name.
                var wordVM = GetVM<WordEditViewModel>(false);

                List<WordDataTable> wordTables = new List<WordDataTable>();
                wordTables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                wordVM.WordEditView.UpdateTable(wordTables);
            }
            // These flags are set even when the dialog was cancelled.
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }

        /// <summary>
        /// 删除附件文件
        /// </summary>
        /// <param name="id"></param>
        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo("确认要删除此附件？"))
            {
                var file = FileInfoList.FirstOrDefault(x => x.Idx == id);
                if (file != null)
                {
                    // The stored file is removed from disk before its row leaves the list.
                    var destFileName = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    if (File.Exists(destFileName) == true)
                    {
                        FileHelper.DeleteFile(destFileName);
                    }
                    FileInfoList.Remove(file);
                    // Renumbering keeps each Idx equal to its 1-based position, which AddRow
                    // relies on. For example, rows 1, 2, 3 minus row 2 become 1, 2, and the next
                    // added row gets 3.
                    int start = 1;
                    foreach (var item in FileInfoList)
                    {
                        item.Idx = start.ToString();
                        start++;
                    }
                    // The Word attachment table is rebuilt so the deleted row also disappears from
                    // the document.
                    var wordVM = GetVM<WordEditViewModel>(false);

                    List<WordDataTable> wordTables = new List<WordDataTable>();
                    wordTables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo, ""));
                    wordVM.WordEditView.UpdateTable(wordTables);

                    CurrentProjectInfo.IsChangeed = true;
                    GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
                }
            }
        }


        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="file"></param>
        public override void Preview(AttachmentFileInfo file)
        {
            // Only rows whose format is PDF can be previewed; other rows get a warning.
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF")
            {
                var pdfPath = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(pdfPath))
                {
                    var enginePdfPreviewVM = GetNewVM<PDFPreviewViewModel>(false);
                    enginePdfPreviewVM.SetPdfPath("预览文件", pdfPath, true, false);
                    // The preview opens as a modal dialog.
                    WindowManager.ShowDialog(enginePdfPreviewVM);
                }
                else
                {
                    MessageBoxService.Warning("服务器不存在请上传PDF文件");
                }
            }
            else
            {
                MessageBoxService.Warning("此文件不是pdf格式");
            }
        }

        /// <summary>
        /// 添加一行
        /// </summary>
        public override void AddRow()
        {
            var file = new AttachmentFileInfo();
            // The new Idx continues the 1-based sequence that OnDeleteRow maintains.
            file.Idx = (FileInfoList.Count() + 1).ToString();
            file.CanChangeFileType = true;
            // The new row starts empty. Its FileName stays unset until a file is chosen, so the
            // first upload does not try to delete an old file.
            file.IsValueChange = true;
            file.Operate = "+";
            file.FileType = AttachmentType.投标人名称;
            FileInfoList.Add(file);
            CurrentProjectInfo.IsChangeed = true;
            GetVM<GenerateBidderFileViewModel>(false).IsCanGenrateFile = false;
        }
    }

    /// <summary>
    /// 第一页填写  ViewModel
    /// </summary>
    public class ProjectInfoTextViewModel_TalnoVia : ProjectInfoTextViewModel
    {
        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="messageBoxService"></param>
        public ProjectInfoTextViewModel_TalnoVia(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }
        #endregion
        /// <summary>
        /// With no tab parameter the data always loads. Otherwise the tab takes its name and id,
        /// with TabId reused as Pid, and loads data only when IsShowPage is true.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);//投标文件加载数据
            }
            else
            {
                DisplayName = param.TabName;
                TabId = param.TabId;
                Pid = param.TabId;
                if (param.IsShowPage)
                {
                    LoadData(projectEditInfo, isShowSelect);//投标文件加载数据
                }
            }

        }


        /// <summary>
        /// 资产经济类别修改级联修改医疗类别的值
        /// </summary>
        /// <param name="id"></param>
        public void ZcjzsLevelChanged(string id, bool liveUpdate = false)
        {
            // liveUpdate chooses the source: the lists of CurrentProjectInfo, or those of
            // ProjectEditInfo followed by a rebuild of the tabs.
            if (liveUpdate)
            {
                var djCode = "PROBALRKPROJECTCODE";
                var zyCode = "ZYXMBM";
                var djInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == djCode);
                var zyInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == zyCode);
                // The validation entry is matched by the Id of the ZYXMBM field, so the field and
                // its validation rule always receive the same Type.
                var zcjzsInfo = CurrentProjectInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
                // The Type is stored as the enum member's name text. A category value other than
                // these two leaves both Types unchanged.
                if (djInfo.Value == "医用耗材A")
                {
                    zyInfo.Type = "" + ProjectNumberInfo.SpecialCharType.余额权限 + "";
                    zcjzsInfo.Type = "" + ProjectNumberInfo.SpecialCharType.余额权限 + "";
                }
                if (djInfo.Value == "医用耗材B")
                {
                    zyInfo.Type = "" + ProjectNumberInfo.SpecialCharType.金额权限 + "";
                    zcjzsInfo.Type = "" + ProjectNumberInfo.SpecialCharType.金额权限 + "";
                }
            }
            else
            {
                var djCode = "PROBALRKPROJECTCODE";
                var zyCode = "ZYXMBM";
                var djInfo = ProjectEditInfo.ProjectNumberList.FirstOrDefault(x => x.WordFieldName == djCode);
                var zyInfo = ProjectEditInfo.ProjectNumberList.FirstOrDefault(x => x.WordFieldName == zyCode);
                var zcjzsInfo = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Id == zyInfo.Id);
                if (djInfo.Value == "医用耗材A")
                {
                    zyInfo.Type = "" + ProjectNumberInfo.SpecialCharType.余额权限 + "";
                    zcjzsInfo.Type = "" + ProjectNumberInfo.SpecialCharType.余额权限 + "";
                }
                if (djInfo.Value == "医用耗材B")
                {
                    zyInfo.Type = "" + ProjectNumberInfo.SpecialCharType.金额权限 + "";
                    zcjzsInfo.Type = "" + ProjectNumberInfo.SpecialCharType.金额权限 + "";
                }
                // Only this branch rebuilds the tab items, so the edited types show up in newly
                // created tabs.
                GetVM<ProjectInfoViewModel>(false).CreateTabItem(true);
            }

        }

    }
}
