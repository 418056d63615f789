/*
 * Prepares a preview address for a bill data XML file and forwards tree, preview and search
 * requests to DzbwjReadBusiness.Default. Init copies the source file to a GUID-named file in a
 * LocalTempFile folder under the application base directory. It then sets BillFilePath to
 * PathConf.LaunPath with a query that carries the copy's path. The other methods pass their
 * arguments straight through and return the business layer's string.
 */
using System;
using Caliburn.Micro;
using System.IO;
using FileVerification.Business.BillData;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class BillDataFilePreviewViewModel : BaseViewModel
    {
        private string _billFilePath;

        public string BillFilePath
        {
            get { return _billFilePath; }
            set
            {
                // An ordinal comparison means only an exact text change raises a notification.
                if (string.Equals(_billFilePath, value, StringComparison.Ordinal))
                {
                    return;
                }
                _billFilePath = value;
                OnPropertyChanged();
            }
        }

        public BillDataFilePreviewViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            
        }

        /// <summary>
        /// 初始化预览地址
        /// </summary>
        public void Init(string tbqdPath = "")
        {
            // A null or empty argument falls back to the project's default data file. The path is
            // joined without a separator, so AttachmentDir must already end with one.
            if (string.IsNullOrEmpty(tbqdPath))            
            {
                tbqdPath = this.CurrentProjectInfo.AttachmentDir + @"招标文件数据\招标文件数据.xml";
            }

            string fullpath = AppDomain.CurrentDomain.BaseDirectory + @"LocalTempFile";
            // The temp folder is created on first use so that the copy below has a destination.
            if (!Directory.Exists(fullpath))
            {
                Directory.CreateDirectory(fullpath);
            }

            //创建临时文件
            if (File.Exists(tbqdPath))
            {
                // When the source file is missing, nothing is copied and BillFilePath keeps its
                // previous value. A fresh GUID per call keeps File.Copy, which is used without
                // overwrite, from hitting an existing name.
                var tempFilePath = fullpath + "\\" +  Guid.NewGuid().ToString() + ".xml";
                File.Copy(tbqdPath, tempFilePath);
                // The temp path is turned into UTF-8 bytes and then base64. It is escaped
                // afterwards because base64 can contain '+', '/' and '='; for example a trailing
                // "==" becomes "%3D%3D" in the query.
                string b64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(tempFilePath));
                if (this.CurrentProjectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.浙江省Excel模板_2010B59812E1C29A11DFAED00017F31C8470)
                {
                    // Query m=2 plus the encoded temp path is what the viewer receives.
                    BillFilePath = PathConf.LaunPath + "?m=2&b64=" + Uri.EscapeDataString(b64);
                }
                else
                {
                    BillFilePath = PathConf.LaunPath + "?m=2&b64=" + Uri.EscapeDataString(b64);
                }
            }
        }

        /// <summary>
        /// 生成目录
        /// </summary>
        public string GetQdTree(string path)
        {
            // Returns whatever the business layer builds for the given path.
            return DzbwjReadBusiness.Default.GetQdTree(path);
        }

        /// <summary>
        /// 预览对应内容
        /// </summary>
        public string GetQdFilePreView(string qdPath, string text, string path)
        {
            return DzbwjReadBusiness.Default.QdFilePreView(qdPath, text, path);
        }

        /// <summary>
        /// 获取输出内容.
        /// </summary>
        public string GetFbfxqDFilePreView(string qdPath, string xh, string path)
        {
            return DzbwjReadBusiness.Default.FbfxqDFilePreView(qdPath, xh, path);
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public string SearchWord(string qdPath, string keyWord)
        {
            return DzbwjReadBusiness.Default.SearchWord(qdPath, keyWord);
        }
    }
}
