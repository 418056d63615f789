/*
 * Hosts a web page that previews a bill file and lets the page's script call back into the
 * bill-preview view model. On load, the view opens the preview page with the view model's
 * BillFilePath as a query value, then waits for WebView2 to finish initializing. Once that
 * succeeds, it registers a WebView2Model host object for the main page and for every frame created
 * later. The NetFunc-marked methods and WebView2Model expose the same four queries, and both
 * forward them to BillDataFilePreviewViewModel. The NetFunc methods read it from DataContext,
 * while WebView2Model resolves it through ViewModelExtensions.GetVM.
 */
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.ViewModelBase;
using Kyozy.MiniblinkNet;
using Microsoft.Web.WebView2.Core;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace FileVerification.WPF.Bid.Views
{
    /// <summary>
    /// BillDataFilePreviewView.xaml 的交互逻辑
    /// </summary>
    public partial class BillDataFilePreviewView
    {
        /// <summary>
        /// Evaluated on each access, so it follows DataContext changes; it is null when the
        /// DataContext is not a BillDataFilePreviewViewModel.
        /// </summary>
        private BillDataFilePreviewViewModel m_ViewModel => this.DataContext as BillDataFilePreviewViewModel;

        public BillDataFilePreviewView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike the other forwarding methods, this one has no try/catch, so an exception from the
        /// view model reaches the caller.
        /// </summary>
        [NetFunc]
        public string GetQdTree(string path)
        {
            return this.m_ViewModel.GetQdTree(path);
        }
        [NetFunc]
        public string GetQdFilePreView(string qdPath, string text, string path)
        {
            // Any exception is turned into an empty string, so the caller sees no result instead
            // of an error.
            try
            {
                return this.m_ViewModel.GetQdFilePreView(qdPath, text, path);
            }
            catch
            {
                return string.Empty;
            }
        }
        [NetFunc]
        public string GetFbfxqDFilePreView(string qdPath, string xh, string path)
        {
            try
            {
                return this.m_ViewModel.GetFbfxqDFilePreView(qdPath, xh, path);
            }
            catch
            {
                return string.Empty;
            }
        }


        [NetFunc]
        public string SearchWord(string qdPath, string keyWord)
        {
            // An empty string is returned for a failed search as well as for any empty result the
            // view model gives.
            try
            {
                string codeStr = this.m_ViewModel.SearchWord(qdPath, keyWord);        
                return codeStr;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.custWebView.LoadUrl("https://preview.example/dist/js/preview/index.html?path=" + this.m_ViewModel.BillFilePath);
           // The handler is attached before EnsureCoreWebView2Async runs, so the completion event
           // is not missed.
           this.custWebView.WebView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
            this.custWebView.WebView.EnsureCoreWebView2Async();
        }

        private void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs args)
        {
              if (args.IsSuccess)
              {
                var vm = new WebView2Model();
                      this.custWebView.WebView.CoreWebView2.AddHostObjectToScript("natejs", vm);
                      // Frames get no host objects by default, so each new frame is given the same
                      // object, limited to the listed origin; a failure for one frame is
                      // swallowed.
                      this.custWebView.WebView.CoreWebView2.FrameCreated += (_, frameArgs) =>
                      {
                          try
                          {
                              string[] urls = new string[] { "https://preview.example/dist/js/preview/index.html?path=" };
                              frameArgs.Frame.AddHostObjectToScript("natejs", vm, urls);
                          }
                          catch (Exception)
                          {
                          }
                      };
              }

        }


        /// <summary>
        /// WebView2 host objects must be COM-visible; AutoDual generates a dual interface, so
        /// script can call these methods by name.
        /// </summary>
        [ComVisible(true)]
        [ClassInterface(ClassInterfaceType.AutoDual)]
        public class WebView2Model
        {
            public string GetQdTree(string path)
            {
                // Each call fetches the view model again rather than holding one, so it uses
                // whatever instance GetVM returns at that moment.
                var m_ViewModel = ViewModelExtensions.GetVM<BillDataFilePreviewViewModel>();
                return m_ViewModel.GetQdTree(path);
            }

            public string GetQdFilePreView(string qdPath, string text, string path)
            {
                var m_ViewModel = ViewModelExtensions.GetVM<BillDataFilePreviewViewModel>();
                return m_ViewModel.GetQdFilePreView(qdPath, text, path);
            }

            public string GetFbfxqDFilePreView(string qdPath, string xh, string path)
            {
                var m_ViewModel = ViewModelExtensions.GetVM<BillDataFilePreviewViewModel>();
                return m_ViewModel.GetFbfxqDFilePreView(qdPath, xh, path);
            }

            public string SearchWord(string path, string keyWord)
            {
                var m_ViewModel = ViewModelExtensions.GetVM<BillDataFilePreviewViewModel>();
                return m_ViewModel.SearchWord(path, keyWord);
            }
        }
    }


}
