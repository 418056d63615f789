/*
 * Hosts a Miniblink web view that previews a bill data file and lets the page call back into .NET.
 * On Loaded the browser opens the view model's BillFilePath and registers this object, so the
 * methods marked NetFunc become callable from the page. Those methods hand the calls to
 * BillDataFilePreviewViewModel. On Unloaded the browser is disposed.
 */
using FileVerification.WPF.ViewModel;
using FileVerification.WPFBase.CustomControls;
using System.Windows;
using FileVerification.WPFBase.UserControls;
using Kyozy.MiniblinkNet;
using FileVerification.Common.Enums;
using FileVerification.Business;


namespace FileVerification.WPF.Views
{
    /// <summary>
    /// BillDataFilePreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class BillDataFilePreviewView : WindowBase
    {

        /// <summary>
        /// This is null when DataContext is not a BillDataFilePreviewViewModel, so every bridge
        /// method depends on the window being bound to that type.
        /// </summary>
        private BillDataFilePreviewViewModel _bDFPViewModel => DataContext as BillDataFilePreviewViewModel;

        public BillDataFilePreviewView()
        {
            InitializeComponent();
            this.Unloaded += this.OnUnloaded;
        }

        /// <summary>
        /// This is the only bridge method without a try/catch, so an exception from the view model
        /// reaches the caller instead of becoming an empty string.
        /// </summary>
        [NetFunc]
        public string GetQdTree(string path)
        {
            return this._bDFPViewModel.GetQdTree(path);
        }

        [NetFunc]
        public string GetQdFilePreView(string qdPath, string text, string path) {
            try
            {
                return this._bDFPViewModel.GetQdFilePreView(qdPath, text, path);
            }
            catch
            {
                // Any failure, including a missing view model, returns an empty string to the page
                // instead of throwing across the browser bridge.
                return string.Empty;
            }
        }

        [NetFunc]
        public string GetFbfxqDFilePreView(string qdPath, string xh, string path)
        {
            try
            {
                return this._bDFPViewModel.GetFbfxqDFilePreView(qdPath, xh, path);
            }
            catch
            {
                return string.Empty;
            }
        }

        [NetFunc]
        public string SearchWord(string qdPath, string keyWord)
        {
            try
            {
                return this._bDFPViewModel.SearchWord(qdPath, keyWord);
            }
            catch
            {
                return string.Empty;
            }
        }

        private void BillDataFilePreviewView_Loaded(object sender, RoutedEventArgs e)
        {
            // The page is loaded before RegisterNetFunc runs, and both calls need the DataContext
            // to be set by the time Loaded fires.
            this.baseWebView.WebBrowser.LoadURL(_bDFPViewModel.BillFilePath);
            this.baseWebView.WebBrowser.RegisterNetFunc(this);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // This releases the native browser when the view leaves the visual tree.
            baseWebView.WebBrowser.Dispose();
        }
    }
}
