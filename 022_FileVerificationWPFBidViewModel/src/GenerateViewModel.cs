/*
 * Backs a tab where the user picks a save path and then generates an output file for the current
 * project. SelectPath builds a save dialog whose filter and suggested name follow the project's
 * template type, and stores the accepted path in SavePath. GenerateFile copies SavePath into
 * _clientFilePath, so the next SelectPath opens in that folder, and then hands the generation work
 * to ShowSubBaseForm. That work initializes CheckAndVerifyFileViewModel, collects generation info
 * by reference, records it in the project's history with the entry assembly version and login
 * name, and updates bidder info through MembersBidViewModel.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// Every bindable property raises OnPropertyChanged only when its value actually changes, so
    /// repeated assignments of the same value do not refresh bound views.
    /// </summary>
    public class GenerateViewModel : BaseViewModel, ITabItem
    {
        private string _filename;
        private string _buttonContent;
        private int _btWidth;
        private string _password;
        /// <summary>
        /// Holds the path used by the last GenerateFile call. It stays null until then, so the
        /// first SelectPath opens the dialog without an initial directory.
        /// </summary>
        private string _clientFilePath;
        private string _savePath;
        private bool _isNewFile;
        private Visibility _tabHeaderVisibility;
        private string _tabId;

        public string FileName
        {
            get => _filename;
            set
            {
                // The comparison is ordinal, so values that differ only in case count as a change
                // and raise a notification, while null against null raises none.
                if (string.Equals(_filename, value, StringComparison.Ordinal))
                    return;
                _filename = value;
                OnPropertyChanged(nameof(FileName));
            }
        }

        public string BtContent
        {
            get => _buttonContent;
            set
            {
                if (string.Equals(_buttonContent, value, StringComparison.Ordinal))
                    return;
                _buttonContent = value;
                OnPropertyChanged(nameof(BtContent));
            }
        }

        public int BtWidth
        {
            get => _btWidth;
            set
            {
                if (_btWidth == value)
                    return;
                _btWidth = value;
                OnPropertyChanged(nameof(BtWidth));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (string.Equals(_password, value, StringComparison.Ordinal))
                    return;
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string SavePath
        {
            get => _savePath;
            set
            {
                if (string.Equals(_savePath, value, StringComparison.Ordinal))
                    return;
                _savePath = value;
                OnPropertyChanged(nameof(SavePath));
            }
        }

        public bool IsNewFile
        {
            get => _isNewFile;
            set
            {
                if (_isNewFile == value)
                    return;
                _isNewFile = value;
                OnPropertyChanged(nameof(IsNewFile));
            }
        }

        public Visibility TabHeaderVisibility
        {
            get => _tabHeaderVisibility;
            set
            {
                if (_tabHeaderVisibility == value)
                    return;
                _tabHeaderVisibility = value;
                OnPropertyChanged(nameof(TabHeaderVisibility));
            }
        }

        public string TabId
        {
            get => _tabId;
            set
            {
                if (string.Equals(_tabId, value, StringComparison.Ordinal))
                    return;
                _tabId = value;
                OnPropertyChanged(nameof(TabId));
            }
        }

        /// <summary>
        /// The starting values go through the setters, so each one raises its own change
        /// notification during construction. SavePath starts as the empty string rather than null.
        /// </summary>
        public GenerateViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            BtWidth = 70;
            SavePath = "";
            BtContent = "生成";
        }

        /// <summary>
        /// Copies the tab name and id from the parameter. A null parameter leaves DisplayName and
        /// TabId as they were.
        /// </summary>
        public void Init(ProjectInfoTabParam param)
        {
            if (param == null)
                return;
            DisplayName = param.TabName;
            TabId = param.TabId;
        }

        public void SelectPath()
        {
            var dlg = new SaveFileDialog();
            if (!string.IsNullOrEmpty(_clientFilePath))
            {
                dlg.InitialDirectory = Path.GetDirectoryName(_clientFilePath);
            }
            // Read once and used for every suggested name. When it is null or empty, no name is
            // suggested and the dialog's FileName stays unset.
            string projectCode = CurrentProjectInfo.ProjectCode;
            // The filter follows the template type. The suggested name uses the extension of the
            // filter.
            switch (CurrentProjectInfo.TemplateFileType)
            {
                // For example, project code P01 gives the suggested name P01-定标辅助表.xlsx.
                case TemplateFileType.Excel:
                    dlg.Filter = "excel文件(*.xlsx)|*.xlsx";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "-定标辅助表.xlsx";
                    }
                    break;
                case TemplateFileType.XML:
                // These four template types share the XML filter, and their suggested name is
                // built without the hyphen that most other cases use.
                case TemplateFileType.TZBJLHZNEW:
                case TemplateFileType.TZBJLHZJUNESOFT:
                case TemplateFileType.TZBJLHZZHONGTIANHS:
                    dlg.Filter = "xml文件(*.xml)|*.xml";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "追加投资招标投标汇总.xml";
                    }
                    break;
                case TemplateFileType.PPMT:
                case TemplateFileType.HNZSZBCS:
                case TemplateFileType.YAPF:
                case TemplateFileType.YJS:
                case TemplateFileType.JTPF:
                case TemplateFileType.HANAPF:
                    dlg.Filter = "ppm文件(*.ppm)|*.ppm";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "-定标辅助表.ppm";
                    }
                    break;
                // One filter entry accepts both .ppm and .dwj, but the suggested name ends in
                // .ppm.
                case TemplateFileType.YAMDWJ:
                    dlg.Filter = "文件(*.ppm,*.dwj)|*.ppm;*.dwj";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "-定标辅助表.ppm";
                    }
                    break;
                case TemplateFileType.WisdomEvalXml:
                    dlg.Filter = "XML文件(*.XML)|*.XML";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "-定标辅助表.XML";
                    }
                    break;
                case TemplateFileType.SMLYBB:
                    dlg.Filter = "sml文件(*.sml)|*.sml";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "-定标辅助表.sml";
                    }
                    break;
                case TemplateFileType.BiaoPing:
                    dlg.Filter = "sml文件(*.sml)|*.sml";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "-定标辅助表.sml";
                    }
                    break;
                case TemplateFileType.JSGC:
                    dlg.Filter = "db文件(*.db)|*.db";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "-定标辅助表.db";
                    }
                    break;
                case TemplateFileType.NanjingYJ:
                    dlg.Filter = "iq文件(*.iq)|*.iq";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "-定标辅助表.iq";
                    }
                    break;
                case TemplateFileType.XingMuYanDiGongCheng:
                    dlg.Filter = "zip文件(*.zip)|*.zip";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "追加投资招标投标汇总.zip";
                    }
                    break;
                // Any other template type gets an all-files filter, while the suggested name still
                // ends in .xlsx.
                default:
                    dlg.Filter = "文件(*.*)|*.*";
                    if (!string.IsNullOrEmpty(projectCode))
                    {
                        dlg.FileName = projectCode + "-定标辅助表.xlsx";
                    }
                    break;
            }
            dlg.FilterIndex = 2;
            dlg.RestoreDirectory = true;
            // If the dialog is cancelled, SavePath is left unchanged.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // If FileHelper.CheckExtension rejects the chosen name against the active filter
                // string, a warning is shown and SavePath keeps its previous value.
                if (!FileHelper.CheckExtension(dlg.FileName, dlg.Filter))
                {
                    MessageBoxService.Warning("保存文件后缀与类型不一致！");
                    return;
                }
                SavePath = dlg.FileName;
            }
        }

        public void GenerateFile()
        {
            // The path is remembered here rather than in SelectPath, so the dialog's starting
            // folder follows the last generated path, not a path that was selected but never
            // generated.
            _clientFilePath = SavePath;
            var checkAndVerifyVM = GetVM<CheckAndVerifyFileViewModel>(false);
            // GenerateFileBegin fills this through ref inside the delegate. Because the delegate
            // captures this local, it can add the version before the collected info and the user
            // name after it once that call returns.
            string genInfo = "";
            string projectCode = CurrentProjectInfo.ProjectCode;
            // The steps run inside the delegate passed with the caption, in this order: Init comes
            // before GenerateFileBegin, and the history entry is written only after genInfo is
            // complete.
            ShowSubBaseForm(() =>
            {
                checkAndVerifyVM.Init();
                checkAndVerifyVM.CheckVmBussBase.GenerateFileBegin(true, ref genInfo);
                // The parts are joined with CRLF: the version first, then the collected info, then
                // the current login user name.
                genInfo = "dll版本：" + Assembly.GetEntryAssembly().GetName().Version + "\r\n" + genInfo + "\r\n当前登录账号：" +
                          BaseViewModel.CurrentLoginUserName;
                DataHistoryManager.AddFileGenHistory(CurrentProjectInfo.BaseDir, genInfo);
                // As the last step, after the history entry, bidder info is written to XML.
                GetVM<MembersBidViewModel>(false).UpdateBidderInfoToXml();
            }, "生成中");
        }

        /// <summary>Folder (under the bid file's base folder) where the bid package is put together.</summary>
        public const string GenerateEbidFileTempWorkDirName = @"GenerateEbid\";
    }
}
