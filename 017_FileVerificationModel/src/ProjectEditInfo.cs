/*
 * Holds the editing state of one project: the full list of fields (AllProjectNumberList), a
 * filtered and grouped view of it for display, table and review data, validation rules and
 * dropdown options. Property setters skip values equal to the current one and otherwise raise
 * Caliburn.Micro change notifications. NewCurrentEditInfo builds a child instance that shares this
 * instance's collections by reference and gets its own filtered ProjectNumberList, whose setter
 * rebuilds ProjectNumberGroupList; Parent and CurrentEditInfo link the two. IsNeedSave derives a
 * dirty flag from the IsValueChange flags across the shared collections, and ResetSaveState clears
 * them after a save. SetProjectNumberInfoIncludeProjectNumber refills linked fields from templates
 * held in validation rules and then invokes view-model commands named in ValidateList, while
 * Disponse empties the data starting with the CurrentEditInfo child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Common;
using XAgpeP1H9bSvSTFYD6;

namespace FileVerification.Model
{
    /// <summary>
    /// An instance made by NewCurrentEditInfo or Clone points at the same collection objects as its
    /// source, so adding, clearing or flag changes made through one are seen through the other;
    /// string and bool properties are copied by value.
    /// </summary>
    public class ProjectEditInfo : PropertyChangedBase
    {
        /// <summary>
        /// Every collection starts empty, and BaseDir, TemplateTypeStr and the links start null.
        /// The backing fields are written directly, so no notifications fire here, and
        /// ProjectNumberGroupList stays null until ProjectNumberList is assigned through its
        /// property.
        /// </summary>
        public ProjectEditInfo()
        {
            //编辑需要更新的文档ids
            _NeedReloadWordCatalogIds = new List<string>();
            _NeedReloadFieldBookmark = new Dictionary<string, string>();
            // 文件验证验证结果集合
            _ValidateList = new ThreadSafeObservableCollection<ValidateInfo>();
            // 下拉列表选择集合
            _SelectList = new ThreadSafeObservableCollection<SelectInfo>();
            // 全部项目编号列表
            AllProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            // 表格验证集合
            _TableValidateList = new ThreadSafeObservableCollection<TableValidate>();
            // 项目编号数据表格列表
            _AllProjectTableList = new ThreadSafeObservableCollection<ProjectTable>();
            // 技术标评审数据集合
            _TechArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();
            // 初步评审数据集合
            _PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
            _SwbPrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
            _TechArticlesListSwb = new ThreadSafeObservableCollection<TechReviewArticles>();
            // 项目编号列表
            _ProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
        }

        private List<string> _NeedReloadWordCatalogIds;

        /// <summary>
        ///     编辑需要更新的文档ids
        /// </summary>
        public List<string> NeedReloadWordCatalogIds
        {
            get { return _NeedReloadWordCatalogIds; }
            set
            {
                // Equals on a List is reference equality, so assigning a new list always notifies,
                // while adding to or removing from the current list in place never does.
                if (Equals(_NeedReloadWordCatalogIds, value)) return;
                _NeedReloadWordCatalogIds = value;
                NotifyOfPropertyChange(() => NeedReloadWordCatalogIds);
            }
        }

        private Dictionary<string, string> _NeedReloadFieldBookmark;

        /// <summary>
        /// Handed to children and clones as the same dictionary instance, so an entry added through
        /// any of them is visible to all of them.
        /// </summary>
        public Dictionary<string, string> NeedReloadFieldBookmark
        {
            get { return _NeedReloadFieldBookmark; }
            set
            {
                if (Equals(_NeedReloadFieldBookmark, value)) return;
                _NeedReloadFieldBookmark = value;
                NotifyOfPropertyChange(() => NeedReloadFieldBookmark);
            }
        }

        private string _BaseDir;

        public string BaseDir
        {
            get { return _BaseDir; }
            set
            {
                // Ordinal comparison, so a change of letter case alone counts as a change and
                // notifies, while assigning null over null does not.
                if (string.Equals(_BaseDir, value, StringComparison.Ordinal)) return;
                _BaseDir = value;
                NotifyOfPropertyChange(() => BaseDir);
            }
        }

        private object _TextViewModel;

        public object TextViewModel
        {
            get { return _TextViewModel; }
            set
            {
                if (Equals(_TextViewModel, value)) return;
                _TextViewModel = value;
                NotifyOfPropertyChange(() => TextViewModel);
            }
        }

        private bool _IsSupplementTender;

        /// <summary>
        /// Clone copies this flag, but neither NewCurrentEditInfo overload does, so a child built
        /// by them starts with false.
        /// </summary>
        public bool IsSupplementTender
        {
            get { return _IsSupplementTender; }
            set
            {
                if (_IsSupplementTender == value) return;
                _IsSupplementTender = value;
                NotifyOfPropertyChange(() => IsSupplementTender);
            }
        }

        private string _TemplateTypeStr;

        public string TemplateTypeStr
        {
            get { return _TemplateTypeStr; }
            set
            {
                if (string.Equals(_TemplateTypeStr, value, StringComparison.Ordinal)) return;
                _TemplateTypeStr = value;
                NotifyOfPropertyChange(() => TemplateTypeStr);
            }
        }

        // 文件验证验证结果集合
        private ThreadSafeObservableCollection<ValidateInfo> _ValidateList;

        ///     文件验证验证结果集合
        public ThreadSafeObservableCollection<ValidateInfo> ValidateList
        {
            get { return _ValidateList; }
            set
            {
                if (Equals(_ValidateList, value)) return;
                _ValidateList = value;
                NotifyOfPropertyChange(() => ValidateList);
            }
        }

        // 下拉列表选择集合
        private ThreadSafeObservableCollection<SelectInfo> _SelectList;

        /// <summary>
        ///     下拉列表选择集合
        /// </summary>
        public ThreadSafeObservableCollection<SelectInfo> SelectList
        {
            get { return _SelectList; }
            set
            {
                if (Equals(_SelectList, value)) return;
                _SelectList = value;
                NotifyOfPropertyChange(() => SelectList);
            }
        }

        private ThreadSafeObservableCollection<TableValidate> _TableValidateList;

        /// <summary>
        ///     表格验证集合
        /// </summary>
        public ThreadSafeObservableCollection<TableValidate> TableValidateList
        {
            get { return _TableValidateList; }
            set
            {
                if (Equals(_TableValidateList, value)) return;
                _TableValidateList = value;
                NotifyOfPropertyChange(() => TableValidateList);
            }
        }

        /// <summary>
        /// A plain field, not a property, so reassigning it raises no notification and has no
        /// equality guard. It is the source that ProjectNumberList is filtered from, that
        /// IsZgjProject searches, and against which template names are resolved in
        /// SetProjectNumberInfoIncludeProjectNumber.
        /// </summary>
        public ThreadSafeObservableCollection<ProjectNumberInfo> AllProjectNumberList;
        private ThreadSafeObservableCollection<ProjectTable> _AllProjectTableList;

        /// <summary>
        ///     项目编号数据表格列表
        /// </summary>
        public ThreadSafeObservableCollection<ProjectTable> AllProjectTableList
        {
            get { return _AllProjectTableList; }
            set
            {
                if (Equals(_AllProjectTableList, value)) return;
                _AllProjectTableList = value;
                // IsNeedSave reads this collection, so its notification is raised too when the
                // collection instance is replaced; changes to items inside the collection raise
                // nothing from this class.
                NotifyOfPropertyChange(() => IsNeedSave);
                NotifyOfPropertyChange(() => AllProjectTableList);
            }
        }

        /// <summary>
        ///     技术标评审数据集合
        /// </summary>
        private ThreadSafeObservableCollection<TechReviewArticles> _TechArticlesList;

        /// <summary>
        ///     技术标评审数据集合
        /// </summary>
        public ThreadSafeObservableCollection<TechReviewArticles> TechArticlesList
        {
            get { return _TechArticlesList; }
            set
            {
                if (Equals(_TechArticlesList, value)) return;
                _TechArticlesList = value;
                NotifyOfPropertyChange(() => IsNeedSave);
                NotifyOfPropertyChange(() => TechArticlesList);
            }
        }

        /// <summary>
        ///     初步评审数据集合
        /// </summary>
        private ThreadSafeObservableCollection<PrimaryEvaluateInfo> _PrimaryEvaluateInfoList;

        /// <summary>
        ///     初步评审数据集合
        /// </summary>
        public ThreadSafeObservableCollection<PrimaryEvaluateInfo> PrimaryEvaluateInfoList
        {
            get { return _PrimaryEvaluateInfoList; }
            set
            {
                if (Equals(_PrimaryEvaluateInfoList, value)) return;
                _PrimaryEvaluateInfoList = value;
                NotifyOfPropertyChange(() => IsNeedSave);
                NotifyOfPropertyChange(() => PrimaryEvaluateInfoList);
            }
        }

        /// <summary>
        ///     初步评审数据集合
        /// </summary>
        private ThreadSafeObservableCollection<PrimaryEvaluateInfo> _SwbPrimaryEvaluateInfoList;

        /// <summary>
        ///     初步评审数据集合
        /// </summary>
        public ThreadSafeObservableCollection<PrimaryEvaluateInfo> SwbPrimaryEvaluateInfoList
        {
            get { return _SwbPrimaryEvaluateInfoList; }
            set
            {
                if (Equals(_SwbPrimaryEvaluateInfoList, value)) return;
                _SwbPrimaryEvaluateInfoList = value;
                NotifyOfPropertyChange(() => IsNeedSave);
                NotifyOfPropertyChange(() => SwbPrimaryEvaluateInfoList);
            }
        }

        /// <summary>
        ///     技术标评审数据集合
        /// </summary>
        private ThreadSafeObservableCollection<TechReviewArticles> _TechArticlesListSwb;

        /// <summary>
        ///     技术标评审数据集合
        /// </summary>
        public ThreadSafeObservableCollection<TechReviewArticles> TechArticlesListSwb
        {
            get { return _TechArticlesListSwb; }
            set
            {
                if (Equals(_TechArticlesListSwb, value)) return;
                _TechArticlesListSwb = value;
                NotifyOfPropertyChange(() => IsNeedSave);
                NotifyOfPropertyChange(() => TechArticlesListSwb);
            }
        }

        /// <summary>
        /// Set by both NewCurrentEditInfo overloads to the child they build, whose Parent points
        /// back here, and Disponse walks down through this link first.
        /// </summary>
        private ProjectEditInfo _CurrentEditInfo;

        /// <summary>
        ///     存储当前路径及项目编号列表路径及项目编号列表
        /// </summary>
        public ProjectEditInfo CurrentEditInfo
        {
            get { return _CurrentEditInfo; }
            set
            {
                if (Equals(_CurrentEditInfo, value)) return;
                _CurrentEditInfo = value;
                NotifyOfPropertyChange(() => CurrentEditInfo);
            }
        }

        /// <summary>
        /// Clone copies Parent unchanged, so a clone of a child points at the same outer instance
        /// as the child itself.
        /// </summary>
        private ProjectEditInfo _Parent;
        /// <summary>
        ///     最外层结构（不保存，不退出显示）
        /// </summary>
        public ProjectEditInfo Parent
        {
            get { return _Parent; }
            set
            {
                if (Equals(_Parent, value)) return;
                _Parent = value;
                NotifyOfPropertyChange(() => Parent);
            }
        }

        /// <summary>
        /// When non-empty, the ProjectNumberList setter puts every entry into a single group with
        /// this name instead of grouping by GroupName. It must therefore be set before
        /// ProjectNumberList, as the initializer in the list-based NewCurrentEditInfo does.
        /// </summary>
        private string _DefalultGroupName;

        /// <summary>
        ///     默认分组名称
        /// </summary>
        public string DefalultGroupName
        {
            get { return _DefalultGroupName; }
            set
            {
                if (string.Equals(_DefalultGroupName, value, StringComparison.Ordinal)) return;
                _DefalultGroupName = value;
                NotifyOfPropertyChange(() => DefalultGroupName);
            }
        }

        private bool _IsShowSelect;

        public bool IsShowSelect
        {
            get { return _IsShowSelect; }
            set
            {
                if (_IsShowSelect == value) return;
                _IsShowSelect = value;
                NotifyOfPropertyChange(() => IsShowSelect);
            }
        }

        private bool _IsDisabledEdit;
        /// <summary>
        ///     禁用编辑
        /// </summary>
        public bool IsDisabledEdit
        {
            get { return _IsDisabledEdit; }
            set
            {
                if (_IsDisabledEdit == value) return;
                _IsDisabledEdit = value;
                NotifyOfPropertyChange(() => IsDisabledEdit);
            }
        }

        private bool _IsEvaluateValueChange;

        /// <summary>
        ///     评审数据集合是否修改
        /// </summary>
        public bool IsEvaluateValueChange
        {
            get { return _IsEvaluateValueChange; }
            set
            {
                if (_IsEvaluateValueChange == value) return;
                _IsEvaluateValueChange = value;
                // IsNeedSave is notified as well, since its getter reads this flag first.
                NotifyOfPropertyChange(() => IsNeedSave);
                NotifyOfPropertyChange(() => IsEvaluateValueChange);
            }
        }

        /// <summary>
        /// Normally rebuilt by the ProjectNumberList setter; Clone assigns it directly afterwards
        /// so that the clone reuses its source's group list.
        /// </summary>
        private ThreadSafeObservableCollection<ProjectNumberGroupInfo> _ProjectNumberGroupList;

        /// <summary>
        ///     绑定项目编号分组列表
        /// </summary>
        public ThreadSafeObservableCollection<ProjectNumberGroupInfo> ProjectNumberGroupList
        {
            get { return _ProjectNumberGroupList; }
            set
            {
                if (Equals(_ProjectNumberGroupList, value)) return;
                _ProjectNumberGroupList = value;
                NotifyOfPropertyChange(() => ProjectNumberGroupList);
                NotifyOfPropertyChange(() => ProjectNumberGroupList);
            }
        }

        private ThreadSafeObservableCollection<ProjectNumberInfo> _ProjectNumberList;

        /// <summary>
        ///     项目编号列表 AllProjectNumberList或者AllProjectNumberList过滤属性 IsHide 后的列表
        /// </summary>
        public ThreadSafeObservableCollection<ProjectNumberInfo> ProjectNumberList
        {
            get { return _ProjectNumberList; }
            set
            {
                if (Equals(_ProjectNumberList, value)) return;
                _ProjectNumberList = value;
                NotifyOfPropertyChange(() => ProjectNumberList);
                // Null clears the grouping. Otherwise the groups are derived from the new list, so
                // assigning ProjectNumberList is how the grouped view gets refreshed.
                if (value == null)
                {
                    ProjectNumberGroupList = null;
                }
                else if (string.IsNullOrEmpty(DefalultGroupName))
                {
                    // Groups by GroupName and drops a group only when all its entries are hidden;
                    // hidden entries inside a kept group stay in it. A null GroupName becomes the
                    // qeyiZpYrCY(1600) string. E.g. A (group "x", hidden), B (group "x", visible)
                    // and C (no group, hidden) give one group "x" holding A and B.
                    ProjectNumberGroupList =
                        new ThreadSafeObservableCollection<ProjectNumberGroupInfo>(
                            value.GroupBy(x => x.GroupName).Where(x => x.Any(y => !(y.IsHide))).Select(group => new ProjectNumberGroupInfo {GroupName = group.Key ?? XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(1600), ProjectNumberLst =  new ThreadSafeObservableCollection<ProjectNumberInfo>(group.ToList()), DataContext = this}));
                }
                else
                {
                    // With a default group name there is no IsHide filtering: all entries of the
                    // new list, hidden ones included, go into one group, which at this point reads
                    // the value just stored.
                    var collection = new ThreadSafeObservableCollection<ProjectNumberGroupInfo>();
                    collection.Add(new ProjectNumberGroupInfo {GroupName = DefalultGroupName,  ProjectNumberLst =  new ThreadSafeObservableCollection<ProjectNumberInfo>(ProjectNumberList), DataContext = this});
                    ProjectNumberGroupList = collection;
                }
              NotifyOfPropertyChange(() => ProjectNumberList);
            }
        }

        public bool IsZgjProject
        {
            get
            {
                // True only when the entry whose Name equals the qeyiZpYrCY(688) string has a
                // Value of exactly eight characters; e.g. "12345678" gives true, while "1234567",
                // an empty value or no such entry gives false.
                ProjectNumberInfo projectName =
                    AllProjectNumberList.FirstOrDefault(a => a.Name == XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(688));
                return projectName != null && !string.IsNullOrEmpty(projectName.Value) && projectName.Value.Length == 8;
            }
        }

        /// <summary>
        /// Evaluated on each read and stops at the first true term, so IsEvaluateValueChange alone
        /// is enough. For tables only each table's own flag is checked, not the flags of its rows
        /// or cells.
        /// </summary>
        public bool IsNeedSave => IsEvaluateValueChange || AllProjectNumberList.Any(x => x.IsValueChange) ||
                                  AllProjectTableList.Any(x => x.IsValueChange) ||
                                  PrimaryEvaluateInfoList.Any(x => x.IsValueChange) ||
                                  TechArticlesList.Any(x => x.IsValueChange) ||
                                  SwbPrimaryEvaluateInfoList.Any(x => x.IsValueChange) ||
                                  TechArticlesListSwb.Any(x => x.IsValueChange);

        /// <summary>
        ///     保存方法调用后，则调用此方法置保存后状态
        /// </summary>
        public void ResetSaveState()
        {
            // Meant to run after a save. It changes the shared items in place, so the reset is
            // seen by every instance holding these collections.
            foreach (ProjectNumberInfo projectInfo in AllProjectNumberList)
                projectInfo.IsValueChange = false;

            foreach (ProjectTable itemTable in AllProjectTableList)
            {
                itemTable.IsValueChange = false;
                // Besides clearing flags, this sets PrjTable on each row and on each cell to the
                // table that holds it. Only table and cell flags are cleared here, not a flag on
                // the row itself.
                if (itemTable?.TabRows != null && itemTable.TabRows.Count > 0)
                    foreach (ProjectSpecializedRowInfo item in itemTable.TabRows)
                    {
                        item.PrjTable = itemTable;
                        if (item?.TabRows != null && item.TabRows.Count > 0)
                            foreach (var keyValuePair in item.TabRows)
                            {
                                keyValuePair.Value.IsValueChange = false;
                                keyValuePair.Value.PrjTable = itemTable;
                            }
                    }
            }

            foreach (PrimaryEvaluateInfo item in PrimaryEvaluateInfoList)
                item.IsValueChange = false;

            foreach (TechReviewArticles item in TechArticlesList)
                item.IsValueChange = false;


            foreach (PrimaryEvaluateInfo item in SwbPrimaryEvaluateInfoList)
                item.IsValueChange = false;

            foreach (TechReviewArticles item in TechArticlesListSwb)
                item.IsValueChange = false;
            // Cleared last through the property, which also raises IsNeedSave; the item flag
            // changes above raise nothing from this class.
            IsEvaluateValueChange = false;
        }


        /// <summary>
        ///     通过项目id拿到项目model
        /// </summary>
        /// <param name="pId"></param>
        /// <param name="searchName"></param>
        /// <returns></returns>
        public ProjectEditInfo NewCurrentEditInfo(string pId, string searchName = "")
        {
            // IsSupplementTender, IsShowSelect, IsDisabledEdit and DefalultGroupName are not
            // carried over, so the child starts with false flags and groups its entries by
            // GroupName.
            var editInfo = new ProjectEditInfo
            {
                BaseDir = BaseDir,
                Parent = this,
                TemplateTypeStr = TemplateTypeStr,
                ValidateList = ValidateList,
                SelectList = SelectList,
                TableValidateList = TableValidateList,
                AllProjectTableList = AllProjectTableList,
                TechArticlesList = TechArticlesList,
                PrimaryEvaluateInfoList = PrimaryEvaluateInfoList,
                SwbPrimaryEvaluateInfoList = SwbPrimaryEvaluateInfoList,
                TechArticlesListSwb = TechArticlesListSwb,
                AllProjectNumberList = AllProjectNumberList,
                NeedReloadWordCatalogIds = NeedReloadWordCatalogIds,
                NeedReloadFieldBookmark = NeedReloadFieldBookmark
            };

            // With no parent id the child sees either the whole list or the entries whose Name
            // contains searchName, matched ordinally and case-sensitively. When searchName is
            // empty, the child's ProjectNumberList is the very same instance as
            // AllProjectNumberList.
            if (string.IsNullOrEmpty(pId))
            {
                if (string.IsNullOrEmpty(searchName))
                    editInfo.ProjectNumberList = AllProjectNumberList;
                else
                    editInfo.ProjectNumberList =
                        new ThreadSafeObservableCollection<ProjectNumberInfo>(
                            AllProjectNumberList.Where(x => x.Name.Contains(searchName)));
            }
            else
            {
                // Ids are first collected from entries under pId, then every entry carrying one of
                // those ids is taken and duplicates by Id collapse to the first in
                // AllProjectNumberList order. E.g. if Id "a" appears earlier under another parent
                // and later under pId, the earlier entry is the one kept.
                List<string> ids = string.IsNullOrEmpty(searchName)
                    ? AllProjectNumberList.Where(x => x.ParentId == pId).Select(x => x.Id).ToList()
                    : AllProjectNumberList.Where(x => x.ParentId == pId && x.Name.Contains(searchName)).Select(x => x.Id).ToList();
                editInfo.ProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>(
                    AllProjectNumberList
                        .Where(x => ids.Any(y => y == x.Id))
                        .GroupBy(x => x.Id)
                        .Select(x => x.First()).ToList());
            }

            // The previous child is replaced without being disposed; the new child becomes the one
            // that Disponse reaches.
            CurrentEditInfo = editInfo;

            return editInfo;
        }

        /// <summary>
        ///     通过id list拿到项目model
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="searchName"></param>
        /// <returns></returns>
        public ProjectEditInfo NewCurrentEditInfo(List<string> ids, string defaultGroupName = "", string searchName = "")
        {
            // DefalultGroupName is set in the initializer, before ProjectNumberList is assigned
            // below, so a non-empty defaultGroupName yields one group with that name, while the
            // default "" keeps grouping by GroupName.
            var editInfo = new ProjectEditInfo
            {
                BaseDir = BaseDir,
                DefalultGroupName = defaultGroupName,
                Parent = this,
                TemplateTypeStr = TemplateTypeStr,
                ValidateList = ValidateList,
                SelectList = SelectList,
                TableValidateList = TableValidateList,
                AllProjectTableList = AllProjectTableList,
                TechArticlesList = TechArticlesList,
                PrimaryEvaluateInfoList = PrimaryEvaluateInfoList,
                SwbPrimaryEvaluateInfoList = SwbPrimaryEvaluateInfoList,
                TechArticlesListSwb = TechArticlesListSwb,
                AllProjectNumberList = AllProjectNumberList,
                NeedReloadWordCatalogIds = NeedReloadWordCatalogIds,
                NeedReloadFieldBookmark = NeedReloadFieldBookmark
            };

            // A null or empty id list means no restriction by id, matching the empty-pId path of
            // the other overload.
            if (ids == null || ids.Count == 0)
            {
                if (string.IsNullOrEmpty(searchName))
                    editInfo.ProjectNumberList = AllProjectNumberList;
                else
                    editInfo.ProjectNumberList =
                        new ThreadSafeObservableCollection<ProjectNumberInfo>(
                            AllProjectNumberList.Where(x => x.Name.Contains(searchName)));
            }
            else
            {
                // Ids are matched against Id directly, with no ParentId step. Duplicate Ids in
                // AllProjectNumberList collapse to the first entry, and a repeated id in ids
                // changes nothing because it is only tested with Any.
                if (string.IsNullOrEmpty(searchName))
                    editInfo.ProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>(
                        AllProjectNumberList
                            .Where(x => ids.Any(y => y == x.Id))
                            .GroupBy(x => x.Id)
                            .Select(x => x.First()).ToList());
                else
                    editInfo.ProjectNumberList = new ThreadSafeObservableCollection<ProjectNumberInfo>(
                        AllProjectNumberList
                            .Where(x => ids.Any(y => y == x.Id) && x.Name.Contains(searchName))
                            .GroupBy(x => x.Id)
                            .Select(x => x.First()).ToList());
            }

            CurrentEditInfo = editInfo;
            return editInfo;
        }

        /// <summary>
        ///     clone对象
        /// </summary>
        /// <returns></returns>
        public ProjectEditInfo Clone()
        {
            // Shallow: every collection, Parent and CurrentEditInfo are the same references as
            // here. ProjectNumberList is set before ProjectNumberGroupList in the initializer. The
            // setter therefore first builds groups by GroupName, since DefalultGroupName is not
            // copied, and those groups are then replaced by this instance's own group list.
            var ProjectEditInfoObj = new ProjectEditInfo
            {
                BaseDir = BaseDir,
                NeedReloadWordCatalogIds = NeedReloadWordCatalogIds,
                NeedReloadFieldBookmark = NeedReloadFieldBookmark,
                IsSupplementTender = IsSupplementTender,
                TemplateTypeStr = TemplateTypeStr,
                Parent = Parent,
                ValidateList = ValidateList,
                SelectList = SelectList,
                TableValidateList = TableValidateList,
                AllProjectTableList = AllProjectTableList,
                TechArticlesList = TechArticlesList,
                PrimaryEvaluateInfoList = PrimaryEvaluateInfoList,
                SwbPrimaryEvaluateInfoList = SwbPrimaryEvaluateInfoList,
                TechArticlesListSwb = TechArticlesListSwb,
                AllProjectNumberList = AllProjectNumberList,
                CurrentEditInfo = CurrentEditInfo,
                IsShowSelect = IsShowSelect,
                IsDisabledEdit = IsDisabledEdit,
                ProjectNumberList = ProjectNumberList,
                ProjectNumberGroupList = ProjectNumberGroupList
            };
            // Because the items are shared, this also clears the change flags that the source
            // instance reports through IsNeedSave.
            ProjectEditInfoObj.ResetSaveState();
            return ProjectEditInfoObj;
        }

        /// <summary>
        ///     关闭后需要释放清空数据用的方法
        /// </summary>
        public void Disponse()
        {
            // Disposes the child first. A child built by NewCurrentEditInfo holds the same
            // validation, selection, table and review collections, so its Clear calls already
            // empty this instance's ones, and the calls below run on them again.
            CurrentEditInfo?.Disponse();
            // Set to an empty string rather than null.
            BaseDir = string.Empty;
            ValidateList.Clear();
            SelectList.Clear();
            TableValidateList.Clear();
            ProjectNumberList.Clear();
            AllProjectNumberList.Clear();
            AllProjectTableList.Clear();
            // Clear runs before the null assignments, so the items are emptied for every holder of
            // these collections, while setting null only drops this instance's reference and
            // raises a notification.
            ValidateList = null;
            SelectList = null;
            TableValidateList = null;
            // Through the setter this also sets ProjectNumberGroupList to null.
            ProjectNumberList = null;
            AllProjectTableList = null;
            AllProjectNumberList = null;
            // The four review collections are emptied but, unlike the ones above, kept as
            // instances.
            PrimaryEvaluateInfoList.Clear();
            TechArticlesList.Clear();
            SwbPrimaryEvaluateInfoList.Clear();
            TechArticlesListSwb.Clear();
            IsEvaluateValueChange = false;
        }


        /// <summary>
        ///     查找其他对象是否包含自己，如果包含则改变自己的值，并调用vm的方法
        /// </summary>
        /// <param name="viewModel"></param>
        /// <param name="projectInfo"></param>
        /// <param name="isLinkTarget"></param>
        /// <returns></returns>
        public bool SetProjectNumberInfoIncludeProjectNumber(object viewModel, ProjectNumberInfo projectInfo, IList<ValidateInfo> validateInfos, bool isLinkTarget = true)
        {
            // Returns whether a refill happened. In link-target mode this refers to projectInfo
            // itself; otherwise it reflects the last linked field that reached the template check,
            // since IsChange is reset for each such field.
            bool IsChange = false;

            // With isLinkTarget, only projectInfo is recomputed from its own template. Without it,
            // every other field is recomputed from its own template and projectInfo is skipped.
            if (isLinkTarget)
            {
                // Only fields with a ValueLinkId are filled this way. The template is the
                // DefaultValue of the rule in validateInfos with the same Id, and it must contain
                // both the qeyiZpYrCY(822) and the qeyiZpYrCY(828) strings.
                if (!string.IsNullOrEmpty(projectInfo.ValueLinkId))
                {
                    ValidateInfo item = validateInfos.FirstOrDefault(x => x.Id == projectInfo.Id);
                    if (item != null && !string.IsNullOrEmpty(item.DefaultValue) &&
                        item.DefaultValue.Contains(XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(822)) &&
                        item.DefaultValue.Contains(XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(828)))
                    {
                        string _defaultValue = item.DefaultValue;
                        // Each string Helper.Split returns is used as a field name: it is looked
                        // up by Name in AllProjectNumberList and replaced in the template text.
                        List<string> stringInBraquetNames =
                            Helper.Split(_defaultValue, XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(822), XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(828), true);
                        // Replacing every name with the qeyiZpYrCY(1590) string and splitting on
                        // it leaves the template's fixed text pieces; e.g. fixed text P, a name,
                        // then fixed text Q gives the pieces P and Q. Empty pieces match any
                        // value.
                        string _newSplitStr = _defaultValue;
                        foreach (string subStr in stringInBraquetNames)
                        {
                            _newSplitStr = _newSplitStr.Replace(subStr, XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(1590));
                        }
                        string[] _remainStr = _newSplitStr.Split(new string[] { XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(1590) }, StringSplitOptions.None);
                        // An empty value is always filled. A non-empty value is refilled only when
                        // it still contains every fixed piece, so a value whose fixed text has
                        // been changed stays as it is.
                        if (string.IsNullOrEmpty(projectInfo.Value) || _remainStr.All(x => projectInfo.Value.Contains(x)))
                        {
                            foreach (var replaceName in stringInBraquetNames)
                            {
                                ProjectNumberInfo info =
                                    AllProjectNumberList.FirstOrDefault(x => x.Name == replaceName);

                                if (info != null)
                                {
                                    IsChange = true;
                                    // Names with no matching field stay in the text unchanged, and
                                    // a matching field with an empty Value contributes the
                                    // qeyiZpYrCY(520) string. IsChange turns true on the first
                                    // matched name, even if the resulting text equals the old
                                    // value.
                                    _defaultValue = _defaultValue.Replace(replaceName,
                                        string.IsNullOrEmpty(info.Value) ? XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(520) : info.Value);
                                }
                            }

                            if (IsChange)
                            {
                                // Writes both Value and DefaultValue, then reads the command list
                                // from ValidateList rather than the validateInfos argument. Each
                                // '|'-separated name is called on viewModel with the field Id and
                                // the new value; e.g. "A|B" makes two calls, A then B.
                                projectInfo.Value = _defaultValue;
                                projectInfo.DefaultValue = projectInfo.Value;
                                var items = ValidateList
                                    .Where(x => x.Id == projectInfo.Id && !string.IsNullOrEmpty(x.CommandName))
                                        .Select(x => x.CommandName).FirstOrDefault();
                                if (!string.IsNullOrEmpty(items))
                                {
                                    foreach (string commandName in items.Split('|'))
                                        viewModel.CallMethod(commandName,
                                            new object[] {(object) projectInfo.Id, (object) projectInfo.Value});
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var item in AllProjectNumberList)
                {
                    if (item != projectInfo)
                    {
                        if (!string.IsNullOrEmpty(item.ValueLinkId))
                        {
                            ValidateInfo validateInfo = validateInfos.FirstOrDefault(x => x.Id == item.Id);
                            if (validateInfo != null)
                            {
                                if (!string.IsNullOrEmpty(validateInfo.DefaultValue) &&
                                    validateInfo.DefaultValue.Contains(XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(822)) &&
                                    validateInfo.DefaultValue.Contains(XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(828)))
                                {
                                    // Reset for each field whose template has both markers, before
                                    // any skip below, so a skipped field leaves IsChange false.
                                    IsChange = false;
                                    string _defaultValue = validateInfo.DefaultValue;
                                    List<string> stringInBraquetNames =
                                        Helper.Split(_defaultValue, XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(822), XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(828), true);
                                    string _newSplitStr = validateInfo.DefaultValue;
                                    foreach (string subStr in stringInBraquetNames)
                                    {
                                        _newSplitStr = _newSplitStr.Replace(subStr, XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(1590));
                                    }
                                    string[] _remainStr = _newSplitStr.Split(new string[] { XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(1590) }, StringSplitOptions.None);
                                    // Each other linked field is checked and refilled from its
                                    // own template.
                                    if (!string.IsNullOrEmpty(item.Value))
                                    {
                                        if (!_remainStr.All(x => item.Value.Contains(x)))
                                            continue;
                                    }
                                    foreach (var replaceName in stringInBraquetNames)
                                    {
                                        ProjectNumberInfo info =
                                            AllProjectNumberList.FirstOrDefault(x => x.Name == replaceName);

                                        if (info != null)
                                        {
                                            IsChange = true;
                                            _defaultValue = _defaultValue.Replace(replaceName,
                                                string.IsNullOrEmpty(info.Value) ? XAgpeP1H9bSvSTFYD6.GdT1JheOpi8imanVOW.qeyiZpYrCY(520) : info.Value);
                                        }
                                    }

                                    if (IsChange)
                                    {
                                        // Same write-back and command calls as in the link-target
                                        // branch, applied to this linked field instead of
                                        // projectInfo.
                                        item.Value = _defaultValue;
                                        item.DefaultValue = item.Value;
                                        var items = ValidateList
                                            .Where(x => x.Id == item.Id && !string.IsNullOrEmpty(x.CommandName))
                                                .Select(x => x.CommandName).FirstOrDefault();
                                        if (!string.IsNullOrEmpty(items))
                                            foreach (string commandName in items.Split('|'))
                                                viewModel.CallMethod(commandName,
                                                    new object[] {(object) item.Id, (object) item.Value});
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return IsChange;
        }

        /// <summary>
        ///     重新计算 word目录文本需要更新项目编号的列表
        /// </summary>
        /// <param name="prjFile"></param>
        public void ValueChangedWordCatalogIds(BidderFileInfo prjFile)
        {
            // Keeps an id only when it appears in prjFile.ProjectInfoList and either has no edited
            // entry or has a different value there; ids missing from prjFile are dropped. E.g.
            // pending ids a, b, c, with a unchanged, b edited and c absent from prjFile, leave
            // just b.
            List<string> _NeedReloadWordCatalogIds = new List<string>();
            foreach (string item in NeedReloadWordCatalogIds)
            {
                var prjFileInfo = prjFile.ProjectInfoList.FirstOrDefault(x => x.Id == item);
                var prjEditInfo = AllProjectNumberList.FirstOrDefault(x => x.Id == item);
                if (prjFileInfo != null)
                {
                    if (prjEditInfo == null || prjFileInfo.Value != prjEditInfo.Value)
                    {
                        _NeedReloadWordCatalogIds.Add(item);
                    }
                }
            }

            // A new list instance is assigned, so the setter notifies. Instances that shared the
            // old list through NewCurrentEditInfo or Clone keep the old one.
            NeedReloadWordCatalogIds = _NeedReloadWordCatalogIds;
        }

        /// <summary>
        /// 评审明细表按表名保存的列与行（编辑中的状态，重建表格时保留行）
        /// </summary>
        public Dictionary<string, IList<ProjectSpecializedInfo>> ProjectSpecializedInfoList { get; } = new Dictionary<string, IList<ProjectSpecializedInfo>>();
        /// <summary>
        /// Both dictionaries are get-only and created per instance, so NewCurrentEditInfo and Clone
        /// cannot pass them on, and each child or clone starts with empty ones.
        /// </summary>
        public Dictionary<string, IList<ProjectSpecializedRowInfo>> ProjectSpecializedRowInfoList { get; } = new Dictionary<string, IList<ProjectSpecializedRowInfo>>();
    }
}
