/*
 * Drives a two-page wizard for producing a bid file. The first page shows a PDF export tab; the
 * second shows a generation tab with a generate button and, for templates other than Word export,
 * a generate-and-sign button. Init sets up page 0, and Next and Previous move between the pages.
 * Each of the three resets the button text, enablement and visibility properties the view binds
 * to, then rebuilds TabItems through CreateTabItem. GenerateFile needs the GenerateViewModel
 * returned by GetVM to have a SavePath. It asks that model to generate, checks the output file
 * against a size limit chosen by template type, and can then open a signing page in a browser.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Setters here return early when the incoming value matches what is stored, so bindings are
    /// notified only on a real change.
    /// </summary>
    public class GenerateBidderFileViewModel : BaseViewModel
    {
        #region Fields

        private BindableCollection<ITabItem> _tabItems;
        private ITabItem _selItem;
        private bool _isCanGenrateFile;
        /// <summary>
        /// Set once in the constructor and exposed read-only through IsCanForceGenrate.
        /// </summary>
        private bool _isCanForceGenrate;
        private Visibility _imgIsVisible;
        private Visibility _generateFileButtonIsHidden;
        private Visibility _generateFileAndSignButtonIsHidden;
        private string _generateBtnText;
        private string _nextButtonContent;

        private bool _previousButtonEnabled;
        private bool _nextButtonEnabled;

        /// <summary>
        /// Starts at 0. Next adds one and Previous subtracts one, with no bounds check, so repeated
        /// calls keep counting.
        /// </summary>
        private int _currentPageIdx;

        #endregion Fields

        #region Constructors

        public GenerateBidderFileViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            _tabItems = new BindableCollection<ITabItem>();
            GenerateFileButtonIsHidden = Visibility.Collapsed;
            GenerateFileAndSignButtonIsHidden = Visibility.Collapsed;

            GenerateBtnText = "生成文件";
            // If the key is absent, AppSettings yields null, the comparison is false, and forced
            // generation stays off.
            _isCanForceGenrate = System.Configuration.ConfigurationManager.AppSettings["PlatformCode"] == "1000";
        }

        #endregion Constructors

        #region Properties

        public BindableCollection<ITabItem> TabItems
        {
            get { return _tabItems; }
            set
            {
                if (Equals(_tabItems, value)) return;

                _tabItems = value;
                OnPropertyChanged();
                NotifyOfPropertyChange(() => TabItems);
            }
        }

        public ITabItem SelectItem
        {
            get { return _selItem; }
            set
            {
                if (Equals(_selItem, value)) return;

                _selItem = value;
                OnPropertyChanged();
            }
        }


        /// <summary>
        /// Always leaves exactly one tab, so selecting index 0 below cannot go out of range. Only
        /// the PDF tab gets Init called on it; the generation tab is added as returned.
        /// </summary>
        public void CreateTabItem(bool isPdf = false)
        {
            var items = new BindableCollection<ITabItem>();
            if (isPdf)
            {
                var tabItem = GetNewVM<ExportPDFViewModel>(true);
                tabItem.Init();
                items.Add(tabItem);
            }
            else
            {
                var tabItem = GetNewVM<GenerateViewModel>(true);
                items.Add(tabItem);
            }
            // A new collection instance is assigned so the setter's Equals check sees a change and
            // the view is notified.
            TabItems = new BindableCollection<ITabItem>(items);
            SelectItem = TabItems[0];
        }

        public bool IsCanGenrateFile
        {
            get { return _isCanGenrateFile; }
            set
            {
                if (_isCanGenrateFile == value) return;

                _isCanGenrateFile = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Has no setter, so it only reflects the PlatformCode app setting read at construction.
        /// </summary>
        public bool IsCanForceGenrate
        {
            get { return _isCanForceGenrate; }
        }

        public Visibility ImgIsVisible
        {
            get { return _imgIsVisible; }
            set
            {
                if (_imgIsVisible == value) return;

                _imgIsVisible = value;
                OnPropertyChanged();
                // ImgIsHidden has no field of its own and is computed from _imgIsVisible, so its
                // binding must be told to refresh here.
                OnPropertyChanged(nameof(ImgIsHidden));
                // Example: with value Visible, this passes Hidden, which differs from the stored
                // Visible, so the ImgIsHidden setter raises ImgIsVisible once more.
                ImgIsHidden = value == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
            }
        }

        public Visibility ImgIsHidden
        {
            // Visible maps to Hidden; Hidden or Collapsed map to Visible.
            get { return _imgIsVisible != Visibility.Visible ? Visibility.Visible : Visibility.Hidden; }
            set
            {
                // The setter stores nothing; at most it raises a change notice for ImgIsVisible.
                if (_imgIsVisible == value)
                {
                    return;
                }
                OnPropertyChanged(nameof(ImgIsVisible));
            }
        }

        public Visibility GenerateFileButtonIsHidden
        {
            get { return _generateFileButtonIsHidden; }
            set
            {
                if (_generateFileButtonIsHidden == value) return;
                _generateFileButtonIsHidden = value;
                OnPropertyChanged();
            }
        }

        public Visibility GenerateFileAndSignButtonIsHidden
        {
            get { return _generateFileAndSignButtonIsHidden; }
            set
            {
                if (_generateFileAndSignButtonIsHidden == value) return;
                _generateFileAndSignButtonIsHidden = value;
                OnPropertyChanged();
            }
        }

        public string GenerateBtnText
        {
            get { return _generateBtnText; }
            set
            {
                if (string.Equals(_generateBtnText, value, StringComparison.Ordinal)) return;
                _generateBtnText = value;
                OnPropertyChanged();
            }
        }

        public string NextButtonContent
        {
            get { return _nextButtonContent; }
            set
            {
                if (string.Equals(_nextButtonContent, value, StringComparison.Ordinal)) return;
                _nextButtonContent = value;
                OnPropertyChanged();
            }
        }

        public bool PreviousButtonEnabled
        {
            get { return _previousButtonEnabled; }
            set
            {
                if (_previousButtonEnabled == value) return;
                _previousButtonEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool NextButtonEnabled
        {
            get { return _nextButtonEnabled; }
            set
            {
                if (_nextButtonEnabled == value) return;
                _nextButtonEnabled = value;
                OnPropertyChanged();
            }
        }

        public int CurrentPageIdx
        {
            get { return _currentPageIdx; }
            set
            {
                if (_currentPageIdx == value) return;
                _currentPageIdx = value;
                OnPropertyChanged();
            }
        }
        #endregion Properties

        /// <summary>
        /// Resets to the first page: image shown, both navigation buttons disabled, generate
        /// buttons collapsed and the PDF export tab loaded.
        /// </summary>
        public void Init()
        {
            ImgIsVisible = Visibility.Visible;
            CurrentPageIdx = 0;
            NextButtonContent = "下一步";
            PreviousButtonEnabled = false;
            NextButtonEnabled = false;
            GenerateFileButtonIsHidden = Visibility.Collapsed;
            GenerateFileAndSignButtonIsHidden = Visibility.Collapsed;

            CreateTabItem(true);
        }

        /// <summary>
        /// Moves to the generation page: enables Previous, hides the image, shows the generate
        /// button and swaps in the generation tab.
        /// </summary>
        public void Next()
        {
            PreviousButtonEnabled = true;
            CurrentPageIdx++;

            var generateVm = GetVM<GenerateViewModel>(false);
            // Clearing the path makes GenerateFile warn until the user picks a new save location.
            generateVm.SavePath = "";
            ImgIsVisible = Visibility.Hidden;
            GenerateFileButtonIsHidden = Visibility.Visible;
            // Word export templates get no generate-and-sign button, and the main button label
            // changes to the export wording.
            GenerateFileAndSignButtonIsHidden = CurrentProjectInfo.TemplateFileType != TemplateFileType.TemplateExportWord
                ? Visibility.Visible
                : Visibility.Collapsed;
            GenerateBtnText = CurrentProjectInfo.TemplateFileType != TemplateFileType.TemplateExportWord
                ? "生成文件"
                : "导出文件";
            NextButtonContent = "收起";
            NextButtonEnabled = false;
            CreateTabItem();
        }

        /// <summary>
        /// 生成文件
        /// </summary>
        /// <param name="isSign"></param>
        public void GenerateFile(bool isSign)
        {
            var vm = GetVM<GenerateViewModel>(false);
            // Stops before generation runs, so nothing is written without a target path.
            if (string.IsNullOrEmpty(vm.SavePath))
            {
                MessageBoxService.Warning("请选择文件保存路径!");
                return;
            }
            // Success is judged only by whether a file exists at SavePath afterwards, not by
            // anything this call returns.
            vm.GenerateFile();

            if (System.IO.File.Exists(vm.SavePath))
            {
                //投标文件
                if (CurrentProjectInfo.TemplateFileType > TemplateFileType.TemplateNotSet)
                {
                    System.IO.FileInfo fileIn = new System.IO.FileInfo(vm.SavePath);
                    // The listed template types get a 50 MB limit and every other type gets 200
                    // MB, before the overrides below.
                    long fileSize = CurrentProjectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.TemplateBIDExportV45_XSBJ_Tender
                                    || CurrentProjectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.TemplateBIDExportV50_XSBJ_Tender
                                    || CurrentProjectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.TemplateBIDExportV50_GJHBH
                                    || CurrentProjectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.TemplateBIDExportV50_GXWLCSDX
                                    || CurrentProjectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.TemplateBIDExportV50_GXWLCSDW
                                    || CurrentProjectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.TemplateZHJMGYXJX_WORD
                                    || CurrentProjectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.TBV50_BOC_TwoHand
                                    || CurrentProjectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.TBV50_TBVST001MQC
                        ? 50
                        : 200;
                    // A project entry PlatformCode equal to "1000" lowers the limit to 80 MB,
                    // whatever the template type.
                    if (CurrentProjectInfo.ProjectInfoList.Any(x => x.Name == "PlatformCode" && x.Value == "1000"))
                    {
                        fileSize = 80;
                    }
                    // Checked last, so this type gets 70 MB even when the platform override above
                    // also applied.
                    if(CurrentProjectInfo.TemplateFileType == TemplateFileType.TemplateBIDExportV45_XSBJ_Tender)
                    {
                        fileSize = 70;
                    }
                    // The limit is in MB converted to bytes: 50 becomes 50 × 1024 × 1024 =
                    // 52,428,800. Because fileSize is a long, the product is computed in 64-bit
                    // arithmetic.
                    if (fileIn.Length > fileSize * 1024 * 1024)
                    {
                        this.MessageBoxService.Warning("投标文件大于" + fileSize.ToString() + "MB 无法上传，请优化您的文件后再上传！");
                        return;
                    }

                    // Signing is reached only when the file exists and is within the limit; an
                    // oversized file returns before this point.
                    if (isSign)
                    {
                        var signUrl = System.Configuration.ConfigurationManager.AppSettings["IESignURL"];
                        var savePath = vm.SavePath;

                        // encodeURI percent-encodes characters such as spaces and non-ASCII
                        // letters in the path, so the path survives as one query value.
                        string url = signUrl + "?savepath=" + Microsoft.JScript.GlobalObject.encodeURI(savePath);
                        try
                        {
                            // Tries to start Internet Explorer with the URL. Any exception from
                            // Start falls through to ShellExecute, which opens the URL with the
                            // system's default handler.
                            var PC = new System.Diagnostics.Process();
                            PC.StartInfo.FileName = "IExplore";
                            PC.StartInfo.Arguments = url;
                            PC.Start();
                        }
                        catch (Exception)
                        {
                            FileVerification.Common.Helper.ShellExecute(0, "open", url, "", "", (int)FileVerification.Common.Helper.ShowWindowCommands.SW_NORMAL);
                        }
                    }
                }
            }
            else
            {
                // Shown when no file appears at SavePath after generation, whatever the template
                // type.
                this.MessageBoxService.Error("投标文件生成失败，请确认文件目录是否有读写权限！");
            }
        }

        /// <summary>
        /// Returns to the first page by reversing Next: image shown, page index decremented,
        /// generate buttons collapsed, PDF tab restored and both navigation buttons disabled.
        /// </summary>
        public void Previous()
        {
            ImgIsVisible = Visibility.Visible;
            CurrentPageIdx--;
            NextButtonContent = "下一步";
            GenerateFileButtonIsHidden = Visibility.Collapsed;
            GenerateFileAndSignButtonIsHidden = Visibility.Collapsed;
            CreateTabItem(true);
            PreviousButtonEnabled = false;
            NextButtonEnabled = false;
        }
    }
}
