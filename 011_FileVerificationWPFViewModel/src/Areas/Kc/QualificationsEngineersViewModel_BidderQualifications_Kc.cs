/*
 * Drives a cascading qualification picker for one table of the project being edited, then appends
 * the chosen combination to that table as a new row. Init stores the project and table id, hides
 * the dependent selectors and loads the top-level options from the CurrentProjectInfo.SelectList
 * entry whose id is _rootId. Choosing a level fills the category list, and choosing a category
 * looks up its LevelId to fill or hide the speciality list. ConfirmSave turns the selections into
 * name/value pairs, warns and stops if an existing row already holds them, and otherwise adds a
 * row with one cell per table column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.Kc
{
    public class QualificationsEngineersViewModel_BidderQualifications_Kc : QualificationsEngineersViewModel
    {
        public QualificationsEngineersViewModel_BidderQualifications_Kc(IWindowManager windowManager, FileVerification.Business.Interface.IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
        /// <summary>
        /// Must run before the Changed methods and ConfirmSave, because they read _projectEditInfo,
        /// _tableId and _rootId, which are set here.
        /// </summary>
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;

            _rootId = "(力量1)";
            QyTitle = "勘察定义";
            Title = "KC";
            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            SpecialitiesVisibility = Visibility.Collapsed;

            // Preselecting the first option and calling ChangedQualificationsEngineers directly
            // fills the category list without waiting for a user change. If no entry has id
            // _rootId, no list is loaded here.
            var first = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            if (first != null)
            {
                QualificationsEngineersList = new List<OptionInfo>(first.OptionList);
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                ChangedQualificationsEngineers();
            }
        }

        public override Visibility SpecialitiesComboxVisibility
        {
            get { return _specialitiesComboxVisibility; }
        }

        /// <summary>
        /// 资质等级发生变化
        /// </summary>
        public override void ChangedQualificationsEngineers()
        {
            if (QualificationsEngineersInfo != null)
            {
                // Matching on both Name and PId limits the lookup to children of the root entry,
                // so an entry with the same name under another parent is not used.
                var first = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.PId == _rootId);
                if (first != null)
                {
                    QyTypeList = new List<OptionInfo>(first.OptionList);
                }

                // The category selector is shown even when no child entry matched, and in that
                // case QyTypeList keeps whatever it held before.
                QyTypeVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 资质类别发生变化
        /// </summary>
        public override void ChangedQualificationsEngineersType()
        {
            if (QyTypeInfo != null)
            {
                SpecialitiesVisibility = Visibility.Visible;
                // The chosen category's LevelId names the SelectList entry that holds its
                // specialities. With no such entry, ZyInfo is set to "无" and the speciality combo
                // is hidden.
                var first = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);
                if (first == null)
                {
                    ZyInfo = "无";
                    SpecialitiesVisibility = Visibility.Collapsed;
                }
                if (first != null)
                {
                    SpecialitiesList = new List<OptionInfo>(first.OptionList);
                    // A single speciality is auto-selected, so ConfirmSave's check passes without
                    // a user choice. With several, the selection is cleared to force one.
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
        }

        /// <summary>
        /// 确定保存
        /// </summary>
        public override void ConfirmSave()
        {
            // Save returns silently until a level and a category are chosen, and also a speciality
            // whenever the speciality combo is visible.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }

            var tab = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (tab == null)
            {
                return;
            }

            if (tab.TabRows == null)
            {
                tab.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }

            var row = new ProjectSpecializedRowInfo();
            row.RowId = Guid.NewGuid().ToString();
            var rowCols = new ObservableDictionary<string, ProjectSpecializedInfo>();

            var specializedRow = new Dictionary<string, string>();
            var qyName = "资质等级";
            specializedRow.Add(qyName, QualificationsEngineersInfo.Value);
            specializedRow.Add("资质类别", QyTypeInfo.Value);
            // "资质类型" is built in stages. It starts from QyLevelInfo or LevelInfo and is then
            // overwritten by the chosen speciality. With no speciality, it is removed and re-added
            // from ZyInfo, next to "专业类别" taken from KczyInfo.
            if (QyLevelInfo != null)
                specializedRow.Add("资质类型", QyLevelInfo.Value);
            else
                specializedRow.Add("资质类型", LevelInfo);
            if (SpecialitiesInfo != null)
            {
                if (specializedRow.ContainsKey("资质类型"))
                {
                    specializedRow["资质类型"] = SpecialitiesInfo.Value;
                }
                else
                {
                    specializedRow.Add("资质类型", SpecialitiesInfo.Value);
                }
            }
            else
            {
                specializedRow.Remove("资质类型");

                specializedRow.Add("专业类别", KczyInfo);
                specializedRow.Add("资质类型", ZyInfo);
            }

            // A row counts as a duplicate when every pair in specializedRow matches some cell of
            // that row by Name and Value, and any extra cells in the row are ignored. For example,
            // three pairs that all appear among a row's five cells block the save.
            if (tab.TabRows != null && tab.TabRows.Count > 0 && tab.TabRows.Any(x => specializedRow.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                var message = new StringBuilder();
                message.Append("当前资质已经存在");
                foreach (var pair in specializedRow)
                {
                    // Pairs with an empty value are left out of the warning text.
                    if (!string.IsNullOrEmpty(pair.Value))
                    {
                        message.Append(pair.Key + "】 = 【" + pair.Value + "】");
                    }
                }
                message.Append("");
                MessageBoxService.Warning(message.ToString());
                return;
            }
            // Each column gets a cell keyed by its Id. Columns whose Name is not a key in
            // specializedRow get a cell with no Value, and pairs that match no column name are
            // dropped.
            foreach (var col in tab.TabColumns)
            {
                var rowCol = new ProjectSpecializedInfo();

                rowCol.Name = col.Name;
                rowCol.Id = col.Id;
                rowCol.WordShowIdx = col.WordShowIdx;

                if (specializedRow.ContainsKey(col.Name))
                {
                    rowCol.Value = specializedRow[col.Name];
                }

                rowCols.Add(col.Id, rowCol);
            }

            row.TabRows = rowCols;
            tab.TabRows.Add(row);
        }
    }
}
