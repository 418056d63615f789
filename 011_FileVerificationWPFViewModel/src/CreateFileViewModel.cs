/*
 * Backs a dialog for creating a new file: the user picks a cost template from an industry list
 * (optionally split into sub-categories), chooses a save path, then confirms or cancels. Init
 * builds the industry tree from the tender base configuration, merges published custom templates
 * into it, and selects a first industry and template. IndustrySelectedItemChanged and
 * ProjectSelectedItemChanged keep ProjectConfigs, SelectProject and the HTML-ready
 * ModuleIntroduction in step as the selection moves. The _isFirst flag, shared by Init and the
 * deferred industry handler, suppresses industry-change handling while lists are being rebuilt.
 * GetSavePath must have set FileSavePath before Confirm will close the dialog with a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using FileVerification.Common;
using System.Reflection;
using System.Configuration;
using System.IO;
using FileVerification.Common.Entities;
using System.Windows;
using FileVerification.Business.CustomTemplate;
using static FileVerification.Common.Entities.CustomDelegate;
using Zenrefen.BaseInfoCheck;
using System.Windows.Threading;
using FileVerification.Business;
using DataManager = FileVerification.Business.DataManager;
using FileVerification.Business.Interface;

namespace FileVerification.WPF.ViewModel
{
    public class CreateFileViewModel : BaseViewModel
    {
        /// <summary>
        /// Entry assembly version string, substituted into built-in template introductions through
        /// string.Format.
        /// </summary>
        private readonly string _vesion;
        /// <summary>
        /// True when the base configuration has any second-level industries; chooses the two-column
        /// layout and where templates are looked up.
        /// </summary>
        private bool _isTender = false;

        public CreateFileViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(windowManager, messageBoxService)
        {
            // GetEntryAssembly is the process's launching executable, so this is the application's
            // version rather than this library's.
            _vesion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            _projectIndustrys = new ThreadSafeObservableCollection<ProjectIndustry>();
            _childIndustrys = new ThreadSafeObservableCollection<ProjectIndustry>();
            _projectConfigs = new ThreadSafeObservableCollection<ProjectConfig>();
            _allProjectConfigs = new List<ProjectConfig>();

            // Starting widths match the single-level layout that Init picks when there are no
            // sub-categories: a 150 wide industry column with the child column and splitter hidden
            // at 0.
            _projectIndustryWidth = new GridLength(150);
            _industryChildWidth = new GridLength(0);
            _industryChildSplitWidth = new GridLength(0);
        }

        public void Init()
        {
            // Cleared first so calling Init again does not accumulate duplicate entries in the
            // flat list.
            AllProjectConfigs.Clear();
            var dd = DataManager.ConfigInfoManager.GetTenderBaseConfig();
            // Two-level mode is on if at least one top-level industry has children; for example,
            // one industry with two children among five flat ones is enough.
            _isTender = dd.Any(x => x.Childs.Count > 0);
            if (_isTender)
            {
                // Two-level layout: the industry column narrows from 150 to 100, the child column
                // opens at 120 and a 2 wide splitter appears.
                ProjectIndustryWidth = new GridLength(100);
                IndustryChildWidth = new GridLength(120);
                IndustryChildSplitWidth = new GridLength(2);
            }
            else
            {
                ProjectIndustryWidth = new GridLength(150);
                IndustryChildWidth = new GridLength(0);
                IndustryChildSplitWidth = new GridLength(0);
            }
            ProjectIndustrys.ResetList(dd);
            if (_isTender)
            {
                // In two-level mode only templates held by children are collected; ProjectConfigs
                // on top-level industries are not added to the flat list.
                AllProjectConfigs.AddRange(ProjectIndustrys.SelectMany(x => x.Childs.SelectMany(y => y.ProjectConfigs)));
            }
            else
            {
                foreach (var item in ProjectIndustrys)
                {
                    AllProjectConfigs.AddRange(item.ProjectConfigs);
                }
            }

            #region 客户模板的添加
            // Only published custom templates are shown; each is grouped under an industry whose
            // ShowName equals the template's ProjectType.
            var cusTemplates = TemplateManager.GetTemplateList().Where(x => x.IsPublish).ToList();
            if (cusTemplates.Count > 0)
            {
                foreach (var item in cusTemplates)
                {
                    ProjectIndustry industry = null;
                    if (_isTender)
                    {
                        // In two-level mode custom templates go under the top-level industry
                        // flagged IsCustomTemplate, one child per ProjectType, created on first
                        // use with height 20 and an empty template list.
                        var tmp = ProjectIndustrys.FirstOrDefault(x => x.IsCustomTemplate);
                        if (tmp != null)
                        {
                            industry = tmp.Childs.Where(y => y.ShowName == item.ProjectType).FirstOrDefault();
                            if (industry == null)
                            {
                                industry = new ProjectIndustry();
                                industry.Id = Guid.NewGuid().ToString();
                                industry.ShowName = item.ProjectType;
                                industry.Height = 20;
                                industry.ProjectConfigs = new List<ProjectConfig>();
                                tmp.Childs.Add(industry);
                            }
                        }
                    }
                    else
                    {
                        // In single-level mode the template joins an existing top-level industry
                        // with the same name; if none matches, industry stays null and one is
                        // created below.
                        industry = ProjectIndustrys.FirstOrDefault(x => x.ShowName == item.ProjectType);
                    }
                    // Reached in single-level mode with no name match, or in two-level mode when
                    // no industry is flagged IsCustomTemplate.
                    if (industry == null)
                    {
                        industry = new ProjectIndustry();
                        industry.Id = Guid.NewGuid().ToString();
                        industry.ShowName = item.ProjectType;
                        industry.Height = 20;
                        industry.ProjectConfigs = new List<ProjectConfig>();
                        if (_isTender)
                        {
                            // Without a custom-template industry, a top-level industry named after
                            // the ProjectType that already has children is reused as the parent,
                            // or a new top-level one is appended.
                            var temp = ProjectIndustrys.FirstOrDefault(x => x.ShowName == item.ProjectType && x.Childs != null && x.Childs.Count > 0);
                            if (temp == null)
                            {
                                temp = new ProjectIndustry();
                                temp.Id = Guid.NewGuid().ToString();
                                temp.ShowName = item.ProjectType;
                                temp.Height = 20;
                                temp.ProjectConfigs = new List<ProjectConfig>();
                                ProjectIndustrys.Add(temp);
                            }
                            // Reuses an existing child of the same name instead of adding a
                            // duplicate, so two templates of type "A" share one child.
                            if (temp.Childs.Any(x => x.ShowName == industry.ShowName))
                            {
                                industry = temp.Childs.FirstOrDefault(x => x.ShowName == industry.ShowName);
                            }
                            else
                            {
                                temp.Childs.Add(industry);
                            }
                        }
                        else
                        {
                            ProjectIndustrys.Add(industry);
                        }
                    }

                    // Custom templates get tool version 3.0; ShowName falls back to Name when
                    // empty, and the introduction is "工具版本:" + Version, a line break, then Remark.
                    var project = new ProjectConfig
                    {
                        Id = item.Id,
                        ConfigTypeName = item.Name,
                        ShowName = string.IsNullOrEmpty(item.ShowName) ? item.Name : item.ShowName,
                        ModuleIntroduction = "工具版本:" + item.Version + Environment.NewLine + item.Remark,
                        IsCusTemplate = true,
                        ToolVersion = 3.0M,
                        IndustryName = ConfigurationManager.AppSettings["IndustryName"],
                        Height = 20
                    };
                    // Added to both the flat list and the industry's own list, so it appears in
                    // searches over AllProjectConfigs and when its industry is selected.
                    AllProjectConfigs.Add(project);
                    industry.ProjectConfigs.Add(project);
                }
            }
            #endregion

            var selectProjectIndustry = ProjectIndustrys.FirstOrDefault();
            if (selectProjectIndustry != null)
            {
                // Raised while the initial selection is applied so IndustrySelectedItemChanged
                // ignores tree events those assignments may cause.
                _isFirst = true;
                IEnumerable<ProjectConfig> config;
                if (_isTender)
                {
                    SelectedProjectIndustry = selectProjectIndustry;
                    // Uses the first sub-category's templates in two-level mode; an empty Childs
                    // list yields no templates.
                    config = selectProjectIndustry.Childs.FirstOrDefault()?.ProjectConfigs ?? Enumerable.Empty<ProjectConfig>();
                    ChildIndustrys.ResetList(selectProjectIndustry.Childs);
                    SelectedChildIndustry = ChildIndustrys.FirstOrDefault();
                }
                else
                {
                    config = selectProjectIndustry.ProjectConfigs;
                    // Single-level mode never fills ChildIndustrys, so this selects nothing unless
                    // the collection was filled earlier.
                    SelectedChildIndustry = ChildIndustrys.FirstOrDefault();
                }

                ProjectConfigs.ResetList(config);

                // A template already marked IsSelected is kept; otherwise the first template in
                // the list is chosen.
                SelectProject = config.FirstOrDefault(x => x.IsSelected);

                if (SelectProject == null)
                {
                    SelectProject = config.FirstOrDefault();
                }
                if (SelectProject != null)
                {
                    SelectProject.IsSelected = true;
                    // Sets IsSelected on the chosen template only and clears it on the others in
                    // ProjectConfigs.
                    ProjectSelectedItemChanged(SelectProject.Id);

                    string moduleIntroduction = SelectProject.ModuleIntroduction;

                    if (!string.IsNullOrEmpty(moduleIntroduction))
                    { ModuleIntroduction = (SelectProject.IsCusTemplate ? moduleIntroduction : string.Format(moduleIntroduction, _vesion)).Replace("\r\n", "<br />"); }
                }
                _isFirst = false;
            }
        }

        public override void ResetState()
        {
            // Only the save path is cleared; the template selection is kept for the next time the
            // dialog is used.
            FileSavePath = string.Empty;
        }


        private ThreadSafeObservableCollection<ProjectIndustry> _projectIndustrys;

        public ThreadSafeObservableCollection<ProjectIndustry> ProjectIndustrys
        {
            get { return _projectIndustrys; }
            set
            {
                // Equals skips the change notification when the same value is assigned again, so
                // bound views are not refreshed needlessly.
                if (Equals(_projectIndustrys, value))
                    return;
                _projectIndustrys = value;
                OnPropertyChanged(nameof(ProjectIndustrys));
            }
        }

        private ProjectIndustry _selectedProjectIndustry;

        public ProjectIndustry SelectedProjectIndustry
        {
            get { return _selectedProjectIndustry; }
            set
            {
                if (Equals(_selectedProjectIndustry, value))
                    return;
                _selectedProjectIndustry = value;
                OnPropertyChanged(nameof(SelectedProjectIndustry));
            }
        }

        private ThreadSafeObservableCollection<ProjectIndustry> _childIndustrys;

        public ThreadSafeObservableCollection<ProjectIndustry> ChildIndustrys
        {
            get { return _childIndustrys; }
            set
            {
                if (Equals(_childIndustrys, value))
                    return;
                _childIndustrys = value;
                OnPropertyChanged(nameof(ChildIndustrys));
            }
        }

        private ProjectIndustry _selectedChildIndustry;

        public ProjectIndustry SelectedChildIndustry
        {
            get { return _selectedChildIndustry; }
            set
            {
                if (Equals(_selectedChildIndustry, value))
                    return;
                _selectedChildIndustry = value;
                OnPropertyChanged(nameof(SelectedChildIndustry));
            }
        }

        private ThreadSafeObservableCollection<ProjectConfig> _projectConfigs;

        public ThreadSafeObservableCollection<ProjectConfig> ProjectConfigs
        {
            get { return _projectConfigs; }
            set
            {
                if (Equals(_projectConfigs, value))
                    return;
                _projectConfigs = value;
                OnPropertyChanged(nameof(ProjectConfigs));
            }
        }

        private List<ProjectConfig> _allProjectConfigs;

        /// <summary>
        /// Flat list of every template gathered in Init, separate from ProjectConfigs, which holds
        /// only the templates of the selected industry.
        /// </summary>
        public List<ProjectConfig> AllProjectConfigs
        {
            get { return _allProjectConfigs; }
            set
            {
                if (Equals(_allProjectConfigs, value))
                    return;
                _allProjectConfigs = value;
                OnPropertyChanged(nameof(AllProjectConfigs));
            }
        }

        private string _moduleIntroduction;

        public string ModuleIntroduction
        {
            get { return _moduleIntroduction; }
            set
            {
                // Ordinal comparison, so text that differs only in case still raises a change
                // notification.
                if (string.Equals(_moduleIntroduction, value, StringComparison.Ordinal))
                    return;
                _moduleIntroduction = value;
                OnPropertyChanged(nameof(ModuleIntroduction));
            }
        }

        private string _fileSavePath;

        public string FileSavePath
        {
            get { return _fileSavePath; }
            set
            {
                if (string.Equals(_fileSavePath, value, StringComparison.Ordinal))
                    return;
                _fileSavePath = value;
                OnPropertyChanged(nameof(FileSavePath));
            }
        }

        private GridLength _projectIndustryWidth;
        public GridLength ProjectIndustryWidth
        {
            get { return _projectIndustryWidth; }
            set
            {
                // GridLength equality compares both the number and the unit type, so 150 pixels
                // and 150 star count as different.
                if (_projectIndustryWidth == value)
                    return;
                _projectIndustryWidth = value;
                OnPropertyChanged(nameof(ProjectIndustryWidth));
            }
        }

        private GridLength _industryChildWidth;
        public GridLength IndustryChildWidth
        {
            get { return _industryChildWidth; }
            set
            {
                if (_industryChildWidth == value)
                    return;
                _industryChildWidth = value;
                OnPropertyChanged(nameof(IndustryChildWidth));
            }
        }

        private GridLength _industryChildSplitWidth;
        public GridLength IndustryChildSplitWidth
        {
            get { return _industryChildSplitWidth; }
            set
            {
                if (_industryChildSplitWidth == value)
                    return;
                _industryChildSplitWidth = value;
                OnPropertyChanged(nameof(IndustryChildSplitWidth));
            }
        }

        public void IndustrySelectedItemChanged(FrameworkElement treeView, ProjectIndustry industry)
        {
            // Ignores events from a tree that is not loaded yet and events raised while Init or an
            // earlier deferred handler is rebuilding the lists.
            if (treeView == null || !treeView.IsLoaded || _isFirst)
                return;
            // Deferred to Background priority on the current thread's dispatcher so the list
            // rebuild runs after the pending selection work; industry is captured for that later
            // call.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new DelegateNonParmAndNonReturn(() =>
            {
                if (industry == null)
                {
                    return;
                }
                // Set while ChildIndustrys and ProjectConfigs are reset so any selection events
                // that causes are not handled again.
                _isFirst = true;
                if (industry.Childs.Count > 0)
                {
                    if (industry != null)
                    {
                        // With sub-categories, the child list is replaced and its first entry's
                        // templates are shown, and the first template becomes the selection.
                        ChildIndustrys.ResetList(industry.Childs);

                        var item = ChildIndustrys.FirstOrDefault();
                        SelectedChildIndustry = item;
                        ProjectConfigs.ResetList(item.ProjectConfigs);
                        // Passes null when the list is empty, in which case
                        // ProjectSelectedItemChanged sets SelectProject to null.
                        ProjectSelectedItemChanged(ProjectConfigs.Select(x => x.Id).FirstOrDefault());
                    }
                }
                else
                {
                    if (industry != null)
                    {
                        ProjectConfigs.ResetList(industry.ProjectConfigs);
                        ProjectSelectedItemChanged(ProjectConfigs.Select(x => x.Id).FirstOrDefault());
                    }
                }
                _isFirst = false;
            }));
        }

        /// <summary>
        /// Re-entrancy guard shared by Init and IndustrySelectedItemChanged; true while lists are
        /// being rebuilt.
        /// </summary>
        private bool _isFirst;

        private ProjectConfig _selectProject;

        public ProjectConfig SelectProject
        {
            get { return _selectProject; }
            set
            {
                if (Equals(_selectProject, value))
                    return;
                _selectProject = value;
                OnPropertyChanged(nameof(SelectProject));
            }
        }

        public void ProjectSelectedItemChanged(string projectId)
        {
            // Searches only the templates of the current industry; an unknown or null id clears
            // SelectProject and leaves the IsSelected flags and introduction unchanged.
            SelectProject = ProjectConfigs.FirstOrDefault(x => x.Id == projectId);
            if (SelectProject != null)
            {
                // Keeps exactly one IsSelected flag set in the shown list, which Init relies on
                // when it restores a previous choice.
                foreach (var item in ProjectConfigs)
                {
                    if (item == SelectProject)
                    {
                        item.IsSelected = true;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }

                string moduleIntroduction = SelectProject.ModuleIntroduction;

                // An empty introduction leaves the previous template's text on display.
                if (!string.IsNullOrEmpty(moduleIntroduction))
                { ModuleIntroduction = (SelectProject.IsCusTemplate ? moduleIntroduction : string.Format(moduleIntroduction, _vesion)).Replace("\r\n", "<br />"); }
            }
        }

        public void GetSavePath()
        {
            string tWBFilePath = "";
            // Filter text uses Constants.ZbDataFileExt for both the label and the pattern.
            string filter = string.Format("（*{0}）|*{0}", Constants.ZbDataFileExt);
            if (SelectProject != null && SelectProject.IsOldTool)
            {
                // Old-tool templates use ZbxDataFileExt wherever CloudFileExt appears in the
                // filter.
                filter = filter.Replace(Constants.CloudFileExt, Constants.ZbxDataFileExt);
            }
            // The dialog returns false on cancel, leaving FileSavePath unchanged; on success
            // tWBFilePath holds the chosen path.
            if (MessageBoxService.ShowSaveFileDialog(filter, ref tWBFilePath, ""))
            {
                // The extension is upper-cased before it is compared with the two accepted
                // constants.
                string ext = Path.GetExtension(tWBFilePath).ToUpper();
                if (ext == Constants.ZbDataFileExt || ext == Constants.ZbxDataFileExt)
                {
                    FileSavePath = tWBFilePath;
                }
                else
                {
                    MessageBoxService.Warning("只能保存为" + Constants.ZbDataFileExt);
                }
            }
        }

        public void Confirm()
        {
            // Uses TemplateFileName when set, otherwise ConfigTypeName; custom templates have no
            // TemplateFileName here, so their Name from Init is used.
            string templateFileName = SelectProject == null ? "" : (string.IsNullOrEmpty(SelectProject.TemplateFileName) ? SelectProject.ConfigTypeName : SelectProject.TemplateFileName);
            if (string.IsNullOrEmpty(templateFileName))
            {
                MessageBoxService.Warning("请选择造价类型");
                return;
            }
            // GetSavePath must have succeeded first; ResetState clears this path between uses.
            if (string.IsNullOrEmpty(FileSavePath))
            {
                MessageBoxService.Warning("请选择保存的位置");
                return;
            }

            // SelectProject cannot be null here because a null selection gave an empty name above.
            // The overwrite prompt is shown only for old-tool templates, checking the path with
            // its extension changed to ZbxDataFileExt.
            if (SelectProject.IsOldTool && File.Exists(Path.ChangeExtension(FileSavePath, Constants.ZbxDataFileExt)) && !MessageBoxService.YesNo("保存文件已存在，是否覆盖？"))
            {
                return;
            }

            // A true result tells the caller that a template and path were both chosen.
            TryCloseAsync(true);
        }

        public void Cancel()
        {
            TryCloseAsync(false);
        }
    }
}
