/*
 * Adapts the shared qualifications/engineers entry dialog to a fixed set of table ids, and every
 * step branches on which of three id arrays holds the current table id. Init picks the top-level
 * option list for the table, preselects its first option and cascades into
 * ChangedQualificationsEngineers, which fills QyTypeList. A later type choice goes through
 * ChangedQualificationsEngineersType to one of two routines that fill the specialities or level
 * lists and toggle field visibility. Check validates the selections, and ConfirmSave builds a row
 * keyed "0" to "3", rejects it if an equal row already exists, and otherwise maps it onto the
 * table's columns and appends it. State passes between steps through base-class properties and
 * _tableId, so Init must run before any other handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using Zenrefen.BaseInfoCheck;

namespace FileVerification.WPF.ViewModel.Areas.KcSj
{
    /// <summary>
    /// 01 	Specialitie	    专业
    /// 02	    Qualification	资质
    /// 03	QualificationsEngineersType	[工程师资格]类别
    /// 04	ProEngRole	专业工程师类别
    /// </summary>
    public class QualificationsEngineersViewModel_KcSj : QualificationsEngineersViewModel
    {
        /// <summary>
        /// The three id arrays are filled in the constructor and never change. Membership of
        /// _tableId in them decides every branch here: engineer and qualification tables share the
        /// Type2 type handler and ConfirmSave1, while only professional engineer tables use Type1
        /// and ConfirmSave2.
        /// </summary>
        private string[] _qualificationTableIds;
        private string[] _professionalEngineerTableIds;
        private string[] _engineerTableIds;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public QualificationsEngineersViewModel_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            _qualificationTableIds = new string[] { "BEEP0109_A" };
            _professionalEngineerTableIds = new string[] { "BEEP0201_A", "BEEP0202_A" };
            _engineerTableIds = new string[] { "BEEP0101_A", "BEEP0102_A", "BEEP0103_A", "BEEP0104_A", "BEEP0105_A" };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            // Stored for the later handlers: _tableId drives all their branching, and
            // _projectEditInfo supplies the table that ConfirmSave appends to.
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;
            SelectInfo selectInfo = null;
            // The three panels are hidden before branching, so a table id found in none of the
            // arrays leaves them collapsed and selectInfo null.
            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            SpecialitiesVisibility = Visibility.Collapsed;
            //工程师
            if (_engineerTableIds.Contains(_tableId))
            {
                QyTitle = "类别";
                // FirstOrDefault yields null when no entry has this id, and the null check below
                // then skips all list setup.
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "050401");
            }
            //工程师-资格信息
            else if (_qualificationTableIds.Contains(_tableId))
            {
                QyTitle = "类别";
                Title = "专业";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "050403");
            }
            //专业工程师
            else if (_professionalEngineerTableIds.Contains(_tableId))
            {
                QyTitle = "专业工程师类别";
                Title = "专业";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "050404");
            }
            if (selectInfo != null)
            {
                // new List copies the options, so edits to QualificationsEngineersList do not
                // touch the source SelectInfo.
                QualificationsEngineersList = new List<OptionInfo>(selectInfo.OptionList);
                // The first option is preselected. An empty option list gives null, and
                // ChangedQualificationsEngineers then does nothing.
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                // Called directly so the dependent type list is filled for the preselected option
                // without user action.
                ChangedQualificationsEngineers();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangedQualificationsEngineers()
        {
            //选择类别后，展示对应的类别，专业信息
            if (QualificationsEngineersInfo != null)
            {
                if (_engineerTableIds.Contains(_tableId))
                {
                    if (QualificationsEngineersInfo != null)
                    {
                        // For engineer tables the lookup must match both the chosen option's Value
                        // as Name and the fixed Id, so an option without such an entry leaves
                        // QyTypeList unchanged.
                        var selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.Id == "1111");
                        if (selectInfo != null)
                        {
                            QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                            // The matched entry's name decides the column title: "不变更" gives the
                            // professional-engineer title, any other name gives the plain one.
                            if (selectInfo.Name == "不变更")
                            {
                                QyTitle = "专业工程师类别";
                                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "050404");
                            }
                            else
                            {
                                QyTitle = "类别";
                                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "050401");
                            }
                        }
                        //清除以前的选择
                        if (!string.IsNullOrEmpty(QualificationsEngineersInfo.Value))
                        {
                            QyTypeInfo = null;
                            ZyInfo = "";
                            QyLevelInfo = null;
                            LevelInfo = "";
                        }

                        QyTypeVisibility = Visibility.Visible;
                    }
                }
                else if (_qualificationTableIds.Contains(_tableId))
                {
                    if (QualificationsEngineersInfo != null)
                    {
                        // Qualification tables look up a fixed id and ignore the chosen category,
                        // so every category offers the same type list.
                        var selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "1110401");
                        if (selectInfo != null)
                        {
                            QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                        }
                        QyTypeVisibility = Visibility.Visible;
                    }
                }
                //-------------------------专业工程师-----------------
                else if (_professionalEngineerTableIds.Contains(_tableId))
                {
                    // Professional engineer tables match the chosen value as Name within the fixed
                    // id, in the same way as the engineer branch.
                    var selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.Id == "050403");
                    if (selectInfo != null)
                    {
                        QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                    }
                    //清除以前的选择
                    if (!string.IsNullOrEmpty(QualificationsEngineersInfo.Value))
                    {
                        QyTypeInfo = null;
                        ZyInfo = "";
                        QyLevelInfo = null;
                        LevelInfo = "";
                    }
                    QyTypeVisibility = Visibility.Visible;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangedQualificationsEngineersType()
        {
            // Engineer and qualification tables treat QyTypeInfo.LevelId as a specialities list id
            // (Type2). Professional engineer tables and any other id treat it as a level list id
            // (Type1).
            if (_qualificationTableIds.Contains(_tableId) || _engineerTableIds.Contains(_tableId))
            {
                ChangedQualificationsEngineersType2();
            }
            else
            {
                ChangedQualificationsEngineersType1();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangedQualificationsEngineersType2()
        {
            //选择类别后，展示对应的不同级别下拉框或者文本框  专业下拉框或者文本框
            if (QyTypeInfo != null)
            {
                // Everything derived from an earlier type is reset first, so nothing stale
                // survives a type change. In this path the level controls stay hidden and empty.
                SpecialitiesVisibility = Visibility.Collapsed;
                SpecialitiesList = null;
                SpecialitiesInfo = null;
                SpecialitiesComboxVisibility = Visibility.Collapsed;
                ZyInfoVisibility = Visibility.Collapsed;
                SpecialitiesComboxVisibility = Visibility.Collapsed;
                QyLevelVisibility = Visibility.Collapsed;
                QyLevelInfo = null;
                QyLevelList = null;
                LevelInfo = "";
                ZyInfo = "";

                // LevelId is looked up as the id of a specialities list. If no entry matches, the
                // else branch keeps the specialities combobox hidden.
                var selectInfo1 = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);
                if (selectInfo1 != null)
                {
                    SpecialitiesVisibility = Visibility.Visible;
                    SpecialitiesList = new List<OptionInfo>(selectInfo1.OptionList);

                    // A single option is auto-selected. With one option it is chosen; with three,
                    // SpecialitiesInfo stays null and ConfirmSave returns without saving while the
                    // combobox is visible.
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
                    ZyInfoVisibility = Visibility.Collapsed;
                }

                // These two type values override the visibility set above. "土建" shows an empty
                // editable ZyInfo box, and "其他业务" shows it read-only, preset to "不区分". So a "土建"
                // type that also has a specialities list shows both the combobox and the text box.
                if (QyTypeInfo.Value == "土建")
                {
                    SpecialitiesIdx = 2;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "";
                    ZyInfoEnabled = true;
                }
                else if (QyTypeInfo.Value == "其他业务")
                {
                    SpecialitiesIdx = 2;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "不区分";
                    ZyInfoEnabled = false;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ChangedQualificationsEngineersType1()
        {
            //选择类别后，展示对应的不同级别下拉框或者文本框  专业下拉框或者文本框
            if (QyTypeInfo != null)
            {
                // The same reset as in Type2, so level and specialities state from a previous type
                // is cleared before this path rebuilds it.
                SpecialitiesVisibility = Visibility.Collapsed;
                SpecialitiesList = null;
                SpecialitiesInfo = null;
                SpecialitiesComboxVisibility = Visibility.Collapsed;
                ZyInfoVisibility = Visibility.Collapsed;
                SpecialitiesComboxVisibility = Visibility.Collapsed;
                QyLevelVisibility = Visibility.Collapsed;
                QyLevelInfo = null;
                QyLevelList = null;
                LevelInfo = "";
                ZyInfo = "";

                // A non-empty LevelId shows the level combobox. Otherwise both level controls are
                // hidden and LevelInfo is emptied, and ConfirmSave then writes that empty
                // LevelInfo into column "2".
                if (!string.IsNullOrEmpty(QyTypeInfo.LevelId))
                {
                    QyLevelIdx = 2;
                    QyLevelVisibility = Visibility.Visible;
                    LevelInfoComboxVisibility = Visibility.Visible;
                    LevelInfoTbVisibility = Visibility.Collapsed;

                    // Where/Select/FirstOrDefault gives null when no entry has the id, leaving the
                    // combobox visible but with no items. ToList copies the options.
                    QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();

                    // Same single-option auto-select as for specialities: with exactly one level
                    // it is chosen, otherwise the user must pick.
                    if (QyLevelList != null && QyLevelList.Count == 1)
                    {
                        QyLevelInfo = QyLevelList.FirstOrDefault();
                    }
                    else
                    {
                        QyLevelInfo = null;
                    }
                }
                else
                {
                    QyLevelIdx = 2;
                    LevelInfoComboxVisibility = Visibility.Collapsed;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    LevelInfo = string.Empty;
                }

                // Same free-text specialities override as in Type2, applied after the level setup.
                if (QyTypeInfo.Value == "土建")
                {
                    SpecialitiesIdx = 2;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "";
                    ZyInfoEnabled = true;
                }
                else if (QyTypeInfo.Value == "其他业务")
                {
                    SpecialitiesIdx = 2;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "不区分";
                    ZyInfoEnabled = false;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ChangedSpecialitie()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void ConfirmSave()
        {
            // Only professional engineer tables save through ConfirmSave2. Engineer, qualification
            // and any other table ids use ConfirmSave1.
            if (_professionalEngineerTableIds.Contains(_tableId))
            {
                ConfirmSave2();
            }
            else
            {
                ConfirmSave1();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfirmSave1()
        {
            // Incomplete input returns silently without a message, so Check is what reports the
            // reason to the user.
            if (QualificationsEngineersInfo == null
                || QyTypeInfo == null
                || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }

            // If no project table has the current id, nothing is saved.
            var tableInfo = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);

            if (tableInfo == null)
            {
                return;
            }
            // The row collection is created on first use so the Add at the end always has a
            // target.
            if (tableInfo.TabRows == null)
            {
                tableInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            var tabRows = new ProjectSpecializedRowInfo();
            // Each saved row gets a fresh Guid as its RowId.
            tabRows.RowId = Guid.NewGuid().ToString();
            var tabRowsList = new ObservableDictionary<string, ProjectSpecializedInfo>();

            // Keys are column names ("0" to "3"). They are matched against TabColumns by Name
            // further down: a key with no matching column is dropped, and a column with no key
            // gets no Value.
            Dictionary<string, string> row = new Dictionary<string, string>();
            // The "不变更" category is stored as an empty string in column "0".
            row.Add("0", QualificationsEngineersInfo.Value == "不变更" ? "" : QualificationsEngineersInfo.Value);//工程师类别
            row.Add("1", QyTypeInfo.Value);//工程师专业
            if (QyLevelInfo != null)
            {
                row.Add("2", QyLevelInfo.Value);//等级
            }
            else
            {
                row.Add("2", LevelInfo);
            }
            // For "不变更", column "3" holds the chosen speciality or, if none, the typed ZyInfo, and
            // column "2" keeps the level.
            if (QualificationsEngineersInfo.Value == "不变更")
            {
                if (SpecialitiesInfo != null)
                {
                    row.Add("3", SpecialitiesInfo.Value);
                }
                else
                {
                    row.Add("3", ZyInfo);
                }
            }
            else
            {
                // For any other category the speciality replaces the level in column "2". Example:
                // category "X", type "T", no level option, LevelInfo "", speciality "S" gives
                // {"0":"X","1":"T","2":"S"} with no "3" key.
                if (SpecialitiesInfo != null)
                {
                    if (row.ContainsKey("2"))
                    {
                        row["2"] = SpecialitiesInfo.Value;
                    }
                    else
                    {
                        row.Add("2", SpecialitiesInfo.Value);
                    }
                }
                else
                {
                    // With no speciality, "2" must be removed before being re-added because
                    // Dictionary.Add throws on an existing key. "2" then holds ZyInfo and "3"
                    // holds KczyInfo.
                    row.Remove("2");
                    row.Add("3", KczyInfo);
                    row.Add("2", ZyInfo);
                }
            }

            // An existing row counts as a duplicate when every key/value pair of the new row
            // matches some cell by Name and Value. Extra cells in the existing row are ignored.
            // Example: new {"0":"","1":"T","2":"S"} matches an existing row whose cells
            // "0","1","2" hold "", "T" and "S", whatever its column "3" holds.
            if (tableInfo.TabRows != null && tableInfo.TabRows.Count > 0 && tableInfo.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                // The warning lists only the non-empty pairs, each shown by its column-name key.
                StringBuilder errString = new StringBuilder();
                errString.Append("项目中已经存在以下数据，请勿重复添加：");
                foreach (var item in row)
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        errString.Append(item.Key + "：" + item.Value + "；");
                    }
                }
                errString.Append("的记录！");
                MessageBoxService.Warning(errString.ToString());
                return;
            }

            // Builds one cell per table column, keyed by column Id and carrying the column's Name
            // and WordShowIdx, so the stored row always follows the table's column layout.
            foreach (var column in tableInfo.TabColumns)
            {
                var row1 = new ProjectSpecializedInfo();
                row1.Name = column.Name;
                row1.Id = column.Id;
                row1.WordShowIdx = column.WordShowIdx;
                if (row.ContainsKey(column.Name))
                {
                    row1.Value = row[column.Name];
                }
                tabRowsList.Add(column.Id, row1);
            }
            tabRows.TabRows = tabRowsList;
            // The new row is appended only after the duplicate test passes.
            tableInfo.TabRows.Add(tabRows);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConfirmSave2()
        {
            if (QualificationsEngineersInfo == null
                || QyTypeInfo == null
                || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }

            var tableInfo = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);

            if (tableInfo == null)
            {
                return;
            }
            if (tableInfo.TabRows == null)
            {
                tableInfo.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            var tabRows = new ProjectSpecializedRowInfo();
            tabRows.RowId = Guid.NewGuid().ToString();
            var tabRowsList = new ObservableDictionary<string, ProjectSpecializedInfo>();

            // Built as in ConfirmSave1, except that column "2" always keeps the level and "3"
            // always holds the speciality or ZyInfo, whatever the category is.
            Dictionary<string, string> row = new Dictionary<string, string>();
            row.Add("0", QualificationsEngineersInfo.Value == "不变更" ? "" : QualificationsEngineersInfo.Value);//工程师类别
            row.Add("1", QyTypeInfo.Value);//工程师专业
            if (QyLevelInfo != null)
            {
                row.Add("2", QyLevelInfo.Value);//等级
            }
            else
            {
                row.Add("2", LevelInfo);
            }

            if (SpecialitiesInfo != null)
            {
                row.Add("3", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("3", ZyInfo);
            }

            // Same subset-matching duplicate rule as in ConfirmSave1.
            if (tableInfo.TabRows != null && tableInfo.TabRows.Count > 0 && tableInfo.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder errString = new StringBuilder();
                errString.Append("项目中已经存在以下数据，请勿重复添加：");
                foreach (var item in row)
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        errString.Append(item.Key + "：" + item.Value + "；");
                    }
                }
                errString.Append("的记录！");
                MessageBoxService.Warning(errString.ToString());
                return;
            }

            // Same column mapping as ConfirmSave1: cells keyed by column Id, with values looked up
            // by column Name.
            foreach (var column in tableInfo.TabColumns)
            {
                var row1 = new ProjectSpecializedInfo();
                row1.Name = column.Name;
                row1.Id = column.Id;
                row1.WordShowIdx = column.WordShowIdx;
                if (row.ContainsKey(column.Name))
                {
                    row1.Value = row[column.Name];
                }
                tabRowsList.Add(column.Id, row1);
            }
            tabRows.TabRows = tabRowsList;
            tableInfo.TabRows.Add(tabRows);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Check()
        {
            // Qualification tables pass without any check, leaving only ConfirmSave1's silent
            // guard.
            if (_qualificationTableIds.Contains(_tableId))
            {
                return true;
            }

            if (_engineerTableIds.Contains(_tableId))
            {
                // For engineer tables with "不变更", an empty specialities box is reported before the
                // null checks, but only when a type with a non-empty value is chosen.
                if (QualificationsEngineersInfo?.Value == "不变更")
                {
                    if (!string.IsNullOrEmpty(QyTypeInfo?.Value) && ZyInfoVisibility == Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
                    {
                        MessageBoxService.Warning($"请选择或者输入专业");
                        return false;
                    }
                }
            }

            // The checks run in order: category, then type, then the free-text speciality. Only
            // the first failure is shown.
            if (QualificationsEngineersInfo == null)
            {
                MessageBoxService.Warning($"请选择类别");
                return false;
            }
            if (QyTypeInfo == null)
            {
                // The prompt is built from TypeLabelText with its full-width colons removed.
                MessageBoxService.Warning($"请选择" + TypeLabelText.Replace("：", "").Replace("：", "") + "类别");
                return false;
            }
            if (ZyInfoVisibility == Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
            {
                MessageBoxService.Warning($"请选择或者输入专业");
                return false;
            }

            return true;
        }
    }
}
