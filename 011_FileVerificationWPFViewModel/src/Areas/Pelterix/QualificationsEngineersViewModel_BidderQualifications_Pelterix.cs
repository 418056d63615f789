/*
 * Drives a cascading selection dialog that adds bidder qualification or seal rows to a project
 * table, and its behaviour depends on which of three fixed groups the table id belongs to. Init
 * stores the project and the table id, picks a root option list from CurrentProjectInfo.SelectList
 * and seeds the first level. Each Changed* override then fills the next list from the SelectInfo
 * whose Id equals the chosen option's LevelId, and switches visibility flags on or off. Check
 * validates the visible choices. ConfirmSave builds a name-to-value map, warns and stops if an
 * existing row already holds every pair, and otherwise appends a new row with one cell per table
 * column. All state lives in inherited properties, and every handler reads _tableId, so Init must
 * run before the Changed* and save calls.
 */
namespace FileVerification.WPF.ViewModel.Areas.Pelterix
{
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Collections.Generic;
    using FileVerification.Model;
    using FileVerification.Common;
    using FileVerification.Business.Interface;
    using System;

    /// <summary>
    /// Each override chooses its path by which of the three id arrays below contains _tableId. A
    /// table id in none of them gets no option lists from Init and falls through to the third save
    /// path.
    /// </summary>
    public class QualificationsEngineersViewModel_BidderQualifications_Pelterix : QualificationsEngineersViewModel
    {
        /// <summary>
        /// Qualification tables. Check accepts them without any checks, and in this class they
        /// never fill the industry or level lists.
        /// </summary>
        string[] _qualificationTableIds = new string[] { "2.2.4.4.13.1.3.4", "2.2.4.4.13.1.4.4", "2.2.4.4.13.1.5.4", "2.2.4.4.13.1.6.4", "2.2.4.4.13.1.7.4" };

        /// <summary>
        /// Seal tables. They get the three-way branch of ChangedType1 and are one of the groups
        /// that ChangedSpecialitie does not skip.
        /// </summary>
        string[] _sealTableIds = new string[] { "2.11.1.2.4.1.2.4", "2.11.1.2.4.2.1.2.1.3.4", "2.11.1.2.4.2.2.1.2.1.3.4", "2.11.1.2.4.4.1.2.1.3.4", "2.11.1.2.4.4.2.1.2.1.3.4" };

        /// <summary>
        /// Other qualification tables. They use the same root id as the first group but fill
        /// specialities through ChangedType2 and save through ConfirmSave2.
        /// </summary>
        string[] _otherQualificationTableIds = new string[] { "2.10.1.3.8.5.1.2.2.2.1.3.4", "2.10.1.3.8.5.2.2.2.2.1.3.4", "2.10.1.3.8.7.1.2.2.2.1.3.4", "2.10.1.3.8.7.2.2.2.2.1.3.4", "2.10.1.3.8.9.1.2.2.2.1.3.4" };

        /// <summary>
        /// Adds no state of its own. Both services go to the base class, whose MessageBoxService
        /// shows every warning in this class.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public QualificationsEngineersViewModel_BidderQualifications_Pelterix(
                    Caliburn.Micro.IWindowManager windowManager,
                    IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;
            SelectInfo selectInfo = null;
            // Every downstream level starts hidden, and the Changed* handlers show each one as the
            // value above it is chosen.
            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            SpecialitiesVisibility = Visibility.Collapsed;
            IndustryVisibility = Visibility.Collapsed;

            if (_qualificationTableIds.Contains(tableId))
            {
                _rootId = "907";
                QyTitle = "企业类别";
                Title = "资质等级";
                // FirstOrDefault yields null when SelectList has no entry with this id, which
                // leaves the dialog with no first-level options.
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            }
            else if (_sealTableIds.Contains(tableId))
            {
                // TypeLabelText is set only here. The other groups keep the base value, and Check
                // builds its type prompt from it.
                TypeLabelText = "执业印章类别";
                QyTitle = "印章专业";
                Title = "印章类型";
                // This branch does not assign _rootId, so the lookup uses whatever value the field
                // already holds.
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            }
            else if (_otherQualificationTableIds.Contains(tableId))
            {
                _rootId = "907";
                QyTitle = "企业类别";
                Title = "资质等级";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            }

            if (selectInfo != null)
            {
                // Building a new List means that adding or removing items in
                // QualificationsEngineersList leaves the SelectInfo's own OptionList unchanged.
                QualificationsEngineersList = new List<OptionInfo>(selectInfo.OptionList);
                // Preselects the first option and cascades at once, so the type list fills without
                // user action. An empty option list leaves QualificationsEngineersInfo null, and
                // the cascade then does nothing.
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                ChangedQualificationsEngineers();
            }
        }
        #region Changed
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ChangedQualificationsEngineers()
        {
            // With no first-level choice nothing changes, not even QyTypeVisibility.
            if (QualificationsEngineersInfo != null)
            {
                SelectInfo selectInfo = null;
                if (_qualificationTableIds.Contains(_tableId))
                {
                    // Only this group matches on the chosen option's Value as well as a fixed id,
                    // so its type list depends on the first choice. The other two groups load one
                    // fixed list whatever was chosen.
                    selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.Id == "2.2.4.4.13.1.3.5");
                }
                else if (_sealTableIds.Contains(_tableId))
                {
                    selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "2.11.1.5.4.1.1.1.2.2");
                }
                else if (_otherQualificationTableIds.Contains(_tableId))
                {
                    selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "2.10.1.3.8.5.1.2.2.2.2.1.3.6");
                }

                // When no list is found, QyTypeList keeps its previous contents, yet the type row
                // is still shown below.
                if (selectInfo != null)
                {
                    QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                }

                QyTypeVisibility = Visibility.Visible;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ChangedQualificationsEngineersType()
        {
            // An id in none of the groups makes a type change do nothing.
            if (_qualificationTableIds.Contains(_tableId))
            {
                ChangedType0();
            }
            else if (_sealTableIds.Contains(_tableId))
            {
                ChangedType1();
            }
            else if (_otherQualificationTableIds.Contains(_tableId))
            {
                ChangedType2();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangedType0()
        {
            if (QyTypeInfo != null)
            {

                // Shown first, then collapsed again below when QyTypeInfo.LevelId has no matching
                // SelectInfo.
                SpecialitiesVisibility = Visibility.Visible;
                var selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);
                if (selectInfo == null)
                {
                    // With no speciality list for this type, ZyInfo gets a fixed placeholder, and
                    // the else branch below shows the ZyInfo field instead of the combo box.
                    ZyInfo = "无";
                    SpecialitiesVisibility = Visibility.Collapsed;
                }
                if (selectInfo != null)
                {
                    SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                    // Exactly one option is preselected. With 0 or 3 options SpecialitiesInfo
                    // becomes null, so the user must pick and Check will complain until they do.
                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                    {
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }
                    SpecialitiesComboxVisibility = Visibility.Visible;
                    // Both branches set the same indices, 4 and 2. They differ only in the list,
                    // the selection and whether the combo box or the ZyInfo field is shown.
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
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangedType1()
        {
            if (QyTypeInfo != null)
            {
                // Clears every downstream list, selection and row first, so switching types never
                // leaves stale choices from the previous type.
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

                // This type skips industry and specialities and loads the level list straight from
                // the type's LevelId, with QyLevelIdx set to 2.
                if (QyTypeInfo.Value == "一级建造师")
                {
                    QyLevelIdx = 2;
                    SpecialitiesVisibility = Visibility.Collapsed;
                    QyLevelVisibility = Visibility.Visible;
                    LevelInfoComboxVisibility = Visibility.Visible;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    // Copies the OptionList of the first SelectInfo whose Id equals the type's
                    // LevelId. With no match QyLevelList stays null and QyLevelInfo is set to null
                    // below.
                    QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select<SelectInfo, List<OptionInfo>>(x => x.OptionList.ToList()).FirstOrDefault();
                    if (QyLevelList != null && QyLevelList.Count == 1)
                    {
                        QyLevelInfo = QyLevelList.FirstOrDefault();
                    }
                    else
                    {
                        QyLevelInfo = null;
                    }
                }
                else if (QyTypeInfo.Value == "二级建造师")
                {
                    // This type adds an industry step before specialities, and ChangedIndustry
                    // later loads specialities from IndustryInfo.LevelId. No industry is
                    // preselected, even when the list has a single item.
                    IndustryIdx = 2;
                    IndustryVisibility = Visibility.Visible;
                    IndustryList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select<SelectInfo, List<OptionInfo>>(x => x.OptionList.ToList()).FirstOrDefault();
                }
                else
                {
                    // Any other type goes straight to specialities, hides the ZyInfo field and
                    // sets QyLevelIdx to 3. ChangedSpecialitie later sets QyLevelIdx to
                    // SpecialitiesIdx + 1, which is 3 again because the reset above put
                    // SpecialitiesIdx at 2.
                    QyLevelIdx = 3;
                    ZyInfoVisibility = Visibility.Collapsed;
                    SpecialitiesComboxVisibility = Visibility.Visible;
                    SpecialitiesVisibility = Visibility.Visible;
                    SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select<SelectInfo, List<OptionInfo>>(x => x.OptionList.ToList()).FirstOrDefault();
                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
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
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChangedType2()
        {
            // Same lookup as ChangedType0, written with an early return.
            if (QyTypeInfo == null)
            {
                return;
            }
            SpecialitiesVisibility = Visibility.Visible;
            var selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);

            // Unlike ChangedType0, a failed lookup neither sets ZyInfo nor collapses
            // SpecialitiesVisibility. Check then requires the user to type ZyInfo.
            if (selectInfo != null)
            {
                SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                if (SpecialitiesList != null && SpecialitiesList.Count == 1)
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

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ChangedIndustry()
        {
            // Qualification tables never use the industry step. Seal tables, other tables and
            // unknown ids carry on.
            if (_qualificationTableIds.Contains(_tableId))
            {
                return;
            }

            //二级建造师专业类别
            if (IndustryInfo != null)
            {
                // SpecialitiesIdx becomes 3 here, so a later ChangedSpecialitie sets QyLevelIdx to
                // 3 + 1 = 4.
                SpecialitiesIdx = 3;
                ZyInfoVisibility = Visibility.Collapsed;
                SpecialitiesComboxVisibility = Visibility.Visible;
                SpecialitiesVisibility = Visibility.Visible;
                SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == IndustryInfo.LevelId).Select<SelectInfo, List<OptionInfo>>(x => x.OptionList.ToList()).FirstOrDefault();
                if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                {
                    SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                }
                else
                {
                    SpecialitiesInfo = null;
                }
                // Clears any level left from an earlier choice, so a fresh one must be picked
                // after the new speciality.
                QyLevelVisibility = Visibility.Collapsed;
                QyLevelList = null;
                QyLevelInfo = null;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ChangedSpecialitie()
        {
            // Only seal tables and ids in no group go on to load a level list from the chosen
            // speciality.
            if (_qualificationTableIds.Contains(_tableId))
            {
                return;
            }

            if (_otherQualificationTableIds.Contains(_tableId))
            {
                return;
            }

            if (SpecialitiesInfo != null)
            {
                // Places the level one step after the specialities, for example SpecialitiesIdx 2
                // gives QyLevelIdx 3 and SpecialitiesIdx 3 gives 4.
                QyLevelIdx = SpecialitiesIdx + 1;
                QyLevelVisibility = Visibility.Visible;
                LevelInfoComboxVisibility = Visibility.Visible;
                LevelInfoTbVisibility = Visibility.Collapsed;
                // Uses the same copy-or-null lookup as the type step. A single level is
                // preselected, and any other count leaves QyLevelInfo null.
                QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == SpecialitiesInfo.LevelId).Select<SelectInfo, List<OptionInfo>>(x => x.OptionList.ToList()).FirstOrDefault();
                if (QyLevelList != null && QyLevelList.Count == 1)
                {
                    QyLevelInfo = QyLevelList.FirstOrDefault();
                }
                else
                {
                    QyLevelInfo = null;
                }
            }
        }

        #endregion

        #region Confirm

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void ConfirmSave()
        {
            // Any id that is not a qualification or seal table, including an unknown one, saves
            // through ConfirmSave2.
            if (_qualificationTableIds.Contains(_tableId))
            {
                ConfirmSave0();
            }
            else if (_sealTableIds.Contains(_tableId))
            {
                ConfirmSave1();
            }
            else
            {
                ConfirmSave2();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ConfirmSave0()
        {
            // Same conditions as the first three checks in Check, but a failure here returns
            // silently and adds nothing.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }

            // The row goes into the project's own table object, found by id. A missing table means
            // nothing is saved.
            var table = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);

            if (table == null)
            {
                return;
            }
            // A table without rows gets an empty collection, so the duplicate test and the Add
            // below can run.
            if (table.TabRows == null)
            {
                table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            ProjectSpecializedRowInfo row = new ProjectSpecializedRowInfo();
            // A fresh GUID string gives each new row its own RowId.
            row.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();

            // Maps column names to values. Only keys that equal a table column's Name end up in
            // the saved row.
            var row_kv = new Dictionary<string, string>();
            var specialtyName = "施工资质专业";

            row_kv.Add(specialtyName, QualificationsEngineersInfo.Value);
            row_kv.Add("资质类别", QyTypeInfo.Value);

            // A chosen QyLevelInfo takes precedence over the typed LevelInfo text for 等级.
            if (QyLevelInfo != null)
            {
                row_kv.Add("等级", QyLevelInfo.Value);
            }
            else
            {
                row_kv.Add("等级", LevelInfo);
            }

            // A chosen speciality replaces 等级 with its own value. Without one, 等级 comes from
            // ZyInfo and 资质专业名称 from KczyInfo.
            if (SpecialitiesInfo != null)
            {
                if (row_kv.ContainsKey("等级"))
                {
                    row_kv["等级"] = SpecialitiesInfo.Value;
                }
                else
                {
                    row_kv.Add("等级", SpecialitiesInfo.Value);
                }
            }
            else
            {
                row_kv.Remove("等级");
                row_kv.Add("资质专业名称", KczyInfo);
                row_kv.Add("等级", ZyInfo);
            }

            // An existing row counts as a duplicate when, for every pair in row_kv, it has some
            // cell with that Name and Value. Its cells for other columns are ignored. For example,
            // a row_kv holding 资质类别 B and 等级 C matches a row holding those two cells plus any
            // others. A null value matches a cell whose Value is null.
            if (table.TabRows != null && table.TabRows.Count > 0 && table.TabRows.Any(x => row_kv.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("投标人证照: ");
                foreach (var kv in row_kv)
                {
                   // The warning lists only pairs with a non-empty value.
                   if (!String.IsNullOrEmpty(kv.Value))
                   {
                      sb.Append(kv.Key + ":" + kv.Value + "; ");
                   }
                }
                sb.Append("已存在。");
                MessageBoxService.Warning(sb.ToString());
                return;
            }

            // Builds one cell per table column, keyed by column Id. A column whose Name has no key
            // in row_kv gets a cell with no Value assigned.
            foreach (var o in table.TabColumns)
            {
                ProjectSpecializedInfo info = new ProjectSpecializedInfo();
                info.Name = o.Name;
                info.Id = o.Id;
                info.WordShowIdx = o.WordShowIdx;
                if (row_kv.ContainsKey(o.Name))
                {
                    info.Value = row_kv[o.Name];
                };
                tabRows.Add(o.Id, info);
            }
            row.TabRows = tabRows;
            // Appending to the table's collection is this method's only output, reached only after
            // every guard and the duplicate test pass.
            table.TabRows.Add(row);

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ConfirmSave1()
        {
            // Same silent guard as ConfirmSave0.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }
            var table = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (table == null)
            {
                return;
            }

            if (table.TabRows == null)
            {
                table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            ProjectSpecializedRowInfo row = new ProjectSpecializedRowInfo();
            row.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
            var row_kv = new Dictionary<string, string>();
            var specialtyName = "施工资质专业";

            row_kv.Add(specialtyName, QualificationsEngineersInfo.Value);
            row_kv.Add("印章类别", QyTypeInfo.Value);
            // The seal type's own Value becomes a key for the speciality, and its value is null
            // when no speciality is picked. Dictionary.Add throws when that key equals a key
            // already added, so the type value must differ from the fixed keys above.
            row_kv.Add(QyTypeInfo.Value, SpecialitiesInfo?.Value);
            // IndustryInfo is only set on the path where the industry step was shown, so this
            // column is filled only for that type.
            if (IndustryInfo != null)
            {
                row_kv.Add("专业类别", IndustryInfo.Value);
            }
            if (QyLevelInfo != null)
            {
                row_kv.Add("等级", QyLevelInfo.Value);
            }
            else
            {
                row_kv.Add("等级", LevelInfo);
            }

            // Here 资质专业名称 comes from the speciality or from ZyInfo, and 等级 stays as set above,
            // unlike in ConfirmSave0.
            if (SpecialitiesInfo != null)
            {
                row_kv.Add("资质专业名称", SpecialitiesInfo.Value);
            }
            else
            {
                row_kv.Add("资质专业名称", ZyInfo);
            }

            // Same duplicate test and warning as ConfirmSave0, run over all the keys including the
            // type-named one.
            if (table.TabRows != null && table.TabRows.Count > 0 && table.TabRows.Any(x => row_kv.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("投标人证照: ");
                foreach (var kv in row_kv)
                {
                   if (!String.IsNullOrEmpty(kv.Value))
                   {
                      sb.Append(kv.Key + ":" + kv.Value + "; ");
                   }
                }
                sb.Append("已存在。");
                MessageBoxService.Warning(sb.ToString());
                return;
            }

            // Column cells are built the same way as in ConfirmSave0.
            foreach (var o in table.TabColumns)
            {
                ProjectSpecializedInfo info = new ProjectSpecializedInfo();
                info.Name = o.Name;
                info.Id = o.Id;
                info.WordShowIdx = o.WordShowIdx;
                if (row_kv.ContainsKey(o.Name))
                {
                    info.Value = row_kv[o.Name];
                };
                tabRows.Add(o.Id, info);
            }
            row.TabRows = tabRows;
            table.TabRows.Add(row);

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ConfirmSave2()
        {
            // Same silent guard as the other two save paths.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }

            var table = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);

            if (table == null)
            {
                return;
            }
            if (table.TabRows == null)
            {
                table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            ProjectSpecializedRowInfo row = new ProjectSpecializedRowInfo();
            row.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();

            var row_kv = new Dictionary<string, string>();
            // This path stores the first choice under a different key from the other two saves, so
            // it fills a differently named column.
            var specialtyName = "印章专业名称";

            row_kv.Add(specialtyName, QualificationsEngineersInfo.Value);
            row_kv.Add("资质类别", QyTypeInfo.Value);
            // 等级 starts as the typed LevelInfo. A chosen speciality replaces it, and without one
            // it is taken from ZyInfo alongside KczyInfo.
            row_kv.Add("等级", LevelInfo);

            if (SpecialitiesInfo != null)
            {
                if (row_kv.ContainsKey("等级"))
                {
                    row_kv["等级"] = SpecialitiesInfo.Value;
                }
                else
                {
                    row_kv.Add("等级", SpecialitiesInfo.Value);
                }
            }
            else
            {
                row_kv.Remove("等级");
                row_kv.Add("资质专业名称", KczyInfo);
                row_kv.Add("等级", ZyInfo);
            }

            // Same duplicate test and warning text as the other save paths.
            if (table.TabRows != null && table.TabRows.Count > 0 && table.TabRows.Any(x => row_kv.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("投标人证照: ");
                foreach (var kv in row_kv)
                {
                   if (!String.IsNullOrEmpty(kv.Value))
                   {
                      sb.Append(kv.Key + ":" + kv.Value + "; ");
                   }
                }
                sb.Append("已存在。");
                MessageBoxService.Warning(sb.ToString());
                return;
            }

            // Cells are built per column and appended exactly as in ConfirmSave0.
            foreach (var o in table.TabColumns)
            {
                ProjectSpecializedInfo info = new ProjectSpecializedInfo();
                info.Name = o.Name;
                info.Id = o.Id;
                info.WordShowIdx = o.WordShowIdx;
                if (row_kv.ContainsKey(o.Name))
                {
                    info.Value = row_kv[o.Name];
                };
                tabRows.Add(o.Id, info);
            }
            row.TabRows = tabRows;
            table.TabRows.Add(row);

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Check()
        {
            // Qualification tables pass without any checks, so ConfirmSave0's silent guard is
            // their only validation.
            if (_qualificationTableIds.Contains(_tableId))
            {
                return true;
            }

            // The checks follow the cascade order, so the first missing level is the one reported.
            // Each failure shows one warning and returns false.
            if (QualificationsEngineersInfo == null)
            {
                MessageBoxService.Warning("请选择施工资质专业");
                return false;
            }

            if (QyTypeInfo == null)
            {
                // Full-width and ASCII colons are stripped from the label before it goes into the
                // prompt.
                MessageBoxService.Warning("请选择" + TypeLabelText.Replace("：", "").Replace(":","")+ "!");
                return false;
            }

            // A speciality is required only while its combo box is shown. A path that shows the
            // ZyInfo field instead is checked below.
            if (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                MessageBoxService.Warning("请选择资质专业名称");
                return false;
            }
            // Typed text is required only when both the specialities area and the free-text field
            // are visible, as after ChangedType2 finds no speciality list.
            if (SpecialitiesVisibility == Visibility.Visible && ZyInfoVisibility == Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
            {
                // QyTitle is stripped of colons the same way and names the missing field in the
                // prompt.
                MessageBoxService.Warning("请填写" + QyTitle.Replace("：", "").Replace(":","") + "!");
                return false;
            }

            // A level is required only once its combo box has been shown, which in this class
            // happens after the one-level type branch or after a speciality is chosen.
            if (LevelInfoComboxVisibility == Visibility.Visible && QyLevelInfo == null)
            {
                MessageBoxService.Warning("请选择等级");
                return false;
            }

            return true;
        }
        #endregion
    }
}
