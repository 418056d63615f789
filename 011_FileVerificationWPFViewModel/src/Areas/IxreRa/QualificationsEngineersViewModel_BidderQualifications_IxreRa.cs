/*
 * Drives a cascading form for one bidder qualification requirement and appends the result as a row
 * to a project table. Init loads the requirement options from the select entry matching _rootId.
 * Each Changed method then reads the current choice, clears the choices below it, and fills the
 * next option list from the select entry whose Id equals the chosen option's LevelId. The unit
 * type sets the path: 企业 goes straight to a level list, 个人 goes through industry, specialty and
 * level, and any other value goes through specialty and level. Check warns about the first missing
 * selection, and ConfirmSave turns the selections into a column-keyed row, refusing one that
 * matches an existing row.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FileVerification.WPF.ViewModel.Areas.IxreRa
{
    /// <summary>
    /// 投标人须知前附表(电子招投标) 投标人资格要求
    /// </summary>
    public class QualificationsEngineersViewModel_BidderQualifications_IxreRa : QualificationsEngineersViewModel
    {
        public QualificationsEngineersViewModel_BidderQualifications_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { }

        /// <summary>
        /// Preselects the first requirement and calls ChangedQualificationsEngineers so the type
        /// list loads without user action. If no select entry matches _rootId, the requirement list
        /// keeps its previous value and nothing below it is loaded.
        /// </summary>
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            _projectEditInfo = projectEditInfo;
            this._tableId = tableId;
            QyTypeVisibility = System.Windows.Visibility.Collapsed;
            QyLevelVisibility = System.Windows.Visibility.Collapsed;
            SpecialitiesVisibility = System.Windows.Visibility.Collapsed;
            TypeLabelText = "单位";
            QyTitle = "投标人类型";
            var first = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            if (first != null)
            {
                QualificationsEngineersList = new List<OptionInfo>(first.OptionList);
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                ChangedQualificationsEngineers();
            }
        }


        public override void ChangedQualificationsEngineers()
        {
            if (QualificationsEngineersInfo != null)
            {
                // Type options come from one fixed select id, whichever requirement is chosen. If
                // that entry is missing, the previous QyTypeList is kept, yet the type selector is
                // still made visible.
                var single = base.CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "Select-InputGroup_1jCAHS");
                if (single != null)
                {
                    QyTypeList = new List<OptionInfo>(single.OptionList);
                }
                QyTypeVisibility = System.Windows.Visibility.Visible;
            }
        }

        public override void ChangedQualificationsEngineersType()
        {
            if (QyTypeInfo != null)
            {
                // All downstream lists and choices are cleared first, so switching type never
                // leaves options from the previous type. The index defaults set here stay as they
                // are on the 个人 path, while the other two branches overwrite QyLevelIdx.
                QyLevelIdx = 4;
                SpecialitiesIdx = 2;
             
                SpecialitiesList = null;
                SpecialitiesInfo = null;
                SpecialitiesVisibility = System.Windows.Visibility.Collapsed;
                SpecialitiesComboxVisibility = System.Windows.Visibility.Collapsed;

                IndustryVisibility = System.Windows.Visibility.Collapsed;
                IndustryList = null;
                IndustryInfo = null;
                QyLevelVisibility = System.Windows.Visibility.Collapsed;
                QyLevelList = null;
                QyLevelInfo = null;
                ZyInfoVisibility = System.Windows.Visibility.Visible;
                if (QyTypeInfo.Value == "企业")
                {
                    QyLevelIdx = 2;
                    SpecialitiesVisibility = System.Windows.Visibility.Collapsed;
                    QyLevelVisibility = System.Windows.Visibility.Visible;

                    LevelInfoComboxVisibility = System.Windows.Visibility.Visible;
                    LevelInfoTbVisibility = System.Windows.Visibility.Collapsed;

                    // A level list with exactly one option is selected automatically. An empty,
                    // missing or multi-option list leaves QyLevelInfo null, so Check blocks saving
                    // until the user picks one.
                    QyLevelList = base.CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                    if (QyLevelList != null && QyLevelList.Count == 1)
                    {
                        QyLevelInfo = QyLevelList.FirstOrDefault();
                    }
                    else
                    {
                        QyLevelInfo = null;
                    }
                }
                else if(QyTypeInfo.Value == "个人")
                {
                    IndustryIdx = 2;
                    IndustryVisibility = System.Windows.Visibility.Visible;

                    // No auto-selection happens here; the specialty and level lists are filled
                    // later by ChangedIndustry and ChangedSpecialitie.
                    IndustryList = base.CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                }
                else
                {
                    // Any type other than 企业 or 个人 picks its specialty from a combo, so the
                    // free-text specialty input is hidden.
                    QyLevelIdx = 3;
                    ZyInfoVisibility = System.Windows.Visibility.Collapsed;
                    SpecialitiesComboxVisibility = System.Windows.Visibility.Visible;
                    SpecialitiesVisibility = System.Windows.Visibility.Visible;
                    SpecialitiesList = base.CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();

                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                    {
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }
                    QyLevelVisibility = System.Windows.Visibility.Collapsed;
                    QyLevelList = null;
                    QyLevelInfo = null;
                    
                }
            }
        }

        public override void ChangedIndustry()
        {
            if (IndustryInfo != null)
            {
                // SpecialitiesIdx is 3 after an industry and stays 2 on the direct specialty path.
                // ChangedSpecialitie turns these into QyLevelIdx 4 and 3 respectively.
                SpecialitiesIdx = 3;
                ZyInfoVisibility = System.Windows.Visibility.Collapsed;
                SpecialitiesComboxVisibility = System.Windows.Visibility.Visible;
                SpecialitiesVisibility = System.Windows.Visibility.Visible;
                SpecialitiesList = base.CurrentProjectInfo.SelectList.Where(a => a.Id == IndustryInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();

                if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                {
                    SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                }
                else
                {
                    SpecialitiesInfo = null;
                }
                // A new industry invalidates any level chosen earlier, so the level selector is
                // hidden and emptied until a specialty is picked.
                QyLevelVisibility = System.Windows.Visibility.Collapsed;
                QyLevelList = null;
                QyLevelInfo = null;

            }
        }

        public override void ChangedSpecialitie()
        {
            if (SpecialitiesInfo != null)
            {
                // The level follows the specialty: for example, SpecialitiesIdx 3 gives QyLevelIdx
                // 4.
                QyLevelIdx =SpecialitiesIdx + 1;
                QyLevelVisibility = System.Windows.Visibility.Visible;

                LevelInfoComboxVisibility = System.Windows.Visibility.Visible;
                LevelInfoTbVisibility = System.Windows.Visibility.Collapsed;

                QyLevelList = base.CurrentProjectInfo.SelectList.Where(a => a.Id == SpecialitiesInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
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

        /// <summary>
        /// Rules are checked in form order, and only the first failure is reported.
        /// </summary>
        public override bool Check()
        {
            if (QualificationsEngineersInfo == null)
            {
                MessageBoxService.Warning("请选择要求");
                return false;
            }

            if (QyTypeInfo == null)
            {
                // With TypeLabelText "单位", neither Replace changes anything, so the warning reads
                // 请选择单位类型.
                MessageBoxService.Warning("请选择" + TypeLabelText.Replace("要求", "").Replace("：", "") + "类型");
                return false;
            }

            if (SpecialitiesComboxVisibility == System.Windows.Visibility.Visible && SpecialitiesInfo == null)
            {
                MessageBoxService.Warning("请选择专业");
                return false;
            }

            // Free text is demanded only when both the specialty block and its text input are
            // visible.
            if (SpecialitiesVisibility == System.Windows.Visibility.Visible && ZyInfoVisibility == System.Windows.Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
            {
                MessageBoxService.Warning("请输入专业");
                return false;
            }

            // The level rule depends only on the combo's visibility, not on whether a level list
            // was found.
            if (LevelInfoComboxVisibility == System.Windows.Visibility.Visible && QyLevelInfo == null)
            {
                MessageBoxService.Warning("请选择资质等级");
                return false;
            }

            return true;
        }


        public override void ConfirmSave()
        {
            // Repeats the first three Check rules but returns without a message. Check is
            // therefore expected to run first if the user should be told why nothing was saved.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || SpecialitiesComboxVisibility == System.Windows.Visibility.Visible && SpecialitiesInfo == null)
            {
                return;
            }
            var projectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (projectTable == null)
            {
                return;
            }
            // The row collection is created on the first save, so the Add at the end always has a
            // target.
            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            var rowInfo = new ProjectSpecializedRowInfo();
            rowInfo.RowId = Guid.NewGuid().ToString();
            var rvalue = new ObservableDictionary<string, ProjectSpecializedInfo>();
            // Keys are table column names. Only keys that match a column of the table end up in
            // the saved row.
            Dictionary<string, string> row = new Dictionary<string, string>();
            string pht = "资质要求";
            row.Add(pht, QualificationsEngineersInfo.Value);
            row.Add("投标人类别要求", QyTypeInfo.Value);
            // The chosen type's value is itself used as a key holding the selected specialty. For
            // type 企业 this adds key 企业 with a null value, because that path selects no specialty.
            row.Add(QyTypeInfo.Value, SpecialitiesInfo?.Value);
            if (IndustryInfo != null)
            {
                row.Add("个人要求行业", IndustryInfo.Value);
            }
            // Level and specialty each fall back to the free-text LevelInfo or ZyInfo. Both keys
            // are therefore always present, possibly with a null or empty value.
            if (QyLevelInfo != null)
            {
                row.Add("要求资质等级", QyLevelInfo.Value);
            }
            else
            {
                row.Add("要求资质等级", LevelInfo);
            }
            if (SpecialitiesInfo != null)
            {
                row.Add("专业", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("专业", ZyInfo);
            }

            // An existing row counts as a duplicate when every entry of the new row has a cell
            // with the same name and value. Null values match null values.
            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0 && projectTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append($"与已添加项重复！");
                // The warning lists only entries with non-empty values, each written as
                // key：value；.
                foreach (var item in row)
                {
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        stringBuilder.Append($"{item.Key}：{item.Value}；");
                    }
                }
                stringBuilder.Append($"请检查！");
                MessageBoxService.Warning(stringBuilder.ToString());
                return;
            }

            // One cell is built per table column, keyed by column Id and carrying its name and
            // WordShowIdx. Columns without a matching row key keep a null Value.
            foreach (var item in projectTable.TabColumns)
            {
                var pRowInfo = new ProjectSpecializedInfo { Name = item.Name, Id = item.Id, WordShowIdx = item.WordShowIdx };
                if (row.ContainsKey(item.Name))
                {
                    pRowInfo.Value = row[item.Name];
                }
                rvalue.Add(item.Id, pRowInfo);
            }
            rowInfo.TabRows = rvalue;
            projectTable.TabRows.Add(rowInfo);
        }
    }
}
