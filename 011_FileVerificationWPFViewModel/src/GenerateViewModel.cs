/*
 * Provides the view model for a tab where the user saves a generated document for the current
 * project and can upload project data to a remote store. GenerateFile picks a file filter and
 * default name from the project's template settings and asks for a save path. It then passes a
 * delegate to ShowSubBaseForm. When TorreTecManager reports imported data, that delegate exports
 * or updates Word files and pushes data through BaseInfoCheck.SaveTorreTec before generation.
 * After that it records history and checks the file size. PostGt checks login and permission and
 * then hands PostGtOper to the same ShowSubBaseForm helper. Both push paths store the built
 * payload in one shared field.
 */
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using FileVerification.Business.Interface;
using Zenrefen.BaseInfoCheck;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.Business.TorreTec;
using System.Reflection;
using FileVerification.Business.DataManager;

namespace FileVerification.WPF.ViewModel
{
    /// <summary>
    /// Serves as a tab item and relies on the base class for CurrentProjectInfo, MessageBoxService,
    /// GetVM and ShowSubBaseForm.
    /// </summary>
    public class GenerateViewModel : BaseViewModel, ITabItem
    {
        /// <summary>
        /// Injected Word helper, used only inside GenerateFile's delegate to export the review
        /// report and to refresh field values in the bid document.
        /// </summary>
        private IWordOperate wordOperate;

        /// <summary>
        /// Holds the last payload string built by TorreTecManager.GetGtSaveInfo before it is passed
        /// to SaveTorreTec. It is reset to empty by the constructor and by Init. Each push on the
        /// new-version path or through PostGtOper overwrites it. The old-version push in
        /// GenerateFile leaves it unchanged.
        /// </summary>
        private string m_PasswordProtectText1;

        /// <summary>
        /// Remembers the last save path that passed the extension check, so the next dialog opens
        /// in the same folder. It stays null until the first accepted save, and then the dialog
        /// uses its default folder.
        /// </summary>
        private string m_OldSavePath;

        /// <summary>
        /// Raises a change notification only when the text differs by ordinal comparison, so
        /// setting the same caption twice notifies once.
        /// </summary>
        public string BtContent
        {
            get { return this.m_BtContent; }
            set
            {
                if (string.Equals(this.m_BtContent, value, StringComparison.Ordinal))
                    return;
                this.m_BtContent = value;
                this.OnPropertyChanged("BtContent");
            }
        }
        private string m_BtContent;

        /// <summary>
        /// Set to 70 by the constructor; a change notification fires only when the new value
        /// differs from the stored one.
        /// </summary>
        public int BtWidth
        {
            get { return this.m_BtWidth; }
            set
            {
                if (this.m_BtWidth == value)
                    return;
                this.m_BtWidth = value;
                this.OnPropertyChanged("BtWidth");
            }
        }
        private int m_BtWidth;

        /// <summary>
        /// Assigned by GenerateFile after the user confirms the dialog and the extension check
        /// passes. The size check at the end of generation reads the file found at this path.
        /// </summary>
        public string SavePath
        {
            get { return this.m_SavePath; }
            set
            {
                if (string.Equals(this.m_SavePath, value, StringComparison.Ordinal))
                    return;
                this.m_SavePath = value;
                this.OnPropertyChanged("SavePath");
            }
        }
        private string m_SavePath;

        /// <summary>
        /// Not assigned in this class, so it keeps the enum default until set from outside.
        /// </summary>
        public Visibility TabHeaderVisibility
        {
            get { return this.m_TabHeaderVisibility; }
            set
            {
                if (this.m_TabHeaderVisibility == value)
                    return;
                this.m_TabHeaderVisibility = value;
                this.OnPropertyChanged("TabHeaderVisibility");
            }
        }
        private Visibility m_TabHeaderVisibility;
        
        /// <summary>
        /// Ordinal comparison guards the notification, as with the other string properties here.
        /// </summary>
        public string TabId
        {
            get { return this.m_TabId; }
            set
            {
                if (string.Equals(this.m_TabId, value, StringComparison.Ordinal))
                    return;
                this.m_TabId = value;
                this.OnPropertyChanged("TabId");
            }
        }
        private string m_TabId;

        /// <summary>
        /// Turned off by Init; nothing else in this class turns it on.
        /// </summary>
        public bool IsShowGtPostBtn
        {
            get { return this.m_IsShowGtPostBtn; }
            set
            {
                if (this.m_IsShowGtPostBtn == value)
                    return;
                this.m_IsShowGtPostBtn = value;
                this.OnPropertyChanged("IsShowGtPostBtn");
            }
        }
        private bool m_IsShowGtPostBtn;

        /// <summary>
        /// Passed by PostGtOper to GetGtSaveInfo as the final-version flag. GenerateFile ignores it
        /// and always passes true.
        /// </summary>
        public bool IsFinalVersion
        {
            get { return this.m_IsFinalVersion; }
            set
            {
                if (this.m_IsFinalVersion == value)
                    return;
                this.m_IsFinalVersion = value;
                this.OnPropertyChanged("IsFinalVersion");
            }
        }
        private bool m_IsFinalVersion;

        /// <summary>
        /// Assigns through the properties, so each value that differs from the field default raises
        /// a notification. For example, BtWidth goes from 0 to 70 and SavePath from null to "".
        /// </summary>
        public GenerateViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService, IWordOperate wordOperate) : base(windowManager, messageBoxService)
        {
            this.m_PasswordProtectText1 = "";
            this.BtWidth = 70;
            this.SavePath = "";
            this.BtContent = "生成文件";
            this.wordOperate = wordOperate;
        }

  
        /// <summary>
        /// Clears the stored payload and hides the upload button. SavePath and the remembered
        /// directory are kept, so the next dialog still opens in the last folder.
        /// </summary>
        public void Init()
        {
            this.m_PasswordProtectText1 = "";
            this.IsShowGtPostBtn = false;
        }

   
       
        /// <summary>
        /// 上传介选库 
        /// </summary>
        public void PostGt()
        {
            // The login check comes before the permission check because HasZbGtInternalPermission
            // is called on CurrentUser.
            if (BaseEnv.CurrentUser == null)
            {
                this.MessageBoxService.Warning("请先登录公嘉系统！");
                return;
            }
           
            if (BaseEnv.CurrentUser == null)
                return;
            // A logged-in user without this permission gets a warning and no form is shown.
            if (!BaseEnv.CurrentUser.HasZbGtInternalPermission())
            {
                this.MessageBoxService.Warning("你没有介选内部权限");
                return;
            }

            // Passes PostGtOper as a delegate together with the form title; the upload itself
            // happens inside PostGtOper.
            this.ShowSubBaseForm(this.PostGtOper, "确认上传介选库");
        }

        /// <summary>
        /// 生成文件
        /// </summary>
        public void GenerateFile()
        {
            // A WinForms dialog is used from WPF code; only an OK result leads to any further
            // work.
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            // Path.GetDirectoryName strips the file name, so a previous save to C:\out\A.docx
            // opens the dialog in C:\out.
            if (!string.IsNullOrEmpty(this.m_OldSavePath))
            {
                saveFileDialog1.InitialDirectory = (Path.GetDirectoryName(this.m_OldSavePath));
            }
            // When the project code is null or empty, no default file name is set and the user
            // must type one.
            var codeID = this.CurrentProjectInfo.ProjectCode;
            // A custom edited template takes precedence over both the supplement flag and the
            // template type and always gets a .docx filter.
            if (this.CurrentProjectInfo.IsCustEditTemplate)
            {
                saveFileDialog1.Filter = "修订模板(*.docx)|*.docx";
                if (!string.IsNullOrEmpty(codeID))
                {
                    saveFileDialog1.FileName = codeID + ".docx";
                }
            }
            else
            {
                // Both branches map template types to the same extensions. The supplement branch
                // tests QingDao later and labels it with the generic template caption. For
                // example, QingDao with code A01 yields A01.doc in either branch.
                if (!this.CurrentProjectInfo.IsSupplementTender)
                {
                    // QingDao is the one type tested first here and gets a .doc filter with its
                    // own label.
                    if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.QingDao)
                    {
                        saveFileDialog1.Filter = "青岛文件(*.doc)|*.doc";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".doc";
                        }

                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.FuJian || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.GuiZhou || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ChuangRen || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.NanChang
                        || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.XinJiang)
                    {
                        saveFileDialog1.Filter = "模板(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }

                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.YunNanSnyh || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.YunNanBsnyh || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.SiChuan
                        || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ChongQing)
                    {
                        saveFileDialog1.Filter = "模板(*.doc)|*.doc";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".doc";
                        }

                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.GuangDongGlxy)
                    {
                        saveFileDialog1.Filter = "沟通函件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ShaanXi)
                    {
                        saveFileDialog1.Filter = "比对文件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ShanXi)
                    {
                        saveFileDialog1.Filter = "沟通函件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.LiaoNing)
                    {
                        saveFileDialog1.Filter = "比对文件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.HeNan)
                    {
                        saveFileDialog1.Filter = "比对文件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.HeBei)
                    {
                        saveFileDialog1.Filter = "比对文件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ShanDong)
                    {
                        saveFileDialog1.Filter = "澄清函件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.WorkReport)
                    {
                        saveFileDialog1.Filter = "澄清函件(*.doc)|*.doc";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".doc";
                        }
                    }
                    else
                    {
                        saveFileDialog1.Filter = "修订模板(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                }
                else
                {
                    if (this.CurrentProjectInfo.IsCustEditTemplate)
                    {
                        saveFileDialog1.Filter = "修订模板(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.FuJian || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.GuiZhou || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ChuangRen || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.NanChang
                        || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.XinJiang)
                    {
                        saveFileDialog1.Filter = "模板(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }

                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.YunNanSnyh || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.YunNanBsnyh || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.SiChuan
                        || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ChongQing)
                    {
                        saveFileDialog1.Filter = "模板(*.doc)|*.doc";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".doc";
                        }

                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.GuangDongGlxy)
                    {
                        saveFileDialog1.Filter = "沟通函件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ShaanXi)
                    {
                        saveFileDialog1.Filter = "比对文件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ShanXi)
                    {
                        saveFileDialog1.Filter = "沟通函件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.QingDao)
                    {
                        saveFileDialog1.Filter = "模板(*.doc)|*.doc";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".doc";
                        }

                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.LiaoNing)
                    {
                        saveFileDialog1.Filter = "比对文件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.HeNan)
                    {
                        saveFileDialog1.Filter = "比对文件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.HeBei)
                    {
                        saveFileDialog1.Filter = "比对文件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.ShanDong)
                    {
                        saveFileDialog1.Filter = "澄清函件(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                    else if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.WorkReport)
                    {
                        saveFileDialog1.Filter = "澄清函件(*.doc)|*.doc";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".doc";
                        }
                    }
                    else
                    {
                        saveFileDialog1.Filter = "修订模板(*.docx)|*.docx";
                        if (!string.IsNullOrEmpty(codeID))
                        {
                            saveFileDialog1.FileName = codeID + ".docx";
                        }
                    }
                }

            }
            saveFileDialog1.FilterIndex = 2;
            // RestoreDirectory makes the dialog reset the process's current directory after
            // closing, so later relative paths in the program are not affected by where the user
            // browsed.
            saveFileDialog1.RestoreDirectory = true;
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The chosen name is checked against the filter string; on failure nothing is
                // saved, generated or remembered.
                if (!FileHelper.CheckExtension(saveFileDialog1.FileName, saveFileDialog1.Filter))
                {
                    this.MessageBoxService.Warning("输入的文件名错误");
                    return;
                }

                // Both paths are updated only after validation, so a cancelled or rejected dialog
                // leaves the previous save location intact.
                this.SavePath = saveFileDialog1.FileName;
                this.m_OldSavePath = this.SavePath;
                var checkAndVerifyVM = GetVM<CheckAndVerifyFileViewModel>(false);
                // Filled by GenerateFileBegin through its ref parameter and then prefixed with the
                // version line before it is stored in history.
                var genInfo = "";
                // Every return inside this delegate leaves only the delegate; the dialog handling
                // above has already finished.
                this.ShowSubBaseForm(() =>
                {
                    // The check view model is reset before any push or generation so that it
                    // starts from its initial state.
                    checkAndVerifyVM.Init();
                    // The report export, Word update and data push happen only when TorreTecManager
                    // reports imported data for the project. Otherwise generation starts directly.
                    if (TorreTecManager.HasImportGtChb(this.CurrentProjectInfo))
                    {
                        // Any exception from export, Word update or push is shown as a push
                        // failure, and the delegate stops before generation.
                        try
                        {
                            //导出程序自带报告
                            if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.GuiZhou || (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.FuJian && !this.CurrentProjectInfo.ValidateList.Any(x => x.IsHtField)))
                            {
                                // Builds the report source from BaseDir and the first DocumentUrl.
                                // For example, "D:\P\" plus "a.docx" gives "D:\P\a.docx". The
                                // target path then takes the base name "a-审查报告". With an empty
                                // config list, FirstOrDefault yields null and the path is BaseDir
                                // alone.
                                string reportFilePath = this.CurrentProjectInfo.BaseDir + this.CurrentProjectInfo.WordTemplateConfigList.Select(x => x.DocumentUrl).FirstOrDefault();
                                string toFileReportPath = FileVerification.Common.FileHelper.ChangeFileName(reportFilePath, Path.GetFileNameWithoutExtension(reportFilePath) + "-审查报告", false);
                                // When the report file is absent, the export is skipped silently
                                // and the push still proceeds.
                                if (File.Exists(toFileReportPath))
                                {
                                    // The export target is the fixed 投标文件.docx in the project's
                                    // base directory, written with a fixed protection password
                                    // string as a Word document.
                                    var ExportReportPath = this.CurrentProjectInfo.BaseDir + @"投标文件.docx";
                                    this.wordOperate.ExportDoc(toFileReportPath, ExportReportPath, "PROTECT_PASSWORD_PLACEHOLDER", FileVerification.Common.DocType.Word, true);
                                }

                            }
                            // Field refresh applies to GuiZhou and FuJian, or to any project with
                            // a chapter flagged IsHtChapter. Even then it runs only when
                            // TorreTecManager reports imported contract data.
                            if (this.CurrentProjectInfo.TemplateFileType == TemplateFileType.GuiZhou || this.CurrentProjectInfo.TemplateFileType == TemplateFileType.FuJian || this.CurrentProjectInfo.WordTemplateConfigList.Any(x => x.IsHtChapter == true))
                            {
                                if (TorreTecManager.HasImportHt(this.CurrentProjectInfo))
                                {
                                    string path = this.CurrentProjectInfo.BaseDir + @"投标文件.docx";
                                    // Writes the shared static caches of text fields, check boxes,
                                    // empty values, tables, disabled fields and synced editable
                                    // fields into the bid document, so those caches must be filled
                                    // before generation.
                                    this.wordOperate.UpdateAllWord(path, this.CurrentProjectInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict, true);
                                }
                            }
                            // 推送赋值
                            var result = "";
                            //赋值结果
                            if (TorreTecManager.IsNewPostVersion)
                            {
                                // The new-version payload always uses true for the final flag and
                                // "ForHTGenerate" as the purpose. It is kept in the shared field
                                // before being sent.
                                this.m_PasswordProtectText1 = TorreTecManager.GetGtSaveInfo(this.CurrentProjectInfo, true, "ForHTGenerate", "");
                                result = BaseInfoCheck.SaveTorreTec(this.m_PasswordProtectText1, true);
                            }
                            else
                            {
                                // The old-version payload comes from GetGtSaveInfoOld and is sent
                                // directly without updating the stored payload field.
                                result = BaseInfoCheck.SaveTorreTec(TorreTecManager.GetGtSaveInfoOld(this.CurrentProjectInfo), true);
                            }


                            // SaveTorreTec signals success with a null or empty string. Any other
                            // text is treated as the failure reason and shown to the user.
                            if (!string.IsNullOrEmpty(result))
                            {
                                this.MessageBoxService.Warning("公嘉推送失败:" + result);
                                // Stopping here skips generation, the history entry and the size
                                // check, so a failed push leaves no new output.
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            this.MessageBoxService.Warning("公嘉推送失败:" + ex.Message);
                            return;
                        }
                    }

                    // Reached either after a successful push or directly when there is no imported
                    // data; genInfo receives the generation details.
                    checkAndVerifyVM.CheckVmBussBase.GenerateFileBegin(true, ref genInfo);

                    var version = Assembly.GetEntryAssembly().GetName().Version;
                    genInfo = "程序版本：" + version.ToString() + "&#x000D;" + genInfo;

                    // The history entry is written under the project's base directory before the
                    // size check, so an oversized file is still recorded.
                    DataHistoryManager.AddFileGenHistory(this.CurrentProjectInfo.BaseDir, genInfo);
                    // Compares the enum's underlying value, so a template type whose value is zero
                    // skips the size limit.
                    if (this.CurrentProjectInfo.TemplateFileType > 0)
                    {
                        // Reading Length requires that the generated file exists at SavePath.
                        FileInfo file = new FileInfo(this.SavePath);
                        // The limit is computed in long arithmetic: 200 * 1024 * 1024 =
                        // 209,715,200 bytes. Only files strictly larger than this trigger the
                        // warning.
                        long limitMBLen = 200;
                        if (file.Length > limitMBLen * 1024 * 1024)
                        {
                            // The file has already been generated at this point; the warning only
                            // tells the user it will not be stored remotely.
                            this.MessageBoxService.Warning("文件超过" + limitMBLen.ToString() + "MB" + "，无法保存至溯源系统");
                            return;
                        }
                    }
                }, "生成文件");
            }
        }

        /// <summary>
        /// 上传介选
        /// </summary>
        private void PostGtOper()
        {
            // Builds the payload with the user's IsFinalVersion choice rather than the fixed true
            // used during generation, then sends it.
            try
            {
                this.m_PasswordProtectText1 = TorreTecManager.GetGtSaveInfo(this.CurrentProjectInfo, this.IsFinalVersion, "ForHTGenerate", "");
                var result = BaseInfoCheck.SaveTorreTec(this.m_PasswordProtectText1, true);
                // Uses the same convention as generation: a null or empty result means success,
                // and any other text is the failure reason.
                if (!string.IsNullOrEmpty(result))
                {
                    this.MessageBoxService.Warning("公嘉推送失败:" + result);
                    return;
                }

                // Reached only when the result is null or empty, so only the success caption is
                // shown.
                this.MessageBoxService.Info("上传成功:" + result);
            }
            catch (Exception ex)
            {
                // Exceptions from building or sending the payload become a push-failure warning.
                this.MessageBoxService.Warning("公嘉推送失败:" + ex.Message);
                return;
            }
        }
    }
}
