/*
 * Runs a chain of dependent selection lists for adding a bidder qualification row to a project
 * table. Which chain applies depends on which of three table-id groups the current table id
 * belongs to. Init stores the project and table id, fills the first list, and calls
 * ChangedQualificationsEngineers directly to fill the type list. After that, each Changed override
 * takes the chosen item's LevelId, finds the SelectInfo with that Id, uses its options as the next
 * list, and sets which controls are visible. Check validates the choices, and ConfirmSave builds a
 * column-name-to-value map, rejects it if an existing row already matches, and otherwise appends a
 * row. Every other override reads the table id Init stores, so Init must run first.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys
{
    /// <summary>
    ///  投标单位资质依据属性设置
    /// </summary>
    public class QualificationsEngineersViewModel_BidderQualifications_PelterixZgys : QualificationsEngineersViewModel
    {
        /// <summary>
        /// 设置资质 等级 专业
        /// </summary>
        private string[] resQualificationsEngineersViewModel =
        new string[]
        {
            "1_2_2_1_1_1","1_2_2_1_1_2","1_2_2_1_1_6","1_2_2_1_1_7"
            ,"1_2_2_1_1_8"
        };

        /// <summary>
        /// 只设置资质 等级
        /// </summary>
        private string[] resQualificationsEngineersViewModelQyLevele =
          new string[]
          {
            "1_1_2_1_1_3","1_1_2_1_1_7",
            "1_2_2_1_1_3","1_2_2_1_1_5"
          };

        /// <summary>
        /// 只设置资质 等级 专业
        /// </summary>
        private string[] resQualificationsEngineersViewModelCopy =
       new string[]
       {
            "1_1_2_1_1_1","1_1_2_1_1_2",
            "1_1_2_1_1_4","1_1_2_1_1_5",
            "1_1_2_1_1_6"
       };

        /// <summary>
        ///  投标单位资质依据属性设置
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        public QualificationsEngineersViewModel_BidderQualifications_PelterixZgys(IWindowManager windowManager,
           IMessageBoxService messageBoxService)
           : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// Sets up the view model for one table. The table id chosen here decides the branch that
        /// every later override takes.
        /// </summary>
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            // These fields are read by all later overrides: _tableId drives the group checks, and
            // _projectEditInfo supplies the table that ConfirmSave writes to.
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;
            SelectInfo currentSelectInfo = null;
            // Every optional panel starts collapsed, so only the steps below or a later Changed
            // call can show one again. An instance that is initialised again therefore does not
            // keep panels from an earlier table.
            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            SpecialitiesVisibility = Visibility.Collapsed;
            IndustryVisibility = Visibility.Collapsed;
            // The groups are tested in this order. A table id in none of them leaves
            // currentSelectInfo null, so no list is filled and every panel stays collapsed.
            if (resQualificationsEngineersViewModel.Contains(tableId))
            {
                _rootId = "9b88c41a-b5e8-43f2-8596-c7b673891e3f";
                QyTitle = "专业描述";
                Title = "投标人资质证书";
                // FirstOrDefault gives null when no select list has the root id. The null check
                // below then skips filling the first list.
                currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            }
            else if (resQualificationsEngineersViewModelQyLevele.Contains(tableId))
            {
                TypeLabelText = "资质类别";
                QyTitle = "资质级别";
                Title = "投标人资质证书依据";
                // This branch does not assign _rootId. The lookup uses whatever value the field
                // already holds, whether it came from the base class or from an earlier Init of
                // this instance.
                currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            }
            else if (resQualificationsEngineersViewModelCopy.Contains(tableId))
            {
                _rootId = "9b88c41a-b5e8-43f2-8596-c7b673891e3f";
                QyTitle = "专业描述";
                Title = "投标人资质证书";
                currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            }
            if (currentSelectInfo != null)
            {
                // The options are copied into a new list, and the first one is preselected.
                // ChangedQualificationsEngineers is then called directly, so the type list is
                // filled for that default without a user change.
                QualificationsEngineersList = new List<OptionInfo>(currentSelectInfo.OptionList);
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                ChangedQualificationsEngineers();
            }
        }

        /// <summary>
        /// Fills QyTypeList for the current qualification and then shows the type panel. Nothing
        /// happens while no qualification is selected.
        /// </summary>
        public override void ChangedQualificationsEngineers()
        {
            if (QualificationsEngineersInfo != null)
            {
                SelectInfo currentSelectInfo = null;
                if (resQualificationsEngineersViewModel.Contains(_tableId))
                {
                    // For the first group the type list depends on the chosen qualification. The
                    // SelectInfo must have that qualification's Value as its Name and also carry
                    // this fixed Id. The other two groups look up a fixed Id whatever
                    // qualification is chosen.
                    currentSelectInfo =
                        CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value
                        && a.Id == "05450323-28b3-447c-8ac7-c93c05ff287d");
                }
                else if (resQualificationsEngineersViewModelQyLevele.Contains(_tableId))
                {
                    currentSelectInfo =
                         CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "<qualification-level-type-select-id>");
                }
                else if (resQualificationsEngineersViewModelCopy.Contains(_tableId))
                {
                    currentSelectInfo =
                        CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "<qualification-speciality-type-select-id>");
                }

                // If no SelectInfo matches, QyTypeList keeps its previous contents, but the panel
                // is still made visible below.
                if (currentSelectInfo != null)
                {
                    QyTypeList = new List<OptionInfo>(currentSelectInfo.OptionList);
                }
                // Visible whenever a qualification is selected, including when the lookup above
                // found nothing.
                QyTypeVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Sends a type change to the handler for the table's group. Table ids outside all three
        /// groups do nothing here.
        /// </summary>
        public override void ChangedQualificationsEngineersType()
        {
            if (resQualificationsEngineersViewModel.Contains(_tableId))
            {
                QyType1();
            }
            else if (resQualificationsEngineersViewModelQyLevele.Contains(_tableId))
            {
                QyType2();
            }
            else if (resQualificationsEngineersViewModelCopy.Contains(_tableId))
            {
                QyType3();
            }
        }

        /// <summary>
        /// 处理 需要显示资质等 并且有专业的情况
        /// </summary>
        void QyType1()
        {
            // A null type leaves every panel as it was. The speciality panel is shown before the
            // lookup and collapsed again if the lookup fails.
            if (QyTypeInfo != null)
            {
                SpecialitiesVisibility = Visibility.Visible;
                // The chosen type's LevelId names the select list that holds its specialities.
                SelectInfo currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);
                if (currentSelectInfo == null)
                {
                    // The placeholder text goes into ZyInfo. ConfirmSaveQyType1 later writes
                    // ZyInfo into the row when no speciality is chosen.
                    ZyInfo = "【空白】";
                    SpecialitiesVisibility = Visibility.Collapsed;
                }
                if (currentSelectInfo != null)
                {
                    SpecialitiesList = new List<OptionInfo>(currentSelectInfo.OptionList);
                    // A single option is selected automatically. With two or more options the
                    // selection is cleared, so the user must pick one: ConfirmSaveQyType1 returns
                    // early while the combo is visible and SpecialitiesInfo is null.
                    if (SpecialitiesList != null && SpecialitiesList.Count() == 1)
                    {
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }
                    SpecialitiesComboxVisibility = Visibility.Visible;
                    // Both branches set the same index values. Only the list contents and the
                    // combo versus text-box visibility differ.
                    QyLevelIdx = 4;
                    SpecialitiesIdx = 2;
                }
                else
                {
                    QyLevelIdx = 4;
                    SpecialitiesIdx = 2;
                    // With no matching list, the combo is hidden and the free-text box is shown in
                    // its place. The ZyInfo placeholder set above is what it shows.
                    SpecialitiesList = null;
                    SpecialitiesInfo = null;
                    SpecialitiesComboxVisibility = Visibility.Collapsed;
                    ZyInfoVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 只设置资质 等级
        /// </summary>
        void QyType2()
        {
            // Resets every downstream list, selection and panel to a baseline first, and then one
            // of the three branches below turns on what it needs. This stops a level or industry
            // chosen under an earlier type from reaching the row.
            if (QyTypeInfo != null)
            {
                QyLevelIdx = 4;
                SpecialitiesIdx = 2;
                SpecialitiesList = null;
                SpecialitiesInfo = null;
                SpecialitiesVisibility = Visibility.Collapsed;
                SpecialitiesComboxVisibility = Visibility.Collapsed;
                IndustryVisibility = Visibility.Collapsed;
                IndustryList = null;
                IndustryInfo = null;

                QyLevelVisibility = Visibility.Collapsed;
                QyLevelList = null;
                QyLevelInfo = null;
                ZyInfoVisibility = Visibility.Visible;
                // An exact string match on the type's Value picks the branch: one value leads to a
                // level list, another to an industry list, and any other value to a speciality
                // list.
                if (QyTypeInfo.Value == "市政公用工程施工总承包")
                {
                    QyLevelIdx = 2;
                    SpecialitiesVisibility = Visibility.Collapsed;
                    QyLevelVisibility = Visibility.Visible;
                    LevelInfoComboxVisibility = Visibility.Visible;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    // Where/Select/FirstOrDefault gives null when no select list has the type's
                    // LevelId, and the count check below then clears QyLevelInfo. A single option
                    // is selected automatically.
                    QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                    if (QyLevelList != null && QyLevelList.Count() == 1)
                    {
                        QyLevelInfo = QyLevelList.FirstOrDefault();
                    }
                    else
                    {
                        QyLevelInfo = null;
                    }
                }
                else if (QyTypeInfo.Value == "建筑工程施工总承包")
                {
                    // Only the industry list is filled here. IndustryInfo stays null, so
                    // specialities appear only after ChangedIndustry runs for a chosen industry.
                    IndustryIdx = 2;
                    IndustryVisibility = Visibility.Visible;
                    IndustryList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                }
                else
                {
                    // The default branch goes straight to specialities. The combo replaces the
                    // ZyInfo text box, and QyLevelIdx becomes 3 instead of the baseline 4.
                    QyLevelIdx = 3;
                    ZyInfoVisibility = Visibility.Collapsed;
                    SpecialitiesComboxVisibility = Visibility.Visible;
                    SpecialitiesVisibility = Visibility.Visible;
                    SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                    if (SpecialitiesList != null && SpecialitiesList.Count() == 1)
                    {
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }
                    // These lines repeat the level reset done above, so this branch ends with the
                    // level panel collapsed even though the speciality panel is shown.
                    QyLevelVisibility = Visibility.Collapsed;
                    QyLevelList = null;
                    QyLevelInfo = null;
                }
            }
        }

        /// <summary>
        /// Like QyType1, this does nothing while no type is chosen.
        /// </summary>
        void QyType3()
        {
            if (QyTypeInfo == null)
            {
                return;
            }
            // The speciality panel is shown before the lookup. Unlike QyType1, it stays visible
            // when the lookup fails, with the ZyInfo text box shown in place of the combo and
            // ZyInfo left unchanged.
            SpecialitiesVisibility = Visibility.Visible;
            SelectInfo currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);
            // The chosen type's LevelId selects the speciality list. A single option is selected
            // automatically, and otherwise the selection is cleared so the user must choose.
            if (currentSelectInfo != null)
            {
                SpecialitiesList = new List<OptionInfo>(currentSelectInfo.OptionList);
                if (SpecialitiesList != null && SpecialitiesList.Count() == 1)
                {
                    SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                }
                else
                {
                    SpecialitiesInfo = null;
                }
                SpecialitiesComboxVisibility = Visibility.Visible;
                QyLevelIdx = 4;
                SpecialitiesIdx = 2;
            }
            else
            {
                QyLevelIdx = 4;
                SpecialitiesIdx = 2;
                SpecialitiesList = null;
                SpecialitiesInfo = null;
                SpecialitiesComboxVisibility = Visibility.Collapsed;
                ZyInfoVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Industry choices have no effect for the first group.
        /// </summary>
        public override void ChangedIndustry()
        {
            if (resQualificationsEngineersViewModel.Contains(_tableId))
            {
                return;
            }
            // The chosen industry's LevelId fills the speciality list. The level is cleared so
            // that ChangedSpecialitie picks it again from the new speciality.
            if (IndustryInfo != null)
            {
                // SpecialitiesIdx set here feeds the QyLevelIdx calculation in ChangedSpecialitie.
                SpecialitiesIdx = 3;
                ZyInfoVisibility = Visibility.Collapsed;
                SpecialitiesComboxVisibility = Visibility.Visible;
                SpecialitiesVisibility = Visibility.Visible;
                // Gives null when no select list has the industry's LevelId, and the count check
                // below then leaves SpecialitiesInfo null.
                SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == IndustryInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                if (SpecialitiesList != null && SpecialitiesList.Count() == 1)
                {
                    SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                }
                else
                {
                    SpecialitiesInfo = null;
                }
                QyLevelVisibility = Visibility.Collapsed;
                QyLevelList = null;
                QyLevelInfo = null;
            }
        }

        /// <summary>
        /// Only tables outside the first and third groups continue. In practice this means the
        /// second group, since ids in no group never get a type list from Init.
        /// </summary>
        public override void ChangedSpecialitie()
        {
            if (resQualificationsEngineersViewModel.Contains(_tableId))
            {
                return;
            }
            if (resQualificationsEngineersViewModelCopy.Contains(_tableId))
            {
                return;
            }
            if (SpecialitiesInfo != null)
            {
                // The level position follows the speciality position. After QyType2's default
                // branch SpecialitiesIdx is 2, so QyLevelIdx becomes 3. After ChangedIndustry it
                // is 3, so QyLevelIdx becomes 4.
                QyLevelIdx = SpecialitiesIdx + 1;
                QyLevelVisibility = Visibility.Visible;
                LevelInfoComboxVisibility = Visibility.Visible;
                LevelInfoTbVisibility = Visibility.Collapsed;
                // The chosen speciality's LevelId selects the level list. A single option is
                // selected automatically, and otherwise QyLevelInfo is cleared so Check reports it
                // as missing.
                QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == SpecialitiesInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                if (QyLevelList != null && QyLevelList.Count() == 1)
                {
                    QyLevelInfo = QyLevelList.FirstOrDefault();
                }
                else
                {
                    QyLevelInfo = null;
                }
            }
        }

        /// <summary>
        /// Unlike the Changed dispatchers, this one has a plain else, so a table id in none of the
        /// three groups is saved with ConfirmSaveQyType3.
        /// </summary>
        public override void ConfirmSave()
        {
            if (resQualificationsEngineersViewModel.Contains(_tableId))
            {
                ConfirmSaveQyType1();
            }
            else if (resQualificationsEngineersViewModelQyLevele.Contains(_tableId))
            {
                ConfirmSaveQyType2();
            }
            else
            {
                ConfirmSaveQyType3();
            }
        }

        /// <summary>
        /// 处理 需要显示资质等 并且有专业的情况
        /// </summary>
        void ConfirmSaveQyType1()
        {
            // Returns without any message when a required choice is missing. Check is the method
            // that warns the user.
            if (QualificationsEngineersInfo == null
                    || QyTypeInfo == null
                    || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }
            // The target table is found by _tableId among all of the project's tables. If it is
            // missing, nothing is saved.
            ProjectTable currentTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (currentTable == null)
            {
                return;
            }
            if (currentTable.TabRows == null)
            {
                // A null row collection is replaced with an empty one so that the Add at the end
                // has somewhere to put the new row.
                currentTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            //新建一行
            ProjectSpecializedRowInfo newRow = new ProjectSpecializedRowInfo();
            // Each saved row gets a fresh GUID as its id.
            newRow.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> projectSpecializedInfoDic = new ObservableDictionary<string, ProjectSpecializedInfo>();
            // The keys of this map are compared with column Names in the loop below, so a value
            // reaches a cell only when its key equals a column's Name.
            Dictionary<string, string> row = new Dictionary<string, string>();
            string resClId = "dea4e6f9-f867-469d-a6b7-0e6667a7f3b6";
            //设置资质
            row.Add(resClId, QualificationsEngineersInfo.Value);
            //设置种类
            row.Add("31518276-6ecb-495a-b7a6-a086474812f8", QyTypeInfo.Value);
            //设置等级
            if (QyLevelInfo != null)
            {
                row.Add("0845b006-40a9-40f3-af15-09e42ce2152a", QyLevelInfo.Value);
            }
            else
            {
                // When no level option is chosen, the free-text LevelInfo is stored instead, and
                // it may be null or empty.
                row.Add("0845b006-40a9-40f3-af15-09e42ce2152a", LevelInfo);
            }
            //设置专业
            if (SpecialitiesInfo != null)
            {
                if (row.ContainsKey("0845b006-40a9-40f3-af15-09e42ce2152a"))
                {
                    row["0845b006-40a9-40f3-af15-09e42ce2152a"] = SpecialitiesInfo.Value;
                }
                else
                {
                    row.Add("0845b006-40a9-40f3-af15-09e42ce2152a", SpecialitiesInfo.Value);
                }
            }
            else
            {
                // The key is removed before it is added again, because Dictionary.Add throws
                // ArgumentException when the key already exists.
                row.Remove("0845b006-40a9-40f3-af15-09e42ce2152a");
                row.Add("05450323-28b3-447c-8ac7-c93c05ff287d", KczyInfo);
                row.Add("0845b006-40a9-40f3-af15-09e42ce2152a", ZyInfo);
            }
            //检查是否已经设置过了资质
            if (currentTable.TabRows != null && currentTable.TabRows.Count() > 0 &&
                currentTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                // Reached when some existing row has, for every pair in row, a cell whose Name
                // equals the key and whose Value equals the value. For example, a three-pair row
                // matches only if all three pairs appear in one existing row; any extra cells in
                // that row are ignored.
                StringBuilder checkInfo = new StringBuilder();
                checkInfo.Append("该资质已存在:\r\n{0}");
                foreach (var r in row)
                {
                    // Pairs with a null or empty value are left out of the warning text, but they
                    // still took part in the match above.
                    if (!string.IsNullOrEmpty(r.Value))
                    {
                        checkInfo.Append(r.Key + "：" + r.Value + "\r\n");
                    }
                }
                checkInfo.Append("请不要重复添加");
                MessageBoxService.Warning(checkInfo.ToString());
                return;
            }
            // One cell is built per table column and keyed by the column Id. A column whose Name
            // is not a key in row gets a cell with Value left unset.
            foreach (var t in currentTable.TabColumns)
            {
                ProjectSpecializedInfo oneR = new ProjectSpecializedInfo();
                oneR.Name = t.Name;
                oneR.Id = t.Id;
                oneR.WordShowIdx = t.WordShowIdx;
                if (row.ContainsKey(t.Name))
                {
                    oneR.Value = row[t.Name];
                }
                projectSpecializedInfoDic.Add(t.Id, oneR);
            }
            //添加一行
            newRow.TabRows = projectSpecializedInfoDic;
            // The row is appended only after the duplicate check passes, so a rejected entry
            // leaves the table unchanged.
            currentTable.TabRows.Add(newRow);
        }

        /// <summary>
        /// 只设置资质 等级
        /// </summary>
        void ConfirmSaveQyType2()
        {
            // Uses the same silent early return as ConfirmSaveQyType1. Warnings come only from
            // Check.
            if (QualificationsEngineersInfo == null
                    || QyTypeInfo == null
                   || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }
            // If the table for _tableId is missing, nothing is saved.
            ProjectTable currentTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (currentTable == null)
            {
                return;
            }
            if (currentTable.TabRows == null)
            {
                currentTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            //新建一行
            ProjectSpecializedRowInfo newRow = new ProjectSpecializedRowInfo();
            // A fresh GUID identifies the new row.
            newRow.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> projectSpecializedInfoDic = new ObservableDictionary<string, ProjectSpecializedInfo>();
            // One key added below is the chosen type's own Value, and it holds the speciality
            // value or null. Dictionary.Add throws if that Value equals a key that is already in
            // the map.
            Dictionary<string, string> row = new Dictionary<string, string>();
            string resClId = "dea4e6f9-f867-469d-a6b7-0e6667a7f3b6";
            //设置资质
            row.Add(resClId, QualificationsEngineersInfo.Value);
            //设置类别
            row.Add("809e216b-fa21-4acd-940a-6161754a5569", QyTypeInfo.Value);
            //添加工程类型/专业
            row.Add(QyTypeInfo.Value, SpecialitiesInfo?.Value);
            //设置行业
            if (IndustryInfo != null)
            {
                // The industry pair exists only when an industry was chosen, so rows without one
                // are compared without that key.
                row.Add("1ab9ad28-b538-43f7-9ed0-b7ff49eb3421", IndustryInfo.Value);
            }
            //设置级别
            if (QyLevelInfo != null)
            {
                row.Add("0845b006-40a9-40f3-af15-09e42ce2152a", QyLevelInfo.Value);
            }
            else
            {
                // Falls back to the free-text LevelInfo when no level option is chosen.
                row.Add("0845b006-40a9-40f3-af15-09e42ce2152a", LevelInfo);
            }
            //设置专业
            if (SpecialitiesInfo != null)
            {
                // Stores the chosen speciality, or the free-text ZyInfo when none is chosen.
                row.Add("05450323-28b3-447c-8ac7-c93c05ff287d", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("05450323-28b3-447c-8ac7-c93c05ff287d", ZyInfo);
            }
            //检查是否已经设置过了资质
            if (currentTable.TabRows != null && currentTable.TabRows.Count() > 0 &&
                currentTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                // Same rule as the other save methods: an existing row holding every pair of this
                // map blocks the add, and empty values are left out of the message.
                StringBuilder checkInfo = new StringBuilder();
                checkInfo.Append("该资质已存在:\r\n{0}");
                foreach (var r in row)
                {
                    if (!string.IsNullOrEmpty(r.Value))
                    {
                        checkInfo.Append(r.Key + "：" + r.Value + "\r\n");
                    }
                }
                checkInfo.Append("请不要重复添加");
                MessageBoxService.Warning(checkInfo.ToString());
                return;
            }
            // Cells are keyed by column Id and filled only where a map key equals the column Name.
            foreach (var t in currentTable.TabColumns)
            {
                ProjectSpecializedInfo oneR = new ProjectSpecializedInfo();
                oneR.Name = t.Name;
                oneR.Id = t.Id;
                oneR.WordShowIdx = t.WordShowIdx;
                if (row.ContainsKey(t.Name))
                {
                    oneR.Value = row[t.Name];
                }
                projectSpecializedInfoDic.Add(t.Id, oneR);
            }
            //添加一行
            newRow.TabRows = projectSpecializedInfoDic;
            // Reached only after the duplicate check passes.
            currentTable.TabRows.Add(newRow);
        }

        /// <summary>
        /// _资质类别 等级 专业
        /// </summary>
        void ConfirmSaveQyType3()
        {
            // This method also serves table ids outside all three groups, because ConfirmSave
            // falls through to it.
            if (QualificationsEngineersInfo == null
                     || QyTypeInfo == null
                    || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }
            // If the target table is missing, nothing is saved.
            ProjectTable currentTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (currentTable == null)
            {
                return;
            }
            if (currentTable.TabRows == null)
            {
                // Creates the row collection when it is null so the final Add can run.
                currentTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            //新建一行
            ProjectSpecializedRowInfo newRow = new ProjectSpecializedRowInfo();
            // A fresh GUID identifies the new row.
            newRow.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> projectSpecializedInfoDic = new ObservableDictionary<string, ProjectSpecializedInfo>();
            Dictionary<string, string> row = new Dictionary<string, string>();
            // Unlike the other two save methods, this one always first writes the free-text
            // LevelInfo under the level key and never reads QyLevelInfo.
            string resClId = "dea4e6f9-f867-469d-a6b7-0e6667a7f3b6";
            //设置资质
            row.Add(resClId, QualificationsEngineersInfo.Value);
            //设置类别
            row.Add("31518276-6ecb-495a-b7a6-a086474812f8", QyTypeInfo.Value);
            //设置级别
            row.Add("0845b006-40a9-40f3-af15-09e42ce2152a", LevelInfo);
            //设置专业
            if (SpecialitiesInfo != null)
            {
                if (row.ContainsKey("0845b006-40a9-40f3-af15-09e42ce2152a"))
                {
                    row["0845b006-40a9-40f3-af15-09e42ce2152a"] = SpecialitiesInfo.Value;
                }
                else
                {
                    row.Add("0845b006-40a9-40f3-af15-09e42ce2152a", SpecialitiesInfo.Value);
                }
            }
            else
            {
                // The key is removed before it is added again, because Dictionary.Add throws on an
                // existing key.
                row.Remove("0845b006-40a9-40f3-af15-09e42ce2152a");
                row.Add("05450323-28b3-447c-8ac7-c93c05ff287d", KczyInfo);
                row.Add("0845b006-40a9-40f3-af15-09e42ce2152a", ZyInfo);
            }
            //检查是否已经设置过了资质
            if (currentTable.TabRows != null && currentTable.TabRows.Count() > 0 &&
                currentTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                // An existing row whose cells contain every pair of this map blocks the add, and
                // the user is warned.
                StringBuilder checkInfo = new StringBuilder();
                checkInfo.Append("该资质已存在:\r\n{0}");
                foreach (var r in row)
                {
                    if (!string.IsNullOrEmpty(r.Value))
                    {
                        checkInfo.Append(r.Key + "：" + r.Value + "\r\n");
                    }
                }
                checkInfo.Append("请不要重复添加");
                MessageBoxService.Warning(checkInfo.ToString());
                return;
            }
            // One cell per column, keyed by column Id, with a value only where the column Name is
            // a key in the map.
            foreach (var t in currentTable.TabColumns)
            {
                ProjectSpecializedInfo oneR = new ProjectSpecializedInfo();
                oneR.Name = t.Name;
                oneR.Id = t.Id;
                oneR.WordShowIdx = t.WordShowIdx;
                if (row.ContainsKey(t.Name))
                {
                    oneR.Value = row[t.Name];
                }
                projectSpecializedInfoDic.Add(t.Id, oneR);
            }
            //添加一行
            newRow.TabRows = projectSpecializedInfoDic;
            // Adds the finished row to the table's row collection.
            currentTable.TabRows.Add(newRow);
        }

        /// <summary>
        /// Tables in the first group pass without any checks. For every other table the checks run
        /// in order, and the first failure shows a warning and returns false.
        /// </summary>
        public override bool Check()
        {
            if (resQualificationsEngineersViewModel.Contains(_tableId))
            {
                return true;
            }
            if (QualificationsEngineersInfo == null)
            {
                MessageBoxService.Warning("【资质】不能为空");
                return false;
            }
            if (QyTypeInfo == null)
            {
                // The message label is TypeLabelText with its full-width colon removed. For the
                // second group Init sets this text; otherwise it keeps whatever value it already
                // had.
                MessageBoxService.Warning("【" + TypeLabelText.Replace("：", "").Replace("：", "") + "】不能为空");
                return false;
            }
            if (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                MessageBoxService.Warning("【专业】不能为空");
                return false;
            }
            // ZyInfo text is required only when both the speciality panel and its free-text box
            // are visible, which is the case when no speciality list was found.
            if (SpecialitiesVisibility == Visibility.Visible && ZyInfoVisibility == Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
            {
                MessageBoxService.Warning("【" + QyTitle.Replace("：", "").Replace("：", "") + "】不能为空");
                return false;
            }
            // A level is required whenever its combo is visible, which QyType2's level branch and
            // ChangedSpecialitie both set.
            if (LevelInfoComboxVisibility == Visibility.Visible && QyLevelInfo == null)
            {
                MessageBoxService.Warning("【工程类型/专业】不能为空");
                return false;
            }
            return true;
        }
    }
}
