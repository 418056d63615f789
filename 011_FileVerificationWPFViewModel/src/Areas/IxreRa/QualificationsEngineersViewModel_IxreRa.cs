/*
 * Lets the user pick, through cascading selections, an entry plus its type, level and speciality,
 * and appends it as a new row to a project table. Init seeds the first list from the SelectInfo
 * whose Id equals _rootId and calls ChangedQualificationsEngineers, which fills the type list.
 * ChangedQualificationsEngineersType then decides which level and speciality inputs are shown and
 * how they are prefilled. Check validates the selection, and ConfirmSave turns the current values
 * into a row keyed by column name, refusing exact duplicates. All steps share the option lists in
 * CurrentProjectInfo.SelectList and the inherited selection properties.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.IxreRa
{
    public class QualificationsEngineersViewModel_IxreRa: QualificationsEngineersViewModel
    {
        public QualificationsEngineersViewModel_IxreRa(IWindowManager windowManager,IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// Collapses the type, level and speciality sections so they only appear once an earlier
        /// choice is made. If no SelectInfo matches _rootId, the first list stays as it was and
        /// nothing cascades.
        /// </summary>
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;

            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            SpecialitiesVisibility = Visibility.Collapsed;

            QyTitle = "勘察单位";
            Title = "专业及等级：";

            SelectInfo src = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            if (src != null)
            {
                // The option list is copied, so later edits to QualificationsEngineersList do not
                // change the shared SelectList entry.
                QualificationsEngineersList = new List<OptionInfo>(src.OptionList);
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();

                ChangedQualificationsEngineers();
            }
        }



        /// <summary>
        /// 体系改变状态
        /// </summary>
        public override void ChangedQualificationsEngineers()
        {
            if (QualificationsEngineersInfo != null)
            {
                // The child list is found by matching its Name to the selected option's Value
                // under parent _rootId. If none matches, QyTypeList keeps its previous contents.
                SelectInfo src1 = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.PId == _rootId);
                if (src1 != null)
                {
                    QyTypeList = new List<OptionInfo>(src1.OptionList);
                }

                // Clears the downstream choices only when the chosen option has a non-empty Value.
                if (!String.IsNullOrEmpty(QualificationsEngineersInfo.Value))
                {
                    //重置选项
                    QyTypeInfo = null;
                    ZyInfo = "";
                    QyLevelInfo = null;
                    LevelInfo = "";
                }

                QyTypeVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 资质类型状态改变
        /// </summary>
        public override void ChangedQualificationsEngineersType()
        {
            if (QyTypeInfo != null)
            {
                // Every dependent level and speciality value and control is reset first, so
                // nothing from the previously chosen type carries over.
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
                if (!String.IsNullOrEmpty(QyTypeInfo.LevelId))
                {
                    QyLevelIdx = 2;
                    QyLevelVisibility = Visibility.Visible;

                    LevelInfoComboxVisibility = Visibility.Visible;
                    LevelInfoTbVisibility = Visibility.Collapsed;

                    // Level options come from the SelectInfo whose Id equals the type's LevelId;
                    // the result is null when no such entry exists.
                    QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                    // Only a single-option list is preselected; with zero or several options the
                    // user must choose.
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

                // Only these two type values show the speciality text: the first leaves it empty
                // and editable, the second fills in a fixed value and locks it. Any other type
                // leaves the speciality section hidden.
                if (QyTypeInfo.Value == "岩土工程勘察")
                {
                    SpecialitiesIdx = 2;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "";
                    ZyInfoEnabled = true;
                }
                else if (QyTypeInfo.Value == "工程测量")
                {
                    SpecialitiesIdx = 2;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "不分专业";
                    ZyInfoEnabled = false;
                }
            }
        }

        /// <summary>
        /// 专业状态改变
        /// </summary>
        public override void ChangedSpecialitie()
        {

        }
        /// <summary>
        /// 确认保存
        /// </summary>
        public override void ConfirmSave()
        {
            // Returns silently without a message; Check is the place where warnings are shown.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            { return; }

            var selectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (selectTable == null)
            { return; }

            if (selectTable.TabRows == null)
            {
                selectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }

            var item = new ProjectSpecializedRowInfo();
            item.RowId = Guid.NewGuid().ToString();
            var itemcolList = new ObservableDictionary<string, ProjectSpecializedInfo>();

            var row = new Dictionary<string, string>();
            var key = "资质级别";

            // The option value "单项选择" is stored as an empty string rather than as its own text.
            row.Add(key, QualificationsEngineersInfo.Value == "单项选择" ? "" : QualificationsEngineersInfo.Value);


            row.Add("类型", QyTypeInfo.Value);
            // A chosen level option takes precedence over the LevelInfo text, and a chosen
            // speciality option over ZyInfo, so each key always gets exactly one value.
            if (QyLevelInfo != null)
            {
                row.Add("等级", QyLevelInfo.Value);
            }
            else
            {
                row.Add("等级", LevelInfo);
            }
            if (SpecialitiesInfo != null)
            {
                row.Add("可以承接的基础设施专业", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("可以承接的基础设施专业", ZyInfo);
            }

            // An existing row counts as a duplicate when every key and value in the new row
            // matches one of its cells by Name and Value. For example, a new row {资质级别:"", 类型:A,
            // 等级:B, 可以承接的基础设施专业:C} matches any row whose cells hold those four name and value
            // pairs, whatever other cells it has.
            if (selectTable.TabRows != null && selectTable.TabRows.Count > 0 && selectTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder tips = new StringBuilder();
                tips.Append("表格已存在当前行：");
                foreach (var item1 in row)
                {
                    // Empty values are left out of the warning text; in the example only 类型, 等级
                    // and 可以承接的基础设施专业 are listed.
                    if (!String.IsNullOrEmpty(item1.Value))
                    {
                        tips.Append(item1.Key + ":" + item1.Value + ";");
                    }
                }
                tips.Append(",请重新选择！");
                MessageBoxService.Warning(tips.ToString());
                return;
            }

            // Cells are keyed by column Id but filled by matching column Name; a column whose name
            // is not a row key gets a cell with no Value set.
            foreach (var col in selectTable.TabColumns)
            {
                var itemcol = new ProjectSpecializedInfo();
                itemcol.Name = col.Name;
                itemcol.Id = col.Id;
                itemcol.WordShowIdx = col.WordShowIdx;

                if (row.ContainsKey(col.Name))
                {
                    itemcol.Value = row[col.Name];
                }
                itemcolList.Add(col.Id, itemcol);
            }
            item.TabRows = itemcolList;

            selectTable.TabRows.Add(item);
        }

        /// <summary>
        /// 验证提交内容
        /// </summary>
        public override bool Check()
        {
            // The checks run in a fixed order, and only the first failure is reported.
            if (QualificationsEngineersInfo == null)
            {
                MessageBoxService.Warning("请选择勘察类型");
                return false;
            }
            if (QyTypeInfo == null)
            {
                // Both full-width and ASCII colons are stripped from the label before it is used
                // as the field name in the message.
                MessageBoxService.Warning("" + TypeLabelText.Replace("：", "").Replace(":", "") + "不能为空请填写");

                return false;
            }
            // A speciality is only required when its text box is visible, which depends on the
            // type chosen in ChangedQualificationsEngineersType.
            if (ZyInfoVisibility == Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
            {
                MessageBoxService.Warning("请选择可承接的专业");
                return false;
            }

            return true;
        }
    }
}
