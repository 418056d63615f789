/*
 * Runs the custom template editor window. It holds the template being edited, rebuilds the chapter
 * tree and the field-and-table tree shown next to the Word document, and opens modal sub-editors
 * for chapters, fields, tables and attachment types, which refresh the view through callbacks.
 * Init must run before the other methods, since they all read TemplateFileInfo. A tender editor
 * keeps the word sub-folder of its template directory in step by copying linked fields, tables and
 * their select options into that folder's config file. It can also open a second instance of this
 * class as the bid editor, passing itself so the bid editor can refresh it after saving.
 */
using Caliburn.Micro;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.CustomTemplate.Common;
using FileVerification.CustomTemplate.IView;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.CustomTemplate.ViewModel
{
    /// <summary>
    /// Serves two roles, told apart at save time by TemplateFileInfo.IsBidTemplate. One is a tender
    /// editor over the template's base directory. The other is a bid editor over its word
    /// sub-folder, which keeps a back-reference to the tender editor in _tenderTemplateEditVM.
    /// </summary>
    public class TemplateEditViewModel : BaseViewModel
    {
        #region 属性变化通知

        /// <summary>
        /// Each setter in this class returns early on an equal value, so bound controls only get a
        /// change notice when the value really changes.
        /// </summary>
        private string _Title;
        public string Title
        {
            get { return _Title; }
            set
            {
                if (string.Equals(_Title, value))
                    return;

                _Title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        /// <summary>
        /// These two brushes get their values in the constructor; BidChapterEdit gives the bid
        /// instance other brushes after Init.
        /// </summary>
        private Brush _MenuPressedColor;
        public Brush MenuPressedColor
        {
            get { return _MenuPressedColor; }
            set
            {
                if (object.Equals(_MenuPressedColor, value))
                    return;

                _MenuPressedColor = value;
                NotifyOfPropertyChange(() => MenuPressedColor);
            }
        }

        private Brush _MenuMouseOverColor;
        public Brush MenuMouseOverColor
        {
            get { return _MenuMouseOverColor; }
            set
            {
                if (object.Equals(_MenuMouseOverColor, value))
                    return;

                _MenuMouseOverColor = value;
                NotifyOfPropertyChange(() => MenuMouseOverColor);
            }
        }

        /// <summary>
        /// Window size defaults to 1300 by 800 in the constructor; BidChapterEdit sets 1400 by 865
        /// on the bid instance.
        /// </summary>
        private int _windowWidth;
        public int WindowWidth
        {
            get { return _windowWidth; }
            set
            {
                if (_windowWidth == value)
                    return;

                _windowWidth = value;
                NotifyOfPropertyChange(() => WindowWidth);
            }
        }

        private int _windowHeight;
        public int WindowHeight
        {
            get { return _windowHeight; }
            set
            {
                if (_windowHeight == value)
                    return;

                _windowHeight = value;
                NotifyOfPropertyChange(() => WindowHeight);
            }
        }

        #endregion

        public TemplateEditViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // ColorConverter.ConvertFromString returns object, so the result is cast to Color
            // before it is wrapped in a SolidColorBrush.
            MenuPressedColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFDEF6FF"));
            MenuMouseOverColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFF7FCFF"));
            WindowWidth = 1300;
            WindowHeight = 800;

            // All collections are created here once. Init and the refresh methods then only call
            // ResetList on them, which replaces the contents but keeps the same instance the view
            // is bound to.
            TitleStyleList = new FileVerification.Common.ThreadSafeObservableCollection<TitleStyleInfo>();
            WordTemplateTree = new FileVerification.Common.ThreadSafeObservableCollection<WordTemplateConfigInfo>();
            FieldAndTableList = new FileVerification.Common.ThreadSafeObservableCollection<ValidateInfo>();
            // Snapshots taken just before the field and table dialogs open on the tender side.
            // TableEdit compares against its snapshot afterwards.
            _originalFieldList = new FileVerification.Common.ThreadSafeObservableCollection<ValidateInfo>();
            _originalTableList = new FileVerification.Common.ThreadSafeObservableCollection<ProjectTable>();

            Title = "模板制作器";
        }

        private string _WordFilePath;
        public string WordFilePath
        {
            get { return _WordFilePath; }
            set
            {
                if (string.Equals(_WordFilePath, value))
                    return;

                _WordFilePath = value;
                NotifyOfPropertyChange(() => WordFilePath);
            }
        }

        /// <summary>
        /// Resolved through Caliburn's GetView with a null context each time it is read. It is null
        /// until a view is attached, which is why SaveTemplateFile checks it before touching the
        /// document.
        /// </summary>
        public ITemplateEditView TemplateEditView
        {
            get { return GetView(null) as ITemplateEditView; }
        }

        /// <summary>
        /// Read-only from outside; only Init assigns it. SaveTemplateFile updates HasChapter on it
        /// and stores it.
        /// </summary>
        private TemplateInfo _CurrTemplateInfo;
        public TemplateInfo CurrTemplateInfo
        {
            get { return _CurrTemplateInfo; }
        }

        /// <summary>
        /// Set by Init. BidChapterEdit passes the tender editor here when it creates the bid
        /// editor, so it is only non-null on that bid instance. SaveTemplateFile uses it to refresh
        /// the tender view.
        /// </summary>
        private TemplateEditViewModel _tenderTemplateEditVM;

        /// <summary>
        /// Callback run by OnViewReady. Init clears it, so a caller has to set it after calling
        /// Init or it is lost.
        /// </summary>
        private System.Action _AfterViewLoaded;
        public System.Action AfterViewLoaded
        {
            get { return _AfterViewLoaded; }
            set
            {
                if (object.Equals(_AfterViewLoaded, value))
                    return;

                _AfterViewLoaded = value;
                NotifyOfPropertyChange(() => AfterViewLoaded);
            }
        }

        /// <summary>
        /// Caliburn calls this once the view is loaded. The base call runs first, so the view is
        /// ready before the callback touches it.
        /// </summary>
        protected override void OnViewReady(object view)
        {
            base.OnViewReady(view);
            if (AfterViewLoaded != null)
            {
                AfterViewLoaded();
            }
        }

        private FileVerification.Common.ThreadSafeObservableCollection<TitleStyleInfo> _TitleStyleList;
        public FileVerification.Common.ThreadSafeObservableCollection<TitleStyleInfo> TitleStyleList
        {
            get { return _TitleStyleList; }
            set
            {
                if (object.Equals(_TitleStyleList, value))
                    return;

                _TitleStyleList = value;
                NotifyOfPropertyChange(() => TitleStyleList);
            }
        }

        /// <summary>
        /// The order matters: TemplateFileInfo is assigned before TemplateShowName, the trees and
        /// WordFilePath are worked out, because each of those reads it. IsNeedSave is reset so a
        /// freshly loaded template does not count as unsaved.
        /// </summary>
        public void Init(TemplateInfo baseInfo, TemplateFileInfo templateFileInfo, TemplateEditViewModel tenderTemplateEditVm = null)
        {
            TitleStyleList.ResetList(Common.StaticObj.TitleStyleList);
            AfterViewLoaded = null;
            _CurrTemplateInfo = baseInfo;
            _tenderTemplateEditVM = tenderTemplateEditVm;
            TemplateFileInfo = templateFileInfo;
            // Falls back to TemplateName when the show name is null or empty.
            TemplateShowName = string.IsNullOrEmpty(TemplateFileInfo.TemplateShowName) ? TemplateFileInfo.TemplateName : TemplateFileInfo.TemplateShowName;
            TemplateFileInfo.IsNeedSave = false;
            List<WordTemplateConfigInfo> chapterList = new List<WordTemplateConfigInfo>();
            // The chapter tree is built from the flat ChapterList. The list filled through the ref
            // argument is not used afterwards.
            WordTemplateTree.ResetList(ConfigInfoManager.GetWordTemplateTreeData(templateFileInfo.ChapterList, 0, ref chapterList));
            GetFieldAndTableList();
            // Plain string concatenation, with no separator added. For the bid editor this gives
            // the same path as the .docx that BidChapterEdit copies into the word folder.
            WordFilePath = templateFileInfo.BaseDir + templateFileInfo.TemplateName + ".docx";
        }

        private WordTemplateConfigInfo _TemplateSelectedItem;
        public WordTemplateConfigInfo TemplateSelectedItem
        {
            get { return _TemplateSelectedItem; }
            set
            {
                if (object.Equals(_TemplateSelectedItem, value))
                    return;

                _TemplateSelectedItem = value;
                NotifyOfPropertyChange(() => TemplateSelectedItem);
            }
        }

        private string _templateShowName;
        public string TemplateShowName
        {
            get { return _templateShowName; }
            set
            {
                if (string.Equals(_templateShowName, value))
                    return;

                _templateShowName = value;
                NotifyOfPropertyChange(() => TemplateShowName);
            }
        }

        private TemplateFileInfo _TemplateFileInfo;
        public TemplateFileInfo TemplateFileInfo
        {
            get { return _TemplateFileInfo; }
            set
            {
                if (object.Equals(_TemplateFileInfo, value))
                    return;

                _TemplateFileInfo = value;
                NotifyOfPropertyChange(() => TemplateFileInfo);
            }
        }

        private FileVerification.Common.ThreadSafeObservableCollection<WordTemplateConfigInfo> _WordTemplateTree;
        public FileVerification.Common.ThreadSafeObservableCollection<WordTemplateConfigInfo> WordTemplateTree
        {
            get { return _WordTemplateTree; }
            set
            {
                if (object.Equals(_WordTemplateTree, value))
                    return;

                _WordTemplateTree = value;
                NotifyOfPropertyChange(() => WordTemplateTree);
            }
        }

        private FileVerification.Common.ThreadSafeObservableCollection<ValidateInfo> _FieldAndTableList;
        public FileVerification.Common.ThreadSafeObservableCollection<ValidateInfo> FieldAndTableList
        {
            get { return _FieldAndTableList; }
            set
            {
                if (object.Equals(_FieldAndTableList, value))
                    return;

                _FieldAndTableList = value;
                NotifyOfPropertyChange(() => FieldAndTableList);
            }
        }

        /// <summary>
        /// BidChapterEdit sets this on the bid instance before Init. The save and edit logic reads
        /// TemplateFileInfo.IsBidTemplate instead.
        /// </summary>
        private bool _isBidTemplate = false;
        public bool IsBidTemplate
        {
            get { return _isBidTemplate; }
            set
            {
                if (_isBidTemplate == value)
                    return;

                _isBidTemplate = value;
                NotifyOfPropertyChange(() => IsBidTemplate);
            }
        }

        private FileVerification.Common.ThreadSafeObservableCollection<ValidateInfo> _originalFieldList;
        private FileVerification.Common.ThreadSafeObservableCollection<ProjectTable> _originalTableList;

        /// <summary>
        /// Rebuilds the flat list behind the field-and-table tree. Hierarchy comes from LinkID, and
        /// TemplateType marks the level: "1" for the two roots, "1_1" for field groups, "3" for
        /// fields and "4" for tables. Example: fields A in group G, B with an empty group and C in
        /// group G produce 字段, G, A, C, B, 表格, then the tables, with A and C linked to G and B
        /// linked to the field root.
        /// </summary>
        public void GetFieldAndTableList()
        {
            List<ValidateInfo> objList = new List<ValidateInfo>();

            // Root and group nodes get a new Guid on every rebuild, so their Ids change each time.
            // Field and table nodes reuse the Ids of their source items.
            ValidateInfo fieldParentInfo = new ValidateInfo() { Name = "字段", Id = Guid.NewGuid().ToString(), TemplateType = "1" };
            objList.Add(fieldParentInfo);
            // Distinct keeps first-appearance order, so groups show up in the order their first
            // field has in FieldList.
            var fieldGroupList = TemplateFileInfo.FieldList.Select(x => x.GroupName).Distinct();
            foreach (var groupName in fieldGroupList)
            {
                ValidateInfo fieldGroupInfo;
                // Null and empty group names are separate Distinct keys. Each is handled once here
                // and its fields hang directly under the field root.
                if (!string.IsNullOrEmpty(groupName))
                {
                    fieldGroupInfo = new ValidateInfo() { Name = groupName, Id = Guid.NewGuid().ToString(), TemplateType = "1_1", LinkID = fieldParentInfo.Id };
                    objList.Add(fieldGroupInfo);

                    var childFields = TemplateFileInfo.FieldList.Where(x => x.GroupName == groupName);
                    foreach (var field in childFields)
                    {
                        ValidateInfo fieldInfo = new ValidateInfo() { Name = field.Name, Id = field.Id, LinkID = fieldGroupInfo.Id, TemplateType = "3", Type = field.Type, CheckBoxType = field.CheckBoxType, CheckBoxValueMember = field.CheckBoxValueMember, IsCheckBox = field.IsCheckBox, WordFieldName = field.WordFieldName, IsSplitWithNewLine = field.IsSplitWithNewLine };
                        objList.Add(fieldInfo);
                    }
                }
                else
                {
                    var childFields = TemplateFileInfo.FieldList.Where(x => x.GroupName == groupName);
                    foreach (var field in childFields)
                    {
                        ValidateInfo fieldInfo = new ValidateInfo() { Name = field.Name, Id = field.Id, LinkID = fieldParentInfo.Id, TemplateType = "3", Type = field.Type, CheckBoxType = field.CheckBoxType, CheckBoxValueMember = field.CheckBoxValueMember, IsCheckBox = field.IsCheckBox, WordFieldName = field.WordFieldName, IsSplitWithNewLine = field.IsSplitWithNewLine };
                        objList.Add(fieldInfo);
                    }
                }
            }

            ValidateInfo tableParentInfo = new ValidateInfo() { Name = "表格", Id = Guid.NewGuid().ToString(), TemplateType = "1" };
            objList.Add(tableParentInfo);

            foreach (var tableInfo in TemplateFileInfo.TableList)
            {
                // A table node uses the table's Name as its WordFieldName, and its Code is copied
                // over as well.
                ValidateInfo tableName = new ValidateInfo() { Name = tableInfo.Name, Id = tableInfo.Id, LinkID = tableParentInfo.Id, TemplateType = "4", Code = tableInfo.Code, WordFieldName = tableInfo.Name };
                objList.Add(tableName);
            }
            // All nodes are swapped in with one ResetList, after the whole list is built.
            FieldAndTableList.ResetList(objList);
        }

        /// <summary>
        /// Opens the chapter list as a 950 by 587 modal window, with RefreshChapter as its
        /// callback. The dialog result is not checked here.
        /// </summary>
        public void ChapterEdit()
        {
            var chapterListVM = GetNewVM<ChapterListViewModel>(true);
            chapterListVM.Init(TemplateFileInfo, RefreshChapter);
            EmptyWindowViewModel.ShowDialog(chapterListVM, 950, 587);
        }

        public void FieldEdit()
        {
            var fieldListVM = GetVM<FieldListViewModel>(false);
            // Shown on its own, the shared instance shows its button row, which 新建's tab hides.
            fieldListVM.ButtonRowHeight = 30;
            // Init gets RefreshFieldList as its callback, so edits made in the dialog redraw this
            // editor's field tree and document.
            fieldListVM.Init(TemplateFileInfo, RefreshFieldList);
            // A snapshot is only taken on the tender side. It is cloned so that later edits in the
            // dialog do not change it.
            if (!TemplateFileInfo.IsBidTemplate)
            {
                _originalFieldList.ResetList(fieldListVM.FieldList.Select(x => x.Clone()));
            }
            // The bid-side sync only runs when the dialog returns true and this is a tender
            // editor.
            if (EmptyWindowViewModel.ShowDialog(fieldListVM, 900, 556) && !TemplateFileInfo.IsBidTemplate)
            {
                string fileName = CustomTemplateInfo.ConfigFileName;
                // Path of the config file in the word sub-folder. The sync below is skipped while
                // that folder has not been created yet.
                string tenderWordFullPath = TemplateFileInfo.BaseDir + @"\word" + fileName;
                //投标文件父字段关联押标函父字段
                if (File.Exists(tenderWordFullPath))
                {
                    // Fields linked to the bid template are written into word\bill_config.xml as
                    // disabled, ungrouped copies, so the bid editor can show them but not change
                    // them. The clones keep the tender's FieldList untouched.
                    var bidLinkFields = fieldListVM.FieldList.Where(x => !string.IsNullOrEmpty(x.TenderXmlNodePath)).Select(x => x.Clone()).ToList();
                    bidLinkFields.ForEach(item =>
                    {
                        item.IsEnabled = "false";
                        item.GroupName = "";
                    });

                    // Adds the bid config's own linked fields whose Id is no longer among the
                    // tender's linked fields, disabled and ungrouped as well. Example: tender
                    // links A and B while the bid config holds linked B and C; the saved set is
                    // the clones of A and B plus C read from the file.
                    List<ValidateInfo> bidRefrenceFields = TemplateManager.GetFields(XElement.Load(tenderWordFullPath)).Where(x => !string.IsNullOrEmpty(x.TenderXmlNodePath) && !bidLinkFields.Any(y => y.Id == x.Id)).ToList();
                    bidRefrenceFields.ForEach(item =>
                    {
                        item.TenderDyXmlNodePath = "";
                        item.TenderDyXmlNodePath = "";
                        item.IsEnabled = "False";
                        item.GroupName = "";
                    });

                    bidLinkFields.AddRange(bidRefrenceFields);

                    TemplateManager.SaveField(tenderWordFullPath, bidLinkFields, true);

                    // Only select options whose LinkId matches one of the fields being saved are
                    // written. When there are none, SaveSelectInfo is not called.
                    List<SelectInfo> bidLinkFieldSelectInfos = TemplateFileInfo.SelectInfos.Where(x => !string.IsNullOrEmpty(x.LinkId) && bidLinkFields.Any(b => b.Id == x.LinkId)).ToList();

                    if (bidLinkFieldSelectInfos.Count > 0)
                    {
                        TemplateManager.SaveSelectInfo(tenderWordFullPath, bidLinkFieldSelectInfos, true);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as FieldEdit for tables, with RefreshTableList as the callback. Unlike fields,
        /// only linked tables that are new or changed since the snapshot are copied, and they are
        /// neither disabled nor ungrouped.
        /// </summary>
        public void TableEdit()
        {
            var tableListVM = GetVM<TableListViewModel>(false);
            tableListVM.ButtonRowHeight = 30;
            tableListVM.Init(TemplateFileInfo, RefreshTableList);
            if (!TemplateFileInfo.IsBidTemplate)
            {
                // Taken before the dialog opens, so the comparison below sees the tables as they
                // were before this edit.
                _originalTableList.ResetList(tableListVM.TableList.Select(x => x.Clone()));
            }
            if (EmptyWindowViewModel.ShowDialog(tableListVM, 900, 556) && !TemplateFileInfo.IsBidTemplate)
            {
                string fileName = CustomTemplateInfo.ConfigFileName;
                string tenderWordFullPath = TemplateFileInfo.BaseDir + @"\word" + fileName;
                //投标文件父字段关联押标函父字段
                if (File.Exists(tenderWordFullPath))
                {
                    // Reads TemplateFileInfo.TableList and keeps linked tables that are not in the
                    // snapshot, or that Helper.IsSame reports as differing. Example: snapshot T1
                    // and T2; after the edit T1 is unchanged, T2 changed and T3 added, all linked,
                    // so this yields clones of T2 and T3.
                    var bidLinkTables = TemplateFileInfo.TableList.Where(x => !string.IsNullOrEmpty(x.TenderXmlNodePath) && !_originalTableList.Any(y => y.Id == x.Id && FileVerification.Common.Helper.IsSame(y, x))).Select(x => x.Clone()).ToList();

                    // Continuing the example, linked tables already in the bid config other than
                    // T2 and T3, such as T1, are read back from the file and saved with the
                    // changed ones.
                    List<ProjectTable> bidRefrenceTables = TemplateManager.GetTables(XElement.Load(tenderWordFullPath)).ToList().Where(x => !string.IsNullOrEmpty(x.TenderXmlNodePath) && !bidLinkTables.Any(y => y.Id == x.Id)).ToList();
                    bidRefrenceTables.ForEach(item =>
                    {
                        item.TenderDyXmlNodePath = "";
                        item.TenderDyXmlNodePath = "";
                    });

                    bidLinkTables.AddRange(bidRefrenceTables);

                    TemplateManager.SaveTable(tenderWordFullPath, bidLinkTables, true);

                    List<SelectInfo> bidLinkTableSelectInfos = TemplateFileInfo.SelectInfos.Where(x => !string.IsNullOrEmpty(x.LinkId) && bidLinkTables.Any(b => b.Id == x.LinkId)).ToList();
                    if (bidLinkTableSelectInfos.Count > 0)
                    {
                        TemplateManager.SaveSelectInfo(tenderWordFullPath, bidLinkTableSelectInfos, true);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the attachment type editor in a 900 by 556 modal window. No refresh callback is
        /// passed and the result is not checked.
        /// </summary>
        public void AttachmentEdit()
        {
            var attachFileTypeVM = GetVM<AttachFileTypeViewModel>(false);
            attachFileTypeVM.ButtonRowHeight = 30;
            attachFileTypeVM.Init(TemplateFileInfo);
            EmptyWindowViewModel.ShowDialog(attachFileTypeVM, 900, 556);
        }

        #region 招标投标模板一体制作器

        /// <summary>
        /// Opens the bid-template editor as a nested modal window over word\bill_config.xml. On
        /// first use the word folder is created from the base template and seeded with every linked
        /// field, table and their select options, so the bid side starts in step with the tender
        /// side.
        /// </summary>
        public void BidChapterEdit()
        {
            // The seeding below only runs when the word folder is missing. Once it exists, later
            // changes reach it through FieldEdit, TableEdit and SaveTemplateFile.
            string bidFileBaseDir = TemplateFileInfo.BaseDir + @"\word";
            //先看看有没有tender目录有则需要拷备
            if (!Directory.Exists(bidFileBaseDir))
            {
                Directory.CreateDirectory(bidFileBaseDir);
                // The base files come from TemplateManager.CustTemplateBaseDir. Copies overwrite
                // any file already at the target.
                string commodityFile = TemplateManager.CustTemplateBaseDir + @"\CustomBid.docx";
                string tenderFile = bidFileBaseDir + CustomTemplateInfo.ConfigFileName;
                File.Copy(commodityFile, tenderFile, true);
                // This target is BaseDir plus \word plus TemplateName plus .docx, the same string
                // the bid instance's Init builds as its WordFilePath.
                File.Copy(TemplateManager.CustTemplateBaseDir + @"\ViewMessageSetting.xml", bidFileBaseDir + TemplateFileInfo.TemplateName + ".docx", true);

                if (TemplateFileInfo.FieldList.Any(x => !string.IsNullOrEmpty(x.TenderXmlNodePath)))
                {
                    // Clones are disabled and ungrouped, so the tender's own FieldList keeps its
                    // values.
                    var bidLinkFields = TemplateFileInfo.FieldList.Where(x => !string.IsNullOrEmpty(x.TenderXmlNodePath)).Select(x => x.Clone()).ToList();
                    bidLinkFields.ForEach(item =>
                    {
                        item.IsEnabled = "false";
                        item.GroupName = "";
                    });
                    TemplateManager.SaveField(tenderFile, bidLinkFields, true);

                    //处理select关联
                    List<SelectInfo> bidLinkFieldSelectInfos = TemplateFileInfo.SelectInfos.Where(x => !string.IsNullOrEmpty(x.LinkId) && bidLinkFields.Any(b => b.Id == x.LinkId)).ToList();
                    if (bidLinkFieldSelectInfos.Count > 0)
                    {
                        // Merges the select options already in the freshly copied config with the
                        // linked ones, then writes the combined list.
                        List<SelectInfo> tenderSelectInfos = TemplateManager.GetTemplateFileSelects(XElement.Load(tenderFile)).ToList();
                        tenderSelectInfos.AddRange(bidLinkFieldSelectInfos);
                        TemplateManager.SaveSelectInfo(tenderFile, tenderSelectInfos, true);
                    }
                }

                if (TemplateFileInfo.TableList.Any(x => !string.IsNullOrEmpty(x.TenderXmlNodePath)))
                {
                    var bidLinkTables = TemplateFileInfo.TableList.Where(x => !string.IsNullOrEmpty(x.TenderXmlNodePath)).Select(x => x.Clone()).ToList();
                    TemplateManager.SaveTable(tenderFile, bidLinkTables, true);

                    List<SelectInfo> bidLinkTableSelectInfos = TemplateFileInfo.SelectInfos.Where(x => !string.IsNullOrEmpty(x.LinkId) && bidLinkTables.Any(b => b.Id == x.LinkId)).ToList();
                    if (bidLinkTableSelectInfos.Count > 0)
                    {
                        List<SelectInfo> tenderSelectInfos = TemplateManager.GetTemplateFileSelects(XElement.Load(tenderFile)).ToList();
                        tenderSelectInfos.AddRange(bidLinkTableSelectInfos);
                        TemplateManager.SaveSelectInfo(tenderFile, tenderSelectInfos, true);
                    }
                }

                // Called only on first creation, after the config file holds the seeded fields and
                // tables.
                TemplateEditView.InitBidTemplateWord();
            }

            // The bid side's lists are loaded from its config file, not from the tender's
            // in-memory lists. The editor therefore opens with what was last written there,
            // including this call's seeding.
            var tenderFileInfo = new TemplateFileInfo(false)
            {
                BaseDir = TemplateFileInfo.BaseDir + @"\word",
                TemplateName = TemplateFileInfo.TemplateName,
                TemplateShowName = TemplateFileInfo.TemplateShowName,
                IsBidTemplate = true
            };
            XElement xml = XElement.Load(tenderFileInfo.BaseDir + CustomTemplateInfo.ConfigFileName);

            tenderFileInfo.ChapterList.ResetList(TemplateManager.GetChapters(xml));
            tenderFileInfo.FieldList.ResetList(TemplateManager.GetFields(xml));
            tenderFileInfo.SelectInfos.ResetList(TemplateManager.GetTemplateFileSelects(xml));
            tenderFileInfo.TableList.ResetList(TemplateManager.GetTables(xml));
            tenderFileInfo.AttachFileTypeList.ResetList(TemplateManager.GetAttachFileType(xml));
            // IsBidTemplate is set before Init. Title, brushes and size are set after it, since
            // Init does not touch them. Init gets an empty TemplateInfo and this instance as the
            // tender back-reference.
            var tempEditVM = GetNewVM<TemplateEditViewModel>(false);
            tempEditVM.IsBidTemplate = true;
            tempEditVM.Init(new TemplateInfo(), tenderFileInfo, this);
            tempEditVM.Title = "投标文件模板制作器";
            tempEditVM.MenuPressedColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#fdf8f8"));
            tempEditVM.MenuMouseOverColor = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#fcf3f3"));
            tempEditVM.WindowWidth = 1400;
            tempEditVM.WindowHeight = 865;
            // Modal: this call returns only when the bid editor window closes.
            WindowManager.ShowDialog(tempEditVM);
        }

        #endregion

        /// <summary>
        /// Callback from the chapter list dialog. It rebuilds the tree from the updated
        /// ChapterList, then hands the view both the new list and the list from before the edit.
        /// </summary>
        public void RefreshChapter(IList<WordTemplateConfigInfo> oldChapterList)
        {
            List<WordTemplateConfigInfo> chapterList = new List<WordTemplateConfigInfo>();
            WordTemplateTree.ResetList(ConfigInfoManager.GetWordTemplateTreeData(TemplateFileInfo.ChapterList, 0, ref chapterList));
            TemplateEditView.RefreshChapter(TemplateFileInfo.ChapterList, oldChapterList);
        }

        /// <summary>
        /// Callback from the field list dialog. It rebuilds the field-and-table tree, then passes
        /// the updated fields and the dictionary from the dialog to the view.
        /// </summary>
        public void RefreshFieldList(Dictionary<string, string> selectValueChangeDic)
        {
            GetFieldAndTableList();
            TemplateEditView.RefreshFieldList(TemplateFileInfo.FieldList, selectValueChangeDic);
        }

        /// <summary>
        /// Callback from the table list dialog. It rebuilds the same tree, then passes the updated
        /// tables to the view.
        /// </summary>
        public void RefreshTableList()
        {
            GetFieldAndTableList();
            TemplateEditView.RefreshTableList(TemplateFileInfo.TableList);
        }

        /// <summary>
        /// Saves chapters into the template XML. In a tender editor it then updates template info,
        /// seeds or updates word\bill_config.xml, writes Info.xml and zips the folder into a .bill
        /// package. fileName overrides the package path, which preview uses to write a throwaway
        /// copy.
        /// </summary>
        public void SaveTemplateFile(bool isShowDlg = true, string fileName = "")
        {
            #region 保存章节

            string xmlFile = TemplateFileInfo.BaseDir + CustomTemplateInfo.ConfigFileName;
            // Chapters are only gathered and written while a view is attached. Without one, the
            // tender steps below still run.
            if (TemplateEditView != null)
            {
                #region 处理富文本字段的word字段名所包含的字段

                // Maps each rich-text field's WordFieldName to the distinct, non-empty word field
                // names listed in its JSON link value. A chapter that uses the rich-text field is
                // then also recorded as containing those names.
                var richtextFields = TemplateFileInfo.FieldList.Where(x => x.Type == FileVerification.Common.Entities.Constants.RichTextFieldType && !string.IsNullOrEmpty(x.RichTextFieldLinkValue));
                Dictionary<string, List<string>> richtextFieldContainWordFieldNames = new Dictionary<string, List<string>>();

                foreach (var richtextField in richtextFields)
                {
                    var itemValues = JsonHelper.DeserializeList<RichTextFieldValueInfo>(richtextField.RichTextFieldLinkValue);
                    List<string> containWordFieldNames = new List<string>();
                    foreach (var item in itemValues)
                    {
                        if (item.ContainWordFieldNames != null && item.ContainWordFieldNames.Count > 0)
                        {
                            foreach (var name in item.ContainWordFieldNames)
                            {
                                if (!string.IsNullOrEmpty(name) && !containWordFieldNames.Contains(name))
                                {
                                    containWordFieldNames.Add(name);
                                }
                            }
                        }
                    }
                    if (containWordFieldNames.Count > 0)
                    {
                        // Dictionary.Add throws ArgumentException if two qualifying rich-text
                        // fields share a WordFieldName.
                        richtextFieldContainWordFieldNames.Add(richtextField.WordFieldName, containWordFieldNames);
                    }
                }
                #endregion

                Dictionary<decimal, string> chapterUrlInfos, titleLevelInfos;
                // The view saves the Word document and returns, keyed by chapter Idx, a
                // comma-separated list of the word field names each chapter contains.
                TemplateEditView.SaveDocument(out chapterUrlInfos, out titleLevelInfos);
                foreach (var item in chapterUrlInfos)
                {
                    // Every chapter whose Idx matches the key gets the same list.
                    var currentChapters = TemplateFileInfo.ChapterList.Where(x => item.Key == x.Idx);
                    foreach (var currentChapter in currentChapters)
                    {
                        // Example: the value "R1,F2", where R1 is a rich-text field containing F3
                        // and F4, becomes "R1,F2,F3,F4". Empty entries are dropped when the list
                        // is joined.
                        List<string> wordFieldNames = item.Value.Split(',').ToList();
                        if (wordFieldNames.Any(x => richtextFieldContainWordFieldNames.ContainsKey(x)))
                        {
                            var hasWordFieldNames = wordFieldNames.Where(x => richtextFieldContainWordFieldNames.ContainsKey(x)).ToList();
                            foreach (string richTextFieldWordName in hasWordFieldNames)
                            {
                                wordFieldNames.AddRange(richtextFieldContainWordFieldNames[richTextFieldWordName]);
                            }
                        }
                        currentChapter.ContainwordFieldName = string.Join(",", wordFieldNames.Where(x => !string.IsNullOrEmpty(x)));
                    }
                }
                // Writes the chapter list, with the updated contained names, into the template's
                // own config file.
                TemplateManager.SaveChapter(xmlFile, TemplateFileInfo.ChapterList);
            }

            #endregion

            // Only a tender editor updates the template record and builds the package.
            if (!TemplateFileInfo.IsBidTemplate)
            {
                // HasChapter is true when at least one chapter is flagged as a bid chapter.
                bool haveChapter = TemplateFileInfo.ChapterList.Any(x => x.IsBidChapter == true);
                _CurrTemplateInfo.HasChapter = haveChapter;
                TemplateManager.AddOrUpdateTemplateInfo(_CurrTemplateInfo);
                // Reloads the shared template list view model so it shows the updated record.
                GetVM<TemplateListViewModel>(false).ReLoadTemplateList();

                string baseDir = TemplateFileInfo.BaseDir;
                string tenderFile = baseDir + @"\word" + CustomTemplateInfo.ConfigFileName;
                string tenderBaseDir = baseDir + @"\word";
                XElement xml, tenderXml;
                string templateName;
                // Same first-time seeding as BidChapterEdit, except it copies CustomTender.docx,
                // passes false to the save calls and does not ask the view to set up the bid
                // document.
                if (!Directory.Exists(tenderBaseDir))
                {
                    Directory.CreateDirectory(tenderBaseDir);
                    File.Copy(TemplateManager.CustTemplateBaseDir + @"\CustomTender.docx", tenderFile, true);
                    File.Copy(TemplateManager.CustTemplateBaseDir + @"\ViewMessageSetting.xml", tenderBaseDir + TemplateFileInfo.TemplateName + ".docx", true);
                    if (TemplateFileInfo.FieldList.Any(x => !string.IsNullOrEmpty(x.TenderXmlNodePath)))
                    {
                        var bidLinkFields = TemplateFileInfo.FieldList.Where(x => !string.IsNullOrEmpty(x.TenderXmlNodePath)).Select(x => x.Clone()).ToList();
                        bidLinkFields.ForEach(item =>
                        {
                            item.IsEnabled = "false";
                            item.GroupName = "";
                        });
                        TemplateManager.SaveField(tenderFile, bidLinkFields, false);

                        //处理select关联
                        List<SelectInfo> bidLinkFieldSelectInfos = TemplateFileInfo.SelectInfos.Where(x => !string.IsNullOrEmpty(x.LinkId) && bidLinkFields.Any(b => b.Id == x.LinkId)).ToList();
                        if (bidLinkFieldSelectInfos.Count > 0)
                        {
                            List<SelectInfo> tenderSelectInfos = TemplateManager.GetTemplateFileSelects(XElement.Load(tenderFile)).ToList();
                            tenderSelectInfos.AddRange(bidLinkFieldSelectInfos);
                            TemplateManager.SaveSelectInfo(tenderFile, tenderSelectInfos, false);
                        }
                    }

                    if (TemplateFileInfo.TableList.Any(x => !string.IsNullOrEmpty(x.TenderXmlNodePath)))
                    {
                        var bidLinkTables = TemplateFileInfo.TableList.Where(x => !string.IsNullOrEmpty(x.TenderXmlNodePath)).Select(x => x.Clone()).ToList();
                        TemplateManager.SaveTable(tenderFile, bidLinkTables, false);

                        List<SelectInfo> bidLinkTableSelectInfos = TemplateFileInfo.SelectInfos.Where(x => !string.IsNullOrEmpty(x.LinkId) && bidLinkTables.Any(b => b.Id == x.LinkId)).ToList();
                        if (bidLinkTableSelectInfos.Count > 0)
                        {
                            List<SelectInfo> tenderSelectInfos = TemplateManager.GetTemplateFileSelects(XElement.Load(tenderFile)).ToList();
                            tenderSelectInfos.AddRange(bidLinkTableSelectInfos);
                            TemplateManager.SaveSelectInfo(tenderFile, tenderSelectInfos, false);
                        }
                    }
                }

                #region 更新Info.xml、word\bill_config.xml

                // Both files are loaded from disk after the chapter save, so the attributes copied
                // below reflect what was just written.
                xml = XElement.Load(TemplateFileInfo.BaseDir + CustomTemplateInfo.ConfigFileName);
                tenderXml = XElement.Load(tenderFile);
                // The four Relativity attributes are copied from the tender config into the word
                // config, and all three version attributes get the current template version.
                tenderXml.SetAttributeValue("RelativityReport", FileVerification.Common.XmlHelper.GetXmlAttributeValue(xml, "RelativityReport"));
                tenderXml.SetAttributeValue("RelativitySequence", FileVerification.Common.XmlHelper.GetXmlAttributeValue(xml, "RelativitySequence"));
                tenderXml.SetAttributeValue("RelativityType", FileVerification.Common.XmlHelper.GetXmlAttributeValue(xml, "RelativityType"));
                tenderXml.SetAttributeValue("RelativityGroup", FileVerification.Common.XmlHelper.GetXmlAttributeValue(xml, "RelativityGroup"));
                tenderXml.SetAttributeValue("Version", _CurrTemplateInfo.Version);
                tenderXml.SetAttributeValue("BidTemplateVersion", _CurrTemplateInfo.Version);
                tenderXml.SetAttributeValue("TenderTemplateVersion", _CurrTemplateInfo.Version);
                tenderXml.Save(tenderFile);
                // Info.xml is overwritten on every save. TemplateName and TenderWay are escaped
                // before they are formatted into the attributes.
                string infoXml = @"<?xml version=""1.0"" encoding=""utf-8""?> 
<CustomSettings Name = ""{0}""  Level = ""2"" TenderBidType=""{1}""></CustomSettings >";
                XmlDocument infoDoc = new XmlDocument();
                infoDoc.InnerXml = string.Format(infoXml, System.Security.SecurityElement.Escape(TemplateFileInfo.TemplateName), System.Security.SecurityElement.Escape(Convert.ToString(_CurrTemplateInfo.TenderWay)));
                infoDoc.Save(TemplateFileInfo.BaseDir + @"\Info.xml");
                // The package also carries config.xml, which a project made from it (the preview, 新建) reads.
                TemplateManager.SaveProjectConfig(TemplateFileInfo.BaseDir, TemplateFileInfo.TemplateName, _CurrTemplateInfo.Version);

                #endregion

                // With no fileName, the package goes to CustTemplateBaseDir as TemplateName plus
                // .bill. Preview passes a temporary path instead.
                templateName = string.IsNullOrEmpty(fileName) ? TemplateManager.CustTemplateBaseDir + TemplateFileInfo.TemplateName + ".bill" : fileName;
                // The whole BaseDir is zipped, including the word sub-folder, Info.xml and the
                // config files written above.
                ZipHelper.ZipFiles(TemplateFileInfo.BaseDir, templateName, true, true);
            }
            else if (_tenderTemplateEditVM != null)
            {
                // A bid editor writes no package. It only asks the tender editor's view to refresh
                // its bid chapter from the bid side's fields.
                _tenderTemplateEditVM.TemplateEditView.RefreshBidChapter(TemplateFileInfo.FieldList);
            }
            // Cleared in every branch, so CloseEvent will not prompt again unless something
            // changes.
            TemplateFileInfo.IsNeedSave = false;
            if (isShowDlg)
            {
                this.MessageBoxService.Info("保存章节成功！");
            }
        }

        /// <summary>
        /// Prompts only when IsNeedSave is set or the view reports changed Word content; if
        /// IsNeedSave is true the view is not asked. Cancel marks the event handled and returns,
        /// Yes saves with the success message, and No continues without saving.
        /// </summary>
        public void CloseEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (TemplateFileInfo.IsNeedSave || TemplateEditView.IsWordContentChanged())
            {
                var result = this.MessageBoxService.YesNoCancel("当前模板章节尚未保存，是否需要保存？");
                if (result == MsgBoxResult.Cancel)
                {
                    e.Handled = true;
                    return;
                }
                else if (MsgBoxResult.Yes == result)
                {
                    SaveTemplateFile();
                }
            }
        }

        /// <summary>
        /// Runs inside ShowSubBaseForm with the caption 模板预览. The two UI steps are sent to the UI
        /// thread through Dispatcher.Invoke.
        /// </summary>
        public void TemplatePreview()
        {
            ShowSubBaseForm(() => {
                // A new Guid in the name gives each preview its own package under the
                // application's Templates folder.
                string tempFileName = AppDomain.CurrentDomain.BaseDirectory + @"Templates\Demo" + Guid.NewGuid().ToString() + ".bill";
                System.Windows.Application.Current.Dispatcher.Invoke((System.Action)(() =>
                {
                    // Dispatcher.Invoke blocks until the save is done, so the temporary package
                    // exists before the project is created from it. The success message is
                    // suppressed.
                    SaveTemplateFile(false, tempFileName);
                }));
                string templateName = TemplateFileInfo.TemplateName;
                string templateShowName = string.IsNullOrEmpty(TemplateFileInfo.TemplateShowName) ? TemplateFileInfo.TemplateName : TemplateFileInfo.TemplateShowName;

                var mainVm = new MainViewModel(WindowManager, MessageBoxService, IoC.Get<IEventAggregator>(), IoC.Get<IWordOperate>());
                // The temporary package is passed both as the source file and as the target file
                // name.
                ProjectFileManager.Instance.CreateTenderFileWithFile(tempFileName, templateName, tempFileName);
                mainVm.ShowProject(true, true, false);
                var wordEditVM = new WordEditViewModel(WindowManager, MessageBoxService, IoC.Get<IWordOperate>(), IoC.Get<IPdfOperate>());
                // The preview opens the first DocumentUrl of the current project's chapter
                // configs, joined to that project's BaseDir. That list must hold at least one
                // entry, since FirstOrDefault gives null otherwise and Path.Combine throws
                // ArgumentNullException.
                string txFileName = Path.Combine(wordEditVM.CurrentProjectInfo.BaseDir, wordEditVM.CurrentProjectInfo.WordTemplateConfigList.Select(x => x.DocumentUrl).FirstOrDefault());
                System.Windows.Application.Current.Dispatcher.Invoke((System.Action)(() =>
                {
                    WordPreviewViewModel wordPreviewVM = GetNewVM<WordPreviewViewModel>(true);
                    wordPreviewVM.Init(templateShowName + "-文件预览", txFileName);
                    // Shown as a non-modal window, with ShowInTaskbar set through the settings
                    // dictionary.
                    this.WindowManager.ShowWindow(wordPreviewVM, null, new Dictionary<string, object>() { { "ShowInTaskbar", true } });
                }));
            }, "模板预览");
        }
    }
}
