/*
 * Main-window view model: it creates, opens, saves and closes the project held in
 * CurrentProjectInfo, and drives the check, generate, compare, export and submit dialogs around
 * it. CreateFile, OpenFile, OpenHistoryFile and OtherProcessStart lead to CreateProject or
 * LoadProject, and both go through ShowProject. ShowProject picks the environment and business
 * objects from the template type, upgrades the file if needed and rebuilds the tab list around the
 * WordEditViewModel. AskSaveFile runs before any action that replaces the current project. The
 * OpenFilePath setter keeps the window title, the recent-file list and the "OpenFileHistory"
 * record that LoadProject checks in step. A DispatcherTimer set up by SetSystemSave saves and
 * backs up the open project periodically.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.TorreTec;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using Newtonsoft.Json.Linq;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// 标书生成及合并文件服务端，主界面视图模型
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Each tick calls CreateTempFile. SetSystemSave is the only place that sets the interval
        /// and starts or stops the timer. Because this is a DispatcherTimer, CreateTempFile always
        /// begins on the UI thread.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();

        public MainViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService, IEventAggregator eventAggregator, IWordOperate wordOperate)
            : base(windowManager, messageBoxService)
        {
            // The title format is the same one the OpenFilePath setter uses for an empty path, so
            // the title does not change when the first project is closed again.
            this._mainTitle = string.Format("文件验证工具端Ver-{0}", Assembly.GetEntryAssembly().GetName().Version);
            // The backing fields are set directly, so no PropertyChanged is raised and the side
            // effects in the setters do not run. In particular, _openFilePath is set without
            // SetOpenFileHistory touching the history.
            this._isCanOperation = true;
            this._menuImageVisibility = Visibility.Collapsed;// 菜单栏图片颜色
            this._buttonForeground = "#A1A7AB";
            this._openFilePath = string.Empty;
            this._tabVisibleMain = Visibility.Collapsed;// 主界面是否显示

            this._eventAggregator = eventAggregator;
            this._wordOperate = wordOperate;

            // _isCanOperation is already true. With an empty path the setter sees a change, so it
            // grays the menu and hides its images. With a path it returns at once, so the gray
            // values set above stay in place.
            if (string.IsNullOrEmpty(this.CurrentProjectInfo.OpenFilePath))
            {
                IsCanOperation = false;
            }
            else
            {
                IsCanOperation = true;
            }

            // The configured edition is read once here and then kept for the whole session. It
            // selects the UnusualBuss implementation, the menu visibilities below, the file filter
            // in OpenFile and the edition check in LoadProject.
            this.IndustryEdition = EnumHelper.ParseEnum<IndustryEdition>(ConfigurationManager.AppSettings["IndustryEdition"]);
            // StaticObj.UnusualBuss is shared static state. ShowProject calls its BeforeLoadData,
            // so ShowProject depends on this constructor having run first.
            StaticObj.UnusualBuss = VmBussFactory.CreateUnusualBussBase(IndustryEdition);

            // 导入国土数据按钮只在国土版显示
            this.ImportTorreTecMenuVisible = this.IndustryEdition == IndustryEdition.国土版 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // 招标提交按钮只在配置提交服务器后显示
            this.SubmitTorreTecMenuVisible = !string.IsNullOrEmpty(ConfigurationManager.AppSettings["SubmitServerWeb"]) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // 站点模式下，模板维护按钮都显示
            this.TemplateEditVisibility = ConfigurationManager.AppSettings["Mode"] == "Web" ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // Fills the recent-file menu from the stored history. SetOpenFileHistory later
            // replaces this list each time a path is opened.
            this.HistoryItem.ResetList(ConfigInfoManager.GetHistoryFileInfo());

            // 加载相关参考文件
            this.RefeDocList.ResetList(ConfigInfoManager.GetRefeDocList());
            // The reference-document menu appears only when at least one entry was loaded. An
            // empty list keeps it collapsed.
            this.RefeDocVisible = this.RefeDocList.Count > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;

            // The handler is attached before SetSystemSave runs, because SetSystemSave may start
            // the timer immediately.
            this.timer.Tick += CreateTempFile;
            this.SetSystemSave();

            // 初始化添加Title
            var wordEditVm = GetVM<WordEditViewModel>(); // word编辑器视图模型
            // An editor tab is placed before any project is open. ShowProject clears TabItems and
            // adds the editor view model again, initialised for the loaded project.
            wordEditVm.Init(false, false);
            TabItems.Add(wordEditVm);
        }

        /// <summary>
        /// 定时保存临时文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreateTempFile(object sender, EventArgs e)
        {
            // Runs only while a project with a file path is open. Ticks with no open project do
            // nothing, not even the backup.
            if (null != this.CurrentProjectInfo && !string.IsNullOrEmpty(this.CurrentProjectInfo.OpenFilePath))
            {
                this.SystemSaveSatet = "临时文件保存中......";
                // The save runs on a worker thread so the UI stays responsive. The status text is
                // still written from that thread through SystemSaveSatet.
                Task.Run(() =>
                {
                    try
                    {
                        if (!ProjectFileManager.Instance.SaveBidderFileInfo(this.CurrentProjectInfo))
                        {
                            this.SystemSaveSatet = "临时文件保存失败";
                            LogHelper.WriteLog("临时文件保存失败");
                        }
                        else
                        {
                            this.SystemSaveSatet = "临时文件保存";
                        }
                    }
                    catch (Exception ex)
                    {
                        // On an exception only a log entry is written. The status keeps the
                        // "saving" text set before the task.
                        LogHelper.WriteLog("临时文件保存失败,失败原因:" + ex);
                    }
                }).ContinueWith(task =>
                {
                    // The continuation has no condition, so the backup copy is made whether the
                    // save succeeded, failed or threw.
                    // TaskScheduler.FromCurrentSynchronizationContext captures the UI context,
                    // because the tick started on the UI thread. The target folder is derived from
                    // the backup directory and the project code.
                    ProjectFileManager.Instance.BuckupFile(ConfigInfoManager.GetAutoSavePath(ConfigEnv.TenderBackUpDir, this.CurrentProjectInfo.ProjectCode));
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// 检查文件
        /// </summary>
        public void CheckFile()
        {
            var wordEditVm = GetVM<WordEditViewModel>();
            // Checks are shown in one of two ways. If the editor view exists, the results appear
            // inside it. Otherwise a separate check runs behind a wait form and its results are
            // shown in a modal dialog.
            if (wordEditVm.WordEditView != null)
            {
                wordEditVm.WordEditView.ShowCheckInfo();
            }
            else
            {
                CheckAndVerifyFileViewModel checkVm = null;
                // checkVm is assigned inside the action and used right after the call. This relies
                // on ShowSubBaseForm finishing the action before it returns, which every caller in
                // this class assumes when it reads variables set inside the action.
                ShowSubBaseForm(() =>
                {
                    checkVm = GetVM<CheckAndVerifyFileViewModel>();
                    checkVm.Init();
                    checkVm.CheckAndVerifyFileData(true);
                }, "正在检查文件...");

                WindowManager.ShowDialog(checkVm);
            }
        }

        /// <summary>
        /// 生成招标文件
        /// </summary>
        public void GenerateTenderFile()
        {
            var wordEditVm = GetVM<WordEditViewModel>(); // word编辑器视图模型           
            // The editor content is saved first, so that generation and any check below see the
            // latest text.
            wordEditVm.WordEditView.SaveCurrentWord();
            var vm = GetVM<GenerateTenderFileViewModel>();
            // Decision table: if IsCanGenrateFile is true, the dialog opens at once. If it is
            // false and forcing is not allowed, the user may cancel, or view the check, in which
            // case the dialog opens only if the flag became true. If forcing is allowed, the check
            // results are shown and the dialog opens regardless of the outcome.
            if (!vm.IsCanGenrateFile)
            {
                if (!vm.IsCanForceGenrate)
                {
                    if (MsgBoxResult.Cancel == this.MessageBoxService.Warning("文件检查不通过，是否查看结果?"))
                    {
                        return;
                    }
                    else
                    {
                        this.CheckFile();
                        // The flag is read again because running the check can change it on the
                        // same GenerateTenderFileViewModel.
                        if (!vm.IsCanGenrateFile)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    CheckFile();
                }
            }

            vm.Init();

            this.WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 设置系统自动保存
        /// </summary>
        public void SetSystemSave()
        {
            //设置系统自动保存时间
            timer.Stop();
            // The timer is stopped first, so a disabled auto-save leaves it stopped and a new
            // interval takes effect from a fresh start.
            var setParameterViewModel = GetVM<SetParameterViewModel>();
            // GetAutoSaveTime is used as the minutes field of the TimeSpan. For example, 5 gives a
            // tick every five minutes.
            this.timer.Interval = new TimeSpan(0, setParameterViewModel.GetAutoSaveTime(), 0);
            if (setParameterViewModel.GetIsCanAutoSaveTime())
            {
                timer.Start();
            }
        }

        /// <summary>
        /// 打开历史文件
        /// </summary>
        /// <param name="path"></param>
        public void OpenHistoryFile(string path)
        {
            // Both Yes (saved) and No (nothing saved) continue to load. Only Cancel keeps the
            // current project open.
            if (MsgBoxResult.Cancel != this.AskSaveFile())
            {
                LoadProject(path);
            }
        }

        /// <summary>
        /// 询问是否保存标书
        /// </summary>
        /// <returns></returns>
        public MsgBoxResult AskSaveFile()
        {
            // Returns Cancel only when the user cancels. It returns Yes only when the user chose
            // Yes and the save succeeded. Every other case returns No: no project, nothing
            // changed, the user declined, or the save returned false.
            if (null != this.CurrentProjectInfo)
            {
                var wordEditVm = this.GetVM<WordEditViewModel>();

                var isEditInfoNeedSave = false;
                // WordEditView is null until the editor view has been created. In that case only
                // the project's own change tracking decides whether to ask.
                if (wordEditVm.WordEditView != null)
                {
                    isEditInfoNeedSave = wordEditVm.WordEditView.IsEditInfoNeedSave();
                }
                //任何一个改变了，询问是否保存
                if (isEditInfoNeedSave ||
                    this.CurrentProjectInfo.IsValueChange() ||
                    (wordEditVm.WordEditView != null && wordEditVm.WordEditView.IsContentChanged()))
                {
                    //询问是否保存
                    var result = this.MessageBoxService.YesNoCancel("当前标书内容已经修改，是否保存?");
                    if (result == MsgBoxResult.Yes)
                    {
                        // Pending edits are pushed from the editor into the project before
                        // SaveBidderFileInfo writes the project file. Otherwise the saved file
                        // would miss the latest edits.
                        if (wordEditVm.WordEditView != null)
                        {
                            if (isEditInfoNeedSave)
                            {
                                wordEditVm.WordEditView.SaveEditInfo();
                            }
                            wordEditVm.WordEditView.SaveCurrentWord();
                        }

                        //保存文件
                        if (ProjectFileManager.Instance.SaveBidderFileInfo(this.CurrentProjectInfo))
                        {
                            return MsgBoxResult.Yes;
                        }
                        else
                        {
                            return MsgBoxResult.No;
                        }
                    }
                    // The Yes branch has already returned, so here result is either No, which
                    // falls through to the final return, or Cancel.
                    if (result == MsgBoxResult.Cancel)
                    {
                        //放弃
                        return result;
                    }

                }
            }

            return MsgBoxResult.No;
        }

        private bool SaveHistoryFile()
        {
            // A failed save shows an error, but the return inside the action leaves only the
            // lambda. The method therefore returns true in both cases, and ExitSystem goes on to
            // exit.
            ShowSubBaseForm(() =>
            {
                if (!ProjectFileManager.Instance.SaveBidderFileInfo(this.CurrentProjectInfo))
                {
                    this.MessageBoxService.Error("保存历史文件失败");
                    return;
                }
            }, "正在保存历史文件...");

            return true;
        }

        /// <summary>
        /// 创建文件
        /// </summary>
        public void CreateFile()
        {
            //文件是否需要保存
            if (MsgBoxResult.Cancel == this.AskSaveFile())
            {
                return;
            }

            // A dialog result of true means the user confirmed a template and a save path. Any
            // other value leaves the current state unchanged.
            var createFilerVm = GetVM<CreateFileViewModel>(true);
            createFilerVm.Init();
            var result = this.WindowManager.ShowDialog(createFilerVm);

            if (result == true)
            {
                // 如果是老的版本的话 请求老版本的生成方式  
                if (createFilerVm.SelectProject.IsOldTool)
                {
                    // Projects whose template is marked IsOldTool are handed to an external
                    // program instead of being created here. The program path comes from the
                    // "PrjExeFileName" app setting under the application base directory.
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    processStartInfo.UseShellExecute = true;
                    string PrjExeFileName = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["PrjExeFileName"];

                    processStartInfo.WorkingDirectory = Path.GetDirectoryName(PrjExeFileName);
                    processStartInfo.FileName = Path.GetFileName(PrjExeFileName);
                    // The save path is given the .ZBXMFJ extension before it is passed on. The
                    // arguments are the quoted path, this process id and the quoted project id,
                    // for example "D:\p\a.ZBXMFJ" 1234 "id".
                    createFilerVm.FileSavePath = Path.ChangeExtension(createFilerVm.FileSavePath, ".ZBXMFJ");
                    processStartInfo.Arguments = "\"" + createFilerVm.FileSavePath + "\" "
                        + Process.GetCurrentProcess().Id
                        + " \"" + createFilerVm.SelectProject.Id + "\"";
                    // The "runas" verb asks Windows to start the program elevated. This only works
                    // together with UseShellExecute = true, which is set above.
                    processStartInfo.Verb = "runas";//管理员身份运行
                    Process.Start(processStartInfo);
                    var win = this.GetView() as System.Windows.Window;
                    // The main window leaves the taskbar once the external program is launched.
                    win.ShowInTaskbar = false;

                    TabVisibleMain = System.Windows.Visibility.Visible;
                    ShowSubBaseForm(() =>
                    {
                        // The wait form stays up for about five seconds (50 steps of 100 ms).
                        // DoEvents keeps messages pumping meanwhile.
                        for (int i = 0; i < 50; i++)
                        {
                            Thread.Sleep(100);
                            EnvironmentTool.DoEvents();
                        }
                    }, "正在打开历史文件...");

                    return;
                }

                // The template key is TemplateFileName when it is set, otherwise ConfigTypeName.
                // When that key is "通用类清标", ConfigTypeName is used instead, so an empty
                // TemplateFileName with ConfigTypeName "X" gives "X".
                var configTypeName = string.IsNullOrEmpty(createFilerVm.SelectProject.TemplateFileName) ?
                    createFilerVm.SelectProject.ConfigTypeName : createFilerVm.SelectProject.TemplateFileName;
                if (configTypeName == "通用类清标")
                {
                    configTypeName = createFilerVm.SelectProject.ConfigTypeName;
                }
                CreateProject(createFilerVm.FileSavePath, configTypeName, createFilerVm.SelectProject.IsCusTemplate, createFilerVm.SelectProject.IndustryName, createFilerVm.SelectProject.IsCustEditTemplate, createFilerVm.SelectProject.ShowName);
            }
        }

        private void CreateProject(string savePath, string configTypeName, bool isCusTemplate, string industryName, bool isCustEditTemplate = false, string templateShowName = "")
        {
            // Creation, display and the first save all run behind one wait form. The
            // IndustryEdition attribute is written into the project config before ShowProject, so
            // the view is built with it already set.
            ShowSubBaseForm(() =>
            {
                ProjectFileManager.Instance.CreateTenderFile(savePath, configTypeName, isCusTemplate, industryName, isCustEditTemplate, templateShowName);
                this.CurrentProjectInfo.XElementConfig.SetAttributeValue("IndustryEdition", industryName);

                this.ShowProject(true);
                //自动保存文件
                ProjectFileManager.Instance.SaveBidderFileInfo(this.CurrentProjectInfo);
            }, "正在打开文件...");

            // OpenFilePath is set after the wait form closes. Its setter updates the title and
            // registers the path in the history.
            this.OpenFilePath = savePath;
            // The edition is read back from the attribute just written and turned into its enum
            // description for the status bar.
            var industry = EnumHelper.ParseEnum<IndustryEdition>(XmlHelper.GetXmlAttributeValue(this.CurrentProjectInfo.XElementConfig, "IndustryEdition"));
            this.VersionRemark = EnumHelper.GetEnumDescription(industry);
        }

        /// <summary>
        /// 显示项目视图
        /// </summary>
        public void ShowProject(bool isNewFile, bool isMustUpdateWord = false, bool isNotUpdateWord = false)
        {
            // The environment and main business object are chosen from the template type and
            // stored statically, where other view models use them. They must be set before the
            // upgrade and load steps below.
            BaseViewModel.ConfigEnv = BaseEnv.GetEnv(this.CurrentProjectInfo.TemplateFileType);
            StaticObj.MainBuss = VmBussFactory.CreateTenderMainBuss(this.CurrentProjectInfo.TemplateFileType, WindowManager, MessageBoxService);

            //如果需要升级，先升级文件
            var isUpdateFile = false;
            // Upgrading runs only when the project reports an UpdateType other than NoUpdate.
            // isUpdateFile then holds UpdateFile's result and steers the rest of the method.
            if (CurrentProjectInfo.UpdateType != UpdateType.NoUpdate)
            {
                isUpdateFile = StaticObj.MainBuss.UpdateFile(CurrentProjectInfo);
            }

            var needUpdateWord = false;//是否需要更新word
            // BeforeLoadData can request a Word refresh through needUpdateWord. That flag is one
            // of the inputs to the editor Init call below.
            StaticObj.UnusualBuss.BeforeLoadData(CurrentProjectInfo, isNewFile, out needUpdateWord);
            //加载项目数据
            StaticObj.MainBuss.LoadData(CurrentProjectInfo, isNewFile);

            //备份旧数据
            var oldData = this.CurrentProjectInfo.ProjectInfoList.Where(x => !string.IsNullOrEmpty(x.DefaultValue) && !string.IsNullOrEmpty(x.Value) && x.Value != x.DefaultValue && this.CurrentProjectInfo.SelectList.Any(y => y.Type == x.Type && y.OptionList.Any(z => z.Value == x.Value))).Select(x => new { x.Id, x.Value }).ToList();

            // The oldData snapshot above keeps Id and Value of every field whose value is
            // non-empty, differs from a non-empty default and appears as an option in a SelectList
            // entry of the same Type. For example, default "A" and value "B" with "B" offered in
            // that list is kept. After an upgrade these values are written back, because the
            // replayed commands may overwrite them.
            ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);

            #region 加载视图
            // The tabs are rebuilt from scratch, and the editor is added back further down.
            TabItems.Clear();

            var wordEditVm = GetVM<WordEditViewModel>(); // word编辑器视图模型 
            // An existing editor view has its info and compare panels hidden. Without a view, the
            // text control is preloaded through _wordOperate instead.
            if (wordEditVm.WordEditView != null)
            {
                wordEditVm.WordEditView.HideEditOrCheckInfo(true);
                wordEditVm.WordEditView.HideComparePanel();
            }
            else
            {
                _wordOperate.PreLoadTxControl();
            }
            ProjectFileManager.Instance.ReloadWordTemplateList(CurrentProjectInfo);
            // For a new file, each rich-text field with a SelectDocumentUrl is recorded as
            // WordFieldName to BaseDir plus url. The url is then cleared so it is not recorded
            // again. TryAdd keeps the first entry for a repeated field name.
            if (isNewFile)
            {
                //找到所有富文本字段，将说明字段文件登记到缓存中
                foreach (var item in this.CurrentProjectInfo.ProjectInfoList.Where(x => x.Type == Constants.RichTextFieldType))
                {
                    if (!string.IsNullOrEmpty(item.SelectDocumentUrl))
                    {
                        StaticObj.WordRichTextFieldBookmarkCache.TryAdd(item.WordFieldName, CurrentProjectInfo.BaseDir + item.SelectDocumentUrl);
                        item.SelectDocumentUrl = "";
                    }
                }
            }
            // The .ZBHTG path in LoadProject passes isNotUpdateWord, which skips any Word refresh.
            if (isNotUpdateWord)
            {
                wordEditVm.Init(false, false);
            }
            else
            {
                //第一次生成重新加载
                wordEditVm.Init((isNewFile && this.CurrentProjectInfo.TemplateFileType == TemplateFileType.FsCB) || isUpdateFile || isMustUpdateWord || needUpdateWord, !isUpdateFile);
            }
            // The rich-text cache only feeds the Init call above, so it is emptied right after.
            StaticObj.WordRichTextFieldBookmarkCache.Clear();
            var projectInfoVm = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false);
            // The project-info view is reinitialised only when its data may have changed, that is,
            // for a new or upgraded file.
            if (isUpdateFile || isNewFile)
            {
                projectInfoVm.Init(projectInfoVm.IsInWordPage);
            }
            if (isUpdateFile)
            {
                var filterProjectInfo = new List<string> { };
                // After an upgrade, every field whose value differs from its default replays the
                // commands from the first validate entry with that Id and a non-empty CommandName.
                foreach (var item in this.CurrentProjectInfo.ProjectInfoList.Where(x => x.DefaultValue != x.Value))
                {
                    var validateInfoStr = this.CurrentProjectInfo.ValidateList.Where(x => x.Id == item.Id && !string.IsNullOrEmpty(x.CommandName)).Select(x => x.CommandName).FirstOrDefault();
                    if (!string.IsNullOrEmpty(validateInfoStr))
                    {
                        // CommandName can hold several names separated by '|'. For example, "A|B"
                        // calls CallMethod("A", id, value) and then CallMethod("B", id, value).
                        foreach (var validateInfo in validateInfoStr.Split('|'))
                        {
                            if (!filterProjectInfo.Contains(validateInfo))
                            {
                                wordEditVm.PrjInfoTextVm.CallMethod(validateInfo, item.Id, item.Value);
                            }
                        }
                    }
                }
                //修改为选择的值
                foreach (var oldDataItem in oldData)
                {
                    // Each snapshot value is written back only when the field still exists and its
                    // value now differs. Fields missing from the upgraded project are skipped.
                    var newDataInfo = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == oldDataItem.Id);
                    if (newDataInfo != null && newDataInfo.Value != oldDataItem.Value)
                    {
                        newDataInfo.Value = oldDataItem.Value;
                    }
                }

                // The restored values are written into the Word document before AfterUpdate runs.
                projectInfoVm.SaveProjectInfoToWord(false);
                //主模块升级后的方法
                StaticObj.MainBuss.AfterUpdate(CurrentProjectInfo);
                // The configured update versions are copied into the current ones, marking the
                // project as brought up to the configured level. The editor and the project-info
                // view are then reinitialised on the upgraded data.
                this.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion = this.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion;
                this.CurrentProjectInfo.UpdateVersionInfo.CurrentRichUpdateVersion = this.CurrentProjectInfo.UpdateVersionInfo.ConfigRichUpdateVersion;
                wordEditVm.Init(false, false);
                projectInfoVm.Init(projectInfoVm.IsInWordPage);
            }
            else if (this.CurrentProjectInfo.IsCustEditTemplate && this.CurrentProjectInfo.UpdateVersionInfo.CurrentMustUpdateVersion != this.CurrentProjectInfo.UpdateVersionInfo.ConfigMustUpdateVersion)
            {
                //主模块升级后的方法
                StaticObj.MainBuss.AfterUpdate(CurrentProjectInfo);
                // Custom-edit templates whose must-update version differs from the configured one
                // also run AfterUpdate and receive the version stamps. They do not get the field
                // and command replay of the upgrade path.
                this.CurrentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion = this.CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion;
                this.CurrentProjectInfo.UpdateVersionInfo.CurrentRichUpdateVersion = this.CurrentProjectInfo.UpdateVersionInfo.ConfigRichUpdateVersion;
                wordEditVm.Init(false, false);
                projectInfoVm.Init(projectInfoVm.IsInWordPage);
            }
            this.TabItems.Add(wordEditVm);

            // The editor is the only tab added here, so it becomes the selected tab.
            this.SelectedTab = this.TabItems.FirstOrDefault();

            #endregion

            #region 设置状态信息

            IsCanOperation = true;
            // The status-bar text prefers TemplateShowVersion over ModelVersion, and
            // TemplateShowPrf over ModelDept.
            var modelVersion = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateShowVersion");
            if (string.IsNullOrEmpty(modelVersion))
            {
                modelVersion = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "ModelVersion");
            }
            var modelDept = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "TemplateShowPrf");
            if (string.IsNullOrEmpty(modelDept))
            {
                modelDept = XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "ModelDept");
            }
            // The full-width "（" is appended only when the department text has none. For example,
            // "D" becomes "D（", while a text already containing "（" is left as it is.
            if (!string.IsNullOrEmpty(modelDept) && !modelDept.Contains("（"))
            {
                modelDept = modelDept + "（";
            }
            var generateVm3 = GetVM<GenerateTenderFileViewModel>();
            // A freshly shown project starts out not cleared for generation. The generate and
            // submit paths must then pass a check or a force rule first.
            generateVm3.IsCanGenrateFile = false;

            ModelVersion = modelVersion + " " + modelDept;
            OpenFilePath = CurrentProjectInfo.OpenFilePath;
            // The bill-of-quantities button appears only for the three listed template types.
            // FSYCGC and ZZJZZKZZKT each have their own caption, and YCGC uses the third.
            GclqdVisibility = (CurrentProjectInfo.TemplateFileType == TemplateFileType.ZZJZZKZZKT
                                    || CurrentProjectInfo.TemplateFileType == TemplateFileType.YCGC
                                    || CurrentProjectInfo.TemplateFileType == TemplateFileType.FSYCGC) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            GclqdTitle = CurrentProjectInfo.TemplateFileType == TemplateFileType.FSYCGC ? "附带说明的工程量清单" :
                         CurrentProjectInfo.TemplateFileType == TemplateFileType.ZZJZZKZZKT ? "导入工程量清单" :
                         "导入工程量清单（含说明）";
            //设置软件种类
            if (this.IndustryEdition != IndustryEdition.Normal)
            {
                // In a non-Normal edition the remark comes from the project's own IndustryEdition
                // attribute.
                var industry = EnumHelper.ParseEnum<IndustryEdition>(XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "IndustryEdition"));
                this.VersionRemark = EnumHelper.GetEnumDescription(industry);
            }

            // Projects with imported Gt data always show the 国土版 description, overriding the value
            // set just above.
            if (TorreTecManager.HasImportGtChb(CurrentProjectInfo))
            {
                this.VersionRemark = EnumHelper.GetEnumDescription(IndustryEdition.国土版);
            }

            #endregion

            // The main area is revealed about one second later rather than immediately.
            var task = new DelayTask(1000);
            task.RunDelay(() =>
            {
                this.TabVisibleMain = System.Windows.Visibility.Visible; //显示主界面
            });
        }

        /// <summary>
        /// 关闭项目
        /// </summary>
        public void CloseProject()
        {
            // Cancel aborts the close. Only a No result drops
            // ProjectFileManager.CurrentBidderFileInfo. After a successful save (Yes) the
            // reference is kept while the UI below is still reset.
            var result = AskSaveFile();
            if (MsgBoxResult.Cancel == result)
            {
                return;
            }
            if (MsgBoxResult.No == result)
            {
                ProjectFileManager.CurrentBidderFileInfo = null;
            }
            GclqdVisibility = System.Windows.Visibility.Collapsed;
            IsCanOperation = false;
            TabVisibleMain = System.Windows.Visibility.Collapsed;
            ModelVersion = "";
            // Setting an empty path removes the closed file from the "OpenFileHistory" record and
            // restores the plain title.
            OpenFilePath = "";
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            //保存之前执行保存文本到xml 和word编辑器保存
            if (this.IsCanOperation)
            {
                // result2 and errorStr2 are filled inside the wait-form action and read after it
                // returns.
                var result2 = false;
                var errorStr2 = "";
                ShowSubBaseForm(() =>
                {
                    var wordEditVm = this.GetVM<WordEditViewModel>();
                    if (wordEditVm.WordEditView != null)
                    {
                        wordEditVm.WordEditView.SaveEditInfo();
                        wordEditVm.WordEditView.SaveCurrentWord();
                    }

                    // The attachment flag is cleared before the save, so the editor does not treat
                    // attachments as pending afterwards.
                    wordEditVm.IsAttachMentFileNeedSave = false;

                    try
                    {
                        result2 = ProjectFileManager.Instance.SaveBidderFileInfo(this.CurrentProjectInfo);
                    }
                    catch (Exception ex)
                    {
                        errorStr2 = ex.Message;
                    }
                }, "正在保存...");

                // When SaveBidderFileInfo returns false without throwing, errorStr2 is still empty
                // and the error shows only the plain failure text.
                if (result2)
                {
                    this.MessageBoxService.Info("保存成功");
                }
                else
                {
                    this.MessageBoxService.Error("保存失败" + errorStr2);
                }
            }
        }

        /// <summary>
        /// 另存为
        /// </summary>
        public void SaveAs()
        {
            string saveFilePath = "";
            this.MessageBoxService.ShowSaveFileDialog(Constants.ZbOpenFilter, ref saveFilePath);

            // An empty path means the dialog was cancelled, and nothing happens.
            if (!string.IsNullOrEmpty(saveFilePath))
            {
                // The path must end with Constants.ZbDataFileExt, compared case-insensitively.
                // Otherwise the user is warned and nothing is written.
                if (!saveFilePath.EndsWith(Constants.ZbDataFileExt, StringComparison.OrdinalIgnoreCase))
                {
                    this.MessageBoxService.Warning("请以" + Constants.ZbDataFileExt + "结尾");
                }
                else
                {
                    var wordEditVm = this.GetVM<WordEditViewModel>();
                    if (wordEditVm.WordEditView != null)
                    {
                        wordEditVm.WordEditView.SaveEditInfo();
                        wordEditVm.WordEditView.SaveCurrentWord();
                    }
                    wordEditVm.IsAttachMentFileNeedSave = false;
                    // After saving to the new path, the project is reloaded from it. The new path
                    // is not yet in "OpenFileHistory", so LoadProject accepts it, and the
                    // OpenFilePath setter then swaps the old path for the new one.
                    ProjectFileManager.Instance.SaveBidderFileInfo(this.CurrentProjectInfo, saveFilePath);
                    this.LoadProject(saveFilePath);
                }
            }
        }

        /// <summary>
        /// 打开备份目录
        /// </summary>
        public void OpenBack()
        {
            // With no open project, an empty project code is used to build the backup folder path.
            Process.Start("Explorer.exe", ConfigInfoManager.GetAutoSavePath(ConfigEnv.TenderBackUpDir, this.CurrentProjectInfo != null ? this.CurrentProjectInfo.ProjectCode : ""));
        }

        /// <summary>
        /// 参数设置
        /// </summary>
        public void ParameterSetting()
        {
            var vm = GetVM<SetParameterViewModel>();

            this.WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 导入基础信息
        /// </summary>
        public void ImportBaseInfo()
        {
            var filter = "基础信息文件(*.xml)|*.xml";
            var filepath = MessageBoxService.ShowOpenFileDialog(filter);
            string errorInfo = null;
            if (!string.IsNullOrEmpty(filepath))
            {
                // ImportBaseInfo reports success as a bool and fills errorInfo, which is shown as
                // is when it fails.
                if (ConfigInfoManager.ImportBaseInfo(filepath, ConfigEnv.TenderBaseInfoConfigXmlPath, ref errorInfo))
                {
                    this.MessageBoxService.Info("导入基础信息成功！");
                }
                else
                {
                    this.MessageBoxService.Error(errorInfo);
                }
            }
        }

        /// <summary>
        /// 导出基础信息
        /// </summary>
        public void ExportBaseInfo()
        {
            var filepath = "";
            var filter = "基础信息文件(*.xml)|*.xml";
            string errorInfo = null;
            // The export runs only when the save dialog returns true.
            if (MessageBoxService.ShowSaveFileDialog(filter, ref filepath))
            {
                if (ConfigInfoManager.ExportBaseInfo(filepath, ConfigEnv.TenderBaseInfoConfigXmlPath, ref errorInfo))
                {
                    this.MessageBoxService.Info("导出基础信息成功！");
                }
                else
                {
                    this.MessageBoxService.Error(errorInfo);
                }
            }
        }

        /// <summary>
        /// 文档搜索
        /// </summary>
        public void WordSearch()
        {
            var wordEditVm = this.GetVM<WordEditViewModel>();
            wordEditVm.ShowWordSearch();
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        public void OpenFile()
        {
            //文件是否需要保存
            if (MsgBoxResult.Cancel == this.AskSaveFile())
            {
                return;
            }

            // The filter lists a single extension, chosen by edition. For example, with extension
            // ".x" the filter is "工程文件(*.x)|*.x".
            var filter = string.Format("工程文件(*{0})|*{0}",
                this.IndustryEdition == IndustryEdition.国土版 ? Constants.ZbOpenFileExt_Gt : Constants.ZbOpenFileExt);
            var filepath = MessageBoxService.ShowOpenFileDialog(filter);
            if (!string.IsNullOrEmpty(filepath))
            {
                this.LoadProject(filepath);
            }
        }

        public void LoadProject(string filePath)
        {
            // A history entry can point at a file that has since been removed, so existence is
            // checked first.
            if (!File.Exists(filePath))
            {
                this.MessageBoxService.Warning("文件已经被删除！");
                return;
            }

            //获取历史文件列表
            var historyDataInfos = DataHistoryManager.GetData("OpenFileHistory");
            // "OpenFileHistory" holds each path registered by the OpenFilePath setter, including
            // the current one. Reopening the file that is already shown is therefore refused too.
            if (historyDataInfos.Contains(filePath))
            {
                this.MessageBoxService.Warning("文件已经打开，请关闭原先打开的文件！");
                return;
            }

            // The extension is upper-cased so that the comparisons below, which use upper-case
            // literals, ignore case.
            var ext = Path.GetExtension(filePath).ToUpper();
            // The packages the preview has a layout for open read-only in a preview tab. Menus are
            // disabled and no project is loaded.
            if (OutputFilePreviewBaseViewModel.PreviewExtensions.Contains(ext))
            {
                IsCanOperation = false;
                ModelVersion = "";
                // Setting OpenFilePath also registers the previewed file in the history, even
                // though no project is loaded.
                OpenFilePath = filePath;
                TabVisibleMain = System.Windows.Visibility.Visible;

                TabItems.Clear();
                ShowSubBaseForm(() =>
                {
                    // 创建视图
                    var vm = GetVM<OutputFilePreviewViewModel>(true);
                    vm.Init(filePath);
                    TabItems.Add(vm);
                    this.SelectedTab = this.TabItems.FirstOrDefault();
                }, "正在打开项目...");
            }
            else if (ext == ".ZBXMFJ")
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.UseShellExecute = true;
                string PrjExeFileName = AppDomain.CurrentDomain.BaseDirectory + ConfigurationManager.AppSettings["PrjExeFileName"];

                processStartInfo.WorkingDirectory = Path.GetDirectoryName(PrjExeFileName);
                processStartInfo.FileName = Path.GetFileName(PrjExeFileName);
                // The external program receives the file path and this process id. LoadProject's
                // default branch later uses a linked process id from the start parameters to close
                // such a program.
                processStartInfo.Arguments = "\"" + filePath + "\" " + Process.GetCurrentProcess().Id + "\"";
                processStartInfo.Verb = "runas";//管理员身份运行
                Process.Start(processStartInfo);
                var win = this.GetView() as System.Windows.Window;
                win.ShowInTaskbar = false;

                ShowSubBaseForm(() =>
                {
                    // The wait form stays up for about five seconds (50 steps of 100 ms) while
                    // messages are pumped.
                    for (int i = 0; i < 50; i++)
                    {
                        Thread.Sleep(100);
                        EnvironmentTool.DoEvents();
                    }
                }, "正在打开项目...");
            }
            else if (ext == ".ZBHTG")
            {
                try
                {
                    TorreTecManager.IsGtChb(filePath);
                    // A new project is created from the chosen template, and the package's data is
                    // then filled into it. Any exception in these steps is reported as a load
                    // failure.
                    var createFile = GetVM<CreateFileViewModel>(true);
                    createFile.Init();
                    var result = this.WindowManager.ShowDialog(createFile);
                    if (result == true)
                    {
                        // The template key is chosen the same way as in CreateFile, including the
                        // "通用类清标" fallback to ConfigTypeName.
                        var configTypeName = string.IsNullOrEmpty(createFile.SelectProject.TemplateFileName) ?
                            createFile.SelectProject.ConfigTypeName : createFile.SelectProject.TemplateFileName;
                        if (configTypeName == "通用类清标")
                        {
                            configTypeName = createFile.SelectProject.ConfigTypeName;
                        }

                        ShowSubBaseForm(() =>
                        {
                            ProjectFileManager.Instance.CreateTenderFile(createFile.FileSavePath, configTypeName, createFile.SelectProject.IsCusTemplate, createFile.SelectProject.IndustryName, createFile.SelectProject.IsCustEditTemplate, createFile.SelectProject.ShowName);

                            // The project is shown as new without refreshing Word. GetGtZbData
                            // then fills it from the package, and the result is saved through
                            // GtZbInfoViewModel.
                            this.ShowProject(true, false, true);

                            var gtVm = GetVM<GtZbInfoViewModel>();
                            string msg = null;
                            var result2 = TorreTecManager.GetGtZbData(this.CurrentProjectInfo, filePath, out msg);
                            gtVm.LoadData(result2, msg);
                            gtVm.SaveGtZbInfo();

                            // The attribute is read back after the wait form to set VersionRemark,
                            // and the project is saved with it.
                            this.CurrentProjectInfo.XElementConfig.SetAttributeValue("IndustryEdition", 1);
                            //自动保存文件
                            ProjectFileManager.Instance.SaveBidderFileInfo(this.CurrentProjectInfo);
                        }, "正在加载招标文件...");

                        OpenFilePath = createFile.FileSavePath;
                        var industry = EnumHelper.ParseEnum<IndustryEdition>(XmlHelper.GetXmlAttributeValue(CurrentProjectInfo.XElementConfig, "IndustryEdition"));
                        VersionRemark = EnumHelper.GetEnumDescription(industry);
                    }
                }
                catch (Exception ex)
                {
                    this.MessageBoxService.Error("加载招标文件失败：" + ex.Message);
                }
            }
            else
            {
                ShowSubBaseForm(() =>
                {
                    // When this instance was started by another process with a linked process id,
                    // that process is killed once. StartParameter is then cleared, so later loads
                    // skip this step.
                    if (null != BaseEnv.StartParameter && BaseEnv.StartParameter.LinkProcessId != 0)
                    {
                        //杀死生成该标书的进程
                        var process = EnvironmentTool.GetProcById(BaseEnv.StartParameter.LinkProcessId);
                        if (process != null)
                        {
                            process.Kill();
                        }
                        BaseEnv.StartParameter = null;
                    }

                    try
                    {
                        // A null result means the content could not be read. The user is told and
                        // CloseProject resets the UI.
                        var bidderFileInfo = ProjectFileManager.Instance.OpenTenderProject(filePath);
                        if (bidderFileInfo == null)
                        {
                            this.MessageBoxService.Error("打开文件失败，文件内容无法识别！");
                            this.CloseProject();
                            return;
                        }

                        // 国土版文件只能在国土版中打开
                        if (bidderFileInfo.IndustryName == "1" || TorreTecManager.HasImportGtChb(bidderFileInfo))
                        {
                            // Edition matrix: a file marked "1" or carrying imported Gt data needs
                            // the 国土版 menu, which the constructor shows only in that edition. A
                            // file not marked "1" is refused in 国土版, so a Gt-data file without the
                            // "1" mark fails the second test.
                            if (this.ImportTorreTecMenuVisible != System.Windows.Visibility.Visible)
                            {
                                this.MessageBoxService.Error("该文件为国土版文件，请使用国土版工具打开！");
                                this.CloseProject();
                                return;
                            }
                        }
                        if (bidderFileInfo.IndustryName != "1" && this.ImportTorreTecMenuVisible == System.Windows.Visibility.Visible)
                        {
                            this.MessageBoxService.Error("该文件不是国土版文件，请使用标准版工具打开！");
                            this.CloseProject();
                            return;
                        }

                        // The file's IndustryName is overwritten with the running edition as its
                        // integer text.
                        bidderFileInfo.IndustryName = ((int)this.IndustryEdition).ToString();
                        // The project is set before ShowProject runs, because ShowProject reads
                        // CurrentProjectInfo throughout.
                        ProjectFileManager.CurrentBidderFileInfo = bidderFileInfo;
                        this.ShowProject(false);
                        this.OpenFilePath = filePath;
                    }
                    catch (Exception ex)
                    {
                        // CustomError messages are shown unchanged. Any other exception gets the
                        // "open failed" prefix.
                        if (ex is CustomError)
                        {
                            this.MessageBoxService.Error(ex.Message);
                        }
                        else
                        {
                            this.MessageBoxService.Error("打开文件失败：" + ex.Message);
                        }
                        this.CloseProject();
                    }
                }, "正在打开项目...");
            }
        }

        /// <summary>
        /// 其他工具开启方式
        /// </summary>
        public void OtherProcessStart()
        {
            // The start parameters are copied to a local first, because BaseEnv.StartParameter is
            // set to null below while FilePath and ConfigTypeId are still needed.
            var startParameter = BaseEnv.StartParameter;
            if (startParameter.StartType == StartType.编辑模式)
            {
                // Edit mode goes through LoadProject, which kills the linked process itself.
                this.LoadProject(startParameter.FilePath);
            }
            else if (startParameter.StartType == StartType.代做项目编辑)
            {
                if (null != BaseEnv.StartParameter && BaseEnv.StartParameter.LinkProcessId != 0)
                {
                    //杀死生成该标书的进程
                    var process = EnvironmentTool.GetProcById(BaseEnv.StartParameter.LinkProcessId);
                    if (process != null)
                    {
                        // The linked process is killed before the project is created, so the two
                        // tools do not work on the same project.
                        process.Kill();
                    }
                    BaseEnv.StartParameter = null;
                }

                // 代做项目编辑
                var createFileVm = this.GetVM<CreateFileViewModel>();
                // The template is looked up by ConfigTypeId in the configurations loaded by Init.
                // Unlike CreateFile, the "通用类清标" fallback is not applied, and the custom-edit flag
                // and display name keep their defaults.
                createFileVm.Init();
                var selectProject = createFileVm.AllProjectConfigs.FirstOrDefault(x => x.Id == startParameter.ConfigTypeId);

                this.CreateProject(startParameter.FilePath, string.IsNullOrEmpty(selectProject.TemplateFileName) ?
                    selectProject.ConfigTypeName : selectProject.TemplateFileName, selectProject.IsCusTemplate, selectProject.IndustryName);
            }
        }

        /// <summary>
        /// 打开技术附件
        /// </summary>
        public void OpenBidAttachment()
        {
            // The attachment dialog's view model is chosen by the current template type.
            var vm = VmBussFactory.CreateAttachmentFileUploadViewModel(this.CurrentProjectInfo.TemplateFileType);
            this.WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 打开项目信息
        /// </summary>
        public void OpenProjectInfo()
        {
            var wordEditVm = GetVM<WordEditViewModel>();
            // Like CheckFile, the info panel is shown inside the editor when the view exists.
            // Otherwise a fresh ProjectInfoViewModel opens as a dialog.
            if (wordEditVm.WordEditView != null)
            {
                wordEditVm.WordEditView.ShowEditInfo();
            }
            else
            {
                var vm = GetNewVM<ProjectInfoViewModel>(true);
                vm.Init(false, false);
                WindowManager.ShowDialog(vm);
            }
        }

        /// <summary>
        /// 项目信息复用
        /// </summary>
        public void ShowProjectReuse()
        {
            try
            {
                ThreadSafeObservableCollection<ProjectNumberInfo> projectNumberList;
                ThreadSafeObservableCollection<ProjectTable> projectWorkingHoursList;
                // A false result ends quietly unless the business layer supplied an error text.
                // Any exception becomes a generic warning.
                if (!StaticObj.MainBuss.ReadProjectDataFormFile(out projectNumberList, out projectWorkingHoursList, out string errorInfo))
                {
                    if (!string.IsNullOrEmpty(errorInfo))
                    {
                        this.MessageBoxService.Warning(errorInfo);
                    }
                    return;
                }

                var vm = GetVM<ProjectReuseInfoViewModel>(true);
                vm.Init(projectNumberList, projectWorkingHoursList);
                this.WindowManager.ShowDialog(vm);
            }
            catch
            {
                this.MessageBoxService.Warning("导入失败!");
            }
        }

        #region 属性相关

        #region 状态栏相关

        private void SetOpenFileHistory(string openFilePath)
        {
            //先放进历史
            if (!string.IsNullOrEmpty(openFilePath))
            {
                //加载最新的历史文件
                var historyFileList = ConfigInfoManager.AddOpenFileHistory(openFilePath);
                // The OpenFilePath setter calls this before it assigns the field, so _openFilePath
                // still holds the previous path. Switching from A to B adds B to the recent list,
                // removes A from "OpenFileHistory" and adds B. Switching from B to an empty path
                // only removes B.
                this.HistoryItem.ResetList(historyFileList);
                if (!string.IsNullOrEmpty(this._openFilePath))
                {
                    DataHistoryManager.RemoveData("OpenFileHistory", this._openFilePath);
                }
                DataHistoryManager.AddData("OpenFileHistory", openFilePath);
            }
            else
            {
                if (!string.IsNullOrEmpty(this._openFilePath))
                {
                    DataHistoryManager.RemoveData("OpenFileHistory", this._openFilePath);
                }
            }
        }

        public readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// 状态栏模板名称
        /// </summary>
        public string ModelVersion
        {
            get { return this._modelVersion; }
            set
            {
                // Like the other properties here, the setter returns early on an ordinal-equal
                // value, so bindings see a change notification only when the text really differs.
                if (String.Equals(this._modelVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._modelVersion = value;
                OnPropertyChanged(() => ModelVersion);
            }
        }

        private string _modelVersion;

        /// <summary>
        /// 主标题
        /// </summary>
        public string MainTitle
        {
            get { return this._mainTitle; }
            set
            {
                if (String.Equals(this._mainTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._mainTitle = value;
                OnPropertyChanged(() => MainTitle);
            }
        }

        private string _mainTitle;

        public Visibility IsUnEnableVisibility
        {
            get { return this._isUnEnableVisibility; }
            set
            {
                if (_isUnEnableVisibility == value)
                {
                    return;
                }

                this._isUnEnableVisibility = value;
                OnPropertyChanged(() => IsUnEnableVisibility);
            }
        }

        private Visibility _isUnEnableVisibility;


        /// <summary>
        /// 菜单是否可用
        /// </summary>
        public bool IsCanOperation
        {
            get { return this._isCanOperation; }
            set
            {
                // The comparison uses the getter, which reads the same field.
                if (IsCanOperation == value)
                {
                    return;
                }

                this._isCanOperation = value;
                OnPropertyChanged(() => IsCanOperation);


                // Disabling hides the menu images and sets the gray "#A1A7AB" foreground. Enabling
                // shows the images with "White". Both happen only when the value actually changes.
                if (!value)
                {
                    //菜单按钮换色
                    MenuImageVisibility = System.Windows.Visibility.Collapsed;
                    ButtonForeground = "#A1A7AB";
                }
                else
                {
                    //菜单按钮换色
                    MenuImageVisibility = System.Windows.Visibility.Visible;
                    ButtonForeground = "White";
                }
            }
        }

        private bool _isCanOperation;

        /// <summary>
        /// 菜单显示颜色
        /// </summary>
        public Visibility MenuImageVisibility
        {
            get { return this._menuImageVisibility; }
            set
            {
                if (_menuImageVisibility == value)
                {
                    return;
                }

                this._menuImageVisibility = value;
                OnPropertyChanged(() => MenuImageVisibility);
            }
        }

        private Visibility _menuImageVisibility;

        /// <summary>
        /// 显示按钮
        /// </summary>
        public string ButtonForeground
        {
            get { return this._buttonForeground; }
            set
            {
                if (String.Equals(this._buttonForeground, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._buttonForeground = value;
                OnPropertyChanged(() => ButtonForeground);
            }
        }

        private string _buttonForeground;

        /// <summary>
        /// 技术标文件全名（包含路径）
        /// </summary>
        public string OpenFilePath
        {
            get { return this._openFilePath; }
            set
            {
                if (String.Equals(this._openFilePath, value, StringComparison.Ordinal))
                {
                    return;
                }
                // An empty path gives the plain title. Otherwise the path is added to the title in
                // 【】 brackets after the version.
                if (string.IsNullOrEmpty(value))
                {
                    this.MainTitle = string.Format("文件验证工具端Ver-{0}", Assembly.GetEntryAssembly().GetName().Version);
                }
                else
                {
                    this.MainTitle = string.Format("文件验证工具端Ver-{0}【{1}】", Assembly.GetEntryAssembly().GetName().Version, value);
                }
                // History is updated before the field changes, because SetOpenFileHistory needs
                // the old value to remove it from "OpenFileHistory".
                SetOpenFileHistory(value);
                this._openFilePath = value;
                OnPropertyChanged(() => OpenFilePath);
            }
        }

        private string _openFilePath;

        /// <summary>
        /// 自动保存状态
        /// </summary>
        public string SystemSaveSatet
        {
            get { return this._systemSaveSatet; }
            set
            {
                if (String.Equals(this._systemSaveSatet, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._systemSaveSatet = value;
                OnPropertyChanged(() => SystemSaveSatet);
            }
        }

        private string _systemSaveSatet;

        #endregion

        #region IbidderMainView相关

        /// <summary>
        /// 主界面是否显示
        /// </summary>
        public Visibility TabVisibleMain
        {
            get { return this._tabVisibleMain; }
            set
            {
                if (_tabVisibleMain == value)
                {
                    return;
                }

                this._tabVisibleMain = value;
                OnPropertyChanged(() => TabVisibleMain);
            }
        }

        private Visibility _tabVisibleMain;

        /// <summary>
        /// 选择页
        /// </summary>
        public int TabSelectPageMain
        {
            get { return this._tabSelectPageMain; }
            set
            {
                if (_tabSelectPageMain == value)
                {
                    return;
                }

                this._tabSelectPageMain = value;
                OnPropertyChanged(() => TabSelectPageMain);
            }
        }

        private int _tabSelectPageMain;

        /// <summary>
        /// 最近打开文件列表
        /// </summary>
        public ThreadSafeObservableCollection<KeyValueItem> HistoryItem
        {
            get { return this._historyItem; }
            set
            {
                if (Equals((object)this._historyItem, value) != true)
                {
                    this._historyItem = value;
                    OnPropertyChanged(() => HistoryItem);
                }
            }
        }

        private ThreadSafeObservableCollection<KeyValueItem> _historyItem = new ThreadSafeObservableCollection<KeyValueItem>();

        /// <summary>
        /// Set once in the constructor from the app settings and never changed afterwards.
        /// </summary>
        private IndustryEdition IndustryEdition;

        #endregion



        /// <summary>
        /// 页面
        /// </summary>
        public BindableCollection<ITabItem> TabItems
        {
            get { return this._tabItems; }
            set
            {
                if (object.Equals((object)this._tabItems, value) != true)
                {
                    // The backing field is readonly, so the setter copies the given items into the
                    // existing collection instead of replacing it. Bindings keep the same
                    // instance, and the notification is raised anyway.
                    if (_tabItems != null)
                    {
                        _tabItems.Clear();
                        _tabItems.AddRange(value);
                    }

                    OnPropertyChanged(() => TabItems);
                }
            }
        }
        private readonly BindableCollection<ITabItem> _tabItems = new BindableCollection<ITabItem>();

        /// <summary>
        /// 选择页
        /// </summary>
        public IScreen SelectedTab
        {
            get { return this._selectedTab; }
            set
            {
                if (object.Equals((object)this._selectedTab, value) != true)
                {
                    this._selectedTab = value;
                    OnPropertyChanged(() => SelectedTab);
                }
            }
        }
        private IScreen _selectedTab;

        /// <summary>
        /// word业务处理
        /// </summary>
        public IWordOperate _wordOperate;


        /// <summary>
        /// 只有国土版
        /// </summary>
        public Visibility ImportTorreTecMenuVisible
        {
            get { return this._importTorreTecMenuVisible; }
            set
            {
                if (_importTorreTecMenuVisible == value)
                {
                    return;
                }

                this._importTorreTecMenuVisible = value;
                OnPropertyChanged(() => ImportTorreTecMenuVisible);
            }
        }
        private Visibility _importTorreTecMenuVisible = System.Windows.Visibility.Collapsed;

        /// <summary>
        /// 只有站点模式
        /// </summary>
        public Visibility TemplateEditVisibility
        {
            get { return this._templateEditVisibility; }
            set
            {
                if (_templateEditVisibility == value)
                {
                    return;
                }

                this._templateEditVisibility = value;
                OnPropertyChanged(() => TemplateEditVisibility);
            }
        }
        private Visibility _templateEditVisibility = System.Windows.Visibility.Collapsed;

        public Visibility SubmitTorreTecMenuVisible
        {
            get { return this._submitTorreTecMenuVisible; }
            set
            {
                if (_submitTorreTecMenuVisible == value)
                {
                    return;
                }

                this._submitTorreTecMenuVisible = value;
                OnPropertyChanged(() => SubmitTorreTecMenuVisible);
            }
        }
        private Visibility _submitTorreTecMenuVisible = System.Windows.Visibility.Collapsed;

        /// <summary>
        /// 工程量清单按钮
        /// </summary>
        public Visibility GclqdVisibility
        {
            get { return this._gclqdVisibility; }
            set
            {
                if (_gclqdVisibility == value)
                {
                    return;
                }

                this._gclqdVisibility = value;
                OnPropertyChanged(() => GclqdVisibility);
            }
        }
        private Visibility _gclqdVisibility = System.Windows.Visibility.Collapsed;

        public string GclqdTitle
        {
            get { return this._gclqdTitle; }
            set
            {
                if (String.Equals(this._gclqdTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._gclqdTitle = value;
                OnPropertyChanged(() => GclqdTitle);
            }
        }
        private string _gclqdTitle;


        public string VersionRemark
        {
            get { return this._versionRemark; }
            set
            {
                if (String.Equals(this._versionRemark, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._versionRemark = value;
                OnPropertyChanged(() => VersionRemark);
            }
        }
        private string _versionRemark;

        public string CurrentUserName
        {
            get { return this._currentUserName; }
            set
            {
                if (String.Equals(this._currentUserName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._currentUserName = value;
                OnPropertyChanged(() => CurrentUserName);

                // IsLogin follows the user name, and ExitSystem uses it to decide whether to log
                // out.
                IsLogin = !string.IsNullOrEmpty(this._currentUserName) && this._currentUserName != "";
            }
        }
        private string _currentUserName = "";

        public bool IsLogin
        {
            get { return this._isLogin; }
            set
            {
                if (_isLogin == value)
                {
                    return;
                }

                this._isLogin = value;
                OnPropertyChanged(() => IsLogin);
            }
        }
        private bool _isLogin = false;

        #endregion

        #region 功能按钮相关

        /// <summary>
        /// 登录
        /// </summary>
        public void Login()
        {
            var loginVm = GetVM<LoginViewModel>();
            this.WindowManager.ShowDialog(loginVm);
        }

        /// <summary>
        /// 导入国土资源数据
        /// </summary>
        public void ImportGtZbData()
        {
            // The dialog filter accepts only a file named ZBGT.XML.
            string filepath = this.MessageBoxService.ShowOpenFileDialog("招标主文件(ZBGT.XML)|ZBGT.XML");
            if (!string.IsNullOrEmpty(filepath))
            {
                try
                {
                    var vm = GetVM<GtZbInfoViewModel>();
                    string msg = null;
                    // The data is parsed into the project held by GtZbInfoViewModel, and the
                    // dialog shows it together with any message from parsing.
                    var result = TorreTecManager.GetGtZbData(vm.CurrentProjectInfo, filepath, out msg);
                    vm.LoadData(result, msg);
                    var dialogResult = this.WindowManager.ShowDialog(vm);
                    if (dialogResult == true)
                    {
                        // 加载相关的文件
                        if (TorreTecManager.HasChbDoc(vm.CurrentProjectInfo))
                        {
                            // After the user confirms, the attachment list opens only when the
                            // project has Chb documents.
                            OpenGtAttachment();
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.MessageBoxService.Error("国土数据解析失败：" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 创建pdf文件
        /// </summary>
        public void CreateGtPdfFile()
        {
            var wordEditVm = GetVM<WordEditViewModel>(); // word编辑器视图模型 
            if (wordEditVm.WordEditView != null)
            {
                //保存文件修改
                wordEditVm.WordEditView.SaveEditInfo();
                wordEditVm.WordEditView.SaveCurrentWord();
            }

            // 先检查文件是否检查通过
            var vm = GetVM<GenerateTenderFileViewModel>();
            // Unlike GenerateTenderFile, a file that may be forced proceeds without showing the
            // check results. If forcing is not allowed, the user either cancels or views the
            // check, and continues only if it passes.
            if (!vm.IsCanGenrateFile && !vm.IsCanForceGenrate)
            {
                if (MsgBoxResult.Cancel == this.MessageBoxService.Warning("文件检查不通过，是否查看结果?"))
                {
                    return;
                }
                else
                {
                    this.CheckFile();
                    if (!vm.IsCanGenrateFile)
                    {
                        return;
                    }
                }
            }

            string fileName = "";
            // An empty name means the save dialog was cancelled, and no PDF is made.
            this.MessageBoxService.ShowSaveFileDialog("PDF文件(*.pdf)|*.pdf", ref fileName);

            if (!string.IsNullOrEmpty(fileName))
            {
                bool result = false;
                ShowSubBaseForm(() =>
                {
                    try
                    {
                        // Any exception from PDF generation or the quality call below is caught,
                        // and the inner exception's message is preferred when there is one.
                        wordEditVm.GenerateProjectPdf(fileName);

                        //首先要判断查看是否需要调用查看
                        if (ConfigurationManager.AppSettings["QualityOpen"] != "false")
                        {
                            // The quality data is sent unless QualityOpen is exactly "false", so a
                            // missing setting sends it too. The value taken is that of the first
                            // field matching any of the four conditions, or null if none does.
                            var jikuang = this.CurrentProjectInfo.ProjectInfoList.Where(x => x.ZbdlAttributeType == "all" || x.SyncFieldName == "projectPykczzh" || x.Name == "品优酷预制产品涉及的专利情况" || x.Name == "其他专业PPP机况覆盖范围").Select(x => x.Value).FirstOrDefault();
                            var base64 = JsonHelper.ReplaceString(jikuang);
                            // The JSON is built by concatenation. Only the field value passes
                            // through JsonHelper.ReplaceString first, and the key "jikuang " keeps
                            // its trailing space as written.
                            var obj = "{\"projectCode\":\""
                                + this.CurrentProjectInfo.ProjectCode
                                + "\",\"jikuang \":\""
                                + base64
                                + "\",\"time\":\"" + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss")
                                + "\",\"handPDF\":\"False\",\"response\":\"true\"}";
                            Zenrefen.BaseInfoCheck.BaseInfoCheck.CheckData("BaseInfoCheck", obj);
                        }
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        this.MessageBoxService.Error("导出PDF失败：" + (null == ex.InnerException ? ex.Message : ex.InnerException.Message));
                        result = false;
                    }
                }, "正在生成pdf文件...");

                if (result)
                {
                    this.MessageBoxService.Info("导出pdf成功!");
                }
            }
        }

        /// <summary>
        /// 生成并提交国土资源数据包
        /// </summary>
        public void SubmitTorreTec()
        {
            // The submit actions require a logged-in user with internal Gt permission, and show a
            // warning otherwise.
            if (null == BaseEnv.CurrentUser)
            {
                this.MessageBoxService.Warning("请先登录后再进行此操作");
                return;
            }
            if (null == BaseEnv.CurrentUser)
            {
                return;
            }
            if (!BaseEnv.CurrentUser.HasZbGtInternalPermission())
            {
                this.MessageBoxService.Warning("您没有权限上传国土数据资源包");
                return;
            }

            var generateVm = GetVM<GenerateTenderFileViewModel>();
            // 先检查文件是否检查通过
            if (!generateVm.IsCanGenrateFile && !generateVm.IsCanForceGenrate)
            {
                // The check gate is the same as in CreateGtPdfFile.
                if (MsgBoxResult.Cancel == this.MessageBoxService.Warning("文件检查不通过，是否查看结果?"))
                {
                    return;
                }
                else
                {
                    this.CheckFile();
                    if (!generateVm.IsCanGenrateFile)
                    {
                        return;
                    }
                }
            }

            //执行导出的任务
            ShowSubBaseForm(() =>
            {
                try
                {
                    // The PDF is written under a new GUID in the temp folder, so repeated submits
                    // never collide.
                    var savePath = Path.GetTempPath() + @"\" + Guid.NewGuid() + ".pdf";
                    var wordEditVm = GetVM<WordEditViewModel>(); // word编辑器视图模型 
                    if (wordEditVm.WordEditView != null)
                    {
                        wordEditVm.WordEditView.SaveCurrentWord();
                    }
                    //先生成pdf文件
                    wordEditVm.GenerateProjectPdf(savePath);

                    // 恢复比对前的合同范本
                    if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ZZJZZKZZKT ||
                        this.CurrentProjectInfo.TemplateFileType == TemplateFileType.QSZZGC &&
                        !this.CurrentProjectInfo.ValidateList.Any(x => x.IsHtField == true))
                    {
                        // Because && binds tighter than ||, this restore applies to ZZJZZKZZKT, or
                        // to QSZZGC without any IsHtField validate entry. The backup is the first
                        // template document renamed with "_before_compare". When the backup
                        // exists, its "招标范本" part is exported to 招标范本.doc in BaseDir.
                        var sourceHtDoc = this.CurrentProjectInfo.BaseDir + wordEditVm.WordTemplateList.Select(x => x.DocumentUrl).FirstOrDefault();
                        var sourceHtDocBak = FileHelper.ChangeFileName(sourceHtDoc, Path.GetFileNameWithoutExtension(sourceHtDoc) + "_before_compare");
                        if (File.Exists(sourceHtDocBak))
                        {
                            var comparedDoc = this.CurrentProjectInfo.BaseDir + @"\招标范本.doc";
                            _wordOperate.ExportDoc(sourceHtDocBak, comparedDoc, "招标范本", DocType.Bidder, true);
                        }
                    }

                    // Templates with a contract chapter, and the two listed types, get their
                    // contract clauses refreshed. The cached field, checkbox and table values are
                    // written into 招标范本.doc, but only when a contract was imported.
                    if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ZZJZZKZZKT ||
                        this.CurrentProjectInfo.TemplateFileType == TemplateFileType.QSZZGC ||
                        generateVm.CurrentProjectInfo.WordTemplateConfigList.Any(x => x.IsHtChapter == true))
                    {
                        if (TorreTecManager.HasImportHt(this.CurrentProjectInfo))
                        {
                            //这里需要先更新合同条款word到当前目录
                            wordEditVm.WordEditBuss.PrepareWordFieldText(this.CurrentProjectInfo, null);
                            // PrepareWordFieldText fills the static caches that UpdateAllWord then
                            // writes into the document. The order of these two calls matters.
                            var mainDoc = generateVm.CurrentProjectInfo.BaseDir + @"\招标范本.doc";
                            _wordOperate.UpdateAllWord(mainDoc, this.CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                        }
                    }

                    // tdResult stays empty unless the contract post succeeds, because the tender
                    // data and PDF are posted only after it.
                    var htResult = "";
                    var tdResult = "";
                    //上传数据
                    if (TorreTecManager.PostHtResultData(generateVm.CurrentProjectInfo, out htResult))
                    {
                        // The tender data is posted together with the PDF generated above.
                        TorreTecManager.PostZbResultData(generateVm.CurrentProjectInfo, savePath, out tdResult);
                    }

                    // The template name prefers TemplateShowVersion and falls back to
                    // ModelVersion.
                    var configTypeName = XmlHelper.GetXmlAttributeValue(generateVm.CurrentProjectInfo.XElementConfig, "TemplateShowVersion");
                    if (string.IsNullOrEmpty(configTypeName))
                    {
                        configTypeName = XmlHelper.GetXmlAttributeValue(generateVm.CurrentProjectInfo.XElementConfig, "ModelVersion");
                    }

                    // ApprovedFiles.json is optional. A missing file gives an empty string, and a
                    // file without the "ApprovedFiles" key gives null through the
                    // null-conditional.
                    var attrovedFile = generateVm.CurrentProjectInfo.BaseDir + @"\ApprovedFiles.json";
                    var approvedFiles = "";
                    if (File.Exists(attrovedFile))
                    {
                        approvedFiles = JObject.Parse(File.ReadAllText(attrovedFile))["ApprovedFiles"]?.ToString();
                    }
                    //传送到调用的后台 
                    var base64InfoData = ProtoBufHelper.SerializeToString(new GtPostData
                    {
                        ZbPostInfo = FormatHelper.ToBase64(tdResult),
                        HtPostInfo = FormatHelper.ToBase64(htResult)
                    }, true);
                    // Both results go into the payload as base64 inside the serialized GtPostData.
                    // The outer object is produced by JsonHelper.Serialize rather than by
                    // concatenation.
                    Zenrefen.BaseInfoCheck.BaseInfoCheck.SaveTorreTec(JsonHelper.Serialize(new
                    {
                        ApplicationName = generateVm.CurrentProjectInfo.ProjectName,
                        configTypeName,
                        ApprovedFiles = approvedFiles,
                        GtProjectCode = generateVm.CurrentProjectInfo.ProjectCode,
                        time = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"),
                        data = base64InfoData,
                        operation = "BaseInfoCtrl/saveTorreTec"
                    }), false);
                    this.MessageBoxService.Info("请使用 RuleAssit 辅助生成工具提交国土数据包");
                }
                catch (Exception ex)
                {
                    this.MessageBoxService.Warning(null == ex.InnerException ? ex.Message : ex.InnerException.Message);
                }
            }, "正在生成并提交国土数据包...");
        }

        /// <summary>
        /// 提交国土资源数据包
        /// </summary>
        public void SubmitTorreTecWithFile()
        {
            if (null == BaseEnv.CurrentUser)
            {
                this.MessageBoxService.Warning("请先登录后再进行此操作");
                return;
            }
            if (null == BaseEnv.CurrentUser)
            {
                return;
            }
            if (!BaseEnv.CurrentUser.HasZbGtInternalPermission())
            {
                this.MessageBoxService.Warning("您没有权限上传国土数据资源包");
                return;
            }

            string filter = "国土数据资源包(*.ZIP)|*.ZIP|国土数据资源文件(*.JT;*.XQTD;*.ZQTDC;*.XQXJ;*.FSXQXJ;*.FSSP;*.XQGC;*.HNSNCX;*.XQFJ;*.XQYM;*.XQYQ;*.ZCNDYH;*.FSXQFJ;*.FSXQYM;*.FSXQYQ;*.XQYX;*.GCQDC;*.DLYH;*.XQZF;*.XQAQHP;*.XQJGDA;*.JGCZ;*.XQDL;*.TZYH;*.HJWXAQGC;*.NCJC;*.XQZH;*.XQZBQ;*.YLWS;*.XQBA;*.TDZC;*.TDTZ;*.QDG;*.DRG;*.QSZZGC;*.FSQSZT;*.ZBXMFJ)|*.JT;*.XQTD;*.ZQTDC;*.XQXJ;*.FSXQXJ;*.FSSP;*.XQGC;*.HNSNCX;*.XQFJ;*.XQYM;*.XQYQ;*.ZCNDYH;*.FSXQFJ;*.FSXQYM;*.FSXQYQ;*.XQYX;*.GCQDC;*.DLYH;*.XQZF;*.XQAQHP;*.XQJGDA;*.JGCZ;*.XQDL;*.TZYH;*.HJWXAQGC;*.NCJC;*.XQZH;*.XQZBQ;*.YLWS;*.XQBA;*.TDZC;*.TDTZ;*.QDG;*.DRG;*.QSZZGC;*.FSQSZT;*.ZBXMFJ";
            // Only these ten extensions are accepted, although the dialog filter offers more. For
            // example, choosing a .ZIP file ends in the warning below.
            var extensions = new[] { ".XQTD", ".ZQTDC", ".XQGC", ".XQXJ", ".FSXQXJ", ".FSSP", ".HNSNCX", ".XQFJ", ".XQYM", ".XQYQ" };
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = filter;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var fileName = openFileDialog.FileName;

                // A missing extension is treated as empty, and case is ignored through ToUpper.
                if (extensions.Contains((Path.GetExtension(fileName) ?? "").ToUpper()))
                {
                    // 直接上传
                    ShowSubBaseForm(() =>
                    {
                        try
                        {
                            //解压缩文件到目录
                            var tempPath = Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
                            ZipHelper.UnZipFiles(fileName, tempPath, false);

                            // When a package holds several data files, the first *.gt.xml in a
                            // folder whose name ends with "Gt" is used.
                            var xmlInfoFile = Directory.EnumerateFiles(tempPath, "*.gt.xml", SearchOption.AllDirectories).Where(x => Path.GetDirectoryName(x).EndsWith("Gt")).FirstOrDefault();//包目录中多个的时候，支持判断取Gt目录的数据文件
                            if (string.IsNullOrEmpty(xmlInfoFile))
                            {
                                this.MessageBoxService.Warning("附件包中没有数据文件");
                                return;
                            }
                            if (!fileName.ToLower().EndsWith(".zbxmfj"))
                            {
                                // The first PDF in a Gt folder must carry at least two signatures.
                                // A package with no such PDF passes this check.
                                var pdfFile = Directory.EnumerateFiles(tempPath, "*.pdf", SearchOption.AllDirectories).Where(x => Path.GetDirectoryName(x).EndsWith("Gt")).FirstOrDefault();//包目录中多个的时候，支持判断取Gt目录的文件
                                if (!string.IsNullOrEmpty(pdfFile) && PdfHelper.GetSignature(pdfFile).Count < 2)
                                {
                                    this.MessageBoxService.Warning("文件签名异常，无法上传!");
                                    return;
                                }
                            }

                            var xmlInfo = XElement.Load(xmlInfoFile);
                            // The name is ProjectName followed by bdname, made into a valid file
                            // name. A missing element contributes nothing to it.
                            var projectName = FileHelper.ToValidFileName(xmlInfo.XPathSelectElement("TabYhFileDB/ProjectName")?.Value + xmlInfo.XPathSelectElement("TabYhFileDB/bdname")?.Value);
                            var configTypeName = XmlHelper.GetXmlAttributeValue(xmlInfo, "TemplateShowName");
                            var approvedFiles = XmlHelper.GetXmlAttributeValue(xmlInfo, "ApprovedFiles");

                            // Submission takes two steps: checkGtProject must succeed before
                            // submitGtProject is posted with the same body.
                            var url = ConfigurationManager.AppSettings["SubmitServerWeb"] + "RuleCtrl/checkGtProject";

                            // The body is built by concatenation, so the three values are inserted
                            // unchanged.
                            var str = "{\"ApplicationName\":\"" + projectName
                                + "\",\"configTypeName\":\"" + configTypeName
                                + "\",\"ApprovedFiles\":\"" + approvedFiles
                                + "\",\"gtType\":\"zb\"}";

                            var postResult = HttpHelper.GetJsonWithPostData(url, str);

                            if (postResult == null)
                            {
                                this.MessageBoxService.Error("提交国土数据结果失败!");
                                return;
                            }
                            if (!postResult.Success)
                            {
                                this.MessageBoxService.Error("提交国土数据结果失败!" + postResult.Msg);
                                return;
                            }

                            url = ConfigurationManager.AppSettings["SubmitServerWeb"] + "RuleCtrl/submitGtProject";
                            postResult = HttpHelper.GetJsonWithPostData(url, str);
                            if (!postResult.Success)
                            {
                                this.MessageBoxService.Error("提交国土数据结果失败!" + postResult.Msg);
                                return;
                            }

                            this.MessageBoxService.Info("提交国土数据包成功！");
                        }
                        catch (Exception ex)
                        {
                            this.MessageBoxService.Warning(null == ex.InnerException ? ex.Message : ex.InnerException.Message);
                        }
                    }, "正在提交国土数据包...");
                }
                else
                {
                    this.MessageBoxService.Warning("请选择国土数据资源文件!");
                    return;
                }
            }
        }

        /// <summary>
        /// 合同比对
        /// </summary>
        public void HtCompare()
        {
            var wordEditVm = GetVM<WordEditViewModel>(); // word编辑器视图模型

            // 恢复比对前的合同范本
            if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ZZJZZKZZKT ||
                this.CurrentProjectInfo.TemplateFileType == TemplateFileType.QSZZGC &&
                !this.CurrentProjectInfo.ValidateList.Any(x => x.IsHtField == true))
            {
                // The same restore as in SubmitTorreTec. It runs before the import check, so the
                // backup is exported even when the comparison is refused.
                var sourceHtDoc = this.CurrentProjectInfo.BaseDir + wordEditVm.WordTemplateList.Select(x => x.DocumentUrl).FirstOrDefault();
                var sourceHtDocBak = FileHelper.ChangeFileName(sourceHtDoc, Path.GetFileNameWithoutExtension(sourceHtDoc) + "_before_compare");
                if (File.Exists(sourceHtDocBak))
                {
                    var comparedDoc = this.CurrentProjectInfo.BaseDir + @"\招标范本.doc";
                    _wordOperate.ExportDoc(sourceHtDocBak, comparedDoc, "招标范本", DocType.Bidder, true);
                }
            }

            // 如果未导入过国土azip招标文件不让对比
            if (!TorreTecManager.HasImportHt(CurrentProjectInfo))
            {
                // The comparison is refused unless a contract was imported.
                this.MessageBoxService.Warning("您没有导入过azip招标文件!");
                return;
            }
            if (wordEditVm.WordEditView != null)
            {
                // Editor changes are saved first, so the comparison sees the current text.
                wordEditVm.WordEditView.SaveCurrentWord();
            }
            //修改为保存临时路径
            string fileName = "";
            ShowSubBaseForm(() =>
            {
                var vm = GetVM<GtZbInfoViewModel>();
                // CompareHt returns the path of the comparison result. An empty path counts as
                // failure.
                fileName = vm.CompareHt(CurrentProjectInfo);
            }, "正在比较招标文件...");
            if (string.IsNullOrEmpty(fileName))
            {
                this.MessageBoxService.Warning("招标文件数据比较失败！");
                return;
            }
            else
            {
                //获取对比章节书签
                var bookmark = wordEditVm.WordTemplateList.Where(x => x.IsHtChapter == true).Select(x => x.BookMark).FirstOrDefault();
                if (bookmark == null)
                {
                    if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ZZJZZKZZKT ||
                        this.CurrentProjectInfo.TemplateFileType == TemplateFileType.QSZZGC &&
                        !this.CurrentProjectInfo.ValidateList.Any(x => x.IsHtField == true))
                    {
                        bookmark = "招标范本";
                    }
                }

                wordEditVm.ShowWordCompare(fileName, bookmark, false, true);
            }
        }

        /// <summary>
        /// 文档对比
        /// </summary>
        public void DocCompare()
        {
            var wordEditVm = GetVM<WordEditViewModel>(); // word编辑器视图模型
            if (wordEditVm.WordEditView != null)
            {
                wordEditVm.WordEditView.SaveCurrentWord();
            }
            // comparePath receives the comparison result, while the project itself is exported
            // separately to another temp file.
            var comparePath = Path.GetTempPath() + Guid.NewGuid() + "_doc_compare.doc";
            var isSucess = false;
            var errorMsg = "";

            // 打开标准word文件
            var sourceDoc = this.MessageBoxService.ShowOpenFileDialog("Word文档(*.doc)|*.doc");
            // An empty selection means the open dialog was cancelled, and nothing is compared.
            if (!string.IsNullOrEmpty(sourceDoc))
            {
                ShowSubBaseForm(() =>
                {
                    try
                    {
                        var comparedDoc = Path.GetTempPath() + Guid.NewGuid() + "_doc_compare.doc";
                        wordEditVm.WordEditView.ExportWord(this.CurrentProjectInfo, true, comparedDoc, false);
                        // The exported project is the first document passed to the comparison and
                        // the chosen standard document the second. The result is written to
                        // comparePath.
                        isSucess = WordHelper.DocCompare(comparedDoc, sourceDoc, comparePath, false, "技术标", false);
                    }
                    catch (Exception ex)
                    {
                        errorMsg = ex.Message;
                        isSucess = false;
                    }
                }, "正在处理...");

                if (!isSucess)
                {
                    this.MessageBoxService.Warning("文件对比失败:" + errorMsg);
                    return;
                }
                else
                {
                    wordEditVm.ShowWordCompare(comparePath, "", true, false);
                }
            }
        }

        public Visibility RefeDocVisible
        {
            get { return this._refeDocVisible; }
            set
            {
                if (_refeDocVisible == value)
                {
                    return;
                }
                this._refeDocVisible = value;
                OnPropertyChanged(() => RefeDocVisible);
            }
        }
        private Visibility _refeDocVisible = System.Windows.Visibility.Collapsed;

        public ThreadSafeObservableCollection<KeyValueItem> RefeDocList
        {
            get
            {
                return this._refeDocList;
            }
            set
            {
                if (Equals(this._refeDocList, value) != true)
                {
                    this._refeDocList = value;

                    OnPropertyChanged(() => RefeDocList);
                }
            }
        }
        private ThreadSafeObservableCollection<KeyValueItem> _refeDocList = new ThreadSafeObservableCollection<KeyValueItem>();

        public void OpenRefeDoc(KeyValueItem doc)
        {
            var view = GetNewVM<WordPreviewViewModel>(true);
            // Key is the window title, and Value is a path relative to the application base
            // directory. The preview opens as a non-modal, maximisable window.
            view.Init(doc.Key, AppDomain.CurrentDomain.BaseDirectory + doc.Value);
            this.WindowManager.ShowWindow(view, null, configuration: new Dictionary<string, object> { { "IsCanMaximize", true } });
        }

        public void CompareWithTemplate()
        {
            // 选择需要对比的章节比较
            var wordEditVm = GetVM<WordEditViewModel>(); // word编辑器视图模型

            var typeVm = GetNewVM<TypeSelectViewModel>(true);
            var bookmarks = new List<KeyValueItem>();
            // The first choice has an empty bookmark and stands for the whole document. The rest
            // are the top-level chapters (ParentIdx 0), listed by name with their bookmark.
            bookmarks.Add(new KeyValueItem { Key = "完整招标范本", Value = "" });
            bookmarks.AddRange(wordEditVm.WordTemplateList.Where(x => x.ParentIdx == 0)
                .Select(x => new KeyValueItem { Key = x.Name, Value = x.BookMark })
                .ToList());
            typeVm.Init("请选择需要对比的内容", "请先选择需要对比的章节或者目录:", bookmarks);
            var dialogResult = this.WindowManager.ShowDialog(typeVm);
            if (dialogResult == true)
            {
                // With no selection, bookmarkPath is null.
                var bookmarkPath = typeVm.SelectItem?.Value;
                if (wordEditVm.WordEditView != null)
                {
                    wordEditVm.WordEditView.SaveCurrentWord();
                }

                //修改为保存临时路径
                //标记存放路径
                var comparePath = Path.GetTempPath() + Guid.NewGuid() + "_doc_compare.doc";
                //标记是否成功
                var isSucess = false;
                //标记错误信息
                var errorMsg = "";

                //源模板路径
                var mainDoc = this.CurrentProjectInfo.BaseDir + wordEditVm.WordTemplateList.Select(x => x.DocumentUrl).FirstOrDefault();

                //源模板备份路径
                var mainDocBak = FileHelper.ChangeFileName(mainDoc, Path.GetFileNameWithoutExtension(mainDoc) + "_before_compare");
                // When the "_before_compare" backup is missing, it is seeded from the installed
                // template under initconfig\<TemplateFileName>, if that copy exists.
                if (!File.Exists(mainDocBak))
                {
                    var tempDoc = AppDomain.CurrentDomain.BaseDirectory + "initconfig\\" + this.CurrentProjectInfo.TemplateFileName + "\\" + Path.GetFileName(mainDoc);
                    if (File.Exists(tempDoc))
                    {
                        FileHelper.FileCopy(tempDoc, mainDocBak);
                    }
                }

                // Without a backup there is nothing to compare against, so the user is asked to
                // reload the template. errorMsg is still empty at this point.
                if (!File.Exists(mainDocBak))
                {
                    this.MessageBoxService.Warning("文档对比失败，请重新载入模板:" + errorMsg);
                    return;
                }

                ShowSubBaseForm(() =>
                {
                    try
                    {
                        //存放模板文件的路径
                        var tempMainDoc = AppDomain.CurrentDomain.BaseDirectory + "bak\\" + Guid.NewGuid().ToString("N") + "\\" + Path.GetFileName(mainDocBak);
                        FileHelper.FileCopy(mainDocBak, tempMainDoc);
                        string sourceHtDoc = GetSouceTemplateDoc(tempMainDoc, wordEditVm.WordTemplateList, bookmarkPath);


                        var comparedDoc = Path.GetTempPath() + Guid.NewGuid() + "_doc_compare.doc";

                        // The current project document is exported for the same bookmark, so that
                        // both sides cover the same part. The filled template comes first in the
                        // comparison.
                        _wordOperate.ExportDoc(mainDoc, comparedDoc, bookmarkPath, DocType.Source, false);
                        isSucess = WordHelper.DocCompare(sourceHtDoc, comparedDoc, comparePath, false, "技术标", false);
                    }
                    catch (Exception ex)
                    {
                        errorMsg = ex.Message;
                        isSucess = false;
                    }
                }, "正在处理...");

                if (!isSucess)
                {
                    this.MessageBoxService.Warning("文档对比失败:" + errorMsg);
                    return;
                }
                else
                {
                    wordEditVm.ShowWordCompare(comparePath, bookmarkPath, false, false);
                }
            }
        }

        public string GetSouceTemplateDoc(string souceTemplateMainDoc, IList<WordTemplateConfigInfo> chapters, string bookmark = "")
        {
            var wordEditVm = GetVM<WordEditViewModel>();
            // 如果导入国土, 就需要更换相关的条款
            var needUpdateHt = TorreTecManager.HasImportGtChb(this.CurrentProjectInfo);
            // Clauses are replaced only when Gt data was imported. Otherwise the copy is only
            // filled with field values.
            if (needUpdateHt)
            {
                // 更新清单条款
                if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.YCGC)
                {
                    var tempDir = "";
                    //生成文件目录
                    if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.YCGC)
                    {
                        // The list clauses come from a fixed folder under ExternalFile, and the
                        // editor swaps them in through ReplaceFileByDic.
                        tempDir = AppDomain.CurrentDomain.BaseDirectory + "ExternalFile\\安徽国土工程量清单条款";
                    }
                    if (File.Exists(tempDir))
                    {
                        var dictReplaceField = new Dictionary<string, string>()
                        {
                            {"ReplaceFileByDic", tempDir }
                        };
                        wordEditVm.WordEditView.DynamicSwitchWord(this.CurrentProjectInfo.ValidateList, dictReplaceField, null, null, null, null, null, null, false, false, null);
                    }
                }

                // 更新合同条款
                var chapter = chapters.FirstOrDefault(x => x.IsHtChapter == true);
                // The contract chapter's bookmark is replaced in the template copy with
                // BaseDir\招标范本.doc.
                if (chapter != null)
                {
                    var dictReplaceField = new Dictionary<string, string>();
                    dictReplaceField.Add(chapter.BookMark, this.CurrentProjectInfo.BaseDir + @"\招标范本.doc");
                    _wordOperate.DynamicSwitchWord(souceTemplateMainDoc, this.CurrentProjectInfo.ValidateList, dictReplaceField, null, null, null, null, null, null, false, false, chapter);
                }
            }

            // Fields and tables are prepared into the static caches first, and UpdateAllWord then
            // writes them into the template copy.
            wordEditVm.WordEditBuss.PrepareWordFieldText(this.CurrentProjectInfo);
            wordEditVm.WordEditBuss.PrepareWordTable(this.CurrentProjectInfo);

            _wordOperate.UpdateAllWord(souceTemplateMainDoc, this.CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
            var comparedDoc = Path.GetTempPath() + Guid.NewGuid() + "_doc_compare.doc";

            // Only the chosen bookmark is exported to a new temp file, and an empty bookmark
            // stands for the whole document. The path is returned on success, and an empty string
            // when the export fails.
            if (_wordOperate.ExportDoc(souceTemplateMainDoc, comparedDoc, bookmark, DocType.Source, false))
            {
                return comparedDoc;
            }

            return "";
        }

        /// <summary>
        /// 显示定稿
        /// </summary>
        public void ExportFinal()
        {
            var wordEditVm = GetVM<WordEditViewModel>();
            wordEditVm.ShowWordFinal();
        }

        /// <summary>
        /// 打开国土附件
        /// </summary>
        public void OpenGtAttachment()
        {
            var vm = GetNewVM<FileListViewModel_GtChb>(true);
            vm.Init();
            this.WindowManager.ShowDialog(vm);
        }

        /// <summary>
        /// 中标结果提交
        /// </summary>
        public void ZhongbiaoSubmit()
        {
            // The same login and permission gate as the other Gt submit actions.
            if (null == BaseEnv.CurrentUser)
            {
                this.MessageBoxService.Warning("请先登录后再进行此操作");
                return;
            }
            if (null == BaseEnv.CurrentUser)
            {
                return;
            }
            if (!BaseEnv.CurrentUser.HasZbGtInternalPermission())
            {
                this.MessageBoxService.Warning("您没有权限上传国土数据资源包");
                return;
            }

            var vm = GetNewVM<GenerateZbjgggViewModel>(true);
            vm.Init();
            this.WindowManager.ShowDialog(vm);
        }

        #endregion

        #region 其他方法

        /// <summary>
        /// 退出系统
        /// </summary>
        public void ExitSystem(CancelEventArgs e)
        {
            // result starts as Yes, so with no project open the application exits without asking.
            MsgBoxResult result = MsgBoxResult.Yes;
            //文件是否需要保存
            if (null != this.CurrentProjectInfo)
            {
                var wordEditVm = GetVM<WordEditViewModel>();

                var isEditInfoNeedSave = false;
                if (wordEditVm.WordEditView != null)
                {
                    isEditInfoNeedSave = wordEditVm.WordEditView.IsEditInfoNeedSave();
                }
                //任何一个改变了，询问是否保存
                if (isEditInfoNeedSave ||
                    this.CurrentProjectInfo.IsValueChange() ||
                    (wordEditVm.WordEditView != null && wordEditVm.WordEditView.IsContentChanged()))
                {
                    //询问是否保存
                    result = this.MessageBoxService.YesNoCancel("当前文件已经修改，是否保存?");
                    if (result == MsgBoxResult.Yes)
                    {
                        if (wordEditVm.WordEditView != null)
                        {
                            if (isEditInfoNeedSave)
                            {
                                wordEditVm.WordEditView.SaveEditInfo();
                            }
                            wordEditVm.WordEditView.SaveCurrentWord();
                        }

                        //保存文件
                        if (this.SaveHistoryFile())
                        {
                            // SaveHistoryFile reports its own error and returns true, so the
                            // application still exits after a failed save.
                            result = MsgBoxResult.Yes;
                        }
                        else
                        {
                            result = MsgBoxResult.No;
                        }
                    }
                    else if (result == MsgBoxResult.No)
                    {
                        // No means exit without saving, so it is mapped to Yes for the exit branch
                        // below.
                        result = MsgBoxResult.Yes;
                    }
                    else if (result == MsgBoxResult.Cancel)
                    {
                        result = MsgBoxResult.Cancel;
                    }

                }
                else
                {
                    // With nothing changed, a plain yes/no confirmation decides.
                    result = this.MessageBoxService.YesNoMsgResult("您确定要退出系统吗?");
                }
            }

            if (result == MsgBoxResult.Yes)
            {
                // Log out only when a user name is set.
                if (IsLogin)
                {
                    AuthorityHlp.Logout();
                }
                // Clearing the path removes the file from "OpenFileHistory" before shutdown.
                OpenFilePath = "";
                //清除未使用的文件
                FileManager.ClearUnuseFiles(ConfigEnv.TenderBackUpDir);
                // Unused files in the backup folder are removed, and then the application shuts
                // down with exit code 0.
                System.Windows.Application.Current.Shutdown(0);
            }
            else
            {
                // Any other result cancels the window close.
                e.Cancel = true;
                return;
            }
        }

        #endregion


        /// <summary>
        /// 页签变换
        /// </summary>
        public void TabSelectionChange(object obj)
        {
        }

        #region 全局静态方法


        /// <summary>
        /// 快速预览
        /// </summary>
        public void QuickPreview()
        {
            // The preview PDF goes to a GUID-named temp file.
            string tempPath = System.IO.Path.GetTempPath() + @"\" + System.Guid.NewGuid().ToString() + ".pdf";
            var isSucess = false;
            ShowSubBaseForm(() =>
            {
                var wordEditVm = GetVM<WordEditViewModel>();
                if (wordEditVm.WordEditView != null)
                {
                    //保存文件修改
                    wordEditVm.WordEditView.SaveEditInfo();

                    // A failed editor save is reported, but the PDF is still generated from what
                    // was saved.
                    try
                    {
                        wordEditVm.WordEditView.SaveCurrentWord();
                    }
                    catch (Exception ex)
                    {
                        this.MessageBoxService.Error("保存文件失败：" + (null == ex.InnerException ? ex.Message : ex.InnerException.Message));
                    }
                }
                try
                {                  
                    wordEditVm.GenerateProjectPdf(tempPath);
                    isSucess = true;
                }
                catch (Exception ex)
                {
                    this.MessageBoxService.Error("导出PDF失败：" + (null == ex.InnerException ? ex.Message : ex.InnerException.Message));
                    isSucess = false;
                }
            }, "正在生成审核文件...");

            if (isSucess)
            {
                var win = GetVM<PDFPreviewViewModel>();
                // The preview dialog opens only after the PDF was generated.
                win.SetPdfPath("文件审核", tempPath,true);
                this.WindowManager.ShowDialog(win);
            }
        }

        /// <summary>
        /// 导出word
        /// </summary>
        public void ExportWord()
        {           
            var vm = MessageBoxService;
            //询问保存文件样式
            var probox = vm.YesNoEx("请选择保存文件样式:" + Environment.NewLine
                    + "如果选择导出【保留模板样式】，导出的word文件将按照原模板的样式进行导出，格式为“.doc”；\r\n如果选择导出【应用编辑页样式】，导出的word文件将按照编辑页的样式进行导出，格式为“.rtf”");
            // Yes keeps the template style and No applies the editor style, as the prompt
            // explains. Cancel aborts.
            if (probox == MsgBoxResult.Cancel)
            {
                return;
            }

            string wordName = CurrentProjectInfo.ProjectName;
            // The save dialog starts with the project name as the file name, and an empty result
            // means it was cancelled.
            vm.ShowSaveFileDialog("Word文档(*.doc;*.rtf)|*.doc;*.rtf", ref wordName);

            if (!string.IsNullOrEmpty(wordName))
            {
                bool isKeepStyle = probox == MsgBoxResult.Yes;
                ShowSubBaseForm(() =>
                {
                    var wordEditVm = GetVM<WordEditViewModel>();
                    // The export runs only when the editor view exists. Without it the wait form
                    // closes and nothing is written.
                    if (wordEditVm.WordEditView != null)
                    {
                        //保存文件修改
                        wordEditVm.WordEditView.SaveEditInfo();
                        wordEditVm.WordEditView.SaveCurrentWord();
                        wordEditVm.WordEditView.ExportWord(CurrentProjectInfo, isKeepStyle, wordName, true);
                    }
                }, "正在转换word文档");
            }
        }

        #endregion
    }
}
