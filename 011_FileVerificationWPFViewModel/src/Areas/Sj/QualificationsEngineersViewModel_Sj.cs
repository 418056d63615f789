/*
 * Drives a cascading picker that adds one qualified or registered personnel row to a project
 * table. Init stores the edit context and target table id, loads the top-level options for
 * `_rootId` from `CurrentProjectInfo.SelectList` and preselects the first. Each change handler
 * then fills or resets the next level: top-level option, then type, then level and specialty.
 * `ConfirmSave` turns the current picks into a row and appends it unless an identical row exists,
 * and `Check` reports the first missing required field. `Init` must run before `ConfirmSave`,
 * which relies on the `_projectEditInfo` and `_tableId` it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FileVerification.Business.Interface;
using Caliburn.Micro;
using FileVerification.Model;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.Sj
{
    public class QualificationsEngineersViewModel_Sj : QualificationsEngineersViewModel
    {
        public QualificationsEngineersViewModel_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// Hides the type, level and specialty inputs before anything is loaded. If no select entry
        /// has `Id == _rootId`, the list and selection are left as they were and no cascade runs.
        /// </summary>
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;
            QyTypeVisibility = System.Windows.Visibility.Collapsed;
            QyLevelVisibility = System.Windows.Visibility.Collapsed;
            SpecialitiesVisibility = System.Windows.Visibility.Collapsed;

            QyTitle = "类别";
            Title = "资格/执业注册人员";

            var selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == _rootId);
            if (selectInfo != null)
            {
                // A new `List` is built so that edits to the view-model list do not reorder or
                // shrink the `OptionList` held by the shared `SelectList` entry.
                QualificationsEngineersList = new
                    List<OptionInfo>(selectInfo.OptionList);
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                // The handler is called directly rather than waiting for a UI event, so the type
                // list is filled as soon as the dialog opens. With an empty option list the
                // selection is null and the handler does nothing.
                ChangedQualificationsEngineers();
            }
        }

        public override void ChangedQualificationsEngineers()
        {
            if (QualificationsEngineersInfo != null)
            {
                // The type options come from the child entry whose `Name` equals the chosen
                // option's `Value` under the same root. When no such entry exists, `QyTypeList`
                // keeps its previous contents.
                var selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.PId == _rootId);
                if (selectInfo != null)
                {
                    QyTypeList = new
                        List<OptionInfo>(selectInfo.OptionList);
                }

                // Earlier downstream picks are cleared only when the chosen value is non-empty, so
                // an option with an empty `Value` keeps the previous type, level and specialty.
                if (!string.IsNullOrEmpty(QualificationsEngineersInfo.Value))
                {
                    QyTypeInfo = null;
                    ZyInfo = "";
                    QyLevelInfo = null;
                    LevelInfo = "";
                }
                QyTypeVisibility = System.Windows.Visibility.Visible;

            }
        }

        /// <summary>
        /// Resets every specialty and level field first, so nothing chosen under the previous type
        /// survives. It then decides how the level and specialty inputs appear. Nothing happens
        /// while no type is selected.
        /// </summary>
        public override void ChangedQualificationsEngineersType()
        {
            if (QyTypeInfo != null)
            {
                SpecialitiesVisibility = System.Windows.Visibility.Collapsed;
                SpecialitiesList = null;
                SpecialitiesInfo = null;
                SpecialitiesComboxVisibility = System.Windows.Visibility.Collapsed;
                ZyInfoVisibility = System.Windows.Visibility.Collapsed;
                SpecialitiesComboxVisibility = System.Windows.Visibility.Collapsed;
                QyLevelVisibility = System.Windows.Visibility.Collapsed;
                QyLevelInfo = null;
                QyLevelList = null;
                LevelInfo = "";
                ZyInfo = "";
                // A non-empty `LevelId` names a `SelectList` entry whose options become the level
                // combo. If no entry matches, `FirstOrDefault` yields null and the combo is empty.
                if (!String.IsNullOrEmpty(QyTypeInfo.LevelId))
                {
                    QyLevelIdx = 2;
                    QyLevelVisibility = System.Windows.Visibility.Visible;
                    LevelInfoComboxVisibility = System.Windows.Visibility.Visible;
                    LevelInfoTbVisibility = System.Windows.Visibility.Collapsed;
                    QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                    // With exactly one level option it is picked automatically; with zero or
                    // several options the user must choose.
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
                    // Without a `LevelId`, both the level combo and the textbox are hidden and
                    // `LevelInfo` is empty, so the saved row gets an empty level.
                    QyLevelIdx = 2;
                    LevelInfoComboxVisibility = System.Windows.Visibility.Collapsed;
                    LevelInfoTbVisibility = System.Windows.Visibility.Collapsed;
                    LevelInfo = string.Empty;
                }
                // Registered safety engineers get a blank, editable specialty text. The
                // unregistered full-time type gets a locked "无". Any other type leaves the
                // specialty hidden and empty, so `Check` does not ask for it.
                if (QyTypeInfo.Value == "注册安全工程师")
                {
                    SpecialitiesIdx = 2;
                    SpecialitiesVisibility = System.Windows.Visibility.Visible;
                    ZyInfoVisibility = System.Windows.Visibility.Visible;
                    ZyInfo = "";
                    ZyInfoEnabled = true;

                }
                else if (QyTypeInfo.Value == "未注册专职安全生产管理人员")
                {
                    SpecialitiesIdx = 2;
                    SpecialitiesVisibility = System.Windows.Visibility.Visible;
                    ZyInfoVisibility = System.Windows.Visibility.Visible;
                    ZyInfo = "无";
                    ZyInfoEnabled = false;
                }
            }
        }

        /// <summary>
        /// An empty override, so picking a specialty triggers no further cascade in this view
        /// model.
        /// </summary>
        public override void ChangedSpecialitie()
        {
        }

        public override void ConfirmSave()
        {
            // Returns without a message when the top-level option or type is missing, or when the
            // specialty combo is showing but nothing is picked.
            if (QualificationsEngineersInfo == null ||
                QyTypeInfo == null ||
                (SpecialitiesComboxVisibility == System.Windows.Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }
            var tableInfo = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (tableInfo == null)
            {
                return;
            }
            // `TabRows` is created on demand so the final `Add` always has a collection to append
            // to.
            if (tableInfo.TabRows == null)
            {
                tableInfo.TabRows = new Common.ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            var rowInfo = new ProjectSpecializedRowInfo();
            rowInfo.RowId = Guid.NewGuid().ToString();
            Common.ObservableDictionary<string, ProjectSpecializedInfo> newDic = new Common.ObservableDictionary<string, ProjectSpecializedInfo>();
            // Row keys are column display names and are matched to `TabColumns` by `Name` below.
            // The top-level value "自然人" is stored as an empty name; any other value is used as the
            // name itself.
            var row = new Dictionary<string, string>();
            var name = "姓名";
            row.Add(name, QualificationsEngineersInfo.Value == "自然人" ? "" : QualificationsEngineersInfo.Value);
            row.Add("类别", QyTypeInfo.Value);
            // The combo choice takes precedence over the free text, both for the level and for the
            // specialty below.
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
                row.Add("专业", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("专业", ZyInfo);
            }
            
            // An existing row counts as a duplicate when each of the new row's four key/value
            // pairs equals some cell's `Name` and `Value`. The comparison is exact string
            // equality, so a null cell value does not match an empty string.
            if (tableInfo.TabRows != null && tableInfo.TabRows.Count > 0 && tableInfo.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                // The warning lists only non-empty fields, then the method returns without adding
                // the row.
                StringBuilder msg = new StringBuilder();
                msg.Append("信息完全重复：\r\n");
                foreach (var v in row)
                {
                    if (!string.IsNullOrEmpty(v.Value))
                    {
                        msg.Append(v.Key + "：" + v.Value + "\r\n");
                    }
                }
                msg.Append("\r\n重复数据不会被保存，是否确定？");
                base.MessageBoxService.Warning(msg.ToString());
                return;
            }
            // Builds one cell per table column, keyed by column `Id` and carrying its `Name`, `Id`
            // and `WordShowIdx`. Columns whose `Name` is not one of the four row keys get a cell
            // with its `Value` left unassigned.
            foreach (var v in tableInfo.TabColumns)
            {
                var newInfo = new ProjectSpecializedInfo();
                newInfo.Name = v.Name;
                newInfo.Id = v.Id;
                newInfo.WordShowIdx = v.WordShowIdx;
                if (row.ContainsKey(v.Name))
                {
                    newInfo.Value = row[v.Name];
                }
                newDic.Add(v.Id, newInfo);
            }
            rowInfo.TabRows = newDic;
            tableInfo.TabRows.Add(rowInfo);
        }

        /// <summary>
        /// Checks fields in order and stops at the first failure with a warning. The type label,
        /// with "*" and "：" removed, is built into the message. The specialty text is required only
        /// while it is visible, so a locked "无" passes.
        /// </summary>
        public override bool Check()
        {
            if (QualificationsEngineersInfo == null)
            {
                base.MessageBoxService.Warning("请选择资格/执业注册人员的职务");
                return false;
            }
            if (QyTypeInfo == null)
            {
                base.MessageBoxService.Warning("请选择" + TypeLabelText.Replace("*", "").Replace("：", "") + "的职务");
                return false;
            }
            if (ZyInfoVisibility == Visibility.Visible)
            {
                if (string.IsNullOrEmpty(ZyInfo))
                {
                    base.MessageBoxService.Warning("请输入专业");
                    return false;
                }
            }
            return true;
        }

    }
}
