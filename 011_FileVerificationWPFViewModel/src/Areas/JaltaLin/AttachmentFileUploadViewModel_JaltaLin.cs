/*
 * Manages a project's attachment rows, which hold Q&A and correction files and supplementary
 * tender documents, for the JaltaLin area. Init binds the grid to the project's attachment list
 * and limits the type choices to those two kinds. An upload goes from ExecuteOpenFileDialog to
 * FileImportHandle, which checks the chosen file, copies it into a folder chosen by its type,
 * updates the row and then rebuilds the attachment table in the shared WordEditViewModel. Deleting
 * and adding rows edit the same list and set CurrentProjectInfo's change flags. They also set
 * IsCanGenrateFile to false so that the tender file must be generated again.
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

namespace FileVerification.WPF.ViewModel.Areas.JaltaLin
{
    /// <summary>
    /// 附件文件上传ViewModel_JALTALIN
    /// </summary>
    public class AttachmentFileUploadViewModel_JaltaLin : AttachmentFileUploadViewModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager">调用Window的管理接口</param>
        /// <param name="messageBoxService">调用MessageBox接口</param>
        public AttachmentFileUploadViewModel_JaltaLin(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        #region 接口实现

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Init()
        {
            // FileInfoList is the project's own list rather than a copy, so row edits made here
            // change CurrentProjectInfo directly.
            FileInfoList = CurrentProjectInfo.AttachmentFileInfoList;
            //文件类型列表:答疑及更正文件、补招标书
            FileTypeList = new List<string>() { AttachmentType.答疑及更正文件.ToString(), AttachmentType.补招标书.ToString() };
        }

        /// <summary>
        /// 打开"附件上传"窗口
        /// </summary>
        /// <param name="idx">修改的文件序号</param>
        public override void ExecuteOpenFileDialog(string idx)
        {
            // Rows are matched by their Idx string; this works because deletion and AddRow keep
            // Idx numbered 1..n.
            AttachmentFileInfo file = FileInfoList.Where(f => f.Idx == idx).FirstOrDefault();
            if (file != null)
            {
                // The filter label gives the row's type name with a pdf hint.
                string fileType = file.FileType.ToString() + "(pdf格式)";

                //打开文件
                string fileName = MessageBoxService.ShowOpenFileDialog(fileType);
                // An empty path from the dialog ends the method without changing the row or the
                // project flags.
                if (fileName.Length == 0)
                {
                    return;
                }

                //处理上传文件,成功则删除原先文件
                FileImportHandle(file, null, idx, fileName, true);

                // These flags are set whatever FileImportHandle decided, since it returns no
                // result to check.
                CurrentProjectInfo.IsNeedUpdateWord = true;

                CurrentProjectInfo.IsChangeed = true;
            }
        }

        /// <summary>
        /// 处理上传文件
        /// </summary>
        /// <param name="fileInfo">文件对象</param>
        /// <param name="deleteFile">需要删除的文件对象</param>
        /// <param name="idx">修改的文件序号</param>
        /// <param name="fileName">新上传文件的路径</param>
        /// <param name="isDelete">是否删除原先文件对象(true:删除,false:不删除)</param>
        public void FileImportHandle(AttachmentFileInfo fileInfo, AttachmentFileInfo deleteFile, string idx, string fileName, bool isDelete)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                //根据文件类型存放到不同路径
                fileInfo.FilePath = fileInfo.FileType == AttachmentType.补招标书 ? "BuZhaoBiaoShu" : "ZhaoBiaoWenJian";
                // Files of type 补招标书 go into the BuZhaoBiaoShu folder and all other types go into
                // ZhaoBiaoWenJian. Each folder is appended to AttachmentDir with a trailing
                // backslash.
                string newFilePath = CurrentProjectInfo.AttachmentDir + fileInfo.FilePath + @"\";
                //检查附件文件夹是否存在，不存在则创建
                if (!Directory.Exists(newFilePath))
                {
                    // The folder is created before the validation checks, so a rejected file can
                    // still leave an empty folder behind.
                    Directory.CreateDirectory(newFilePath);
                }

                //判断文件名是否重复
                if (FileInfoList.Any(f => f.FileName == Path.GetFileNameWithoutExtension(fileName)))
                {
                    // The name is compared with every row, including the row being replaced.
                    // Uploading a file whose name matches the current file of that same row is
                    // therefore refused as well.
                    MessageBoxService.Warning("上传附件有重复,请修改文件名称");
                    isDelete = false;
                    return;
                }

                //判断上传pdf文件,是否是可搜索文字的pdf文件
                if (Path.GetExtension(fileName).ToLower() == ".pdf" && !FileHelper.IsPdfFile(fileName))//校验是否是可选中的PDF文件
                {
                    MessageBoxService.Warning("只能上传可搜索文字的PDF文件!");
                    isDelete = false;
                    return;
                }
                // A non-blank FileName means the row already has a file. That old copy is deleted
                // before the new one is written, so a failed copy leaves the row without a file on
                // disk.
                if (!string.IsNullOrWhiteSpace(fileInfo.FileName))//重传删除原附件
                {
                    string sourceFile = CurrentProjectInfo.AttachmentDir + fileInfo.RelativePath;
                    if (File.Exists(sourceFile))
                    {
                        FileHelper.DeleteFile(sourceFile);
                    }
                }

                // The copy keeps the source file's name and extension inside the type folder.
                FileHelper.FileCopy(fileName, newFilePath + Path.GetFileName(fileName));
                fileInfo.IsValueChange = true;
                // For example, "Notice.pdf" gives a FileFormat of "PDF" and a FileName of
                // "Notice".
                fileInfo.FileFormat = Path.GetExtension(fileName).Trim(new char[] { '.' }).ToUpper();
                fileInfo.FileName = Path.GetFileNameWithoutExtension(fileName);
                // Once a file is attached, the row's type is locked so that the stored folder
                // stays consistent with it.
                fileInfo.CanChangeFileType = false;
                fileInfo.CanChangeFileTypeNew = false;
                if (fileInfo.FileType == AttachmentType.补招标书)
                {
                    CurrentProjectInfo.IsSupplementTender = true;
                }
                // The editor's attachment table is rebuilt from CurrentProjectInfo after the row
                // has been updated, so the new file name appears in it.
                WordEditViewModel vm_wordEdit = GetVM<WordEditViewModel>();
                List<WordDataTable> tables = new List<WordDataTable>();
                tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                vm_wordEdit.WordEditView.UpdateTable(tables);
                vm_wordEdit.IsAttachMentFileNeedSave = true;
            }
            else
            {
                isDelete = false;
            }
        }

        /// <summary>
        /// 删除指定行
        /// </summary>
        /// <param name="id">待删除文件序号</param>
        public override void OnDeleteRow(string id)
        {
            if (MessageBoxService.YesNo("确认删除该文件吗?"))
            {
                AttachmentFileInfo file = FileInfoList.Where(x => x.Idx == id).FirstOrDefault();
                if (file != null)
                {
                    string fileName = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                    //删掉附件文件
                    if (File.Exists(fileName))
                    {
                        FileHelper.DeleteFile(fileName);
                    }
                    FileInfoList.Remove(file);
                    // The remaining rows are renumbered from 1. For example, deleting row 2 of
                    // rows 1, 2 and 3 leaves rows 1 and 2, which keeps AddRow's Count+1 numbering
                    // unique.
                    int idint = 1;
                    foreach (AttachmentFileInfo item in FileInfoList)
                    {
                        item.Idx = idint.ToString();
                        idint++;
                    }
                    // The supplementary-tender flag is cleared when no 补招标书 row with a file remains.
                    if (file.FileType == AttachmentType.补招标书 && !FileInfoList.Any(f => f.FileType == AttachmentType.补招标书 && !string.IsNullOrWhiteSpace(f.FileName)))
                    {
                        CurrentProjectInfo.IsSupplementTender = false;
                    }
                    WordEditViewModel vm_wordEdit = GetVM<WordEditViewModel>();
                    List<WordDataTable> tables = new List<WordDataTable>();
                    tables.Add(WordeEditVmBussBase.GetAttachFileTable(CurrentProjectInfo));
                    vm_wordEdit.WordEditView.UpdateTable(tables);
                    CurrentProjectInfo.IsChangeed = true;
                    // Any deletion makes a tender file that was already generated out of date, so
                    // generation has to be enabled again elsewhere.
                    GetVM<GenerateTenderFileViewModel>().IsCanGenrateFile = false;
                }
            }
        }

        /// <summary>
        /// 预览招标文件
        /// </summary>
        /// <param name="file">文件对象</param>
        public override void Preview(AttachmentFileInfo file)
        {
            // Only PDF rows can be previewed, and the format is compared without regard to case.
            if (file != null && file.FileName != null && file.FileFormat.ToUpper() == "PDF")
            {
                string fileName = CurrentProjectInfo.AttachmentDir + file.RelativePath;
                if (File.Exists(fileName))
                {
                    PDFPreviewViewModel vm_pdfPre = GetNewVM<PDFPreviewViewModel>();
                    // The PDF opens in a new modal preview window.
                    vm_pdfPre.SetPdfPath("文件预览", fileName, true, false);
                    WindowManager.ShowDialog(vm_pdfPre);
                }
                else
                {
                    this.MessageBoxService.Warning("指定的文件路径不存在,无法预览");
                }
            }
            else
            {
                this.MessageBoxService.Warning("本系统暂时只支持预览PDF文件格式,请选择PDF文件格式再预览");
            }
        }

        /// <summary>
        /// 增加手动新增文件记录
        /// </summary>
        public override void AddRow()
        {
            AttachmentFileInfo model = new AttachmentFileInfo();
            // The new Idx is the row count plus one, which gives "4" when there are three rows.
            string idx = FileInfoList.Count() + 1 + "";
            model.Idx = idx;
            // A new row starts with no file, a changeable type and the default type 答疑及更正文件.
            model.CanChangeFileType = true;
            model.IsValueChange = true;
            model.Operate = "移除";
            var vm_GenerateTender = GetVM<GenerateTenderFileViewModel>();
            model.FileType = AttachmentType.答疑及更正文件;
            model.CanChangeFileTypeNew = true;
            FileInfoList.Add(model);

            // WordUpdateType is set to the attachment section so that the Word update marked by
            // IsNeedUpdateWord covers it.
            CurrentProjectInfo.WordUpdateType = BidderWordUpdateContentType.附件;
            CurrentProjectInfo.IsChangeed = true;
            CurrentProjectInfo.IsNeedUpdateWord = true;
            vm_GenerateTender.IsCanGenrateFile = false;
        }

        #endregion 接口实现
    }
}
