/*
 * Provides the selection dialog that adds a bidder qualification certificate row to a project
 * table. Init loads the certificate names and picks the first, which fills the certificate-type
 * list. Each later change handler resets the dependent controls and loads the next option list,
 * chosen by the selected item's LevelId from CurrentProjectInfo.SelectList; the Idx and Visibility
 * properties it sets decide which fields Check requires. ConfirmSave turns the selections into a
 * name/value map, rejects a row whose values all already appear in an existing row, and otherwise
 * appends one cell for each table column.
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

namespace FileVerification.WPF.ViewModel.Areas.Sj
{
    /// <summary>
    /// 资格业绩_投标人资质-资质证书
    /// </summary>
    public class QualificationsEngineersViewModel_BidderQualifications_Sj
        : QualificationsEngineersViewModel
    {
        public QualificationsEngineersViewModel_BidderQualifications_Sj(IWindowManager windowManager,
            IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 初始化视图模型
        /// </summary>
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            // The project and table id are stored here because ConfirmSave later uses them to find
            // the target table.
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;
            // Every dependent section starts hidden; the change handlers below make each one
            // visible only once its parent selection exists.
            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            SpecialitiesVisibility = Visibility.Collapsed;
            TypeLabelText = "证书等级";
            QyTitle = "资质证书";

            // The root option list comes from the entry whose Id matches _rootId; if none matches,
            // the name list and the later sections are not filled.
            var selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            if (selectInfo != null)
            {
                // The list is copied, so later edits to it do not touch the shared option list in
                // SelectList.
                QualificationsEngineersList = new List<OptionInfo>(selectInfo.OptionList);
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                // The change handler is called directly because setting the selection in code is
                // not assumed to raise it.
                ChangedQualificationsEngineers();
            }
        }

        /// <summary>
        /// 变更资质等级类型
        /// </summary>
        public override void ChangedQualificationsEngineers()
        {
            if (QualificationsEngineersInfo != null)
            {
                // The type options are always read from the fixed "3003" entry, whatever
                // certificate name is selected.
                var selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "3003");
                if (selectInfo != null)
                {
                    QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                }

                QyTypeVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 变更企业专业
        /// </summary>
        public override void ChangedQualificationsEngineersType()
        {
            if (QyTypeInfo != null)
            {
                // Every dependent selection, list and visibility is reset first, so nothing from
                // the previous type is kept; the branches below then open only the section that
                // applies.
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
                // The first literal type goes straight to the level list and leaves out the
                // industry and speciality steps.
                if (QyTypeInfo.Value == "持质量管理体系认证证书的咨询服务单位资质")
                {
                    QyLevelIdx = 2;
                    SpecialitiesVisibility = Visibility.Collapsed;
                    QyLevelVisibility = Visibility.Visible;
                    LevelInfoComboxVisibility = Visibility.Visible;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x =>
                                        x.OptionList.ToList()).FirstOrDefault();
                    // A single-entry list is selected automatically; with zero or several entries
                    // the user must choose.
                    if (QyLevelList != null && QyLevelList.Count == 1)
                    {
                        QyLevelInfo = QyLevelList.FirstOrDefault();
                    }
                    else
                    {
                        QyLevelInfo = null;
                    }
                    // Returning here skips the default branch, which would hide the level list
                    // again.
                    return;
                }

                // The second literal type only shows the industry list; specialities and levels
                // wait for ChangedIndustry.
                if (QyTypeInfo.Value == "企业认定")
                {
                    IndustryIdx = 2;
                    IndustryVisibility = Visibility.Visible;
                    IndustryList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x =>
                                        x.OptionList.ToList()).FirstOrDefault();
                    return;
                }

                // Any other type goes straight to the speciality combo box and hides free-text
                // scope entry, so Check demands a speciality and not ZyInfo.
                QyLevelIdx = 3;
                ZyInfoVisibility = Visibility.Collapsed;
                SpecialitiesComboxVisibility = Visibility.Visible;
                SpecialitiesVisibility = Visibility.Visible;
                SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x =>
                x.OptionList.ToList()).FirstOrDefault();
                if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                {
                    SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                }
                else
                {
                    SpecialitiesInfo = null;
                }

                // The level stays hidden until ChangedSpecialitie runs for the chosen speciality.
                QyLevelVisibility = Visibility.Collapsed;
                QyLevelList = null;
                QyLevelInfo = null;
            }
        }

        /// <summary>
        /// 变更行业
        /// </summary>
        public override void ChangedIndustry()
        {
            if (IndustryInfo != null)
            {
                // Specialities reached through an industry get index 3, while the direct path in
                // ChangedQualificationsEngineersType keeps 2; ChangedSpecialitie derives the level
                // index from this value.
                SpecialitiesIdx = 3;
                ZyInfoVisibility = Visibility.Collapsed;
                SpecialitiesComboxVisibility = Visibility.Visible;
                SpecialitiesVisibility = Visibility.Visible;
                // The speciality list is found by the selected industry's LevelId; FirstOrDefault
                // yields null when no entry matches, and that leaves SpecialitiesInfo null.
                SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == IndustryInfo.LevelId).Select(x =>
                                    x.OptionList.ToList()).FirstOrDefault();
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

        /// <summary>
        /// 变更专业
        /// </summary>
        public override void ChangedSpecialitie()
        {
            if (SpecialitiesInfo != null)
            {
                // The level index sits one after the speciality index: 2 + 1 = 3 on the direct
                // path and 3 + 1 = 4 after an industry.
                QyLevelIdx = SpecialitiesIdx + 1;
                QyLevelVisibility = Visibility.Visible;
                LevelInfoComboxVisibility = Visibility.Visible;
                LevelInfoTbVisibility = Visibility.Collapsed;
                // The level list is chosen by the speciality's LevelId, the same lookup used at
                // each earlier step.
                QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == SpecialitiesInfo.LevelId).Select(x =>
                                    x.OptionList.ToList()).FirstOrDefault();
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
        /// 验证
        /// </summary>
        public override bool Check()
        {
            // The checks run in selection order and stop at the first missing value, so only one
            // warning shows at a time.
            if (QualificationsEngineersInfo == null)
            {
                MessageBoxService.Warning("请选择资质名称!");
                return false;
            }

            if (QyTypeInfo == null)
            {
                // Both the ASCII and full-width colons are taken out of the label text before it
                // goes into the warning.
                MessageBoxService.Warning("请选择" + TypeLabelText.Replace(":", "").Replace("：", "") + "!");
                return false;
            }

            // Each later check applies only while its control is visible, so a hidden section
            // never blocks saving.
            if (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                MessageBoxService.Warning("请选择企业所属专业!");
                return false;
            }

            if (SpecialitiesVisibility == Visibility.Visible && ZyInfoVisibility == Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
            {
                MessageBoxService.Warning("请输入业务范围信息!");
                return false;
            }

            if (LevelInfoComboxVisibility == Visibility.Visible && QyLevelInfo == null)
            {
                MessageBoxService.Warning("请选择评估类型!");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 确定保存修改
        /// </summary>
        public override void ConfirmSave()
        {
            // This repeats the required parts of Check without a warning and returns quietly if
            // they are missing.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }
            var projectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (projectTable == null)
            {
                return;
            }

            // A table with no rows gets an empty collection so the duplicate check and Add below
            // can use it.
            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }

            var row = new ProjectSpecializedRowInfo();
            // Each row gets a new GUID as its id, so ids alone never show duplicates; the value
            // comparison below does that.
            row.RowId = Guid.NewGuid().ToString();
            var tabrows = new ObservableDictionary<string, ProjectSpecializedInfo>();
            var dictValues = new Dictionary<string, string>();
            var columnNo = "证书名称";
            dictValues.Add(columnNo, QualificationsEngineersInfo.Value);
            dictValues.Add("证书类型", QyTypeInfo.Value);
            // The selected type's own value is used as a key here, with the speciality value or
            // null.
            dictValues.Add(QyTypeInfo.Value, SpecialitiesInfo?.Value);
            if (IndustryInfo != null)
            {
                dictValues.Add("证书行业类别", IndustryInfo.Value);
            }
            // The level selection is used when present, and the free-text LevelInfo is used
            // otherwise.
            if (QyLevelInfo != null)
            {
                dictValues.Add("取得资质日期", QyLevelInfo.Value);
            }
            else
            {
                dictValues.Add("取得资质日期", LevelInfo);
            }
            // A chosen speciality wins over the free-text scope ZyInfo for the same key.
            if (SpecialitiesInfo != null)
            {
                dictValues.Add("专业等级资质证书", SpecialitiesInfo.Value);
            }
            else
            {
                dictValues.Add("专业等级资质证书", ZyInfo);
            }

            // A row counts as a duplicate only if every pair in dictValues matches some cell with
            // the same Name and Value; a null value matches only a null cell.
            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0 && projectTable.TabRows.Any(x => dictValues.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                var sb = new StringBuilder();
                sb.Append("存在下面重复值，不能导入：");
                foreach (var item in dictValues)
                {
                    // Empty or null values are left out of the warning but still count in the
                    // comparison above.
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        sb.Append(item.Key + "：" + item.Value + "；");
                    }
                }
                sb.Append("。");
                MessageBoxService.Warning(sb.ToString());
                return;
            }
            // Cells follow the table's column definitions and are keyed by column Id; a column
            // whose name is not in dictValues keeps the default Value.
            foreach (var item in projectTable.TabColumns)
            {
                var tabitem = new ProjectSpecializedInfo();
                tabitem.Name = item.Name;
                tabitem.Id = item.Id;
                tabitem.WordShowIdx = item.WordShowIdx;
                if (dictValues.ContainsKey(item.Name))
                {
                    tabitem.Value = dictValues[item.Name];
                }
                tabrows.Add(item.Id, tabitem);
            }
            row.TabRows = tabrows;
            // The new row is added to the shared table collection, so it becomes part of the
            // project being edited.
            projectTable.TabRows.Add(row);
        }
    }
}
