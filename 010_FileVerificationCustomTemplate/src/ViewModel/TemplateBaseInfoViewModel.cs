/*
 * Backs the dialog where a custom template's basic information is entered, either for a new
 * template or for an existing one, and turns that input into files in the template's working
 * directory. The constructor prepares a blank template with fresh drop-down lists, while
 * SetEditTemplateInfo switches the same instance into edit mode by cloning the given template and
 * loading its stored file info, header/footer choice and watermark. Watermark selection only
 * stages a source path, a preview and a generated file name; nothing is copied until Confirm.
 * Confirm runs Check, then either renames and rewrites an existing template or builds a new one
 * from the base config and blank document, and hands the result to TemplateEditViewModel. IsEdit,
 * _originalTemplateInfo, WaterMark and HerderFooterId hold the state captured at load that Confirm
 * compares against.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Caliburn.Micro;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.CustomTemplate.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.CustomTemplate.ViewModel
{
    /// <summary>
    /// The bindable properties below return early when the new value equals the current one, so
    /// change notifications fire only on real changes; the tab-related members fill the ITabItem
    /// contract with fixed values from the constructor.
    /// </summary>
    public class TemplateBaseInfoViewModel : BaseViewModel, ITabItem
    {
        private Visibility _tabHeaderVisibility;

        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set
            {
                if (_tabHeaderVisibility == value)
                    return;
                _tabHeaderVisibility = value;
                NotifyOfPropertyChange(() => TabHeaderVisibility);
            }
        }

        private string _tabId;

        public string TabId
        {
            get { return _tabId; }
            set
            {
                if (string.Equals(_tabId, value, StringComparison.Ordinal))
                    return;
                _tabId = value;
                NotifyOfPropertyChange(() => TabId);
            }
        }


        private int _buttonRowHeight;

        public int ButtonRowHeight
        {
            get { return _buttonRowHeight; }
            set
            {
                if (_buttonRowHeight == value)
                    return;
                _buttonRowHeight = value;
                NotifyOfPropertyChange(() => ButtonRowHeight);
            }
        }


        private ThreadSafeObservableCollection<HeaderFooterInfo> _headerFooterList;

        public ThreadSafeObservableCollection<HeaderFooterInfo> HeaderFooterList
        {
            get { return _headerFooterList; }
            set
            {
                if (Equals(_headerFooterList, value))
                    return;
                _headerFooterList = value;
                NotifyOfPropertyChange(() => HeaderFooterList);
            }
        }

        private HeaderFooterInfo _selectHerderFooter;

        public HeaderFooterInfo SelectHerderFooter
        {
            get { return _selectHerderFooter; }
            set
            {
                if (Equals(_selectHerderFooter, value))
                    return;
                _selectHerderFooter = value;
                NotifyOfPropertyChange(() => SelectHerderFooter);
            }
        }


        /// <summary>
        /// Starts in create mode: IsEdit is false, the template gets a new Guid id, and
        /// TemplateFileInfo is a fresh instance whose select infos and attachment file types come
        /// from the shared config file in TemplateManager.CustTemplateBaseDir, so that file must
        /// exist and load as XML or construction throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TemplateBaseInfoViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(
            windowManager, messageBoxService)
        {
            TabHeaderVisibility = Visibility.Collapsed;
            ButtonRowHeight = 30;
            HeaderFooterList = new ThreadSafeObservableCollection<HeaderFooterInfo>();
            WaterMark = "";
            ButtonVisibility = Visibility.Collapsed;
            WaterMarkPicPath = "";

            DisplayName = WordCommon.CreateTemp;
            IsEdit = false;
            Title = WordCommon.CreateTemp;
            TemplateInfo = new TemplateInfo();
            TemplateInfo.Id = Guid.NewGuid().ToString();
            List<SelectInfo> allselect = TemplateManager.GetBaseSelectInfos();
            // The base select infos must contain both the "TenderWay" and "ProjectType" types;
            // the option values become the drop-down lists.
            TenderWayList =
                allselect.FirstOrDefault(x => x.Type == "TenderWay")
                    .OptionList.Select(x => x.Value)
                    .ToList();
            ProjectTypeList =
                allselect.FirstOrDefault(x => x.Type == "ProjectType")
                    .OptionList.Select(x => x.Value)
                    .ToList();
            // Assigned through the field because TemplateFileInfo has no setter;
            // SetEditTemplateInfo later replaces this instance.
            _templateFileInfo = new TemplateFileInfo(true);
            var xelement = XElement.Load(TemplateManager.CustTemplateBaseDir + WordCommon.CustomTemplateConfigName);
            TemplateFileInfo.SelectInfos.ResetList(TemplateManager.GetTemplateFileSelects(xelement));
            TemplateFileInfo.AttachFileTypeList.ResetList(TemplateManager.GetAttachFileType(xelement));

            // The shared header/footer list is copied in and a placeholder entry is put at index 0
            // so the user can choose no header/footer.
            HeaderFooterList.ResetList(StaticObj.HeaderFooterList);
            HeaderFooterList.Insert(0,new HeaderFooterInfo(){ HfName = "无"});
            HerderFooterId = "";
            WaterMark = "";
            WaterMarkPicPath = "";
            DisplayWaterMarkPic = null;
            ButtonVisibility = Visibility.Collapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Init()
        {
        }

        private TemplateFileInfo _templateFileInfo;

        public TemplateFileInfo TemplateFileInfo
        {
            get { return _templateFileInfo; }
        }
        #region 方法

        /// <summary>
        ///     设置编辑信息
        /// </summary>
        /// <param name="templateInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetEditTemplateInfo(TemplateInfo templateInfo)
        {
            // The drop-down lists are rebuilt here too, so an edit picks up the current base
            // select infos rather than those read at construction.
            List<SelectInfo> allselect = TemplateManager.GetBaseSelectInfos();
            TenderWayList =
                allselect.FirstOrDefault(x => x.Type == "TenderWay")
                    .OptionList.Select(x => x.Value)
                    .ToList();
            ProjectTypeList =
                allselect.FirstOrDefault(x => x.Type == "ProjectType")
                    .OptionList.Select(x => x.Value)
                    .ToList();

            // The caller's object is kept untouched for comparison in Confirm: its Name drives
            // rename detection and IsEqual decides whether the config must be rewritten.
            _originalTemplateInfo = templateInfo;
            // A JSON round trip makes a deep copy, so edits bound to TemplateInfo do not reach the
            // original until the user confirms.
            var cloneObject = JsonHelper.Serialize(templateInfo);

            TemplateInfo = JsonHelper.Deserialize<TemplateInfo>(cloneObject);
            // Replaces the file info built in the constructor with the one stored for this
            // template, found by its name.
            _templateFileInfo = TemplateManager.OpenTemplateFileInfo(TemplateInfo.Name);


            IsEdit = true;
            Title = WordCommon.ModifyTemp;
            HeaderFooterList.ResetList(StaticObj.HeaderFooterList);
            // Here the placeholder gets an explicit empty HfId so a template saved without
            // header/footer can still match it below.
            HeaderFooterList.Insert(0, new HeaderFooterInfo(){ HfName = "无",HfId = ""});

            // Null when no entry carries the template's HeaderFooterId; Confirm then leaves the
            // header/footer fields as they are.
            SelectHerderFooter = HeaderFooterList.FirstOrDefault(x => x.HfId == templateInfo.HeaderFooterId);

            // Remembers the id at load time so Confirm can tell whether the user picked a
            // different header/footer.
            HerderFooterId = templateInfo.HeaderFooterId;

            // Remembers the stored watermark file name; Confirm compares it with
            // TemplateFileInfo.WaterMark to see whether the picture was removed or replaced.
            WaterMark = TemplateFileInfo.WaterMark;

            // The preview and its delete button appear only when the named watermark file is
            // really present in the template's BaseDir.
            if (!string.IsNullOrEmpty(TemplateFileInfo.WaterMark))
            {
                var path = System.IO.Path.Combine(TemplateFileInfo.BaseDir, TemplateFileInfo.WaterMark);
                if (File.Exists(path))
                {
                    WaterMarkPicPath = path;
                    DisplayWaterMarkPic = FileHelper.GetBitmapImage( WaterMarkPicPath);
                    ButtonVisibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// 添加编辑Tab——添加水印的图片预览
        /// </summary>
        private BitmapImage _displayWaterMarkPic;

        /// <summary>
        /// Private setter: only the select, delete, load, confirm and cancel paths change the
        /// preview.
        /// </summary>
        public BitmapImage DisplayWaterMarkPic
        {
            get { return _displayWaterMarkPic; }
            private set
            {
                if (Equals(_displayWaterMarkPic, value))
                    return;
                _displayWaterMarkPic = value;
                NotifyOfPropertyChange(() => DisplayWaterMarkPic);
            }
        }


        /// <summary>
        /// 模板标题
        /// </summary>
        private string _title;

        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                _title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        public TemplateInfo TemplateInfo
        {
            get { return _templateInfo; }
            set
            {
                if (Equals(_templateInfo, value))
                    return;
                _templateInfo = value;
                NotifyOfPropertyChange(() => TemplateInfo);
            }
        }

        /// <summary>
        ///     招标方式下拉表和项目类型
        /// </summary>
        public List<string> TenderWayList
        {
            get { return _tenderWayList; }
            set
            {
                if (Equals(_tenderWayList, value))
                    return;
                _tenderWayList = value;
                NotifyOfPropertyChange(() => TenderWayList);
            }
        }

        public List<string> ProjectTypeList
        {
            get { return _projectTypeList; }
            set
            {
                if (Equals(_projectTypeList, value))
                    return;
                _projectTypeList = value;
                NotifyOfPropertyChange(() => ProjectTypeList);
            }
        }


        #region

        /// <summary>
        ///     检查输入信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Check()
        {
            // Checks run in a fixed order and stop at the first failure, each showing its own
            // warning, so the user sees one message at a time.
            if (string.IsNullOrWhiteSpace(TemplateInfo.Name))
            {
                MessageBoxService.Warning(WordCommon.EnterTempName);


                return false;
            }
            if (!Helper.IsChineseOrNumberOrAbc(TemplateInfo.Name))
            {
                MessageBoxService.Warning(WordCommon.OnlyEnterChineseAndCharAndNumber);
                return false;
            }
            // Compares only the first character against Helper.NumberArray; the earlier
            // character-set check has already run on the whole name.
            if (Helper.NumberArray.Contains(TemplateInfo.Name.First()))
            {
                MessageBoxService.Warning(WordCommon.TempNameCannotBeginWithNumber);
                return false;
            }

            if (string.IsNullOrWhiteSpace(TemplateInfo.TenderWay))
            {
                MessageBoxService.Warning(WordCommon.TenderWay + WordCommon.ProgressSelect);
                return false;
            }

            if (string.IsNullOrWhiteSpace(TemplateInfo.ProjectType))
            {
                MessageBoxService.Warning(WordCommon.ProjectType + WordCommon.ProgressSelect);
                return false;
            }


            // Duplicate names are searched in the template list view model, skipping the entry
            // with the same Id so an edit that keeps its name passes; the trimmed name is
            // compared, so a trailing space does not hide a clash.
            if (GetVM<TemplateListViewModel>(false).TemplateInfoList.Any(
                a => a.Id != TemplateInfo.Id && a.Name == TemplateInfo.Name.Trim()))
            {
                MessageBoxService.Warning(WordCommon.TempNameExist);

                return false;
            }

            return true;
        }

        private Visibility _buttonVisibility;

        /// <summary>
        /// Made visible when a watermark preview is loaded and collapsed again by
        /// DeleteWaterMarkPic and Cancel.
        /// </summary>
        public Visibility ButtonVisibility
        {
            get { return _buttonVisibility; }
            set
            {
                if (_buttonVisibility == value)
                    return;
                _buttonVisibility = value;
                NotifyOfPropertyChange(() => ButtonVisibility);
            }
        }
        #endregion

        /// <summary>
        /// Full path of the picture the preview was loaded from; it is the copy source when Confirm
        /// writes the watermark into BaseDir, and is cleared to null or empty once that no longer
        /// applies.
        /// </summary>
        public string WaterMarkPicPath;

        //增加预览图片
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectWaterMarkPic()
        {
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Title = WordCommon.Select + WordCommon.WaterMarkPic;
            // Five image types are offered, one per filter entry; Multiselect off means FileName
            // holds exactly one path.
            dlg.Filter = "jpg Files(*.jpg)|*.jpg|gif Files(*.gif)|*.gif|JPEG Files(*.jpeg)|*.jpeg|BMP Files(*.bmp)|*.bmp|png Files(*.png)|*.png";
            dlg.RestoreDirectory = true;
            dlg.Multiselect = false;
            // RestoreDirectory restores the process's current directory after the dialog closes,
            // and the dialog starts in the user's Pictures folder.
            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                WaterMarkPicPath = dlg.FileName;
                DisplayWaterMarkPic = FileHelper.GetBitmapImage(WaterMarkPicPath);
                ButtonVisibility = Visibility.Visible;
                // Only a target name is staged here; the file is copied in Confirm. The name is a
                // fixed prefix, a 32-digit Guid in "N" format without hyphens and the source
                // extension, so picking logo.png gives the prefix plus 32 hex digits plus ".png",
                // and every new pick differs from the name stored before.
                TemplateFileInfo.WaterMark = "已添加水印图片" + Guid.NewGuid().ToString("N") + System.IO.Path.GetExtension(WaterMarkPicPath);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteWaterMarkPic()
        {
            // Clearing TemplateFileInfo.WaterMark to empty is what makes Confirm delete the old
            // picture file, since it then differs from the remembered WaterMark.
            DisplayWaterMarkPic = null;
            ButtonVisibility = Visibility.Collapsed;
            WaterMarkPicPath = null;
            TemplateFileInfo.WaterMark = "";
        }
        /// <summary>
        ///     保存用的
        /// </summary>
        /// <param name="isNeedSave">是否保存文件</param>
        /// <param name="isShowTemplteEditView">是否显示编辑界面</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Confirm(bool isNeedSave, bool isShowTemplteEditView)
        {

            // Nothing is written when validation fails; the dialog stays open and the caller gets
            // false.
            if (!Check())
            {
                return false;
            }

            TemplateFileInfo.TemplateName = TemplateInfo.Name;
            TemplateFileInfo.TemplateShowName = TemplateInfo.ShowName;


            // IsNeedAddHeaderAndFooter becomes true only when the selection differs from the id
            // remembered at load, e.g. switching from the placeholder "" to a real HfId.
            if (SelectHerderFooter != null)
            {
                TemplateInfo.IsNeedAddHeaderAndFooter = HerderFooterId != SelectHerderFooter.HfId;
                TemplateInfo.HeaderFooterId = SelectHerderFooter.HfId;
            }

            var templateEditVm = GetVM<TemplateEditViewModel>(false);
            //编辑状态下
            if (IsEdit)
            {
                TemplateFileInfo.TemplateName = TemplateInfo.Name;
                TemplateFileInfo.TemplateShowName = TemplateInfo.ShowName;

                // Rename of a stored template: the .bill archive named after the old name is moved
                // to the new name, extracted into the BaseDir of a new TemplateFileInfo, patched
                // and zipped back to the same new path.
                if (_originalTemplateInfo.Name != TemplateInfo.Name &&
                    File.Exists(TemplateManager.CustTemplateBaseDir + _originalTemplateInfo.Name + ".bill"))
                {
                    var newPath = TemplateManager.CustTemplateBaseDir + TemplateInfo.Name +
                                  ".bill";
                    // File.Move does not overwrite, so an archive already holding the new name is
                    // removed first.
                    if (File.Exists(newPath))
                    {
                        File.Delete(newPath);
                    }

                    File.Move(TemplateManager.CustTemplateBaseDir + _originalTemplateInfo.Name + ".bill", newPath);

                    TemplateFileInfo templateFile = new TemplateFileInfo(true);

                    if (ZipHelper.UnZipFiles(newPath, templateFile.BaseDir, false, ""))
                    {
                        //替换附件下文件名、
                        var fujianDocPath = templateFile.BaseDir + _originalTemplateInfo.Name + ".docx";
                        // The main document inside the archive is renamed to match the new
                        // template name.
                        var fujianDocChangeName = FileHelper.ChangeFileName(fujianDocPath, TemplateInfo.Name, false);
                        File.Move(fujianDocPath, fujianDocChangeName);

                        var mppcommonDocXlm = templateFile.BaseDir + WordCommon.CustomTemplateConfigName;
                        var xml = File.ReadAllText(mppcommonDocXlm);
                        // Each config is patched as plain text, so every occurrence of the old
                        // name in the file is replaced, not only in attributes.
                        xml = xml.Replace(_originalTemplateInfo.Name, TemplateInfo.Name);
                        File.WriteAllText(mppcommonDocXlm, xml);

                        var sysDocXml = templateFile.BaseDir + WordCommon.DocumentProtectConfig;
                        xml = File.ReadAllText(sysDocXml);
                        xml = xml.Replace(_originalTemplateInfo.Name, TemplateInfo.Name);
                        File.WriteAllText(sysDocXml, xml);

                        // The optional configs are patched only when present in the extracted
                        // archive.
                        var fujianConfigDocPath = templateFile.BaseDir + WordCommon.ConfigFileDir + _originalTemplateInfo.Name + ".docx";
                        if (File.Exists(fujianConfigDocPath))
                        {
                            var fujianConfigDocChangeName = FileHelper.ChangeFileName(fujianConfigDocPath, TemplateInfo.Name, false);
                            File.Move(fujianConfigDocPath, fujianConfigDocChangeName);
                        }

                        var attachmentXmlDocPath = templateFile.BaseDir + WordCommon.AttachementFileConfig;
                        if (File.Exists(attachmentXmlDocPath))
                        {
                            xml = File.ReadAllText(attachmentXmlDocPath);
                            xml = xml.Replace(_originalTemplateInfo.Name, TemplateInfo.Name);
                            File.WriteAllText(attachmentXmlDocPath, xml);
                        }

                        var MyXmlPath = templateFile.BaseDir + WordCommon.AttachementFileConfig2;
                        if (File.Exists(MyXmlPath))
                        {
                            xml = File.ReadAllText(MyXmlPath);
                            xml = xml.Replace(_originalTemplateInfo.Name, TemplateInfo.Name);
                            File.WriteAllText(MyXmlPath, xml);
                        }

                        // Zips the patched directory back over newPath, so the archive matches the
                        // new name before the working copy is touched below.
                        ZipHelper.ZipFiles(templateFile.BaseDir, newPath, true, true);
                    }
                }

                TemplateManager.OpenTemplateFileInfo(TemplateFileInfo);
                templateEditVm.Init(TemplateInfo, TemplateFileInfo, null);




                // && binds tighter than ||, so the config is rewritten either when saving was
                // asked for and the template info changed, or when the watermark name changed,
                // whatever isNeedSave is.
                if (isNeedSave && !TemplateInfo.IsEqual(_originalTemplateInfo) || WaterMark != TemplateFileInfo.WaterMark)
                {
                    var path = TemplateFileInfo.BaseDir + WordCommon.CustomTemplateConfigName;
          
                    XElement xml = XElement.Load(path);
                    // Read before the Version attribute is overwritten further down, so the
                    // version comparison sees the stored value and not the new one.
                    var oldVerion = Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(xml, "Version"));
                    xml.SetAttributeValue("Name", TemplateInfo.Name);
                    xml.SetAttributeValue("ShowName", TemplateInfo.ShowName);
                    xml.SetAttributeValue("TenderWay", TemplateInfo.TenderWay);
                    xml.SetAttributeValue("ProjectType", TemplateInfo.ProjectType);
                    xml.SetAttributeValue("Remark", TemplateInfo.Remark);

                    xml.SetAttributeValue("WaterMark", TemplateFileInfo.WaterMark);

                    if (_originalTemplateInfo.Name != TemplateInfo.Name)
                    {
                        // Only business parts that pointed to the old document (old name +
                        // ".docx") are repointed, e.g. "A.docx" becomes "B.docx" on a rename from
                        // A to B.
                        foreach (var xElement in xml.XPathSelectElements("//BusinessParts/BusinessConifg[@InfoPath='" + _originalTemplateInfo.Name + ".docx']"))
                        {
                            xElement.SetAttributeValue("InfoPath", TemplateFileInfo.TemplateName + ".docx");
                        }

                        
                        // The working copy in TemplateFileInfo.BaseDir is renamed as well,
                        // deleting any existing target first because File.Move does not overwrite.
                        var fujianDocPath = TemplateFileInfo.BaseDir + _originalTemplateInfo.Name + ".docx";
                        if (File.Exists(fujianDocPath))
                        {
                            var fujianDocChangeName = TemplateFileInfo.BaseDir + TemplateFileInfo.TemplateName + ".docx";
                            if (File.Exists(fujianDocChangeName))
                            {
                                File.Delete(fujianDocChangeName);
                            }
                            File.Move(fujianDocPath, fujianDocChangeName);
                        }


                        var fujianConfigDocPath = TemplateFileInfo.BaseDir + WordCommon.ConfigFileDir + _originalTemplateInfo.Name + ".docx";
                        if (File.Exists(fujianConfigDocPath))
                        {
                            var fujianConfigDocChangeName = TemplateFileInfo.BaseDir + WordCommon.ConfigFileDir + TemplateFileInfo.TemplateName + ".docx";
                            if (File.Exists(fujianConfigDocChangeName))
                            {
                                File.Delete(fujianConfigDocChangeName);
                            }
                            File.Move(fujianConfigDocPath, fujianConfigDocChangeName);
                        }

                        // Chapters are repointed to the renamed document so they keep resolving
                        // after the rename.
                        foreach (var item in TemplateFileInfo.ChapterList)
                        {
                            item.DocumentUrl = TemplateFileInfo.TemplateName + ".docx";
                        }
                    }

                    xml.SetAttributeValue("Version", TemplateInfo.Version);
                    // A version change bumps both workflow keys; a missing key counts as "0"
                    // before Helper.GetDecimalNextNu with step 1 gives the value written back.
                    if (oldVerion != Helper.ToDecimal(TemplateInfo.Version))
                    {
                        string workFlowKey = XmlHelper.GetXmlAttributeValue(xml, "WorkFlowKey");
                        if (string.IsNullOrEmpty(workFlowKey))
                        {
                            workFlowKey = "0";
                        }
                        var decimalWorkFlowKey = Helper.ToDecimal(workFlowKey);

                        xml.SetAttributeValue("WorkFlowKey", Helper.GetDecimalNextNu(decimalWorkFlowKey, 1));

                        workFlowKey = XmlHelper.GetXmlAttributeValue(xml, "WorkFlowKey2");
                        if (string.IsNullOrEmpty(workFlowKey))
                        {
                            workFlowKey = "0";
                        }
                        var decimalWorkFlowKey2 = Helper.ToDecimal(workFlowKey);

                        xml.SetAttributeValue("WorkFlowKey2", Helper.GetDecimalNextNu(decimalWorkFlowKey2, 1));
                    }

                    xml.Save(path);

                    // The document-protect config is rebuilt from scratch with an empty password;
                    // the IsNotAllowSaveDocument attribute takes TemplateInfo.TenderWay, as the
                    // format uses only argument {1}.
                    var xmldoc = new XmlDocument
                    {
                        InnerXml =
                            string.Format(
                                @"<?xml version=""1.0"" encoding=""utf-8"" ?><DocumentProtect DocumentPassword="""" IsNotAllowSaveDocument=""{1}"" ></DocumentProtect>",
                                TemplateFileInfo.TemplateName, TemplateInfo.TenderWay)
                    };
                    xmldoc.Save(TemplateFileInfo.BaseDir + WordCommon.DocumentProtectConfig);
                    
                    // An empty name means the watermark was deleted, so the old picture file is
                    // removed from BaseDir if it is still there.
                    if(string.IsNullOrEmpty(TemplateFileInfo.WaterMark))
                    {
                        if(!string.IsNullOrEmpty(WaterMark)&& File.Exists(System.IO.Path.Combine(TemplateFileInfo.BaseDir, WaterMark)))
                        {
                            FileHelper.DeleteFile(System.IO.Path.Combine(TemplateFileInfo.BaseDir, WaterMark));
                        }
                    }
                    else
                    {
                        // A different non-empty name means a new picture was picked, so it is
                        // copied from WaterMarkPicPath under the generated name.
                        if (TemplateFileInfo.WaterMark != WaterMark)
                        {
                            FileHelper.FileCopy(WaterMarkPicPath, Path.Combine(TemplateFileInfo.BaseDir, TemplateFileInfo.WaterMark));
                        }
                    }
                    WaterMarkPicPath = null;
                    DisplayWaterMarkPic = null;
                    // The edit view model was initialised above with this TemplateInfo and
                    // TemplateFileInfo, so it saves the files just written.
                    templateEditVm.SaveTemplateFile(false, "");
                   
                }
            }
            else if (isNeedSave)//新建的情况下，
            {
                // New template: the base config is copied into the template's BaseDir, overwriting
                // any earlier copy, and then gets the same attribute updates as in edit mode.
                File.Copy( TemplateManager.CustTemplateBaseDir + WordCommon.CustomTemplateConfigName,
                    TemplateFileInfo.BaseDir + WordCommon.CustomTemplateConfigName, true);

                var path = TemplateFileInfo.BaseDir + WordCommon.CustomTemplateConfigName;

                XElement xml = XElement.Load(path);
                decimal oldVerion = Helper.ToDecimal(XmlHelper.GetXmlAttributeValue(xml, "Version"));
                xml.SetAttributeValue("Name", TemplateInfo.Name);
                xml.SetAttributeValue("ShowName", TemplateInfo.ShowName);
                xml.SetAttributeValue("TenderWay", TemplateInfo.TenderWay);
                xml.SetAttributeValue("ProjectType", TemplateInfo.ProjectType);
                xml.SetAttributeValue("Remark", TemplateInfo.Remark);
                xml.SetAttributeValue("Version", TemplateInfo.Version);
                xml.SetAttributeValue("WaterMark", TemplateFileInfo.WaterMark);
                if (oldVerion != Helper.ToDecimal(TemplateInfo.Version))
                {
                    string workFlowKey = XmlHelper.GetXmlAttributeValue(xml, "WorkFlowKey");
                    if (string.IsNullOrEmpty(workFlowKey))
                    {
                        workFlowKey = "0";
                    }
                    var decimalWorkFlowKey = Helper.ToDecimal(workFlowKey);

                    xml.SetAttributeValue("WorkFlowKey", Helper.GetDecimalNextNu(decimalWorkFlowKey, 1));

                    workFlowKey = XmlHelper.GetXmlAttributeValue(xml, "WorkFlowKey2");
                    if (string.IsNullOrEmpty(workFlowKey))
                    {
                        workFlowKey = "0";
                    }
                    var decimalWorkFlowKey2 = Helper.ToDecimal(workFlowKey);

                    xml.SetAttributeValue("WorkFlowKey2", Helper.GetDecimalNextNu(decimalWorkFlowKey2, 1));
                }

                // Unlike the rename case, every business part is pointed at the new document, as a
                // fresh copy of the base config has no template-specific paths.
                foreach (var xElement in xml.XPathSelectElements("//BusinessParts/BusinessConifg"))
                {
                    xElement.SetAttributeValue("InfoPath", TemplateInfo.Name + ".docx");
                }

                xml.Save(path);

                var xmldoc = new XmlDocument
                {
                    InnerXml =
                        string.Format(
                            @"<?xml version=""1.0"" encoding=""utf-8"" ?><DocumentProtect DocumentPassword="""" IsNotAllowSaveDocument=""{1}"" ></DocumentProtect>",
                            TemplateFileInfo.TemplateName, TemplateInfo.TenderWay)
                };
                xmldoc.Save(TemplateFileInfo.BaseDir + WordCommon.DocumentProtectConfig);
                // The blank document copied here is the file that the InfoPath attributes above
                // point to.
                File.Copy(TemplateManager.CustTemplateBaseDir + WordCommon.BlankDoc,
                    TemplateFileInfo.BaseDir + TemplateInfo.Name + ".docx", true);


                // A watermark name exists only if a picture was picked, so WaterMarkPicPath holds
                // its source.
                if (!string.IsNullOrEmpty(TemplateFileInfo.WaterMark))
                {
                    FileHelper.FileCopy(WaterMarkPicPath, Path.Combine(TemplateFileInfo.BaseDir, TemplateFileInfo.WaterMark));
                }
                // Init must come before SaveTemplateFile so the edit view model saves this
                // template rather than whatever it held before.
                templateEditVm.Init(TemplateInfo, TemplateFileInfo, null);
                templateEditVm.SaveTemplateFile(false, "");
                DisplayWaterMarkPic = null;
            }

            // The dialog result is set and the dialog closed before any edit view opens, so the
            // caller sees success even when the edit view opens next.
            WindowDialogResult = true;
           
            TryCloseAsync(true);

            if (isShowTemplteEditView)
            {
                // The callback stores the template info, refreshes the template list and then
                // opens the edit dialog; Dispatcher.Invoke makes that dialog open on the UI thread
                // whichever thread runs the callback.
                ShowSubBaseForm(() =>
                {
               
                    TemplateManager.AddOrUpdateTemplateInfo(TemplateInfo);
                    GetVM<TemplateListViewModel>(false).ReLoadTemplateList();
                    Application.Current.Dispatcher.Invoke(
                        () => { WindowManager.ShowDialog(templateEditVm, null, null); });
                }, WordCommon.TempEdit);
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            // Only the preview state is reset; TemplateInfo and TemplateFileInfo keep the user's
            // edits while the dialog closes with a false result.
            DisplayWaterMarkPic = null;
            WaterMarkPicPath = "";
            ButtonVisibility = Visibility.Collapsed;
            WindowDialogResult = false;
            TryCloseAsync(false);
        }

        #endregion

        private TemplateInfo _templateInfo;

        /// <summary>
        /// False after construction and true after SetEditTemplateInfo; it selects the edit or
        /// create branch in Confirm.
        /// </summary>
        private bool IsEdit;

        /// <summary>
        /// Set only by SetEditTemplateInfo, so it is null in create mode and is read only inside
        /// the edit branch of Confirm.
        /// </summary>
        private TemplateInfo _originalTemplateInfo;

        /// <summary>
        /// Watermark file name as loaded, empty for a new template; compared with
        /// TemplateFileInfo.WaterMark to detect removal or replacement.
        /// </summary>
        private string WaterMark;

        private List<string> _tenderWayList;
        private List<string> _projectTypeList;
        /// <summary>
        /// Header/footer id as loaded, empty for a new template; Confirm compares it with the
        /// current selection.
        /// </summary>
        private string HerderFooterId;
    }
}
