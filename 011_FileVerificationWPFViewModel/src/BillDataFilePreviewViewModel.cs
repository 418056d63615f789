/*
 * Builds a browser preview address for a bill XML file and passes tree, preview and search
 * requests to DzbwjReadBusiness.Default. Init picks a default file under
 * CurrentProjectInfo.AttachmentDir when no path is given. It copies that file into a TempFile
 * folder under the application base directory, then places the copy's path in the value query
 * parameter of the address stored in BillFilePath. The remaining methods return the business
 * layer's strings unchanged.
 */
using Caliburn.Micro;
using FileVerification.Business.BillData;
using FileVerification.Business.Interface;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Text;

namespace FileVerification.WPF.ViewModel
{
    public class BillDataFilePreviewViewModel : BaseViewModel
    {

        private string _billFilePath;

        public string BillFilePath
        {
            get { return _billFilePath; }
            set
            {
                // Ordinal comparison means a value differing only in case still counts as a change
                // and raises the notification.
                if (string.Equals(_billFilePath, value, StringComparison.Ordinal)) return;
                _billFilePath = value;
                OnPropertyChanged(() => BillFilePath);
            }
        }


        public BillDataFilePreviewViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
           

        }



        public void Init(string zbqdPath = "")
        {
            // Both null and "" fall back to the fixed bill file name inside the project's
            // attachment directory.
            if (string.IsNullOrEmpty(zbqdPath))
            {
                zbqdPath = CurrentProjectInfo.AttachmentDir + $"\\招标清单.xml";

            }
            // The temp folder is created on demand so that the File.Copy below has an existing
            // target directory.
            var pngpath = AppDomain.CurrentDomain.BaseDirectory + "TempFile";
            if (!System.IO.Directory.Exists(pngpath))
            {
                System.IO.Directory.CreateDirectory(pngpath);
            }

            // When the source file is missing, nothing is copied and BillFilePath keeps its
            // previous value.
            if (System.IO.File.Exists(zbqdPath))
            {
                // A new GUID gives every call its own copy, because File.Copy without the
                // overwrite flag throws if the target already exists.
                string tempPngPath = $"{pngpath}\\phoho-{Guid.NewGuid().ToString()}.ebid";
                System.IO.File.Copy(zbqdPath, tempPngPath);

                // The copy's path is turned into UTF-8 bytes and then Base64. It is escaped
                // afterwards because Base64 can contain '+', '/' and '=', which have meaning
                // inside a query string.
                string base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(tempPngPath));
                BillFilePath = PathConf.LaunPath + $"{PathConf.DZBWJPATH}?value=" + Uri.EscapeDataString(base64);
            }

        }

        public string GetQdTree(string path)
        {
            var rs = DzbwjReadBusiness.Default.GetQdTree(path);
            return rs;
        }

        public string GetQdFilePreView(string qdPath, string text, string path)
        {
            var rs = DzbwjReadBusiness.Default.QdFilePreView(qdPath, text, path);
            return rs;
        }
        public string GetFbfxqDFilePreView(string qdPath, string xh, string path)
        {
            var rs = DzbwjReadBusiness.Default.FbfxqDFilePreView(qdPath, xh, path);
            return rs;
        }

        public string SearchWord(string qdPath, string keyWord)
        {
            var rs = DzbwjReadBusiness.Default.SearchWord(qdPath, keyWord);
            return rs;
        }

    }
}
