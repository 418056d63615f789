/*
 * Lists the files in the project's bid folder under the contractor/supplier document subfolder and
 * lets the user preview one. `Init` rebuilds `FileInfoList` from that folder, but only once the
 * import has been done. `Preview` copies the chosen file into a new temporary folder and opens the
 * copy.
 */
using FileVerification.WPF.ViewModel;
using System;
using System.IO;
using System.Linq;
using FileVerification.Model;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Business.TorreTec;
using FileVerification.Common;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 承包商文件管理
    /// </summary>
    public class FileListViewModel_GtChb : FileListViewModel
    {
        public  FileListViewModel_GtChb(IWindowManager windowManager, IMessageBoxService messageBoxService):base(windowManager,messageBoxService)
        {
            this.Title = "打开【投标承包商、供货商文件管理】";
        }

        public override void Init()
        {
            // A new collection is created on every `Init`, so calling it again does not add the
            // files a second time.
            FileInfoList = new ThreadSafeObservableCollection<AttachmentFileInfo>();
            if (TorreTecManager.HasImportGtChb(CurrentProjectInfo))
            {
                string dir = Path.Combine(CurrentProjectInfo.BaseDir, BaseStringConstant.PrjHtBidDirectory, TorreTecManager.ChbDocDirName);
                if (Directory.Exists(dir))
                {
                    foreach (string filePath in Directory.EnumerateFiles(dir))
                    {
                        AttachmentFileInfo fileInfo = new AttachmentFileInfo();
                        // `Idx` is a 1-based position taken before the `Add`: the first file gets
                        // "1" and the second gets "2".
                        fileInfo.Idx = (FileInfoList.Count() + 1).ToString();
                        fileInfo.CanChangeFileType = true;
                        fileInfo.IsCanPreview = true;
                        fileInfo.PreviewText = "预览文件内容";
                        // For example, "report.pdf" gives "pdf"; a file with no extension gives an
                        // empty string.
                        fileInfo.FileTypeStr = Path.GetExtension(filePath).TrimStart(new char[] { '.' });
                        fileInfo.FileName = Path.GetFileName(filePath);
                        fileInfo.FullFilePath = filePath;
                        FileInfoList.Add(fileInfo);
                    }
                }
            }
        }

        public override void Preview(AttachmentFileInfo file)
        {
            if (file != null && file.FileName != null && File.Exists(file.FullFilePath))
            {
                // A new GUID is appended to the base directory and "Temp" for each preview, so two
                // previews of the same file never share a target path.
                string targetDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "Temp" + Guid.NewGuid().ToString(), Path.GetFileName(file.FullFilePath));
                FileHelper.FileCopy(file.FullFilePath, targetDir);
                // Starting a file path opens it with whatever program is associated with its
                // extension.
                System.Diagnostics.Process.Start(targetDir);
            }
            else
            {
                MessageBoxService.Warning("没有选择文件,或者当前文件不存在!");
            }
        }
    }
}
